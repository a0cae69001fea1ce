/*
 * Counts workers placed at a scene point against a limit and exposes whether the point is still
 * free. SetWorker adds one worker and returns the point's local position, UnSetWorker removes one,
 * and the editor marks the point with a sphere.
 */
using UnityEngine;

public class GaragePoint : MonoBehaviour
{
    public int nMaxWorker = 1;
    int m_nWorker = 0;
    bool m_bFree = true;
    [HideInInspector]
    public bool bFree => m_bFree;
    bool m_bHidden = false;

    public bool bHidden { get => m_bHidden; set => m_bHidden = value; }


    int m_nPositionNumber;
    public void Init(int n)
    {
        m_nPositionNumber = n;
    }

    public Vector3 SetWorker(Worker s)
    {
        m_nWorker++;
        // With the default limit of 1, the first SetWorker takes the count to 1 and closes the
        // point; one UnSetWorker takes it back to 0 and reopens it.
        if (m_nWorker >= nMaxWorker)
        {
            m_bFree = false;
        }
        else 
        { 
            m_bFree = true; 
        }
        
        return this.transform.localPosition;
    }

    public void UnSetWorker(Worker s)
    {
        m_nWorker--;
        if(m_nWorker< nMaxWorker)
        {
            m_bFree = true;
        }
        else
        { m_bFree = false; }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
       Gizmos.DrawSphere(this.transform.position, 0.3f);
    }
}
