/*
 * LocalizationItem ties one piece of source text to an optional TextMeshPro or legacy Text
 * component and an optional translation. It can push that translation onto the component and
 * restore the source text later. It also writes itself out as a semicolon-separated line, with
 * line breaks replaced by a token. ScenarioLocalization holds one scenario's text fields, checks
 * them for blanks, and joins them into one block.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LocalizationItem
{
    /// <summary>
    /// Token that stands for a line break in the semicolon-separated lines; translate turns it back
    /// into Environment.NewLine before display.
    /// </summary>
    public const string sNewLIneReplace = "§$";
    public string sObjectname;
    public string sText;
    /// <summary>
    /// Source text with each \r\n, \r or \n replaced by the token, worked out once in every
    /// constructor and shared by sKey and sCSVLine.
    /// </summary>
    string m_sCSVText;
    public string sType;
    Types.Translation_Type translation_Type;
    bool bIsLong = false;

    TMP_Text TMP_Text;
    Text tText;


    /// <summary>
    /// Set only by the TextMeshPro constructor, so ResetToEnglish can undo SetToAsianFont.
    /// </summary>
    TMP_FontAsset OriginalFont;

    /// <summary>
    /// Joins up to three ancestor names, nearest first, with dots, for example "Row.List.Canvas";
    /// returns an empty string when neither component is set.
    /// </summary>
    public string sParent
    {
        get
        {
            string s = "";
            if (TMP_Text != null)
            {
                s = TMP_Text.transform.parent.gameObject.name;
                if (TMP_Text.transform.parent.parent != null)
                {
                    s = s + "." + TMP_Text.transform.parent.parent.gameObject.name;
                    if (TMP_Text.transform.parent.parent.parent != null)
                    {
                        s = s + "." + TMP_Text.transform.parent.parent.parent.gameObject.name;
                    }
                }
            }
            else
            if (tText != null)
            {
                s = tText.transform.parent.gameObject.name;
                if (tText.transform.parent.parent != null)
                {
                    s = s + "." + tText.transform.parent.parent.gameObject.name;
                    if (tText.transform.parent.parent.parent != null)
                    {
                        s = s + "." + tText.transform.parent.parent.parent.gameObject.name;
                    }
                }
            }
             return s;
        }
    }

    bool m_bHasTranslation = false;
    public bool bHasTranslation
    {
        get
        {
            return m_bHasTranslation;
        }
    }

    /// <summary>
    /// Clears the translation state and puts sText back on whichever component exists; only the
    /// TextMeshPro path also restores the font.
    /// </summary>
    public void ResetToEnglish()
    {
        m_bHasTranslation = false;
        m_sTranslatedValue = "";
        if (TMP_Text != null)
        {
            TMP_Text.text = sText;
            TMP_Text.font = OriginalFont;
        }
        else
        if (tText != null)
        {
            tText.text = sText;
        }
    }
    public void SetToAsianFont(TMP_FontAsset ChineseFont)
    {
        if (TMP_Text != null)
        {
            TMP_Text.font = ChineseFont;
        }
    }

    string m_sTranslatedValue = "";
    /// <summary>
    /// Falls back to the source text whenever no translation is flagged.
    /// </summary>
    public string sTranslatedValue
    {
        get
        {
            if (m_bHasTranslation == true)
            {
                return m_sTranslatedValue;
            }
            else
            {
                return sText;
            }
        }
    }

    /// <summary>
    /// Stores the value without touching any component and without decoding the token; empty or
    /// whitespace-only input clears the flag but leaves m_sTranslatedValue as it was, and sCSVLine
    /// still writes that value out.
    /// </summary>
    public void setTranslation(string s)
    {
        if (s != "" && s.Trim() != "")
        {
            m_sTranslatedValue = s;
            m_bHasTranslation = true;
        }
        else
        {
            m_bHasTranslation = false;
        }
    }
    /// <summary>
    /// An empty translation changes nothing, not even the flag. Unlike setTranslation,
    /// whitespace-only text is accepted and shown.
    /// </summary>
    public void translate(string _sEnglishValue, string _sTranslatedValue)
    {
        if (_sTranslatedValue != "")
        {
            m_bHasTranslation = true;
            m_sTranslatedValue = _sTranslatedValue.Replace(sNewLIneReplace, Environment.NewLine);
            if (TMP_Text != null)
            {
                TMP_Text.text = m_sTranslatedValue;
            }
            else
            if (tText != null)
            {
                tText.text = m_sTranslatedValue;
            }
        }
    }
    public LocalizationItem(string _sObjectname, Types.Translation_Type _translation_Type, string _sText, TMPro.TMP_Text _TMP_ButtonText)
    {
        TMP_Text = _TMP_ButtonText;
        // The font is read at once, so the component passed in must not be null.
        OriginalFont = TMP_Text.font;
        sObjectname = _sObjectname;
        translation_Type = _translation_Type;
        sType = _translation_Type.ToString();
        sText = _sText;

        // Length above 50 sets the flag: 51 characters does, exactly 50 does not.
        if (sText.Length > 50)
        {
            bIsLong = true;
        }
        // The pattern tries \r\n before a lone \r or \n, so "a\r\nb" becomes "a§$b" with one
        // token, not two.
        m_sCSVText = System.Text.RegularExpressions.Regex.Replace(sText, @"\r\n?|\n", sNewLIneReplace);
    }
    public LocalizationItem(string _sObjectname, Types.Translation_Type _translation_Type, string _sText, Text _tText)
    {
        tText = _tText;

        sObjectname = _sObjectname;
        translation_Type = _translation_Type;
        sType = _translation_Type.ToString();
        sText = _sText;

        if (sText.Length > 50)
        {
            bIsLong = true;
        }
        m_sCSVText = System.Text.RegularExpressions.Regex.Replace(sText, @"\r\n?|\n", sNewLIneReplace);
    }

    public LocalizationItem(string _sObjectname, Types.Translation_Type _translation_Type, string _sText)
    {
        sObjectname = _sObjectname;
        translation_Type = _translation_Type;
        sType = _translation_Type.ToString();
        sText = _sText;

        if (sText.Length > 50)
        {
            bIsLong = true;
        }
        m_sCSVText = System.Text.RegularExpressions.Regex.Replace(sText, @"\r\n?|\n", sNewLIneReplace);
    }

    /// <summary>
    /// Object name, enum type name and encoded source text, each ended by ';'. This identifies the
    /// item without its translation.
    /// </summary>
    public string sKey
    {
        get
        {
            string s = sObjectname + ";"
                + sType + ";"
                + m_sCSVText + ";";
            return s;
        }
    }


    /// <summary>
    /// Same fields as sKey plus the encoded translation, left empty when m_sTranslatedValue is
    /// empty. The flag is not consulted.
    /// </summary>
    public string sCSVLine
    {
        get
        {
            string sT = "";
            if (m_sTranslatedValue != "")
            {
                sT = System.Text.RegularExpressions.Regex.Replace(m_sTranslatedValue, @"\r\n?|\n", sNewLIneReplace);
            }
            string s = sObjectname + ";"
                + sType + ";"
                + m_sCSVText + ";"
                + sT + ";";

            return s;
        }
    }
}
public class ScenarioLocalization 
{
    public string sScenarioName = "";
    public string sDescription = "";
    public string sAftermath = "";
    public string sLocation = "";
    public string sAdvisorText = "";
    /// <summary>
    /// Only description and aftermath go through PlaceTextEnds; the other fields are stored as
    /// given.
    /// </summary>
    public ScenarioLocalization(string _sScenarioName, string _sDescription, string _sAftermath, string _sLocation, string _sAdvisorText)
    {
        sScenarioName = _sScenarioName;
        sDescription = myFunctions.Functions.PlaceTextEnds(_sDescription);
        sAftermath = myFunctions.Functions.PlaceTextEnds(_sAftermath);
        sLocation = _sLocation;
        sAdvisorText = _sAdvisorText;
    }
    /// <summary>
    /// Checks every field instead of stopping at the first blank one. Blank location, description
    /// or aftermath are filled with a placeholder, so a second call reports false only for a blank
    /// name.
    /// </summary>
    public bool bCheck()
    {
        bool bAllGood = true;
        if (sScenarioName.Trim() == ""){ bAllGood = false;}
        if (sLocation.Trim() == "") { bAllGood = false; sLocation = " no Location"; }
        if (sDescription.Trim() == "") { bAllGood = false; sDescription = " no Description"; }
        if (sAftermath.Trim() == "") { bAllGood = false; sAftermath = " no Aftermath"; }
        return bAllGood;
    }
    /// <summary>
    /// Same as bCheck, with advisor text also required and filled with a placeholder when blank.
    /// </summary>
    public bool bCheckAdvisor()
    {
        bool bAllGood = true;
        if (sScenarioName.Trim() == ""){ bAllGood = false;}
        if (sLocation.Trim() == "") { bAllGood = false; sLocation = " no Location"; }
        if (sDescription.Trim() == "") { bAllGood = false; sDescription = " no Description"; }
        if (sAftermath.Trim() == "") { bAllGood = false; sAftermath = " no Aftermath"; }
        if (sAdvisorText.Trim() == "") { bAllGood = false; sAdvisorText = " no AdvisorText"; }
        return bAllGood;
    }
    public string sName
    {
        get
        {
            // Advisor text is left out; the four fields are separated by line breaks.
            string sT = sScenarioName + Environment.NewLine + sLocation + Environment.NewLine + sDescription + Environment.NewLine + sAftermath;
            return sT;
        }
    }
}
