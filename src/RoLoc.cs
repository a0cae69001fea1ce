/*
 * Models a vehicle state on a ring node: a hex plus a facing, with links to the four states it can
 * reach and back-links to the states it was reached from. After Reset, a state given MPs can call
 * expendMPs, which spreads its remaining MPs through turns costing 2 MPs each and through moves to
 * the forward-left or forward-right hex. The cost of those moves is read from the neighbouring
 * ring nodes, and expendMPs recurses whenever a state gets more MPs than it held. The resulting
 * m_MPs, bAccessible and roFrom links then feed the queries about move direction and enemy threat,
 * while nCompare orders states for sorting.
 */
using Cinemachine;
using UnityEngine;
using static myFunctions.Functions; 

public class RoLoc : System.IComparable<RoLoc>
{
    /// <summary>
    /// Sort key; CompareTo compares that against this, so List.Sort puts the highest nCompare
    /// first. Example: 0.9, 0.2 and 0.5 sort to 0.9, 0.5, 0.2.
    /// </summary>
    public float nCompare;

    private RingNode m_ringNode;
    /// <summary>
    /// Neighbour states set by init. expendMPs reads both turn links directly, so init must set
    /// them; the forward links may be null.
    /// </summary>
    private RoLoc roTurnLeft, roTurnRight, roForwardLeft, roForwardRight;
    /// <summary>
    /// Filled by expendMPs from the forward links' hexes and null until it has run;
    /// bIsInMoveDirection and sDebugForwardHex read them.
    /// </summary>
    public Hex ForwardLeftHex, ForwardRightHex;
    /// <summary>
    /// The state that reached this one by each move. Turn back-links are set only when they raised
    /// m_MPs, forward back-links whenever the source could afford the move.
    /// </summary>
    public RoLoc roFromTurnLeft, roFromTurnRight, roFromForwardLeftHex, roFromForwardRightHex;
    public bool bIsMainDirection;
    /// <summary>
    /// Set by expendMPs when this state has enough MPs for that forward move; cleared only by
    /// Reset.
    /// </summary>
    private bool bForwardLeftAccessible;
    private bool bForwardRightAccessible;
    public bool bAccessible;
    /// <summary>
    /// Most MPs left on arriving in this state. Reset sets -1, so any arrival with 0 or more counts
    /// as an improvement.
    /// </summary>
    public int m_MPs;
    /// <summary>
    /// Cost of the last forward move into this state, written by the source state even when that
    /// state cannot afford the move.
    /// </summary>
    public int m_MPCostLeftHex, m_MPCostRightHex;
    Types.VehicleDirection m_nDir;

    public int CompareTo(RoLoc that) { return that.nCompare.CompareTo(this.nCompare); }

    public RingNode ringNode { get => m_ringNode; }
    /// <summary>
    /// The hex is the ring node's anchor, so every facing of one node shares the same hex.
    /// </summary>
    public Hex Hex { get => m_ringNode.AnchorHex; }
    /// <summary>
    /// Stopping needs at least 2 MPs left, the same amount a turn costs.
    /// </summary>
    public bool bCanStop { get => m_MPs >= 2; }
    public Types.VehicleDirection vehicleDirection { get => m_nDir; }

    /// <summary>
    /// Both values index the node's per-direction arrays by the facing's integer value.
    /// </summary>
    public float Debug_fRiskPercent { get => m_ringNode.fRiskPercent[(int)vehicleDirection]; }
    public float Debug_fCanFireSee { get => m_ringNode.fCanFireSee[(int)vehicleDirection]; }

    /// <summary>
    /// Returns true when a tank-movable forward-left or forward-right hex has a higher
    /// nGetClosestRFP_MPs_Tank value than this hex. nDif is set to 1 if the left hex qualifies and
    /// then raised by 1 if the right one does. With both it ends at 2, with only the right it is
    /// the caller's value plus 1, and with neither it is unchanged. The forward hexes are unset
    /// until expendMPs has run.
    /// </summary>
    public bool bIsInMoveDirection(ref int nDif)
    {
        //Is in direction of frontal forward hex not lost MPS
        int ncurrent = this.Hex.nGetClosestRFP_MPs_Tank();

        bool bMoveDirection = false;
        if (ForwardLeftHex is not null)
        {
            if (ForwardLeftHex.bIsTankMovableTerrain)
            {
                if (ForwardLeftHex.nGetClosestRFP_MPs_Tank() > ncurrent)
                {
                    nDif = 1;
                    bMoveDirection = true;
                }
            }
        }
        if (ForwardRightHex is not null)
        {
            if (ForwardRightHex.bIsTankMovableTerrain)
            {
                if (ForwardRightHex.nGetClosestRFP_MPs_Tank() > ncurrent)
                {
                    nDif++;
                    bMoveDirection = true;
                }
            }
        }
        return bMoveDirection;
    }
    /// <summary>
    /// Debug text giving this hex's value and each forward hex's name and value, or a note where a
    /// forward hex is unset.
    /// </summary>
    public string sDebugForwardHex()
    {
        int ncurrent = this.Hex.nGetClosestRFP_MPs_Tank();
        string s = " Forward: " + ncurrent.ToString();

        if (ForwardLeftHex is not null)
        {
            s += " Left " + ForwardLeftHex.sName + " " + ForwardLeftHex.nGetClosestRFP_MPs_Tank().ToString();
        }
        else { s += "Not Left "; }
        if (ForwardRightHex is not null)
        {
            s += " Right " + ForwardRightHex.sName + " " + ForwardRightHex.nGetClosestRFP_MPs_Tank().ToString();
        }
        else { s += " Not Right "; }

        return s;

    }

    /// <summary>
    /// True when any adjacent hex other than the forward-left and forward-right neighbours has
    /// bEnemyTankCanStop_and_Fire(f) true; it stops at the first such hex. A missing forward link
    /// excludes nothing on that side.
    /// </summary>
    public bool bEnemyCanStop_On_Not_FrontalHexes(Types.Fraction f)
    {
        Hex h1, h2;
        h1 = null;
        h2 = null;
        if (roForwardLeft is not null)
        {
            h1 = roForwardLeft.Hex;
        }
        if (roForwardRight is not null)
        {
            h2 = roForwardRight.Hex;
        }
        foreach (Hex hex in this.Hex.getAdjacentHex())
        {
            if( (hex != h1) && (hex != h2) )
            {
                if(hex.bEnemyTankCanStop_and_Fire(f))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True when nGet_Enemy_MPsLeft(f) is at most n, so an equal count also gives true: with n = 4
    /// and 4 left the result is true.
    /// </summary>
    public bool bEnemyHasLessThanMPs(Types.Fraction f, int n)
    {
        if (this.Hex.nGet_Enemy_MPsLeft(f) <= n)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Only stores the node; init must follow to set the facing and the links that expendMPs needs.
    /// </summary>
    public RoLoc(RingNode _ringNode)
    {
        m_ringNode = _ringNode;
    }
    public string sName
    {
        get
        {
            return m_ringNode.AnchorHex.sName + " " + m_nDir.ToString();
        }
    }
    /// <summary>
    /// Sets the facing and the four neighbour states: turn left, turn right, move to the
    /// forward-left hex and move to the forward-right hex.
    /// </summary>
    public void init(RoLoc _Left, RoLoc _rRight, RoLoc _LeftHex, RoLoc _RightHex, Types.VehicleDirection _nDir)
    {
        m_nDir = _nDir;
        roTurnLeft = _Left;
        roTurnRight = _rRight;
        roForwardLeft = _LeftHex;
        roForwardRight = _RightHex;
    }
    /// <summary>
    /// Clears the results of an earlier spread; without it the old m_MPs would block any new value
    /// that is not higher, because every update in expendMPs needs a strictly greater remainder.
    /// </summary>
    public void Reset()
    {
        m_MPs = -1;
        m_MPCostLeftHex = 0;
        m_MPCostRightHex = 0;
        bAccessible = false;
        bForwardLeftAccessible = false; bForwardRightAccessible = false;
        roFromTurnLeft = null; roFromTurnRight = null; roFromForwardLeftHex = null; roFromForwardRightHex = null;
    }
    public void oldold_expendMPs(Types.MovementType movementType, bool bMovedThisTurn)
    {

    }
    public void old_expendMPs()
    {

    }
    /// <summary>
    /// Spreads this state's remaining MPs to its neighbours depth first. A neighbour is updated,
    /// marked accessible and expanded again only when the new remainder is strictly greater than
    /// its m_MPs. Example: facing NO with 10 MPs and NO_node.SWmps_Left of 3, both turn states get
    /// 8 and the forward-left state gets 7, each only if it held less.
    /// </summary>
    public void expendMPs()
    {
        try
        {
            // A state on the field's NullHex or with no hex spreads nothing.
            if (this.Hex == m_ringNode.m_hexField.NullHex)
            {
                return;
            }
            if (this.Hex == null)
            {
                return;
            }
            int nMpToExpend = 0;
            int nMpCost = 0;
            // A turn costs 2 MPs, so with 0 or 1 left only forward moves are tried.
            if (m_MPs - 2 >= 0)
            {
                //Turn left
                nMpToExpend = m_MPs - 2;
                // The turn target must gain MPs and sit on a real hex.
                if( (nMpToExpend > roTurnLeft.m_MPs)  && (roTurnLeft.Hex != m_ringNode.m_hexField.NullHex ) && (roTurnLeft.Hex != null))
                {
                    roTurnLeft.m_MPs = nMpToExpend;
                    roTurnLeft.bAccessible = true;
                    roTurnLeft.roFromTurnLeft = this;
                    roTurnLeft.expendMPs();
                }
                //Turn right
                nMpToExpend = m_MPs - 2;
                if ((nMpToExpend > roTurnRight.m_MPs) && (roTurnRight.Hex != m_ringNode.m_hexField.NullHex) && (roTurnRight.Hex != null))
                {
                    roTurnRight.m_MPs = nMpToExpend;
                    roTurnRight.bAccessible = true;
                    roTurnRight.roFromTurnRight = this;
                    roTurnRight.expendMPs();
                }
            }

            // For each facing the forward-left move goes through the ring node in that direction,
            // and the forward-right move through the node one step earlier in the order NO, O, SO,
            // SW, W, NW, where NO wraps to NW. The cost is read from a field of that node named
            // for another direction.
            switch (m_nDir)
            {
                case Types.VehicleDirection.NO:
                    // A node whose hex is NullHex is skipped, leaving the move's cost and
                    // accessibility flag untouched.
                    if (m_ringNode.NO_node.AnchorHex != m_ringNode.m_hexField.NullHex)
                    {
                        if (roForwardLeft != null)
                        {
                            nMpCost = m_ringNode.NO_node.SWmps_Left;
                            // The cost is stored on the target before the affordability check, so
                            // it is set even when the move cannot be made.
                            roForwardLeft.m_MPCostLeftHex = nMpCost;
                            nMpToExpend = m_MPs - m_ringNode.NO_node.SWmps_Left;
                            // A remainder of 0 still counts, so a move that spends every MP is
                            // allowed.
                            if (nMpToExpend >= 0)
                            {
                                bForwardLeftAccessible = true;
                                if (nMpToExpend > roForwardLeft.m_MPs)
                                {
                                    // Marks both the target state and its ring node accessible
                                    // before expanding the target.
                                    roForwardLeft.m_MPs = nMpToExpend; roForwardLeft.bAccessible = true; roForwardLeft.m_ringNode.bAccessible = true;
                                    roForwardLeft.expendMPs();
                                }
                            }
                        }
                    }
                    if (m_ringNode.NW_node.AnchorHex != m_ringNode.m_hexField.NullHex)
                    {
                        if (roForwardRight != null)
                        {
                            nMpCost = m_ringNode.NW_node.SOmps_Right;
                            roForwardRight.m_MPCostRightHex = nMpCost;
                            nMpToExpend = m_MPs - m_ringNode.NW_node.SOmps_Right;
                            if (nMpToExpend >= 0)
                            {
                                bForwardRightAccessible = true;
                                if (nMpToExpend > roForwardRight.m_MPs)
                                {
                                    roForwardRight.m_MPs = nMpToExpend; roForwardRight.bAccessible = true; roForwardRight.m_ringNode.bAccessible = true;
                                    roForwardRight.expendMPs();
                                }
                            }
                        }
                    }
                    break;

                // Facing O: left move via O__node.Wmps_Left, right move via NO_node.SWmps_Right.
                case Types.VehicleDirection.O:
                    if (m_ringNode.O__node.AnchorHex != m_ringNode.m_hexField.NullHex)
                    {
                        if (roForwardLeft != null)
                        {
                            nMpCost = m_ringNode.O__node.Wmps_Left;
                            roForwardLeft.m_MPCostLeftHex = nMpCost;
                            nMpToExpend = m_MPs - m_ringNode.O__node.Wmps_Left;
                            if (nMpToExpend >= 0)
                            {
                                bForwardLeftAccessible = true;
                                if (nMpToExpend > roForwardLeft.m_MPs)
                                {
                                    roForwardLeft.m_MPs = nMpToExpend; roForwardLeft.bAccessible = true; roForwardLeft.m_ringNode.bAccessible = true;
                                    roForwardLeft.expendMPs();
                                }
                            }
                        }
                    }
                    if (m_ringNode.NO_node.AnchorHex != m_ringNode.m_hexField.NullHex)
                    {
                        if (roForwardRight != null)
                        {
                            nMpCost = m_ringNode.NO_node.SWmps_Right;
                            roForwardRight.m_MPCostRightHex = nMpCost;
                            nMpToExpend = m_MPs - m_ringNode.NO_node.SWmps_Right;
                            if (nMpToExpend >= 0)
                            {
                                bForwardRightAccessible = true;
                                if (nMpToExpend > roForwardRight.m_MPs)
                                {
                                    roForwardRight.m_MPs = nMpToExpend; roForwardRight.bAccessible = true; roForwardRight.m_ringNode.bAccessible = true;
                                    roForwardRight.expendMPs();
                                }
                            }
                        }
                    }
                    break;

                // Facing SO: left move via SO_node.NWmps_Left, right move via O__node.Wmps_Right.
                case Types.VehicleDirection.SO:
                    if (m_ringNode.SO_node.AnchorHex != m_ringNode.m_hexField.NullHex)
                    {
                        if (roForwardLeft != null)
                        {
                            nMpCost = m_ringNode.SO_node.NWmps_Left;
                            roForwardLeft.m_MPCostLeftHex = nMpCost;
                            nMpToExpend = m_MPs - m_ringNode.SO_node.NWmps_Left;
                            if (nMpToExpend >= 0)
                            {
                                bForwardLeftAccessible = true;
                                if (nMpToExpend > roForwardLeft.m_MPs)
                                {
                                    roForwardLeft.m_MPs = nMpToExpend; roForwardLeft.bAccessible = true; roForwardLeft.m_ringNode.bAccessible = true;
                                    roForwardLeft.expendMPs();
                                }
                            }
                        }
                    }
                    if (m_ringNode.O__node.AnchorHex != m_ringNode.m_hexField.NullHex)
                    {
                        if (roForwardRight != null)
                        {
                            nMpCost = m_ringNode.O__node.Wmps_Right;
                            roForwardRight.m_MPCostRightHex = nMpCost;
                            nMpToExpend = m_MPs - m_ringNode.O__node.Wmps_Right;
                            if (nMpToExpend >= 0)
                            {
                                bForwardRightAccessible = true;
                                if (nMpToExpend > roForwardRight.m_MPs)
                                {
                                    roForwardRight.m_MPs = nMpToExpend; roForwardRight.bAccessible = true; roForwardRight.m_ringNode.bAccessible = true;
                                    roForwardRight.expendMPs();
                                }
                            }
                        }
                    }
                    break;

                // Facing SW: left move via SW_node.NOmps_Left, right move via SO_node.NWmps_Right.
                case Types.VehicleDirection.SW:
                    if (m_ringNode.SW_node.AnchorHex != m_ringNode.m_hexField.NullHex)
                    {
                        if( roForwardLeft != null)
                        {
                            nMpCost = m_ringNode.SW_node.NOmps_Left;
                            roForwardLeft.m_MPCostLeftHex = nMpCost;
                            nMpToExpend = m_MPs - m_ringNode.SW_node.NOmps_Left;
                            if (nMpToExpend >= 0)
                            {
                                bForwardLeftAccessible = true;
                                if (nMpToExpend > roForwardLeft.m_MPs)
                                {
                                    roForwardLeft.m_MPs = nMpToExpend; roForwardLeft.bAccessible = true; roForwardLeft.m_ringNode.bAccessible = true;
                                    roForwardLeft.expendMPs();
                                }
                            }
                        }
                    }
                    if (m_ringNode.SO_node.AnchorHex != m_ringNode.m_hexField.NullHex)
                    {
                        if( roForwardRight != null)
                        {
                            nMpCost = m_ringNode.SO_node.NWmps_Right;
                            roForwardRight.m_MPCostRightHex = nMpCost;
                            nMpToExpend = m_MPs - m_ringNode.SO_node.NWmps_Right;
                            if (nMpToExpend >= 0)
                            {
                                bForwardRightAccessible = true;
                                if (nMpToExpend > roForwardRight.m_MPs)
                                {
                                    roForwardRight.m_MPs = nMpToExpend; roForwardRight.bAccessible = true; roForwardRight.m_ringNode.bAccessible = true;
                                    roForwardRight.expendMPs();
                                }
                            }
                        }
                    }
                    break;

                // Facing W: left move via W__node.Omps_Left, right move via SW_node.NOmps_Right.
                case Types.VehicleDirection.W:
                    if (m_ringNode.W__node.AnchorHex != m_ringNode.m_hexField.NullHex)
                    {
                        if( roForwardLeft != null)
                        {
                            nMpCost = m_ringNode.W__node.Omps_Left;
                            roForwardLeft.m_MPCostLeftHex = nMpCost;
                            nMpToExpend = m_MPs - m_ringNode.W__node.Omps_Left;
                            if (nMpToExpend >= 0)
                            {
                                bForwardLeftAccessible = true;
                                if (nMpToExpend > roForwardLeft.m_MPs)
                                {
                                    roForwardLeft.m_MPs = nMpToExpend; roForwardLeft.bAccessible = true; roForwardLeft.m_ringNode.bAccessible = true;
                                    roForwardLeft.expendMPs();
                                }
                            }
                        }
                    }
                    if (m_ringNode.SW_node.AnchorHex != m_ringNode.m_hexField.NullHex)
                    {
                        if( roForwardRight != null)
                        {
                            
                            nMpCost = m_ringNode.SW_node.NOmps_Right;
                            roForwardRight.m_MPCostRightHex = nMpCost;
                            nMpToExpend = m_MPs - m_ringNode.SW_node.NOmps_Right;
                            if (nMpToExpend >= 0)
                            {
                                bForwardRightAccessible = true;
                                if (nMpToExpend > roForwardRight.m_MPs)
                                {
                                    roForwardRight.m_MPs = nMpToExpend; roForwardRight.bAccessible = true; roForwardRight.m_ringNode.bAccessible = true;
                                    roForwardRight.expendMPs();
                                }
                            }
                        }
                    }
                    break;

                // Facing NW: left move via NW_node.SOmps_Left, right move via W__node.Omps_Right.
                case Types.VehicleDirection.NW:
                    if (m_ringNode.NW_node.AnchorHex != m_ringNode.m_hexField.NullHex)
                    {
                        if( roForwardLeft != null)
                        {
                            nMpCost = m_ringNode.NW_node.SOmps_Left;
                            roForwardLeft.m_MPCostLeftHex = nMpCost;
                            nMpToExpend = m_MPs - m_ringNode.NW_node.SOmps_Left;
                            if (nMpToExpend >= 0)
                            {
                                bForwardLeftAccessible = true;
                                if (nMpToExpend > roForwardLeft.m_MPs)
                                {
                                    roForwardLeft.m_MPs = nMpToExpend; roForwardLeft.bAccessible = true; roForwardLeft.m_ringNode.bAccessible = true;
                                    roForwardLeft.expendMPs();
                                }
                            }
                        }
                    }
                    if (m_ringNode.W__node.AnchorHex != m_ringNode.m_hexField.NullHex)
                    {
                        if( roForwardRight != null) 
                        {
                            nMpCost = m_ringNode.W__node.Omps_Right;
                            roForwardRight.m_MPCostRightHex = nMpCost;
                            nMpToExpend = m_MPs - m_ringNode.W__node.Omps_Right;
                            if (nMpToExpend >= 0)
                            {
                                bForwardRightAccessible = true;
                                if (nMpToExpend > roForwardRight.m_MPs)
                                {
                                    roForwardRight.m_MPs = nMpToExpend; roForwardRight.bAccessible = true; roForwardRight.m_ringNode.bAccessible = true;
                                    roForwardRight.expendMPs();
                                }
                            }
                        }
                    }
                    break;
            }
            // Forward back-links are written after the recursive calls return, and whenever the
            // move was affordable even without improvement, so the last state to reach a target by
            // that move is the one kept.
            if (bForwardRightAccessible && roForwardRight != null)
            {
                roForwardRight.roFromForwardRightHex = this;
            }
            if (bForwardLeftAccessible && roForwardLeft != null)
            {
                roForwardLeft.roFromForwardLeftHex = this;
            }
            // Cached whether or not the move was affordable.
            if (roForwardRight != null)
            {
                ForwardRightHex = roForwardRight.Hex;
            }
            if (roForwardLeft != null)
            {
                ForwardLeftHex = roForwardLeft.Hex;
            }
        }
        catch (System.Exception ex)
        {
            // Runs on any exception in this call. The spread from this state stops and the error
            // is logged with the hex, terrain, counter name and node text. Nothing is rethrown, so
            // the calls higher in the recursion carry on.
            Ring r = m_ringNode.theRing;
            string s = "";
            if (m_ringNode.AnchorHex != null)
            {
                s = m_ringNode.AnchorHex.sName + " " + m_ringNode.AnchorHex.terrainType.ToString();
            }
            else
            {
                s = " Anchor Hex NULL";
            }
            Debug.LogError(s + " " + r.theCounter.sDebugName + "Error in RoLoc " + ex.Message + " " + m_ringNode.sDebugText);
        }
        

    }

    
}
