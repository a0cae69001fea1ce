/*
 * Adds a counter to a hex's reinforcement arrow, with an arrival delay in turns set on the slider.
 * Show keeps the arrow of a hex that has one and hides the panel otherwise. Each button adds a
 * counter to that arrow, refreshes the reinforcement and unit panels and hides the active hex.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PanelSetToReinforcements : MonoBehaviour
{
    public Button ButtonSetToReinforcements;
    public Slider SliderTurns;
    public TMP_Text TMP_TurnsETA;

    Hex m_ReinforecementHex;
    ReinForcementArrow m_ReinForcementArrow;

    /// <summary>
    /// Turns until arrival; it starts at 1 and then follows the slider, truncated to an int.
    /// </summary>
    int m_nTurnETA = 1;

    /// <summary>
    /// Mirrors whether the panel is inactive so Show and Hide only call SetActive on a real change.
    /// It starts false, so the Hide in Init does deactivate the panel.
    /// </summary>
    bool m_bIsHidden;

    WorldScenarioEdit WorldScenarioEdit;

    public void Init(WorldScenarioEdit _WorldScenarioEdit)
    {
        WorldScenarioEdit = _WorldScenarioEdit;

        SliderTurns.value = 1f;

        Hide();
    }

    public void Show( Hex h )
    {
        if ( h != null && h.bHasReinForcementArrow == true)
        {
            m_ReinForcementArrow = h.ReinForcementArrow;

            // A new arrow shown while the panel is already visible just replaces the held one.
            if ( m_bIsHidden == true )
            {
                m_bIsHidden = false;
                gameObject.SetActive( true );
            }
        }
        else
        {
            Hide();
        }
        
    }

    public void Hide()
    {
        if ( m_bIsHidden == false )
        {
            m_ReinForcementArrow = null;

            m_bIsHidden = true;
            gameObject.SetActive( false );
        }
    }

    public void ButtonSetToReinforcements_Click()
    {
        if ( m_ReinForcementArrow != null )
        {
            m_ReinForcementArrow.AddCounter( WorldScenarioEdit, m_nTurnETA, true );
           
            WorldScenarioEdit.panelMainEditScenario.PanelReinforcements.Show( m_ReinForcementArrow.setupHex );
            WorldScenarioEdit.panelMainEditScenario.PanelUnits.SetHexScenarioEditUnits( null, false );

            WorldScenarioEdit.World.ActiveHex.Hide( "ButtonSetToReinforcements_Click" );
        }
    }

    public void ButtonCopyToReinforcements_Click()
    {
        if ( m_ReinForcementArrow != null )
        {
            // Differs from the set button only in the false flag passed to AddCounter.
            m_ReinForcementArrow.AddCounter( WorldScenarioEdit, m_nTurnETA, false );

            WorldScenarioEdit.panelMainEditScenario.PanelReinforcements.Show( m_ReinForcementArrow.setupHex );
            WorldScenarioEdit.panelMainEditScenario.PanelUnits.SetHexScenarioEditUnits( null, false );

            WorldScenarioEdit.World.ActiveHex.Hide( "ButtonSetToReinforcements_Click" );
        }
    }

    public void SliderTurnsChanged()
    {
        m_nTurnETA = (int)SliderTurns.value;
        TMP_TurnsETA.text = m_nTurnETA.ToString();
    }
}
