/*
 * Fits an orthographic camera to the current screen shape and offers helpers that express a
 * resolution as a whole-number aspect ratio. getAspectRatio reads the screen width and height,
 * shows them with the ratio in DebugText, then picks a camera x, y and orthographic size from a
 * descending list of ratio thresholds. The GetAspectRatio overloads and GetAspectRatioText share
 * one search for the smallest height multiple whose scaled width rounds to a whole number.
 * debugResolutions logs that result for a fixed set of common resolutions.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class MainCamera : MonoBehaviour
{
    /// <summary>
    /// Rebuilt by getAspectRatio and appended to by the debug overload of GetAspectRatio that takes
    /// two ints.
    /// </summary>
    [HideInInspector]
    public string ResolutionString = "";
    float aspectRatio;
    int oldWidth;
    int oldHeight;
    /// <summary>
    /// Both are written by getAspectRatio without a null check, so they must be assigned in the
    /// inspector first.
    /// </summary>
    public Camera OrtoCam;
    public Text DebugText;

    /// <summary>
    /// Records the starting screen size; getAspectRatio refreshes both values each time it runs.
    /// </summary>
    private void Start()
    {
        oldWidth = Screen.width;
        oldHeight = Screen.height;
    }

    private void Update()
    {
    }

    /// <summary>
    /// Thresholds are tested from widest down and the first one met wins; a ratio under 1.25 falls
    /// to the last branch. Example: 1440x900 gives exactly 1.6, so x 25.87, y 12.96 and size 7.7.
    /// </summary>
    public void getAspectRatio()
    {
        oldWidth = Screen.width;
        oldHeight = Screen.height;
        aspectRatio = (float)Screen.width / (float)Screen.height;
        ResolutionString = " " + Screen.width.ToString() + " x " + Screen.height.ToString() + "  " + aspectRatio.ToString();
        DebugText.text = ResolutionString;
        float orthoX = 0f;
        float orthoY = 0f;
        float orthoSize = 0f;
        if (aspectRatio >= 1.778646f)
        {
            orthoX = 25f;
            orthoY = 12.96f;
            orthoSize = 7.77f;
        }
        else if (aspectRatio >= 1.777778f)
        {
            orthoX = 25f;
            orthoY = 12.96f;
            orthoSize = 7.77f;
        }
        else if (aspectRatio >= 1.770833f)
        {
            orthoX = 25f;
            orthoY = 12.96f;
            orthoSize = 7.77f;
        }
        else if (aspectRatio >= 1.666667f)
        {
            orthoX = 25f;
            orthoY = 12.96f;
            orthoSize = 7.77f;
        }
        else if (aspectRatio >= 1.6f)
        {
            orthoX = 25.87f;
            orthoY = 12.96f;
            orthoSize = 7.7f;
        }
        else if (aspectRatio >= 1.5625f)
        {
            orthoX = 25.87f;
            orthoY = 12.96f;
            orthoSize = 7.7f;
        }
        else if (aspectRatio >= 1.4999f)
        {
            orthoX = 26.3f;
            orthoY = 12.96f;
            orthoSize = 7.7f;
        }
        else if (aspectRatio >= 1.333333f)
        {
            orthoX = 26.95f;
            orthoY = 12.96f;
            orthoSize = 7.8f;
        }
        else if (aspectRatio >= 1.3f)
        {
            orthoX = 26.95f;
            orthoY = 12.96f;
            orthoSize = 7.8f;
        }
        else if (aspectRatio >= 1.25f)
        {
            orthoX = 26.87f;
            orthoY = 13.2f;
            orthoSize = 8.2f;
        }
        else
        {
            orthoX = 26.87f;
            orthoY = 13.2f;
            orthoSize = 8.2f;
        }
        // Vector3 is a struct, so the position is copied, changed and assigned back; z keeps its
        // current value.
        Vector3 newCamPos = OrtoCam.transform.position;
        newCamPos.x = orthoX;
        newCamPos.y = orthoY;
        OrtoCam.transform.position = newCamPos;
        OrtoCam.orthographicSize = orthoSize;
    }

    public string GetAspectRatioText(int x, int y)
    {
        float aspectRatio = (float)x / (float)y;
        // The loop raises multiple until aspectRatio times multiple, rounded to two decimals,
        // equals its nearest integer. Example: 1280x720 gives 1.7777778, which first lands on 16.0
        // at multiple 9, so 16:9; 1024x768 stops at 3 for 4:3.
        int multiple = 0;

        while (Math.Round(aspectRatio * ++multiple, 2) != Mathf.RoundToInt(aspectRatio * multiple)) ;

        // Prints the width part without the two-decimal rounding that the Vector2 overloads apply.
        return " Aspect ratio is " + (aspectRatio * multiple).ToString() +
            ":" + multiple.ToString() + "\t (Resolution: " + x.ToString() + "x" + y.ToString() + ")\tRatio: " + aspectRatio.ToString() + Environment.NewLine;
    }


    public Vector2 GetAspectRatio(int x, int y)
    {
        float aspectRatio = (float)x / (float)y;
        int multiple = 0;

        while (Math.Round(aspectRatio * ++multiple, 2) != Mathf.RoundToInt(aspectRatio * multiple)) ;

        // Returns (width part rounded to two decimals, multiple), e.g. (16, 9) for 1280x720.
        return new Vector2((float)Math.Round(aspectRatio * multiple, 2), multiple);
    }

    /// <summary>
    /// Same search, taking width and height as the x and y of a Vector2.
    /// </summary>
    public Vector2 GetAspectRatio(Vector2 xy)
    {
        float aspectRatio = xy.x / xy.y;
        int multiple = 0;

        while (Math.Round(aspectRatio * ++multiple, 2) != Mathf.RoundToInt(aspectRatio * multiple)) ;

        return new Vector2((float)Math.Round(aspectRatio * multiple, 2), multiple);
    }

    public Vector2 GetAspectRatio(int x, int y, bool debug)
    {
        float aspectRatio = (float)x / (float)y;
        int multiple = 0;

        while (Math.Round(aspectRatio * ++multiple, 2) != Mathf.RoundToInt(aspectRatio * multiple)) ;
        // Appends the result to ResolutionString rather than logging it.
        if (debug)
        {
            ResolutionString += " Aspect ratio is " + (aspectRatio * multiple).ToString() +
            ":" + multiple.ToString() + " (Resolution: " + x.ToString() + "x" + y.ToString() + ")";
        }

        return new Vector2((float)Math.Round(aspectRatio * multiple, 2), multiple);
    }

    public Vector2 GetAspectRatio(Vector2 xy, bool debug)
    {
        float aspectRatio = xy.x / xy.y;
        int multiple = 0;

        while (Math.Round(aspectRatio * ++multiple, 2) != Mathf.RoundToInt(aspectRatio * multiple)) ;
        // Logs through Debug.Log only when debug is set.
        if (debug)
            Debug.Log("Aspect ratio is " + (aspectRatio * multiple).ToString() +
                ":" + multiple.ToString() + " (Resolution: " + xy.x.ToString() + "x" + xy.y.ToString() + ")");

        return new Vector2((float)Math.Round(aspectRatio * multiple, 2), multiple);
    }

    void SetScreenWidthAndHeightFromEditorGameViewViaReflection()
    {
    }

    /// <summary>
    /// Joins fifteen fixed resolutions into one log entry; each line of text ends with
    /// Environment.NewLine, so they print as separate rows.
    /// </summary>
    void debugResolutions()
    {
        Debug.Log(GetAspectRatioText(1024, 768) +
        GetAspectRatioText(1152, 864) +
        GetAspectRatioText(1280, 720) +
        GetAspectRatioText(1280, 768) +
        GetAspectRatioText(1280, 800) +
        GetAspectRatioText(1280, 960) +
        GetAspectRatioText(1280, 1024) +
        GetAspectRatioText(1360, 768) +
        GetAspectRatioText(1366, 768) +
        GetAspectRatioText(1440, 900) +
        GetAspectRatioText(1600, 900) +
        GetAspectRatioText(1600, 1024) +
        GetAspectRatioText(1600, 1200) +
        GetAspectRatioText(1680, 1050) +
        GetAspectRatioText(1920, 1080));
    }
}
