/*
 * Dialog that lists the .map files in the draft folder as toggles, previews the chosen map's
 * picture and starts loading it. Init builds one toggle per file and leaves OK disabled. Each
 * toggle is given this dialog as its IFileNameReceiver, and SetFileName stores the name, loads the
 * preview and enables OK. LoadMap and ButtonCancle both destroy the toggles and leave dialog mode,
 * but only LoadMap passes the name to the editor.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using myFunctions;

public class PanelLoadMapDialog : MonoBehaviour, IFileNameReceiver
{
    public TextScrollContentToggle TextScrollContentTogglePrefab;
    List<TextScrollContentToggle> aTextScrollContentToggleList = new List<TextScrollContentToggle>();
    public RectTransform Content;
    public ToggleGroup ToggleGroup;
    private string sMapFileNameToLoad;
    public Button ButtonOk;
    public Image MapImage;
    private WorldMapEdit WorldMapEdit;

    public void SetFileName(string sMapFileName)
    {
        this.sMapFileNameToLoad = sMapFileName;
        this.LoadPNG(sMapFileName);
        this.ButtonOk.interactable = true;
    }

    public void Gather(Localization localization)
    {
        if (localization != null)
        {
            localization.Gather(gameObject);
        }
        else Debug.Log("Localization == null");

    }

    /// <summary>
    /// Init does not clear earlier toggles, so each call must be followed by LoadMap or
    /// ButtonCancle before the next one, or the list holds duplicates.
    /// </summary>
    public void Init(WorldMapEdit _WorldMapEdit)
    {
        this.MapImage.enabled = false;
        this.WorldMapEdit = _WorldMapEdit;
        this.WorldMapEdit.Localization.TranslateStandard(this.gameObject);
        this.WorldMapEdit.SetDialogOn();
        // no selection ? => no OK :
        this.ButtonOk.interactable = false;
        List<string> theStrings = this.ListMaps();
        // Reset so a name from an earlier opening is not reused.
        this.sMapFileNameToLoad = "";
        foreach(string s in theStrings)
        {
            TextScrollContentToggle theToggle = Instantiate(this.TextScrollContentTogglePrefab);
            theToggle.Init(this, this.ToggleGroup, s);
            // Passing false keeps the prefab's local layout rather than its world position under
            // Content.
            theToggle.transform.SetParent(this.Content.transform, false);
            aTextScrollContentToggleList.Add(theToggle);

        }
    }

    public void LoadMap()
    {

        foreach (TextScrollContentToggle t in this.aTextScrollContentToggleList)
        {
            Component ta = t;
            ta.gameObject.SetActive(false);
            Destroy(ta.gameObject);
        }
        this.aTextScrollContentToggleList.Clear();
        this.WorldMapEdit.SetDialogOff();
        gameObject.SetActive(false);
        this.WorldMapEdit.StartLoadingMap(this.sMapFileNameToLoad);
    }

    public void ButtonCancle()
    {
        foreach (TextScrollContentToggle t in this.aTextScrollContentToggleList)
        {
            Component ta = t;
            ta.gameObject.SetActive(false);
            Destroy(ta.gameObject);
        }
        this.aTextScrollContentToggleList.Clear();
        this.WorldMapEdit.SetDialogOff();
        gameObject.SetActive(false);
    }

    private List<string> ListMaps()
    {
        List<string> theFileNames = new List<string>();
        DirectoryInfo info = new DirectoryInfo(Functions.MakePathToDraft());
        // Only bare file names with extension are returned, in the order GetFiles yields them.
        FileInfo[] fileInfo = info.GetFiles("*.map");

        foreach (FileInfo f in fileInfo)
        {
            theFileNames.Add(f.Name);
        }
        return theFileNames;
    }

    public void LoadPNG(string sMapFileName)
    {
        if(this.MapImage == null)
        {
            return;
        }
        // For Forest.map this looks for Forest MAP.png in Pictures under streaming assets; Replace
        // strips every .map occurrence in the name.
        string sMapName = sMapFileName.Replace(".map", "");
        string filePath = Functions.MakeStreamingAssetsPathToFile("Pictures", sMapName + " MAP.png");
        if (File.Exists(filePath))
        {
            this.MapImage.enabled = true;
            // Read the file into a byte array
            byte[] imageData = File.ReadAllBytes(filePath);

            // Create a new Texture2D
            Texture2D texture = new Texture2D(800, 600, TextureFormat.RGB24, false);
            texture.filterMode = FilterMode.Trilinear;
            texture.LoadImage(imageData); // Load the image data

            // Create a sprite from the texture
            this.MapImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            // Without a picture, the previous preview is cleared and hidden.
            this.MapImage.sprite = null;
            this.MapImage.enabled = false;
        }
    }
}
