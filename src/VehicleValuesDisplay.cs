/*
 * Fills one vehicle or gun data card in the Unity UI from a pTank and the VehicleValuesInput it
 * carries. SetVehicleValues, or SetCounterValues which forwards a Counter's pTank, is the public
 * entry. It caches the input, then calls private helpers in a fixed sequence; each helper enables,
 * hides, colours, fills or moves one group of Images and TextMeshPro texts. The helpers share the
 * cached vehicleValuesInput and the per-call flags bIsGun, bIsUnarmored, bHas_left_MGs and
 * bMortar, so later steps such as ammo-container placement and the flamethrower layout depend on
 * earlier steps having run. A green checkmark is shown or hidden separately.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using TMPro;
using myFunctions;
using Types;

/// <summary>
/// Each SetVehicleValues call repaints the elements it touches, so one card can be reused for
/// different vehicles. An element keeps its state from an earlier call only where the branch taken
/// does not set it.
/// </summary>
public class VehicleValuesDisplay : MonoBehaviour
{
    //color
    Color32 ColorDarkRed = myFunctions.Functions.HexToColor("ED6464");
    Color32 ColorRedBar = myFunctions.Functions.HexToColor("ED6464");
    Color32 ColorYellowBar = myFunctions.Functions.HexToColor("F2D67E");
    Color32 ColorGreenBar = myFunctions.Functions.HexToColor("7BC784");
    Color32 ColorPurpleBar = myFunctions.Functions.HexToColor("5e3682");
    Color32 ColorBlackBar = myFunctions.Functions.HexToColor("571B21");
    Color32 ColorIntensiveBar = myFunctions.Functions.HexToColor("E35326");
    Color32 ColorGunOk = myFunctions.Functions.HexToColor("3F403F");

    bool bSmokeOn = true;

    /// <summary>
    /// SetVehicleValues picks this sprite from the limbered state for guns, or from the hatch or
    /// passenger state for vehicles. Its size is reset to 240 by 100 on every call.
    /// </summary>
    public Image VehicleImage;

    [Header("Concealmet")]
    public Image ConcealmentOwnImage;
    public Image ConcealmentEnemyImage;
    public Image TI_1_Image;

    [Header("Flamethrower")]
    public Image FlamethrowerImage;
    public Image Flamethrower_As_MA_Image;
    public Sprite Flamethrower24;
    public Sprite Flamethrower30;
    public Sprite Flamethrower32;
    public Sprite Flamethrower24_fired;
    public Sprite Flamethrower30_fired;
    public Sprite Flamethrower32_fired;

    [Header("Ammo")]
    public RectTransform AmmoContainer;

    [Header("Passengers")]
    public RectTransform Passengers;
    public TMP_Text TXT_Passengers;
    public TMP_Text TXT_Riders;

    [Header("Target Size")]
    public Image TargetSizeImage;
    public Sprite[] TargetSizeSprites;

    [Header("Movement Smoke")]
    public Image Smoke;

    [Header("Hooks & Weight")]
    public Image Hook;
    public TMP_Text TXT_GunWeight;

    [Header(" AF Images")]
    public Image AF_FrontTurret;
    public Image AF_SideTurret;
    public Image AF_RearTurret;
    public Image AF_FrontHull;
    public Image AF_SideHull;
    public Image AF_RearHull;
  
    [Header("AF Sprites")]
    public Sprite[] AF_Sprites = new Sprite[11];

    /// <summary>
    /// Uses the same index order as AF_Sprites and is read only by SetRearArmorValues for the rear
    /// turret and rear hull.
    /// </summary>
    public Sprite[] rAF_Sprites = new Sprite[11];

    [Header("Text")]
    public TMP_Text TMP_Name;
    /// <summary>
    /// Shows half of the movement points left, the static MPs value, or nothing, depending on
    /// counter, gun and immobilized state.
    /// </summary>
    public TMP_Text TMP_MPs;
    public TMP_Text TMP_Gun;
    public TMP_Text TMP_Flamethrower;
    public TMP_Text TMP_Immobilized;
    public TMP_Text TMP_Ammo;
    public TMP_Text TMP_SmokeAmmo;

    [Header("Immobilized")]
    public Image ImmobilizedBackground;
    public Image GearWheel;

    [Header("Text MG")]
    public TMP_Text TMP_BMG;
    public TMP_Text TMP_CMG;
    public TMP_Text TMP_AAMG;
    public TMP_Text TMP_RMG;

    [Header("Firepower Values")]
    public Image AAMG_FP;
    public Image CMG_FP;
    public Image BMG_FP;
    public Image RMG_FP;

    public Image MA_FP_Full;
    public Image AAMG_FP_Full;
    public Image CMG_FP_Full;
    public Image BMG_FP_Full;
    public Image RMG_FP_Full;

    [Header("MG Frames")]
    public Image AAMG_Frame;
    public Image CMG_Frame;
    public Image BMG_Frame;
    public Image RMG_Frame;

    [Header("MG Wrench")]
    public Image AAMG_Wrench;
    public Image CMG_Wrench;
    public Image BMG_Wrench;
    public Image RMG_Wrench;

    [Header("MG CA")]
    public Image AAMG_NoFire_Frontal;

    [Header("BreakDown")]
    public TMP_Text TMP_BreakDown;
    public TMP_Text TMP_SecundaryBreakDown;

    [Header("SmokeDispenser")]
    public Image SmokeDispenserImage;
    public TMP_Text TMP_SmokeDispenser;
    public Sprite Dispenser_Sprite;
    public Sprite Dispenser_Mortar_Sprite;
    public Sprite Dispenser_sN_Sprite;
    public Image Dispenser_Used;

    [Header("Rate")]
    public Image RateImage;
    public TMP_Text TMP_Rate;

    [Header("Mortar")]
    public Image MortarImage;
    public Sprite Mortar_Sprite;
    public Sprite Mortar_X_Sprite;
    public Sprite Mortar_Green_Sprite;
    public Sprite Mortar_Yellow_Sprite;
    public Sprite Mortar_Red_Sprite;
    public Sprite Mortar_Overheat_Sprite;
    public Sprite Mortar_Wrench_Sprite;
    public TMP_Text TMP_MortarRange;
    public Image MortarRangeImage;

    [Header("Gun Barrel")]
    public Image GunBarrelImage;
    public RectTransform GunBarrelContainer;
    public Sprite BarrelShortSprite;
    public Sprite BarrelNormalSprite;
    public Sprite BarrelLongSprite;
    public Sprite BarrelVeryLongSprite;
    public Sprite BarrelShort_X_Sprite;
    public Sprite BarrelNormal_X_Sprite;
    public Sprite BarrelLong_X_Sprite;
    public Sprite BarrelVeryLong_X_Sprite;
    public Sprite BarrelShort_Green_Sprite;
    public Sprite BarrelNormal_Green_Sprite;
    public Sprite BarrelLong_Green_Sprite;
    public Sprite BarrelVeryLong_Green_Sprite;
    public Sprite BarrelShort_Yellow_Sprite;
    public Sprite BarrelNormal_Yellow_Sprite;
    public Sprite BarrelLong_Yellow_Sprite;
    public Sprite BarrelVeryLong_Yellow_Sprite;
    public Sprite BarrelShort_Red_Sprite;
    public Sprite BarrelNormal_Red_Sprite;
    public Sprite BarrelLong_Red_Sprite;
    public Sprite BarrelVeryLong_Red_Sprite;
    public Sprite BarrelShort_Overheat_Sprite;
    public Sprite BarrelNormal_Overheat_Sprite;
    public Sprite BarrelLong_Overheat_Sprite;
    public Sprite BarrelVeryLong_Overheat_Sprite;
    public Sprite BarrelShort_Wrench_Sprite;
    public Sprite BarrelNormal_Wrench_Sprite;
    public Sprite BarrelLong_Wrench_Sprite;
    public Sprite BarrelVeryLong_Wrench_Sprite;

    [Header("Hatch")]
    public Image AAMG_NoFire_Close_Hatch;
    public Image AAMG_NoFire_Open_Hatch;
    public Image CMG_NoFire_Open_Hatch;
    public Image CMG_NoFire_Close_Hatch;
    public Image RMG_NoFire_Open_Hatch;
    public Image Dispenser_NoFire_Close_Hatch;
    public Image Dispenser_NoFire_Open_Hatch;
    public Image Mortar_NoFire_Close_Hatch;
    public Image Gun_NoFire_Close_Hatch;
    public Image Gun_NoFire_Open_Hatch;

    [Header("Stun Shock")]
    public Image StunImage_1;
    public Image StunImage_2;
    public Image StunImage_3;

    public Image ShockedBackground;
    public TMP_Text TMP_Shocked;

    public Image StunnedBackground;
    public TMP_Text TMP_Stunned;

    /// <summary>
    /// Cached from pTank at the start of each SetVehicleValues call and read by nearly every
    /// helper, so no helper may run before that assignment.
    /// </summary>
    VehicleValuesInput vehicleValuesInput;

    [Header("Concealment Sprites")]
    public Sprite EnemyConcealmentTank_A;
    public Sprite EnemyConcealmentTank_R;
    public Sprite EnemyConcealmentTank_G;

    /// <summary>
    /// SetMG sets this when BMG, TMG or AAMG is present; RMG does not set it. SetVehicleValues
    /// reads it with bMortar to place the ammo container.
    /// </summary>
    private bool bHas_left_MGs = false;
    /// <summary>
    /// SetGun resets this and sets it when the input has a mortar.
    /// </summary>
    private bool bMortar = false;

    [Header("GreenCheckmark")]
    public Image GreenCheckmark;

    /// <summary>
    /// SetMGPosition sets these when the main gun type is Gun_AAMG or Gun_CMG, so that the frame
    /// moves into the main-armament slot.
    /// </summary>
    bool bMA_AAMG = false;
    bool bMA_TMG = false;
    /// <summary>
    /// SetVehicleValues sets both flags. It must set them before SetMGPosition, which reads
    /// bIsUnarmored.
    /// </summary>
    bool bIsUnarmored = false;
    bool bIsGun = false;

    /// <summary>
    /// Does nothing unless bIsVehicleMortar is set. Checks destroyed, then malfunction, then fire
    /// state, so the most serious state wins. Moving to a new hex or having the engine started both
    /// count as moved, which turns a ready mortar yellow instead of green.
    /// </summary>
    private void SetMortar_Sprite(pTank pTank){
        if (pTank.bIsVehicleMortar){

            bool bHasMoved = false;
            if (pTank.theCounter != null && pTank.theCounter.bHasMovedToNewHex){
                bHasMoved = true;
            }
            if (pTank.bIsEngineStarted){
                bHasMoved = true;
            }
            MortarImage.enabled = true;
            if (pTank.bis_destroid_MA){
                // A destroyed mortar hides the range and rate. SetGun runs its rate block after
                // this call, so the rate may be shown again there.
                TMP_MortarRange.enabled = false;
                MortarRangeImage.enabled = false;
                TMP_Rate.enabled = false;
                MortarImage.sprite = Mortar_X_Sprite;
            } else if (pTank.bis_malfunction_MA){
                // On a malfunction the range is hidden, but TMP_Rate is left as it is.
                TMP_MortarRange.enabled = false;
                MortarRangeImage.enabled = false;
                MortarImage.sprite = Mortar_Wrench_Sprite;
            } else {
                if (pTank.bCanFire_MA){
                    // Required intensive fire takes precedence over movement when choosing the
                    // sprite.
                    if (pTank.bMustIntensive_Fire_MA){
                        MortarImage.sprite = Mortar_Overheat_Sprite;
                    }else{
                        if (bHasMoved){
                            MortarImage.sprite = Mortar_Yellow_Sprite;
                        }else{
                            MortarImage.sprite = Mortar_Green_Sprite;
                        }
                    }
                    TMP_MortarRange.enabled = true;
                    MortarRangeImage.enabled = true;
                    
                    // The range text is nMinRange followed by the literal "-50"; for example,
                    // nMinRange 3 gives "3-50".
                    TMP_MortarRange.text = pTank.nMinRange.ToString() + "-50";
                }else{
                    // When the mortar cannot fire, only the sprite changes. The range text and
                    // image keep their state from the previous call.
                    MortarImage.sprite = Mortar_Red_Sprite;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same state order as the mortar, with a four-way switch on GunSize for each state.
    /// Runs only when bHasBarrel is set. A GunSize outside the four cases, or a working gun with
    /// nAPBasicToKill of zero or less, leaves GunBarrelImage.sprite unchanged.
    /// </summary>
    private void SetGunBarrelsSprite(pTank pTank){
        if (pTank.bHasBarrel){
            bool bHasMoved = false;
            if (pTank.theCounter != null && pTank.theCounter.bHasMovedToNewHex){
                bHasMoved = true;
            }
            if (pTank.bIsEngineStarted){
                bHasMoved = true;
            }
            if (pTank.bis_destroid_MA){
                // SetGun calls this after its rate block and then hides the rate again for a
                // destroyed gun, so this disable holds.
                TMP_Rate.enabled = false;
                switch (vehicleValuesInput.GunSize)
                {
                    case Types.GunSize.Short:{
                        GunBarrelImage.sprite = BarrelShort_X_Sprite;
                    } break;
                    case Types.GunSize.Normal:{
                        GunBarrelImage.sprite = BarrelNormal_X_Sprite;
                    } break;
                    case Types.GunSize.Long:{
                        GunBarrelImage.sprite = BarrelLong_X_Sprite;
                    } break;
                    case Types.GunSize.VeryLong:{
                        GunBarrelImage.sprite = BarrelVeryLong_X_Sprite;
                    } break;
                }
            } else if (pTank.bis_malfunction_MA){
                switch (vehicleValuesInput.GunSize)
                {
                    case Types.GunSize.Short:{
                        GunBarrelImage.sprite = BarrelShort_Wrench_Sprite;
                    } break;
                    case Types.GunSize.Normal:{
                        GunBarrelImage.sprite = BarrelNormal_Wrench_Sprite;
                    } break;
                    case Types.GunSize.Long:{
                        GunBarrelImage.sprite = BarrelLong_Wrench_Sprite;
                    } break;
                    case Types.GunSize.VeryLong:{
                        GunBarrelImage.sprite = BarrelVeryLong_Wrench_Sprite;
                    } break;
                }

            } else {
                // No ready, moved, overheat or cannot-fire sprite is chosen unless nAPBasicToKill
                // is positive.
                if (vehicleValuesInput.nAPBasicToKill > 0)
                {
                    if (pTank.bCanFire_MA){
                        // Required intensive fire outranks movement, as for the mortar.
                        if (pTank.bMustIntensive_Fire_MA){
                            switch (vehicleValuesInput.GunSize)
                            {
                                case Types.GunSize.Short:{
                                    GunBarrelImage.sprite = BarrelShort_Overheat_Sprite;
                                } break;
                                case Types.GunSize.Normal:{
                                    GunBarrelImage.sprite = BarrelNormal_Overheat_Sprite;
                                } break;
                                case Types.GunSize.Long:{
                                    GunBarrelImage.sprite = BarrelLong_Overheat_Sprite;
                                } break;
                                case Types.GunSize.VeryLong:{
                                    GunBarrelImage.sprite = BarrelVeryLong_Overheat_Sprite;
                                } break;

                            }
                        }else{
                            // Movement means a new hex this turn or a started engine, as computed
                            // above.
                            if (bHasMoved){
                                switch (vehicleValuesInput.GunSize)
                                {
                                    case Types.GunSize.Short:{
                                        GunBarrelImage.sprite = BarrelShort_Yellow_Sprite;
                                    } break;
                                    case Types.GunSize.Normal:{
                                        GunBarrelImage.sprite = BarrelNormal_Yellow_Sprite;
                                    } break;
                                    case Types.GunSize.Long:{
                                        GunBarrelImage.sprite = BarrelLong_Yellow_Sprite;
                                    } break;
                                    case Types.GunSize.VeryLong:{
                                        GunBarrelImage.sprite = BarrelVeryLong_Yellow_Sprite;
                                    } break;

                                }   
                            }else{
                                switch (vehicleValuesInput.GunSize)
                                {
                                    case Types.GunSize.Short:{
                                        GunBarrelImage.sprite = BarrelShort_Green_Sprite;
                                    } break;
                                    case Types.GunSize.Normal:{
                                        GunBarrelImage.sprite = BarrelNormal_Green_Sprite;
                                    } break;
                                    case Types.GunSize.Long:{
                                        GunBarrelImage.sprite = BarrelLong_Green_Sprite;
                                    } break;
                                    case Types.GunSize.VeryLong:{
                                        GunBarrelImage.sprite = BarrelVeryLong_Green_Sprite;
                                    } break;

                                }
                            }
                        }
                    }else{ //can Not Fire
                        // A gun that is neither destroyed nor malfunctioning but has bCanFire_MA
                        // false gets the red sprite.
                        switch (vehicleValuesInput.GunSize)
                        {
                            case Types.GunSize.Short:{
                                GunBarrelImage.sprite = BarrelShort_Red_Sprite;
                            } break;
                            case Types.GunSize.Normal:{
                                GunBarrelImage.sprite = BarrelNormal_Red_Sprite;
                            } break;
                            case Types.GunSize.Long:{
                                GunBarrelImage.sprite = BarrelLong_Red_Sprite;
                            } break;
                            case Types.GunSize.VeryLong:{
                                GunBarrelImage.sprite = BarrelVeryLong_Red_Sprite;
                            } break;

                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only American, Russian and German have sprites here. Any other nationality returns null, and
    /// SetConcealed assigns that null as the image sprite.
    /// </summary>
    Sprite GetColor(Types.Nationality nat)
    {
        switch (nat)
        {
            case Types.Nationality.American:
                {
                    return EnemyConcealmentTank_A;
                }
            case Types.Nationality.Russian:
                {
                    return EnemyConcealmentTank_R;
                }
            case Types.Nationality.German:
                {
                    return EnemyConcealmentTank_G;
                }
        }
        return null;
    }

    /// <summary>
    /// A concealed enemy counter shows the nationality-specific enemy image, and a concealed
    /// friendly counter shows the own image. If the counter is not concealed, or the pTank has no
    /// counter, both images are hidden.
    /// </summary>
    private void SetConcealed(pTank pTank)
    {
        if (pTank.theCounter != null)
        {
            if (pTank.theCounter.bConcealed)
            {
                if (pTank.theCounter.bIsEnemy)
                {
                    ConcealmentEnemyImage.enabled = true;
                    ConcealmentEnemyImage.sprite = GetColor(pTank.theCounter.m_Nationality);
                    ConcealmentOwnImage.enabled = false;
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
    /// Used for guns instead of the passenger and rider lines. Shows 12 minus nManHandling followed
    /// by the TMP sprite at index 140; nManHandling 9 gives "3 x " plus that sprite. Reads the
    /// input through pTank, which SetVehicleValues has just cached as the same object.
    /// </summary>
    void SetGunManhandling(pTank pTank){
        TXT_Passengers.enabled = false;
        TXT_Riders.enabled = false;
        TXT_GunWeight.enabled = true;

        int nManHandling = pTank.vehicleValuesInput.nManHandling;
        nManHandling = 12- nManHandling;
        string s_Hook = "<sprite=" + 140.ToString() + ">";
        TXT_GunWeight.text = nManHandling.ToString() + " x " + s_Hook;
    }

    /// <summary>
    /// PP decides whether the passenger line is shown, while nPassengerCapacity decides how many
    /// seat icons are drawn. TXT_GunWeight is always hidden here.
    /// </summary>
    void SetPassengerCapacity(pTank pTank)
    {
        int nMax = vehicleValuesInput.PP;
        TXT_GunWeight.enabled = false;

        if (nMax > 0)
        {
            TXT_Passengers.enabled = true;
            // Uses pTank.bUnArmored, not the cached bIsUnarmored, to choose the anchored position.
            if (pTank.bUnArmored){
                Vector2 newPosition = new Vector2(29.3f, 10.2f);
                Passengers.anchoredPosition = newPosition;
            }else{
                Vector2 newPosition = new Vector2(0f, 0f);
                Passengers.anchoredPosition = newPosition;
            }

            int PP_Size = vehicleValuesInput.nPassengerCapacity;
            int PP_Loaded = pTank.nLoadedPassengerCapacity();

            string sPP = "";

            string sPP_Soldier_Nationality = "";
            // A nationality outside the three cases leaves the loaded icon as an empty string, so
            // loaded seats draw nothing.
            switch (vehicleValuesInput.Nationality)
            {                
                case Types.Nationality.American:
                    {
                        sPP_Soldier_Nationality = "<sprite=" + ((int)Types.FireSymbolType.LoadedPassenger_A).ToString() + ">";
                        break;
                    }
                case Types.Nationality.German:
                    {
                        sPP_Soldier_Nationality = "<sprite=" + ((int)Types.FireSymbolType.LoadedPassenger_G).ToString() + ">";
                        break;
                    }
                case Types.Nationality.Russian:
                    {
                        sPP_Soldier_Nationality = "<sprite=" + ((int)Types.FireSymbolType.LoadedPassenger_S).ToString() + ">";
                        break;
                    }
            }
            string sPP_Empty = "<sprite=" + ((int)Types.FireSymbolType.NotLoadedPassenger).ToString() + ">";

            // Counts down from PP_Size, and only indices at or below PP_Loaded get soldiers, so
            // empty icons come first. With 4 seats and 2 loaded, i=4 and i=3 give empty icons and
            // i=2 and i=1 give soldiers. A loaded count above capacity still yields PP_Size icons,
            // and a capacity of zero or less writes an empty string.
            for (int i = PP_Size; i > 0; i--){
                if (i <= PP_Loaded){
                    sPP = sPP + sPP_Soldier_Nationality;
                }else{
                    sPP = sPP + sPP_Empty;
                }
            }
            TXT_Passengers.text = sPP;
        }
        else
        {
            TXT_Passengers.text = "";
            TXT_Passengers.enabled = false;
        }
    }
    /// <summary>
    /// Draws four fixed rider slots for vehicles with bHasRiders. Uses the same
    /// nLoadedPassengerCapacity count and string building as the passenger line; one loaded rider
    /// gives three empty icons followed by one soldier.
    /// </summary>
    void SetRiderCapacity(pTank pTank){
        TXT_GunWeight.enabled = false;
        if (pTank.bHasRiders){
            TXT_Riders.enabled = true;
            int PP_Size = 4;
            int PP_Loaded = pTank.nLoadedPassengerCapacity();
            
            string sPP = "";
            string sPP_Soldier_Nationality = "";
            switch (vehicleValuesInput.Nationality)
            {                
                case Types.Nationality.American:
                    {
                        sPP_Soldier_Nationality = "<sprite=" + ((int)Types.FireSymbolType.LoadedPassenger_A).ToString() + ">";
                        break;
                    }
                case Types.Nationality.German:
                    {
                        sPP_Soldier_Nationality = "<sprite=" + ((int)Types.FireSymbolType.LoadedPassenger_G).ToString() + ">";
                        break;
                    }
                case Types.Nationality.Russian:
                    {
                        sPP_Soldier_Nationality = "<sprite=" + ((int)Types.FireSymbolType.LoadedPassenger_S).ToString() + ">";
                        break;
                    }
            }
            string sPP_Empty = "<sprite=" + ((int)Types.FireSymbolType.NotLoadedPassenger).ToString() + ">";
            for (int i = PP_Size; i > 0; i--){
                if (i <= PP_Loaded){
                    sPP = sPP + sPP_Soldier_Nationality;
                }else{
                    sPP = sPP + sPP_Empty;
                }
            }
            TXT_Riders.text = sPP;
        }else{
            TXT_Riders.text = "";
            TXT_Riders.enabled = false;

        }
    }

    /// <summary>
    /// The thermal-imaging icon is the TI_1_Image; it is shown only when the pTank has a counter
    /// whose bIsTi is true.
    /// </summary>
    private void SetTi(pTank pTank)
    {
        if (pTank.theCounter != null)
        {
            if (pTank.theCounter.bIsTi)
            {
                TI_1_Image.enabled = true;
            }
            else
            {
                TI_1_Image.enabled = false;
            }
        }
        else
        {
            TI_1_Image.enabled = false;
        }
    }

    /// <summary>
    /// An unlisted TargetSize keeps the previous sprite, but the image is still enabled.
    /// </summary>
    private void SetSize()
    {

    switch (vehicleValuesInput.TargetSize)
        {
            case TargetSize.VerySmall: 
                TargetSizeImage.sprite = TargetSizeSprites[0];
                break;
            case TargetSize.Small:
                TargetSizeImage.sprite = TargetSizeSprites[1];
                break;
            case TargetSize.Normal:
                TargetSizeImage.sprite = TargetSizeSprites[2];
                break;
            case TargetSize.Big:
                TargetSizeImage.sprite = TargetSizeSprites[3];
                break;
            case TargetSize.VeryBig:
                TargetSizeImage.sprite = TargetSizeSprites[4];
                break;
        }
        TargetSizeImage.enabled = true;
    }

    /// <summary>
    /// nStunResults of 0, 1, 2, or 3 and above lights that many stun images. A negative count
    /// changes none of them.
    /// </summary>
    private void SetStunShock(pTank pTank){

        if (pTank.nStunResults == 0){
            StunImage_1.enabled = false;
            StunImage_2.enabled = false;
            StunImage_3.enabled = false;
        }else if (pTank.nStunResults == 1){
            StunImage_1.enabled = true;
            StunImage_2.enabled = false;
            StunImage_3.enabled = false;
        }else if (pTank.nStunResults == 2){
            StunImage_1.enabled = true;
            StunImage_2.enabled = true;
            StunImage_3.enabled = false;
        }else if (pTank.nStunResults >= 3){
            StunImage_1.enabled = true;
            StunImage_2.enabled = true;
            StunImage_3.enabled = true;       
        }

        StunnedBackground.enabled = pTank.bIsStunned;
        TMP_Stunned.enabled = pTank.bIsStunned;

        // Translating reads pTank.theCounter.world, so a stunned or shocked tank needs a counter
        // with a world here. CheckAsianFont runs before the text is assigned, so the font matches
        // the language.
        if (pTank.bIsStunned){
            pTank.theCounter.world.Localization.CheckAsianFont(TMP_Stunned);
            TMP_Stunned.text = pTank.theCounter.world.Localization.Translate(pTank.theCounter.world.gameObject, Types.Translation_Type.Label_Text, "Stunned" );
        }

        ShockedBackground.enabled = pTank.bShocked;
        TMP_Shocked.enabled = pTank.bShocked;

        if (pTank.bShocked){
            pTank.theCounter.world.Localization.CheckAsianFont(TMP_Shocked);
            TMP_Shocked.text = pTank.theCounter.world.Localization.Translate(pTank.theCounter.world.gameObject, Types.Translation_Type.Label_Text, "Shocked" );
        }
    }

    /// <summary>
    /// Shows at most one smoke source. A dispenser is shown when SmokeDispenser is not P_12;
    /// otherwise a smoke mortar is shown when SmokeMortar is not P_12; otherwise nothing is shown.
    /// The label is sProbabilityToString of the chosen value with "%" appended.
    /// </summary>
    private void SetDispenser(pTank pTank){

        if (vehicleValuesInput.SmokeDispenser != Types.ProbaType.P_12){
            Dispenser_Used.enabled = pTank.bHasUsedDispenser;


            // With the sN variant, only the open-hatch icon can appear, and only while the hatch
            // is open.
            if (vehicleValuesInput.sN){
                SmokeDispenserImage.sprite = Dispenser_sN_Sprite;
                Dispenser_NoFire_Close_Hatch.enabled = false;
                if (pTank.bHatchIsOpen){
                    Dispenser_NoFire_Open_Hatch.enabled = true;
                }else{
                    Dispenser_NoFire_Open_Hatch.enabled = false;
                }
            } else if (vehicleValuesInput.OT){
                // OT vehicles can show only the closed-hatch icon, and only while the hatch is
                // closed.
                Dispenser_NoFire_Open_Hatch.enabled = false;
                if (!pTank.bHatchIsOpen){
                    Dispenser_NoFire_Close_Hatch.enabled = true;
                }else{
                    Dispenser_NoFire_Close_Hatch.enabled = false;
                }
                SmokeDispenserImage.sprite = Dispenser_Sprite;
            } else {
                Dispenser_NoFire_Open_Hatch.enabled = false;
                Dispenser_NoFire_Close_Hatch.enabled = false;
                SmokeDispenserImage.sprite = Dispenser_Sprite;
            }

            SmokeDispenserImage.enabled = true;
            TMP_SmokeDispenser.enabled = true;
            TMP_SmokeDispenser.text = myFunctions.Functions.sProbabilityToString(vehicleValuesInput.SmokeDispenser) + "%";
        } else {
            // The smoke-mortar path never shows hatch icons.
            if (vehicleValuesInput.SmokeMortar != Types.ProbaType.P_12){
                Dispenser_Used.enabled = pTank.bHasUsedDispenser;
                SmokeDispenserImage.sprite = Dispenser_Mortar_Sprite;
                Dispenser_NoFire_Open_Hatch.enabled = false;
                Dispenser_NoFire_Close_Hatch.enabled = false;
                SmokeDispenserImage.enabled = true;
                TMP_SmokeDispenser.enabled = true;
                TMP_SmokeDispenser.text = myFunctions.Functions.sProbabilityToString(vehicleValuesInput.SmokeMortar) + "%";
            } else {
                Dispenser_NoFire_Open_Hatch.enabled = false;
                Dispenser_NoFire_Close_Hatch.enabled = false;
                SmokeDispenserImage.enabled = false;
                TMP_SmokeDispenser.enabled = false;
                Dispenser_Used.enabled = false;
            }
        }
    }

    /// <summary>
    /// Handles four MGs in the order BMG, TMG, AAMG and RMG, each in the same pattern: show or hide
    /// the group, set the bar fills, then choose the frame colour and icons from the malfunction,
    /// destroyed and fired flags. Movement uses theCounter.bMovedThisTurn, and a running engine
    /// counts only when a counter exists. The method resets bHas_left_MGs first so that it reflects
    /// only this vehicle.
    /// </summary>
    void SetMG(pTank pTank){
        //Coax
        bHas_left_MGs = false;
        float fill = 0f;
        bool bMoved = false;
        bool bEngineRunning = false;
        if (pTank.theCounter != null){
            if (pTank.theCounter.bMovedThisTurn){
                bMoved = true;
            }
            if (pTank.bIsEngineStarted){
                bEngineRunning = true;
            }
        }
        if (pTank.bHasBMG){ // BMG
            bHas_left_MGs = true;
            TMP_BMG.enabled = true;
            BMG_FP.enabled = true;
            BMG_Frame.enabled = true;
            
            // Fill is FP/8, that is 0.01 × 12.5 × FP. For nBMG_FP 4 the full bar is 0.5; a running
            // engine halves the live value to 0.25, and moving halves it again to 0.125. The full
            // bar gets the value before any halving.
            fill = 0.01f * (12.5f * vehicleValuesInput.nBMG_FP);
            BMG_FP_Full.fillAmount = fill;
            if (bEngineRunning){
                fill = fill / 2f;
            }
            if (bMoved){
                BMG_FP.fillAmount = fill / 2f;
            }else{
                BMG_FP.fillAmount = fill;
            }

            // Destroyed is checked only inside the malfunction branch, so a weapon is drawn as
            // destroyed only when both flags are set. A malfunction zeroes the live bar but keeps
            // the full bar. Destroyed zeroes both bars.
            if (pTank.bis_malfunction_BMG){
                if (pTank.bis_destroid_BMG){
                    BMG_FP_Full.fillAmount = 0f;
                    BMG_FP.fillAmount = 0f;
                    BMG_Frame.color = ColorBlackBar;
                    BMG_Wrench.enabled = false;
                    TMP_BMG.color = Color.gray;
                        
                }else{              
                    BMG_FP.fillAmount = 0f;
                    BMG_Frame.color = ColorPurpleBar;
                    BMG_Wrench.enabled = pTank.bCanRepair(Types.WeaponType.BMG);
                    TMP_BMG.color = Color.white;
                }
            }else{
                TMP_BMG.color = Color.black;
                BMG_Wrench.enabled = false;
                // A fired weapon has its live bar zeroed and a red frame, whatever its movement.
                if (pTank.bHas_Fired_BMG){
                    BMG_FP.fillAmount = 0f;
                    BMG_Frame.color = ColorRedBar;
                }else{
                    if (bMoved){
                        BMG_Frame.color = ColorYellowBar;
                    } else {
                        BMG_Frame.color = ColorGreenBar;
                    }           
                }
            }
        }else{ //no BMG
            TMP_BMG.enabled = false;
            BMG_FP.enabled = false;
            BMG_Frame.enabled = false;
            BMG_FP_Full.enabled = false;
            BMG_Wrench.enabled = false;
        }

        // The TMG follows the BMG pattern but is drawn with the CMG elements and also handles
        // hatch icons.
        if (pTank.bHasTMG){//TMG
            bHas_left_MGs = true;
            TMP_CMG.enabled = true;
            CMG_FP.enabled = true;
            CMG_Frame.enabled = true;

            fill = 0.01f * (12.5f * vehicleValuesInput.nCMG_FP);
            CMG_FP_Full.fillAmount = fill;  

            // The frame uses the wider size for FP above 5; FP 6 gets the wider size and FP 5 the
            // narrower one.
            if (vehicleValuesInput.nCMG_FP > 5){
                Vector2 newSize = new Vector2(62.61f, 17.63f);
                CMG_Frame.rectTransform.sizeDelta =  newSize;
            } else {
                Vector2 newSize = new Vector2(41.61f, 17.63f);
                CMG_Frame.rectTransform.sizeDelta =  newSize;
            }              

            if (bEngineRunning){
                fill = fill / 2f;
            }
            if (bMoved){
                CMG_FP.fillAmount = fill / 2f;
            }else{
                CMG_FP.fillAmount = fill;
            }

            // The hatch icons are cleared while the weapon is malfunctioning, so they cannot stack
            // with the wrench or destroyed look.
            if (pTank.bis_malfunction_TMG){
                CMG_NoFire_Open_Hatch.enabled = false;
                CMG_NoFire_Close_Hatch.enabled = false;
                if (pTank.bis_destroid_TMG){
                    CMG_FP_Full.fillAmount = 0f;
                    CMG_FP.fillAmount = 0f;
                    CMG_Frame.color = ColorBlackBar;
                    CMG_Wrench.enabled = false;
                    TMP_CMG.color = Color.gray;
                }else{              
                    CMG_FP.fillAmount = 0f;
                    CMG_Frame.color = ColorPurpleBar;
                    CMG_Wrench.enabled = pTank.bCanRepair(Types.WeaponType.TMG);
                    TMP_CMG.color = Color.white;
                }
            }else{
                // The open-hatch icon needs a one-man turret, CMG_BU_NA false and an open hatch.
                if (pTank.vehicleValuesInput.bOneManTurret && vehicleValuesInput.CMG_BU_NA == false){
                    if (pTank.bHatchIsOpen){
                        CMG_NoFire_Open_Hatch.enabled = true;
                    }else{
                        CMG_NoFire_Open_Hatch.enabled = false;
                    }
                }else{
                    CMG_NoFire_Open_Hatch.enabled = false;
                }
                // The closed-hatch icon needs OT or CMG_BU_NA together with a closed hatch. The
                // two rules need opposite hatch states, so at most one icon shows.
                if (pTank.vehicleValuesInput.OT || vehicleValuesInput.CMG_BU_NA){
                    if (!pTank.bHatchIsOpen){
                        CMG_NoFire_Close_Hatch.enabled = true;
                    }else{
                        CMG_NoFire_Close_Hatch.enabled = false;
                    }
                }else{
                    CMG_NoFire_Close_Hatch.enabled = false;
                }
                TMP_CMG.color = Color.black;
                CMG_Wrench.enabled = false;
                if (pTank.bHas_Fired_TMG){
                    CMG_FP.fillAmount = 0f;
                    CMG_Frame.color = ColorRedBar;
                }else{
                    if (bMoved){
                        CMG_Frame.color = ColorYellowBar;
                    } else {
                        CMG_Frame.color = ColorGreenBar;
                    }           
                }
            }
        }else{ //no TMG
            CMG_NoFire_Close_Hatch.enabled = false;
            CMG_NoFire_Open_Hatch.enabled = false;
            CMG_Wrench.enabled = false;
            TMP_CMG.enabled = false;
            CMG_FP.enabled = false;
            CMG_Frame.enabled = false;
            CMG_FP_Full.enabled = false;
        }

        // Follows the same pattern, except that the frame width is set after the fills.
        if (pTank.bHasAAMG){ //AAMG
            bHas_left_MGs = true;
            TMP_AAMG.enabled = true;
            AAMG_FP.enabled = true;
            AAMG_Frame.enabled = true;

            fill = 0.01f * (12.5f * vehicleValuesInput.nAAMG_FP);
            AAMG_FP_Full.fillAmount = fill;  

            if (bEngineRunning){
                fill = fill / 2f;
            }
            if (bMoved){
                AAMG_FP.fillAmount = fill / 2f;
            }else{
                AAMG_FP.fillAmount = fill;
            }

            if (vehicleValuesInput.nAAMG_FP > 5){
                Vector2 newSize = new Vector2(62.61f, 17.63f);
                AAMG_Frame.rectTransform.sizeDelta =  newSize;
            } else {
                Vector2 newSize = new Vector2(41.61f, 17.63f);
                AAMG_Frame.rectTransform.sizeDelta =  newSize;
            }

            if (pTank.bis_malfunction_AAMG){
                AAMG_NoFire_Frontal.enabled = false;
                AAMG_NoFire_Close_Hatch.enabled = false;
                AAMG_NoFire_Open_Hatch.enabled = false;
                if (pTank.bis_destroid_AAMG){
                    AAMG_FP_Full.fillAmount = 0f;
                    AAMG_FP.fillAmount = 0f;
                    AAMG_Frame.color = ColorBlackBar;
                    AAMG_Wrench.enabled = false;
                    TMP_AAMG.color = Color.gray;
                }else{              
                    AAMG_FP.fillAmount = 0f;
                    AAMG_Frame.color = ColorPurpleBar;
                    AAMG_Wrench.enabled = pTank.bCanRepair(Types.WeaponType.AAMG);
                    TMP_AAMG.color = Color.white;
                }
            }else{
                // The frontal icon follows AA_no_fire_VCA while the AAMG works. With RC_AAMG, only
                // the open-hatch icon can appear, when the hatch is open; without it, only the
                // closed-hatch icon can appear, when the hatch is closed.
                AAMG_NoFire_Frontal.enabled = vehicleValuesInput.AA_no_fire_VCA;
                if (pTank.vehicleValuesInput.RC_AAMG) {
                    AAMG_NoFire_Close_Hatch.enabled = false;

                    if (pTank.bHatchIsOpen){
                        AAMG_NoFire_Open_Hatch.enabled = true;
                    }else{
                        AAMG_NoFire_Open_Hatch.enabled = false;
                    }
                }else{
                    AAMG_NoFire_Open_Hatch.enabled = false;
                    if (!pTank.bHatchIsOpen){
                        AAMG_NoFire_Close_Hatch.enabled = true;
                    }else{
                        AAMG_NoFire_Close_Hatch.enabled = false;
                    }
                }
                TMP_AAMG.color = Color.black;
                AAMG_Wrench.enabled = false;
                if (pTank.bHas_Fired_AAMG){
                    AAMG_FP.fillAmount = 0f;
                    AAMG_Frame.color = ColorRedBar;
                }else{
                    if (bMoved){
                        AAMG_Frame.color = ColorYellowBar;
                    } else {
                        AAMG_Frame.color = ColorGreenBar;
                    }           
                }
            }
        }else{ //no AAMG
            AAMG_NoFire_Frontal.enabled = false;
            AAMG_NoFire_Open_Hatch.enabled = false;
            AAMG_NoFire_Close_Hatch.enabled = false;
            AAMG_Wrench.enabled = false;
            TMP_AAMG.enabled = false;
            AAMG_FP.enabled = false;
            AAMG_Frame.enabled = false;
            AAMG_FP_Full.enabled = false;
        }

        // The RMG does not set bHas_left_MGs, so a vehicle whose only MG is the RMG keeps the ammo
        // container on the left.
        if (pTank.bHasRMG){ //RMG
            TMP_RMG.enabled = true;
            RMG_FP.enabled = true;
            RMG_Frame.enabled = true;

            fill = 0.01f * (12.5f * vehicleValuesInput.nRMG_FP);
            RMG_FP_Full.fillAmount = fill; 

            if (bEngineRunning){
                fill = fill / 2f;
            }
            if (bMoved){
                RMG_FP.fillAmount = fill / 2f;
            }else{
                RMG_FP.fillAmount = fill;
            }

            if (pTank.bis_malfunction_RMG){
                RMG_NoFire_Open_Hatch.enabled = false;
                if (pTank.bis_destroid_RMG){
                    RMG_FP_Full.fillAmount = 0f;
                    RMG_FP.fillAmount = 0f;
                    RMG_Frame.color = ColorBlackBar;
                    RMG_Wrench.enabled = false;
                    TMP_RMG.color = Color.gray;
                }else{              
                    RMG_FP.fillAmount = 0f;
                    RMG_Frame.color = ColorPurpleBar;
                    RMG_Wrench.enabled = pTank.bCanRepair(Types.WeaponType.RMG);
                    TMP_RMG.color = Color.white;
                }
            }else{
                // The open-hatch icon appears for one-man turrets when the hatch is open; the RMG
                // has no closed-hatch icon.
                if (pTank.vehicleValuesInput.bOneManTurret){
                    if (pTank.bHatchIsOpen){
                        RMG_NoFire_Open_Hatch.enabled = true;
                    }else{
                        RMG_NoFire_Open_Hatch.enabled = false;
                    }
                }else{
                    RMG_NoFire_Open_Hatch.enabled = false;
                }
                TMP_RMG.color = Color.black;
                RMG_Wrench.enabled = false;
                if (pTank.bHas_Fired_RMG){
                    RMG_FP.fillAmount = 0f;
                    RMG_Frame.color = ColorRedBar;
                }else{
                    if (bMoved){
                        RMG_Frame.color = ColorYellowBar;
                    } else {
                        RMG_Frame.color = ColorGreenBar;
                    }           
                }
            }
        }else{ //no RMG
            RMG_NoFire_Open_Hatch.enabled = false;
            TMP_RMG.enabled = false;
            RMG_FP.enabled = false;
            RMG_Frame.enabled = false;
            RMG_FP_Full.enabled = false;
            RMG_Wrench.enabled = false;
        }
    }

    /// <summary>
    /// Places the AAMG and CMG frames and writes the vehicle name. When an AAMG that is not the
    /// main gun sits alongside a TMG that is also not the main gun, the name is prefixed with
    /// spaces and the AAMG frame sits higher (y -45.8) than when it is alone (y -60.5). An AAMG or
    /// coax that is the main gun moves to the x 24.1 slot, placed 8 units lower on unarmored
    /// vehicles.
    /// </summary>
    private void SetMGPosition(pTank pTank){
        bMA_AAMG = vehicleValuesInput.GunType == GunType.Gun_AAMG;
        bMA_TMG = vehicleValuesInput.GunType == GunType.Gun_CMG;

        if (pTank.bHasAAMG && bMA_AAMG == false){ //AAMG
            if (pTank.bHasTMG == false || bMA_TMG == true){
                TMP_Name.text = vehicleValuesInput.sShortDisplayName;
                Vector2 newPosition = new Vector2(1.7f, -60.5f);
                AAMG_Frame.rectTransform.anchoredPosition =  newPosition;
            }else{
                TMP_Name.text = "              " + vehicleValuesInput.sShortDisplayName;
                Vector2 newPosition = new Vector2(1.7f, -45.8f);
                AAMG_Frame.rectTransform.anchoredPosition =  newPosition;
            }
        }else{
            TMP_Name.text = vehicleValuesInput.sShortDisplayName;
            if (bMA_AAMG){
                if (bIsUnarmored){
                    Vector2 newPosition = new Vector2(24.1f, -114.8f); 
                    AAMG_Frame.rectTransform.anchoredPosition = newPosition;
                }else{
                    Vector2 newPosition = new Vector2(24.1f, -106.8f);
                    AAMG_Frame.rectTransform.anchoredPosition = newPosition;
                }
            }else{
                Vector2 newPosition = new Vector2(1.7f, -45.8f);
                AAMG_Frame.rectTransform.anchoredPosition =  newPosition;
            }
        }

        if (bMA_TMG){//CMG
            if (bIsUnarmored){
                Vector2 newPosition = new Vector2(24.1f, -114.8f); 
                CMG_Frame.rectTransform.anchoredPosition = newPosition;
            }else{
                Vector2 newPosition = new Vector2(24.1f, -106.8f);
                CMG_Frame.rectTransform.anchoredPosition = newPosition;
            }
        }else{
            Vector2 newPosition = new Vector2(1.7f, -65.50008f);
            CMG_Frame.rectTransform.anchoredPosition =  newPosition;
        }
    }   

    /// <summary>
    /// Builds the text that follows the caliber number: "mm" plus a size word. The word is
    /// localized through the counter's world when pTank, its counter and its world exist and
    /// bIsTuTarget is false; otherwise English literals are used. Both paths put two spaces before
    /// the word, so Long gives "mm  long". Normal adds no word. The size comes from the cached
    /// vehicleValuesInput, so it belongs to the vehicle last passed to SetVehicleValues.
    /// </summary>
    public string sGunCliberSize(pTank pTank) {
        if (pTank != null && pTank.theCounter != null && !pTank.bIsTuTarget && pTank.theCounter.world != null) {
            string ret = "mm  ";
            switch (vehicleValuesInput.GunSize)
            {
                case Types.GunSize.Short:{
                    ret = ret + pTank.theCounter.world.Localization.Translate(pTank.theCounter.world.gameObject, Types.Translation_Type.Label_Text, "short") + "";
                }break;
                case Types.GunSize.Long:{
                    ret = ret + pTank.theCounter.world.Localization.Translate(pTank.theCounter.world.gameObject, Types.Translation_Type.Label_Text, "long") + "";
                }break;
                case Types.GunSize.VeryLong:{
                    ret = ret + pTank.theCounter.world.Localization.Translate(pTank.theCounter.world.gameObject, Types.Translation_Type.Label_Text, "very long") + "";
                }break;
            }
            return ret;
        } else {
            string ret = "mm ";
            switch (vehicleValuesInput.GunSize)
            {
                case Types.GunSize.Short:{
                    ret = ret + " short";
                }break;
                case Types.GunSize.Long:{
                    ret = ret + " long";
                }break;
                case Types.GunSize.VeryLong:{
                    ret = ret + " very long";
                }break;
            }
            return ret;
        }
    }

    /// <summary>
    /// Handles the main armament section: ammo and caliber text first, then the choice between
    /// mortar, gun barrel and no gun, then breakdown, rate and hatch icons. For caliber 75 and
    /// Long, the gun text is "75&lt;size=60%&gt;mm  long&lt;/size&gt;", with the suffix drawn at 60
    /// % size. SetFlamethrower runs afterwards and overrides these elements when the flamethrower
    /// is the main armament, so that order must be kept.
    /// </summary>
    private void SetGun(pTank pTank){ 
        TMP_SmokeAmmo.text = pTank.sGetSmokeAmmoString();
        TMP_Ammo.text = pTank.sGetAmmoString();
        
        if (pTank.theCounter != null && pTank.theCounter.world != null) {
            pTank.theCounter.world.Localization.CheckAsianFont(TMP_Gun);
        }
        TMP_Gun.text = vehicleValuesInput.nGunCaliber.ToString() + "<size=60%>" + sGunCliberSize(pTank) + "</size>";

        bMortar = false;
        // A mortar replaces the barrel and caliber text. Its hatch icon is the closed-hatch one,
        // shown for OT vehicles with the hatch closed.
        if (vehicleValuesInput.Mortar){
            bMortar = true;
            GunBarrelImage.enabled = false;
            TMP_Gun.enabled = false;
            SetMortar_Sprite(pTank);
            if (pTank.vehicleValuesInput.OT){
                if (!pTank.bHatchIsOpen){
                    Mortar_NoFire_Close_Hatch.enabled = true;
                }else{
                    Mortar_NoFire_Close_Hatch.enabled = false;
                }
            }else{
                Mortar_NoFire_Close_Hatch.enabled = false;
            }
        }else{//no mortar
            Mortar_NoFire_Close_Hatch.enabled = false;
            MortarImage.enabled = false;
            TMP_MortarRange.enabled = false;
            MortarRangeImage.enabled = false;
        }
        // The barrel and caliber are shown only when the main armament is a gun that is neither a
        // mortar nor a flamethrower. None, Gun_AAMG and Gun_CMG hide them; for the last two,
        // SetMGPosition puts the MG frame in the main slot.
        if (bMortar == false && vehicleValuesInput.bFT_is_MA == false){
            if (vehicleValuesInput.GunType == GunType.None || vehicleValuesInput.GunType == GunType.Gun_AAMG || vehicleValuesInput.GunType == GunType.Gun_CMG){
                TMP_Gun.enabled = false;
                GunBarrelImage.enabled = false;
            }else{
                TMP_Gun.enabled = true;
                GunBarrelImage.enabled = true;
            }
        }

        // The intensive-fire malfunction value replaces the normal one only when intensive fire is
        // required and the gun is not already malfunctioning.
        if (vehicleValuesInput.GunType == GunType.None){//does not have
            TMP_BreakDown.enabled = false;
        }else{//has a breakdown
            TMP_BreakDown.enabled = true;
            if (pTank.bMustIntensive_Fire_MA && pTank.bis_malfunction_MA == false){
                TMP_BreakDown.text = myFunctions.Functions.sBreakDownToString(vehicleValuesInput.GunIntensiveFireMalfunction);
                TMP_BreakDown.color = ColorBlackBar;
            }else{
                TMP_BreakDown.text = myFunctions.Functions.sBreakDownToString(vehicleValuesInput.GunMalfunction);
                TMP_BreakDown.color = ColorBlackBar;
            }
        }

        // Rate_1 to Rate_3 map to fixed percentage labels. Any other value except None shows both
        // elements but keeps the previous text.
        if (vehicleValuesInput.RateType == Types.RateType.None){
            RateImage.enabled = false;
            TMP_Rate.enabled = false;
        }else{
            RateImage.enabled = true;
            TMP_Rate.enabled = true;
            switch (vehicleValuesInput.RateType){
                case RateType.Rate_1:{
                    TMP_Rate.text = "17%";
                }break;
                case RateType.Rate_2:{
                    TMP_Rate.text = "33%";
                }break;
                case RateType.Rate_3:{
                    TMP_Rate.text = "50%";
                }break;
            }
        }

        // SetGunBarrelsSprite runs after the rate block, so a destroyed gun's breakdown and rate
        // stay hidden. A malfunctioning gun changes neither hatch icon, so both keep their state
        // from the previous call. Without a barrel, both icons are hidden.
        if (pTank.bHasBarrel){
            SetGunBarrelsSprite(pTank);
            if (pTank.bis_destroid_MA){
                TMP_BreakDown.enabled = false;
                RateImage.enabled = false;
                TMP_Rate.enabled = false;
            } else if (!pTank.bis_malfunction_MA){
                // The open-hatch icon is shown for a one-man turret with the hatch open.
                if(pTank.vehicleValuesInput.bOneManTurret){
                    if (pTank.bHatchIsOpen){
                        Gun_NoFire_Open_Hatch.enabled = true;
                    }else{
                        Gun_NoFire_Open_Hatch.enabled = false;
                    }
                }else{
                    Gun_NoFire_Open_Hatch.enabled = false;
                }

                // The closed-hatch icon is shown for OT vehicles with the hatch closed.
                if (pTank.vehicleValuesInput.OT){
                    if (!pTank.bHatchIsOpen){
                        Gun_NoFire_Close_Hatch.enabled = true;
                    }else{
                        Gun_NoFire_Close_Hatch.enabled = false;
                    }
                }else{
                    Gun_NoFire_Close_Hatch.enabled = false;
                }
            }
        } else {
            Gun_NoFire_Close_Hatch.enabled = false;
            Gun_NoFire_Open_Hatch.enabled = false;
        }
    }

    /// <summary>
    /// Only nFT_FP values 24, 30 and 32 have sprites; any other positive value assigns null. As the
    /// main armament, the flamethrower takes the main image, hides the gun, barrel and mortar, and
    /// switches the main breakdown text to FT_Malfunction at the Normal ammo level. Otherwise it
    /// appears as a secondary weapon with its own breakdown line. An FP of zero or less hides all
    /// flamethrower elements.
    /// </summary>
    private void SetFlamethrower(pTank pTank){
        if (vehicleValuesInput.nFT_FP > 0){
            Sprite FT_Sprite = null;
            if (pTank.bHas_Fired_FT){
                switch (vehicleValuesInput.nFT_FP){
                    case 24: {
                        FT_Sprite = Flamethrower24_fired;
                    } break;
                    case 30:{
                        FT_Sprite = Flamethrower30_fired;
                    } break;
                    case 32:{
                        FT_Sprite = Flamethrower32_fired;
                    } break;
                }
            }else{
                switch (vehicleValuesInput.nFT_FP){
                    case 24: {
                        FT_Sprite = Flamethrower24;
                    } break;
                    case 30:{
                        FT_Sprite = Flamethrower30;
                    } break;
                    case 32:{
                        FT_Sprite = Flamethrower32;
                    } break;
                }
            }

            if (vehicleValuesInput.bFT_is_MA){
                Flamethrower_As_MA_Image.sprite = FT_Sprite;
                Flamethrower_As_MA_Image.enabled = true;
                FlamethrowerImage.enabled = false;
                TMP_SecundaryBreakDown.enabled = false;
                TMP_BreakDown.enabled = true;
                TMP_BreakDown.text = myFunctions.Functions.sBreakDownToString(vehicleValuesInput.FT_Malfunction, Types.AmmoLevelType.Normal);
                TMP_BreakDown.color = ColorBlackBar;
                MortarImage.enabled = false;
                GunBarrelImage.enabled = false;
                TMP_Gun.enabled = false;
            }else {
                TMP_SecundaryBreakDown.enabled = true;
                TMP_SecundaryBreakDown.text = myFunctions.Functions.sBreakDownToString(vehicleValuesInput.FT_Malfunction, Types.AmmoLevelType.Normal);
                Flamethrower_As_MA_Image.enabled = false;
                FlamethrowerImage.enabled = true;
                FlamethrowerImage.sprite = FT_Sprite;
            }
        }else{
            Flamethrower_As_MA_Image.enabled = false;
            FlamethrowerImage.enabled = false;
            TMP_SecundaryBreakDown.enabled = false;
        }
    }

    /// <summary>
    /// Hides the checkmark so that each card starts unchecked until ToggleGreenCheckmark shows it.
    /// </summary>
    private void Awake()
    {
        GreenCheckmark.gameObject.SetActive(false);
    }

    public void ToggleGreenCheckmark(bool bVisible)
    {
        GreenCheckmark.gameObject.SetActive(bVisible);
    }

    /// <summary>
    /// Reads activeSelf, the checkmark's own active flag, which stays true even when a parent
    /// object is inactive.
    /// </summary>
    public bool bCheckmarkIsVisble
    {
        get
        {
            return GreenCheckmark.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Repaints the whole card for pTank. Concealment and TI use only pTank. The input must be
    /// cached and Init(pTank) called before any helper that reads vehicleValuesInput. SetMGPosition
    /// needs bIsUnarmored. SetMG and SetGun must come before the ammo-container placement, which
    /// reads bHas_left_MGs and bMortar. SetFlamethrower must follow SetGun.
    /// </summary>
    public void SetVehicleValues(pTank pTank, Types.Target_VCAarmor target_VCAarmor, Types.Target_TCAarmor target_TCAarmor)
    {
        SetConcealed(pTank);
        SetTi(pTank);

        vehicleValuesInput = pTank.vehicleValuesInput;
        vehicleValuesInput.Init(pTank );
        bIsGun = vehicleValuesInput.UnitType == UnitType.Gun;
        bIsUnarmored = vehicleValuesInput.bUnArmored;

        // A pTank that has no counter and no display yet is linked to this card.
        if ((pTank.theCounter == null) && (pTank.m_vehicleValuesDisplay == null)){
            pTank.m_vehicleValuesDisplay = this;
        }

        // For guns, all six armor images are hidden, because AF_unprotected maps to no sprite, and
        // the image shows the limbered or unlimbered-crew sprite.
        if (bIsGun){
            SetArmorValues(AF_FrontTurret, Types.ArmorFactorType.AF_unprotected);
            SetArmorValues(AF_SideTurret, Types.ArmorFactorType.AF_unprotected);
            SetRearArmorValues(AF_RearTurret, Types.ArmorFactorType.AF_unprotected);
            SetArmorValues(AF_FrontHull, Types.ArmorFactorType.AF_unprotected);
            SetArmorValues(AF_SideHull, Types.ArmorFactorType.AF_unprotected);
            SetRearArmorValues(AF_RearHull, Types.ArmorFactorType.AF_unprotected);
            if (pTank.bIsLimbered){
                VehicleImage.sprite = vehicleValuesInput.Limbered_Sprite;
            }else{
                VehicleImage.sprite = vehicleValuesInput.UnLimberedCrew_Sprite;
            }
        }else{
            // LC and unarmored vehicles choose the open sprite from loaded passengers rather than
            // from the hatch state.
            if (pTank.bIsLC || pTank.bUnArmored){
                if (pTank.bHasLoadedPassengers){
                    VehicleImage.sprite = vehicleValuesInput.Hatch_Open_Sprite;
                }else{
                    VehicleImage.sprite = vehicleValuesInput.Hatch_Closed_Sprite;
                }
            }else{
                if (pTank.bHatchIsOpen){
                    VehicleImage.sprite = vehicleValuesInput.Hatch_Open_Sprite;
                }else{
                    VehicleImage.sprite = vehicleValuesInput.Hatch_Closed_Sprite;
                }
            }
            SetArmorValues(AF_FrontTurret, vehicleValuesInput.Af_Front_Turret);
            SetArmorValues(AF_SideTurret, vehicleValuesInput.Af_Side_Turret);
            SetRearArmorValues(AF_RearTurret, vehicleValuesInput.Af_Rear_Turret);
            SetArmorValues(AF_FrontHull, vehicleValuesInput.Af_Front_Hull);
            SetArmorValues(AF_SideHull, vehicleValuesInput.Af_Side_Hull);
            SetRearArmorValues(AF_RearHull, vehicleValuesInput.Af_Rear_Hull);


            // This overrides the rear-turret value set just above, so it must stay after that
            // call. AF_unprotected hides the image whichever setter is used.
            if (vehicleValuesInput.PartialUnprotected){
                SetArmorValues(AF_RearTurret,Types.ArmorFactorType.AF_unprotected);
            }
        }
        VehicleImage.rectTransform.sizeDelta = new Vector2(240f, 100f);

        SetMGPosition(pTank);
        SetMG(pTank);

        SetSize();

        // The smoke test uses pTank.bIsGun, while the other branches use bIsGun derived from
        // UnitType.
        if (pTank.bIsGun == false){
            Smoke.enabled = pTank.bIsEngineStarted;   
        }else{
            Smoke.enabled = false;
        }

        // Shows nMovementPointsLeft/2 using integer division: 5 points left shows 2, and 1 or less
        // shows 0. Without a counter, the static MPs value is shown. Guns and TuTarget units show
        // nothing.
        if (pTank.theCounter != null && !bIsGun && !pTank.bIsTuTarget){
            if (pTank.theCounter.nMovementPointsLeft > 1){
                TMP_MPs.text = (pTank.theCounter.nMovementPointsLeft/2).ToString();
            }else{
                TMP_MPs.text = 0.ToString();
            }
        }else if (!bIsGun && !pTank.bIsTuTarget){
            TMP_MPs.text = vehicleValuesInput.MPs.ToString();
        }else {
            TMP_MPs.text = "";
        }

        if (vehicleValuesInput.Stall == true){
            TMP_MPs.color = ColorDarkRed;
        }else{
            TMP_MPs.color = ColorBlackBar;
        }
        // The immobilized state is shown only for a counter that is not a TuTarget, and it blanks
        // the MPs text set above. This reads theCounter.world when the counter is immobilized.
        if (pTank.theCounter != null && !pTank.bIsTuTarget){//only counter shows Immobilized

            TMP_Immobilized.enabled = pTank.theCounter.bIsImmobilized;
            if (pTank.theCounter.bIsImmobilized){
                pTank.theCounter.world.Localization.CheckAsianFont(TMP_Immobilized);
                TMP_Immobilized.text = pTank.theCounter.world.Localization.Translate(pTank.theCounter.world.gameObject, Types.Translation_Type.Label_Text, "Immobilized" );
            }
            ImmobilizedBackground.enabled = pTank.theCounter.bIsImmobilized;
            GearWheel.enabled = pTank.theCounter.bIsImmobilized;
            if (pTank.theCounter.bIsImmobilized){
                TMP_MPs.text = "";
            }
        }else{
            TMP_Immobilized.enabled = false;
            ImmobilizedBackground.enabled = false;
            GearWheel.enabled = false;
        }

        SetGun(pTank);
        SetFlamethrower(pTank);

        // Guns and unarmored vehicles get the barrel container at y 2 and the name at y -1.1.
        // Other vehicles use y 9.6 and y -9.1.
        float fGunXPos = 7;
        if (bIsGun || bIsUnarmored){
            Vector2 newPosition = new Vector2(fGunXPos, 2f); 
            GunBarrelContainer.anchoredPosition = newPosition;
            newPosition = new Vector2(1.7f, -1.1f); 
            TMP_Name.rectTransform.anchoredPosition = newPosition;
        }else{
            Vector2 newPosition = new Vector2(fGunXPos, 9.6f); 
            GunBarrelContainer.anchoredPosition = newPosition;
            newPosition = new Vector2(1.7f, -9.1f); 
            TMP_Name.rectTransform.anchoredPosition = newPosition;
        }

        // This depends on bHas_left_MGs from SetMG and bMortar from SetGun, both set earlier in
        // this call.
        if (bHas_left_MGs && bMortar == false){
            Vector2 newPosition = new Vector2(69.8f, -42.9f);
            AmmoContainer.anchoredPosition = newPosition; //with Machine guns
        }else{
            Vector2 newPosition = new Vector2(27f, -42.9f);
            AmmoContainer.anchoredPosition = newPosition;
        }

        SetDispenser(pTank);

        SetStunShock(pTank);

        if (vehicleValuesInput.TNumber == ProbaType.P_12){
            Hook.enabled = false;
        }else{
            Hook.enabled = true;
        }

        // Vehicles get the passenger and rider lines, which both hide the gun-weight text. Guns
        // get the manhandling line instead.
        if (bIsGun == false){
            SetPassengerCapacity(pTank);
            SetRiderCapacity(pTank);
        } else {
            SetGunManhandling(pTank);
        }

        // Clears the MPs for guns once more at the end, after every earlier step that writes to
        // it.
        if (bIsGun){
            TMP_MPs.text = "";
        }
    }

    /// <summary>
    /// Forwards the counter's pTank and armor targets to SetVehicleValues.
    /// </summary>
    public void SetCounterValues(Counter c)
    {
        SetVehicleValues(c.pTank, c.Target_VCAarmor, c.Target_TCAarmor);
    }

    /// <summary>
    /// Maps an armor factor to an AF_Sprites index 0 to 10; for example, AF_8 gives 6 and AF_26
    /// gives 10. AF_unprotected, and any value not listed, keeps -1 and hides the image.
    /// </summary>
    private void SetArmorValues(Image af_image, ArmorFactorType a)
    {
        int i = -1;

        switch (a)
        {
            case ArmorFactorType.AF_0:
                i = 0;
                break;
            case ArmorFactorType.AF_1:
                i = 1;
                break;
            case ArmorFactorType.AF_2:
                i = 2;
                break;
            case ArmorFactorType.AF_3:
                i = 3;
                break;
            case ArmorFactorType.AF_4:
                i = 4;
                break;
            case ArmorFactorType.AF_6:
                i = 5;
                break;
            case ArmorFactorType.AF_8:
                i = 6;
                break;
            case ArmorFactorType.AF_11:
                i = 7;
                break;
            case ArmorFactorType.AF_14:
                i = 8;
                break;
            case ArmorFactorType.AF_18:
                i = 9;
                break;
            case ArmorFactorType.AF_26:
                i = 10;
                break;
            case ArmorFactorType.AF_unprotected:
                i = -1;
                break;

        }
        if (i > -1)
        {
            af_image.enabled = true;
            af_image.sprite = AF_Sprites[i];
        }
        else
        {
            af_image.enabled = false;
        }
    }

    /// <summary>
    /// Uses the same mapping as SetArmorValues but reads rAF_Sprites, so rear faces can use their
    /// own artwork.
    /// </summary>
    private void SetRearArmorValues(Image af_image, ArmorFactorType a)
    {
        int i = -1;

        switch (a)
        {
            case ArmorFactorType.AF_0:
                i = 0;
                break;
            case ArmorFactorType.AF_1:
                i = 1;
                break;
            case ArmorFactorType.AF_2:
                i = 2;
                break;
            case ArmorFactorType.AF_3:
                i = 3;
                break;
            case ArmorFactorType.AF_4:
                i = 4;
                break;
            case ArmorFactorType.AF_6:
                i = 5;
                break;
            case ArmorFactorType.AF_8:
                i = 6;
                break;
            case ArmorFactorType.AF_11:
                i = 7;
                break;
            case ArmorFactorType.AF_14:
                i = 8;
                break;
            case ArmorFactorType.AF_18:
                i = 9;
                break;
            case ArmorFactorType.AF_26:
                i = 10;
                break;
            case ArmorFactorType.AF_unprotected:
                i = -1;
                break;

        }
        if (i > -1)
        {
            af_image.enabled = true;
            af_image.sprite = rAF_Sprites[i];
        }
        else
        {
            af_image.enabled = false;
        }
    }

    /// <summary>
    /// Returns 0f for every input; the argument is not read.
    /// </summary>
    private float ArmorFactorToWidth(ArmorFactorType a)
    {
        return 0f;
    }
}
