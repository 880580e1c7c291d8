/*
 * Per-level singleton holding the level's money budget and per-material link limits. It derives
 * the money left from BridgeController's cost calculation and caches the result until
 * SetRequireMoneyLeftUpdate marks it stale. On completion, NotifyLevelAccomplished records the
 * vehicle index, passes the total score to the player profile and then reports every achievement
 * whose condition holds. Truck scoring and truck achievements depend on that vehicle index, so
 * they only make sense after that call. It also shows a single achievement popup at a time.
 */
using UnityEngine;
using System.Collections.Generic;


[AddComponentMenu("TordeRel/Bridge/LevelController")]
public class LevelController : SingletonMonoBehaviour<LevelController>
{
    /// <summary>
    /// Budget from which the bridge cost is subtracted to get MoneyLeft; it is also multiplied into
    /// both score formulas.
    /// </summary>
    public int MoneyTotalAvailable = 100000;
    
    /// <summary>
    /// Caps compared against the counted links in _CheckLinkCountsLimits; reaching a cap exactly is
    /// still allowed.
    /// </summary>
    public int WoodLinksAvailable = 99;
    public int SteelLinksAvailable = 99;
    public int CableLinksAvailable = 99;
    public int ConcreteLinksAvailable = 99;
    
    /// <summary>
    /// The wood-only achievement counts only when at least one of the non-wood flags is true.
    /// </summary>
    public bool isWoodAvailable = true;
    public bool isSteelAvailable = true;
    public bool isConcreteAvailable = true;
    public bool isCableAvailable = true;

    public bool autoSetCameraRegion = true;
    public Rect CameraRegion = new Rect(-10.0f, -10.0f, 20.0f, 20.0f);

    /// <summary>
    /// Filled through the ref argument of ComputeBridgeCosts(false, ...), so it is only as fresh as
    /// the last MoneyLeft recomputation.
    /// </summary>
    protected BridgeLinkCounter _LinkCounts = new BridgeLinkCounter();
    
    /// <summary>
    /// Counts that include the building UI, filled by ComputeBridgeCosts(true, ...) and checked
    /// against the caps in CanBuildCurrentBuildingUI.
    /// </summary>
    protected BridgeLinkCounter _LinkCountsBuildingUI = new BridgeLinkCounter();
    
    public int simulatedCount { get; set; }

    private int _MoneyLeft;
    /// <summary>
    /// Starts true so the first read of MoneyLeft computes a value.
    /// </summary>
    private bool _RequireMoneyLeftUpdate = true;
    
    private int _MoneyLeftIncludingBuildingUI;
    private bool _RequireMoneyLeftUpdateIncludingBuildingUI = true;
    
    /// <summary>
    /// Set by NotifyLevelAccomplished; it stays 0 until then, which does not count as a truck pass.
    /// </summary>
    private int _levelPassedWithVehicle;

    /// <summary>
    /// Lazily recomputed and can be negative when the cost exceeds the budget; it stays stale after
    /// bridge edits until SetRequireMoneyLeftUpdate is called.
    /// </summary>
    public int MoneyLeft
    {
        get
        {
            if (_RequireMoneyLeftUpdate)
            {
                _UpdateMoneyLeft();
            }
            return _MoneyLeft;
        }
    }
  
    public int MoneyLeftIncludingBuildingUI
    {
        get
        {
            if (_RequireMoneyLeftUpdateIncludingBuildingUI)
            {
                _UpdateMoneyLeftIncludingBuildingUI();
            }
            return _MoneyLeftIncludingBuildingUI;
        }
    }
    
    /// <summary>
    /// The index is stored first because GetTotalScore's bonus part reads it; the achievement
    /// checks run after the profile call and read profile state.
    /// </summary>
    public void NotifyLevelAccomplished(int vehicleIndex)
    {
        _levelPassedWithVehicle = vehicleIndex;

        PlayerProfile.Instance.NotifyCurrentLevelAccomplished(vehicleIndex, GetTotalScore());

        _CheckAchievementsAccomplished();
    }

    /// <summary>
    /// Reports FirstLevelNotBuiltForRequirements only on region 0, level 0, and only when the
    /// bridge is not exactly the seven-link shape checked below.
    /// </summary>
    private void _CheckAchievementsAccomplished()
    {
        if (RegionLoader.Instance.currentRegion == 0 &&
            LevelLoader.Instance.currentLevel == 0)
        { // FirstLevelNotBuiltForRequirements
            var links = BridgeController.Instance.GetCurrentBridgeLinks();
            
            bool buildOK = false;
            
            // The shape is two triangles from (-4,0) and (4,0) to (0,0) via (-2,3) and (2,3),
            // joined along the top. Because the count must be exactly 7 and seven distinct
            // segments are required, any extra, duplicate or missing link fails the match.
            if (links != null && links.Count == 7 &&
                _ContainsLink(links, -4, 0, 0, 0) &&
                _ContainsLink(links, -4, 0, -2, 3) &&    
                _ContainsLink(links, -2, 3, 0, 0) &&
                _ContainsLink(links, 4, 0, 0, 0) &&    
                _ContainsLink(links, 4, 0, 2, 3) &&    
                _ContainsLink(links, 2, 3, 0, 0) &&    
                _ContainsLink(links, -2, 3, 2, 3))    
            {
                buildOK = true;
            }
            
            if (!buildOK)
            {
                Achievements.Instance.FirstLevelNotBuiltForRequirements.Report(100f);
            }
        }
        
        // score achievements
        
        int globalScore = PlayerProfile.Instance.GetGlobalScore();
        
        // The nested tests report only the highest tier reached; for example, 600000 reports
        // Score500000Reached and not the 100000 one.
        if (globalScore >= 100000)
        {        
            if (globalScore >= 500000)
            {
                if (globalScore >= 1000000)
                {
                    Achievements.Instance.Score1000000Reached.Report(100f);
                }
                else
                {
                    Achievements.Instance.Score500000Reached.Report(100f);    
                }
            }
            else
            {
                Achievements.Instance.Score100000Reached.Report(100f);
            }
        }
        
        // landing
        
        bool truckAccomplished =
            PlayerProfile.Instance.IsRegionTruckAccomplished(RegionLoader.Instance.currentRegion);

        bool carAccomplished =
            PlayerProfile.Instance.IsRegionAccomplished(RegionLoader.Instance.currentRegion);
        
        if (truckAccomplished)
        {
            // A null result means the region has no such achievement, so nothing is reported.
            BridgeAchievements truckAchievement = Achievements.Instance.GetTruckLandAchievement(RegionLoader.Instance.currentRegion);
            
            if (truckAchievement != null)
            {
                truckAchievement.Report(100f);
            }
        }

        // A truck pass also reports the car landing achievement, so the truck achievement is never
        // reported without the car one.
        if (truckAccomplished || carAccomplished)
        {
            BridgeAchievements carAchievement = Achievements.Instance.GetCarLandAchievement(RegionLoader.Instance.currentRegion);
                            
            if (carAchievement != null)
            {
                carAchievement.Report(100f);
            }
        }

        // All optional levels done
        if (PlayerProfile.Instance.IsAccomplished(0, 3) &&
            PlayerProfile.Instance.IsAccomplished(1, 4) &&
            PlayerProfile.Instance.IsAccomplished(2, 1) &&
            PlayerProfile.Instance.IsAccomplished(3, 4) &&
            PlayerProfile.Instance.IsAccomplished(4, 1))
        {
            // Reported only when each of the five listed region and level index pairs is
            // accomplished in the profile.
            Achievements.Instance.AllOptionalLevelsDone.Report(100f);
        }

        // All levels with trucks done
        if (PlayerProfile.Instance.IsGameCompletedWithTrucks())
        {
            Achievements.Instance.AllLevelsWithTruckDone.Report(100f);
        }
        
        // Passed a level with trucks using only wood although other materials were available
        if (IsTrucksProvenThisPass() && (isSteelAvailable || isCableAvailable ||
             isConcreteAvailable))
        {
            // A null link list leaves onlyWoodUsed true, so it still reports; a single non-wood
            // link prevents the report.
            List<BridgeLinkSaveData> links = BridgeController.Instance.GetCurrentBridgeLinks();
                
            bool onlyWoodUsed = true;

            if (links != null)
            {
                foreach (var link in links)
                {
                    if (link.linkType != BridgeLinkType.eWood)
                    {
                        onlyWoodUsed = false;
                    }
                }
            }
            if (onlyWoodUsed)
            {
                Achievements.Instance.LevelBuiltCompletlyOutOfWoodTruckDone.Report(100f);
            }
        }
            
        // Money left achievements
        if (IsTrucksProvenThisPass())
        {
            // Only the highest tier reached is reported; for example, 12000 left reports
            // LevelDoneWith10000Left only.
            if (MoneyLeft >= 3000)
            {
                if (MoneyLeft >= 10000)
                {
                    if (MoneyLeft >= 15000)
                    {
                        if (MoneyLeft >= 20000)
                        {
                            if (MoneyLeft >= 25000)
                            {
                                Achievements.Instance.LevelDoneWith25000Left.Report(100f);
                            }
                            else
                            {
                                Achievements.Instance.LevelDoneWith20000Left.Report(100f);
                            }
                        }
                        else
                        {
                            Achievements.Instance.LevelDoneWith15000Left.Report(100f);
                        }
                    }
                    else
                    {
                        Achievements.Instance.LevelDoneWith10000Left.Report(100f);
                    }
                }
                else
                {
                    Achievements.Instance.LevelDoneWith3000Left.Report(100f);
                }
            }
        }

        // Reported whenever the bridge is no longer intact at completion, with or without trucks.
        if (!BridgeController.Instance.isBridgeIntact)
        {
            Achievements.Instance.LevelDoneButAtLeastOneElementBroke.Report(100f);
        }
    }

    private bool _ContainsLink(List<BridgeLinkSaveData> links, int x1, int y1, int x2, int y2)
    {
        foreach (var link in links)
        {
            if (_LinkMatchesEitherDirection(link, x1, y1, x2, y2))
            {
                return true;
            }
        }
        return false;
    }
    
    private bool _LinkMatchesEitherDirection(BridgeLinkSaveData link, int x1, int y1, int x2, int y2)
    {
        // Links are undirected for this test, so a link stored from (0,0) to (-4,0) matches a
        // request for (-4,0) to (0,0).
        return _LinkMatches(link, x1, y1, x2, y2) || _LinkMatches(link, x2, y2, x1, y1);
    }
    
    private bool _LinkMatches(BridgeLinkSaveData link, int x1, int y1, int x2, int y2)
    {
        // Positions are rounded to the nearest integer, so for example 1.6 matches 2.
        bool match1 = Mathf.RoundToInt(link.posFrom.x) == x1
            && Mathf.RoundToInt(link.posFrom.y) == y1;
        bool match2 = Mathf.RoundToInt(link.posTo.x) == x2
            && Mathf.RoundToInt(link.posTo.y) == y2;
            
        return match1 && match2;
    }
    
    public int GetBaseScore()
    {
        float baseScore = BridgeController.Instance.Score_LevelBase +
            BridgeController.Instance.Score_PerMoneyLeft * MoneyLeft + 
            BridgeController.Instance.Score_LevelPerTotalMoney * MoneyTotalAvailable;
        
        // Rounds to the nearest multiple of 50; for example, 1234 / 50 = 24.68 becomes 25, giving
        // 1250. Mathf.RoundToInt rounds an exact .5 to the even integer, so 1225 gives 1200.
        return Mathf.RoundToInt(baseScore / 50.0f) * 50;
    }
    
    public int GetBonusScore()
    {
        int bonusScore = 0;
        
        // Uses separate truck coefficients and rounds to 50 independently, so the total stays a
        // multiple of 50.
        if (IsTrucksProvenThisPass())
        {
            float scoreTrucks = BridgeController.Instance.Score_LevelBase_Truck +
                BridgeController.Instance.Score_PerMoneyLeft_Truck * MoneyLeft + 
                BridgeController.Instance.Score_LevelPerTotalMoney_Truck * MoneyTotalAvailable;
            
            bonusScore += Mathf.RoundToInt(scoreTrucks / 50.0f) * 50;
        }

        return bonusScore;
    }

    public int GetTotalScore(int baseScore, int bonusScore)
    {
        return baseScore + bonusScore;
    }
    
    /// <summary>
    /// Recomputes both parts, so a stale MoneyLeft cache feeds both of them.
    /// </summary>
    public int GetTotalScore()
    {
        return GetTotalScore(GetBaseScore(), GetBonusScore());
    }
    
    public bool IsTrucksProvenThisPass()
    {
        // Vehicle indices 0 and 1 are not truck passes; 2 and above are.
        return _levelPassedWithVehicle >= 2;
    }
    
    public int GetLinkAvailableCount(BridgeLinkType type)
    {
        switch (type)
        {
        case BridgeLinkType.eWood:
            return WoodLinksAvailable;
        case BridgeLinkType.eSteel:
            return SteelLinksAvailable;
        case BridgeLinkType.eCable:
            return CableLinksAvailable;
        case BridgeLinkType.eConcrete:
            return ConcreteLinksAvailable;
        // An unlisted type falls back to the wood cap.
        default:
            return WoodLinksAvailable;
        }
    }
    
    private void _UpdateMoneyLeft()
    {
        // The false argument excludes the building UI; the ref argument refreshes _LinkCounts as a
        // side effect.
        int cost = BridgeController.Instance.ComputeBridgeCosts(false, ref _LinkCounts);
        _MoneyLeft = MoneyTotalAvailable - cost;
            
        _RequireMoneyLeftUpdate = false;
    }
    
    private void _UpdateMoneyLeftIncludingBuildingUI()
    {
        int cost = BridgeController.Instance.ComputeBridgeCosts(true, ref _LinkCountsBuildingUI);
        _MoneyLeftIncludingBuildingUI = MoneyTotalAvailable - cost;
            
        _RequireMoneyLeftUpdateIncludingBuildingUI = false;
    }

    /// <summary>
    /// Recomputes every time, ignoring the cache flag. It succeeds only if money left is at least
    /// zero and no material count exceeds its cap.
    /// </summary>
    public bool CanBuildCurrentBuildingUI()
    {
        _UpdateMoneyLeftIncludingBuildingUI();
        return _MoneyLeftIncludingBuildingUI >= 0 && _CheckLinkCountsLimits(_LinkCountsBuildingUI);
    }

    private bool _CheckLinkCountsLimits(BridgeLinkCounter counts)
    {
        // Uses a strict greater-than, so using exactly the cap passes.
        if (counts[BridgeLinkType.eWood] > WoodLinksAvailable)
        {
            return false;
        }
        if (counts[BridgeLinkType.eSteel] > SteelLinksAvailable)
        {
            return false;
        }
        if (counts[BridgeLinkType.eCable] > CableLinksAvailable)
        {
            return false;
        }
        if (counts[BridgeLinkType.eConcrete] > ConcreteLinksAvailable)
        {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Reflects the counts from the last MoneyLeft recomputation, so reading MoneyLeft first after
    /// a bridge change gives current counts.
    /// </summary>
    public int GetLinkCount(BridgeLinkType type)
    {
        return _LinkCounts[type];
    }
    
    /// <summary>
    /// Marks both caches stale; call this after any bridge change so the next reads recompute.
    /// </summary>
    public void SetRequireMoneyLeftUpdate()
    {
        _RequireMoneyLeftUpdate = true;
        _RequireMoneyLeftUpdateIncludingBuildingUI = true;
    }
    
    protected override void Awake()
    {
        base.Awake();

        SetRequireMoneyLeftUpdate();
    }
    
	private  int _levelID = -1;
	
	/// <summary>
	/// Clamps any negative stored ID to 0 on first read and keeps that value.
	/// </summary>
	private int levelID
	{
		get
		{
			if (_levelID < 0)
			{
				_levelID = 0;
			}
		
			return _levelID;
		}
	}
	
	// Achievements
	
	private GameObject currentAchievementPopupGUI;

    public void ShowAchievementPopup(GamersNetworkAchievement achievement)
    {	
    	// Returns early without an authenticated player. Any previous popup is destroyed before
    	// the new one is created, so at most one exists.
    	if(!GamersNetwork.Instance.isPlayerAuthenticated) return;
		    
		if(currentAchievementPopupGUI){
            GameObject.Destroy(currentAchievementPopupGUI);
		}
			
		AudioController.Play("AchievementUnlocked");
			
		currentAchievementPopupGUI = (GameObject)Instantiate(BridgeController.Instance.achievementPopupGUIPrefab);
			
		tk2dTextMesh labelTitle,labelSubtitle;
			
		tk2dTextMesh[] textMeshes = currentAchievementPopupGUI.GetComponentsInChildren<tk2dTextMesh>();
		// Needs at least two tk2dTextMesh children in the prefab; whichever of the first two is
		// not named as the title becomes the subtitle.
		if(textMeshes[0].name == "Text_AchievementTitle"){
			labelTitle = textMeshes[0];
			labelSubtitle = textMeshes[1];
		}
        else
        {
			labelTitle = textMeshes[1];
			labelSubtitle = textMeshes[0];
		}
            
		// Falls back to the network ID when no title is set, and limits the text to 32 characters
		// before Commit applies the change.
		labelTitle.text = achievement.title ?? achievement.gamersNetworkID;
		labelTitle.maxChars = 32;
		labelTitle.Commit();

		labelSubtitle.text = Localizer.Instance.Text("LC_Achievement_Unlocked");
		labelSubtitle.maxChars = 32;
		labelSubtitle.Commit();
    }
    
    public bool IsAchievementPopupShowing()
    {
        // Unity's Object-to-bool conversion is false for null and for destroyed objects, so a
        // popup destroyed elsewhere reads as not showing.
        return (bool)currentAchievementPopupGUI;
    }
}
