/*
 * Holds the current level of each upgradeable stat in the scene and answers queries for their
 * values. Each stat has an ordered list of levels set in the inspector. Get...Data finds a level
 * by item ID, Unlock... moves the current level forward only (IsHigherLevel) and pushes the new
 * value to the gerobak, robot, house or tablet display, and the plain getters return the current
 * value, or the first level's value when nothing is unlocked. Skills are a list of unlocked IDs
 * saved through OfflineDataManager, and SetSoldOut uses that list to mark bought upgrade stands.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatsSceneInstance : SceneInstance<StatsSceneInstance>
{
    [Header("Skills (unlocked item IDs, saved by OfflineDataManager)")]
    public List<string> listSkills = new List<string>();

    [Header("Tablet")]
    public TabletStatsScript tabletStatsScript;

    [Header("Upgrade Stands (empty = every one in the scene)")]
    public GenericBuyableIUnlockableItemInteractables[] unlockableItems = new GenericBuyableIUnlockableItemInteractables[0];

    [Header("Tukang Bakso (levels in order)")]
    [Tooltip("Seconds to cook one bowl")]
    public List<StatsUpgradeData> tukangBaksoCookingSpeedDatas = new List<StatsUpgradeData>();
    public List<StatsUpgradeData> tukangBaksoWalkingSpeedDatas = new List<StatsUpgradeData>();
    [Tooltip("Hour the stall closes")]
    public List<StatsUpgradeData> tukangBaksoEndHourDatas = new List<StatsUpgradeData>();

    [Header("Rating")]
    public List<StatsUpgradeData> maxRatingDatas = new List<StatsUpgradeData>();

    [Header("Gerobak")]
    public List<StatsUpgradeData> gerobakCapacityDatas = new List<StatsUpgradeData>();
    public List<StatsUpgradeData> gasCapacityDatas = new List<StatsUpgradeData>();

    [Header("House (levels in order; their looks are in the UpgradeItemSystem)")]
    public List<StatsUpgradeData> houseUpgradeDatas = new List<StatsUpgradeData>();
    public UpgradeItemSystem houseUpgradeItems;

    [Header("Land")]
    public List<LandUpgradeData> landUpgradeDatas = new List<LandUpgradeData>();

    [Header("Robot Drink")]
    public List<StatsUpgradeData> robotDrinkCapacityDatas = new List<StatsUpgradeData>();

    /// <summary>
    /// Each _curr... field is null until its first unlock; null counts as lower than any level in
    /// IsHigherLevel and gives the first level's value in GetValue.
    /// </summary>
    private StatsUpgradeData _currCookingSpeed;
    private StatsUpgradeData _currWalkingSpeed;
    private StatsUpgradeData _currEndHour;
    private StatsUpgradeData _currMaxRating;
    private StatsUpgradeData _currGerobakCapacity;
    private StatsUpgradeData _currGasCapacity;
    private StatsUpgradeData _currRobotDrinkCapacity;
    private StatsUpgradeData _currHouse;
    /// <summary>
    /// Groups already opened, so unlocking the same level again, or a group listed under two
    /// levels, does not load its plots twice; GetUnlockLandData reads from this list.
    /// </summary>
    private readonly List<LandGroup> _unlockedLandGroups = new List<LandGroup>();

    #region Skills
    public bool IsSkillUnlocked(string skillID)
    {
        return listSkills.Contains(skillID);
    }

    /// <summary>
    /// The ID is added only once, but the skills are saved on every call, even when the ID was
    /// already present.
    /// </summary>
    public void AddSkill(string skillID)
    {
        if (!listSkills.Contains(skillID))
        {
            listSkills.Add(skillID);
        }
        if (Singleton<OfflineDataManager>.Instance != null)
        {
            Singleton<OfflineDataManager>.Instance.SaveSkills();
        }
    }

    // Called by GameManager.Initialize after the skills are loaded: starts the upgrade stands and marks the bought ones
    public void SetSoldOut()
    {
        // A null or empty inspector array falls back to every stand in the scene, inactive ones
        // included, because FindObjectsOfType is called with true.
        GenericBuyableIUnlockableItemInteractables[] items = unlockableItems != null && unlockableItems.Length > 0
            ? unlockableItems
            : FindObjectsOfType<GenericBuyableIUnlockableItemInteractables>(true);

        foreach (GenericBuyableIUnlockableItemInteractables item in items)
        {
            if (item == null)
                continue;

            // Initialize runs for every stand, bought or not; only stands whose shopItemUnlockData
            // ID is in listSkills are then marked sold out.
            item.Initialize();
            if (item.shopItemUnlockData != null && IsSkillUnlocked(item.shopItemUnlockData.itemID))
            {
                item.SetSoldOut();
            }
        }
    }
    #endregion

    #region Tukang Bakso
    public StatsUpgradeData GetTukangBaksoCookingSpeedData(string itemID)
    {
        // Find returns null for an unknown ID, and each Unlock method here that calls
        // IsHigherLevel ignores a null level.
        return tukangBaksoCookingSpeedDatas.Find(x => x.itemID == itemID);
    }

    public void UnlockTukangBaksoCookingSpeed(StatsUpgradeData data)
    {
        // Lower or equal levels are ignored, so applying saved unlocks in any order keeps the
        // highest: unlocking cook-3 and then cook-2 leaves cook-3 current.
        if (!IsHigherLevel(tukangBaksoCookingSpeedDatas, _currCookingSpeed, data)) return;
        _currCookingSpeed = data;
        RefreshTabletStats();
    }

    public float GetTukangBaksoCookingSpeed()
    {
        return GetValue(tukangBaksoCookingSpeedDatas, _currCookingSpeed);
    }

    public StatsUpgradeData GetTukangBaksoWalkingSpeedData(string itemID)
    {
        return tukangBaksoWalkingSpeedDatas.Find(x => x.itemID == itemID);
    }

    public void UnlockTukangBaksoWalkingSpeed(StatsUpgradeData data)
    {
        if (!IsHigherLevel(tukangBaksoWalkingSpeedDatas, _currWalkingSpeed, data)) return;
        _currWalkingSpeed = data;
        RefreshTabletStats();
    }

    public float GetTukangBaksoWalkingSpeed()
    {
        return GetValue(tukangBaksoWalkingSpeedDatas, _currWalkingSpeed);
    }

    public StatsUpgradeData GetTukangBaksoEndHourData(string itemID)
    {
        return tukangBaksoEndHourDatas.Find(x => x.itemID == itemID);
    }

    public void UnlockEndHour(StatsUpgradeData data)
    {
        if (!IsHigherLevel(tukangBaksoEndHourDatas, _currEndHour, data)) return;
        _currEndHour = data;
        RefreshTabletStats();
    }

    public float GetTukangBaksoEndHour()
    {
        return GetValue(tukangBaksoEndHourDatas, _currEndHour);
    }
    #endregion

    #region Rating
    public StatsUpgradeData GetMaxRatingData(string itemID)
    {
        return maxRatingDatas.Find(x => x.itemID == itemID);
    }

    public void UnlockMaxRating(StatsUpgradeData data)
    {
        if (!IsHigherLevel(maxRatingDatas, _currMaxRating, data)) return;
        _currMaxRating = data;
        RefreshTabletStats();
    }

    public float GetMaxRating()
    {
        return GetValue(maxRatingDatas, _currMaxRating);
    }
    #endregion

    #region Gerobak
    public StatsUpgradeData GetGerobakCapacityData(string itemID)
    {
        return gerobakCapacityDatas.Find(x => x.itemID == itemID);
    }

    /// <summary>
    /// The new capacity goes straight into the gerobak through SetMaxStock when a GameManager and a
    /// gerobak exist; otherwise only the level is recorded, and the tablet is not refreshed.
    /// </summary>
    public void UnlockGerobakCapacity(StatsUpgradeData data)
    {
        if (!IsHigherLevel(gerobakCapacityDatas, _currGerobakCapacity, data)) return;
        _currGerobakCapacity = data;

        GameManager gameManager = SceneInstance<GameManager>.Instance;
        if (gameManager != null && gameManager.gerobak != null)
        {
            gameManager.gerobak.SetMaxStock(data.value);
        }
    }

    public StatsUpgradeData GetGasCapacityData(string itemID)
    {
        return gasCapacityDatas.Find(x => x.itemID == itemID);
    }

    public void UnlockGasCapacity(StatsUpgradeData data)
    {
        if (!IsHigherLevel(gasCapacityDatas, _currGasCapacity, data)) return;
        _currGasCapacity = data;

        GameManager gameManager = SceneInstance<GameManager>.Instance;
        if (gameManager != null && gameManager.gerobak != null)
        {
            gameManager.gerobak.maxGasAmount = data.value;
        }
    }
    #endregion

    #region House
    public StatsUpgradeData GetHouseUpgradeData(string itemID)
    {
        return houseUpgradeDatas.Find(x => x.itemID == itemID);
    }

    public void UnlockHouseUpgrade(StatsUpgradeData data)
    {
        if (!IsHigherLevel(houseUpgradeDatas, _currHouse, data)) return;

        // Every level up to this one, in order, so the house is built the same whatever the load order
        int fromIdx = _currHouse == null ? 0 : houseUpgradeDatas.IndexOf(_currHouse) + 1;
        // Example: with levels h1, h2, h3, h1 current and h3 unlocked, fromIdx is 1, so h2 and
        // then h3 are upgraded; with nothing current, all three are. houseUpgradeItems must be
        // assigned before any house unlock.
        for (int i = fromIdx; i <= houseUpgradeDatas.IndexOf(data); i++)
        {
            houseUpgradeItems.UpgradeItem(houseUpgradeDatas[i].itemID, true);
        }
        _currHouse = data;
    }
    #endregion

    #region Land
    public LandUpgradeData GetLandUpgradeData(string itemID)
    {
        return landUpgradeDatas.Find(x => x.itemID == itemID);
    }

    // Opens the level's plot groups and gives them their saved plants (OfflineDataManager.landDataList)
    public void UnlockLandUpgrade(LandUpgradeData data)
    {
        // Land levels have no ordering check: every non-null group of the given level that is not
        // yet open is activated, loads its saved plots and is recorded.
        foreach (LandGroup landGroup in data.landGroups)
        {
            if (landGroup == null || _unlockedLandGroups.Contains(landGroup))
                continue;

            landGroup.gameObject.SetActive(true);
            landGroup.LoadLandData();
            _unlockedLandGroups.Add(landGroup);
        }
    }

    // What OfflineDataManager.SaveLandData saves: the plots of every unlocked group
    public List<Land> GetUnlockLandData()
    {
        // Null groups and null plots are skipped; the plots come out in the order their groups
        // were unlocked.
        List<Land> lands = new List<Land>();
        foreach (LandGroup landGroup in _unlockedLandGroups)
        {
            if (landGroup == null)
                continue;

            foreach (Land land in landGroup.GetUnlockLandData())
            {
                if (land != null) lands.Add(land);
            }
        }
        return lands;
    }
    #endregion

    #region Robot Drink
    public StatsUpgradeData GetRobotDrinkCapacityData(string itemID)
    {
        return robotDrinkCapacityDatas.Find(x => x.itemID == itemID);
    }

    // Sets the robot's drink capacity; the first time (at load) it also gets its saved state (OfflineDataManager.robotData)
    public void UnlockRobotDrinkCapacity(StatsUpgradeData data)
    {
        if (!IsHigherLevel(robotDrinkCapacityDatas, _currRobotDrinkCapacity, data)) return;
        _currRobotDrinkCapacity = data;

        GameManager gameManager = SceneInstance<GameManager>.Instance;
        if (gameManager == null || gameManager.robotDrinkScript == null)
            return;

        // The robot's live RobotData is preferred so later upgrades keep its state;
        // OfflineDataManager.robotData is used only while that is null.
        RobotData robotData = gameManager.robotDrinkScript.RobotData;
        if (robotData == null && Singleton<OfflineDataManager>.Instance != null)
        {
            robotData = Singleton<OfflineDataManager>.Instance.robotData;
        }
        gameManager.robotDrinkScript.SetRobotItem(data.value, robotData);
    }
    #endregion

    /// <summary>
    /// True when next is non-null and either nothing is current yet or next sits later in levels
    /// than current. A next that is missing from the list (IndexOf gives -1) passes only when
    /// current is null; a current that is missing from the list lets any listed next through.
    /// </summary>
    private static bool IsHigherLevel<T>(List<T> levels, T current, T next) where T : class
    {
        if (next == null) return false;
        return current == null || levels.IndexOf(next) > levels.IndexOf(current);
    }

    /// <summary>
    /// Gives the current level's value, else the first level's as the base before any unlock, else
    /// 0 for an empty list: speeds 5, 4, 3 with nothing unlocked give 5.
    /// </summary>
    private static float GetValue(List<StatsUpgradeData> levels, StatsUpgradeData current)
    {
        if (current != null) return current.value;
        return levels.Count > 0 ? levels[0].value : 0f;
    }

    /// <summary>
    /// Only the tukang bakso and rating unlocks call this; the tablet may be left unassigned.
    /// </summary>
    private void RefreshTabletStats()
    {
        if (tabletStatsScript != null)
        {
            tabletStatsScript.SetStatsDisplay();
        }
    }
}
