/*
 * Drives one animated soldier figure of a game counter: it decides which child meshes (heads,
 * equipment, weapons) are visible, walks the figure through hex slots with a NavMeshAgent, and
 * plays firing, damage and death animations. Init must run after Awake and before the other calls,
 * because the visibility setup, agent tuning, audio child and first nav-mesh placement all happen
 * there and read m_theCounter. Movement flows from SetPath or the reorder and rally calls, through
 * StandUpOrLayDown_ToMoveAndStartMove and an optional stand-up delay, to StartMoving; Update then
 * claims one hex slot after another through SetNextPathPoint until the path is used up, stops, and
 * tells the leading counter. Firing is a timer chain in Update: a Fire* routine sets a target and
 * delay, AnimateStartFiring changes pose and re-arms the delay, and Fire_in_Update spawns the
 * effect. Damage is split into TakeDamage, which records the result and weapon fate, and
 * AnimateDamage, which plays it later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;
using myFunctions;
public class Soldier : MonoBehaviour
{
   /// <summary>
   /// Debug switches that only gate logging; none is set to true in the code shown, and
   /// bDebugAnimation is only ever cleared in Init.
   /// </summary>
   bool bDebugSoldier;
   bool bDebugHideSoldier;
   bool bDebugAnimation;
   bool bDebugMovementAnimation;
   /// <summary>
   /// Current movement or fire mode; StandUpOrLayDown_ToMoveAndStartMove picks pose changes and
   /// agent speed from it, and SetAnimMove picks the Move or Run trigger and the footstep sound
   /// from it.
   /// </summary>
   Types.ActionType m_actionType;
   Animator m_anim;
   NavMeshAgent m_agent;
   SoldierAudio SoldierAudio;
   /// <summary>
   /// World point of the slot the soldier holds in m_lastHex, as returned by Hex.SetSoldier or
   /// SetSoldierOnRallyPositionPoint; UnloadWarp treats Vector3.zero as no slot assigned yet.
   /// </summary>
   Vector3 targetPoint;
   /// <summary>
   /// Index into aHexPath that counts down: SetPath sets it to Count - 1 (the start hex) and
   /// SetNextPathPoint decrements it before reading, so a path of 3 hexes visits index 1, then
   /// index 0, and the next call returns false.
   /// </summary>
   int nHexInPath;
   /// <summary>
   /// Arms a delayed warp: after each waypoint arrival Update restarts m_fFinalStopTime from
   /// m_fFinalStopTimeDelay, and if it runs out before the soldier stops, Update warps the agent
   /// onto targetPoint.
   /// </summary>
   bool m_bFinalStop;
   float m_fFinalStopTime;
   /// <summary>
   /// Seconds spent in the stand-up or lay-down animation before StartMoving is called;
   /// m_fStandUpDelay is the running countdown.
   /// </summary>
   const float m_fStandUpDelayTime = 0.5f;
   float m_fStandUpDelay;
   /// <summary>
   /// The counter this soldier belongs to; it supplies nationality, leader and hero status,
   /// infantry data, owning player and current hex.
   /// </summary>
   Counter m_theCounter;
   List<Hex> aHexPath;
   /// <summary>
   /// Hex whose slot this soldier currently occupies; every move releases it with UnSetSoldier
   /// before another slot is claimed, and KillSoldier and TakeDamage release it on death.
   /// </summary>
   Hex m_lastHex;
   /// <summary>
   /// True while SetNextPathPoint still found a waypoint; false means the current leg is the last
   /// one, and Update then waits for the agent to come to rest instead of advancing.
   /// </summary>
   bool bStarted;
   /// <summary>
   /// Set once Update has fired the move animation for the current move; Update fires it and
   /// returns from that frame, so movement checks begin on the next frame.
   /// </summary>
   bool bAnimStarted;
   bool m_bMoving;
   bool m_bRotating;
   bool m_bFiring;
   bool m_bGrenade;
   bool m_bFireSmallWeapon;
   bool m_bKilled;
   /// <summary>
   /// m_fFireDelay counts down while m_bFireDelay is set; when it expires Update calls
   /// AnimateStartFiring if m_bFiring is false, else Fire_in_Update.
   /// </summary>
   float m_fFireDelay;
   float m_fFireStartDelay;
   bool m_bFireDelay;
   Vector3 vFireTarget;
   Hex m_FireTargetHex;
   /// <summary>
   /// Target facing that Update turns toward with Slerp while the soldier is not moving and
   /// m_bRotating is set.
   /// </summary>
   Quaternion m_lookRotation;
   bool m_bStandUpDelay;
   /// <summary>
   /// Set by ReorderInHex and RallyPos and cleared on arrival; while set, bMoving reports false
   /// even though the agent is walking.
   /// </summary>
   bool m_bReordering;
   Transform WeaponContainer;
   World world;
   /// <summary>
   /// Slot index assigned from outside through setPositionNumber; -1 marks no slot, and the death
   /// paths only release a hex slot when it is above -1.
   /// </summary>
   int m_nPositionNumber;
   int m_nSoldierNumber;
   /// <summary>
   /// Group offset passed in by SetPath; it lowers the agent's avoidance priority value in
   /// StartMoving and offsets the footstep sound index in AudioRun and AudioWalk.
   /// </summary>
   int m_nAvoidanceCounter;
   Renderer Backpack_container;
   Renderer Equipment_Soldier;
   Renderer Equipment_flamethrower;
   Renderer Equipment_Officer;
   Renderer Equipment_SMG;
   Renderer Head_Soldier;
   Renderer Head_Officer;
   Renderer Head_Officer_2;
   Renderer Head_Hero;
   Renderer Head_SideCap;
   Renderer Gasmask;
   Renderer Flamethrower;
   Renderer Sniper_Weapon;
   Renderer Rifle_Weapon;
   Renderer SMG_Weapon;
   Renderer A_LMG;
   Renderer G_LMG;
   Renderer R_LMG;
   Renderer A_Bazooka;
   Renderer G_PF;
   Renderer G_PSK;
   Renderer R_ATR;
   Types.Nationality m_Nationality;
   bool bIsOfficer;
   bool bIsHero;
   bool bIsSMG;
   /// <summary>
   /// Which loadout is currently shown; each Switch* method sets it after changing the meshes.
   /// </summary>
   Types.SoldierWeaponMode soldierWeaponMode;
   pSmallWeapon m_pSmallWeapon;
   /// <summary>
   /// Seconds left until the next idle-extra animation; starts at a random 0 to 1.5 so soldiers of
   /// one counter do not idle in step, then resets to a random 2 to 7.5.
   /// </summary>
   float fPauseAnimaton;
   bool m_bHidden;
   Counter m_LeadCounter;
   bool bTestTheFinal;
   DisplayContainer m_DisplayContainer;
   Thrown_DC m_Thrown_DC;
   /// <summary>
   /// Upper bound for the random firing delays, so the soldiers of one counter fire within a
   /// fraction of a second of each other rather than together.
   /// </summary>
   const float fMaxStartDelay = 0.15f;
   /// <summary>
   /// Flags handed from TakeDamage to AnimateDamage, which drops or destroys the weapon and plays
   /// the animation at a later moment.
   /// </summary>
   bool bMustDestroySW;
   bool bMustDropSW;
   bool bMustAnimate;
   /// <summary>
   /// Agent speeds chosen by action type in StandUpOrLayDown_ToMoveAndStartMove: walk 16, run 20,
   /// crawl 7.5.
   /// </summary>
   float m_agentSpeed = 16f;
   float m_agent_Fast_Speed = 20f;
   float m_agent_Slow_Speed = 7.5f;
   float m_fFinalStopTimeDelay = 2.5f;
   float m_rotationSpeed = 10f;
   /// <summary>
   /// Cache of the renderers whose objects were active at the last GetRenderer call; Hide and Show
   /// only toggle these, so every loadout change must rebuild it.
   /// </summary>
   List<Renderer> m_aRenderer = new List<Renderer>();
   List<Renderer> aSWRRenderer = new List<Renderer>();
   string sLeaderKey = "";

   /// <summary>
   /// Disables the NavMeshAgent; CheckNavMesh, StartMoving and the warp paths re-enable it when
   /// needed.
   /// </summary>
   public void SetAgentOff()
   {
      m_agent.enabled = false;
   }
   public bool bIsLeader
   {
      get { return m_theCounter.bIsLeader; }
   }
   public bool bKilled
   {
      get { return m_bKilled; }
   }
   /// <summary>
   /// True only for path travel proper: false during in-hex reorders and while the stand-up delay
   /// is still counting.
   /// </summary>
   public bool bMoving
   {
      get { return m_bMoving && !m_bReordering && !m_bStandUpDelay; }
   }
   /// <summary>
   /// Debug label built from soldier number, position, current hex and counter name; for example
   /// soldier 2 at position 1, not moving, gives "S2 P1 " then the hex and counter names, with "M!
   /// " in front while moving and "null" when no hex is set.
   /// </summary>
   public string sName
   {
      get
      {
         if (m_bMoving)
         {
            if(m_lastHex != null)
            {
               return "M! S" + nSoldierNumber.ToString() + " P" + m_nPositionNumber.ToString() + " " + m_lastHex.sName + " " + m_theCounter.sName;
            }
            else
            {
               return "M! S" + nSoldierNumber.ToString() + " P" + m_nPositionNumber.ToString() + " null" + " " + m_theCounter.sName;
            }
         }
         else
         {
            if (m_lastHex != null)
            {
               return "S" + nSoldierNumber.ToString() + " P" + m_nPositionNumber.ToString() + " " + m_lastHex.sName + " " + m_theCounter.sName;
            }
            else
            {
               return "S" + nSoldierNumber.ToString() + " P" + m_nPositionNumber.ToString() + " null" + " " + m_theCounter.sName;
            }
         }
      }
   }
   /// <summary>
   /// Passes straight through to the agent; StartMoving and StopMoving overwrite whatever value is
   /// set here.
   /// </summary>
   public int avoidancePriority
   {
      get
      {
         return m_agent.avoidancePriority;
      }
      set
      {
         m_agent.avoidancePriority = value;
      }
   }
   public int nPositionNumber
   {
      get { return m_nPositionNumber; }
   }
   public void setPositionNumber(int n) { m_nPositionNumber = n; }
   public int nSoldierNumber
   {
      get { return m_nSoldierNumber; }
   }
   /// <summary>
   /// Looks up the crew-weapon meshes this nationality's model carries and hides them all; other
   /// nationalities return at once and leave these fields null. The bazooka field is found under
   /// "A_LATW" and the PSK field under "G_LATW".
   /// </summary>
   void GetWeaponRenderer()
   {
      switch (m_Nationality)
      {
         default:
            return;
         case Types.Nationality.American:
            {
               A_LMG = getChildRenderer("A_LMG");
               G_LMG = getChildRenderer("G_LMG");
               A_Bazooka = getChildRenderer("A_LATW");
               G_PSK = getChildRenderer("G_LATW");
               G_PF = getChildRenderer("G_PF");

               Switch(A_LMG, false);
               Switch(G_LMG, false);
               Switch(A_Bazooka, false);
               Switch(G_PSK, false);
               Switch(G_PF, false);
            }
            break;
         case Types.Nationality.German:
            {
               A_LMG = getChildRenderer("A_LMG");
               G_LMG = getChildRenderer("G_LMG");
               R_LMG = getChildRenderer("R_LMG");

               A_Bazooka = getChildRenderer("A_LATW");
               R_ATR = getChildRenderer("R_ATR");
               G_PSK = getChildRenderer("G_LATW");
               G_PF = getChildRenderer("G_PF");

               Switch(A_LMG, false);
               Switch(G_LMG, false);
               Switch(R_LMG, false);

               Switch(A_Bazooka, false);
               Switch(R_ATR, false);
               Switch(G_PSK, false);
               Switch(G_PF, false);
            }
            break;
         case Types.Nationality.Russian:
         case Types.Nationality.Britain:
         case Types.Nationality.Theys:
            G_LMG = getChildRenderer("G_LMG");
            R_LMG = getChildRenderer("R_LMG");

            R_ATR = getChildRenderer("R_ATR");
            G_PSK = getChildRenderer("G_LATW");
            G_PF = getChildRenderer("G_PF");

            Switch(G_LMG, false);
            Switch(R_LMG, false);
            Switch(R_ATR, false);
            Switch(G_PSK, false);
            Switch(G_PF, false);
            break;
      }

   }
   /// <summary>
   /// Hides the anti-tank weapon meshes for this nationality; the set must match what
   /// GetWeaponRenderer looked up, since Switch needs a found renderer.
   /// </summary>
   void Switch_Off_LATW()
   {
      switch (m_Nationality)
      {
         default:
            return;
         case Types.Nationality.American:
            {
               Switch(A_Bazooka, false);
               Switch(G_PSK, false);
               Switch(G_PF, false);
            }
            break;
         case Types.Nationality.German:
            {
               Switch(A_Bazooka, false);
               Switch(R_ATR, false);
               Switch(G_PSK, false);
               Switch(G_PF, false);
            }
            break;
         case Types.Nationality.Russian:
         case Types.Nationality.Britain:
         case Types.Nationality.Theys:
            Switch(R_ATR, false);
            Switch(G_PSK, false);
            Switch(G_PF, false);
            break;
      }

   }
   /// <summary>
   /// Shows the one anti-tank mesh matching the weapon type and hides the others; a type not listed
   /// for the nationality returns with nothing changed, for example an ATR carried by an American.
   /// </summary>
   void Switch_ON_LATW(pSmallWeapon pSW_LATW)
   {

      switch (m_Nationality)
      {
         default:
            return;
         case Types.Nationality.American:
            switch (pSW_LATW.SmallWeaponType)
            {
               default:
                  return;
               case Types.SmallWeaponType.Bazooka:
                  Switch(A_Bazooka, true);
                  Switch(G_PSK, false);
                  Switch(G_PF, false);
                  break;
               case Types.SmallWeaponType.PSK:
                  Switch(A_Bazooka, false);
                  Switch(G_PSK, true);
                  Switch(G_PF, false);
                  break;
               case Types.SmallWeaponType.PF:
                  Switch(A_Bazooka, false);
                  Switch(G_PSK, false);
                  Switch(G_PF, true);
                  break;
            }
            break;
         case Types.Nationality.German:
            switch (pSW_LATW.SmallWeaponType)
            {
               default:
                  return;
               case Types.SmallWeaponType.Bazooka:
                  Switch(A_Bazooka, true);
                  Switch(G_PSK, false);
                  Switch(G_PF, false);
                  Switch(R_ATR, false);
                  break;
               case Types.SmallWeaponType.PSK:
                  Switch(A_Bazooka, false);
                  Switch(G_PSK, true);
                  Switch(G_PF, false);
                  Switch(R_ATR, false);
                  break;
               case Types.SmallWeaponType.PF:
                  Switch(A_Bazooka, false);
                  Switch(G_PSK, false);
                  Switch(G_PF, true);
                  Switch(R_ATR, false);
                  break;
               case Types.SmallWeaponType.ATR:
                  Switch(A_Bazooka, false);
                  Switch(G_PSK, false);
                  Switch(G_PF, false);
                  Switch(R_ATR, true);
                  break;
            }
            break;

         case Types.Nationality.Russian:
         case Types.Nationality.Britain:
         case Types.Nationality.Theys:
            switch (pSW_LATW.SmallWeaponType)
            {
               default:
                  return;
               case Types.SmallWeaponType.PSK:
                  Switch(G_PSK, true);
                  Switch(G_PF, false);
                  Switch(R_ATR, false);
                  break;
               case Types.SmallWeaponType.PF:
                  Switch(G_PSK, false);
                  Switch(G_PF, true);
                  Switch(R_ATR, false);
                  break;
               case Types.SmallWeaponType.ATR:
                  Switch(G_PSK, false);
                  Switch(G_PF, false);
                  Switch(R_ATR, true);
                  break;
            }
            break;

      }
   }
   /// <summary>
   /// Hides every light machine gun mesh this nationality's model has.
   /// </summary>
   void Switch_Off_LMG()
   {
      switch (m_Nationality)
      {
         default:
            return;
         case Types.Nationality.American:
            {
               Switch(A_LMG, false);
               Switch(G_LMG, false);
            }
            break;
         case Types.Nationality.German:
            {
               Switch(A_LMG, false);
               Switch(G_LMG, false);
               Switch(R_LMG, false);
            }
            break;
         case Types.Nationality.Russian:
         case Types.Nationality.Britain:
         case Types.Nationality.Theys:
            Switch(G_LMG, false);
            Switch(R_LMG, false);
            break;
      }

   }
   /// <summary>
   /// Picks the machine gun mesh by the weapon's own nationality, so a captured gun shows its
   /// origin model; for example a German soldier with a Russian LMG shows R_LMG. American and
   /// German soldiers return unchanged for a gun nationality they have no mesh for, and the third
   /// group falls through leaving the meshes as they were.
   /// </summary>
   void Switch_ON_LMG(pSmallWeapon pSW_LMG)
   {
      switch (m_Nationality)
      {
         default:
            return;
         case Types.Nationality.American:
            switch (pSW_LMG.Nationality)
            {
               default:
                  return;

               case Types.Nationality.American:
                  Switch(A_LMG, true);
                  Switch(G_LMG, false);
                  break;
               case Types.Nationality.German:
                  Switch(A_LMG, false);
                  Switch(G_LMG, true);
                  break;

            }
            break;

         case Types.Nationality.German:
            switch (pSW_LMG.Nationality)
            {
               default:
                  return;
               case Types.Nationality.American:
                  Switch(A_LMG, true);
                  Switch(G_LMG, false);
                  Switch(R_LMG, false);
                  break;
               case Types.Nationality.German:
                  Switch(A_LMG, false);
                  Switch(G_LMG, true);
                  Switch(R_LMG, false);
                  break;
               case Types.Nationality.Russian:
                  Switch(A_LMG, false);
                  Switch(G_LMG, false);
                  Switch(R_LMG, true);
                  break;
            }
            break;

         case Types.Nationality.Russian:
         case Types.Nationality.Britain:
         case Types.Nationality.Theys:
            switch (pSW_LMG.Nationality)
            {
               default:
                  break;
               case Types.Nationality.Russian:
                  Switch(G_LMG, false);
                  Switch(R_LMG, true);
                  break;
               case Types.Nationality.German:
                  Switch(G_LMG, true);
                  Switch(R_LMG, false);
                  break;
            }
            break;

      }


   }

   /// <summary>
   /// Sets up the whole appearance once, from Init: records hero, officer and SMG status, finds
   /// every mesh by child name for the nationality, then shows the combination for the unit type
   /// and rebuilds the renderer cache. Some fields are aliased on purpose, so that later Switch
   /// calls on Head_Officer or Rifle_Weapon act on the mesh chosen here.
   /// </summary>
   void getNationalRenderer(Types.Nationality nat, Types.UnitType unitType)
    {
      int nLeaderDRM = 0;
      if (m_theCounter.bIsHero)
      {
          bIsHero = true;
      }
      // Only leaders read the leader modifier and key; for others an assault-fire infantry type
      // makes the soldier an SMG carrier.
      if (m_theCounter.bIsLeader)
      {
         bIsOfficer = true;
         sLeaderKey = m_theCounter.pInfantry.sKey;
         nLeaderDRM = m_theCounter.nLeaderDRM;
      }
      else
      {
         if (m_theCounter.pInfantry.bAssaultFire) bIsSMG = true;
      }
      m_Nationality = nat;
        GetWeaponRenderer();
      // Models without a backpack child fall back to the flamethrower equipment child, and the
      // backpack starts hidden either way.
      Backpack_container = getChildRenderer("Backpack_container");
      if(Backpack_container == null)
        {
            Backpack_container = getChildRenderer("equip_flamethrower");
        }
        if (Backpack_container == null)
        {
            Debug.Log("Backpack_container == null " + name);
        }
        if (Backpack_container)
        {
            Backpack_container.enabled = false;
        }
      Flamethrower = getChildRenderer("Flamethrower");
        if (Flamethrower)
        {
            Flamethrower.enabled = false;
        }
        Equipment_flamethrower = getChildRenderer("equip_flamethrower");
        // Dereferenced without a check, so every soldier model must contain an
        // "equip_flamethrower" child.
        Equipment_flamethrower.enabled = false;
        switch (nat)
        {
            case Types.Nationality.American:
            {
               Equipment_Soldier = getChildRenderer("equip_soldier");
               if (Equipment_Soldier == null)
                {
                    Debug.Log("Equipment_Soldier == null " + name);
                }
               Equipment_Officer = getChildRenderer("equip_officer");
               if (Equipment_Officer == null)
               {
                  Debug.Log("Equipment_Officer == null " + name);
               }
               Equipment_SMG = getChildRenderer("equip_smg");
               if (Equipment_Officer == null)
               {
                  Debug.Log("Equipment_SMG == null " + name);
               }
               Head_Hero = getChildRenderer("head");
               if (Head_Hero == null)
               {
                   Debug.Log("Head_Hero == null" + name);
               }
               Head_Soldier = getChildRenderer("head_soldier");
               if(Head_Soldier == null)
               {
                   Debug.Log("Head == null" + name);
               }
               Head_Officer_2 = getChildRenderer("head_officer_helmet_captain");
                Head_Officer = getChildRenderer("head_officer_helmet_lieutenant");
                if(Head_Officer == null)
               {
                   Debug.Log("Head_Brass == null" + name);
               }
                // American officer head by leader modifier: 0 or more makes Head_Officer point at
                // the plain soldier head and hides both officer helmets; -1 shows the lieutenant
                // helmet; -2 or lower points Head_Officer at the captain helmet and shows it.
                if (bIsOfficer)
                {
                    if (nLeaderDRM >= 0)
                    {
                        Head_Officer = Head_Soldier;
                        Switch(Head_Officer_2, false);
                        Switch(Head_Officer, false);
                    }
                    else
                    {
                        if (nLeaderDRM == -1)
                        {
                            Switch(Head_Officer_2, false);
                            Switch(Head_Officer, true);
                        }
                        else
                        {
                            Head_Officer = Head_Officer_2;
                            Switch(Head_Officer_2, true);
                            Switch(Head_Officer, false);
                        }
                    }
               }
               else
                {
                    Switch(Head_Officer_2, false);
                    Switch(Head_Officer, false);
                }
                if(Gasmask == null)
                {
                    Gasmask = getChildRenderer("head_gasmask");
                }
                if (Gasmask == null)
               {
                   Debug.Log("Gasmask == null" + name);
               }
               else
               {
                  // The gas mask object is activated but its renderer disabled, so
                  // SwitchFlamethrower only has to flip it on.
                  Gasmask.gameObject.SetActive(true);
                  Gasmask.enabled = false;
               }
               Rifle_Weapon = getChildRenderer("weapon_garandM1");
               Sniper_Weapon = getChildRenderer("weapon_springfield_scope");
               SMG_Weapon = getChildRenderer("weapon_thompson");
            }
            break;
            case Types.Nationality.German:
            {
                Equipment_Soldier = getChildRenderer("equip_soldier");
                if (Equipment_Soldier == null)
                {
                    Debug.Log("Equipment == null " + name);
                }
                Equipment_Officer = getChildRenderer("equip_officer");
                if (Equipment_Officer == null)
               {
                  Debug.Log("Equipment_Officer == null " + name);
               }
               Equipment_SMG = getChildRenderer("equip_smg");
               if (Equipment_Officer == null)
               {
                  Debug.Log("Equipment_SMG == null " + name);
               }
               Head_Hero = getChildRenderer("head");
               if (Head_Hero == null)
               {
                   Debug.Log("Head_Hero == null" + name);
               }
               Head_Soldier = getChildRenderer("head_helmet");
               if(Head_Soldier == null)
               {
                   Debug.Log("Head == null" + name);
               }
               Head_Officer = getChildRenderer("head_officer");
               if(Head_Officer == null)
               {
                   Debug.Log("head_officer == null" + name);
               }
               Gasmask = getChildRenderer("German_head_gasmask");
                if (Gasmask == null)
                {
                    Gasmask = getChildRenderer("head_gasmask");
                }
                if (Gasmask == null)
               {
                   Debug.Log("Gasmask == null" + name);
               }
               else
               {
                  Gasmask.gameObject.SetActive(true);
                  Gasmask.enabled = false;
               }
               Rifle_Weapon = getChildRenderer("weapon_98k");
               SMG_Weapon = getChildRenderer("weapon_mp40");
               Sniper_Weapon = getChildRenderer("weapon_98k_scope");
               }
            break;
            case Types.Nationality.Russian:
            case Types.Nationality.Britain:
            case Types.Nationality.Theys:
            {
                // This branch keeps an already found soldier equipment mesh and only looks it up
                // when none is set.
                if (Equipment_Soldier == null)
                {
                    Equipment_Soldier = getChildRenderer("equip_soldier");
                }
                if (Equipment_Soldier == null)
               {
                  Debug.Log("Equipment == null " + name);
               }
               Equipment_Officer = getChildRenderer("equip_officer");
               if (Equipment_Officer == null)
               {
                  Debug.Log("Equipment_Officer == null " + name);
               }
               Equipment_SMG = getChildRenderer("equip_smg");
               if (Equipment_Officer == null)
               {
                  Debug.Log("Equipment_SMG == null " + name);
               }
               Head_Hero = getChildRenderer("head");
               if (Head_Hero == null)
               {
                   Debug.Log("Head_Hero == null" + name);
               }
               Head_Soldier = getChildRenderer("head_soldier");
               if (Head_Soldier == null)
               {
                   Debug.Log("Head == null" + name);
               }
                Head_Officer = getChildRenderer("head_officer");
                if(Head_Officer == null)
               {
                   Debug.Log("Head_Brass == null" + name);
               }
               Rifle_Weapon = getChildRenderer("weapon_mosin_nagant");
               Sniper_Weapon = getChildRenderer("weapon_mosin_nagant_scope");
               SMG_Weapon = getChildRenderer("weapon_ppsh41");
            }
            break;
        }

        // Rifle_Weapon is re-pointed for snipers (scoped rifle), leaders (SMG) and SMG squads, so
        // SwitchRifle and the other Switch methods show the correct firearm without checking unit
        // type again.
        if (unitType == Types.UnitType.Sniper)
        {
            Switch(SMG_Weapon, false);
            Switch(Rifle_Weapon, false);
            Switch(Sniper_Weapon, true);
            Rifle_Weapon = Sniper_Weapon;
            Switch(Equipment_Soldier, true);
            Switch(Equipment_Officer, false);
            Switch(Equipment_SMG, false);
            Switch(Head_Officer, false);
            Switch(Head_Soldier, true);
            Switch(Head_Hero, false);
        }
        else if (unitType == Types.UnitType.Hero)
        {
            Switch(SMG_Weapon, false);
            Switch(Rifle_Weapon, true);
            Switch(Sniper_Weapon, false);
            Switch(Equipment_Soldier, true);
            Switch(Equipment_Officer, false);
            Switch(Equipment_SMG, false);
            Switch(Head_Hero, true);
            Switch(Head_Officer, false);
            Switch(Head_Soldier, false);


        }
        else if (unitType == Types.UnitType.Leader)
        {
            Switch(Rifle_Weapon, false);
            Switch(SMG_Weapon, true);
            Rifle_Weapon = SMG_Weapon;
            Switch(Sniper_Weapon, false);
            Switch(Equipment_Soldier, false);
            Switch(Equipment_Officer, true);
            Switch(Equipment_SMG, false);
            Switch(Head_Hero, false);
            Switch(Head_Soldier, false);
            Switch(Head_Officer, true);

        }
        else if (unitType == Types.UnitType.MMC)
        {
            Switch(Sniper_Weapon, false);
            if (bIsSMG)
            {
                Switch(Rifle_Weapon, false);
                Switch(SMG_Weapon, true);
                Switch(Equipment_SMG, true);
                Switch(Equipment_Soldier, false);
                Rifle_Weapon = SMG_Weapon;
            }
            else
            {
                Switch(Equipment_Soldier, true);
                Switch(Equipment_SMG, false);
                Switch(SMG_Weapon, false);
                Switch(Rifle_Weapon, true);
            }
            Switch(Head_Soldier, true);
            Switch(Head_Officer, false);
            Switch(Head_Hero, false);
        }
        // Every unit type starts in rifle mode here, whatever mesh Rifle_Weapon now points at.
        soldierWeaponMode = Types.SoldierWeaponMode.Rifle;
      if (!Head_Soldier)
      {
         Debug.Log("No Head  " + nat.ToString());
      }

      if (!Head_Officer)
      {
         Debug.Log("No Head_Brass " + nat.ToString());
      }

      if (!Equipment_Soldier)
      {
         Debug.Log("No Soldier Equipment " + nat.ToString());
      }
      if (!Equipment_Officer)
      {
         Debug.Log("No Officer Equipment " + nat.ToString());
      }
      if (!Flamethrower)
      {
         Debug.Log("No Head " + nat.ToString());
      }
      // The Russian model is not expected to carry a gas mask, so its absence is not logged there.
      if (nat != Types.Nationality.Russian)
      {
         if (!Gasmask)
         {
            Debug.Log("No Gasmask " + nat.ToString());
         }
      }

      if(!SMG_Weapon && !Rifle_Weapon)
      {
         if (SMG_Weapon)
         {
            Debug.Log("No HandGun_Weapon " + nat.ToString());
         }
         if (Rifle_Weapon)
         {
            Debug.Log("No Rifle_Weapon " + nat.ToString());
         }
      }

      // Builds the cache only after all visibility changes, because GetRenderer keeps just the
      // renderers whose objects are active.
      GetRenderer();
    }

    /// <summary>
    /// Shows the flamethrower loadout. For non-Russian models the gas mask replaces the head and
    /// non-officers lose their soldier equipment; the Russian branch only hides the firearm. The
    /// LATW and LMG meshes are hidden in either case and the cache is rebuilt.
    /// </summary>
    public void SwitchFlamethrower()
   {
      const bool bON = true;
      if (m_Nationality != Types.Nationality.Russian)
      {
            if (Gasmask != null) Gasmask.gameObject.SetActive(true);
            if (bIsOfficer)
         {
            Switch(Head_Officer, !bON);
            Switch(SMG_Weapon, !bON);
         }
         else
         {
            Switch(Rifle_Weapon, !bON);

            if (bIsHero)
            {
                Switch(Head_Hero, !bON);
            }
            else
            {
                Switch(Head_Soldier, !bON);
            }
         }

         if (Gasmask)
         {
            Switch(Gasmask, bON);
         }
         if (Equipment_Soldier)
         {
            if(!bIsOfficer) Switch(Equipment_Soldier, !bON);
         }
      }
      else
      {
            if (bIsOfficer)
            {
                Switch(SMG_Weapon, !bON);
            }
            else
            {
                Switch(Rifle_Weapon, !bON);
            }
      }

      Switch(Equipment_flamethrower, bON);
      Switch(Flamethrower, bON);
      Switch_Off_LATW();
      Switch_Off_LMG();
      soldierWeaponMode = Types.SoldierWeaponMode.Flamethrower;
      GetRenderer();
    }
    /// <summary>
    /// Shows the machine gun loadout: the head comes back, the gas mask, backpack, flamethrower,
    /// firearm and anti-tank meshes are hidden, and Switch_ON_LMG picks the gun mesh from the
    /// weapon's nationality.
    /// </summary>
    public void SwitchLMG(pSmallWeapon pSW_LMG)
   {
      const bool bON = true;
      if (bIsOfficer)
      {
         Switch(Head_Officer, bON);
         Switch(SMG_Weapon, !bON);
      }
      else
      {
         Switch(Head_Soldier, bON);
            if (bIsHero)
            {
                Switch(Head_Hero, bON);
            }
            else
            {
                Switch(Head_Soldier, bON);
            }

            Switch(Rifle_Weapon, !bON);
      }
      if (Gasmask)
      {
         Switch(Gasmask, !bON);
      }

      if (m_Nationality != Types.Nationality.Russian)
      {
         if (Equipment_Soldier)
         {
            if (!bIsOfficer) Switch(Equipment_Soldier, bON);
         }
      }

      if (Backpack_container)
      {
         Switch(Backpack_container, !bON);
      }

      Switch(Flamethrower, !bON);
      Switch(Equipment_flamethrower, !bON);
      Switch_Off_LATW();
      Switch_ON_LMG(pSW_LMG);
      soldierWeaponMode = Types.SoldierWeaponMode.LMG;
      GetRenderer();
   }
    /// <summary>
    /// Restores the default loadout: head and firearm shown, gas mask, backpack, flamethrower, LMG
    /// and anti-tank meshes hidden. For officers the SMG counts as the firearm.
    /// </summary>
    public void SwitchRifle()
   {
      const bool bON = true;
      if (bIsOfficer)
      {
         Switch(Head_Officer, bON);
         Switch(SMG_Weapon, bON);
      }
      else
      {
            if (bIsHero)
            {
                Switch(Head_Hero, bON);
            }
            else
            {
                Switch(Head_Soldier, bON);
            }

            Switch(Rifle_Weapon, bON);
      }
      if (Gasmask)
      {
         Switch(Gasmask, !bON);
      }
      if (m_Nationality != Types.Nationality.Russian)
      {
        if (Equipment_Soldier)
        {
            if (!bIsOfficer) Switch(Equipment_Soldier, bON);
        }
      }
      if (Backpack_container)
      {
         Switch(Backpack_container, !bON);
      }
      Switch(Equipment_flamethrower, !bON);
      Switch(Flamethrower, !bON);

      Switch_Off_LATW();
      Switch_Off_LMG();
      soldierWeaponMode = Types.SoldierWeaponMode.Rifle;
      GetRenderer();
    }
    /// <summary>
    /// Keeps the firearm visible and hides the other special meshes; unlike SwitchLATW it does not
    /// call Switch_ON_LATW, and for non-Russian non-officers it hides the soldier equipment.
    /// </summary>
    public void SwitchPF()
   {
      const bool bON = true;
      if (bIsOfficer)
      {
            Switch(Head_Hero, !bON);
            Switch(Head_Officer, bON);
         Switch(SMG_Weapon, bON);
      }
      else
      {
            if (bIsHero)
            {
                Switch(Head_Hero, bON);
            }
            else
            {
                Switch(Head_Soldier, bON);
            }
            Switch(Rifle_Weapon, bON);
      }
      if (Gasmask)
      {
         Switch(Gasmask, !bON);
      }

      if (m_Nationality != Types.Nationality.Russian)
      {
            if (Equipment_Soldier)
            {
                if (!bIsOfficer) Switch(Equipment_Soldier, !bON);
            }
      }
      if (Backpack_container)
      {
         Switch(Backpack_container, !bON);
      }
      Switch(Equipment_flamethrower, !bON);
      Switch(Flamethrower, !bON);
      Switch_Off_LATW();
      Switch_Off_LMG();
      soldierWeaponMode = Types.SoldierWeaponMode.PF;
      GetRenderer();
   }
   /// <summary>
   /// Shows the anti-tank loadout: head kept, firearm hidden, and Switch_ON_LATW picks the mesh
   /// from the weapon type; officer and non-officer branches each force the heads they do not use
   /// off.
   /// </summary>
   public void SwitchLATW(pSmallWeapon pSW_LATW)
   {
      const bool bON = true;
      if (bIsOfficer)
      {
            Switch(Head_Hero, !bON);
            Switch(Head_Soldier, !bON);
            Switch(Head_Officer, bON);
         Switch(SMG_Weapon, !bON);
      }
      else
      {
         Switch(Head_Officer, !bON);
            if (bIsHero)
            {
                Switch(Head_Hero, bON);
            }
            else
            {
                Switch(Head_Soldier, bON);
            }
            Switch(Rifle_Weapon, !bON);
      }
      if (Gasmask)
      {
         Switch(Gasmask, !bON);
      }

      if (Backpack_container)
      {
         Switch(Backpack_container, !bON);
      }
      Switch(Equipment_flamethrower, !bON);
      Switch(Flamethrower, !bON);


      Switch_Off_LMG();
      Switch_ON_LATW(pSW_LATW);
      soldierWeaponMode = Types.SoldierWeaponMode.LATW;
      GetRenderer();
   }
   /// <summary>
   /// Finds the first renderer under this object whose object name matches ignoring case, inactive
   /// children included, and returns null when none matches; a missing "head_soldier" logs every
   /// renderer name to help find the model's naming.
   /// </summary>
   Renderer getChildRenderer(string withName)
   {
      Renderer[] childRenderer = gameObject.transform.GetComponentsInChildren<Renderer>(true);

      foreach (Renderer r in childRenderer)
      {
         if (r.gameObject.name.ToLower() == withName.ToLower())
         {
            return r;
         }
      }
        if(withName == "head_soldier")
        {
            foreach (Renderer r in childRenderer)
            {
                Debug.Log(r.name + " " + r.gameObject.name);
            }
        }
        return null;
   }
   /// <summary>
   /// Same case-insensitive child search as getChildRenderer, returning the Transform.
   /// </summary>
   Transform getChildTransform(string withName)
   {
      Transform[] childTransform = gameObject.transform.GetComponentsInChildren<Transform>(true);

      foreach (Transform r in childTransform)
      {
         if (r.gameObject.name.ToLower() == withName.ToLower())
         {
            return r;
         }
      }
      return null;
   }
   /// <summary>
   /// Same case-insensitive child search, returning the GameObject.
   /// </summary>
   GameObject getChildGameObject(string withName)
   {
      Transform[] childTransform = gameObject.transform.GetComponentsInChildren<Transform>(true);

      foreach (Transform r in childTransform)
      {
         if (r.gameObject.name.ToLower() == withName.ToLower())
         {
            return r.gameObject;
         }
      }
      return null;
   }
   /// <summary>
   /// Moves the figure to the nearest nav-mesh point within 40 units, if there is one.
   /// </summary>
   void SetOnNavMesh()
   {
      // call this when NOT moving
      NavMeshHit closestHit;

      if (NavMesh.SamplePosition(transform.position, out closestHit, 40f, NavMesh.AllAreas))
      {
         transform.position = closestHit.position;
      }

   }
   /// <summary>
   /// Returns false when the agent is disabled or not placed on the nav mesh; callers use it to
   /// decide whether CheckNavMesh must re-place the agent.
   /// </summary>
   bool bTestNavMesh(string sSource)
   {
      string sx = sSource;
      bool bReturn = true;
      if (!m_agent.isActiveAndEnabled)
      {
         sx = sx + " NotActEnab ";
         bReturn = false;
      }
      if (!m_agent.isOnNavMesh)
      {
         sx = sx + " NotOnNav ";
         bReturn = false;
      }
      return bReturn;
   }
   /// <summary>
   /// Re-places an agent that fell off the nav mesh and returns true when it had to try, even if
   /// sampling failed; returns false when the agent was already on the mesh.
   /// </summary>
   public bool CheckNavMesh()
   {
      if (m_nPositionNumber == -1)
      {
         Debug.Log("No Position " + sName);
      }
      if (!m_agent.isOnNavMesh)
      {
         if (!gameObject.activeSelf)
         {
            gameObject.SetActive(true);
         }
         NavMeshHit closestHit;

         if (NavMesh.SamplePosition(transform.position, out closestHit, 40f, NavMesh.AllAreas))
         {
            transform.position = closestHit.position;
            if(!m_agent.isActiveAndEnabled)
            {
                  m_agent.enabled = true;
            }
            // Warp puts the agent on the sampled point, and toggling enabled afterwards resets the
            // agent on that spot before isStopped is cleared.
            m_agent.Warp(closestHit.position);
            if (m_agent.isOnNavMesh)
            {
               m_agent.enabled = false;
               m_agent.enabled = true;
               m_agent.isStopped = false;
            }
            if (!m_agent.isActiveAndEnabled || !m_agent.isOnNavMesh)
            {
               Debug.Log("Check Warp failed " + sName);
            }
         }
         else
         {
            Debug.Log("SamplePosition failed");
         }

         return true;
      }
      return false;
   }
   /// <summary>
   /// Begins a move toward the next path slot, or toward targetPoint when no path step remains, and
   /// switches on walking state.
   /// </summary>
   void StartMoving()
   {
      if (m_bKilled) return;
      // After a finished path nHexInPath is 0, so this returns false and Update treats the move to
      // the current targetPoint as the last leg.
      bStarted = SetNextPathPoint();
      try
      {
         m_agent.enabled = true;
         if (m_agent.isActiveAndEnabled && m_agent.isOnNavMesh)
         {
            m_agent.isStopped = false;
         }
      }
      catch
      {
         Debug.Log("catch resume " + m_theCounter.actualCounterHex.sName);
      }
      m_agent.autoBraking = false;

      // Lower values win in Unity avoidance, so each group offset pulls the value down by 10:
      // soldier 2 with offset 0 gets 99 - 2 - 10 = 87, with offset 1 gets 77.
      m_agent.avoidancePriority = 99 - m_nSoldierNumber - (1 + m_nAvoidanceCounter) * 10;
      m_bMoving = true;

      // A crew-served weapon shows its own crew while set up; while walking the soldier figure is
      // shown and the weapon model hidden.
      if (bHasSmallWeaponToShowCrew)
      {
         ShowSoldierRender();
         m_pSmallWeapon.Hide();
      }
      if (!bTestNavMesh("StartMoving"))
      {
         CheckNavMesh();
      }

   }
   /// <summary>
   /// Ends a move: stops audio and sets avoidance to 99, the least important, so moving soldiers
   /// push past those standing. A crew-served weapon hides the soldier again and shows the weapon
   /// model.
   /// </summary>
   void StopMoving()
   {
        AudioStop();

        m_agent.autoBraking = false;
      m_agent.avoidancePriority = 99;


      m_bMoving = false;
      if (bHasSmallWeaponToShowCrew)
      {
         HideSoldierRender();
         m_pSmallWeapon.Show();
      }
      bTestNavMesh("StopMoving");

   }
   bool bHasSmallWeaponToShowCrew
   {
      get
      {
         return m_pSmallWeapon != null && m_pSmallWeapon.bHasSmallWeaponToShowCrew;
      }
   }
   bool bHasLMG_ATR
   {
      get
      {
         return m_pSmallWeapon != null && (m_pSmallWeapon.bIsLMG || m_pSmallWeapon.bIsATR);
      }
   }
   bool bHasLMG
   {
      get
      {
         return m_pSmallWeapon != null && m_pSmallWeapon.bIsLMG;
      }
   }
   bool bHas_ATR
   {
      get
      {
         return m_pSmallWeapon != null && m_pSmallWeapon.bIsATR;
      }
   }
   bool bHasFT
   {
      get
      {
         return m_pSmallWeapon != null && m_pSmallWeapon.bIsFT;
      }
   }
   bool bHasSmallWeapon
   {
      get
      {
         return m_pSmallWeapon != null;
      }
   }
    public pSmallWeapon pSmallWeapon
    {
        get { return m_pSmallWeapon; }
    }
    /// <summary>
    /// Only stores the weapon; the meshes change when Show or ShowSmallWeapon runs.
    /// </summary>
    public void TakeSmallWeapon(pSmallWeapon sw)
   {
      m_pSmallWeapon = sw;
   }
   /// <summary>
   /// Clears the carried weapon and goes back to the rifle; Show then reaches ShowSmallWeapon,
   /// which sees no weapon and calls SwitchRifle again.
   /// </summary>
   public void DropDownSmallWeapon()
   {
      m_pSmallWeapon = null;
      SwitchRifle();
      Show();
   }


   /// <summary>
   /// Caches the Animator and agent and keeps the agent disabled until CheckNavMesh or StartMoving
   /// turns it on. WeaponContainer is the spawn point and parent for every fire effect.
   /// </summary>
   void Awake()
   {
      fPauseAnimaton = Functions.getRandomFloat(0f, 1.5f);
      m_anim = GetComponent<Animator>();
      m_agent = GetComponent<NavMeshAgent>();
      if (null == m_anim)
      {
         Debug.LogError("no Animator found in Soldier");
      }
      if (null == m_agent)
      {
         Debug.LogError("no NavMeshAgent found in Soldier");
      }

      bStarted = false;
      bAnimStarted = false;
      m_bMoving = false;
      m_agent.enabled = false;
      WeaponContainer = getChildTransform("WeaponContainer");
   }
   /// <summary>
   /// Rebuilds m_aRenderer; GetComponentsInChildren without the inactive flag already skips objects
   /// inactive in the hierarchy, and the activeSelf test keeps only active ones.
   /// </summary>
   void GetRenderer()
   {
      m_aRenderer.Clear();
      foreach (Renderer r in GetComponentsInChildren<Renderer>())
      {
         if (r.gameObject.activeSelf)
         {
            m_aRenderer.Add(r);
         }
      }
   }
    /// <summary>
    /// Sets both object activity and renderer state, so the mesh stays off even while Show enables
    /// cached renderers; the renderer must not be null.
    /// </summary>
    static void Switch(Renderer r, bool bOn)
   {
      r.gameObject.SetActive(bOn);
      r.enabled = bOn;
   }

   public bool bHidden
   {
      get { return m_bHidden; }
   }
   /// <summary>
   /// Picks the loadout from the carried weapon in a fixed order. Crew-served guns and mortars keep
   /// the rifle and, when assembled, hide the soldier so the weapon model stands for the crew; LMG,
   /// flamethrower and anti-tank weapons get their own loadouts; charges and radios keep the rifle
   /// and show the item.
   /// </summary>
   void ShowSmallWeapon()
   {
      if (m_pSmallWeapon == null)
      {
         SwitchRifle();
         return;
      }
      if (m_pSmallWeapon.bIsMMG_HMG_MTR)
      {
         SwitchRifle();
         if (m_pSmallWeapon.bIsDismantled)
         {
            // Small Weapon parts on ground
            m_pSmallWeapon.Hide();
         }
         else
         {
            HideSoldierRender();
            m_pSmallWeapon.Show();
         }
         return;
      }
      if (m_pSmallWeapon.bIsLMG)
      {
         if (m_pSmallWeapon.bIsGermanDismantledMMG_HMG)
         {
            m_pSmallWeapon.Hide();
         }
         SwitchLMG(m_pSmallWeapon);
         return;
      }
      if (m_pSmallWeapon.bIsFT)
      {
         SwitchFlamethrower();
         m_pSmallWeapon.Show();
         return;
      }
      if (m_pSmallWeapon.bIsLATW)
      {
         SwitchLATW(m_pSmallWeapon);
         m_pSmallWeapon.Show();
         return;
      }

      if (m_pSmallWeapon.bIsDC || m_pSmallWeapon.bIsRadio)
      {
         SwitchRifle();
         m_pSmallWeapon.Show();
         return;
      }
   }
   /// <summary>
   /// Only disables renderers and leaves objects active, so ShowSoldierRender can turn the same
   /// cached set back on.
   /// </summary>
   void HideSoldierRender()
   {
      if (bDebugHideSoldier)
      {
         print("Hide Soldier");
      }
      foreach (Renderer r in m_aRenderer)
      {
         if (r.gameObject.activeSelf)
         {
            r.enabled = false;
         }
      }
   }
   /// <summary>
   /// Hides the figure and, for a crew-served weapon, the weapon model too.
   /// </summary>
   public void Hide()
   {
      m_bHidden = true;
      HideSoldierRender();
      if (bHasSmallWeaponToShowCrew)
      {
         m_pSmallWeapon.Hide();
      }

   }
   void ShowSoldierRender()
   {

      if (bDebugHideSoldier)
      {
         print("Show Soldier");
      }
      foreach (Renderer r in m_aRenderer)
      {
         if (r.gameObject.activeSelf)
         {
            r.enabled = true;
         }
      }
   }
   /// <summary>
   /// Shows the figure and then re-applies the loadout, which may hide the soldier again behind a
   /// crew-served weapon.
   /// </summary>
   public void Show()
   {
      m_bHidden = false;
      ShowSoldierRender();
      ShowSmallWeapon();
   }
   /// <summary>
   /// Must be the first call after Awake. The counter is stored before getNationalRenderer because
   /// that method reads it; the agent is tuned and placed with low-quality avoidance, then switched
   /// to high quality after CheckNavMesh.
   /// </summary>
   public void Init(int _nSoldierNumber, Counter c, World _world)
   {
      m_nSoldierNumber = _nSoldierNumber;

      world = _world;


      m_theCounter = c;
      m_aRenderer.Clear();

      if (world.bIsNotMe)
      {
         bDebugAnimation = false;
      }
      getNationalRenderer(m_theCounter.m_Nationality, c.unitType);

      if (m_agent == null)
      {
         Debug.Log(sName);
      }
      else
      {
         m_agent.speed = m_agentSpeed;
         m_agent.angularSpeed = 5000f;
         m_agent.stoppingDistance = 1f;
         m_agent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
         m_agent.acceleration = 1000f;

         m_agent.radius = 0.1f;

         // Each soldier gets its own audio object as a child, so its sounds follow the figure.
         this.SoldierAudio = Instantiate(world.SoldierAudioPrefab, this.transform.position, this.transform.rotation);
         this.SoldierAudio.transform.parent = this.transform;
         CheckNavMesh();
         m_agent.obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
         m_agent.autoRepath = true;
      }

      this.GetRenderer();

   }

   public void ActivateAudio()
   {
      SoldierAudio.Activate();
   }
   public void DeActivateAudio()
   {
      SoldierAudio.DeActivate();
   }
   /// <summary>
   /// Audio calls are ignored once the soldier is killed.
   /// </summary>
   public void AudioStop()
   {
      if (!m_bKilled)
      {
         SoldierAudio.AudioStop();
      }
   }
   public void AudioRun()
   {
      if (!m_bKilled)
      {
         // The sound index spreads soldiers apart: group offset 1 and soldier 2 give 1 * 4 + 2 =
         // 6.
         SoldierAudio.AudioRun(m_nAvoidanceCounter*4+ m_nSoldierNumber);
      }
   }
   public void AudioWalk()
   {
      if (!m_bKilled)
      {
         SoldierAudio.AudioWalk(m_nAvoidanceCounter * 4 + m_nSoldierNumber);
      }
   }
   void bDebugLastHex(Hex last, Hex h)
   {
      Debug.Log(last.sName + " <> " + h.sName);
   }
   /// <summary>
   /// Advances to the next hex of the path: releases the slot in the previous hex, claims a slot in
   /// the next one and sends the agent there. Returns false when no step remains.
   /// </summary>
   bool SetNextPathPoint()
   {
      bool bReturn = false;
      if (nHexInPath - 1 >= 0)
      {
         m_bRotating = false;
         nHexInPath--;
         Hex hex = aHexPath[nHexInPath];
         // At index 1 the agent starts braking; StartMoving turns braking off again when it made
         // this call.
         if (nHexInPath == 1)
         {
            // Final Hex
            m_agent.autoBraking = true;
         }
         m_lastHex.UnSetSoldier(this);
         m_lastHex = hex;

         targetPoint = hex.SetSoldier(this);
         bReturn = true;
         CheckNavMesh();
         // When no destination can be set, the agent jumps to the slot and is toggled off and on
         // to reset it there.
         if (!m_agent.SetDestination(targetPoint))
         {
            if (!m_agent.Warp(targetPoint))
            {
               Debug.Log("Warp failed " + sName);
            }
            else
            {
               Debug.Log("Warped " + sName);
            }
            m_agent.enabled = false;
            m_agent.enabled = true;
         }

      }
      else
      {
         bReturn = false;
      }
      bTestNavMesh("SetNextPathPoint");
      return bReturn;
   }
   /// <summary>
   /// Moves the soldier to a new slot in hex h: the old slot is released first so SetSoldier can
   /// hand out another. A prone soldier keeps crawling via the assault move; others walk.
   /// </summary>
   public void ReorderInHex(Hex h)
   {
      if (m_bKilled)
      {
         return;
      }
      SetAnimStop();
      m_lastHex = h;
      h.UnSetSoldier(this);
      targetPoint = h.SetSoldier(this);
      if (m_PoseType == Types.PoseType.Proning)
      {
         m_actionType = Types.ActionType.AssaultMoveInfantry;
      }
      else
      {
         m_actionType = Types.ActionType.MoveInfantry;
      }

      // Nothing moves when the agent is off or still computing a path, although the slot in h has
      // already been reassigned.
      if (m_agent.isActiveAndEnabled && !m_agent.pathPending)
      {
         CheckNavMesh();
         if (!m_agent.SetDestination(targetPoint))
         {
            // On a failed destination the agent is reset and warped to the slot, and the method
            // returns without starting a walk.
            Debug.Log(" can not SetDestination " + m_theCounter.sDebugName + " " + h.sName);
            m_agent.enabled = false;
            m_agent.enabled = true;

            if (!m_agent.Warp(targetPoint))
            {
               Debug.Log("Warp failed " + m_theCounter.actualCounterHex.sName);
            }
            else
            {
               Debug.Log("Warped " + m_theCounter.actualCounterHex.sName);
            }


            bAnimStarted = false;
            bStarted = false;
            m_nAvoidanceCounter = 0;
            return;
         }
      }
      else
      {
         return;
      }
      SetAnimMove();
      bAnimStarted = false;
      bStarted = false;
      m_nAvoidanceCounter = 0;
      StartMoving();

      m_bReordering = true;
      bTestNavMesh("ReorderInHex");

   }
   /// <summary>
   /// Like ReorderInHex but teleports to the new slot and then turns to a random facing.
   /// </summary>
   public void ReorderWarpInHex(Hex h)
   {
      if (m_bKilled)
      {
         return;
      }
      SetAnimStop();
      m_lastHex = h;
      h.UnSetSoldier(this);
      targetPoint = h.SetSoldier(this);
      if (m_agent.isActiveAndEnabled && !m_agent.pathPending)
      {
         CheckNavMesh();
         m_agent.Warp(targetPoint);
         m_agent.enabled = false;
         m_agent.enabled = true;

         bAnimStarted = false;
         bStarted = false;
         m_nAvoidanceCounter = 0;
         m_lookRotation = Functions.getRandomRotation();
         m_bRotating = true;
         bTestNavMesh("Reorder Warp InHex");
      }
      else
      {
         Debug.Log(" can not start agent " + sName);
         return;
      }

   }
   /// <summary>
   /// Releases this soldier's slot in h without moving the figure.
   /// </summary>
   public void UnsetPosInHex(Hex h)
   {
      if (m_bKilled)
      {
         return;
      }
      h.UnSetSoldier(this);
   }
   /// <summary>
   /// Walks the soldier to its rally point in h, indexed by soldier number. The facing set here is
   /// applied by Update only after the soldier has stopped: leaders turn to 270 degrees of yaw, the
   /// others to 90.
   /// </summary>
   public void RallyPos(Hex h)
   {
      if (m_bKilled)
      {
         return;
      }
      m_actionType = Types.ActionType.MoveInfantry;
      SetAnimStop();
      m_lastHex = h;

      targetPoint = h.SetSoldierOnRallyPositionPoint(this, m_nSoldierNumber);
      if (!m_agent.SetDestination(targetPoint))
      {
         m_agent.enabled = false;
         m_agent.enabled = true;
         if (!m_agent.Warp(targetPoint))
         {
            Debug.Log("Warp failed " + m_theCounter.actualCounterHex.sName);
         }
         else
         {
            Debug.Log("Warped " + m_theCounter.actualCounterHex.sName);
         }
      }
      bAnimStarted = false;
      bStarted = false;
      m_nAvoidanceCounter = 0;
      StandUpOrLayDown_ToMoveAndStartMove();

      m_bReordering = true;
      if (!bIsLeader)
      {
         m_lookRotation = Quaternion.Euler(0, 90, 0);
      }
      else
      {
         m_lookRotation = Quaternion.Euler(0, 270, 0);
      }

      m_bRotating = true;
      bTestNavMesh("RallyPos");

   }
   /// <summary>
   /// Teleporting version of RallyPos: same slot and facing, no walking or stand-up step.
   /// </summary>
   public void RallyPosWarp(Hex h)
   {
      if (m_bKilled)
      {
         return;
      }
      m_actionType = Types.ActionType.MoveInfantry;
      SetAnimStop();
      m_lastHex = h;
      targetPoint = h.SetSoldierOnRallyPositionPoint(this, m_nSoldierNumber);
      m_agent.enabled = false;
      m_agent.enabled = true;

      if (!m_agent.Warp(targetPoint))
      {
         Debug.Log("Warp failed " + m_theCounter.actualCounterHex.sName);
      }


      bAnimStarted = false;
      bStarted = false;
      m_nAvoidanceCounter = 0;

      if (!bIsLeader)
      {
         m_lookRotation = Quaternion.Euler(0, 90, 0);
      }
      else
      {
         m_lookRotation = Quaternion.Euler(0, 270, 0);
      }

      m_bRotating = true;
      bTestNavMesh("RallyPos Warp");

   }
   /// <summary>
   /// Starts a move along a hex path whose last element is the current hex. Pushing a gun is walked
   /// as a normal move. Returns false only for a killed soldier.
   /// </summary>
   public bool SetPath(List<Hex> _aHexPath, Types.ActionType _actionType, int _nAvoidanceCounter, Counter _LeadCounter)
   {
      if (m_bKilled)
      {
         return false;
      }
      m_LeadCounter = _LeadCounter;
      m_nAvoidanceCounter = _nAvoidanceCounter;
      m_actionType = _actionType;
      if (m_actionType == Types.ActionType.PushGun || m_actionType == Types.ActionType.PushGunRunning)
      {
         m_actionType = Types.ActionType.MoveInfantry;
      }

      aHexPath = _aHexPath;
      nHexInPath = aHexPath.Count - 1;
      // Storing the start hex here makes the first SetNextPathPoint release the slot the soldier
      // holds now.
      m_lastHex = aHexPath[aHexPath.Count - 1];
      bAnimStarted = false;
      StandUpOrLayDown_ToMoveAndStartMove();

      return true;
   }
   // Update is called once per frame
   void Update()
   {
      if (m_bKilled)
      {
         return;
      }

      // Two-stage fire timer: the first expiry (m_bFiring false) runs AnimateStartFiring, which
      // changes pose and re-arms the timer with the pose change time; the second expiry runs
      // Fire_in_Update.
      if (m_bFireDelay)
      {
         m_fFireDelay -= Time.deltaTime;
         if (m_fFireDelay <= 0f)
         {
            m_bFireDelay = false;
            if (m_bFiring)
            {
               Fire_in_Update();
            }
            else
            {
               AnimateStartFiring();
            }
         }
      }

      // When the stand-up or lay-down animation time is over, the real movement starts.
      if (m_bStandUpDelay)
      {
         m_fStandUpDelay -= Time.deltaTime;
         if (m_fStandUpDelay <= 0f)
         {
            m_bStandUpDelay = false;
            m_fStandUpDelay = m_fStandUpDelayTime;
            if (bDebugMovementAnimation && nSoldierNumber == 0)
            {
               Debug.Log("End Stand up moving " + m_PoseType.ToString());
            }
            StartMoving();
         }
      }
      if (m_bMoving)
      {
         if (!bAnimStarted)
         {
            SetAnimMove();
            bAnimStarted = true;
            if (bDebugMovementAnimation && nSoldierNumber == 0)
            {
               Debug.Log("Start Anim Move " + bAnimStarted.ToString() + " " + m_PoseType.ToString());
            }

            return;
         }

         // Intermediate leg: on reaching the slot, advance to the next hex and restart the
         // final-stop countdown.
         if (bStarted)
         {
            if (!m_agent.pathPending)
            {
               if (m_agent.isActiveAndEnabled && m_agent.isOnNavMesh)
               {
                  if (m_agent.remainingDistance <= m_agent.stoppingDistance)
                  {

                     bStarted = SetNextPathPoint();
                     m_fFinalStopTime = m_fFinalStopTimeDelay;
                     m_bFinalStop = true;

                     bTestNavMesh("Update bStarted");

                  }
               }
            }
         }
         else
         {
            // Last leg: the move ends once the agent is in range and either has no path or has
            // come to rest.
            if (m_agent.pathStatus == NavMeshPathStatus.PathComplete)
            {
               if (m_agent.remainingDistance <= m_agent.stoppingDistance)
               {
                  m_fFinalStopTime = m_fFinalStopTimeDelay;
                  m_bFinalStop = true;

                  if (!m_agent.hasPath || m_agent.velocity.sqrMagnitude == 0f)
                  {
                     m_fFinalStopTime = 0f;
                     m_bFinalStop = false;
                     StopMoving();
                     m_bReordering = false;
                     bAnimStarted = false;
                     // Inside a building the soldier turns toward the nearest ground neighbour of
                     // the hex.
                     if (m_lastHex.bIsBuilding)
                     {
                        RotateToNearestHex();
                     }
                     SetAnimStop();
                     if(m_LeadCounter)
                     {
                        m_LeadCounter.TellReachTarget();
                     }
                  }

               }
            }

         }
      }
      else
      {
         // Turning only runs while not moving, then plays the stop animation once the target
         // facing is reached.
         if (m_bRotating)
         {
            if (!Functions.Approximately_Equal(m_lookRotation, transform.rotation))
            {
               transform.rotation = Quaternion.Slerp(transform.rotation, m_lookRotation, Time.deltaTime * m_rotationSpeed);
            }
            else
            {
               m_bRotating = false;
               SetAnimStop();
            }
         }
      }
      // If the final-stop countdown expires, snap targetPoint to the nav mesh within 10, then 20
      // units, and warp there; a failed warp retries after 0.3 s.
      if (m_bFinalStop)
      {
         m_fFinalStopTime -= Time.deltaTime;
         if (m_fFinalStopTime <= 0f)
         {
            if (bDebugSoldier)
            {
               Debug.Log("Final Warp  " + sName);
            }
            NavMeshHit closestHit;

            if (NavMesh.SamplePosition(targetPoint, out closestHit, 10f, NavMesh.AllAreas))
            {
               targetPoint = closestHit.position;
            }
            else
            {
               if (bDebugSoldier)
               {
                  Debug.Log("Final SamplePosition Warp failed ");
               }
               if (NavMesh.SamplePosition(targetPoint, out closestHit, 20f, NavMesh.AllAreas))
               {
                  targetPoint = closestHit.position;
               }
            }
            if (!m_agent.Warp(targetPoint))
            {
               if (bDebugSoldier)
               {
                  Debug.Log("Final Warp failed ");
               }
               // try move soon
               m_fFinalStopTime = 0.3f;
               m_bFinalStop = true;
            }
            else
            {
               if (bDebugSoldier)
               {
                  Debug.Log("Final Warp succsees ");
               }
               m_fFinalStopTime = 0f;
               m_bFinalStop = false;
            }
            m_agent.enabled = false;
            m_agent.enabled = true;
         }
      }

      // Idle extras play only when the soldier is doing nothing at all.
      if (!bAnimStarted && !bKilled && !bStarted && !m_bMoving && !m_bRotating && !m_bFiring && !m_bGrenade && !m_bReordering && !m_bMoving && !m_bStandUpDelay && !m_bFireDelay)
      {
         fPauseAnimaton -= Time.deltaTime;
         if (fPauseAnimaton <= 0f)
         {
            fPauseAnimaton = Functions.getRandomFloat(2f, 7.5f);
            m_anim.SetTrigger("IdleExtra");
         }
      }

   }
   /// <summary>
   /// Puts the soldier back on the mesh after unloading: at its slot when it has one, else near the
   /// counter's hex centre (within 6 units); a killed soldier is hidden afterwards.
   /// </summary>
   public void UnloadWarp()
   {
      NavMeshHit closestHit;
      if (targetPoint == Vector3.zero)
      {
         if (NavMesh.SamplePosition(m_theCounter.actualCounterHex.center, out closestHit, 6f, NavMesh.AllAreas))
         {
            transform.position = closestHit.position;
            m_agent.enabled = false;
            m_agent.enabled = true;
            if (!m_agent.Warp(closestHit.position))
            {
               Debug.Log("Unload Warp failed no targetPoint " + sName);
            }
         }
         else
         {
            Debug.Log("Sample Pos failed no targetPoint " + sName);
         }
      }
      else
      {
         m_agent.enabled = false;
         m_agent.enabled = true;
         if (!m_agent.Warp(targetPoint))
         {
            if (NavMesh.SamplePosition(m_theCounter.actualCounterHex.center, out closestHit, 6f, NavMesh.AllAreas))
            {
               if (!m_agent.Warp(closestHit.position))
               {
                  Debug.Log("Unload Warp failed " + sName);
               }
            }
         }
      }
      if (m_bKilled)
      {
         Hide();
      }

   }
   /// <summary>
   /// Turns toward whichever neighbour of the ground hex has its centre closest to the soldier.
   /// </summary>
   void RotateToNearestHex()
   {
      if (m_bKilled)
      {
         return;
      }
      Hex groudHex = m_lastHex.GroundHex();
      if (groudHex == null) return;
      float fDiMin = 999f;
      float fdi = 0f;
      List<Hex> aHex = groudHex.getAdjacentHex();
      Hex hexMin = null;
      foreach (Hex h in aHex)
      {
         fdi = Vector3.Distance(transform.position, h.center);
         if (fdi < fDiMin)
         {
            fDiMin = fdi;
            hexMin = h;
         }
      }
      RotateToHex(hexMin);
   }
   /// <summary>
   /// Builds a yaw-only target facing from the flattened direction to the hex centre and hands it
   /// to Update's turning.
   /// </summary>
   void RotateToHex(Hex h)
   {
      if (m_bKilled)
      {
         return;
      }

      Vector3 targetDir2 = h.center - transform.position;

      m_lookRotation = Quaternion.FromToRotation(transform.forward, new Vector3(targetDir2.x, 0, targetDir2.z));
      m_lookRotation = transform.rotation * m_lookRotation;
      m_bRotating = true;

   }
   /// <summary>
   /// Moves into the pose the action needs and then starts moving, either at once or after
   /// m_fStandUpDelayTime. Walking or running from prone or crouch stands up first; assault moves
   /// from standing or crouching lie down first. The second switch records the pose the soldier
   /// will be in and sets the agent speed.
   /// </summary>
   void StandUpOrLayDown_ToMoveAndStartMove()
   {
      if (!m_bKilled)
      {
         m_anim.ResetTrigger("IdleExtra");
         m_anim.ResetTrigger("LayDown");
         m_anim.ResetTrigger("StandUp");
         m_anim.ResetTrigger("ProneToCrouch");
         m_anim.ResetTrigger("CrouchToProne");
         m_anim.ResetTrigger("GuardToCrouch");
         switch (m_actionType)
         {
            case Types.ActionType.MoveInfantry:
            case Types.ActionType.RunInfantry:
               switch (m_PoseType)
               {
                  case Types.PoseType.Guarding:
                     StartMoving();
                     break;
                  case Types.PoseType.Proning:
                     m_anim.SetTrigger("StandUp");
                     m_fStandUpDelay = m_fStandUpDelayTime;
                     m_bStandUpDelay = true;
                     m_bMoving = false;
                     break;
                  case Types.PoseType.Crouching:
                     m_anim.SetTrigger("StandUp");
                     m_fStandUpDelay = m_fStandUpDelayTime;
                     m_bStandUpDelay = true;
                     m_bMoving = false;
                     break;
               }

               break;
            case Types.ActionType.AssaultMoveInfantry:
               switch (m_PoseType)
               {
                  case Types.PoseType.Guarding:
                     m_anim.SetTrigger("LayDown");
                     m_fStandUpDelay = m_fStandUpDelayTime;
                     m_bStandUpDelay = true;
                     m_bMoving = false;
                     break;
                  case Types.PoseType.Proning:
                     StartMoving();
                     break;
                  case Types.PoseType.Crouching:
                     m_anim.SetTrigger("CrouchToProne");
                     m_fStandUpDelay = m_fStandUpDelayTime;
                     m_bStandUpDelay = true;
                     m_bMoving = false;
                     break;
               }
               break;
         }
      }
      else
      {
         // For a killed soldier this call returns at once, so nothing moves.
         StartMoving();
      }

      if (!m_bKilled)
      {
         switch (m_actionType)
         {
            default:
               return;
            case Types.ActionType.MoveInfantry:
               m_PoseType = Types.PoseType.Guarding;
               m_agent.speed = m_agentSpeed;
               break;
            case Types.ActionType.RunInfantry:
               m_PoseType = Types.PoseType.Guarding;
               m_agent.speed = m_agent_Fast_Speed;
               break;
            case Types.ActionType.AssaultMoveInfantry:
               m_PoseType = Types.PoseType.Proning;
               m_agent.speed = m_agent_Slow_Speed;
               break;
         }
      }
   }
   /// <summary>
   /// Plays the move or run animation with matching footsteps; other action types return without
   /// animating.
   /// </summary>
   void SetAnimMove()
   {
      m_anim.ResetTrigger("IdleExtra");
      m_anim.ResetTrigger("Stop");
      if (!m_bKilled)
      {
         switch (m_actionType)
         {
            default:
               return;
            case Types.ActionType.MoveInfantry:
               m_anim.SetTrigger("Move");
               AudioWalk();
               break;
            case Types.ActionType.RunInfantry:
               m_anim.SetTrigger("Run");
               AudioRun();
               break;
            case Types.ActionType.AssaultMoveInfantry:
               m_anim.SetTrigger("Move");
               AudioWalk();
               break;
         }
      }
   }

   /// <summary>
   /// Audio is stopped even for a killed soldier; AudioStop itself ignores that case.
   /// </summary>
   public void SetAnimStop()
   {
      if (!m_bKilled)
      {
         m_anim.SetTrigger("Stop");
         m_anim.ResetTrigger("Move");
         m_anim.ResetTrigger("Run");
         m_anim.ResetTrigger("IdleExtra");
      }
        AudioStop();
    }
   /// <summary>
   /// Plays the death and marks the soldier killed, but unlike KillSoldier leaves colliders, the
   /// agent and the hex slot as they were.
   /// </summary>
   public void SetInterdictionDeath()
   {
      m_anim.ResetTrigger("Stop");
      m_anim.ResetTrigger("Move");
      m_anim.ResetTrigger("Run");
      m_anim.ResetTrigger("IdleExtra");
      m_anim.ResetTrigger("LayDown");
      m_anim.ResetTrigger("StandUp");
      m_anim.ResetTrigger("ProneToCrouch");
      m_anim.ResetTrigger("CrouchToProne");
      m_anim.ResetTrigger("GuardToCrouch");

      m_anim.SetTrigger("Kill");
      m_bKilled = true;
      AudioStop();
   }
   /// <summary>
   /// Debug text: name of the first clip playing on the base layer, then the soldier label.
   /// </summary>
   public string sDebugAnimation
   {
      get
      {
         string sx = sName;
         return m_anim.GetCurrentAnimatorClipInfo(0)[0].clip.name + "  " + sx;
      }
   }

   void InsertBulletInfo(DisplayContainer _DisplayContainer)
   {
      m_DisplayContainer = _DisplayContainer;
      if (m_DisplayContainer == null)
      {
         Debug.Log("Soldier m_DisplayContainer==null");
      }
   }
   /// <summary>
   /// Sets up one soldier's shot at hex h and returns how many small weapons it used (0 or 1). The
   /// actual firing happens later, in Update.
   /// </summary>
   public int FireSoldierAt(Hex h, int nDiceA, int nDiceB, Types.ActionType actionType, bool bIsFirstFire, DisplayContainer _DisplayContainer, int nMGindex = 0)
   {
      int nSWsUsed = 0;
      InsertBulletInfo(_DisplayContainer);
      if (!m_bKilled)
      {
         m_FireTargetHex = h;
         m_actionType = actionType;
         m_bFireSmallWeapon = false;
         switch (actionType)
         {
            case Types.ActionType.Fire_LATW:
            case Types.ActionType.Fire_LATW_OutDoor:
               FireLATW(ref nSWsUsed, h, nDiceA, nDiceB, actionType, bIsFirstFire);
               break;
            case Types.ActionType.Fire_MG:
               FireMG(ref nSWsUsed, h, nDiceA, nDiceB, actionType, bIsFirstFire, nMGindex);
               break;
            case Types.ActionType.Fire_Smoke:
            case Types.ActionType.Fire_MTR:
               FireMTR(ref nSWsUsed, h, nDiceA, nDiceB, actionType, bIsFirstFire);
               break;
            case Types.ActionType.Fire_FT_Infantry:
            case Types.ActionType.Fire_FT_Vehicle:
               FireFT(ref nSWsUsed, h, nDiceA, nDiceB, actionType, bIsFirstFire);
               break;

            case Types.ActionType.FireInfantryAdjacent:
            case Types.ActionType.FireInfantryNormalRange:
            case Types.ActionType.FireInfantryLonglRange:
            case Types.ActionType.Fire_Sniper:
               // FireMG returns true whenever the soldier holds a machine gun, even one that
               // cannot fire, so the rifle or sniper shot below only happens without one.
               if (FireMG(ref nSWsUsed, h, nDiceA, nDiceB, actionType, bIsFirstFire, nMGindex) == true) { }
               else
               {
                  vFireTarget = h.getRandomFlatPoint();
                  base.transform.LookAt(new Vector3(vFireTarget.x, base.transform.position.y, vFireTarget.z));
                  m_bFireSmallWeapon = false;
                  m_bGrenade = false;
                  m_fFireDelay = Random.Range(0.1f, fMaxStartDelay);
                  m_bFireDelay = true;
                  m_bFiring = false;
               }
               break;
            case Types.ActionType.Fire_DC:
               vFireTarget = h.getRandomFlatPoint();
               base.transform.LookAt(new Vector3(vFireTarget.x, base.transform.position.y, vFireTarget.z));
               m_bFireSmallWeapon = false;
               m_bGrenade = true;
               m_fFireDelay = Random.Range(0.1f, fMaxStartDelay);
               m_bFireDelay = true;
               m_bFiring = false;
               break;
         }
      }

      return nSWsUsed;
   }
   /// <summary>
   /// Prepares a thrown demolition charge: the target is a random point on a ring 2 to 5 units
   /// around the hex, and the grenade flag makes Fire_in_Update throw it after the delay.
   /// </summary>
   public int FireSoldier_DC_At(Hex h, pSmallWeapon theDC, DisplayContainer _DisplayContainer)
   {
      m_Thrown_DC = theDC.Thrown_DC;
      int nSWsUsed = 0;
      InsertBulletInfo(_DisplayContainer);

      vFireTarget = h.getRandomFlatPointOnRing(2f, 5f);
      base.transform.LookAt(new Vector3(vFireTarget.x, base.transform.position.y, vFireTarget.z));
      m_bFireSmallWeapon = false;
      m_bGrenade = true;
      m_fFireDelay = Random.Range(0.1f, fMaxStartDelay);
      m_bFireDelay = true;
      m_bFiring = false;
      return nSWsUsed;
   }

   /// <summary>
   /// Runs when the fire timers finish and spawns the shot: a thrown grenade or charge, a crew
   /// weapon firing itself, ATR or LMG fire effects, a flame stream, or a rifle shot with a
   /// one-in-three reload animation.
   /// </summary>
   void Fire_in_Update()
   {
      m_bFiring = false;
      if (m_bGrenade)
      {
         m_anim.SetTrigger("Grenade");
         Instantiate(world.HandGrenade, WeaponContainer.position, WeaponContainer.rotation).
            ThrowToTarget(world, m_FireTargetHex, transform.position, vFireTarget, m_Thrown_DC, 0.9f,m_DisplayContainer);
         return;
      }
      if (m_bFireSmallWeapon)
      {
         m_pSmallWeapon.Fire_in_Update(world, m_theCounter);
         return;
      }

      Vector3 v_v;
      // ATR and LMG both use the same MG fire prefab at the same local offset under
      // WeaponContainer and differ only in the animation trigger.
      if (bHas_ATR)
      {
         v_v = new Vector3(-1.567f, -0.129f, 0f);

         MGFire y = Instantiate(world.MGFire3_Prefab, WeaponContainer.position, WeaponContainer.rotation);
         y.transform.parent = WeaponContainer;
         y.transform.localPosition = v_v;
         m_fFireStartDelay = Random.Range(0f, fMaxStartDelay);
         y.FireSoldier_MG_At(world, vFireTarget, m_FireTargetHex, m_fFireStartDelay, m_theCounter.m_Nationality, m_DisplayContainer);
         m_anim.SetTrigger("Fire_ATR");

      }
      else if (bHasLMG)
      {
         v_v = new Vector3(-1.567f, -0.129f, 0f);

         MGFire yy = Instantiate(world.MGFire3_Prefab, WeaponContainer.position, WeaponContainer.rotation);
         yy.transform.parent = WeaponContainer;
         yy.transform.localPosition = v_v;
         m_fFireStartDelay = Random.Range(0f, fMaxStartDelay);
         yy.FireSoldier_MG_At(world, vFireTarget, m_FireTargetHex, m_fFireStartDelay, m_theCounter.m_Nationality, m_DisplayContainer);
         m_anim.SetTrigger("Fire");

      }
      else if (bHasFT)  // stream fire
      {
         v_v = new Vector3(-1.567f, -0.129f, 0f);

         FlameThrowerEffect fte = world.CreateFlameThrowerEffect_Infantry(WeaponContainer);
         fte.transform.parent = WeaponContainer;
         fte.transform.localPosition = v_v;
         m_fFireStartDelay = Random.Range(.1f, fMaxStartDelay);
         // The flame effect receives this soldier only when the weapon is flagged as destroyed by
         // use, otherwise null.
         if (this.pSmallWeapon.bis_destroid_SW)
         {
            fte.FireSoldier_FT_At(world, vFireTarget, m_theCounter.actualCounterHex, m_FireTargetHex, m_fFireStartDelay, m_theCounter.m_Nationality, m_DisplayContainer,this);
         }
         else
         {
            fte.FireSoldier_FT_At(world, vFireTarget, m_theCounter.actualCounterHex, m_FireTargetHex, m_fFireStartDelay, m_theCounter.m_Nationality, m_DisplayContainer,null);
         }
      }
      else
      {
         v_v = new Vector3(-1.567f, -0.129f, 0f);

         MGFire y = Instantiate(world.RifleFire_Prefab, WeaponContainer.position, WeaponContainer.rotation);
         y.transform.parent = WeaponContainer;
         y.transform.localPosition = v_v;
         m_fFireStartDelay = Random.Range(0f, fMaxStartDelay);
         y.FireSoldierAt(world, vFireTarget, m_FireTargetHex, m_fFireStartDelay, m_theCounter.m_Nationality, m_DisplayContainer);
         m_anim.SetTrigger("Fire");
         if (Functions.getRandomOneOutOfThree())
         {
            m_anim.SetTrigger("Reload");
         }
      }
   }
   /// <summary>
   /// Returns false only without a machine gun; every other case returns true. A crew-served gun is
   /// aimed and fired through its own model, a carried LMG or ATR is aimed by turning the soldier,
   /// and any other machine gun, or one that cannot fire, returns true without shooting. A zero
   /// nDiceA skips the roll call.
   /// </summary>
   bool FireMG(ref int nSWsUsed, Hex h, int nDiceA, int nDiceB, Types.ActionType actionType, bool bIsFirstFire, int nMGindex)
   {
      if (m_pSmallWeapon != null && m_pSmallWeapon.bIsMG)
      {
         if (this.pSmallWeapon.bCanFire)
         {
            vFireTarget = h.getRandomFlatPoint();

            if (bHasSmallWeaponToShowCrew)
            {
               m_pSmallWeapon.InsertBulletInfo(m_DisplayContainer);


               m_pSmallWeapon.transform.LookAt(new Vector3(vFireTarget.x, base.transform.position.y, vFireTarget.z));
               if (nDiceA != 0)
               {
                  m_pSmallWeapon.SetRate_HasFired_Malfunction(world, m_theCounter, nDiceA, nDiceB, h, actionType, vFireTarget, nMGindex);

               }
               m_bFireSmallWeapon = true;
               m_fFireDelay = Random.Range(0.1f, fMaxStartDelay);
               m_bFireDelay = true;
               m_bFiring = false;
               nSWsUsed++;
               return true;
            }
            else
            {

               if (bHasLMG_ATR)
               {
                  m_pSmallWeapon.InsertBulletInfo(m_DisplayContainer);
                  base.transform.LookAt(new Vector3(vFireTarget.x, base.transform.position.y, vFireTarget.z));
                  if (nDiceA != 0)
                  {
                     m_pSmallWeapon.SetRate_HasFired_Malfunction(world, m_theCounter, nDiceA, nDiceB, h, actionType, vFireTarget, nMGindex);

                  }
                  m_bFireSmallWeapon = false;
                  m_fFireDelay = Random.Range(0.1f, fMaxStartDelay);
                  m_bFireDelay = true;
                  m_bFiring = false;
                  nSWsUsed++;
                  return true;
               }
               else
               {
                  return true;
               }

            }
         }
         else
         {
            return true;
         }
      }
      return false;
   }
   #region FireLATW
   /// <summary>
   /// Fires an anti-tank weapon at the hex centre. An ATR waits for the normal fire timers; other
   /// types fire at once through the weapon. A weapon used up by the shot is removed from the
   /// infantry and the soldier goes back to the rifle.
   /// </summary>
   bool FireLATW(ref int nSWsUsed, Hex h, int nDiceA, int nDiceB, Types.ActionType actionType, bool bIsFirstFire)
   {
      if (m_pSmallWeapon != null && m_pSmallWeapon.bIsLATW)
      {
         if (this.pSmallWeapon.bCanFire)
         {
            vFireTarget = h.getCenter();
            m_pSmallWeapon.InsertBulletInfo(m_DisplayContainer);
            base.transform.LookAt(new Vector3(vFireTarget.x, base.transform.position.y, vFireTarget.z));
            m_pSmallWeapon.SetRate_HasFired_Malfunction(world, m_theCounter, nDiceA, nDiceB, h, actionType, vFireTarget, nSoldierNumber);
            m_fFireDelay = 0f;
            if (this.pSmallWeapon.bis_destroid_SW)
            {
               m_theCounter.pInfantry.DropOneSmallWeaponSilentDestroy(m_pSmallWeapon);
            }
            if (bHas_ATR)
            {
               m_bFireDelay = true;
               m_bFiring = false;
            }
            else
            {
               m_pSmallWeapon.Fire_in_Update(world, m_theCounter);
            }


            if (this.pSmallWeapon.bis_destroid_SW)
            {
               m_pSmallWeapon = null;
               SwitchRifle();
            }
            if (!bHas_ATR)
            {
               world.activeCounter.Backblast(actionType, m_theCounter, nDiceA);
            }
            nSWsUsed++;
            return true;
         }
         else
         {
            return true;
         }
      }
      return false;
   }
   #endregion
   /// <summary>
   /// Fires a flamethrower only for a computer player, an active weapon or the first fire;
   /// otherwise it returns false and nothing fires.
   /// </summary>
   bool FireFT(ref int nSWsUsed, Hex h, int nDiceA, int nDiceB, Types.ActionType actionType, bool bIsFirstFire)
   {
      if (m_pSmallWeapon != null && m_pSmallWeapon.bIsFT)
      {
         if (m_theCounter.owningPlayer.bCPU || m_pSmallWeapon.bIsActive || bIsFirstFire)
         {
            if (this.pSmallWeapon.bCanFire)
            {
               vFireTarget = h.getCenter();
               base.transform.LookAt(new Vector3(vFireTarget.x, base.transform.position.y, vFireTarget.z));
               m_pSmallWeapon.SetRate_HasFired_Malfunction(world, m_theCounter, nDiceA, nDiceB, h, actionType, vFireTarget, nSoldierNumber);
               m_anim.SetTrigger("Fire");
               m_bFireSmallWeapon = false;
               m_fFireDelay = Random.Range(0.1f, fMaxStartDelay);
               m_bFireDelay = true;
               m_bFiring = false;
               nSWsUsed++;
               if (this.pSmallWeapon.bis_destroid_SW)
               {
                  m_theCounter.pInfantry.DropOneSmallWeaponSilentDestroy(m_pSmallWeapon);
               }

               return true;
            }

            else
            {
               return true;
            }
         }

      }
      return false;
   }
   /// <summary>
   /// Fires only a set-up mortar shown with its crew; anything else that is a mortar returns true
   /// without firing.
   /// </summary>
   bool FireMTR(ref int nSWsUsed, Hex h, int nDiceA, int nDiceB, Types.ActionType actionType, bool bIsFirstFire)
   {
      if (m_pSmallWeapon != null && m_pSmallWeapon.bIsMTR)
      {
         if (this.pSmallWeapon.bCanFire)
         {
            vFireTarget = h.getRandomFlatPoint();

            if (bHasSmallWeaponToShowCrew)
            {
               m_pSmallWeapon.InsertBulletInfo(m_DisplayContainer);


               m_pSmallWeapon.transform.LookAt(new Vector3(vFireTarget.x, base.transform.position.y, vFireTarget.z));
               m_pSmallWeapon.SetRate_HasFired_Malfunction(world, m_theCounter, nDiceA, nDiceB, h, actionType, vFireTarget, nSoldierNumber);
               m_bFireSmallWeapon = true;
               m_fFireDelay = Random.Range(0.1f, fMaxStartDelay);
               m_bFireDelay = true;
               m_bFiring = false;
               nSWsUsed++;
               return true;
            }
            else
            {
               return true;
            }
         }
         else
         {
            return true;
         }
      }
      return false;
   }


   /// <summary>
   /// Picks the pose for firing and how long to wait for it before Fire_in_Update: ATR crews always
   /// go prone (0.8 s from standing, 0.26 s from crouch). Others, at random, either change pose
   /// (standing to prone 0.4 s or crouch 0.5 s, prone to crouch 0.51 s, crouch to prone 0.26 s) or
   /// keep a low pose with no wait.
   /// </summary>
   void AnimateStartFiring()
   {
      m_anim.ResetTrigger("Fire");
      m_anim.ResetTrigger("Reload");
      m_anim.ResetTrigger("Grenade");
      m_anim.ResetTrigger("ProneToCrouch");
      m_anim.ResetTrigger("CrouchToProne");
      m_anim.ResetTrigger("GuardToCrouch");
      m_anim.ResetTrigger("Fire_ATR");
      if (bHas_ATR)
      {
         switch (m_PoseType)
         {
            case Types.PoseType.Guarding:
               m_PoseType = Types.PoseType.Proning;
               m_anim.SetTrigger("LayDown");
               m_fFireDelay = 0.8f;
               break;
            case Types.PoseType.Proning:
               m_fFireDelay = 0.1f;
               break;
            case Types.PoseType.Crouching:
               m_PoseType = Types.PoseType.Proning;
               m_anim.SetTrigger("CrouchToProne");
               m_fFireDelay = 0.26f;
               break;
         }

      }
      else
      {
         if (Functions.getRandomBool())
         {
            switch (m_PoseType)

            {
               case Types.PoseType.Guarding:
                  if (Functions.getRandomBool())
                  {
                     m_PoseType = Types.PoseType.Proning;
                     m_anim.SetTrigger("LayDown");
                     m_fFireDelay = 0.4f;
                  }
                  else
                  {
                     m_PoseType = Types.PoseType.Crouching;
                     m_anim.SetTrigger("GuardToCrouch");
                     m_fFireDelay = 0.5f;

                  }
                  break;
               case Types.PoseType.Proning:
                  m_PoseType = Types.PoseType.Crouching;
                  m_anim.SetTrigger("ProneToCrouch");
                  m_fFireDelay = 0.51f;
                  break;
               case Types.PoseType.Crouching:
                  m_PoseType = Types.PoseType.Proning;
                  m_anim.SetTrigger("CrouchToProne");
                  m_fFireDelay = 0.26f;
                  break;
            }
         }
         else
         {
            switch (m_PoseType)
            {
               case Types.PoseType.Guarding:
                  if (Functions.getRandomBool())
                  {
                     m_PoseType = Types.PoseType.Proning;
                     m_anim.SetTrigger("LayDown");
                     m_fFireDelay = 0.4f;
                  }
                  else
                  {
                     m_PoseType = Types.PoseType.Crouching;
                     m_anim.SetTrigger("GuardToCrouch");
                     m_fFireDelay = 0.5f;

                  }
                  break;
               case Types.PoseType.Proning:
                  m_fFireDelay = 0f;
                  break;
               case Types.PoseType.Crouching:
                  m_fFireDelay = 0f;
                  break;
            }
         }
      }
      // Setting m_bFiring makes the next timer expiry in Update call Fire_in_Update.
      m_bFiring = true;
      m_bFireDelay = true;

   }

   /// <summary>
   /// Takes the soldier out of play without animation: colliders and agent off, marked killed, and
   /// its hex slot freed when it had a position.
   /// </summary>
   public void KillSoldier()
   {
      Collider[] col = GetComponentsInChildren<Collider>();
      foreach (Collider c in col)
      {
         c.enabled = false;
      }
      m_bMoving = false;
      AudioStop();
      m_agent.enabled = false;


      m_bKilled = true;

      if (m_lastHex != null)
      {
         if (m_nPositionNumber > -1)
         {
            m_lastHex.UnSetSoldier(this);
         }
      }
      else
      {
         Debug.LogError("m_lastHex == null " + m_nPositionNumber.ToString() + " " + m_theCounter.sDebugName);
      }
   }
   /// <summary>
   /// The last damage results, stored by TakeDamage for AnimateDamage.
   /// </summary>
   Types.IFTResult TempIFTResult;
   Types.HeadOfBattleResult TempHeadOfBattleResult;
   /// <summary>
   /// Applies a fire result. Kill results disable colliders and the agent, free the hex slot and
   /// decide whether a carried weapon is destroyed (KIA, or any kill of a half squad) or dropped,
   /// and return that weapon. Non-kill results that are shown, and NoEffect, mark the soldier for a
   /// cover animation.
   /// </summary>
   public pSmallWeapon TakeDamage(Types.IFTResult ir, Types.HeadOfBattleResult hr)
   {
      TempIFTResult = ir;
      TempHeadOfBattleResult = hr;

      bMustAnimate = false;
      pSmallWeapon tempSW = null;
      if (!m_bKilled)
      {
         if (ir == Types.IFTResult.KIAed || ir == Types.IFTResult.Ked
            || ir == Types.IFTResult.KedBroken || ir == Types.IFTResult.KedBrokenELR)
         {
            if (bDebugAnimation)
            {
               Debug.Log("TakeDamage Kill " + ir.ToString() + " " + nSoldierNumber.ToString() + " " + m_theCounter.sDisplayName);
            }

            Collider[] col = GetComponentsInChildren<Collider>();
            foreach (Collider c in col)
            {
               c.enabled = false;
            }

            if (bHasSmallWeapon)
            {
               tempSW = pSmallWeapon;
               if (ir == Types.IFTResult.KIAed)
               {
                  
                  bMustDestroySW = true;
                  
               }
               else
               {
                  if(m_theCounter.bIsHalfSquad)
                  {
                     switch(ir)
                     {
                        case Types.IFTResult.Ked:
                        case Types.IFTResult.KedBroken:
                        case Types.IFTResult.KedBrokenELR:
                           bMustDestroySW = true;
                           break;
                        default:
                              bMustDropSW = true;
                           break;
                     }
                  }
                  else
                  {
                     bMustDropSW = true;
                  }
               }
            }

            m_bMoving = false;
            AudioStop();
            m_agent.enabled = false;
            m_bKilled = true;

            if (m_lastHex != null)
            {
               if (m_nPositionNumber > -1)
               {
                  m_lastHex.UnSetSoldier(this);
               }
            }
         }
      }
      if (!m_bKilled)
      {
         if (ir != Types.IFTResult.NoEffect && ir != Types.IFTResult.NotShow)
         {
            bMustAnimate = true;
            if (bDebugAnimation)
            {
               Debug.Log("TakeDamage NotKill " + ir.ToString() + " " + nSoldierNumber.ToString() + " " + m_theCounter.sDisplayName);
            }


         }
      }

      if (ir == Types.IFTResult.NoEffect)
      {
         bMustAnimate = true;
      }
      return tempSW;
   }
   /// <summary>
   /// Plays what TakeDamage decided. A head-of-battle result other than NoEffect or Surrender makes
   /// a survivor stand up to Guarding and ends. Otherwise a marked survivor takes cover: standing
   /// goes prone one time in three, else crouches, crouching goes prone, prone stays. A dead
   /// soldier drops or destroys its weapon, plays Kill and hides the weapon container.
   /// </summary>
   public void AnimateDamage()
   {
      Types.HeadOfBattleResult hr = TempHeadOfBattleResult;
      switch(hr)
      {
         case Types.HeadOfBattleResult.NoEffect:
         case Types.HeadOfBattleResult.Surrender:
            break;
         default:
            if (!m_bKilled)
            {
               m_anim.ResetTrigger("IdleExtra");
               m_anim.ResetTrigger("Kill");
               m_anim.ResetTrigger("Fire");
               m_anim.ResetTrigger("Reload");
               m_anim.ResetTrigger("Grenade");
               m_anim.ResetTrigger("ProneToCrouch");
               m_anim.ResetTrigger("CrouchToProne");
               m_anim.ResetTrigger("GuardToCrouch");
               if (bDebugAnimation)
               {
                  Debug.Log("StandUp");
               }
               switch (m_PoseType)
               {

                  case Types.PoseType.Proning:
                     m_anim.SetTrigger("StandUp");
                     break;
                  case Types.PoseType.Crouching:
                     m_anim.SetTrigger("StandUp");
                     break;
                  case Types.PoseType.Guarding:
                     break;
               }
               m_PoseType = Types.PoseType.Guarding;
               if (bDebugAnimation)
               {
                  Debug.Log("HOB " + m_PoseType.ToString());
               }
               bMustAnimate = false;
               return;
            }
            break;
      }

      if (!m_bKilled)
      {
         if (bMustAnimate)
         {
            m_anim.ResetTrigger("IdleExtra");
            m_anim.ResetTrigger("Kill");
            m_anim.ResetTrigger("Fire");
            m_anim.ResetTrigger("Reload");
            m_anim.ResetTrigger("Grenade");
            m_anim.ResetTrigger("ProneToCrouch");
            m_anim.ResetTrigger("CrouchToProne");
            m_anim.ResetTrigger("GuardToCrouch");
            switch (m_PoseType)
            {
               case Types.PoseType.Guarding:
                  if (Functions.getRandomOneOutOfThree())
                  {
                     m_PoseType = Types.PoseType.Proning;
                     m_anim.SetTrigger("LayDown");
                  }
                  else
                  {
                     m_PoseType = Types.PoseType.Crouching;
                     m_anim.SetTrigger("GuardToCrouch");

                  }
                  break;
               case Types.PoseType.Crouching:
                  m_PoseType = Types.PoseType.Proning;
                  m_anim.SetTrigger("CrouchToProne");
                  break;
            }
            if (bDebugAnimation)
            {
               Debug.Log("not Killed " + m_PoseType.ToString());
            }
         }
      }
      else
      {
         m_anim.ResetTrigger("IdleExtra");
         m_anim.ResetTrigger("Fire");
         m_anim.ResetTrigger("Reload");
         m_anim.ResetTrigger("Grenade");
         m_anim.ResetTrigger("ProneToCrouch");
         m_anim.ResetTrigger("CrouchToProne");
         m_anim.ResetTrigger("GuardToCrouch");
         if (bMustDropSW)
         {
            if (bHasSmallWeapon)
            {
               m_pSmallWeapon.Drop(m_theCounter.actualCounterHex);
               DropDownSmallWeapon();
            }
            bMustDropSW = false;
         }
         if (bMustDestroySW)
         {
            if (bHasSmallWeapon)
            {
               m_pSmallWeapon.SetSW_Destroyed();
               m_pSmallWeapon.Drop(m_theCounter.actualCounterHex);
               DropDownSmallWeapon();
            }

            bMustDestroySW = false;
         }
         m_PoseType = Types.PoseType.Killed;
         
            m_anim.SetTrigger("Kill");
         

         WeaponContainer.gameObject.SetActive(false);
            if (bDebugAnimation)
            {
               Debug.Log("Killed " + m_PoseType.ToString());
            }
      }
      bMustAnimate = false;

   }

   public void Rally()
   {
   }

   /// <summary>
   /// Current body pose; starts standing and is updated whenever a pose trigger is fired, so later
   /// transitions start from the right state.
   /// </summary>
   Types.PoseType m_PoseType = Types.PoseType.Guarding;
}
