/*
 * Drives a loading bar with a title and a subtitle. SetTitel stores the step count and empties the
 * bar, and SetValue jumps the fill to a whole step. SetSubValueMaximum followed by repeated
 * SetSubValue runs creeps the fill forward in small increments. SetValue must run before sub-steps
 * are set up, because it computes fOneStep.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

using TMPro;

public class PanelConfirm : MonoBehaviour
{

    public TMP_Text ProgressText;
    public TMP_Text SubTitelText;
    string sText;
    public Image LoadingProgress;

    int nMaxSteps;
    float fOneStep;
    float fOneSubStep;
    float fStartSubValue;


    bool bUpDateSubValue;
    float fSubValueFillAmount;


    bool bSet;

    public void SetTitel(string sTitel, int _nMaxSteps)
    {
        this.nMaxSteps = _nMaxSteps;
        ProgressText.text = sTitel;
        LoadingProgress.fillAmount = 0;
    }
    public void SetSubTitel(string sTitel)
    {
        SubTitelText.text = sTitel;
    }

    public void SetSubValueMaximum(int nMax)
    {
        fSubValueFillAmount = LoadingProgress.fillAmount;

        // Each sub-step is a hundredth of fOneStep/nMax. For example, 4 steps give fOneStep 0.25,
        // and nMax 5 gives 0.25/5*0.01 = 0.0005 per SetSubValue call.
        fOneSubStep = fOneStep / nMax * 0.01f;

        bUpDateSubValue = true;

        Debug.Log (LoadingProgress.fillAmount.ToString()+ " Start "+ SubTitelText.text + " " + nMax.ToString()+ " "+ fOneSubStep.ToString("F5"));
    }

    public IEnumerator SetSubValue(int nOf)
    {
        fSubValueFillAmount = fSubValueFillAmount + fOneSubStep;
        LoadingProgress.fillAmount = fSubValueFillAmount;
        yield return new WaitForSeconds(0.001f);
    }

    public void SetValue(int nOf)
    {

        bUpDateSubValue = false;
        bSet = false;

        LoadingProgress.enabled = true;

        // fOneStep is the fill fraction of one step: 100/nMaxSteps, then divided by 100. With 4
        // steps this is 0.25, so nOf 2 fills half the bar.
        fOneStep = 100f / nMaxSteps;

        fOneStep = fOneStep / 100;

        Debug.Log(fOneStep.ToString() + " " + nMaxSteps.ToString() + " " + nOf.ToString());

        LoadingProgress.fillAmount = fOneStep * nOf;
    }

    public IEnumerator SetTheText(string s)
    {
        if (!bSet)
        {

            // The text is written only once, until the next SetValue clears bSet.
            ProgressText.text = s;

            Debug.Log("Set " + s);
            bSet = true;
            yield return new WaitForSeconds(0.1f);
        }
        yield return true;
    }

     void Update()
     {
     }

}
