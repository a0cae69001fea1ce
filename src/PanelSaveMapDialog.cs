/*
 * Shows the draft folder's map files as a toggle list and saves the current map under the name in
 * the input field. Init fills the list and preselects the loaded file. A row click reaches
 * SetFileName through IFileNameReceiver and copies that row's name into the field. SaveMap and
 * ButtonCancle both destroy the rows and clear the list, which Init only ever appends to.
 */
using TMPro;
using UnityEngine;
using myFunctions;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;

public class PanelSaveMapDialog : MonoBehaviour, IFileNameReceiver
{
    public TMP_InputField MapNameInput;
    public TextScrollContentToggle TextScrollContentTogglePrefab;
    public RectTransform Content;
    public ToggleGroup ToggleGroup;
    string sMapFileNameToSave;

    public Button ButtonOk;

    WorldMapEdit WorldMapEdit;
    public void SetFileName(string sMapFileName)
    {
        sMapFileNameToSave = sMapFileName;
        // Replace removes every ".map" in the name, so "hill.map" shows as "hill".
        MapNameInput.text = sMapFileName.Replace(".map", "");
        ButtonOk.interactable = true;
    }

    public void Gather(Localization localization)
    {
        if (localization != null)
        {
            localization.Gather(this.gameObject);
        }
        else
        {
            Debug.Log("Localization == null");
        }
    }

    public void Init(WorldMapEdit _WorldMapEdit, string sMapLoaderMapFileName)
    {
        WorldMapEdit = _WorldMapEdit;
        WorldMapEdit.Localization.TranslateStandard(this.gameObject);

        WorldMapEdit.SetDialogOn();

        // List all draft folder files

        List<string> FileNames = ListMaps();
        // SetFileName already enables OK, even when the loaded name matches none of the listed
        // files.
        SetFileName(sMapLoaderMapFileName);
        MapNameInput.text = sMapLoaderMapFileName.Replace(".map", "");


        foreach (var f in FileNames)
        {
            TextScrollContentToggle gs;
            gs = Instantiate(TextScrollContentTogglePrefab);

            gs.Init(this, ToggleGroup, f);
            gs.transform.parent = Content.transform;
            aTextScrollContentToggleList.Add(gs);
        }
        
        // set active loaded file
        foreach (var f in aTextScrollContentToggleList)
        {
            // Only a row whose name equals the loaded file name exactly, extension included, is
            // switched on.
            if (f.sFileName == sMapLoaderMapFileName)
            {
                f.SetOn();
                ButtonOk.interactable = true;
            }
        }

    }
    List<TextScrollContentToggle> aTextScrollContentToggleList = new List<TextScrollContentToggle>();

    public void SaveMap()
    {
        // The name saved is the input field text, which a pick from the list also fills in.
        sMapFileNameToSave = MapNameInput.text;
        // A blank or space-only name leaves the dialog open and saves nothing.
        if (MapNameInput.text.Trim() == "") { return; }

        // Rows are destroyed before closing so that a later Init does not add a second set under
        // Content.
        foreach (var gs in aTextScrollContentToggleList)
        {
            gs.gameObject.SetActive(false);
            Destroy(gs.gameObject);
        }
        aTextScrollContentToggleList.Clear();
        WorldMapEdit.SetDialogOff();

        this.gameObject.SetActive(false);
        Debug.Log("Save map: " + sMapFileNameToSave);
        WorldMapEdit.StartSaveMapAs(sMapFileNameToSave);
    }

    public void ButtonCancle()
    {
        foreach (var gs in aTextScrollContentToggleList)
        {
            gs.gameObject.SetActive(false);
            Destroy(gs.gameObject);
        }
        aTextScrollContentToggleList.Clear();
        WorldMapEdit.SetDialogOff();

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Make a list of all map files in the draft folder
    /// </summary>
    List<string> ListMaps()
    {
        List<string> FileNames = new List<string>();
        // Only file names are returned, without the folder path, in the order GetFiles gives them.
        var dir = new DirectoryInfo(Functions.MakePathToDraft());
        var fileInfos = dir.GetFiles("*.map");
        foreach (var fileInfo in fileInfos)
        {
            FileNames.Add(fileInfo.Name);
        }
        return FileNames;
    }

}
