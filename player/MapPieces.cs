// The map scenes' pieces, as the Unity scenes hold them: the tile catalogues (one template per six-side pattern in each
// hill, trench and road list), the railway pieces, tree, building and deco templates, and the map editor's palette (one
// EditScrollToggle per tool under its panel, its Toggle wired to EditScrollToggle.ToggleClick as in the scene). Art is
// blank parts.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Types;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class MapPieces
    {
        // The building templates: name (leading number = BuildingID), terrain, height, storeys above the ground floor.
        static readonly (string name, TerrainType terrain, BuildingElevationType height, int storeys)[] buildings =
        {
            ("1_Wooden House", TerrainType.WooddenBuilding, BuildingElevationType.Building_1, 0),
            ("2_Stone House", TerrainType.StoneBuilding, BuildingElevationType.Building_2, 1),
        };

        /// <summary>Fills the catalogues of a HillManager, TerrainManager or TreeManager; for the map editor's WorldMapEdit
        /// also makes the palette. Other components are left alone; a list already filled stays.</summary>
        public static void Fill(Component c)
        {
            switch (c)
            {
                case HillManager: Patterns(c); break;
                case TerrainManager terrain: Patterns(c); Rails(terrain); break;
                case TreeManager: Trees(c); break;
                case DekoManager dm when dm.aMastsDeko_Prefabs.Count == 0: Decos(dm); break;
                case WorldMapEdit w: Palette(w); break;
                // The loader's own tiles cover the whole hex: flat ground and the full level 1 and 2 hills.
                case MapLoader m:
                    foreach (var f in typeof(MapLoader).GetFields().Where(f => f.FieldType == typeof(Hill_Tile)))
                        if (f.GetValue(m) is Hill_Tile h && h != null)
                        {
                            foreach (var side in sides) typeof(Hill_Tile).GetField(side).SetValue(h, true);
                            h.ElevationType = f.Name.Contains("Level_2") ? ElevationType.Hill_2 : f.Name.Contains("Level_1") ? ElevationType.Hill_1 : ElevationType.Zero;
                        }
                    break;
                case DebugCross d when d.HexSideTriangles.Count == 0:
                    for (int i = 0; i < 6; i++) d.HexSideTriangles.Add(Child(d.transform, "HexSideTriangle" + i).AddComponent<SpriteRenderer>());
                    break;
                case PosGrid g when g.aPositions.Count == 0: Spots(g); break;
                case ReinForcementArrow a when a.MeshCollider != null && a.MeshCollider.sharedMesh == null: ArrowModel(a.MeshCollider); break;
                case Hill_Tile t: GroundTop(t); break;
                // A single terrain tile (WaterHexFog_TilePrefab, GraveYardHex_TilePrefab ...) is its model, of the type its name tells
                // (a town square is kept as a beach, in the hex's second tile).
                case Hex_Tile t when t.GetComponentInChildren<MeshRenderer>(true) == null:
                    t.gameObject.AddComponent<MeshRenderer>();
                    Enum.TryParse(t.name.Replace("Edit", "").Replace("Square", "Beach").Split("Hex")[0], true, out t.Hex_Tile_Type);
                    break;
                case PosGridFlag f when f.aPositions.Count == 0:
                    for (int i = 0; i < 10; i++)
                    {
                        var slot = Child(f.transform, "PosFlag" + i).AddComponent<PosFlag>();
                        slot.transform.localPosition = new Vector3(-1.6f + 0.8f * (i % 5), 2f, 1.2f - 0.8f * (i / 5));
                        f.aPositions.Add(slot);
                    }
                    break;
            }
            if (c is TerrainManager tm && tm.aBuildingRoot_Prefabs.Count == 0)
                foreach (var b in buildings)
                {
                    var root = Template<BuildingRoot>(b.name);
                    root.terrainType = b.terrain;
                    root.BuildingElevation = b.height;
                    for (int level = 0; level <= b.storeys + 1; level++)
                    {
                        var part = Child(root.transform, level > b.storeys ? "Roof" : "Level" + level);
                        part.AddComponent<MeshRenderer>();
                        // Its ruin: a renderer of the same name elsewhere in the building.
                        Child((root.transform.Find("Ruin") ?? Child(root.transform, "Ruin").transform), part.name).AddComponent<MeshRenderer>();
                        var building = part.AddComponent<Building>();
                        building.BuildingLevel = level > b.storeys ? BuildingLevelType.Roof : (BuildingLevelType)(level + 1);
                        building.BuildingElevation = b.height;
                        // A storey (not the roof) carries its cage hex, shown where a unit may enter that storey.
                        if (level > b.storeys) continue;
                        var cage = Child(part.transform, "Cage");
                        cage.AddComponent<MeshRenderer>();
                        cage.AddComponent<MeshCollider>();
                        cage.AddComponent<PositionHex>().positionHex_Type = PositionHex_Type.CageHex;
                    }
                    tm.aBuildingRoot_Prefabs.Add(root);
                }
        }

        static readonly string[] sides = { "h_NW", "h_NO", "h_O", "h_SO", "h_SW", "h_W" };

        // Every empty list of a tile class with the six side flags gets 64 templates, one per pattern; hill tiles take the
        // level their list is for (aHillLevel_<n>_Prefabs, 0 = valley).
        static void Patterns(Component owner)
        {
            foreach (var f in owner.GetType().GetFields().Where(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)))
            {
                var t = f.FieldType.GetGenericArguments()[0];
                if (t.GetField("h_NW") == null || !(f.GetValue(owner) is IList list) || list.Count > 0) continue;
                for (int p = 0; p < 64; p++)
                {
                    var tile = Template(t, f.Name + " " + Convert.ToString(p, 2).PadLeft(6, '0'));
                    for (int i = 0; i < 6; i++) t.GetField(sides[i]).SetValue(tile, (p & (32 >> i)) != 0);
                    if (tile is Hill_Tile h && f.Name.StartsWith("aHillLevel_"))
                        h.ElevationType = f.Name[11] == '0' ? ElevationType.Depression : (ElevationType)Enum.Parse(typeof(ElevationType), "Hill_" + f.Name[11]);
                    if (tile is Hill_Tile ground) GroundTop(ground);
                    list.Add(tile);
                }
            }
        }

        // The railway pieces, one per variant (a rail tool's HexRange): the track and its ruin are the tile's children named after
        // it, as Hex_Tile finds them. The editor's preview pieces are objects of the scene, off until a rail tool shows one.
        static readonly string[] rails = { "RailRoad Straight", "RailRoad Curve" };
        static void Rails(TerrainManager tm)
        {
            if (tm.aRailRoad_Prefabs.Count > 0) return;
            for (int i = 0; i < rails.Length; i++)
            {
                tm.aRailRoad_Prefabs.Add(Rail(Scenes.NewPrefab(i + "_" + rails[i]), rails[i]));
                var preview = Child(tm.transform, i + "_" + rails[i]);
                preview.SetActive(false);
                tm.aRailRoad_Edit_Prefabs.Add(Rail(preview, rails[i]));
            }
        }

        static Hex_Tile Rail(GameObject g, string track)
        {
            foreach (var part in new[] { track, track + "_R" }) Child(g.transform, part).AddComponent<MeshRenderer>();
            var t = g.AddComponent<Hex_Tile>();
            t.Hex_Tile_Type = Hex_Tile_Type.Railroad;
            foreach (var k in CodeScan.OwnComponents(typeof(Hex_Tile)).Where(k => !k.IsAbstract && g.GetComponent(k) == null)) g.AddComponent(k);
            return t;
        }

        // The deco templates (leading number = its ID, which a Deko reads from its name when it wakes and the manager looks it
        // up by): objects of the scene, parked off the map where the editor parks its previews. A mast stands where it is put,
        // a centre piece in the middle of its hex.
        static readonly (string name, DekoType type)[] decos = { ("0_Telegraph Pole", DekoType.Mast), ("1_Haystack", DekoType.Mast), ("2_Well", DekoType.Center) };
        static void Decos(DekoManager dm)
        {
            foreach (var (name, type) in decos)
            {
                var g = Child(dm.transform, name);
                g.transform.position = new Vector3(-100f, -300f, 0f);
                g.AddComponent<MeshRenderer>();
                var d = g.AddComponent<Deko>();
                d.dekoType = type;
                dm.aMastsDeko_Prefabs.Add(d);
            }
        }

        // Each tree list (a<Kind>_Prefabs, a<Kind>_FogPrefabs) gets three templates of its tree type (reeds are marsh).
        static void Trees(Component owner)
        {
            foreach (var f in owner.GetType().GetFields().Where(f => f.FieldType == typeof(System.Collections.Generic.List<Tree>)))
            {
                var list = (System.Collections.Generic.List<Tree>)f.GetValue(owner);
                var kind = f.Name.Substring(1, f.Name.IndexOf('_') - 1);
                if (list.Count > 0 || !Enum.TryParse(kind == "Reed" ? "Marsh" : kind, out TreeType type)) continue;
                for (int i = 0; i < 3; i++)
                {
                    var tree = Template<Tree>(kind + " " + i);
                    tree.treeType = type;
                    tree.gameObject.layer = LayerMask.NameToLayer("Tree");
                    list.Add(tree);
                }
            }
        }

        // A ground tile's top, as its model has it: a flat hexagon (corner radius 2 x 3.42, as HexField lays the hexes) at its
        // level's height (2.435 a level, as Hex lifts its centre; a valley 2.435 down), on the Ground layer, which the
        // navigation bake and mouse rays meet. Single templates tell their level by name (Hex_Tile_Level_1_Prefab ...).
        static readonly System.Collections.Generic.Dictionary<float, Mesh> tops = new();
        static void GroundTop(Hill_Tile t)
        {
            var mc = t.GetComponent<MeshCollider>() ?? t.gameObject.AddComponent<MeshCollider>();
            if (mc.sharedMesh != null) return;
            var e = t.name.StartsWith("aHillLevel_") ? t.ElevationType : t.name.Contains("Level_") ? (ElevationType)(t.name[t.name.IndexOf("Level_") + 6] - '0') : ElevationType.Zero;
            float y = e == ElevationType.Depression ? -2.435f : e == ElevationType.Hill_4 ? 9.74f : 2.435f * (int)e;
            if (!tops.TryGetValue(y, out var top))
            {
                var v = new Vector3[7];
                var tri = new int[18];
                v[0] = new Vector3(0f, y, 0f);
                for (int i = 0; i < 6; i++)
                {
                    float a = i * Mathf.PI / 3f;
                    v[i + 1] = new Vector3(6.84f * Mathf.Cos(a), y, 6.84f * Mathf.Sin(a));
                    tri[3 * i + 1] = i + 1; tri[3 * i + 2] = i == 5 ? 1 : i + 2;
                }
                tops[y] = top = new Mesh { name = "HexTop" + y, vertices = v, triangles = tri };
            }
            mc.sharedMesh = top;
            t.gameObject.layer = LayerMask.NameToLayer("Ground");
        }

        // A reinforcement arrow's model, which the mouse finds on the ReinforcementsArrow layer: a flat strip 5 wide lying from
        // near its hex's centre out over the border hex it faces (the arrow turns to the border, its forward z; hexes are 11.85
        // apart), where the map has no usable hex. Its collider is on a child, as MapStrategic expects.
        static void ArrowModel(MeshCollider mc)
        {
            var v = new[] { new Vector3(-2.5f, 0.5f, 3f), new Vector3(2.5f, 0.5f, 3f), new Vector3(2.5f, 0.5f, 15f), new Vector3(-2.5f, 0.5f, 15f) };
            mc.sharedMesh = new Mesh { name = "ReinforcementArrow", vertices = v, triangles = new[] { 0, 2, 1, 0, 3, 2 } };
            mc.gameObject.layer = LayerMask.NameToLayer("ReinforcementsArrow");
        }

        // A hex's soldier spots: 7 rows of 7 across the hex (side 3.42), numbered row by row; each row lists its spots.
        static void Spots(PosGrid g)
        {
            for (int r = 0; r < 7; r++)
            {
                var row = Child(g.transform, "PosRow" + r).AddComponent<PosRow>();
                for (int i = 0; i < 7; i++)
                {
                    var pos = Child(g.transform, "Pos" + (r * 7 + i)).AddComponent<Pos>();
                    pos.transform.localPosition = new Vector3(-2.1f + 0.7f * i, 0f, 2.1f - 0.7f * r);
                    row.aPositions.Add(pos);
                    g.aPositions.Add(pos);
                }
                g.aPosRows.Add(row);
            }
        }

        static GameObject Child(Transform parent, string name)
        {
            var g = new GameObject(name);
            g.transform.SetParent(parent, false);
            return g;
        }

        static T Template<T>(string name) where T : Component => (T)Template(typeof(T), name);
        static Component Template(Type t, string name)
        {
            var g = Scenes.NewPrefab(name);
            var c = g.AddComponent(t);
            g.AddComponent<MeshRenderer>();
            foreach (var k in CodeScan.OwnComponents(t).Where(k => !k.IsAbstract && g.GetComponent(k) == null)) g.AddComponent(k);
            return c;
        }

        // The palette: terrain, elevation, walls and hedges, roads and railways, decos and the buildings; the first tool of each
        // panel is its default.
        static void Palette(WorldMapEdit w)
        {
            var p = w.panelMainEditMap;
            if (p == null || p.PanelTerrain == null) return;
            Fill(w.MapLoader.TerrainManager);
            Fill(w.MapLoader.DekoManager);
            var group = p.PanelModeSelect.AddComponent<ToggleGroup>();
            EditTerrainType[] notTerrain = { EditTerrainType.undefined, EditTerrainType.StoneBuilding, EditTerrainType.WooddenBuilding, EditTerrainType.Bridge,
                EditTerrainType.Railway, EditTerrainType.ElevationUp, EditTerrainType.ElevationDown, EditTerrainType.Hill_1, EditTerrainType.Hill_2,
                EditTerrainType.Hill_3, EditTerrainType.Hill_4, EditTerrainType.Depression };
            foreach (var t in Enum.GetValues<EditTerrainType>().Except(notTerrain))
                Tool(p.PanelTerrain, t.ToString(), group, e => { e.TerrainType = t; e.HexRange = 1; });
            Tool(p.PanelTerrain, "Woods_3", group, e => { e.TerrainType = EditTerrainType.Woods; e.HexRange = 3; });
            foreach (var (name, t, range) in new[] { ("ElevationUp", EditTerrainType.ElevationUp, 1), ("ElevationUp_3", EditTerrainType.ElevationUp, 3), ("ElevationDown", EditTerrainType.ElevationDown, 1) })
                Tool(p.PanelElevation, name, group, e => { e.EditContentType = EditContentType.Elevation; e.TerrainType = t; e.HexRange = range; });
            foreach (var t in Enum.GetValues<EditWallsHedgesType>().Skip(1))
                Tool(p.PanelWallsHedges, t.ToString(), group, e => { e.EditContentType = EditContentType.WallsHedges; e.WallsHedgesType = t; });
            foreach (var t in Enum.GetValues<EditRoadsType>().Skip(1))
                Tool(p.PanelRoadBridges, t.ToString(), group, e => { e.EditContentType = EditContentType.Road; e.RoadsType = t; });
            for (int i = 0; i < rails.Length; i++)
            {
                int variant = i;
                Tool(p.PanelRoadBridges, rails[i].Replace("RailRoad", "Railway").Replace(' ', '_'), group, e => { e.EditContentType = EditContentType.Railway; e.HexRange = variant; });
            }
            // A deco entry shows its picture (child 0) and its ID (child 1).
            foreach (var d in w.MapLoader.DekoManager.aMastsDeko_Prefabs)
                Tool(p.PanelDekoSelect, d.name, group, e =>
                {
                    e.EditContentType = EditContentType.Deko; e.DekoType = d.dekoType; e.DekoID = myFunctions.Functions.ParseLeadingNumber(d.name);
                    Child(e.transform, "Image").AddComponent<Image>();
                    Child(e.transform, "Text").AddComponent<Text>();
                });
            foreach (var b in w.MapLoader.TerrainManager.aBuildingRoot_Prefabs)
                Tool(p.PanelBuildingSelect, b.name, group, e =>
                {
                    e.EditContentType = EditContentType.Buildings; e.buildingRoot = b;
                    e.EditBuildingType = b.terrainType == TerrainType.StoneBuilding ? EditBuildingType.Stone : EditBuildingType.Wodden;
                });
            // The panel's own references to palette entries (shown or hidden with water and ocean) are those entries.
            foreach (var (field, tool) in new[] { ("EditScrollToggle_Woods", "Woods"), ("EditScrollToggleShore", "Shore"), ("EditScrollToggleSqaure", "Beach") })
            {
                var f = typeof(PanelMainEditMap).GetField(field);
                if (f.GetValue(p) is EditScrollToggle old && old != null) UnityEngine.Object.DestroyImmediate(old.gameObject);
                f.SetValue(p, p.PanelTerrain.transform.Find("EditScrollToggle_" + tool).GetComponent<EditScrollToggle>());
            }
            w.Default_Terrain_ActiveEditScrollToggle = First(p.PanelTerrain);
            w.Default_Elevation_ActiveEditScrollToggle = First(p.PanelElevation);
            w.Default_WallHedge_ActiveEditScrollToggle = First(p.PanelWallsHedges);
            w.Default_Road_ActiveEditScrollToggle = First(p.PanelRoadBridges);
            w.Default_Building_ActiveEditScrollToggle = First(p.PanelBuildingSelect);
            w.Default_Deko_ActiveEditScrollToggle = First(p.PanelDekoSelect);
        }

        static EditScrollToggle First(GameObject panel) => panel.GetComponentsInChildren<EditScrollToggle>(true).First();

        // One palette entry "EditScrollToggle_<name>": European tools are not offered in the desert, desert ones not in Europe.
        static void Tool(GameObject panel, string name, ToggleGroup group, Action<EditScrollToggle> set)
        {
            var g = new GameObject("EditScrollToggle_" + name);
            g.AddComponent<RectTransform>();
            g.transform.SetParent(panel.transform, false);
            var toggle = g.AddComponent<Toggle>();
            toggle.group = group;
            var e = g.AddComponent<EditScrollToggle>();
            e.ButtonImage = g.AddComponent<Image>();
            e.bNotInDesert = new[] { "Woods", "Birchs", "Orchard", "Grain", "PlowedField", "Marsh", "Shore", "Hedge", "Bocage", "Stream" }.Any(name.StartsWith);
            e.bNotInEuropean = new[] { "Hamada", "Cactus", "Dune" }.Contains(name);
            set(e);
            toggle.onValueChanged.AddListener(_ => e.ToggleClick());
        }
    }
}
