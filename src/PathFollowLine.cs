/*
 * Draws a movement path as a spline line with an arrow cone and tints both according to the target
 * hex. Awake caches the spline and mesh components. Start sets the colours, takes the two
 * materials and hides the line. SetPathPoints and setColor are then called for each new path and
 * target, and Show and Hide switch both renderers together.
 */
using Dreamteck.Splines;
using System.Collections.Generic;
using UnityEngine;
using static myFunctions.Functions;

public class PathFollowLine : MonoBehaviour
{

    public MeshRenderer ArrowCone;

    SplineRenderer m_SplineRenderer;
    SplineComputer m_SplineComputer;
    MeshRenderer m_MeshRenderer;

    private Material LineMaterial;
    private Material ArrowConeMaterial;

    private Color ColorLevel0Outside;
    private Color ColorLevel0;
    private Color ColorLevel1;
    private Color ColorLevel2;

    [HideInInspector] public bool bFFMO;
    [HideInInspector] public bool bCanFireAT;

    void Awake()
    {
        // The spline works in world space, matching the world-space points SetPathPoints passes.
        m_SplineComputer = gameObject.GetComponent<SplineComputer>(); 
        m_SplineComputer.space = SplineComputer.Space.World; 
        m_SplineRenderer = gameObject.GetComponent<SplineRenderer>(); 
        m_MeshRenderer = gameObject.GetComponent<MeshRenderer>(); 
    }

    void Start()
    {
        ColorLevel0Outside = HexToColor("3263C3");
        ColorLevel0 = HexToColor("E9E7B3");
        ColorLevel1 = HexToColor("F06722");
        ColorLevel2 = HexToColor("C82727");
        // This overwrites the first value, so targets outside buildings get the same colour as
        // story level 0.
        ColorLevel0Outside = ColorLevel0;

        // Renderer.material gives each renderer its own material instance, so colour changes here
        // do not affect other objects using the shared material.
        LineMaterial = m_MeshRenderer.material;
        ArrowConeMaterial = ArrowCone.material;

        // The line starts hidden until Show is called.
        this.Hide();
    }

    /// <summary>
    /// Builds the same point layout as SetPathPoints, but has no single-point check in the vehicle
    /// branch and copies infantry points unchanged.
    /// </summary>
    public void old_SetPathPoints(Hex h, List<Vector3> aRingPathPointsList, bool bIsVehicle, Types.VehicleDirection nDirection)
    {
        if (bIsVehicle)
        {
            Vector3 vHeight = new Vector3(0, 1, 0);
            if(nDirection != Types.VehicleDirection.undefined)
            {
                var splinePoints = new SplinePoint[aRingPathPointsList.Count + 1];
                splinePoints[0] = new SplinePoint(h.drawPoints[(int)nDirection] + vHeight);
                Vector3 tempPoint = new Vector3();

                for (int i = 1; i < splinePoints.Length; i++)
                {
                    if(i < splinePoints.Length - 1)
                    {
                        tempPoint = aRingPathPointsList[i - 1] + vHeight;
                        splinePoints[i] = new SplinePoint(tempPoint);
                    }
                    else
                    {
                        tempPoint = (aRingPathPointsList[i - 1] + tempPoint) / 2.0f + vHeight;
                        splinePoints[i] = new SplinePoint(tempPoint);
                    }
                }
                m_SplineComputer.SetPoints(splinePoints, SplineComputer.Space.World);
            }
        }
        else
        {
            var splinePoints = new SplinePoint[aRingPathPointsList.Count];
            for (int i = 0; i < splinePoints.Length; i++)
            {
                splinePoints[i] = new SplinePoint(aRingPathPointsList[i]);
            }
            m_SplineComputer.SetPoints(splinePoints, SplineComputer.Space.World);
        }
    }

    /// <summary>
    /// For a vehicle, the spline starts at the hex's draw point for its direction and then follows
    /// the path points, all raised by vHeight. With an undefined direction the spline keeps its
    /// previous points. For infantry the points are used at their given height. When there is more
    /// than one path point, the last spline point lies halfway between the last two path points:
    /// infantry points (0,0,0) and (2,0,0) give (0,0,0) and (1,0,0).
    /// </summary>
    public void SetPathPoints(Hex h, List<Vector3> aRingPathPointsList, bool bIsVehicle, Types.VehicleDirection nDirection)
    {
        if (bIsVehicle)
        {
            Vector3 vHeight = new Vector3(0, 1, 0);
            if (nDirection != Types.VehicleDirection.undefined)
            {
                var splinePoints = new SplinePoint[aRingPathPointsList.Count + 1];
                splinePoints[0] = new SplinePoint(h.drawPoints[(int)nDirection] + vHeight);
                Vector3 tempPoint = new Vector3();

                for (int i = 1; i < splinePoints.Length; i++)
                {
                    // The i == 1 check keeps a one-point path from averaging with the still-zero
                    // tempPoint. Otherwise tempPoint holds the previous spline point when the
                    // final one is built.
                    if (i < splinePoints.Length - 1 || i == 1)
                    {
                        tempPoint = aRingPathPointsList[i - 1] + vHeight;
                        splinePoints[i] = new SplinePoint(tempPoint);
                    }
                    else
                    {
                        tempPoint = (aRingPathPointsList[i - 1] + tempPoint) / 2.0f + vHeight;
                        splinePoints[i] = new SplinePoint(tempPoint);
                    }
                }
                m_SplineComputer.SetPoints(splinePoints, SplineComputer.Space.World);
            }
        }
        else
        {
            var splinePoints = new SplinePoint[aRingPathPointsList.Count];
            Vector3 tempPoint = new Vector3();
            for (int i = 0; i < splinePoints.Length; i++)
            {
                // The i > 0 check keeps a single point unchanged.
                if(i == splinePoints.Length - 1 && i > 0)
                {
                    tempPoint = (aRingPathPointsList[i - 1] + aRingPathPointsList[i]) / 2.0f;
                    splinePoints[i] = new SplinePoint(tempPoint);
                }
                else
                {
                    splinePoints[i] = new SplinePoint(aRingPathPointsList[i]);
                }
            }
            m_SplineComputer.SetPoints(splinePoints, SplineComputer.Space.World);
        }

    }    

    /// <summary>
    /// Both renderers are switched together, so the line and its arrow cone are always shown or
    /// hidden as one.
    /// </summary>
    public void Show()
    {
        m_MeshRenderer.enabled = true;
        ArrowCone.enabled = true;
    }

    public void Hide()
    {
        m_MeshRenderer.enabled = false;
        ArrowCone.enabled = false;
    }

    /// <summary>
    /// A building target picks the colour for story levels 0 to 2, and any other level leaves the
    /// current colour in place. A null or non-building target uses ColorLevel0Outside. The line and
    /// the cone always get the same colour through _BaseColor.
    /// </summary>
    public void setColor(Hex TargetHex)
    {
        int level = 0;


        if (TargetHex != null)
        {
            if (TargetHex.bIsBuilding)
            {
                level = TargetHex.StoryLevel;
                switch (level)
                {
                    case 0: LineMaterial.SetColor("_BaseColor", ColorLevel0); ArrowConeMaterial.SetColor("_BaseColor", ColorLevel0); break;
                    case 1: LineMaterial.SetColor("_BaseColor", ColorLevel1); ArrowConeMaterial.SetColor("_BaseColor", ColorLevel1); break;
                    case 2: LineMaterial.SetColor("_BaseColor", ColorLevel2); ArrowConeMaterial.SetColor("_BaseColor", ColorLevel2); break;
                }
            }
            else
            {
                LineMaterial.SetColor("_BaseColor", ColorLevel0Outside);
                ArrowConeMaterial.SetColor("_BaseColor", ColorLevel0Outside);
            }
        }
        else
        {
            LineMaterial.SetColor("_BaseColor", ColorLevel0Outside);
            ArrowConeMaterial.SetColor("_BaseColor", ColorLevel0Outside);
        }
    }
}
