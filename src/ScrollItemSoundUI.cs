/*
 * Gives a UI item hover feedback: on pointer enter it plays the GameUI scroll-item clip and
 * enlarges the item by 2 percent, and on exit it restores the scale recorded in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using static myFunctions.Functions;
using Types;
using TMPro;
using System.Security.Claims;
using Toggle = UnityEngine.UI.Toggle;
public class ScrollItemSoundUI : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerExitHandler
{
    public AudioSource AudioSource;
    private GameUI GameUI;

    private Vector3 vNormal, vBig;
    /// <summary>
    /// Scales are captured once here, so any later change to the item's scale is overwritten on
    /// hover.
    /// </summary>
    private void Start()
    {
        GameUI = FindObjectOfType<GameUI>();
        vNormal = gameObject.transform.localScale;
        vBig = vNormal * 1.02f;
    }
    public void OnPointerEnter(PointerEventData ped)
    {
        AudioSource.clip = GameUI.MouseOverScrollItem;
        AudioSource.Play();
        gameObject.transform.localScale = vBig;
    }
    public void OnPointerDown(PointerEventData ped)
    {
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        gameObject.transform.localScale = vNormal;
    }
}
