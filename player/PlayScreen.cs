// The Play screen's scenario tiles, as the main scene holds them: one ButtonPlayScenario for each built-in tutorial the data
// holds (Resources/Scenarios/<name>.txt of scenario type Tutorial, its name one of the game's built-in names), on the infantry
// bootcamp tab. Art is blank images.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class PlayScreen
    {
        public static void Fill(Component c)
        {
            if (!(c is PanelPlayGame p) || p.Panel_Infantry_Tutorial_Scenarios == null) return;
            var dir = Path.Combine(StubEngine.ProjectRoot, "Assets", "Resources", "Scenarios");
            if (!Directory.Exists(dir)) return;
            foreach (var file in Directory.GetFiles(dir, "*.txt").OrderBy(f => f))
            {
                var name = Path.GetFileNameWithoutExtension(file);
                var head = File.ReadLines(file).FirstOrDefault()?.Split(';');
                if (!myFunctions.Functions.bIsResourceScenario(name) || head == null || head.Length < 2 || head[1] != "2") continue;
                var g = new GameObject("ButtonPlayScenario " + name);
                g.AddComponent<RectTransform>();
                g.transform.SetParent(p.Panel_Infantry_Tutorial_Scenarios.transform, false);
                var b = g.AddComponent<ButtonPlayScenario>();
                b.theScenario = name;
                b.HintText = "";
                b.bIsTutorial = true;
                b.ButtonImage = g.AddComponent<Image>();
                b.MapImage = Part(g, "MapImage");
                b.LockImage = Part(g, "LockImage");
                b.TheActiveImage = Part(g, "TheActiveImage");
                b.NationImage = Part(g, "NationImage");
            }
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
