/*
 * Spawns three workers from a prefab at Start, places each on a random free start point and
 * parents it under this object. Afterwards each worker asks GetTargetPoint for a random free
 * walking point other than its current one.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorkerManager : MonoBehaviour
{
    public List<GaragePoint> aPoints = new List<GaragePoint>();
    public List<GaragePoint> aStartPoints = new List<GaragePoint>();

    public Worker WorkerPrefab;

    List<Worker> aWorker = new List<Worker>();
    List<GaragePoint> aFreePoints = new List<GaragePoint>();

    private void Start()
    {
        foreach(GaragePoint gp in aStartPoints)
        {
            // Start points are flagged hidden, so a worker leaving one calls SetProp in
            // Worker.SetNextPathPoint.
            gp.bHidden = true;
        }

        for(int i = 0; i < 3; i++)
        {
            Worker temp = Instantiate(WorkerPrefab);
            if(temp != null)
            {
                // Init runs before SetParent, so the warp to the start point happens in world
                // space first.
                temp.Init(this, i, getRandomTransform(aStartPoints, null));
                temp.gameObject.transform.SetParent(this.gameObject.transform);
                aWorker.Add(temp);
            }
        }
    }

    /// <summary>
    /// Rebuilds the shared aFreePoints buffer on each call with the points whose bFree is true,
    /// skipping actualPoint, and picks one from it. At least one such point must exist, since
    /// indexing an empty list throws.
    /// </summary>
    GaragePoint getRandomTransform(List<GaragePoint> _a, GaragePoint actualPoint)
    {
        aFreePoints.Clear();

        foreach (GaragePoint gp in _a)
        {
            if (gp.bFree && gp != actualPoint)
            {
                aFreePoints.Add(gp);
            }
        }

        int n = myFunctions.Functions.getRandomRange(aFreePoints.Count-1);
        return aFreePoints[n];
    }

    /// <summary>
    /// Draws only from aPoints, so a worker returns to a start point only if that point is also in
    /// aPoints.
    /// </summary>
    public GaragePoint GetTargetPoint(GaragePoint actualPoint)
    {
        return getRandomTransform(aPoints, actualPoint);
    }

    public void SetGasMaskHead_Off()
    {
        foreach(Worker w in aWorker)
        {
            w.SetGasMaskHead_Off();
        }
    }

    public void SetGasMaskHead_On()
    {
        foreach (Worker w in aWorker)
        {
            w.SetGasMaskHead_On();
        }
    }

    /// <summary>
    /// Flips each worker's own active state, so workers already out of step stay out of step.
    /// </summary>
    public void ToggleWorkers()
    {
        foreach (Worker w in aWorker)
        {
            w.gameObject.SetActive(!w.gameObject.activeSelf);
        }
    }
}
