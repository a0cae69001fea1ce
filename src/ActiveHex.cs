/*
 * Drives one hex marker: it turns a mesh renderer and an optional Animator on and off, moves
 * itself onto a Hex and, for target markers, tints the material by the hex's story level. Show,
 * Hide and ShowTime record in bShown whether the marker should be visible. CameraHide and
 * CameraShow switch the renderer off and back on without losing that record, so a marker shown
 * while the camera hides it can reappear later. ShowTime starts a 1.5 second countdown that Update
 * ends with Hide.
 */
using myFunctions;
using UnityEngine;

using static World;

public class ActiveHex : MonoBehaviour
{
    public enum ActiveHexType {undefinde ,ActiveHexYellowHex ,ActiveHexFireHex , AquiredHex , ActiveTargetHex }

    public ActiveHexType activeHexType = ActiveHexType.undefinde;

    public MeshRenderer Arrows;
    MeshRenderer MeshRenderer;

    bool bShowTime = false;
    /// <summary>
    /// Seconds left in a ShowTime display; Update lowers it each frame while bShowTime is set.
    /// </summary>
    float fShowTime = 0;

    bool bIsTargetHex = false;
    [HideInInspector]
    public bool bWithOutAnimator = false;
    public bool bIsAquiredHex = false;
    public bool bIsResultHex = false;
    public bool bIsActiveCPUTargetHex = false;

   

    bool bDebug = false;
    Color ColorLevel2;
    Color ColorLevel1;
    Color ColorLevel0;

    Animator m_Animator;
    bool bShown;
    Hex theAquiredHex;
    [HideInInspector]
    public bool bHiddenByCamera = false;

      public void Awake()
    {
        m_Animator = GetComponent<Animator>();
        if (m_Animator == null &&
            !Arrows)
            Debug.Log("No Animator in " + this.name);
        // With Arrows assigned, that renderer is the one toggled, and the marker becomes a target
        // marker coloured by story level, unless it is the CPU target marker, which gets one fixed
        // colour instead.
        if (!Arrows)
        {
            MeshRenderer = GetComponent< MeshRenderer>();
        }
        else
        {
            if (!bIsActiveCPUTargetHex) // auto attack weapond marker
                bIsTargetHex = true;
            MeshRenderer = Arrows;
            ColorLevel0 = Functions.HexToColor("E9E7B3");
            ColorLevel1 = Functions.HexToColor("F06722");
            ColorLevel2 = Functions.HexToColor("C82727");

            if (bIsActiveCPUTargetHex)
            {
                MeshRenderer.material.SetColor("_BaseColor", Functions.HexToColor("ECC717"));
            }
        }
        // Every marker starts hidden, which also disables its Animator.
        Hide("Awake");
    }
    public void Show(string sSource)
    {
        // While the camera hides markers, only the wish to be visible is recorded; fire-hex
        // markers don't record it, so CameraShow won't bring them back.
        if (bHiddenByCamera)
        {
            if (activeHexType != ActiveHexType.ActiveHexFireHex)
                bShown = true;
            return;
        }

        // Unlike Show(Hex, ...), this overload leaves the Animator off when bWithOutAnimator is
        // set.
        if (m_Animator != null && !bWithOutAnimator)
            m_Animator.enabled = true;
        if (bIsAquiredHex && bDebug)
            Debug.Log("Show " + sSource);
        MeshRenderer.enabled = true;

        bShown = true;
    }
    public void Show(Hex h, string sSource)
    {
        if (bIsActiveCPUTargetHex && h == null)
            Debug.Log("Show " + sSource);

        // A null hex leaves position, remembered hex and visibility unchanged.
        if (h == null)
            return;

        theAquiredHex = h;

        if (bHiddenByCamera)
        {
            bShown = true;
            return;
        }
        if (m_Animator != null)
            m_Animator.enabled = true;
        if (bIsAquiredHex && bDebug)
            Debug.Log("Show " + sSource);

        // Result markers sit one unit above the hex centre.
        if (bIsResultHex)
            transform.position = theAquiredHex.center + Vector3.up;
        else
            transform.position = theAquiredHex.center;

        MeshRenderer.enabled = true;

        // Only story levels 0, 1 and 2 change the colour; any other level keeps the colour set
        // last.
        if (bIsTargetHex)
        {
            switch (theAquiredHex.StoryLevel)
            {
                case 0:
                    MeshRenderer.material.SetColor("_BaseColor", ColorLevel0);
                    break;
                case 1:
                    MeshRenderer.material.SetColor("_BaseColor", ColorLevel1);
                    break;
                case 2:
                    MeshRenderer.material.SetColor("_BaseColor", ColorLevel2);
                    break;
            }
        }

        bShown = true;
    }

    public bool bIsHidden { 
        get { return !bShown; }
    }

    public void CameraHide()
    {
        if (bHiddenByCamera)
            return;

        bHiddenByCamera = true;
        // Hide clears bShown, so it is set back to true to let CameraShow restore the marker.
        if (bShown)
        {
            Hide("CameraHide");
            bShown = true;
        }
    }

    public void CameraShow()
    {
        if (!bHiddenByCamera)
            return;

        bHiddenByCamera = false;
        if (bShown)
        {
            // An aquired-hex marker is re-shown only if it has a remembered hex; any other marker
            // with one is re-shown on it, placed and coloured for the hex it was last shown with.
            if (bIsAquiredHex || theAquiredHex != null)
            {
                if (theAquiredHex != null)
                    Show(theAquiredHex, "CameraShow");
            }
            else
                Show("CameraHide");
      }
    }
    public void Hide(string sSource)
    {
        if (bIsAquiredHex && bDebug)
            Debug.Log("Hide " + sSource);
        MeshRenderer.enabled = false;

        if (m_Animator)
            m_Animator.enabled = false;

        bShown = false;
    }
    public void ShowTime(Hex h)
    {
        fShowTime = 1.5f;
        bShowTime = true;
        // The marker is placed 0.2 above the hex centre, and the timer runs even while the camera
        // hides it.
        transform.position = h.center + new Vector3(0f, 0.2f, 0f);

        if (bHiddenByCamera)
        {
            bShown = true;
            return;
        }
        MeshRenderer.enabled = true;
        if (m_Animator != null)
            m_Animator.enabled = true;

        bShown = true;
    }
   
    void Update()
    {
        if (bShowTime)
        {
            // The marker hides once the countdown drops below zero, so after slightly more than
            // 1.5 seconds of frames, and the timer then stops.
            if (fShowTime >= 0)
                fShowTime -= Time.deltaTime;
            else
            {
                Hide("Update");
                bShowTime = false;
            }
        }
    }
}
