/*
 * Shows a modal message dialog whose DialogType decides what its buttons do. Init stores World and
 * GameUI and hides the panel. showDialog and showDialogQuestion fill the title, the text and the
 * end button, and the click handlers either ask GameUI to hide the dialog or quit the application.
 * An error line can be added after the dialog is shown.
 */
using UnityEngine;

using UnityEngine.UI;
using System.Xml.XPath;

using UnityEngine.EventSystems;

public class PanelDialogUI : MonoBehaviour
{
    DialogType m_DialogType;

    public Slider ProgressSlider;

    public Text TextTitel;
    public Text TextDialog;

    public Text TextError;

    public Text TextEndDialogButton;
    public Button ButtonEndDialog;

    public Button ButtonCancel;

    private GameUI GameUI;
    private World world;
    
    public void Init(World _world)
    {
        world = _world;
        GameUI = world.GameUI;
        if (this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
        ButtonCancel.gameObject.SetActive(false);
        TextError.text = "";
    }


    public void showDialog(string sTitelText, string sDialog, string sButtonText, DialogType _DialogType)
    {
        m_DialogType = _DialogType;

        // The progress slider is visible only for DownloadUpdate dialogs.
        ProgressSlider.gameObject.SetActive(m_DialogType == DialogType.DownloadUpdate);
              

        TextTitel.text = sTitelText;
        TextDialog.text = sDialog;
        // An empty button text hides the end button, leaving the dialog without that way to close
        // it.
        if (sButtonText == "")
        {
            ButtonEndDialog.gameObject.SetActive(false);
        }
        else
        {
            ButtonEndDialog.gameObject.SetActive(true);
            TextEndDialogButton.text = sButtonText;
        }

        ButtonCancel.gameObject.SetActive(false);

    }

    public void showDialogQuestion(string sTitelText, string sDialog, string sButtonText, DialogType _DialogType)
    {
        m_DialogType = _DialogType;

        ProgressSlider.gameObject.SetActive(m_DialogType == DialogType.DownloadUpdate);


        TextTitel.text = sTitelText;
        TextDialog.text = sDialog;
        if (sButtonText == "")
        {
            ButtonEndDialog.gameObject.SetActive(false);
        }
        else
        {
            ButtonEndDialog.gameObject.SetActive(true);
            TextEndDialogButton.text = sButtonText;
        }

        // Only the question variant shows the cancel button; showDialog hides it.
        ButtonCancel.gameObject.SetActive(true);

    }

    public void ButtonCancelClick()
    {
        GameUI.hideDialog();

        // Cancelling a StartUpdate question hides the dialog and then quits the application.
        if (m_DialogType == DialogType.StartUpdate)
        {
            quit();
        }
    }


    public void ButtonEndDialogClick()
    {


        // Information only closes the dialog, and DownloadUpdate and DateExpired quit the
        // application. Any other type, StartUpdate included, leaves the dialog open.
        switch (m_DialogType)
        {
            case DialogType.Information:
                {
                    GameUI.hideDialog();
                    break;
                }

            case DialogType.DownloadUpdate:
                {
                    quit();
                    break;
                }
            case DialogType.DateExpired:
                {
                    quit();
                    break;
                }


        }

    }


    public void showErrorMsgInDialog(string sError)
    {
        TextError.text = sError;

        // The end button is forced visible and labelled "Quit", but what a click does still
        // depends on the stored DialogType.
        ButtonEndDialog.gameObject.SetActive(true);
        TextEndDialogButton.text = "Quit";
    }


    private void quit()
    {
        Application.Quit();
    }


}
