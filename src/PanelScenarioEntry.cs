/*
 * Fills one row of a scenario list from a campaign scenario description. It is either an editable
 * row for PanelCampaign or a read-only row for PanelLoadScenarioDialog. Both
 * SetScenarioDescription overloads show the name and date. When the scenario is a shifted map,
 * they lock the row of the scenario before it, and on the last scenario they hide the transition
 * controls. The transition dropdown writes the chosen value back into the held description. bOnSet
 * keeps the code's own dropdown writes from counting as user choices.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PanelScenarioEntry : MonoBehaviour
{
    public Button ButtonRemove;

    [Header("TMP")]
    public TMP_Text TMP_ScenarioName;
    public TMP_Text TMP_ScenarioDate;
    public TMP_Text TMP_Transition;
    public TMP_Dropdown TMP_TransitionDropdown;

    /// <summary>
    /// The description this row shows; the setters and the dropdown handler change its
    /// TransitionToNextScenarioType in place.
    /// </summary>
    Types.ScenarioDescription m_ScenarioDescription;

    PanelCampaign PanelCampaign;
    PanelLoadScenarioDialog PanelLoadScenarioDialog;

    CampaignLoader CampaignLoader;

    /// <summary>
    /// True while code itself sets the dropdown value, so DropDownTransitionChange ignores the
    /// change event that this raises.
    /// </summary>
    bool bOnSet = false;

    public Types.ScenarioDescription ScenarioDescription
    {
        get
        {
            return m_ScenarioDescription;
        }
    }

    public void SetScenarioDescription( PanelCampaign _PanelCampaign, Types.ScenarioDescription _ScenarioDescription )
    {
        bOnSet = true;

        PanelCampaign = _PanelCampaign;
        CampaignLoader = PanelCampaign.CampaignLoader;
        bool bLastOne = CampaignLoader.bIsLastOne( _ScenarioDescription );

        m_ScenarioDescription = _ScenarioDescription;
        // The name is shown without its ".scen" extension, so "Attack.scen" appears as "Attack".
        TMP_ScenarioName.text = m_ScenarioDescription.sScenarioName.Replace( ".scen", "" );
        TMP_ScenarioDate.text = m_ScenarioDescription.sDate;
        ButtonRemove.interactable = true;

        // A shifted-map scenario puts the row of the scenario before it into the shifted-map
        // state. That pins the row's transition to Transition_All and disables its remove button;
        // nothing happens when there is no previous scenario.
        if ( m_ScenarioDescription.bIsShiftedMap )
        {
            Types.ScenarioDescription PreviousScenarioDescription = CampaignLoader.GetPrevious( m_ScenarioDescription );
            if ( PreviousScenarioDescription != null )
            {
                PanelCampaign.GetPanelScenarioEntry( PreviousScenarioDescription ).SetToShiftedMap();
            }
        }

        if ( bLastOne )
        {
            // The last scenario gets Transition_NoUnits, and its transition controls are hidden.
            m_ScenarioDescription.TransitionToNextScenarioType = Types.TransitionToNextScenarioType.Transition_NoUnits;

            TMP_TransitionDropdown.gameObject.SetActive( false );
            TMP_Transition.gameObject.SetActive( false );
        }
        else
        {
            // The dropdown option index is the enum's integer value, so the options must stay in
            // the enum's order.
            TMP_TransitionDropdown.value = (int)m_ScenarioDescription.TransitionToNextScenarioType;
            TMP_TransitionDropdown.interactable = true;

            TMP_TransitionDropdown.gameObject.SetActive( true );
            TMP_Transition.gameObject.SetActive( true );
        }

        bOnSet = false;
    }

    public void SetScenarioDescription( PanelLoadScenarioDialog _PanelLoadScenarioDialog, Types.ScenarioDescription _ScenarioDescription )
    {
        bOnSet = true;

        PanelLoadScenarioDialog = _PanelLoadScenarioDialog;
        CampaignLoader = PanelLoadScenarioDialog.CampaignLoader;

        bool bLastOne = CampaignLoader.bIsLastOne( _ScenarioDescription );

        m_ScenarioDescription = _ScenarioDescription;
        TMP_ScenarioName.text = m_ScenarioDescription.sScenarioName.Replace( ".scen", "" );
        TMP_ScenarioDate.text = m_ScenarioDescription.sDate;
        // In the load dialog the row is read-only: the remove button is hidden here and the
        // dropdown is made non-interactable below.
        ButtonRemove.gameObject.SetActive( false );

        if ( m_ScenarioDescription.bIsShiftedMap )
        {
            Types.ScenarioDescription PreviousScenarioDescription = CampaignLoader.GetPrevious( m_ScenarioDescription );
            if ( PreviousScenarioDescription != null )
            {
                PanelLoadScenarioDialog.GetPanelScenarioEntry( PreviousScenarioDescription ).SetToShiftedMap();
            }
        }

        if ( bLastOne )
        {
            m_ScenarioDescription.TransitionToNextScenarioType = Types.TransitionToNextScenarioType.Transition_NoUnits;

            TMP_TransitionDropdown.gameObject.SetActive( false );
            TMP_Transition.gameObject.SetActive( false );
        }
        else
        {
            TMP_TransitionDropdown.value = (int)m_ScenarioDescription.TransitionToNextScenarioType;
            TMP_TransitionDropdown.gameObject.SetActive( true );
            TMP_Transition.gameObject.SetActive( true );
        }

        TMP_TransitionDropdown.interactable = false;

        bOnSet = false;
    }

    /// <summary>
    /// Only the campaign overload sets PanelCampaign; the load-dialog overload hides this button.
    /// </summary>
    public void ButtonRemoveClick()
    {
        PanelCampaign.Remove( this );
    }

    public void SetToShiftedMap()
    {
        bOnSet = true;

        m_ScenarioDescription.TransitionToNextScenarioType = Types.TransitionToNextScenarioType.Transition_All;

        TMP_TransitionDropdown.value = (int)Types.TransitionToNextScenarioType.Transition_All;
        TMP_TransitionDropdown.interactable = false;

        TMP_TransitionDropdown.gameObject.SetActive( true );
        TMP_Transition.gameObject.SetActive( true );

        ButtonRemove.interactable = false;

        bOnSet = false;
    }

    public void DropDownTransitionChange()
    {
        if ( bOnSet == true )
        {
            return;
        }

        // Picking Transition_All by hand is turned into Transition_NoWeapons, with bOnSet raised
        // so the reset does not re-enter this handler. The final value is then stored in the
        // description.
        if ( TMP_TransitionDropdown.value == (int)Types.TransitionToNextScenarioType.Transition_All )
        {
            bOnSet = true;
            TMP_TransitionDropdown.value = (int)Types.TransitionToNextScenarioType.Transition_NoWeapons;
            bOnSet = false;
        }

        m_ScenarioDescription.TransitionToNextScenarioType = (Types.TransitionToNextScenarioType)TMP_TransitionDropdown.value;
    }
}
