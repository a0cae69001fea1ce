/*
 * Each Pos is one standing spot for a soldier inside a hex. Init decides from the hex's terrain
 * flags and physics probes against the building layer whether the spot is usable, and may move it.
 * A CheckNavMesh variant then snaps it onto the navmesh or closes it. Usable state is split
 * between m_bClosed (the spot cannot be used) and m_bFree (no soldier holds it). SetSoldier and
 * UnSetSoldier flip m_bFree and keep the soldier's stored position number in step with this spot.
 */
using UnityEngine;
using UnityEngine.AI;

public class Pos : MonoBehaviour
{
    private bool m_bClosed;

    private bool m_bFree = true;

    private Soldier m_Soldier;

    private int m_nPositionNumber;

    private bool m_bNoGround;

    private bool bNoWall, bNoOtherWall;

    /// <summary>
    /// True only when no soldier holds the spot and it has not been closed, so a closed, empty spot
    /// still reports false.
    /// </summary>
    public bool bFree => m_bFree && !m_bClosed;

    public bool bClosed => m_bClosed;

    private bool bIsBuilding;
    private bool bHall;
    private bool bIsTrench;

    [HideInInspector]
    public bool bIsShowGizmo;

    private int nBuildingID;

    public void SetClosed()
    {
        m_bClosed = true;
    }

    public int nPositionNumber => m_nPositionNumber;

    /// <summary>
    /// Used both as the clearance sphere in Init and as the gizmo radius.
    /// </summary>
    public const float fCheckRadiusBuildings = 0.31f;

    public const float fCheckRadiusHills = 0.15f;

    /// <summary>
    /// Radius of the head-height sphere probed 0.7 above the spot in building hexes.
    /// </summary>
    public const float fWallRadius = 0.48f;

    private Hex m_Hex;

    /// <summary>
    /// Branches are tried in order: bridge, building (unless log pile), hill, marsh or shallow
    /// water, then trench. A hex flagged both bridge and building therefore takes the bridge path,
    /// and a hex matching none leaves the spot open at its placed position.
    /// </summary>
    public void Init(int n, Hex h, LayerMask _BuildinglayerMask,
      bool bIsHill,
      bool bIsDepression,
      bool bIsMarshShallowWater,
      bool bIsTrainCar,
      bool bIsLogPile,
      bool bIsBridge,
      bool _bIsTrench,
      LayerMask _GroundlayerMask,
      int _nBuildingID)
    {
        nBuildingID = _nBuildingID;
        bIsTrench = _bIsTrench;
        m_Hex = h;
        m_nPositionNumber = n;
        // A bridge spot with building geometry within 0.2 stays open where it is. Otherwise it is
        // closed, and a ray along the object's own up axis looks for geometry above it. A hit
        // reopens the spot on the hit point, and a miss leaves it closed.
        if (bIsBridge)
        {
            Vector3 vector3_1 = new Vector3(0.0f, 0.3f, 0.0f);
            Vector3 vector3_2 = new Vector3(0.0f, 1.6f, 0.0f);
            if (!Physics.CheckSphere(transform.position, 0.2f, (int)_BuildinglayerMask))
                m_bClosed = true;
            RaycastHit hitInfo;
            if (!m_bClosed || !Physics.Raycast(transform.position, transform.TransformDirection(Vector3.up), out hitInfo, float.PositiveInfinity, (int)_BuildinglayerMask))
                return;
            m_bClosed = false;
            transform.position = hitInfo.point;
        }
        else if (h.bIsBuilding && !bIsLogPile)
        {
            // Every spot in a hall is closed, and bHall also suppresses its gizmo.
            if (h.Building.bHall)
            {
                m_bClosed = true;
                bHall = true;
            }
            else if (bIsTrainCar)
            {
                transform.position = transform.position + new Vector3(0.0f, 0.7f, 0.0f);
                RaycastHit hitInfo;
                if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.down), out hitInfo, float.PositiveInfinity, (int)_BuildinglayerMask))
                    return;
                transform.position = transform.position - new Vector3(0.0f, 0.7f, 0.0f);
                m_bClosed = true;
            }
            else if (nBuildingID == 77)
            {
                Vector3 vWallProbe = new Vector3(0.0f, 0.7f, 0.0f);
                transform.position = transform.position - new Vector3(0.0f, 0.3f, 0.0f);
                Vector3 down = Vector3.down;
                Vector3 up = Vector3.up;
                RaycastHit hitInfo;
                if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.down), out hitInfo, float.PositiveInfinity, (int)_BuildinglayerMask))
                {
                    if (Physics.CheckSphere(transform.position + vWallProbe, fWallRadius, (int)_BuildinglayerMask))
                    {
                        m_bClosed = true;
                        bNoWall = true;
                    }
                    else
                    {
                        if (Physics.CheckSphere(transform.position, fCheckRadiusBuildings, (int)_BuildinglayerMask))
                            return;
                        bNoOtherWall = true;
                        m_bClosed = true;
                    }
                }
                else
                {
                    m_bNoGround = true;
                    m_bClosed = true;
                }
            }
            else
            {
                Vector3 vector3_1 = new Vector3(0.0f, 0.7f, 0.0f);
                Vector3 vector3_2 = new Vector3(0.0f, 1.6f, 0.0f);
                Vector3 down = Vector3.down;
                Vector3 up = Vector3.up;
                RaycastHit hitInfo;
                // The spot stays open only when there is building floor below it, no geometry
                // within fWallRadius at 0.7 above it, and building geometry within 0.31 of it. A
                // missing floor sets m_bNoGround, a head-height hit sets bNoWall, and an empty
                // 0.31 sphere sets bNoOtherWall; all three close the spot.
                if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.down), out hitInfo, float.PositiveInfinity, (int)_BuildinglayerMask))
                {
                    if (Physics.CheckSphere(transform.position + vector3_1, fWallRadius, (int)_BuildinglayerMask))
                    {
                        m_bClosed = true;
                        bNoWall = true;
                    }
                    else
                    {
                        if (Physics.CheckSphere(transform.position, fCheckRadiusBuildings, (int)_BuildinglayerMask))
                            return;
                        bNoOtherWall = true;
                        m_bClosed = true;
                    }
                }
                else
                {
                    m_bNoGround = true;
                    m_bClosed = true;
                }
            }
        }
        else if (bIsHill)
        {
            // Hill spots are always opened, with no probe.
            m_bClosed = false;
        }
        else if (bIsMarshShallowWater)
        {
            m_bClosed = false;
            Physics.CheckSphere(transform.position, 0.6f, (int)_GroundlayerMask);
        }
        else
        {
            // Trench spots are opened and dropped 0.98 below their placed height.
            // CheckNavMeshTrench later confirms they reach the navmesh.
            if (!bIsTrench)
                return;
            m_bClosed = false;
            transform.position = transform.position + new Vector3(0.0f, -0.98f, 0.0f);
            RaycastHit hitInfo;
            Physics.Raycast(transform.position, transform.TransformDirection(Vector3.down), out hitInfo, float.PositiveInfinity, (int)_GroundlayerMask);
        }
    }

    /// <summary>
    /// Snaps to navmesh within 0.2 and reopens the spot. This can override a closed result from
    /// Init; a miss closes it and marks it as having no ground.
    /// </summary>
    public void CheckNavMeshTrench()
    {
        NavMeshHit hit;
        if (NavMesh.SamplePosition(this.transform.position, out hit, 0.2f, NavMesh.AllAreas))
        {
            this.transform.position = hit.position;
            this.m_bClosed = false;
        }
        else
        {
            this.m_bNoGround = true;
            this.m_bClosed = true;
        }
    }

    /// <summary>
    /// Trench spots are skipped because they use CheckNavMeshTrench. A hit within 0.31 only moves
    /// the spot and does not reopen it, so a spot that Init closed stays closed.
    /// </summary>
    public void CheckNavMesh()
    {
        if (this.bIsTrench)
            return;
        NavMeshHit hit;
        if (NavMesh.SamplePosition(this.transform.position, out hit, 0.31f, NavMesh.AllAreas))
        {
            this.transform.position = hit.position;
        }
        else
        {
            this.m_bNoGround = true;
            this.m_bClosed = true;
        }
    }

        /// <summary>
        /// Uses a wider 0.5 radius than the plain check and, unlike it, reopens a spot that is
        /// found.
        /// </summary>
        public void CheckNavMeshMarsh()
    {
            if (this.bIsTrench)
                return;

            NavMeshHit hit;
        if (NavMesh.SamplePosition(this.transform.position, out hit, 0.5f, NavMesh.AllAreas))
        {
            this.transform.position = hit.position;
            this.m_bClosed = false;
        }
        else
        {
            this.m_bNoGround = true;
            this.m_bClosed = true;
        }
    }

    /// <summary>
    /// The 1.0 radius reaches past the 0.7 lift applied in Init. A hit reopens spots that Init
    /// closed.
    /// </summary>
    public void CheckNavMeshTrainCar()
    {
        NavMeshHit hit;
        if (NavMesh.SamplePosition(this.transform.position, out hit, 1f, NavMesh.AllAreas))
        {
            this.transform.position = hit.position;
            this.m_bClosed = false;
        }
        else
        {
            this.m_bNoGround = true;
            this.m_bClosed = true;
        }
    }


    /// <summary>
    /// Samples 0.3 below the current spot. On a miss the spot still moves down 0.3 and is closed,
    /// but m_bNoGround is left as it was.
    /// </summary>
    public void CheckNavMeshLogPile(LayerMask _BuildinglayerMask)
    {


        NavMeshHit hit;
        Vector3 vector3_1 = new Vector3(0.0f, 0.3f, 0.0f);
        if (NavMesh.SamplePosition(this.transform.position - vector3_1, out hit, 0.31f, NavMesh.AllAreas))
        {
            this.m_bClosed = false;
            this.m_bNoGround = false;
            this.transform.position = hit.position;
        }
        else
        {
            this.transform.position = this.transform.position - vector3_1;
            this.m_bClosed = true;
        }
    }

    /// <summary>
    /// A closed spot passes because it will never be used. An open spot passes only when navmesh
    /// lies within 0.31 in any area (-1).
    /// </summary>
    public bool TestNavMesh()
    {
        if (m_bClosed)
            return true;

            NavMeshHit hit;
        if (NavMesh.SamplePosition(this.transform.position, out hit, 0.31f, -1))
            return true;

        return false;
    }

    /// <summary>
    /// The reverse of TestNavMesh for closed spots: a closed spot is reported as unusable.
    /// </summary>
    public bool TestForVehicle()
    {
        if (m_bClosed)
            return false;

            NavMeshHit hit;
        if (NavMesh.SamplePosition(this.transform.position, out hit, 0.31f, -1))
            return true;

        return false;
    }

    /// <summary>
    /// Colours show magenta for no ground (taking priority), then blue for occupied, green for open
    /// and free, and red for closed. Hall spots draw nothing.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (!bIsShowGizmo)
            return;

        if (bHall)
            return;

            float _fCheckRadiusBuildings = fCheckRadiusBuildings;
        if (!m_bNoGround)
        {
            if (!this.m_bFree)
            {
                Gizmos.color = Color.blue;
                Gizmos.DrawSphere(this.transform.position, _fCheckRadiusBuildings);
            }
            else if (!this.m_bClosed)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawSphere(this.transform.position, _fCheckRadiusBuildings);
            }
            else
            {
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(this.transform.position, _fCheckRadiusBuildings);
            }
        }
        else
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(this.transform.position, _fCheckRadiusBuildings);
        }
    }

    /// <summary>
    /// Does not check bFree, so the caller must. It returns the local offset, which PosGrid adds to
    /// the hex centre, and gives the soldier this spot's number so it can be freed later.
    /// </summary>
    public Vector3 SetSoldier(Soldier s)
    {
        this.m_Soldier = s;
        this.m_Soldier.setPositionNumber(this.m_nPositionNumber);
        this.m_bFree = false;
        return this.transform.localPosition;
    }

    public void UnSetSoldier(Soldier s)
    {
        // Stores -1 so PosGrid.UnSetSoldier can tell that the soldier holds no spot.
        s.setPositionNumber(-1);
        this.m_Soldier = (Soldier)null;
        this.m_bFree = true;
    }
}
