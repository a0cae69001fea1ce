/*
 * Fills a Unity UI panel with one infantry unit's values: its name, leader stars or sniper and
 * hero marks, morale as lion or rabbit icons, firepower and range bars, pinned or broken state,
 * movement points, and concealment, running and labor markers. SetCounterValues (for a unit on the
 * map) and Init (for an edit-time unit) both hand a pInfantry and an MP count to SetInfantryVales,
 * which runs the helpers in a fixed order. The order matters because later helpers overwrite what
 * earlier ones set on the same images, for example SetPinBroken hiding firepower images that
 * SetFirePower showed. No unit data is kept between calls; the only shared state is the UI
 * components.
 */
using myFunctions;
using UnityEngine;
using UnityEngine.UI;
using Types;
using TMPro;

public class InfantryValuesDisplay : MonoBehaviour
{
    public Image SquadImage;

    [Header("Leader")]
    public Sprite HeroSpade;
    public Sprite SniperScope;
    public Sprite StarOne;
    public Sprite StarZero;
    public Sprite StarNegativ;

    [Header("SMG")]
    public Sprite AmericanSMG;
    public Sprite GermanSMG;
    public Sprite RussianSMG;
    public Image SMG_Image;

    [Header("Lions Rabbits")]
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


    /// <summary>
    /// Colors are parsed from hex once, when the component is created. Red, yellow and green tint
    /// the firepower and range bars by fire state, and ColorBroken tints the broken text.
    /// </summary>
    private Color32 ColorRedBar = (Color32)myFunctions.Functions.HexToColor("ED6464");
    private Color32 ColorYellowBar = (Color32)myFunctions.Functions.HexToColor("F2D67E");
    private Color32 ColorGreenBar = (Color32)myFunctions.Functions.HexToColor("7BC784");
    private Color32 ColorPin = (Color32)myFunctions.Functions.HexToColor("DEC455");
    private Color32 ColorBroken = (Color32)myFunctions.Functions.HexToColor("EC3E43");

    [Header("Colors")]
    [Header("Concealment Sprites")]
    public Sprite EnemyConcealmentTank_A;
    public Sprite EnemyConcealmentTank_R;
    public Sprite EnemyConcealmentTank_G;

    [Header("Text")]
    public TMP_Text TMP_Name;
    public TMP_Text TMP_LeaderName;
    public TMP_Text TMP_MPs;
    public TMP_Text TMP_Pin;
    public TMP_Text TMP_Broken;
    public TMP_Text TMP_Fanatic;
    public TMP_Text TMP_Range;
    public TMP_Text TMP_FP;

    [Header("Images")]
    public Image Inexperienced_Image;
    public Image ConcealmentOwnImage;
    public Image ConcealmentEnemyImage;
    public Image TI_1_Image;
    public Image TI_2_Image;
    public Image Labor_1_Image;
    public Image Labor_2_Image;
    public Image Star_image1;
    public Image Star_image2;
    public Image Star_image3;
    public Image RedCross_image;
    public Image FP_image;
    public Image FullFP_image;
    public Image FPBackground;
    public Image Running_Image;
    public Image RunningLeader_Image;
    public Image CanNotRun_Image;
    public Image CanNotRunLeader_Image;
    public Image MoralSquadBackground;

    public TMP_Text TMP_SquadMoral;
    public Image MoralLeaderBackground;
    public TMP_Text TMP_LeaderMoral;
    public Image EliteBackground;
    public Image FirstLineBackground;

    public Image RangeBackground;
    public Image RangeBackground_HasFired;

    /// <summary>
    /// Both arrays are indexed by nGetFirePowerSprite, which can return index 14, so each needs at
    /// least 15 sprites ordered by firepower in half-point steps.
    /// </summary>
    public Sprite[] aFirePowerSprites;
    public Sprite[] aFirePowerBackGrounfSprites;

    #region debug
    /// <summary>
    /// When true, SetFireMove logs which color branch it took.
    /// </summary>
    bool bDebugColors = false;
    #endregion



    /// <summary>
    /// Picks the enemy concealment sprite by nationality; for any other nationality it returns null
    /// and the image is left without a sprite.
    /// </summary>
    Sprite GetColor(Nationality nat)
    {
        switch (nat)
        {
            case Nationality.American:
                return EnemyConcealmentTank_A;
            case Nationality.Russian:
                return EnemyConcealmentTank_R;
            case Nationality.German:
                return EnemyConcealmentTank_G;
        }
        return null;
    }
    /// <summary>
    /// Maps firepower to a sprite index in half-point steps: up to 1 is 0, and each further 0.5
    /// adds one, up to 8 giving 14. In-between values round up to the next step, so 2.25 falls in
    /// the 2.5 slot and gives 3.
    /// </summary>
    Sprite nGetFirePowerSprite(float fFirePower, Sprite[] aSprites)
    {
        int ix = 0;
        if (fFirePower <= 1) { ix = 0; } // 1
        else if (fFirePower <= 1.5f) { ix = 1; }
        else if (fFirePower <= 2) { ix = 2; }  // 2
        else if (fFirePower <= 2.5f) { ix = 3; }  //2.5
        else if (fFirePower <= 3) { ix = 4; }  //3
        else if (fFirePower <= 3.5f) { ix = 5; } // 3.5
        else if (fFirePower <= 4) { ix = 6; } // 4
        else if (fFirePower <= 4.5f) { ix = 7; } // 4.5
        else if (fFirePower <= 5) { ix = 8; } // 5
        else if (fFirePower <= 5.5f) { ix = 9; }
        else if (fFirePower <= 6) { ix = 10; }
        else if (fFirePower <= 6.5f) { ix = 11; }
        else if (fFirePower <= 7) { ix = 12; }
        else if (fFirePower <= 7.5f) { ix = 13; }
        else if (fFirePower <= 8) { ix = 14; }

        return aSprites[ix];
    }
    /// <summary>
    /// Only swaps the sprites on all five rabbit and lion images; SetMoral decides which of them
    /// are visible. A nationality not listed leaves the sprites from the previous unit.
    /// </summary>
    void SetNationality(Nationality nat)
    {
        switch (nat)
        {
            case Nationality.German:
                Rabbit_1.sprite = German_Rabbit;
                Rabbit_2.sprite = German_Rabbit;
                Rabbit_3.sprite = German_Rabbit;
                Rabbit_4.sprite = German_Rabbit;
                Rabbit_5.sprite = German_Rabbit;
                Lion_1.sprite = German_Lion;
                Lion_2.sprite = German_Lion;
                Lion_3.sprite = German_Lion;
                Lion_4.sprite = German_Lion;
                Lion_5.sprite = German_Lion;
                break;
            case Nationality.American:
                Rabbit_1.sprite = American_Rabbit;
                Rabbit_2.sprite = American_Rabbit;
                Rabbit_3.sprite = American_Rabbit;
                Rabbit_4.sprite = American_Rabbit;
                Rabbit_5.sprite = American_Rabbit;
                Lion_1.sprite = American_Lion;
                Lion_2.sprite = American_Lion;
                Lion_3.sprite = American_Lion;
                Lion_4.sprite = American_Lion;
                Lion_5.sprite = American_Lion;
                break;
            case Nationality.Russian:
                Rabbit_1.sprite = Russian_Rabbit;
                Rabbit_2.sprite = Russian_Rabbit;
                Rabbit_3.sprite = Russian_Rabbit;
                Rabbit_4.sprite = Russian_Rabbit;
                Rabbit_5.sprite = Russian_Rabbit;
                Lion_1.sprite = Russian_Lion;
                Lion_2.sprite = Russian_Lion;
                Lion_3.sprite = Russian_Lion;
                Lion_4.sprite = Russian_Lion;
                Lion_5.sprite = Russian_Lion;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Without a counter, or when the counter is not concealed, both markers are hidden. A
    /// concealed enemy shows the enemy marker in its nationality's sprite, and a concealed own unit
    /// shows the own marker.
    /// </summary>
    void SetConcealment(pInfantry pInfantry)
    {
        if (pInfantry.theCounter != null)
        {
            if (pInfantry.theCounter.bConcealed == true)//concealed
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
    /// Shows the TI marker and 0, 1 or 2 labor markers from nLaborStatus. Other labor values leave
    /// both labor images as the previous call left them. Without a counter, all three are hidden.
    /// </summary>
    void SetTi(pInfantry pInfantry)
    {
        if (pInfantry.theCounter != null)
        {
            if (pInfantry.theCounter.bIsTi == true)
            {
                TI_1_Image.enabled = true;
            }
            else
            {
                TI_1_Image.enabled = false;
            }

            switch (pInfantry.theCounter.nLaborStatus)
            {
                case 0:
                    Labor_1_Image.enabled = false;
                    Labor_2_Image.enabled = false;
                    break;
                case 1:
                    Labor_1_Image.enabled = true;
                    Labor_2_Image.enabled = false;
                    break;
                case 2:
                    Labor_1_Image.enabled = true;
                    Labor_2_Image.enabled = true;
                    break;
                default:
                    break;
            }
        }
        else
        {
            TI_1_Image.enabled = false;
            Labor_1_Image.enabled = false;
            Labor_2_Image.enabled = false;

        }
    }
    /// <summary>
    /// Refreshes every element of the panel for one unit. nMPS is the movement-point figure to
    /// show; SetPinBroken may replace it with "0" or blank.
    /// </summary>
    void SetInfantryVales(pInfantry pInfantry, int nMPS)
    {


        SetConcealment(pInfantry);
        SetTi(pInfantry);
        // Cleared here and written later by SetPinBroken, so a broken unit ends with an empty MP
        // field.
        TMP_MPs.text = "";

        // Both name fields are blanked first, so only the one chosen by the size is filled.
        // Leaders use the leader field and all other sizes use TMP_Name.
        TMP_Name.text = "";
        TMP_LeaderName.text = "";
        switch (pInfantry.InfantrySize)
        {
            case InfantrySize.Leader:
                TMP_LeaderName.text = pInfantry.sLeaderName;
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

        // Elite and first-line units get white text on their own background. Every other quality
        // gets blue text with both backgrounds hidden.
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
            TMP_Name.color = Functions.HexToColor("2326B7"); //Blue
        }


        // Single-man counters use the leader-style running images and other units use the
        // squad-style ones, so only one image of each pair can show. Without a counter, all four
        // are hidden.
        if(pInfantry.theCounter != null)
        {
            if (pInfantry.bIsSMC == true)
            {
                Running_Image.enabled = false;
                RunningLeader_Image.enabled = pInfantry.theCounter.bIsRunning;
                CanNotRun_Image.enabled = false;
                CanNotRunLeader_Image.enabled = pInfantry.theCounter.bWasRunningLastTurn;
            }
            else
            {
                RunningLeader_Image.enabled = false;
                Running_Image.enabled = pInfantry.theCounter.bIsRunning;
                CanNotRunLeader_Image.enabled = false;
                CanNotRun_Image.enabled = pInfantry.theCounter.bWasRunningLastTurn;
            }
            
           
        }
        else
        {
            CanNotRun_Image.enabled = false;
            CanNotRunLeader_Image.enabled = false;
            Running_Image.enabled = false;
            RunningLeader_Image.enabled = false;
        }
        




        Inexperienced_Image.enabled = pInfantry.bInexperienced;

        // With assault fire, the SMG icon takes the nationality's sprite. An unlisted nationality
        // still enables the icon, with whatever sprite it had before.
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
                default:
                    break;
            }
            SMG_Image.enabled = true;
        }
        else
        {
            SMG_Image.enabled = false;
        }

        // SetRange and SetFirePower run before SetPinBroken. This lets the broken branch of
        // SetPinBroken hide the firepower images and set the final visibility of FPBackground.
        SetRange(pInfantry);

        SetNationality(pInfantry.Nationality);
        SetFirePower(pInfantry);
        SetPinBroken(pInfantry, pInfantry.bIsPinned, pInfantry.bIsBroken,pInfantry.bIsBrokenDesperate, nMPS);
        // SetMoral draws the morale icons from nMoral, using the sprites that SetNationality just
        // set.
        SetMoral(pInfantry.bIsLeader, pInfantry.bIsHero, pInfantry.bIsSquad, pInfantry, pInfantry.bIsBroken_OR_Desperate);

   
      


        // LeaderType sets the stars: Zero shows one StarZero, One to Three show one to three
        // StarOne, and PlusOne shows a single StarNegativ. The wounded cross is shown only when
        // bIsWounded is set.
        if (pInfantry.bIsLeader == true)
        {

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

                    Star_image2.sprite = StarOne;
                    Star_image2.enabled = true;

                    Star_image3.enabled = false;
                    break;
                case LeaderType.Three:
                    Star_image1.sprite = StarOne;
                    Star_image1.enabled = true;

                    Star_image2.sprite = StarOne;
                    Star_image2.enabled = true;

                    Star_image3.sprite = StarOne;
                    Star_image3.enabled = true;
                    break;

                case LeaderType.PlusOne:
                    Star_image1.sprite = StarNegativ;
                    Star_image1.enabled = true;

                    Star_image2.enabled = false;
                    Star_image3.enabled = false;
                    break;
            }

            RedCross_image.enabled = pInfantry.bIsWounded;

        }
        else if (pInfantry.bIsSniper == true)
        {
            // A sniper DRM of -1 shows one scope and -2 shows two. Any other DRM leaves the first
            // two star images as they were, and only the third is hidden.
            if (pInfantry.nSniperDRM == -1)
            {
                Star_image1.sprite = SniperScope;
                Star_image1.enabled = true;
                Star_image2.enabled = false;
            }
            else if(pInfantry.nSniperDRM == -2)
            {
                Star_image1.sprite = SniperScope;
                Star_image1.enabled = true;

                Star_image2.sprite = SniperScope;
                Star_image2.enabled = true;
            }

            Star_image3.enabled = false;
            RedCross_image.enabled = pInfantry.bIsWounded;
        }
        else if (pInfantry.bIsHero == true)
        {
            // Calls SetMoral again with hero flags. It ends with the same icons, because
            // SetMoral's result depends only on nMoral.
            SetMoral(false, true, false, pInfantry, false);
            Star_image1.sprite = HeroSpade;
            Star_image1.enabled = true;
            Star_image2.enabled = false;
            Star_image3.enabled = false;

            RedCross_image.enabled = pInfantry.bIsWounded;
            // Puts back the normal sprite, replacing a broken sprite that SetPinBroken may have
            // set for this hero.
            SquadImage.sprite = pInfantry.Normal_Sprite;
        }
        else
        {
            // Units that are not leaders, snipers or heroes show no stars and no wounded cross.
            Star_image1.enabled = false;
            Star_image2.enabled = false;
            Star_image3.enabled = false;
            RedCross_image.enabled = false;
        }


        TMP_Fanatic.enabled = pInfantry.bisFanatic;
    }

    /// <summary>
    /// Sets the MP text, the pinned and broken labels and the unit sprite. For a broken unit it
    /// also hides the firepower images, overriding SetFirePower and SetFireMove, which run before
    /// it.
    /// </summary>
    void SetPinBroken(pInfantry pInfantry, bool bIsPinned, bool bIsBroken, bool bIsBrokenDesperate, int nMPS)
    {
        TMP_Broken.color = ColorBroken;

      

        // A pinned unit shows "0" MPs. The check at the end skips pinned units, so this value
        // stays unless the unit is also broken.
        if (bIsPinned == true)
        {
            TMP_MPs.text = "0";
        }

        TMP_Pin.enabled = bIsPinned;



        // Desperate is checked before plain broken: it shows "BROKEN !!" and plain broken shows
        // "BROKEN !". Both clear the MP text, switch to the broken sprite and hide all firepower
        // images, and the early return keeps the MP text empty.
        if (bIsBrokenDesperate == true)
        {
            TMP_Broken.enabled = true;
            TMP_Broken.text = "BROKEN !!";
            TMP_MPs.text = "";

            SquadImage.sprite = pInfantry.Broken_Sprite;
            FullFP_image.enabled = false;
            FP_image.enabled = false;
            FPBackground.enabled = false;

            return;
        }
        else if (bIsBroken == true)
        {
            TMP_Broken.enabled = true;
            TMP_Broken.text = "BROKEN !";
            TMP_MPs.text = "";
            SquadImage.sprite = pInfantry.Broken_Sprite;
            FullFP_image.enabled = false;
            FP_image.enabled = false;
            FPBackground.enabled = false;

            return;
        }
        else
        {
            // An unbroken leader has no firepower bar. Other unbroken units get the bar background
            // back, even if SetFireMove hid it for a KIA or melee counter.
            SquadImage.sprite = pInfantry.Normal_Sprite;
            TMP_Broken.enabled = false;

            if(pInfantry.bIsLeader == true)
            {
                FullFP_image.enabled = false;
                FP_image.enabled = false;
                FPBackground.enabled = false;
            }
            else
            {
                FPBackground.enabled = true;
            }
          
        }



        // An unpinned unit shows its MPs, and zero or negative values show "0"; for example, nMPS
        // 3 shows "3" and -1 shows "0".
        if(bIsPinned == false)
        {
            if (nMPS > 0)
            {
                TMP_MPs.text = nMPS.ToString();
            }
            else
            {
                TMP_MPs.text = "0";
            }
        }
        
    }
    /// <summary>
    /// Leaders and desperate units show no range. Without a counter, the long range shows in black
    /// on the plain background.
    /// </summary>
    void SetRange(pInfantry pInfantry)
    {
        if (pInfantry.bIsLeader == true || pInfantry.bIsBrokenDesperate == true)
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
        }
        else
        {
            TMP_Range.enabled = true;
            RangeBackground.enabled = true;
            // The subsequent-first-fire state is checked before the final-fired state. It shows
            // the reduced range from nSubsquentFirstFireRange on a yellow bar; final fire shows
            // "0" on red; otherwise the long range shows in black.
            if (pInfantry.theCounter.bHas_FirstFired_Can_SubS_Fired == true)
            {
                RangeBackground_HasFired.enabled = true;
                RangeBackground.color = ColorYellowBar;
                TMP_Range.text = pInfantry.theCounter.nSubsquentFirstFireRange().ToString();
                TMP_Range.color = Color.white;
            }
            else if (pInfantry.theCounter.bHas_Final_Fired == true)
            {
                RangeBackground_HasFired.enabled = true;
                RangeBackground.color = ColorRedBar;
                TMP_Range.color = Color.white;
                TMP_Range.text = "0";
            }
            else
            {
                RangeBackground_HasFired.enabled = false;
                RangeBackground.color = Color.black;
                TMP_Range.color = Color.black;
                TMP_Range.text = pInfantry.nLongRange.ToString();
            }
        }

    }
    /// <summary>
    /// The if/else enables one text and background pair, but the four lines after it disable all
    /// four elements whatever the flags. In the end only the lion or rabbit icons chosen from
    /// nMoral are visible.
    /// </summary>
    void SetMoral(bool bLeader, bool bHero, bool bSquad, pInfantry pInfantry, bool bIsBroken)
    {

        if (bLeader == true && bIsBroken == false)
        {

            TMP_LeaderMoral.enabled = true;
            MoralLeaderBackground.enabled = true;

            TMP_SquadMoral.enabled = false;
            MoralSquadBackground.enabled = false;

        }
        else
        {
            TMP_LeaderMoral.enabled = false;
            MoralLeaderBackground.enabled = false;

            TMP_SquadMoral.enabled = true;
            MoralSquadBackground.enabled = true;
        }

        TMP_LeaderMoral.enabled = false;
        MoralLeaderBackground.enabled = false;

        TMP_SquadMoral.enabled = false;
        MoralSquadBackground.enabled = false;

        // All ten icons are hidden first so none carry over from the previous unit; then the
        // switch turns on the ones this morale needs.
        Rabbit_1.enabled = false;
        Rabbit_2.enabled = false;
        Rabbit_3.enabled = false;
        Rabbit_4.enabled = false;
        Rabbit_5.enabled = false;

        Lion_1.enabled = false;
        Lion_2.enabled = false;
        Lion_3.enabled = false;
        Lion_4.enabled = false;
        Lion_5.enabled = false;

        // Morale 7 to 11 shows one to five lions (7 gives 1, 11 gives 5), and morale 6 down to 2
        // shows one to five rabbits (6 gives 1, 2 gives 5). Any other value shows no icon.
        switch (pInfantry.nMoral)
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
            default:
                break;
        }


    }
    /// <summary>
    /// Leaders and broken or desperate units get no firepower images; their FPBackground is left to
    /// SetPinBroken.
    /// </summary>
    void SetFirePower(pInfantry pInfantry)
    {
        if (pInfantry.bIsLeader == true || pInfantry.bIsBroken_OR_Desperate)
        {
            FullFP_image.enabled = false;
            FP_image.enabled = false;
            return;
        }

        // Converted to float so that halving keeps half points, for example 3 halved to 1.5, which
        // the sprite table has slots for.
        float fFirePower = pInfantry.nFirePower;

        if (pInfantry.theCounter != null)
        {
            float fFullFP = fFirePower;
            Counter theCounter = pInfantry.theCounter;


            // Pinned, moved and subsequent-first-fire each halve the value, so 4 pinned and moved
            // gives 1, and adding subsequent fire gives 0.5. Having first fired without subsequent
            // fire, or having final fired on the IFT, sets the value to 0.
            if(pInfantry.bIsPinned == true)
            {
                fFirePower = fFirePower / 2;
            }

            if (theCounter.bMovedThisTurn == true)
            {
                fFirePower = fFirePower / 2;
               
                
            }




            if (theCounter.bHas_FirstFired_Can_SubS_Fired == true)
            {
                fFirePower = fFirePower / 2;
              
            }
            else if (theCounter.bHas_FirstFired == true)
            {
                fFirePower = 0;
                
            }
            else if (theCounter.bHas_Final_Fired_IFT == true)
            {
                fFirePower = 0;
                
            }

            // Below 1 the firepower image is hidden, since the smallest sprite slot stands for 1.
            // For example, 0.5 shows nothing.
            if (fFirePower < 1)
            {
                FP_image.enabled = false;
            }
            else
            {
                FP_image.enabled = true;
                FP_image.sprite = nGetFirePowerSprite(fFirePower, aFirePowerSprites);
            }

            // When the value was reduced, the full value is drawn behind it from the background
            // sprite array. For example, 4 halved to 2 shows a 2 over a faded 4.
            if (fFirePower < fFullFP)
            {
                FullFP_image.sprite = nGetFirePowerSprite(fFullFP, aFirePowerBackGrounfSprites);
                FullFP_image.enabled = true;
            }
            else
            {
                FullFP_image.enabled = false;
            }

            // The bar color is then set from the counter's move and fire state.
            SetFireMove(pInfantry.theCounter);

        }
        else
        {
            // Without a counter, the unit shows its full firepower on a green bar, with no reduced
            // overlay.
            FP_image.enabled = true;
            FPBackground.color = ColorGreenBar;
            FullFP_image.enabled = false;
            FP_image.sprite = nGetFirePowerSprite(fFirePower, aFirePowerSprites);
        }
    }

    #region public functions
    /// <summary>
    /// Shows a map counter. getMps is halved with integer division, so 9 shows as 4.
    /// </summary>
    public void SetCounterValues(Counter c)
    {
        SetInfantryVales(c.pInfantry, c.getMps() / 2);
    }

    /// <summary>
    /// Shows a unit that has no counter. A null unit is only logged and leaves the panel unchanged.
    /// Single-man counters get 8 MPs and other units get 6.
    /// </summary>
    public void Init(pInfantry _pEditpInfantry)
	{
		

		if (_pEditpInfantry == null)
		{
			Debug.Log("_pEditpInfantry == null ");
			return;
		}
		int nMps = 0;
		if(_pEditpInfantry.bIsSMC == true)
		{
			nMps = 8;
		}
		else
		{
			nMps = 6;
		}

        SetInfantryVales(_pEditpInfantry, nMps);
    }

    /// <summary>
    /// Hides the bar background for KIA, broken, desperate, stunned, shocked or melee counters.
    /// SetPinBroken runs afterward and sets the final visibility for unbroken non-leaders.
    /// </summary>
    void SetFireMove(Counter theCounter)
    {
        if(theCounter.bIsKIAed == true || theCounter.bIsBroken_OR_Desperate_OR_StunShock == true || theCounter.bIsInMelee == true)
        {
            FPBackground.enabled = false;
            return;
        }
        else
        {
            FPBackground.enabled = true;
        }

        // In the advance phase, the bar is red if the counter moved or is pinned and green
        // otherwise.
        if (theCounter.world.Phase == Phase.AdvancePhase)
        {
            if (theCounter.bMovedThisTurn == true || theCounter.bIsPinned == true)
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
            // A counter that moved shows red after final fire and yellow before it.
            if (theCounter.bMovedThisTurn == true)
            {
                if (theCounter.bHas_Final_Fired == true)
                {
                    if (bDebugColors == true) { Debug.Log("moved + fired"); }
                    FPBackground.color = ColorRedBar;
                }
                else
				{
                    if (bDebugColors == true) { Debug.Log("moved "); }
                    FPBackground.color = ColorYellowBar;
                }
            }
            else
            {
                // A counter that did not move shows red after final fire, and yellow when it can
                // still fire subsequent shots or has fired this turn. Otherwise it shows green,
                // meaning it can still fire.
                if (theCounter.bHas_Final_Fired == true)
                {
                    FPBackground.color = ColorRedBar;
                    if (bDebugColors == true) { Debug.Log("prep advace fired"); }
                }
                else if (theCounter.bHas_FirstFired_Can_SubS_Fired == true || theCounter.bFiredThisTurn == true)
                {
                    FPBackground.color = ColorYellowBar;
                    if (bDebugColors == true) { Debug.Log("Can Subs fire or fire other"); }
                }
                else
                {
                    FPBackground.color = ColorGreenBar;
                }

            }
        }



    }
    #endregion
}
