/*
 * Gives a UI Button hover feedback by enlarging its TextMeshPro label by 2 points on pointer enter
 * and shrinking it back on exit or click. It also switches the button between interactable and
 * dimmed states. m_bWasEntered pairs each enlargement with a single shrink, so the size returns to
 * where it started.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class ButtonAnimate : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    const float fSizeX = 10f;
    const float fSizeY = 5f;
    /// <summary>
    /// True while the label is enlarged; it guards against double growth or shrinkage when events
    /// repeat.
    /// </summary>
    bool m_bWasEntered = false;
    Button m_Button;
    TMP_Text TMP_ButtonText;

    //Detect when Cursor leaves the GameObject
    public void OnPointerExit(PointerEventData eventData)
    {
        // A button that is not interactable ignores hover, so disabled buttons never change size.
        if (m_Button.interactable)
        {
            if (m_bWasEntered)
            {
                m_bWasEntered = false;
                TMP_ButtonText.fontSize -= 2;
            }
        }

    }
    //Detect when Cursor enters the GameObject
    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        if (m_Button.interactable)
        {
            if (!m_bWasEntered)
            {
                m_bWasEntered = true;
                TMP_ButtonText.fontSize += 2;
            }
        }
    }
    private void Awake()
    {
        TMP_ButtonText = base.GetComponentInChildren<TMP_Text>();
        m_Button = GetComponent<Button>();
        if (m_Button == null)
        {
            Debug.LogError("Button is NULL");
        }

    }
    /// <summary>
    /// Fetches the components again so this works even if it is called before Awake. It turns
    /// interaction off and sets the label to the dimmed colour.
    /// </summary>
    public void Disable()
    {
        m_Button = GetComponent<Button>();
        TMP_ButtonText = base.GetComponentInChildren<TMP_Text>();
        if (m_Button != null)
        {
            m_Button.interactable = false;
            TMP_ButtonText.color = myFunctions.Functions.HexToColor("C8C8C8", 27);
        }
        else
        {
            Debug.LogError("Button is NULL");
        }
    }
    /// <summary>
    /// Restores interaction and the normal label colour, fetching the components again as Disable
    /// does.
    /// </summary>
    public void Enable()
    {
        m_Button = GetComponent<Button>();
        TMP_ButtonText = base.GetComponentInChildren<TMP_Text>();
        if (m_Button != null)
        {
            m_Button.interactable = true;
            TMP_ButtonText.color = myFunctions.Functions.HexToColor("F8D6A9",255);
        }
        else
        {
            Debug.LogError("Button is NULL");
        }
    }

    /// <summary>
    /// A click shrinks the label back and clears the flag, so the exit that follows does not shrink
    /// it a second time.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (m_Button.interactable)
        {
            if (m_bWasEntered)
            {
                TMP_ButtonText.fontSize -= 2;
                m_bWasEntered = false;
            }
        }
    }
}
