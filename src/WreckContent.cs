/*
 * One display slot showing an image and a name for a vehicle wreck, an unmanned gun or a small
 * weapon. Each setter fills the slot and sets bIsShown, which WreckManager reads to decide whether
 * the slot is active.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WreckContent : MonoBehaviour
{
    public Image WreckImage;
    public TMP_Text TMP_Name;
    public TMP_Text TMP_Wreck;
    private bool m_bIsShown = false;

    public bool bIsShown { get { return m_bIsShown; } set { m_bIsShown = value; } }

    public void SetWreck(Counter c)
    {
        WreckImage.preserveAspect = true;
        TMP_Wreck.enabled = true;
        // Only wrecks get this fixed tint; SetUnmannedGun resets the color to white, while
        // SetSmallWeapon leaves whatever color the slot last had.
        WreckImage.color = myFunctions.Functions.HexToColor("26356F");
        WreckImage.sprite = c.pTank.vehicleValuesInput.Hatch_Closed_Sprite;
        TMP_Name.text = c.pTank.vehicleValuesInput.sDisplayName;
        m_bIsShown = true;
    }
    public void SetSmallWeapon(pSmallWeapon sw)
    {
        WreckImage.preserveAspect = true;
        TMP_Wreck.enabled = false;
        WreckImage.sprite = sw.SW_Sprite;
        TMP_Name.text = sw.sName;
        m_bIsShown = true;

    }

    public void SetUnmannedGun(Counter  c)
    {
        WreckImage.preserveAspect = true;
        TMP_Wreck.enabled = false;
        WreckImage.sprite = c.pTank.vehicleValuesInput.UnLimbered_Sprite;
        TMP_Name.text = c.pTank.vehicleValuesInput.sDisplayName;
        WreckImage.color = Color.white;
        m_bIsShown = true;
    }
}
