/*
 * Builds the screen for region 1 from hand-made prefabs and checks how it shows progress and level
 * details. BuildScreen writes a profile file and starts the game components. It then creates a
 * four-node map whose nodes are chained through predecessors, a level detail prefab, and the
 * RegionGUI that places the map under Map/CenterCenter. Levels and Shown read the sprite name each
 * node and link shows, and Press sends button presses to named children.
 */
using System.IO;
using System.Linq;
using ProtoBuf;
using UnityEngine;
using Xunit;

public class RegionScreenTests : EngineTest
{
    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static string Shown(Component c)
    {
        // Reads the name of the sprite the component's tk2dSprite currently shows, so states can
        // be compared by name.
        var s = c.GetComponent<tk2dSprite>();
        return s.spriteNames[s.spriteId];
    }

    // Region 1's screen; passed: its levels 0 and 1, and region 0's level 2.
    RegionGUI BuildScreen()
    {
        var profile = new PersistentProfile();
        profile.Initialize(5, 6);
        // Index = region × 6 + level. Indices 6 and 7 are region 1's levels 0 and 1, and index 2
        // is region 0's level 2, which must not count on this screen.
        profile.levelProfiles[2].vehiclePassedID = profile.levelProfiles[6].vehiclePassedID = profile.levelProfiles[7].vehiclePassedID = 1;
        using (var file = File.Create(Path.Combine(tempFolder, "profile.bin")))
        {
            Serializer.Serialize(file, profile);
        }

        var game = new GameObject("Game");
        game.SetActive(false);
        game.AddComponent<PlayerProfile>();
        game.AddComponent<RegionLoader>().currentRegion = 1;
        game.AddComponent<ScreenController>();
        game.AddComponent<LevelLoader>().levelInfoTable = Shipped("LevelInfoTable.txt");
        game.AddComponent<ConfigurableLocalizer>().localisations = new[] { new ConfigurableLocalizer.LanguageNameAndTextFile { name = "EN", textFile = Shipped("English.txt") } };
        game.SetActive(true);

        var link = new GameObject("Link");
        Engine.MakePrefab(link);
        link.AddComponent<tk2dSprite>().spriteNames = new[] { "off", "on" };
        // Links switch between "off" and "on", and activeSprite names the one used for an enabled
        // link.
        link.AddComponent<Link>().activeSprite = "on";
        var map = new GameObject("RegionMap");
        Engine.MakePrefab(map);
        for (int level = 0; level < 4; level++)
        {
            var go = Child(map, "Level" + level + "Button");
            go.transform.position = new Vector3(level, 0, 0);
            go.AddComponent<tk2dSprite>().spriteNames = new[] { "todo", "todoSel", "done", "doneSel" };
            var node = go.AddComponent<Node>();
            node.linkPrefab = link.GetComponent<Link>();
            // Each node's predecessor is the button made just before it. For level 2, Take(2)
            // gives Level0 and Level1, and Skip(1) leaves Level1. Level 0 gets none, since Take(0)
            // is empty. So the map has three links.
            node.predecessors = map.transform.Cast<Transform>().Take(level).Skip(level - 1).ToArray();
            node.toDoSprite = "todo";
            node.toDoSelectedSprite = "todoSel";
            node.doneSprite = "done";
            node.doneSelectedSprite = "doneSel";
            go.AddComponent<Button>();
        }

        var bridge = new GameObject("LoadBridgePrefab");
        Engine.MakePrefab(bridge);
        // The level detail prefab; its labels and icons are filled from the chosen level's entry.
        var handler = bridge.AddComponent<LoadBridgeButtonHandler>();
        handler.levelNameLabel = Child(bridge, "Name").AddComponent<tk2dTextMesh>();
        handler.lengthLabel = Child(bridge, "Length").AddComponent<tk2dTextMesh>();
        handler.materialsLabel = Child(bridge, "Materials").AddComponent<tk2dTextMesh>();
        handler.woodIcon = Child(bridge, "Wood");
        handler.steelIcon = Child(bridge, "Steel");
        handler.concreteIcon = Child(bridge, "Concrete");
        handler.cableIcon = Child(bridge, "Cable");
        Child(bridge, "BackButton").AddComponent<Button>();
        Child(bridge, "PlayButton").AddComponent<Button>();

        var gui = new GameObject("RegionGUI");
        // Kept inactive until the handler and prefab references are set.
        gui.SetActive(false);
        var mapObject = Child(gui, "Map");
        mapObject.AddComponent<ScreenEdgeLayout>().GUICamera = new GameObject("GUICamera").AddComponent<Camera>();
        mapObject.AddComponent<RegionMapButtonHandler>();
        Child(mapObject, "CenterCenter");
        var regionGUI = gui.AddComponent<RegionGUI>();
        regionGUI.regionMapPrefab = map;
        regionGUI.loadBridgePrefab = bridge;
        // Path from the RegionGUI object to the child that receives the map instance.
        regionGUI.regionMapAttachmentPoint = "Map/CenterCenter";
        gui.SetActive(true);
        Engine.Frame();
        return regionGUI;
    }

    static string[] Levels(RegionGUI gui)
    {
        // GetComponentsInChildren returns the nodes in hierarchy order, Level0 to Level3.
        return gui.regionMap.GetComponentsInChildren<Node>().Select(Shown).ToArray();
    }

    static void Press(Component root, string button)
    {
        root.transform.Find(button).gameObject.SendMessage("OnMouseUpAsButton");
    }

    [Fact]
    public void MapShowsTheRegionsPassedLevelsAsDoneAndEnablesTheLinksLeavingThem()
    {
        RegionGUI gui = BuildScreen();

        // Level 0 shows as selected, and levels 0 and 1 are done. Level 2 is not done, though
        // region 0's level 2 was passed. Links leaving the done nodes are on; the one leaving
        // level 2 is off.
        Assert.Equal(new[] { "doneSel", "done", "todo", "todo" }, Levels(gui));
        Assert.Equal(new[] { "on", "on", "off" }, gui.regionMap.GetComponentsInChildren<Link>().Select(Shown));
    }

    [Fact]
    public void ChoosingALevelShowsItsInfoThenBackReturnsToTheMapAndPlayLoadsIt()
    {
        RegionGUI gui = BuildScreen();
        var handler = Object.FindObjectOfType<LoadBridgeButtonHandler>();
        Button level2 = gui.regionMap.transform.Find("Level2Button").GetComponent<Button>();

        Press(gui.regionMap.transform, "Level1Button");

        Assert.True(handler.enabled);
        Assert.Equal(new[] { "done", "doneSel", "todo", "todo" }, Levels(gui));
        // The name, length and materials text come from the shipped level table and English texts;
        // Creek uses wood and steel only.
        Assert.Equal(new[] { "Creek", "26 m", "Materials" }, new[] { handler.levelNameLabel, handler.lengthLabel, handler.materialsLabel }.Select(l => l.text));
        Assert.Equal(new[] { true, true, false, false }, new[] { handler.woodIcon, handler.steelIcon, handler.concreteIcon, handler.cableIcon }.Select(i => i.activeSelf));
        // The map stays in sight but takes no presses.
        Assert.False(level2.enabled);
        Assert.True(level2.GetComponent<MeshRenderer>().enabled && Object.FindObjectOfType<Camera>().enabled);

        Press(handler, "PlayButton");
        // The level loads only after a frame.
        Engine.Frame();
        Assert.Equal("Region1Level1", Application.loadedLevelName);

        // Back closes the panel and lets the map take presses again.
        Press(handler, "BackButton");
        Assert.False(handler.enabled);
        Assert.True(level2.enabled);
    }
}
