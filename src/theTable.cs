/*
 * Resolves Infantry Fire Table results against the counters in a target hex and estimates fire
 * chances, and it also gathers the to-hit modifiers for a shot. ApplyIFTResult is the entry point
 * for a fire result. It sorts the targets into infantry and vehicles. The infantry go to
 * ApplyyIFTResult_OnInfantry, and each vehicle goes to a gun, unarmored or crew/rider handler, and
 * these handlers call ApplyyIFTResult_OnInfantry again for crews and passengers. Results are
 * recorded through each counter's TakeInfantryDamage or TakeVehicleDamage, and a trace is appended
 * to the shared m_sDebug string. The static helpers at the end fill caller-owned ref variables
 * with terrain, smoke and to-hit modifiers.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class theTable
{
    /// <summary>
    /// Entry point for one fire resolution. Infantry that is manning a gun is left out of the
    /// infantry group because it is reached through its gun's crew link instead. All infantry then
    /// take the single result together, before any vehicle is processed. A vehicle is affected only
    /// when it has an open hatch, loaded riders or no armor. A fully buttoned, armored vehicle
    /// without riders gets nothing from this call.
    /// </summary>
    public void ApplyIFTResult(List<Counter> _aCounter, Types.ActionType actionType, float FirePowerVsVehicle, int nDice, int finalDRM, Types.tIFT iftr_Result, Types.tIFT iftr_vs_Crew, Types.tIFT iftr_vs_Riders, bool bCriticalHit, int nEmplacedDRM)
    {
        List<Counter> aInfantryFilter = new List<Counter>();
        List<Counter> aVehicleFilter = new List<Counter>();

        // Every qualifying vehicle is kept and gets the result from this call.
        foreach (Counter C in _aCounter)
        {
            if (C.bIsInfantry && !C.bIsManningGun)
            {
                aInfantryFilter.Add(C);
            }
            else if (C.bIsVehicle)
            {
                if (C.bHatchIsOpen || C.bHasLoadedRiders || C.bUnArmored)
                {
                    aVehicleFilter.Add(C);
                }
            }
        }

        if (aInfantryFilter.Count > 0)
        {
            // The whole infantry group is passed in one call, because leader selection and random
            // casualty selection work across the group as a unit.
            ApplyyIFTResult_OnInfantry(aInfantryFilter, iftr_Result, Types.IFT_Source.IFT, bCriticalHit);
        }

        foreach (Counter cVehicleFilter in aVehicleFilter)
        {
            // The gun test comes first, so a gun that also counts as unarmored still follows the
            // gun rules.
            if (cVehicleFilter.bIsGun)
            {
                ApplyyIFTResult_On_Gun(cVehicleFilter, actionType, FirePowerVsVehicle, nDice, bCriticalHit, nEmplacedDRM);
            }
            else if (cVehicleFilter.bUnArmored)
            {
                ApplyyIFTResult_On_Unarmored_Vehicle(cVehicleFilter, actionType, FirePowerVsVehicle, nDice, finalDRM, iftr_Result, bCriticalHit);
            }
            else
            {
                // Reaching this branch means the vehicle is armored and was kept because its hatch
                // is open or it carries riders.
                ApplyyIFTResult_On_CE_or_Riders_Vehicle(cVehicleFilter, iftr_vs_Crew, iftr_vs_Riders, bCriticalHit);                
            }
        }
    }
    /// <summary>
    /// Resolves fire against a gun and its manning crew. It looks up one IFT cell from the
    /// firepower column and the clamped dice row. How that cell is read then depends on the action
    /// type. HE, area and mortar fire use the original dice total to decide between a wreck, a
    /// malfunction or a dud. Small-arms types use a follow-up die roll to decide whether a KIA cell
    /// also wrecks or malfunctions the gun. Action types that are not listed in either case group
    /// leave both the gun and the crew unchanged.
    /// </summary>
    void ApplyyIFTResult_On_Gun(Counter cTarget, Types.ActionType actionType, float FirePowerVsVehicle, int _nOriginal, bool _bCriticalHit, int _nEmplacedDRM)
    {
        Types.tIFT cGunIFTResult = Types.tIFT.NE__;
        bool bKIA = false;
        bool bGunMalfunction = false;
        // _nEmplacedDRM is added to the dice row, so a higher emplacement value pushes the lookup
        // further down the table.
        int nModifier_Firepower = _nEmplacedDRM;
        int nModifier_To_Gun = _nEmplacedDRM;


        // For HE against infantry or vehicles and for flamethrower fire against infantry, the
        // emplacement modifier is removed. The raw dice total then indexes the table directly.
        if ((actionType == Types.ActionType.Fire_HE_Infantry))
        {
            nModifier_Firepower = 0;  // AP & HE:  Modifier cells apply only if the target entity is a vehicle.
            nModifier_To_Gun = 0;
        }
        if ((actionType == Types.ActionType.Fire_HE_Vehicle))
        {
            nModifier_Firepower = 0;  // AP & HE:  Modifier cells apply only if the target entity is a vehicle.
            nModifier_To_Gun = 0;
        }
        if ((actionType == Types.ActionType.Fire_FT_Infantry))
        {
            nModifier_To_Gun = 0;
            nModifier_Firepower = 0;
        }

        int nfpcolumn = getFirePowerColumn(FirePowerVsVehicle);
        int nfpDR = _nOriginal + nModifier_Firepower;
        if (nfpDR > 15) nfpDR = 15;
        if (nfpDR < 0) nfpDR = 0;
        if (0 != _nEmplacedDRM)
        {
            m_sDebug += " + Emplaced: +2";
        }
        // The row is limited to the table's 0..15 range. For example, dice 14 with emplacement 2
        // gives 16, which is clamped to 15. Dice 7 with emplacement 2 gives row 9 for MG fire, but
        // row 7 for HE against infantry.
        nfpDR = _nOriginal + nModifier_To_Gun;
        if (nfpDR > 15) nfpDR = 15;
        if (nfpDR < 0) nfpDR = 0;
        //Firepower:
        cGunIFTResult = theIFT[nfpDR, nfpcolumn];


        List<Counter> aCrewsInfantry = new List<Counter>();
        Counter cGunCrew = null;

        // An unmanned gun has no crew, so aCrewsInfantry stays empty. Every
        // ApplyyIFTResult_OnInfantry call below then returns at once without effect.
        if (!cTarget.bIsUnMannedGun)
        {
            cGunCrew = cTarget.theCrewMannedBy;
            aCrewsInfantry.Add(cTarget.theCrewMannedBy);
        }

        //with BrownBess:
        bKIA = bIsKIA(cGunIFTResult);
        bool bMtl = false;
        switch (actionType)
        {
            case Types.ActionType.Fire_HE_Infantry:
            case Types.ActionType.Fire_Area:
            case Types.ActionType.Fire_MTR:
                // In this group, a K cell (not KIA) is what signals a malfunction. A critical hit
                // overrides the cell and forces the KIA path with no malfunction.
                bMtl = bIsK(cGunIFTResult);
                if (_bCriticalHit)
                {
                    bKIA = true;
                    bMtl = false;
                }
                //     Low EC:
                if (_nOriginal < 12)
                {
                    if (bKIA)
                    {
                        //   the gun is a Wreck           But infCrew has no effet!:
                        cTarget.TakeVehicleDamage(actionType, Types.VehicleStatusResult.Wreck, false, _bCriticalHit, Types.VehicleSource.IFT_vs_Gun);//gun Wreck
                        m_sDebug += " Gun Wreck" + sNewLine;
                    }
                    else if (bMtl)
                    {
                        if (cGunCrew != null)
                        {
                            // The crew is unmanned first, and only then is the gun marked
                            // malfunctioned. After this the crew still takes the table result
                            // below.
                            cGunCrew.Crew_UnManGun(); //Gun Malfunction for the Gun; UnMan the Gun crew:
                        }
                        cTarget.TakeVehicleDamage(actionType, Types.VehicleStatusResult.GunMalfunction, false, _bCriticalHit, Types.VehicleSource.IFT_vs_Gun);//gun Malfunction
                        m_sDebug += " Gun Malfunction" + sNewLine;
                    }
                    else
                    {
                        m_sDebug += " no Effect on Gun" + sNewLine;
                    }

                    // If the gun is wrecked, the crew takes a fixed KIA1 result instead of the
                    // table cell. Otherwise the crew takes the table cell unchanged.
                    if (bKIA)
                    {
                        //and the infCrew is KIA:
                        if (aCrewsInfantry.Count > 0)
                            ApplyyIFTResult_OnInfantry(aCrewsInfantry, Types.tIFT.KIA1, Types.IFT_Source.IFT_vs_Gun, _bCriticalHit);
                    }
                    else
                    {
                        //apply on the crew:                     // No effect on the Gun!
                        if (aCrewsInfantry.Count > 0)
                            ApplyyIFTResult_OnInfantry(aCrewsInfantry, cGunIFTResult, Types.IFT_Source.IFT_vs_Gun, _bCriticalHit);
                    }
                }
                else
                {
                    //     High EC:
                    cTarget.TakeVehicleDamage(actionType, Types.VehicleStatusResult.Dud, false, false, Types.VehicleSource.IFT_vs_Gun);//gun Dud!
                    ApplyyIFTResult_OnInfantry(aCrewsInfantry, Types.tIFT.NE__, Types.IFT_Source.IFT_vs_Gun, _bCriticalHit);
                }
                break;

            case Types.ActionType.Fire_MG:
            case Types.ActionType.FireInfantryAdjacent:
            case Types.ActionType.FireInfantryNormalRange:
            case Types.ActionType.FireInfantryLonglRange:
            case Types.ActionType.Fire_FT_Infantry:
            case Types.ActionType.Fire_Sniper:
            case Types.ActionType.Fire_IFE:
            case Types.ActionType.Fire_DC:

                // Only a KIA cell triggers the follow-up roll. A second KIA cell at the same
                // firepower column wrecks the gun, while a K cell on that roll malfunctions it.
                // The crew takes the original cell in every case, and the critical-hit flag is not
                // passed on to the crew.
                bKIA = bIsKIA(cGunIFTResult);
                bool bBrownBess = false;
                int nbrownbessDR = 0;
                bGunMalfunction = false;

                //Brown Bess!
                if (bKIA)
                {
                    //fire another dice:
                    nbrownbessDR = myFunctions.Functions.Dice6();
                    // The follow-up is a single six-sided roll used as the row index, so it can
                    // only reach the table's low rows.
                    Types.tIFT brownBess_DR = theIFT[nbrownbessDR, nfpcolumn];
                    bBrownBess = bIsKIA(brownBess_DR);

                    bGunMalfunction = bIsK(brownBess_DR);
                }
                if (bBrownBess)
                {
                    //   the gun is a Wreck           But infCrew has no effet!:
                    cTarget.TakeVehicleDamage(actionType, Types.VehicleStatusResult.Wreck, false, _bCriticalHit, Types.VehicleSource.IFT_vs_Gun);//gun Wreck
                    m_sDebug += " Gun Wreck (dr " + nbrownbessDR + ")" + sNewLine;
                }
                else if (bGunMalfunction)
                {
                    cTarget.TakeVehicleDamage(actionType, Types.VehicleStatusResult.GunMalfunction, false, _bCriticalHit, Types.VehicleSource.IFT_vs_Gun);//gun Malfunction
                    m_sDebug += " Gun Malfunction (dr " + nbrownbessDR + ")" + sNewLine;
                }
                else if (bKIA)
                {
                    m_sDebug += " No Effect on Gun (dr " + nbrownbessDR + ")" + sNewLine;
                }
                else
                {
                    m_sDebug += " No Effect on Gun" + sNewLine;
                }
                //apply on the crew:
                if (aCrewsInfantry.Count > 0)
                    ApplyyIFTResult_OnInfantry(aCrewsInfantry, cGunIFTResult, Types.IFT_Source.IFT_vs_Gun, false);
                break;
        }
    }
    /// <summary>
    /// An unarmored vehicle is hit on the vehicle line of the table, computed from firepower, dice
    /// and final DRM. The vehicle status is applied first. Passengers then take the plain infantry
    /// result, but only if the vehicle was neither wrecked nor burning.
    /// </summary>
    void ApplyyIFTResult_On_Unarmored_Vehicle(Counter cTarget, Types.ActionType actionType, float firepower, int nDice, int finalDRM, Types.tIFT iftr_Result, bool bCriticalHit)
    {
        Types.VehicleStatusResult status = Types.VehicleStatusResult.undefined;

        status = getVehicelLineResult(firepower, nDice, finalDRM);
        cTarget.TakeVehicleDamage(actionType, status, false, false, Types.VehicleSource.IFT_vs_Unarmored);
        
        if (status != Types.VehicleStatusResult.BurningWreck && status != Types.VehicleStatusResult.Wreck)
        {
            //another infantry result for the passengers!
            if (cTarget.bHasLoadedPassengers == true)
            {
                ApplyyIFTResult_OnInfantry(cTarget.pTank.aPassengersCounter, iftr_Result, Types.IFT_Source.PRC, bCriticalHit);
            }
        }
    }
    /// <summary>
    /// Handles an armored vehicle that is exposed by an open hatch or by riders. Riders take
    /// iftr_vs_Riders. Any rider whose status now demands a bail-out also takes a separate MC0_
    /// morale check with no leader modifier. If there are no riders, passengers take the crew
    /// result, and only while the hatch is open. After the passengers, the vehicle crew's own
    /// status is applied, and the passenger display is refreshed.
    /// </summary>
    public void ApplyyIFTResult_On_CE_or_Riders_Vehicle(Counter cTarget, Types.tIFT iftr_vs_Crew, Types.tIFT iftr_vs_Riders, bool bCriticalHit)
    {
        Types.VehicleStatusResult status = Types.VehicleStatusResult.NoEffect_OnCrew;
        Types.HeadOfBattleResult MCHOBResult =  Types.HeadOfBattleResult.NoEffect;
        if (cTarget.bHasLoadedRiders == true)
        {
            // The riders' result has to be applied first, because bMustBailOut, checked in the
            // loop below, is read from the state that this call leaves behind.
            ApplyyIFTResult_OnInfantry(cTarget.pTank.aPassengersCounter, iftr_vs_Riders, Types.IFT_Source.PRC, bCriticalHit);

            //bail out:
            string s = "";

            foreach (Counter C in cTarget.pTank.aPassengersCounter)
            {
                if (C.pInfantry.bMustBailOut == true)
                {
                    C.ConcealmentLoss();

                    s = C.pInfantry.InfantryStatus.ToString() + " ";

                    // The bail-out check uses a fixed MC0_ result with leader DRM 0, and
                    // MCHOBResult is passed by reference so the check can report a heat-of-battle
                    // outcome.
                    Types.IFTResult infresult = CalcStatusResult_For_Infantry(Types.tIFT.MC0_, C, 0, ref MCHOBResult);

                    C.TakeInfantryDamage(infresult, MCHOBResult, Types.IFT_Source.BailOut, bCriticalHit);

                    s += infresult.ToString() + " " + C.pInfantry.InfantryStatus.ToString() + " ";
                    // The bail-out trace is written to the Unity log only when world.bIsMe is set.
                    if (world.bIsMe)
                    {
                        Debug.Log("Bailout " + s + C.sName);
                    }
                }
            }
        }
        else if (cTarget.bHasLoadedPassengers == true && cTarget.bHatchIsOpen == true)
        {
            ApplyyIFTResult_OnInfantry(cTarget.pTank.aPassengersCounter, iftr_vs_Crew, Types.IFT_Source.PRC, bCriticalHit);
        }
        // Reset here so that a closed hatch always sends NoEffect_OnCrew. Only an open hatch
        // exposes the crew to iftr_vs_Crew.
        status = Types.VehicleStatusResult.NoEffect_OnCrew;
        if (cTarget.bHatchIsOpen)
        {
            status = CalcStatusResult_For_Vehicle(iftr_vs_Crew, cTarget, 0);
        }
        cTarget.TakeVehicleDamage(Types.ActionType.undefinded, status, false, false, Types.VehicleSource.IFT_vs_PRC);
        if (cTarget.bHasLoadedPassengers == true || cTarget.bHasLoadedRiders == true)
        {
            cTarget.pTank.ShowLoadedPassengers();
        }
    }
    /// <summary>
    /// Applies one IFT result to a group of infantry counters. An empty list returns with no
    /// effect. A no-effect result marks the first counter as Miss and every other counter as
    /// NotShow, so the miss appears only once. Any other result first removes concealment from the
    /// whole group. It then follows one of three paths: a morale or pinning check, a fixed KIA
    /// count with random victims, or a K result with random casualties followed by checks for
    /// everyone else.
    /// </summary>
    void ApplyyIFTResult_OnInfantry(List<Counter> aInfantryCounter, Types.tIFT iftr_Result, Types.IFT_Source IFT_Source, bool bCriticalHit)
    {
        if (aInfantryCounter.Count == 0)
            return;

        Types.IFTResult InfResult = Types.IFTResult.NoEffect;
        Types.HeadOfBattleResult hobResult = Types.HeadOfBattleResult.NoEffect;

        //no effect:
        if (iftr_Result == Types.tIFT.No_Effect_)
        {
            bool bFirstTime = false;
            foreach (Counter C in aInfantryCounter)
            {
                if (!bFirstTime)
                {
                    bFirstTime = true;
                    C.TakeInfantryDamage(Types.IFTResult.Miss, hobResult, IFT_Source, bCriticalHit);
                }
                else
                    C.TakeInfantryDamage(Types.IFTResult.NotShow, hobResult, IFT_Source, bCriticalHit);
                m_sDebug += " No Effect " + C.sDebugName + sNewLine;
            }
            return;
        }

        //all counter:
        foreach (Counter C in aInfantryCounter)
        {
            C.ConcealmentLoss();
        }
        bool bBreaks = false;
        bool bBreaksWoundedBeforeKIA = false;
        bool bDied = false;
        bool bleader1KIA = false;
        bool bleader2KIA = false;

        Counter leader = null;
        Counter leader2 = null;
        // GetLeader fills in up to two leaders. Their outcomes are tracked in the flags above,
        // which are later handed to LLMCandLLTC.
        bool bLeader = GetLeader(aInfantryCounter, ref leader, ref leader2);
        int nleaderDRM = 0;

        // Morale path. The leaders are checked first and with no leader modifier. The leader DRM
        // is computed only after that, and it is then applied to every squad, hero and sniper in
        // the group.
        if (bIsPTC_MC(iftr_Result))//MC or PTC?
        {
            if (bLeader)
            {
                InfResult = CalcStatusResult_For_Infantry(iftr_Result, leader, 0, ref hobResult);
                leader.TakeInfantryDamage(InfResult, hobResult, IFT_Source, bCriticalHit);

                if (InfResult == Types.IFTResult.Breaks)
                    bBreaks = true;
                if (InfResult == Types.IFTResult.KIAed)
                    bDied = true;

                // When a second leader exists, its break is recorded in bBreaksWoundedBeforeKIA
                // and its death in bleader2KIA. These are separate from the first leader's bBreaks
                // and bDied.
                if (leader2)
                {
                    InfResult = CalcStatusResult_For_Infantry(iftr_Result, leader2, 0, ref hobResult);
                    leader2.TakeInfantryDamage(InfResult, hobResult, IFT_Source, bCriticalHit);
                    if (InfResult == Types.IFTResult.Breaks)
                        bBreaksWoundedBeforeKIA = true;
                    if (InfResult == Types.IFTResult.KIAed)
                        bleader2KIA = true;
                }

                nleaderDRM = GetLeaderDRM(leader, leader2);
            }

            foreach (Counter CSpecial in aInfantryCounter)
            {
                // Only MMCs, heroes and snipers take the check here. A counter that fits none of
                // these kinds, apart from the leaders already handled, is left unchanged by this
                // path.
                if (CSpecial.bIsMMC || CSpecial.bIsHero || CSpecial.bIsSniper)
                {
                    InfResult = CalcStatusResult_For_Infantry(iftr_Result, CSpecial, nleaderDRM, ref hobResult);
                    CSpecial.TakeInfantryDamage(InfResult, hobResult, IFT_Source, bCriticalHit);
                }
            }

            // The follow-up leader-loss check runs only for MC results, not for PTC. It also
            // requires that a leader was present.
            if (bLeader && bIsMC(iftr_Result))
            {
                LLMCandLLTC(aInfantryCounter, leader, leader2, bDied, bBreaks, bleader2KIA, bBreaksWoundedBeforeKIA, nleaderDRM);
            }
        }
        else if (bIsKIA(iftr_Result))
        {
            // KIA path. nKIAResult gives the number of counters that die. If that number covers
            // the whole group, everyone is KIA. Example: KIA1 against three counters picks one
            // victim at random. A surviving leader who is already broken or desperate takes a
            // wound-severity roll. Every other surviving non-hero breaks, and surviving heroes are
            // unaffected.
            int nKedCount = nKIAResult(iftr_Result);
            if (nKedCount >= aInfantryCounter.Count)//alle!:
            {
                foreach (Counter C in aInfantryCounter)
                {
                    m_sDebug += " KIAed " + C.sDebugName + sNewLine;
                    C.TakeInfantryDamage(Types.IFTResult.KIAed, hobResult, IFT_Source, bCriticalHit);
                }
            }
            else
            {
                List<Counter> RC = RandomSelectionKIA(aInfantryCounter, nKedCount);
                foreach (Counter C in aInfantryCounter)
                {
                    if (RC.Contains(C) == true)
                    {
                        m_sDebug += " KIAed " + C.sDebugName + sNewLine;
                        C.TakeInfantryDamage(Types.IFTResult.KIAed, hobResult, IFT_Source, bCriticalHit);
                        if (bLeader && C.bIsLeader)
                        {
                            if (C == leader)
                                bleader1KIA = true;
                            if (C == leader2)
                                bleader2KIA = true;
                        }
                    }
                    else if (bLeader && C.bIsLeader)
                    {
                        //leader not KIA!
                        if (C.pInfantry.bIsBroken_OR_Desperate == true)
                        {
                            InfResult = WoundSeverity(C);
                            C.TakeInfantryDamage(InfResult, hobResult, IFT_Source, bCriticalHit);
                            if (InfResult == Types.IFTResult.KIAed)
                            {
                                if (C == leader)
                                    bleader1KIA = true;
                                if (C == leader2)
                                    bleader2KIA = true;
                            }
                        }
                        else
                        {
                            m_sDebug += " Breaks " + C.sDebugName + sNewLine;
                            C.TakeInfantryDamage(Types.IFTResult.Breaks, hobResult, IFT_Source, bCriticalHit);
                        }
                    }
                    else if (!C.bIsHero)
                    {
                        m_sDebug += " Breaks " + C.sDebugName + sNewLine;
                        C.TakeInfantryDamage(Types.IFTResult.Breaks, hobResult, IFT_Source, bCriticalHit);
                    }
                }
                // In this path the leader-loss check gets a leader DRM of 0.
                if (bLeader)
                    LLMCandLLTC(aInfantryCounter, leader, leader2, bleader1KIA, bBreaks, bleader2KIA, bBreaksWoundedBeforeKIA, 0);
            }
        }
        else
        {
            //to select how many are KIA'ed OR wounded (or ked -> halfsquad -> KIA)
            Types.tIFT iftK = nKResult(iftr_Result);

            List<Counter> RandomSelected = RandomSelection(aInfantryCounter);
            List<Counter> Rest = new List<Counter>();

            foreach (Counter Inf in aInfantryCounter)
            {
                if (RandomSelected.Contains(Inf) == false && Inf.pInfantry.bIsKIAed == false)
                {
                    Rest.Add(Inf);
                }
            }
            //to kill a leader from random selection forced is always possible!:
            foreach (Counter Inf in RandomSelected)
            {
                if (Inf.bIsLeader)
                {
                    m_sDebug += " Ked " + Inf.sDebugName;
                    InfResult = WoundSeverity(Inf);
                    Inf.TakeInfantryDamage(InfResult, hobResult, IFT_Source, bCriticalHit);
                    if (InfResult == Types.IFTResult.KIAed)
                    {
                        if (Inf == leader)
                            bleader1KIA = true;
                        if (Inf == leader2)
                            bleader2KIA = true;
                    }
                }
            }
            //random selected k are wounded in this MACRO:
            foreach (Counter Inf in RandomSelected)
            {
                if (!Inf.bIsLeader)
                {
                    // A selected non-leader is handled by kind. An SMC rolls wound severity, a
                    // half-squad or crew is killed outright, and any other MMC is marked Ked.
                    if (Inf.bIsSMC)
                    {
                        InfResult = WoundSeverity(Inf);
                        Inf.TakeInfantryDamage(InfResult, hobResult, IFT_Source, bCriticalHit);
                    }
                    else if (Inf.pInfantry.bIsHalfSquadCrew)
                    {
                        Inf.TakeInfantryDamage(Types.IFTResult.KIAed, hobResult, IFT_Source, bCriticalHit);
                    }
                    else
                    {
                        Inf.TakeInfantryDamage(Types.IFTResult.Ked, hobResult, IFT_Source, bCriticalHit);
                    }
                    m_sDebug += " Ked " + Inf.sDebugName + sNewLine;
                }
            }

            //check Leaders firstly
            foreach (Counter Lead in Rest)
            {
                if (Lead.bIsLeader)
                {
                    InfResult = CalcStatusResult_For_Infantry(iftK, Lead, 0, ref hobResult);
                    Lead.TakeInfantryDamage(InfResult, hobResult, IFT_Source, bCriticalHit);
                    if (InfResult == Types.IFTResult.KIAed)
                    {
                        if (Lead == leader)
                            bleader1KIA = true;
                        if (Lead == leader2)
                            bleader2KIA = true;
                    }
                    else if (InfResult == Types.IFTResult.Breaks)
                    {
                        if (Lead == leader)
                            bBreaks = true;
                        if (Lead == leader2)
                            bBreaksWoundedBeforeKIA = true;
                    }
                }
            }
            nleaderDRM = GetLeaderDRM(leader, leader2);
            //now apply result for rest non leader:
            foreach (Counter Inf in Rest)
            {
                if (!Inf.bIsLeader && !Inf.pInfantry.bIsKIAed)
                {
                    InfResult = CalcStatusResult_For_Infantry(iftK, Inf, nleaderDRM, ref hobResult);
                    Inf.TakeInfantryDamage(InfResult, hobResult, IFT_Source, bCriticalHit);
                }
            }
            //random selected k are clean:
            foreach (Counter Inf in RandomSelected)
            {
                if (!Inf.bIsLeader && !Inf.pInfantry.bIsKIAed)
                {
                    InfResult = CalcStatusResult_For_Infantry(iftK, Inf, nleaderDRM, ref hobResult);

                    Inf.TakeInfantryDamage(InfResult, hobResult, IFT_Source, bCriticalHit);
                }
            }
            if (bLeader)
            {
                LLMCandLLTC(aInfantryCounter, leader, leader2, bleader1KIA, bBreaks, bleader2KIA, bBreaksWoundedBeforeKIA, nleaderDRM);
            }
        }
    }

    //------------------Chance------------------
    float getIFTResultPercent(float Firepower, int nDRM)
    {
        int nlast_Mc = 0;

        if (Firepower < 1)
            return 0;

        float fourthColumnResult = 0;
        int nfpcolumn = getFirePowerColumn(Firepower);
        nlast_Mc = aLastMC[nfpcolumn];
        nlast_Mc = nlast_Mc - nDRM;
        if (nlast_Mc < 2)
        {
            fourthColumnResult = 0.0f;
        }
        else if (nlast_Mc > 12)
        {
            fourthColumnResult = 1;
        }
        else
        {
            fourthColumnResult = aLowerThanDR[nlast_Mc - 2];
        }
        return fourthColumnResult;
    }
    /// <summary>
    /// Averages world.Ask across the target counters, using the group's best leader. An empty list
    /// returns 0, because the sum stays 0 and the division is skipped.
    /// </summary>
    float getIFTResultPercent(float Firepower, int nDRM, bool bImuneToCowering, bool bInexperienced, List<Counter> aInfantry)
    {
        Counter bestLeader = GetBestLeader(aInfantry);

        if (Firepower < 1)
            return 0;

        float f = 0;
        foreach (Counter c in aInfantry)
        {
            f += world.Ask(bImuneToCowering, bInexperienced, Firepower, nDRM, c, bestLeader);
        }
        if (f > 0)
            f /= aInfantry.Count;
        return f;
    }
    /// <summary>
    /// Does the same averaging for a gun crew, always with immunity to cowering and without
    /// inexperience. With no crew it falls back to world.AllNotPinPercent, called with the fixed
    /// argument 7.
    /// </summary>
    float getIFTResultPercent_Gun(float Firepower, int nDRM, List<Counter> aInfantry)
    {
        float result = 0;
        if (Firepower < 1)
            return 0;

        if (aInfantry.Count > 0)
        {
            Counter bestLeader = GetBestLeader(aInfantry);
            foreach (Counter c in aInfantry)
            {
                result += world.Ask(true, false, Firepower, nDRM, c, bestLeader);
            }
            if (result > 0)
                result /= aInfantry.Count;
        }
        else
        {
            result += world.AllNotPinPercent(Firepower, nDRM, 7);
        }
        return result;
    }
    /// <summary>
    /// The mirror of the first getIFTResultPercent. Here the DRM is added to the last MC row, not
    /// subtracted. The out parameter gets that raw row before any clamping, and it stays 0 when
    /// firepower is below 1.
    /// </summary>
    float getIFTNegativResultPercent(float Firepower, int nDRM, out int nLowThanLastRow)
    {
        nLowThanLastRow = 0;
        if (Firepower < 1)
            return 0;
        float fourthColumnResult = 0;
        int nfpcolumn = getFirePowerColumn(Firepower);
        nLowThanLastRow = aLastMC[nfpcolumn];
        nLowThanLastRow = nLowThanLastRow + nDRM;
        if (nLowThanLastRow < 2)
        {
            fourthColumnResult = 0.0f;
        }
        else if (nLowThanLastRow > 12)
        {
            fourthColumnResult = 1;
        }
        else
        {
            fourthColumnResult = aLowerThanDR[nLowThanLastRow - 2];
        }
        return fourthColumnResult;
    }
    //-------------cache get chance---------------
    public static int getWallHedgeTerrain(Hex hTarget, int nTerrainDRM, bool bWall, bool bBocage, bool bHedge, ref bool _bWallHedgeBocage, ref string sTerrainName)
    {
        if (nTerrainDRM > 0)//Targethex is a terrain!
        {
            if ((nTerrainDRM == 1) & bWall)//wall in terrain
            {
                _bWallHedgeBocage = true;
                nTerrainDRM = 2;
                sTerrainName = "Wall";
            }
            else if ((nTerrainDRM == 1) & bBocage)
            {
                _bWallHedgeBocage = true;
                nTerrainDRM = 2;
                sTerrainName = "Bocage";
            }
            else
            {
                sTerrainName = hTarget.terrainType.ToString();
            }
        }
        else//Targethex is a clearhex, or a road, or a foord
        {
            if (bWall)
            {
                _bWallHedgeBocage = true;
                nTerrainDRM = 2;
                sTerrainName = "Wall";
            }
            else if (bBocage)
            {
                _bWallHedgeBocage = true;
                nTerrainDRM = 2;
                sTerrainName = "Bocage";
            }
            else if (bHedge)
            {
                _bWallHedgeBocage = true;
                nTerrainDRM = 1;
                sTerrainName = "Hedge";
            }
        }
        return nTerrainDRM;
    }
    /// <summary>
    /// Same result as the overload above but without the name, except that bocage inside a terrain
    /// hex is ignored here. _bWallHedgeBocage is again only set, never cleared.
    /// </summary>
    public static int getWallHedgeTerrain(Hex hTarget, int nTerrainDRM, bool bWall, bool bBocage, bool bHedge, ref bool _bWallHedgeBocage)
    {
        if (nTerrainDRM > 0)//Targethex is a terrain!
        {
            if ((nTerrainDRM == 1) & bWall)//wall in terrain?
            {
                nTerrainDRM = 2;
                _bWallHedgeBocage = true;
            }
            //exception: bocage not in terrain
        }
        else//Targethex is a clearhex, or a road, or a foord?
        {
            if (bWall || bBocage)
            {
                nTerrainDRM = 2;
                _bWallHedgeBocage = true;
            }
            else if (bHedge)
            {
                nTerrainDRM = 1;
                _bWallHedgeBocage = true;
            }
        }
        return nTerrainDRM;
    }
    /// <summary>
    /// Adds smoke levels to the two counters passed by reference. The counters are incremented
    /// rather than assigned, so the caller's starting values are kept and added to. A level of zero
    /// adds nothing.
    /// </summary>
    public static void GetSmokeDRM(Hex hFirer, Hex hTarget, ref int nFirerSmokeInHexDRM, ref int nSmokeInTargetHexDRM)
    {
        if (hFirer.nSmokeLevel > 0)
        {
            for (int i = 0; i <= hFirer.nSmokeLevel; i++)
            {
                nFirerSmokeInHexDRM++;
            }
        }
        if (hTarget.nSmokeLevel > 0)
        {
            for (int i = 0; i < hTarget.nSmokeLevel; i++)
            {
                nSmokeInTargetHexDRM++;
            }
        }
    }
    /// <summary>
    /// Same counting as the overload above, but it also appends one "S" per counted level to each
    /// display string.
    /// </summary>
    public static void GetSmokeDRM(Hex hFirer, Hex hTarget, ref int nFirerSmokeInHexDRM, ref int nSmokeInTargetHexDRM, ref string sFirerSmoke, ref string sTargetSmoke)
    {
        if (hFirer.nSmokeLevel > 0)
        {
            for (int i = 0; i <= hFirer.nSmokeLevel; i++)
            {
                sFirerSmoke += "S";
                nFirerSmokeInHexDRM++;
            }
        }
        if (hTarget.nSmokeLevel > 0)
        {
            for (int i = 0; i < hTarget.nSmokeLevel; i++)
            {
                sTargetSmoke += "S";
                nSmokeInTargetHexDRM++;
            }
        }
    }

    /// <summary>
    /// Collects every to-hit modifier for one shot into the caller's ref variables. Only
    /// nTargetSizeDRM, nCloseRangeDRM and nSW_Leader_Directed_DRM are reset at the start. Every
    /// other output is written only when its condition holds, so the caller's prior values
    /// otherwise stand. The firer's type picks where the basic to-hit number comes from: an
    /// infantry mortar, an LATW, or a vehicle or gun. bAsTactic drops the acquisition and
    /// firer-movement modifiers and relaxes one close-range rule. Terrain, vehicle cover, smoke and
    /// hindrance are then read from the two hexes.
    /// </summary>
    static void GetTo_HIT_DRM(Types.ActionType FireActionType, Types.TH_TargetType TargetType, Counter cFirer, Hex cFirerHex, ref pSmallWeapon pSW, Counter cTarget, Hex hTarget,
    int nRange, 
    //inout
      ref int nBasicTH, 
    //basic:
       ref int nGunSizeRangeToHitDRM, 
       ref int nCloseRangeDRM, 
       ref int nTerrainDRM, 
       ref int nVehicleCoverDRM, 
       ref int nHatchClosedDRM, 
       ref int nMovedThisTurnDRM, 
       ref int nEngineOnDRM,
       ref int nIntensiveDRM, 
       ref int nHindranceDRM,
       ref bool bWall, 
       ref bool bBocage, 
       ref bool bHedge, 
       ref bool bEmplaced, 
       ref bool bHighAdvantage, 
    //pos:
       ref int nTargetSizeDRM, 
       ref int nAquiredDRM,
    //strings:
       ref string sTerrainName, 
       ref string sHindrance, 
    //special rules:
       ref int nStun_PinDRM, 
       ref int nVsMovingTargetDRM, 
       ref int nOutSide_CA_DRM, 
       ref int nRunning_DRM, 
       ref int nFirerSmokeInHexDRM, 
       ref int nSmokeInTargetHexDRM, 
       ref string sFirerSmoke, 
       ref string sTargetSmoke, 
       ref int nSW_Leader_Directed_DRM, 
       ref Counter SW_Leader, 
       ref int nLATW_OutDoor_DRM, 
       ref int nAirBurstDRM, 
    //new color and status counter 
       Types.ActionType MoveActionType,
    //2nd hex:
       bool bAsTactic)
    {        
        bool blueIs_Russian = false;
        int nlargestCaliber = 0;
        Types.GunSize ThisGunSize = Types.GunSize.undefined;
        nTargetSizeDRM = 0;
        nCloseRangeDRM = 0;
        nSW_Leader_Directed_DRM = 0;

        //air burst
        if (FireActionType == Types.ActionType.Fire_MTR)
        {
            if (hTarget.terrainType == Types.TerrainType.Woods)
                nAirBurstDRM = -1; 
        }
        //TH-----------------------------
        //     small weapons

        if (cFirer.bIsInfantry)
        {                        
            // Infantry mortar or smoke fire uses the best mortar for the range. The base number
            // comes from the area-target table, with the weapon treated as a short gun. A pinned
            // firer adds 2, a running firer adds 1, and a leader in the hex may direct the shot.
            // If no mortar is found, only a log line is written and the base number stays
            // unchanged.
            if (FireActionType == Types.ActionType.Fire_MTR || FireActionType == Types.ActionType.Fire_Smoke)//BA64!
            {
                pSmallWeapon cPSW = cFirer.getBestMTR(nRange);

                if (cPSW != null)
                {
                    pSW = cPSW;
                    //Basistabelle TH, Su TH: Basic range modifier
                    nBasicTH = GetBasicToHit(nRange, false, Types.TH_TargetType.AreaTargetType);

                    nlargestCaliber = cPSW.nGunCaliber;
                    ThisGunSize = Types.GunSize.Short;
                    nGunSizeRangeToHitDRM = nGunSizeRangeToHitModifcator(nlargestCaliber, nRange, ThisGunSize, false, false);

                    if (cFirer.bIsPinned)
                    {
                        nStun_PinDRM = 2;
                    }
                    if (cFirer.bIsRunning)
                        nRunning_DRM = 1;
                    nCloseRangeDRM = 0;
                    List<Counter> cList = cFirer.actualCounterHex.aGetActiveCounter(cFirer.Fraction);
                    nSW_Leader_Directed_DRM = GetLeaderDRM_SW(cFirer, cList, ref SW_Leader);

                    nAquiredDRM = cFirer.nGetAquiredDRM(hTarget);
                }
                else
                {
                    Debug.Log("Fire MTR without pSmallWeapon");
                }
            }
        }
        // This test stands apart from the infantry block above, so an infantry firer can also
        // reach it. The else branch covers vehicles only when the action is not LATW fire.
        if (FireActionType == Types.ActionType.Fire_LATW || FireActionType == Types.ActionType.Fire_LATW_OutDoor)
        {
            pSmallWeapon cPSW = cFirer.getBestLATW(nRange);
            if (cPSW != null)
            {
                pSW = cPSW;

                //Basistabelle TH, Su TH: Basic range modifier
                nBasicTH = pSW.nAPBasic_To_Hit(nRange);

                if (cFirer.bIsPinned)
                {
                    nStun_PinDRM = 2;
                }
                if (cFirer.bIsRunning)
                    nRunning_DRM = 1;

                // Outdoor LATW fire adds 2 only when the firer has not moved to a new hex this
                // turn.
                if (FireActionType == Types.ActionType.Fire_LATW_OutDoor && !cFirer.bHasMovedToNewHex)//bazooka / rifle grenade
                    nLATW_OutDoor_DRM = 2;

                List<Counter> cList = cFirer.actualCounterHex.aGetActiveCounter(cFirer.Fraction);
                nSW_Leader_Directed_DRM = GetLeaderDRM_SW(cFirer, cList, ref SW_Leader);
            }
        }
        else if (cFirer.bIsVehicle)
        {
            //vehicle Basistabelle TH, Su TH: Basic range modifier
            blueIs_Russian = (cFirer.m_Nationality == Types.Nationality.Russian);
            // blueIs_Russian changes the basic to-hit lookup for Russian vehicles.
            nBasicTH = GetBasicToHit(nRange, blueIs_Russian, TargetType);
            //gunsize
            nlargestCaliber = cFirer.pTank.vehicleValuesInput.nGunCaliber;
            ThisGunSize = cFirer.pTank.vehicleValuesInput.GunSize;
            nGunSizeRangeToHitDRM = nGunSizeRangeToHitModifcator(nlargestCaliber, nRange, ThisGunSize, (FireActionType == Types.ActionType.Fire_Smoke || FireActionType == Types.ActionType.Fire_MTR), false);
            bool intensive = cFirer.pTank.bMustIntensive_Fire_MA;
            // A gun takes 2 when its crew is pinned. Any other vehicle, or a gun without a pinned
            // crew, takes its stun count as the modifier.
            if (cFirer.bIsGun && cFirer.theCrewMannedBy != null && cFirer.theCrewMannedBy.bIsPinned)
            {
                nStun_PinDRM = 2;
            }
            else
            {
                nStun_PinDRM = cFirer.nStunResults;
            }            
            if (intensive) nIntensiveDRM = 2;
            else nIntensiveDRM = 0;

            nHatchClosedDRM = 0;
            // The closed-hatch +1 and the engine-running +4 apply only to non-gun vehicles. The +4
            // is skipped against area targets.
            if (!cFirer.bIsGun)
            {                
                if (!cFirer.bHatchIsOpen)
                {
                    nHatchClosedDRM = 1;
                }
                if (cFirer.bIsEngineStarted && TargetType != Types.TH_TargetType.AreaTargetType)
                    nEngineOnDRM = 4;
            }

            if (!bAsTactic)
            {
                nAquiredDRM = cFirer.nGetAquiredDRM(hTarget);
            }
        }


        //-------------two hexes tactic:

        if (bAsTactic)
        {
            if (cTarget != null)
            {
                if (cTarget.bIsVehicle && !cTarget.bIsGun)
                {
                    if (cTarget.bIsEngineStarted || cTarget.bHasMovedToNewHex)
                    {
                        nVsMovingTargetDRM = 2;
                    }
                    //alsolute immobile, no coveramount but another counteramount:
                    if (cFirer.bIsVehicle && cTarget.bIsVehicle && !cTarget.bIsEngineStarted )
                    {
                        if (nRange == 2)
                        {
                            nCloseRangeDRM = -1;
                        }
                        else if (nRange == 1)
                        {
                            nCloseRangeDRM = -2;
                        }
                    }
                }
                if (cTarget.bEmplaced)
                {
                    bEmplaced = true;
                }
            }
        }
        //--------------normal:
        else
        {
            //check against target: moving target shoot at closerange!
            if (cTarget != null)
            {
                if (cTarget.bIsVehicle && !cTarget.bIsGun)
                {
                    if (cTarget.bIsEngineStarted || cTarget.bHasMovedToNewHex)
                    {
                        nVsMovingTargetDRM = 2;
                    }
                    //alsolute immobile, no coveramount but another counteramount:  
                    if (cFirer.bIsVehicle && !cFirer.bIsEngineStarted && cTarget.bIsVehicle && !cTarget.bIsEngineStarted)
                    {
                        if (nRange == 2)
                        {
                            nCloseRangeDRM = -1;
                        }
                        else if (nRange == 1)
                        {
                            nCloseRangeDRM = -2;
                        }
                    }
                }
                if (cTarget.bEmplaced)
                {
                    bEmplaced = true;
                }
            }
        }
        // This runs after the target checks and overwrites their close-range value. A vehicle
        // firing at infantry always gets -1 at range 2 and -2 at range 1.
        if (cFirer.bIsVehicle && TargetType == Types.TH_TargetType.InfantryTargetType)
        {
            if (nRange == 2)
            {
                nCloseRangeDRM = -1;
            }
            else if (nRange == 1)
            {
                nCloseRangeDRM = -2;
            }
        }

        //from here, common for two hexes and 1 hex:
        if (!bAsTactic)//tactic no additional (3rd color!)
        {
            //check against Firer: firer moved (GAN!)
            if (cFirer.bHasMovedToNewHex)
            {
                if (!cFirer.bIsGun)
                {
                    if (cFirer.bIsVehicle)
                    {
                        if (cFirer.bIsTurreted)
                        {
                            nMovedThisTurnDRM = 4;
                        }
                        else
                        {
                            nMovedThisTurnDRM = 5;
                        }
                    }
                    else
                    {
                        nMovedThisTurnDRM = 2;
                    }
                }
            }
        }

        //nTargetSizeDRM vs gun: differenz Size
        if (cTarget != null)
        {
            // Target size comes only from a vehicle target's input values. Any other target keeps
            // the 0 set at the start.
            if (cTarget.bIsVehicle)
            {
                nTargetSizeDRM = cTarget.pTank.vehicleValuesInput.nTargetSize;
            }
        }

        //nOutCADRM   //mit 0: out of caarc. Ist aber noch KCA reserviert, also nehme ich erstmal immer 0
        if (!bAsTactic)//tactic no additional (3rd color!)
        {
            if (cTarget != null)
            {
                if (cFirer.bIsVehicle && !cFirer.bMovedThisTurn)
                {
                    if (cFirer.isHexInTCA(hTarget))
                    {
                        nOutSide_CA_DRM = 0;
                    }
                    else
                    {
                        nOutSide_CA_DRM = 0;
                    }
                }
            }
        }

        //hindrance: -----------------------------------------
        //Hex---nTargetTerrainDRM
        nTerrainDRM = hTarget.getTerrainDRM();
        sTerrainName = hTarget.terrainType.ToString();
        //vehiclecover: ----------sub4
        nVehicleCoverDRM = hTarget.getVehicleCoverDRM();

        GetSmokeDRM(cFirerHex, hTarget, ref nFirerSmokeInHexDRM, ref nSmokeInTargetHexDRM, ref sFirerSmoke, ref sTargetSmoke);

        // GetHindranceTo also reports walls, bocage, hedges and high-ground advantage through the
        // ref flags, which the lines below then adjust.
        nHindranceDRM = cFirerHex.GetHindranceTo(hTarget, ref bWall, ref bBocage, ref bHedge, ref sHindrance, ref bHighAdvantage, MoveActionType);

        if (hTarget.bIsInWater)//ignore terrain like woods and bonus from Hills!:
            bWall = true;

        if (bEmplaced)//no HighAdvantage!
            bHighAdvantage = false;
        if (bHedge && !hTarget.bNoCover)//bocage!
            bHedge = false;        
    }
}
