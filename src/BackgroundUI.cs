/*
 * Plays the scenario intro and closing transitions by resizing a mask over the screen, driven each
 * frame by Update as a small state machine. Open resets the state, sizes both text fields for
 * their final strings and shrinks the mask. Update then types the location one character at a time
 * with a sound per character, then the date. It holds, fades both texts, and grows the mask past
 * the screen before calling PanelAdvisor.Init. Close sets the mask to screen size and Update
 * shrinks it. init must run first, since it records the screen size both transitions scale by.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundUI : MonoBehaviour
{
    public AudioSource AudioSource;
    public GameObject PanelBackgroundFade;
    public Image CenterImage;

    public TMP_Text TMP_Scenario_Date;
    public TMP_Text TMP_Scenario_Location;
    public RectTransform rect_MaskImage;
    public RectTransform rect_CutOutMaskUI;

    /// <summary>
    /// False from Open or Close until Update finishes that transition; init sets it true, so Update
    /// does nothing until a transition starts.
    /// </summary>
    public bool bDone => m_bDone;
    bool m_bDone = true;
    bool m_bOpening = false;
    bool m_bOpeningStartDone = false;
    bool m_bOpeningFadeStarted = false;
    bool m_bOpClosing = false;
    /// <summary>
    /// Each second the mask changes by fSpeed times the screen size divided by size_x and size_y.
    /// </summary>
    public int fSpeed = 130;
    /// <summary>
    /// Seconds left in the hold after both texts are typed; Open sets it to 4 and the fades begin
    /// once it drops below 3.
    /// </summary>
    float m_fOpeneningStartTime = 3;
    Vector2 ScreenSize;
    /// <summary>
    /// m_fCharSetTime counts down from this before each typed character.
    /// </summary>
    const float m_fCharSetTimeFixed = 0.15f;
    float m_fCharSetTime = m_fCharSetTimeFixed;
    float size_x = 70; // For Cut out Mask size, in pixel per unit, Asset->Import Settings->Pixels Per Unit SpriteObject
    float size_y = 100; // For Cut out Mask size, in pixel per unit, Asset->Import Settings->Pixels Per Unit SpriteObject

    string m_sDate = "";
    string m_sScenarioLoaction = "";
    World m_World;
    int nDateCharsSet = 0;
    bool bAllDateCharsSet = false;
    int nLocationCharsSet = 0;
    bool bAllLocationCharsSet = false;
    string sSetDate;

    /// <summary>
    /// True while either transition flag is set; Update clears both in the same frame that sets
    /// bDone.
    /// </summary>
    public bool bIsWorking()
    {
        return m_bOpClosing || m_bOpening;
    }
    public void init(World _world)
    {
        m_World = _world;
        ScreenSize = new Vector2(Screen.width, Screen.height);
        m_World.Localization.CheckAsianFont(TMP_Scenario_Date);
        m_World.Localization.CheckAsianFont(TMP_Scenario_Location);
        m_bDone = true;
        PanelBackgroundFade.SetActive(false);
    }
    /// <summary>
    /// Makes the cut-out mask 500 larger than the screen in each dimension and starts the inner
    /// mask at the size captured in init, which Update then shrinks.
    /// </summary>
    public void Close()
    {
        CenterImage.enabled = false;
        TMP_Scenario_Date.gameObject.SetActive(false);
        m_bDone = false;
        PanelBackgroundFade.SetActive(true);
        rect_CutOutMaskUI.sizeDelta = new Vector2(Screen.width + 500, Screen.height + 500);
        rect_MaskImage.sizeDelta = ScreenSize;
        m_bOpClosing = true;
    }
    public void Open(string _sScenarioDate, string _sScenarioLoaction)
    {
        m_sDate = _sScenarioDate;
        m_sScenarioLoaction = _sScenarioLoaction;
        nDateCharsSet = 0;
        bAllDateCharsSet = false;
        nLocationCharsSet = 0;
        bAllLocationCharsSet = false;

        m_bDone = false;
        PanelBackgroundFade.SetActive(true);
        rect_CutOutMaskUI.sizeDelta = new Vector2(Screen.width + 500, Screen.height + 500);
        // The mask starts small: on a 1920x1080 screen it is about 27.4 by 10.8, and the growth
        // phase ends only when it exceeds 2920 by 2080.
        rect_MaskImage.sizeDelta = new Vector2(ScreenSize.x / size_x, ScreenSize.y / size_y); ;
        m_bOpening = true;
        CenterImage.enabled = true;
        m_bOpeningStartDone = false;
        m_bOpeningFadeStarted = false;
        m_fOpeneningStartTime = 4f;
        m_fCharSetTime = m_fCharSetTimeFixed;

        // Both texts are sized for their full strings now and then emptied, so the typing in
        // Update fills a rectangle that already fits the finished text.
        prepareDateText(TMP_Scenario_Date, m_sDate);
        prepareDateText(TMP_Scenario_Location, m_sScenarioLoaction);
    }
    void Update()
    {
        if (m_bDone == false)
        {
            if (m_bOpening)
            {
                if (m_bOpeningStartDone == false)
                {
                    // The location is typed first. The call after its last character returns true,
                    // which stops the sound and leaves the timer negative, so the first date
                    // character appears in that same frame.
                    if (bAllLocationCharsSet == false)
                    {
                        m_fCharSetTime -= Time.deltaTime;
                        if (m_fCharSetTime < 0)
                        {
                            bAllLocationCharsSet = SetOnChar(TMP_Scenario_Location, ref nLocationCharsSet, m_sScenarioLoaction);
                            if (bAllLocationCharsSet == false)
                            {
                                m_fCharSetTime = m_fCharSetTimeFixed;
                            }
                        }
                    }
                    if (bAllDateCharsSet == false && bAllLocationCharsSet == true)
                    {
                        m_fCharSetTime -= Time.deltaTime;
                        if (m_fCharSetTime < 0)
                        {
                            bAllDateCharsSet = SetOnChar(TMP_Scenario_Date, ref nDateCharsSet, m_sDate);
                            if (bAllDateCharsSet == false)
                            {
                                m_fCharSetTime = m_fCharSetTimeFixed;
                            }
                        }
                    }
                    // Hold phase: with the timer at 4, the fades start after 1 s and the 2.5 s
                    // location fade ends at 3.5 s, before the center image is hidden at 4 s and
                    // the mask starts growing.
                    if (bAllDateCharsSet == true && bAllLocationCharsSet == true)
                    {
                        m_fOpeneningStartTime -= Time.deltaTime;
                        if (m_fOpeneningStartTime < 0)
                        {
                            m_bOpeningStartDone = true;
                            CenterImage.enabled = false;
                        }

                        if (m_bOpeningFadeStarted == false)
                        {
                            if (m_fOpeneningStartTime < 3f)
                            {
                                m_bOpeningFadeStarted = true;
                                StartCoroutine(FadeAlphaToZero(TMP_Scenario_Location, 2.5f));
                                StartCoroutine(FadeAlphaToZero(TMP_Scenario_Date, 1.5f));
                            }
                        }
                    }
                }
                else if (rect_MaskImage.sizeDelta.x < ScreenSize.x + 1000 || rect_MaskImage.sizeDelta.y < ScreenSize.y + 1000)
                {
                    // Both axes grow in proportion to the screen and growth continues while either
                    // is short: with fSpeed 130 on 1920x1080 the width grows about 3566 per second
                    // and finishes in about 0.8 s, the height 1404 per second in about 1.5 s.
                    float xxS = Time.deltaTime * fSpeed * ScreenSize.x / size_x;
                    float yyS = Time.deltaTime * fSpeed * ScreenSize.y / size_y;
                    Vector2 v2S = new Vector2(xxS, yyS);
                    rect_MaskImage.sizeDelta += v2S;
                }
                else
                {
                    // The advisor panel is initialised only after the mask has fully grown.
                    m_bDone = true;
                    m_World.GameUI.PanelAdvisor.Init(m_World);
                }
            }
            else if (m_bOpClosing)
            {
                // Closing shrinks at the same rate opening grows and ends once the width is 1 or
                // less, whatever the height.
                if (rect_MaskImage.sizeDelta.x > 1f)
                {
                    float xxS = Time.deltaTime * fSpeed * ScreenSize.x / size_x;
                    float yyS = Time.deltaTime * fSpeed * ScreenSize.y / size_y;
                    Vector2 v2S = new Vector2(xxS, yyS);
                    rect_MaskImage.sizeDelta -= v2S;
                }
                else
                {
                    m_bDone = true;
                }
            }
            // Shared cleanup for both transitions: clears every phase flag so the next Open or
            // Close starts from a known state, and hides the fade panel and the date text.
            if (m_bDone == true)
            {
                m_bOpeningStartDone = false;
                m_bOpClosing = false;
                m_bOpening = false;
                PanelBackgroundFade.SetActive(false);
                TMP_Scenario_Date.gameObject.SetActive(false);
            }
        }
    } // Update

    /// <summary>
    /// Measures a single X, then the full string, with forced mesh updates, resizing the rect to
    /// textBounds each time, so the rect ends sized to the whole string; the text is then cleared
    /// and set to white for typing.
    /// </summary>
    void prepareDateText(TMP_Text TMP_text, string sText)
    {
        TMP_text.gameObject.SetActive(true);
        TMP_text.color = Color.black;
        TMP_text.text = "X";
        TMP_text.ForceMeshUpdate(true, true);
        Bounds B = TMP_text.textBounds;
        TMP_text.rectTransform.sizeDelta = new Vector2(B.size.x, B.size.y);
        TMP_text.text = sText;
        TMP_text.UpdateVertexData();
        TMP_text.ForceMeshUpdate(true, true);
        Bounds B2 = TMP_text.textBounds;
        TMP_text.rectTransform.sizeDelta = new Vector2(B2.size.x, B2.size.y);

        TMP_text.text = "";
        TMP_text.color = Color.white;
    }
    /// <summary>
    /// Appends the next character of sText, plays the typing sound and returns false; once
    /// nCharsSet reaches the length it stops the sound and returns true, which for an empty string
    /// happens on the first call.
    /// </summary>
    bool SetOnChar(TMP_Text TMP_text, ref int nCharsSet, string sText)
    {
        if (nCharsSet >= sText.Length)
        {
            AudioSource.Stop();
            return true;
        }
        string sChar = sText.Substring(nCharsSet, 1);
        AudioSource.Play();
        TMP_text.text += sChar;
        nCharsSet++;
        return false;
    } // SetOnChar
    /// <summary>
    /// Lerps the text's alpha from its current value to zero over duration seconds, one step per
    /// frame; Color.Lerp clamps the fraction, so the frame where time passes duration lands on
    /// zero.
    /// </summary>
    IEnumerator FadeAlphaToZero(TMP_Text TMP_text, float duration)
    {
        Color startColor = TMP_text.color;
        Color endColor = new Color(startColor.r, startColor.g, startColor.b, 0f);

        float time = 0f;

        while (time < duration)
        {
            time += Time.deltaTime;

            TMP_text.color = Color.Lerp(startColor, endColor, time / duration);

            yield return null;
        }
    }
}
