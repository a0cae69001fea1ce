/*
 * Fills one row of a unit panel with the values of a single small weapon: its range, rate,
 * breakdown, weight, fire/move state, firepower, repair state and mortar data. The row can show a
 * weapon carried by an infantry counter, a weapon lying on the ground, or an unlimbered gun on the
 * ground. Each public setter first stores its context in fields (panel, world, infantry, doctrine
 * flag, gun flag). It then calls the private SetSmallWeaponVales, which runs the per-stat setters
 * in a fixed order, and bUnableToFire is shared by the range, fire/move and firepower setters.
 * m_bOnSet is raised around each setter so that SetOn only recolours ActiveImage and does not push
 * the on/off state into the weapon. Pointer clicks go through the two UnityEvents, and the click
 * and button handlers then pick up, toggle, dismantle or drop the weapon.
 */
using TMPro;
using UnityEngine;
using myFunctions;
using Types;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;


public class SmallWeaponValueDisplay : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Used only by SetRepair: the purple tint marks a repairable malfunction on the wrench, and
    /// the black tint marks a destroyed weapon.
    /// </summary>
    Color32 ColorPurpleBar = myFunctions.Functions.HexToColor("5e3682");
    Color32 ColorBlackBar = myFunctions.Functions.HexToColor("571B21");

    /// <summary>
    /// Chosen by nationality in the public SetSmallWeaponVales, and only when the infantry is
    /// loaded in a vehicle; the same sprite goes to both the background and the hatch-open image.
    /// </summary>
    public Sprite BackgroundSprite_A, BackgroundSprite_G, BackgroundSprite_R;

    /// <summary>
    /// True only after SetGun_OnGround_Values. While it is set, a click tries to pick up m_TheGun
    /// instead of acting on m_pSmallWeapon.
    /// </summary>
    bool m_bIsGun;

    public Button DM_Button, Drop_Button;
    /// <summary>
    /// Sprite_CanDismantel is shown on DM_Button while the weapon is assembled, and
    /// Sprite_CanMantel while it is dismantled.
    /// </summary>
    public Sprite Sprite_CanDismantel, Sprite_CanMantel;

    public AButtonHint DM_ButtonHint, Drop_ButtonHint;
    public Image ButtonImage, ActiveImage;
    /// <summary>
    /// ActiveImage gets colorActive while the row is on, and nonActiveColor otherwise.
    /// nonActiveColor stays white until SetNationality sees one of the three handled nationalities.
    /// </summary>
    Color colorActive = Functions.HexToColor("F5BE41");
    Color nonActiveColor = Color.white;

    /// <summary>
    /// Copied from the world in the public SetSmallWeaponVales. It blocks click toggling and sends
    /// the DM and Drop buttons down their editor branches.
    /// </summary>
    bool bIsScenarioEdit = false;
    /// <summary>
    /// Both events are invoked from OnPointerClick, one for each mouse button.
    /// </summary>
    public UnityEvent rightClick;
    public UnityEvent leftClick;

    public Image SquadImage;

    [Header("Concealment Sprites")]
    public Sprite EnemyConcealment_A;
    public Sprite EnemyConcealment_R;
    public Sprite EnemyConcealment_G;
    [Header("FlameThrower FirePower Sprites")]
    public Sprite FlameThrowerSprite;
    public Sprite FlameThrowerSprite_BG;

    /// <summary>
    /// The weapon currently shown. It is assigned in the private SetSmallWeaponVales and read by
    /// the click handlers and by SetOn.
    /// </summary>
    pSmallWeapon m_pSmallWeapon;


    Color32 ColorRedBar = myFunctions.Functions.HexToColor("ED6464");
    Color32 ColorYellowBar = myFunctions.Functions.HexToColor("F2D67E");
    Color32 ColorGreenBar = myFunctions.Functions.HexToColor("7BC784");
    Color32 ColorPin = myFunctions.Functions.HexToColor("DEC455");
    Color32 ColorBroken = myFunctions.Functions.HexToColor("EC3E43");

    /// <summary>
    /// When set, SetFireMove logs which case chose the background colour.
    /// </summary>
    bool bDebugColors = false;

    /// <summary>
    /// Used both as the inactive tint for carried weapons (SetNationality) and as the tint of
    /// ground items (GetNationalColor).
    /// </summary>
    Color RussianColor = Functions.HexToColor("BB803E");
    Color GermanColor = Functions.HexToColor("517F84");
    Color AmericanColor = Functions.HexToColor("7F792F");

    /// <summary>
    /// m_bOn is the current toggle state. m_bDoctrineUnits allows toggling and shows the buttons.
    /// m_bOnSet is true only while a public setter is running.
    /// </summary>
    bool m_bOn;
    bool m_bDoctrineUnits;
    World World;
    bool m_bOnSet = false;


    [Header("Text")]
    public TMP_Text TMP_GunName;
    public TMP_Text TMP_Name, TMP_BreakDown, TMP_Pin, TMP_Weight,
                TMP_Range, TMP_FP;
    public TMP_Text TMP_Smoke_Ammo, TMP_MRT_Name;
    [Header("Images")]
    public Image ConcealmentOwnImage;
    public Image ConcealmentEnemyImage;
    public Image FP_image;
    public Image FullFP_image;
    public Image FPBackground;
    public Image RangeBackground, RangeBackground_HasFired;
    [Header("Rate")]
    public Image RateImage;
    public TMP_Text TMP_Rate;
    [Header("Repair")]
    public Image WrenchImage;
    public TMP_Text TMP_Repair;
    public TMP_Text TMP_Destroid;

    /// <summary>
    /// nGetFirePowerSprite indexes these arrays at 0 to 14, so each needs at least fifteen entries.
    /// </summary>
    public Sprite[] aFirePowerSprites;
    public Sprite[] aFirePowerBackGrounfSprites;
    /// <summary>
    /// m_theInfantry stays null for items on the ground, and m_TheGun is set only for guns.
    /// </summary>
    private Counter m_theInfantry;
    private PanelUnits m_PanelUnits;
    private Counter m_TheGun;

    /// <summary>
    /// Hides the strategic hex cursor and, outside the scenario editor, the tooltip. It runs before
    /// toggles, dismantles and drops so no stale popup stays on screen.
    /// </summary>
    private void HideOrderPopup()
    {
        if ((m_PanelUnits != null) && (m_PanelUnits.world.MapStraHexCursor != null))
        {
            m_PanelUnits.world.MapStraHexCursor.Hide();
        }

        if (World != null)
        {
            if (!World.bIsScenarioEdit)
            {
                World.GameUI.ToolTip.Hide();
            }
        }
    }

    /// <summary>
    /// Any button other than left or right does nothing.
    /// </summary>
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

    public void RightClick()
    {
        LeftOrRightClick();
    }

    public void LeftClick()
    {
        LeftOrRightClick();
    }

    /// <summary>
    /// Checks run in this order: editor, gun on ground, unpossessed weapon, non-doctrine unit,
    /// inactive owner. Only a possessed weapon of an active doctrine unit reaches the toggle.
    /// </summary>
    void LeftOrRightClick()
    {
        if (bIsScenarioEdit)
        {
            return;
        }

        // A gun on the ground is handed to the active counter for pickup, and the row itself never
        // toggles.
        if (m_bIsGun)
        {
            World.activeCounter.TryPicUpGunFromGround(m_TheGun);

            return;
        }

        // A weapon nobody holds is handed to the active counter for pickup, and not toggled.
        if (m_pSmallWeapon.bIsUnpossessed)
        {
            if (World != null)
            {
                if (!World.bIsScenarioEdit)
                {
                    World.activeCounter.TryPicUpFromGround(m_pSmallWeapon);
                }
            }
            return;
        }

        if (!m_bDoctrineUnits)
        {
            return;
        }

        HideOrderPopup();

        // For infantry loaded in a vehicle, the vehicle's activity decides, not the infantry's own
        // flag.
        if (m_theInfantry.bIsLoadedInVehicle == true)
        {
            if (m_theInfantry.TheVehicleLoadedIn.bIsActiv == false)
            {
                return;
            }
        }
        else
        {
            if (m_theInfantry.bIsActiv == false)
            {
                return;
            }
        }

        // m_bOnSet is false here, so SetOn also forwards the new state to the weapon.
        m_bOn = !m_bOn;

        SetOn(m_bOn);
    }

    /// <summary>
    /// Gives the concealment sprite for an enemy's nationality, or null for any nationality other
    /// than the three handled.
    /// </summary>
    Sprite GetColor(Types.Nationality nat)
    {
        if (nat == Nationality.American)
        {
            return EnemyConcealment_A;
        }
        if (nat == Nationality.Russian)
        {
            return EnemyConcealment_R;
        }
        if (nat == Nationality.German)
        {
            return EnemyConcealment_G;
        }

        return null;

    }

    /// <summary>
    /// Maps firepower to a sprite in half-point steps. Values up to 1 give index 0, and each
    /// further 0.5 adds one index, up to 8 giving 14. For example, 2.3 fails the 2 check and passes
    /// the 2.5 check, which gives index 3.
    /// </summary>
    Sprite nGetFirePowerSprite(float fFirePower, Sprite[] aSprites)
    {
        int nIndex = 0;

        if (fFirePower <= 1)
        {
            nIndex = 0;
        }
        else
            if (fFirePower <= 1.5f)
        {
            nIndex = 1;
        }
        else
            if (fFirePower <= 2f)
        {
            nIndex = 2;
        }
        else
               if (fFirePower <= 2.5f)
        {
            nIndex = 3;
        }
        else
               if (fFirePower <= 3)
        {
            nIndex = 4;
        }
        else
               if (fFirePower <= 3.5f)
        {
            nIndex = 5;
        }
        else
               if (fFirePower <= 4)
        {
            nIndex = 6;
        }
        else
               if (fFirePower <= 4.5f)
        {
            nIndex = 7;
        }
        else
               if (fFirePower <= 5)
        {
            nIndex = 8;
        }
        else
               if (fFirePower <= 5.5f)
        {
            nIndex = 9;
        }
        else
               if (fFirePower <= 6)
        {
            nIndex = 10;
        }
        else
               if (fFirePower <= 6.5f)
        {
            nIndex = 11;
        }
        else
               if (fFirePower <= 7)
        {
            nIndex = 12;
        }
        else
               if (fFirePower <= 7.5f)
        {
            nIndex = 13;
        }
        else
               if (fFirePower <= 8)
        {
            nIndex = 14;
        }

        return aSprites[nIndex];
    }

    /// <summary>
    /// Falls back to white for any nationality other than the three handled.
    /// </summary>
    Color GetNationalColor(Nationality nat)
    {
        if (nat == Nationality.German)
        {
            return GermanColor;
        }

        if (nat == Nationality.American)
        {
            return AmericanColor;
        }

        if (nat == Nationality.Russian)
        {
            return RussianColor;
        }
        return Color.white;
    }

    /// <summary>
    /// For other nationalities nonActiveColor keeps its previous value.
    /// </summary>
    void SetNationality(Types.Nationality nat)
    {
        if (nat == Nationality.American)
        {
            nonActiveColor = AmericanColor;
            return;
        }

        if (nat == Nationality.Russian)
        {
            nonActiveColor = RussianColor;
            return;
        }

        if (nat == Nationality.German)
        {
            nonActiveColor = GermanColor;
            return;
        }

    }

    /// <summary>
    /// Concealed enemies show the enemy image with their nationality's sprite, and concealed own
    /// units show the own image. Unconcealed units, or infantry without a counter, hide both
    /// images.
    /// </summary>
    void SetConcealment(pInfantry pInfantry)
    {
        if (pInfantry.theCounter != null)
        {
            if (pInfantry.theCounter.bConcealed == true)
            {
                if (pInfantry.theCounter.bIsEnemy == true)
                {
                    ConcealmentOwnImage.enabled = false;

                    ConcealmentEnemyImage.enabled = true;
                    ConcealmentEnemyImage.sprite = GetColor(pInfantry.theCounter.m_Nationality);
                }
                else
                {
                    ConcealmentOwnImage.enabled = true;

                    ConcealmentEnemyImage.enabled = false;
                }
            }
            else
            {
                ConcealmentOwnImage.enabled = false;

                ConcealmentEnemyImage.enabled = false;
            }
        }
        else
        {
            ConcealmentOwnImage.enabled = false;

            ConcealmentEnemyImage.enabled = false;
        }
    }

    /// <summary>
    /// Shows normal range for LATW and DC, long range for MG and FT, and "min-normal" for mortars;
    /// for example min 3 and normal 12 give " 3-12". Other weapons hide the range. With infantry
    /// present, the range is hidden whenever bUnableToFire holds.
    /// </summary>
    void SetRange(pInfantry pInfantry, pSmallWeapon pSmallWeapon)
    {

        if (pInfantry == null)
        {
            if ((pSmallWeapon.bIsLATW == true) || (pSmallWeapon.bIsDC == true))
            {
                RangeBackground.enabled = true;

                TMP_Range.enabled = true;
                TMP_Range.text = pSmallWeapon.nNormalRange.ToString();

                // In the branch without infantry, a normal range of 0 is shown as "2" instead of
                // "0".
                if (pSmallWeapon.nNormalRange == 0)
                {
                    TMP_Range.enabled = true;
                    TMP_Range.text = "2";

                    return;
                }
            }
            else
            {
                if ((pSmallWeapon.bIsMG == true) || (pSmallWeapon.bIsFT == true))
                {
                    RangeBackground.enabled = true;

                    TMP_Range.enabled = true;
                    TMP_Range.text = pSmallWeapon.nLongRange.ToString();

                    return;
                }
                else
                {
                    if (pSmallWeapon.bIsMTR == true)
                    {
                        RangeBackground.enabled = true;

                        TMP_Range.enabled = true;
                        TMP_Range.text = " " + pSmallWeapon.nMinRange.ToString() + "-" + pSmallWeapon.nNormalRange.ToString();
                        return;
                    }
                    else
                    {
                        RangeBackground.enabled = false;

                        TMP_Range.enabled = false;
                        return;
                    }
                }
            }

        }
        else
        {
            if (bUnableToFire(pInfantry, pSmallWeapon) == true)
            {

                TMP_Range.enabled = false;
                RangeBackground.enabled = false;

                // The has-fired background is hidden in both infantry branches, and the branch
                // without infantry leaves it untouched.
                RangeBackground_HasFired.enabled = false;

                return;
            }

            TMP_Range.enabled = true;
            RangeBackground.enabled = true;

            RangeBackground_HasFired.enabled = false;

            if ((pSmallWeapon.bIsLATW == true) || (pSmallWeapon.bIsDC == true))
            {
                RangeBackground.enabled = true;

                TMP_Range.enabled = true;
                TMP_Range.text = pSmallWeapon.nNormalRange.ToString();

                return;
            }
            else
            {
                if ((pSmallWeapon.bIsMG == true) || (pSmallWeapon.bIsFT == true))
                {
                    RangeBackground.enabled = true;

                    TMP_Range.enabled = true;
                    TMP_Range.text = pSmallWeapon.nLongRange.ToString();
                    return;
                }
                else
                {
                    if (pSmallWeapon.bIsMTR == true)
                    {
                        RangeBackground.enabled = true;

                        TMP_Range.enabled = true;
                        TMP_Range.text = " " + pSmallWeapon.nMinRange.ToString() + "-" + pSmallWeapon.nNormalRange.ToString();
                        return;
                    }
                    else
                    {
                        RangeBackground.enabled = false;

                        TMP_Range.enabled = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The three rate types map to 17%, 33% and 50%. Any other type leaves the previous text while
    /// the rate elements stay enabled.
    /// </summary>
    void SetRate(pSmallWeapon pSmallWeapon)
    {
        if (pSmallWeapon.bCanShowRate == false)
        {
            RateImage.enabled = false;
            TMP_Rate.enabled = false;
            return;
        }

        RateImage.enabled = true;
        TMP_Rate.enabled = true;

        if (pSmallWeapon.RateType == Types.RateType.Rate_1)
        {
            TMP_Rate.text = "17%";
        }
        else
        if (pSmallWeapon.RateType == Types.RateType.Rate_2)
        {
            TMP_Rate.text = "33%";
        }
        else
        if (pSmallWeapon.RateType == Types.RateType.Rate_3)
        {
            TMP_Rate.text = "50%";
        }
    }

    /// <summary>
    /// The malfunction value is turned into text by Functions.sBreakDownToString.
    /// </summary>
    void SetBreakDown(pSmallWeapon pSmallWeapon)
    {
        if (pSmallWeapon.bCanShowBreakDown == false)
        {
            TMP_BreakDown.enabled = false;
            return;
        }

        TMP_BreakDown.enabled = true;

        TMP_BreakDown.text = Functions.sBreakDownToString(pSmallWeapon.Malfunction);
    }

    /// <summary>
    /// The checks run in this order: rider, KIA/broken/melee or weapon flag, loaded without LMG,
    /// loaded with LMG, pinned flamethrower. A loaded LMG can fire only if its vehicle is not
    /// broken and its hatch is open. Loaded counters return before the pinned-flamethrower check.
    /// </summary>
    static bool bUnableToFire(pInfantry pInfantry, pSmallWeapon pSmallWeapon)
    {
        Counter theCounter = pInfantry.theCounter;

        if (theCounter.bIsRider == true)
        {
            return true;
        }

        if ((theCounter.bIsKIAed == true) || (theCounter.bIsBroken_OR_Desperate_OR_StunShock == true) ||
            (theCounter.bIsInMelee == true) || (pSmallWeapon.bUnableToFire == true))
        {
            return true;
        }

        if ((theCounter.bIsLoadedInVehicle == true) && (pSmallWeapon.bIsLMG == false))
        {
            return true;
        }

        if ((theCounter.bIsLoadedInVehicle) && (pSmallWeapon.bIsLMG == true))
        {
            if ((theCounter.TheVehicleLoadedIn.bIsBroken_OR_Desperate_OR_StunShock == true) ||
                (theCounter.TheVehicleLoadedIn.bHatchIsOpen == false))
            {
                return true;
            }
            return false;
        }

        if ((theCounter.bIsPinned == true) && (pSmallWeapon.bIsFT == true))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Colours the firepower background. With no infantry it is green, and it is hidden when unable
    /// to fire. In the advance phase it is red if the counter moved this turn, otherwise green. In
    /// other phases a weapon moved to a new hex is yellow if it can still fire and red if not. A
    /// weapon that has not moved is red when it cannot fire, yellow when pinned, and green
    /// otherwise.
    /// </summary>
    void SetFireMove(pInfantry pInfantry, pSmallWeapon pSmallWeapon)
    {
        if (pInfantry == null)
        {
            // The branch without infantry sets only the colour and leaves the enabled flag as it
            // was.
            FPBackground.color = ColorGreenBar;

            return;
        }

        Counter theCounter = pInfantry.theCounter;


        if (bUnableToFire(pInfantry, pSmallWeapon) == true)
        {
            FPBackground.enabled = false;

            return;
        }

        FPBackground.enabled = true;

        if (theCounter.world.Phase == Phase.AdvancePhase)
        {
            if (theCounter.bMovedThisTurn == true)
            {
                FPBackground.color = ColorRedBar;
            }

            else
            {
                FPBackground.color = ColorGreenBar;
            }
        }
        else
        {

            if (pSmallWeapon.bMovedToNewHex == true)
            {
                if (pSmallWeapon.bCanFire == false)
                {
                    if (bDebugColors == true)
                    {
                        Debug.Log("moved + fired");
                    }
                    FPBackground.color = ColorRedBar;
                }
                else
                {
                    if (bDebugColors == true)
                    {
                        Debug.Log("moved ");
                    }
                    FPBackground.color = ColorYellowBar;
                }
            }
            else
            {
                if (pSmallWeapon.bCanFire == false)
                {
                    FPBackground.color = ColorRedBar;
                    if (bDebugColors == true)
                    {
                        Debug.Log("prep advace fired");
                    }
                }
                else
                {

                    if (theCounter.bIsPinned == true)
                    {
                        FPBackground.color = ColorYellowBar;
                        return;
                    }

                    FPBackground.color = ColorGreenBar;
                }
            }
        }
    }

    /// <summary>
    /// Fills the smoke ammo text and the calibre label for mortars; for example a calibre of 60
    /// reads "60 mm". TMP_MRT_Name is used whenever TMP_Smoke_Ammo is assigned.
    /// </summary>
    void SetMortar(pSmallWeapon pSmallWeapon)
    {
        if (pSmallWeapon.bIsMTR == true)
        {
            if (TMP_Smoke_Ammo != null)
            {
                TMP_Smoke_Ammo.enabled = true;
                TMP_MRT_Name.enabled = true;
                TMP_Smoke_Ammo.text = pSmallWeapon.sGetSmokeAmmoString();

                TMP_MRT_Name.text = pSmallWeapon.nGunCaliber.ToString() + " mm";
            }
        }
        else
        {
            if (TMP_Smoke_Ammo != null)
            {
                TMP_Smoke_Ammo.enabled = false;
                TMP_MRT_Name.enabled = false;
            }
        }
    }

    /// <summary>
    /// Computes the firepower shown after modifiers. The foreground sprite shows the reduced value,
    /// and the background sprite shows the original value when it differs. Without infantry, only
    /// MG and FT weapons show anything.
    /// </summary>
    void SetFirePower(pInfantry pInfantry, pSmallWeapon pSmallWeapon)
    {
        float fFirePower;
        float fInitialFirePower;


        if (pInfantry == null)
        {
            if (pSmallWeapon.bIsMG == true)
            {
                fFirePower = pSmallWeapon.nFirePower;
                fInitialFirePower = fFirePower;

                if (fFirePower < 1)
                {
                    FP_image.enabled = false;
                    FullFP_image.enabled = false;
                    return;
                }

                FP_image.enabled = true;

                FP_image.sprite = nGetFirePowerSprite(fFirePower, aFirePowerSprites);
                if (fFirePower < fInitialFirePower)
                {
                    FullFP_image.sprite = nGetFirePowerSprite(fInitialFirePower, aFirePowerBackGrounfSprites);

                    FullFP_image.enabled = true;

                    return;
                }

                FullFP_image.enabled = false;
            }
            else
            {
                if (pSmallWeapon.bIsFT == true)
                {
                    FP_image.sprite = FlameThrowerSprite;
                    FullFP_image.sprite = FlameThrowerSprite_BG;

                    FP_image.enabled = true;
                    FullFP_image.enabled = true;
                }
                else
                {
                    FP_image.enabled = false;
                    FullFP_image.enabled = false;
                }
            }

            return;
        }


        if (bUnableToFire(pInfantry, pSmallWeapon) == true)
        {
            FP_image.enabled = false;
            FullFP_image.enabled = false;

            return;
        }

        // A flamethrower shows its full sprite only if it can fire at range 1 and the infantry is
        // not pinned, and the BG sprite otherwise. FullFP_image is hidden in both cases.
        if (pSmallWeapon.bIsFT == true)
        {
            if ((pSmallWeapon.bCanFire_FT_AtRange(1) == true) && (pInfantry.bIsPinned == false))
            {
                FP_image.sprite = FlameThrowerSprite;
                float fFillAmount_BackGround = 1;

                FullFP_image.fillAmount = fFillAmount_BackGround;
                FP_image.fillAmount = fFillAmount_BackGround;

                FP_image.enabled = true;
                FullFP_image.enabled = false;
            }
            else
            {
                FP_image.sprite = FlameThrowerSprite_BG;
                float fFillAmount = 1;

                FullFP_image.fillAmount = fFillAmount;

                FP_image.enabled = true;
                FullFP_image.enabled = false;
            }
            return;
        }

        fFirePower = pSmallWeapon.nFirePower;
        fInitialFirePower = fFirePower;
        Counter theCounter = pInfantry.theCounter;

        // Modifiers stack in order. For example, firepower 4 that is pinned (2) and then moved as
        // an LMG (1) shows index 0, over a background of index 6 for the original 4.
        if (pSmallWeapon.bCanFire == false)
        {
            fFirePower = 0;
        }
        else
        {
            if (pInfantry.bIsPinned == true)
            {
                fFirePower = fFirePower / 2.0f;
            }
            // After moving to a new hex, only an LMG keeps firepower, at half value; any other
            // weapon drops to 0.
            if (pSmallWeapon.bMovedToNewHex == true)
            {
                if (pSmallWeapon.bIsLMG == true)
                {
                    fFirePower = fFirePower / 2.0f;
                }
                else
                {
                    fFirePower = 0;
                }
            }

            // Loaded infantry can fire only an LMG, and only from an intact vehicle with an open
            // hatch. The LMG is quartered in a truck and halved otherwise, then raised to at least
            // 1. For example, 2 in a truck gives 0.5, which becomes 1.
            if (theCounter.bIsLoadedInVehicle == true)
            {
                if ((theCounter.TheVehicleLoadedIn.bIsBroken_OR_Desperate_OR_StunShock == true) ||
                    (theCounter.TheVehicleLoadedIn.bHatchIsOpen == false))
                {
                    fFirePower = 0;
                }
                else
                {
                    if (pSmallWeapon.bIsLMG == true)
                    {
                        if (theCounter.bIsLoaded_in_Truck == true)
                        {
                            fFirePower = fFirePower / 4.0f;
                        }
                        else
                        {
                            fFirePower = fFirePower / 2.0f;
                        }

                        if (fFirePower < 1.0f)
                        {
                            fFirePower = 1.0f;
                        }
                    }
                    else
                    {
                        fFirePower = 0;
                    }
                }
            }
        }

        // Below 1, both images are hidden. This covers a weapon that cannot fire and a non-LMG
        // that has moved.
        if (fFirePower < 1)
        {
            FP_image.enabled = false;
            FullFP_image.enabled = false;
            return;
        }

        FP_image.enabled = true;

        FP_image.sprite = nGetFirePowerSprite(fFirePower, aFirePowerSprites);
        // Only when modifiers lowered the value does the background show the original firepower.
        if (fFirePower < fInitialFirePower)
        {
            FullFP_image.sprite = nGetFirePowerSprite(fInitialFirePower, aFirePowerBackGrounfSprites);

            FullFP_image.enabled = true;

            return;
        }

        FullFP_image.enabled = false;
    }

    /// <summary>
    /// Weight is nPP minus one, shown as a count followed by an inline TMP sprite tag. nPP 1 gives
    /// an empty weight, and nPP 3 gives "2x" plus the sprite.
    /// </summary>
    void SetWeightAndName(pSmallWeapon pSmallWeapon)
    {

        string sWeight = "";

        int n = pSmallWeapon.nPP - 1;

        if (n == 0)
        {
            TMP_Name.text = pSmallWeapon.sNameSprite;

            TMP_Weight.text = "";

            return;
        }

        TMP_Name.text = pSmallWeapon.sNameSprite;

        sWeight = sWeight + n.ToString() + "x<sprite=137>";
        TMP_Weight.text = sWeight;

    }

    /// <summary>
    /// Without a malfunction, all repair elements are hidden. A destroyed weapon shows the
    /// destroyed text with the black wrench. Otherwise the repair chance is shown as 17%, 33% or
    /// 50% with the purple wrench.
    /// </summary>
    void SetRepair(pSmallWeapon _pSmallWeapon)
    {
        if (_pSmallWeapon.bis_malfunction == false)
        {
            TMP_Destroid.enabled = false;
            WrenchImage.enabled = false;
            TMP_Repair.enabled = false;

            return;
        }

        WrenchImage.enabled = true;

        if (_pSmallWeapon.bis_destroid_SW == true)
        {
            TMP_Repair.enabled = false;

            WrenchImage.color = ColorBlackBar;

            TMP_Destroid.enabled = true;
        }
        else
        {
            TMP_Destroid.enabled = false;
            TMP_Repair.enabled = true;

            WrenchImage.color = ColorPurpleBar;

            if (_pSmallWeapon.RepairType == Types.RepairType.Repair_1)
            {
                TMP_Repair.text = "17%";
            }
            else
            if (_pSmallWeapon.RepairType == Types.RepairType.Repair_2)
            {
                TMP_Repair.text = "33%";
            }
            else
            if (_pSmallWeapon.RepairType == Types.RepairType.Repair_3)
            {
                TMP_Repair.text = "50%";
            }
        }
    }

    /// <summary>
    /// Shows a weapon with no owning infantry, so range, fire/move and firepower take their
    /// branches for no infantry. ButtonImage stops catching pointer raycasts.
    /// </summary>
    public void Init(pSmallWeapon _pEditSmallWeapon)
    {
        if (_pEditSmallWeapon == null)
        {
            Debug.Log("_pEditSmallWeapon == null ");
            return;
        }
        SetSmallWeaponVales(null, _pEditSmallWeapon);

        ButtonImage.raycastTarget = false;

        SquadImage.sprite = _pEditSmallWeapon.SW_Sprite;

    }
    /// <summary>
    /// Shared by every setter. It applies the nationality tint only when infantry is given, then
    /// runs each stat setter. The DM block reads m_theInfantry and m_bDoctrineUnits, which the
    /// caller must have set beforehand.
    /// </summary>
    void SetSmallWeaponVales(pInfantry pInfantry, pSmallWeapon _pSmallWeapon)
    {
        if (pInfantry != null)
        {
            SetNationality(pInfantry.Nationality);
        }

        m_pSmallWeapon = _pSmallWeapon;

        SetRange(pInfantry, m_pSmallWeapon);

        SetRate(m_pSmallWeapon);

        SetWeightAndName(m_pSmallWeapon);

        SetBreakDown(m_pSmallWeapon);

        SetFireMove(pInfantry, m_pSmallWeapon);

        SetFirePower(pInfantry, m_pSmallWeapon);

        SetRepair(m_pSmallWeapon);

        SetMortar(m_pSmallWeapon);

        SquadImage.sprite = m_pSmallWeapon.SW_Sprite;

        // DM_Button is tested through Unity's object truthiness, so a missing button skips this
        // whole block, including the Drop button.
        if (DM_Button)
        {
            if ((m_bDoctrineUnits == true) && (pInfantry != null) &&
                (pInfantry.bIsBroken_OR_Desperate == false))
            {
                // Dismantling needs a weapon that supports it, and infantry that has neither fired
                // nor moved to a new hex and is not in water. Drop_Button is shown for every
                // unbroken doctrine infantry regardless.
                if ((m_pSmallWeapon.bCanDismantle == true) && (m_theInfantry.bFiredThisTurn == false) &&
                    (m_theInfantry.bHasMovedToNewHex == false) && (m_theInfantry.bIsInWater == false))
                {

                    DM_Button.gameObject.SetActive(true);
                    DM_Button.enabled = true;

                    if (m_pSmallWeapon.bIsDismantled == true)
                    {
                        DM_Button.image.sprite = Sprite_CanMantel;
                    }
                    else
                    {
                        DM_Button.image.sprite = Sprite_CanDismantel;
                    }
                }
                else
                {
                    DM_Button.enabled = false;
                    DM_Button.gameObject.SetActive(false);
                }

                Drop_Button.gameObject.SetActive(true);
                Drop_Button.enabled = true;
            }
            else
            {
                DM_Button.enabled = false;
                DM_Button.gameObject.SetActive(false);

                Drop_Button.gameObject.SetActive(false);
                Drop_Button.enabled = false;
            }
        }
    }

    /// <summary>
    /// In the editor it only switches the dismantled state and refreshes the panel for the hex. In
    /// play it plays a sound first, then activates the owner if needed and reactivates the active
    /// counter.
    /// </summary>
    public void DM_ButtonClick()
    {
        HideOrderPopup();

        if (bIsScenarioEdit == true)
        {
            if (m_pSmallWeapon.bCanDismantle == true)
            {
                m_pSmallWeapon.SwitchDM();
            }

            SetSmallWeaponVales(m_theInfantry.pInfantry, m_pSmallWeapon);

            m_theInfantry.ShowTankOrSoldiers();

            m_PanelUnits.SetHexScenarioEditUnits(m_theInfantry.actualCounterHex, true);
            return;
        }

        if (m_pSmallWeapon.bCanDismantle == true)
        {
            // The sound is chosen from the state before SwitchDM, so a dismantled weapon plays the
            // assemble sound.
            if (m_pSmallWeapon.bIsDismantled == true)
            {
                m_theInfantry.world.GameUI.AudioPlayAssemble();
            }
            else
            {
                m_theInfantry.world.GameUI.AudioPlayDismantle();
            }

            m_pSmallWeapon.SwitchDM();
        }

        SetSmallWeaponVales(m_theInfantry.pInfantry, m_pSmallWeapon);

        m_theInfantry.ShowTankOrSoldiers();

        if (m_theInfantry.bIsActiv == false)
        {
            m_theInfantry.world.activeCounter.Activate(m_theInfantry);
        }
        m_theInfantry.world.activeCounter.ReActivate();

    }

    /// <summary>
    /// Drops this weapon from the infantry. In the editor the panel for the hex is refreshed, and
    /// in play the drop sound plays and the owner is activated and reactivated.
    /// </summary>
    public void Drop_ButtonClick()
    {
        HideOrderPopup();

        if (bIsScenarioEdit == true)
        {
            m_theInfantry.pInfantry.DropOneSmallWeapon(m_pSmallWeapon);

            m_theInfantry.pInfantry.ShowSoldiers();

            m_PanelUnits.SetHexScenarioEditUnits(m_theInfantry.actualCounterHex, true);
            return;
        }

        m_theInfantry.world.GameUI.AudioPlayDrop();

        m_theInfantry.pInfantry.DropOneSmallWeapon(m_pSmallWeapon);

        m_theInfantry.ShowTankOrSoldiers();

        if (m_theInfantry.bIsActiv == false)
        {
            m_theInfantry.world.activeCounter.Activate(m_theInfantry);
        }
        m_theInfantry.world.activeCounter.ReActivate();

    }

    /// <summary>
    /// Entry point for a weapon carried by a counter. In the editor the scenario year is applied to
    /// the weapon before any value is read. m_bOnSet brackets the whole call, so SetOn here only
    /// recolours ActiveImage.
    /// </summary>
    public void SetSmallWeaponVales(PanelUnits _PanelUnits, Counter _theInfantry, pSmallWeapon _pSmallWeapon, bool _bDoctrineUnits, Image Background, Image imageHatchOpen)
    {
        if (TMP_GunName != null)
        {
            TMP_GunName.enabled = false;
        }

        m_bIsGun = false;

        m_bOnSet = true;

        m_PanelUnits = _PanelUnits;

        bIsScenarioEdit = _PanelUnits.world.bIsScenarioEdit;

        if (bIsScenarioEdit == true)
        {
            int nScenarioYear = _PanelUnits.world.WorldScenarioEdit.ScenarioLoader.ScenarioYear;

            _pSmallWeapon.SetScenarioYear(nScenarioYear);
        }

        this.World = _PanelUnits.world;
        m_theInfantry = _theInfantry;
        m_bDoctrineUnits = _bDoctrineUnits;

        // The hint objects get GameUI only in play with doctrine units; DM_ButtonHint is assumed
        // present whenever Drop_ButtonHint is.
        if ((bIsScenarioEdit == false) && (m_bDoctrineUnits == true) && (Drop_ButtonHint != null))
        {
            Drop_ButtonHint.GameUI = World.GameUI;
            DM_ButtonHint.GameUI = World.GameUI;
        }

        if (m_theInfantry != null)
        {
            if (m_theInfantry.bIsLoadedInVehicle == true)
            {
                if (m_theInfantry.m_Nationality == Nationality.American)
                {
                    Background.sprite = BackgroundSprite_A;
                    imageHatchOpen.sprite = BackgroundSprite_A;
                }
                else if (m_theInfantry.m_Nationality == Nationality.German)
                {
                    Background.sprite = BackgroundSprite_G;
                    imageHatchOpen.sprite = BackgroundSprite_G;
                }
                else if (m_theInfantry.m_Nationality == Nationality.Russian)
                {
                    Background.sprite = BackgroundSprite_R;
                    imageHatchOpen.sprite = BackgroundSprite_R;
                }
            }

            SetSmallWeaponVales(m_theInfantry.pInfantry, _pSmallWeapon);
        }
        else
        {
            SetSmallWeaponVales(null, _pSmallWeapon);
        }


        // The hint type follows the dismantled state at the time of this call and is not refreshed
        // after DM_ButtonClick.
        if ((_pSmallWeapon.bCanDismantle == true) && (bIsScenarioEdit == false) && (DM_ButtonHint != null))
        {
            if (_pSmallWeapon.bIsDismantled == true)
            {
                DM_ButtonHint.hintButtonType = HintButtonType.Assemble_SW;
            }
            else
            {
                DM_ButtonHint.hintButtonType = HintButtonType.Collapse_SW;
            }
        }

        // The initial on state mirrors the activity of the owner, or of its vehicle when loaded.
        // Non-doctrine rows start off.
        if ((m_bDoctrineUnits == true) && (m_theInfantry != null))
        {
            if (m_theInfantry.bIsLoadedInVehicle == true)
            {
                SetOn(m_theInfantry.TheVehicleLoadedIn.bIsActiv);

            }
            else
            {
                SetOn(m_theInfantry.bIsActiv);
            }
        }
        else
        {
            SetOn(false);
        }

        m_bOnSet = false;
    }

    /// <summary>
    /// Shows a weapon lying on the ground. It re-enables elements that a previous gun display may
    /// have hidden, and then the setters hide whatever does not apply. Afterwards ActiveImage takes
    /// the weapon's national colour instead of an on/off tint.
    /// </summary>
    public void SetSmallWeapon_OnGround_Vales(PanelUnits _PanelUnits, pSmallWeapon _pSmallWeapon)
    {
        m_bIsGun = false;
        TMP_GunName.enabled = false;
        m_bOnSet = true;

        m_PanelUnits = _PanelUnits;

        this.World = m_PanelUnits.world;


        m_theInfantry = null;
        m_bDoctrineUnits = false;


        TMP_Name.enabled = true;
        TMP_Weight.enabled = true;
        TMP_Pin.enabled = true;
        TMP_FP.enabled = true;
        FP_image.enabled = true;
        FullFP_image.enabled = true;
        FPBackground.enabled = true;
        TMP_Smoke_Ammo.enabled = true;
        TMP_MRT_Name.enabled = true;

        SetSmallWeaponVales(null, _pSmallWeapon);

        ActiveImage.color = GetNationalColor(_pSmallWeapon.Nationality);

        m_bOnSet = false;
    }

    /// <summary>
    /// Shows an unlimbered gun on the ground, using the gun's name, sprite and national colour and
    /// hiding every weapon stat and button. SetOn(false) runs while m_bOnSet is true, so
    /// m_pSmallWeapon is not touched. ActiveImage is then recoloured by nationality.
    /// </summary>
    public void SetGun_OnGround_Values(PanelUnits _PanelUnits, Counter _theGun)
    {
        m_bIsGun = true;

        m_bOnSet = true;
        m_TheGun = _theGun;

        m_PanelUnits = _PanelUnits;

        this.World = m_PanelUnits.world;


        m_theInfantry = null;
        m_bDoctrineUnits = false;


        SetOn(false);

        SquadImage.sprite = _theGun.pTank.vehicleValuesInput.UnLimbered_Sprite;
        ActiveImage.color = GetNationalColor(_theGun.pTank.vehicleValuesInput.Nationality);

        TMP_GunName.enabled = true;
        TMP_GunName.text = m_TheGun.pTank.vehicleValuesInput.sDisplayName;


        TMP_Name.enabled = false;
        TMP_BreakDown.enabled = false;
        TMP_Pin.enabled = false;
        TMP_Weight.enabled = false;
        TMP_Range.enabled = false;
        TMP_FP.enabled = false;
        TMP_Smoke_Ammo.enabled = false;
        TMP_MRT_Name.enabled = false;

        FP_image.enabled = false;
        FullFP_image.enabled = false;
        FPBackground.enabled = false;
        RangeBackground.enabled = false;
        RangeBackground_HasFired.enabled = false;
        RateImage.enabled = false;
        TMP_Rate.enabled = false;

        WrenchImage.enabled = false;
        TMP_Repair.enabled = false;
        TMP_Destroid.enabled = false;

        DM_Button.enabled = false;
        DM_Button.gameObject.SetActive(false);
        Drop_Button.gameObject.SetActive(false);
        Drop_Button.enabled = false;

        m_bOnSet = false;
    }

    /// <summary>
    /// Records the on state and recolours ActiveImage. The weapon's SetActive is called only
    /// outside the setters, when m_bOnSet is false, so toggles made by clicks reach the weapon.
    /// </summary>
    void SetOn(bool _bOn)
    {
        m_bOn = _bOn;

        if (m_bOn == true)
        {
            ActiveImage.color = colorActive;
        }
        else
        {
            ActiveImage.color = nonActiveColor;
        }

        if (m_bOnSet == false)
        {
            m_pSmallWeapon.SetActive(m_bOn);
        }
    }
}
