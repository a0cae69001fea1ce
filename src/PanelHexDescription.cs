/*
 * Builds the rich-text hover boxes for the hex map: setHex fills a tactic list, a range-and-name
 * box and a terrain-feature box for the hovered hex, then a left-click hint; SetMouseDescription
 * fills the right-click hint; SetButtonDescription fills a tooltip for hint buttons. Every box
 * follows one pattern: build a TextMeshPro string, assign it, force a mesh update, then size its
 * background Image to the text bounds plus fixed padding. Init must run first, since the builders
 * read the stored World and its Localization. Labels are translated as HexDescription keys, and
 * Gather registers those same label strings with Localization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Cinemachine;
using myFunctions;

public class PanelHexDescription : MonoBehaviour
    {
    /// <summary>
    /// Each Image here backs the TMP_Text declared after it; the code resizes that Image to fit the
    /// text and toggles the Image's GameObject to show or hide the pair.
    /// </summary>
    public Image Tactic_Backround;
    public TMP_Text TMP_Tactic_Description;
    public Image HexCoordinateBackround;
    public TMP_Text TMP_HexCoordinate_Description;
    public Image Terrain_Backround;
    public TMP_Text TMP_Hex_Description;

    public Image Left_ClickBackround;
    public TMP_Text Left_TMP_Click_Description;
    public Image Right_ClickBackround;
    public TMP_Text Right_TMP_Click_Description;

    public Image Button_Backround;
    public TMP_Text TMP_Button_Description;

    /// <summary>
    /// Set by Init; setHex, SetTacticText and SetMouseDescription read it, so Init must run before
    /// any of them.
    /// </summary>
    World world;

    /// <summary>
    /// Set through SetOcean and passed to every terrain-name and terrain-symbol lookup in setHex,
    /// so a change appears on the next hover update.
    /// </summary>
    bool bWithDesert;
    bool bWithOcean;
    /// <summary>
    /// Cached from World.Localization in Init; used by the translating formatters.
    /// </summary>
    Localization localization;

    /// <summary>
    /// Takes the ocean flag first and the desert flag second; nothing is redrawn until setHex runs
    /// again.
    /// </summary>
    public void SetOcean( bool _bOcean, bool _bDesert ) 
        {
        bWithOcean = _bOcean;
        bWithDesert = _bDesert;
        }

    /// <summary>
    /// Stores the world, runs the Asian-font check on all six text fields, and hides the
    /// coordinate, terrain, both click boxes and the tactic box; the button tooltip box is left as
    /// it is.
    /// </summary>
    public void Init( World _world )
        {
        // Localization is cached here, and the font check runs once per text field rather than on
        // each update.
        world = _world;
        localization = world.Localization;

        localization.CheckAsianFont( TMP_Tactic_Description );
        localization.CheckAsianFont( TMP_HexCoordinate_Description );
        localization.CheckAsianFont( TMP_Hex_Description );
        localization.CheckAsianFont( Left_TMP_Click_Description );
        localization.CheckAsianFont( Right_TMP_Click_Description );
        localization.CheckAsianFont( TMP_Button_Description );        

        HexCoordinateBackround.gameObject.SetActive( false );
        Terrain_Backround.gameObject.SetActive( false );
        Right_ClickBackround.gameObject.SetActive( false );
        Left_ClickBackround.gameObject.SetActive( false );
        // The tactic box starts hidden and stays so until ShowTactic is called.
        HideTactic();
        }

    /// <summary>
    /// Padding added to measured text bounds when sizing a background: text of 120 by 40 gives a
    /// box of 136 by 54.
    /// </summary>
    float fBoundsX = 16;
    float fBoundsY = 14f;

    /// <summary>
    /// Reused buffer, cleared at the start of each SetTacticText call after the counter check,
    /// holding the counters whose last action gets listed.
    /// </summary>
    List<Counter> aTacticalCounter = new List<Counter>();
    /// <summary>
    /// Lists the last displayed action of each qualifying counter of the CPU side on the hex, one
    /// per line. The text is cleared first, so a null hex or one without counters leaves the box
    /// empty; two CPU counters with actions give two lines.
    /// </summary>
    void SetTacticText( Hex h )
        {
        TMP_Tactic_Description.text = "";
        
        if ( h == null || h.bHasCounters == false )
            return;

        // If the CPU plays Allied the Allied stack is read; any other faction value falls through
        // to the Axis stack.
        Types.Fraction enumFra = world.getCPUPlayerFraction();

        //----------------------------------
        aTacticalCounter.Clear();

        if( enumFra == Types.Fraction.Allied )
            {
            foreach( Counter C in h.aAlliedCounter )
                {
                // Only counters owned by a CPU player with a non-empty last action are kept; the
                // filter tests sLastAction while the text uses sLastDsiplayAction.
                if( C.owningPlayer.bCPU && C.Hunter.sLastAction != "" )
                    aTacticalCounter.Add( C );
                }
            }
        else
            {
            foreach( Counter C in h.aAxisCounter )
                {
                if( C.owningPlayer.bCPU && C.Hunter.sLastAction != "" )
                    aTacticalCounter.Add( C );
                }
            }

        //----------------------------------
        string sText = "";

        foreach( Counter C in aTacticalCounter )
            {
            if( C != null && C.Hunter != null )
                {
                // Each line is the counter's flag symbol, a space and the display action; every
                // line, the last included, ends with a newline.
                sText = sText + Functions.sGetFlagSymbol( C ) + " " + C.Hunter.sLastDsiplayAction + Environment.NewLine;
                }
            }

        TMP_Tactic_Description.text = sText;
        // Forces TextMeshPro to regenerate now so textBounds reflects the new string in this frame
        // rather than the previous text.
        TMP_Tactic_Description.ForceMeshUpdate();
        
        // With no lines the background keeps its previous size; its visibility is not changed
        // here.
        if( sText != "" )
            {
            Bounds bounds = TMP_Tactic_Description.textBounds;
            Tactic_Backround.rectTransform.sizeDelta = new Vector2( bounds.size.x + fBoundsX, bounds.size.y + fBoundsY );
            }
        }

    /// <summary>
    /// ShowTactic and HideTactic only toggle the background GameObject; SetTacticText fills the
    /// text independently, so a shown box with no lines is an empty background.
    /// </summary>
    public void HideTactic()
        {
        Tactic_Backround.gameObject.SetActive( false );
        }

    public void ShowTactic()
        {
        Tactic_Backround.gameObject.SetActive( true );
        }

    /// <summary>
    /// Wraps the raw string at half size in the dark style without translation, so "Range: 3, "
    /// appears as written.
    /// </summary>
    string sFormatDarkRange( string s )
        {
        return "<size=50%><color=#001F33>" + s + "</color></size>";
        }

    /// <summary>
    /// Uses the hex's own name verbatim; unlike the string overload it does not go through
    /// Localization.
    /// </summary>
    string sFormatDark( Hex h )
        {
        return "<size=50%><color=#001F33>" + h.sName + "</color></size>";
        }

    /// <summary>
    /// Enlarges the passed sprite tag to 150 percent; unlike the other formatters it adds no color
    /// and no translation.
    /// </summary>
    string sFormatMousebutton( string sMouseButtonSprite )
        {
        return "<size=150%>" + sMouseButtonSprite + "</size>";
        }

    /// <summary>
    /// Translates s as a HexDescription key for this GameObject, then wraps it at half size in the
    /// dark style; the literal passed in is the lookup key, so reword it together with the matching
    /// string in Gather where one exists.
    /// </summary>
    string sFormatDark( string s )
        {
        return "<size=50%><color=#001F33>" + localization.Translate( gameObject, Types.Translation_Type.HexDescription, s ) + "</color></size>";
        }

    /// <summary>
    /// Same as the dark variant but in the white style; used for the terrain name, the Victory
    /// Location heading and the click hints.
    /// </summary>
    string sFormatWhite( string s )
        {
        return "<size=50%><color=#F4F7F7>" + localization.Translate( gameObject, Types.Translation_Type.HexDescription, s ) + "</color></size>";
        }

    /// <summary>
    /// Refreshes every hover box for hex h. The tactic text is rebuilt only while world.bShowTactic
    /// is set; then the range-and-name box, the terrain box and the left-click box follow in that
    /// order. Road, Stream and Path in the terrain box are exclusive: only the first present, in
    /// that order, is listed.
    /// </summary>
    public void setHex( Hex h )
        {
        //show tactic
        if( world.bShowTactic )
            {
            // Runs before the validity check, so the tactic text is refreshed even for a null or
            // Blocked hex.
            SetTacticText( h );
            }

        //hide if hex not valid
        if( h == null || h.terrainType == Types.TerrainType.Blocked )
            {
            HexCoordinateBackround.gameObject.SetActive( false );
            Terrain_Backround.gameObject.SetActive( false );
            // Returning here skips the left-click section, so that box keeps whatever state the
            // previous valid hex gave it.
            return;
            }

        //---------------------------------------------
        //Hex Coordinates
        string sText = "";
        // Range from the active player's counter to h; 0 or less is left out and only the name
        // appears, while a range of 3 puts "Range: 3, " before the name.
        int nRange = world.activeCounter.nRangeToActivePlayerCounter( h );

        if( nRange > 0 )
            sText = sText + sFormatDarkRange( "Range: " + nRange.ToString() + ", " );

        // The name follows the optional range in the same small dark style.
        sText = sText + sFormatDark( h );

        if( sText == "" )
            {
            HexCoordinateBackround.gameObject.SetActive( false );
            TMP_HexCoordinate_Description.text = "";
            }
        else
            {
            HexCoordinateBackround.gameObject.SetActive( true );
            TMP_HexCoordinate_Description.text = sText;
            TMP_HexCoordinate_Description.ForceMeshUpdate();
            // Activating the GameObject does not enable a disabled Image component, so both are
            // switched on.
            HexCoordinateBackround.enabled = true;
            Bounds bounds = TMP_HexCoordinate_Description.textBounds;
            HexCoordinateBackround.rectTransform.sizeDelta = new Vector2( bounds.size.x + fBoundsX, bounds.size.y + fBoundsY );
            }

        //---------------------------------------------
        //Terrain
        sText = "";
        // The terrain name depends on the ocean and desert flags set by SetOcean; its untranslated
        // length decides the layout below.
        string sTerrain = Functions.sTerrainType_To_String( h, bWithOcean, bWithDesert );

        // A name longer than 7 characters puts the terrain symbol on its own line: an 8-letter
        // name gives two lines, a 5-letter name one line with the symbol after a space.
        if( sTerrain.Length > 7 )
            sText = sText + sFormatWhite( sTerrain ) + Environment.NewLine + Functions.sTerrainType_To_Symbol_for_HexDescription( h, bWithOcean, bWithDesert ) + Environment.NewLine;
        else
            sText = sText + sFormatWhite( sTerrain ) + " " + Functions.sTerrainType_To_Symbol_for_HexDescription( h, bWithOcean, bWithDesert ) + Environment.NewLine;

        // Stairs are listed only when the hex above (hUp) exists and neither that hex nor this one
        // is water.
        if( h.bHasStairs && h.terrainType != Types.TerrainType.Water && h.hUp != null && h.hUp.terrainType != Types.TerrainType.Water )
            {
            // Sprite tags use the integer value of the FireSymbolType member as the index into the
            // TextMeshPro sprite asset.
            sText = sText + sFormatDark( "Stairs" ) + " <sprite=" + ((int)Types.FireSymbolType.Stairs).ToString() + ">" + Environment.NewLine;
            }

        if( h.bIsWire )
            sText = sText + sFormatDark( "Wire" ) + " <sprite=" + ((int)Types.FireSymbolType.Wire).ToString() + ">" + Environment.NewLine;

        // Wall and Bocage show their sprite twice, the other features once.
        if( h.bWall )
            sText = sText + sFormatDark( "Wall" ) + " <sprite=" + ((int)Types.FireSymbolType.Wall).ToString() + "><sprite=" + ((int)Types.FireSymbolType.Wall).ToString() + ">" + Environment.NewLine;

        if( h.bBocage )
            sText = sText + sFormatDark( "Bocage" ) + " <sprite=" + ((int)Types.FireSymbolType.Bocage).ToString() + "><sprite=" + ((int)Types.FireSymbolType.Bocage).ToString() + ">" + Environment.NewLine;

        if( h.bHedge )
            sText = sText + sFormatDark( "Hedge" ) + " <sprite=" + ((int)Types.FireSymbolType.Hedge).ToString() + ">" + Environment.NewLine;


        //---------------------------------------------
        if( h.bHasRoad )
            sText = sText + sFormatDark( "Road" ) + " <sprite=" + ((int)Types.FireSymbolType.Road_Hex).ToString() + ">" + Environment.NewLine;
        else if( h.bHasStream )
            sText = sText + sFormatDark( "Stream" ) + " <sprite=" + ((int)Types.FireSymbolType.Stream).ToString() + ">" + Environment.NewLine;
        else if( h.bHasPath )
            sText = sText + sFormatDark( "Path" ) + " <sprite=" + ((int)Types.FireSymbolType.Path).ToString() + ">" + Environment.NewLine;

        // Cliff and Rowhouse are independent of the road, stream and path choice above and can
        // appear alongside it.
        if( h.bCliff )
            sText = sText + sFormatDark( "Cliff" ) + " <sprite=" + ((int)Types.FireSymbolType.Cliff).ToString() + ">" + Environment.NewLine;

        if( h.bHasRowhouse )
            sText = sText + sFormatDark( "Rowhouse" ) + " <sprite=" + ((int)Types.FireSymbolType.RowHouse).ToString() + ">" + Environment.NewLine;

        // Only Hill_1 to Hill_4 produce a line; any other elevation on a hill hex adds nothing.
        // Valley is checked only when the hex is not a hill.
        if( h.bIsHill )
            {
            switch( h.Elevation )
                {
                case Types.ElevationType.Hill_1:
                    sText = sText + sFormatDark( "Hill 1" ) + " <sprite=" + ((int)Types.FireSymbolType.Hill_1).ToString() + ">" + Environment.NewLine;
                    break;

                case Types.ElevationType.Hill_2:
                    sText = sText + sFormatDark( "Hill 2" ) + " <sprite=" + ((int)Types.FireSymbolType.Hill_2).ToString() + ">" + Environment.NewLine;
                    break;

                case Types.ElevationType.Hill_3:
                    sText = sText + sFormatDark( "Hill 3" ) + " <sprite=" + ((int)Types.FireSymbolType.Hill_3).ToString() + ">" + Environment.NewLine;
                    break;

                case Types.ElevationType.Hill_4:
                    sText = sText + sFormatDark( "Hill 4" ) + " <sprite=" + ((int)Types.FireSymbolType.Hill_4).ToString() + ">" + Environment.NewLine;
                    break;

                default:
                    break;
                }
            }
        else if( h.bIsDepression )
            sText = sText + sFormatDark( "Valley" ) + " <sprite=" + ((int)Types.FireSymbolType.Valley).ToString() + ">" + Environment.NewLine;

        // One smoke sprite per smoke level: level 2 gives two sprites after the label, level 0 the
        // label alone.
        if( h.bSmoke )
            {
            sText = sText + sFormatDark( "Smoke" );

            sText = sText + " ";

            for( int Index = 0; Index < h.nSmokeLevel; Index++ )
                {
                sText = sText + "<sprite=" + ((int)Types.FireSymbolType.Smoke).ToString() + ">";
                }

            sText = sText + Environment.NewLine;
            }

        // Blaze and Fire are tested separately, so a hex with both flags lists both.
        if( h.bIsBlaze )
            sText = sText + sFormatDark( "Blaze" ) + " <sprite=" + ((int)Types.FireSymbolType.Blaze).ToString() + ">" + Environment.NewLine;

        if( h.bIsFlame )
            sText = sText + sFormatDark( "Fire" ) + " <sprite=" + ((int)Types.FireSymbolType.Fire).ToString() + ">" + Environment.NewLine;

        // Two lines: a translated heading, then the nationality symbol and the point count, for
        // example "5 VPs", which is not translated.
        if( h.bHasVictoryPointLocation )
            {
            sText = sText + sFormatWhite( "Victory Location" ) + Environment.NewLine;
            sText = sText + Functions.sGetNatinalitySymbol( h.VictoryLocation.Nationality ) + " " + h.VictoryLocation.nVictoryPoints.ToString() + " VPs" + Environment.NewLine;
            }

        if( sText == "" )
            {
            Terrain_Backround.gameObject.SetActive( false );
            TMP_Hex_Description.text = "";
            }
        else
            {
            Terrain_Backround.gameObject.SetActive( true );
            TMP_Hex_Description.text = sText;
            TMP_Hex_Description.ForceMeshUpdate();
            Terrain_Backround.enabled = true;
            Bounds bounds = TMP_Hex_Description.textBounds;
            Terrain_Backround.rectTransform.sizeDelta = new Vector2( bounds.size.x + fBoundsX, bounds.size.y + fBoundsY );
            }

        // Left Button
        if( world == null || world.activePlayer == null || h == null || world.activePlayer.bCPU || world.activeCounter.bBusy )
            {
            // The text is cleared as well as hidden, while the right-click box is only hidden.
            Left_TMP_Click_Description.text = "";
            Left_ClickBackround.gameObject.SetActive( false );
            }
        else
            {
            sText = "";

            // Select is offered when h holds counters of the active player's faction, otherwise
            // Deselect when the active counter reports bHasActives; both need the info pop-up to
            // be visible, and with neither the box is hidden.
            if( h.bHasFriendlyCounters( world.activePlayer.Fraction ) && !world.GameUI.InfoPopUp.bHidden )
                {
                // The label is translated with its leading space as part of the key; the trailing
                // sprite line is enlarged by sFormatMousebutton.
                sText = sFormatWhite( " Select" ) + Environment.NewLine + sFormatMousebutton( "<sprite=143>" ) + Environment.NewLine;

                Left_ClickBackround.gameObject.SetActive( true );
                Left_TMP_Click_Description.text = sText;
                Left_TMP_Click_Description.ForceMeshUpdate();
                Left_ClickBackround.enabled = true;
                Bounds bounds = Left_TMP_Click_Description.textBounds;
                Left_ClickBackround.rectTransform.sizeDelta = new Vector2( bounds.size.x + fBoundsX, bounds.size.y + fBoundsY );
                }
            else if( world.activeCounter.bHasActives && !world.GameUI.InfoPopUp.bHidden )
                {
                sText = sFormatWhite( " Deselect" ) + Environment.NewLine + sFormatMousebutton( "<sprite=143>" ) + Environment.NewLine;

                Left_ClickBackround.gameObject.SetActive( true );
                Left_TMP_Click_Description.text = sText;
                Left_TMP_Click_Description.ForceMeshUpdate();
                Left_ClickBackround.enabled = true;
                Bounds bounds = Left_TMP_Click_Description.textBounds;
                Left_ClickBackround.rectTransform.sizeDelta = new Vector2( bounds.size.x + fBoundsX, bounds.size.y + fBoundsY );
                }
            else
                Left_ClickBackround.gameObject.SetActive( false );
            }
        }

    /// <summary>
    /// Builds the right-click hint from the info pop-up's capability flags, gated like the
    /// left-click hint on player, CPU and busy state; a hidden pop-up or no flag set hides the box.
    /// </summary>
    public void SetMouseDescription( Hex h )
        {
        // Right Button
        if( world == null || world.activePlayer == null || h == null || world.activePlayer.bCPU || world.activeCounter.bBusy )
            {
            Right_ClickBackround.gameObject.SetActive( false );
            return;
            }

        string sText = "";
        if( !world.GameUI.InfoPopUp.bHidden )
            {
            sText = "";
            // Fire and Move combine into one line; Rotate adds its own line, so fire, move and
            // rotate together give two label lines plus the sprite line.
            if( world.GameUI.InfoPopUp.bCanFireInfo && world.GameUI.InfoPopUp.bCanMoveInfo )
                sText = sFormatWhite( " Fire/Move" ) + Environment.NewLine;
            else if( world.GameUI.InfoPopUp.bCanFireInfo )
                sText = sFormatWhite( " Fire" ) + Environment.NewLine;
            else if( world.GameUI.InfoPopUp.bCanMoveInfo )
                sText = sFormatWhite( " Move" ) + Environment.NewLine;

            if( world.GameUI.InfoPopUp.bCanRotateInfo )
                sText = sText + sFormatWhite( " Rotate" ) + Environment.NewLine;

            // The sprite line is added only when some label exists, so an empty hint is never
            // shown.
            if( sText != "" )
                {
                sText = sText + sFormatMousebutton( "<sprite=144>" ) + Environment.NewLine;
                Right_ClickBackround.gameObject.SetActive( true );
                Right_TMP_Click_Description.text = sText;
                Right_TMP_Click_Description.ForceMeshUpdate();
                Right_ClickBackround.enabled = true;
                Bounds bounds = Right_TMP_Click_Description.textBounds;
                Right_ClickBackround.rectTransform.sizeDelta = new Vector2( bounds.size.x + fBoundsX, bounds.size.y + fBoundsY );
                }
            else
                Right_ClickBackround.gameObject.SetActive( false );
            }
        else
            Right_ClickBackround.gameObject.SetActive( false );

        }

    string sGetLeftClickDescription( Hex h )
        {
        return "";
        }

    string sGetRightClickDescription( Hex h )
        {
        return "";
        }

    public void SetButtonDescription( Sprite ActionButtonSprite, Types.ActionType actionType )
        {
        }

    /// <summary>
    /// Shows the tooltip box for a hint button. Each listed type maps to a fixed label, with its
    /// key shortcut where there is one; the symbol is prefixed and the result formatted by
    /// sFormatDark. The box is activated first, so a type missing from the switch shows it with the
    /// previous text and size.
    /// </summary>
    public void SetButtonDescription( Sprite _ButtonSprite, Types.HintButtonType hintButtonType )
        {
        Button_Backround.gameObject.SetActive( true );

        string sDescription = "";

        switch( hintButtonType )
            {
            case Types.HintButtonType.LOSTool:
                sDescription = "LOS Tool (F)";
                break;

            case Types.HintButtonType.Options:
                sDescription = "Options (ESC)";
                break;

            case Types.HintButtonType.Button_NextPhase:
                sDescription = "Next Phase (Return)";
                break;

            case Types.HintButtonType.Camera:
                sDescription = "Unit Camera (C)";
                break;

            case Types.HintButtonType.PickupSW:
                sDescription = "Pick Up";
                break;

            case Types.HintButtonType.OpenCloseHatch:
                sDescription = "Open/Close Hatch";
                break;

            case Types.HintButtonType.EngineOnOff:
                sDescription = "Engine On / Off";
                break;

            case Types.HintButtonType.Building:
                sDescription = "Cycle Thru Building Floors (Tab)";
                break;

            case Types.HintButtonType.SmokeDispenser:
                sDescription = "Smoke Dispenser";
                break;

            case Types.HintButtonType.HelpTool:
                sDescription = "Help";
                break;

            case Types.HintButtonType.Merge:
                sDescription = "Merge";
                break;

            case Types.HintButtonType.Collapse_SW:
                sDescription = "Dismantle";
                break;

            case Types.HintButtonType.Assemble_SW:
                sDescription = "Assemble";
                break;

            case Types.HintButtonType.Drop_SW:
                sDescription = "Drop";
                break;

            case Types.HintButtonType.ResignTool:
                sDescription = "Resign";
                break;
            }

        if( sDescription != "" )
            {
            // Symbol and label are joined before translation, so the lookup key passed to
            // Localization includes the sprite tag.
            sDescription = sHintButtonSymbol( hintButtonType ) + " " + sDescription;
            sDescription = sFormatDark( sDescription );
            TMP_Button_Description.text = sDescription;
            TMP_Button_Description.ForceMeshUpdate();
            // Only the text component is re-enabled here; the background Image is not touched.
            TMP_Button_Description.enabled = true;
            Bounds bounds = TMP_Button_Description.textBounds;
            // Five extra width units beyond the shared padding: text 200 wide gives a box 221
            // wide.
            Button_Backround.rectTransform.sizeDelta = new Vector2( bounds.size.x + fBoundsX + 5, bounds.size.y + fBoundsY );
            }
        }

    /// <summary>
    /// Only deactivates the box; the last text stays and reappears on the next
    /// SetButtonDescription.
    /// </summary>
    public void SetButtonDescriptionOff()
        {
        Button_Backround.gameObject.SetActive( false );
        }

    string sGetActionTypeText( Types.ActionType actionType )
        {
        int nSpriteNr = 0;
        string sText = "";

        switch( actionType )
            {
            case Types.ActionType.MoveInfantry:
                sText = "Walk";
                nSpriteNr = (int)Types.FireSymbolType.Button_Walk;
                break;

            case Types.ActionType.RunInfantry:
                sText = "Run";
                nSpriteNr = (int)Types.FireSymbolType.Button_Running;
                break;

            case Types.ActionType.AssaultMoveInfantry:
                sText = "Crawl";
                nSpriteNr = (int)Types.FireSymbolType.Button_Creep;
                break;

            case Types.ActionType.PushGun:
                sText = "Push the Gun";
                nSpriteNr = (int)Types.FireSymbolType.Button_PushGun;
                break;

            case Types.ActionType.PushGunRunning:
                sText = "Push the Gun running";
                nSpriteNr = (int)Types.FireSymbolType.Button_PushGunRunning;
                break;

            case Types.ActionType.Grab:
                sText = "Grab weapon";
                nSpriteNr = (int)Types.FireSymbolType.Button_Grab;
                break;

            case Types.ActionType.Drop:
                sText = "Drop all weapons";
                nSpriteNr = (int)Types.FireSymbolType.Button_Drop;
                break;

            case Types.ActionType.LimberGun:
                sText = "Limber";
                nSpriteNr = (int)Types.FireSymbolType.Button_Limbered;
                break;

            case Types.ActionType.UnLimberGun:
                sText = "Unlimber";
                nSpriteNr = (int)Types.FireSymbolType.Button_Unlimbered;
                break;

            case Types.ActionType.Load:
                sText = "Load Infantry";
                nSpriteNr = (int)Types.FireSymbolType.Button_Load;
                break;

            case Types.ActionType.UnLoad:
                sText = "Unload Infantry";
                nSpriteNr = (int)Types.FireSymbolType.Button_Unload;
                break;

            case Types.ActionType.HatchOpen:
                sText = "Open the Hatch";
                nSpriteNr = (int)Types.FireSymbolType.Button_Open_Hatch;
                break;

            case Types.ActionType.HatchClose:
                sText = "Close the Hatch";
                nSpriteNr = (int)Types.FireSymbolType.Button_Close_Hatch;
                break;

            case Types.ActionType.MoveVehicle:
                sText = "Move";
                nSpriteNr = (int)Types.FireSymbolType.Button_Move;
                break;

            case Types.ActionType.MoveVehicleAndStop:
                sText = "Move and Stop";
                nSpriteNr = (int)Types.FireSymbolType.Button_MoveStop;
                break;

            case Types.ActionType.MoveVehicle_OpenHatch:
                sText = "Move";
                nSpriteNr = (int)Types.FireSymbolType.Button_MoveOpenHatch;
                break;

            case Types.ActionType.MoveVehicleAndStop_OpenHatch:
                sText = "Move and Stop";
                nSpriteNr = (int)Types.FireSymbolType.Button_MoveStopOpenHatch;
                break;

            case Types.ActionType.MoveStopUnload:
                sText = "Move Stop and Unload";
                nSpriteNr = (int)Types.FireSymbolType.Button_Unload;
                break;

            case Types.ActionType.MoveStopUnload_OpenHatch:
                sText = "Move Stop and Unload";
                nSpriteNr = (int)Types.FireSymbolType.Button_Unload;
                break;

            case Types.ActionType.MoveVehicle_withRiders:
                sText = "Move";
                nSpriteNr = (int)Types.FireSymbolType.Button_Move;
                break;

            case Types.ActionType.MoveStopUnload_withRiders:
                sText = "Move Stop and Unload";
                nSpriteNr = (int)Types.FireSymbolType.Button_Unload;
                break;

            case Types.ActionType.MoveVehicleAndStop_withRiders:
                sText = "Move and Stop";
                nSpriteNr = (int)Types.FireSymbolType.Button_MoveStop;
                break;

            case Types.ActionType.MoveVehicle_OpenHatch_withRiders:
                sText = "Move";
                nSpriteNr = (int)Types.FireSymbolType.Button_MoveOpenHatch;
                break;

            case Types.ActionType.MoveVehicleAndStop_OpenHatch_withRiders:
                sText = "Move and Stop";
                nSpriteNr = (int)Types.FireSymbolType.Button_MoveStopOpenHatch;
                break;

            case Types.ActionType.MoveStopUnload_OpenHatch_withRiders:
                sText = "Move Stop and Unload";
                nSpriteNr = (int)Types.FireSymbolType.Button_Unload;
                break;

            case Types.ActionType.StartVehicle:
                sText = "Start Engine";
                nSpriteNr = (int)Types.FireSymbolType.Button_Engine_ON;
                break;

            case Types.ActionType.StopVehicle:
                sText = "Stop Engine";
                nSpriteNr = (int)Types.FireSymbolType.Button_Engine_OFF;
                break;

            case Types.ActionType.RotateTurret:
                sText = "Rotate Turret ";
                nSpriteNr = (int)Types.FireSymbolType.Button_RotateTurret;
                break;

            case Types.ActionType.Fire_HE_Infantry:
            case Types.ActionType.Fire_IFE:
                sText = "Fire HE on Infantry";
                nSpriteNr = (int)Types.FireSymbolType.Button_Fire_HE;
                break;

            case Types.ActionType.Fire_HE_Vehicle:
                sText = "Fire HE on Vehicle";
                nSpriteNr = (int)Types.FireSymbolType.Button_Fire_HE;
                break;

            case Types.ActionType.Fire_Smoke:
                sText = "Fire Smoke";
                nSpriteNr = (int)Types.FireSymbolType.Button_FireSmoke;
                break;

            case Types.ActionType.Fire_Area:
                sText = "Fire HE unaimed";
                nSpriteNr = (int)Types.FireSymbolType.Button_Fire_Area;
                break;

            case Types.ActionType.Fire_HEAT:
                sText = "Fire HEAT";
                nSpriteNr = (int)Types.FireSymbolType.Button_Fire_HEAT;
                break;

            case Types.ActionType.Fire_AP:
                sText = "Fire AP";
                nSpriteNr = (int)Types.FireSymbolType.Button_Fire_AP;
                break;

            case Types.ActionType.Fire_BMG:
                sText = "Fire Bow MG";
                nSpriteNr = (int)Types.FireSymbolType.Button_Fire_BMG;
                break;

            case Types.ActionType.Fire_RMG:
                sText = "Fire Rear MG";
                nSpriteNr = (int)Types.FireSymbolType.Button_Fire_RMG;
                break;

            case Types.ActionType.Fire_TMG:
                sText = "Fire Turret MG";
                nSpriteNr = (int)Types.FireSymbolType.Button_Fire_TMG;
                break;

            case Types.ActionType.Fire_AAMG:
                sText = "Fire Anti Air MG";
                nSpriteNr = (int)Types.FireSymbolType.Button_Fire_AAMG;
                break;

            case Types.ActionType.Fire_PRC:
                sText = "Fire Passengers";
                nSpriteNr = (int)Types.FireSymbolType.Button_Fire_PRC;
                break;

            case Types.ActionType.Fire_MG:
                sText = "Fire all MG";
                nSpriteNr = (int)Types.FireSymbolType.Button_Fire_ALL_MG;
                break;

            case Types.ActionType.Fire_Sniper:
                sText = "Sniper";
                nSpriteNr = (int)Types.FireSymbolType.Sniper;
                break;

            case Types.ActionType.FireInfantryAdjacent:
                sText = "Fire on adjacent";
                nSpriteNr = (int)Types.FireSymbolType.Button_Fire_IFT_PointBlank;
                break;

            case Types.ActionType.FireInfantryNormalRange:
                sText = "Fire half Range";
                nSpriteNr = (int)Types.FireSymbolType.Button_Fire_IFT_NormalRange;
                break;

            case Types.ActionType.FireInfantryLonglRange:
                sText = "Fire full Range";
                nSpriteNr = (int)Types.FireSymbolType.Button_Fire_IFT_LongRange;
                break;

            case Types.ActionType.Fire_LATW:
                sText = "Fire LATW";
                nSpriteNr = (int)Types.FireSymbolType.Button_Fire_HEAT;
                break;

            case Types.ActionType.Fire_LATW_OutDoor:
                sText = "Fire LATW Out  Door";
                nSpriteNr = (int)Types.FireSymbolType.Button_Fire_HEAT;
                break;

            case Types.ActionType.TryDispenser:
                sText = "Try use Smoke Dispenser";
                nSpriteNr = (int)Types.FireSymbolType.Button_Dispenser;
                break;

            case Types.ActionType.Fire_MTR:
                sText = "Fire Mortar";
                nSpriteNr = (int)Types.FireSymbolType.Button_Fire_Area;
                break;

            case Types.ActionType.Fire_DC:
                sText = "throw TNT";
                nSpriteNr = (int)Types.FireSymbolType.DC;
                break;
            }

        sText = " <size=120%><sprite=" + nSpriteNr.ToString() + "></size> " + sText;
        return sText;
        }

    /// <summary>
    /// Returns a 120 percent sprite tag for the button type. ResignTool returns an empty string,
    /// which leaves " Resign" with a leading space, and a type missing from the switch keeps sprite
    /// index 0.
    /// </summary>
    static string sHintButtonSymbol( Types.HintButtonType hintButtonType )
        {
        int nSpriteNr = 0;

        switch( hintButtonType )
            {
            case Types.HintButtonType.LOSTool:
                nSpriteNr = (int)Types.FireSymbolType.LOS_Tool;
                break;

            case Types.HintButtonType.Options:
                nSpriteNr = 146;
                break;

            case Types.HintButtonType.Button_NextPhase:
                nSpriteNr = (int)Types.FireSymbolType.Button_NextPhase;
                break;

            case Types.HintButtonType.Camera:
                nSpriteNr = (int)Types.FireSymbolType.Button_Camera;
                break;

            case Types.HintButtonType.PickupSW:
                nSpriteNr = (int)Types.FireSymbolType.Button_Grab;
                break;

            case Types.HintButtonType.OpenCloseHatch:
                nSpriteNr = (int)Types.FireSymbolType.Button_Open_Hatch;
                break;

            case Types.HintButtonType.EngineOnOff:
                nSpriteNr = (int)Types.FireSymbolType.EngineON;
                break;

            case Types.HintButtonType.Building:
                nSpriteNr = (int)Types.FireSymbolType.Button_BuildingLevels;
                break;

            case Types.HintButtonType.SmokeDispenser:
                nSpriteNr = (int)Types.FireSymbolType.Button_Dispenser;
                break;

            case Types.HintButtonType.HelpTool:
                nSpriteNr = (int)Types.FireSymbolType.Button_Help;
                break;

            case Types.HintButtonType.Merge:
                nSpriteNr = (int)Types.FireSymbolType.Button_Recombine_HS;
                break;

            case Types.HintButtonType.Collapse_SW:
                nSpriteNr = (int)Types.FireSymbolType.Button_SW_DisAssemble;
                break;

            case Types.HintButtonType.Assemble_SW:
                nSpriteNr = (int)Types.FireSymbolType.Button_SW_Assemble;
                break;

            case Types.HintButtonType.Drop_SW:
                nSpriteNr = (int)Types.FireSymbolType.Button_Drop;
                break;

            case Types.HintButtonType.ResignTool:
                return "";
            }

        string sText = "<size=120%><sprite=" + nSpriteNr.ToString() + "></size>";
        return sText;
        }

    bool bGatherOn;
    /// <summary>
    /// Registers this panel's translatable labels with Localization under HexDescription, so
    /// translations exist for the keys that sFormatDark and sFormatWhite later look up. A null
    /// Localization is only logged and nothing is registered.
    /// </summary>
    public void Gather( World world )
        {
        bGatherOn = true;
        //-------------------------------
        if( world.Localization == null )
            {
            Debug.Log( "Localization == null" );
            }
        else
            {
            // Walks the terrain enum from Clear through Ice by incrementing its value, so every
            // integer in that span is visited; undefined, Nothing and Blocked are skipped.
            for( Types.TerrainType terrainType = Types.TerrainType.Clear; terrainType <= Types.TerrainType.Ice; terrainType++ )
                {
                if( terrainType == Types.TerrainType.undefined || terrainType == Types.TerrainType.Nothing || terrainType == Types.TerrainType.Blocked )
                    {
                    //nothing to do
                    }
                else
                    {
                    string sText = Functions.sTerrainType_To_String_For_PlayerHelp( terrainType );
                    // An empty help string is logged instead of registered.
                    if( sText != "" )
                        {
                        world.Localization.Gather( gameObject, sText, Types.Translation_Type.HexDescription );
                        }
                    else
                        {
                        Debug.Log( "Terrain Type " + sText + "not found" + terrainType.ToString() );
                        }
                    }
                }
            //-------------------------------
            world.Localization.Gather( gameObject, "Stairs", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Wire", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Wall", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Bocage", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Hedge", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Road", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Stream", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Path", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Cliff", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Rowhouse", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Hill 1", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Hill 2", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Hill 3", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Hill 4", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Valley", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Ford", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Smoke", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Blaze", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Fire", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Victory Location", Types.Translation_Type.HexDescription );
            // The leading space in the click-hint keys is part of the key and matches the literals
            // in setHex and SetMouseDescription.
            world.Localization.Gather( gameObject, " Select", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, " Deselect", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Ruin Wooden", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Ruin Stone", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Ruin Bunker", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Blocked", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Ocean", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Hedgehog", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Log Ramp", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Clear", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Sand", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, "Ice", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, " Fire/Move", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, " Fire", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, " Move", Types.Translation_Type.HexDescription );
            world.Localization.Gather( gameObject, " Rotate", Types.Translation_Type.HexDescription );
            //-------------------------------
            }
        bGatherOn = false;
        }
    }
