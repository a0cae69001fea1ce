/*
 * Confirmation panel for leaving the map editor with unsaved changes. It offers three choices:
 * cancel, exit without saving, or save and then exit through the editor's main edit panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelExitWithoutSaveMapEditor : MonoBehaviour
{
    private WorldMapEdit WorldMapEdit;

    public void Init(WorldMapEdit _worldMapEdit)
    {
        gameObject.SetActive(true);
        this.WorldMapEdit = _worldMapEdit;
        this.WorldMapEdit.Localization.TranslateStandard(this.gameObject);
    }

    public void ButtonCancelClick()
    {
        gameObject.SetActive(false);
    }

    public void ButtonExitClick()
    {
        gameObject.SetActive(false);
        this.WorldMapEdit.panelMainEditMap.Exit();
    }

    public void ButtonSaveAndExitClick()
    {
        gameObject.SetActive(false);
        // The map is saved before Exit, while the editor is still open.
        this.WorldMapEdit.panelMainEditMap.SaveMap();
        this.WorldMapEdit.panelMainEditMap.Exit();
    }

    void Update()
    {
        // Releasing Escape counts as Cancel.
        if(gameObject.activeSelf == true && Input.GetKeyUp(KeyCode.Escape))
        {
            this.ButtonCancelClick();
        }
    }
}
