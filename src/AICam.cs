/*
 * Drives a Cinemachine virtual camera that frames a CinemachineTargetGroup built from counter flag
 * transforms during computer-controlled play. SetAICameraValues stores the World and starts a
 * short map overview: damping is zeroed, two corner markers frame the whole hex field, and Update
 * counts down, ends the overview, passes the resulting height to StrategyCam and restores damping
 * once StrategyCam stops moving. StartAICamInSilentService sets bStarted, which the firer, move
 * and target calls need before they add flags to the group and to the aFrontFlags and
 * aTargetCounters lists. Those lists are deduplicated by hex. A weight of 0 hides a group member
 * without removing it, and EndAICam either zeroes all weights or clears the group and switches the
 * brain off.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

public class AICam : MonoBehaviour
{
    /// <summary>
    /// Damping values saved by SetDampingZero so RestoreDamping can put them back after the
    /// overview.
    /// </summary>
    float xDamp;
    float yDamp;
    float zDamp;
    /// <summary>
    /// Counters waiting to leave the group; Update lowers each fTime by the frame time and removes
    /// the flag once it drops below zero.
    /// </summary>
    private List<RemovingTarget> aRemovingTargets = new List<RemovingTarget>();
    private List<RemovingTarget> aRemovingTargetsTemp = new List<RemovingTarget>();
    /// <summary>
    /// Camera distance used only by the CustomDistance case in setOptionalValues; defaults to 70
    /// units.
    /// </summary>
    private int m_nAICameraMinDistance = 70;
    private World world;
    private Types.AICameraType m_AICameraType;
    bool bDebugAIcam = false;
    /// <summary>
    /// When true, every membership change calls DoUpdate so the group bounds are recomputed at once
    /// instead of on the group's own update.
    /// </summary>
    bool bTGroupUpdate = false;
    /// <summary>
    /// When true, every public entry point returns early, and Update skips the removal queue.
    /// </summary>
    bool m_AI_camera_Off;
    public CinemachineTargetGroup TargetGroup;
    public StrategyCam StrategyCam;
    public CinemachineVirtualCamera VirtualCamera;
    public Transform TopLeft;
    public Transform BottomRight;
    /// <summary>
    /// Firer and mover counters whose flags are in the target group; checks against this list
    /// compare hexes, so one flag stands for each occupied hex.
    /// </summary>
    List<Counter> aFrontFlags = new List<Counter>();
    /// <summary>
    /// Target counters whose flags are in the target group, kept separately so RemoveAllTargetFlags
    /// can clear them without touching the firers.
    /// </summary>
    List<Counter> aTargetCounters = new List<Counter>();
    float m_initialZoom;
    public LayerMask grounLayerdMask;
    /// <summary>
    /// Minimum camera distance derived from the map size; stays -1 until setOptionalValues runs
    /// with a World.
    /// </summary>
    float fFinal = -1;
    CinemachineFramingTransposer cft;
    /// <summary>
    /// Seconds left in the map overview; StartOverviewPosition sets it to 0.5 and Update counts it
    /// below zero.
    /// </summary>
    float fOverviewTime = 1.5f;
    /// <summary>
    /// Set when the map reaches further along -z than along +x, so the overview looks along the x
    /// axis instead.
    /// </summary>
    bool m_bRotate;
    public void Start()
    {
        // The framing transposer holds the distance and damping settings that the rest of the
        // class edits, so it is fetched once here.
        cft = VirtualCamera.GetCinemachineComponent<CinemachineFramingTransposer>();

        if (cft == null)
        {
            Debug.LogError("CinemachineFramingTransposer not found");
        }

        SetToZeroAtStart();
    }


    public void SetToZeroAtStart()
    {
        // Resets to a 45 degree downward pitch with no yaw; priority 0 lets any higher-priority
        // camera stay live.
        VirtualCamera.transform.rotation = Quaternion.Euler(45, 0, 0);
        VirtualCamera.Priority = 0;
    }

    /// <summary>
    /// Pairs with RestoreDamping, which Update calls when the overview ends. With damping at zero
    /// the camera jumps straight to the corner framing instead of easing into it. The saved values
    /// are whatever the transposer holds at call time.
    /// </summary>
    private void SetDampingZero()
    {
            
        // Can run before Start through SetAICameraValues, so the transposer is looked up again
        // here if Start has not set it.
        if (cft == null)
        {
            
            cft = VirtualCamera.GetCinemachineComponent<CinemachineFramingTransposer>();
        }
        xDamp = cft.m_XDamping;
        yDamp = cft.m_YDamping;
        zDamp = cft.m_ZDamping;

       cft.m_XDamping = 0;
        cft.m_YDamping = 0;
        cft.m_ZDamping = 0;
    }

    /// <summary>
    /// Writes back the values captured by SetDampingZero; without an earlier SetDampingZero call
    /// the fields are still 0, so damping stays off.
    /// </summary>
    private void RestoreDamping()
    {
       
        cft.m_XDamping = xDamp;
        cft.m_YDamping = yDamp;
        cft.m_ZDamping = zDamp;
    }
    /// <summary>
    /// Takes control only when the brain is off. It copies the yaw of world.StrategyCam so the view
    /// does not swing, then turns on the StrategyCam brain and raises priority to 100. If the brain
    /// is already on, nothing changes, including the rotation.
    /// </summary>
    void SetOn()
    {
      
        if (this.StrategyCam.bBrainIsOn == false)
        {
            
            float y = world.StrategyCam.transform.rotation.eulerAngles.y;
            VirtualCamera.transform.rotation = Quaternion.Euler(45, y, 0);
            this.StrategyCam.BrainOn(true);
            VirtualCamera.Priority = 100;
        }

    }


    public void SetAICameraType(Types.AICameraType _aICameraType)
    {
        m_AICameraType = _aICameraType;
        setOptionalValues();
    }

    public void SetAICameraMinDistance(int _nMinDistance)
    {
        m_nAICameraMinDistance = _nMinDistance;
        setOptionalValues(); 
    }

    /// <summary>
    /// Derives the camera distances from the far corner of the hex field. Example: if maxHex sits
    /// at (300, 0, -500), fFinal2 is 500 and fFinal is 300, so the minimum and current distance
    /// become 300 and the maximum 1500. The method needs both the World and cft; without a World it
    /// returns at once.
    /// </summary>
    public void setOptionalValues()
    {
        if (world == null)
            return;

        if (bDebugAIcam)
            print(" no world ");

        Vector3 a = world.HexFieldStra.maxHex.centerFlat;

        // The larger of the far corner's absolute x and z, so the distance grows with whichever
        // map axis is longer.
        float fFinal2 = MathF.Max(MathF.Abs(a.x), MathF.Abs(a.z));

        if (world.bIsNotMe)
            bDebugAIcam = false;

        bool b2 = true;

         fFinal = fFinal2 * 0.6f;

        if (bDebugAIcam)
            print("v " + a.ToString());
        m_AICameraType = Types.AICameraType.MapBased;
        m_AI_camera_Off = false;


        switch (m_AICameraType)
        {
            case Types.AICameraType.MapBased:
                cft.m_MinimumDistance = fFinal;
                cft.m_MaximumDistance = fFinal2 * 3;
                

                if (b2)
                    cft.m_CameraDistance = fFinal;
                if (bDebugAIcam)
                    print(" final Map Based min:" + cft.m_MinimumDistance.ToString() + " max:" + cft.m_MaximumDistance.ToString() + " size" + cft.m_GroupFramingSize.ToString());
                m_AI_camera_Off = false;
                break;
            case Types.AICameraType.Off:
                cft.m_MinimumDistance = fFinal;
                if (b2)
                    cft.m_CameraDistance = fFinal;
                m_AI_camera_Off = true;
                if (bDebugAIcam)
                    print(" final Map off " + fFinal.ToString());
                break;
            case Types.AICameraType.CustomDistance:
                cft.m_MinimumDistance = m_nAICameraMinDistance;
                if (b2)
                    cft.m_CameraDistance = m_nAICameraMinDistance;
                if (bDebugAIcam)
                    print(" custom " + m_nAICameraMinDistance.ToString());
                m_AI_camera_Off = false;
                break;
        }
    }



    /// <summary>
    /// In the defensive fire phase with a CPU active player, and in the rout phase with a CPU turn
    /// player, the flags stay in the group at weight 0 and the camera stays live. In every other
    /// case the camera hands back control and the group is emptied.
    /// </summary>
    public void EndAICam()
    {
        if (m_AI_camera_Off)
            return;

        bool b = false;
        if (world.Phase == Types.Phase.DefensiveFirePhase && world.activePlayer.bCPU)
        {
            SetAllWeightToZero();
            if (b)
                print("Zero End AI cam " + world.sPhase + " active " + world.activePlayer.sName + " Turn " + world.activeTurnPlayer.sName);

        }
        else if (world.Phase == Types.Phase.RoutPhase && world.activeTurnPlayer.bCPU)
        {
            SetAllWeightToZero();
            if (b)
                print("Zero End AI cam " + world.sPhase + " active " + world.activePlayer.sName + " Turn " + world.activeTurnPlayer.sName);
        }
        else
        {
            if (this.StrategyCam.bBrainIsOn == true)
            {
                this.StrategyCam.BrainOn(false);
                VirtualCamera.Priority = 0;
            }

            // Clearing bStarted makes SetTargetFlag, SetFirerFront and SetMoveToFront ignore calls
            // until StartAICamInSilentService runs again.
            bStarted = false; 
            RemoveAll();
            if (b)
                print("Remove End AI cam " + world.sPhase + " active " + world.activePlayer.sName + " Turn " + world.activeTurnPlayer.sName);

        }
        

    }

    /// <summary>
    /// Only aligns yaw with the strategy camera and arms bStarted; the brain and priority are left
    /// alone until SetOn is called.
    /// </summary>
    public void StartAICamInSilentService()
    {
        if (m_AI_camera_Off)
            return;

        float y = world.StrategyCam.transform.rotation.eulerAngles.y;
        VirtualCamera.transform.rotation = Quaternion.Euler(45, y, 0);
        bStarted = true;
        if (bDebugAIcam)
            print(" start AI cam ");

    }


    private bool bStarted = false;

    /// <summary>
    /// Decides whether to start framing from scratch when a new front becomes active. Example: with
    /// the group at (0, 0, 0) and the front centre at (100, 0, 80), the distance is about 128,
    /// which is at least 120, so all members are dropped. Closer fronts keep their members at
    /// weight 0. The front itself adds no flag here.
    /// </summary>
    public void SetFrontFlags(Front f)
    {
        if (m_AI_camera_Off)
            return;
        Vector3 vTarget = TargetGroup.transform.position;
        Vector3 vFront = f.CenterHex.getCenter();
        Vector3 vDistance = vTarget - vFront;
        if (vDistance.magnitude >= 120)
        {
            RemoveAll();
        }
        else
        {
            SetAllWeightToZero();
        }

        SetOn();
    }

    /// <summary>
    /// Drops the counter from aFrontFlags but leaves its flag in the group at weight 0; any
    /// exception from the weight change is swallowed.
    /// </summary>
    public void RemoveFrontFlag(Counter c)
    {
        if (m_AI_camera_Off)
            return;
        if (aFrontFlags.Contains(c))
        {
            aFrontFlags.Remove(c);

            try
            {
                SetWeight(c, 0);
            }
            catch
            {

            }

            if (bDebugAIcam)
                print(" RemoveFrontFlag  " + aFrontFlags.Count.ToString() + "T:" + TargetGroup.m_Targets.Length.ToString() + " " + c.sName);
        }


    }
    Front fMovingFront = null;

    /// <summary>
    /// Adds a target only after StartAICamInSilentService. If a tracked target already stands on
    /// the same hex, that counter is set to weight 1 instead and c is not added. Otherwise the
    /// firers are brought in first, and then c's flag joins the group.
    /// </summary>
    public void SetTargetFlag(Counter c)
    {
        if (m_AI_camera_Off)
            return;
        if (bStarted)
        {


            bool b = false;
            if (aTargetCounters.Count > 0)
            {
                foreach (Counter cc in aTargetCounters)
                {
                    if (cc.actualCounterHex == c.actualCounterHex)
                    {
                        // This re-weights the tracked counter cc that is already in the group.
                        SetWeight(cc, 1);
                        b = true;
                        break;
                    }
                }
            }

            if (b)
            {
                SetOn();
            }

            if (!b)
            {
                if (!aTargetCounters.Contains(c))
                {
                    if (bDebugAIcam)
                        print("SetTargetFlag  FrontFlags: " + aFrontFlags.Count.ToString() + "F:" + TargetGroup.m_Targets.Length.ToString() + " " + c.sName);
                    // With a moving front known, a target at least 120 units from the group's
                    // position resets the group and re-adds each hunter of that front as a firer.
                    // Nearer targets keep the existing members.
                    if (fMovingFront != null)
                    {
                        Vector3 vTarget = TargetGroup.transform.position;
                        Vector3 vFront = c.actualCounterHex.getCenter();
                        Vector3 vDistance = vTarget - vFront;
                        if (vDistance.magnitude >= 120)
                        {
                            RemoveAll();
                            foreach(Hunter h in fMovingFront.aHunter)
                            {
                                SetFirerFlag(h.theCounter);
                            }
                        }

                    }
                    else
                    {
                        // Without a moving front, the active counter's lead counter, when present
                        // and not bHIP, is added as the firer.
                        if (world.activeCounter.LeadCounter != null && world.activeCounter.LeadCounter.bHIP == false)
                        {
                            

                            if (bDebugAIcam)
                                print("Set Lead Counter");
                            SetFirerFlag(world.activeCounter.LeadCounter);
                        }
                        else
                        {
                            if (bDebugAIcam)
                                print("fMovingFront null");
                        }
                        
                    }


                    // The counter is listed even when it has no FlagTransform, in which case no
                    // group member is added for it.
                    aTargetCounters.Add(c);
                    int nFGFlag = TargetGroup.m_Targets.Length;
                    if (nFGFlag == 0)
                        nFGFlag = 1;
                    // The weight passed to AddMember is 1 whatever the group size; the 5 is the
                    // member radius.
                    nFGFlag = 1;
                    if (c.FlagTransform != null)
                    {
                        TargetGroup.AddMember(c.FlagTransform, nFGFlag, 5);

                   
                    }

                    if (bDebugAIcam)
                        print("Target  fweight: " + nFGFlag.ToString() + " T:" + TargetGroup.m_Targets.Length.ToString() + " " + c.sName);


                    if (bTGroupUpdate)
                        TargetGroup.DoUpdate();

                    SetOn();
                }
            }
        }
    }

    /// <summary>
    /// A CPU counter only switches the framed front when it is not bHIP, its hunter's front differs
    /// from fMovingFront, and fMovingFront is already set. So a CPU counter adds nothing until
    /// SetMoveToFront has chosen a front. A non-CPU counter is added directly as a single firer
    /// flag.
    /// </summary>
    public void SetFirerFront(Counter c)
    {
        if (m_AI_camera_Off)
            return;
        if (bStarted)
        {
            if (c.bCPU)
            {
                if (c.bHIP==false && c.Hunter.Front != fMovingFront && fMovingFront != null)
                {
                    fMovingFront = c.Hunter.Front;
                    if (fMovingFront != null)
                    {
                        foreach (Hunter h in fMovingFront.aHunter)
                        {
                            SetFirerFlag(h.theCounter);
                        }
                        


                        if (bDebugAIcam)
                            print("SetFirerFront  FrontFlags: " + aFrontFlags.Count.ToString() + "F:" + TargetGroup.m_Targets.Length.ToString() + " " + c.sName);

                        SetOn();
                    }
                }

            }
            else
            {
                if (bDebugAIcam)
                    print("SetFirerFront  FrontFlags: " + aFrontFlags.Count.ToString() + "F:" + TargetGroup.m_Targets.Length.ToString() + " " + c.sName);
                SetFirerFlag(c);
                SetOn();
            }
            if (bTGroupUpdate)
                TargetGroup.DoUpdate();
        }
    }

    /// <summary>
    /// Deduplicates by hex: a front flag already on c's hex is set back to weight 1 in place of
    /// adding c. A counter with no FlagTransform is still listed but adds no group member.
    /// </summary>
    private void SetFirerFlag(Counter c)
    {
        bool bAlready = false;
        if (aFrontFlags.Count > 0)
        {
            foreach (Counter cc in aFrontFlags)
            {
                if (cc.actualCounterHex == c.actualCounterHex)
                {
                    bAlready = true;
                    SetWeight(cc, 1);
                    if (bDebugAIcam)
                        print("Firer found ");
                    break;
                }
            }
        }

        if (bAlready == false)
        {
            if (aFrontFlags.Contains(c) == false)
            {
                aFrontFlags.Add(c);
                if (c.FlagTransform != null)
                {
                    TargetGroup.AddMember(c.FlagTransform, 1, 5);
                }
                if (bTGroupUpdate)
                    TargetGroup.DoUpdate();
            }
        }
    }


    /// <summary>
    /// Runs only when c's hunter belongs to a different front than the current one. It records that
    /// front, adds each of its hunters' flags, takes control of the camera, and then drops every
    /// target flag so the view centres on the movers.
    /// </summary>
    public void SetMoveToFront(Counter c)
    {
        if (m_AI_camera_Off)
            return;
        if (bStarted)
        {
            if (c.Hunter.Front != fMovingFront)
            {
                fMovingFront = c.Hunter.Front;
                if (fMovingFront != null)
                foreach (Hunter h in fMovingFront.aHunter)
                {
                    SetMoveToHunter(h.theCounter);
                }
                SetOn();
                RemoveAllTargetFlags();
            }
        }
    }

    /// <summary>
    /// Like SetFirerFlag, it skips counters whose hex is already covered, but it leaves the weight
    /// of the existing flag unchanged.
    /// </summary>
    private void SetMoveToHunter(Counter c)
    {
        bool b = false;
        foreach (Counter cc in aFrontFlags)
        {
            if (cc.actualCounterHex == c.actualCounterHex)
            {
                b = true;
                break;
            }
        }

        if (b == false)
        {
            if (aFrontFlags.Contains(c) == false)
            {
                aFrontFlags.Add(c);
                TargetGroup.AddMember(c.FlagTransform, 1, 5);
                if (bDebugAIcam)
                    print("Move  FrontFlags: " + aFrontFlags.Count.ToString() + "F:" + TargetGroup.m_Targets.Length.ToString() + " " + c.sName);

                if (bTGroupUpdate)
                    TargetGroup.DoUpdate();              
            }
        }

    }

    /// <summary>
    /// Hides every non-CPU firer flag by zero weight while keeping it in the group and the list.
    /// </summary>
    void RemoveFGGFirer()
    {
        foreach (Counter c in aFrontFlags)
        {
            if (c.bCPU == false)
            {
                SetWeight(c, 0);
            }
        }

    }

    /// <summary>
    /// Neither the target nor the hidden firers are removed from the group or the lists; only their
    /// weights drop to 0.
    /// </summary>
    public void RemoveTargetFlag(Counter c)
    {
        if (m_AI_camera_Off)
            return;

        SetWeight(c, 0);

        RemoveFGGFirer();

    }



    /// <summary>
    /// Removes only target flags from the group; front flags stay. Exceptions from RemoveMember are
    /// swallowed so one bad entry does not stop the loop.
    /// </summary>
    private void RemoveAllTargetFlags()
    {
        if (m_AI_camera_Off)
            return;
        foreach (Counter c in aTargetCounters)
        {
            try
            {
                if (c.FlagTransform != null)
                {
                    TargetGroup.RemoveMember(c.FlagTransform);
                }


            }
            catch
            {

            }
        }



        aTargetCounters.Clear();
        if (bTGroupUpdate)
            TargetGroup.DoUpdate();

    }


    /// <summary>
    /// Only the group members are removed; aFrontFlags keeps its entries.
    /// </summary>
    private void RemoveAllFrontFlags()
    {
        if (m_AI_camera_Off)
            return;
        foreach (Counter c in aFrontFlags)
        {
            try
            {
                TargetGroup.RemoveMember(c.FlagTransform);
            }
            catch
            {

            }

        }


        if (bDebugAIcam)
            print(" RemoveAllFrontFlags " + aFrontFlags.Count.ToString() + "T:" + TargetGroup.m_Targets.Length.ToString());

    }

    /// <summary>
    /// Counters with bIsTuTarget keep their weight. A counter whose flag is not in the group gives
    /// index -1 and is ignored.
    /// </summary>
    private void SetWeight(Counter c, float fWeight)
    {
        if (c.bIsTuTarget)
        {
            return;
        }
        int nIndex = TargetGroup.FindMember(c.FlagTransform);
        if (nIndex != -1)
        {
            // Target is a struct, so the weight is written through the array index, which changes
            // the stored entry rather than a copy.
            TargetGroup.m_Targets[nIndex].weight = fWeight;
        }
    }

    public void SetTargetRoutFlag(Counter c)
    {
        if (m_AI_camera_Off)
            return;
        if (world.Phase == Types.Phase.RoutPhase)
        {
            bool b = false;
            if (aTargetCounters.Count > 0)
            {
                foreach (Counter cc in aTargetCounters)
                {
                    if (cc.actualCounterHex == c.actualCounterHex)
                    {
                        b = true;
                        break;
                    }
                }
            }


            if (b == false)
            {
                if (aTargetCounters.Contains(c) == false)
                {
                    aTargetCounters.Add(c);
                    TargetGroup.AddMember(c.FlagTransform, 1, 5);
                    if (bDebugAIcam)
                        print("Rout " + c.sName + " aTargetCounters: " + aTargetCounters.Count.ToString() + "T:" + TargetGroup.m_Targets.Length.ToString());

                    if (world.Phase == Types.Phase.RoutPhase)
                    {
                        if (this.StrategyCam.bBrainIsOn == false && world.activePlayer.bCPU)
                        {
                            this.StrategyCam.BrainOn(true);
                            VirtualCamera.Priority = 100;
                        }
                        SetOn();
                    }
                    if (bTGroupUpdate)
                        TargetGroup.DoUpdate();
                }
            }
        }
    }



    /// <summary>
    /// Zero weight makes the target group leave these members out of its framing while keeping them
    /// for later reweighting.
    /// </summary>
    public void SetAllWeightToZero()
    {
        if (TargetGroup.m_Targets.Length != 0)
        {
            if (bDebugAIcam)
                print(" SetAllWeightToZero T:" + TargetGroup.m_Targets.Length.ToString());
            for (int x = 0; x < TargetGroup.m_Targets.Length; x++)
            {
                TargetGroup.m_Targets[x].weight = 0;
            }
        }
    }

    /// <summary>
    /// Does nothing on an empty group, so in that case the two lists are not cleared either.
    /// </summary>
    public void RemoveAll()
    {

        if (TargetGroup.m_Targets.Length != 0)
        {
            if (bDebugAIcam)
                print(" RemoveAll T:" + TargetGroup.m_Targets.Length.ToString());
            aFrontFlags.Clear();
            aTargetCounters.Clear();


            // The transforms are collected first so that removing members does not alter the array
            // being walked.
            List<Transform> lTransform = new List<Transform>();
            foreach (CinemachineTargetGroup.Target t in TargetGroup.m_Targets)
            {
                lTransform.Add(t.target);
            }

            foreach (Transform t in lTransform)
            {
                TargetGroup.RemoveMember(t);
            }


            // Recomputes the group bounds at once so the camera does not frame the removed flags
            // for another frame.
            TargetGroup.DoUpdate();
        }

    }



    /// <summary>
    /// The overview runs in two steps. While fOverviewTime is positive it counts down, about 30
    /// frames at 60 fps for 0.5 seconds, and on the frame it goes negative the AI camera ends and
    /// the height passes to StrategyCam. On later frames damping comes back only once StrategyCam
    /// stops moving. The removal queue is then handled only while the brain is on.
    /// </summary>
    private void Update()
    {
        if (m_bOverviewOn)
        {
            if (fOverviewTime >= 0)
            {
                fOverviewTime -= Time.deltaTime;
                if (fOverviewTime < 0)
                {
                    EndAICam();
                    SetOverviewPosition();
                    
                }
            }
            else
            {
                 if (this.StrategyCam.bIsMoving == false)
                {
                    if (bDebugAIcam)
                        print(" RestoreDamping ");
                    RestoreDamping();
                    m_bOverviewOn = false;
                }
                else
                {
                    if (bDebugAIcam)
                        print(" moving ");
                }
            }
            
        }
        if (this.StrategyCam.bBrainIsOn == false)
            return;

        if (m_AI_camera_Off)
            return;

        if (aRemovingTargets.Count > 0)
        {
            // Expired entries are gathered into a second list first, because removing from
            // aRemovingTargets inside this foreach would throw. Entries with a null counter are
            // never gathered and stay in the queue.
            foreach (RemovingTarget rT in aRemovingTargets)
            {
                rT.fTime -= Time.deltaTime;
                if (rT.fTime < 0)
                {
                    if (rT.theCounter != null)
                        aRemovingTargetsTemp.Add(rT);
                }
            }

            if (aRemovingTargetsTemp.Count > 0)
            {
                foreach (RemovingTarget rT in aRemovingTargetsTemp)
                {
                    aRemovingTargets.Remove(rT);
                    try
                    {
                        if (rT.theCounter != null && rT.theCounter.FlagTransform != null)
                        {
                            TargetGroup.RemoveMember(rT.theCounter.FlagTransform);
                            aTargetCounters.Remove(rT.theCounter);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                aRemovingTargetsTemp.Clear();
            }
        }

    }

    public bool bOverviewOn
    {
        get { return m_bOverviewOn; }
    }
    bool m_bOverviewOn = false;

    class RemovingTarget
    {
        public Counter theCounter;
        public float fTime;
    }

    /// <summary>
    /// Unity's bool conversion treats both null and destroyed objects as false, so either case
    /// stops here before the overview starts.
    /// </summary>
    public void SetAICameraValues(World _world)
    {
        world = _world;
        if (!world)
        {
            if (bDebugAIcam)
                print(" no world ");

            return;

        }
        if (world.bIsNotMe)
            bDebugAIcam = false;

        StartOverviewPosition();
    }



    /// <summary>
    /// Frames the whole map by placing TopLeft on hex (1, 1) and BottomRight on the far hex and
    /// adding both to the group. Example: a far hex at (200, 0, -400) gives 200 &lt; 400, so the
    /// camera yaws 90 degrees. Update later removes the markers after fOverviewTime runs out.
    /// </summary>
    public void StartOverviewPosition()
    {
        SetDampingZero();
        if (bDebugAIcam)
            print(" Start Overview Position " + m_nAICameraMinDistance.ToString());

        Hex maxHex = world.HexFieldStra.maxHex;
        TopLeft.position = world.HexFieldStra.getHex(1, 1).centerFlat;

        BottomRight.position = maxHex.centerFlat;
        if (maxHex.centerFlat.x < maxHex.centerFlat.z * -1)
        {
            m_bRotate = true;
        }

        if (m_bRotate)
        {
            VirtualCamera.transform.rotation = Quaternion.Euler(45, 90, 0);
        }
        else
        {
            VirtualCamera.transform.rotation = Quaternion.Euler(45, 0, 0);
        }

        TargetGroup.AddMember(TopLeft, 1, 5);
        TargetGroup.AddMember(BottomRight, 1, 5);
        SetOn();
        fOverviewTime = 0.5f;
        m_bOverviewOn = true;
    }
    /// <summary>
    /// Removes the two corner markers and passes the camera height reached by the overview, plus
    /// the rotation flag, to StrategyCam so it can take over at the same zoom.
    /// </summary>
    public void SetOverviewPosition()
    {

        if (bDebugAIcam)
            print("Set Overview Position");
        Vector3 v = VirtualCamera.transform.position;

        TargetGroup.RemoveMember(TopLeft);
        TargetGroup.RemoveMember(BottomRight);
        this.StrategyCam.SetCurrentZoomByAIcam(VirtualCamera.transform.position.y, m_bRotate);

    }




    /// <summary>
    /// Pitch stays at 45 degrees, and the yaw is copied from world.StrategyCam.
    /// </summary>
    public void SetRotation(float f)
    {
        float y = world.StrategyCam.transform.rotation.eulerAngles.y;
        VirtualCamera.transform.rotation = Quaternion.Euler(45, y, 0);
    }



}
