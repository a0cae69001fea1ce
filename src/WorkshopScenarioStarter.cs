/*
 * Drives the Steam Workshop browser panel. Init opens the browser and hooks PlayScenario to its
 * play button. PlayScenario finds a campaign or scenario file in the chosen item's installed
 * folder and hands it to the world's loaders. HideDialog closes the panel and returns to the main
 * menu. Init must run before the other methods, because they read the world it stores.
 */
using UnityEngine;
using TorsaNex.Steam.UI;
using TorsaNex.Steam.Data;
using System;
using System.IO;
using TorsaNex.uMyGUI;
using myFunctions;
using UnityEngine.UI;

public class WorkshopScenarioStarter : MonoBehaviour
{
    World world;

    public GameObject PanelWorkshop;
    public Image BackgroundImage;
    public SteamWorkshopUIBrowse steamWorkshopUIBrowse;
    // Start is called before the first frame update
    void Start()
    {

    }

    public void Init(World _world)
    {
        BackgroundImage.enabled = true;
        // The world is null only on the first call, so the handler is subscribed once no matter
        // how often Init runs.
        if (world == null)
            steamWorkshopUIBrowse.OnPlayButtonClick += PlayScenario;
        world = _world;
        world.Localization.TranslateStandard(this.gameObject);
        steamWorkshopUIBrowse.gameObject.SetActive(true);
        steamWorkshopUIBrowse.LoadItems(1);
    }

    public void PlayScenario(WorkshopItemEventArgs p_itemArgs)
    {
        if (SteamWorkshopUIBrowse.Instance == null)
        {
            string text = "SteamWorkshopBrowseExampleStatic: you have no SteamWorkshopUIBrowse in this scene! Please drag an drop the 'SteamWorkshopItemBrowser' prefab from 'TorsaNex/Steam/Workshop' into your Canvas object!";
            Debug.LogError(text);
            ((uMyGUI_PopupText)uMyGUI_PopupManager.Instance.ShowPopup("text")).SetText("Error", text);
            return;
        }

        string sFileNameCampaign = "";
        string sFileNameScenario = "";
        bool bFoundCampaignFile = false;

        string sFiles = "\n";
        try
        {
            // Every file in the folder is checked, and the last name containing the extension
            // wins, so with several matches the later one in the listing is used; a campaign file
            // takes priority over a scenario file.
            string[] dirs = Directory.GetFiles(p_itemArgs.Item.InstalledLocalFolder);
            for (int i = 0; i < dirs.Length; i++)
            {
                sFiles = sFiles + dirs[i] + "\n";
                if (dirs[i].Contains(".scen"))
                    sFileNameScenario = dirs[i];
                if (dirs[i].Contains(".camp"))
                {
                    sFileNameCampaign = dirs[i];
                    bFoundCampaignFile = true;
                }
            }
        }
        catch
        {
            // If the folder cannot be listed, the dialog closes and nothing is loaded.
            sFiles += "not found!";
            HideDialog();
            return;
        }

        if (bFoundCampaignFile)
        {
            // This turns the full path into a name relative to the item folder, so folder /w/1 and
            // file /w/1/a.camp give a.camp when the separator is a slash.
            if (sFileNameCampaign.Contains(p_itemArgs.Item.InstalledLocalFolder))
                sFileNameCampaign = sFileNameCampaign.Replace(p_itemArgs.Item.InstalledLocalFolder + Functions.sGetFolderSeperator(), "");
        }
        else
        {
            if (sFileNameScenario.Contains(p_itemArgs.Item.InstalledLocalFolder))
                sFileNameScenario = sFileNameScenario.Replace(p_itemArgs.Item.InstalledLocalFolder + Functions.sGetFolderSeperator(), "");
        }

        HideDialog();

        world.ScenarioLoader.sInstalledLocalFolder = p_itemArgs.Item.InstalledLocalFolder;
        Debug.Log(world.ScenarioLoader.sInstalledLocalFolder);

        // Any running campaign is stopped before a new campaign or a single scenario starts.
        world.CampaignLoader.StopCampaign();

        if (bFoundCampaignFile)
        {
            world.CampaignLoader.sInstalledLocalFolder = p_itemArgs.Item.InstalledLocalFolder;
            world.CampaignLoader.LoadCampaignFromFile(sFileNameCampaign);
            world.CampaignLoader.StartCampaign();
            // For a campaign, the scenario loaded is the campaign's first one, not a .scen file
            // found in the folder.
            sFileNameScenario = world.CampaignLoader.sGetFirstScenarioFileName();
        }

        world.StartLoadingTheScenario(sFileNameScenario, false, Types.LoadScenarioDialogType.Load_Scenario, Types.ScenarioTypeToLoad.Workshop, false, false);
    }

    public void HideDialog()
    {
        BackgroundImage.enabled = false;
        steamWorkshopUIBrowse.gameObject.SetActive(false);
        world.GameUI.changeToPanelMainMenu(false);
        PanelWorkshop.SetActive(false);
    }

    void LateUpdate()
    {
        // GetKey is true in every frame the key is held, so the dialog is hidden again in each
        // such frame.
        if (Input.GetKey(KeyCode.Escape))
            HideDialog();
    }

}
