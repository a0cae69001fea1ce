/*
 * Steps through the localization items one at a time, so a translator can read each key and its
 * English text and type the translation. A list cursor indexes the items: the arrow buttons move
 * it by one, the untranslated buttons search for the next or previous item without a translation,
 * and a number field jumps to an index. Every move goes through setLocalizationItem, which fills
 * the texts while a flag stops the input field's change handler from writing them back. Ok saves
 * the cursor to PlayerPrefs and the translations to file, reloads them and clears the camera's
 * dialog flag that Init set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel to edit the translation of the localization items one by one.
/// </summary>
public class PanelTranslate : MonoBehaviour
{
    public Image NotTranslatedLamp;
    public Sprite LampOn;
    public Sprite LampOff;

    public TMP_Text TMP_Language;
    public TMP_Text TMP_Number;
    public TMP_Text TMP_Count;
    public TMP_Text TMP_Key;
    public TMP_Text TMP_English;
    public TMP_Text TMP_Translation;
    public TMP_InputField TMP_InputField;
    public TMP_InputField InputFieldNumber;

    public Button ButtonForward;
    public Button ButtonBackwords;

    private Localization localization;
    /// <summary>
    /// Index of the item shown, kept between 0 and localization.Count - 1 by the move methods.
    /// </summary>
    private int nListCursor;
    private LocalizationItem actualLoc;
    private StrategyCam StrategyCam;

    /// <summary>
    /// True while setLocalizationItem fills the input field, so that TM_InputTextChange ignores
    /// that change.
    /// </summary>
    private bool bOnSet;

    /// <summary>
    /// Script initialization, continues at the last saved position.
    /// </summary>
    /// <param name="_localization"></param>
    /// <param name="_StrategyCam"></param>
    public void Init(Localization _localization, StrategyCam _StrategyCam)
    {
        this.StrategyCam = _StrategyCam;
        this.StrategyCam.bIsDialog = true;

        this.localization = _localization;
        this.localization.CheckAsianFont(TMP_Translation);
        this.localization.CheckAsianFont(TMP_InputField);

        // Resumes at the saved position. For example, a saved 520 with only 500 items falls back
        // to 0.
        if (!PlayerPrefs.HasKey("TranslationPosition"))
        {
            this.nListCursor = 0;
        }
        else
        {
            this.nListCursor = PlayerPrefs.GetInt("TranslationPosition");
        }

        if (this.nListCursor > this.localization.Count - 1)
        {
            this.nListCursor = 0;
        }

        this.actualLoc = this.localization.GetLocalizationItem(this.nListCursor);
        this.setLocalizationItem();

        // The translated count is written only here and is not refreshed while editing.
        this.TMP_Count.text = localization.nTranslated.ToString() + " of " + localization.Count.ToString();
        this.TMP_Language.text = localization.SelectedLanguage.ToString();
    }

    /// <summary>
    /// Translation text was edited.
    /// </summary>
    public void TM_InputTextChange()
    {
        if (bOnSet == true) { return; }

        if (actualLoc != null)
        {
            string sText = TMP_InputField.text;
            TMP_Translation.text = sText;
            // Each edit updates the item directly, and the lamp then shows whether the item now
            // counts as translated.
            actualLoc.setTranslation(sText);

            if (actualLoc.bHasTranslation == true) { NotTranslatedLamp.sprite = LampOn; }
            else { NotTranslatedLamp.sprite = LampOff; }
        }
        else { print("actualLoc null"); }
    }

    /// <summary>
    /// Show the item at the list cursor.
    /// </summary>
    private void setLocalizationItem()
    {
        this.actualLoc = this.localization.GetLocalizationItem(this.nListCursor);
        // A null item leaves the previous texts in place and only turns the lamp off.
        if (this.actualLoc == null)
        {
            NotTranslatedLamp.sprite = LampOff;
            return;
        }

        this.bOnSet = true;

        TMP_Key.text = actualLoc.sKey;
        TMP_English.text = actualLoc.sText;
        TMP_Translation.text = actualLoc.sTranslatedValue;
        TMP_InputField.text = actualLoc.sTranslatedValue;
        TMP_Number.text = "#" + nListCursor.ToString();

        if (actualLoc.bHasTranslation == true) { NotTranslatedLamp.sprite = LampOn; }
        else { NotTranslatedLamp.sprite = LampOff; }

        // keep focus in the number field while jumping
        if (!InputFieldNumber.isFocused)
        {
            TMP_InputField.Select();
            TMP_InputField.ActivateInputField();
        }

        this.bOnSet = false;
    }

    public void ButtonCopyToClippboad_Click()
    {
        GUIUtility.systemCopyBuffer = TMP_English.text;
    }

    public void Button_Forward_Click()
    {
        if (nListCursor + 1 < localization.Count)
        {
            nListCursor++;
            setLocalizationItem();
        }
    }

    public void Button_Backword_Click()
    {
        if (nListCursor - 1 >= 0)
        {
            nListCursor--;
            setLocalizationItem();
        }
    }

    /// <summary>
    /// Jump to the next item without translation.
    /// </summary>
    public void Button_Forward_to_untranslated_Click()
    {
        if (nListCursor + 1 < localization.Count)
        {
            int nTarget = nListCursor;
            // Searches forward from the next item. For example, at cursor 10 with items 11 and 12
            // translated and 13 not, it lands on 13. If no untranslated item is found, the cursor
            // stays where it is and the item is redrawn.
            for (int i = nListCursor + 1; i < localization.Count; i++)
            {
                if (localization.GetLocalizationItem(i).bHasTranslation == false)
                {
                    nTarget = i;
                    break;
                }
            }
            nListCursor = nTarget;
            setLocalizationItem();
        }
    }

    /// <summary>
    /// Jump to the previous item without translation.
    /// </summary>
    public void Button_Backword__to_untranslated_Click()
    {
        if (nListCursor - 1 >= 0)
        {
            int nTarget = nListCursor;
            // Mirrors the forward search toward index 0, stopping at the nearest earlier
            // untranslated item.
            for (int i = nListCursor - 1; i >= 0; i--)
            {
                if (localization.GetLocalizationItem(i).bHasTranslation == false)
                {
                    nTarget = i;
                    break;
                }
            }
            nListCursor = nTarget;
            setLocalizationItem();
        }
    }

    /// <summary>
    /// Save position and translations, then close.
    /// </summary>
    public void ButtonOkClick()
    {
        PlayerPrefs.SetInt("TranslationPosition", nListCursor);
        PlayerPrefs.Save();

        // Translations are written to file first and then read back in.
        localization.SaveToFile();
        localization.TranslateFromFile();

        this.StrategyCam.bIsDialog = false;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Jump to the item number entered.
    /// </summary>
    public void GetJumpTo()
    {
        string sNumber = InputFieldNumber.text;
        try
        {
            int nNumber = myFunctions.Functions.Parse(sNumber);
            // Numbers outside 0 to Count - 1 are ignored, and a parse failure is swallowed by the
            // empty catch, so the cursor stays where it was.
            if (nNumber < localization.Count && nNumber >= 0)
            {
                nListCursor = nNumber;
                setLocalizationItem();
            }
        }
        catch
        {
        }
    }
}
