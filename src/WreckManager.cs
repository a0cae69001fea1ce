/*
 * Fills a fixed pool of WreckContent slots with what lies on one hex and shows only the slots
 * filled in that call. Init must run before setHex meets a hex with small weapons, since setHex
 * reads the list held by the SWonGroundManager that Init stores.
 */
using System.Collections.Generic;
using UnityEngine;
public class WreckManager : MonoBehaviour
{
    public List<WreckContent> aWreckContent = new List<WreckContent>();
    SWonGroundManager SWonGroundManager;

    private void ResetWrecks()
    {
        foreach (var item in aWreckContent)
        {
            item.gameObject.SetActive(false);
        }
    }

    public void Init(SWonGroundManager _SWonGroundManager)
    {
        SWonGroundManager = _SWonGroundManager;
        ResetWrecks();
    }

    /// <summary>
    /// Fills slots in order: vehicle wrecks, then at most one unmanned gun, then small weapons not
    /// listed in SWonGroundManager. Once the pool is full, further items are counted but not shown.
    /// Slots left with bIsShown false are deactivated at the end, and a null hex hides every slot.
    /// </summary>
    public void setHex(Hex h)
    {
        int iCounter = 0;
        if (h == null) { ResetWrecks(); return; }
        foreach (var w in aWreckContent)
        {
            w.bIsShown = false;
        }

        foreach (var item in h.aWrecks)
        {
            if (item.bIsVehicleNotGun == true)
            {
                if (iCounter < aWreckContent.Count)
                {
                    aWreckContent[iCounter].SetWreck(item);
                }
                    iCounter++;
            }
        }

        if (h.bHasUnMannedGun )
        {
            if (iCounter < aWreckContent.Count)
            {
                aWreckContent[iCounter].SetUnmannedGun(h.GetUnmannedGun());
            }
            iCounter++;
        }

        
        foreach (var item in h.aUnpossessedSmallWeapons)
        {
            if (SWonGroundManager.aUnpossessedSmallWeapons.Contains(item) == false)
            {// nur ungenommene s w zeigen

                if (iCounter < aWreckContent.Count)
                {
                    aWreckContent[iCounter].SetSmallWeapon(item);
                }
                    iCounter++;
            }
        }
        foreach (var w in aWreckContent)
        {
            w.gameObject.SetActive(w.bIsShown);
        }
    }
}
