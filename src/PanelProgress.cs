/*
 * Drives a loading panel with a title, a caption, a subtitle and a fill image whose fillAmount
 * runs from 0 to 1. SetTitel records how many main steps there are, and SetValue turns a step
 * index into a fill. SetSubValueMaximum and the SetSubValue coroutine move the fill forward in
 * small increments between steps, so SetValue must run first to supply fOneStep.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelProgress : MonoBehaviour
{
    public TMP_Text TopTitelText;
    public TMP_Text ProgressText;
    public TMP_Text SubTitelText;
    string sText;
    public Image LoadingProgress;
    int nMaxSteps;
    float fOneStep, fOneSubStep;
    float fStartSubValue;
    bool bUpDateSubValue = false;
    float fSubValueFillAmount;
    /// <summary>
    /// Set by SetTheText and cleared by SetValue, so the caption is written at most once per main
    /// step.
    /// </summary>
    bool bSet = false;
    public void SetTitel(string sTitel, string sFilename, int _nMaxSteps)
    {
        TopTitelText.text = sTitel;
        nMaxSteps = _nMaxSteps;
        ProgressText.text = sFilename;
        LoadingProgress.fillAmount = 0;
    }
    public void SetSubTitel(string sSubTitel)
    {
        SubTitelText.text = sSubTitel;
    }
    public void SetSubValueMaximum(int  nMax)
    {
        fSubValueFillAmount = LoadingProgress.fillAmount;
        // With fOneStep 0.25 and nMax 50, each sub step adds 0.25 / 50 * 0.01 = 0.00005 to the
        // fill.
        fOneSubStep = (fOneStep / nMax) * 0.01f;
        bUpDateSubValue = true;
        Debug.Log(LoadingProgress.fillAmount.ToString() + " Start " + SubTitelText.text + " " + nMax.ToString() + " " + fOneSubStep.ToString("F5"));
    }
    public IEnumerator SetSubValue(int nOf)
    {
        fSubValueFillAmount += fOneSubStep;
        LoadingProgress.fillAmount = fSubValueFillAmount;

        yield return new WaitForSeconds(0.001f);
    }
    public void SetValue(int nOf)
    {
        bUpDateSubValue = false;
        bSet = false;
        LoadingProgress.enabled = true;
        // 100 / nMaxSteps / 100 reduces to 1 / nMaxSteps; with 4 steps and nOf 3 the fill is 0.25
        // * 3 = 0.75.
        fOneStep = 100.0f / nMaxSteps;
        fOneStep  = fOneStep / 100.0f;
        LoadingProgress.fillAmount = fOneStep * nOf;
    }
    public void SetTitelPercent(string sTitel, string sFilename)
    {
        TopTitelText.text = sTitel;
        SubTitelText.enabled = true;
        SubTitelText.text = sFilename;
        LoadingProgress.enabled = true;
        ProgressText.text = "0 %";
        LoadingProgress.fillAmount = 0;

    }

    public void SetPercent(float nOf)
    {
        // nOf is a fraction, so 0.25 shows "25 %" and fills a quarter of the bar.
        ProgressText.text = (nOf * 100.0f).ToString() + " %";
        LoadingProgress.fillAmount = nOf;
    }

    public IEnumerator SetTheText(string s)
    {
        if (bSet == false)
        {
            ProgressText.text = s;
            Debug.Log("Set " + s);
            bSet = true;
            yield return new WaitForSeconds(0.1f);
        }
        yield return true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
