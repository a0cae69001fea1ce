/*
 * Fills in one result row of a help dialog. AdjustSize takes the dialog and picks a background by
 * nationality. It then runs exactly one text builder, chosen from the fields set on the component,
 * and finally sizes the background image and the row's layout height to the rendered text. Each
 * builder starts from a sprite tag chosen by nationality and unit kind, appends translated labels
 * or further sprite tags, sets the result colour and writes TMP_Result. The world reference is
 * assigned only in AdjustSize, so every builder and helper that reads it must run after that
 * assignment.
 */
using UnityEngine;
using TMPro;
using System.Linq.Expressions;
using System;
using UnityEngine.UI;

/// <summary>
/// One row's state is set through the public fields before AdjustSize is called; the component
/// holds no other inputs.
/// </summary>
public class PlayerHelpResult : MonoBehaviour
{
    public UnityEngine.UI.Image ImageBackround;
    public TMP_Text TMP_Result;
    public TMP_Text TMP_Description;

    /// <summary>
    /// These flags pick the counter sprite family in sGetCounterSymbol, and IsVehicle and IsWeapon
    /// also pick branches in AdjustSize. With neither IsSoldier nor IsVehicle set, the third sprite
    /// family is used; with both set, the soldier family wins because IsSoldier is tested first.
    /// </summary>
    public bool IsSoldier = false;
    public bool IsVehicle = false;
    public bool IsWeapon = false;

    /// <summary>
    /// Each of these is read only when every value tested before it in AdjustSize is at its empty
    /// value. For example, a set rallyType is ignored on a non-vehicle while IFTResult is anything
    /// but NotShow.
    /// </summary>
    public Types.WeaponActionType weaponActionType;
    public Types.RallyType rallyType;
    public Types.OtherEventType OtherEventType;
    public Types.HeadOfBattleResult HeadOfBattleResult;


    /// <summary>
    /// Nationality picks the background in GetBackground and the sprite index in every symbol
    /// helper; a value other than the three named ones gives index 0 in those helpers.
    /// </summary>
    public Types.Nationality Nationality = Types.Nationality.American; // default
    public Types.IFTResult IFTResult = Types.IFTResult.NotShow;
    public Types.VehicleStatusResult VehicleStatusResult = Types.VehicleStatusResult.undefined;
    /// <summary>
    /// Read only by sGetWeaponSymbol, so it matters only for weapon actions.
    /// </summary>
    public Types.SmallWeaponType SmallWeaponType = Types.SmallWeaponType.MMG;
    /// <summary>
    /// Stays null until AdjustSize assigns it from the dialog; every builder dereferences it for
    /// translation and font checks.
    /// </summary>
    private World world;

    /// <summary>
    /// Built once per instance through HexToColor; each builder assigns one of these to
    /// TMP_Result.color, and cases that assign none keep whatever colour was there before.
    /// </summary>
    private Color32 ColorPin = myFunctions.Functions.HexToColor("ECB11A");
    private Color32 ColorBroken = myFunctions.Functions.HexToColor("E20B00");
    private Color32 ColorKIA = myFunctions.Functions.HexToColor("C3292C");
    private Color32 ColorK = myFunctions.Functions.HexToColor("A62828");
    private Color32 ColorMiss = Color.grey;
    private Color32 ColorStand = myFunctions.Functions.HexToColor("B2DBA7");
    private Color32 ColorBattleHardening = myFunctions.Functions.HexToColor("1CCF29");
    private Color32 ColorBerserk = myFunctions.Functions.HexToColor("CF6C3C");
    private Color32 ColorHero = myFunctions.Functions.HexToColor("76C81F");
    private Color32 ColorSurrender= myFunctions.Functions.HexToColor("FF0404");
    private Color32 ColorMalfunction = myFunctions.Functions.HexToColor("8F4CBE");





    /// <summary>
    /// Fills the text for the single selected case, then measures the rendered text and sizes the
    /// background and the row's minimum height to it. It must be called with a dialog whose world
    /// is set, because everything below reads it.
    /// </summary>
    public void AdjustSize( PanelHelpDialog panelHelpDialog)
    {
        world = panelHelpDialog.world;
        ImageBackround.sprite = GetBackground(this.Nationality, panelHelpDialog);

        // The order of these tests is the precedence. A non-vehicle with a shown IFT result beats
        // a rally, which beats an other event, which beats a head-of-battle result; then come the
        // vehicle status and the weapon action. If nothing matches, TMP_Result keeps its previous
        // text.
        if (!IsVehicle && IFTResult != Types.IFTResult.NotShow)
        {
            SetText_IFT(this.IFTResult, false);
        }
        else if (rallyType != Types.RallyType.eNone)
        {
            SetText_Rally(rallyType);
        }
        else if (OtherEventType != Types.OtherEventType.None)
        {
            SetText_OtherEvent(OtherEventType);
        }
        else if (HeadOfBattleResult != Types.HeadOfBattleResult.eNone)
        {
            SetText_HOB(HeadOfBattleResult);
        }
        else if (IsVehicle )
        {

           SetTextVehicleStatusResult(this.VehicleStatusResult);           
        }
        else if(IsWeapon)
        { 
           SetText_WeaponAction(weaponActionType);
        }
            
        // This runs again after the builder has assigned the text, and it also covers
        // TMP_Description, which no builder touches.
        world.CheckAsianFont(TMP_Result);
        world.CheckAsianFont(TMP_Description);

        // The meshes are rebuilt first so that GetRenderedValues measures the text just assigned,
        // not the last mesh built.
        TMP_Result.ForceMeshUpdate();
        TMP_Description.ForceMeshUpdate();
        Vector2 v_Size_Result = TMP_Result.GetRenderedValues();
        Vector2 v_Size_Description = TMP_Description.GetRenderedValues();

        // Worked example: result text rendered 100 by 30 gives a background of 125 by 42 and a
        // total of 30+12+5+5 = 52. A description 60 high needs 60+5+5 = 70, which is larger, so
        // minHeight becomes 70.
        float fixed_Marging_Top = 5f;
        float fixed_Marging_Bottom = 5f;
        float Extra_marging_X = 25;
        float Extra_marging_Y =  12;

        // The background is sized only to the result text plus the extra margins; the description
        // has no effect on it.
        ImageBackround.GetComponent<RectTransform>().sizeDelta = new Vector2(v_Size_Result.x+ Extra_marging_X, v_Size_Result.y + Extra_marging_Y);

        var panel_Layout = GetComponent<LayoutElement>();
        float total_size = v_Size_Result.y + Extra_marging_Y + fixed_Marging_Top+ fixed_Marging_Bottom;

        // The row height is the larger of the padded result block and the description with its top
        // and bottom margins.
        if (v_Size_Description.y + fixed_Marging_Top+ fixed_Marging_Bottom > total_size)
        {
            total_size = v_Size_Description.y + fixed_Marging_Top+ fixed_Marging_Bottom;
        }

        panel_Layout.minHeight = total_size;
    }

    /// <summary>
    /// Builds the IFT result text as a counter sprite followed by a translated label, and sets a
    /// colour that groups related outcomes. For example, every wound and kill variant shares
    /// ColorK.
    /// </summary>
    private void SetText_IFT(Types.IFTResult ir, bool bCriticalHit)
    {        
        string sResult = sGetCounterSymbol();

        switch (ir)
        {
            case Types.IFTResult.Breaks:
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Broken");
                TMP_Result.color = ColorBroken;
                break;
            // The ELR variants pass a two-line key that contains Environment.NewLine, so the
            // translation lookup must hold that exact key, line break included.
            case Types.IFTResult.BreaksELR:
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Broken" + System.Environment.NewLine + "weaken");
                TMP_Result.color = ColorBroken;
                break;
            case Types.IFTResult.Pins:
                TMP_Result.color = ColorPin;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Pinned");
                break;
            case Types.IFTResult.UnBreaks :
                TMP_Result.color = ColorMiss;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Ok");
                break;
            case Types.IFTResult.KIAed:
                TMP_Result.color = ColorKIA;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "KIA");
                break;
            case Types.IFTResult.Wounds:
                TMP_Result.color = ColorK;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Wounded");
                break;
            case Types.IFTResult.WoundsBroken:
                TMP_Result.color = ColorK;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Wounded Broken");
                break;
            case Types.IFTResult.WoundsBrokenELR:
                TMP_Result.color = ColorK;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Wounded Broken" + System.Environment.NewLine + "weaken");
                break;
            case Types.IFTResult.Ked:
                TMP_Result.color = ColorK;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Kill");
                break;
            case Types.IFTResult.KedBroken:
                TMP_Result.color = ColorK;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Kill Broken");
                break;
            // The second line of this key starts with a space, so it is a different key from the
            // other two-line keys above.
            case Types.IFTResult.KedBrokenELR:
                TMP_Result.color = ColorK;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Kill Broken" + System.Environment.NewLine + " weaken");
                break;
            case Types.IFTResult.NoEffect:
                TMP_Result.color = ColorStand;
                // No translated label here; a sprite tag with index 403+20 = 423 follows the
                // counter symbol instead.
                sResult += "<sprite=" + (403 + 20).ToString() + ">";
                break;
            case Types.IFTResult.Miss:
                TMP_Result.color = ColorMiss;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Miss");
                break;
            // NotShow clears everything, the counter symbol included; AdjustSize never reaches
            // this case because it skips NotShow.
            case Types.IFTResult.NotShow:
                sResult ="";
                break;
        }
        // AdjustSize, the only caller, passes false, so this prefix is not added there. When true,
        // the translated label goes on its own line above the result.
        if (bCriticalHit)
            sResult = world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Critical Hit") + System.Environment.NewLine + sResult;

        world.CheckAsianFont(TMP_Result);
        TMP_Result.text = sResult;
    }
    /// <summary>
    /// Builds the vehicle status text and colour from the counter sprite plus a translated label.
    /// </summary>
    private void SetTextVehicleStatusResult(Types.VehicleStatusResult vsr)
    {   
        // The default colour covers cases that set none, such as Ricochet. Unlisted values such as
        // undefined keep only the counter symbol in this colour.
        TMP_Result.color = ColorMiss;
        string sResult = sGetCounterSymbol();

        switch (vsr)
        {
            // Miss assigns rather than appends, so unlike the other cases the counter symbol is
            // dropped and only the label shows.
            case Types.VehicleStatusResult.Miss :
                TMP_Result.color = ColorMiss;
                sResult = world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Miss");
                break;
            case Types.VehicleStatusResult.MissWall :
                TMP_Result.color = ColorMiss;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Wall");
                break;
            case Types.VehicleStatusResult.MissWater:
                TMP_Result.color = ColorMiss;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Water ");
                break;
            case Types.VehicleStatusResult.NoEffect_OnCrew :
                TMP_Result.color = ColorMiss;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "No Effect");
                break;
            case Types.VehicleStatusResult.Stun :
                TMP_Result.color = ColorK;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Stunned"); 
                break;
            case Types.VehicleStatusResult.BigStun:
                TMP_Result.color = ColorKIA;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "STUNNED!!");
                break;
            case Types.VehicleStatusResult.Ricochet :
                // This key starts with a space, so it is looked up separately from any key without
                // one.
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, " Ricochet");
                break;
            case Types.VehicleStatusResult.Shocked :
                TMP_Result.color = ColorK;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Shocked");
                break;
            case Types.VehicleStatusResult.Immobilized :
                TMP_Result.color = ColorK;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Immobilized");
                // A sprite tag with index 131+19 = 150 follows the label.
                sResult += "<sprite=" + (131 + 19).ToString() + ">";
                break;
            case Types.VehicleStatusResult.Wreck :
                TMP_Result.color = ColorKIA;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Wreck");
                break;
            case Types.VehicleStatusResult.BurningWreck :
                TMP_Result.color = ColorKIA;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Burning Wreck");
                break;
            case Types.VehicleStatusResult.Dud :
                TMP_Result.color = ColorMiss;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Dud");
                break;
        }  
        world.CheckAsianFont(TMP_Result);
        TMP_Result.text = sResult;
    }

    /// <summary>
    /// Starts from an empty string, so an unlisted action clears the text and leaves the colour
    /// unchanged. Each sprite index is written as a number plus 19; for example, Malfunction and
    /// FailedRepair both give 158, Repaired gives 157 and Destroyed gives 159, each followed by the
    /// weapon sprite.
    /// </summary>
    private void SetText_WeaponAction(Types.WeaponActionType weaponActionType)
    {
        
        string sResult = "";

        switch (weaponActionType)
        {
            case Types.WeaponActionType.Malfunction:
                TMP_Result.color = ColorMalfunction;
                sResult = "<sprite=" + (139 + 19).ToString() + ">" + sGetWeaponSymbol() + world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, " Malfunction");
                break;

            case Types.WeaponActionType.OutOfAmmo:
                TMP_Result.color = ColorMalfunction;
                // Out of ammo is the one action that starts with the counter symbol rather than a
                // status sprite; its extra tag has index 256+19 = 275.
                sResult = sGetCounterSymbol() + " <sprite=" + (256 + 19).ToString() + ">" + world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, " Out of Ammo");
           
                break;
            case Types.WeaponActionType.Destroyed:
                TMP_Result.color = ColorKIA;
                sResult = "<sprite=" + (140 + 19).ToString() + ">" + sGetWeaponSymbol() + world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, " Destroyed");
                break;
            case Types.WeaponActionType.FailedRepair:
                TMP_Result.color = ColorMiss;
                sResult = "<sprite=" + (139 + 19).ToString() + ">" + sGetWeaponSymbol() + world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, " Failed");
                break;
            case Types.WeaponActionType.Repaired:
                TMP_Result.color = ColorHero;
                sResult = "<sprite=" + (138 + 19).ToString() + ">" + sGetWeaponSymbol() + world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, " Repaired");
                break;
            case Types.WeaponActionType.Reload:
                TMP_Result.color = ColorHero;
                sResult = "<sprite=" + (24 + 19).ToString() + "> " + sGetWeaponSymbol() + world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, " Reload");
                break;
        }
        world.CheckAsianFont(TMP_Result);
        TMP_Result.text = sResult;
    }

    /// <summary>
    /// Builds the rally text. An unlisted value, eNone included, yields an empty string and leaves
    /// the colour unchanged.
    /// </summary>
    private void SetText_Rally(Types.RallyType _rallyType)
    {
        string sResult = "";

        switch (_rallyType)
        {
            // Leader rallies put the leader sprite first and the counter sprite last, separated by
            // spaces. The unit-only cases put the counter first with the label directly after it.
            case Types.RallyType.RalliedByLeader:
                TMP_Result.color = ColorHero;
                sResult = sGetLeader2() + " " + world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Rallied") + " " + sGetCounterSymbol();
                break;
            case Types.RallyType.FailedByLeader:
                TMP_Result.color = ColorK;
                sResult = sGetLeader2() + " " + world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Failed") + " " + sGetCounterSymbol();
                break;
            case Types.RallyType.Rallied:
                TMP_Result.color = ColorHero;
                sResult = sGetCounterSymbol() + world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Rallied");
                break;
            case Types.RallyType.Failed:
                TMP_Result.color = ColorK;
                sResult = sGetCounterSymbol() + world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Failed");
                break;
            // A self rally renders exactly like Rallied: same colour, same text.
            case Types.RallyType.SelfRally:
                TMP_Result.color = ColorHero;
                sResult = sGetCounterSymbol() + world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Rallied");
                    break;
        }

        world.CheckAsianFont(TMP_Result);
        TMP_Result.text = sResult;
    }
    /// <summary>
    /// Builds the text for events that are not fire, rally or morale results, starting from the
    /// counter symbol. Unlisted values leave just that symbol and keep the previous colour.
    /// </summary>
    private void SetText_OtherEvent(Types.OtherEventType _OtherEventType)
    {
        string sResult = sGetCounterSymbol();
        // The switch reads the field rather than the parameter; AdjustSize passes that same field,
        // so the two hold the same value there.
        switch (OtherEventType)
        {
            case Types.OtherEventType.Capture:
                // Capture adds no label, only a sprite tag with index 77+19 = 96.
                sResult += " <sprite=" + (77+19).ToString() + ">";
                TMP_Result.color = ColorHero;                
                break;
            case Types.OtherEventType.CrewSurvival:
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text," Crew Survives");
                TMP_Result.color = ColorHero;          
                break;
            case Types.OtherEventType.PassengerSurvival:
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text," Passenger Survives");
                TMP_Result.color = ColorHero;
                break;
            case Types.OtherEventType.RiderSurvival:
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, " Rider Survives");
                TMP_Result.color = ColorHero;
                break;
            case Types.OtherEventType.Ok:
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, " Ok!");
                TMP_Result.color = ColorHero;
                break;
            case Types.OtherEventType.LeaderCreation:
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text,"New Leader");
                TMP_Result.color = ColorHero;
                break;
            // Working and Stop share one case and give identical output, a sprite tag with index
            // 54+19 = 73.
            case Types.OtherEventType.Working:
            case Types.OtherEventType.Stop:
                sResult += " <sprite=" + (54 + 19).ToString() + ">";
                TMP_Result.color = ColorHero;
                break;
            case Types.OtherEventType.Unknown:
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text," Unknown");
                TMP_Result.color = ColorBroken;
                break;
            case Types.OtherEventType.Destroyed:
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, " Destroyed");
                TMP_Result.color = ColorBroken;
                break;
            case Types.OtherEventType.SmokeMiss:
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Miss");
                TMP_Result.color = ColorMiss;
                break;
            case Types.OtherEventType.Smoke:
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Smoke");
                TMP_Result.color = ColorHero;
                break;
            case Types.OtherEventType.Flame:
                // The label key carries a trailing space, and a sprite tag with index 282+19 = 301
                // follows it.
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Flame ") + "<sprite=" + (282 + 19).ToString() + ">";
                TMP_Result.color = ColorMiss;
                break;
            case Types.OtherEventType.MissedDispenser:
                sResult += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Miss");
                TMP_Result.color = ColorMiss;
                break;
            case Types.OtherEventType.UsedDispenser:
                sResult += world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, "Smoke Dispenser");
                TMP_Result.color = ColorMiss;
                break;
            case Types.OtherEventType.Grounded:
                // The sprite tag (150) comes before the label here, and the key starts with a
                // space.
                sResult += "<sprite=" + (131 + 19).ToString() + ">" + world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, " Run Aground");  
                TMP_Result.color = ColorMiss;
                break;
        }

        world.CheckAsianFont(TMP_Result);
        TMP_Result.text = sResult;
    }
    /// <summary>
    /// Builds the head-of-battle text from the counter symbol and a translated label, with a colour
    /// per outcome.
    /// </summary>
    private void SetText_HOB(Types.HeadOfBattleResult hr)
    {
        string sResult = sGetCounterSymbol();

        switch (hr)
        {
            case Types.HeadOfBattleResult.BattleHardening:
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "toughen");
                TMP_Result.color = ColorBattleHardening;
                break;
            case Types.HeadOfBattleResult.BattleHardening_Hero:
                TMP_Result.color = ColorHero;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "toughen + Hero");
                break;
            // Berserk clears the text, counter symbol included, so only the colour changes; the
            // row then measures as empty text.
            case Types.HeadOfBattleResult.Berserk:
                TMP_Result.color = ColorBerserk;
                sResult = "";
                break;
            case Types.HeadOfBattleResult.Surrender:
                TMP_Result.color = ColorSurrender;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Surrender");
                break;
            case Types.HeadOfBattleResult.Hero:
                TMP_Result.color = ColorHero;
                sResult += world.Localization.Translate( world.gameObject, Types.Translation_Type.Label_Text, "Hero");
                break;
        }
        world.CheckAsianFont(TMP_Result);
        TMP_Result.text = sResult;
    }
    /// <summary>
    /// Returns a sprite tag for the unit's counter, using an index from one of three families
    /// (neither soldier nor vehicle, soldier, vehicle) plus one per nationality, offset by
    /// FireSymbolFlagStart. Example: IsSoldier with German gives 7 plus the offset. A nationality
    /// outside the three leaves 0, so the tag points at the offset itself.
    /// </summary>
    private string sGetCounterSymbol()
    {
        int SpritNumber = 0;
        if (IsSoldier == false && IsVehicle == false)
        {
            switch (this.Nationality)
            {
                case Types.Nationality.Russian:
                    SpritNumber = 66;
                    break;
                case Types.Nationality.German:
                    SpritNumber = 67;
                    break;
                case Types.Nationality.American:
                    SpritNumber = 68;
                    break;
            }
        }
        else
        if (IsSoldier)
        {
            switch (Nationality)
            {
                case Types.Nationality.Russian:
                    SpritNumber = 6;
                    break;
                case Types.Nationality.German:
                    SpritNumber = 7;
                    break;
                case Types.Nationality.American:
                    SpritNumber = 8;
                    break;
            }
        }
        else
        if (IsVehicle)
        {
            switch (Nationality)
            {
                case Types.Nationality.Russian:
                    SpritNumber = 18;
                    break;
                case Types.Nationality.German:
                    SpritNumber = 19;
                    break;
                case Types.Nationality.American:
                    SpritNumber = 20;
                    break;
            }
        }

        return "<sprite=" + (SpritNumber + myFunctions.Functions.FireSymbolFlagStart).ToString() + ">";
    }

    /// <summary>
    /// Same scheme as the counter symbol: a per-nationality index added to FireSymbolFlagStart,
    /// with 0 for any other nationality.
    /// </summary>
    private string sGetHero()
    {
        int SpritNumber = 0;

        switch (Nationality)
        {
            case Types.Nationality.Russian:
                SpritNumber = 63;
                break;
            case Types.Nationality.German:
                SpritNumber = 64;
                break;
            case Types.Nationality.American:
                SpritNumber = 65;
                break;
        }
        return "<sprite=" + (SpritNumber + myFunctions.Functions.FireSymbolFlagStart).ToString() + ">";
    }

    private string sGetCrew()
    {
        int SpritNumber = 0;
        switch (Nationality)
        {
            case Types.Nationality.Russian:
                SpritNumber = 114;
                break;
            case Types.Nationality.German:
                SpritNumber = 115;
                break;
            case Types.Nationality.American:
                SpritNumber = 116;
                break;
        }
        return "<sprite=" + (SpritNumber + myFunctions.Functions.FireSymbolFlagStart).ToString() + ">";
    }
    /// <summary>
    /// Gives the leader sprite placed before the counter symbol in the leader rally texts.
    /// </summary>
    private string sGetLeader2()
    {
        int SpritNumber = 0;
        switch (Nationality)
        {
            case Types.Nationality.Russian:
                SpritNumber = 9;
                break;
            case Types.Nationality.German:
                SpritNumber = 10;
                break;
            case Types.Nationality.American:
                SpritNumber = 11;
                break;
        }
        return "<sprite=" + (SpritNumber + myFunctions.Functions.FireSymbolFlagStart).ToString() + ">";
    }

    private string sGetLeader0()
    {
        int SpritNumber = 0;
        switch (Nationality)
        {
            case Types.Nationality.Russian:
                SpritNumber = 3;
                break;
            case Types.Nationality.German:
                SpritNumber = 4;
                break;
            case Types.Nationality.American:
                SpritNumber = 5;
                break;
        }
        return "<sprite=" + (SpritNumber + myFunctions.Functions.FireSymbolFlagStart).ToString() + ">";
    }

    /// <summary>
    /// Unlike the other helpers, these indices are absolute with no offset added. An unlisted
    /// weapon type returns an empty string, so the label follows the preceding sprite directly.
    /// </summary>
    private string sGetWeaponSymbol()
    {
        switch (SmallWeaponType)
        {
            case Types.SmallWeaponType.ATR:
                return "<sprite=169>";
            case Types.SmallWeaponType.Bazooka:
                return "<sprite=170>";
            case Types.SmallWeaponType.DC:
                return "<sprite=171>";
            case Types.SmallWeaponType.FT:
                return "<sprite=172>";
            case Types.SmallWeaponType.HMG:
                return "<sprite=173>";
            case Types.SmallWeaponType.LMG:
                return "<sprite=174>";
            case Types.SmallWeaponType.MMG:
                return "<sprite=175>";
            case Types.SmallWeaponType.MTR:
                return "<sprite=176>";
            case Types.SmallWeaponType.PF:
                return "<sprite=177>";
            case Types.SmallWeaponType.PSK:
                return "<sprite=178>";
            case Types.SmallWeaponType.Radio:
                return "<sprite=179>";
        }
        return "";
    }

    /// <summary>
    /// Maps nationality to one of the dialog's four background sprites. Any other value returns
    /// null, which AdjustSize assigns to the image as is.
    /// </summary>
    private Sprite GetBackground(Types.Nationality _Nationality, PanelHelpDialog panelHelpDialog)
    {
        switch (_Nationality)
        {
            case Types.Nationality.German:
                return panelHelpDialog.Backround_G;
            case Types.Nationality.Russian:
                return panelHelpDialog.Backround_R;
            case Types.Nationality.American:
                return panelHelpDialog.Backround_A;
            case Types.Nationality.Undefined:
                return panelHelpDialog.Backround_Neutral;
        }
        return null;
    }
}
