/*
 * Keeps a hex's flag slots. Init numbers each PosFlag by its list index, SetFlag gives a flag the
 * first free slot in list order, and UnSetFlag frees the slot named by the flag's stored number.
 * Lookup helpers return slot positions without claiming them, and the gizmo marks taken slots in
 * yellow.
 */
using System.Collections.Generic;
using UnityEngine;

public class PosGridFlag : MonoBehaviour
{
    public List<PosFlag> aPositions = new List<PosFlag>();
    Hex m_hex;
    public void Init(Hex _h)
    {
        m_hex = _h;
        for (int i = 0; i < aPositions.Count; i++)
        {
            aPositions[i].Init(i, m_hex);
        }
    }

    public Vector3 SetFlag(Flag f)
    {
        foreach (PosFlag pos in aPositions)
        {
            if (pos.bFree)
                return pos.SetFlag(f);
        }
        // When every slot is taken, the flag is left unchanged and the world origin is returned.
        return Vector3.zero;
    }

    public void UnSetFlag(Flag f)
    {
        try
        {
            // Out-of-range numbers are logged rather than thrown, and any exception raised while
            // freeing is caught and logged.
            if (f.nPositionNumber >= 0 && f.nPositionNumber < aPositions.Count)
            {
                aPositions[f.nPositionNumber].UnSetFlag(f);
            }
            else
            {
                Debug.LogError("CAN NOT UnSetFlag " + f.nPositionNumber.ToString() + " " + f.theCounter.sDebugName + " " + aPositions.Count.ToString() + " ");
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError("UnSetFlag f.nPositionNumber " + f.nPositionNumber.ToString() + " " + aPositions.Count.ToString() + ex.Message);
        }
    }

    public void TestFlag(Flag f)
    {
        foreach (PosFlag pos in aPositions)
        {

        }
    }

    /// <summary>
    /// Prefers the flag's own slot and otherwise the first free one, without claiming either.
    /// f.nPositionNumber must be a valid index.
    /// </summary>
    public Vector3 getFreeFlagPos(Flag f)
    {
        PosFlag thisPos = aPositions[f.nPositionNumber];
        if (thisPos.bFree)
            return thisPos.transform.position;

        foreach (PosFlag pos in aPositions)
        {
            if (pos.bFree)
                return pos.transform.position;
        }
        return Vector3.zero;
    }

    public Vector3 getThisFlagPos(Flag f)
    {
        return aPositions[f.nPositionNumber].transform.position;
    }

    /// <summary>
    /// Counts the slots currently holding a flag.
    /// </summary>
    public int nPosNotFree()
    {
        int n = 0;
        foreach (PosFlag pos in aPositions)
        {
            if (!pos.bFree)
                n++;
        }
        return n;
    }

    private void OnDrawGizmos()
    {
        foreach(PosFlag pf in aPositions)
        {
            if(!pf.bFree)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawSphere(pf.transform.position, 0.2f);
            }
        }
    }
}
