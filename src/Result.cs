/*
 * Shows one floating result label over the map, such as a fire result, a rally outcome, a vehicle
 * hit or a weapon event. Each public Set method follows the same steps: it records the hex the
 * result belongs to, assigns the background sprite and the reveal delay, builds a localized
 * rich-text string and picks its colour, then calls AdjustSize to fit the background to the
 * measured text. Update counts the delay down and reveals the label when it runs out. The pointer
 * handlers send the stored hex to world.ResultHex, so hovering the label shows that hex on the
 * board. Awake must have found the child Image and TMP_Text, and Init must have supplied the
 * World, before any Set method runs.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using myFunctions;
using UnityEngine.EventSystems;

/// <summary>
/// Unity's EventSystem calls the two pointer handlers when the pointer enters or leaves this
/// object; they are the only way the label reaches back to the board.
/// </summary>
public class Result : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Supplies Localization, ResultHex and CheckAsianFont. It is set only in Init, and the hover
    /// handlers and every builder that translates a label read it.
    /// </summary>
    private World world;
    private FireResultDescription fireResultDescription;


    /// <summary>
    /// The hex this result is about. It is null until a Set method runs, and Init and
    /// ResetLoacation set it back to null; the hover handlers decide between Show and Hide by it.
    /// </summary>
    private Hex hLocation = null;


    /// <summary>
    /// Each colour is parsed once per instance from its hex string by Functions.HexToColor when the
    /// object is constructed. The text builders assign one of them to TMP_Result.color for each
    /// outcome, and several outcomes share a colour.
    /// </summary>
    private UnityEngine.Color32 ColorPin = Functions.HexToColor("ECB11A");
    private UnityEngine.Color32 ColorBroken = Functions.HexToColor("E20B00");
    private UnityEngine.Color32 ColorKIA = Functions.HexToColor("C3292C");
    private UnityEngine.Color32 ColorK = Functions.HexToColor("A62828");
    private UnityEngine.Color32 ColorMiss = Functions.HexToColor("8E8E8E ");
    private UnityEngine.Color32 ColorStand = Functions.HexToColor("8E8E8E");
    private UnityEngine.Color32 ColorBattleHardening = Functions.HexToColor("1CCF29");
    private UnityEngine.Color32 ColorBerserk = Functions.HexToColor("CF6C3C");
    private UnityEngine.Color32 ColorHero = Functions.HexToColor("76C81F");
    private UnityEngine.Color32 ColorSurrender = Functions.HexToColor("FF0404");

    /// <summary>
    /// Used for malfunctions and for both kinds of out-of-ammo message.
    /// </summary>
    private UnityEngine.Color32 ColorMalfunction = Functions.HexToColor("8F4CBE");

    /// <summary>
    /// Clears any location left from earlier use, so a hover before the next Set method hides the
    /// board overlay instead of showing an old hex.
    /// </summary>
    public void Init(World _world, FireResultDescription fireResultDescription)
    {
        this.world = _world;

        hLocation = null;

    }

    /// <summary>
    /// Both branches hide the overlay; they differ only in the string passed to Hide.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (hLocation != null) { world.ResultHex.Hide("OnPointerExit"); }
        else { world.ResultHex.Hide("h null"); }
    }

    /// <summary>
    /// With a stored hex the overlay is shown at that hex. Without one, entering hides the overlay,
    /// so a label that was never set shows nothing on the board.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {

        if (hLocation != null) { world.ResultHex.Show(hLocation, "OnPointerEnter"); }
        else { world.ResultHex.Hide("h null"); }

    }



    /// <summary>
    /// Turns a weapon type into a text fragment. MA and FT become a translated word, and the
    /// machine-gun types become a TextMeshPro inline sprite tag whose index is the matching
    /// FireSymbolType value cast to int. Any other value gives an empty string, so the caller's
    /// label then holds only its icon and action word.
    /// </summary>
    private string sGetWeaponType(Types.WeaponType t)
    {
        switch (t)
        {
            case Types.WeaponType.MA:
                return world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Gun");

            case Types.WeaponType.BMG:
                return "<sprite=" + (int)Types.FireSymbolType.BMG + ">";

            case Types.WeaponType.RMG:
                return "<sprite=" + (int)Types.FireSymbolType.RMG + ">";

            case Types.WeaponType.TMG:
                return "<sprite=" + (int)Types.FireSymbolType.TMG + ">";

            case Types.WeaponType.AAMG:
                return "<sprite=" + (int)Types.FireSymbolType.AAMG + ">";

            case Types.WeaponType.FT:
                return world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Flamethrower");
        }

        return "";
    }


    /// <summary>
    /// Called first by every public Set method, before any text is built.
    /// </summary>
    private void SetLocation(Hex h)
    {
        hLocation = h;
    }
    /// <summary>
    /// Drops the stored hex so that later hovers hide the overlay instead of showing it.
    /// </summary>
    public void ResetLoacation()
    {
        hLocation = null;
    }

    /// <summary>
    /// The true argument lets GetComponentInChildren also search inactive children. The search
    /// includes this object itself and takes the first Image and the first TMP_Text it finds. Every
    /// Set method writes to both fields, so they must be found here before any Set call.
    /// </summary>
    private void Awake()
    {
        ImageBackround = this.gameObject.transform.GetComponentInChildren<UnityEngine.UI.Image>(true);
        TMP_Result = this.gameObject.transform.GetComponentInChildren<TMP_Text>(true);
    }
    private UnityEngine.UI.Image ImageBackround;
    private TMP_Text TMP_Result;
    /// <summary>
    /// Seconds left before the label appears. A value above zero means the label is hidden and
    /// Update is counting down. Each Set method writes it before AdjustSize reads it.
    /// </summary>
    private float fStartDelay = 0f;

    /// <summary>
    /// Counts the start delay down and reveals the label once it reaches zero. With a delay of
    /// zero or less this branch never runs; AdjustSize has then shown the label already.
    /// </summary>
    private void Update()
    {
        if (fStartDelay > 0f)
        {
            // Subtracts the frame time. For example, a delay of 0.5 at 60 frames per second takes
            // about 30 frames to reach zero.
            fStartDelay -= Time.deltaTime;

            if (fStartDelay <= 0f)
            {
                ImageBackround.enabled = true;
                TMP_Result.enabled = true;
                // Measures the text again now that it is enabled, using the same padding as
                // AdjustSize. For a rendered text of 100 by 30, the background becomes 125 by 42.
                TMP_Result.ForceMeshUpdate();
                Vector2 actualTextSize = TMP_Result.GetRenderedValues();
                ImageBackround.rectTransform.sizeDelta = new Vector2(actualTextSize.x + 25f, actualTextSize.y + 12f);
            }
        }
    }
    /// <summary>
    /// This must run after the text, colour and font are set, since it measures the rendered text.
    /// It sizes the background and then hides both parts until Update reveals them after the delay,
    /// or shows them at once when there is no delay.
    /// </summary>
    private void AdjustSize()
    {
        // Runs before the mesh is rebuilt, so the measurement reflects whatever font the label has
        // after this call.
        world.CheckAsianFont(TMP_Result);

        // The true argument has TextMeshPro rebuild the mesh even when the label is not active, so
        // a label that is still hidden gets measured correctly.
        TMP_Result.ForceMeshUpdate(true);

        Vector2 actualTextSize = TMP_Result.GetRenderedValues();

        // Pads the background 25 units wider and 12 taller than the rendered text. Update uses the
        // same padding when it reveals the label.
        ImageBackround.rectTransform.sizeDelta = new Vector2(actualTextSize.x + 25f, actualTextSize.y + 12f);

        // With no delay, both parts appear right away. Otherwise both stay off and Update turns
        // them on when the delay runs out.
        ImageBackround.enabled = fStartDelay <= 0f;
        TMP_Result.enabled = fStartDelay <= 0f;
    }

    /// <summary>
    /// Every public Set method keeps this order: location, sprite, delay, text, then size. The
    /// delay has to be set before AdjustSize, because AdjustSize decides visibility from it. When
    /// _Background is left null, the Image has no sprite, and Unity's Image then draws a plain
    /// rectangle in its colour.
    /// </summary>
    public void SetIFT(Types.IFTResult ir, bool bCriticalHit, pInfantry pInfantry, float _fStartDelay, Sprite _Background = null)
    {
        SetLocation(pInfantry.theCounter.actualCounterHex);

        ImageBackround.sprite = _Background;
        fStartDelay = _fStartDelay;
        SetText_IFT(ir, bCriticalHit, pInfantry);
        AdjustSize();
    }
    /// <summary>
    /// Takes its location from the infantry counter's current hex, like SetIFT.
    /// </summary>
    public void SetHeadOfbattle(Types.HeadOfBattleResult hr, pInfantry pInfantry, float _fStartDelay, Sprite _Background = null)
    {

        SetLocation(pInfantry.theCounter.actualCounterHex);

        ImageBackround.sprite = _Background;
        fStartDelay = _fStartDelay;
        SetText_HOB(hr, pInfantry);
        AdjustSize();
    }
    /// <summary>
    /// The location comes from the rallied counter c, not from the leader.
    /// </summary>
    public void SetRally(Types.RallyType rallyType, Counter Leader, Counter c, float _fStartDelay, Sprite _Background = null)
    {

        SetLocation(c.actualCounterHex);

        ImageBackround.sprite = _Background;
        fStartDelay = _fStartDelay;
        SetText_Rally(rallyType, Leader, c);
        AdjustSize();
    }
    /// <summary>
    /// This public overload calls the private five-argument method of the same name, which builds
    /// the text. The two differ in the delay and background parameters.
    /// </summary>
    public void SetTextVehicleStatusResult(Types.VehicleStatusResult vsr, Types.VehicleSource vehicleSource, bool bTurretHit, bool bCriticalHit, pTank pTank, float _fStartDelay, Sprite _Background = null)
    {
        SetLocation(pTank.theCounter.actualCounterHex);

        ImageBackround.sprite = _Background;
        fStartDelay = _fStartDelay;
        SetTextVehicleStatusResult(vsr, vehicleSource, bTurretHit, bCriticalHit, pTank);
        AdjustSize();
    }

    /// <summary>
    /// The text is shown exactly as passed, with no translation, and always in ColorHero.
    /// </summary>
    public void Set(string s, Counter c, float _fStartDelay, Sprite _Background = null)
    {
        SetLocation(c.actualCounterHex);

        ImageBackround.sprite = _Background;
        fStartDelay = _fStartDelay;

        TMP_Result.color = ColorHero;
        TMP_Result.text = s;

        AdjustSize();
    }



    /// <summary>
    /// The same as the counter overload, but the hex is passed in directly for results that are not
    /// tied to a counter.
    /// </summary>
    public void Set(string s, Hex h, float _fStartDelay, Sprite _Background = null)
    {
        SetLocation(h);

        ImageBackround.sprite = _Background;
        fStartDelay = _fStartDelay;

        TMP_Result.color = ColorHero;
        TMP_Result.text = s;

        AdjustSize();
    }

    /// <summary>
    /// The location is the hex of the infantry that owns the weapon.
    /// </summary>
    public void Set(Types.WeaponActionType weaponActionType, pSmallWeapon p, float _fStartDelay, Sprite _Background = null)
    {
        SetLocation(p.OwningInfantryHex());

        ImageBackround.sprite = _Background;
        fStartDelay = _fStartDelay;
        SetText_WeaponAction(weaponActionType, p);
        AdjustSize();
    }
    /// <summary>
    /// The location is taken from the counter c.
    /// </summary>
    public void Set(Types.WeaponActionType weaponActionType, Types.WeaponType t, float _fStartDelay, Sprite _Background = null, Counter c = null)
    {
        SetLocation(c.actualCounterHex);

        ImageBackround.sprite = _Background;
        fStartDelay = _fStartDelay;
        SetText(weaponActionType, t);
        AdjustSize();
    }
    public void Set(Types.OutOfMainGunAmmoType OutOfMainGunAmmoType, Counter c, float _fStartDelay, Sprite _Background = null)
    {
        SetLocation(c.actualCounterHex);

        ImageBackround.sprite = _Background;
        fStartDelay = _fStartDelay;
        SetText(OutOfMainGunAmmoType, c);
        AdjustSize();
    }


    public void Set(Types.OtherEventType OtherEventType, Counter c, float _fStartDelay, Sprite _Background = null)
    {
        SetLocation(c.actualCounterHex);

        ImageBackround.sprite = _Background;
        fStartDelay = _fStartDelay;
        SetText(OtherEventType, c);
        AdjustSize();
    }
    /// <summary>
    /// Passes a null counter, so the text builder leaves out the flag symbol and the label starts
    /// straight with the event text.
    /// </summary>
    public void SetHex(Types.OtherEventType OtherEventType, Hex h, float _fStartDelay, Sprite _Background = null)
    {

        SetLocation(h);

        ImageBackround.sprite = _Background;
        fStartDelay = _fStartDelay;
        SetText(OtherEventType, null);
        AdjustSize();
    }
    /// <summary>
    /// Unlike the other Set methods, the background and hex are required here. The human player's
    /// side and the allied nation decide the icon and colour.
    /// </summary>
    public void Set(Types.AmbushResult abr, Types.Fraction m_HumanPlayerFraction, Types.Nationality m_AlliedNation, Types.Nationality m_AxisNation, float _fStartDelay, Sprite _Background, Hex h)
    {
        SetLocation(h);

        ImageBackround.sprite = _Background;
        fStartDelay = _fStartDelay;
        SetText(abr, m_HumanPlayerFraction, m_AlliedNation, m_AxisNation);
        AdjustSize();
    }


    /// <summary>
    /// Starts with the counter's flag symbol and a space, and each case adds a translated word and
    /// picks a colour. A value that no case handles leaves just the flag and keeps whatever colour
    /// the text already had.
    /// </summary>
    private void SetText_IFT(Types.IFTResult ir, bool bCriticalHit, pInfantry pInfantry)
    {
        string s = myFunctions.Functions.sGetFlagSymbol(pInfantry.theCounter) + " ";
        switch (ir)
        {
            case Types.IFTResult.Breaks:
                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Broken");
                TMP_Result.color = ColorBroken;
                break;
            case Types.IFTResult.BreaksELR:
                // The translation key itself contains Environment.NewLine, so the lookup uses a
                // key that spans two lines. The other ELR cases below do the same.
                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Broken" + System.Environment.NewLine + "weaken");
                TMP_Result.color = ColorBroken;
                break;
            case Types.IFTResult.Pins:
                TMP_Result.color = ColorPin;
                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Pinned");
                break;
            case Types.IFTResult.UnBreaks:
                TMP_Result.color = ColorMiss;
                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Ok");
                break;
            case Types.IFTResult.KIAed:
                TMP_Result.color = ColorKIA;
                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "KIA");
                break;
            case Types.IFTResult.Wounds:
                TMP_Result.color = ColorK;
                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Wounded");
                break;
            case Types.IFTResult.WoundsBroken:
                TMP_Result.color = ColorK;
                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Wounded Broken");
                break;
            case Types.IFTResult.WoundsBrokenELR:
                TMP_Result.color = ColorK;
                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Wounded Broken" + System.Environment.NewLine + "weaken");
                break;
            case Types.IFTResult.Ked:
                TMP_Result.color = ColorK;
                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Kill");
                break;
            case Types.IFTResult.KedBroken:
                TMP_Result.color = ColorK;
                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Kill Broken");
                break;
            case Types.IFTResult.KedBrokenELR:
                TMP_Result.color = ColorK;
                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Kill Broken" + System.Environment.NewLine + " weaken");
                break;
            case Types.IFTResult.NoEffect:
                TMP_Result.color = ColorStand;
                // No Effect is shown as an inline sprite after the flag instead of a word.
                s += "<sprite=" + 423 + ">";
                break;
            case Types.IFTResult.Miss:
                TMP_Result.color = ColorMiss;
                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Miss");
                break;
            case Types.IFTResult.NotShow:
                // Clears the flag as well, so the label is empty unless a critical hit adds its
                // line below.
                s = "";
                break;
        }

        if (bCriticalHit)
        {
            // Puts the translated "Critical Hit" on its own first line. For example, Breaks with a
            // critical hit gives "Critical Hit", a newline, then the flag and the translated
            // "Broken".
            s = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Critical Hit") + System.Environment.NewLine + s;
        }

        TMP_Result.text = s;
    }

    private void SetText_HOB(Types.HeadOfBattleResult hr, pInfantry pInfantry)
    {
        // Every listed case assigns to s rather than adding to it, so the flag prefix only
        // survives for a value that no case handles.
        string s = myFunctions.Functions.sGetFlagSymbol(pInfantry.theCounter) + " ";
        switch (hr)
        {
            case Types.HeadOfBattleResult.BattleHardening:
                s = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "toughen");
                TMP_Result.color = ColorBattleHardening;
                break;
            case Types.HeadOfBattleResult.BattleHardening_Hero:
                TMP_Result.color = ColorHero;
                s = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "toughen + Hero");
                break;
            case Types.HeadOfBattleResult.Berserk:
                TMP_Result.color = ColorBerserk;
                // Berserk sets a colour but leaves the text empty.
                s = "";
                break;
            case Types.HeadOfBattleResult.Surrender:
                TMP_Result.color = ColorSurrender;
                s = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Surrender");
                break;
            case Types.HeadOfBattleResult.Hero:
                TMP_Result.color = ColorHero;
                s = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Hero");
                break;
        }
        TMP_Result.text = s;
    }

    private void SetText_Rally(Types.RallyType rallyType, Counter Leader, Counter c)
    {
        // Stays empty for rally types that no case handles, so such a call shows an empty label.
        string sRallyResult = "";
        string s = "";
        switch (rallyType)
        {
            case Types.RallyType.RalliedByLeader:
                TMP_Result.color = ColorHero;
                s = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Rallied");
                // The leader variants put the leader's flag first, then the word, then the rallied
                // unit's rally symbol and flag, with no spaces between the parts.
                sRallyResult = myFunctions.Functions.sGetFlagSymbol(Leader) + s + myFunctions.Functions.sGetRallySymbol(c) + myFunctions.Functions.sGetFlagSymbol(c);
                break;
            case Types.RallyType.FailedByLeader:
                TMP_Result.color = ColorMiss;
                s = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Failed");
                sRallyResult = myFunctions.Functions.sGetFlagSymbol(Leader) + s + myFunctions.Functions.sGetRallySymbol(c) + myFunctions.Functions.sGetFlagSymbol(c);
                break;
            case Types.RallyType.Rallied:
                TMP_Result.color = ColorHero;
                s = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Rallied");
                sRallyResult = myFunctions.Functions.sGetFlagSymbol(c) + s + myFunctions.Functions.sGetRallySymbol(c);
                break;
            case Types.RallyType.Failed:
                TMP_Result.color = ColorMiss;
                s = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Failed");
                sRallyResult = myFunctions.Functions.sGetFlagSymbol(c) + s + myFunctions.Functions.sGetRallySymbol(c);
                break;
            // Self rally produces the same text and colour as Rallied.
            case Types.RallyType.SelfRally:
                TMP_Result.color = ColorHero;
                s = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Rallied");
                sRallyResult = myFunctions.Functions.sGetFlagSymbol(c) + s + myFunctions.Functions.sGetRallySymbol(c);
                break;
        }

        TMP_Result.text = sRallyResult;
    }

    private void SetTextVehicleStatusResult(Types.VehicleStatusResult vsr, Types.VehicleSource vehicleSource, bool bTurretHit, bool bCriticalHit, pTank pTank)
    {
        // The colour is set before the switch, so a case that doesn't set its own colour, such as
        // Ricochet, is shown in ColorMiss.
        TMP_Result.color = ColorMiss;
        string s = myFunctions.Functions.sGetFlagSymbol(pTank.theCounter) + " ";
        switch (vsr)
        {
            case Types.VehicleStatusResult.Miss:
                TMP_Result.color = ColorMiss;
                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Miss");
                break;

            case Types.VehicleStatusResult.MissWall:
                TMP_Result.color = ColorMiss;
                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Wall ");

                break;

            case Types.VehicleStatusResult.MissWater:
                TMP_Result.color = ColorMiss;
                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Water ");

                break;

            case Types.VehicleStatusResult.NoEffect_OnCrew:
                TMP_Result.color = ColorMiss;
                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "No Effect");

                break;

            case Types.VehicleStatusResult.Stun:
                TMP_Result.color = ColorK;

                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Stunned");



                break;

            case Types.VehicleStatusResult.BigStun:

                TMP_Result.color = ColorKIA;

                // Like Shocked, Wreck and BurningWreck, this case replaces the flag prefix with
                // the tank's wreck symbol instead of adding to it.
                s = myFunctions.Functions.sGetWreckSymbol(pTank);
                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "STUNNED!!");



                break;

            case Types.VehicleStatusResult.Ricochet:

                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Ricochet");

                break;

            case Types.VehicleStatusResult.Shocked:
                TMP_Result.color = ColorK;

                s = myFunctions.Functions.sGetWreckSymbol(pTank);
                s += " " + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Shocked");
                break;

            case Types.VehicleStatusResult.Immobilized:
                TMP_Result.color = ColorK;

                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Immobilized");

                // Adds the immobilized icon after the translated word, separated by a space.
                s += " <sprite=" + ((int)Types.FireSymbolType.Immobilized_Result).ToString() + ">";
                break;

            case Types.VehicleStatusResult.Wreck:
                TMP_Result.color = ColorKIA;

                s = myFunctions.Functions.sGetWreckSymbol(pTank);
                s += " " + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Wreck");
                break;

            case Types.VehicleStatusResult.BurningWreck:
                TMP_Result.color = ColorKIA;

                s = myFunctions.Functions.sGetWreckSymbol(pTank);
                s += " " + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Burning Wreck");
                break;

            case Types.VehicleStatusResult.Dud:
                TMP_Result.color = ColorMiss;
                s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Dud");
                break;

        }

        // Everything built above is placed after the text that Functions.sGetVehicleHit builds
        // from the same tank, result, source and hit flags.
        TMP_Result.text = myFunctions.Functions.sGetVehicleHit(world, pTank, vsr, vehicleSource, bTurretHit, bCriticalHit) + s;

    }


    /// <summary>
    /// Uses the weapon's own name sprite. A value that no case handles leaves the text empty and
    /// the colour unchanged.
    /// </summary>
    private void SetText_WeaponAction(Types.WeaponActionType weaponActionType, pSmallWeapon p)
    {
        string s = "";
        switch (weaponActionType)
        {
            case Types.WeaponActionType.Malfunction:
                {
                    TMP_Result.color = ColorMalfunction;
                    s = "<sprite=" + 158 + ">" + p.sNameSprite + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Malfunction");
                }
                break;

            case Types.WeaponActionType.OutOfAmmo:
                {
                    TMP_Result.color = ColorMalfunction;
                    s = p.sNameSprite + " <sprite=" + (int)GameSpriteEnum.OUT_HEAT_icon + ">" + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Out of Ammo");
                }
                break;

            case Types.WeaponActionType.Destroyed:
                {
                    TMP_Result.color = ColorKIA;
                    s = "<sprite=" + 159 + ">" + p.sNameSprite + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Destroyed");
                }
                break;

            case Types.WeaponActionType.FailedRepair:
                {
                    TMP_Result.color = ColorMiss;
                    s = "<sprite=" + (int)Types.FireSymbolType.Repaired_failed + ">" + p.sNameSprite + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Failed");
                }
                break;
            case Types.WeaponActionType.Repaired:
                {
                    TMP_Result.color = ColorHero;
                    s = "<sprite=" + (int)Types.FireSymbolType.Repaired + ">" + p.sNameSprite + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Repaired");
                }
                break;

            case Types.WeaponActionType.Reload:
                {
                    TMP_Result.color = ColorHero;
                    // This overload uses the ReloadGreen symbol, while the weapon-type overload
                    // below uses Reload.
                    s = "<sprite=" + (int)Types.FireSymbolType.ReloadGreen + "> " + p.sNameSprite + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Reload");
                }
                break;

        }
        TMP_Result.text = s;
    }
    /// <summary>
    /// Builds the same kinds of text from a weapon type instead of a weapon instance, with
    /// sGetWeaponType supplying the name part. There is no OutOfAmmo case here, so OutOfAmmo gives
    /// an empty label.
    /// </summary>
    private void SetText(Types.WeaponActionType weaponActionType, Types.WeaponType t)
    {
        string s = "";
        switch (weaponActionType)
        {
            case Types.WeaponActionType.Malfunction:
                {
                    TMP_Result.color = ColorMalfunction;
                    s = "<sprite=" + 158 + ">" + sGetWeaponType(t) + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Malfunction");
                }
                break;

            case Types.WeaponActionType.Destroyed:
                {
                    TMP_Result.color = ColorKIA;
                    s = "<sprite=" + 159 + ">" + sGetWeaponType(t) + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Destroyed");
                }
                break;

            case Types.WeaponActionType.FailedRepair:
                {
                    TMP_Result.color = ColorMiss;
                    s = "<sprite=" + (int)Types.FireSymbolType.Repaired_failed + ">" + sGetWeaponType(t) + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Failed");
                }
                break;
            case Types.WeaponActionType.Repaired:
                {
                    TMP_Result.color = ColorHero;
                    s = "<sprite=" + (int)Types.FireSymbolType.Repaired + ">" + sGetWeaponType(t) + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Repaired");
                }
                break;

            case Types.WeaponActionType.Reload:
                {
                    TMP_Result.color = ColorHero;
                    s = "<sprite=" + (int)Types.FireSymbolType.Reload + ">" + sGetWeaponType(t) + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Reload");
                }
                break;

        }
        TMP_Result.text = s;
    }

    /// <summary>
    /// The colour is fixed before the switch, so every ammo type, and any unhandled one, is shown
    /// in ColorMalfunction. An unhandled type gives empty text.
    /// </summary>
    private void SetText(Types.OutOfMainGunAmmoType OutOfMainGunAmmoType, Counter c)
    {
        string s = "";
        TMP_Result.color = ColorMalfunction;
        switch (OutOfMainGunAmmoType)
        {
            case Types.OutOfMainGunAmmoType.HE:
                {
                    // The counter's name sprite comes first, then the icon for the missing ammo
                    // type, then the translated message.
                    s = c.sNameSprite + " <sprite=" + (int)GameSpriteEnum.OUT_HE_icon + ">" + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Out of HE");
                }
                break;

            case Types.OutOfMainGunAmmoType.AP:
                {
                    s = c.sNameSprite + " <sprite=" + (int)GameSpriteEnum.OUT_AP_icon + ">" + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Out of AP");
                }
                break;

            case Types.OutOfMainGunAmmoType.HEAT:
                {
                    s = c.sNameSprite + " <sprite=" + (int)GameSpriteEnum.OUT_HEAT_icon + ">" + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Out of HEAT");
                }
                break;

            case Types.OutOfMainGunAmmoType.Smoke:
                {
                    s = c.sNameSprite + " <sprite=" + (int)GameSpriteEnum.OUT_Smoke_icon + ">" + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Out of Smoke");
                }
                break;
        }
        TMP_Result.text = s;
    }

    /// <summary>
    /// The flag is added only when a counter is given; SetHex passes null so it is left out.
    /// </summary>
    private void SetText(Types.OtherEventType OtherEventType, Counter c)
    {
        string s = "";
        if (c != null)
        {
            s += myFunctions.Functions.sGetFlagSymbol(c);
        }
        switch (OtherEventType)
        {
            case Types.OtherEventType.Capture:
                {
                    s += " <sprite=" + (int)Types.FireSymbolType.CaptureVehicle + ">";
                    TMP_Result.color = ColorHero;
                }
                break;
            case Types.OtherEventType.CrewSurvival:

                {
                    s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Crew Survives");
                    TMP_Result.color = ColorHero;
                }
                break;

            case Types.OtherEventType.PassengerSurvival:
                {
                    s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Passenger Survives");
                    TMP_Result.color = ColorHero;
                }
                break;

            case Types.OtherEventType.RiderSurvival:
                {
                    s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Rider Survives");
                    TMP_Result.color = ColorHero;
                }
                break;

            case Types.OtherEventType.Ok:
                {
                    s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Ok!");
                    TMP_Result.color = ColorHero;
                }
                break;
            case Types.OtherEventType.LeaderCreation:
                {
                    s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "New Leader");
                    TMP_Result.color = ColorHero;
                }
                break;
            // Working and Stop fall through to the same sprite and colour.
            case Types.OtherEventType.Working:
            case Types.OtherEventType.Stop:
                {
                    s += " <sprite=" + 73 + ">";
                    TMP_Result.color = ColorHero;
                }
                break;
            case Types.OtherEventType.Unknown:
                {
                    s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Unknown");
                    TMP_Result.color = ColorBroken;
                }
                break;
            case Types.OtherEventType.Destroyed:
                {
                    s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Destroyed");
                    TMP_Result.color = ColorBroken;
                }
                break;
            case Types.OtherEventType.SmokeMiss:
                {
                    s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Miss");
                    TMP_Result.color = ColorMiss;
                }
                break;
            case Types.OtherEventType.Smoke:
                {
                    s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Smoke ");
                    TMP_Result.color = ColorHero;
                }
                break;
            case Types.OtherEventType.Flame:
                {
                    s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Flame ") + "<sprite=" + (int)Types.FireSymbolType.Fire + ">";
                    TMP_Result.color = ColorMiss;
                }
                break;
            case Types.OtherEventType.MissedDispenser:
                {
                    s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Miss");
                    TMP_Result.color = ColorMiss;
                }
                break;
            case Types.OtherEventType.UsedDispenser:
                {
                    s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Smoke Dispenser");
                    TMP_Result.color = ColorMiss;
                }
                break;
            // The sprite index is written as 150.ToString(); the result is the same as the
            // concatenation of the int used elsewhere.
            case Types.OtherEventType.Grounded:
                {

                    s += "<sprite=" + 150.ToString() + ">" + world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Run Aground");
                    TMP_Result.color = ColorMiss;
                }
                break;
        }
        TMP_Result.text = s;
    }


    /// <summary>
    /// Chooses the icon and colour by whether the ambushing side is the human player's side. The
    /// player's own ambush gets Ambush_Green and ColorHero, and the opponent's ambush gets
    /// Ambush_Red and ColorBroken.
    /// </summary>
    private void SetText(Types.AmbushResult abr, Types.Fraction m_HumanPlayerFraction, Types.Nationality m_AlliedNation, Types.Nationality m_AxisNation)
    {
        string s = "";
        switch (m_HumanPlayerFraction)
        {
            case (Types.Fraction.Axis):
                {
                    switch (abr)
                    {
                        case (Types.AmbushResult.AlliedAmbush):
                            s += myFunctions.Functions.sGetNatinalitySymbol(m_AlliedNation);
                            s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Ambush ");
                            s += "<sprite=" + (int)Types.FireSymbolType.Ambush_Red + ">";
                            TMP_Result.color = ColorBroken;
                            break;
                        case (Types.AmbushResult.AxisAmbush):
                            // The Axis side is always shown with the German nationality symbol,
                            // while the Allied side uses the nation passed in.
                            s += myFunctions.Functions.sGetNatinalitySymbol(Types.Nationality.German);
                            s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Ambush ");
                            s += "<sprite=" + (int)Types.FireSymbolType.Ambush_Green + ">";
                            TMP_Result.color = ColorHero;
                            break;
                    }
                }

                break;
            case (Types.Fraction.Allied):
                {
                    switch (abr)
                    {
                        case (Types.AmbushResult.AlliedAmbush):
                            s += myFunctions.Functions.sGetNatinalitySymbol(m_AlliedNation);
                            s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Ambush ");
                            s += "<sprite=" + (int)Types.FireSymbolType.Ambush_Green + ">";
                            TMP_Result.color = ColorHero;
                            break;
                        case (Types.AmbushResult.AxisAmbush):
                            s += myFunctions.Functions.sGetNatinalitySymbol(Types.Nationality.German);
                            s += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, " Ambush ");
                            s += "<sprite=" + (int)Types.FireSymbolType.Ambush_Red + ">";
                            TMP_Result.color = ColorBroken;
                            break;
                    }
                }

                break;
            case (Types.Fraction.Neutral):
                // Neutral only writes a log message, so the label is set to an empty string with
                // its colour unchanged.
                Debug.Log("Neutral in SetText(AmbushResult abr)");
                break;
        }
        TMP_Result.text = s;
    }

}
