/*
 * Collects a change note before a scenario or campaign is uploaded or updated. Each Init overload
 * binds one owner and shows the update or upload title, button and icon as bUpdate selects. It
 * also clears the note and shows a picture. The active button stays disabled until
 * Text_Update_DescriptionChanged sees a non-blank note. OK then passes the note to the owner's
 * update or upload method, and Cancel closes without sending.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using myFunctions;

public class PanelSetUpdateNote : MonoBehaviour
{
    public List<TMP_Text> aText;

    public Image ScenarioImage;

    public TMP_Text Text_Scenario_Name;

    public TMP_Text Text_Titel_Update;
    public TMP_Text Text_Titel_Update_Note;

    public TMP_Text Text_Titel_UpLoad;
    public TMP_Text Text_Titel_UpLoad_Note;

    public TMP_InputField Text_Update_Description;

    public Image UpdateUploadIcon;
    public Sprite UpdateSprite;
    public Sprite UploadSprite;

    WorldScenarioEdit worldScenarioEdit;
    /// <summary>
    /// Each Init sets only one of worldScenarioEdit and PanelCampaign; ButtonOKClick tests
    /// worldScenarioEdit first.
    /// </summary>
    PanelCampaign PanelCampaign;

    public Button ButtonUpload;
    public Button ButtonUpdate;

    ScenarioLoader ScenarioLoader;

    /// <summary>
    /// Chooses update over upload for the titles, the visible button, the icon and the call made on
    /// OK.
    /// </summary>
    bool bUpdate;

    /// <summary>
    /// Set while Init writes the note field, so the change handler does not react to the reset to
    /// an empty string.
    /// </summary>
    bool bOnInit;

    public void Gather( Localization Localization )
    {
        if ( aText.Count > 0 )
        {
            foreach( TMP_Text t in aText )
            {
                Localization.Gather( t.gameObject );
            }
        }
        else
        {
            Debug.Log( "Not implemented or aText Empty " + name );
        }
    }

    public void Init( WorldScenarioEdit _WorldScenarioEdit, bool _bUpdate )
    {
        bUpdate = _bUpdate;
        bOnInit = true;

        _WorldScenarioEdit.panelMainEditScenario.Localization.TranslateStandard( gameObject );

        if ( bUpdate == true )
        {
            Text_Titel_Update.gameObject.SetActive( true );
            Text_Titel_Update_Note.gameObject.SetActive( true );
            ButtonUpdate.gameObject.SetActive( true );

            Text_Titel_UpLoad.gameObject.SetActive( false );
            Text_Titel_UpLoad_Note.gameObject.SetActive( false );
            ButtonUpload.gameObject.SetActive( false );

            ButtonUpload.interactable = false;
            ButtonUpdate.interactable = false;

            UpdateUploadIcon.sprite = UpdateSprite;
        }
        else
        {
            Text_Titel_UpLoad.gameObject.SetActive( true );
            Text_Titel_UpLoad_Note.gameObject.SetActive( true );
            ButtonUpload.gameObject.SetActive( true );

            Text_Titel_Update.gameObject.SetActive( false );
            Text_Titel_Update_Note.gameObject.SetActive( false );
            ButtonUpdate.gameObject.SetActive( false );

            ButtonUpload.interactable = false;
            ButtonUpdate.interactable = false;

            UpdateUploadIcon.sprite = UploadSprite;
        }

        ButtonUpload.interactable = false;

        worldScenarioEdit = _WorldScenarioEdit;
        // Dialog mode is turned on only for a scenario owner; ButtonOKClick and ButtonCancelClick
        // turn it off again.
        worldScenarioEdit.SetDialogOn();
        ScenarioLoader = worldScenarioEdit.ScenarioLoader;

        Text_Scenario_Name.text = ScenarioLoader.sScenarioName;
        Text_Update_Description.text = "";

        Texture2D tex = Functions.LoadPNG_File( ScenarioLoader.sGetSteamWorkshopIconPath() );
        // The sprite covers the whole loaded texture with its pivot at the centre.
        ScenarioImage.sprite = Sprite.Create( tex, new Rect( 0,0, tex.width, tex.height ), new Vector2( 0.5f, 0.5f ) );

        bOnInit = false;
    }

    public void Init( PanelCampaign _PanelCampaign, bool _bUpdate )
    {
        bUpdate = _bUpdate;
        bOnInit = true;

        _PanelCampaign.world.Localization.TranslateStandard( gameObject );

        if ( bUpdate == true )
        {
            Text_Titel_Update.gameObject.SetActive( true );
            Text_Titel_Update_Note.gameObject.SetActive( true );
            ButtonUpdate.gameObject.SetActive( true );

            Text_Titel_UpLoad.gameObject.SetActive( false );
            Text_Titel_UpLoad_Note.gameObject.SetActive( false );
            ButtonUpload.gameObject.SetActive( false );

            ButtonUpload.interactable = false;
            ButtonUpdate.interactable = false;

            UpdateUploadIcon.sprite = UpdateSprite;
        }
        else
        {
            Text_Titel_UpLoad.gameObject.SetActive( true );
            Text_Titel_UpLoad_Note.gameObject.SetActive( true );
            ButtonUpload.gameObject.SetActive( true );

            Text_Titel_Update.gameObject.SetActive( false );
            Text_Titel_Update_Note.gameObject.SetActive( false );
            ButtonUpdate.gameObject.SetActive( false );

            ButtonUpload.interactable = false;
            ButtonUpdate.interactable = false;

            UpdateUploadIcon.sprite = UploadSprite;
        }

        PanelCampaign = _PanelCampaign;

        // For a campaign the name field shows the campaign name rather than a scenario name.
        Text_Scenario_Name.text = PanelCampaign.CampaignLoader.sCampaignName;
        Text_Update_Description.text = "";

        // The campaign picture comes from the first scenario's PNG in the streaming assets
        // Pictures folder; for a first scenario named "Opening" that is "Opening.png".
        string sPathToPicture = Functions.MakeStreamingAssetsPathToFile( "Pictures", PanelCampaign.CampaignLoader.sGetFirstScenarioName() + ".png" );

        if ( File.Exists( sPathToPicture ) == true )
        {
            // With that picture, GetPicture builds the campaign workshop picture, and the image
            // then shown is the one in the 512 folder named after the campaign.
            Texture2D texLrg = Functions.LoadPNG_File( sPathToPicture );
            PanelCampaign.GetPicture.CreateCampaignWorkshopItemPicture( PanelCampaign.CampaignLoader, texLrg );

            sPathToPicture = Functions.MakeStreamingAssetsPathToFile( "512", PanelCampaign.CampaignLoader.sCampaignName + ".png" );
            texLrg = Functions.LoadPNG_File( sPathToPicture );

            ScenarioImage.sprite = Sprite.Create( texLrg, new Rect( 0, 0, texLrg.width, texLrg.height ), new Vector2( 0.5f, 0.5f ) );
        }
        else
        {
            // Without the picture, an icon chosen from the human and CPU nations is shown instead.
            ScenarioImage.sprite = PanelCampaign.GetPicture.GetCampaignIconTypeSprite( PanelCampaign.CampaignLoader.HumanPlayerNation, PanelCampaign.CampaignLoader.CPU_PlayerNation );
        }

        bOnInit = false;
    }

    public void ButtonOKClick()
    {
        // The note is sent untrimmed; only the check that enables the buttons trims it.
        if ( worldScenarioEdit != null )
        {
            worldScenarioEdit.SetDialogOff();

            if ( bUpdate == true )
            {
                worldScenarioEdit.UpdateScenario( Text_Update_Description.text );
            }
            else
            {
                worldScenarioEdit.UploadScenario( Text_Update_Description.text );
            }
        }
        else if ( PanelCampaign != null )
        {
            if ( bUpdate == true )
            {
                PanelCampaign.UpdateCampaign( Text_Update_Description.text );
            }
            else
            {
                PanelCampaign.UploadCampaign( Text_Update_Description.text );
            }

        }

        // The panel is hidden whichever owner is set, even when neither is.
        gameObject.SetActive( false );
    }

    public void ButtonCancelClick()
    {
        // Cancel sends nothing; only the scenario owner needs dialog mode turned off.
        if ( worldScenarioEdit != null )
        {
            worldScenarioEdit.SetDialogOff();
        }

        gameObject.SetActive( false );
    }

    public void Text_Update_DescriptionChanged()
    {
        if ( bOnInit == true )
        {
            return;
        }

        // Whitespace does not count, so a note of only spaces disables both buttons; any other
        // text enables only the button matching bUpdate.
        if ( Text_Update_Description.text.Trim() != "" )
        {
            if ( bUpdate == true )
            {
                ButtonUpdate.interactable = true;
            }
            else
            {
                ButtonUpload.interactable = true;
            }
        }
        else
            {
            ButtonUpdate.interactable = false;
            ButtonUpload.interactable = false;
        }
    }
}
