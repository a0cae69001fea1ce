/*
 * Lists what lies on a hex's ground in a fixed pool of toggle rows. Init stores the panel and
 * world and hides every row; setHex then empties the old lists and fills rows in order, unmanned
 * guns first and loose small weapons after. The title shows only when the hex holds something.
 * Gather registers the title and both hint strings for translation, which LabelClick later looks
 * up through sGetText.
 */
using System.Collections.Generic;
using UnityEngine;

public class SWonGroundManager : MonoBehaviour
{
    public List<UnitScrollContentToggle> aSmallWeaponContent = new List<UnitScrollContentToggle>();

    [HideInInspector] public List<pSmallWeapon> aUnpossessedSmallWeapons;

    [HideInInspector] public List<Counter> aUnpossessedGuns;

    private PanelUnits m_PanelUnits;

    [HideInInspector] public Counter UnposessedGun;
    private World world;

    public GameObject PanelOnGroundTitel;

    public void LabelClick()
    {
        // Needs Init to have run first, since world is only set there.
        world.GameUI.PanelHint.Init(world, sGetText("pick up weapon"), sGetText("click on a weapon below"));
    }

    private void ResetSmallWeaponsOnGround()
    {
        foreach (var USWOG in aSmallWeaponContent) USWOG.gameObject.SetActive(false);
        PanelOnGroundTitel.SetActive(false);
    }

    public void Init(PanelUnits _PanelUnits, World _world)
    {
        world = _world;
        m_PanelUnits = _PanelUnits;
        ResetSmallWeaponsOnGround();
    }

    public void setHex(Hex h)
    {
        aUnpossessedSmallWeapons.Clear();
        ResetSmallWeaponsOnGround();

        aUnpossessedGuns.Clear();
        UnposessedGun = null;

        if (h == null)
            return;

        // k counts every item on the hex, even past the row pool, so extra items get no row and
        // stay out of the lists; e.g. 3 guns and 4 weapons with 5 rows fill rows 0–4 with the guns
        // and two weapons, and k ends at 7.
        var k = 0;
        if (h.bHasUnMannedGun)
        {
            foreach (var unManneGunDummy in h.GetUnmannedGuns())
            {
                // Each pass takes the gun being enumerated, so every row shows its own gun.
                UnposessedGun = unManneGunDummy;
                if (k < aSmallWeaponContent.Count)
                {
                    aSmallWeaponContent[k].gameObject.SetActive(true);

                    aSmallWeaponContent[k].InitGunAsSmallWeaponOnGroundInGame(m_PanelUnits, UnposessedGun);

                    aUnpossessedGuns.Add(UnposessedGun);
                }
                k++;
            }
        }

        foreach (var SW0G in h.aUnpossessedSmallWeapons)
        {
            if (k < aSmallWeaponContent.Count)
            {
                aSmallWeaponContent[k].gameObject.SetActive(true);
                aSmallWeaponContent[k].InitSmallWeaponOnGroundInGame(m_PanelUnits, SW0G);
                aUnpossessedSmallWeapons.Add(SW0G);
            }

            k++;
        }

        // Uses the full count, so items beyond the pool still make the title show.
        PanelOnGroundTitel.SetActive(k > 0);
    }


    public void Gather(World world)
    {
        // Without a localization object nothing is registered.
        if (world.Localization != null)
        {
            world.Localization.Gather(PanelOnGroundTitel);

            world.Localization.Gather(gameObject, "pick up weapon", Types.Translation_Type.Label_Text);
            world.Localization.Gather(gameObject, "click on a weapon below", Types.Translation_Type.Label_Text);
        }
    }

    private string sGetText(string sText)
    {
        return world.Localization.Translate(gameObject, Types.Translation_Type.Label_Text, sText);
    }
}
