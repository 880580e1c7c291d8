using UnityEngine;

/// <summary>
/// Singleton that provides control over level loading
/// </summary>
[AddComponentMenu("TordeRel/Bridge/Profile/LevelLoader")]
public class LevelLoader : SingletonMonoBehaviour<LevelLoader>
{
    /// <summary>
    /// Levels per region; LastLevel relies on this value.
    /// </summary>
    public const int LEVEL_COUNT = 6;
    public const string LEVEL_PREFIX = "Level";
    
    public bool isDebugLoggingStatus;

    private TabDelimitedTableReader _levelInfoTableReader;
    
    public TextAsset levelInfoTable;

    public int levelInfoTableLengthColumn;
    
    public int levelInfoTableWoodColumn = 1;
    public int levelInfoTableSteelColumn = 2;
    public int levelInfoTableConcreteColumn = 3;
    public int levelInfoTableCableColumn = 4;

    private ScreenController _screenController;
    private int _currentLevel;

    public int currentLevel
    {
        get { return _currentLevel; }
    }

    protected override void Awake()
    {
        base.Awake();
        
        // The current level is -1 until LoadLevel runs.
        Reset();
        
        // This only logs. A missing table then throws on .text below.
        if (levelInfoTable == null)
        {
            Debug.LogError("No level info table defined!");
        }

        _levelInfoTableReader = new TabDelimitedTableReader(levelInfoTable.text);
    }

    void Start()
    {
        // Cached in Start, so LoadLevel must not run before Start.
        _screenController = ScreenController.Instance;
    }

    /// <summary>
    /// Load level scene in a region.
    /// a.k.a. "on das Gaspedal treten"
    /// </summary>
    /// <param name="region">region id, starting at 0</param>
    /// <param name="level">level id, starting at 0</param>
    public void LoadLevel(int region, int level)
    {
        string levelSceneName = GetLevelSceneName(region, level);

        if (isDebugLoggingStatus)
        {
            Debug.Log("Loading level " + level + " in region " + region + "");
        }

        // Stored before the scene load starts; the region is not stored here.
        _currentLevel = level;
        
        _screenController.LoadSceneWithLoadingScene("LevelLoadingScreen", levelSceneName);
    }
    
    /// <summary>
    /// Got the Scene name for a Level int a Region
    /// </summary>
    /// <returns>
    /// Scenenname as string
    /// </returns>
    public string GetLevelSceneName(int region, int level)
    {
        string regionIdentifier = RegionLoader.GetRegionIdentifier(region);
        string levelIdentifier = GetLevelIdentifier(level);

        // For example, a region identifier followed by "Level3".
        return regionIdentifier + levelIdentifier;
    }
    
    /// <summary>
    /// Got the string identifier of a level, e.g. for Scene names
    /// </summary>
    /// <param name="level">level id, starting at 0</param>
    /// <returns>string identifier</returns>
    public static string GetLevelIdentifier(int level)
    {
        return LEVEL_PREFIX + level;
    }
    
    /// <summary>
    /// The translated name of a level
    /// </summary>
	public string GetLocalizedLevelName(int level)
	{	
        return Localizer.Instance.Text("LC_Region_Name_Level" + level);
	}
	
    /// <summary>
    /// The translated length of a level
    /// </summary>
    public string GetLocalizedLevelInfoLength(int region, int level)
    {
        return string.Format("{0}{1}",
            _GetLength(region, level),
            Localizer.Instance.Text("LC_Region_Length_Unit")
        );
    }

    private string _GetLevelInfoColumn(int region, int level, int column)
    {
        // Rows are indexed by the global level index, not by the level within its region.
        int id = PlayerProfile.Instance.GetGlobalLevelIndex(region, level);
        
        if (_levelInfoTableReader.rowCount <= id)
        {
            Debug.LogError("Not enough rows in level info table!");
        }
        
        string[] infos = _levelInfoTableReader.GetRow(id);
        
        // This only logs; the index below throws if the column is missing.
        if (infos.Length <= column)
        {
            Debug.LogError("Not enough columns in level info table!");
        }

        return infos[column];
    }
    
    private string _GetLength(int region, int level)
    {
        return _GetLevelInfoColumn(region, level, levelInfoTableLengthColumn);
    }

    /// <summary>
    /// The translated material info text
    /// </summary>
    public string GetLocalizedLevelInfoMaterial(int region, int level)
    {
        return Localizer.Instance.Text("LC_Region_Info_Materials");
    }

    public bool IsWoodAvailable(int region, int level)
    {
        return _IsMaterialAvailable(region, level, levelInfoTableWoodColumn);
    }
    
    public bool IsSteelAvailable(int region, int level)
    {
        return _IsMaterialAvailable(region, level, levelInfoTableSteelColumn);
    }
    
    public bool IsConcreteAvailable(int region, int level)
    {
        return _IsMaterialAvailable(region, level, levelInfoTableConcreteColumn);
    }
    
    public bool IsCableAvailable(int region, int level)
    {
        return _IsMaterialAvailable(region, level, levelInfoTableCableColumn);
    }

    private bool _IsMaterialAvailable(int region, int level, int column)
    {
        // Any non-empty cell marks the material as available; an empty cell means it is not.
        return _GetLevelInfoColumn(region, level, column).Length > 0;
    }

    /// <summary>
    /// translated name of the current Level (scene)
    /// </summary>
	public string GetLocalizedCurrentLevelName()
	{
        string res;

        var name = ScreenController.Instance.GetCurrentScene();
		
		// Only whether a scene is loaded matters; its name is not used.
		if (name == null)
		{
			res = "n/a";
		}
		else
		{
			res = GetLocalizedLevelName(LevelLoader.Instance.currentLevel);
		}

        return res;
	}

    /// <summary>
    /// get the index of the last level as int
    /// </summary>
    public int LastLevel()
    {
        return LevelLoader.LEVEL_COUNT - 1;
    }

    /// <summary>
    /// check if the parameter level is the last one 
    /// </summary>
    public bool IsLastLevel(int level)
    {
        return level == LastLevel();
    }

    public void Reset()
    {
        _currentLevel = -1;
    }
}
