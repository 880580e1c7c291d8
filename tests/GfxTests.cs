using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GfxTests : EngineTest
{
    static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47 };

    [Fact]
    public void ScreenshotIsReadBackAsPngAndJpeg()
    {
        var camera = new GameObject("Camera").AddComponent<Camera>();
        camera.backgroundColor = Color.red;
        var texture = new RenderTexture(8, 4, 24);

        Screenshooter.TakeScreenshot(camera, 8, 4, texture);

        Assert.Equal(Color.red, texture.pixels[0]);
        // After capture, the camera's target texture is put back to null.
        Assert.Null(camera.targetTexture);
        byte[] png = Screenshooter.GetRenderTextureAsPNG(8, 4, texture);
        // In the PNG format, bytes 16 to 23 are the IHDR width and height as big-endian 32-bit
        // integers; here that is 8 and 4.
        Assert.Equal(Png.Concat(new byte[] { 0, 0, 0, 8, 0, 0, 0, 4 }), png.Take(4).Concat(png.Skip(16).Take(8)));
        // A JPEG file begins with the start-of-image marker FF D8, followed by the FF of the next
        // marker.
        Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF }, Screenshooter.GetRenderTextureAsJPEG(8, 4, texture, 75).Take(3));
    }

    [Fact]
    public void DeferredScreenshotIsSavedAsPngAndAvailableForOneFrame()
    {
        var shooter = new GameObject("Shooter").AddComponent<Screenshooter>();
        string path = Path.Combine(tempFolder, "shot.png");

        shooter.TakeAndSaveScreenshotDeferred(new GameObject("C").AddComponent<Camera>(), path, 8, 4, new RenderTexture(8, 4, 24));
        // Nothing is written until a frame has run, and the screenshot counts as available for
        // that one frame only.
        Assert.False(File.Exists(path));
        Engine.Frame();
        Assert.True(shooter.IsScreenshotAvailable());
        Assert.Equal(Png, File.ReadAllBytes(path).Take(4));
        Engine.Frame();
        Assert.False(shooter.IsScreenshotAvailable());
    }

    [Fact]
    public void DefaultScreenshotSizeFollowsTheScreenAndStartLogsMissingArt()
    {
        Screen.SetResolution(1024, 740, false);
        var go = new GameObject("Shots");
        go.SetActive(false);
        var shots = go.AddComponent<DefaultScreenshots>();
        shots.region0DefaultScreenshots = shots.region1DefaultScreenshots = shots.region3DefaultScreenshots = shots.region4DefaultScreenshots = new Texture2D[6];
        shots.region2DefaultScreenshots = new Texture2D[5];
        go.SetActive(true);

        string log = Log(() => Engine.Frame());

        RenderTexture s = shots.screenshotTexture, f = shots.facebookScreenshotTexture;
        // On a 1024×740 screen, the test expects a 352×240 screenshot texture and a 960×720
        // Facebook texture.
        Assert.Equal(new[] { 352, 240, 960, 720 }, new[] { s.width, s.height, f.width, f.height });
        // Two errors are expected: the placeholder slot screenshot is left unset, and region 2
        // gets 5 default screenshots where the other regions get 6.
        Assert.Equal("Error: No placeholder slot screenshot defined!\nError: Invalid number of default screenshots for regions!\n", log.Replace("\r", ""));
    }

    [Fact]
    public void TraceIsEmittedBehindTheObjectPerWayAndPerTime()
    {
        var spark = new GameObject("Spark");
        Engine.MakePrefab(spark);
        spark.AddComponent<PoolableObject>();
        var emitter = new GameObject("Emitter").AddComponent<TraceEffectEmitter>();
        emitter.emitObject = spark;
        emitter.wayPerEmission = 1;
        emitter.timePerEmission = 0.25f;

        foreach (float x in new[] { 0, 2.5f, 4 })
        {
            emitter.transform.position = new Vector3(x, 0, 0);
            // Each frame lasts 0.5 s, so with timePerEmission 0.25, two per-time sparks come out
            // per frame. With wayPerEmission 1, one per-way spark comes out per unit moved.
            Engine.Frame(0.5f);
        }

        // Per time: 0, 0 | 1.25, 2.5 | 3.25, 4; per way: 1, 2 | 3, 4.
        float[] xs = { 0, 0, 1, 1.25f, 2, 2.5f, 3, 3.25f, 4, 4 };
        // The order of FindObjectsOfType is not relied on; the positions are sorted first.
        Assert.Equal(xs, Object.FindObjectsOfType<PoolableObject>().Select(o => o.transform.position.x).OrderBy(x => x));

        // The emitter's own offset turns with it, and its position is not added twice.
        emitter.transformPosition = true;
        emitter.emitPosition = new Vector3(1, 0, 0);
        // Euler(0, 0, 90) turns the offset (1, 0, 0) into (0, 1, 0), so only the sparks from this
        // frame sit above y 0.5.
        emitter.transform.rotation = Quaternion.Euler(0, 0, 90);
        emitter.transform.position = new Vector3(5, 0, 0);
        Engine.Frame(0.5f);
        var turned = Object.FindObjectsOfType<PoolableObject>().Select(o => o.transform.position).Where(p => p.y > 0.5f);
        // Over the move from 4 to 5, the per-time sparks fall at 4.5 and 5 and the per-way spark
        // at 5. Rounding to 4 places absorbs the float error from the rotation.
        Assert.Equal(new[] { 4.5f, 5, 5 }, turned.Select(p => (float)System.Math.Round(p.x, 4)).OrderBy(x => x));
    }

    [Fact]
    public void ConstructionPlaneMovesAlongItsLocalYOnce()
    {
        var plane = new GameObject("Plane").AddComponent<MoveConstructionPlane>();
        // The 90° z rotation turns the plane's local y axis onto world x, so the shift shows up on
        // x only.
        plane.transform.rotation = Quaternion.Euler(0, 0, 90);

        Engine.Frame();
        // The second frame checks that the plane does not move again: x stays at 0.35.
        Engine.Frame();
        Assert.Equal(0.35f, plane.transform.position.x, 4);
        Assert.Equal(0f, plane.transform.position.y, 4);
    }

    [Fact]
    public void MouseButtonsAreFingersFollowingTheMouse()
    {
        var mouse = new GameObject("Mouse").AddComponent<MouseGestures>();
        var phases = new[] { 10, 10, 30, 30 }.Select((x, frame) =>
        {
            // The mouse sits at x 10, 10, 30, 30 over four frames, with button 0 held only in the
            // first three.
            Engine.Frame(0.02f, new Vector3(x, 10, 0), frame < 3 ? new[] { 0 } : new int[0]);
            return mouse.Fingers[0].Phase + " " + mouse.Fingers[1].Phase;
        }).ToArray();

        // The phases run: press gives Began, no movement gives Stationary, 10→30 gives Moved,
        // release gives Ended. Button 1 is never pressed, so finger 1 stays None.
        Assert.Equal(new[] { "Began None", "Stationary None", "Moved None", "Ended None" }, phases);
        Assert.Equal(new Vector2(30, 10), mouse.Fingers[0].Position);
    }
}
