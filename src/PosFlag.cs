/*
 * A single flag slot in a hex: SetFlag claims it and records on the flag its slot number and local
 * offset, and UnSetFlag frees it again.
 */
using UnityEngine;
using UnityEngine.AI;

public class PosFlag : MonoBehaviour
{
    private bool m_bFree = true;

    public bool bFree => this.m_bFree;

    private int m_nPositionNumber;

    public int nPositionNumber => this.m_nPositionNumber;

    [HideInInspector]
    public bool bIsShowGizmo;

    [HideInInspector]
    public Counter theCounter;
    public void Init(int n, Hex h)
    {
        this.m_nPositionNumber = n;
    }

    public Vector3 SetFlag(Flag _Flag)
    {
        this.theCounter = _Flag.theCounter;
        _Flag.nPositionNumber = this.m_nPositionNumber;
        this.m_bFree = false;
        _Flag.localShift = transform.localPosition;
        return transform.position;
    }

    public void UnSetFlag(Flag _Flag)
    {
        theCounter = null;
        // Resets the flag's number to 0 rather than -1, so a cleared flag still indexes the first
        // slot.
        _Flag.nPositionNumber = 0;
        this.m_bFree = true;
    }
}
