/*
 * Groups the stateless static helpers that the rest of the game calls for rules, display and
 * persistence on a hex map. Rule helpers pick firers and targets from Counter lists, test whether
 * a trench blocks a step between elevations, roll 2d6 and turn ProbaType thresholds into
 * percentages that match those rolls. Geometry helpers measure hex distance from S and Z
 * coordinates and sort the direction between two hexes into 24 cases, which CaseToVehicleDirection
 * and the facing tests map onto six vehicle directions and turret offsets. Text helpers convert
 * enums to and from the codes of a semicolon-separated save format, build TextMeshPro sprite tags
 * from numeric indexes, and name terrain and hexsides. File helpers build StreamingAssets and
 * persistent paths, read and write plain or Rijndael-encrypted line files with one fixed key, and
 * read auto-save headers; the only state shared between calls is the random generators,
 * PlayerPrefs and the disk.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

using TMPro;

using myFunctions;
using Types;

using GPUInstancer;

namespace myFunctions
{
    //--------------------------------------------------

    public static class Functions
    {
        /// <summary>
        /// Public const values are copied into every calling assembly when it is compiled, so a
        /// changed value only reaches callers after they are rebuilt; the three heights are plain
        /// floats with no unit given here.
        /// </summary>
        public const float fBeachHight = 0.140f;
        public const float fTrenchDepth = -0.94f;
        public const float fOceanMarshHight = 1.724f;

        /// <summary>
        /// Used as the translation key in sGetVehicleHit, so it must stay identical to the key the
        /// localization table holds; changing the text changes the lookup, not just the display.
        /// </summary>
        public const string CriticalHitString = "Critical Hit";

        /// <summary>
        /// Added to the symbol number from getNationalFlagSymbolsNumber in sGetFlagSymbol and to
        /// the crew symbol in sGetCrewFlagSymbol, moving small per-unit numbers into a higher block
        /// of sprite indexes. Example: a first-line Russian squad gets symbol 66, and the tag
        /// becomes &lt;sprite=547&gt; because 66 + 481 = 547.
        /// </summary>
        public const int FireSymbolFlagStart = 481;    //<sprite=481 indexNation

        //--------------------------------------------------

        static private string[] aScenarioNames = new string[]
        {
           "A Town too Far", "Recon by Force", "Abrupt Halt", "WN 62", "WN 70", "Normandy push inland"
           , "Carentan Station" , "Reinforce and attack", "Hills and Forest", "Probing Puy", "Fire and Maneuver",
           "Fogged Up Beyond All Recognition", "Capture Pskov factories", "The Farmhouse", "The Ford", "Death Knell for Leningrad",
           "Kiev is Doomed", "Hide and Seek on Hill 200", "Swatting Flies", "Last Stand at the Grain Elevator", "Barrikady",
           "Ladies Airfield", "The Blitz", "Attack at dawn", "Three houses", "Falaise escape",
            "Find the gun", "Ardennes attack", "In the Village", "That's All Volks", "Bloody St Bart",
            "Stem the flow", "To the Bridge", "Metz counterattack", "Italian Village", "Attack and Defend",
            "Stop the invaders", "Hasty defence", "Recapture Roslavl", "Seize the railway junction", "Crisis Hour",
            "The River", "Ragnarok", "Three battles", "Saw Mill", "Loevo Pursuit",
            "On Reichstrasse 1 to Seelow", "Berlin Tram Station",
           "Bootcamp - Advancing",
           "Bootcamp - Running",
           "Bootcamp - Stand Firing",
           "Bootcamp - Move and Fire",
           "Bootcamp - Rally",
           "Bootcamp - Crawling and Concealment",
           "Bootcamp - Machine Guns",
           "Bootcamp - Mortars",
           "Bootcamp - Surrender",
           "Bootcamp - Close Combat",
           "Bootcamp - How to Attack",
           "Bootcamp - How to Defend",
           "Bootcamp - Vehicle Basics",
           "Bootcamp - Vehicle Crews",
           "Bootcamp - Driving",
           "Bootcamp - Tank no move and fire",
           "Bootcamp - Tank move stop and fire",
           "Bootcamp - Tank fire",
           "Bootcamp - Hidden Units",
           "Bootcamp - Grabbing Weapons and Guns",
           "Bootcamp - Attacking Enemy Position",
          "Recon", "Recon One", "Recon Two", "Recon Three", "Borisov Train Station", "Borisov Tanker School", "Stand Fast the Guards!", "the Brick Factory"
           , "Not One Step Back", "Storming the Barrikady"
           , "Korostyshiv attack"
           , "Korostyshiv capture"
           , "Korostyshiv defend"
           , "Drive on Pleurtuit"
           , "Clearing Pleurtuit"
           , "Pleurtuit Under Seige"
           , "The Road to Dinard"
        };

        /// <summary>
        /// Campaign names that bIsResourceCampaign accepts; the match is exact, ordinal and
        /// case-sensitive, so "stalingrad" is not recognised.
        /// </summary>
        static private string[] aCampaignNames = new string[]
       {
           "Borisov", "Drive on Dinard", "Forward to Korostyshiv", "Long Road", "Recon at Prokhorovka", "Stalingrad"
       };

        /// <summary>
        /// Rectangular table of 17 rows: column 0 holds a scenario name and column 1 the campaign
        /// it belongs to. sGetResourceCampaignName scans column 0 for an exact match. Each scenario
        /// listed here also appears in aScenarioNames, so a campaign scenario passes
        /// bIsResourceScenario as well; a new row should keep both lists in step.
        /// </summary>
        static private string[,] aScenarioCampaignNames = new string[,]
        {
           { "Borisov Train Station",  "Borisov" }
          ,{ "Borisov Tanker School","Borisov" }
          ,{ "Recon","Recon at Prokhorovka" }
          ,{ "Recon One","Recon at Prokhorovka" }
          ,{ "Recon Two","Recon at Prokhorovka" }
          ,{ "Recon Three","Recon at Prokhorovka" }
          ,{ "Drive on Pleurtuit","Drive on Dinard" }
          ,{ "Clearing Pleurtuit","Drive on Dinard" }
          ,{ "Pleurtuit Under Seige","Drive on Dinard" }
          ,{ "The Road to Dinard","Drive on Dinard" }
          ,{ "Korostyshiv attack","Forward to Korostyshiv" }
            ,{ "Korostyshiv capture","Forward to Korostyshiv" }
            ,{ "Korostyshiv defend","Forward to Korostyshiv" }
            ,{ "Stand Fast the Guards!","Stalingrad" }
            ,{ "the Brick Factory" ,"Stalingrad" }
            ,{ "Not One Step Back" ,"Stalingrad" }
            ,{ "Storming the Barrikady" ,"Stalingrad" }
        };

        //--------------------------------------------------

        public static bool bIsResourceScenario(string sScenarioName)
        {
            // String.Replace removes every ".scen" in the name, not only a trailing one, so "WN
            // 62.scen" and "WN 62" both match the list entry. The comparison below is ordinal and
            // case-sensitive, so "wn 62" returns false.
            sScenarioName = sScenarioName.Replace(".scen", "");

            // Linear scan over the built-in scenario names; the first equal entry returns true and
            // no entry means false.
            foreach (string s in aScenarioNames)
            {
                if (s == sScenarioName)
                {
                    return true;
                }
            }

            return false;
        }
        public static bool bIsResourceCampaign(string sCampaignName)
        {
            // Removes ".scen" the same way as for scenarios, so a campaign name passed with or
            // without that extension matches; any other extension stays and prevents a match.
            sCampaignName = sCampaignName.Replace(".scen", "");

            foreach (string s in aCampaignNames)
            {
                if (s == sCampaignName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike the two checks above, no extension is stripped here, so "Recon One.scen" finds
        /// nothing while "Recon One" returns "Recon at Prokhorovka".
        /// </summary>
        public static string sGetResourceCampaignName(string _sSenarioName)
        {
            // GetLength(0) is the number of rows of the two-dimensional table (17), and each row
            // is read as [i, 0] for the scenario and [i, 1] for the campaign.
            int nSize = aScenarioCampaignNames.GetLength(0);

            for (int i = 0; i < nSize; i++)
            {
                if (aScenarioCampaignNames[i, 0] == _sSenarioName)
                {
                    return aScenarioCampaignNames[i, 1];
                }
            }

            // An empty string means the scenario belongs to no built-in campaign; callers compare
            // against "" rather than null.
            return "";
        }

        //--------------------------------------------------

        public static bool bIsDeveloper()
        {
            // Developer mode needs the key to exist and to hold a non-empty value;
            // SetDeveloper("") therefore leaves the key in place yet bIsDeveloper still returns
            // false, while RemoveDeveloper clears the key entirely.
            if (PlayerPrefs.HasKey("Developer") && PlayerPrefs.GetString("Developer") != "")
            {
                return true;
            }

            return false;
        }

        public static void SetDeveloper(string sName)
        {
            // Writes under the same "Developer" key bIsDeveloper reads; Unity keeps PlayerPrefs
            // changes in memory and writes them to disk on PlayerPrefs.Save or when the
            // application quits.
            PlayerPrefs.SetString("Developer", sName);
        }

        public static bool RemoveDeveloper()
        {
            // Returns true only if a key existed and was deleted, so a second call returns false.
            if (PlayerPrefs.HasKey("Developer"))
            {
                PlayerPrefs.DeleteKey("Developer");
                return true;
            }

            return false;
        }

        //----------------------------------------

        public static Hex GetCenterCounterHex(List<Counter> aCounter)
        {
            // Picks the counter that sits most centrally in a group: one CounterRangeList per
            // counter collects the range to every other counter, the ranges are summed, and the
            // counter with the smallest sum supplies the returned hex. The work is quadratic in
            // the number of counters.
            List<CounterRangeList> aCounterRangeList = new List<CounterRangeList>();

            aCounterRangeList.Clear();

            foreach (Counter c in aCounter)
            {
                CounterRangeList cr = new CounterRangeList(c);

                aCounterRangeList.Add(cr);
            }

            // Pairwise pass: every range list asks GetRangeTo for each other counter; the
            // reference comparison skips the counter itself, so a counter that appears twice in
            // the list is still measured against its own duplicate.
            foreach (CounterRangeList cu in aCounterRangeList)
            {
                foreach (Counter c2 in aCounter)
                {
                    if (cu.fromCounter != c2)
                    {
                        cu.GetRangeTo(c2);
                    }
                }
            }

            //-------

            int nMin = int.MaxValue;
            // getCummulatedRange must run for every entry before the search below, because the
            // search reads nCummulatedRange and would otherwise compare unset sums.
            foreach (CounterRangeList cu in aCounterRangeList)
            {
                cu.getCummulatedRange(aCounter);
            }

            Counter eCounterNearst = null;
            // The strict less-than keeps the earliest counter on ties. Example: sums 7, 5, 5 pick
            // the second counter, not the third.
            foreach (CounterRangeList cu in aCounterRangeList)
            {
                if (cu.nCummulatedRange < nMin)
                {
                    nMin = cu.nCummulatedRange;
                    eCounterNearst = cu.fromCounter;
                }
            }

            // Null is returned for an empty list, or when no sum is below int.MaxValue, so callers
            // must handle a missing centre hex.
            if (eCounterNearst != null)
            {
                return eCounterNearst.actualCounterHex;
            }

            return null;
        }

        //--------------------------------------------------
        //--------------------------------------------------

        public static Counter GetBestSniper(ActionType FireActionType, List<Counter> aFiringCounter, int nRange)
        {
            // Receives the explanation text that Get_Sniper_FirePower writes through its ref
            // parameter; the text is discarded here and only the power value is used.
            string sText = "";

            // Returns the first sniper, in list order, whose fire power is exactly 1.0; later
            // snipers are not compared, and a value such as 0.999 does not qualify because the
            // test is exact float equality.
            foreach (Counter c in aFiringCounter)
            {
                if (c.bIsSniper)
                {
                    float fSniperFirePower = c.Get_Sniper_FirePower(FireActionType, nRange, ref sText, false);
                    if (fSniperFirePower == 1.0f)
                    {
                        return c;
                    }
                }
            }
            // Null when the list holds no sniper or no sniper reaches full fire power, which
            // callers treat as no sniper fire.
            return null;
        }

        //------------------------------------------------

        public static Counter GetBestDCFirer(ActionType FireActionType, List<Counter> aFiringCounter, int nRange)
        {
            // Demolition charges are only considered at range 0 or 1; any larger range returns
            // null before the list is read.
            if (nRange > 1) return null;

            // Holds the current choice; it is set by the first counter that carries a DC and can
            // fire it, and later counters only replace it when their penalty score is strictly
            // lower.
            Counter bestDCFirer = null;

            foreach (Counter c in aFiringCounter)
            {
                // The penalty score counts one point for an inexperienced infantry part and one
                // for running, giving 0 to 2, and lower is better. Example: the current choice is
                // inexperienced and running (2) and the new counter is only running (1), so the
                // new one replaces it; on equal scores the earlier counter stays.
                if (bestDCFirer != null)
                {
                    if (c.bCanFire_DC)
                    {
                        int nOldIsBest = 0;
                        if (bestDCFirer.pInfantry.bInexperienced)
                        {
                            nOldIsBest++;
                        }
                        if (bestDCFirer.bIsRunning)
                        {
                            nOldIsBest++;
                        }

                        int nNewIsBest = 0;
                        if (c.pInfantry.bInexperienced)
                        {
                            nNewIsBest++;
                        }
                        if (c.bIsRunning)
                        {
                            nNewIsBest++;
                        }

                        if (nNewIsBest < nOldIsBest)
                        {
                            bestDCFirer = c;
                        }
                    }
                }

                // This runs after the comparison in the same pass, so the first qualifying counter
                // is taken here and only compared against counters that come after it.
                if (bestDCFirer == null)
                {
                    if (c.bHasDC)
                    {
                        if (c.bCanFire_DC)
                        {
                            bestDCFirer = c;
                        }
                    }
                }
            }

            return bestDCFirer;
        }

        //-----------------------------------------------------

        public static Counter GetOneSniperTarget(List<Counter> a, List<Counter> b)
        {
            // Merges both lists into one pool of targets a sniper can hit: infantry that is not
            // manning a gun, and vehicles that have an open hatch, carry riders or are unarmoured.
            // Crewed guns and closed armoured vehicles are never picked.
            List<Counter> aReducedPossibleTargets = new List<Counter>();

            Counter cTarget = null;

            // Each list adds a counter at most once, but a counter that appears in both a and b is
            // added twice, which doubles its chance of being drawn.
            foreach (Counter c in a)
            {
                if (c.bIsInfantry && (!c.bIsManningGun))
                {
                    aReducedPossibleTargets.Add(c);
                    continue;
                }
                if (c.bIsVehicle)
                {
                    if (c.bHatchIsOpen || c.bHasLoadedRiders || c.bUnArmored)
                    {
                        aReducedPossibleTargets.Add(c);
                        continue;
                    }
                }
            }

            foreach (Counter c in b)
            {
                if (c.bIsInfantry && (!c.bIsManningGun))
                {
                    aReducedPossibleTargets.Add(c);
                    continue;
                }
                if (c.bIsVehicle)
                {
                    if (c.bHatchIsOpen || c.bHasLoadedRiders || c.bUnArmored)
                    {
                        aReducedPossibleTargets.Add(c);
                        continue;
                    }
                }
            }

            // Uniform pick: UnityEngine.Random.Range with int bounds excludes the maximum, so
            // every index from 0 to Count - 1 is equally likely; an empty pool returns null.
            if (aReducedPossibleTargets.Count > 0)
            {
                int n = UnityEngine.Random.Range(0, aReducedPossibleTargets.Count);

                cTarget = aReducedPossibleTargets[n];

                if (cTarget == null)
                {
                    Debug.LogError("cTarget==null in GetOneSniperTarget");
                }
            }
            return cTarget;
        }

        //--------------------------------------------------

        public static bool bCanFireLATW_OutDoor(Hex h, Counter cTheLATWFirer)
        {
            // Firing a light anti-tank weapon out of a building is allowed from a ground-level
            // building hex when the firer has not moved into a new hex and is not limited to ATR
            // fire.
            if (h.bIsGroundLevel && h.bIsBuilding && !cTheLATWFirer.bHasMovedToNewHex && !cTheLATWFirer.bCanFirerLATW_ATR_only)
            {
                return true;
            }

            return false;
        }

        public static bool bMustFireLATW_OutDoor(Hex h, Counter cTheLATWFirer)
        {
            // Same hex test as bCanFireLATW_OutDoor but for a firer that has moved into a new hex;
            // for the same inputs at most one of the two returns true, since they differ only on
            // bHasMovedToNewHex.
            if (h.bIsGroundLevel && h.bIsBuilding && cTheLATWFirer.bHasMovedToNewHex && !cTheLATWFirer.bCanFirerLATW_ATR_only)
            {
                return true;
            }

            return false;
        }

        //--------------------------------------------------

        public static bool HasFireVehicle_Combination(this Types.FireVehicle_Combination a, Types.FireVehicle_Combination b)
        {
            // Extension method for the flag enum: true only when every bit of b is also set in a.
            // Example: a = IFE | BMG and b = BMG gives true, b = IFE | AP gives false; a b of zero
            // always gives true.
            if ((a & b) == b)
            {
                return true;
            }
            return false;
        }

        public static bool HasFireVehicle_Combination_MG_IFE(Types.FireVehicle_Combination a)
        {
            // Ors six single-flag tests (IFE, BMG, TMG, AAMG, RMG, PRC), so any one of them
            // present makes the whole result true; their order does not change the result.
            if (Functions.HasFireVehicle_Combination(a, Types.FireVehicle_Combination.IFE))
            {
                return true;
            }
            if (Functions.HasFireVehicle_Combination(a, Types.FireVehicle_Combination.BMG))
            {
                return true;
            }
            if (Functions.HasFireVehicle_Combination(a, Types.FireVehicle_Combination.TMG))
            {
                return true;
            }
            if (Functions.HasFireVehicle_Combination(a, Types.FireVehicle_Combination.AAMG))
            {
                return true;
            }
            if (Functions.HasFireVehicle_Combination(a, Types.FireVehicle_Combination.RMG))
            {
                return true;
            }
            if (Functions.HasFireVehicle_Combination(a, Types.FireVehicle_Combination.PRC))
            {
                return true;
            }
            return false;
        }

        public static bool HasFireVehicle_Combination_Gun_FT_MTR(Types.FireVehicle_Combination a)
        {
            // Same or-test over the gun, flamethrower and mortar flags: AP, FT_Infantry,
            // HE_Infantry, HEAT, HE_Vehicle and MTR.
            if (Functions.HasFireVehicle_Combination(a, Types.FireVehicle_Combination.AP))
            {
                return true;
            }
            if (Functions.HasFireVehicle_Combination(a, Types.FireVehicle_Combination.FT_Infantry))
            {
                return true;
            }

            if (Functions.HasFireVehicle_Combination(a, Types.FireVehicle_Combination.HE_Infantry))
            {
                return true;
            }

            if (Functions.HasFireVehicle_Combination(a, Types.FireVehicle_Combination.HEAT))
            {
                return true;
            }
            if (Functions.HasFireVehicle_Combination(a, Types.FireVehicle_Combination.HE_Vehicle))
            {
                return true;
            }
            if (Functions.HasFireVehicle_Combination(a, Types.FireVehicle_Combination.MTR))
            {
                return true;
            }


            return false;
        }

        //--------------------------------------------------

        public static bool HasFireInfantry_Combination(this Types.FireInfantry_Combination a, Types.FireInfantry_Combination b)
        {
            // All-bits test for infantry fire flags, the same rule as HasFireVehicle_Combination:
            // (a & b) must equal b.
            if ((a & b) == b)
            {
                return true;
            }
            return false;
        }

        public static bool HasFireInfantry_Combination_Rifle_MG(Types.FireInfantry_Combination a)
        {
            // True when any one of Adjacent, NormalRange, LongRange or MG is set in a.
            if (Functions.HasFireInfantry_Combination(a, Types.FireInfantry_Combination.Adjacent))
            {
                return true;
            }
            if (Functions.HasFireInfantry_Combination(a, Types.FireInfantry_Combination.NormalRange))
            {
                return true;
            }
            if (Functions.HasFireInfantry_Combination(a, Types.FireInfantry_Combination.LongRange))
            {
                return true;
            }
            if (Functions.HasFireInfantry_Combination(a, Types.FireInfantry_Combination.MG))
            {
                return true;
            }
            return false;
        }

        //--------------------------------------------------
        //--------------------------------------------------

        public static bool bUpDownHillBlocked(Hex from, Hex h, Types.HexSideType ht)
        {
            // Returns true only when a step between two different elevations goes into or out of a
            // trench without crossing a Trench or BunkerEntrance hexside. Only single-level steps
            // are recognised: Depression or Sea to Hill_1 and Hill_1 to Hill_4 one level at a
            // time, plus the reverse steps; a jump such as Hill_1 to Hill_3 sets neither flag and
            // is never blocked.
            bool bUpHill = false;
            bool bDownHill = false;

            bool bTrenchBlocked = false;

            if (from.Elevation != h.Elevation)
            {
                // Trench and bunker-entrance hexsides are exempt, so a move along such a hexside
                // is never blocked by elevation.
                if (ht != Types.HexSideType.Trench && ht != Types.HexSideType.BunkerEntrance)
                {
                    // At least one of the two hexes must be trench terrain; between non-trench
                    // hexes the method always returns false.
                    if (from.terrainType == Types.TerrainType.Trench || h.terrainType == Types.TerrainType.Trench)
                    {
                        // Depression and Sea are both treated as one level below Hill_1, so either
                        // one to Hill_1 counts as uphill.
                        if (from.Elevation == Types.ElevationType.Depression && h.Elevation == Types.ElevationType.Hill_1)
                        {
                            bUpHill = true;
                        }
                        else
                        if (from.Elevation == Types.ElevationType.Sea && h.Elevation == Types.ElevationType.Hill_1)
                        {
                            bUpHill = true;
                        }
                        else
                        if (from.Elevation == Types.ElevationType.Hill_1 && h.Elevation == Types.ElevationType.Hill_2)
                        {
                            bUpHill = true;
                        }
                        else
                        if (from.Elevation == Types.ElevationType.Hill_2 && h.Elevation == Types.ElevationType.Hill_3)
                        {
                            bUpHill = true;
                        }
                        else
                        if (from.Elevation == Types.ElevationType.Hill_3 && h.Elevation == Types.ElevationType.Hill_4)
                        {
                            bUpHill = true;
                        }
                        else
                        if (from.Elevation == Types.ElevationType.Hill_4 && h.Elevation == Types.ElevationType.Hill_3)
                        {
                            bDownHill = true;
                        }
                        else
                        if (from.Elevation == Types.ElevationType.Hill_3 && h.Elevation == Types.ElevationType.Hill_2)
                        {
                            bDownHill = true;
                        }
                        else
                        if (from.Elevation == Types.ElevationType.Hill_2 && h.Elevation == Types.ElevationType.Hill_1)
                        {
                            bDownHill = true;
                        }
                        else
                       if (from.Elevation == Types.ElevationType.Hill_1 && h.Elevation == Types.ElevationType.Sea)
                        {
                            bDownHill = true;
                        }
                        else
                        if (from.Elevation == Types.ElevationType.Hill_1 && h.Elevation == Types.ElevationType.Depression)
                        {
                            bDownHill = true;
                        }

                        // Uphill blocks only when the destination is the trench, downhill only
                        // when the start is the trench. Example: Hill_1 clear to Hill_2 trench is
                        // blocked; Hill_1 trench to Hill_2 clear is not; Hill_2 trench down to
                        // Hill_1 clear is blocked.
                        if (bUpHill && h.terrainType == Types.TerrainType.Trench)
                        {
                            bTrenchBlocked = true;
                        }
                        if (bDownHill && from.terrainType == Types.TerrainType.Trench)
                        {
                            bTrenchBlocked = true;
                        }
                    }
                }
            }

            return bTrenchBlocked;
        }

        //--------------------------------------------------

        public static string sGetVehicleHit(World _world, pTank pTank, Types.VehicleStatusResult vehicleStatusResult, Types.VehicleSource vehicleSource, bool bTurretHit, bool bCriticalHit)
        {
            // Builds the localized lines shown for a vehicle hit; each line ends with
            // Environment.NewLine so callers can append further text.
            string sText = "";

            // All three miss results return an empty string before the fire source is looked at.
            if (vehicleStatusResult == Types.VehicleStatusResult.Miss || vehicleStatusResult == Types.VehicleStatusResult.MissWall || vehicleStatusResult == Types.VehicleStatusResult.MissWater)
            {
                return "";
            }

            // Only the AP, FT_Vehicle, HEAT and HE_Vehicle sources produce text; every other
            // source returns "" even for a hit.
            if (vehicleSource == Types.VehicleSource.AP || vehicleSource == Types.VehicleSource.FT_Vehicle || vehicleSource == Types.VehicleSource.HEAT || vehicleSource == Types.VehicleSource.HE_Vehicle)
            {
                // The critical-hit line comes first and the hit location second, so a critical
                // turret hit shows two lines.
                if (bCriticalHit)
                {
                    sText = _world.Localization.Translate(_world.gameObject, Types.Translation_Type.Label_Text, CriticalHitString) + Environment.NewLine;
                }

                // Unarmoured vehicles get no turret or hull line: an unarmoured critical hit
                // returns only the critical line, and a plain hit on one returns "".
                if (!pTank.bUnArmored)
                {

                    if (bTurretHit)
                    {
                        // The translation keys include a trailing space, so the entries in the
                        // localization data must carry the same space to be found.
                        sText += _world.Localization.Translate(_world.gameObject, Types.Translation_Type.Label_Text, "Turret Hit ");
                    }
                    else
                    {
                        sText += _world.Localization.Translate(_world.gameObject, Types.Translation_Type.Label_Text, "Hull Hit ");
                    }

                    sText += Environment.NewLine;
                }
            }
            return sText;
        }

        //--------------------------------------------------

        public static int GetDiceProbability(int nDice)
        {
            // Whole-percent chance that a 2d6 total is at most nDice, out of 36 outcomes. Example:
            // 7 covers 21 outcomes, 21 / 36 = 58.33, returned as 58. Values below 2 and above 12
            // fall to the default and return 0, unlike GetDiceProbabilityFloat, which returns 100
            // above 12.
            switch (nDice)
            {
                case 2: return 3;
                case 3: return 8;
                case 4: return 17;
                case 5: return 28;
                case 6: return 42;
                case 7: return 58;
                case 8: return 72;
                case 9: return 83;
                case 10: return 92;
                case 11: return 97;
                case 12: return 100;

                default: return 0;
            }
        }

        //--------------------------------------------------
        //--------------------------------------------------

        public static float GetDiceProbabilityFloat(int nDice)
        {
            // Same table to two decimals: 4 covers 6 of 36 outcomes, 16.67 percent. Values above
            // 12 return 100 and values below 2 return 0.
            switch (nDice)
            {
                case 2: return 2.78f;
                case 3: return 8.33f;
                case 4: return 16.67f;
                case 5: return 27.78f;
                case 6: return 41.67f;
                case 7: return 58.33f;
                case 8: return 72.22f;
                case 9: return 83.33f;
                case 10: return 91.67f;
                case 11: return 97.22f;
                case 12: return 100.0f;

                default:
                    {
                        if (nDice > 12)
                        {
                            return 100.0f;
                        }
                        return 0;
                    }
            }
        }

        //--------------------------------------------------

        public static void SetProbability(Image image, TMP_Text tMP_Text, ProbaType p, bool bAndEqual)
        {
            // Hides both the badge and its text when the roll is certain: P_12 always, and P_11
            // too when bAndEqual is set; every other value shows them.
            if (p == ProbaType.P_12)
            {
                image.enabled = false;
                tMP_Text.enabled = false;
            }
            else
            if (bAndEqual && p == ProbaType.P_11)
            {
                image.enabled = false;
                tMP_Text.enabled = false;
            }
            else
            {
                image.enabled = true;
                tMP_Text.enabled = true;
            }

            // The numbers written below are the same whole percentages GetDiceProbability returns
            // for the matching total, e.g. P_5 shows "28". P_12 has no case, so a hidden badge
            // keeps whatever colour and text it had before.
            tMP_Text.color = Color.white;
            switch (p)
            {
                case ProbaType.P_2:
                    {
                        // Colours are fixed six-digit RGB strings parsed by HexToColor; the same
                        // string is reused for P_2 and P_4.
                        image.color = HexToColor("1C1B1B");
                        tMP_Text.text = "3";
                        break;
                    }
                case ProbaType.P_3:
                    {
                        image.color = HexToColor("494848");
                        tMP_Text.text = "8";
                        break;
                    }
                case ProbaType.P_4:
                    {
                        image.color = HexToColor("1C1B1B");
                        tMP_Text.text = "17";
                        break;
                    }
                case ProbaType.P_5:
                    {
                        image.color = HexToColor("4C0D0D");
                        tMP_Text.text = "28";
                        break;
                    }
                case ProbaType.P_6:
                    {
                        image.color = HexToColor("9B1B2E");
                        tMP_Text.text = "42";
                        break;
                    }
                case ProbaType.P_7:
                    {
                        image.color = HexToColor("E8442E");
                        tMP_Text.text = "58";
                        break;
                    }
                case ProbaType.P_8:
                    {
                        image.color = HexToColor("F98800");
                        tMP_Text.text = "72";
                        break;
                    }
                case ProbaType.P_9:
                    {
                        image.color = HexToColor("445429");
                        tMP_Text.text = "83";
                        break;
                    }
                case ProbaType.P_10:
                    {
                        image.color = HexToColor("31774D");
                        tMP_Text.text = "92";
                        break;
                    }
                case ProbaType.P_11:
                    {
                        image.color = HexToColor("37AD2A");
                        tMP_Text.text = "97";
                        break;
                    }
            }
        }

        //-------------------------------------------------

        public static bool bIsBreakDown(ProbaType p, int nDice, AmmoLevelType AmmoLevel)
        {
            // The ammo level shifts the roll before it is compared: Low adds 1, Max subtracts 1
            // and Normal leaves it. Because nDice is a value parameter, the caller's roll is not
            // changed.
            switch (AmmoLevel)
            {
                case AmmoLevelType.Low:
                    {
                        nDice++;
                    }
                    break;
                case AmmoLevelType.Max:
                    {
                        nDice--;
                    }
                    break;
            }

            // A breakdown happens when the adjusted roll is at least the threshold number of the
            // ProbaType. Example: P_10 with a roll of 9 and Low ammo gives 10 >= 10, so true; the
            // same roll with Max ammo gives 8, so false. A ProbaType not listed returns false.
            switch (p)
            {
                case ProbaType.P_2:
                    {
                        if (nDice >= 2)
                        {
                            return true;
                        }
                        break;
                    }
                case ProbaType.P_3:
                    {
                        if (nDice >= 3)
                        {
                            return true;
                        }
                        break;
                    }
                case ProbaType.P_4:
                    {
                        if (nDice >= 4)
                        {
                            return true;
                        }
                        break;
                    }
                case ProbaType.P_5:
                    {
                        if (nDice >= 5)
                        {
                            return true;
                        }
                        break;
                    }
                case ProbaType.P_6:
                    {
                        if (nDice >= 6)
                        {
                            return true;
                        }
                        break;
                    }
                case ProbaType.P_7:
                    {
                        if (nDice >= 7)
                        {
                            return true;
                        }
                        break;
                    }
                case ProbaType.P_8:
                    {
                        if (nDice >= 8)
                        {
                            return true;
                        }
                        break;
                    }
                case ProbaType.P_9:
                    {
                        if (nDice >= 9)
                        {
                            return true;
                        }
                        break;
                    }
                case ProbaType.P_10:
                    {
                        if (nDice >= 10)
                        {
                            return true;
                        }
                        break;
                    }
                case ProbaType.P_11:
                    {
                        if (nDice >= 11)
                        {
                            return true;
                        }
                        break;
                    }
                case ProbaType.P_12:
                    {
                        if (nDice >= 12)
                        {
                            return true;
                        }
                        break;
                    }
            }
            return false;
        }

        //-------------------------------------------------

        public static void SetGunBreakDownProbability(Image image, TMP_Text tMP_Text, ProbaType p, bool bWithPercent)
        {
            // Same colours and percentages as SetProbability, but P_12 is handled too, showing
            // "98" with the P_11 colour string, and the enabled flags of the image and text are
            // never changed.
            tMP_Text.color = Color.white;
            switch (p)
            {
                case ProbaType.P_2:
                    {
                        image.color = HexToColor("1C1B1B");
                        tMP_Text.text = "3";
                        break;
                    }
                case ProbaType.P_3:
                    {
                        image.color = HexToColor("494848");
                        tMP_Text.text = "8";
                        break;
                    }
                case ProbaType.P_4:
                    {
                        image.color = HexToColor("1C1B1B");
                        tMP_Text.text = "17";
                        break;
                    }
                case ProbaType.P_5:
                    {
                        image.color = HexToColor("4C0D0D");
                        tMP_Text.text = "28";
                        break;
                    }
                case ProbaType.P_6:
                    {
                        image.color = HexToColor("9B1B2E");
                        tMP_Text.text = "42";
                        break;
                    }
                case ProbaType.P_7:
                    {
                        image.color = HexToColor("E8442E");
                        tMP_Text.text = "58";
                        break;
                    }
                case ProbaType.P_8:
                    {
                        image.color = HexToColor("F98800");
                        tMP_Text.text = "72";
                        break;
                    }
                case ProbaType.P_9:
                    {
                        image.color = HexToColor("445429");
                        tMP_Text.text = "83";
                        break;
                    }
                case ProbaType.P_10:
                    {
                        image.color = HexToColor("31774D");
                        tMP_Text.text = "92";
                        break;
                    }
                case ProbaType.P_11:
                    {
                        image.color = HexToColor("37AD2A");
                        tMP_Text.text = "97";
                        break;
                    }
                case ProbaType.P_12:
                    {
                        image.color = HexToColor("37AD2A");
                        tMP_Text.text = "98";
                        break;
                    }
            }

            // Appends a percent sign to whatever text the switch left, including a stale text when
            // p matched no case.
            if (bWithPercent)
            {
                tMP_Text.text = tMP_Text.text + "%";
            }
        }

        //-------------------------------------------------

        public static string sProbabilityToString(ProbaType p)
        {
            // Text-only version of the same percentages: P_2 to P_11 match GetDiceProbability and
            // P_12 gives "98"; an unlisted value returns "".
            string s = "";

            switch (p)
            {
                case ProbaType.P_2:
                    {
                        s = "3";
                        break;
                    }
                case ProbaType.P_3:
                    {
                        s = "8";
                        break;
                    }
                case ProbaType.P_4:
                    {
                        s = "17";
                        break;
                    }
                case ProbaType.P_5:
                    {
                        s = "28";
                        break;
                    }
                case ProbaType.P_6:
                    {
                        s = "42";
                        break;
                    }
                case ProbaType.P_7:
                    {
                        s = "58";
                        break;
                    }
                case ProbaType.P_8:
                    {
                        s = "72";
                        break;
                    }
                case ProbaType.P_9:
                    {
                        s = "83";
                        break;
                    }
                case ProbaType.P_10:
                    {
                        s = "92";
                        break;
                    }
                case ProbaType.P_11:
                    {
                        s = "97";
                        break;
                    }
                case ProbaType.P_12:
                    {
                        s = "98";
                        break;
                    }
            }

            return s;
        }

        //-------------------------------------------------

        public static string sBreakDownToString(ProbaType p, AmmoLevelType AmmoLevel)
        {
            // Breakdown chance as text for each ammo level, matching the rolls bIsBreakDown
            // accepts. Normal with P_7 breaks on 7 or more, 21 of 36 totals, shown "58%"; Max with
            // P_7 needs 8 or more, 15 / 36 = 41.67, shown "41%"; Low with P_7 breaks on 6 or more,
            // 26 / 36, shown "72%".
            string s = "";

            switch (AmmoLevel)
            {
                case AmmoLevelType.Max:
                    {
                        switch (p)
                        {
                            case ProbaType.P_2:
                                {
                                    s = "97%";
                                    break;
                                }
                            case ProbaType.P_3:
                                {
                                    s = "92%";
                                    break;
                                }
                            case ProbaType.P_4:
                                {
                                    s = "83%";
                                    break;
                                }
                            case ProbaType.P_5:
                                {
                                    s = "72%";
                                    break;
                                }
                            case ProbaType.P_6:
                                {
                                    s = "58%";
                                    break;
                                }
                            case ProbaType.P_7:
                                {
                                    s = "41%";
                                    break;
                                }
                            case ProbaType.P_8:
                                {
                                    s = "27%";
                                    break;
                                }
                            case ProbaType.P_9:
                                {
                                    s = "17%";
                                    break;
                                }
                            case ProbaType.P_10:
                                {
                                    s = "8%";
                                    break;
                                }
                            case ProbaType.P_11:
                                {
                                    s = "3%";
                                    break;
                                }
                            case ProbaType.P_12:
                                {
                                    s = "0%";
                                    break;
                                }
                        }
                    }
                    break;

                case AmmoLevelType.Normal:
                    {
                        switch (p)
                        {
                            case ProbaType.P_2:
                                {
                                    // With Normal ammo P_2 breaks on any total, because every 2d6
                                    // total is at least 2, hence 100 percent.
                                    s = "100%";
                                    break;
                                }
                            case ProbaType.P_3:
                                {
                                    s = "97%";
                                    break;
                                }
                            case ProbaType.P_4:
                                {
                                    s = "92%";
                                    break;
                                }
                            case ProbaType.P_5:
                                {
                                    s = "83%";
                                    break;
                                }
                            case ProbaType.P_6:
                                {
                                    s = "72%";
                                    break;
                                }
                            case ProbaType.P_7:
                                {
                                    s = "58%";
                                    break;
                                }
                            case ProbaType.P_8:
                                {
                                    s = "41%";
                                    break;
                                }
                            case ProbaType.P_9:
                                {
                                    s = "27%";
                                    break;
                                }
                            case ProbaType.P_10:
                                {
                                    s = "17%";
                                    break;
                                }
                            case ProbaType.P_11:
                                {
                                    s = "8%";
                                    break;
                                }
                            case ProbaType.P_12:
                                {
                                    s = "3%";
                                    break;
                                }
                        }
                    }
                    break;

                case AmmoLevelType.Low:
                    {
                        switch (p)
                        {
                            case ProbaType.P_2:
                                {
                                    // With Low ammo the added 1 makes every roll reach 3, so P_2
                                    // and P_3 both show 100 percent.
                                    s = "100%";
                                    break;
                                }
                            case ProbaType.P_3:
                                {
                                    s = "100%";
                                    break;
                                }
                            case ProbaType.P_4:
                                {
                                    s = "97%";
                                    break;
                                }
                            case ProbaType.P_5:
                                {
                                    s = "92%";
                                    break;
                                }
                            case ProbaType.P_6:
                                {
                                    s = "83%";
                                    break;
                                }
                            case ProbaType.P_7:
                                {
                                    s = "72%";
                                    break;
                                }
                            case ProbaType.P_8:
                                {
                                    s = "58%";
                                    break;
                                }
                            case ProbaType.P_9:
                                {
                                    s = "41%";
                                    break;
                                }
                            case ProbaType.P_10:
                                {
                                    s = "27%";
                                    break;
                                }
                            case ProbaType.P_11:
                                {
                                    s = "17%";
                                    break;
                                }
                            case ProbaType.P_12:
                                {
                                    s = "8%";
                                    break;
                                }
                        }
                    }
                    break;
            }

            // The value is always wrapped in a TextMeshPro colour tag, even when no case matched
            // and s is empty, so the result is never an empty string.
            return "<color=#BC2121>" + s + "</color>";
        }

        //-------------------------------------------------

        public static string sBreakDownToString(ProbaType p)
        {
            // Separate fixed percentages, falling from 50 at P_2 to 1 at P_12; they are written as
            // literals and not computed from the dice tables above.
            string s = "";

            switch (p)
            {
                case ProbaType.P_2:
                    {
                        s = "50%";
                        break;
                    }
                case ProbaType.P_3:
                    {
                        s = "48%";
                        break;
                    }
                case ProbaType.P_4:
                    {
                        s = "46%";
                        break;
                    }
                case ProbaType.P_5:
                    {
                        s = "41%";
                        break;
                    }
                case ProbaType.P_6:
                    {
                        s = "36%";
                        break;
                    }
                case ProbaType.P_7:
                    {
                        s = "29%";
                        break;
                    }
                case ProbaType.P_8:
                    {
                        s = "20%";
                        break;
                    }
                case ProbaType.P_9:
                    {
                        s = "13%";
                        break;
                    }
                case ProbaType.P_10:
                    {
                        s = "8%";
                        break;
                    }
                case ProbaType.P_11:
                    {
                        s = "4%";
                        break;
                    }
                case ProbaType.P_12:
                    {
                        s = "1%";
                        break;
                    }
            }

            return "<color=#BC2121>" + s + "</color>";
        }

        //--------------------------------------------------
        //--------------------------------------------------

        public static void Destroy(UnityEngine.Object obj)
        {
            // Unity's overloaded comparison treats an already destroyed object as null, so a
            // second call on the same object does nothing; Object.Destroy itself takes effect at
            // the end of the current frame, not at once.
            if (obj != null)
            {
                UnityEngine.Object.Destroy(obj);
            }
        }

        //---------------------------------------------------

        static public string sGetLanguagePrefix(Language language)
        {
            // Two-letter prefix for each supported language; a language not listed returns "", so
            // names built from the prefix then have no prefix at all.
            string sLanguagePrefix = "";

            switch (language)
            {
                case Language.English:
                    {
                        sLanguagePrefix = "EN";
                        break;
                    }
                case Language.German:
                    {
                        sLanguagePrefix = "GE";
                        break;
                    }
                case Language.French:
                    {
                        sLanguagePrefix = "FR";
                        break;
                    }
                case Language.Russian:
                    {
                        sLanguagePrefix = "RU";
                        break;
                    }
                case Language.Polish:
                    {
                        sLanguagePrefix = "PL";
                        break;
                    }
                case Language.Spanish:
                    {
                        sLanguagePrefix = "ES";
                        break;
                    }

                case Language.Simplified_Chinese:
                    {
                        sLanguagePrefix = "CS";
                        break;
                    }
            }
            return sLanguagePrefix;
        }

        //---------------------------------------------------
        //---------------------------------------------------

        static public IEnumerator WaitOneSecond()
        {
            // These coroutines only wait when started with StartCoroutine or yielded from another
            // coroutine; WaitForSeconds counts scaled time, so with Time.timeScale at 0 they never
            // finish.
            yield return new WaitForSeconds(1);
        }
        static public IEnumerator WaitSeconds(float f)
        {
            yield return new WaitForSeconds(f);
        }

        //---------------------------------------------------

        static public Fraction getFractionFromString(string s)
        {
            // Exact, case-sensitive match without trimming; any other text, including "" and "
            // Axis", returns Neutral.
            Fraction fraction = Fraction.Neutral;

            switch (s)
            {
                case "Allied":
                    {
                        fraction = Fraction.Allied;
                        break;
                    }
                case "Axis":
                    {
                        fraction = Fraction.Axis;
                        break;
                    }
                case "Neutral":
                    {
                        fraction = Fraction.Neutral;
                        break;
                    }
            }

            return fraction;
        }

        //---------------------------------------------------

        static public Fraction FractionFromNationality(Nationality _Nationality)
        {
            // Only German, American and Russian are mapped here; Britain, Italian and Japanese
            // return Neutral, whereas getFraction assigns them to a side.
            Fraction fraction = Fraction.Neutral;

            switch (_Nationality)
            {
                case Nationality.German:
                    {
                        fraction = Fraction.Axis;
                        break;
                    }
                case Nationality.American:
                    {
                        fraction = Fraction.Allied;
                        break;
                    }
                case Nationality.Russian:
                    {
                        fraction = Fraction.Allied;
                        break;
                    }
            }

            return fraction;
        }

        //---------------------------------------------------
        //---------------------------------------------------

        static public int StringToInt(string s)
        {
            // Empty text returns 0 at once; text that TryParse rejects, such as "12a" or null,
            // also returns 0, because TryParse sets Result to 0 on failure. Parsing uses the
            // current culture.
            try
            {
                if (s == "")
                {
                    return 0;
                }

                int Result = 0;
                int.TryParse(s, out Result);

                return Result;
            }
            catch
            {
                Debug.LogError("Parse Error in StringToInt >" + s + "<");
                return 0;
            }
        }

        //---------------------------------------------------

        static public string IntToString(int n)
        {
            return n.ToString();
        }

        //---------------------------------------------------

        static public Vector3 StringToVector3(string sX, string sY, string sZ)
        {
            // Any empty component returns the zero vector instead of a partial result. Parsing
            // uses the invariant culture, so "1.5" reads the same on machines that use a comma
            // decimal separator, and NumberStyles.Any also accepts thousands separators, signs and
            // exponents.
            Vector3 v = new Vector3();

            try
            {
                if (sX == "" || sY == "" || sZ == "")
                {
                    return v;
                }

                System.Globalization.CultureInfo provider = CultureInfo.InvariantCulture;

                v.x = float.Parse(sX, System.Globalization.NumberStyles.Any, provider);

                v.y = float.Parse(sY, System.Globalization.NumberStyles.Any, provider);

                v.z = float.Parse(sZ, System.Globalization.NumberStyles.Any, provider);

                return v;
            }
            catch
            {
                // On a parse failure the vector already holds the components parsed before the bad
                // one. Example: a valid x and an invalid y return (x, 0, 0).
                Debug.LogError("Parse Error in StringToVector3 >" + sX + "<>" + sY + "<>" + sZ + "<");
                return v;
            }
        }

        //---------------------------------------------------

        static public string Vector3ToString(Vector3 v)
        {
            System.Globalization.CultureInfo provider = CultureInfo.InvariantCulture;

            // The "R" round-trip format with the invariant culture lets StringToFloat read back
            // the exact same float. The trailing semicolon means "1.5;2;3;" splits into four
            // fields, the last one empty.
            return v.x.ToString("R", provider) + ";" + v.y.ToString("R", provider) + ";" + v.z.ToString("R", provider) + ";";
        }

        //---------------------------------------------------
        static public string FloatToString(float f)
        {
            System.Globalization.CultureInfo provider = CultureInfo.InvariantCulture;

            // Same round-trip format as Vector3ToString, readable by StringToFloat on any machine
            // culture.
            return f.ToString("R", provider);
        }

        //---------------------------------------------------

        static public float StringToFloat(string s)
        {
            // Empty text returns 0 without a log, and unparsable text logs and returns 0, so a
            // result of 0 cannot tell a stored zero from a missing or bad value.
            try
            {
                if (s == "")
                {
                    return 0;
                }
                System.Globalization.CultureInfo provider = CultureInfo.InvariantCulture;

                return float.Parse(s, System.Globalization.NumberStyles.Any, provider);
            }
            catch
            {
                Debug.LogError("Parse Error in  StringToFloat >" + s + "<");
                return 0;
            }
        }

        static public bool bIsNumeric(string s)
        {
            int n;

            // Current-culture integer parse: leading and trailing spaces and a leading sign are
            // accepted, so " +5 " is numeric, while "5.0" and "" are not.
            return int.TryParse(s, out n);
        }

        //---------------------------------------------------

        static public HexSideType StringToHexSideType(string s)
        {
            // The parsed number is cast straight to the enum with no range check: "99" becomes
            // (HexSideType)99, and non-numeric text becomes the value 0.
            try
            {
                int nToInt = 0;

                int.TryParse(s, out nToInt);

                HexSideType hexSideType = (HexSideType)nToInt;

                return hexSideType;
            }
            catch
            {
                Debug.LogError("Parse Error in StringToHexSideType >" + s + "<");
                return HexSideType.none;
            }
        }

        //---------------------------------------------------

        static public ScenarioTheater StringToScenarioTheater(string s)
        {
            // Codes 0 and 2 both return European, so Asia, which ScenarioTheaterToString writes as
            // "2", reads back as European; only Africa ("1") survives a round trip as something
            // other than European. Empty or unknown text also gives European.
            try
            {
                if (s == "")
                {
                    return ScenarioTheater.European;
                }

                int nToInt = 0;

                int.TryParse(s, out nToInt);

                switch (nToInt)
                {
                    case 0: return ScenarioTheater.European;
                    case 1: return ScenarioTheater.Africa;
                    case 2: return ScenarioTheater.European;

                    default: return ScenarioTheater.European;
                }
            }
            catch
            {
                Debug.LogError("Parse Error in StringToShiftMapDirectionType >" + s + "<");
                return ScenarioTheater.European;
            }
        }
        static public string ScenarioTheaterToString(Types.ScenarioTheater t)
        {
            // Writes 0 for European, 1 for Africa and 2 for Asia; any other value writes "0".
            string s = "0";

            switch (t)
            {
                case Types.ScenarioTheater.European:
                    {
                        s = "0";
                        break;
                    }

                case Types.ScenarioTheater.Africa:
                    {
                        s = "1";
                        break;
                    }
                case Types.ScenarioTheater.Asia:
                    {
                        s = "2";
                        break;
                    }
            }

            return s;
        }

        //---------------------------------------------------

        static public ShiftMapDirectionType StringToShiftMapDirectionType(string s)
        {
            // Codes 0 to 4 mean Undefined, Up, Down, Left and Right, the same numbering
            // ShiftMapDirectionTypeToString writes; empty, unknown or non-numeric text returns
            // Undefined.
            try
            {
                if (s == "")
                {
                    return ShiftMapDirectionType.Undefined;
                }

                int nToInt = 0;

                int.TryParse(s, out nToInt);

                switch (nToInt)
                {
                    case 0: return ShiftMapDirectionType.Undefined;
                    case 1: return ShiftMapDirectionType.Up;
                    case 2: return ShiftMapDirectionType.Down;
                    case 3: return ShiftMapDirectionType.Left;
                    case 4: return ShiftMapDirectionType.Right;

                    default: return ShiftMapDirectionType.Undefined;
                }
            }
            catch
            {
                Debug.LogError("Parse Error in StringToShiftMapDirectionType >" + s + "<");
                return ShiftMapDirectionType.Undefined;
            }
        }
        static public string ShiftMapDirectionTypeToString(ShiftMapDirectionType t)
        {
            // Writes the codes StringToShiftMapDirectionType reads: Undefined 0, Up 1, Down 2,
            // Left 3, Right 4.
            string s = "0";

            switch (t)
            {
                case ShiftMapDirectionType.Undefined:
                    {
                        s = "0";
                        break;
                    }

                case ShiftMapDirectionType.Up:
                    {
                        s = "1";
                        break;
                    }
                case ShiftMapDirectionType.Down:
                    {
                        s = "2";
                        break;
                    }
                case ShiftMapDirectionType.Left:
                    {
                        s = "3";
                        break;
                    }
                case ShiftMapDirectionType.Right:
                    {
                        s = "4";
                        break;
                    }
            }

            return s;
        }

        //---------------------------------------------------

        static public TransitionToNextScenarioType StringToTransitionToNextScenarioType(string s)
        {
            // Codes 0, 1 and 2 mean Transition_All, Transition_NoUnits and Transition_OnlyLeaders;
            // a missing, empty or unknown field reads as Transition_All.
            try
            {
                if (s == "")
                {
                    return TransitionToNextScenarioType.Transition_All;
                }

                int nToInt = 0;

                int.TryParse(s, out nToInt);

                switch (nToInt)
                {
                    case 0: return TransitionToNextScenarioType.Transition_All;
                    case 1: return TransitionToNextScenarioType.Transition_NoUnits;
                    case 2: return TransitionToNextScenarioType.Transition_OnlyLeaders;

                    default: return TransitionToNextScenarioType.Transition_All;
                }
            }
            catch
            {
                Debug.LogError("Parse Error in StringToTransitionToNextScenarioType >" + s + "<");
                return TransitionToNextScenarioType.Transition_All;
            }
        }

        static public string TransitionToNextScenarioType_ToString(TransitionToNextScenarioType t)
        {
            // Writes the codes StringToTransitionToNextScenarioType reads; a value not listed
            // writes "0", which reads back as Transition_All.
            string s = "0";

            switch (t)
            {
                case TransitionToNextScenarioType.Transition_All:
                    {
                        s = "0";
                        break;
                    }

                case TransitionToNextScenarioType.Transition_NoUnits:
                    {
                        s = "1";
                        break;
                    }
                case TransitionToNextScenarioType.Transition_OnlyLeaders:
                    {
                        s = "2";
                        break;
                    }
            }

            return s;
        }

        //---------------------------------------------------

        static public TerrainType StringToTerainType(String s)
        {
            // The number is cast to TerrainType unchecked, except that Water and Bunker are
            // replaced by Clear, so those two can never come out of this parser; non-numeric text
            // gives the value 0.
            try
            {
                int nToInt = 0;
                int.TryParse(s, out nToInt);

                TerrainType tt = (TerrainType)nToInt;

                if (tt == TerrainType.Water || tt == TerrainType.Bunker)
                {
                    return TerrainType.Clear;
                }

                return tt;
            }
            catch
            {
                Debug.LogError("Parse Error in StringToTerainType >" + s + "<");
                return TerrainType.Clear;
            }
        }

        //---------------------------------------------------

        public static Types.Fraction getEnemyFraction(Fraction f)
        {
            // Returns the opposing side; Neutral, and any other value, maps to Neutral.
            switch (f)
            {
                case Fraction.Allied:
                    {
                        return Fraction.Axis;
                    }

                case Fraction.Axis:
                    {
                        return Fraction.Allied;
                    }
            }

            return Fraction.Neutral;
        }

        //-------------------------------------------------

        public static Types.Fraction getFraction(Types.Nationality nat)
        {
            // Full mapping of every nationality to a side; an unexpected value logs an error and
            // returns Neutral.
            switch (nat)
            {
                case Nationality.Britain:
                    {
                        return Types.Fraction.Allied;
                    }
                case Nationality.German:
                    {
                        return Types.Fraction.Axis;
                    }
                case Nationality.Russian:
                    {
                        return Types.Fraction.Allied;
                    }
                case Nationality.American:
                    {
                        return Types.Fraction.Allied;
                    }
                case Nationality.Italian:
                    {
                        return Types.Fraction.Axis;
                    }
                case Nationality.Japanese:
                    {
                        return Types.Fraction.Axis;
                    }

                case Nationality.Undefined:
                    {
                        return Types.Fraction.Neutral;
                    }

                default:
                    {
                        Debug.LogError("no Fraction found in getFraction()");
                        return Types.Fraction.Neutral;
                    }
            }
        }

        //---------------------------------------------------

        static public string NationalityToString(Nationality nat)
        {
            // Display and save names; Britain writes "British" and Italian writes "Italian", and
            // every value without a case writes "Undefined".
            switch (nat)
            {
                case Nationality.Britain:
                    {
                        return "British";
                    }
                case Nationality.German:
                    {
                        return "German";
                    }
                case Nationality.Russian:
                    {
                        return "Russian";
                    }
                case Nationality.American:
                    {
                        return "American";
                    }
                case Nationality.Italian:
                    {
                        return "Italian";
                    }

                case Nationality.Japanese:
                    {
                        return "Japanese";
                    }

                case Nationality.Undefined:
                    {
                        return "Undefined";
                    }

                default:
                    {
                        return "Undefined";
                    }
            }
        }

        //---------------------------------------------------
        //---------------------------------------------------

        static public Nationality StringToNationality(string s)
        {
            // Empty text logs and returns Undefined. After trimming, exact names are matched
            // first: "Neutral" and "Undefined" give Undefined, "Britain", "Italy" and the other
            // listed names give their nationality.
            try
            {
                if (s == "")
                {
                    Debug.Log("Parse Error in StringToNation >" + s + "<");
                    return Nationality.Undefined;
                }

                s = s.Trim();
                switch (s)
                {
                    case "Neutral": return Nationality.Undefined;
                    case "Undefined": return Nationality.Undefined;
                    case "Japanese": return Nationality.Japanese;
                    case "Russian": return Nationality.Russian;
                    case "German": return Nationality.German;
                    case "Britain": return Nationality.Britain;
                    case "American": return Nationality.American;
                    case "Italy": return Nationality.Italian;
                }

                // Fallback substring search, case-sensitive and in this order: "GermanSS" gives
                // German, "Soviet Russian" gives Russian, and text containing both "German" and
                // "American" gives German. Other nationalities have no fallback and end as
                // Undefined.
                if (s.Contains("German"))
                {
                    return Nationality.German;
                }
                else if (s.Contains("American"))
                {
                    return Nationality.American;
                }
                else if (s.Contains("Russian"))
                {
                    return Nationality.Russian;
                }

                Debug.Log("Parse Error in StringToNation >" + s + "<");
                return Nationality.Undefined;
            }
            catch
            {
                Debug.LogError("Parse Error in StringToNation");
                return Nationality.Undefined;
            }
        }

        //---------------------------------------------------

        static public Fraction StringToFraction(string s)
        {
            // Trims, then matches exactly; unknown text returns Neutral. A null argument throws
            // inside Trim, which the catch turns into a logged error and Neutral.
            try
            {
                s = s.Trim();
                switch (s)
                {
                    case "Allied": return Fraction.Allied;
                    case "Axis": return Fraction.Axis;
                    case "Neutral": return Fraction.Neutral;
                }

                return Fraction.Neutral;
            }
            catch
            {
                Debug.LogError("Parse Error in StringToscFraction");
                return Fraction.Neutral;
            }
        }

        //---------------------------------------------------

        static public string FractionToString(Fraction f)
        {
            // Writes exactly the three words StringToFraction matches, so every listed value
            // round-trips; unknown values write "Neutral".
            switch (f)
            {
                case Fraction.Allied:
                    {
                        return "Allied";
                    }

                case Fraction.Axis:
                    {
                        return "Axis";
                    }

                case Fraction.Neutral:
                    {
                        return "Neutral";
                    }

                default:
                    {
                        return "Neutral";
                    }
            }
        }

        //---------------------------------------------------

        static public bool StringToBool(string s)
        {
            // Empty or whitespace text, "0" and "00" read as false; only the exact text "1" reads
            // as true. Anything else, such as "true" or " 1", logs a warning and reads as false. A
            // null argument throws at Trim.
            if (s.Trim() == "" || s == "0" || s == "00")
            {
                return false;
            }
            else
            if (s == "1")
            {
                return true;
            }

            Debug.LogWarning("Error in StringToBool " + s);
            return false;
        }

        //---------------------------------------------------

        static public string BoolToString(bool b)
        {
            // Writes "1" or "0", the two values StringToBool reads without a warning.
            if (b)
            {
                return "1";
            }
            return "0";
        }

        //---------------------------------------------------        

        static public string InfantryStatusToString(InfantryStatus b)
        {
            // Codes 0 to 5 in the order GoodOrder, Pinned, BrokenDesperate, Broken, Berserk, KIA,
            // matching StringToInfantryStatus; a value not listed writes "", which reads back as
            // GoodOrder.
            switch (b)
            {
                case InfantryStatus.GoodOrder:
                    {
                        return "0";
                    }

                case InfantryStatus.Pinned:
                    {
                        return "1";
                    }

                case InfantryStatus.BrokenDesperate:
                    {
                        return "2";
                    }

                case InfantryStatus.Broken:
                    {
                        return "3";
                    }

                case InfantryStatus.Berserk:
                    {
                        return "4";
                    }

                case InfantryStatus.KIA:
                    {
                        return "5";
                    }
            }

            return "";
        }

        static public Types.InfantryStatus StringToInfantryStatus(string s)
        {
            // "" and "0" both mean GoodOrder, so a missing field loads as a unit in good order;
            // unknown text logs an error and also returns GoodOrder.
            switch (s)
            {
                case "":
                    {
                        return Types.InfantryStatus.GoodOrder;
                    }

                case "0":
                    {
                        return Types.InfantryStatus.GoodOrder;
                    }

                case "1":
                    {
                        return Types.InfantryStatus.Pinned;
                    }

                case "2":
                    {
                        return Types.InfantryStatus.BrokenDesperate;
                    }

                case "3":
                    {
                        return Types.InfantryStatus.Broken;
                    }
                case "4":
                    {
                        return Types.InfantryStatus.Berserk;
                    }
                case "5":
                    {
                        return Types.InfantryStatus.KIA;
                    }

                default:
                    {
                        Debug.LogError("Error in StringToInfantryStatus " + s);
                        return Types.InfantryStatus.GoodOrder;
                    }
            }
        }

        //---------------------------------------------------

        static public string FillEndStrings(string s)
        {
            // Pads a record to at least 100 semicolons so that Split(';') yields at least 101
            // fields and reading by position finds empty strings instead of running past the end.
            // Example: "a;b;" has 2 semicolons, gets 98 more and splits into 101 parts; a record
            // already holding 100 or more is returned unchanged.
            int nCountSemicolon = 0;

            foreach (char c in s)
            {
                if (c == ';')
                {
                    nCountSemicolon++;
                }
            }

            for (int i = nCountSemicolon; i < 100; i++)
            {
                s += ";";
            }

            return s;
        }

        //---------------------------------------------------

        static public Hex StringToHex(HexField hf, string word1, string word2, string word3)
        {
            // Returns null without a map. Coordinates that do not parse become 0, so bad text
            // silently addresses hex S 0, Z 0 on that level instead of failing.
            if (hf == null)
            {
                return null;
            }

            int nS = 0;
            int nZ = 0;
            int nL = 0;

            int.TryParse(word1, out nS);
            int.TryParse(word2, out nZ);
            int.TryParse(word3, out nL);

            Hex h = hf.getHex(nS, nZ, nL);

            return h;
        }

        //---------------------------------------------------

        static public Hex StringToHex(HexField hf, string word1, string word2)
        {
            // Two-coordinate lookup through hf.getHex(S, Z), with the same null and parse-failure
            // rules as the three-coordinate overload.
            if (hf == null)
            {
                return null;
            }

            int nS = 0;
            int nZ = 0;

            int.TryParse(word1, out nS);
            int.TryParse(word2, out nZ);

            Hex h = hf.getHex(nS, nZ);
            return h;
        }

        //---------------------------------------------------

        static public string SetupHexToString(Hex SetupHex)
        {
            // Writes S, Z and story level, each followed by a semicolon, in the order the
            // three-string StringToHex overload reads them; a null hex throws here.
            return (SetupHex.S + ";" + SetupHex.Z + ";" + SetupHex.StoryLevel + ";");
        }

        //---------------------------------------------------

        static public string HexToString(Hex h)
        {
            // Null maps to ""; otherwise the hex's sName is stored, and StringToHex(string,
            // HexField) can only read it back if it has the form S.Z.level.
            if (h == null)
            {
                return "";
            }

            return h.sName;
        }

        //---------------------------------------------------

        static public Hex StringToHex(String s, HexField hf)
        {
            if (hf == null)
            {
                return null;
            }

            // A blank or whitespace-only text means no hex and returns null.
            if (s.Trim() == "")
            {
                return null;
            }

            // The name needs at least three parts separated by dots; "3.4" throws
            // IndexOutOfRangeException at words[2], and parts that do not parse become 0.
            string[] words = s.Split('.');

            int nS = 0;
            int nZ = 0;
            int nL = 0;

            int.TryParse(words[0], out nS);
            int.TryParse(words[1], out nZ);
            int.TryParse(words[2], out nL);

            Hex h = hf.getHex(nS, nZ, nL);
            return h;
        }

        //---------------------------------------------------

        static public string PlaceTextEnds(string sDescription)
        {
            // Restores stored text for display: each pair of spaces becomes one space in a single
            // pass, so four spaces become two, and every '§' becomes Environment.NewLine,
            // reversing the marker ReplaceTextEnds writes.
            if (sDescription.Trim() == "")
            {
                return "";
            }
            sDescription = sDescription.Replace("  ", " ");
            sDescription = sDescription.Replace("§", Environment.NewLine);

            return sDescription;
        }

        //---------------------------------------------------

        static public string ReplaceTextEnds(string sDescription)
        {
            if (sDescription.Trim() == "")
            {
                return "";
            }

            // Prepares free text for the semicolon format: ';' becomes ',' so the text cannot
            // split a record, any existing '§' also becomes ',', and then each line break becomes
            // '§'. Example: "a;b" followed by CRLF and "c" becomes "a,b§c", and PlaceTextEnds
            // turns it back into two lines with "a,b" and "c".
            sDescription = sDescription.Replace("  ", " ");
            sDescription = sDescription.Replace(";", ",");
            sDescription = sDescription.Replace("§", ",");

            string reStr = sDescription;
            // "\r\n?" is tried before "\n", so a Windows CRLF becomes one '§', a lone CR becomes
            // one, and a lone LF becomes one.
            sDescription = Regex.Replace(reStr, "\\r\\n?|\\n", "§");

            return sDescription;
        }

        //---------------------------------------------------

        static public string FormatTimeMiliseconds(float time)
        {
            // Treats the input as milliseconds, truncated to an integer, and splits it with
            // integer division. Example: 125430 gives 2 minutes, 125 - 120 = 5 seconds and 125430
            // - 120000 - 5000 = 430, and only the "430" remainder is returned.
            int nMinutes = ((int)time / (1000 * 60));
            int nSeconds = ((int)time / 1000) - 60 * nMinutes;
            int nMiliSeconds = ((int)time) - nMinutes * 1000 * 60 - 1000 * nSeconds;

            return nMiliSeconds.ToString();
        }

        //---------------

        static public string FormatTime(float time)
        {
            // Treats the input as seconds and uses the largest non-zero unit: 3725 gives "01:02:05
            // Hours", 65 gives "01:05 Minutes", 5 gives "05 Seconds " with a trailing space. Whole
            // days are dropped because TimeSpan.Hours is the 0 to 23 part, so 90000 seconds (25
            // hours) shows "01:00:00 Hours".
            TimeSpan t = TimeSpan.FromSeconds(time);

            if (t.Hours > 0)
            {
                return string.Format("{0:00}:{1:00}:{2:00} Hours", t.Hours, t.Minutes, t.Seconds);
            }
            else
            if (t.Minutes > 0)
            {
                return string.Format("{0:00}:{1:00} Minutes", t.Minutes, t.Seconds);
            }
            else
            {
                return string.Format("{0:00} Seconds ", t.Seconds);
            }
        }

        //---------------

        static public string FormatTime(TimeSpan t)
        {
            // Same format rules for an existing TimeSpan, including dropping whole days and the
            // trailing space in the seconds form.
            if (t.Hours > 0)
            {
                return string.Format("{0:00}:{1:00}:{2:00} Hours", t.Hours, t.Minutes, t.Seconds);
            }
            else
            if (t.Minutes > 0)
            {
                return string.Format("{0:00}:{1:00} Minutes", t.Minutes, t.Seconds);
            }
            else
            {
                return string.Format("{0:00} Seconds ", t.Seconds);
            }
        }

        //---------------

        static public string intToMonth(int n)
        {
            // Months 1 to 12 give English names, not translated here; any other number logs an
            // error and returns "".
            try
            {
                switch (n)
                {
                    case 1: return "January";
                    case 2: return "February";
                    case 3: return "March";
                    case 4: return "April";
                    case 5: return "May";
                    case 6: return "June";
                    case 7: return "July";
                    case 8: return "August";
                    case 9: return "September";
                    case 10: return "October";
                    case 11: return "November";
                    case 12: return "December";

                    default:
                        {
                            Debug.LogError(" Error in intToMonth >" + n.ToString() + "<");
                            return "";
                        }
                }
            }
            catch
            {
                Debug.LogError(" Error in intToMonth");
                return "";
            }
        }

        //---------------

        static public string MpsToString(string s, int Mps)
        {
            // Movement points are kept doubled; integer division halves them and drops the
            // remainder, so 7 shows as " label :3" and a single point shows 0.
            return " " + s + " :" + (Mps / 2).ToString();
        }

        //---------------

        static public string MpsToString(int Mps)
        {
            // Same halving as the labelled overload: 7 gives "3", 8 gives "4".
            return (Mps / 2).ToString();
        }

        //---------------
        //---------------

        static public float hexVectorDistance(Hex a, Hex b)
        {
            if (a == null)
            {
                Debug.LogError(" a == null ");
            }
            else
            if (b == null)
            {
                Debug.LogError(" b == null ");
            }

            // World distance between the two hex centres, in scene units rather than hexes;
            // hexDistance gives the count of hex steps instead.
            Vector3 direction = a.center - b.center;

            return direction.magnitude;
        }

        //---------------
        //---------------

        static public int hexDistance(Hex a, Hex b)
        {
            // Hex-step distance; with a null argument it logs and returns 0, so 0 means either the
            // same hex or a missing one.
            if (a == null)
            {
                Debug.LogError(" a == null ");
            }
            else
            if (b == null)
            {
                Debug.LogError(" b == null ");
            }
            else
            {
                return hexDistance(a.S, a.Z, b.S, b.Z);
            }

            return 0;
        }

        //---------------
        //---------------

        static public int hexDistance(int s1, int z1, int s2, int z2)
        {
            // Distance on a grid of columns S and rows Z in which neighbouring columns are offset
            // by half a row. Columns alone cost ds; within the slope of the diagonals, rows add
            // the rest. Example: (0,0) to (1,1) is 1, but (1,0) to (2,1) is 2, because the parity
            // of the lower column decides which way the half-row offset runs.
            int ds = Mathf.Abs(s1 - s2);
            int dz = Mathf.Abs(z1 - z2);

            bool bOpositeHalf = false;
            // Set when S and Z change in opposite directions, one increasing while the other
            // decreases; that flips which column parity gets the cheaper diagonal.
            if ((s1 < s2 && z1 > z2) || (s2 < s1 && z2 > z1))
            {
                bOpositeHalf = true;
            }

            // Parity is taken from the column with the lower S, so the result is the same
            // whichever hex is passed first.
            bool bEvenS = false;
            if (s1 < s2)
            {
                if ((s1 % 2) == 0)
                {
                    bEvenS = true;
                }
            }
            else
            {
                if ((s2 % 2) == 0)
                {
                    bEvenS = true;
                }
            }

            // Parity and direction combined choose the rounding. In this branch ds/2 rounds down,
            // e.g. ds 1, dz 1 gives 1 + 0 = 1; in the other branch (ds + 1)/2 rounds up, e.g. 1 +
            // 1 = 2. When ds alone exceeds the diagonal reach, the answer is simply ds.
            if ((bEvenS && !bOpositeHalf) || (!bEvenS && bOpositeHalf))
            {
                if (ds > (2 * dz - 1))
                {
                    return ds;
                }
                else
                {
                    return dz + ds / 2;
                }
            }
            else
            {
                if (ds > 2 * dz)
                {
                    return ds;
                }
                else
                {
                    return dz + (ds + 1) / 2;
                }
            }
        }

        //---------------------------------------------------------

        static public Hex getRandomHex(List<Hex> a)
        {
            // An empty list logs an error and returns null; otherwise every element has the same
            // chance, because the integer Random.Range excludes its upper bound.
            if (a.Count == 0)
            {
                Debug.LogError("getRandomHex(List<Hex> a) Empty");
                return null;
            }

            int n = UnityEngine.Random.Range(0, a.Count);
            return a[n];
        }

        //---------------------------------------------------------

        static public Hex getRandomHighLOSHex(List<LOStoHex> a, ref float fHighNcompare)
        {
            if (a.Count == 0)
            {
                Debug.LogError("getRandomHex(List<Hex> a) Empty");
                return null;
            }

            // The maximum search starts at -1, so entries scoring below -1 can never be chosen; if
            // every score is below -1, no entry equals the maximum and the method logs and returns
            // null.
            float HighNcompare = -1;

            List<LOStoHex> aHigh = new List<LOStoHex>();

            foreach (LOStoHex h in a)
            {
                if (HighNcompare < h.nCompare)
                {
                    HighNcompare = h.nCompare;
                }
            }

            // The maximum is reported to the caller before the filter below, so fHighNcompare is
            // set even when null is returned, for example to -1.
            fHighNcompare = HighNcompare;

            // Collects every entry tied at the maximum with exact equality, then picks one of them
            // at random, so equal best scores are broken by chance rather than by list order.
            foreach (LOStoHex h in a)
            {
                if (h.nCompare == HighNcompare)
                {
                    aHigh.Add(h);
                }
            }

            if (aHigh.Count > 0)
            {
                if (aHigh.Count == 1)
                {
                    return aHigh[0].m_LOSHex;
                }
                else
                {
                    int n = UnityEngine.Random.Range(0, aHigh.Count);
                    return aHigh[n].m_LOSHex;
                }
            }

            Debug.LogError("getRandomHex(List<Hex> a) aHigh Empty");
            return null;
        }

        //---------------------------------------------------------

        static public RoLoc getRandomHighRoloc(List<RoLoc> a)
        {
            // Same best-score selection as getRandomHighLOSHex but over RoLoc entries and with no
            // output of the score; ties are broken at random and scores below -1 are never chosen.
            if (a.Count == 0)
            {
                Debug.LogError("getRandomHighRoloc(List<RoLoc> a) Empty");
                return null;
            }

            float HighNcompare = -1;

            List<RoLoc> aHigh = new List<RoLoc>();

            foreach (RoLoc h in a)
            {
                if (HighNcompare < h.nCompare)
                {
                    HighNcompare = h.nCompare;
                }
            }

            foreach (RoLoc h in a)
            {
                if (h.nCompare == HighNcompare)
                {
                    aHigh.Add(h);
                }
            }

            if (aHigh.Count > 0)
            {
                if (aHigh.Count == 1)
                {
                    return aHigh[0];
                }
                else
                {
                    int n = UnityEngine.Random.Range(0, aHigh.Count);
                    return aHigh[n];
                }
            }

            Debug.LogError("getRandomHighRoloc(List<RoLoc> a) Empty");

            return null;
        }

        //---------------------------------------------------------

        static public List<RoLoc> getHighRoloc(List<RoLoc> a)
        {
            // Returns every RoLoc tied at the highest nCompare; a one-element list is returned as
            // is whatever its score, an empty list gives an empty result, and if every score is
            // below -1 the result is empty.
            List<RoLoc> aHigh = new List<RoLoc>();
            if (a.Count == 1)
            {
                aHigh.Add(a[0]);
                return aHigh;
            }

            float HighNcompare = -1;

            foreach (RoLoc h in a)
            {
                if (HighNcompare < h.nCompare)
                {
                    HighNcompare = h.nCompare;
                }
            }

            foreach (RoLoc h in a)
            {
                if (h.nCompare == HighNcompare)
                {
                    aHigh.Add(h);
                }
            }

            return aHigh;
        }

        //---------------------------------------------------------

        static public Hex getRandomHighHex(List<Hex> a)
        {
            // Best-score random pick over hexes, with the same -1 starting value and
            // exact-equality tie rule as the RoLoc version.
            if (a.Count == 0)
            {
                Debug.LogError("getRandomHex(List<Hex> a) Empty");
                return null;
            }

            float HighNcompare = -1;

            List<Hex> aHigh = new List<Hex>();

            foreach (Hex h in a)
            {
                if (HighNcompare < h.nCompare)
                {
                    HighNcompare = h.nCompare;
                }
            }

            foreach (Hex h in a)
            {
                if (h.nCompare == HighNcompare)
                {
                    aHigh.Add(h);
                }
            }

            if (aHigh.Count > 0)
            {
                if (aHigh.Count == 1)
                {
                    return aHigh[0];
                }
                else
                {
                    int n = UnityEngine.Random.Range(0, aHigh.Count);
                    return aHigh[n];
                }
            }

            Debug.LogError("getRandomHex(List<Hex> a) aHigh Empty");
            return null;
        }

        //---------------------------------------------------------

        static public Hex getRandomLowHex(List<Hex> aHigh)
        {
            if (aHigh.Count == 0)
            {
                Debug.LogError("getRandomLowHex(List<Hex> a) Empty");
                return null;
            }

            // Mirror of getRandomHighHex for the lowest score: the search starts at 100000000, so
            // if every hex scores above that value, none matches and null is returned.
            float LowNcompare = 100000000;

            List<Hex> a = new List<Hex>();

            foreach (Hex h in aHigh)
            {
                if (h.nCompare < LowNcompare)
                {
                    LowNcompare = h.nCompare;
                }
            }

            foreach (Hex h in aHigh)
            {
                if (h.nCompare == LowNcompare)
                {
                    a.Add(h);
                }
            }

            if (a.Count > 0)
            {
                if (a.Count == 1)
                {
                    return a[0];
                }
                else
                {
                    int n = UnityEngine.Random.Range(0, a.Count);
                    return a[n];
                }
            }

            Debug.LogError("getRandomLowHex(List<Hex> a) aLow Empty");

            return null;
        }

        //---------------------------------------------------------

        static public RoLoc getRandomRoLoc(List<RoLoc> a)
        {
            if (a.Count == 0)
            {
                Debug.LogError("getRandomRoLoc(List<RoLoc> a) Empty");
                return null;
            }

            // Uniform pick from a non-empty list; empty input logs and returns null.
            int n = UnityEngine.Random.Range(0, a.Count);
            return a[n];
        }

        //---------------------------------------------------------

        static public AI_Gun_Location getRandomAI_Gun_Location(List<AI_Gun_Location> a)
        {
            if (a.Count == 0)
            {
                Debug.LogError("getRandomAI_Gun_Location(List<RoLoc> a) Empty");
                return null;
            }

            // Uniform pick of an AI gun location, null with a log when the list is empty.
            int n = UnityEngine.Random.Range(0, a.Count);
            return a[n];
        }

        //---------------------------------------------------------

        static public AI_HIP_Location getRandomAI_HIP_Location(List<AI_HIP_Location> a)
        {
            if (a.Count == 0)
            {
                Debug.LogError("getRandomAI_HIP_Location(List<RoLoc> a) Empty");
                return null;
            }

            // Uniform pick of an AI HIP location, null with a log when the list is empty.
            int n = UnityEngine.Random.Range(0, a.Count);
            return a[n];
        }

        //---------------------------------------------------------

        static public Counter getRandomCounter(List<Counter> a)
        {
            if (a.Count == 0)
            {
                Debug.LogError("getRandomHex(List<Counter> a) Empty");
                return null;
            }

            // Uniform pick of a counter, null with a log when the list is empty.
            int n = UnityEngine.Random.Range(0, a.Count);
            return a[n];
        }

        //---------------------------------------------------------

        static public Counter getRandomHighCounter(List<Counter> a)
        {
            if (a.Count == 0)
            {
                Debug.LogError("getRandomHighCounter(List<Counter> a) Empty");
                return null;
            }

            // Every counter must have an nCompare of 0 or more; one negative value aborts the
            // whole pick with null, even if the other counters are valid.
            int HighNcompare = -1;

            foreach (Counter c in a)
            {
                if (c.nCompare >= 0)
                {
                    if (HighNcompare < c.nCompare)
                    {
                        HighNcompare = c.nCompare;
                    }
                }
                else
                {
                    Debug.LogError("getRandomHighCounter(List<Counter> a) c.nCompare<0");
                    return null;
                }
            }

            List<Counter> aHigh = new List<Counter>();

            foreach (Counter c in a)
            {
                if (c.nCompare == HighNcompare)
                {
                    aHigh.Add(c);
                }
            }

            // aHigh cannot be empty here: the list was not empty and every value is 0 or more, so
            // at least one counter equals the maximum.
            int nRandom = UnityEngine.Random.Range(0, aHigh.Count);

            return aHigh[nRandom];
        }

        //---------------------------------------------------------

        static public Hunter getRandomHunter(List<Hunter> a)
        {
            if (a.Count == 0)
            {
                Debug.LogError("getRandomHunter(List<Hunter> a) Empty");
                return null;
            }

            int n = UnityEngine.Random.Range(0, a.Count);

            return a[n];
        }

        //---------------------------------------------------------

        static public Hunter getRandomHighHunter(List<Hunter> a)
        {
            if (a.Count == 0)
            {
                Debug.LogError("getRandomHighCounter(List<Counter> a) Empty");
                return null;
            }

            // Hunter version of the best-score pick; the maximum starts at -1 and ties are broken
            // at random.
            int HighNcompare = -1;

            foreach (Hunter c in a)
            {
                if (HighNcompare < c.nCompare)
                {
                    HighNcompare = c.nCompare;
                }
            }

            List<Hunter> aHigh = new List<Hunter>();

            foreach (Hunter c in a)
            {
                if (c.nCompare == HighNcompare)
                {
                    aHigh.Add(c);
                }
            }

            int nRandom = UnityEngine.Random.Range(0, aHigh.Count);

            return aHigh[nRandom];
        }

        //---------------------------------------------------------

        static public Sprite getRandomSprite(List<Sprite> a)
        {
            if (a.Count == 0)
            {
                Debug.LogError("getRandomSprite(List<Sprite> a) Empty");
                return null;
            }

            // Uniform pick of a sprite; empty input logs and returns null.
            int n = UnityEngine.Random.Range(0, a.Count);
            return a[n];
        }

        //---------------------------------------------------------

        static public Sprite getRandomSprite(Sprite[] a)
        {
            if (a.Length == 0)
            {
                Debug.LogError("getRandomSprite(List<Sprite> a) Empty");
                return null;
            }

            // Array overload with the same rules; the log text names the list overload.
            int n = UnityEngine.Random.Range(0, a.Length);
            return a[n];
        }

        //---------------------------------------------------------

        static public int getRandomRange(int min, int max)
        {
            // Makes the upper bound inclusive for integers: getRandomRange(1, 6) returns 1 to 6,
            // each equally likely.
            return UnityEngine.Random.Range(min, max + 1);
        }

        //---------------------------------------------------------
        static public float getRandomRange(float min, float max)
        {
            // The float Random.Range already includes its maximum, and max + 1f is passed, so (2f,
            // 5f) draws from 2 up to 6.
            return UnityEngine.Random.Range(min, max + 1f);
        }

        //---------------------------------------------------------

        static public int getRandomRange(int max)
        {
            // Inclusive integer range starting at 0: getRandomRange(3) returns 0, 1, 2 or 3.
            return UnityEngine.Random.Range(0, max + 1);
        }

        //---------------------------------------------------------

        static public float getRandomFloat(float min, float max)
        {
            // Same bounds as the float getRandomRange: (0f, 1f) draws from 0 up to 2.
            return UnityEngine.Random.Range(min, max + 1f);
        }

        //---------------------------------------------------------

        static public bool getRandomOneOutOfThree()
        {
            // Three equally likely values 0, 1 and 2; true only for 1, so one chance in three.
            int result = UnityEngine.Random.Range(0, 3);
            return result == 1;
        }

        //---------------------------------------------------------

        static public Vector3 GetRandomVector3Between(Vector3 min, Vector3 max)
        {
            // One random factor t moves along the straight segment from min to max, so the result
            // always lies on that segment and never elsewhere in the box the two corners span.
            return min + UnityEngine.Random.Range(0f, 1f) * (max - min);
        }

        static public Vector3 GetRandomVector3Between(Vector3 min, Vector3 max, float minPadding, float maxPadding)
        {
            // The paddings are fractions of the segment cut from each end: min (0,0,0), max
            // (10,0,0), minPadding 0.1 and maxPadding 0.2 give a point between (1,0,0) and
            // (8,0,0).
            float len = Vector3.Distance(min, max);
            var min2 = min + (minPadding * (max - min));
            var max2 = max + (maxPadding * (min - max));

            return GetRandomVector3Between(min2, max2);
        }

        //---------------------------------------------------------

        static public bool getRandomBool()
        {
            // True when Dice6 shows 1 or 2, two of six faces, so true comes up one time in three.
            int n = Dice6();
            return (n < 3);
        }

        //--------------

        static private System.Random MyRandom = new System.Random();

        static public int Dice6()
        {
            // Discards 100 to 1999 draws from the shared System.Random before the one that is
            // used; each result is still uniform over 1 to 6. System.Random instances are not
            // thread-safe, so these dice must be rolled from one thread at a time.
            int nLoop = MyRandom.Next(100, 2000);

            for (int i = 0; i < nLoop; i++)
            {
                MyRandom.Next(1, 7);
            }

            // Next(1, 7) excludes 7, so the result is 1 to 6.
            int nResult = MyRandom.Next(1, 7);

            if (nResult <= 0)
            {
                Debug.Log("null");
            }

            return nResult;
        }

        //--------------

        static public int test = 10;

        static public int Dice10()
        {
            // Same discard loop as Dice6 on the same shared generator; Next(1, 11) gives 1 to 10.
            int nLoop = MyRandom.Next(100, 2000);

            for (int i = 0; i < nLoop; i++)
            {
                MyRandom.Next(1, 11);
            }

            return MyRandom.Next(1, 11);
        }
        //--------------
        static public int Dice2x6()
        {
            // Two independent Dice6 rolls summed, 2 to 12, with the triangular spread that
            // GetDiceProbability and the breakdown tables assume, e.g. 7 comes up in 6 of 36
            // cases.
            return Dice6() + Dice6();
        }
        //---------------------------------------------------------

        static public Color RandomColor()
        {
            // Each channel is drawn separately between 0.3 and 1, alpha stays 1, so the colour is
            // never very dark.
            return new Color(UnityEngine.Random.Range(0.3f, 1f),
                                              UnityEngine.Random.Range(0.3f, 1f),
                                              UnityEngine.Random.Range(0.3f, 1f));
        }
        //---------------------------------------------------------

        static public Color RandomColor(float r, float g, float b)
        {
            // Caller-chosen lower bound for each channel, upper bound 1; a bound above 1 makes
            // Random.Range return values between 1 and that bound.
            return new Color(UnityEngine.Random.Range(r, 1f),
                                              UnityEngine.Random.Range(g, 1f),
                                              UnityEngine.Random.Range(b, 1f));
        }
        //---------------------------------------------------------

        static public Color RandomGreyColor()
        {
            // One shared value for all channels keeps the colour grey, between 0.2 and 1.
            float greyValue = UnityEngine.Random.Range(0.2f, 1f);
            return new Color(greyValue, greyValue, greyValue);
        }
        //---------------------------------------------------------

        static public Color RandomRedColor()
        {
            return new Color(UnityEngine.Random.Range(0.2f, 1f), 0, 0);
        }
        //---------------------------------------------------------

        static public Color RandomGreenColor()
        {
            return new Color(0, UnityEngine.Random.Range(0.2f, 1f), 0);
        }
        //---------------------------------------------------------

        static public Color RandomBlueColor()
        {
            return new Color(0, 0, UnityEngine.Random.Range(0.2f, 1f));
        }
        //---------------------------------------------------------

        static public Color GetColor(int a, bool bCPU)
        {
            // For a non-CPU side the palette index is mirrored as 21 - a when that is not
            // negative, so 1 becomes 20 and 20 becomes 1, while 0 becomes 21 and therefore black.
            // Values above 21 stay unchanged and also fall to black.
            if (!bCPU)
            {
                if (21 - a >= 0)
                {
                    a = 21 - a;
                }
            }

            switch (a)
            {
                // Fixed palette for indexes 0 to 20, with 0 white; every other index returns
                // black.
                case 0: return (Color.white);
                case 1: return (new Color(230f / 255f, 25f / 255f, 75f / 255f));
                case 2: return (new Color(60f / 255f, 180f / 255f, 75f / 255f));
                case 3: return (new Color(255f / 255f, 255f / 255f, 25f / 255f));

                case 4: return (new Color(0f / 255f, 130f / 255f, 200f / 255f));
                case 5: return (new Color(245f / 255f, 130f / 255f, 48f / 255f));
                case 6: return (new Color(145f / 255f, 30f / 255f, 180f / 255f));
                case 7: return (new Color(70f / 255f, 240f / 255f, 240f / 255f));

                case 8: return (new Color(240f / 255f, 50f / 255f, 230f / 255f));
                case 9: return (new Color(210f / 255f, 245f / 255f, 60f / 255f));
                case 10: return (new Color(250f / 255f, 190f / 255f, 190f / 255f));
                case 11: return (new Color(0f / 255f, 128f / 255f, 128f / 255f));


                case 12: return (new Color(230f / 255f, 190f / 255f, 255f / 255f));
                case 13: return (new Color(170f / 255f, 110f / 255f, 40f / 255f));
                case 14: return (new Color(255f / 255f, 250f / 255f, 200f / 255f));
                case 15: return (new Color(128f / 255f, 0f / 255f, 0f / 255f));

                case 16: return (new Color(170f / 255f, 255f / 255f, 195f / 255f));
                case 17: return (new Color(128f / 255f, 128f / 255f, 0f / 255f));
                case 18: return (new Color(255f / 255f, 215f / 255f, 180f / 255f));
                case 19: return (new Color(0f / 255f, 0f / 255f, 128f / 255f));

                case 20: return (new Color(128f / 255f, 128f / 255f, 128f / 255f));




                default: return (Color.black);
            }
        }

        //---------------------------------------------------------

        static public void RemoveDoubles(List<Hex> a)
        {
            // Removes repeated hexes in place and keeps the order of first appearance;
            // List.Contains makes this quadratic in the list length, and the caller's list object
            // itself is cleared and refilled.
            List<Hex> hexes = new List<Hex>();

            foreach (Hex h in a)
            {
                if (!hexes.Contains(h))
                {
                    hexes.Add(h);
                }
            }

            a.Clear();
            a.AddRange(hexes);
        }

        //---------------------------------------------------------
        // finds all nodes in List aRoutRingNodes with equal highest MPs
        static public List<RingNode> GetClosestRingNodes(List<RingNode> aRoutRingNodesWoodsBuilding)
        {
            List<RingNode> aClosestRingNodes = new List<RingNode>();

            // The search starts at -1, so an empty list returns an empty result, and so does a
            // list in which every node has MPs below -1.
            int nMaxMPS = -1;
            foreach (RingNode ring in aRoutRingNodesWoodsBuilding)
            {
                if (ring.MPs > nMaxMPS)
                {
                    nMaxMPS = ring.MPs;
                }
            }

            foreach (RingNode ring in aRoutRingNodesWoodsBuilding)
            {
                if (nMaxMPS == ring.MPs)
                {
                    aClosestRingNodes.Add(ring);
                }
            }

            return aClosestRingNodes;
        }

        //---------------------------------------------------------

        static public int nMMCs(List<Counter> a)
        {
            // Counts the entries whose bIsMMC flag is set; an empty list gives 0.
            int count = 0;

            foreach (Counter c in a)
            {
                if (c.bIsMMC)
                {
                    count += 1;
                }
            }
            return count;
        }

        //---------------------------------------------------------

        static public int nSMCs(List<Counter> a)
        {
            // Counts the entries whose bIsSMC flag is set; a counter may be counted both here and
            // by nMMCs if both flags are true.
            int count = 0;

            foreach (Counter c in a)
            {
                if (c.bIsSMC)
                {
                    count += 1;
                }
            }
            return count;
        }

        //---------------------------------------------------------

        static public Vector3 GetPointOnRing(float aMinRadius, float aMaxRadius)
        {
            // Random point in the XZ plane at a distance between the two radii: a random point p
            // inside the unit circle of length r becomes a point at distance min + r times (max -
            // min). Example: min 2, max 5 and r 0.5 give distance 3.5.
            Vector2 p = UnityEngine.Random.insideUnitCircle;
            p = p.normalized * aMinRadius + p * (aMaxRadius - aMinRadius);

            Vector3 vec = new Vector3();
            vec.x = p.x;
            vec.y = 0;
            vec.z = p.y;

            return vec;
        }

        //---------------------------------------------------------

        static public Vector3 GetPointOnRing(float aMinRadius, float aMaxRadius, float fUp)
        {
            // Same ring point as the two-argument overload, with the height fixed at fUp.
            Vector2 p = UnityEngine.Random.insideUnitCircle;
            p = p.normalized * aMinRadius + p * (aMaxRadius - aMinRadius);

            Vector3 vec = new Vector3();
            vec.x = p.x;
            vec.y = fUp;
            vec.z = p.y;

            return vec;
        }
        //---------------------------------------------------------

        static public Vector3 GetRandomPointInRing(float aMinRadius, float aMaxRadius)
        {
            // Random direction and a radius drawn uniformly between the two radii, placed in the
            // XZ plane at height 0.
            Vector2 p = UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(aMinRadius, aMaxRadius);

            return new Vector3(p.x, 0, p.y);
        }

        //---------------------------------------------------------

        static public Vector3 GetPointOnRing_2D(float aMinRadius, float aMaxRadius)
        {
            // Same ring point in the XY plane with z 0, for use on flat 2D layouts.
            Vector2 p = UnityEngine.Random.insideUnitCircle;
            p = p.normalized * aMinRadius + p * (aMaxRadius - aMinRadius);

            Vector3 vec = new Vector3();
            vec.x = p.x;
            vec.y = p.y;
            vec.z = 0.0f;

            return vec;
        }

        //---------------------------------------------------------

        static public int getRandomAngel()
        {
            // Whole degrees 0 to 359; the integer Random.Range excludes 360.
            int am = UnityEngine.Random.Range(0, 360);

            return am;
        }

        //---------------------------------------------------------

        static public void setRandomWreckRotation(Transform k)
        {
            // Keeps the current yaw and replaces roll and pitch with random tilts, roll from -20
            // to 20 degrees and pitch from -10 to 10; negative draws are shifted up by 350 before
            // they are assigned.
            Vector3 euler = new Vector3(k.eulerAngles.x, k.eulerAngles.y, k.eulerAngles.z);
            float zz = 0;
            float xx = 0;

            zz = UnityEngine.Random.Range(-20f, 20f);
            xx = UnityEngine.Random.Range(-10f, 10f);

            if (zz < 0)
            {
                zz = 350 + zz;
            }
            if (xx < 0)
            {
                xx = 350 + xx;
            }
            euler.z = zz;
            euler.x = xx;

            k.eulerAngles = euler;
        }

        //---------------------------------------------------------

        static public float setRandomRotationY(Transform k)
        {
            // Replaces only the yaw with a random value from 0 to 360 and returns it; pitch and
            // roll stay.
            Vector3 euler = k.transform.eulerAngles;

            euler.y = UnityEngine.Random.Range(0f, 360f);
            k.transform.eulerAngles = euler;

            return euler.y;
        }

        //---------------------------------------------------------

        static public Quaternion getRandomRotation()
        {
            // A rotation about the vertical axis only, with a random yaw from 0 to 360.
            return Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f);
        }

        //---------------------------------------------------------

        public static bool Approximately_Equal(this Quaternion quatA, Quaternion value)
        {
            // Two quaternions describe almost the same rotation when the absolute value of their
            // dot product is near 1; the absolute value makes q and -q, which are the same
            // rotation, compare equal. The threshold 0.0004 allows a difference of about 3.2
            // degrees.
            return 1.0f - Mathf.Abs(Quaternion.Dot(quatA, value)) < 0.0004f;
        }

        //---------------------------------------------------------

        static public float getEulerRotation(Transform k)
        {
            // Reads the yaw in degrees, as Unity reports it between 0 and 360.
            return k.transform.eulerAngles.y;
        }

        //---------------------------------------------------------

        static public Quaternion RotationToHexDirection(VehicleDirection nDir)
        {
            // Maps the six hex facings to yaw angles 60 degrees apart: NO 90, O 150, SO 210, SW
            // 270, W 330, NW 30. Any other value logs an error and gives yaw 0.
            float y = 0;
            switch ((int)nDir)
            {
                case (int)VehicleDirection.NO:
                    {
                        y = 90;
                        break;
                    }

                case (int)VehicleDirection.O:
                    {
                        y = 150;
                        break;
                    }

                case (int)VehicleDirection.SO:
                    {
                        y = 210;
                        break;
                    }

                case (int)VehicleDirection.SW:
                    {
                        y = 270;
                        break;
                    }

                case (int)VehicleDirection.W:
                    {
                        y = 330;
                        break;
                    }
                case (int)VehicleDirection.NW:
                    {
                        y = 30;
                        break;
                    }
                default:
                    {
                        Debug.LogError(" Direction != 1-6 " + nDir.ToString());
                        break;
                    }
            }

            return Quaternion.Euler(0f, y, 0f);
        }

        //---------------------------------------------------------

        static public float setRandomRotation90Y(Transform k, float f60)
        {
            // Adds a random multiple of 90 degrees to the base yaw f60. The returned value is the
            // one assigned, not normalised, so f60 300 with the 270 step returns 570 even though
            // the transform then reports 210.
            Vector3 euler = k.transform.eulerAngles;
            int am = UnityEngine.Random.Range(0, 4);
            switch (am)
            {
                case 0:
                    {
                        euler.y = f60 + 0;
                        break;
                    }

                case 1:
                    {
                        euler.y = f60 + 90;
                        break;
                    }

                case 2:
                    {
                        euler.y = f60 + 180;
                        break;
                    }

                case 3:
                    {
                        euler.y = f60 + 270;
                        break;
                    }
            }
            k.transform.eulerAngles = euler;

            return euler.y;
        }

        //---------------------------------------------------------

        static public bool isListHexInList(List<Hex> a, List<Hex> b)
        {
            // True as soon as any hex is in both lists; an empty list on either side gives false,
            // and the cost is the product of the two lengths.
            foreach (Hex x in a)
            {
                foreach (Hex y in b)
                {
                    if (x == y)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        //---------------------------------------------------------

        static public bool bRoll_LowerEqual(ProbaType p)
        {
            // Turns the ProbaType threshold into a number, rolls 2d6 and succeeds when the roll is
            // at or below it; P_7 succeeds 21 times in 36. An unlisted value leaves the threshold
            // at 0, and since the lowest roll is 2, it always fails.
            int nValue = 0;

            switch (p)
            {
                case ProbaType.P_2:
                    {
                        nValue = 2;
                        break;
                    }
                case ProbaType.P_3:
                    {
                        nValue = 3;
                        break;
                    }
                case ProbaType.P_4:
                    {
                        nValue = 4;
                        break;
                    }
                case ProbaType.P_5:
                    {
                        nValue = 5;
                        break;
                    }
                case ProbaType.P_6:
                    {
                        nValue = 6;
                        break;
                    }
                case ProbaType.P_7:
                    {
                        nValue = 7;
                        break;
                    }
                case ProbaType.P_8:
                    {
                        nValue = 8;
                        break;
                    }
                case ProbaType.P_9:
                    {
                        nValue = 9;
                        break;
                    }
                case ProbaType.P_10:
                    {
                        nValue = 10;
                        break;
                    }
                case ProbaType.P_11:
                    {
                        nValue = 11;
                        break;
                    }
                case ProbaType.P_12:
                    {
                        nValue = 12;
                        break;
                    }
            }

            if (Dice2x6() <= nValue)
            {
                return true;
            }

            return false;
        }

        //---------------------------------------------------------

        static public Ray createRayFromHex(HexField hf, int s, int z, float angle)
        {
            // Ray from the centre of hex (s, z) in the XY plane: the direction is (cos, sin, 0) of
            // the angle in degrees, so 0 points along +X and 90 along +Y.
            Vector3 origin = hf.getHex(s, z).center;
            angle *= Mathf.Deg2Rad;
            Vector3 direction = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0);
            return new Ray(origin, direction);
        }

        //---------------------------------------------------------

        static public Ray createRayFromHex(HexField hf, Hex h, float angle)
        {
            // Same ray from an already known hex; the HexField argument is not needed for it.
            Vector3 origin = h.center;
            angle *= Mathf.Deg2Rad;
            Vector3 direction = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0);
            return new Ray(origin, direction);
        }

        //---------------------------------------------------------

        static public void DrawDebugRay(Ray r)
        {
            // Draws the ray for one frame with its own direction length, which Unity normalises,
            // so only one scene unit of it is shown.
            Debug.DrawRay(r.origin, r.direction, Color.green);
        }

        //---------------------------------------------------------

        static public float DistanceToLine(Ray ray, Vector3 point)
        {
            // Perpendicular distance from the point to the infinite line of the ray: the cross
            // product's length is |d| times |v| times the sine of the angle between them, and a
            // Unity Ray keeps its direction normalised, so |d| is 1.
            return Vector3.Cross(ray.direction, point - ray.origin).magnitude;
        }

        //---------------------------------------------------------

        static public void VectorLookAt(Transform From, Transform target)
        {
            // Turns From toward target by at most one radian per second of frame time, so it is
            // meant to be called every frame; a single call only rotates by one frame's step.
            float turnSpeed = 1f;

            Vector3 v1 = target.position - From.position;

            float step = turnSpeed * Time.deltaTime;
            var newDir = Vector3.RotateTowards(From.forward, v1, step, 0);
            Debug.DrawRay(From.position, newDir, Color.red);

            From.rotation = Quaternion.LookRotation(newDir);
        }

        //---------------------------------------------------------

        public static int PlusSix(int n)
        {
            // Steps a facing index around 0 to 5: 5 wraps to 0 and everything else adds one, so an
            // input outside that range, such as 7, just becomes 8.
            if (n == 5)
            {
                return 0;
            }

            return n = n + 1;
        }
        public static int MinusSix(int n)
        {
            // Steps backward around 0 to 5: 0 wraps to 5 and everything else subtracts one, so -1
            // becomes -2.
            if (n == 0)
            {
                return 5;
            }
            return n = n - 1;
        }
        public static string RemoveLastChar(string s)
        {
            // Drops the final character; an empty string makes Remove(-1) throw
            // ArgumentOutOfRangeException.
            s = s.Remove(s.Length - 1);
            return s;
        }
        public static string RemoveLastChar(string s, int n)
        {
            // Removes the last n + 1 characters, not n: "abcdef" with n 2 removes from index 3 and
            // gives "abc". n equal to Length - 1 gives "", and a larger n throws.
            s = s.Remove(s.Length - 1 - n);
            return s;
        }

        public static int loadAtlas(string AtlasName, List<Sprite> aSprite)
        {
            string sSeparator = "/";
            if (Application.platform == RuntimePlatform.OSXPlayer)
            {
                sSeparator = "/";
            }

            // Resources paths always use forward slashes on every platform, so the loaded path is
            // "Atlases/" followed by the atlas name, inside any Resources folder.
            string sText = "Atlases" + sSeparator + AtlasName;

            try
            {
                // Every sprite stored under that path is appended to the caller's list, which is
                // not cleared first.
                Sprite[] aAtlasSprite = Resources.LoadAll<Sprite>(sText);
                for (int i = 0; i < aAtlasSprite.Length; i++)
                {
                    Sprite tSprite = aAtlasSprite[i];
                    aSprite.Add(tSprite);
                }

                // The count includes sprites the list already held, so this error only fires when
                // the list started empty and nothing was loaded.
                if (aSprite.Count == 0)
                {
                    Debug.LogError("Error 0 in LoadAtlas " + sText);
                }

                return aSprite.Count;
            }
            catch
            {
                Debug.LogError("Error in LoadAtlas " + sText);
                return aSprite.Count;
            }
        }

        //-------------------------------------------

        public static Color32 GetGreenColorOf(int n)
        {
            // Ten-step colour ramp for values 1 to 10, with 0 white; any other value keeps the red
            // starting colour.
            Color32 c = Color.red;

            switch (n)
            {
                case 0: c = Color.white; break;

                case 1: c = Functions.HexToColor("00734C"); break;
                case 2: c = Functions.HexToColor("008243"); break;
                case 3: c = Functions.HexToColor("009135"); break;

                case 4: c = Functions.HexToColor("00A123"); break;
                case 5: c = Functions.HexToColor("00B00C"); break;
                case 6: c = Functions.HexToColor("10BF00"); break;

                // from Dark-Green to green
                case 7: c = Functions.HexToColor("30CF00"); break;
                case 8: c = Functions.HexToColor("55DE00"); break;
                case 9: c = Functions.HexToColor("7EED00"); break;
                case 10: c = Functions.HexToColor("AAFF00"); break;
            }

            return c;
        }

        //-------------------------------------------
        public static Color32 GetColorOf(int n)
        {
            // Meant for n of 0 or 1: 0 gives (0, 2, 0) and 1 gives (2, 0, 0), and the conversion
            // to Color32 clamps each channel to 0..1, so the results are pure green and pure red.
            // Any other whole number saturates the same way, e.g. 2 gives (4, -2, 0), which
            // becomes red.
            Color color = new Color(2f * n, 2f * (1 - n), 0.0f);
            Color32 c = (Color32)color;

            return c;
        }

        //-------------------------------------------

        public static Color GetColorOf(double value, double minValue, double maxValue)
        {


            // Zero, or an empty range with min equal to max, returns opaque white.
            if (value == 0 || minValue == maxValue)
            {
                return new Color32((byte)255, (byte)255, (byte)255, (byte)255);
            }

            // Scales the value to 0..240 against the bound on its own side; both divisions are
            // computed, but only the one for the value's sign is used, so the value should stay
            // between minValue and maxValue.
            byte howFarPositive = (byte)(240 * value / maxValue);
            byte howFarNegative = (byte)(240 * value / minValue);

            // Positive values keep green at 255 and lower red and blue together: value = maxValue
            // / 2 gives 120, so the colour is (120, 255, 120), and value = maxValue gives (0, 255,
            // 0).
            if (value > 0)
            {
                return new Color32((byte)(240 - howFarPositive), 255, (byte)(240 - howFarPositive), (byte)255);
            }
            else
            {
                // Negative values keep red high and lower green and blue: value = minValue gives
                // 240, red 255 - 25 = 230 and green and blue 0, so (230, 0, 0).
                return new Color32((byte)(255 - (byte)(howFarNegative * 0.104166664f)),
                (byte)(240 - howFarNegative), (byte)(240 - howFarNegative), (byte)255);
            }
        }

        //-----------------------------------

        public static string ColorToHex(Color32 color)
        {
            // Six upper-case hex digits RRGGBB without '#' and without alpha, the form HexToColor
            // reads back.
            string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
            return hex;
        }

        //-----------------------------------

        public static Color32 ColorFromRGB(byte r, byte g, byte b)
        {
            // Builds an opaque colour from byte channels.
            return new Color32(r, g, b, 255);
        }
        //-----------------------------------

        public static Color HexToColor(string hex)
        {
            //#FFEFFF

            byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            // Reads characters 0-1, 2-3 and 4-5 as red, green and blue bytes and sets alpha to
            // 255; the text needs at least six hex digits and no '#' prefix, since a '#' makes
            // byte.Parse throw, and any further characters are ignored.
            byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            return new Color32(r, g, b, 255);
        }
        //-----------------------------------

        public static Color HexToColor(string hex, byte a)
        {
            //#FFEFFF

            byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            // Same six-digit parse as HexToColor with the alpha byte supplied by the caller.
            byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            return new Color32(r, g, b, a);
        }
        //-----------------------------------

        public static Color32 HexToColor32(string hex)
        {
            //#FFEFFFA4

            byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            // Needs eight hex digits RRGGBBAA; the last pair becomes the alpha byte, so "FFFFFF80"
            // gives white at alpha 128.
            byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
            return new Color32(r, g, b, a);
        }

        //-----------------------------------

        //---------------------------------------------------------
        public static void FadeIn(Image theImage, float FadeEndTime)
        {
            // HexToColor reads only the first six digits of "FFFFFF01", so the image colour is
            // opaque white; the visible fade comes only from the canvas renderer alpha, which
            // starts at 0.01 and cross-fades to 1 over FadeEndTime seconds of scaled time.
            theImage.color = Functions.HexToColor("FFFFFF01");
            theImage.canvasRenderer.SetAlpha(0.01f);
            theImage.CrossFadeAlpha(1f, FadeEndTime, false);
        }
        //---------------------------------------------------------
        public static void FadeOut(Image theImage, float FadeEndTime)
        {
            // Same opaque white colour, then the canvas renderer alpha goes from 1 down to 0 over
            // FadeEndTime seconds of scaled time.
            theImage.color = Functions.HexToColor("FFFFFF01");
            theImage.canvasRenderer.SetAlpha(1f);
            theImage.CrossFadeAlpha(0.0f, FadeEndTime, false);
        }
        //---------------------------------------------------------
        public static Vector3 GetNavMeshPosition(Vector3 v)
        {
            NavMeshHit hit;
            // Looks for the nearest NavMesh point within 40 units of v on any area; if none is
            // found, v comes back unchanged, so the caller cannot tell whether the position was
            // snapped.
            if (NavMesh.SamplePosition(v, out hit, 40f, NavMesh.AllAreas))
            {
                return (hit.position);
            }
            else
            {
                return (v);
            }
        }

        //---------------------------------------------------------

        public static int Asc(char c)
        {
            // Characters below 128 are returned as their code. Others are encoded with
            // Encoding.Default, which depends on the runtime and platform: one byte returns that
            // byte, two bytes return the first shifted left 16 bits or-ed with the second. If the
            // encoding is UTF-8, 'é' gives bytes 195 and 169 and the result 12779689; a character
            // needing more bytes than the two-byte buffer holds throws.
            int result = (int)c;
            if (result >= 128)
            {
                byte[] tmp = new byte[2];
                if (System.Text.Encoding.Default.GetBytes(new char[] { c } , 0, 1, tmp, 0) == 1)
                result = (int)tmp[0];
                else
                result = (int)tmp[0] << 16 | (int)tmp[1];
            }

            return result;
        }

        //---------------------------------------------------------

        public static int Parse(string s)
        {
            try
            {
                int nResult = 0;
                // TryParse sets the result to 0 on failure, so text that is not a whole number
                // returns 0.
                int.TryParse(s, out nResult);

                return nResult;
            }
            catch
            {
                Debug.LogError("Parse Error in parse  >" + s + "<");
                return 0;
            }
        }

        //---------------------------------------------------------

        public static int ParseLeadingNumber(string s)
        {
            // Number before the first underscore: "12_Map" gives 12; text without an underscore is
            // parsed whole, so "Map" gives 0 and "7" gives 7.
            string sBeforeNumber = s.Split('_')[0];
            int nEditFolder = 0;

            try
            {
                int.TryParse(sBeforeNumber, out nEditFolder);
                return nEditFolder;
            }
            catch
            {
                Debug.LogError("Parse Error in ParseLeadingNumber  >" + s + "<");
                return 0;
            }
        }

        //---------------------------------------------------------

        public static string ParseEndingNumber(string s)
        {
            try
            {
                // Collects the digits at the end of the text, scanning backward until the first
                // non-digit: "Map12" gives "12", "12Map" gives "", "123" gives "123". A string is
                // returned so leading zeros stay: "A007" gives "007".
                char[] charNumbers = s.ToCharArray();
                string result = "";
                for (int i = s.Length - 1; i >= 0; i--)
                {
                    if (Char.IsDigit(charNumbers[i]))
                    {
                        result = charNumbers[i].ToString() + result;
                    }
                    else
                    {
                        return result;
                    }
                }

                return result;
            }
            catch
            {
                Debug.LogError("Parse Error in ParseEndingNumber  >" + s + "<");
                return "";
            }
        }

        //---------------------------------------------------------

        public static string RemoveLeadingNumber(string s)
        {
            // Removes the text before the first underscore together with that underscore: "12_Map"
            // gives "Map". Replace removes every occurrence, so "1_A1_B" gives "AB"; without an
            // underscore the built pattern ends in "_" and is not found, so the text stays
            // unchanged.
            string sBeforeNumber = s.Split('_')[0] + "_";
            return s.Replace(sBeforeNumber, "");
        }

        //---------------------------------------------------------

        public static string AddLeadingSpaces(string s, int nMin)
        {
            // Right-aligns text by prefixing spaces up to nMin characters: "42" with 5 gives three
            // spaces then "42"; longer text is returned unchanged.
            int l = s.Length;
            string sResult = "";

            if (l < nMin)
            {
                for (int i = l; i < nMin; i++)
                {
                    sResult += " ";
                }
            }

            sResult += s;

            return sResult;
        }

        //---------------------------------------------------------

        public static string AddLeadingSpacesRedWhite(int n, int nMin)
        {
            // Same padding for a number, counting the minus sign, then one colour tag for negative
            // numbers and another for zero and positive ones: -5 with width 4 pads to two spaces
            // then "-5".
            string s = n.ToString();
            int l = s.Length;
            string sResult = "";

            if (l < nMin)
            {
                for (int i = l; i < nMin; i++)
                {
                    sResult += " ";
                }
            }

            sResult += s;

            if (n < 0)
            {
                return "<color=#BC4157>" + sResult + "</color>";
            }
            else
            {
                return "<color=#F4F7F7>" + sResult + "</color>";
            }
        }

        //---------------------------------------------------------

        public static string sFormatRedWhite(int n)
        {
            // Colour rule of AddLeadingSpacesRedWhite without padding.
            if (n < 0)
            {
                return "<color=#BC4157>" + n.ToString() + "</color>";
            }
            else
            {
                return "<color=#F4F7F7>" + n.ToString() + "</color>";
            }
        }

        //--------------------------------------------------

        public static TurretDirection Direction_TurretDirection(VehicleDirection newTurretDirection, VehicleDirection VCA)
        {
            // Turns an absolute turret facing into an offset from the hull facing VCA by stepping
            // around the six directions, testing -2, -1, +1, +2 and +3 in that order. +3 and -3
            // are the same direction, so the rear is always Plus3. Example: VCA NO and turret SW
            // gives Plus3, because NO, O, SO, SW is three steps; an equal facing, or an undefined
            // VCA, returns Zero.
            if (Functions.Minus(Functions.Minus(VCA)) == newTurretDirection)
            {
                return TurretDirection.Minus2;
            }
            else
            if (Functions.Minus(VCA) == newTurretDirection)
            {
                return TurretDirection.Minus1;
            }
            else
            if (Functions.Plus(VCA) == newTurretDirection)
            {
                return TurretDirection.Plus1;
            }
            else
            if (Functions.Plus(Functions.Plus(VCA)) == newTurretDirection)
            {
                return TurretDirection.Plus2;
            }
            else
            if (Functions.Plus(Functions.Plus(Functions.Plus(VCA))) == newTurretDirection)
            {
                return TurretDirection.Plus3;
            }

            return TurretDirection.Zero;
        }

        //--------------------------------------------------

        public static VehicleDirection TranslateTurretDirection(TurretDirection t, VehicleDirection VCA)
        {
            // Inverse of Direction_TurretDirection: the offset is applied to VCA by repeated Plus
            // or Minus steps. Example: Minus2 from O gives NO and then NW; Plus3 from any facing
            // gives its opposite.
            VehicleDirection d = VCA;

            switch (t)
            {
                case TurretDirection.Minus2:
                    {
                        d = Functions.Minus(VCA);
                        d = Functions.Minus(d);
                        break;
                    }
                case TurretDirection.Minus1:
                    {
                        d = Functions.Minus(VCA);
                        break;
                    }
                case TurretDirection.Zero:
                    {
                        d = VCA;
                        break;
                    }
                case TurretDirection.Plus1:
                    {
                        d = Functions.Plus(VCA);
                        break;
                    }
                case TurretDirection.Plus2:
                    {
                        d = Functions.Plus(VCA);
                        d = Functions.Plus(d);
                        break;
                    }
                case TurretDirection.Plus3:
                    {
                        d = Functions.Plus(VCA);
                        d = Functions.Plus(d);
                        d = Functions.Plus(d);
                        break;
                    }
            }

            return d;
        }

        public static VehicleDirection Translate_TCA_To_Rear_TCA(VehicleDirection TCA)
        {
            // Three steps around six facings reach the opposite one: NO gives SW, O gives W, NW
            // gives SO.
            return Plus(Plus(Plus(TCA)));
        }
        //--------------------------------------------------

        public static TurretDirection HexIsInDirection(Hex a, Hex b, VehicleDirection VCA)
        {
            // Finds the direction case of b seen from a and tests it against the facings around
            // VCA in the order -1, +1, -2, +2, +3. Boundary cases belong to two neighbouring
            // facings, so the earlier test wins. A case inside VCA's own facing returns Zero; the
            // same hex gives case 0, which logs an error on each of the five tests and also ends
            // as Zero.
            int nCase = 0;
            nCase = getCase(a, b);

            if (bCaseIsInGunFaceing(Functions.Minus(VCA), nCase))
            {
                return TurretDirection.Minus1;
            }
            else
            if (bCaseIsInGunFaceing(Functions.Plus(VCA), nCase))
            {
                return TurretDirection.Plus1;
            }
            else
            if (bCaseIsInGunFaceing(Functions.Minus(Functions.Minus(VCA)), nCase))
            {
                return TurretDirection.Minus2;
            }
            else
            if (bCaseIsInGunFaceing(Functions.Plus(Functions.Plus(VCA)), nCase))
            {
                return TurretDirection.Plus2;
            }
            else
            if (bCaseIsInGunFaceing(Functions.Plus(Functions.Plus(Functions.Plus(VCA))), nCase))
            {
                return TurretDirection.Plus3;
            }

            return TurretDirection.Zero;
        }

        //--------------------------------------------------

        public static int ReverseCase(int nCase)
        {
            // Opposite direction case: 1 to 12 add 12 and 13 to 24 subtract 12, so 6 and 18 swap
            // and 12 and 24 swap; 0 stays 0.
            if (nCase == 0)
            {
                return 0;
            }
            else
            if (nCase <= 12)
            {
                return nCase + 12;
            }
            return nCase - 12;
        }

        //--------------------------------------------------

        public static VehicleDirection CaseToVehicleDirection(int nCase, ref VehicleDirection secundaryDirection)
        {
            // Maps a direction case to one facing, testing the ranges in the order NO 4-8, O 8-12,
            // SO 12-16, SW 16-20, W 20-24, and NW 24 or 1-4. On a boundary case the first matching
            // range wins and the neighbouring facing is returned through secundaryDirection: case
            // 8 gives NO with secondary O, and case 24 gives W with secondary NW. Cases 0 and -1
            // return undefined.
            secundaryDirection = VehicleDirection.undefined;

            if (nCase >= 4 && nCase <= 8)
            {
                if (nCase == 4)
                {
                    secundaryDirection = VehicleDirection.NW;
                }
                else if (nCase == 8)
                {
                    secundaryDirection = VehicleDirection.O;
                }
                return VehicleDirection.NO;
            }
            else
             if (nCase >= 8 && nCase <= 12)
            {
                if (nCase == 12)
                {
                    secundaryDirection = VehicleDirection.SO;
                }

                return VehicleDirection.O;
            }
            else
             if (nCase >= 12 && nCase <= 16)
            {
                if (nCase == 16)
                {
                    secundaryDirection = VehicleDirection.SW;
                }

                return VehicleDirection.SO;
            }
            else
             if (nCase >= 16 && nCase <= 20)
            {
                if (nCase == 20)
                {
                    secundaryDirection = VehicleDirection.W;
                }

                return VehicleDirection.SW;
            }
            else
             if (nCase >= 20 && nCase <= 24)
            {
                if (nCase == 24)
                {
                    secundaryDirection = VehicleDirection.NW;
                }
                return VehicleDirection.W;
            }
            else if (nCase == 24 || (nCase >= 1 && nCase <= 4))
            {
                return VehicleDirection.NW;
            }

            return VehicleDirection.undefined;
        }

        //--------------------------------------------------

        public static bool bHexIsInFacing(Hex a, Hex b, VehicleDirection nDir, Counter c)
        {
            // The unit's own hex always counts as inside the facing, and the hex directly above it
            // never does.
            if (a == b)
            {
                return true;
            }

            if (b == a.hUp)
            {
                return false;
            }

            int nCase = 0;
            // Direction case of b as seen from a; c is only used to name the unit in the error
            // log.
            nCase = getCase(a, b);

            if (nCase == 0)
            {
                Debug.LogError("bCaseIsInFaceing() nCase=0 :" + nDir + " " + a.sName + " " + b.sName + c.sDebugName);
                return false;
            }

            // Each facing covers a span of four cases with both ends included, so a hex lying
            // exactly on a boundary line, such as case 8, is inside two neighbouring facings at
            // once.
            switch (nDir)
            {
                case VehicleDirection.NO:
                    {
                        return (nCase >= 4 && nCase <= 8);
                    }

                case VehicleDirection.O:
                    {
                        return (nCase >= 8 && nCase <= 12);
                    }

                case VehicleDirection.SO:
                    {
                        return (nCase >= 12 && nCase <= 16);
                    }

                case VehicleDirection.SW:
                    {
                        return (nCase >= 16 && nCase <= 20);
                    }

                case VehicleDirection.W:
                    {
                        return (nCase >= 20 && nCase <= 24);
                    }
                case VehicleDirection.NW:
                    {
                        return (nCase == 24 || nCase >= 1 && nCase <= 4);
                    }
                default:
                    {
                        Debug.LogError("bCaseIsInFaceing() ! 1-6 :" + nDir);
                        return false;
                    }
            }
        }

        //--------------------------------------------------

        public static bool bCaseIsInGunFaceing(VehicleDirection nDir, int nCase)
        {
            // Same facing spans as bHexIsInFacing, testing a case that is already known; case 0
            // logs an error and returns false.
            if (nCase == 0)
            {
                Debug.LogError("bCaseIsInFaceing() nCase=0 :" + nDir);
                return false;
            }

            switch (nDir)
            {
                case VehicleDirection.NO:
                    {
                        return (nCase >= 4 && nCase <= 8);
                    }

                case VehicleDirection.O:
                    {
                        return (nCase >= 8 && nCase <= 12);
                    }

                case VehicleDirection.SO:
                    {
                        return (nCase >= 12 && nCase <= 16);
                    }

                case VehicleDirection.SW:
                    {
                        return (nCase >= 16 && nCase <= 20);
                    }

                case VehicleDirection.W:
                    {
                        return (nCase >= 20 && nCase <= 24);
                    }
                case VehicleDirection.NW:
                    {
                        return (nCase == 24 || nCase >= 1 && nCase <= 4);
                    }
                default:
                    {
                        Debug.LogError("bCaseIsInFaceing() ! 1-6 :" + nDir);
                        return false;
                    }
            }
        }

        //--------------------------------
        // This method is used to check if a tank can be targerted, so it has different values.
        public static bool bCaseIsInFrontFaceing(VehicleDirection nDir, int nCase)
        {
            if (nCase == 0)
            {
                Debug.LogError("bCaseIsInFaceing() nCase=0 :" + nDir);
                return false;
            }

            // Front arc nine cases wide, centred on the middle case of the facing: NO 2 to 10
            // around 6, O 6 to 14 around 10, and W and NW wrapping past 24, e.g. W covers 18 to 24
            // and 1 to 2. Case 0 logs and returns false.
            switch (nDir)
            {
                case VehicleDirection.NO:
                    {
                        return (nCase >= 2 && nCase <= 10);
                    }

                case VehicleDirection.O:
                    {
                        return (nCase >= 6 && nCase <= 14);
                    }

                case VehicleDirection.SO:
                    {
                        return (nCase >= 10 && nCase <= 18);
                    }

                case VehicleDirection.SW:
                    {
                        return (nCase >= 14 && nCase <= 22);
                    }

                case VehicleDirection.W:
                    {
                        return ((nCase <= 2 || nCase >= 18));
                    }
                case VehicleDirection.NW:
                    {
                        return ((nCase >= 22 || nCase <= 6));
                    }
                default:
                    {
                        Debug.LogError("bCaseIsInFaceing() ! 1-6 :" + nDir);
                        return false;
                    }
            }
        }
        //--------------------------------

        public static bool bCaseIsInRearFacing(VehicleDirection nDir, int nCase)
        {
            if (nCase == 0)
            {
                Debug.LogError("bCaseIsInFaceing() nCase=0 :" + nDir);
                return false;
            }

            // Rear arc seven cases wide, centred on the case opposite the facing's middle, e.g. NO
            // 15 to 21 around 18. Together with the nine-case front arc this leaves four cases on
            // each flank: for NO those are 11 to 14 and 22 to 1.
            switch (nDir)
            {
                case VehicleDirection.NO:
                    {
                        return (nCase >= 15 && nCase <= 21);
                    }

                case VehicleDirection.O:
                    {
                        return ((nCase == 1 || nCase >= 19));
                    }

                case VehicleDirection.SO:
                    {
                        return ((nCase >= 23 || nCase <= 5));
                    }

                case VehicleDirection.SW:
                    {
                        return (nCase >= 3 && nCase <= 9);
                    }

                case VehicleDirection.W:
                    {
                        return (nCase >= 7 && nCase <= 13);
                    }
                case VehicleDirection.NW:
                    {
                        return (nCase >= 11 && nCase <= 17);
                    }
                default:
                    {
                        Debug.LogError("bCaseIsInFaceing() ! 1-6 :" + nDir);
                        return false;
                    }
            }
        }

        //--------------------------------------------------

        public static VehicleDirection GetVehicleDirection(Hex aFrom, Hex bTo)
        {
            // A missing hex gives undefined rather than an exception.
            if (aFrom == null || bTo == null)
            {
                return VehicleDirection.undefined;
            }

            int nCase = getCase(aFrom, bTo);

            VehicleDirection dResult = VehicleDirection.undefined;

            // The secondary facing is thrown away, so a boundary case always gives the first
            // facing in the test order, e.g. case 8 gives NO; null hexes and the same hex give
            // undefined.
            return CaseToVehicleDirection(nCase, ref dResult);
        }

        //--------------------------------------------------

        enum CaseSector
        {
            /// <summary>
            /// Quadrant of the target relative to the start, decided by whether S and Z grow or
            /// shrink; the quadrant selects which four direction cases are possible and which
            /// formula finds the reference hexes.
            /// </summary>
            area1 = 1,
            area2 = 2,
            area3 = 3,
            area4 = 4,
        }

        //--------------------------------------------------

        public static int getCase(Hex a, Hex b)
        {
            // Returns the direction of b seen from a as one of 24 cases, 0 for the same hex. Same
            // S gives 12 when Z grows and 24 when it shrinks; same Z with the same column parity
            // gives 6 or 18. Otherwise the parity of the start column matters: (0,0) to (1,0)
            // gives case 4, but (1,0) to (2,0) gives case 8.
            float s1 = a.S;
            float z1 = a.Z;
            float s2 = b.S;
            float z2 = b.Z;

            // on the same spot. no direction can be calculated
            if (s1 == s2 && z1 == z2)
            {
                return 0;
            }

            //special case same z
            if (s1 == s2)
            {
                if (z1 < z2)
                {
                    return 12;
                }
                else
                {
                    return 24;
                }
            }

            // special case same offset from z 
            if (z1 == z2)
            {
                if (((s1 % 2 == 0) && (s2 % 2 == 0)) ||
                ((s1 % 2 != 0) && (s2 % 2 != 0))
                )
                {
                    // both even or both odd.
                    if (s1 < s2)
                    {
                        return 6;
                    }
                    else
                    {
                        return 18;
                    }
                }
            }

            //----------------------------
            // find the point in the same row of the second point

            bool bEvenS1 = false;
            // Column parity decides which quadrant rows count as the same row, since the code
            // treats odd and even columns as offset by half a row.
            if (s1 % 2 == 0)
            {
                bEvenS1 = true;
            }

            bool bEvenS2 = false;
            if (s2 % 2 == 0)
            {
                bEvenS2 = true;
            }

            CaseSector cS = CaseSector.area1; // 1,2,3,4
            if (bEvenS1)
            {
                if (s1 < s2 && z1 >= z2) { cS = CaseSector.area1; }
                else if (s1 < s2 && z1 < z2) { cS = CaseSector.area2; }
                else if (s1 > s2 && z1 < z2) { cS = CaseSector.area3; }
                else if (s1 > s2 && z1 >= z2) { cS = CaseSector.area4; }
            }
            else
            {
                if (s1 < s2 && z1 > z2) { cS = CaseSector.area1; }
                else if (s1 < s2 && z1 <= z2) { cS = CaseSector.area2; }
                else if (s1 > s2 && z1 <= z2) { cS = CaseSector.area3; }
                else if (s1 > s2 && z1 > z2) { cS = CaseSector.area4; }
            }

            // Half-row correction between columns of different parity: an even start and odd
            // target use -0.5, the opposite pair +0.5.
            double dHalfDiff = 0;
            if (bEvenS1 && !bEvenS2)
            {
                dHalfDiff = -0.5;
            }
            else
            if (!bEvenS1 && bEvenS2)
            {
                dHalfDiff = 0.5;
            }

            double toEndS = s1;
            double toEndZ = z1;
            double toEndL = 0;

            double toStartS = s1;
            double toStartZ = z1;
            double toStartL = 0;

            double distanceEndToStart = 0;

            // Computes two reference points: one in the start column and one in the start row,
            // each reached from b along a hex diagonal. The comparison of b's distances to them
            // below places b between the column axis and the row axis.
            switch (cS)
            {
                case CaseSector.area1:
                case CaseSector.area3:
                    {
                        // same constant in area one area3
                        toEndZ = (s1 / 2.0) + z2 - (s2 / 2.0) + dHalfDiff;

                        toStartS = (z1 - z2 + s2 / 2.0 - dHalfDiff) * 2;

                        break;
                    }

                case CaseSector.area2:
                case CaseSector.area4:
                    {
                        toEndZ = (-s1 / 2.0) + z2 + (s2 / 2.0) + dHalfDiff;

                        toStartS = (-z1 + z2 + s2 / 2.0 + dHalfDiff) * 2;

                        break;
                    }
            }

            // The (int) casts truncate half values toward zero, so 2.5 becomes 2 and -0.5 becomes
            // 0. Example: a (0,0) to b (1,0) gives reference hexes (0,-1) and (2,0) with distance
            // 2 between them, and b is 1 from each.
            distanceEndToStart = hexDistance((int)toEndS, (int)toEndZ, (int)toStartS, (int)toStartZ);
            toEndL = hexDistance((int)toEndS, (int)toEndZ, (int)s2, (int)z2);
            toStartL = hexDistance((int)toStartS, (int)toStartZ, (int)s2, (int)z2);

            switch (cS)
            {
                // Equal distances to both references put b on the diagonal, giving the sector's
                // middle case 4. Nearer the row reference gives 5. Otherwise the distance to the
                // column reference, measured against a quarter of the reference spread, chooses 1,
                // 2 or 3.
                case CaseSector.area1:
                    {
                        if (toStartL == toEndL)
                        {
                            return 4;
                        }
                        else
                        if (toStartL < toEndL)
                        {
                            return 5;
                        }
                        else
                        if (toEndL < (distanceEndToStart / 4))
                        {
                            return 1;
                        }
                        else
                        if (((distanceEndToStart % 4) == 0) && ((distanceEndToStart / 4) == toEndL))
                        {
                            return 2;
                        }

                        return 3;
                    }

                case CaseSector.area2:
                    {
                        if (toStartL == toEndL)
                        {
                            return 8;
                        }
                        else
                        if (toStartL < toEndL)
                        {
                            return 7;
                        }
                        else
                        if (toEndL < (distanceEndToStart / 4))
                        {
                            return 11;
                        }
                        else
                        if (((distanceEndToStart % 4) == 0) && ((distanceEndToStart / 4) == toEndL))
                        {
                            return 10;
                        }

                        return 9;
                    }

                case CaseSector.area3:
                    {
                        if (toStartL == toEndL)
                        {
                            return 16;
                        }
                        else
                        if (toStartL < toEndL)
                        {
                            return 17;
                        }
                        else
                        if (toEndL < (distanceEndToStart / 4))
                        {
                            return 13;
                        }
                        else
                        if (((distanceEndToStart % 4) == 0) && ((distanceEndToStart / 4) == toEndL))
                        {
                            return 14;
                        }

                        return 15;
                    }

                case CaseSector.area4:
                    {
                        if (toStartL == toEndL)
                        {
                            return 20;
                        }
                        else
                        if (toStartL < toEndL)
                        {
                            return 19;
                        }
                        else
                        if (toEndL < (distanceEndToStart / 4))
                        {
                            return 23;
                        }
                        else
                        if (((distanceEndToStart % 4) == 0) && ((distanceEndToStart / 4) == toEndL))
                        {
                            return 22;
                        }

                        return 21;
                    }
            }

            // Only reached if no quadrant matched; the facing helpers treat -1 as outside every
            // range.
            return (-1);
        }

        //--------------------------------------------------

        public static int get24Case(double s1, double z1, double s2, double z2)
        {
            // on the same spot. no direction can be calculated
            if (s1 == s2 && z1 == z2)
            {
                // Same algorithm as getCase on raw double coordinates, so it can be called without
                // Hex objects; non-integer inputs reach the same (int) truncation before distances
                // are measured.
                return 0;
            }

            //special case same z
            if (s1 == s2)
            {
                if (z1 < z2)
                {
                    return 12;
                }
                else
                {
                    return 24;
                }
            }

            // special case same offset from z 
            if (z1 == z2)
            {
                if (((s1 % 2 == 0) && (s2 % 2 == 0)) ||
                ((s1 % 2 != 0) && (s2 % 2 != 0))
                )
                {
                    // both even or both odd.
                    if (s1 < s2)
                    {
                        return 6;
                    }
                    else
                    {
                        return 18;
                    }
                }
            }

            //----------------------------
            // find the point in the same row of the second point

            bool bEvenS1 = false;
            if (s1 % 2 == 0)
            {
                bEvenS1 = true;
            }

            bool bEvenS2 = false;
            if (s2 % 2 == 0)
            {
                bEvenS2 = true;
            }

            CaseSector cS = CaseSector.area1; // 1,2,3,4
            if (bEvenS1)
            {
                if (s1 < s2 && z1 >= z2) { cS = CaseSector.area1; }
                else if (s1 < s2 && z1 < z2) { cS = CaseSector.area2; }
                else if (s1 > s2 && z1 < z2) { cS = CaseSector.area3; }
                else if (s1 > s2 && z1 >= z2) { cS = CaseSector.area4; }
            }
            else
            {
                if (s1 < s2 && z1 > z2) { cS = CaseSector.area1; }
                else if (s1 < s2 && z1 <= z2) { cS = CaseSector.area2; }
                else if (s1 > s2 && z1 <= z2) { cS = CaseSector.area3; }
                else if (s1 > s2 && z1 > z2) { cS = CaseSector.area4; }
            }

            double dHalfDiff = 0;
            if (bEvenS1 && !bEvenS2)
            {
                dHalfDiff = -0.5;
            }
            else
            if (!bEvenS1 && bEvenS2)
            {
                dHalfDiff = 0.5;
            }

            double toEndS = s1;
            double toEndZ = z1;
            double toEndL = 0;

            double toStartS = s1;
            double toStartZ = z1;
            double toStartL = 0;

            double distanceEndToStart = 0;

            switch (cS)
            {
                case CaseSector.area1:
                case CaseSector.area3:
                    {
                        // same constant in area one area3
                        toEndZ = (s1 / 2.0) + z2 - (s2 / 2.0) + dHalfDiff;

                        toStartS = (z1 - z2 + s2 / 2.0 - dHalfDiff) * 2;

                        break;
                    }

                case CaseSector.area2:
                case CaseSector.area4:
                    {
                        toEndZ = (-s1 / 2.0) + z2 + (s2 / 2.0) + dHalfDiff;

                        toStartS = (-z1 + z2 + s2 / 2.0 + dHalfDiff) * 2;

                        break;
                    }
            }

            distanceEndToStart = hexDistance((int)toEndS, (int)toEndZ, (int)toStartS, (int)toStartZ);
            toEndL = hexDistance((int)toEndS, (int)toEndZ, (int)s2, (int)z2);
            toStartL = hexDistance((int)toStartS, (int)toStartZ, (int)s2, (int)z2);

            switch (cS)
            {
                case CaseSector.area1:
                    {
                        if (toStartL == toEndL)
                        {
                            return 4;
                        }
                        else
                        if (toStartL < toEndL)
                        {
                            return 5;
                        }
                        else
                        if (toEndL < (distanceEndToStart / 4))
                        {
                            return 1;
                        }
                        else
                        if (((distanceEndToStart % 4) == 0) && ((distanceEndToStart / 4) == toEndL))
                        {
                            return 2;
                        }

                        return 3;
                    }

                case CaseSector.area2:
                    {
                        if (toStartL == toEndL)
                        {
                            return 8;
                        }
                        else
                        if (toStartL < toEndL)
                        {
                            return 7;
                        }
                        else
                        if (toEndL < (distanceEndToStart / 4))
                        {
                            return 11;
                        }
                        else
                        if (((distanceEndToStart % 4) == 0) && ((distanceEndToStart / 4) == toEndL))
                        {
                            return 10;
                        }

                        return 9;
                    }

                case CaseSector.area3:
                    {
                        if (toStartL == toEndL)
                        {
                            return 16;
                        }
                        else
                        if (toStartL < toEndL)
                        {
                            return 17;
                        }
                        else
                        if (toEndL < (distanceEndToStart / 4))
                        {
                            return 13;
                        }
                        else
                        if (((distanceEndToStart % 4) == 0) && ((distanceEndToStart / 4) == toEndL))
                        {
                            return 14;
                        }

                        return 15;
                    }

                case CaseSector.area4:
                    {
                        if (toStartL == toEndL)
                        {
                            return 20;
                        }
                        else
                        if (toStartL < toEndL)
                        {
                            return 19;
                        }
                        else
                        if (toEndL < (distanceEndToStart / 4))
                        {
                            return 23;
                        }
                        else
                        if (((distanceEndToStart % 4) == 0) && ((distanceEndToStart / 4) == toEndL))
                        {
                            return 22;
                        }

                        return 21;
                    }
            }

            return (-1);
        }

        //---------------------------------------------------------

        public static VehicleDirection Minus(VehicleDirection nDir)
        {
            // One step counter-wise through the cycle NO, O, SO, SW, W, NW: NO goes to NW. An
            // undefined or unknown value stays undefined, so chains of Minus and Plus never
            // produce a real facing from it.
            switch (nDir)
            {
                case VehicleDirection.NO:
                    {
                        return VehicleDirection.NW;
                    }

                case VehicleDirection.O:
                    {
                        return VehicleDirection.NO;
                    }

                case VehicleDirection.SO:
                    {
                        return VehicleDirection.O;
                    }

                case VehicleDirection.SW:
                    {
                        return VehicleDirection.SO;
                    }

                case VehicleDirection.W:
                    {
                        return VehicleDirection.SW;
                    }
                case VehicleDirection.NW:
                    {
                        return VehicleDirection.W;
                    }
                default:
                    {
                        return VehicleDirection.undefined;
                    }
            }
        }

        //---------------------------------------------------------

        public static VehicleDirection Plus(VehicleDirection nDir)
        {
            // One step forward through the same cycle: NW wraps to NO; undefined or unknown values
            // return undefined.
            switch (nDir)
            {
                case VehicleDirection.NO:
                    {
                        return VehicleDirection.O;
                    }

                case VehicleDirection.O:
                    {
                        return VehicleDirection.SO;
                    }

                case VehicleDirection.SO:
                    {
                        return VehicleDirection.SW;
                    }

                case VehicleDirection.SW:
                    {
                        return VehicleDirection.W;
                    }

                case VehicleDirection.W:
                    {
                        return VehicleDirection.NW;
                    }
                case VehicleDirection.NW:
                    {
                        return VehicleDirection.NO;
                    }
                default:
                    {
                        return VehicleDirection.undefined;
                    }
            }
        }

        //-------------------------------------------------

        /// <summary>
        /// Returns a 3d point on a line between the specified start and end points.
        /// </summary>
        /// <param name="start">The first 3d point</param>
        /// <param name="end">The second 3d point</param>
        /// <param name="x">A point between (start&lt;-&gt;end)</param>
        /// <returns>Return the calculated point</returns>
        private static Vector3 getPointOnLine(Vector3 start, Vector3 end, double x)
        {
            // Simple linear interpolation between two points.
            return Vector3.Lerp(start, end, (float)x / Vector3.Distance(start, end));
        }

        //-------------------------------------------------

        /// <summary>
        /// Returns a 3d point on a line between the specified start and end points using the absolute distance.
        /// </summary>
        /// <param name="A">First 3d point (origin point)</param>
        /// <param name="B">Second 3d point</param>
        /// <param name="x">Absolute distance from starting point</param>
        /// <returns>Return the calculated point</returns>
        public static Vector3 LerpByDistance(Vector3 A, Vector3 B, double x)
        {
            // Point at distance x from A toward B; x is not clamped, so a value beyond the length
            // of AB passes B and a negative one lies behind A. If A equals B, the normalised
            // direction is zero and A is returned.
            Vector3 P = (float)x * Vector3.Normalize(B - A) + A;
            return P;
        }

        //-------------------------------------------------

        /// <summary>
        /// Returns a 3d point on a line between the specified start and end points at the specified distance in the start-&gt;end direction.
        /// </summary>
        /// <param name="Start">The first 3d point</param>
        /// <param name="End">The second 3d point</param>
        /// <param name="distance">The absolute distance from the start point</param>
        /// <returns>Return the calculated point</returns>
        public static Vector3 PointInDistanceToTarget(Vector3 Start, Vector3 End, float distance)
        {
            // Interpolates from End toward Start, so the result lies the given distance from End:
            // Start (0,0,0), End (10,0,0) and distance 2 give (8,0,0). Lerp clamps its factor to
            // 0..1, so distances longer than the segment stop at Start.
            return Vector3.Lerp(End, Start, distance / Vector3.Distance(Start, End));
        }

        //-------------------------------------------------
        /// <summary>
        /// Calculate the center between two points
        /// </summary>
        /// <param name="p1">start point</param>
        /// <param name="p2">end point</param>
        /// <returns></returns>
        public static Vector3 CenterVector3(Vector3 p1, Vector3 p2, float height)
        {
            // Midpoint in the XZ plane with the height replaced by the given value; each
            // coordinate is halved before adding.
            return new Vector3((p1.x / 2 + p2.x / 2), height, (p1.z / 2 + p2.z / 2));
        }

        public static Vector3 CenterVector3(Vector3 p1, Vector3 p2)
        {
            // Full 3D midpoint of the two points.
            return new Vector3((p1.x / 2 + p2.x / 2), (p1.y / 2 + p2.y / 2), (p1.z / 2 + p2.z / 2));
        }

        //-------------------------------------------------

        public static int getNationalFlagSymbolsNumber(Counter c)
        {
            // Chooses a symbol number that callers add to FireSymbolFlagStart, checked in a fixed
            // priority: living neutral counters, concealed enemies, vehicles by type, single-man
            // counters, squads and half-squads. Each group lists Russian, German and American on
            // consecutive numbers, e.g. 66, 67, 68; any other nationality, or a case that matches
            // nothing, keeps 0.
            Nationality nat = c.m_Nationality;

            int nSym = 0;

            // Living neutral counters get one fixed symbol before nationality is looked at; a
            // neutral counter that is KIA falls through to the normal checks.
            if (c.Fraction == Fraction.Neutral && !c.bIsKIAed)    // Hide
            {
                nSym = 122;
                return nSym;
            }

            // Concealed enemies show only a nationality symbol, so their unit type is not revealed
            // by the flag.
            if (c.bIsEnemy && c.bConcealed)
            {
                switch (nat)
                {
                    case Nationality.Russian:
                        {
                            nSym = 42;
                            break;
                        }
                    case Nationality.German:
                        {
                            nSym = 43;
                            break;
                        }
                    case Nationality.American:
                        {
                            nSym = 44;
                            break;
                        }
                }

                return nSym;
            }

            if (c.bIsVehicle)
            {
                switch (c.unitType)
                {
                    case UnitType.Tank:
                        {
                            // Tanks with passengers use their own three numbers instead of the
                            // plain tank numbers.
                            if (c.bHasLoadedPassengers)
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 133;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 134;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 135;
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 18;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 19;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 20;
                                            break;
                                        }
                                }
                            }
                        }
                        break;

                    case UnitType.HalfTrack:
                        {
                            // Half-tracks with passengers are split again by armour, giving three
                            // sets for half-tracks: loaded unarmoured, loaded armoured, and empty.
                            if (c.bHasLoadedPassengers)
                            {
                                if (c.bUnArmored)
                                {
                                    switch (nat)
                                    {
                                        case Nationality.Russian:
                                            {
                                                nSym = 119;
                                                break;
                                            }
                                        case Nationality.German:
                                            {
                                                nSym = 120;
                                                break;
                                            }
                                        case Nationality.American:
                                            {
                                                nSym = 121;
                                                break;
                                            }
                                    }
                                }
                                else
                                {
                                    switch (nat)
                                    {
                                        case Nationality.Russian:
                                            {
                                                nSym = 54;
                                                break;
                                            }
                                        case Nationality.German:
                                            {
                                                nSym = 55;
                                                break;
                                            }
                                        case Nationality.American:
                                            {
                                                nSym = 56;
                                                break;
                                            }
                                    }
                                }
                            }
                            else
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 27;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 28;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 29;
                                            break;
                                        }
                                }
                            }
                        }
                        break;

                    case UnitType.ArmoredCar:
                        {
                            switch (nat)
                            {
                                case Nationality.Russian:
                                    {
                                        nSym = 24;
                                        break;
                                    }
                                case Nationality.German:
                                    {
                                        nSym = 25;
                                        break;
                                    }
                                case Nationality.American:
                                    {
                                        // Only American armoured cars have a separate symbol for
                                        // carrying passengers.
                                        if (c.bHasLoadedPassengers)
                                        {
                                            nSym = 118;
                                        }
                                        else
                                        {
                                            nSym = 26;
                                        }
                                        break;
                                    }
                            }
                        }
                        break;

                    case UnitType.AssaultGun:
                        {
                            if (c.bHasLoadedPassengers)
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 136;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 137;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 138;
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 21;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 22;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 23;
                                            break;
                                        }
                                }
                            }
                        }
                        break;

                    case UnitType.Truck:
                        {
                            // Trucks are split by the military type of their vehicle data: AA has
                            // one set, Car is split by passengers, and every other truck type is
                            // split by passengers as well.
                            if (c.pTank.vehicleValuesInput.militaryType == MilitaryType.AA)
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 45;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 46;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 47;
                                            break;
                                        }
                                }
                            }
                            else
                            if (c.pTank.vehicleValuesInput.militaryType == MilitaryType.Car)
                            {
                                if (c.pTank.bHasLoadedPassengers)
                                {
                                    switch (nat)
                                    {
                                        case Nationality.Russian:
                                            {
                                                nSym = 51;
                                                break;
                                            }
                                        case Nationality.German:
                                            {
                                                nSym = 52;
                                                break;
                                            }
                                        case Nationality.American:
                                            {
                                                nSym = 53;
                                                break;
                                            }
                                    }
                                }
                                else
                                {
                                    switch (nat)
                                    {
                                        case Nationality.Russian:
                                            {
                                                nSym = 48;
                                                break;
                                            }
                                        case Nationality.German:
                                            {
                                                nSym = 49;
                                                break;
                                            }
                                        case Nationality.American:
                                            {
                                                nSym = 50;
                                                break;
                                            }
                                    }
                                }
                            }
                            else
                            {
                                if (c.pTank.bHasLoadedPassengers)
                                {
                                    switch (nat)
                                    {
                                        case Nationality.Russian:
                                            {
                                                nSym = 57;
                                                break;
                                            }
                                        case Nationality.German:
                                            {
                                                nSym = 58;
                                                break;
                                            }
                                        case Nationality.American:
                                            {
                                                nSym = 59;
                                                break;
                                            }
                                    }
                                }
                                else
                                {
                                    switch (nat)
                                    {
                                        case Nationality.Russian:
                                            {
                                                nSym = 33;
                                                break;
                                            }
                                        case Nationality.German:
                                            {
                                                nSym = 34;
                                                break;
                                            }
                                        case Nationality.American:
                                            {
                                                nSym = 35;
                                                break;
                                            }
                                    }
                                }
                            }
                        }
                        break;

                    case UnitType.Gun:
                        {
                            // Guns are split only into AA and all others; nationality picks the
                            // symbol inside each set.
                            if (c.pTank.vehicleValuesInput.militaryType == MilitaryType.AA)
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 36;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 37;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 38;
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 30;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 31;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 32;
                                            break;
                                        }
                                }
                            }
                        }
                        break;

                    case UnitType.LandingCraft:
                        {
                            // Landing craft are split by whether passengers are loaded.
                            if (c.pTank.bHasLoadedPassengers)
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 143;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 144;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 145;
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 140;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 141;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 142;
                                            break;
                                        }
                                }
                            }

                        }
                        break;

                }
            }
            else
            if (c.bIsSMC)
            {
                // Wounded single-man counters use the healthy symbol of the next lower leader
                // grade: wounded One uses the numbers of healthy Zero (3 to 5), wounded Two those
                // of healthy One, and wounded Zero shares the PlusOne symbols. Sniper and Hero
                // symbols are the same wounded or not.
                if (c.pInfantry.bIsWounded)
                {
                    switch (c.pInfantry.LeaderType)
                    {
                        case LeaderType.PlusOne:
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 15;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 16;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 17;
                                            break;
                                        }
                                }
                            }
                            break;

                        case LeaderType.Zero:
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 15;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 16;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 17;
                                            break;
                                        }
                                }
                            }
                            break;

                        case LeaderType.One:
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 3;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 4;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 5;
                                            break;
                                        }
                                }
                            }
                            break;

                        case LeaderType.Two:
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 6;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 7;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 8;
                                            break;
                                        }
                                }
                            }
                            break;

                        case LeaderType.Three:
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 9;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 10;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 11;
                                            break;
                                        }
                                }
                            }
                            break;

                        case LeaderType.Sniper:
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 0;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 1;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 2;
                                            break;
                                        }
                                }
                            }
                            break;

                        case LeaderType.Hero:
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 63;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 64;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 65;
                                            break;
                                        }
                                }
                            }
                            break;
                    }
                }
                else
                {
                    switch (c.pInfantry.LeaderType)
                    {
                        case LeaderType.PlusOne:
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 15;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 16;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 17;
                                            break;
                                        }
                                }
                            }
                            break;

                        case LeaderType.Zero:
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 3;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 4;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 5;
                                            break;
                                        }
                                }
                            }
                            break;

                        case LeaderType.One:
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 6;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 7;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 8;
                                            break;
                                        }
                                }
                            }
                            break;

                        case LeaderType.Two:
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 9;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 10;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 11;
                                            break;
                                        }
                                }
                            }
                            break;

                        case LeaderType.Three:
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 12;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 13;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 14;
                                            break;
                                        }
                                }
                            }
                            break;

                        case LeaderType.Sniper:
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 0;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 1;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 2;
                                            break;
                                        }
                                }
                            }
                            break;

                        case LeaderType.Hero:
                            {
                                switch (nat)
                                {
                                    case Nationality.Russian:
                                        {
                                            nSym = 63;
                                            break;
                                        }
                                    case Nationality.German:
                                        {
                                            nSym = 64;
                                            break;
                                        }
                                    case Nationality.American:
                                        {
                                            nSym = 65;
                                            break;
                                        }
                                }
                            }
                            break;
                    }
                }
            }
            else
            if (c.bIsSquad)
            {
                // Squad symbols by quality; Specialist has no squad entry and so stays 0, while
                // half-squads do have one.
                switch (c.pInfantry.InfantryQuality)
                {
                    case InfantryQuality.FirstLine:
                        {
                            switch (nat)
                            {
                                case Nationality.Russian:
                                    {
                                        nSym = 66;
                                        break;
                                    }
                                case Nationality.German:
                                    {
                                        nSym = 67;
                                        break;
                                    }
                                case Nationality.American:
                                    {
                                        nSym = 68;
                                        break;
                                    }
                            }
                        }
                        break;

                    case InfantryQuality.FirstLine_Square:
                        {
                            switch (nat)
                            {
                                case Nationality.Russian:
                                    {
                                        nSym = 69;
                                        break;
                                    }
                                case Nationality.German:
                                    {
                                        nSym = 70;
                                        break;
                                    }
                                case Nationality.American:
                                    {
                                        nSym = 71;
                                        break;
                                    }
                            }
                        }
                        break;

                    case InfantryQuality.SecondLine:
                        {
                            switch (nat)
                            {
                                case Nationality.Russian:
                                    {
                                        nSym = 72;
                                        break;
                                    }
                                case Nationality.German:
                                    {
                                        nSym = 73;
                                        break;
                                    }
                                case Nationality.American:
                                    {
                                        nSym = 74;
                                        break;
                                    }
                            }
                        }
                        break;

                    case InfantryQuality.Conscripts:
                        {
                            switch (nat)
                            {
                                case Nationality.Russian:
                                    {
                                        nSym = 75;
                                        break;
                                    }
                                case Nationality.German:
                                    {
                                        nSym = 76;
                                        break;
                                    }
                                case Nationality.American:
                                    {
                                        nSym = 77;
                                        break;
                                    }
                            }
                        }
                        break;

                    case InfantryQuality.Elite:
                        {
                            switch (nat)
                            {
                                case Nationality.Russian:
                                    {
                                        nSym = 78;
                                        break;
                                    }
                                case Nationality.German:
                                    {
                                        nSym = 79;
                                        break;
                                    }
                                case Nationality.American:
                                    {
                                        nSym = 80;
                                        break;
                                    }
                            }
                        }
                        break;
                    case InfantryQuality.Elite_Square:
                        {
                            switch (nat)
                            {
                                case Nationality.Russian:
                                    {
                                        nSym = 81;
                                        break;
                                    }
                                case Nationality.German:
                                    {
                                        nSym = 82;
                                        break;
                                    }
                                case Nationality.American:
                                    {
                                        nSym = 83;
                                        break;
                                    }
                            }
                        }
                        break;
                    case InfantryQuality.Green:
                        {
                            switch (nat)
                            {
                                case Nationality.Russian:
                                    {
                                        nSym = 84;
                                        break;
                                    }
                                case Nationality.German:
                                    {
                                        nSym = 85;
                                        break;
                                    }
                                case Nationality.American:
                                    {
                                        nSym = 86;
                                        break;
                                    }
                            }
                        }
                        break;

                    case InfantryQuality.Paratrooper:
                        {
                            switch (nat)
                            {
                                case Nationality.Russian:
                                    {
                                        nSym = 87;
                                        break;
                                    }
                                case Nationality.German:
                                    {
                                        nSym = 88;
                                        break;
                                    }
                                case Nationality.American:
                                    {
                                        nSym = 89;
                                        break;
                                    }
                            }
                        }
                        break;
                }
            }
            else
            if (c.bIsHalfSquad)
            {
                // Half-squad symbols by quality; the Specialist numbers 114 to 116 are the same
                // ones sGetCrewFlagSymbol uses for crews.
                switch (c.pInfantry.InfantryQuality)
                {
                    case InfantryQuality.FirstLine:
                        {
                            switch (nat)
                            {
                                case Nationality.Russian:
                                    {
                                        nSym = 90;
                                        break;
                                    }
                                case Nationality.German:
                                    {
                                        nSym = 91;
                                        break;
                                    }
                                case Nationality.American:
                                    {
                                        nSym = 92;
                                        break;
                                    }
                            }
                        }
                        break;

                    case InfantryQuality.FirstLine_Square:
                        {
                            switch (nat)
                            {
                                case Nationality.Russian:
                                    {
                                        nSym = 93;
                                        break;
                                    }
                                case Nationality.German:
                                    {
                                        nSym = 94;
                                        break;
                                    }
                                case Nationality.American:
                                    {
                                        nSym = 95;
                                        break;
                                    }
                            }
                        }
                        break;

                    case InfantryQuality.SecondLine:
                        {
                            switch (nat)
                            {
                                case Nationality.Russian:
                                    {
                                        nSym = 96;
                                        break;
                                    }
                                case Nationality.German:
                                    {
                                        nSym = 97;
                                        break;
                                    }
                                case Nationality.American:
                                    {
                                        nSym = 98;
                                        break;
                                    }
                            }
                        }
                        break;

                    case InfantryQuality.Conscripts:
                        {
                            switch (nat)
                            {
                                case Nationality.Russian:
                                    {
                                        nSym = 99;
                                        break;
                                    }
                                case Nationality.German:
                                    {
                                        nSym = 100;
                                        break;
                                    }
                                case Nationality.American:
                                    {
                                        nSym = 101;
                                        break;
                                    }
                            }
                        }
                        break;

                    case InfantryQuality.Elite:
                        {
                            switch (nat)
                            {
                                case Nationality.Russian:
                                    {
                                        nSym = 102;
                                        break;
                                    }
                                case Nationality.German:
                                    {
                                        nSym = 103;
                                        break;
                                    }
                                case Nationality.American:
                                    {
                                        nSym = 104;
                                        break;
                                    }
                            }
                        }
                        break;
                    case InfantryQuality.Elite_Square:
                        {
                            switch (nat)
                            {
                                case Nationality.Russian:
                                    {
                                        nSym = 105;
                                        break;
                                    }
                                case Nationality.German:
                                    {
                                        nSym = 106;
                                        break;
                                    }
                                case Nationality.American:
                                    {
                                        nSym = 107;
                                        break;
                                    }
                            }
                        }
                        break;
                    case InfantryQuality.Green:
                        {
                            switch (nat)
                            {
                                case Nationality.Russian:
                                    {
                                        nSym = 108;
                                        break;
                                    }
                                case Nationality.German:
                                    {
                                        nSym = 109;
                                        break;
                                    }
                                case Nationality.American:
                                    {
                                        nSym = 110;
                                        break;
                                    }
                            }
                        }
                        break;

                    case InfantryQuality.Paratrooper:
                        {
                            switch (nat)
                            {
                                case Nationality.Russian:
                                    {
                                        nSym = 111;
                                        break;
                                    }
                                case Nationality.German:
                                    {
                                        nSym = 112;
                                        break;
                                    }
                                case Nationality.American:
                                    {
                                        nSym = 113;
                                        break;
                                    }
                            }
                        }
                        break;

                    case InfantryQuality.Specialist:
                        {
                            switch (nat)
                            {
                                case Nationality.Russian:
                                    {
                                        nSym = 114;
                                        break;
                                    }
                                case Nationality.German:
                                    {
                                        nSym = 115;
                                        break;
                                    }
                                case Nationality.American:
                                    {
                                        nSym = 116;
                                        break;
                                    }
                            }
                        }
                        break;
                }
            }

            // 0 when no branch assigned a number, e.g. a British squad or a vehicle type not
            // listed.
            return nSym;
        }

        //-------------------------------------------------

        public static string GetNatinalMoralSymbols(Nationality nat, int nMoral)
        {
            // Builds a row of identical sprite tags for a morale value: above 6 one sprite is
            // repeated morale - 6 times, from 6 down one is repeated 7 - morale times. Example: 8
            // gives two symbols, 6 gives one, 4 gives three. Nationalities other than the three
            // listed get an empty sprite and so "".
            string sSpace = "";
            string sSym = "";
            int nSym = 0;

            if (nMoral > 6)
            {
                switch (nat)
                {
                    case Nationality.American:
                        {
                            nSym = 57;
                            sSym = "<sprite=" + nSym.ToString() + ">";
                            break;
                        }
                    case Nationality.Russian:
                        {
                            nSym = 56;
                            sSym = "<sprite=" + nSym.ToString() + ">";
                            break;
                        }

                    case Nationality.German:
                        {
                            nSym = 55;
                            sSym = "<sprite=" + nSym.ToString() + ">";
                            break;
                        }
                }

                for (int i = 7; i <= nMoral; i++)
                {
                    sSpace += sSym;
                }
            }
            else
            {
                switch (nat)
                {
                    case Nationality.American:
                        {
                            nSym = 58;
                            sSym = "<sprite=" + nSym.ToString() + ">";
                            break;
                        }
                    case Nationality.Russian:
                        {
                            nSym = 60;
                            sSym = "<sprite=" + nSym.ToString() + ">";
                            break;
                        }

                    case Nationality.German:
                        {
                            nSym = 59;
                            sSym = "<sprite=" + nSym.ToString() + ">";
                            break;
                        }
                }

                for (int i = 6; i >= nMoral; i--)
                {
                    sSpace += sSym;
                }
            }

            return sSpace;
        }

        //-------------------------------------------------

        public static string GetNatinalMoralSymbols_ForFlyer(Nationality nat, int nMoral)
        {
            // Same counting rule as GetNatinalMoralSymbols with other sprite indexes; every symbol
            // is followed by a negative space tag that pulls the next one 0.3 em closer.
            string sSpace = "";
            string sSym = "";
            string sSpacing = "<space=-0.3em>";
            int nSym = 0;

            if (nMoral > 6)
            {
                switch (nat)
                {
                    case Nationality.American:
                        {
                            nSym = 381;
                            sSym = "<sprite=" + nSym.ToString() + ">";
                            break;
                        }
                    case Nationality.Russian:
                        {
                            nSym = 380;
                            sSym = "<sprite=" + nSym.ToString() + ">";
                            break;
                        }

                    case Nationality.German:
                        {
                            nSym = 379;
                            sSym = "<sprite=" + nSym.ToString() + ">";
                            break;
                        }
                }

                for (int i = 7; i <= nMoral; i++)
                {
                    sSpace += sSym + sSpacing;
                }
            }
            else
            {
                switch (nat)
                {
                    case Nationality.American:
                        {
                            nSym = 383;
                            sSym = "<sprite=" + nSym.ToString() + ">";
                            break;
                        }
                    case Nationality.Russian:
                        {
                            nSym = 384;
                            sSym = "<sprite=" + nSym.ToString() + ">";
                            break;
                        }

                    case Nationality.German:
                        {
                            nSym = 382;
                            sSym = "<sprite=" + nSym.ToString() + ">";
                            break;
                        }
                }

                for (int i = 6; i >= nMoral; i--)
                {
                    sSpace += sSym + sSpacing;
                }
            }

            return sSpace;
        }

        //-------------------------------------------------

        public static string sGetEmptyFlag()
        {
            // Fixed sprite tag for a flag slot without a nationality.
            int nSym = 598;
            string sSym = "<sprite=" + nSym.ToString() + ">";

            return sSym;
        }

        //-------------------------------------------------

        public static string sGetWreckSymbol(pTank pTank)
        {
            // Wreck sprite chosen by the unit type of the tank's counter; a type not listed gives
            // index 0, which still produces a "<sprite=0>" tag.
            int nSym = 0;

            switch (pTank.theCounter.unitType)
            {
                case UnitType.Tank:
                    {
                        nSym = 152;
                        break;
                    }
                case UnitType.AssaultGun:
                    {
                        nSym = 153;
                        break;
                    }
                case UnitType.Truck:
                    {
                        nSym = 154;
                        break;
                    }
                case UnitType.HalfTrack:
                    {
                        nSym = 155;
                        break;
                    }
                case UnitType.ArmoredCar:
                    {
                        nSym = 156;
                        break;
                    }

                case UnitType.Gun:
                    {
                        nSym = 151;
                        break;
                    }

                case UnitType.LandingCraft:
                    {
                        nSym = 441;
                        break;
                    }
            }

            string sSym = "<sprite=" + nSym.ToString() + ">";

            return sSym;
        }

        //-------------------------------------------------

        public static string sGetRallySymbol(Counter c)
        {
            return "";
        }

        //-------------------------------------------------

        public static string sGetRallySymbolDark(Counter c)
        {
            return "";
        }

        //-------------------------------------------------

        public static string sGetMovmentTypeForPlayerHelp(MovementType movementType)
        {
            // Sprite tag per movement type; an unlisted type returns "".
            switch (movementType)
            {
                case MovementType.InfantryType:
                    {
                        return "<sprite=" + 349.ToString() + ">";
                    }
                case MovementType.TankType:
                    {
                        return "<sprite=" + 604.ToString() + ">";
                    }
                case MovementType.HalfTrackType:
                    {
                        return "<sprite=" + 607.ToString() + ">";
                    }
                case MovementType.ArmoredCarType:
                    {
                        return "<sprite=" + 606.ToString() + ">";
                    }
                case MovementType.TruckType:
                    {
                        return "<sprite=" + 608.ToString() + ">";
                    }
            }

            return "";
        }

        //-------------------------------------------------

        public static string sSMC_FireSymbol(Counter c, int nDRM)
        {
            // Leaders always return here, since the three branches cover negative, positive and
            // zero modifiers; a sniper only returns for a negative modifier, and otherwise falls
            // through to the hero check, which also needs a negative modifier.
            if (c == null)
            {
                return "";
            }

            if (c.bIsLeader)
            {
                if (nDRM < 0)
                {
                    return "<sprite=" + ((int)Types.FireSymbolType.LeaderStar).ToString() + ">";
                }
                else
                if (nDRM > 0)
                {
                    return "<sprite=" + ((int)Types.FireSymbolType.LeaderNegativStar).ToString() + ">";
                }
                else
                if (nDRM == 0)
                {
                    return "<sprite=" + ((int)Types.FireSymbolType.LeaderGreyStar).ToString() + ">";
                }
            }
            else
            if (c.bIsSniper)
            {
                if (nDRM < 0)
                {
                    return "<sprite=" + ((int)Types.FireSymbolType.SniperScope).ToString() + ">";
                }
            }

            if (c.bIsHero)
            {
                if (nDRM < 0)
                {
                    return "<sprite=" + ((int)Types.FireSymbolType.HeroSpate).ToString() + ">";
                }
            }

            return "";
        }

        /// <summary>
        /// Vehicles flagged as targets for bIsTuTarget use a sprite for their target size from -2
        /// to 2, with no flag offset; a size outside that range gives "&lt;sprite=0&gt;". Every
        /// other counter gets its national symbol plus FireSymbolFlagStart.
        /// </summary>
        public static string sGetFlagSymbol(Counter c)
        {
            if (c == null)
            {
                return "";
            }

            int nSym = 0;

            if (c.bIsVehicle)
            {
                if (c.pTank.bIsTuTarget)
                {
                    int nSize = c.pTank.vehicleValuesInput.nTargetSize;

                    switch (nSize)
                    {
                        case 2:
                            {
                                nSym = 303;
                                break;
                            }

                        case 1:
                            {
                                nSym = 304;
                                break;
                            }

                        case 0:
                            {
                                nSym = 305;
                                break;
                            }

                        case -1:
                            {
                                nSym = 306;
                                break;
                            }

                        case -2:
                            {
                                nSym = 307;
                                break;
                            }
                    }

                    return "<sprite=" + nSym.ToString() + ">";
                }
            }

            nSym = getNationalFlagSymbolsNumber(c);
            return "<sprite=" + (nSym + FireSymbolFlagStart).ToString() + ">";
        }

        //-------------------------------------------------

        public static string sGetCrewFlagSymbol(Counter cTarget)
        {
            // Concealed or missing targets return "" so no nationality is shown. Otherwise the
            // flag sprite is framed by left and right bracket sprites; the flag is 114 to 116 plus
            // 481, giving 595 to 597. Any other nationality gets no brackets and index 481.
            if (cTarget == null)
            {
                return "";
            }

            if (cTarget.bConcealed)
            {
                return "";
            }

            string sLeft = "";
            string sRight = "";

            switch (cTarget.m_Nationality)
            {
                case Nationality.Russian:
                    {
                        sLeft = "<sprite=" + ((int)Types.FireSymbolType.PRC_S_Left).ToString() + ">";
                        sRight = "<sprite=" + ((int)Types.FireSymbolType.PRC_S_Right).ToString() + ">";
                        break;
                    }
                case Nationality.German:
                    {
                        sLeft = "<sprite=" + ((int)Types.FireSymbolType.PRC_G_Left).ToString() + ">";
                        sRight = "<sprite=" + ((int)Types.FireSymbolType.PRC_G_Right).ToString() + ">";
                        break;
                    }
                case Nationality.American:
                    {
                        sLeft = "<sprite=" + ((int)Types.FireSymbolType.PRC_A_Left).ToString() + ">";
                        sRight = "<sprite=" + ((int)Types.FireSymbolType.PRC_A_Right).ToString() + ">";
                        break;
                    }
            }

            int nSym = 0;

            switch (cTarget.m_Nationality)
            {
                case Nationality.Russian:
                    {
                        nSym = 114;
                        break;
                    }
                case Nationality.German:
                    {
                        nSym = 115;
                        break;
                    }
                case Nationality.American:
                    {
                        nSym = 116;
                        break;
                    }
            }

            nSym += FireSymbolFlagStart;

            string sSym = sLeft + "<sprite=" + nSym.ToString() + ">" + sRight;

            return sSym;
        }

        //-------------------------------------------------

        public static string sGetPassengerFlagSymbol(Counter cPassenger)
        {
            // Frames the passenger's own flag tag with its nationality's bracket sprites; unlike
            // sGetCrewFlagSymbol there is no null or concealment check, so a null passenger
            // throws.
            string sLeft = "";
            string sRight = "";

            switch (cPassenger.m_Nationality)
            {
                case Nationality.Russian:
                    {
                        sLeft = "<sprite=" + ((int)Types.FireSymbolType.PRC_S_Left).ToString() + ">";
                        sRight = "<sprite=" + ((int)Types.FireSymbolType.PRC_S_Right).ToString() + ">";
                        break;
                    }
                case Nationality.German:
                    {
                        sLeft = "<sprite=" + ((int)Types.FireSymbolType.PRC_G_Left).ToString() + ">";
                        sRight = "<sprite=" + ((int)Types.FireSymbolType.PRC_G_Right).ToString() + ">";
                        break;
                    }
                case Nationality.American:
                    {
                        sLeft = "<sprite=" + ((int)Types.FireSymbolType.PRC_A_Left).ToString() + ">";
                        sRight = "<sprite=" + ((int)Types.FireSymbolType.PRC_A_Right).ToString() + ">";
                        break;
                    }
            }

            string sSym = sLeft + Functions.sGetFlagSymbol(cPassenger) + sRight;

            return sSym;
        }

        //--------------------------------------------------

        public static string sGetNatinalitySymbol(Nationality nat)
        {
            // Nationality sprite for the three listed nations; any other returns the plain text
            // "Error", not a tag.
            int nSym = 0;

            switch (nat)
            {
                case Nationality.American:
                    {
                        nSym = 65;
                        break;
                    }
                case Nationality.Russian:
                    {
                        nSym = 64;
                        break;
                    }

                case Nationality.German:
                    {
                        nSym = 63;
                        break;
                    }

                default:
                    {
                        return "Error";
                    }
            }

            return "<sprite=" + nSym.ToString() + ">";

        }

        //--------------------------------------------------

        public static string sGetSmallWeaponSymbol(pSmallWeapon sw)
        {
            // Sprite tag per small weapon type; an unlisted type returns "".
            int nSym = 0;

            switch (sw.SmallWeaponType)
            {
                case SmallWeaponType.ATR:
                    {
                        nSym = 169;
                        break;
                    }

                case SmallWeaponType.Bazooka:
                    {
                        nSym = 170;
                        break;
                    }

                case SmallWeaponType.DC:
                    {
                        nSym = 171;
                        break;
                    }

                case SmallWeaponType.FT:
                    {
                        nSym = 172;
                        break;
                    }

                case SmallWeaponType.HMG:
                    {
                        nSym = 173;
                        break;
                    }

                case SmallWeaponType.LMG:
                    {
                        nSym = 174;
                        break;
                    }

                case SmallWeaponType.MMG:
                    {
                        nSym = 175;
                        break;
                    }

                case SmallWeaponType.MTR:
                    {
                        nSym = 176;
                        break;
                    }

                case SmallWeaponType.PF:
                    {
                        nSym = 177;
                        break;
                    }

                case SmallWeaponType.PSK:
                    {
                        nSym = 178;
                        break;
                    }

                case SmallWeaponType.Radio:
                    {
                        nSym = 179;
                        break;
                    }

                default:
                    {
                        return "";
                    }
            }

            string sSMSym = "<sprite=" + nSym.ToString() + ">";

            return sSMSym;
        }

        //-------------------

        public static string sGetShortMonth(int n)
        {
            // 0 is treated as 12 and gives "Dec"; values outside 0 to 12 give "".
            if (n == 0)
            {
                n = 12;
            }

            string s = "";

            switch (n)
            {
                case 1: s += "Jan"; break;
                case 2: s += "Feb"; break;
                case 3: s += "Mar"; break;
                case 4: s += "Apr"; break;
                case 5: s += "May"; break;
                case 6: s += "Jun"; break;
                case 7: s += "Jul"; break;
                case 8: s += "Aug"; break;
                case 9: s += "Sep"; break;
                case 10: s += "Oct"; break;
                case 11: s += "Nov"; break;
                case 12: s += "Dec"; break;
            }

            return s;
        }
        //-------------------

        public static string sGetDateString(int _nYear, int _nMonth, int _nDay)
        {
            // Month abbreviation, day and year separated by single spaces without padding: month 3
            // and day 5 give "Mar 5 " followed by the year; an invalid month leaves a leading
            // space.
            string s = "";

            string sm = sGetShortMonth(_nMonth);

            s = s + sm + " " + _nDay.ToString() + " " + _nYear.ToString();

            return s;
        }

        //-------------------

        public static string sTerrainType_To_Symbol_for_PlayerHelp(TerrainType terrainType)
        {
            // Terrain sprites for player help, with the sprite repeated to show weight: stone
            // buildings three times, bunkers four, wooden buildings and trenches twice, others
            // once. Cactus reuses Rock, Scrub reuses Birchs, Beach reuses Clear_Hex, and
            // WaterObstacle and ShallowWater share Shore; unlisted terrain returns "".
            string s = "";
            switch (terrainType)
            {
                case TerrainType.Bridge:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Bridge).ToString() + ">";
                        break;
                    }

                case TerrainType.Water:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Water).ToString() + ">";
                        break;
                    }
                case TerrainType.Rock:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Rock).ToString() + ">";
                        break;
                    }

                case TerrainType.Cactus:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Rock).ToString() + ">";
                        break;
                    }

                case TerrainType.StoneBuilding:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.StoneBuilding).ToString() + ">";
                        s += "<sprite=" + ((int)Types.FireSymbolType.StoneBuilding).ToString() + ">";
                        s += "<sprite=" + ((int)Types.FireSymbolType.StoneBuilding).ToString() + ">";
                        break;
                    }

                case TerrainType.Bunker:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Bunker).ToString() + ">";
                        s += "<sprite=" + ((int)Types.FireSymbolType.Bunker).ToString() + ">";
                        s += "<sprite=" + ((int)Types.FireSymbolType.Bunker).ToString() + ">";
                        s += "<sprite=" + ((int)Types.FireSymbolType.Bunker).ToString() + ">";
                        break;
                    }

                case TerrainType.WooddenBuilding:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.WoddenBuilding).ToString() + ">";
                        s += "<sprite=" + ((int)Types.FireSymbolType.WoddenBuilding).ToString() + ">";
                        break;
                    }

                case TerrainType.Trench:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Trench).ToString() + ">";
                        s += "<sprite=" + ((int)Types.FireSymbolType.Trench).ToString() + ">";
                        break;
                    }

                case TerrainType.Woods:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Woods).ToString() + ">";
                        break;
                    }

                case TerrainType.Birchs:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Birchs).ToString() + ">";
                        break;
                    }

                case TerrainType.Scrub:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Birchs).ToString() + ">";
                        break;
                    }

                case TerrainType.GraveYard:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.GrayveYard).ToString() + ">";
                        break;
                    }

                case TerrainType.Grain:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Grain).ToString() + ">";
                        break;
                    }

                case TerrainType.Orchard:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Orchard).ToString() + ">";
                        break;
                    }

                case TerrainType.WaterObstacle:
                case TerrainType.ShallowWater:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Shore).ToString() + ">";
                        break;
                    }

                case TerrainType.Marsh:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Marsh).ToString() + ">";
                        break;
                    }

                case TerrainType.Brush:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Brush).ToString() + ">";
                        break;
                    }

                case TerrainType.Debris:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Debris).ToString() + ">";
                        break;
                    }

                case TerrainType.Clear:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Clear_Hex).ToString() + ">";
                        break;
                    }

                case TerrainType.ShellHole:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Shellholes).ToString() + ">";
                        break;
                    }
                case TerrainType.Beach:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Clear_Hex).ToString() + ">";
                        break;
                    }
            }

            return s;
        }

        //----------------

        public static string sTerrainType_To_Symbol_for_HexDescription(Hex h, bool _bWithOcean, bool _bWithDesert)
        {
            // Per-hex version that also looks at objects on the hex: a Water hex that is a
            // building picks a wagon, tank, pipe or ruin sprite in the order tested, oil barrels
            // reusing the oil tank sprite, and a blocked sprite when nothing matches. Plain water
            // shows the water sprite.
            TerrainType terrainType = h.terrainType;

            string s = "";
            switch (terrainType)
            {
                case TerrainType.Bridge:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Bridge).ToString() + ">";
                        break;
                    }

                case TerrainType.Water:
                    {
                        if (h.bIsBuilding)
                        {
                            if (h.bIsLocomotive)
                            {
                                s += "<sprite=" + ((int)Types.FireSymbolType.Locomotive).ToString() + ">";
                            }
                            else if (h.bIsOilCar)
                            {
                                s += "<sprite=" + ((int)Types.FireSymbolType.OilWagon).ToString() + ">";
                            }
                            else if (h.bIsCoalCar)
                            {
                                s += "<sprite=" + ((int)Types.FireSymbolType.CoalWagon).ToString() + ">";
                            }
                            else if (h.bIsOilTank)
                            {
                                s += "<sprite=" + ((int)Types.FireSymbolType.OilTank).ToString() + ">";
                            }
                            else if (h.bIsGoodsPile)
                            {
                                s += "<sprite=" + ((int)Types.FireSymbolType.GoodsPile).ToString() + ">";
                            }
                            else if (h.bIsOilBarrels)
                            {
                                s += "<sprite=" + ((int)Types.FireSymbolType.OilTank).ToString() + ">";
                            }
                            else if (h.bIsPipeLine)
                            {
                                s += "<sprite=" + ((int)Types.FireSymbolType.PipeLine).ToString() + ">";
                            }
                            else if (h.BuildingRootTerrainType == TerrainType.WooddenBuilding)
                            {
                                s += "<sprite=" + ((int)Types.FireSymbolType.DamagedWoodenBuilding).ToString() + ">";
                            }
                            else if (h.BuildingRootTerrainType == TerrainType.StoneBuilding)
                            {
                                s += "<sprite=" + ((int)Types.FireSymbolType.DamagedStoneBuilding).ToString() + ">";
                            }
                            else
                            {
                                s += "<sprite=" + ((int)Types.FireSymbolType.Blocked).ToString() + ">";
                            }
                        }
                        else
                        {
                            s += "<sprite=" + ((int)Types.FireSymbolType.Water).ToString() + ">";
                        }

                        break;
                    }
                case TerrainType.Rock:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Rock).ToString() + ">";
                        break;
                    }

                case TerrainType.Cactus:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Rock).ToString() + ">";
                        break;
                    }

                case TerrainType.StoneBuilding:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.StoneBuilding).ToString() + ">";
                        s += "<sprite=" + ((int)Types.FireSymbolType.StoneBuilding).ToString() + ">";
                        s += "<sprite=" + ((int)Types.FireSymbolType.StoneBuilding).ToString() + ">";
                        break;
                    }

                case TerrainType.Bunker:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Bunker).ToString() + ">";
                        s += "<sprite=" + ((int)Types.FireSymbolType.Bunker).ToString() + ">";
                        s += "<sprite=" + ((int)Types.FireSymbolType.Bunker).ToString() + ">";
                        s += "<sprite=" + ((int)Types.FireSymbolType.Bunker).ToString() + ">";
                        break;
                    }

                case TerrainType.WooddenBuilding:
                    {
                        if (h.bIsGreenCar)
                        {
                            s += "<sprite=" + ((int)Types.FireSymbolType.GreenWagon).ToString() + ">";
                            s += "<sprite=" + ((int)Types.FireSymbolType.GreenWagon).ToString() + ">";
                        }
                        else if (h.bIsBrownCar)
                        {
                            s += "<sprite=" + ((int)Types.FireSymbolType.RowCarWagon).ToString() + ">";
                            s += "<sprite=" + ((int)Types.FireSymbolType.RowCarWagon).ToString() + ">";
                        }
                        else if (h.bIsTramway)
                        {
                            s += "<sprite=" + ((int)Types.FireSymbolType.TramWay).ToString() + ">";
                            s += "<sprite=" + ((int)Types.FireSymbolType.TramWay).ToString() + ">";
                        }
                        else
                        {
                            s += "<sprite=" + ((int)Types.FireSymbolType.WoddenBuilding).ToString() + ">";
                            s += "<sprite=" + ((int)Types.FireSymbolType.WoddenBuilding).ToString() + ">";
                        }
                        break;
                    }

                case TerrainType.Trench:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Trench).ToString() + ">";
                        s += "<sprite=" + ((int)Types.FireSymbolType.Trench).ToString() + ">";
                        break;
                    }

                case TerrainType.Woods:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Woods).ToString() + ">";
                        break;
                    }

                case TerrainType.Birchs:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Birchs).ToString() + ">";
                        break;
                    }

                case TerrainType.Scrub:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Birchs).ToString() + ">";
                        break;
                    }

                case TerrainType.GraveYard:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.GrayveYard).ToString() + ">";
                        break;
                    }

                case TerrainType.Grain:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Grain).ToString() + ">";
                        break;
                    }

                case TerrainType.Orchard:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Orchard).ToString() + ">";
                        break;
                    }

                case TerrainType.WaterObstacle:
                    {
                        if (h.bIsDekoDebris)
                        {
                            // Only the two listed decoration IDs give a sprite on a water
                            // obstacle; any other ID, or no decoration, leaves the result "".
                            switch (h.nDekoDebrisID)
                            {
                                case 152:
                                    {
                                        s += "<sprite=" + ((int)Types.FireSymbolType.LogRampWater).ToString() + ">";
                                        break;
                                    }

                                case 153:
                                    {
                                        s += "<sprite=" + ((int)Types.FireSymbolType.HedgehogWater).ToString() + ">";
                                        break;
                                    }
                            }
                        }

                        break;
                    }

                case TerrainType.Marsh:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Marsh).ToString() + ">";
                        break;
                    }

                case TerrainType.ShallowWater:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Shore).ToString() + ">";
                        break;
                    }

                case TerrainType.Brush:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Brush).ToString() + ">";
                        break;
                    }

                case TerrainType.Debris:
                    {
                        if (h.bIsDekoDebris)
                        {
                            // Debris decorations 74, 100 and 101 share one sprite and 75 has its
                            // own; other IDs and plain debris use the general debris sprite.
                            switch (h.nDekoDebrisID)
                            {
                                case 74:
                                    {
                                        s += "<sprite=" + ((int)Types.FireSymbolType.PlaneDebrisHindrance).ToString() + ">";
                                        break;
                                    }
                                case 75:
                                    {
                                        s += "<sprite=" + ((int)Types.FireSymbolType.TruckDebrisHindrance).ToString() + ">";
                                        break;
                                    }
                                case 100:
                                    {
                                        s += "<sprite=" + ((int)Types.FireSymbolType.PlaneDebrisHindrance).ToString() + ">";
                                        break;
                                    }
                                case 101:
                                    {
                                        s += "<sprite=" + ((int)Types.FireSymbolType.PlaneDebrisHindrance).ToString() + ">";
                                        break;
                                    }
                                default:
                                    {
                                        s += "<sprite=" + ((int)Types.FireSymbolType.Debris).ToString() + ">";
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            s += "<sprite=" + ((int)Types.FireSymbolType.Debris).ToString() + ">";
                        }

                        break;
                    }

                case TerrainType.Clear:
                    {
                        // Ice is stored as Clear terrain with a flag, so it has to be tested
                        // before the clear sprite is chosen.
                        if (h.bIsIce)
                        {
                            s += "<sprite=" + ((int)Types.FireSymbolType.Ice).ToString() + ">";
                        }
                        else
                        {
                            s += "<sprite=" + ((int)Types.FireSymbolType.Clear_Hex).ToString() + ">";
                        }
                        break;
                    }

                case TerrainType.ShellHole:
                    {
                        if (h.bIsDekoDebris)
                        {
                            // Shell-hole hexes with a decoration show the decoration's sprite for
                            // the two listed IDs and the debris sprite for any other; without a
                            // decoration they show shell holes.
                            switch (h.nDekoDebrisID)
                            {
                                case 152:
                                    {
                                        s += "<sprite=" + ((int)Types.FireSymbolType.LogRamp).ToString() + ">";
                                        break;
                                    }

                                case 153:
                                    {
                                        s += "<sprite=" + ((int)Types.FireSymbolType.Hedgehog).ToString() + ">";
                                        break;
                                    }
                                default:
                                    {
                                        s += "<sprite=" + ((int)Types.FireSymbolType.Debris).ToString() + ">";
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            s += "<sprite=" + ((int)Types.FireSymbolType.Shellholes).ToString() + ">";
                        }

                        break;
                    }

                case TerrainType.Beach:
                    {
                        // Beach shows its own sprite only when ocean or desert is on; otherwise it
                        // shows the clear sprite.
                        if ((_bWithDesert || _bWithOcean))
                        {
                            s += "<sprite=" + ((int)Types.FireSymbolType.Beach).ToString() + ">";
                        }
                        else
                        {
                            s += "<sprite=" + ((int)Types.FireSymbolType.Clear_Hex).ToString() + ">";
                        }
                        break;
                    }
            }

            return s;
        }
        //----------------

        public static string sTerrainType_To_String(Hex h, bool bOcean, bool bDesertOn)
        {
            // English terrain name for a hex. Water that is a building reports its ruin type from
            // the root terrain, Water otherwise reads "Ocean" or "Water" by the ocean flag, and
            // ShallowWater reads "Shore" or "Ford" the same way. Beach reads "Sand" with ocean or
            // desert, else "Square".
            TerrainType terrainType = h.terrainType;

            string s = "";
            switch (terrainType)
            {
                case TerrainType.Trench:
                    {
                        s += "Trench";
                        break;
                    }

                case TerrainType.Rock:
                    {
                        s += "Rocks";
                        break;
                    }
                case TerrainType.Cactus:
                    {
                        s += "Cactus";
                        break;
                    }
                case TerrainType.StoneBuilding:
                    {
                        s += "Stone Building";
                        break;
                    }

                case TerrainType.Bunker:
                    {
                        s += "Bunker";
                        break;
                    }

                case TerrainType.WooddenBuilding:
                    {
                        s += "Wooden Building";
                        break;
                    }

                case TerrainType.Woods:
                    {
                        s += "Woods";
                        break;
                    }

                case TerrainType.Birchs:
                    {
                        s += "Birchs";
                        break;
                    }

                case TerrainType.Scrub:
                    {
                        s += "Scrub";
                        break;
                    }

                case TerrainType.GraveYard:
                    {
                        s += "Graveyard";
                        break;
                    }

                case TerrainType.Grain:
                    {
                        s += "Grain";
                        break;
                    }

                case TerrainType.Bridge:
                    {
                        s += "Bridge";
                        break;
                    }

                case TerrainType.PlowedField:
                    {
                        s += "Plowed Field";
                        break;
                    }

                case TerrainType.Sangar:
                    {
                        s += "Sangar";
                        break;
                    }

                case TerrainType.Hamada:
                    {
                        s += "Hamada";
                        break;
                    }

                case TerrainType.Water:
                    {
                        if (h.bIsBuilding)
                        {
                            if (h.BuildingRootTerrainType == TerrainType.WooddenBuilding)
                            {
                                s += "Ruin Wooden";
                            }
                            else
                            if (h.BuildingRootTerrainType == TerrainType.StoneBuilding)
                            {
                                s += "Ruin Stone";
                            }
                            else
                            if (h.BuildingRootTerrainType == TerrainType.Bunker)
                            {
                                s += "Ruin Bunker";
                            }
                            else
                            {
                                s += "Blocked";
                            }
                        }
                        else
                        if (bOcean)
                        {
                            s += "Ocean";
                        }
                        else
                        {
                            s += "Water";
                        }
                        break;
                    }

                case TerrainType.Orchard:
                    {
                        s += "Trees";
                        break;
                    }

                case TerrainType.WaterObstacle:
                    {
                        // A water obstacle is named only for the two listed decoration IDs;
                        // otherwise the name is "".
                        if (h.bIsDekoDebris)
                        {
                            switch (h.nDekoDebrisID)
                            {
                                case 152:
                                    {
                                        s += "Log Ramp";
                                        break;
                                    }

                                case 153:
                                    {
                                        s += "Hedgehog";
                                        break;
                                    }
                            }
                        }
                        break;
                    }

                case TerrainType.Marsh:
                    {
                        s += "Marsh";
                        break;
                    }

                case TerrainType.ShallowWater:
                    {
                        if (bOcean)
                        {
                            s += "Shore";
                        }
                        else
                        {
                            s += "Ford";
                        }
                        break;
                    }

                case TerrainType.Brush:
                    {
                        s += "Brush";
                        break;
                    }

                case TerrainType.Debris:
                    {
                        s += "Debris";
                        break;
                    }

                case TerrainType.Clear:
                    {
                        if (h.bIsIce)
                        {
                            s += "Ice";
                        }
                        else
                        {
                            s += "Clear";
                        }
                        break;
                    }

                case TerrainType.Beach:
                    {
                        if ((bOcean || bDesertOn))
                        {
                            s += "Sand";
                        }
                        else
                        {
                            s += "Square";
                        }

                        break;
                    }

                case TerrainType.Blocked:
                    {
                        s += "X";
                        break;
                    }

                case TerrainType.ShellHole:
                    {
                        // A shell-hole hex with a decoration ID other than the two listed gets no
                        // name at all, unlike the sprite version, which shows debris.
                        if (h.bIsDekoDebris)
                        {
                            switch (h.nDekoDebrisID)
                            {
                                case 152:
                                    {
                                        s += "Log Ramp";
                                        break;
                                    }

                                case 153:
                                    {
                                        s += "Hedgehog";
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            s += "Shellholes";
                        }
                        break;
                    }
            }

            return s;
        }

        //----------------

        public static string sTerrainType_To_String_For_PlayerHelp(TerrainType terrainType)
        {
            // Fixed names for the help screen, independent of any hex: Clear reads "Open" here but
            // "Clear" in sTerrainType_To_String, and Beach always reads "Square".
            string s = "";
            switch (terrainType)
            {
                case TerrainType.Trench:
                    {
                        s += "Trench";
                        break;
                    }

                case TerrainType.Rock:
                    {
                        s += "Rocks";
                        break;
                    }
                case TerrainType.Cactus:
                    {
                        s += "Cactus";
                        break;
                    }
                case TerrainType.StoneBuilding:
                    {
                        s += "Stone Building";
                        break;
                    }

                case TerrainType.Bunker:
                    {
                        s += "Bunker";
                        break;
                    }

                case TerrainType.WooddenBuilding:
                    {
                        s += "Wooden Building";
                        break;
                    }

                case TerrainType.Woods:
                    {
                        s += "Woods";
                        break;
                    }

                case TerrainType.Birchs:
                    {
                        s += "Birchs";
                        break;
                    }

                case TerrainType.Scrub:
                    {
                        s += "Scrub";
                        break;
                    }

                case TerrainType.GraveYard:
                    {
                        s += "Graveyard";
                        break;
                    }

                case TerrainType.Grain:
                    {
                        s += "Grain";
                        break;
                    }

                case TerrainType.Bridge:
                    {
                        s += "Bridge";
                        break;
                    }

                case TerrainType.PlowedField:
                    {
                        s += "Plowed Field";
                        break;
                    }

                case TerrainType.Sangar:
                    {
                        s += "Sangar";
                        break;
                    }

                case TerrainType.Hamada:
                    {
                        s += "Hamada";
                        break;
                    }

                case TerrainType.Water:
                    {
                        s += "Water";
                        break;
                    }

                case TerrainType.Orchard:
                    {
                        s += "Trees";
                        break;
                    }

                case TerrainType.WaterObstacle:
                    {
                        s += "Water Obstacle";
                        break;
                    }

                case TerrainType.Marsh:
                    {
                        s += "Marsh";
                        break;
                    }

                case TerrainType.ShallowWater:
                    {
                        s += "Shore";
                        break;
                    }

                case TerrainType.Brush:
                    {
                        s += "Brush";
                        break;
                    }

                case TerrainType.Debris:
                    {
                        s += "Debris";
                        break;
                    }

                case TerrainType.Clear:
                    {
                        s += "Open";
                        break;
                    }

                case TerrainType.Beach:
                    {
                        s += "Square";
                        break;
                    }

                case TerrainType.Blocked:
                    {
                        s += "X";
                        break;
                    }

                case TerrainType.ShellHole:
                    {
                        s += "Shellholes";
                        break;
                    }
            }

            return s;
        }

        //---------------------------------------------------

        public static string sEditTerrainType_To_String_For_MapEdit(EditTerrainType terrainType, bool _bOcean, bool _bDesertOn)
        {
            // Names for the map editor's terrain choices; Beach depends on the ocean and desert
            // flags, and a type not listed returns "".
            string s = "";
            switch (terrainType)
            {
                case EditTerrainType.Trench:
                    {
                        s += "Trench";
                        break;
                    }

                case EditTerrainType.Rock:
                    {
                        s += "Rocks";
                        break;
                    }

                case EditTerrainType.StoneBuilding:
                    {
                        s += "Stone Building";
                        break;
                    }

                case EditTerrainType.WooddenBuilding:
                    {
                        s += "Wooden Building";
                        break;
                    }

                case EditTerrainType.Woods:
                    {
                        s += "Woods";
                        break;
                    }

                case EditTerrainType.Birchs:
                    {
                        s += "Birchs";
                        break;
                    }

                case EditTerrainType.GraveYard:
                    {
                        s += "Graveyard";
                        break;
                    }

                case EditTerrainType.Grain:
                    {
                        s += "Grain";
                        break;
                    }

                case EditTerrainType.Bridge:
                    {
                        s += "Bridge";
                        break;
                    }

                case EditTerrainType.PlowedField:
                    {
                        s += "Plowed Field";
                        break;
                    }

                case EditTerrainType.Orchard:
                    {
                        s += "Trees";
                        break;
                    }

                case EditTerrainType.Marsh:
                    {
                        s += "Marsh";
                        break;
                    }

                case EditTerrainType.Shore:
                    {
                        s += "Shore";
                        break;
                    }

                case EditTerrainType.Brush:
                    {
                        s += "Brush";
                        break;
                    }

                case EditTerrainType.Debris:
                    {
                        s += "Debris";
                        break;
                    }

                case EditTerrainType.Clear:
                    {
                        s += "Clear";
                        break;
                    }
                case EditTerrainType.Beach:
                    {
                        if ((_bDesertOn || _bOcean))
                        {
                            s += "Sand";
                        }
                        else
                        {
                            s += "Square";
                        }

                        break;
                    }

                case EditTerrainType.ShellHole:
                    {
                        s += "Shellholes";
                        break;
                    }
            }

            return s;
        }

        //---------------------------------------------------

        public static string sHexsideType_To_Symbol_ForParagraph(HexSideType hexSideType)
        {
            // Hexside sprites, with walls and bocage shown twice; hexside types not listed, such
            // as Trench and BunkerEntrance, return "".
            string s = "";

            switch (hexSideType)
            {
                case HexSideType.Road:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Road_Hex).ToString() + ">";
                        break;
                    }

                case HexSideType.Wall:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Wall).ToString() + ">";
                        s += "<sprite=" + ((int)Types.FireSymbolType.Wall).ToString() + ">";
                        break;
                    }

                case HexSideType.Hedge:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Hedge).ToString() + ">";
                        break;
                    }

                case HexSideType.Bocage:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Bocage).ToString() + ">";
                        s += "<sprite=" + ((int)Types.FireSymbolType.Bocage).ToString() + ">";
                        break;
                    }

                case HexSideType.Path:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Path).ToString() + ">";
                        break;
                    }

                case HexSideType.Stream:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Stream).ToString() + ">";
                        break;
                    }

                case HexSideType.RowHouse:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.RowHouse).ToString() + ">";
                        break;
                    }
                case HexSideType.Cliff:
                    {
                        s += "<sprite=" + ((int)Types.FireSymbolType.Cliff).ToString() + ">";
                        break;
                    }
            }

            return s;
        }

        //----------------

        public static string sHexsideType_To_String(HexSideType hexSideType)
        {

            // Names for the same hexside types; any other type, including Trench and
            // BunkerEntrance, returns "".
            string s = "";

            switch (hexSideType)
            {
                case HexSideType.Road:
                    {
                        s += "Road";
                        break;
                    }

                case HexSideType.Wall:
                    {
                        s += "Wall";
                        break;
                    }

                case HexSideType.Hedge:
                    {
                        s += "Hedge";
                        break;
                    }

                case HexSideType.Bocage:
                    {
                        s += "Bocage";
                        break;
                    }

                case HexSideType.Path:
                    {
                        s += "Path";
                        break;
                    }

                case HexSideType.Stream:
                    {
                        s += "Stream";
                        break;
                    }

                case HexSideType.RowHouse:
                    {
                        s += "Row House";
                        break;
                    }
                case HexSideType.Cliff:
                    {
                        s += "Cliff";
                        break;
                    }
            }

            return s;
        }

        //----------------

        public static void DeleteFile(string sPath)
        {
            // Deletes only if the file exists; I/O and permission errors are logged and swallowed,
            // so the caller is not told about a failure.
            try
            {
                if (File.Exists(sPath))
                {
                    File.Delete(sPath);
                }
            }
            catch (Exception exc)
            {
                Debug.Log("Error in delete File " + sPath + " " + exc.Message);
            }
        }

        //---------------------------------------------------

        public static void SaveCryptFile(string s, string sPath)
        {
            try
            {
                // The key must be the same literal as in every read method, or files written here
                // cannot be decrypted.
                string key = "REPLACE_WITH_32_CHAR_SECRET_KEY!";
                // encrypt returns null on any error; File.WriteAllBytes then throws
                // ArgumentNullException, which is logged and rethrown.
                byte[] toEncrypt = encrypt(s, key);
                File.WriteAllBytes(sPath, toEncrypt);
            }
            catch (Exception)
            {
                Debug.LogError("Error Saving File " + sPath);
                throw;
            }
        }

        //---------------------------------------------------

        public static string ReadCryptFile(string sPath)
        {
            try
            {
                // A missing file logs and returns "" without an exception.
                if (!FileExists(sPath))
                {
                    Debug.LogError("File not exsists " + sPath);
                    return "";
                }

                string key = "REPLACE_WITH_32_CHAR_SECRET_KEY!";

                // decrypt returns null when decryption fails, for example on a different key or
                // damaged bytes; that null is not equal to "" and is returned to the caller
                // without a log.
                string result = decrypt(File.ReadAllBytes(sPath), key);

                if (result == "")
                {
                    Debug.LogError("empty eading File " + sPath);
                }
                return result;
            }
            catch (Exception)
            {
                Debug.LogError("Error reading File" + sPath);
                throw;
            }
        }

        //---------------------------------------------------

        public static void SaveLinesToFile(string sPath, List<string> a)
        {
            // Every line, including the last, ends with Environment.NewLine, and the text is
            // written as UTF-8 without a byte order mark. ReadFileToLines splits on
            // Environment.NewLine, so a file written where it is CRLF and read where it is LF
            // keeps a CR at the end of each line.
            try
            {
                string sResult = "";

                foreach (string s in a)
                {
                    sResult += s + System.Environment.NewLine;
                }

                File.WriteAllBytes(sPath, System.Text.Encoding.UTF8.GetBytes(sResult));
            }
            catch (Exception)
            {
                Debug.LogError("Error Saving File" + sPath);
                throw;
            }
        }

        //---------------------------------------------------

        public static void SaveFinalMapFile(string sPath, List<string> a, string sLOS)
        {
            // Writes the map lines, then a line holding only "LOS", then the LOS block with no
            // final line break; readers find the LOS data after that marker line.
            try
            {
                string sResult = "";

                foreach (string s in a)
                {
                    sResult += s + System.Environment.NewLine;
                }

                sResult += "LOS" + System.Environment.NewLine;

                sResult += sLOS;

                File.WriteAllBytes(sPath, System.Text.Encoding.UTF8.GetBytes(sResult));
            }
            catch (Exception)
            {
                Debug.LogError("Error Saving File" + sPath);
                throw;
            }
        }

        //---------------------------------------------------

        public static List<string> ReadFileToLines(string sPath)
        {
            // A missing file logs and returns an empty list.
            List<string> a = new List<string>();
            try
            {
                if (!FileExists(sPath))
                {
                    Debug.LogError("File not exsists " + sPath);
                    return a;
                }

                byte[] buffer = File.ReadAllBytes(sPath);
                // Encoding.UTF8.GetString keeps a byte order mark as U+FEFF at the start of the
                // first line, so a file saved with one has an extra character on its first line.
                string s = System.Text.Encoding.UTF8.GetString(buffer);

                string[] words = s.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

                foreach (string ss in words)
                {
                    // Blank and whitespace-only lines are dropped, so list positions can differ
                    // from line numbers in the file.
                    if (ss.Trim() != "")
                    {
                        a.Add(ss);
                    }
                }

                // An empty file logs an error and returns an empty list.
                if (s == "")
                {
                    Debug.LogError("empty eading File " + sPath);
                }

                return a;
            }
            catch (Exception)
            {
                Debug.LogError("Error reading File" + sPath);
                throw;
            }
        }

        //---------------------------------------------------

        public static void SaveCryptLinesToFile(string sPath, List<string> a)
        {
            // Joins the lines exactly as SaveLinesToFile does, then encrypts the whole text with
            // the shared key.
            try
            {
                string sResult = "";

                foreach (string s in a)
                {
                    sResult += s + System.Environment.NewLine;
                }

                string key = "REPLACE_WITH_32_CHAR_SECRET_KEY!";

                byte[] toEncrypt = encrypt(sResult, key);

                File.WriteAllBytes(sPath, toEncrypt);
            }
            catch (Exception)
            {
                Debug.LogError("Error Saving File" + sPath);
                throw;
            }
        }

        //---------------------------------------------------

        public static List<string> ReadCryptFileToLines(string sPath)
        {
            List<string> a = new List<string>();
            try
            {
                if (!FileExists(sPath))
                {
                    Debug.LogError("File not exsists " + sPath);
                    return a;
                }

                string key = "REPLACE_WITH_32_CHAR_SECRET_KEY!";

                // If decrypt returns null, the Split below throws NullReferenceException, which is
                // logged and rethrown to the caller.
                string s = decrypt(File.ReadAllBytes(sPath), key);

                string[] words = s.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

                foreach (string ss in words)
                {
                    if (ss.Trim() != "")
                    {
                        a.Add(ss);
                    }
                }

                if (s == "")
                {
                    Debug.LogError("empty eading File " + sPath);
                }

                return a;
            }
            catch (Exception)
            {
                Debug.LogError("Error reading File" + sPath);
                throw;
            }
        }

        //---------------------------------------------------

        public static bool FileExists(string sPatToFile)
        {

            // Thin wrapper over File.Exists, which returns false rather than throwing for a null
            // or malformed path.
            return File.Exists(sPatToFile);
        }

        //---------------------------------------------------

        public static string RemoveIllegalChars(string s)
        {
            // Removes every character the OS forbids in file names or paths, plus '.', which also
            // strips extensions: "Map v1.2" becomes "Map v12". The set of forbidden characters
            // depends on the operating system.
            string invalid = new string(System.IO.Path.GetInvalidFileNameChars()) +
                             new string(System.IO.Path.GetInvalidPathChars()) + ".";

            foreach (char c in invalid)
            {
                s = s.Replace(c.ToString(), "");
            }

            return s;
        }

        //---------------------------------------------------

        public static string sGetFolderSeperator()
        {
            // Only the Windows player uses a backslash; the editor and every other platform use
            // '/', which Windows also accepts in paths.
            string sSeparator = "/";

            if (Application.platform == RuntimePlatform.OSXPlayer)
            {
                sSeparator = "/";
            }
            else
            if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                sSeparator = "\\";
            }

            return sSeparator;
        }

        //---------------------------------------------------

        public static string MakePathToResourcesFile(string sFilename)
        {
            // In the editor Application.dataPath is the project's Assets folder, so this points at
            // a file inside Assets/Resources.
            string sSep = sGetFolderSeperator();
            return Application.dataPath + sSep + "Resources" + sSep + sFilename;
        }

        //---------------------------------------------------

        public static string DataPathToFile(string sFilename)
        {
            string sSep = sGetFolderSeperator();

            // Joins Application.dataPath with the file name using the platform separator.
            return Application.dataPath + sSep + sFilename;
        }

        //---------------------------------------------------

        public static string MakeStreamingAssetsPathToFile(string sFilename)
        {
            string sSep = sGetFolderSeperator();

            // Path inside StreamingAssets, the folder the scenario, map and auto-save files below
            // live in.
            return Application.streamingAssetsPath + sSep + sFilename;
        }

        //---------------------------------------------------

        public static string MakeStreamingAssetsPathToWorkshopFile(string sFilename)
        {
            string sSep = sGetFolderSeperator();

            // Workshop files are kept in a Workshop subfolder of StreamingAssets.
            return Application.streamingAssetsPath + sSep + "Workshop" + sSep + sFilename;
        }

        //---------------------------------------------------

        public static bool ScenarioFileExists(ScenarioType scenarioType, string sFileName)
        {
            // Appends ".scen" only when the text does not already contain it anywhere, so
            // "a.scenario" is left as it is.
            if (!sFileName.Contains(".scen"))
            {
                sFileName += ".scen";
            }

            return FileExists(MakePathToScenario(scenarioType, sFileName));
        }

        //---------------------------------------------------

        public static void MoveScenarioFile(string sScenarioName, ScenarioType _old_ScenarioType, ScenarioType _new_ScenarioType)
        {
            if (!sScenarioName.Contains(".scen"))
            {
                sScenarioName += ".scen";
            }

            // Both paths come from the same name, so only the folder changes.
            string sOldPath = MakePathToScenario(_old_ScenarioType, sScenarioName);
            string sNewPath = MakePathToScenario(_new_ScenarioType, sScenarioName);

            // The bytes are written to the new path with FileMode.Create, which overwrites any
            // file already there; the stream is closed before the source is deleted. A missing
            // source is only logged.
            if (File.Exists(sOldPath))
            {
                byte[] bytes = System.IO.File.ReadAllBytes(sOldPath);
                FileStream SourceStream = new FileStream(sNewPath, FileMode.Create);

                SourceStream.Write(bytes, 0, bytes.Length);
                SourceStream.Close();

                File.Delete(sOldPath);
                Debug.Log("File Moved to " + sNewPath);
            }
            else
            {
                Debug.Log("File Not found " + sOldPath);
            }
        }

        //---------------------------------------------------

        public static string MakePathToScenario(string sFilename)
        {
            string sSep = sGetFolderSeperator();

            // Scenario path directly under StreamingAssets without a type folder.
            return Application.streamingAssetsPath + sSep + sFilename;
        }

        //---------------------------------------------------

        public static string MakePathToScenario(string sFolder, string sFilename)
        {
            string sSep = sGetFolderSeperator();

            // StreamingAssets, then the given folder, then the file name.
            return Application.streamingAssetsPath + sSep + sFolder + sSep + sFilename;
        }

        //---------------------------------------------------

        public static string MakePathToBackup(string sFilename)
        {
            string sSep = sGetFolderSeperator();

            // Backups go to a Backup subfolder of StreamingAssets.
            return Application.streamingAssetsPath + sSep + "Backup" + sSep + sFilename;
        }

        //---------------------------------------------------

        public static string MakePathToScenario(ScenarioTypeToLoad scenarioTypeToLoad)
        {
            // Folder with a trailing separator for each scenario kind; kinds without a case, such
            // as Workshop or AutoSave, return "".
            string sep = sGetFolderSeperator();
            string SAP = getStreamingAssetsPath();

            switch (scenarioTypeToLoad)
            {
                case (ScenarioTypeToLoad.TestScenario):
                    {
                        return SAP + "Scenarios" + sep + "Test" + sep;
                    }

                case (ScenarioTypeToLoad.CampaignScenario):
                    {
                        return SAP + "Scenarios" + sep + "Campaign" + sep;
                    }

                case (ScenarioTypeToLoad.SingleScenario):
                    {
                        return SAP + "Scenarios" + sep + "Single" + sep;
                    }

                case (ScenarioTypeToLoad.TutorialScenario):
                    {
                        return SAP + "Scenarios" + sep + "Tutorials" + sep;
                    }
            }

            return "";
        }

        //---------------------------------------------------

        public static string MakePathToCampaign(string sFileName)
        {
            string sep = sGetFolderSeperator();
            string SAP = getStreamingAssetsPath();

            // Campaign files share the folder used for campaign scenarios.
            return SAP + "Scenarios" + sep + "Campaign" + sep + sFileName;
        }

        //---------------------------------------------------

        public static string MakePathToCampaign()
        {
            string sep = sGetFolderSeperator();
            string SAP = getStreamingAssetsPath();

            // Campaign folder with a trailing separator, ready for a file name to be appended.
            return SAP + "Scenarios" + sep + "Campaign" + sep;
        }
        //---------------------------------------------------
        public static string MakePathToScenario(ScenarioType scenarioType, string sFileName)
        {
            // Same folders as the ScenarioTypeToLoad overload with the file name appended; an
            // unlisted type returns "".
            string sep = sGetFolderSeperator();
            string SAP = getStreamingAssetsPath();

            switch (scenarioType)
            {
                case (ScenarioType.TestScenario):
                    {
                        return SAP + "Scenarios" + sep + "Test" + sep + sFileName;
                    }

                case (ScenarioType.CampaignScenario):
                    {
                        return SAP + "Scenarios" + sep + "Campaign" + sep + sFileName;
                    }

                case (ScenarioType.SingleScenario):
                    {
                        return SAP + "Scenarios" + sep + "Single" + sep + sFileName;
                    }

                case (ScenarioType.TutorialScenario):
                    {
                        return SAP + "Scenarios" + sep + "Tutorials" + sep + sFileName;
                    }
            }

            return "";
        }

        //---------------------------------------------------

        public static string MakePathToScenario(ScenarioTypeToLoad scenarioTypeToLoad, string sFileName, ScenarioLoader scenarioLoader)
        {
            // Workshop scenarios live in the loader's installed folder instead of StreamingAssets;
            // an empty folder is logged but still used, giving a path that starts with the
            // separator, such as "/map.scen".
            string sep = sGetFolderSeperator();
            string SAP = getStreamingAssetsPath();

            switch (scenarioTypeToLoad)
            {
                case (ScenarioTypeToLoad.TestScenario):
                    {
                        return SAP + "Scenarios" + sep + "Test" + sep + sFileName;
                    }

                case (ScenarioTypeToLoad.CampaignScenario):
                    {
                        return SAP + "Scenarios" + sep + "Campaign" + sep + sFileName;
                    }

                case (ScenarioTypeToLoad.SingleScenario):
                    {
                        return SAP + "Scenarios" + sep + "Single" + sep + sFileName;
                    }

                case (ScenarioTypeToLoad.TutorialScenario):
                    {
                        return SAP + "Scenarios" + sep + "Tutorials" + sep + sFileName;
                    }

                case (ScenarioTypeToLoad.Workshop):
                    {
                        if (scenarioLoader.sInstalledLocalFolder == "")
                        {
                            Debug.LogError("scenarioLoader.sInstalledLocalFolder Nothing");
                        }
                        return scenarioLoader.sInstalledLocalFolder + sep + sFileName;
                    }
            }

            return "";
        }

        //---------------------------------------------------

        public static string MakePathToFinal(ScenarioTypeToLoad scenarioTypeToLoad, string sFilename, ScenarioLoader scenarioLoader)
        {
            // Map files (".final") are read from Maps/Final in StreamingAssets, except Workshop
            // maps, which come from the loader's installed folder.
            string sSep = sGetFolderSeperator();

            string s = "";

            if (scenarioTypeToLoad == Types.ScenarioTypeToLoad.Workshop)
            {
                s = scenarioLoader.sInstalledLocalFolder + sSep + sFilename;
            }
            else
            {
                s = Application.streamingAssetsPath + sSep + "Maps" + sSep + "Final" + sSep + sFilename;
            }

            return s;
        }

        //---------------------------------------------------

        public static string MakePathToFinal(string sFilename)
        {
            string sSep = sGetFolderSeperator();

            // Final map path without the Workshop case.
            return Application.streamingAssetsPath + sSep + "Maps" + sSep + "Final" + sSep + sFilename;
        }

        //---------------------------------------------------

        public static string MakePathToFinal()
        {
            string sSep = sGetFolderSeperator();

            // Final map folder with a trailing separator.
            return Application.streamingAssetsPath + sSep + "Maps" + sSep + "Final" + sSep;
        }

        //---------------------------------------------------

        public static string MakePathToDraft(string sFilename)
        {
            string sSep = sGetFolderSeperator();

            // Draft maps have their own folder next to Final.
            return Application.streamingAssetsPath + sSep + "Maps" + sSep + "Draft" + sSep + sFilename;
        }

        //---------------------------------------------------

        public static string MakePathToDraft()
        {
            string sSep = sGetFolderSeperator();

            // Draft map folder with a trailing separator.
            return Application.streamingAssetsPath + sSep + "Maps" + sSep + "Draft" + sSep;
        }

        //---------------------------------------------------

        public static string MakePersistentDataPathToFile(string sFilename)
        {
            string sSep = sGetFolderSeperator();

            // Files under Application.persistentDataPath, which is writable at runtime.
            return Application.persistentDataPath + sSep + sFilename;
        }

        //---------------------------------------------------

        public static string MakeStreamingAssetsPathToFile(string sFolder, string sFilename)
        {
            string sSep = sGetFolderSeperator();

            // StreamingAssets, then folder, then file name, as used by the auto-save and PNG
            // helpers.
            return Application.streamingAssetsPath + sSep + sFolder + sSep + sFilename;
        }

        //---------------------------------------------------

        public static string getStreamingAssetsPath()
        {
            string sSep = sGetFolderSeperator();

            // Includes the trailing separator, so callers append folder names directly, as the
            // scenario paths do with "Scenarios".
            return Application.streamingAssetsPath + sSep;
        }

        //---------------------------------------------------

        public static string getStreamingAssetsPath(string sFolder)
        {
            string sSep = sGetFolderSeperator();

            // Folder path with a trailing separator; DeleteAutoSaveScenarios lists the AutoSave
            // folder through this.
            return Application.streamingAssetsPath + sSep + sFolder + sSep;
        }

        //---------------------------------------------------

        public static string getPersistentDataPath()
        {
            string sSep = sGetFolderSeperator();

            // Persistent data folder with a trailing separator.
            return Application.persistentDataPath + sSep;
        }

        //---------------------------------------------------

        static public byte[] encrypt(string toEncrypt, string key)
        {
            try
            {
                // The key is the UTF-8 bytes of the string; Rijndael only accepts 16, 24 or 32
                // bytes, and any other length makes the Key setter throw, which ends in a null
                // result.
                byte[] keyArray = Encoding.UTF8.GetBytes(key);
                byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

                RijndaelManaged rDel = new RijndaelManaged();

                rDel.Key = keyArray;
                // ECB encrypts each 16-byte block on its own with no initialisation vector, so no
                // IV has to be stored with the file. ISO10126 padding fills the last block with
                // random bytes and a count byte, so the same text can encrypt to different final
                // bytes.
                rDel.Mode = CipherMode.ECB;
                rDel.Padding = PaddingMode.ISO10126;

                ICryptoTransform transform = rDel.CreateEncryptor();

                byte[] resultArray = transform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

                return resultArray;
            }
            catch
            {
            }
            // Any failure returns null instead of throwing, so callers must handle null.
            return null;
        }

        //---------------------------------------------------

        static public string decrypt(byte[] toEncryptArray, string key)
        {
            try
            {
                // Must use the same key, mode and padding as encrypt; with a different key the
                // padding check may throw, giving null, or may pass and give unreadable text.
                byte[] keyArray = Encoding.UTF8.GetBytes(key);

                RijndaelManaged rDel = new RijndaelManaged();

                rDel.Key = keyArray;
                rDel.Mode = CipherMode.ECB;
                rDel.Padding = PaddingMode.ISO10126;

                ICryptoTransform transform = rDel.CreateDecryptor();

                byte[] resultArray = transform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

                // Decoded as UTF-8, the same encoding encrypt used for the plain text.
                return Encoding.UTF8.GetString(resultArray);
            }
            catch
            {
            }
            return null;
        }

        //---------------------------------------------------

        public static Texture2D AddWatermark(Texture2D background, Texture2D watermark, int startX, int startY)
        {
            // Builds a new texture the size and format of the background, without mipmaps, and
            // blends watermark pixels over it using each watermark pixel's alpha as the Lerp
            // weight. Both textures must be readable, or GetPixel throws.
            Texture2D backgroundImage = new Texture2D(background.width, background.height, background.format, false);

            for (int x = 0; x < background.width; x++)
            {
                for (int y = 0; y < background.height; y++)
                {
                    if (x >= startX && y >= startY && x < watermark.width && y < watermark.height)
                    {
                        var waterPixel = watermark.GetPixel(x - startX, y - startY);
                        var bgPixel = background.GetPixel(x, y);
                        var mergedPixel = Color.Lerp(bgPixel, waterPixel, waterPixel.a / 1.0f);
                        backgroundImage.SetPixel(x, y, mergedPixel);
                    }
                    else
                    {
                        backgroundImage.SetPixel(x, y, background.GetPixel(x, y));
                    }
                }
            }
            // Apply uploads the pixel changes; without it the returned texture would not show the
            // blended pixels.
            backgroundImage.Apply();

            return backgroundImage;
        }

        //---------------------------------------------------

        public static Texture2D AddWatermark(Texture2D background, Texture2D watermark)
        {
            // Same blend with the watermark placed at pixel (0, 0), which in Unity textures is the
            // bottom-left corner.
            int startX = 0;
            int startY = 0;
            Texture2D backgroundImage = new Texture2D(background.width, background.height, background.format, false);

            for (int x = 0; x < background.width; x++)
            {
                for (int y = 0; y < background.height; y++)
                {
                    if (x >= startX && y >= startY && x < watermark.width && y < watermark.height)
                    {
                        var waterPixel = watermark.GetPixel(x - startX, y - startY);
                        var bgPixel = background.GetPixel(x, y);
                        var mergedPixel = Color.Lerp(bgPixel, waterPixel, waterPixel.a / 1.0f);
                        backgroundImage.SetPixel(x, y, mergedPixel);
                    }
                    else
                    {
                        backgroundImage.SetPixel(x, y, background.GetPixel(x, y));
                    }
                }
            }
            backgroundImage.Apply();

            return backgroundImage;
        }

        //---------------------------------------------------

        public static Texture2D LoadPNG_File(string _sPath, string sPNGFileName)
        {
            string filePath = MakeStreamingAssetsPathToFile(_sPath, sPNGFileName);

            if (File.Exists(filePath))
            {
                byte[] fileData = File.ReadAllBytes(filePath);
                // The 800 x 600 RGB24 size is only a placeholder: LoadImage replaces size and
                // format with those of the PNG data. A missing file logs and returns null.
                Texture2D tex = new Texture2D(800, 600, TextureFormat.RGB24, false);
                tex.filterMode = FilterMode.Trilinear;
                tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
                // LoadImage leaves the texture readable unless told otherwise, so this log only
                // shows if that changes.
                if (!tex.isReadable)
                {
                    Debug.Log(filePath + " NOT isReadable");
                }

                return tex;
            }
            else
            {
                Debug.Log(filePath + " not found");
                return null;
            }
        }

        //---------------------------------------------------

        public static Texture2D LoadPNG_File(string _sPath)
        {
            string filePath = _sPath;

            if (File.Exists(filePath))
            {
                byte[] fileData = File.ReadAllBytes(filePath);
                // Same load as the folder overload but from a full path the caller built.
                Texture2D tex = new Texture2D(800, 600, TextureFormat.RGB24, false);
                tex.filterMode = FilterMode.Trilinear;
                tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.

                if (!tex.isReadable)
                {
                    Debug.Log(filePath + " NOT isReadable");
                }

                return tex;
            }
            else
            {
                Debug.Log(filePath + " not found");
                return null;
            }
        }

        //---------------------------------------------------

        public static string LoadText_Resources(string sFolder, string sTextName)
        {
            // Resources.Load returns null for a missing asset, and reading .text then throws
            // NullReferenceException; the name is given without its extension.
            return Resources.Load<TextAsset>(sFolder + "/" + sTextName).text;
        }

        //---------------------------------------------------

        public static Texture2D LoadPNG_Resources(string sFolder, string sPNGName)
        {
            // Returns null when no texture exists at that Resources path.
            return Resources.Load<Texture2D>(sFolder + "/" + sPNGName);
        }

        //---------------------------------------------------

        public static Sprite LoadPNG_Resources_As_Sprite(string sFolder, string sPNGName)
        {
            // The sprite covers the whole texture with a centred pivot and Unity's default of 100
            // pixels per unit; a missing texture returns null.
            Texture2D t = Resources.Load<Texture2D>(sFolder + "/" + sPNGName);
            if (t == null)
            {
                return null;
            }
            else
            {
                return Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            }
        }

        //---------------------------------------------------

        public static Texture2D LoadPNG_Resources(string sPNGName)
        {
            return Resources.Load<Texture2D>("Textures//" + sPNGName);
        }

        //---------------------------------------------------

        public static void SaveTextureTo_PNG_file(Texture2D texture, string _sFolder, string sPNGFileName)
        {
            // Writes the PNG into an existing folder under StreamingAssets; WriteAllBytes does not
            // create folders and throws if the folder is missing. The texture must be readable for
            // EncodeToPNG.
            string filePath = MakeStreamingAssetsPathToFile(_sFolder, sPNGFileName);

            var bytes = texture.EncodeToPNG();
            File.WriteAllBytes(filePath, bytes);

            // The existence check after writing only logs; it does not retry or throw.
            if (!FileExists(filePath))
            {
                Debug.Log("not found : " + filePath + " " + bytes.Length.ToString());
            }
        }

        //---------------------------------------------------

        public static List<ScenarioDescription> DeleteAutoSaveScenarios(string _sScenarioName, int OnAfterTurn)
        {
            // Deletes the auto-saves of one scenario from a given turn on and returns their
            // descriptions, whose FileInfo entries then refer to deleted files. Example: saves at
            // turns 3, 5 and 7 with OnAfterTurn 5 delete the saves of turns 5 and 7.
            List<ScenarioDescription> aScenarios = new List<ScenarioDescription>();

            DirectoryInfo dirInfo = new DirectoryInfo(getStreamingAssetsPath("AutoSave"));

            // Scenario names from the save headers are compared without the ".scen" extension,
            // exactly and case-sensitively.
            _sScenarioName = _sScenarioName.Replace(".scen", "");

            ScenarioType nScenarioType = ScenarioType.TestScenario;
            int nDifficulty = 0;
            int nTurn = 0;

            string sScen = "";

            // Only files named "Auto Save " followed by anything and ending in .scen are
            // considered.
            foreach (var fileInfo in dirInfo.GetFiles("Auto Save *.scen"))
            {
                // The header reader fills the ref values from the file's first two lines; they are
                // declared outside the loop and passed into each call.
                bool bChecked = ReadFirstAndSecondLine(fileInfo.Name, Types.ScenarioTypeToLoad.AutoSave, ref nScenarioType, ref nDifficulty, ref nTurn, ref sScen);

                if (bChecked)
                {
                    ScenarioDescription sd = new ScenarioDescription();
                    sd.sScenarioName = sScen;
                    sd.sFileName = fileInfo.Name;
                    sd.ScenarioType = nScenarioType;
                    sd.nDifficulty = nDifficulty;
                    sd.nTurn = nTurn;
                    sd.FileInfo = fileInfo;

                    if (_sScenarioName == sScen)
                    {
                        if (nTurn >= OnAfterTurn)
                        {
                            aScenarios.Add(sd);
                        }
                    }
                }
            }

            // Files are deleted in a second loop after the directory listing is finished; a failed
            // delete is logged and that description is still returned.
            foreach (ScenarioDescription sd in aScenarios)
            {
                Debug.Log("Delete " + sd.nTurn.ToString() + " " + sd.sFileName);

                try
                {
                    sd.FileInfo.Delete();
                }
                catch
                {
                    Debug.Log("Error in delete auto save " + sd.sFileName);
                }
            }

            return aScenarios;
        }

        //---------------------------------------------------

        public static bool CheckMapandLOSfiles(string sFileName, ScenarioTypeToLoad scenarioTypeToLoad, ref ScenarioType nScenarioType
            , ref int nDfficulty, ref int nTurn, ref string _sScenarioName)
        {
            // Checks an auto-save header: the first line must start with "File" and gives the
            // scenario type in field 1 and the difficulty in field 3; the second must start with
            // "Scenario" and gives the name in field 1, the map name in field 3 and the turn in
            // field 4. The file is always read from the AutoSave folder, whatever
            // scenarioTypeToLoad says.
            string sFileNamePath = "";

            sFileNamePath = Functions.MakeStreamingAssetsPathToFile("AutoSave", sFileName);

            if (!FileExists(sFileNamePath))
            {
                Debug.Log("File not exsists " + sFileNamePath);

                return false;
            }

            System.IO.StreamReader file = new System.IO.StreamReader(sFileNamePath);

            bool bSuccess = false;
            bool bScen = false;

            string sResourceFile = "";

            if (file != null)
            {
                string line;

                // ReadLine returns null at the end of the file, so an empty file throws here and
                // the exception reaches the caller.
                string[] words = file.ReadLine().Split(';');
                if (words[0] == "File")
                {
                    nScenarioType = (ScenarioType)Functions.StringToInt(words[1]);
                    nDfficulty = Functions.StringToInt(words[3]);

                    // The type filter: AutoSave accepts any stored type, the other values require
                    // the header type to match; any other ScenarioTypeToLoad leaves bScen false.
                    switch (scenarioTypeToLoad)
                    {
                        case ScenarioTypeToLoad.AutoSave:
                            {
                                bScen = true;
                                break;
                            }
                        case ScenarioTypeToLoad.SingleScenario:
                            {
                                bScen = nScenarioType == ScenarioType.SingleScenario;
                                break;
                            }
                        case ScenarioTypeToLoad.CampaignScenario:
                            {
                                bScen = nScenarioType == ScenarioType.CampaignScenario;
                                break;
                            }
                        case ScenarioTypeToLoad.TestScenario:
                            {
                                bScen = nScenarioType == ScenarioType.TestScenario;
                                break;
                            }
                        case ScenarioTypeToLoad.TutorialScenario:
                            {
                                bScen = nScenarioType == ScenarioType.TutorialScenario;
                                break;
                            }
                    }
                }

                line = file.ReadLine();

                file.Close();

                // A second line that is missing throws at Trim, and one with fewer than 18 fields
                // throws at words[17].
                if ("" != line.Trim())
                {
                    words = line.Split(';');
                    if (words[0] == "Scenario")
                    {
                        _sScenarioName = words[1];
                        sResourceFile = words[3] + ".final";

                        sFileNamePath = Functions.MakePathToFinal(sResourceFile);

                        // When field 17 reads as true, only the exact text "1", the save counts as
                        // valid without a map file; otherwise the map file "<field 3>.final" must
                        // exist in Maps/Final.
                        if (Functions.StringToBool(words[17]))
                        {
                            bSuccess = true;
                        }
                        else
                        if (FileExists(sFileNamePath))
                        {
                            bSuccess = true;
                        }

                        nTurn = Functions.StringToInt(words[4]);
                    }
                }
            }

            // Logged only when the map check failed; a save with a valid map but the wrong type
            // returns false without a log.
            if (!bSuccess)
            {
                Debug.Log(sFileName + " ->  Map Not Found >" + sResourceFile + "<");
            }

            // Both checks must pass: the map is present or not needed, and the stored type fits
            // the requested one.
            return bSuccess && bScen;
        }

        //---------------------------------------------------

        public static bool ReadFirstAndSecondLine(string sFileName, ScenarioTypeToLoad scenarioTypeToLoad, ref ScenarioType nScenarioType
                   , ref int nDfficulty, ref int nTurn, ref string _sScenarioName)
        {
            // Reads the same two header lines as CheckMapandLOSfiles without the map or type
            // checks, also always from the AutoSave folder.
            string sFileNamePath = "";

            sFileNamePath = Functions.MakeStreamingAssetsPathToFile("AutoSave", sFileName);

            if (!FileExists(sFileNamePath))
            {
                Debug.Log("File not exsists " + sFileNamePath);

                return false;
            }

            System.IO.StreamReader file = new System.IO.StreamReader(sFileNamePath);

            if (file != null)
            {
                string line;

                string[] words = file.ReadLine().Split(';');
                // If the first line does not start with "File", the type and difficulty keep
                // whatever values the caller passed in.
                if (words[0] == "File")
                {
                    nScenarioType = (ScenarioType)Functions.StringToInt(words[1]);
                    nDfficulty = Functions.StringToInt(words[3]);
                }

                line = file.ReadLine();

                file.Close();

                if ("" != line.Trim())
                {
                    words = line.Split(';');
                    if (words[0] == "Scenario")
                    {
                        _sScenarioName = words[1];

                        nTurn = Functions.StringToInt(words[4]);
                    }
                }
            }

            // Returns true for any existing file even when neither header matched, so true means
            // only that the file was found and read.
            return true;
        }

        //---------------------------------------------------

        public static class WaitFor
        {
            //-----------

            public static System.Collections.IEnumerator Frames(int frameCount)
            {
                // Yields null once per frame, so Frames(3) resumes the caller after three frames;
                // 0 or a negative count finishes at once.
                while (frameCount > 0)
                {
                    frameCount--;
                    yield return null;
                }
            }

            //-----------

            public static System.Collections.IEnumerator Seconds(float fSeconds)
            {
                // Waits in scaled time, so it never ends while Time.timeScale is 0.
                yield return new UnityEngine.WaitForSeconds(fSeconds);
            }
        }

        //---------------------------------------------------

    }

    //--------------------------------------------------
}
