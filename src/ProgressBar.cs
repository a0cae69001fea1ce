/*
 * Drives a filled Image as a bar of remaining steps. SetMaximum stores the step count and resets
 * the fill, then each SetProgress call fills the image to the fraction of steps not yet done. The
 * fill is raised only when that remainder exceeds the highest value seen since the last
 * SetMaximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour {

    public Image ProgressImage;

    private int nMaxSteps;
    private int nCurrentSteps;
    private int nOldCurrentSteps;

    private float fOnePercent;
    private float fMaximum = 1.0f;
    private float foneStep = 1.0f;

    public void SetToZero()
    {
        ProgressImage.fillAmount = 0;
    }
    public void SetMaximum(int _nMaxSteps)
    {
        nMaxSteps = _nMaxSteps;
        // -1 lets the first positive remainder always pass the growth check in SetProgress.
        nOldCurrentSteps = -1;
        fOnePercent = (1f / nMaxSteps);
        ProgressImage.fillAmount = 0;
        nCurrentSteps = 0;
    }

    public void SetProgress(int nProgress)
    {
        if (nProgress == nMaxSteps)
        {
            ProgressImage.fillAmount = 0;
            return;
        }

        // Worked example: with 10 steps, progress 3 gives 7 remaining and fill 0.1 × 7 = 0.7. A
        // later progress of 5 gives 5, which is not above 7, so the fill stays at 0.7.
        nCurrentSteps = nMaxSteps - nProgress; 

        if(nCurrentSteps > 0 && fOnePercent > 0)
        {
            float f1 = fOnePercent * nCurrentSteps;

            if (nCurrentSteps > nOldCurrentSteps)
            {
                nOldCurrentSteps = nCurrentSteps;
                ProgressImage.fillAmount = f1;
            }
        }
        else
        {
            ProgressImage.fillAmount = 0;
        }
    }
}
