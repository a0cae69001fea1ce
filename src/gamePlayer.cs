/*
 * Holds one side of the game: its fraction, nationality and player type, its tallies of lost
 * combat value, and the phase work done on that side's counters. The counter lists live in World
 * and are chosen by fraction, so every loop over aCounters acts on shared world state and needs an
 * Allied or Axis player. The constructor registers the player in World's player slots, and
 * Activate swaps World's active and non-active players. Each turn step calls its own methods:
 * rally start and end, rout collection into a caller's list, and an advance phase that is started
 * once and then worked one counter per call.
 */
using System.Collections.Generic;
using myFunctions;
using UnityEngine;
using Types;

public class gamePlayer
{
   
    /// <summary>
    /// Field width passed to AddLeadingSpacesRedWhite for the lost-CVP strings.
    /// </summary>
    const int nLeadingSpaces = 4;
    const int nMAxWaitFrames = 3;

    public bool bHasWonTheGame;
    public bool bWinsTheGameOnEqualVPs;

    public World world;

    Fraction m_Fraction;
    public Fraction Fraction { get { return m_Fraction; } }
    /// <summary>
    /// Allied and Axis map to each other; any other fraction, Neutral included, yields Neutral.
    /// </summary>
    public Fraction EnemyFraction
    {
        get
        {
            switch (Fraction)
            {
                case Fraction.Allied:
                    return Fraction.Axis;
                case Fraction.Axis:
                    return Fraction.Allied;
                default:
                    return Fraction.Neutral;
            }
        }
    }
    public Nationality m_Nationality;

    public Sprite TurnMarkerSprite;
    public Sprite TurnMarkerSpriteWhite;
    public Sprite TurnReinforcementsSprite;
    public Sprite VPShellSprite;
    public Sprite VPTownSprite;

    /// <summary>
    /// Set by Activate and cleared by DeActivate; World.activePlayer is the matching record on the
    /// world side.
    /// </summary>
    bool m_bActive;
    public bool bActive
    {
        get { return m_bActive; }
    }

    PlayerType m_PlayerType;

    public void SetToHumanForEdit()
    {
        m_PlayerType = PlayerType.Human;
    }
    public bool bNetwork
    {
        get { return m_PlayerType == PlayerType.Network; }
    }

    public bool bCPU
    {
        get { return m_PlayerType == PlayerType.CPU; }
    }

    public bool bHuman
    {
        get { return m_PlayerType == PlayerType.Human; }
    }

    public bool bNeutral
    {
        get { return m_PlayerType == PlayerType.Neutral; }
    }
    public bool bIsEnemy
    {
        get { return m_PlayerType == PlayerType.CPU || m_PlayerType == PlayerType.Network; }
    }
    

    public string sName
    {
        get
        {
            // Every non-CPU type, Network and Neutral included, is named Human Player.
            if (bCPU)
                return "CPU Player " + m_Fraction.ToString() + " " + m_PlayerType.ToString();
            return "Human Player " + m_Fraction.ToString() + " " + m_PlayerType.ToString(); 
        }
    }

    int m_nPlayer_Infantry_CVP_Lost;
    public int nPlayer_Infantry_CVP_Lost
    {
        get { return m_nPlayer_Infantry_CVP_Lost; }
        set { m_nPlayer_Infantry_CVP_Lost = value; }
    }
    int m_nPlayer_Vehicle_CVP_Lost;
    public int nPlayer_Vehicle_CVP_Lost
    {
        get { return m_nPlayer_Vehicle_CVP_Lost; }
        set { m_nPlayer_Vehicle_CVP_Lost = value; }
    }
    public string sPlayer_Infantry_CVP_Lost()
    {
        int nDir = 1;
        
        // Non-CPU players show their losses negated: 3 infantry CVP lost by a human becomes -3,
        // padded to width 4.
        if (!bCPU)
            nDir = -1;
        

        return myFunctions.Functions.AddLeadingSpacesRedWhite(m_nPlayer_Infantry_CVP_Lost * nDir, nLeadingSpaces);
    }
    public string sPlayer_Vehicle_CVP_Lost()
    {
        int nDir = 1;
        if (!bCPU)
            nDir = -1;

        return myFunctions.Functions.AddLeadingSpacesRedWhite(m_nPlayer_Vehicle_CVP_Lost * nDir, nLeadingSpaces);
    }

    /// <summary>
    /// Adds to either the vehicle tally or the infantry tally; the sign and size of nCVP are not
    /// checked.
    /// </summary>
    public void CountCVPs(int nCVP, bool bIsVehicle)
    {
        if (bIsVehicle)
            m_nPlayer_Vehicle_CVP_Lost += nCVP;
        else
            m_nPlayer_Infantry_CVP_Lost += nCVP;
    }
    public void DebugPlayer()
    {
        string s = "Player " + m_Fraction.ToString() + " " + m_PlayerType.ToString() +  System.Environment.NewLine;
        foreach (Counter c in aCounters)
        {
            s += c.sDebugName + System.Environment.NewLine;
        }
        Debug.Log(s);
    }
   
    public gamePlayer(World world , Types.Fraction _fraction, Types.Nationality _nationality, PlayerType _PlayerType)
    {
        this.world = world;
        m_Fraction = _fraction;
        m_Nationality = _nationality;
        m_PlayerType = _PlayerType;

        // Humans fill PlayerHumanA first and PlayerHumanB after that, so a third human overwrites
        // B; Network and Neutral players get no slot.
        switch (m_PlayerType)
        {
            case PlayerType.Human:
                if (world.PlayerHumanA == null)
                    world.PlayerHumanA = this;
                else
                    world.PlayerHumanB = this;
                break;
            case PlayerType.CPU:
                world.PlayerCPU = this;
                break;

        }
    }
    
    /// <summary>
    /// Logs how many times c appears in aCounters, one line per occurrence, or that it is absent.
    /// </summary>
    public void CheckCounterList(Counter c)
    {
        if (aCounters.Contains(c))
        {
            List<int> t = new List<int>();

            int n = 0;

            foreach (Counter c1 in aCounters)
                if (c1 == c)
                {
                    n++;
                    Debug.Log("Found in List "  + n);
                }
        }
        else
            Debug.Log("Not in List");
    }

    /// <summary>
    /// Returns the list World holds for this fraction; any fraction other than Allied or Axis gets
    /// null, so callers that loop over it need an Allied or Axis player.
    /// </summary>
    public List<Counter> aCounters
    {
        get
        {
            switch (Fraction)
            {
                case Fraction.Allied:
                    return world.aAlliedCounters;
                case Fraction.Axis:
                    return world.aAxisCounters;
            }
            return null;
        }
    }

    public List<Counter> aEnemyCounters
    {
        get
        {
            switch (Fraction)
            {
                case Fraction.Allied:
                    return world.aAxisCounters;
                case Fraction.Axis:
                    return world.aAlliedCounters;
            }
            return null;
        }
    }

    public bool bMovingCounter()
    {
        foreach (Counter c in aCounters)
        {
            if (c.bMoving)
                return true;
        }

        return false;
    }
    public int nMovingCounter()
    {
        int n = 0;
        foreach (Counter c in aCounters)
        {
            if (c.bMoving)
                n++;
        }

        return n;
    }

    /// <summary>
    /// Counters still to be handled in the advance phase; StartAdvancePhase fills it and each
    /// bWorkAdvancePhase call removes one.
    /// </summary>
    List<Counter> aWorkOnContersInAdavanephase = new List<Counter>();

    public void ConcealmentGain()
    {
        foreach (Counter c in aCounters)
        {
            c.ConcealmentGain();
        }
    }

    /// <summary>
    /// Only a change of player deactivates the previous one, which becomes World.non_activePlayer,
    /// and hands the active counter to this player; calling it again for the active player only
    /// runs the checks below.
    /// </summary>
    public void Activate()
    {
        if (world.activePlayer != this)
        {
            if (world.activePlayer != null)
                world.activePlayer.DeActivate();

            world.activePlayer = this;
            m_bActive = true;
            world.activeCounter.SetPlayer(this);
        }
        // Logs an error when World holds the same player as both active and non-active.
        if (world.activePlayer == world.non_activePlayer)
            Debug.LogError("wrong players");
        if (world.bDebugPhases)
            Debug.Log("Activate " + world.activePlayer.sName);
    }
    void DeActivate()
    {
        world.non_activePlayer = this;
        m_bActive = false;
    }

    int nFrames = 3;

    /// <summary>
    /// Prepares this side for the rout phase in a fixed order. Crews of immobilized or
    /// stunned/shocked vehicles are checked first, broken or desperate passengers are unloaded, and
    /// broken infantry on a flame hex become desperate. All of this happens before the counters to
    /// rout are collected, so the collection sees their new state. aCounterToRout is appended to,
    /// not cleared.
    /// </summary>
    public void StartRoutPhase(List<Counter> aCounterToRout)
    {
        List<Hex> aCloseCombatAttacker = new List<Hex>();
        bool IsBroken = false;
        bool IsDesperate = false;
        bool bTakeOverTrucks = false;

        //second take over own vehicles
        foreach (Counter c in aCounters)
        {
            if (c.bIsVehicleNotGun)
                if (c.bIsImmobilized || c.pTank.bStunned_OR_Shocked)
                {
                    c.pTank.PassengerCrewSurvival(ref IsBroken, ref IsDesperate, ref bTakeOverTrucks, true);
                }
        }
        // werden Desperate MMC from Vehicle abgesetzt vor dem Panzer absetzten
        foreach (Counter c in aCounters)
        {
            if (c.bIsVehicleNotGun)
                if (c.bHasLoadedPassengers)
                   c.pTank.PassengerBrokenDesperateUnload();
        }

        foreach (Counter c in aCounters)
        {
           
            if (c.bIsInfantry)
                if (c.bIsBroken && !c.bIsLoaded)
                    if (c.actualCounterHex.bIsFlame)
                        c.pInfantry.setDesperate();
        }

        foreach (Counter c in aCounters)
        {
            if (c.Fraction == Types.Fraction.Neutral)
                Debug.Log("Neutral ? " + c.sDebugName);

            // Good-order infantry and non-Ti vehicles get their fire status reset; vehicles also
            // reset every weapon.
            if (c.bIsInfantry && !(c.bIsBroken_OR_Desperate_OR_StunShock) && !c.bIsKIAed && !c.bIsInMelee && !c.bIsTi)
            {
                c.SetToHasNotFirstFired();
                c.actualCounterHex.AdjustCanFire(c);
            }
            else if (c.bIsVehicle && !c.bIsTi)
            {
                c.SetToHasNotFirstFired();
                c.pTank.setWeaponsTo_Not_Fired();
                c.actualCounterHex.AdjustCanFire(c);
            }
              
        }
        // Each collected counter gets c.nCompare = 1000000 for the active player, plus 100000 for
        // leaders, plus the hex's nName. For example, an active player's leader in a hex with
        // nName 1234 gets 1101234, and a non-active player's squad there gets 1234.
        int nPlayerBonus = 0;
        if (bActive)
            nPlayerBonus = 1000000;
        
        foreach (Counter c in aCounters)
        {
            if (c.bIsInfantry && !c.bIsLoadedInVehicle)
            {
                if (c.bIsBrokenDesperate && !c.bIsKIAed)
                {
                    c.nCompare = nPlayerBonus;
                    if (c.bIsLeader)
                        c.nCompare += 100000;
                    c.nCompare += c.actualCounterHex.nName;
                    aCounterToRout.Add(c);
                }

                //Crew end desperation
                if (c.bIsLeader)
                    if (!c.bIsBroken_OR_Desperate_OR_StunShock && !c.bIsKIAed)
                        if (c.actualCounterHex.bHasFriendlyBrokenDesperateMMCsNotMelee(m_Fraction, c))
                        {
                            c.nCompare = nPlayerBonus;
                            c.nCompare += 100000;
                            if (c.bIsPinned)
                                c.UnPin_UnStun();
                            c.nCompare += c.actualCounterHex.nName;
                            aCounterToRout.Add(c);
                        }
            }
        }
    }
    
    public void LeaderCreation(Hex h, ref int _n)
    {
        // Only hexes with a friendly non-gun MMC qualify; the table roll yields a leader type and
        // n.
        if (!h.bHasFriendlyMMCNotGun(m_Fraction))
            return;

        int n = 0;
        LeaderType leaderType = world.THETable.LeaderCreation(m_Nationality, ref n);
        // A leader is created only when the roll gives a type and the hex has fewer than two
        // friendly SMCs; a result flyer then carries it to the hex centre.
        if (leaderType != LeaderType.NotDefined)
            if (h.nSMCs(m_Fraction) < 2) // not one side if n SMC > 2
            {
                // for player only!
                Counter c = world.ScenarioLoader.LeaderCreation(h, leaderType, n, m_Nationality);
                int index = 0;
                ResultFlyer flyerResult = world.CreateResultFlyer(h, ref index);
                flyerResult.FlyToTarget(OtherEventType.LeaderCreation, c, h.center, index);
            }
    }
    public void HeroCreation(Hex h, Counter FromInfantry)
    {
        world.ScenarioLoader.HeroCreation(h, m_Nationality, FromInfantry);
    }

    

    
    /// <summary>
    /// Every counter is first unpinned and recuperated, and infantry start rallying; the loop runs
    /// over a copy because changing a List during foreach throws. Only the active player then tries
    /// one self-rally among broken MMCs that lack a friendly rally leader. After that, broken
    /// leaders rally by leader or by themselves, broken MMCs and snipers rally by leader, and crews
    /// and snipers without a leader self-rally. Hexes with a successful rally have their positions
    /// rearranged at the end.
    /// </summary>
    public int StartRallyPhase(ref string sDebug)
    {
        List<Hex> aRallyHex = new List<Hex>();
        List<Counter> a = new List<Counter>();
        foreach (Counter c in aCounters)
        {
            a.Add(c);
        }
        //aCounters would be changed!
        foreach (Counter c in a)
        {
            c.UnPin_UnStun();
            c.Recuperation();
            if (c.bIsInfantry)
                c.pInfantry.StartRally();
        }

        int n = 0;
        int nLD = 0;
        int Prestige = 0;

        if (bActive)
        {
            Counter cLeader = null;
            List<Counter> aCounterCanRally = new System.Collections.Generic.List<Counter>();
            foreach (Counter c in aCounters)
            {
                if (c != null)
                    if (c.bIsMMC && !c.bIsCrew && !c.bIsSniper)
                        if (c.bIsBroken_OR_Desperate_OR_StunShock)
                            if (!c.actualCounterHex.bFriendlyLeader_forRally(m_Fraction))
                            {
                                // The key is rally DRM times 10 plus morale, so DRM -1 and morale
                                // 7 give -3; broken-and-desperate units drop to 0.
                                // getRandomHighCounter picks the one that self-rallies.
                                c.nCompare = c.actualCounterHex.GetRallyDRM(m_Fraction, true, ref cLeader) * 10;
                                c.nCompare += c.pInfantry.nMoral;
                                if (c.bIsBrokenDesperate)
                                    c.nCompare = 0;

                                aCounterCanRally.Add(c);
                            }
            }
            if (aCounterCanRally.Count > 0)
            {
                Counter cBroken = myFunctions.Functions.getRandomHighCounter(aCounterCanRally);

                if (cBroken.pInfantry.SelfRally(ref Prestige, ref nLD, ref sDebug))
                {
                    n++;

                    // A Prestige result of 2 from that self-rally can create a leader in the
                    // unit's hex, though not for an SMC.
                    if (Prestige == 2)
                        if (!cBroken.bIsSMC) // SMC cannot create Leader or HeroCommander
                        {
                            LeaderCreation(cBroken.actualCounterHex, ref nLD);
                            cBroken.SetStatus("StartRallyPhase");
                        }
                }
            }
        }

        //Own LEader
        foreach (Counter c in aCounters)
        {
            if (c.bIsLeader && c.pInfantry.bIsBroken_OR_Desperate)
            {
                n ++;
                if (c.actualCounterHex.bFriendlyUnBrokenLeader_forRally(m_Fraction))
                {
                    if (c.pInfantry.RallyByLeader(ref nLD, ref sDebug))
                    {
                        c.SetStatus("StartRallyPhase");
                        if (!aRallyHex.Contains(c.actualCounterHex))
                            aRallyHex.Add(c.actualCounterHex);
                    }
                }
                else if (c.pInfantry.SelfRally(ref Prestige, ref nLD, ref sDebug))
                {
                    c.SetStatus("StartRallyPhase");
                    if (!aRallyHex.Contains(c.actualCounterHex))
                        aRallyHex.Add(c.actualCounterHex);
                }
            }
        }

        //Own MMC 
        foreach (Counter c in aCounters)
        {
            // n rises for each counter this loop visits, as well as for each broken leader and for
            // the active player's successful self-rally, so the return value is at least the
            // counter count rather than a count of rallies.
            n++;
            if (c.bIsMMC || c.bIsSniper)
            {
                if (c.bIsBroken_OR_Desperate_OR_StunShock)
                {
                    

                    if (c.actualCounterHex.bFriendlyUnBrokenLeader_forRally(m_Fraction))
                    { 
                        if (c.pInfantry.RallyByLeader(ref nLD, ref sDebug))
                        {
                          
                            c.SetStatus("StartRallyPhase");
                            if (!aRallyHex.Contains(c.actualCounterHex))
                                aRallyHex.Add(c.actualCounterHex);
                        }
                    }
                }
            }
            //SMCs
            if (c.bIsCrew || c.bIsSniper)
            {
                // A sniper passes both checks: with a friendly unbroken leader it tries
                // RallyByLeader above, and without one it tries SelfRally here.
                if (c.bIsBroken_OR_Desperate_OR_StunShock)
                {
                    if (!c.actualCounterHex.bFriendlyUnBrokenLeader_forRally(m_Fraction))
                    {
                        if (c.pInfantry.SelfRally(ref Prestige, ref nLD, ref sDebug))
                        {
                            c.SetStatus("StartRallyPhase");
                            if (!aRallyHex.Contains(c.actualCounterHex))
                                aRallyHex.Add(c.actualCounterHex);
                        }
                    }
                }
            }
        }
        
        foreach (Hex h in aRallyHex)
        {
            h.RallyPosInHex();
        }

        return n;
    }
    /// <summary>
    /// Clears result flyers, then refits each counter for the turn, passing whether this player is
    /// active.
    /// </summary>
    public void EndRallyPhase()
    {
        world.Clear_ResultFlyer();
        foreach (Counter c in aCounters)
        {
            
            c.RefitAtStartOfTurn(m_bActive);
            // Infantry?
            if (c.bIsInfantry)
            {
                if (c.bIsBroken_OR_Desperate_OR_StunShock)
                {
                    Hex h = c.actualCounterHex;
                    // Broken or desperate infantry lose desperation unless they stand in Marsh,
                    // Plowed Field, Beach or Hamada where the enemy can fire at them, and only
                    // when no enemy is adjacent.
                    if (!((h.terrainType == TerrainType.Marsh || 
                        h.terrainType == TerrainType.PlowedField ||
                        h.terrainType == TerrainType.Beach || 
                        h.terrainType == TerrainType.Hamada) &&
                        h.bEnemyCanFireAt(m_Fraction)))
                    {
                        if (!h.bAdjacentEnemys(m_Fraction))
                            c.pInfantry.LoseDesperation();
                    }
                }
                c.pInfantry.StopSoldiers();
            }

            c.SetStatus("EndRallyPhase");
            // Repairs are tried only for counters that are not broken, desperate or
            // stunned/shocked after the status update.
            if(!c.bIsBroken_OR_Desperate_OR_StunShock)
                c.bTryRepairAll();
        }
    }
    public void StartScenario()
    {
        world.Clear_ResultFlyer();
        foreach (Counter c in aCounters)
        {
            c.RefitAtStartOfTurn(m_bActive);
            c.SetStatus("StartScenario");
        }
    }
    /// <summary>
    /// Must run before bWorkAdvancePhase; it snapshots the counters to work on, so counters added
    /// later are not processed.
    /// </summary>
    public void StartAdvancePhase()
    {
        aWorkOnContersInAdavanephase.Clear();
        aWorkOnContersInAdavanephase.AddRange(aCounters);
    }
    /// <summary>
    /// Handles at most one pending counter per call, in aCounters order, and returns false; it
    /// returns true once no counter in aCounters is pending. A counter whose
    /// RefitAtStartOfAdvancePhase returns true adds its hex once to _aAdvancePossibleHex, if a list
    /// is given. Three counters therefore take four calls, and only the last returns true.
    /// </summary>
    public bool bWorkAdvancePhase(List<Hex> _aAdvancePossibleHex)
    {
        foreach (Counter c in aCounters)
        {
            if (aWorkOnContersInAdavanephase.Contains(c))
            {

                if (c.RefitAtStartOfAdvancePhase(bActive))
                    if (_aAdvancePossibleHex != null)
                        if (!_aAdvancePossibleHex.Contains(c.actualCounterHex))
                            _aAdvancePossibleHex.Add(c.actualCounterHex);

                aWorkOnContersInAdavanephase.Remove(c);
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Adds each melee hex of this side once to the caller's list and keeps the hexes already
    /// there.
    /// </summary>
    public void GetCloseCombatHex(List<Hex> a)
    {

        foreach (Counter c in aCounters)
        {
            if (c.bIsInMelee)
                if (!a.Contains(c.actualCounterHex))
                    a.Add(c.actualCounterHex);
        }
    }

    public string CalcVictory()
    {
        int n = 0;
        int m = 0;

        string s = "";
        bHasWonTheGame = false;
        // With bWinsTheGameOnEqualVPs set, a tie counts as a win; only human players get a Victory
        // or Defeat text, and others get an empty string.
        if (bWinsTheGameOnEqualVPs)
        {
            if (n >= m)
                bHasWonTheGame = true;
        }
        else
        {
            if (n > m)
                bHasWonTheGame = true;
        }

        if (bHuman)
        {
            if (bHasWonTheGame)
                s = "Victory!";
            else
                s = "Defeat!";
        }
        return s;
    }
    public bool bIsWinning()
    {
        int n = 0;
        int m = 0;
        if (bWinsTheGameOnEqualVPs)
        {
            if (n >= m)
                return true;
        }
        else
        {
            if (n > m)
                return true;
        }
        return false;
    }
    /// <summary>
    /// True for an empty list or one that holds only Neutral counters.
    /// </summary>
    public bool bHasNoUnits()
    {
        if (aCounters.Count == 0)
            return true;

        bool b = true;
        foreach (Counter c in aCounters)
        {
            if (c.Fraction != Fraction.Neutral)
                b = false;
        }
        return b;
    }
}
