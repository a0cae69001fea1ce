/*
 * Switches a date slider panel between collapsed and expanded and notifies the garage panel, which
 * Init must store before either button is clicked.
 */
using UnityEngine;

public class PanelSliderDate : MonoBehaviour {

    public GameObject ButtonUpBack;
    public GameObject ButtonDownBack;
    public GameObject PanelSlider;

    PanelMainGarage panelMainGarage;

    // Use this for initialization
    public void Init(PanelMainGarage _panelMainGarage)
    {
        panelMainGarage = _panelMainGarage;
        ButtonUpBack.SetActive(false);
        ButtonDownBack.SetActive(true);
        PanelSlider.SetActive(false);
    }

    public void ButtonUpClick()
    {
        panelMainGarage.ChangeDate(true);
        ButtonUpBack.SetActive(false);
        ButtonDownBack.SetActive(true);
        PanelSlider.SetActive(false);
    }

    /// <summary>
    /// Expanding shows the up button and the slider, then calls ChangeDate(false); collapsing calls
    /// ChangeDate(true).
    /// </summary>
    public void ButtonDownClick()
    {
        ButtonUpBack.SetActive(true);
        ButtonDownBack.SetActive(false);
        PanelSlider.SetActive(true);
        panelMainGarage.ChangeDate(false);
    }
}
