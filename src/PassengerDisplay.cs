/*
 * Shows one infantry passenger carried by a vehicle counter as a row in a unit panel, and lets the
 * player select it or unload it. SetCounterValues is the entry point: it stores the panel, world,
 * vehicle and passenger, then SetInfantryVales fills the name, morale icons, range, firepower,
 * leader stars and passenger sprite. After that, SetOn applies the highlight tint. The shared
 * m_bOnSet flag is raised during this setup so that SetOn only recolours and does not activate or
 * deactivate the passenger. Later clicks toggle the selection through SetOn, which asks the
 * world's active counter to activate or deactivate the passenger, and ButtonUnloadClick removes
 * the passenger from the vehicle.
 */
using myFunctions;
using TMPro;
using Types;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PassengerDisplay : MonoBehaviour,IPointerClickHandler
{

    /// <summary>
    /// SetOn tints this image: colorActive when the row is on, nonActiveColor otherwise.
    /// SetFirePower disables it when the passenger has no counter.
    /// </summary>
    public Image ActiveImage;
    public Image ButtonUnloadImage;
    /// <summary>
    /// Assigned in SetCounterValues. SetOn checks it for null before reaching the map cursor.
    /// </summary>
    private PanelUnits m_PanelUnits;


    /// <summary>
    /// Both events fire only from OnPointerClick, and only in doctrine mode with the vehicle
    /// active.
    /// </summary>
    public UnityEvent rightClick;
    public UnityEvent leftClick;

    /// <summary>
    /// Both positions are captured in Awake; until then they are zero vectors.
    /// </summary>
    Vector2 vStart = new Vector2(0, 0);
    Vector2 vDown = new Vector2(0, 0);

    /// <summary>
    /// getPassengerSprite copies one of these nationality colours into nonActiveColor, so the
    /// inactive tint depends on the last passenger drawn.
    /// </summary>
    Color RussianColor = Functions.HexToColor("BB803E");
    Color GermanColor = Functions.HexToColor("517F84");
    Color AmericanColor = Functions.HexToColor("7F792F");

    Color colorActive = Functions.HexToColor("F5BE41");
    Color nonActiveColor = Color.white;
    /// <summary>
    /// Set per call of SetCounterValues. It gates pointer clicks, the unload button and passenger
    /// activation in SetOn.
    /// </summary>
    private bool m_bDoctrineUnits;
    /// <summary>
    /// Current selection state, toggled by LeftClick and RightClick and stored again by SetOn.
    /// </summary>
    private bool m_bOn;

    private RectTransform RectTransform;

    /// <summary>
    /// getPassengerSprite indexes these arrays with values from 0 to 11, so each nationality array
    /// needs at least twelve sprites.
    /// </summary>
    public Sprite[] American;
    public Sprite[] Russian;
    public Sprite[] German;

    /// <summary>
    /// Both counters are assigned in SetCounterValues; every display method reads the vehicle
    /// through m_theTank.
    /// </summary>
    private Counter m_theInfantry;
    private Counter m_theTank;
    public Image SquadImage;
    [HeaderAttribute("Leader")]
    public Sprite SniperScope;
    public Sprite HeroSpade;
    public Sprite StarOne;
    public Sprite StarZero;
    public Sprite StarNegativ;
    [HeaderAttribute("SMG")]
    public Sprite AmericanSMG;
    public Sprite GermanSMG;
    public Sprite RussianSMG;
    public Image SMG_Image;

    [HeaderAttribute("Lions Rabbits")]
    public Image Rabbit_1;
    public Image Rabbit_2;
    public Image Rabbit_3;
    public Image Rabbit_4;
    public Image Rabbit_5;
    public Image Lion_1;
    public Image Lion_2;
    public Image Lion_3;
    public Image Lion_4;
    public Image Lion_5;

    public Sprite German_Lion;
    public Sprite German_Rabbit;
    public Sprite American_Lion;
    public Sprite American_Rabbit;
    public Sprite Russian_Lion;
    public Sprite Russian_Rabbit;

    [HeaderAttribute("Text")]
    public TMP_Text TMP_Name;
    public TMP_Text TMP_MPs;
    public TMP_Text TMP_Pin;
    public TMP_Text TMP_Broken;
    public TMP_Text TMP_Range;
    public TMP_Text TMP_FP;
    public TMP_Text TMP_Fanatic;


    [HeaderAttribute("Images")]
    public Image Inexperienced_Image;

    public Image Star_image1;
    public Image Star_image2;
    public Image Star_image3;
    public Image RedCross_image;

    public Image FP_image;
    public Image FullFP_image;

    public Image FPBackground;
    public Image Running_Image;
    public Image CanNotRun_Image;
    public Image EliteBackground;
    public Image FirstLineBackground; 
    public Image RangeBackground;
    public Image RangeBackground_HasFired;

    /// <summary>
    /// Bar colours shared by the range background (SetRange) and the firepower background
    /// (SetFireMove, SetFirePower).
    /// </summary>
    Color32 ColorRedBar = Functions.HexToColor("ED6464");
    Color32 ColorYellowBar = Functions.HexToColor("F2D67E");
    Color32 ColorGreenBar = Functions.HexToColor("7BC784");
    Color32 ColorPin = Functions.HexToColor("DEC455");
    Color32 ColorBroken = Functions.HexToColor("EC3E43");

    /// <summary>
    /// nGetFirePowerSprite returns indices from 0 to 14, so both arrays need fifteen entries.
    /// </summary>
    public Sprite[] aFirePowerSprites;
    public Sprite[] aFirePowerBackGrounfSprites;

    World World;
    /// <summary>
    /// True only while SetCounterValues runs, so that the SetOn call made during setup does not
    /// activate or deactivate the passenger.
    /// </summary>
    bool m_bOnSet = false;
    /// <summary>
    /// Copied from the vehicle's bHasRiders. When set, the range, firepower text, images and
    /// background are all hidden.
    /// </summary>
    bool m_bIsRider = false;
    /// <summary>
    /// When true, SetFireMove logs which bar colour branch it chose.
    /// </summary>
    bool bDebugColors = false;
    // -----------------------------------------------------------------------------------------------------------------------
    public void ShiftPassengers(bool bDown)
    {
        // Jumps between the position recorded in Awake and the same position 25 units lower, so it
        // relies on Awake having run first.
        if (bDown)
            RectTransform.anchoredPosition = vDown;
        else
            RectTransform.anchoredPosition = vStart;
    }
    void Awake()
    {
        // vDown is a copy of vStart with y reduced by 25, so ShiftPassengers(true) moves the row
        // down by exactly that amount.
        RectTransform = GetComponent<RectTransform>();
        vStart = RectTransform.anchoredPosition;
        vDown = vStart;
        vDown.y -= 25;
    }
    // -----------------------------------------------------------------------------------------------------------------------

    Sprite getPassengerSprite(pInfantry p)
    {
        // Picks the nationality sprite array and, as a side effect, sets nonActiveColor. It then
        // chooses an index from the vehicle type and the passenger kind, testing SMC first, then
        // half squad or crew, then squad. For example, a squad in a half-track with an open hatch
        // gets index 8; if the hatch is closed it gets 6. In a tank it gets 11.
        Sprite[] m_ssprite = null;
        switch (p.Nationality)
        {
            case Types.Nationality.American:
                m_ssprite = American;
                nonActiveColor = AmericanColor;
                break;
            case Types.Nationality.Russian:
                m_ssprite = Russian;
                nonActiveColor = RussianColor;
                break;
            case Types.Nationality.German:
                m_ssprite = German;
                nonActiveColor = GermanColor;
                break;
        }
        switch (m_theTank.unitType)
        {
            case UnitType.Tank:
            case UnitType.AssaultGun:
                if (p.bIsSMC) return m_ssprite[9];
                if (p.bIsHalfSquadCrew) return m_ssprite[10];
                if (p.bIsSquad) return m_ssprite[11];
                break;
            case UnitType.ArmoredCar:
            case UnitType.HalfTrack:

                // A closed hatch, or a broken or desperate passenger, uses the 0/3/6 set. Only an
                // open hatch with a passenger in good order uses 2/5/8.
                if (m_theTank.bHatchIsOpen == false || p.bIsBroken_OR_Desperate == true)
                {
                    if (p.bIsSMC) return m_ssprite[0];
                    if (p.bIsHalfSquadCrew) return m_ssprite[3];
                    if (p.bIsSquad) return m_ssprite[6];
                }
                else
                {
                    if (p.bIsSMC) return m_ssprite[2];
                    if (p.bIsHalfSquadCrew) return m_ssprite[5];
                    if (p.bIsSquad) return m_ssprite[8];
                }
                break;
            case UnitType.Truck:
            case UnitType.LandingCraft:
                if (p.bIsSMC) return m_ssprite[1];
                if (p.bIsHalfSquadCrew) return m_ssprite[4];
                if (p.bIsSquad) return m_ssprite[7];
                break;

            default:
                break;
        }
        // Reached when the vehicle type or passenger kind matches no case. The caller then assigns
        // a null sprite to SquadImage.
        Debug.LogError("Erro in getPassengerSprite");
        return null;


    }
    /// <summary>
    /// Maps firepower to a sprite in half-point steps. Values up to 1 give index 0, and each
    /// further 0.5 adds one, up to 8 giving index 14. For example, 3.2 fails the test at 3 and
    /// passes the one at 3.5, giving index 5. Values above 8 match no branch and keep index 0.
    /// </summary>
    Sprite nGetFirePowerSprite(float fFirePower, Sprite[] aSprites)
    {
        int nSprite = 0;
        if (fFirePower <= 1)
            nSprite = 0;
        else if (fFirePower <= 1.5f)
            nSprite = 1;
        else if (fFirePower <= 2f)
            nSprite = 2;
        else if (fFirePower <= 2.5f)
            nSprite = 3;
        else if (fFirePower <= 3f)
            nSprite = 4;
        else if (fFirePower <= 3.5f)
            nSprite = 5;
        else if (fFirePower <= 4f)
            nSprite = 6;
        else if (fFirePower <= 4.5f)
            nSprite = 7;
        else if (fFirePower <= 5f)
            nSprite = 8;
        else if (fFirePower <= 5.5f)
            nSprite = 9;
        else if (fFirePower <= 6f)
            nSprite = 10;
        else if (fFirePower <= 6.5f)
            nSprite = 11;
        else if (fFirePower <= 7f)
            nSprite = 12;
        else if (fFirePower <= 7.5f)
            nSprite = 13;
        else if (fFirePower <= 8f)
            nSprite = 14;
        return aSprites[nSprite];


    }



    public void SetCounterValues(PanelUnits _PanelUnits, Counter _theInfantry, Counter _theTank,
        bool _bDoctrineUnits)
    {
        // Raised before anything else, so the SetOn call below only updates the tint and does not
        // activate or deactivate the passenger.
        m_bOnSet = true;
        m_PanelUnits = _PanelUnits;
        World = m_PanelUnits.world;
        m_theTank = _theTank;
        m_theInfantry = _theInfantry;
        m_bDoctrineUnits = _bDoctrineUnits;

        // Must be read before SetInfantryVales, because SetRange and the rider block there both
        // depend on it.
        m_bIsRider = m_theTank.pTank.bHasRiders;

        // Runs before SetOn, because getPassengerSprite inside it sets the nationality colour that
        // SetOn uses for the inactive tint.
        SetInfantryVales(m_theInfantry.pInfantry);

        // In doctrine mode, the row starts lit exactly when the vehicle is active; outside
        // doctrine mode it is always dark.
        if (m_bDoctrineUnits)
            SetOn(_theTank.bIsActiv);
        else
            SetOn(false);
        if (m_bDoctrineUnits)
        {
            // The unload button is shown only when the vehicle reports that this passenger can
            // unload.
            ButtonUnloadImage.enabled = _theTank.bCanUnLoad(m_theInfantry);
        }
        else
        {
            ButtonUnloadImage.enabled = false;
        }
        m_bOnSet = false;

    }
    void SetInfantryVales(pInfantry pInfantry)
    { int nMPs = pInfantry.theCounter.nMovementPointsLeft / 2;
        if (nMPs < 0)
            nMPs = 0;
        // Sizes not listed here leave TMP_Name with whatever text it already had.
        switch (pInfantry.InfantrySize)
        {
            case InfantrySize.Leader:
                TMP_Name.text = pInfantry.sLeaderName;
                break;
            case InfantrySize.Squad:
                TMP_Name.text = pInfantry.sInfantryQuality;
                break;  
            case InfantrySize.HalfSquad:
                TMP_Name.text = pInfantry.sInfantryQuality;
                break;
            case InfantrySize.Hero:
                TMP_Name.text = "Hero";
                break;
            case InfantrySize.Sniper:
                TMP_Name.text = "Sniper";
                break;
            case InfantrySize.Crew:
                TMP_Name.text = pInfantry.sInfantryQuality;
                break;
        }

        // Elite and first-line quality get their own background and white text. Every other
        // quality hides both backgrounds and uses dark blue text.
        if (pInfantry.InfantryQuality == InfantryQuality.Elite_Square)
        {
            TMP_Name.color = Color.white;
            EliteBackground.enabled = true;
            FirstLineBackground.enabled = false;
           
        }
        else if (pInfantry.InfantryQuality == InfantryQuality.FirstLine_Square)
        {
            TMP_Name.color = Color.white;
            FirstLineBackground.enabled = true;
            EliteBackground.enabled = false;
        }
        else
        {
            FirstLineBackground.enabled = false;
            EliteBackground.enabled = false;
            TMP_Name.color = Functions.HexToColor("2326B7");
        }

        // When the passenger has a counter, the running and cannot-run icons follow its flags.
        // Without a counter, both icons are hidden.
        if (pInfantry.theCounter != null)
            if (pInfantry.bIsSMC == true)
            {
                Running_Image.enabled = pInfantry.theCounter.bIsRunning;
                CanNotRun_Image.enabled = pInfantry.theCounter.bWasRunningLastTurn;
            }
            else
            {
                Running_Image.enabled = pInfantry.theCounter.bIsRunning;
                CanNotRun_Image.enabled = pInfantry.theCounter.bWasRunningLastTurn;
            }
        else
        {
            CanNotRun_Image.enabled = false;
            Running_Image.enabled = false;
        }

        Inexperienced_Image.enabled = pInfantry.bInexperienced;

        // The assault-fire icon uses the nationality's SMG sprite. A nationality with no case
        // keeps the previous sprite but still enables the icon.
        if (pInfantry.bAssaultFire == true)
        {
            switch (pInfantry.Nationality)
            {
                case Nationality.American:
                    SMG_Image.sprite = AmericanSMG;
                    break;
                case Nationality.German:
                    SMG_Image.sprite = GermanSMG;
                    break;
                case Nationality.Russian:
                    SMG_Image.sprite = RussianSMG;
                    break;
            }
            SMG_Image.enabled = true;
        }
        else
            SMG_Image.enabled = false;

        // Range is set before the type branches, which may hide the range again later for armoured
        // cars and half-tracks.
        SetRange(pInfantry);

        // Leaders hide all firepower elements and show a wound cross, a morale row and status
        // text. The status checks run in order: desperate, then broken, then pinned, then normal.
        // Broken and desperate passengers show no movement points, and pinned ones show 0.
        if (pInfantry.bIsLeader == true)
        {
            FullFP_image.enabled = false;
            FP_image.enabled = false;
            FPBackground.enabled = false;

            TMP_FP.enabled = false;
            RedCross_image.enabled = pInfantry.bIsWounded;
            if (pInfantry.bIsBrokenDesperate == true)
            {
                SetMoral(true, false, false, pInfantry.nMoral, pInfantry.Moral, true);
                TMP_Pin.enabled = false;
                TMP_Broken.enabled = true;
                TMP_Broken.text = "BROKEN !!";
                TMP_Broken.color = ColorBroken;
                TMP_MPs.text = "";
            }
            else if (pInfantry.bIsBroken)
            {
                SetMoral(true, false, false, pInfantry.nMoral, pInfantry.Moral, true);
                TMP_Pin.enabled = false;
                TMP_Broken.enabled = true;
                TMP_Broken.text = "BROKEN !";
                TMP_Broken.color = ColorBroken;
                TMP_MPs.text = "";
                TMP_FP.enabled = false;
            }
            else if   (pInfantry.bIsPinned)
            {
                SetMoral(true, false, false, pInfantry.nMoral, pInfantry.Moral, false);
                TMP_Broken.enabled = false;
                TMP_Pin.enabled = true;
                TMP_MPs.text = "0";
            }
            else
            {
                SetMoral(true, false, false, pInfantry.nMoral, pInfantry.Moral, false);
                TMP_Pin.enabled = false;
                TMP_Broken.enabled = false;
                TMP_MPs.text = nMPs.ToString();
            }
              
           
             // Leader type sets the star row: Zero and One show one star with different sprites,
             // Two and Three show two and three full stars. Any other value leaves the stars as
             // they were.
             switch (pInfantry.LeaderType)
            {
                case LeaderType.Zero:
                    Star_image1.sprite = StarZero;
                    Star_image1.enabled = true;
                    Star_image2.enabled = false;
                    Star_image3.enabled = false;
                    break;
                case LeaderType.One:
                    Star_image1.sprite = StarOne;
                    Star_image1.enabled = true;
                    Star_image2.enabled = false;
                    Star_image3.enabled = false;
                    break;
                case LeaderType.Two:
                    Star_image1.sprite = StarOne;
                    Star_image1.enabled = true;
                    Star_image2.enabled = true;
                    Star_image3.enabled = false;
                    break;
                case LeaderType.Three:
                    Star_image1.sprite = StarOne;
                    Star_image1.enabled = true;
                    Star_image2.enabled = true;
                    Star_image3.enabled = true;
                    break;
                // The PlusOne case shows the negative star in Star_image1 alone.
                case LeaderType.PlusOne:
                    Star_image1.sprite = StarNegativ;
                    Star_image1.enabled = true;
                    Star_image2.enabled = false;
                    Star_image3.enabled = false;
                    break;

            }
        }
        else if (pInfantry.bIsHero)
        {
            // Heroes show the spade in the first star slot and always show their movement points,
            // with no broken or pinned text.
            SetMoral(false, true, false, pInfantry.nMoral, pInfantry.Moral, false);
            Star_image1.sprite = HeroSpade;
            Star_image1.enabled = true;
            Star_image2.enabled = false;
            Star_image3.enabled = false;
            FPBackground.enabled = true;
            RedCross_image.enabled = pInfantry.bIsWounded;
            SquadImage.sprite = getPassengerSprite(pInfantry);
            FPBackground.enabled = true;
            TMP_Pin.enabled = false;
            TMP_Broken.enabled = false;
            TMP_MPs.text = nMPs.ToString();
            SetFirePower(pInfantry);
        }
        else if (pInfantry.bIsSniper)
        {
            SetMoral(false, true, false, pInfantry.nMoral, pInfantry.Moral, false);
            // A sniper DRM of -1 shows one scope and -2 shows two. Any other value leaves the
            // first two star images unchanged from earlier calls.
            if (pInfantry.nSniperDRM == -1)
            {
                Star_image1.sprite = SniperScope;
                Star_image1.enabled = true;
                Star_image2.enabled = false;
            }
            else if (pInfantry.nSniperDRM == -2)
            {
                Star_image1.sprite = SniperScope;
                Star_image1.enabled = true;
                Star_image2.sprite = SniperScope;
                Star_image2.enabled = true;
            }
            Star_image3.enabled = false;
            FPBackground.enabled = true;
            RedCross_image.enabled = pInfantry.bIsWounded;
            SquadImage.sprite = getPassengerSprite(pInfantry);
            FPBackground.enabled = true;
            TMP_Pin.enabled = false;
            TMP_Broken.enabled = false;
            TMP_MPs.text = nMPs.ToString();
            SetFirePower(pInfantry);
        }
        else
        {
            Star_image1.enabled = false;
            Star_image2.enabled = false;
            Star_image3.enabled = false;
            FPBackground.enabled = true;
            RedCross_image.enabled = false;
            SetFirePower(pInfantry);
            if( pInfantry.bIsBrokenDesperate == true)
            {
                SetMoral(false, false, true, pInfantry.nMoral, pInfantry.Moral, true);
                FPBackground.enabled = false;
                TMP_Pin.enabled = false;
                TMP_Broken.enabled = true;
                TMP_Broken.text = "BROKEN !!";
                TMP_Broken.color = ColorBroken;
                TMP_MPs.text = "";
            }
            else if (pInfantry.bIsBroken )
            {
                SetMoral(false, false, true, pInfantry.nMoral, pInfantry.Moral, true);
                FPBackground.enabled = false;
                TMP_Pin.enabled = false;
                TMP_Broken.enabled = true;
                TMP_Broken.text = "BROKEN !";
                TMP_Broken.color = ColorBroken;
                TMP_MPs.text = "";
            }
            else if (pInfantry.bIsPinned)
            {
                SetMoral(false, false, true, pInfantry.nMoral, pInfantry.Moral, false);
                FPBackground.enabled = true;
                TMP_Broken.enabled = false;
                TMP_Pin.enabled = true;
                TMP_MPs.text = "0";
            }
            else
            {
                SetMoral(false, false, true, pInfantry.nMoral, pInfantry.Moral, false);
                FPBackground.enabled = true;
                TMP_Pin.enabled = false;
                TMP_Broken.enabled = false;
                TMP_MPs.text = nMPs.ToString();
            }
        }



        // Riders hide all firepower elements after the type branches, overriding whatever those
        // enabled.
        if (m_bIsRider == true)
        {
            FullFP_image.enabled = false;
            FP_image.enabled = false;
            FPBackground.enabled = false;
            TMP_FP.enabled = false;
        }
        // Assigned for every passenger kind here, leaders included, after the hero and sniper
        // branches already set it.
        SquadImage.sprite = getPassengerSprite(pInfantry);

        // In an armoured car or half-track, a closed hatch or a broken or desperate passenger
        // hides all fire and range elements, since the passenger cannot fire out.
        switch (m_theTank.unitType)
        {
            case UnitType.ArmoredCar:
            case UnitType.HalfTrack:
                if (m_theTank.bHatchIsOpen == false || pInfantry.bIsBroken_OR_Desperate == true)
                {
                    FP_image.enabled = false;
                    FullFP_image.enabled = false;
                    FPBackground.enabled = false;
                    TMP_FP.enabled = false;
                    TMP_Range.enabled = false;
                    RangeBackground.enabled = false;
                    RangeBackground_HasFired.enabled = false;
                }
                break;
        }
        // The firepower text is always hidden at the end, whatever the branches above set.
        TMP_FP.enabled = false;

        TMP_Fanatic.enabled = pInfantry.bisFanatic;

    }
    // -------------------------------------------------------------------------------------
    void SetRange(pInfantry pInfantry)
    {
        // Leaders, desperate passengers and riders show no range at all. Without a counter, the
        // long range is shown on a black background.
        if (pInfantry.bIsLeader || pInfantry.bIsBrokenDesperate || m_bIsRider)
        {
            TMP_Range.enabled = false;
            RangeBackground.enabled = false;
            RangeBackground_HasFired.enabled = false;
            return;
        }
        if (pInfantry.theCounter == null)
        {
            TMP_Range.enabled = true;
            RangeBackground.enabled = true;
            RangeBackground_HasFired.enabled = false;
            RangeBackground.color = Color.black;
            TMP_Range.color = Color.black;
            TMP_Range.text = pInfantry.nLongRange.ToString();
            return;
        }
        TMP_Range.enabled = true;
        RangeBackground.enabled = true;
        // The checks run in order. If the counter can still fire after a first fire, the
        // background turns yellow and shows the subsequent-fire range. If it has final fired, the
        // background turns red and shows 0. Otherwise it is white and shows the long range.
        if (pInfantry.theCounter.bHas_FirstFired_Can_SubS_Fired)
        {
            RangeBackground_HasFired.enabled = true;
            RangeBackground.color = ColorYellowBar;
            TMP_Range.text = pInfantry.theCounter.nSubsquentFirstFireRange().ToString();
            TMP_Range.color = Color.white;
            return;
        }
        if (pInfantry.theCounter.bHas_Final_Fired)
        {
            RangeBackground_HasFired.enabled = true;
            RangeBackground.color = ColorRedBar;
            TMP_Range.color = Color.white;
            TMP_Range.text = "0";
            return;
        }
        RangeBackground_HasFired.enabled = false;
        RangeBackground.color = Color.white;
        TMP_Range.color = Color.white;
        TMP_Range.text = pInfantry.nLongRange.ToString();

    }
    void SetMoral(bool bLeader, bool bHero, bool bSquad, int nMoral,ProbaType probaType,bool bIsBroken)
    {



        //default off
        Rabbit_1.enabled = false;
        // All ten icons are cleared first, so values outside the switch show no icons at all.
        Rabbit_2.enabled = false;
        Rabbit_3.enabled = false;
        Rabbit_4.enabled = false;
        Rabbit_5.enabled = false;
        
        Lion_1.enabled = false;
        Lion_2.enabled = false;
        Lion_3.enabled = false;
        Lion_4.enabled = false;
        Lion_5.enabled = false;

        // Morale 7 to 11 lights nMoral minus 6 lions, and 2 to 6 lights 7 minus nMoral rabbits.
        // For example, morale 9 shows three lions and morale 4 shows three rabbits.
        switch (nMoral)
        {
            case 11:
                Lion_1.enabled = true;
                Lion_2.enabled = true;
                Lion_3.enabled = true;
                Lion_4.enabled = true;
                Lion_5.enabled = true;                    
                break;             
            case 10:
                Lion_1.enabled = true;
                Lion_2.enabled = true;
                Lion_3.enabled = true;
                Lion_4.enabled = true;
                break;
            case 9:
                Lion_1.enabled = true;
                Lion_2.enabled = true;
                Lion_3.enabled = true;          
                break; 
            case 8:
                Lion_1.enabled = true;
                Lion_2.enabled = true;             
                break;          
            case 7: 
                Lion_1.enabled = true;      
                break;
            case 6:
                Rabbit_1.enabled = true;
                break;
            case 5:
                Rabbit_1.enabled = true;
                Rabbit_2.enabled = true;        
                break;
            case 4:
                Rabbit_1.enabled = true;
                Rabbit_2.enabled = true;
                Rabbit_3.enabled = true;        
                break;           
            case 3:
                Rabbit_1.enabled = true;
                Rabbit_2.enabled = true;
                Rabbit_3.enabled = true;
                Rabbit_4.enabled = true;        
                break;
            case 2:
                Rabbit_1.enabled = true;
                Rabbit_2.enabled = true;
                Rabbit_3.enabled = true;
                Rabbit_4.enabled = true;
                Rabbit_5.enabled = true;        
                break;                  
        }
       

    }
    void SetFirePower(pInfantry pInfantry)
    {
        // Leaders and broken or desperate passengers show no firepower images.
        if (pInfantry.bIsLeader || pInfantry.bIsBroken_OR_Desperate)
        {
            FullFP_image.enabled = false;
            FP_image.enabled = false;
            return;
           
        }
        string s = "";        
        float nFP = pInfantry.nFirePower;
        if (pInfantry.theCounter != null)
        {
            bool bIsLoaded = pInfantry.theCounter.bIsLoaded;

            float fFirePowerOrgima = nFP;
            Counter counter = pInfantry.theCounter;
            // Firepower is halved if the counter can still fire after a first fire. It is zeroed
            // after a plain first fire or a final fire.
            if (counter.bHas_FirstFired_Can_SubS_Fired)
            {
                nFP = nFP / 2f;
            }
            else if (counter.bHas_FirstFired)
            {
                nFP = 0;
            }
            else if (counter.bHas_Final_Fired)
            {
                nFP = 0;
            }
            //loaded reduce by half /4
            if (nFP > 0)
            {
                if (pInfantry.bIsPinned)
                    nFP = nFP / 2f;
                if (counter.bMovedThisTurn)
                    nFP = nFP / 2f;
                if (counter.bIsLoadedInVehicle)
                {
                    if (counter.bIsLoaded_in_Truck)
                        nFP = nFP / 4f;
                    else
                        nFP = nFP / 2f;
                if (nFP > 0 && nFP < 1)
                        nFP = 1;
                }


            }


            if (counter.bIsLoadedInVehicle)
                s = s + "Loaded ";
            if (counter.bHas_FirstFired_Can_SubS_Fired)
                s = s + "CanSubs ";
            else if (counter.bHas_FirstFired)
                s = s + "First Fired ";

            if (counter.bHas_Final_Fired)
                s = s + "Final ";
                        
            // Any value below 1 hides the current firepower image. When the value was reduced, the
            // unreduced value is shown behind it on the background sprite set.
            if (nFP < 1)
            {
                FP_image.enabled = false;
            }
            else
            {
                FP_image.enabled = true;
                FP_image.sprite = nGetFirePowerSprite(nFP, aFirePowerSprites);
            }

            if (nFP < fFirePowerOrgima)
            {
                FullFP_image.sprite = nGetFirePowerSprite(fFirePowerOrgima, aFirePowerBackGrounfSprites);
                FullFP_image.enabled = true;
            }
            else
            {
                FullFP_image.enabled = false;
            }

            // Only counters on the map reach SetFireMove, which picks the firepower bar colour.
            SetFireMove(pInfantry.theCounter);
        }
        else
        {
            // Without a counter, the full firepower is shown on a green bar and the active
            // highlight image is hidden.
            ActiveImage.enabled = false;
            FP_image.enabled = true;
            FPBackground.color = ColorGreenBar;
            FullFP_image.enabled = false;
            FP_image.sprite = nGetFirePowerSprite(nFP, aFirePowerSprites);
        }

    }

    void SetFireMove(Counter theCounter)
    {
        // Killed, broken, stunned, shocked or melee counters get no bar at all. The bar colour
        // then depends on the phase and the fire and move flags.
        if (theCounter.bIsKIAed || theCounter.bIsBroken_OR_Desperate_OR_StunShock || theCounter.bIsInMelee)
        {
            FPBackground.enabled = false;
            return;
        }
        FPBackground.enabled = true;
        if (theCounter.world.Phase == Types.Phase.AdvancePhase)
        {
            // In the advance phase, a counter that moved or is pinned gets red, and any other gets
            // green.
            if (theCounter.bMovedThisTurn || theCounter.bIsPinned)
            {
                FPBackground.color = ColorRedBar;
                return;
            }
            else
            {
                FPBackground.color = ColorGreenBar;
                return;
            }
        }
        else
        {
            // In other phases, a counter that moved gets red if it also final fired and yellow
            // otherwise.
            if (theCounter.bMovedThisTurn == true)
            {

                if (theCounter.bHas_Final_Fired == true)
                {
                    if (bDebugColors)
                        Debug.Log("moved + fired");
                    FPBackground.color = ColorRedBar;
                    return;
                }
                else
                {
                    if (bDebugColors)
                        Debug.Log("moved ");
                    FPBackground.color = ColorYellowBar;
                    return;
                }

            }
            else
            {
                // A counter that did not move gets red after a final fire, yellow if it can still
                // fire after a first fire or is pinned, and green otherwise.
                if (theCounter.bHas_Final_Fired)
                {
                    FPBackground.color = ColorRedBar;
                    if (bDebugColors)
                        Debug.Log("prep advace fired");
                    return;
                }
                else if (theCounter.bHas_FirstFired_Can_SubS_Fired)
                {
                    FPBackground.color = ColorYellowBar;
                    if (bDebugColors)
                        Debug.Log("Can Subs fire");
                    return;
                }
                else
                {
                    if (theCounter.bIsPinned)
                    {
                        FPBackground.color = ColorYellowBar;
                        return;
                    }
                    else
                    {
                        FPBackground.color = ColorGreenBar;
                    }
                }
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks are ignored unless the row was set up in doctrine mode and the vehicle is the
        // active counter.
        if (m_bDoctrineUnits == false)
            return;
        if (m_theTank.bIsActiv == false)
            return;

        if (eventData.button == PointerEventData.InputButton.Left)
            leftClick.Invoke();
        if (eventData.button == PointerEventData.InputButton.Right)
            rightClick.Invoke();
    }
    void SetOn(bool _bOn)
    {
        // The map hex cursor is hidden on every call, including the one made during setup.
        if (m_PanelUnits != null && m_PanelUnits.world.MapStraHexCursor != null)
            m_PanelUnits.world.MapStraHexCursor.Hide();
        m_bOn = _bOn;
        if (m_bOn)
        {
            ActiveImage.color = colorActive;
           
        }
        else
        {
            ActiveImage.color = nonActiveColor;
        }
        // Activation runs only in doctrine mode, with the vehicle active and outside setup. Each
        // call is made only when the passenger's bIsActivPassenger flag differs from the requested
        // state, so repeated calls with the same state do nothing.
        if ( m_bDoctrineUnits == true && m_theTank.bIsActiv == true && m_bOnSet == false)
        {
            if (m_bOn == true)
            {
                if (m_theInfantry.bIsActivPassenger == false)
                {
                print("SetOn "+ m_theInfantry.sName);
                    World.activeCounter.ActivatePassenger(m_theInfantry);
                }
            }
            else
            {
              if (m_theInfantry.bIsActivPassenger == true)
              {
                 World.activeCounter.DeactivatePassenger(m_theInfantry);
              }
            }
        }
    }

    public void RightClick()
    {
        // Left and right clicks both simply toggle the selection.
        m_bOn = !m_bOn;
        SetOn(m_bOn);
    }
    public void LeftClick()
    {
        m_bOn = !m_bOn;
        SetOn(m_bOn);
    }
    // -------------------------------------------------------------------------------------
    // =====================================================================================
    // =====================================================================================
    #region Button 
    public void ButtonUnloadClick()
    {   

        // After unloading, normal play sounds the dismount and makes the vehicle the active
        // counter again. In scenario editing, the units panel for the vehicle's hex is refreshed
        // instead.
        m_theTank.UnLoad(m_theInfantry);
        if (m_theInfantry.world.bIsScenarioEdit == false)
        {
            m_theTank.world.GameUI.AudioPlayDismount();
            m_theInfantry.world.activeCounter.ActivateTheVehicle(m_theTank);
        }
        else
        {
            m_PanelUnits.SetHexScenarioEditUnits(m_theTank.actualCounterHex, false);
        }
    }  
    #endregion
    // =====================================================================================
}
