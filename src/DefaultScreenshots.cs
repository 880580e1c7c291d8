/*
 * Holds designer-assigned screenshot textures and creates two render textures when the object
 * wakes. One render texture is sized from the current screen height and the other from a fixed
 * size field, and both get 24-bit depth buffers. Start only checks the setup: it logs an error
 * when the placeholder is missing or when any region array length differs from
 * LevelLoader.LEVEL_COUNT, and it corrects nothing.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/Bridge/Profile/DefaultScreenshots")]
public class DefaultScreenshots : SingletonMonoBehaviour<DefaultScreenshots>
{
    /// <summary>
    /// Start logs an error if this is left unassigned.
    /// </summary>
    public Texture2D slotPlaceholderScreenshot;

    // must be 6+6+6+6+6, the same order like in level data table
    public Texture2D[] region0DefaultScreenshots;
    /// <summary>
    /// Each remaining region array must also hold LevelLoader.LEVEL_COUNT textures, in the same
    /// order as region 0.
    /// </summary>
    public Texture2D[] region1DefaultScreenshots;
    public Texture2D[] region2DefaultScreenshots;
    public Texture2D[] region3DefaultScreenshots;
    public Texture2D[] region4DefaultScreenshots;
    
    private RenderTexture _screenshotTexture;
    private RenderTexture _facebookScreenshotTexture;
    
    /// <summary>
    /// Read only in Awake, so changing it afterwards does not resize the existing render texture.
    /// </summary>
    public Vector2 facebookScreenshotSize = new Vector2(960.0f, 720.0f);
    public int facebookScreenshotJPEGQuality = 75;

    public Vector2 screenshotSize
    {
        get
        {
            // Height is a third of the screen, capped at 256 and rounded down to a multiple of 16,
            // and the width is 1.5 times that, also rounded down. For example, 600 rows gives 200,
            // then 192 x 288; 1080 rows gives 256 x 384.
            int height = Mathf.Min(Screen.height/3, 256) & ~15;
            return new Vector2(Mathf.RoundToInt(height*1.5f) & ~15, height);
        }
    }
    
    public RenderTexture screenshotTexture
    {
        get
        {
            return _screenshotTexture;
        }
    }

    public RenderTexture facebookScreenshotTexture
    {
        get
        {
            return _facebookScreenshotTexture;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // screenshotSize is recomputed on every read, but the texture keeps the size it had at
        // Awake even if the screen later changes.
        _screenshotTexture = new RenderTexture((int)screenshotSize.x, (int)screenshotSize.y, 24);
        _facebookScreenshotTexture = new RenderTexture(
            (int)facebookScreenshotSize.x,
            (int)facebookScreenshotSize.y,
            24
        );
    }
    
    // Use this for initialization
    void Start ()
    {
        // some check
        if (slotPlaceholderScreenshot == null)
        {
            Debug.LogError("No placeholder slot screenshot defined!");
        }
        if (region0DefaultScreenshots.Length != LevelLoader.LEVEL_COUNT)
        {
            Debug.LogError("Invalid number of default screenshots for regions!");
        }
        if (region1DefaultScreenshots.Length != LevelLoader.LEVEL_COUNT)
        {
            Debug.LogError("Invalid number of default screenshots for regions!");
        }
        if (region2DefaultScreenshots.Length != LevelLoader.LEVEL_COUNT)
        {
            Debug.LogError("Invalid number of default screenshots for regions!");
        }
        if (region3DefaultScreenshots.Length != LevelLoader.LEVEL_COUNT)
        {
            Debug.LogError("Invalid number of default screenshots for regions!");
        }
        if (region4DefaultScreenshots.Length != LevelLoader.LEVEL_COUNT)
        {
            Debug.LogError("Invalid number of default screenshots for regions!");
        }
    }
}
