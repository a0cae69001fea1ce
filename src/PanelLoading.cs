/*
 * Drives a loading screen in one of three modes, chosen in Awake from m_SceneName. A real scene
 * name loads that scene asynchronously and shows its progress. "Calc" only sets the label. An
 * empty name runs a closing bar that fills step by step and then quits the application. In the
 * scene and closing modes the canvas scale is first taken from the saved "UI_Size" preference.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelLoading : MonoBehaviour
{
    public string m_SceneName = "main";

    string sLoadingProgressPercent = "Loading ";

    bool bStartedLoadingScene;
    bool bStartedEndScene;

    public Text LoadingText;
    public Image LoadingProgress;
    public CanvasScaler CanvasScaler;

    float fEndScreanSpeed = 0.01f;
    float fEndScreanTime;

    public void SetSceneToLoad(string _SceneName)
    {
        m_SceneName = _SceneName;
    }

    /// <summary>
    /// The CanvasScaler is taken from the parent. Without a saved "UI_Size" the scale is reset to
    /// 1.0, and without a scaler nothing changes.
    /// </summary>
    void AdjustUISize()
    {
        CanvasScaler = transform.parent.GetComponent<CanvasScaler>();
        if (CanvasScaler != null)
        {
            if (!PlayerPrefs.HasKey("UI_Size"))
            {
                CanvasScaler.scaleFactor = 1.0f;
            }
            else
            {
                float UI_Size = PlayerPrefs.GetFloat("UI_Size");
                CanvasScaler.scaleFactor = UI_Size;
            }
            return;
        }
    }

    void Awake()
    {
        if (m_SceneName != "")
        {
            if (m_SceneName != "Calc")
            {
                bStartedLoadingScene = true;
                AdjustUISize();
            }
            else
            {
                sLoadingProgressPercent = "Calculation";
            }
        }
        else
        {
            fEndScreanTime = fEndScreanSpeed;
            bStartedEndScene = true;
            AdjustUISize();
        }
        LoadingProgress.fillAmount = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
        // The flag is cleared before the coroutine starts, so the scene load begins only once.
        if (bStartedLoadingScene)
        {
            this.bStartedLoadingScene = false;
            StartCoroutine(DisplayLoading(m_SceneName));
        }
        else if (bStartedEndScene)
        {
            // At most one 0.01 fill step is added per frame, and only after 0.01 s has passed. The
            // bar therefore needs at least 100 steps, about one second, before QuitGame is called.
            fEndScreanTime = fEndScreanTime - Time.deltaTime;
            if (fEndScreanTime < 0)
            {
                fEndScreanTime = fEndScreanSpeed;
                LoadingProgress.fillAmount += 0.01f;
                if (LoadingProgress.fillAmount == 1.0f)
                {
                    QuitGame();
                }
            }
        }

        LoadingText.text = "Loading " + sLoadingProgressPercent;

    }

    /// <summary>
    /// Progress is mirrored each frame into the bar and the label as a percentage with two
    /// decimals, for example 0.45 becomes "45.00 % ".
    /// </summary>
    IEnumerator DisplayLoading(string sceneName)
    {
        if (m_SceneName != "")
        {
            AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);

            while (!async.isDone)
            {
                sLoadingProgressPercent = (async.progress * 100).ToString("0.00") + " % ";
                LoadingProgress.fillAmount = async.progress;
                yield return null;
            }
        }
    }

    void QuitGame()
    {
        Application.Quit();
    }
}
