/*
 * Lets the user pick a campaign file and load it into a PanelCampaign. Init lists every .camp file
 * in the campaign folder and builds one toggle per file under Content in the shared ToggleGroup.
 * The OK button stays disabled until SetFileName receives a name. OK hands that name to
 * PanelCampaign.LoadCampaign; both OK and Cancel destroy the toggles and hide the panel.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PanelSelecLoadCampaignDialog : MonoBehaviour, IFileNameReceiver
{
    [Header("GUI")]
    public TextScrollContentToggle TextScrollContentTogglePrefab;

    public RectTransform Content;
    public ToggleGroup ToggleGroup;
    public TMP_Text TMP_Titel;

    string sCampaignFileName;

    public Button ButtonOk;

    bool bInit = true;
    bool bIsScenarioEdit;
    bool bFromAutoSave;

    ScenarioLoader ScenarioLoader;
    PanelCampaign PanelCampaign;

    /// <summary>
    /// Toggles created by the last Init, kept so DestroyToggles can remove them before the list is
    /// rebuilt or the panel closes.
    /// </summary>
    List<TextScrollContentToggle> aTextScrollContentToggleList = new List<TextScrollContentToggle>();

    public void Gather( World world )
    {
        // Without a Localization the texts are not gathered and only a log line is written.
        if ( world.Localization != null )
        {
            world.Localization.Gather( gameObject );
        }
        else
        {
            Debug.Log( "Localization == null" );
        }
    }

    /// <summary>
    /// Called through IFileNameReceiver; each toggle is given this dialog in Init, and any received
    /// name enables OK.
    /// </summary>
    public void SetFileName( string sScenarioFileName )
    {
        sCampaignFileName = sScenarioFileName;
        ButtonOk.interactable = true;
    }

    public void Init( PanelCampaign _PanelCampaign )
    {
        gameObject.SetActive( true );
        PanelCampaign = _PanelCampaign;
        bInit = true;
        PanelCampaign.world.Localization.TranslateStandard( gameObject );

        bIsScenarioEdit = true;
        ButtonOk.interactable = false;
        sCampaignFileName = "";

        bInit = false;
        ButtonOk.interactable = false;

        List<Types.ScenarioDescription> aFileNamesList = ListCampaigns();

        // Old toggles are removed first so repeated Init calls do not stack duplicate rows.
        DestroyToggles();
        foreach ( Types.ScenarioDescription FileName in aFileNamesList )
        {
            TextScrollContentToggle tsct = Instantiate<TextScrollContentToggle>( TextScrollContentTogglePrefab );
            tsct.Init( this, ToggleGroup, FileName );
            tsct.transform.SetParent( Content.transform, false );
            aTextScrollContentToggleList.Add( tsct );
            if ( FileName.sFileName == sCampaignFileName )
            {
                tsct.SetOn();
            }
        }
    }

    public void ButtonOkClick()
    {
        PanelCampaign.LoadCampaign( sCampaignFileName.Replace( ".camp", "" ) );

        DestroyToggles();
        gameObject.SetActive( false );
    }

    public void ButtonCancleClick()
    {
        DestroyToggles();
        gameObject.SetActive( false );
    }

    void DestroyToggles()
    {
        foreach ( TextScrollContentToggle tsct in aTextScrollContentToggleList )
        {
            Component c = tsct;
            // Destroy only takes effect after the current frame, so the toggle is deactivated
            // first to vanish at once.
            c.gameObject.SetActive( false );
            Destroy( c.gameObject );
        }

        aTextScrollContentToggleList.Clear();
    }

    public List<Types.ScenarioDescription> ListCampaigns()
    {
        List<Types.ScenarioDescription> aScenarioFileNamesList = new List<Types.ScenarioDescription>();
        string sCampaignPath = myFunctions.Functions.MakePathToCampaign();

        DirectoryInfo di = new DirectoryInfo( sCampaignPath );
        // GetFiles throws DirectoryNotFoundException when the campaign folder does not exist, and
        // returns an empty array when it holds no .camp files.
        FileInfo[] files = di.GetFiles( "*.camp" );

        foreach ( var file in files )
        {
            if ( CheckCampaignFiles( file.Name ) == true )
            {
                Types.ScenarioDescription ScenarioDesciption = new Types.ScenarioDescription();
                // The extension is stripped, so "Winter.camp" is listed as "Winter".
                ScenarioDesciption.sFileName = file.Name.Replace( ".camp", "" );
                aScenarioFileNamesList.Add( ScenarioDesciption );
            }
        }

        return aScenarioFileNamesList;
    }

    public bool CheckCampaignFiles( string _sCampaignFileName )
    {
        return true;
    }
}
