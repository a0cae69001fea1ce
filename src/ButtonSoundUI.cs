/*
 * Adds hover and click feedback to a UI control. On hover it plays a sound and scales the object
 * up (3% for a slider, 10% otherwise), and on exit it restores the scale. On press it plays a
 * click sound, but only while GameUI has focus. A non-interactable child Button or Slider
 * suppresses all three.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonSoundUI : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerExitHandler
{
    GameUI GameUI;
    Vector3 vNormal;
    Vector3 vBig;

    Button but;
    Slider sli;
    void Awake()
    {
        but = GetComponentInChildren<Button>();
        sli = GetComponentInChildren<Slider>();

        GameUI = FindObjectOfType<GameUI>();

        // The scale is captured once in Awake, so any later scale change made elsewhere is
        // overwritten on exit.
        vNormal = gameObject.transform.localScale;

        if (sli)
            vBig = vNormal * 1.03f;
        else
            vBig = vNormal * 1.1f;

    }
    public void OnPointerEnter(PointerEventData ped)
    {
        if (but && !but.interactable)
            return;
        if (sli && !sli.interactable)
            return;
        GameUI.AudioMouseOverButton();
        gameObject.transform.localScale = vBig;
    }

    public void OnPointerDown(PointerEventData ped)
    {
        if (!GameUI.bHasFocus)
            return;

        if (but && !but.interactable)
            return;
        if (sli && !sli.interactable)
            return;

        GameUI.AudioButtonClick();

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (but && !but.interactable)
            return;
        if (sli && !sli.interactable)
            return;
        gameObject.transform.localScale = vNormal;
    }
}
