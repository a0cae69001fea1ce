/*
 * Shows a repair button for one weapon of a counter and passes clicks on. SetCounter decides from
 * the counter's repair and malfunction checks whether the button is visible and which sprite it
 * shows. OnPointerClick raises the left or right UnityEvent assigned on the component.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class Repair : MonoBehaviour, IPointerClickHandler
{   
    public UnityEvent rightClick;
    public UnityEvent leftClick;
    public Image ButtonImage;
    public Sprite can_RepairSprite;
    public Sprite can_not_RepairSprite;

    private bool bCanRepair;
    private bool bMalfunction;
    private Types.WeaponType m_WeaponType;
    private Counter m_theCounter;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            leftClick.Invoke();
        }

        if (eventData.button == PointerEventData.InputButton.Right)
        {
            rightClick.Invoke();
        }
    }

    public void RepairClick()
    {
        
    }
    /// <summary>
    /// Stores the counter and the weapon type, then shows the repairable sprite if a repair is
    /// possible. Otherwise it shows the other sprite for a malfunction that is not a destruction,
    /// or hides the button and turns off raycasts so it cannot be clicked. Returns true exactly
    /// when the button is shown.
    /// </summary>
    public bool SetCounter(Counter c, int nWeaponNumber)
    {
        bool bResult = false;
        
        m_theCounter = c;
        m_WeaponType = c.getWeaponType(nWeaponNumber);
        
        bCanRepair = c.bCanRepair(m_WeaponType);
        bMalfunction = c.bMalfunctionNotDestroid(m_WeaponType);

        if (bCanRepair)
        {
            ButtonImage.enabled = true;
            ButtonImage.sprite = can_RepairSprite;
            ButtonImage.raycastTarget = true;
            bResult = true;
        }
        else
        if (bMalfunction )
        {
            ButtonImage.enabled = true;
            ButtonImage.sprite = can_not_RepairSprite;
            ButtonImage.raycastTarget = true;
            bResult = true;
        }
        else
        {
            ButtonImage.raycastTarget = false;
            ButtonImage.enabled = false;
            bResult = false;
        }

        return bResult;
    }
}
