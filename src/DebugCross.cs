/*
 * Drives a debug marker made of a cross sprite whose color signals a state, a text label, and six
 * triangles, one per hex side. Awake colors the cross yellow and then hides the cross and the
 * triangles. The Show variants turn the cross back on and set its color. The setInfoText overloads
 * activate the label and color it, and the DebugColor overload also recolors the cross.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class DebugCross : MonoBehaviour
{
    public Camera m_Camera;
    public TMP_Text InfoText;
    public TMP_Text InfoTextBlack;
    public SpriteRenderer CrossSpriteRenderer;
    public Material Level0;
    public Material Level1;
    public Material Level2;
    public Transform Cross;
    public GameObject Qube;
    public List<SpriteRenderer> HexSideTriangles = new List<SpriteRenderer>();


    private void Awake()
    {
        this.CrossSpriteRenderer.color = Color.yellow;
        Hide();
    }

    public void showHexSideTriangles(Hex h)
    {
        // Indexes 0 to 5 are the six hex sides, so HexSideTriangles needs at least six entries.
        // This method only turns triangles on, so sides lit for an earlier hex stay lit until
        // hideHexSideTriangles runs.
        for (int i = 0; i < 6; i++)
        {
            // A side lights only when bIsWallHedgeBocageHexSide(i) holds and the hex also has
            // bIsProtective_AI_HexSides set. If that flag is false, no side lights.
            if (h.bIsWallHedgeBocageHexSide(i) && h.bIsProtective_AI_HexSides) HexSideTriangles[i].enabled = true;
        }
    }

    public void hideHexSideTriangles()
    {

        for (int i = 0; i < 6; i++)
        {
            HexSideTriangles[i].enabled = false;


        }

    }


    public void setInfoTextBlack(string s)
    {
        InfoTextBlack.text = s;

    }


    public void setInfoText(string sText)
    {
        InfoText.gameObject.SetActive(true);
        InfoText.color = Color.black;
        InfoText.text = sText;
    }

    public void setInfoText(string sText, Color c)
    {
        InfoText.gameObject.SetActive(true);
        InfoText.text = sText;
        InfoText.color = c;
    }

    public void hideInfoText()
    {
        InfoText.gameObject.SetActive(false);
    }

    public enum DebugColor
    {
        Black = 1,
        Red = 2,
        Green = 3
    }

    /// <summary>
    /// Recolors the cross but does not enable its renderer. A value outside the three enum members
    /// sets the text but leaves both colors as they were.
    /// </summary>
    public void setInfoText(string sText, DebugColor c)
    {
        InfoText.gameObject.SetActive(true);
        InfoText.text = sText;
        switch (c)
        {
            case DebugColor.Black:
                CrossSpriteRenderer.color = Color.black;
                InfoText.color = Color.black;
                break;
            case DebugColor.Red:
                CrossSpriteRenderer.color = Color.red;
                InfoText.color = Color.red;
                break;
            case DebugColor.Green:
                CrossSpriteRenderer.color = Color.green;
                InfoText.color = Color.green;
                break;
        }
    }

    /// <summary>
    /// Does not touch the label. Any value other than the three members does nothing.
    /// </summary>
    public void Show(DebugColor c)
    {
        switch (c)
        {
            case DebugColor.Black:
                ShowBlack();
                break;
            case DebugColor.Red:
                ShowRed();
                break;
            case DebugColor.Green:
                ShowGreen();
                break;
        }
    }

    public void Show()
    {
        CrossSpriteRenderer.enabled = true;
        InfoText.gameObject.SetActive(true);
    }


    /// <summary>
    /// Leaves InfoText active; hideInfoText is what turns the label off.
    /// </summary>
    public void Hide()
    {
        CrossSpriteRenderer.enabled = false;
        hideHexSideTriangles();
    }

    public void ShowRed()
    {
        CrossSpriteRenderer.enabled = true;
        this.CrossSpriteRenderer.color = Color.red;
    }

    public void ShowYellow()
    {
        CrossSpriteRenderer.enabled = true;
        this.CrossSpriteRenderer.color = Color.yellow;
    }

    public void ShowGreen()
    {
        CrossSpriteRenderer.enabled = true;
        this.CrossSpriteRenderer.color = Color.green;
    }

    public void ShowBlack()
    {
        CrossSpriteRenderer.enabled = true;
        this.CrossSpriteRenderer.color = Color.black;
    }
    public void ShowMagenta()
    {
        CrossSpriteRenderer.enabled = true;
        this.CrossSpriteRenderer.color = Color.magenta;
    }

    public void Show(Color c)
    {
        CrossSpriteRenderer.enabled = true;
        this.CrossSpriteRenderer.color = c;
    }
}
