/*
 * Lets the user pick a ".final" map for PanelNewScenarioDialog. Init lists the files in the map
 * folder, creates one toggle row per file in the shared ToggleGroup and passes this dialog to each
 * row. SetFileName, the IFileNameReceiver member, stores the chosen name, shows its PNG preview
 * when one exists and enables OK. LoadMap or ButtonCancle destroys the rows and hides the panel.
 * LoadMap also returns the chosen name to the dialog given to Init.
 */
using Steamworks;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class PanelSelectMapDialog : MonoBehaviour, IFileNameReceiver
{
    // Toogle Stuff
    public TextScrollContentToggle TextScrollContentTogglePrefab;
    public RectTransform Content;

    private List<TextScrollContentToggle> aTextScrollContentToggleList = new List<TextScrollContentToggle>();

    public UnityEngine.UI.ToggleGroup ToggleGroup;

    public Button ButtonOk;

    // File name for new/save-as scenario
    private string sMapFileNameToLoad;

    public Image MapImage;

    /// <summary>
    /// Set by Init and used by LoadMap, so Init must run before LoadMap.
    /// </summary>
    PanelNewScenarioDialog PanelNewScenarioDialog;

    // File name for loading map
    public void SetFileName(string sMapFileName)
    {
        sMapFileNameToLoad = sMapFileName;

        LoadPNG(sMapFileName);

        // OK is enabled for any chosen name, even when no preview image exists.
        ButtonOk.interactable = true;
    }

    public void Gather(Localization Localization)
    {
        Localization.Gather(gameObject);
    }

    //New Scenario Call with Mapname by Panel
    public void Init(PanelNewScenarioDialog _PanelNewScenarioDialog)
    {
        // The preview stays hidden and OK disabled until a file is chosen.
        MapImage.enabled = false;
        ButtonOk.interactable = false;

        // Spawn File List
        List<string> asResult = ListMapsWithLOS();

        sMapFileNameToLoad = "";

        PanelNewScenarioDialog = _PanelNewScenarioDialog;

        PanelNewScenarioDialog.m_PanelMainEditScenario.Localization.TranslateStandard(gameObject);

        foreach (string sResult in asResult)
        {
            {
                // Each row is bound to the ToggleGroup and parented under Content. It is also
                // tracked in the list so LoadMap and ButtonCancle can destroy it.
                TextScrollContentToggle TextScrollContentToggle = Instantiate(TextScrollContentTogglePrefab);
                TextScrollContentToggle.Init(this, ToggleGroup, sResult);
                TextScrollContentToggle.transform.SetParent(Content.transform);
                aTextScrollContentToggleList.Add(TextScrollContentToggle);
            }
        }

    }

    public void LoadMap()
    {
        // Without this cleanup, the next Init would add a second set of rows under Content.
        foreach (TextScrollContentToggle TextScrollContentToggle in aTextScrollContentToggleList)
        {
            TextScrollContentToggle.gameObject.SetActive(false);
            Destroy(TextScrollContentToggle.gameObject);
        }

        aTextScrollContentToggleList.Clear();

        gameObject.SetActive(false);

        // The name still carries ".final". SetMapFileName strips it only for display.
        PanelNewScenarioDialog.SetMapFileName(sMapFileNameToLoad);
    }

    public void ButtonCancle()
    {
        foreach (TextScrollContentToggle TextScrollContentToggle in aTextScrollContentToggleList)
        {
            TextScrollContentToggle.gameObject.SetActive(false);
            Destroy(TextScrollContentToggle.gameObject);
        }

        aTextScrollContentToggleList.Clear();

        gameObject.SetActive(false);
    }

    // Create and return a list of all files for the file list
    private List<string> ListMapsWithLOS()
    {
        List<string> aMaps = new List<string>();

        // Returns file names with their ".final" extension.
        var info = new DirectoryInfo(myFunctions.Functions.MakePathToFinal());
        var fileInfo = info.GetFiles("*.final");
        foreach (FileInfo file in fileInfo)
        {
            aMaps.Add(file.Name);
        }


        return aMaps;
    }

    public void LoadPNG(string sMapFileName)
    {
        if (MapImage == null)
            return;

        // The preview path comes from the map name. For example, "Hill.final" maps to
        // "Pictures/Hill MAP.png" under streaming assets.
        string sFileNameTemp = sMapFileName.Replace(".final", "");

        string sNewMapImagePath = myFunctions.Functions.MakeStreamingAssetsPathToFile("Pictures", sFileNameTemp + " MAP.png");

        // Check if the file exists before loading
        if (File.Exists(sNewMapImagePath))
        {
            MapImage.enabled = true;
            // Load the PNG file as bytes
            byte[] imageBytes = File.ReadAllBytes(sNewMapImagePath);

            // Create a new Texture2D and load the PNG data into it
            Texture2D reloadedTexture = new Texture2D(800, 600, TextureFormat.RGB24, false);
            reloadedTexture.filterMode = FilterMode.Bilinear;  // Set filter mode to Bilinear for smoother scaling
            // LoadImage resizes the texture to the PNG's own size. The sprite rectangle below
            // reads width and height after loading, so it covers the whole image.
            reloadedTexture.LoadImage(imageBytes); // Load the image

            // Assign the reloaded texture to the Image component
            MapImage.sprite = Sprite.Create(reloadedTexture, new Rect(0f, 0f, reloadedTexture.width, reloadedTexture.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            // With no preview file, any earlier sprite is removed and the image hidden.
            MapImage.sprite = null;
            MapImage.enabled = false;
        }
    }
}
