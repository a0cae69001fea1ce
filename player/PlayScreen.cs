// The Play screen's tiles, as the main scene holds them: one ButtonPlayScenario for each built-in scenario the data holds
// (Resources/Scenarios/<name>.txt, its name one of the game's built-in names): a tutorial on the infantry bootcamp tab, a
// single scenario on its pairing's tab (player's nation against the computer's, from its Factions line) with the branch of
// its difficulty (one star: branch 1); and each built-in campaign (Resources/Campaign/<name>.txt) on the first free campaign
// tile of its pairing, which lies on the campaign tab. Art is blank images.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using N = Types.Nationality;

namespace Player
{
    public static class PlayScreen
    {
        public static void Fill(Component c)
        {
            if (!(c is PanelPlayGame p) || p.Panel_Infantry_Tutorial_Scenarios == null) return;
            var res = Path.Combine(StubEngine.ProjectRoot, "Assets", "Resources");
            foreach (var (name, lines) in Files(Path.Combine(res, "Scenarios")).Where(f => myFunctions.Functions.bIsResourceScenario(f.name)))
            {
                var file = lines.FirstOrDefault(l => l.StartsWith("File;"))?.Split(';');
                var sides = lines.FirstOrDefault(l => l.StartsWith("Factions;"))?.Split(';');
                if (file == null || file.Length < 4) continue;
                bool tutorial = file[1] == "2";
                var panel = tutorial ? p.Panel_Infantry_Tutorial_Scenarios : sides != null && sides.Length > 9 ? Tab(p, Pairing(sides[4], sides[8], sides[9])) : null;
                if (panel == null) continue;
                var g = new GameObject("ButtonPlayScenario " + name);
                g.AddComponent<RectTransform>();
                g.transform.SetParent(panel.transform, false);
                var b = g.AddComponent<ButtonPlayScenario>();
                b.theScenario = name;
                b.HintText = "";
                b.bIsTutorial = tutorial;
                if (!tutorial) b.ScenarioBranch = (Types.ScenarioBranch)myFunctions.Functions.StringToInt(file[3]);
                b.ButtonImage = g.AddComponent<Image>();
                b.MapImage = Part(g, "MapImage");
                b.LockImage = Part(g, "LockImage");
                b.TheActiveImage = Part(g, "TheActiveImage");
                b.NationImage = Part(g, "NationImage");
                Art(b);
            }
            // The campaign tiles' pairings, as PanelPlayGame.Init gives them.
            var tiles = new[] { (p.Campaign_1, (N.German, N.Russian)), (p.Campaign_2, (N.German, N.Russian)), (p.Campaign_3, (N.Russian, N.German)),
                (p.Campaign_4, (N.American, N.German)), (p.Campaign_5, (N.German, N.Russian)) }.ToList();
            foreach (var (name, lines) in Files(Path.Combine(res, "Campaign")).Where(f => myFunctions.Functions.bIsResourceCampaign(f.name)))
            {
                var sides = lines.FirstOrDefault(l => l.StartsWith("Factions;"))?.Split(';');
                if (sides == null || sides.Length < 6) continue;
                var pairing = Pairing(sides[2], sides[4], sides[5]);
                var tile = tiles.FirstOrDefault(t => t.Item1 != null && t.Item2 == pairing).Item1;
                if (tile == null) continue;
                tiles.RemoveAll(t => t.Item1 == tile);
                tile.transform.SetParent(p.Panel_Campaign.transform, false);
                tile.theScenario = name;
                tile.bIsCampaign = true;
                tile.ScenarioBranch = Types.ScenarioBranch.Branche_1;
                Art(tile);
            }
        }

        static System.Collections.Generic.IEnumerable<(string name, string[] lines)> Files(string dir) => !Directory.Exists(dir) ? Enumerable.Empty<(string, string[])>()
            : Directory.GetFiles(dir, "*.txt").OrderBy(f => f).Select(f => (Path.GetFileNameWithoutExtension(f), File.ReadAllLines(f)));

        // Player's nation against the computer's, from a Factions line's Axis nation, Allied nation and play-as-Axis flag.
        static (N, N) Pairing(string axis, string allied, string asAxis)
        {
            var (a, b) = (myFunctions.Functions.StringToNationality(axis), myFunctions.Functions.StringToNationality(allied));
            return myFunctions.Functions.StringToBool(asAxis) ? (a, b) : (b, a);
        }

        static GameObject Tab(PanelPlayGame p, (N, N) pairing) => pairing switch
        {
            (N.American, _) => p.Panel_American_Scenarios,
            (N.German, N.Russian) => p.Panel_German_Scenarios_vs_Russian,
            (N.German, N.American) => p.Panel_German_Scenarios_vs_American,
            (N.Russian, _) => p.Panel_Russian_Scenarios,
            _ => null,
        };

        static void Art(ButtonPlayScenario b)
        {
            b.Big_Picture_Sprite = Blank(b.theScenario);
            b.Map_sprite = Blank(b.theScenario + " map");
            b.MapGrey_sprite = Blank(b.theScenario + " map grey");
        }

        static Sprite Blank(string name)
        {
            var s = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
            s.name = name;
            return s;
        }

        static Image Part(GameObject parent, string name)
        {
            var g = new GameObject(name);
            g.AddComponent<RectTransform>();
            g.transform.SetParent(parent.transform, false);
            return g.AddComponent<Image>();
        }
    }
}
