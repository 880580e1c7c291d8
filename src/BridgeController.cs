using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the built bridge and the pieces in the building UI, prices them and gives the level's
/// score factors. Every change of either calls LevelController.SetRequireMoneyLeftUpdate.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/BridgeController")]
public class BridgeController : SingletonMonoBehaviour<BridgeController>
{
    // Price of a link per unit of length, by material.
    public int WoodPrice = 100;
    public int SteelPrice = 200;
    public int CablePrice = 150;
    public int ConcretePrice = 300;

    public float Score_LevelBase = 1000.0f;
    public float Score_PerMoneyLeft = 0.1f;
    public float Score_LevelPerTotalMoney = 0.01f;

    public float Score_LevelBase_Truck = 1000.0f;
    public float Score_PerMoneyLeft_Truck = 0.1f;
    public float Score_LevelPerTotalMoney_Truck = 0.01f;

    public GameObject achievementPopupGUIPrefab;

    /// <summary>
    /// False once an element of the bridge broke during the pass.
    /// </summary>
    public bool isBridgeIntact = true;

    private List<BridgeLinkSaveData> _links = new List<BridgeLinkSaveData>();
    private List<BridgeLinkSaveData> _buildingUILinks = new List<BridgeLinkSaveData>();

    /// <summary>
    /// A copy of the built bridge, without the building UI's pieces.
    /// </summary>
    public List<BridgeLinkSaveData> GetCurrentBridgeLinks()
    {
        return new List<BridgeLinkSaveData>(_links);
    }

    public void AddBuildingUILink(BridgeLinkSaveData link)
    {
        _buildingUILinks.Add(link);
        _BridgeChanged();
    }

    /// <summary>
    /// Moves the building UI's pieces into the bridge, unless the level refuses them (over budget
    /// or over a material's limit); then they stay in the building UI and false is returned.
    /// </summary>
    public bool CommitBuildingUI()
    {
        if (!SingletonMonoBehaviour<LevelController>.Instance.CanBuildCurrentBuildingUI())
        {
            return false;
        }
        _links.AddRange(_buildingUILinks);
        _buildingUILinks.Clear();
        _BridgeChanged();
        return true;
    }

    /// <summary>
    /// The cost of the bridge (and of the building UI's pieces if asked): each link's price per
    /// length times its length, rounded to whole money. counts is refilled with the links per
    /// material.
    /// </summary>
    public int ComputeBridgeCosts(bool includingBuildingUI, ref BridgeLinkCounter counts)
    {
        counts.Clear();
        int cost = _ComputeCosts(_links, counts);
        if (includingBuildingUI)
        {
            cost += _ComputeCosts(_buildingUILinks, counts);
        }
        return cost;
    }

    /// <summary>
    /// What the bridge and the building UI's pieces cost together.
    /// </summary>
    public int GetSpentMoney()
    {
        LevelController level = SingletonMonoBehaviour<LevelController>.Instance;
        return level.MoneyTotalAvailable - level.MoneyLeftIncludingBuildingUI;
    }

    private int _ComputeCosts(List<BridgeLinkSaveData> links, BridgeLinkCounter counts)
    {
        int cost = 0;
        foreach (BridgeLinkSaveData link in links)
        {
            Vector2 from = new Vector2(link.posFrom.x, link.posFrom.y);
            Vector2 to = new Vector2(link.posTo.x, link.posTo.y);
            cost += Mathf.RoundToInt(_GetPrice(link.linkType) * (to - from).magnitude);
            counts[link.linkType]++;
        }
        return cost;
    }

    private int _GetPrice(BridgeLinkType type)
    {
        switch (type)
        {
        case BridgeLinkType.eWood:
            return WoodPrice;
        case BridgeLinkType.eSteel:
            return SteelPrice;
        case BridgeLinkType.eCable:
            return CablePrice;
        case BridgeLinkType.eConcrete:
            return ConcretePrice;
        default:
            return 0;
        }
    }

    private void _BridgeChanged()
    {
        SingletonMonoBehaviour<LevelController>.Instance.SetRequireMoneyLeftUpdate();
    }
}
