/*
 * Runs the dialog that names a new campaign and picks the sides before handing off to
 * PanelCampaign. Init caches the names of existing campaign files, clears the name field and runs
 * CheckRequirements, which enables OK only for a non-blank name that matches no cached file. Name
 * edits strip illegal characters and check again; the two sliders set whether the player is German
 * and which Allied nation is used. ButtonOKClick hides the dialog and passes the name, side and
 * nation to PanelCampaign.CreateNewCampaign.
 */
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelNewCampaign : MonoBehaviour
{
    private string sMapFileName = "";
    /// <summary>
    /// Allied nation; Russian until the nation slider moves, and kept between openings because Init
    /// does not reset it.
    /// </summary>
    private Types.Nationality m_AlliedNation = Types.Nationality.Russian;
    /// <summary>
    /// Names of the existing .camp files without the extension, filled by GetCampaignList.
    /// </summary>
    private List<string> m_sAllCampaignFile = new List<string>(); 
    private string m_sNewCampaignName;
    public TMP_InputField TMP_CampaignNameInput;
    public GameObject PanelWarningFileExists;

    [Header("Buttons")]
    public Button ButtonOK;
    public Slider SliderPlayAs;
    public TMP_Text Text_NotGermanNation;
    public Slider SliderNation_vs_Nation;
    public Sprite GermanSymbol;
    public Sprite AmericanSymbol;
    public Sprite RussianSymbol;
    public Image AxisVictoryPointSymbol;
    public Image AlliedVictoryPointSymbol;

    /// <summary>
    /// Init does not reset this either, so the last choice carries into the next opening.
    /// </summary>
    private bool bAsGerman = false;
    private PanelCampaign panelCampaign;
    /// <summary>
    /// Re-entry guard for EditCampaignName.
    /// </summary>
    private bool bOnEdit = false;

    public void Gather(World world)
    {
        if (world.Localization != null) world.Localization.Gather(gameObject);
        else UnityEngine.Debug.Log("Localization == null");
    }

    public void Init(PanelCampaign _panelCampaign)
    {
        gameObject.SetActive(true);

        panelCampaign = _panelCampaign;
        panelCampaign.world.Localization.TranslateStandard(gameObject);

        ButtonOK.interactable = false;
        m_sNewCampaignName = "";
        TMP_CampaignNameInput.text = "";
        TextInput_SetActiv();

        // Must run before CheckRequirements, which compares the name against this list.
        GetCampaignList();

        CheckRequirements();
    }

    private void TextInput_SetActiv()
    {
        TMP_CampaignNameInput.ActivateInputField();
        // Right after Init the text is empty, so the caret moves only when the field already holds
        // text.
        if (TMP_CampaignNameInput.text != "") TMP_CampaignNameInput.MoveToEndOfLine(false, true);
    }

    public void EditCampaignName()
    {
        // Assigning the text below can raise the field's change event again; if that event calls
        // this method, the flag makes the nested call return at once.
        if (bOnEdit) return;
        bOnEdit = true;
        m_sNewCampaignName = TMP_CampaignNameInput.text;

        m_sNewCampaignName = myFunctions.Functions.RemoveIllegalChars(m_sNewCampaignName);
        TMP_CampaignNameInput.text= m_sNewCampaignName;

        bOnEdit = false;
        CheckRequirements();
    }

    public void ButtonOKClick()
    {
        m_sNewCampaignName = TMP_CampaignNameInput.text;
        this.gameObject.SetActive(false);

        panelCampaign.CreateNewCampaign(m_sNewCampaignName, bAsGerman, m_AlliedNation);
    }

    public void ButtonCancelClick()
    {
        this.gameObject.SetActive(false);
    }

    public void SliderPlayAsChanged()
    {
        // The value is truncated to int: 0 means the Allied side, any other value means German.
        if ((int)SliderPlayAs.value == 0)
        {
            bAsGerman = false;
        }
        else
        {
            bAsGerman = true;
        }
    }

    public void SliderNation_vs_Nation_Changed()
    {
        if ((int)SliderNation_vs_Nation.value == 0)
        {
            m_AlliedNation = Types.Nationality.Russian;
            // Trim removes the leading space, so the text passed for translation is Russian.
            Text_NotGermanNation.text = panelCampaign.world.Localization.Translate(panelCampaign.world.gameObject, Types.Translation_Type.Label_Text, " Russian".Trim());
            AlliedVictoryPointSymbol.sprite = RussianSymbol;
        }
        else
        {
            m_AlliedNation = Types.Nationality.American;
            Text_NotGermanNation.text = panelCampaign.world.Localization.Translate(panelCampaign.world.gameObject, Types.Translation_Type.Label_Text, " American".Trim());
            AlliedVictoryPointSymbol.sprite = AmericanSymbol;
        }
    }

    public void CheckRequirements()
    {
        bool bRequ = true;
        // bCheckName_Exists also returns true for a blank name, which would show the warning here;
        // the blank check below hides it again and only disables OK.
        if (bCheckName_Exists(m_sNewCampaignName))
        {
            PanelWarningFileExists.SetActive(true);
            bRequ = false;
        }
        else
        {
            PanelWarningFileExists.SetActive(false);
        }

        if (m_sNewCampaignName.Trim() == "")
        {
            bRequ = false;
            PanelWarningFileExists.SetActive(false);
        }

        ButtonOK.interactable = bRequ;
    }

    private void GetCampaignList()
    {
        m_sAllCampaignFile.Clear();
        DirectoryInfo dir = new DirectoryInfo(myFunctions.Functions.MakePathToCampaign());
        FileInfo[] info = dir.GetFiles("*.camp");
        for (int j = 0; j < info.Length; j++)
        {
            // Replace removes the extension; for example, Winter.camp becomes Winter.
            m_sAllCampaignFile.Add(info[j].Name.Replace(".camp", ""));
        }
    }

    private bool bCheckName_Exists(string sName)
    {
        // A blank name counts as existing, so it is always rejected.
        if (sName.Trim()== "") return true;
        foreach (string g in m_sAllCampaignFile)
        {
            // Exact, case-sensitive comparison with the trimmed name: Winter with a trailing space
            // matches Winter.camp, but winter does not.
            if (g == sName.Trim())
            {
                return true;
            }
        }
        return false;
    }
}
