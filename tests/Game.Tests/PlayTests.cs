using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("StubEngine")]
    public class PlayTests
    {
        // The sample scenario (made by the scenario editor on the sample map), loaded from the load dialog, stands on the map as
        // the file places it and is in the human's movement phase.
        [Fact]
        public void SampleScenarioLoadsItsCountersOnTheirHexes()
        {
            using var game = new TestGame(steam: true);
            var world = LoadSample(game, "Sample Clash");

            Assert.Equal(Types.Phase.PrepMovementPhase, world.Phase);
            Assert.Equal(1, world.nAktuelTurn);
            Assert.True(world.activePlayer.bHuman);
            Assert.Equal(Types.Fraction.Allied, world.activePlayer.Fraction);
            var at = world.aCounterList.Select(c => c.name.Split('(')[0].Trim() + "@" + c.actualCounterHex.sName).ToList();
            Assert.Equal(13, at.Count);
            Assert.Contains("Axis PzKpfw_IVH@8.3.0", at);
            Assert.Contains("Allied T34_M43@3.5.0", at);
            Assert.Contains("Allied 45mm_PTP_obr_42@2.8.0", at);
            Assert.Equal(3, world.HexFieldStra.getHex(3, 3).aAlliedCounter.Count);   // two squads and their leader
            Assert.Equal(2, world.HexFieldStra.getHex(6, 2).aAxisCounter.Count);
            Assert.All(world.aCounterList.Where(c => c.bIsInfantry && c.actualCounterHex.terrainType == Types.TerrainType.Clear),
                c => Assert.All(c.pInfantry.aSoldier, s => Assert.True(s.nPositionNumber >= 0)));
            // The turn-2 T-34 waits on its arrow.
            Assert.Single(world.ScenarioLoader.aReinForcementArrow);
            Assert.Equal("1.6.0", world.ScenarioLoader.aReinForcementArrow[0].setupHex.sName);
        }

        // The Russian half squad at 4.7 is selected with a click. 9.8, five hexes away in the woods, is past its MPs: no order.
        // 7.8, two open hexes and one of woods away, leaves it 2 MPs; ordered there, it walks its path hex by adjacent hex.
        [Fact]
        public void SelectedUnitMovesAlongItsPathButNotPastItsMPs()
        {
            using var game = new TestGame(steam: true);
            var world = LoadSample(game, "Sample Clash");
            Hex start = world.HexFieldStra.getHex(4, 7), target = world.HexFieldStra.getHex(7, 8);
            var unit = start.aAlliedCounter.Single();

            TestGame.Run("hex 4 7", "key Mouse0", "hex 9 8", "key Mouse1", "frames 2");
            Assert.True(world.activeCounter.bHasActives);
            Assert.True(world.GameUI.OrderPopUp.bHidden);
            TestGame.Run("hex 7 8");
            Assert.Equal("2", world.GameUI.InfoPopUp.TMP_MPsPercent.text);
            TestGame.Run("key Mouse1", "frames 2");
            Assert.Equal("2", world.GameUI.OrderPopUp.TMP_MPsPercent.text);
            Assert.Equal(start.sName, unit.actualCounterHex.sName);

            TestGame.Run("click OrderPopUp.GetButtonClick MoveInfantry");
            var path = new List<Hex> { start };
            for (int i = 0; i < 150 && (world.activeCounter.bMoving || path[^1] != target); i++)
            {
                StubEngine.RunFrame();
                if (unit.pInfantry.Flag.lastHex is Hex h && h != path[^1]) path.Add(h);
            }
            string walked = string.Join(" ", path.Select(h => h.sName));
            Assert.Equal(target.sName, unit.actualCounterHex.sName);
            Assert.EndsWith(target.sName, walked);
            Assert.Equal(myFunctions.Functions.hexDistance(start, target), path.Count - 1);
            for (int i = 1; i < path.Count; i++)
                Assert.True(path[i].bIsAdjacent(path[i - 1]), walked);
        }

        // The Russian stack at 3.3 (two 4-4-7 squads with an LMG, a 9-1 leader) aims at the German 4-6-7 squad and its 9-1 leader
        // three open hexes away at 6.2: 10 FP (4 + 4 + 2), DRM -1 (the leader; open ground 0), and led fire does not cower, so
        // each target's line is the row of the immune table for its morale (the leader's 9; the squad's 7, 8 with its leader).
        // The fire result panel then shows that aiming and the results as the targets now stand: a whole-stack miss is one Miss
        // line, on the stack's first counter, for all of them (none broken, pinned, reduced or eliminated); otherwise each target's
        // lines (a squad reduced, eliminated), the last of its morale results (broken, pinned, Ok after heat of battle) as it stands.
        [Fact]
        public void StackFiresAtAnEnemyInSightAsForecastAndTheResultIsShown()
        {
            using var game = new TestGame(steam: true);
            var world = LoadSample(game, "Sample Clash");
            var targets = world.HexFieldStra.getHex(6, 2).aAxisCounter.ToList();
            var table = Resources.Load<TextAsset>("Calc_immune").text.Split('\n').Select(l => l.Trim().Split(';')).ToList();
            string Row(Counter c)
            {
                var f = table.Single(f => f.Length == 15 && string.Join(";", f[1..10]) == "10;-1;" + (c.bIsLeader ? "1;0;0;0;9" : "0;0;0;0;8") + ";0;0");
                int[] n = f[10..].Select(int.Parse).ToArray();   // KIA, K, broken, pinned, wounded
                return $"{n[0] + n[1] + n[2] + n[3]}%\tFP 10 Broken: {n[2]}% K: {n[1]}% KIA: {n[0]}% Pin: {n[3]}% Wounded: {n[4]}% {myFunctions.Functions.sGetFlagSymbol(c)}";
            }

            TestGame.Run("hex 3 3", "key Mouse0", "hex 6 2");
            string forecast = world.GameUI.InfoPopUp.TMP_FireDescription.text;
            Assert.Equal(2, targets.Count);
            Assert.All(targets, c => Assert.Contains(Row(c), forecast));

            TestGame.Run("key Mouse1", "frames 2", "click OrderPopUp.GetButtonClick FireInfantryNormalRange");
            for (int i = 0; i < 300 && world.activeCounter.bHasUnAnimatedDisplayContainers(); i++) StubEngine.RunFrame();
            var panel = world.GameUI.FireResultDescription;
            Assert.Equal(forecast, panel.TMP_FireDescription.text);
            var shown = panel.aResultsList.Where(r => r.gameObject.activeSelf).Select(r => r.GetComponentInChildren<TMPro.TMP_Text>(true).text).ToList();
            string miss = shown.FirstOrDefault(s => s.EndsWith(" Miss"));
            foreach (var c in targets)
            {
                var lines = miss != null ? new List<string> { miss } : shown.Where(s => s.StartsWith(myFunctions.Functions.sGetFlagSymbol(c))).ToList();
                Assert.NotEmpty(lines);
                string result = string.Join(" ", lines), status = lines.LastOrDefault(s => new[] { "KIA", "Broken", "Pinned", "Ok" }.Any(s.Contains)) ?? "";
                Assert.Equal((result.Contains("KIA"), result.Contains("Kill"), status.Contains("Broken"), status.Contains("Pinned")),
                    (c.bIsKIAed, c.pInfantry.bIsHalfSquadCrew, c.bIsBroken_OR_Desperate_OR_StunShock, c.bIsPinned));
            }
        }

        // The Russian stack at 3.3 is selected and fire pins one of its squads, not breaking it: when the selection is rebuilt
        // after the fire, the pinned squad drops out and the others stay selected.
        [Fact]
        public void PinnedUnitLeavesTheSelectionAfterFire()
        {
            using var game = new TestGame(steam: true);
            var world = LoadSample(game, "Sample Clash");
            var stack = world.HexFieldStra.getHex(3, 3).aAlliedCounter.ToList();
            TestGame.Run("hex 3 3", "key Mouse0");
            Assert.All(stack, c => Assert.True(c.bIsActiv));
            var squad = stack.First(c => c.bIsSquad);

            squad.TakeInfantryDamage(Types.IFTResult.Pins, Types.HeadOfBattleResult.NoEffect, Types.IFT_Source.IFT, false);
            world.activeCounter.ReActivate();
            Assert.True(squad.bIsPinned && !squad.bIsBroken_OR_Desperate_OR_StunShock);
            Assert.False(squad.bIsActiv);
            Assert.All(stack.Where(c => c != squad), c => Assert.True(c.bIsActiv));
        }

        // End Turn through the human's half runs the phases in the game's order (the computer's defensive fire in between); the
        // computer then plays its half, moving its units, and the next turn comes back to the human.
        [Fact]
        public void ComputerPlaysItsHalfTurnAndTheTurnComesBack()
        {
            using var game = new TestGame(steam: true);
            var world = LoadSample(game, "Sample Clash");
            var axis = world.aCounterList.Where(c => c.Fraction == Types.Fraction.Axis).Select(c => (c, c.actualCounterHex)).ToList();
            var seen = new List<Types.Phase> { world.Phase };
            Time.timeScale = 4;   // the game at four times its speed: the same play in fewer frames
            for (int i = 0; i < 1200 && !(world.nAktuelTurn == 2 && world.Phase == Types.Phase.PrepMovementPhase); i++)
            {
                if (world.activePlayer.bHuman && world.GameUI.ButtonEndTurn.bInteractabel && i % 10 == 0)
                    TestGame.Run("click GameUI.ButtonEndTurnClick");
                else StubEngine.RunFrame();
                if (world.Phase != seen[^1]) seen.Add(world.Phase);
            }
            var half = new[] { Types.Phase.PrepMovementPhase, Types.Phase.DefensiveFirePhase, Types.Phase.RoutPhase, Types.Phase.AdvancePhase,
                Types.Phase.CloseCombatPhase, Types.Phase.EndTurnPhase, Types.Phase.RallyPhase };
            Assert.Equal(half.Concat(half).Append(Types.Phase.PrepMovementPhase), seen);
            Assert.Equal(2, world.nAktuelTurn);
            Assert.True(world.activeTurnPlayer.bHuman);
            Assert.Contains(axis, a => a.c.actualCounterHex != a.actualCounterHex);
        }

        // The half squad at 4.7 is selected, the view is tilted past the markers' limit (as a drag with Shift does), and the
        // stack at 3.3 is selected in the tilted view: when the view tilts back, the selection marker stands on 3.3.
        [Fact]
        public void SelectionMarkerFollowsTheSelectionMadeWhileTheViewHidItsMarker()
        {
            using var game = new TestGame(steam: true);
            var world = LoadSample(game, "Sample Clash");
            TestGame.Run("hex 4 7", "key Mouse0", "frames 2");
            world.StrategyCam.SetInclination(0.9f);
            TestGame.Run("frames 5", "hex 3 3", "key Mouse0", "frames 2");
            Assert.True(world.ActiveHex.bHiddenByCamera);
            world.StrategyCam.SetInclination(0.3f);
            TestGame.Run("frames 5");
            Assert.True(world.ActiveHex.Arrows.enabled);
            Assert.Equal(world.HexFieldStra.getHex(3, 3).center, world.ActiveHex.transform.position);
        }

        // A result line given without a start delay (zero) on the fire result panel is shown at once.
        [Fact]
        public void ResultLineWithoutStartDelayIsShown()
        {
            using var game = new TestGame(steam: true);
            var world = LoadSample(game, "Sample Clash");
            var panel = world.GameUI.FireResultDescription;
            panel.SetResult("Hero", world.HexFieldStra.getHex(3, 3).aAlliedCounter[0], 0f);
            TestGame.Run("frames 5");
            var line = panel.aResultsList.First(r => r.gameObject.activeSelf);
            Assert.True(line.GetComponentInChildren<TMPro.TMP_Text>(true).enabled);
            Assert.True(line.GetComponentInChildren<UnityEngine.UI.Image>(true).enabled);
        }

        // The project's sample map, scenarios and campaign in a data folder of the test's own; the main scene's load dialog
        // (Play Solo) lists them and loads the entry named, from its campaign list when bCampaign.
        internal static World LoadSample(TestGame game, string entry, bool bCampaign = false)
        {
            var projectSA = Application.streamingAssetsPath;
            var sa = game.OwnStreamingAssets();
            foreach (var f in new[] { "Maps/Final/Sample Fields.final", "Scenarios/Single/Sample Clash.scen", "Scenarios/Single/Sample Clash 2.scen", "Scenarios/Campaign/Sample Campaign.camp" })
                File.Copy(Path.Combine(projectSA, f), Path.Combine(sa, f));
            var world = TestGame.Load("main");
            TestGame.Run("click PanelMainMenuUI.ButtonPlaySoloClick");
            if (bCampaign) TestGame.Run("click PanelLoadScenarioDialog.ButtonCampaignScenarioClick", "click PanelLoadScenarioDialog.SliderScenarioTypeChanged");
            TestGame.Run($"click \"TextScrollContentToggle[{entry}].SetOn\"", "click PanelLoadScenarioDialog.LoadScenario");
            WaitForStart(world);
            return world;
        }

        internal static void WaitForStart(World world)
        {
            for (int i = 0; i < 400 && !world.bStarted; i++) StubEngine.RunFrame();
            StubEngine.RunFrames(30);
            Assert.True(world.bStarted);
        }

    }
}
