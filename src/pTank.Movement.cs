/*
 * Moves a tank model along a path of hexes and turns its hull, turret, gun and anti-aircraft gun
 * toward target orientations every frame. SetPath takes a list of RingNode entries. With one hex
 * it only turns in place; with more, SetPathPoints builds spline control points and one-shot
 * triggers for the Dreamteck SplineFollower, and motion starts. OnEndReached finishes a move: it
 * stops the engine and effects, sets the final facing and notifies the counter. Update drives each
 * rotation through a flag and target pair, with one shared fRotationTime deadline, and chains the
 * turret, gun and shell steps; while garage rotation is active it spins parts by hand instead.
 */
using Cinemachine;
using Dreamteck.Splines;
using GPUInstancer;
using myFunctions;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Influence;

public partial class pTank : MonoBehaviour
{
    /// <summary>
    /// Runs when the follower finishes the path. It clears m_bMoving, stops spurs and engine,
    /// records traversed hexes and turns the spline off, then starts a final turn with a 2-second
    /// deadline that Update enforces. Gun counters hide their crew and do a quick end-of-move
    /// setup. The four unload action types unload the tank. The counter is told it reached its
    /// target only after unloading.
    /// </summary>
    private void OnEndReached()
    {
        if (bDebugPath)
            Debug.Log("End reached " + m_theCounter.actualCounterHex.sName);
        m_bMoving = false;
        StopSpurs();
        RotationToHexDirection(m_nDirection);
        // With applyRotation off the follower no longer steers the hull, so from here only
        // Update's RotateTowards changes it.
        m_SplineFollower.motion.applyRotation = false;
        m_bRotating = true;
        fRotationTime = 2f;
        StopEngine(m_actionType);
        CheckHexTraversed();
        SplineOff();
        if (theCounter.bIsGun)
        {
            theCounter.theCrewMannedBy.HideTankOrSoldiers();
            QuickSetupEndMove();
        }
        if (m_actionType == Types.ActionType.MoveStopUnload || m_actionType == Types.ActionType.MoveStopUnload_OpenHatch
            || m_actionType == Types.ActionType.MoveStopUnload_withRiders || m_actionType == Types.ActionType.MoveStopUnload_OpenHatch_withRiders)
        {
            UnLoad();
            // Only the active counter of a human player is reactivated after unloading; the same
            // condition gates the hex highlight below.
            if (m_theCounter.owningPlayer.bHuman && m_theCounter.bIsActiv)
                world.activeCounter.ActivateAfterUnload();
        }
        theCounter.TellReachTarget();
        if (m_theCounter.owningPlayer.bHuman && m_theCounter.bIsActiv)
            world.ActiveHex.Show(m_theCounter.actualCounterHex, "OnEndReached");
    }


    /// <summary>
    /// Debug helper that calls DebugPoint on every point built by SetPathPoints.
    /// </summary>
    private void DebugPathPoints()
    {
        foreach(PathPoint P in aPathPointsList)
        {
            P.DebugPoint();
        }
    }

    /// <summary>
    /// Builds the spline for a hex list. SetPath passes its list with the target at element 0, so
    /// the copy is reversed and iteration runs from the start hex to the target. For each pair of
    /// neighbours it adds a centre point in the current hex, a leave point, a raised point when a
    /// wall or bocage side separates them, and an enter point in the next hex; the final hex gets
    /// an End point. Each point becomes a control point and gets a one-shot forward trigger at its
    /// projected spline position. Needs at least two hexes, which is the only case in which SetPath
    /// calls it.
    /// </summary>
    public void SetPathPoints(List<Hex> _aHexPath)
    {
        // Both lists are rebuilt on every call, so points from an earlier path never mix in.
        aHexTraversed.Clear();
        aPathPointsList.Clear();
        int nNextIndex = 0;
        Hex h = null;
        Hex hNext = null;
        Vector3 CrossPath = new Vector3();
        Vector3 v1 = new Vector3();
        Vector3 v2 = new Vector3();
        Vector3 v3 = new Vector3();
        Vector3 v4 = new Vector3();
        Vector3 v5 = new Vector3();
        bool bHasWalls = false;
        List<Hex> aPathHexes = new List<Hex>();
        Types.ElevationType nElevLast = Types.ElevationType.Zero;
        Types.ElevationType nElevNext = Types.ElevationType.Zero;

        // Height lift added to every point so the follower rides above the hex surface.
        float fOffsy = 1f;

        foreach(Hex _hex in _aHexPath)
        {
            aPathHexes.Add(_hex);
        }
        aPathHexes.Reverse();

        SplineOn();

        for (int i = 0; i < aPathHexes.Count; i++)
        {
            h = aPathHexes[i];
            nElevLast = h.Elevation;
            
            nNextIndex = i + 1;
            if(nNextIndex < aPathHexes.Count)
            {
                hNext = aPathHexes[nNextIndex];
                nElevNext = hNext.Elevation;
                // Wall and bocage hexsides both count as walls and add a raised crossing point
                // between the two hexes.
                if (h.getHexSideToHex(hNext) == Types.HexSideType.Wall || h.getHexSideToHex(hNext) == Types.HexSideType.Bocage)
                    bHasWalls = true;
                else
                    bHasWalls = false;
            }
            else
            {
                hNext = null;//last point
            }

            if (hNext != null)
            { 
                //mitte punkt
                v1 = h.center;
                v1.y += fOffsy;
                // Water, marsh and shallow water use the flat centre with height forced to 0, plus
                // the lift. Other terrain applies one fixed adjustment, checked in this order: a
                // bridge centre ends 1.41 above h.center, a beach 1.14, a trench 0.06 (1 - 0.94),
                // a railroad 1.21.
                if (h.terrainType == Types.TerrainType.Water || h.terrainType == Types.TerrainType.Marsh || h.terrainType == Types.TerrainType.ShallowWater)
                {
                    v1 = h.centerFlat;
                    v1.y = 0f;
                    v1.y += fOffsy;
                }
                else if (h.terrainType == Types.TerrainType.Bridge)
                    v1.y += 0.41f;
                else if (h.terrainType == Types.TerrainType.Beach)
                    v1.y += 0.14f;
                else if (h.terrainType == Types.TerrainType.Trench)
                    v1.y -= 0.94f;
                else if (h.bIsRailroad)
                    v1.y += 0.21f;
                aPathPointsList.Add(new PathPoint(h, v1, PathPointType.CenterHex));


                //aPathHexes als Dreamteck.Splines.SplinePoint[] verpackt und übergeben werden
                if (hNext.terrainType == Types.TerrainType.Water || hNext.terrainType == Types.TerrainType.Marsh || hNext.terrainType == Types.TerrainType.ShallowWater)
                {
                    v2 = hNext.centerFlat;
                    v2.y += fOffsy;
                }  
                else
                {
                    v2 = hNext.center;
                    v2.y += fOffsy;
                }
                    
                //find cross        
                v3 = (v1 + v2) * 0.5f;
                // Leave point geometry: v3 is the midpoint between the two centres, on the shared
                // border, at the current hex's height. v4 lies a quarter of the way, and v5 three
                // eighths. Example: v1=(0,1,0), v2=(8,3,0) gives v3=(4,1,0), v4=(2,1,0),
                // v5=(3,1,0).
                v3.y = v1.y;
                v4 = (v3 + v1) * 0.5f;
                v4.y = v1.y;
                v5 = (v3 + v4) * 0.5f;

                // Dropping from level ground into a depression without a wall leaves at the border
                // itself instead of at v5.
                if( nElevLast == Types.ElevationType.Zero && nElevNext == Types.ElevationType.Depression && bHasWalls == false )
                {
                    CrossPath = v3;
                }
                else
                {
                    CrossPath = v5;
                }

                aPathPointsList.Add(new PathPoint(h, CrossPath, PathPointType.LeaveHex));

                // The wall point sits on the border, 1.2 above the current hex's path height. It
                // is tagged CenterHex for the next hex, so crossing it fires the CenterHex
                // callback with a yellow trigger.
                if(bHasWalls)
                {
                    CrossPath = v3;
                    CrossPath.y += 1.2f;    //wall height
                    aPathPointsList.Add(new PathPoint(hNext, CrossPath, PathPointType.CenterHex));
                }

                //find cross        
                v3 = (v1 + v2) * 0.5f;
                // The enter point mirrors the leave point from the next hex's side at v2's height,
                // with v4 three quarters and v5 five eighths of the way. The same example gives
                // v3=(4,3,0), v4=(6,3,0), v5=(5,3,0).
                v3.y = v2.y;
                v4 = (v3 + v2) * 0.5f;
                v4.y = v2.y;
                v5 = (v3 + v4) * 0.5f;

                
                // When the next hex is water, marsh or shallow water, CrossPath is not recomputed
                // and the enter point reuses the leave point or raised wall point just added.
                if (hNext.terrainType != Types.TerrainType.Water && hNext.terrainType != Types.TerrainType.Marsh && hNext.terrainType != Types.TerrainType.ShallowWater)
                {
                    // Climbing out of a depression onto level ground without a wall enters at the
                    // border.
                    if (nElevNext == Types.ElevationType.Zero && nElevLast == Types.ElevationType.Depression && bHasWalls == false)
                    {
                        CrossPath = v3;
                    }
                    else
                    {
                        CrossPath = v5;
                    }
                }
                
                    
                aPathPointsList.Add(new PathPoint(hNext, CrossPath, PathPointType.EnterHex));
            }
            else
            {
                //last point
                if (h.terrainType == Types.TerrainType.Water || h.terrainType == Types.TerrainType.Marsh || h.terrainType == Types.TerrainType.ShallowWater)
                {
                    // The End point takes centerFlat or center plus the lift, then the same
                    // bridge, beach, trench or railroad adjustment as the centre point.
                    v1 = h.centerFlat;
                    v1.y += fOffsy;
                }
                else
                {
                    v1 = h.center;
                    v1.y += fOffsy;
                }
                if (h.terrainType == Types.TerrainType.Bridge)
                    v1.y += 0.41f;
                else if (h.terrainType == Types.TerrainType.Beach)
                    v1.y += 0.14f;
                else if (h.terrainType == Types.TerrainType.Trench)
                    v1.y -= 0.94f;
                else if (h.bIsRailroad)
                    v1.y += 0.21f;
                aPathPointsList.Add(new PathPoint(h, v1, PathPointType.End));
            }
        }

        // Type fixups by index. With two hexes the list is centre, leave, enter, End, so index 0
        // becomes StartHex and index 2, the enter point, becomes PreRotation. A wall adds one
        // point before the enter point.
        aPathPointsList[0].PathPointType = PathPointType.StartHex;
        aPathPointsList[aPathPointsList.Count - 2].PathPointType = PathPointType.PreRotation;
        aPathPointsList[aPathPointsList.Count - 1].PathPointType = PathPointType.End;

        // Control points follow list order, so spline percent grows from the start hex toward the
        // target.
        SplinePoint[] points = new SplinePoint[aPathPointsList.Count];
        for (int i = 0; i < points.Length; i++)
        {
            v1 = aPathPointsList[i].Position;
            points[i] = new SplinePoint(v1);
        }
        //set points
        m_SplineComputer.SetPoints(points);

        //Add Trigger
        double nexttrigt;
        // Replacing the trigger array drops triggers left from a previous path before the new ones
        // are added.
        m_SplineFollower.triggers = new Dreamteck.Splines.Trigger[0];
        // Each trigger sits at Project(position), the spline percent nearest the point, and fires
        // only moving forward and once. AddTrigger appends, so the last array element is the
        // trigger just added.
        foreach (PathPoint P in aPathPointsList)
        {
            switch (P.PathPointType)
            {
                case PathPointType.StartHex:
                    nexttrigt = m_SplineComputer.Project(P.Position);
                    m_SplineFollower.AddTrigger(Trigger.Type.Forward, StartHex, nexttrigt);
                    m_SplineFollower.triggers[m_SplineFollower.triggers.Length - 1].workOnce = true;
                    break;

                case PathPointType.EnterHex:
                    nexttrigt = m_SplineComputer.Project(P.Position);
                    m_SplineFollower.AddTrigger(Trigger.Type.Forward, EnterHex, nexttrigt);
                    m_SplineFollower.triggers[m_SplineFollower.triggers.Length - 1].workOnce = true;
                    break;

                case PathPointType.CenterHex:
                    nexttrigt = m_SplineComputer.Project(P.Position);
                    m_SplineFollower.AddTrigger(Trigger.Type.Forward, CenterHex, nexttrigt);
                    Dreamteck.Splines.Trigger trg = m_SplineFollower.triggers[m_SplineFollower.triggers.Length - 1];
                    trg.workOnce = true;
                    // The colour only marks the trigger visually; the callback is what sets its
                    // behaviour.
                    trg.color = Color.yellow;
                    break;

                case PathPointType.LeaveHex:
                    nexttrigt = m_SplineComputer.Project(P.Position);
                    m_SplineFollower.AddTrigger(Trigger.Type.Forward, LeaveHex, nexttrigt);
                    m_SplineFollower.triggers[m_SplineFollower.triggers.Length - 1].workOnce = true;
                    break;

                case PathPointType.PreRotation:
                    nexttrigt = m_SplineComputer.Project(P.Position);
                    m_SplineFollower.AddTrigger(Trigger.Type.Forward, PreRotation, nexttrigt);
                    Dreamteck.Splines.Trigger trg2 = m_SplineFollower.triggers[m_SplineFollower.triggers.Length - 1];
                    trg2.workOnce = true;
                    trg2.color = Color.red;
                    break;

                // Wall points reuse the CenterHex callback, marked red.
                case PathPointType.Wall:
                    nexttrigt = m_SplineComputer.Project(P.Position);
                    m_SplineFollower.AddTrigger(Trigger.Type.Forward, CenterHex, nexttrigt);
                    Dreamteck.Splines.Trigger trg3 = m_SplineFollower.triggers[m_SplineFollower.triggers.Length - 1];
                    trg3.workOnce = true;
                    trg3.color = Color.red;
                    break;
            }
        }
        // Starts the reached-point index at zero for the new path.
        nPathPointReached = 0;
    }



    /// <summary>
    /// Starts a move or an in-place turn. It stores the lead counter, action type and final
    /// direction, then converts the nodes to their anchor hexes: element 0 is the target and the
    /// last element is where the spline starts. Returns 0 for an empty list and 1 otherwise. For
    /// any non-empty path it hides the arrows, closes the door and starts the engine.
    /// </summary>
    public int SetPath(List<RingNode> _aHexNodePath, Types.VehicleDirection _nDirection, Types.ActionType actionType, Counter _LeadCounter)
    {
        m_LeadCounter = _LeadCounter;
        m_actionType = actionType;
        m_nDirection = _nDirection;

        aHexPath.Clear();
        // Snaps the counter onto its current hex before a new path is built.
        theCounter.SetCounterPosition(theCounter.actualCounterHex);
        
        if(_aHexNodePath.Count == 0)
        {
            Debug.LogError("nHexInPath " + nHexInPath.ToString() + " count " + aHexPath.Count.ToString());
            return 0;
        }    

        foreach (RingNode n in _aHexNodePath)
        {
            aHexPath.Add(n.AnchorHex);
        }

        m_reorderHex = null;

        // nHexInPath counts steps, not hexes: a three-hex path gives 2.
        nHexInPath = aHexPath.Count - 1;

        m_lastHex = aHexPath[aHexPath.Count-1];
        m_TargetHex = aHexPath[0];
        m_firstHex = null;
        if (aHexPath.Count>=2)
        {
            // m_firstHex is the second-to-last element, the first hex entered after the start; it
            // stays null for a single hex.
            m_firstHex = aHexPath[aHexPath.Count - 2];
        }

        if (bDebugTank)
            Debug.Log("nHexInPath " + nHexInPath.ToString() + " Target Hex " + m_TargetHex.sName + " First Hex " + m_firstHex.sName);



        if (aHexPath.Count == 1)
        {
            // bInHexRotation tells Update to stop the engine when this turn ends, since no spline
            // end will call OnEndReached.
            bInHexRotation = true;
            RotationToHexDirection(m_nDirection);
            m_SplineFollower.motion.applyRotation = false;
            m_bRotating = true;
            fRotationTime = 2f;
        }
        else
        {
            //oben (immer) drüber lassen
            bInHexRotation = false;
            SplineOn();
            SetPathPoints(aHexPath);

            // Rotation speed is in degrees per second for Update's RotateTowards. At 120.2, a
            // 180-degree final turn takes about 1.5 s, inside the 2-second deadline.
            m_SplineFollower.followSpeed = 16;
            m_toRotationSpeed = 120.2f;
            // Restart puts the follower back at the spline's start before motion is enabled.
            m_SplineFollower.Restart();
            m_SplineFollower.motion.applyRotation = true;
            if (bDebugTank)
                print("moving");
            m_bMoving = true;
        }


        // A turret left aimed from firing is turned back to its stored m_turretDirection before
        // driving.
        if (m_bWasTurretFireRotating)
        {
            RotateTurretTo(m_turretDirection);
            RotateGunToZero();
        }




        // The direction arrows stay hidden while moving; Update shows them again when a hull turn
        // completes.
        this.VCA_Arrow.Hide();
        this.TCA_Arrow.Hide();

        bAnimStarted = true;
        CloseDoor();

        StartEngine(actionType);


        return 1;
    }

    /// <summary>
    /// Per-frame driver. Outside garage mode, each rotation kind moves its part toward a target
    /// quaternion with RotateTowards until Approximately_Equal, then runs its follow-up step. In
    /// garage mode the direction flags set by the Garage methods spin parts directly instead.
    /// </summary>
    void Update()
    {
        // The binocular idle animation counts down only while stationary, with the hatch open and
        // binocular crew set.
        if (!m_bMoving && m_bCrew_Binoc && m_bHatchIsOpen)
        {
            m_fBinocTime -= Time.deltaTime;
            if (m_fBinocTime <= 0)
                AnimateBinoc();
        }

        if (!m_bGarageRotating)
        {
            if (m_bRotating || m_bTurretRotating || m_bTurretFireRotating || m_bGun_Side_FireRotating || m_bGunFireRotating || m_bAssaultGun_Side_FireRotating || m_bAAMGFireRotating)
            {
                // fRotationTime is one deadline shared by all rotation kinds, and each start call
                // sets it to 2, so starting a new rotation extends any still running. Once it
                // drops below zero, each active rotation is snapped to its target in this frame
                // before the normal stepping below.
                if (fRotationTime > 0)
                    fRotationTime -= Time.deltaTime;

                if (fRotationTime < 0)
                {
                    if (m_bRotating)
                    {
                        if(world.bIsMe)
                            Debug.Log(" m_bRotating Interupted " + theCounter.sDebugName + " " + fRotationTime.ToString("F"));
                        transform.rotation = m_toRotation;
                        m_bRotating = false;
                    }

                    if (m_bTurretRotating)
                    {
                        Turret.localRotation = m_toTurretRotation;
                        this.TCA_Arrow.Show();
                        m_tankAudio.AudioStopTurnTurret();
                        m_bTurretRotating = false;
                    }

                    if (m_bTurretFireRotating)
                    {
                        if (world.bIsMe)
                            Debug.Log(" m_bTurretFireRotating Interupted " + theCounter.sDebugName + " " + fRotationTime.ToString("F"));
                        Turret.localRotation = m_toTurretFireRotation;
                        m_tankAudio.AudioStopTurnTurret();
                        // A snapped fire turn still chains into aiming the gun, so firing proceeds
                        // even when the turret turn timed out.
                        RotateGunToFireAtHex(m_FireAtTargetHex);
                        m_bTurretFireRotating = false;
                    }

                    if (m_bGunFireRotating)
                    {
                        bool GunReady = false, GunSideReady = false;
                        if (Gun)
                        {
                            if (world.bIsMe)
                                Debug.Log(" m_bGunFireRotating Interupted " + theCounter.sDebugName + " " + fRotationTime.ToString("F"));
                            Gun.transform.localRotation = m_toGun_UpDown_FireRotation;
                            GunReady = true;
                        }

                        if (m_bGun_Side_FireRotating)
                        {
                            if (world.bIsMe)
                                Debug.Log(" m_bGunFireRotating Interupted " + theCounter.sDebugName + " " + fRotationTime.ToString("F"));
                            Gun_Side_Rotation.localRotation = m_toGun_Side_FireRotation;
                            GunSideReady = true;
                            m_bGun_Side_FireRotating = false;
                        }
                        else if (m_bAssaultGun_Side_FireRotating)
                        {
                            if (world.bIsMe)
                                Debug.Log(" m_bGunFireRotating Interupted " + theCounter.sDebugName + " " + fRotationTime.ToString("F"));
                            Root.localRotation = m_toAssautlGun_Side_FireRotation;
                            GunSideReady = true;
                            m_bAssaultGun_Side_FireRotating = false;
                        }
                        else
                            GunSideReady = true;

                        if (GunReady && GunSideReady)
                        {
                            StartGunShell();
                            m_bGunFireRotating = false;
                        }
                    }

                    if (m_bAAMGFireRotating)
                    {
                        AAMG_Center.localRotation = m_toAAMGFireRotation;
                        Animate_FireAAMG_afterRotation();
                        m_bAAMGFireRotating = false;
                    }
                }
            }

            // Hull turn. On arrival the arrows reappear unless bIsTuTarget, with the hull arrow
            // skipped for guns.
            if (m_bRotating)
            {
                //UNITY BUG: use Approximately_Equal -> correct rotation even if rotating quaternions has short (not 0) distance by bug
                if (!transform.rotation.Approximately_Equal( m_toRotation))
                {
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, m_toRotation, Time.deltaTime * m_toRotationSpeed);
                }
                else
                {

                    if(!bIsTuTarget)
                    {
                        if(!m_bIsGun)
                            this.VCA_Arrow.Show();

                        this.TCA_Arrow.Show();
                    }

                    m_bRotating = false;
                    if (bInHexRotation)
                    {
                        bInHexRotation = false;
                        StopEngine(m_actionType);
                    }


                    // Infantry in the hex is reordered after each finished hull turn, once the
                    // world has started.
                    if (world.bStarted)
                        m_theCounter.actualCounterHex.ReorderInfantry();
                }
            }

            if (m_bTurretRotating)
            {
                if (!Turret.localRotation.Approximately_Equal( m_toTurretRotation))
                    Turret.localRotation = Quaternion.RotateTowards(Turret.localRotation, m_toTurretRotation, Time.deltaTime * m_toRotationSpeed);
                else
                {
                    this.TCA_Arrow.Show();
                    m_tankAudio.AudioStopTurnTurret();
                    m_bTurretRotating = false;
                }
            }

            // Fire sequence step one: RotateTurretToFireAtHex sets this flag. On arrival
            // RotateGunToFireAtHex sets the pitch and side targets and m_bGunFireRotating, handled
            // next.
            if (m_bTurretFireRotating)
            {
                if (!Turret.localRotation.Approximately_Equal( m_toTurretFireRotation))
                    Turret.localRotation = Quaternion.RotateTowards(Turret.localRotation, m_toTurretFireRotation, Time.deltaTime * m_toRotationSpeed);
                else
                {
                    m_tankAudio.AudioStopTurnTurret();
                    RotateGunToFireAtHex(m_FireAtTargetHex);
                    m_bTurretFireRotating = false;
                }
            }

            if (m_bGunFireRotating)
            {
                // Readiness is recomputed every frame. A side rotation clears its own flag on
                // arrival, so later frames reach the final else and set GunSideReady.
                // StartGunShell therefore runs once pitch and side have both arrived, in either
                // order.
                bool GunReady = false, GunSideReady = false;
                if (Gun)
                {
                    if (!Gun.transform.localRotation.Approximately_Equal( m_toGun_UpDown_FireRotation))
                        Gun.transform.localRotation = Quaternion.RotateTowards(Gun.transform.localRotation, m_toGun_UpDown_FireRotation, Time.deltaTime * m_toRotationSpeed);
                    else
                    {
                        GunReady = true;
                    }
                }

                if (m_bGun_Side_FireRotating)
                {
                    if (!Gun_Side_Rotation.localRotation.Approximately_Equal( m_toGun_Side_FireRotation))
                        Gun_Side_Rotation.localRotation = Quaternion.RotateTowards(Gun_Side_Rotation.localRotation, m_toGun_Side_FireRotation, Time.deltaTime * m_toRotationSpeed);
                    else
                    {
                        GunSideReady = true;
                        m_bGun_Side_FireRotating = false;
                    }
                }
                else if (m_bAssaultGun_Side_FireRotating)
                {
                    if (!Root.localRotation.Approximately_Equal( m_toAssautlGun_Side_FireRotation))
                        Root.localRotation = Quaternion.RotateTowards(Root.localRotation, m_toAssautlGun_Side_FireRotation, Time.deltaTime * m_toRotationSpeed);
                    else
                    {
                        GunSideReady = true;
                        m_bAssaultGun_Side_FireRotating = false;
                    }
                }
                else
                    GunSideReady = true;

                if (GunReady && GunSideReady)
                {
                    StartGunShell();
                    m_bGunFireRotating = false;
                }
            }

            //AAMG
            if (m_bAAMGFireRotating)
            {
                // The AAMG turns independently of the turret and fires through
                // Animate_FireAAMG_afterRotation on arrival.
                if (!AAMG_Center.localRotation.Approximately_Equal( m_toAAMGFireRotation))
                    AAMG_Center.localRotation = Quaternion.RotateTowards(AAMG_Center.localRotation, m_toAAMGFireRotation, Time.deltaTime * m_toRotationSpeed);
                else
                {
                    Animate_FireAAMG_afterRotation();
                    m_bAAMGFireRotating = false;
                }
            }
        }
        else
        {
            // Garage mode: left turns use m_fGarageRotateSpeed and right turns a fixed 35 degrees
            // per second. Side guns turn at a third of the rate and the AAMG at 1.5 times.
            if (m_bGarageRotatingTCALeft)
            {
                if (m_bHasGun_Side_Rotation)
                {
                    // The limit compares the raw quaternion y component of the local rotation, not
                    // an angle, so m_fMaxGunLeft and m_fMaxGunRigth are in quaternion units. With
                    // a side gun the turret itself is never turned here.
                    if (Gun_Side_Rotation.localRotation.y < m_fMaxGunLeft)
                        Gun_Side_Rotation.Rotate(Vector3.up, m_fGarageRotateSpeed * Time.deltaTime * 0.33f);
                }
                else
                    Turret.Rotate(Vector3.up, m_fGarageRotateSpeed * Time.deltaTime);
            }
                

            if (m_bGarageRotatingTCARight)
            {
                if (m_bHasGun_Side_Rotation)
                {
                    if (Gun_Side_Rotation.localRotation.y > m_fMaxGunRigth)
                        Gun_Side_Rotation.Rotate(Vector3.up, -35f * Time.deltaTime * 0.33f);
                }
                else
                    Turret.Rotate(Vector3.up, -35f * Time.deltaTime);
            }

            // The hull turns about its own up axis, the default space of Transform.Rotate.
            if (m_bGarageRotatingVCALeft)
                transform.Rotate(Vector3.up, m_fGarageRotateSpeed * Time.deltaTime);

            if (m_bGarageRotatingVCARight)
                transform.Rotate(Vector3.up, -35f * Time.deltaTime);

            if (m_bGarageRotatingAAMGLeft)
                AAMG_Center.Rotate(Vector3.up, m_fGarageRotateSpeed * Time.deltaTime*1.5f);

            if (m_bGarageRotatingAAMGRight)
                AAMG_Center.Rotate(Vector3.up, -35f * Time.deltaTime * 1.5f);

            // Barrel limits compare the quaternion x component. Up is the negative rotation, so
            // m_fMaxGunUp acts as a lower bound on x.
            if (m_bGarageRotatingBarrelUp)
            {
                if (Gun.transform.localRotation.x > m_fMaxGunUp)
                    Gun.transform.Rotate(Vector3.right, -35f * Time.deltaTime * 0.33f);
            }

            if (m_bGarageRotatingBarrelDown)
            {
                if (Gun.transform.localRotation.x < m_fMaxGunDown)
                    Gun.transform.Rotate(Vector3.right, m_fGarageRotateSpeed * Time.deltaTime * 0.33f);
            }
        }
    }

    /// <summary>
    /// Maps the six hex facings to yaw angles 60 degrees apart: Left 90, LeftUp 150, LeftDown 210,
    /// Right 270, RightUp 330, RightDown 30. Any other value logs an error and yields yaw 0. It
    /// only returns the rotation and leaves the transform alone.
    /// </summary>
    public Quaternion RotationToHexDirection(Types.VehicleDirection nDir)
    {
        float fAngle = 0;
        switch (nDir)
        {
            case Types.VehicleDirection.Left: fAngle = 90; break;
            case Types.VehicleDirection.LeftUp: fAngle = 150; break;
            case Types.VehicleDirection.LeftDown: fAngle = 210; break;
            case Types.VehicleDirection.Right: fAngle = 270; break;
            case Types.VehicleDirection.RightUp: fAngle = 330; break;
            case Types.VehicleDirection.RightDown: fAngle = 30; break;
            default: Debug.LogError(" Direction != 1-6 " + nDir.ToString()); break;
        }
        return Quaternion.Euler(0, fAngle, 0);
    }

    /// <summary>
    /// Wrecks and burning wrecks keep their facing. Otherwise the hull is set instantly and
    /// m_toRotation matches it. Update's next frame then finds the turn done and only runs the
    /// completion effects: arrows, engine stop for in-hex turns, infantry reorder.
    /// </summary>
    public void setOnHexDirection(Types.VehicleDirection nDir, string sOrigin)
    {
        if (bIsWreck || bIsBurningWreck)
            return;

        m_nDirection = nDir;
        transform.rotation = RotationToHexDirection(m_nDirection);
        m_toRotation = transform.rotation;
        m_bRotating = true;
        fRotationTime = 2f;
    }

    /// <summary>
    /// Turret directions are 60-degree steps relative to the hull, from -120 to 180 for Plus3.
    /// </summary>
    Quaternion TurretRotationToHexDirection(Types.TurretDirection t)
    {
        float fAngle = 0;
        switch (t)
        {
            case Types.TurretDirection.Minus2: fAngle = -120; break;
            case Types.TurretDirection.Minus1: fAngle = -60; break;
            case Types.TurretDirection.Plus1: fAngle = 60; break;
            case Types.TurretDirection.Plus2: fAngle = 120; break;
            case Types.TurretDirection.Plus3: fAngle = 180; break;
            case Types.TurretDirection.Zero: fAngle = 0; break;
        }

        return Quaternion.Euler(0, fAngle, 0);
    }

    /// <summary>
    /// Only turreted vehicles respond. Clearing m_bWasTurretFireRotating marks the turret as no
    /// longer fire-aimed; RotateGunToZero checks that flag.
    /// </summary>
    public void RotateTurretTo(Types.TurretDirection t)
    {
        if (m_bTurreted)
        {
            m_turretDirection = t;
            m_toTurretRotation = TurretRotationToHexDirection(m_turretDirection);
            // The turret arrow is set to the target at once but stays hidden until Update finishes
            // the turn.
            TCA_Arrow.transform.localRotation = m_toTurretRotation;
            this.TCA_Arrow.Hide();
            m_bTurretRotating = true;
            fRotationTime = 2f;
            m_bWasTurretFireRotating = false;
            m_tankAudio.AudioStartTurnTurret();
        }
    }

    /// <summary>
    /// Takes the yaw-only turn from the turret's forward to the flattened direction to the hex
    /// centre and composes it onto the current local rotation as the target. Non-turreted vehicles
    /// only log here; their side aim is set in RotateGunToFireAtHex.
    /// </summary>
    void RotateTurretToFireAtHex(Hex h)
    {
        if (m_bTurreted)
        {
            Vector3 turretToHex = h.center - Turret.position;
            m_toTurretFireRotation = Quaternion.FromToRotation(Turret.forward, new Vector3(turretToHex.x, 0, turretToHex.z));
            m_toTurretFireRotation = Turret.localRotation * m_toTurretFireRotation;

            m_bTurretFireRotating = true;
            fRotationTime = 2f;
            m_bWasTurretFireRotating = true;
            m_tankAudio.AudioStartTurnTurret();
        }
        else
        {
            Debug.Log("Rotate AssaultGun " + this.name);
        }

    }

    /// <summary>
    /// Returns barrel pitch to zero, plus the side-rotation yaw when one exists, or the Root yaw
    /// for non-turreted vehicles that are not bIsTuTarget. It acts only with a barrel and a Gun,
    /// after a fire aim set m_bWasTurretFireRotating.
    /// </summary>
    public void RotateGunToZero()
    {
        if (bHasBarrel && Gun && m_bWasTurretFireRotating)
        {
            m_toGun_UpDown_FireRotation = Quaternion.Euler(0, 0, 0);
            m_bGunFireRotating = true;

            if (m_bHasGun_Side_Rotation)
            {
                fRotationTime = 2f;
                m_toGun_Side_FireRotation = Quaternion.Euler(0, 0, 0);
                m_bGunFireRotating = true;
                m_bGun_Side_FireRotating = true;
            }
            else if (!m_bTurreted && !bIsTuTarget)
            {
                m_toAssautlGun_Side_FireRotation = Quaternion.Euler(0, 0, 0);
                fRotationTime = 2f;
                m_bAssaultGun_Side_FireRotating = true;
                m_bGunFireRotating = true;
            }
        }
    }

    /// <summary>
    /// Without a Gun it logs and returns, so no gun rotation or shell starts. The side aim uses
    /// Gun_Side_Rotation when present, otherwise the Root for non-turreted vehicles, with the same
    /// flatten-and-compose method as the turret.
    /// </summary>
    private void RotateGunToFireAtHex(Hex h)
    {
        if (!Gun)
        {
            Debug.LogError("no gun in " + m_theCounter.sName);
            return;
        }

        if (bHasBarrel)
        {
            if (h.center.y > Gun.transform.position.y)
            {
                Vector3 gunToHex = Gun.transform.position - h.center;
                // Pitch is 90 minus the angle between the hull's up axis and the vector from the
                // hex centre to the gun. Example: a hex 10 units away and 10 below gives 45
                // degrees to up and Euler x 45, which tilts the barrel down; a level target gives
                // 0.
                float angle = 90 - Vector3.Angle(gunToHex, transform.up);
                m_toGun_UpDown_FireRotation = Quaternion.Euler(angle, 0, 0);
            }
            else
            {
                Vector3 gunToHex = Gun.transform.position - h.center;
                float angle = 90 - Vector3.Angle(gunToHex, transform.up);
                m_toGun_UpDown_FireRotation = Quaternion.Euler(angle, 0, 0);
            }

            if (m_bHasGun_Side_Rotation)
            {
                Vector3 Gun_SideToHex = h.center - Gun_Side_Rotation.position;
                m_toGun_Side_FireRotation = Quaternion.FromToRotation(Gun_Side_Rotation.forward, new Vector3(Gun_SideToHex.x, 0, Gun_SideToHex.z));
                m_toGun_Side_FireRotation = Gun_Side_Rotation.localRotation * m_toGun_Side_FireRotation;
                m_bGun_Side_FireRotating = true;
                fRotationTime = 2f;
            }
            else if (!m_bTurreted)
            {
                Vector3 AssaultGunToHex = h.center - Root.position;
                m_toAssautlGun_Side_FireRotation = Quaternion.FromToRotation(Root.forward, new Vector3(AssaultGunToHex.x, 0, AssaultGunToHex.z));
                m_toAssautlGun_Side_FireRotation = Root.localRotation * m_toAssautlGun_Side_FireRotation;
                m_bAssaultGun_Side_FireRotating = true;
                fRotationTime = 2f;
            }

            // Setting m_bWasTurretFireRotating lets the next SetPath turn the turret back to its
            // travel direction.
            m_bWasTurretFireRotating = true;
            m_bGunFireRotating = true;
        }
    }

    /// <summary>
    /// Without an AAMG_Center the fire animation starts at once. Otherwise Update turns the AAMG
    /// toward the flattened direction and fires on arrival.
    /// </summary>
    private void RotateAAMGToFireAtHex(Hex h)
    {
        if(!AAMG_Center)
        {
            Animate_FireAAMG_afterRotation();
            return;
        }

            Vector3 AAMGToHex = h.center - AAMG_Center.position;
        m_toAAMGFireRotation = Quaternion.FromToRotation(AAMG_Center.forward, new Vector3(AAMGToHex.x, 0, AAMGToHex.z));
        m_toAAMGFireRotation = AAMG_Center.localRotation * m_toAAMGFireRotation;
        fRotationTime = 2f;
        m_bAAMGFireRotating = true;
    }
    
    /// <summary>
    /// German maps to Axis, Russian and American to Allied, anything else to Neutral.
    /// </summary>
    public Types.Fraction Fraction
    {
        get
        {
            switch (vehicleValuesInput.Nationality)
            {
                case Types.Nationality.German: return Types.Fraction.Axis;
                case Types.Nationality.Russian:
                case Types.Nationality.American: return Types.Fraction.Allied;
                default:
                    return Types.Fraction.Neutral;
            }
        }
    }

    /// <summary>
    /// Garage setup. The audio object is created only when missing and is parented to the tank.
    /// Smoke, hatch and passengers are set up only on the first call, guarded by bGarageInit. Guns
    /// get no exhaust smoke, and a single Exhaust is preferred over an Exhaust_1/Exhaust_2 pair.
    /// </summary>
    public void InitGarage(PanelMainGarage Garage)
    {
        if (!m_tankAudio)
        {
            m_tankAudio = Instantiate(Garage.TankAudioPrefab, transform.position, transform.rotation);
            m_tankAudio.transform.parent = transform;
            m_tankAudio.Init(Garage, vehicleValuesInput);
        }

        if (!bGarageInit)
        {
            bGarageInit = true;

            if (!m_bIsGun)
            {
                if (Exhaust)
                {
                    Motion_Smoke_1 = Instantiate(Garage.Motion_SmokePrefab, Exhaust.position, Exhaust.localRotation);
                    Motion_Smoke_1.transform.parent = Exhaust;
                }
                else if (Exhaust_1 && Exhaust_2)
                {
                    Motion_Smoke_1 = Instantiate(Garage.Motion_SmokePrefab, Exhaust_1.position, Exhaust_1.localRotation);
                    Motion_Smoke_1.transform.parent = Exhaust_1;

                    Motion_Smoke_2 = Instantiate(Garage.Motion_SmokePrefab, Exhaust_2.position, Exhaust_2.localRotation);
                    Motion_Smoke_2.transform.parent = Exhaust_2;
                }
                else if (bDebugSmoke)
                    Debug.Log("no Exhaust");
            }

            // Smoke starts hidden and the hatch opens without sound.
            HideSmoke();
            OpenHatchWithoutSound();

            if(bHasPassenger)
            {
                // Clearing m_bAimingPassengers fixes the state the toggle starts from.
                m_bAimingPassengers = false;
                TogglePassengersInGarage();
            }
        }

    }
    #region GarageRotation
    /// <summary>
    /// Garage buttons set m_bGarageRotating plus a direction flag. The Stop methods clear only the
    /// direction flags, so m_bGarageRotating stays set and Update stays in garage mode.
    /// </summary>
    public void GarageRotateAAMGLeft()
    {
        if (AAMG_Center)
        {
            m_bGarageRotating = true;
            m_bGarageRotatingAAMGLeft = true;
        }
    }

    public void GarageRotateAAMGRight()
    {
        if (AAMG_Center)
        {
            m_bGarageRotating = true;
            m_bGarageRotatingAAMGRight = true;
        }
    }

    public void GarageStop_AAMG_Rotation()
    {
        m_bGarageRotatingAAMGRight = false;
        m_bGarageRotatingAAMGLeft = false;
    }
    
    /// <summary>
    /// Only turreted vehicles or those with a side-rotating gun can turn; the turret sound plays
    /// until GarageStop_TCA_Rotation.
    /// </summary>
    public void GarageRotateTCALeft()
    {
        if (m_bTurreted || m_bHasGun_Side_Rotation)
        {
            m_tankAudio.AudioStartTurnTurret();
            m_bGarageRotating = true;
            m_bGarageRotatingTCALeft = true;
        }
    }

    public void GarageRotateTCARight()
    {
        if (m_bTurreted || m_bHasGun_Side_Rotation)
        {
            m_tankAudio.AudioStartTurnTurret();
            m_bGarageRotating = true;
            m_bGarageRotatingTCARight = true;
        }
    }

    public void GarageStop_TCA_Rotation()
    {
        m_bGarageRotatingTCARight = false;
        m_bGarageRotatingTCALeft = false;
        m_tankAudio.AudioStopTurnTurret();
    }


    /// <summary>
    /// Turning the hull starts the engine if needed, and GarageStop_VCA_Rotation stops it again.
    /// </summary>
    public void GarageRotateVCALeft()
    {
        if (!m_bIsEngineStarted)
            StartEngine(Types.ActionType.StartVehicle);

        m_bGarageRotating = true;
        m_bGarageRotatingVCALeft = true;
    }




    public void GarageRotateVCARight()
    {
        if (!m_bIsEngineStarted)
            StartEngine(Types.ActionType.StartVehicle);

        m_bGarageRotating = true;
        m_bGarageRotatingVCARight = true;
    }

    public void GarageStop_VCA_Rotation()
    {
        m_bGarageRotatingVCARight = false;
        m_bGarageRotatingVCALeft = false;
        if (m_bIsEngineStarted)
            StopEngine(Types.ActionType.StopVehicle);

    }

    /// <summary>
    /// Barrel travel is limited in Update by m_fMaxGunUp.
    /// </summary>
    public void GarageRotateBarrelUp()
    {
        m_bGarageRotating = true;
        m_bGarageRotatingBarrelUp = true;
    }

    #endregion

}
