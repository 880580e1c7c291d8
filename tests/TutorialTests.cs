/*
 * Runs the in-game tutorial from start to end. The test builds a localizer with three texts, a GUI
 * with two buttons and a foldout, and an Ingame component whose tutorial elements name those
 * buttons and glow prefabs. It then presses OK through each step, checking the text shown and how
 * many glow animations play. At the end it checks that the foldout is closed and the game is in
 * edit state.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Element = TutorialButtonHandler.TutorialElement;
using Foldout = TutorialButtonHandler.TutorialElement.FoldoutAction;

public class TutorialTests : EngineTest
{
    static Transform Glow(bool animationOnChild)
    {
        // A glow prefab whose Animation sits on the root or on a child "Pulse"; the second step
        // shows both kinds playing.
        var glow = new GameObject("Glow");
        Engine.MakePrefab(glow);
        (animationOnChild ? OverviewTests.Child(glow, "Pulse") : glow).AddComponent<Animation>();
        return glow.transform;
    }

    static Element Step(string text, Foldout foldout, Transform[] highlighted, params Transform[] glows)
    {
        return new Element { text = text, foldoutAction = foldout, elementsToHighlight = highlighted, highlightPrefabs = glows };
    }

    static Animation[] Playing()
    {
        // Counts the glows shown through their playing Animations.
        return Object.FindObjectsOfType<Animation>().Where(a => a.isPlaying).ToArray();
    }

    [Fact]
    public void TutorialWalksThroughItsElementsAndEndsInEditState()
    {
        var localizer = new GameObject("Localizer");
        localizer.SetActive(false);
        // Three tab-separated entries, separated by \n.
        localizer.AddComponent<ConfigurableLocalizer>().localisations = new[] { new ConfigurableLocalizer.LanguageNameAndTextFile { name = "English", textFile = new TextAsset("T1\tBuild here\nT2\tPick a material\nT3\tNow start") } };
        localizer.SetActive(true);

        var gui = new GameObject("GUI");
        var build = OverviewTests.Child(gui, "BuildButton").transform;
        build.position = new Vector3(4, 2, 7);
        var start = OverviewTests.Child(gui, "StartButton").transform;
        var foldout = OverviewTests.Child(gui, "Foldout");
        // The foldout starts closed, so opening it in step T1 can be seen.
        foldout.SetActive(false);
        // Kept inactive while Ingame and its handler are wired up.
        gui.SetActive(false);
        var ingame = gui.AddComponent<Ingame>();
        var handler = ingame.tutorialButtonHandler = OverviewTests.Child(gui, "Tutorial").AddComponent<TutorialButtonHandler>();
        handler.messageBoxPrefab = OverviewTests.Box("OKButton", false);
        ingame.GUICamera = OverviewTests.Child(gui, "Camera").AddComponent<Camera>();
        ingame.foldouts = new[] { foldout };
        ingame.tutorialElements = new[] {
            Step("T1", Foldout.Show, new[] { build }, Glow(false)),
            Step("T2", Foldout.Hide, new[] { build, start }, Glow(true), Glow(false)),
            Step("T3", Foldout.None, new Transform[0]) }.ToList();
        gui.SetActive(true);

        Engine.Frame();
        Assert.Equal("Build here", handler.GetComponentInChildren<MessageBox>().text);
        // The glow takes the build button's x and y, but its z comes out as 3 rather than the
        // button's 7.
        Assert.Equal(new Vector3(4, 2, 3), Playing().Single().transform.position);
        Assert.True(foldout.activeSelf);
        Assert.Equal(Ingame.State.Tutorial, ingame.state);

        // Each OK advances one step: T2 shows two glows, one per highlighted element; T3 shows
        // none; after T3 the box closes.
        foreach (var (text, glows) in new[] { ("Pick a material", 2), ("Now start", 0), (null, 0) })
        {
            handler.GetComponentInChildren<SpriteButton>().SendMessage("OnMouseUpAsButton");
            Engine.Frame();
            Assert.Equal(text, handler.GetComponentsInChildren<MessageBox>().SingleOrDefault()?.text);
            Assert.Equal(glows, Playing().Length);
        }
        // T2 hid the foldout, and T3's None left it hidden.
        Assert.False(foldout.activeSelf);
        Assert.Equal(Ingame.State.Edit, ingame.state);
    }
}
