/*
 * Edits a campaign and publishes it to the Steam Workshop. Init subscribes to the upload-finished
 * event, starts the campaign loader and hides every sub-dialog. The create, load and add flows go
 * through the loader and then call ShowLoadedCampaign, which rebuilds the scenario rows, the
 * picture and the upload buttons from the loader's state. Upload and update copy the campaign
 * files into a content folder, start a Workshop upload and poll its progress in a coroutine until
 * EndUpload clears the shared upload fields. ButtonExitClick removes the event handler that Init
 * added.
 */
using TorsaNex.Steam;
using TorsaNex.Steam.Data;
using myFunctions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using Types;
using UnityEngine;
using UnityEngine.UI;

public class PanelCampaign : MonoBehaviour
{
    /// <summary>
    /// When true, the loader's scenario count, the scenario names, the found item folder and
    /// finished uploads are printed.
    /// </summary>
    bool bDebugCampaignLoader = false;
    [Header("TMP")]
    public TMP_Text TMP_CampaignName;
    public TMP_Text TMP_CampaignDate;
    public TMP_Text TMP_Campaign_Author;
    public TMP_Text TMP_Campaign_Description;
    public Image ScenarioImage;

    [Header("Buttons")]
    public Button SaveButton;
    public Button LoadLastButton;
    public Button ButtonUpload;
    public Button ButtonUpdate;
    public Button ButtonDescription;
    public Button ButtonAdd;

    [Header("Panels")]
    public PanelSelecLoadCampaignDialog PanelSelecLoadCampaignDialog;
    public PanelNewCampaign PanelNewCampaign;
    public GameObject PanelCampaignContent;
    public PanelAddCampaignScenarioDialog PanelAddCampaignScenarioDialog;
    public PanelSetUpdateNote PanelSetUpdateNote;
    public PanelProgress PanelProgress;
    public PanelCampaignDescription PanelCampaignDescription;

    [Header("CampaignLoader")]
    public CampaignLoader CampaignLoader;

    [Header("Prefab")]
    public PanelScenarioEntry PanelScenarioEntryPrefab;
    public PanelScenarioEntry PanelScenarioEntryDummy;

    [Header("Content")]
    public Transform Content;

    [Header("Get Picture")]
    public GetPicture GetPicture;

    // Steam Workshop
    private string m_sPathItemFolderThisScenario = "";


    /// <summary>
    /// Shared by the upload starters, the progress coroutine and EndUpload. The coroutine runs only
    /// while the item is set and the flag is true.
    /// </summary>
    private WorkshopItemUpdate m_itemUpload = null;
    private bool m_bIsUploading = false;
    [HideInInspector] public World world;

    /// <summary>
    /// Rows built by the last ShowLoadedCampaign, kept so they can be destroyed before the next
    /// rebuild.
    /// </summary>
    private List<PanelScenarioEntry> aPanelScenarioEntries = new();

    #region Base

    /// <summary>
    /// Forwards the world to each sub-panel before registering this panel for localization. The
    /// update-note panel only receives the localization.
    /// </summary>
    public void Gather(World world)
    {
        PanelSelecLoadCampaignDialog.Gather(world);
        PanelNewCampaign.Gather(world);
        PanelAddCampaignScenarioDialog.Gather(world);
        PanelSetUpdateNote.Gather(world.Localization);
        PanelCampaignDescription.Gather(world);

        if (world.Localization != null)
        {
            world.Localization.Gather(gameObject);
        }
        else
        {
            Debug.Log("Localization == null");
        }

    }

    /// <summary>
    /// Removes the handler added in Init, so repeated open and exit cycles do not leave EndUpload
    /// subscribed more than once.
    /// </summary>
    public void ButtonExitClick()
    {
        SteamMainBase<SteamWorkshopMain>.Instance.OnUploaded -= EndUpload;

        world.SetDialogOn();
        gameObject.SetActive(false);
    }

    public void ButtonLoadCampaignClick()
    {
        PanelSelecLoadCampaignDialog.Init(this);
    }

    public void ButtonLoadLastCampaignClick()
    {
    }

    public void ButtonCreateCampaignClick()
    {
        PanelNewCampaign.Init(this);
    }

    public void ButtonSaveCampaignClick()
    {
        CampaignLoader.SaveCampaignToFile();
    }

    public void ButtonDescriptionClick()
    {
        PanelCampaignDescription.Init(this, CampaignLoader, TMP_Campaign_Description);
    }

    public void ButtonAddClick()
    {
        PanelAddCampaignScenarioDialog.Init(this);
    }

    /// <summary>
    /// The upload and update buttons open the same note panel; only the bool passed to it differs.
    /// </summary>
    public void ButtonUploadClick()
    {
        PanelSetUpdateNote.gameObject.SetActive(true);
        PanelSetUpdateNote.Init(this, false);
    }

    public void ButtonUpdateClick()
    {
        PanelSetUpdateNote.gameObject.SetActive(true);
        PanelSetUpdateNote.Init(this, true);
    }

    #endregion

    #region Campaign



    /// <summary>
    /// Description, add and save stay disabled until a campaign is created or loaded, because
    /// ShowLoadedCampaign is the only place that enables them.
    /// </summary>
    public void Init(World _world)
    {
        world = _world;
        world.SetDialogOn();
        SteamMainBase<SteamWorkshopMain>.Instance.OnUploaded += EndUpload;

        CampaignLoader.Init(world);
        PanelNewCampaign.gameObject.SetActive(false);
        PanelSelecLoadCampaignDialog.gameObject.SetActive(false);
        PanelCampaignContent.SetActive(false);
        PanelAddCampaignScenarioDialog.gameObject.SetActive(false);
        PanelScenarioEntryDummy.gameObject.SetActive(false);
        PanelCampaignDescription.gameObject.SetActive(false);
        PanelSetUpdateNote.gameObject.SetActive(false);

        ButtonDescription.interactable = false;
        ButtonAdd.interactable = false;
        SaveButton.interactable = false;

        CheckCampaignIsUploaded();

        gameObject.SetActive(true); // Funktion kann nicht starten wenn ich es ausschalte (Regel 9)
    }

    /// <summary>
    /// The view is refreshed only when the loader reports that the campaign was created.
    /// </summary>
    public void CreateNewCampaign(string _sCampaignName, bool _bPlayAsAxisFraction, Nationality _AlliedNation)
    {
        if (CampaignLoader.CreateCampaign(_sCampaignName, _bPlayAsAxisFraction, _AlliedNation))
        {
            ShowLoadedCampaign();
        }
    }

    public void AddScenario(string sNextScenarioFileName)
    {
        CampaignLoader.AddScenario(sNextScenarioFileName);
        ShowLoadedCampaign();
    }

    public void LoadCampaign(string _sCampaignFileName)
    {
        CampaignLoader.LoadCampaignFromFile(_sCampaignFileName);
        ShowLoadedCampaign();

    }

    /// <summary>
    /// Rebuilds the campaign view from the loader. Rows are destroyed and re-created in the order
    /// of aScenarios. The picture is taken from the first scenario's name, and the upload buttons
    /// are re-checked because loading may change which campaign file is current.
    /// </summary>
    public void ShowLoadedCampaign()
    {
        PanelCampaignContent.SetActive(true);

        ButtonDescription.interactable = true;
        ButtonAdd.interactable = true;
        SaveButton.interactable = true;

        TMP_CampaignName.text = CampaignLoader.sCampaignName;
        TMP_Campaign_Author.text = (CampaignLoader.sGetAuthor());
        TMP_Campaign_Description.text = CampaignLoader.sCampaignDescription;
        RemoveAllEntries();

        if (bDebugCampaignLoader) print(CampaignLoader.sCampaignName + " include " + CampaignLoader.aScenarios.Count);

        int nI = 0;
        foreach (ScenarioDescription sd in CampaignLoader.aScenarios)
        {
            nI++;

            if (bDebugCampaignLoader) print(sd.sScenarioName);

            PanelScenarioEntry aPanelScenarioEntry = Instantiate(PanelScenarioEntryPrefab);

            aPanelScenarioEntry.transform.SetParent(Content,        false);            // showing a simple UI element, we need to set the scale = false otherwise our UI elements might Vanish!
            aPanelScenarioEntry.SetScenarioDescription(this, sd);

            aPanelScenarioEntries.Add(aPanelScenarioEntry);
        }

        LoadPNG(CampaignLoader.sGetFirstScenarioName()); // Regel 9 vorher einen disable und dann wieder auf enable funktioniert nicht
        CheckCampaignIsUploaded();
    }

    /// <summary>
    /// Matches by reference against each row's description and returns null when no row holds that
    /// object.
    /// </summary>
    public PanelScenarioEntry GetPanelScenarioEntry(ScenarioDescription se)
    {
        foreach (PanelScenarioEntry aPanelScenarioEntry in aPanelScenarioEntries)
        {
            if (aPanelScenarioEntry.ScenarioDescription == se)
            {
                return aPanelScenarioEntry;
            }
        }
        return null;
    }

    void RemoveAllEntries()
    {
        foreach (PanelScenarioEntry aToDestroy in aPanelScenarioEntries)
        {
            aToDestroy.gameObject.SetActive(false);
            Destroy(aToDestroy.gameObject);
        }
        aPanelScenarioEntries.Clear();
    }

    /// <summary>
    /// The loader drops the scenario first, so the rebuild in ShowLoadedCampaign works from the
    /// shortened list.
    /// </summary>
    public void Remove(PanelScenarioEntry toRemove)
    {
        CampaignLoader.RemoveScenario(toRemove);

        foreach (PanelScenarioEntry aToDestroy in aPanelScenarioEntries)
        {
            if (toRemove == aToDestroy)
            {
                aToDestroy.gameObject.SetActive(false);
                Destroy(aToDestroy.gameObject);
            }
        }

        ShowLoadedCampaign();

    }

    /// <summary>
    /// Reads StreamingAssets/Pictures/&lt;name&gt;.png; for example a first scenario "Hill" loads
    /// "Hill.png". The 2x2 texture is only a starting size that LoadImage replaces. The sprite
    /// covers the whole image with a centred pivot at 100 pixels per unit. It returns null and
    /// clears the image when the campaign is empty or the file is missing.
    /// </summary>
    public Texture2D LoadPNG(string sName)
    {
        Texture2D tex = null;

        if (!CampaignLoader.bIsEmpty)
        {
            string filePath = Functions.MakeStreamingAssetsPathToFile("Pictures", sName + ".png");

            if (System.IO.File.Exists(filePath))
            {
                byte[] fileData = System.IO.File.ReadAllBytes(filePath);
                tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
                tex.LoadImage(fileData);//..this will auto-resize the texture dimensions.
                ScenarioImage.sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100.0f);
            }
            else
            {
                ScenarioImage.sprite = null;
                Debug.Log(filePath + " not found");
            }
        }
        else
        {
            ScenarioImage.sprite = null;
        }

        return tex;
    }


    // ---------------------------------------------- start modify Campaign  ---------------------------------
    // Steam Workshop
    public string sPathItemFolderThisScenario
    {
        get
        {
            return m_sPathItemFolderThisScenario;
        }
    }


    /// <summary>
    /// A campaign counts as uploaded when a direct subfolder of persistentDataPath contains a file
    /// with the campaign's file name; the first such folder is remembered. Uploaded shows only
    /// Update, otherwise only Upload, and either one is enabled only with a Steam connection. Every
    /// path returns false, so callers rely on the buttons and the folder field it sets.
    /// </summary>
    public bool CheckCampaignIsUploaded()
    {
        if (!CampaignLoader.bHasCampaignLoaded)
        {
            ButtonUpload.gameObject.SetActive(false);
            ButtonUpdate.gameObject.SetActive(false);
            m_sPathItemFolderThisScenario = "";

            return false;
        }

        m_sPathItemFolderThisScenario = "";
        string sCampaignFileName = CampaignLoader.sCampaignFileName;

        
        foreach (var sFolder in Directory.GetDirectories(Application.persistentDataPath))
        {
            if (File.Exists(sFolder + Functions.sGetFolderSeperator() + sCampaignFileName))
            {
                m_sPathItemFolderThisScenario = sFolder;
                break;
            }
        }

        if (bDebugCampaignLoader) print("sPathItemFolderThisScenario " + sPathItemFolderThisScenario);


        if (m_sPathItemFolderThisScenario != "") // is uploaded
        {
            ButtonUpload.gameObject.SetActive(false);
            ButtonUpload.interactable = false;
            ButtonUpdate.gameObject.SetActive(true);

            if (world.bHasSteamConnection())
            {
                ButtonUpdate.interactable = true;
            }
            else
            {
                ButtonUpdate.interactable = false;
            }
        }
        else // is not uploaded
        {
            ButtonUpload.gameObject.SetActive(true);
            if (world.bHasSteamConnection())
            {
                ButtonUpload.interactable = true;
            }
            else
            {
                ButtonUpload.interactable = false;
            }
            ButtonUpdate.gameObject.SetActive(false);
            ButtonUpdate.interactable = false;
        }
        return false;
    }

    /// <summary>
    /// Needs the folder found by CheckCampaignIsUploaded. It fetches the existing Workshop item for
    /// that folder, copies the current campaign files into its content path, and only then sets
    /// icon, description, change note and progress before starting the upload. If the copy fails,
    /// nothing is uploaded.
    /// </summary>
    public void UpdateCampaign(string sNote)
    {
        if (sPathItemFolderThisScenario == "")
        {
            Debug.LogWarning("sPathItemFolderThisScenario not set !");
            return;
        }

        m_itemUpload = null;
        m_itemUpload = SteamMainBase<SteamWorkshopMain>.Instance.GetItemUpdateFromFolder(sPathItemFolderThisScenario);

        if (m_itemUpload != null)
        {
            if (CampaignLoader.CopyCampaignFiles(m_itemUpload.ContentPath))
            {
                m_bIsUploading = true;

                m_itemUpload.IconPath = CampaignLoader.sGetSteamWorkshopIconPath();
                m_itemUpload.Description = CampaignLoader.sCampaignName + Environment.NewLine + CampaignLoader.sCampaignDescription;
                m_itemUpload.ChangeNote = sNote;

                PanelProgress.gameObject.SetActive(true);
                PanelProgress.SetTitelPercent("Update...", CampaignLoader.sCampaignName);

                SteamMainBase<SteamWorkshopMain>.Instance.Upload(m_itemUpload);


                StartCoroutine(UploadCampaignProcess());
            }
        }
        else
        {
            Debug.Log(" can not upload " + sPathItemFolderThisScenario);
        }
    }

    public void UploadCampaign(string sNote)
    {
        // A new folder named with the current tick count, so each upload gets its own folder under
        // persistentDataPath, where the later uploaded check looks for it.
        string sPath = Path.Combine(Application.persistentDataPath, "ContentFolder" + System.DateTime.Now.Ticks.ToString());
        if (!Directory.Exists(sPath))
        {
            Directory.CreateDirectory(sPath);
        }

        m_itemUpload = new WorkshopItemUpdate();
        m_itemUpload.ContentPath = sPath;
        m_itemUpload.IconPath = CampaignLoader.sGetSteamWorkshopIconPath();
        m_itemUpload.Name = CampaignLoader.sCampaignName;
        m_itemUpload.Description = CampaignLoader.sCampaignName + Environment.NewLine + CampaignLoader.sCampaignDescription;
        m_itemUpload.ChangeNote = sNote;

        print(sPath);

        if (CampaignLoader.CopyCampaignFiles(sPath))
        {
            m_bIsUploading = true;

            PanelProgress.gameObject.SetActive(true);
            PanelProgress.SetTitelPercent("Upload...", CampaignLoader.sCampaignName);

            SteamMainBase<SteamWorkshopMain>.Instance.Upload(m_itemUpload);

            StartCoroutine(UploadCampaignProcess());

        }
    }

    /// <summary>
    /// Updates the progress panel every 0.2 seconds. EndUpload clears the item and the flag, so the
    /// loop ends at its next check.
    /// </summary>
    public IEnumerator UploadCampaignProcess()
    {

        while (m_itemUpload != null && m_bIsUploading)
        {
            float fProgress = SteamMainBase<SteamWorkshopMain>.Instance.GetUploadProgress(m_itemUpload);
            PanelProgress.SetPercent(fProgress);

            yield return new WaitForSeconds(0.2f);

        }

    }

    /// <summary>
    /// Runs when the Workshop reports a finished upload. It clears the shared upload state, hides
    /// the progress panel and re-runs the uploaded check, so after a first upload the Upload button
    /// gives way to Update once the content folder is found.
    /// </summary>
    public void EndUpload(WorkshopItemUpdateEventArgs p_successArgs)
    {
        m_bIsUploading = false;
        m_itemUpload = null;
        StopCoroutine(UploadCampaignProcess());

        FinishProcess();

        CheckCampaignIsUploaded();

        if (bDebugCampaignLoader) print("uploaded to Steam Workshop " + CampaignLoader.sCampaignName);

    }

    private void FinishProcess()
    {
        PanelProgress.gameObject.SetActive(false);
    }

    #endregion


}
