/*
 * Builds a closed tube outline around the accessible area of a ring of hex nodes.
 * getRangeLinePoints walks the ring's boundary node by node, collects corner points from each
 * node's hex and loads them into the Dreamteck spline, which the attached TubeGenerator and
 * MeshRenderer draw. Awake caches the three components, init binds the ring and sets both flags,
 * and getRangeLinePoints does the trace. Hide and Show toggle the components while the line is on.
 * DestroyRangeLines resets the state until init is called again.
 */
using Dreamteck.Splines;
using System.Collections.Generic;
using UnityEngine;

public class RangeLine : MonoBehaviour
{
    /// <summary>
    /// Guard for getRangeLinePoints. The trace clears it while it runs and sets it again at every
    /// exit; DestroyRangeLines clears it and init sets it. While it is false, a trace call does
    /// nothing.
    /// </summary>
    bool bOK;

    /// <summary>
    /// Hide and Show act only while this is true; init sets it and DestroyRangeLines clears it.
    /// </summary>
    [HideInInspector] public bool bOn;

    [HideInInspector] public Ring ring;

    World world;

    /// <summary>
    /// Corner positions gathered by the boundary walk, in the order they become spline points.
    /// </summary>
    List<Vector3> aPointsList = new List<Vector3>();


    TubeGenerator m_SplineRenderer;
    SplineComputer m_SplineComputer;
    MeshRenderer m_MeshRenderer;

    /// <summary>
    /// Reads the spline's point count, which is whatever the last successful trace loaded.
    /// </summary>
    public int pointCount
    {
        get { return m_SplineComputer.pointCount; }
    }

    /// <summary>
    /// Puts the line back into its uninitialised state: it clears the points, hides the mesh, drops
    /// the ring and clears both flags. Show and getRangeLinePoints then do nothing until init is
    /// called.
    /// </summary>
    public void DestroyRangeLines()
    {
        aPointsList.Clear();
        m_MeshRenderer.enabled = false;
        bOK = false;
        ring = null;
        bOn = false;
    }

    public void Hide()
    {
        if (bOn)
        {
            m_MeshRenderer.enabled = false;
            m_SplineRenderer.enabled = false;
            m_SplineComputer.enabled = false;
        }
    }

    public void Show()
    {
        if (bOn)
        {
            m_MeshRenderer.enabled = true;
            m_SplineComputer.enabled = true;
            m_SplineRenderer.enabled = true;
        }
    }

    /// <summary>
    /// Relies on Awake having filled the component fields. Enables all three components, so the
    /// tube is drawn from whatever spline points are already set.
    /// </summary>
    public void init(Ring _ring, World _world)
    {
        world = _world;
        ring = _ring;
        bOK = true;
        bOn = true;
        m_SplineComputer.enabled = true;
        m_SplineRenderer.enabled = true;
        m_MeshRenderer.enabled = true;
    }

    /// <summary>
    /// Caches components from this GameObject; every other method dereferences these fields.
    /// </summary>
    private void Awake()
    {
        m_SplineRenderer = GetComponent<TubeGenerator>();
        m_SplineComputer = GetComponent<SplineComputer>();
        m_MeshRenderer = GetComponent<MeshRenderer>();
    }

    /// <summary>
    /// Steps a direction index forward with wrap-around in 0..5: PlusSix(5) is 0 and PlusSix(2) is
    /// 3.
    /// </summary>
    int PlusSix(int n)
    {
        if (n == 5)
        {
            return 0;
        }
        else
        {
            return n = n + 1;
        }
    }

    /// <summary>
    /// Steps a direction index back with wrap-around: MinusSix(0) is 5 and MinusSix(3) is 2.
    /// </summary>
    int MinusSix(int n)
    {
        if (n == 0)
        {
            return 5;
        }
        else
        {
            return n = n - 1;
        }
    }

    /// <summary>
    /// Traces one closed boundary of the ring and loads it into the spline. Returns false only when
    /// no start node is found; early exits, a finished trace and a caught exception all return
    /// true.
    /// </summary>
    public bool getRangeLinePoints(bool outer)
    {
        int nStartRingNum = 0;
        try
        {
            if (!bOK)
            {
                return true;
            }

            // A ring whose last node index is 0 gets no trace.
            if (ring.nLastNode == 0)
            {
                return true;
            }

            bOK = false;
            aPointsList.Clear();


            RingNode firstNode = null;
            RingNode lastNode = null;
            bool bFoundFirst = false;
            // Scans from the last node down for an accessible node whose NO_node neighbour is not
            // accessible, and starts from the first one found.
            if (outer)
            {
                for (int i = ring.nLastNode; i >= 0; i--)
                {
                    lastNode = ring.aRing[i];
                    if (lastNode.bAccessible && !lastNode.NO_node.bAccessible)
                    {
                        firstNode = ring.aRing[i];
                        bFoundFirst = true;
                        break;
                    }
                }
            }
            else
            {
                // Inner mode also skips nodes whose ranged[0] an earlier trace marked, so a
                // repeated call starts from a node whose corner 0 has not been added.
                for (int i = ring.nLastNode; i >= 0; i--)
                {
                    lastNode = ring.aRing[i];
                    if (lastNode.bAccessible && !lastNode.NO_node.bAccessible && !lastNode.ranged[0])
                    {
                        firstNode = ring.aRing[i];
                        bFoundFirst = true;
                        break;
                    }
                }
            }

            // With no start node the mesh is hidden and false is returned, so the caller knows
            // nothing was traced.
            if (!bFoundFirst)
            {
                m_MeshRenderer.enabled = false;
                bOK = true;
                return false;
            }

            m_MeshRenderer.enabled = true;

            nStartRingNum = firstNode.ringNum;
            // Current direction index. The walk starts at 1 and turns with MinusSix and PlusSix.
            int allignment = 1;

            // Boundary walk: each pass turns one step back, adds the corner of every inaccessible
            // neighbour while stepping forward, then moves to the first accessible neighbour. From
            // the start, allignment 1 becomes 0; if neighbour 0 is blocked, corner 0 is added and
            // allignment becomes 1, and so on. The walk stops on reaching a node with the start's
            // ringNum.
            do
            {
                // dLast is two steps back from the incoming direction (from 1 it is 5). Its corner
                // is added for every node except the start node, whose corners are closed after
                // the loop.
                int dLast = allignment;
                dLast = MinusSix(dLast);
                dLast = MinusSix(dLast);
                if (firstNode.ringNum != nStartRingNum)
                {
                    aPointsList.Add(firstNode.AnchorHex.drawPoints[dLast]);
                    firstNode.ranged[dLast] = true;
                }

                allignment = MinusSix(allignment);
                while (!firstNode.getNode(allignment).bAccessible)
                {
                    aPointsList.Add(firstNode.AnchorHex.drawPoints[allignment]);
                    firstNode.ranged[allignment] = true;
                    allignment = PlusSix(allignment);
                }
                firstNode = firstNode.getNode(allignment);
            } while (firstNode.ringNum != nStartRingNum);

            // Back on the start node, the remaining corners up to corner 0 are added, depending on
            // the direction of arrival. Direction 3 matches no case and adds none.
            switch (allignment)
            {
                case 0:
                    aPointsList.Add(firstNode.AnchorHex.drawPoints[4]);
                    aPointsList.Add(firstNode.AnchorHex.drawPoints[5]);
                    aPointsList.Add(firstNode.AnchorHex.drawPoints[0]);

                    firstNode.ranged[4] = true;
                    firstNode.ranged[5] = true;
                    firstNode.ranged[0] = true;
                    break;
                case 1:
                    aPointsList.Add(firstNode.AnchorHex.drawPoints[5]);
                    aPointsList.Add(firstNode.AnchorHex.drawPoints[0]);

                    firstNode.ranged[5] = true;
                    firstNode.ranged[0] = true;
                    break;
                case 2:
                    aPointsList.Add(firstNode.AnchorHex.drawPoints[0]);

                    firstNode.ranged[0] = true;
                    break;
                case 4:
                    aPointsList.Add(firstNode.AnchorHex.drawPoints[2]);
                    aPointsList.Add(firstNode.AnchorHex.drawPoints[3]);
                    aPointsList.Add(firstNode.AnchorHex.drawPoints[4]);
                    aPointsList.Add(firstNode.AnchorHex.drawPoints[5]);
                    aPointsList.Add(firstNode.AnchorHex.drawPoints[0]);

                    firstNode.ranged[2] = true;
                    firstNode.ranged[3] = true;
                    firstNode.ranged[4] = true;
                    firstNode.ranged[5] = true;
                    firstNode.ranged[0] = true;
                    break;
                case 5:
                    aPointsList.Add(firstNode.AnchorHex.drawPoints[3]);
                    aPointsList.Add(firstNode.AnchorHex.drawPoints[4]);
                    aPointsList.Add(firstNode.AnchorHex.drawPoints[5]);
                    aPointsList.Add(firstNode.AnchorHex.drawPoints[0]);

                    firstNode.ranged[3] = true;
                    firstNode.ranged[4] = true;
                    firstNode.ranged[5] = true;
                    firstNode.ranged[0] = true;
                    break;
            }

            // Each corner becomes a spline point with an upward normal, set in world space. Close
            // joins the last point back to the first.
            SplinePoint[] SplinePoints = new SplinePoint[aPointsList.Count];
            for (int i = 0; i < SplinePoints.Length; i++)
            {
                SplinePoints[i] = new SplinePoint(aPointsList[i]);
                SplinePoints[i].normal = Vector3.up;
            }
            m_SplineComputer.SetPoints(SplinePoints, SplineComputer.Space.World);
            m_SplineComputer.Close();
            bOK = true;
            return true;
        }
        catch
        {
            // Any exception in the trace is logged with the start ringNum and the number of points
            // collected. bOK is restored, so later calls can trace again.
            Debug.Log("nStartRingNum " + nStartRingNum.ToString() + " count :" + aPointsList.Count.ToString());
            bOK = true;
            return true;
        }
    }

    void test()
    {
    }


    public void Draw()
    {
    }

}
