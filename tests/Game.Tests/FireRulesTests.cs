using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Fire rules through theTable, World.AllNotPinPercent and ResultReader with the shipped result
    // tables, for what the fire in the sample scenario (PlayTests.StackFiresAtAnEnemyInSightAsForecast…,
    // led squads on open ground) does not reach: cover, first fire at movers, cowering, a tank's main
    // gun, and the table's bounds. Hexes, the world and vehicle values are built here directly.
    [Collection("StubEngine")]
    public class FireRulesTests
    {
        static World NewWorld()
        {
            World world = new GameObject("World").AddComponent<World>();
            world.ResultReader_Immune.ReadResource();
            world.ResultReader_Calc_not_immune_not_inexperienced.ReadResource();
            return world;
        }

        static Hex NewHex(Types.TerrainType t)
        {
            Hex h = new Hex(1, 1, null, 0, 0);
            h.terrainType = t;
            return h;
        }

        [Fact]
        public void InfantryFireInTheOpenHarmsMoreThanBehindCover()
        {
            World world = NewWorld();
            theTable table = new theTable(world);
            bool bCancelsFFMO = false;
            int nOpen = NewHex(Types.TerrainType.Clear).getTerrainDRM(ref bCancelsFFMO, Types.ActionType.MoveInfantry);
            Assert.False(bCancelsFFMO);
            int nBuilding = NewHex(Types.TerrainType.StoneBuilding).getTerrainDRM(ref bCancelsFFMO, Types.ActionType.MoveInfantry);
            Assert.Equal(3, nBuilding - nOpen);

            // A squad of 6 FP at a morale 7 squad: the building's +3 lowers the chance, first fire
            // at it moving in the open (FFMO and FFNAM, -2) raises it.
            float fOpen = world.AllNotPinPercent(6, nOpen, 7);
            float fBuilding = world.AllNotPinPercent(6, nBuilding, 7);
            float fMovingInOpen = world.AllNotPinPercent(6, nOpen - 2, 7);
            Assert.True(fOpen > fBuilding + 0.1f);
            Assert.True(fMovingInOpen > fOpen);
            // Cowering (doubles, no leader) costs against the leader-directed table, whose rows
            // agree with the chance theTable works out from theIFT.
            float fDirected = world.ResultReader_Immune.AllNotPinPercent(6, nOpen, 7);
            Assert.True(fDirected > fOpen);
            Assert.InRange(fDirected, table.fGetProbabilityToBreak(6, 7, nOpen) - 0.04f, table.fGetProbabilityToBreak(6, 7, nOpen) + 0.02f);
        }

        static VehicleValuesInput NewVehicle(string sName, Types.GunType gun, Types.ArmorFactorType front, Types.ArmorFactorType side)
        {
            GameObject go = new GameObject(sName);
            go.SetActive(false);
            pTank tank = go.AddComponent<pTank>();
            VehicleValuesInput v = go.AddComponent<VehicleValuesInput>();
            v.GunType = gun;
            v.Af_Front_Hull = front;
            v.Af_Side_Hull = side;
            v.Init(tank);
            return v;
        }

        [Fact]
        public void TankMainGunToHitFallsWithRangeAndToKillWithArmour()
        {
            VehicleValuesInput firer = NewVehicle("Tank_75L", Types.GunType.Gun_75L, Types.ArmorFactorType.AF_8, Types.ArmorFactorType.AF_4);
            VehicleValuesInput target = NewVehicle("Target", Types.GunType.Gun_37, Types.ArmorFactorType.AF_14, Types.ArmorFactorType.AF_4);
            Assert.Equal(Types.GunSize.Long, firer.GunSize);
            // Final to-hit: the basic number less the gun's range DRM (a long barrel helps past 12).
            int nNear = theTable.GetBasicToHit(2, false, Types.TH_TargetType.VehicleTargetType) - theTable.nGunSizeRangeToHitModifcator(firer.nGunCaliber, 2, firer.GunSize, false, false);
            int nFar = theTable.GetBasicToHit(20, false, Types.TH_TargetType.VehicleTargetType) - theTable.nGunSizeRangeToHitModifcator(firer.nGunCaliber, 20, firer.GunSize, false, false);
            Assert.Equal(10, nNear);
            Assert.Equal(8, nFar);
            Assert.True(theTable.getLowerThanPercent(nNear - 1) > theTable.getLowerThanPercent(nFar - 1));
            // To kill: the front (14) resists more than the side (4) and the rear (3) of the target.
            int nRangeDRM = 0;
            float fFront = Calculations.fCalcAPArmorDestruction(firer.nAPBasicToKill, firer.nGunCaliber, target.nAf_Front_Hull, 6, 1, false, ref nRangeDRM);
            float fSide = Calculations.fCalcAPArmorDestruction(firer.nAPBasicToKill, firer.nGunCaliber, target.nAf_Side_Hull, 6, 1, false, ref nRangeDRM);
            float fRear = Calculations.fCalcAPArmorDestruction(firer.nAPBasicToKill, firer.nGunCaliber, target.nAf_Rear_Hull, 6, 1, false, ref nRangeDRM);
            Assert.True(fRear >= fSide && fSide > fFront && fFront > 0);
        }

        [Fact]
        public void ResultRowsAreFoundByColumnAndDRMAndAMissingColumnGivesNothing()
        {
            ResultReader reader = new ResultReader("Calc_not_immune_not_inexperienced");
            reader.ReadResource();
            // 5.5 FP fires on the 5 column; DRMs past the table's top count as its top.
            Assert.Equal(reader.AllNotPinPercent(5, 1, 8), reader.AllNotPinPercent(5.5f, 1, 8));
            Assert.Equal(reader.AllNotPinPercent(12, 6, 8), reader.AllNotPinPercent(12, 9, 8));
            Assert.True(reader.AllNotPinPercent(12, 0, 8) > reader.AllNotPinPercent(2, 0, 8));
            Assert.Equal(0, reader.AllNotPinPercent(0.5f, 0, 8));

            // A table with only the 2 FP column (column 2): 2.5 FP (column 3) finds no chunk.
            ResultReader small = new ResultReader("small");
            small.ReadLines(new List<string> { "2;2;0;0;0;0;0;7;0;0;5;10;20;15;0", "2;2;1;0;0;0;0;7;0;0;2;5;10;10;0" });
            Assert.Equal(0.35f, small.AllNotPinPercent(2, 0, 7), 3);
            Assert.Equal(0.17f, small.AllNotPinPercent(2, 3, 7), 3);
            Assert.Equal(0, small.AllNotPinPercent(2.5f, 0, 7));
        }

        // The Russian half squad at 4.7 of the sample scenario, broken (desperation lost), takes a K result: it dies.
        [Fact]
        public void BrokenHalfSquadHitByAKResultIsKilled()
        {
            using var game = new TestGame(steam: true);
            var world = PlayTests.LoadSample(game, "Sample Clash");
            Counter half = world.HexFieldStra.getHex(4, 7).aAlliedCounter.Single();
            Assert.True(half.bIsMMC && !half.bIsSquad);
            half.TakeInfantryDamage(Types.IFTResult.Breaks, Types.HeadOfBattleResult.NoEffect, Types.IFT_Source.IFT, false);
            half.pInfantry.LoseDesperation();
            Assert.Equal(Types.InfantryStatus.Broken, half.pInfantry.InfantryStatus);

            half.TakeInfantryDamage(Types.IFTResult.Ked, Types.HeadOfBattleResult.NoEffect, Types.IFT_Source.IFT, false);
            Assert.True(half.bIsKIAed);
        }

        // A fresh burning wreck skips its first kindling phase (here in melee, where no roll kindles);
        // on an easy kindling number the next phase's roll sets it aflame (the dice are seeded so it is not a 2).
        [Fact]
        public void FreshBurningWreckKindlesInItsSecondPhase()
        {
            using var game = new TestGame(steam: true);
            var world = PlayTests.LoadSample(game, "Sample Clash");
            Hex h = world.HexFieldStra.getHex(8, 3);
            h.terrainType = Types.TerrainType.Grain;
            world.CreatFlameBlazeSmoke(h.center).Init(h, Types.FireSmokeType.BurningWreckSmoke, -10, h.center);
            h.bIsMelee = true;
            h.FlameKindle(world.NonActiveFraction);
            h.bIsMelee = false;
            FieldInfo dice = typeof(myFunctions.Functions).GetField("MyRandom", BindingFlags.NonPublic | BindingFlags.Static);
            object oldDice = dice.GetValue(null);
            dice.SetValue(null, new System.Random(1));
            h.FlameKindle(world.NonActiveFraction);
            dice.SetValue(null, oldDice);
            Assert.True(h.bIsFlame);
        }

        // A new soldier of a British half squad (the Russian one at 4.7 as British) gets the Russian gear and carries his rifle.
        [Fact]
        public void BritishSoldierIsInitialisedWithHisRifle()
        {
            using var game = new TestGame(steam: true);
            var world = PlayTests.LoadSample(game, "Sample Clash");
            Counter half = world.HexFieldStra.getHex(4, 7).aAlliedCounter.Single();
            half.m_Nationality = Types.Nationality.Britain;
            Soldier soldier = Object.Instantiate(world.ScenarioLoader.pRussianHalfSquadInfantryPrefab.aSoldier[0]);
            soldier.Init(0, half, world);
            Assert.True(soldier.transform.Find("weapon_mosin_nagant").gameObject.activeSelf);
        }
    }
}
