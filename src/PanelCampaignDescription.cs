/*
 * Lets the player edit a campaign's description in a popup. Init fills the name, the first
 * scenario date and an editable copy of the description from a CampaignLoader, then focuses the
 * input. OK writes the edited text back to the loader and to the caller's display label, while
 * Cancel only hides the panel. Gather hands the panel to the localization system and is separate
 * from Init.
 */
using UnityEngine;

using UnityEngine.UI;

using TMPro;
using Cinemachine;

public class PanelCampaignDescription : MonoBehaviour
    {
     public void Gather(World world) 
        {
            if (world.Localization != null)
            {
            world.Localization.Gather(this.gameObject);
        }
            else
            {
                Debug.Log("Localization == null");
            }
        }

        public TMP_Text TMP_Campaign_Name;
        public TMP_Text TMP_Campaign_Date;

        public TMP_InputField TMP_CampaignDescription_Input;

        public Button ButtonOK;

        private CampaignLoader CampaignLoader;
        private TMP_Text TMP_CampaignDescription;

    private PanelCampaign panelCampaign;

    private bool bOnInit;

    public void Init(PanelCampaign _panelCampaign,CampaignLoader _campaignLoader, TMP_Text _TMP_CampaignDescription)

        {
        // bOnInit stays true only while Init runs.
        bOnInit = true;

        panelCampaign = _panelCampaign;

        // Unlike Gather, Init does not check Localization for null, so it must exist before this
        // call.
        panelCampaign.world.Localization.TranslateStandard(this.gameObject);
        this.gameObject.SetActive(true);

        CampaignLoader = _campaignLoader;

            TMP_CampaignDescription = _TMP_CampaignDescription;

            TMP_CampaignDescription_Input.text = CampaignLoader.sCampaignDescription;

            TMP_Campaign_Name.text = CampaignLoader.sCampaignName;
            TMP_Campaign_Date.text = CampaignLoader.sGetFirstScenarioDate();
        

        // The input is focused, and if it already holds text the caret moves to the end, so typing
        // appends instead of starting at the front.
        TMP_CampaignDescription_Input.ActivateInputField();
        if(TMP_CampaignDescription_Input.text!="")
        {
            TMP_CampaignDescription_Input.MoveToEndOfLine(false,true);
        }
        

        bOnInit = false;
    }


    public void ButtonOKClick()
        {
            CampaignLoader.SetCampaignDescription(TMP_CampaignDescription_Input.text);
            // The caller's label is set straight from the input so it matches the loader without
            // reading the value back.
            TMP_CampaignDescription.text = TMP_CampaignDescription_Input.text;

            this.gameObject.SetActive(false);
        }

        public void ButtonCancelClick()
        {
            this.gameObject.SetActive(false);
        }


    }
