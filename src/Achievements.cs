/*
 * Keeps one BridgeAchievements per achievement in public fields. Start walks the class's public
 * fields by reflection, gives each achievement object the name of its field through IMemberName,
 * and registers it with the GamersNetwork singleton. Renaming a field therefore changes the name
 * the network gets. GamersNetwork must already have an Instance when Start runs. Two lookups map a
 * region from 0 to 4 to its car or truck field.
 */
using UnityEngine;
using System.Reflection;

/// <summary>
/// The game's achievements. Start names each field's achievement after the field and registers it
/// with GamersNetwork.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/Achievements")]
public class Achievements : SingletonMonoBehaviour<Achievements>
{
    public BridgeAchievements FirstLevelNotBuiltForRequirements = new BridgeAchievements();
    public BridgeAchievements Score100000Reached = new BridgeAchievements();
    public BridgeAchievements Score500000Reached = new BridgeAchievements();
    public BridgeAchievements Score1000000Reached = new BridgeAchievements();
    public BridgeAchievements AllOptionalLevelsDone = new BridgeAchievements();
    public BridgeAchievements AllLevelsWithTruckDone = new BridgeAchievements();
    public BridgeAchievements LevelBuiltCompletlyOutOfWoodTruckDone = new BridgeAchievements();
    public BridgeAchievements LevelDoneWith3000Left = new BridgeAchievements();
    public BridgeAchievements LevelDoneWith10000Left = new BridgeAchievements();
    public BridgeAchievements LevelDoneWith15000Left = new BridgeAchievements();
    public BridgeAchievements LevelDoneWith20000Left = new BridgeAchievements();
    public BridgeAchievements LevelDoneWith25000Left = new BridgeAchievements();
    public BridgeAchievements LevelDoneButAtLeastOneElementBroke = new BridgeAchievements();

    public BridgeAchievements CarLandRegion0 = new BridgeAchievements();
    public BridgeAchievements CarLandRegion1 = new BridgeAchievements();
    public BridgeAchievements CarLandRegion2 = new BridgeAchievements();
    public BridgeAchievements CarLandRegion3 = new BridgeAchievements();
    public BridgeAchievements CarLandRegion4 = new BridgeAchievements();

    public BridgeAchievements TruckLandRegion0 = new BridgeAchievements();
    public BridgeAchievements TruckLandRegion1 = new BridgeAchievements();
    public BridgeAchievements TruckLandRegion2 = new BridgeAchievements();
    public BridgeAchievements TruckLandRegion3 = new BridgeAchievements();
    public BridgeAchievements TruckLandRegion4 = new BridgeAchievements();

    void Start()
    {
        // GetFields with no binding flags returns public fields only, so a private or protected
        // achievement field would never be named or registered.
        foreach (FieldInfo field in GetType().GetFields())
        {
            // The as cast skips any public field that is not a GamersNetworkAchievement, and a
            // field left null is skipped too.
            GamersNetworkAchievement achievement = field.GetValue(this) as GamersNetworkAchievement;
            if (achievement != null)
            {
                ((IMemberName)achievement).MemberName = field.Name;
                SingletonMonoBehaviour<GamersNetwork>.Instance.RegisterAchievement(achievement);
            }
        }
    }

    /// <summary>
    /// The car achievement of a region; null for a region without one.
    /// </summary>
    public BridgeAchievements GetCarLandAchievement(int region)
    {
        // Only regions 0 to 4 have fields. Any other value, negative ones included, gives null, so
        // callers must check before reporting; for example, region 5 gives null.
        switch (region)
        {
        case 0: return CarLandRegion0;
        case 1: return CarLandRegion1;
        case 2: return CarLandRegion2;
        case 3: return CarLandRegion3;
        case 4: return CarLandRegion4;
        default: return null;
        }
    }

    public BridgeAchievements GetTruckLandAchievement(int region)
    {
        // Same mapping as GetCarLandAchievement, but for the truck fields.
        switch (region)
        {
        case 0: return TruckLandRegion0;
        case 1: return TruckLandRegion1;
        case 2: return TruckLandRegion2;
        case 3: return TruckLandRegion3;
        case 4: return TruckLandRegion4;
        default: return null;
        }
    }
}
