/*
 * Expands and collapses a range slider together with a comparison panel, and loads the comparison
 * tool with the garage panel's current tanks when expanding.
 */
using UnityEngine;

public class PanelSliderRange : MonoBehaviour {

    [Header("Up Down")]
    public GameObject ButtonUpBack;
    public GameObject ButtonDownBack;
    public GameObject TheSliderRange;

    public GameObject PanelCompare;

    PanelMainGarage panelMainGarage;

    // Use this for initialization
    public void Init(PanelMainGarage _panelMainGarage)
    {
        panelMainGarage = _panelMainGarage;
    }

    public void ButtonUpClick()
    {
        TheSliderRange.SetActive(false);
        PanelCompare.SetActive(false);
        ButtonUpBack.SetActive(false);
        ButtonDownBack.SetActive(true);
    }

    /// <summary>
    /// The tanks are pushed after the panels are shown, so the comparison reflects the Axis and
    /// Allied tanks displayed at the moment it opens.
    /// </summary>
    public void ButtonDownClick()
    {
        ButtonUpBack.SetActive(true);
        ButtonDownBack.SetActive(false);
        TheSliderRange.SetActive(true);
        PanelCompare.SetActive(true);
        panelMainGarage.PanelCompareTool.SetTankAxis(panelMainGarage.DisplayTank_Axis);
        panelMainGarage.PanelCompareTool.SetTankAllied(panelMainGarage.DisplayTank_Allied);
    }
}
