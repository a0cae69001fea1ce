/*
 * Drives the map editor's main UI panel: the mode toggles, item panels, ruin and ocean sliders,
 * hex readout, preview, and the load, save, shift, line-of-sight and exit dialogs. Start builds
 * the list of mode panels and hides them, and Init then links the WorldMapEdit, sizes the building
 * scroll views and registers every panel with Localization. setWaterDesertContent runs when a
 * map's settings are applied: it shows or hides item toggles for desert, water and ocean maps,
 * then returns to mode selection. Each mode toggle calls ChangeEditMode, shows one panel through
 * setOn and reselects the last or default item for that mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using myFunctions;
using TMPro;
using Types;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelMainEditMap : MonoBehaviour
{
    public RectTransform GUICanvasRecTransfrom;
    public CanvasScaler CanvasScaler;
    public PanelProgress PanelProgress;


    public EditScrollToggle EditScrollToggle_Woods;


    public PanelTranslate PanelTranslate;

    [Header("Buttons")]
    public Button ExitButton;
    public Button SaveButton;
    public Button SaveAsButton;
    public Button LoadLastButton;
    public Button SaveLOSButton;
    public Button ShiftMapButton;

    [Header("Panel Hint")]
    public PanelHint PanelHint;


    public TMP_Text TMP_terrainName;

    [Header("Map Name")]
    public TMP_Text Text_MapName;

    [Header("Ocean")]
    public GameObject PanelOceanDirection;

    public Slider SliderOceanDirection;
    public TMP_Text Text_OceanDirection;

    [Header("ScrollViews")]
    public Toggle mToggleTerrain;

    public Toggle mToggleBuildings;

    public Toggle mToggleWallHedges;

    public Toggle mToggleViewElevation;

    public Toggle mToggleViewRoadBridges;
    public Toggle mToggleViewDeco;
    public Toggle mToggleViewFasade;

    [Header("Item Panels")]
    public RectTransform ScrollStoneBuildings;
    public RectTransform ScrollWoodenBuildings;

    public GameObject PanelModeSelect;
    public GameObject PanelTerrain;
    public GameObject PanelBuildings;
    public GameObject PanelBuildingSelect;
    public GameObject PanelWallsHedges;
    public GameObject PanelElevation;
    public GameObject PanelRoadBridges;
    public GameObject PanelDeko;
    public GameObject PanelFasade;
    public GameObject PanelDekoSelect;
    public GameObject PanelFasadeSelect;

    /// <summary>
    /// Filled by Start with the mode panels that setOn switches between; PanelBuildingSelect is not
    /// in it and follows PanelBuildings instead.
    /// </summary>
    private List<GameObject> aPanelList = new List<GameObject>();


    [Header("Panel Ruins")]
    public GameObject PanelRuins;

    public Slider SliderRuins;
    public TMP_Text Text_RuinsOn;
    public TMP_Text Text_RuinsOff;

    /// <summary>
    /// Mirrors the ruins slider, with true meaning the slider sits at 1.
    /// </summary>
    private bool bRuinsOn;

    [Header("Other Panels")]
    public Text HexText;


    public TMP_Text TMP_HexNumberText;

    public GameObject PanelButtons;
    public GameObject PanelArrowButtons;

    public PanelLoadMapDialog PanelLoadMapDialog;
    public PanelSaveMapDialog PanelSaveMapDialog;

    public PanelNewMapDialog PanelNewMapDialog;

    public PanelShiftMapDialog PanelShiftMapDialog;

    public PanelLOSProgressBar PanelLOSProgressBar;

    public PanelExitWithoutSaveMapEditor PanelExitWithoutSaveMapEditor;

    [Header("Description")]
    public Image PreviewImage;

    public TMP_Text TMP_Description;

    /// <summary>
    /// Set by Init; most handlers dereference it, so they need Init to have run first.
    /// </summary>
    [HideInInspector] private WorldMapEdit worldMapEdit;

    [Header("Water Content")]
    public List<EditScrollToggle> aEditScrollToggle_forWaterOnly = new List<EditScrollToggle>();


    /// <summary>
    /// Moving the slider to 0 reports a value change, so SliderRuinsOnOffChange runs if it is wired
    /// to this slider; a slider already at 0 raises no change.
    /// </summary>
    public void SetSliderRuinsOnOff_ToOff()
    {
        // if on, set off
        if ((int)SliderRuins.value == 1)
        {
            SliderRuins.value = 0f;
        }
    }

    /// <summary>
    /// The float value is cast to int, so 1 means on and anything below it means off.
    /// </summary>
    public void SliderRuinsOnOffChange()
    {
        if ((int)SliderRuins.value == 1)
        {
            bRuinsOn = true;
            Text_RuinsOn.enabled = true;
            Text_RuinsOff.enabled = false;
        }
        else
        {
            Text_RuinsOn.enabled = false;
            Text_RuinsOff.enabled = true;
            bRuinsOn = false;
        }

        // ToggleRuin is called on every change in either direction, so the map's ruin state stays
        // in step with the slider only while each slider change comes through here.
        if (worldMapEdit)
        {
            worldMapEdit.MapLoader.ToggleRuin();
        }
    }

    public void SetMapName(string sMapName)
    {
        Text_MapName.text = sMapName;
    }

    /// <summary>
    /// The value is truncated to int for both the label and the map, so 3.0 shows "Ocean Direction
    /// 3".
    /// </summary>
    public void SliderOceanDirectionChange()
    {
        int iOceanValue = (int)SliderOceanDirection.value;

        Text_OceanDirection.text = "Ocean Direction " + iOceanValue.ToString();
        // While bLoading is set, setWaterDesertContent is assigning the slider, and only the label
        // is updated; the loaded direction is not pushed back into MapLoader.
        if (worldMapEdit && bLoading == false) worldMapEdit.MapLoader.SetOceanDirection(iOceanValue);
    }

    /// <summary>
    /// Set by setWaterDesertContent for the whole of its run so that slider callbacks it triggers
    /// do not write back to the map.
    /// </summary>
    private bool bLoading;

    /// <summary>
    /// Needs Init to have set worldMapEdit. The flags are stored on worldMapEdit before any toggles
    /// change because showHexValues and SetPreviewOn read them from there.
    /// </summary>
    public void setWaterDesertContent(bool _WaterMapOn, bool _OceanMapOn, int _nOceanDirection, bool bIsDesert)
    {
        bLoading = true;

        worldMapEdit.bWaterMapOn = _WaterMapOn;
        worldMapEdit.bOceanMapOn = _OceanMapOn;
        worldMapEdit.bDesertOn = bIsDesert;


        Text_MapName.text = worldMapEdit.MapLoader.sMapName;


        /* PanelTerrain */
        List<EditScrollToggle> aAllEditScrollContentToggle = new List<EditScrollToggle>();
        // Each panel adds its toggles to one shared list. Inactive children are included because
        // of the true argument, so toggles inside hidden panels are filtered too.
        GetAllEditScrollContentToggle(PanelTerrain, aAllEditScrollContentToggle);

        /* PanelRoadBridges */
        GetAllEditScrollContentToggle(PanelRoadBridges, aAllEditScrollContentToggle);

        /* PanelBuildingSelect */
        GetAllEditScrollContentToggle(PanelBuildingSelect, aAllEditScrollContentToggle);

        /* PanelWallsHedges */
        GetAllEditScrollContentToggle(PanelWallsHedges, aAllEditScrollContentToggle);

        /* PanelDekoSelect */
        GetAllEditScrollContentToggle(PanelDekoSelect, aAllEditScrollContentToggle);

        /* PanelFasadeSelect */
        GetAllEditScrollContentToggle(PanelFasadeSelect, aAllEditScrollContentToggle);


        // In a desert map only the bNotInDesert filter runs; the water-only list, the shore and
        // square toggles and the ocean panel keep whatever state they had before.
        if (bIsDesert)
        {
            foreach (EditScrollToggle _editScrollToggle in aAllEditScrollContentToggle)
            {
                if (_editScrollToggle.bNotInDesert)
                {
                    _editScrollToggle.gameObject.SetActive(false);
                }
                else
                {
                    _editScrollToggle.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // On a non-desert map, bNotInEuropean filters first, and the loops below then override
            // any toggle that is also in the water-only list or is the shore or square toggle, so
            // their order decides the final state.
            foreach (EditScrollToggle _editScrollToggle in aAllEditScrollContentToggle)
            {
                if (_editScrollToggle.bNotInEuropean)
                {
                    _editScrollToggle.gameObject.SetActive(false);
                }
                else
                {
                    _editScrollToggle.gameObject.SetActive(true);
                }
            }

            // Example: water on and ocean off shows the water-only toggles and the shore toggle,
            // hides the ocean panel, resets the slider to 0 and shows the square toggle.
            if (_WaterMapOn && _OceanMapOn == false)
            {
                foreach (EditScrollToggle _editScrollToggle in aEditScrollToggle_forWaterOnly)
                {
                    _editScrollToggle.gameObject.SetActive(true);
                }
            }
            else
            {
                foreach (EditScrollToggle _editScrollToggle in aEditScrollToggle_forWaterOnly)
                {
                    _editScrollToggle.gameObject.SetActive(false);
                }
            }

            // Shore is offered whenever the map has either kind of water.
            if (_WaterMapOn || _OceanMapOn)
            {
                EditScrollToggleShore.gameObject.SetActive(true);
            }
            else
            {
                EditScrollToggleShore.gameObject.SetActive(false);
            }

            if (_OceanMapOn)
            {
                PanelOceanDirection.gameObject.SetActive(true);
                // Set while bLoading is true, so a change callback from the slider only refreshes
                // its label.
                SliderOceanDirection.value = _nOceanDirection;
                EditScrollToggleSqaure.gameObject.SetActive(false);
            }
            else
            {
                SliderOceanDirection.value = 0;
                PanelOceanDirection.gameObject.SetActive(false);
                EditScrollToggleSqaure.gameObject.SetActive(true);
            }
        }



        // Runs before bLoading is cleared, so mode handlers that fire from the toggle changes also
        // run under the loading flag.
        SetToPanelModeSelect();

        bLoading = false;
    }

    /// <summary>
    /// Setting isOn to the value it already has raises no change event. When these toggles share a
    /// group, switching Buildings on first makes the Terrain assignment a real change, so
    /// ToggleTerrain runs even if Terrain was already selected.
    /// </summary>
    public void SetToPanelModeSelect()
    {
        PanelModeSelect.SetActive(true);
        if (mToggleTerrain.isOn)
        {
            mToggleBuildings.isOn = true;
        }

        mToggleTerrain.isOn = true;
    }

    /// <summary>
    /// Appends to the caller's list without clearing it, so several panels can be gathered into one
    /// list.
    /// </summary>
    private void GetAllEditScrollContentToggle(GameObject g, List<EditScrollToggle> a)
    {
        foreach (EditScrollToggle _editScrollToggle in g.transform.GetComponentsInChildren<EditScrollToggle>(true))
        {
            a.Add(_editScrollToggle);
        }
    }


    /// <summary>
    /// A null hex or a Blocked terrain clears the number text and shows "Null" in the debug text.
    /// </summary>
    public void showHexValues(Hex h)
    {
        if (h != null && h.terrainType != TerrainType.Blocked)
        {
            string sHexDescriptionKey = myFunctions.Functions.sTerrainType_To_String(h, worldMapEdit.bOceanMapOn, worldMapEdit.bDesertOn);
            // When the helper maps the hex to "Blocked" under the current ocean and desert flags,
            // both texts keep what they showed for the previous hex.
            if (sHexDescriptionKey == "Blocked") return;

            // Example: a hex with S 3 and Z 7 shows "3.7", then the translated terrain name and
            // its symbol. The translation is looked up under this panel's object, which is where
            // Gather registered the HexDescription keys.
            TMP_HexNumberText.text = h.S + "." + h.Z + " " + worldMapEdit.Localization.Translate(this.gameObject, Types.Translation_Type.HexDescription, sHexDescriptionKey) + " " + myFunctions.Functions.sTerrainType_To_Symbol_for_HexDescription(h, worldMapEdit.bOceanMapOn, worldMapEdit.bDesertOn);

            // Debug readout with name and terrain type, then elevation (E), building elevation
            // (B), roads (R), walls, hedges, bocage and cliffs (WHC), and the tree count (T), each
            // on its own line.
            string ausgabe = "Hex: " + h.sName;

            ausgabe += "" + " " + h.terrainType.ToString() + "\n";
            ausgabe += "E " + h.Elevation.ToString() + "\n";
            ausgabe += "B " + h.BuildingElevation.ToString() + "\n";

            ausgabe += " R " + h.getRoadString() + "\n";

            ausgabe += " WHC " + h.getWallHedgeBocageCliffString() + "\n";

            ausgabe += " T " + h.aTrees.Count.ToString() + "\n";

            HexText.text = ausgabe;
        }
        else
        {
            TMP_HexNumberText.text = "";
            HexText.text = "Null";
        }
    }

    /// <summary>
    /// Runs before the editor is linked, so it only touches this panel's own references and
    /// PlayerPrefs.
    /// </summary>
    private void Start()
    {
        aPanelList.Add(PanelTerrain);
        aPanelList.Add(PanelBuildings);
        aPanelList.Add(PanelWallsHedges);
        aPanelList.Add(PanelElevation);
        aPanelList.Add(PanelDeko);
        aPanelList.Add(PanelFasade);


        // The two Select panels are in the list so setOn first hides them with the others; setOn
        // then reshows them to match their parent panels.
        aPanelList.Add(PanelDekoSelect);
        aPanelList.Add(PanelFasadeSelect);
        aPanelList.Add(PanelRoadBridges);

        LoadLastButton.gameObject.SetActive(true);


        if (PlayerPrefs.HasKey("LastMapEditMap"))
        {
            // Replace then append keeps the name to a single extension: "Town" and "Town.map" both
            // become "Town.map".
            string sMapFileName = PlayerPrefs.GetString("LastMapEditMap").Replace(".map", "") + ".map";
            string sLastMapPath = Functions.MakePathToDraft(sMapFileName);
            // Load Last is always visible but only clickable when the remembered draft file still
            // exists.
            if (Functions.FileExists(sLastMapPath))
            {
                LoadLastButton.interactable = true;
            }
            else
            {
                LoadLastButton.interactable = false;
            }
        }
        else
        {
            LoadLastButton.interactable = false;
        }

        PanelModeSelect.SetActive(false);

        PanelBuildingSelect.SetActive(false);
        PanelDekoSelect.SetActive(false);
        PanelFasadeSelect.SetActive(false);

        // Every mode panel starts hidden until a map is applied and a mode toggle is switched on.
        foreach (GameObject _Gameobject in aPanelList)
        {
            _Gameobject.SetActive(false);
        }

        SetPreviewOff();
        TMP_HexNumberText.text = "";
    }

    /// <summary>
    /// Call before any handler that uses worldMapEdit; the dialog panels are hidden here and each
    /// is opened later by its own button.
    /// </summary>
    public void Init(WorldMapEdit _worldMapEdit)
    {
        Text_MapName.text = "";
        worldMapEdit = _worldMapEdit;

        PanelLoadMapDialog.gameObject.SetActive(false);
        PanelSaveMapDialog.gameObject.SetActive(false);
        PanelNewMapDialog.gameObject.SetActive(false);
        PanelShiftMapDialog.gameObject.SetActive(false);
        PanelLOSProgressBar.gameObject.SetActive(false);
        PanelExitWithoutSaveMapEditor.gameObject.SetActive(false);

        // Each building scroll gets half the canvas height in unscaled units, minus 5: a 1080-high
        // canvas at scale factor 1 gives 1080 / 1 / 2 - 5 = 535.
        float fScrollHeight = (GUICanvasRecTransfrom.rect.height / CanvasScaler.scaleFactor / 2) - 5f;


        ScrollStoneBuildings.sizeDelta = new Vector2(137.2285f, fScrollHeight);
        ScrollWoodenBuildings.sizeDelta = new Vector2(137.2285f, fScrollHeight);

        EditScrollToggle[] _allBuildingsToggle = PanelBuildingSelect.transform.GetComponentsInChildren<EditScrollToggle>();

        // Panels and dialogs are registered with Localization before EndOFGather, so the single
        // Process call below can translate all of them.
        worldMapEdit.Localization.Gather(PanelRuins);
        worldMapEdit.Localization.Gather(PanelButtons);

        worldMapEdit.Localization.Gather(PanelModeSelect);
        worldMapEdit.Localization.Gather(PanelTerrain);
        worldMapEdit.Localization.Gather(PanelBuildings);
        worldMapEdit.Localization.Gather(PanelWallsHedges);
        worldMapEdit.Localization.Gather(PanelElevation);
        worldMapEdit.Localization.Gather(PanelDeko);
        worldMapEdit.Localization.Gather(PanelFasade);
        worldMapEdit.Localization.Gather(PanelRoadBridges);

        worldMapEdit.Localization.Gather(PreviewImage.gameObject);

        this.PanelNewMapDialog.Gather(worldMapEdit.Localization);
        this.PanelLoadMapDialog.Gather(worldMapEdit.Localization);
        this.PanelSaveMapDialog.Gather(worldMapEdit.Localization);
        worldMapEdit.Localization.Gather(PanelLOSProgressBar.gameObject);
        worldMapEdit.Localization.Gather(PanelShiftMapDialog.gameObject);
        worldMapEdit.Localization.Gather(PanelExitWithoutSaveMapEditor.gameObject);

        // Adds the shared button labels and the hex description keys that showHexValues and
        // SetPreviewOn translate.
        Gather(worldMapEdit);

        // Translation runs only when EndOFGather returns true and a language is stored in
        // PlayerPrefs; otherwise the gathered texts are left as they are.
        if (worldMapEdit.Localization.EndOFGather())
        {
            if (PlayerPrefs.HasKey("Language"))
            {
                Language iLanguage = (Language)PlayerPrefs.GetInt("Language");
                worldMapEdit.Localization.Process(iLanguage);
            }
        }

        // Applied to the two texts that are filled at runtime with translated terrain names.
        worldMapEdit.Localization.CheckAsianFont(TMP_terrainName);
        worldMapEdit.Localization.CheckAsianFont(TMP_HexNumberText);


        SetPreviewOff();
    }

    /// <summary>
    /// The sprite is copied from the clicked item's button image into the shared preview.
    /// </summary>
    public void SetPreviewOn(Image ButtonImage, EditScrollToggle _editScrollToggle)
    {
        if (ButtonImage != null)
        {
            PreviewImage.sprite = ButtonImage.sprite;
            PreviewImage.gameObject.SetActive(true);
        }
        else
        {
            // may happen when the additional text field is clicked instead of the button
            PreviewImage.gameObject.SetActive(false);
        }

        // Buildings and Deko only clear the description and leave TMP_terrainName unchanged; any
        // type other than these three and Terrain clears the terrain name.
        if (_editScrollToggle.EditContentType == EditContentType.Buildings)
        {
            TMP_Description.text = "";
        }
        else if (_editScrollToggle.EditContentType == EditContentType.Deko)
        {
            TMP_Description.text = "";
        }
        else if (_editScrollToggle.EditContentType == EditContentType.Terrain)
        {
            TMP_Description.text = "";

            // The terrain key depends on the current ocean and desert flags, and it is translated
            // under the object that Gather used for HexDescription keys.
            string abc = myFunctions.Functions.sEditTerrainType_To_String_For_MapEdit(_editScrollToggle.TerrainType, worldMapEdit.bOceanMapOn, worldMapEdit.bDesertOn);
            TMP_terrainName.text = worldMapEdit.Localization.Translate(worldMapEdit.panelMainEditMap.gameObject, Types.Translation_Type.HexDescription, abc);
        }
        else
        {
            TMP_terrainName.text = "";
        }
    }

    public void SetPreviewOff()
    {
        PreviewImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Init receives the editor after the dialog has been activated.
    /// </summary>
    public void NewMap()
    {
        PanelNewMapDialog.gameObject.SetActive(true);
        PanelNewMapDialog.Init(worldMapEdit);

        SetPreviewOff();
    }

    public void SaveMapAs()
    {
        PanelSaveMapDialog.gameObject.SetActive(true);
        // The current file name is passed so the dialog starts from the map's existing name.
        PanelSaveMapDialog.Init(worldMapEdit, worldMapEdit.MapLoader.sMapFileName);

        SetPreviewOff();
    }

    public void SaveMap()
    {
        // Turning interactable off and straight back on makes Unity clear the event-system
        // selection of the button, so it does not stay highlighted after the click.
        worldMapEdit.StartSaveMap(true);
        SaveButton.interactable = false;
        SaveButton.interactable = true;

        SetPreviewOff();
    }



    /// <summary>
    /// The line-of-sight step only starts when the editor's empty-hex check passes; otherwise a
    /// hint asks for more blocking terrain.
    /// </summary>
    public void SaveLOS()
    {
        if (worldMapEdit.Check_TooManyEmptyHex_Ok())
        {
            // The ruins slider is forced to off before the progress bar starts, and the ruin
            // toggle runs through the slider callback if one is wired.
            SetSliderRuinsOnOff_ToOff();

            PanelLOSProgressBar.gameObject.SetActive(true);
            PanelLOSProgressBar.Init(worldMapEdit);
        }
        else
        {
            PanelHint.Init("More terrain detail needed!", "Please cover at least a quarter of the map with elevation and/or other line of sight blocking features.");

            // Same off-and-on reset of the button's selection as in SaveMap.
            SaveLOSButton.interactable = false;
            SaveLOSButton.interactable = true;
        }

    }

    /// <summary>
    /// The current hex field is first written to the map's file name, so the file matches the
    /// editor before the shift dialog is opened.
    /// </summary>
    public void ShiftMap()
    {
        worldMapEdit.MapLoader.SaveFromHexField(worldMapEdit.HexFieldMapEdit, worldMapEdit.MapLoader.sMapFileName);

        PanelShiftMapDialog.gameObject.SetActive(true);
        PanelShiftMapDialog.Init(worldMapEdit);
    }


    /// <summary>
    /// Ruins are switched off before the load dialog opens, so the ruin display is off while the
    /// next map is chosen.
    /// </summary>
    public void LoadMap()
    {
        SetPreviewOff();
        SetSliderRuinsOnOff_ToOff();
        PanelLoadMapDialog.gameObject.SetActive(true);
        PanelLoadMapDialog.Init(worldMapEdit);
    }

    /// <summary>
    /// The stored name is passed as saved, without the ".map" normalization that Start applies for
    /// its existence check; nothing happens when no name is stored.
    /// </summary>
    public void LoadLastMap()
    {
        string sLastPlayed = "";

        if (PlayerPrefs.HasKey("LastMapEditMap"))
        {
            sLastPlayed = PlayerPrefs.GetString("LastMapEditMap");

            worldMapEdit.StartLoadingMap(sLastPlayed);
        }
    }

    /// <summary>
    /// Enables the line-of-sight button; SetNotNeedFinalize disables it again.
    /// </summary>
    public void SetNeedFinalize()
    {
        SaveLOSButton.interactable = true;
    }

    public void SetNotNeedFinalize()
    {
        SaveLOSButton.interactable = false;
    }

    //Exit button clicked
    public void ButtonExitClick()
    {
        // The Save button's interactable state decides the exit path: when it is clickable the
        // exit-without-save panel is initialised, and otherwise the editor leaves at once.
        if (SaveButton.interactable)
        {
            ExitButton.interactable = false;
            ExitButton.interactable = true;


            PanelExitWithoutSaveMapEditor.Init(worldMapEdit);
        }
        else
        {
            Exit();
        }
    }


    /// <summary>
    /// Hides the preview and starts loading the LoadingScene asynchronously.
    /// </summary>
    public void Exit()
    {
        SetPreviewOff();
        SceneManager.LoadSceneAsync("LoadingScene");
    }


    /// <summary>
    /// Panels are compared by reference: only g is shown, and every other listed panel is hidden.
    /// Passing a panel that is not in the list hides all of them.
    /// </summary>
    private void setOn(GameObject g)
    {
        foreach (GameObject _Gameobject in aPanelList)
        {
            if (_Gameobject != g)
            {
                _Gameobject.SetActive(false);
            }
            else
            {
                _Gameobject.SetActive(true);
            }
        }

        // The building, deko and facade selectors follow their parent panel's state after the
        // loop, which also reopens the two Select panels the loop may have hidden.
        PanelBuildingSelect.SetActive(PanelBuildings.activeSelf);

        PanelDekoSelect.SetActive(PanelDeko.activeSelf);
        PanelFasadeSelect.SetActive(PanelFasade.activeSelf);
    }

    /// <summary>
    /// Only the switch-on event acts; the off event from another toggle taking over is ignored. The
    /// order is: change edit mode, show the panel, then reselect the last terrain item, or the
    /// default one if there is none.
    /// </summary>
    public void ToggleTerrain()
    {
        if (mToggleTerrain.isOn)
        {
            worldMapEdit.ChangeEditMode();

            setOn(PanelTerrain);

            if (worldMapEdit.Old_Terrain_ActiveEditScrollToggle != null)
            {
                worldMapEdit.Old_Terrain_ActiveEditScrollToggle.SetOn();
            }
            else
            {
                worldMapEdit.Default_Terrain_ActiveEditScrollToggle.SetOn();
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as ToggleTerrain, using the building panel and the building item
    /// toggles.
    /// </summary>
    public void ToggleBuildings()
    {
        if (mToggleBuildings.isOn)
        {
            worldMapEdit.ChangeEditMode();

            setOn(PanelBuildings);

            if (worldMapEdit.Old_Building_ActiveEditScrollToggle != null)
            {
                worldMapEdit.Old_Building_ActiveEditScrollToggle.SetOn();
            }
            else
            {
                worldMapEdit.Default_Building_ActiveEditScrollToggle.SetOn();
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as ToggleTerrain, using the walls and hedges panel and its toggles.
    /// </summary>
    public void ToggleWallHedges()
    {
        if (mToggleWallHedges.isOn)
        {
            worldMapEdit.ChangeEditMode();

            setOn(PanelWallsHedges);

            if (worldMapEdit.Old_WallHedge_ActiveEditScrollToggle != null)
            {
                worldMapEdit.Old_WallHedge_ActiveEditScrollToggle.SetOn();
            }
            else
            {
                worldMapEdit.Default_WallHedge_ActiveEditScrollToggle.SetOn();
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as ToggleTerrain, using the elevation panel and its toggles.
    /// </summary>
    public void ToggleElevation()
    {
        if (mToggleViewElevation.isOn)
        {
            worldMapEdit.ChangeEditMode();

            setOn(PanelElevation);

            if (worldMapEdit.Old_Elevation_ActiveEditScrollToggle != null)
            {
                worldMapEdit.Old_Elevation_ActiveEditScrollToggle.SetOn();
            }
            else
            {
                worldMapEdit.Default_Elevation_ActiveEditScrollToggle.SetOn();
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as ToggleTerrain, using the road and bridge panel and the road
    /// toggles.
    /// </summary>
    public void ToggleRoadBridges()
    {
        if (mToggleViewRoadBridges.isOn)
        {
            worldMapEdit.ChangeEditMode();
            setOn(PanelRoadBridges);
            if (worldMapEdit.Old_Road_ActiveEditScrollToggle != null)
            {
                worldMapEdit.Old_Road_ActiveEditScrollToggle.SetOn();
            }
            else
            {
                worldMapEdit.Default_Road_ActiveEditScrollToggle.SetOn();
            }
        }
    }

    /// <summary>
    /// Returns early if Init has not linked the editor yet, so a toggle event before Init does
    /// nothing.
    /// </summary>
    public void ToggleDeco()
    {
        if (!worldMapEdit)
        {
            return;
        }

        if (mToggleViewDeco.isOn)
        {
            worldMapEdit.ChangeEditMode();

            setOn(PanelDeko);

            if (worldMapEdit.Old_Deko_ActiveEditScrollToggle != null)
            {
                worldMapEdit.Old_Deko_ActiveEditScrollToggle.SetOn();
            }
            else
            {
                worldMapEdit.Default_Deko_ActiveEditScrollToggle.SetOn();
            }
        }
    }

    /// <summary>
    /// Returns early when the editor is not linked yet, then follows the same pattern using the
    /// facade panel and its toggles.
    /// </summary>
    public void ToggleFasade()
    {
        if (!worldMapEdit)
        {
            return;
        }

        if (mToggleViewFasade.isOn)
        {
            worldMapEdit.ChangeEditMode();

            setOn(PanelFasade);

            if (worldMapEdit.Old_Facade_ActiveEditScrollToggle != null)
            {
                worldMapEdit.Old_Facade_ActiveEditScrollToggle.SetOn();
            }
            else
            {
                worldMapEdit.Default_Facade_ActiveEditScrollToggle.SetOn();
            }
        }
    }

    /// <summary>
    /// Square, mud and shore toggles are referenced directly; setWaterDesertContent switches the
    /// square and shore toggles by map type.
    /// </summary>
    public EditScrollToggle EditScrollToggleSqaure;
    public EditScrollToggle EditScrollToggleMud;
    public EditScrollToggle EditScrollToggleShore;
    private bool bGatherOn;

    /// <summary>
    /// The generic button labels are registered under the editor's object, while terrain and
    /// feature names are registered under this panel's object, which is where the HexDescription
    /// lookups search.
    /// </summary>
    public void Gather(WorldMapEdit worldmapedit)
    {
        bGatherOn = true;
        if (worldmapedit.Localization == null)
        {
            // Without Localization, nothing is registered and only a log line is written.
            Debug.Log("Localization == null");
        }
        else
        {
            worldmapedit.Localization.Gather(worldmapedit.gameObject, "Ok", Types.Translation_Type.Label_Text);
            worldmapedit.Localization.Gather(worldmapedit.gameObject, "Cancel", Types.Translation_Type.Label_Text);
            worldmapedit.Localization.Gather(worldmapedit.gameObject, "Load", Types.Translation_Type.Label_Text);
            worldmapedit.Localization.Gather(worldmapedit.gameObject, "Continue", Types.Translation_Type.Label_Text);

            // Walks the enum by its numeric order from Clear through Cliff_Squares inclusive, so
            // new terrain types are included only if they are declared inside that range.
            // undefined and river_end are skipped.
            for (TerrainType _terrain = TerrainType.Clear; _terrain <= TerrainType.Cliff_Squares; _terrain++)
            {
                if (_terrain == TerrainType.undefined || _terrain == TerrainType.river_end) continue;
                string sKey = Functions.sTerrainType_To_String_For_PlayerHelp(_terrain);

                // An empty key is logged with the terrain value and not registered.
                if (sKey != "")
                {
                    worldmapedit.Localization.Gather(this.gameObject, sKey, Types.Translation_Type.HexDescription);
                }
                else
                {
                    Debug.Log("Terrain Type " + sKey + "not found" + _terrain);
                }
            }


            // Feature and elevation names that the loop above does not cover, registered as
            // HexDescription keys.
            worldmapedit.Localization.Gather(this.gameObject, "Stairs", Types.Translation_Type.HexDescription);
            worldmapedit.Localization.Gather(this.gameObject, "Wire", Types.Translation_Type.HexDescription);
            worldmapedit.Localization.Gather(this.gameObject, "Wall", Types.Translation_Type.HexDescription);
            worldmapedit.Localization.Gather(this.gameObject, "Bocage", Types.Translation_Type.HexDescription);
            worldmapedit.Localization.Gather(this.gameObject, "Hedge", Types.Translation_Type.HexDescription);
            worldmapedit.Localization.Gather(this.gameObject, "Road", Types.Translation_Type.HexDescription);
            worldmapedit.Localization.Gather(this.gameObject, "Stream", Types.Translation_Type.HexDescription);
            worldmapedit.Localization.Gather(this.gameObject, "Path", Types.Translation_Type.HexDescription);
            worldmapedit.Localization.Gather(this.gameObject, "Cliff", Types.Translation_Type.HexDescription);
            worldmapedit.Localization.Gather(this.gameObject, "Rowhouse", Types.Translation_Type.HexDescription);

            worldmapedit.Localization.Gather(this.gameObject, "Hill 1", Types.Translation_Type.HexDescription);
            worldmapedit.Localization.Gather(this.gameObject, "Hill 2", Types.Translation_Type.HexDescription);
            worldmapedit.Localization.Gather(this.gameObject, "Hill 3", Types.Translation_Type.HexDescription);
            worldmapedit.Localization.Gather(this.gameObject, "Hill 4", Types.Translation_Type.HexDescription);
            worldmapedit.Localization.Gather(this.gameObject, "Valley", Types.Translation_Type.HexDescription);


            worldmapedit.Localization.Gather(this.gameObject, "Ford", Types.Translation_Type.HexDescription);

            worldmapedit.Localization.Gather(this.gameObject, "Ruin Wooden", Types.Translation_Type.HexDescription);
            worldmapedit.Localization.Gather(this.gameObject, "Ruin Stone", Types.Translation_Type.HexDescription);
            worldmapedit.Localization.Gather(this.gameObject, "Ruin Bunker", Types.Translation_Type.HexDescription);
            worldmapedit.Localization.Gather(this.gameObject, "Ocean", Types.Translation_Type.HexDescription);

            worldmapedit.Localization.Gather(this.gameObject, "Hedgehog", Types.Translation_Type.HexDescription);

            worldmapedit.Localization.Gather(this.gameObject, "Log Ramp", Types.Translation_Type.HexDescription);


            worldmapedit.Localization.Gather(this.gameObject, "Clear", Types.Translation_Type.HexDescription);
            worldmapedit.Localization.Gather(this.gameObject, "Sand", Types.Translation_Type.HexDescription);
        }

        bGatherOn = false;
    }

    /// <summary>
    /// Does nothing while the translate panel is already open. With English selected only a hint is
    /// shown, because translating needs another language to be chosen in options.
    /// </summary>
    public void ShowTranslateDialog()
    {
        if (PanelTranslate.gameObject.activeSelf) return;

        if (worldMapEdit.Localization.SelectedLanguage == Language.English)
        {
            this.PanelHint.Init("Translation", " you need set the Language in options to be not English ");
        }
        else
        {
            PanelTranslate.gameObject.SetActive(true);
            PanelTranslate.Init(worldMapEdit.Localization, worldMapEdit.StrategyCam);
        }
    }
}
