using System.IO;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// The player's progress. The PersistentProfile under it is saved to a file after every change and
/// loaded again when the game starts. The two "first time" flags live only as long as this object.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/Profile/PlayerProfile")]
public class PlayerProfile : SingletonMonoBehaviour<PlayerProfile>
{
    private const int _regionCount = 5;
    private const string _fileName = "profile.bin";

    /// <summary>
    /// Vehicle indices from this one up are trucks; 0 means the level was never passed.
    /// </summary>
    private const int _firstTruckVehicleIndex = 2;

    private PersistentProfile _profile;
    private bool _isLastLevelFinished;
    private bool _isGameCompletedWithTrucks;

    protected override void Awake()
    {
        base.Awake();

        _Load();
    }

    private static string _GetFilePath()
    {
        return Path.Combine(Application.persistentDataPath, _fileName);
    }

    /// <summary>
    /// A missing, unreadable or differently sized profile is replaced by a new one.
    /// </summary>
    private void _Load()
    {
        string path = _GetFilePath();
        _profile = null;

        if (File.Exists(path))
        {
            try
            {
                using (FileStream file = File.OpenRead(path))
                {
                    _profile = Serializer.Deserialize<PersistentProfile>(file);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Player profile could not be read: " + e.Message);
            }
        }

        if (_profile == null || _profile.levelProfiles == null ||
            _profile.levelProfiles.Length != _regionCount * LevelLoader.LEVEL_COUNT)
        {
            _profile = new PersistentProfile();
            _profile.Initialize(_regionCount, LevelLoader.LEVEL_COUNT);
        }
    }

    private void _Save()
    {
        using (FileStream file = File.Create(_GetFilePath()))
        {
            Serializer.Serialize(file, _profile);
        }
    }

    public int GetGlobalLevelIndex(int region, int level)
    {
        return region * LevelLoader.LEVEL_COUNT + level;
    }

    private LevelProfile _GetLevelProfile(int region, int level)
    {
        return _profile.levelProfiles[GetGlobalLevelIndex(region, level)];
    }

    /// <summary>
    /// Keeps the better score and vehicle of the current level, saves, and reports the new global
    /// score to the Overall leaderboard.
    /// </summary>
    public void NotifyCurrentLevelAccomplished(int vehicleIndex, int score)
    {
        int region = RegionLoader.Instance.currentRegion;
        int level = LevelLoader.Instance.currentLevel;

        bool wasLastLevelAccomplished = IsAccomplished(_regionCount - 1, LevelLoader.LEVEL_COUNT - 1);
        bool wasGameCompletedWithTrucks = IsGameCompletedWithTrucks();

        LevelProfile levelProfile = _GetLevelProfile(region, level);
        levelProfile.maxScore = System.Math.Max(levelProfile.maxScore, score);
        levelProfile.vehiclePassedID = System.Math.Max(levelProfile.vehiclePassedID, vehicleIndex);
        _Save();

        SingletonMonoBehaviour<Leaderboards>.Instance.Overall.Report(GetGlobalScore());

        if (!wasLastLevelAccomplished && region == _regionCount - 1 && LevelLoader.Instance.IsLastLevel(level))
        {
            _isLastLevelFinished = true;
        }

        if (!wasGameCompletedWithTrucks && IsGameCompletedWithTrucks())
        {
            _isGameCompletedWithTrucks = true;
        }
    }

    public bool IsAccomplished(int region, int level)
    {
        return _GetLevelProfile(region, level).vehiclePassedID > 0;
    }

    private bool _IsTruckAccomplished(int region, int level)
    {
        return _GetLevelProfile(region, level).vehiclePassedID >= _firstTruckVehicleIndex;
    }

    public bool IsRegionAccomplished(int region)
    {
        return _GetAccomplishedLevelCount(region) == LevelLoader.LEVEL_COUNT;
    }

    public bool IsRegionTruckAccomplished(int region)
    {
        for (int level = 0; level < LevelLoader.LEVEL_COUNT; level++)
        {
            if (!_IsTruckAccomplished(region, level))
            {
                return false;
            }
        }
        return true;
    }

    public bool IsGameCompletedWithTrucks()
    {
        for (int region = 0; region < _regionCount; region++)
        {
            if (!IsRegionTruckAccomplished(region))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Region 0 is always open; any other opens when the last level of the region before is passed.
    /// </summary>
    public bool IsActiveRegion(int region)
    {
        return region == 0 || IsAccomplished(region - 1, LevelLoader.LEVEL_COUNT - 1);
    }

    /// <summary>
    /// The passed levels of the region as a fraction from 0 to 1.
    /// </summary>
    public float GetCompletionPercentage(int region)
    {
        return (float)_GetAccomplishedLevelCount(region) / LevelLoader.LEVEL_COUNT;
    }

    private int _GetAccomplishedLevelCount(int region)
    {
        int count = 0;
        for (int level = 0; level < LevelLoader.LEVEL_COUNT; level++)
        {
            if (IsAccomplished(region, level))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// The sum of the best scores of all levels.
    /// </summary>
    public int GetGlobalScore()
    {
        int score = 0;
        foreach (LevelProfile levelProfile in _profile.levelProfiles)
        {
            score += levelProfile.maxScore;
        }
        return score;
    }

    public bool IsOverviewTutorialPassed()
    {
        return _profile.hasPassedOverviewTutorial;
    }

    public void NotifyOverviewTutorialPassed()
    {
        _profile.hasPassedOverviewTutorial = true;
        _Save();
    }

    /// <summary>
    /// Whether the last level of the last region was finished for the first time; reset lowers the flag.
    /// </summary>
    public bool IsLastLevelFinishedAndReset(bool reset)
    {
        bool result = _isLastLevelFinished;
        if (reset)
        {
            _isLastLevelFinished = false;
        }
        return result;
    }

    /// <summary>
    /// Whether the whole game was just completed with trucks for the first time; reset lowers the flag.
    /// </summary>
    public bool IsGameCompletedWithTrucksAndReset(bool reset)
    {
        bool result = _isGameCompletedWithTrucks;
        if (reset)
        {
            _isGameCompletedWithTrucks = false;
        }
        return result;
    }
}
