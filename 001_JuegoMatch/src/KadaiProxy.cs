/*
 * Serves the kadai screens and logic from the master data in ServerMasterData's ConfigKadaiSystem
 * and from the local user held by GameWork. The by-id dictionaries are filled lazily on their
 * first lookup. Manager methods filter the master manager list by division, unlock and event
 * state. GetPlayerKadais merges the config items with each local player's kadais, training kadai
 * and skills into PlayerKadai records, and most counting methods read that list or the user's
 * assigned kadai ids. MakeSlotsFromPlayer turns one player's records into a PlayerKadaiSlots view.
 * Start must run before RequestChangeManager or DeleteKadaiFromSlot, because both send through the
 * httpSendRequest created there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using FOX3api;
using Torravan;

public class KadaiProxy : BaseProxy<KadaiProxy>
{
    /// <summary>
    /// Cache built by InitConfigKadaiManagerById; it stays null until the first
    /// GetConfigKadaiManagerById call. Unlike the item, rarity and parameter tables, an entry with
    /// id 0 is kept here.
    /// </summary>
    public Dictionary<int, ConfigKadaiManager> ConfigKadaiManagerById;
    /// <summary>
    /// Keyed by item id, with the id 0 row left out, so a lookup of 0 returns null even though
    /// GetConfigKadaiItems still lists that row.
    /// </summary>
    public Dictionary<int, ConfigKadaiItem> ConfigKadaiItemById;
    public Dictionary<int, ConfigKadaiItemRarity> ConfigKadaiItemRarityById;
    /// <summary>
    /// Keyed by the filter's own id, not by its kadaiItemId; CreateKadaiListByManager keys by
    /// kadaiItemId instead.
    /// </summary>
    public Dictionary<int, ConfigKadaiFilter> ConfigKadaiFilteryById;
    /// <summary>
    /// Built on the first GetCurrentKadaiList call from whichever manager is current at that
    /// moment; later calls return the same dictionary.
    /// </summary>
    public Dictionary<int, ConfigKadaiFilter> currentKadaiList = null;
    /// <summary>
    /// Keyed by the parameter rarity id, with id 0 skipped; it is read through
    /// GetConfigKadaiPlayerParameterRarity by the reward calculation.
    /// </summary>
    public Dictionary<int, ConfigPlayerParameterRarity> ConfigKadaiPlayerParameterRarity;

    /// <summary>
    /// GetPlayerKadais and GetPlayerKadaisFromPlayer use this as the key or slotId of a player's
    /// inTrainingKadai, and DeleteKadaiFromSlot sends it to the server as slot 0.
    /// </summary>
    public const int TRAINING_SLOT = -1; // for DeckScreen, indicates corner
    /// <summary>
    /// GetPlayerKadais stores skills under 1000 + n so they cannot collide with the slot keys; any
    /// key of 1000 or more is read back as a skill, e.g. key 1003 becomes slotId 3 with isSkill
    /// true.
    /// </summary>
    public const int KADAISKILL_BASE_SLOT = 1000;

    private PlayerKadaiSlots activePlayerKadaiSlots;
    /// <summary>
    /// Read by RequestChangeManager as the new manager id, so set it before sending that request.
    /// </summary>
    private int selectedManagerId;

    public PlayerKadaiSlots ActivePlayerKadaiSlots
    {
        get { return activePlayerKadaiSlots; }
        set { activePlayerKadaiSlots = value; }
    }

    public int SelectedManagerId
    {
        get { return selectedManagerId; }
        set { selectedManagerId = value; }
    }

    /// <summary>
    /// A value type, so each list or dictionary holds its own copy and changing a fetched record
    /// does not change the stored one. Builders fill different fields: MakePlayerKadai leaves
    /// isActive, position and type at their defaults, and the Dropped/Upgraded converters leave
    /// kadaiId at 0.
    /// </summary>
    public struct PlayerKadai
    {
        public bool isActive
        {
            get; set;
        }

        public bool isAchieved
        {
            get; set;
        }

        /// <summary>
        /// Null marks a placeholder for a config item that no local player holds; GetRemainKadaiNum
        /// counts exactly these.
        /// </summary>
        public Player player;

        public ConfigKadaiItem configKadaiItem;

        public ConfigKadaiItemRarity configKadaiItemRarity;

        /// <summary>
        /// Null when the record is a placeholder or an empty slot; slot and passive checks test
        /// this field.
        /// </summary>
        public Kadai kadai;

        public int kadaiId
        {
            get; set;
        }

        public int rarity
        {
            get; set;
        }

        public int position
        {
            get; set;
        }

        /// <summary>
        /// 1 to 6 for normal slots, TRAINING_SLOT for the training kadai, or for skills the index
        /// taken from the key, without the KADAISKILL_BASE_SLOT offset.
        /// </summary>
        public int slotId;

        /// <summary>
        /// Holds the item's category string; GetPlayerKadaisFromKadaiManagerOfParameter passes the
        /// name "type" as text to SortFilterHelper, so that filter refers to this property by its
        /// name.
        /// </summary>
        public string type
        {
            get; set;
        }

        public bool isSkill
        {
            get; set;
        }
    };

    /// <summary>
    /// One player's slot view, built by MakeSlotsFromPlayer. A slot with nothing assigned stays a
    /// default PlayerKadai, with kadai and configKadaiItem null.
    /// </summary>
    public struct PlayerKadaiSlots
    {
        public PlayerKadai slot1;

        public PlayerKadai slot2;

        public PlayerKadai slot3;

        public PlayerKadai slot4;

        public PlayerKadai slot5;

        public PlayerKadai slot6;

        public PlayerKadai slotTraining;

        /// <summary>
        /// Copied from the player's ConfigRarity and compared to the kadai count by
        /// IsFullKadais-style checks.
        /// </summary>
        public int numKadaiSlot
        {
            get; set;
        }

        /// <summary>
        /// Sum of kadais, kadaiSkills and one for a training kadai, whether or not they are
        /// achieved.
        /// </summary>
        public int numActiveSlots
        {
            get; set;
        }

        public int inventoryId
        {
            get; set;
        }

        public int potentialRating
        {
            get; set;
        }

        /// <summary>
        /// The 1-based number of the first local deck that contains this player, or DECK_INDEX_MAX
        /// (100) when no deck does.
        /// </summary>
        public int inDeck
        {
            get; set;
        }

        public Player player;

        public int fifaId
        {
            get; set;
        }

        public int stars
        {
            get; set;
        }

        public int level
        {
            get; set;
        }

        public int limitbreaks
        {
            get; set;
        }

        public int positionId
        {
            get; set;
        }

        public int positionGroupId
        {
            get; set;
        }

        public int DRIBBLE
        {
            get; set;
        }

        public int PASS
        {
            get; set;
        }

        public int SHOOT
        {
            get; set;
        }

        public int DEFENSE
        {
            get; set;
        }

        public int PHYSICAL
        {
            get; set;
        }

        /// <summary>
        /// Starts at 1 and rises by one for each non-training entry that has a kadai; e.g. kadais
        /// in slots 1 and 2 give 3.
        /// </summary>
        public int lastSlotAvailable
        {
            get; set;
        }
    }

    /// <summary>
    /// Holds counts of kadai items per category, not stat values; both
    /// GetKadaiManagerPrimaryParameter and GetActiveKadaiPrimaryParameter fill it by incrementing.
    /// </summary>
    public struct KadaiManagerPrimaryParameter
    {
        public int PASS;           // primary parameter1
        public int DRIBBLE;        // primary parameter2
        public int SHOOT;          // primary parameter3
        public int DEFENSE;        // primary parameter4
        public int PHYSICAL;       // primary parameter5
        public int SPECIAL;        // if any non-dot
    };



    //------------------------------------
    // Kadai List
    //------------------------------------

    public Dictionary<int, ConfigKadaiFilter> GetCurrentKadaiList()
    {
        // Lazily built once; when no manager is current, currentKadaiManagerId is 0 and only
        // filters with kadaiManagerId 0 are collected.
        if (currentKadaiList == null)
        {
            currentKadaiList = CreateKadaiListByManager(currentKadaiManagerId);
        }

        return currentKadaiList;
    }

    /// <summary>
    /// マスタに登録されているkadai一覧（監督の種類関係なく）
    /// </summary>
    public List<ConfigKadaiFilter> GetAllKadaiFilters()
    {
        ServerMasterDatabase database = ServerMasterData.GetDatabase();
        // Returns the list object held by the database, not a copy, so callers that modify it
        // change the master data.
        return database.ConfigKadaiSystem.configKadaiFilter;
    }

    /// <summary>
    /// kadaiフィルター(マスタにないものは選択不可)
    /// Initializeだとここ通らないので使用時はInitialize後に
    /// </summary>
    public ConfigKadaiFilter GetKadaiFilterById(int id)
    {
        // Fills the cache on first use, so this works even when no initialization has run.
        if (ConfigKadaiFilteryById == null)
        {
            InitConfigKadaiFilteryById();
        }
        // An unknown id is only logged; the indexer below then throws KeyNotFoundException.
        if (ConfigKadaiFilteryById.ContainsKey(id) == false)
        {
            DebugUtils.LogError("GetKadaiFilterById:UnknownKey=" + id);
        }

        return ConfigKadaiFilteryById[id];
    }

    /// <summary>
    /// 目標選手一覧
    /// 現在選択されているManagerIDから現在のマネージャーによって選択できる目標（KADAI）の一覧を作成する
    /// </summary>
    public Dictionary<int, ConfigKadaiFilter> CreateKadaiListByManager(int managerId)
    {
        // Keyed by kadaiItemId, so two filters for the same manager and item make Add throw
        // ArgumentException.
        Dictionary<int, ConfigKadaiFilter> ret = new Dictionary<int, ConfigKadaiFilter>();

        List<ConfigKadaiFilter> kadaiFilters = GetAllKadaiFilters();
        foreach (ConfigKadaiFilter currFilter in kadaiFilters)
        {
            if (currFilter.kadaiManagerId == managerId)
            {
                ret.Add(currFilter.kadaiItemId, currFilter);
            }
        }
        return ret;
    }


    /// <summary>
    /// データ管理を想定
    /// 現在選択されている監督ID
    /// </summary>
    public int currentKadaiManagerId
    {
        // Read through GetCurrentKadaiManager each time, so it follows the user data and is not
        // cached.
        get
        {
            KadaiManager currentKadaiManager = GetCurrentKadaiManager();
            if (currentKadaiManager != null)
            {
                return currentKadaiManager.managerId;
            }

            // 0 covers every missing link: no GameWork, no FoxUser, no players, or no
            // kadaiManager.
            return 0;
        }
    }



    //------------------------------------
    // Start etc
    //------------------------------------

    void Start()
    {
        HttpSendRequest.Options opt = new HttpSendRequest.Options(1);
        // Creates the request helper that RequestChangeManager and DeleteKadaiFromSlot send
        // through, with the default success and failure handlers.
        httpSendRequest = HttpSendRequest.Create(getHttpGameObject(), DefaultOnHttpSuccess, DefaultOnHttpFailed, opt);
    }

    protected override void DestroyProxy()
    {

    }

    protected override void ResetProxy()
    {

    }

    /// <summary>
    /// Rebuilds the dictionary from scratch; duplicate ids in the master make Add throw
    /// ArgumentException.
    /// </summary>
    public void InitConfigKadaiManagerById()
    {
        ConfigKadaiManagerById = new Dictionary<int, ConfigKadaiManager>();
        ServerMasterDatabase database = ServerMasterData.GetDatabase();
        foreach (ConfigKadaiManager item in database.ConfigKadaiSystem.configKadaiManager)
        {
            ConfigKadaiManagerById.Add(item.id, item);
        }
    }


    /// <summary>
    /// Returns null and logs when the id is missing, so callers that read members of the result
    /// need a valid id.
    /// </summary>
    public ConfigKadaiManager GetConfigKadaiManagerById(int id)
    {
        if (ConfigKadaiManagerById == null)
        {
            InitConfigKadaiManagerById();
        }

        if (ConfigKadaiManagerById.ContainsKey(id))
        {
            return ConfigKadaiManagerById[id];
        }
        DebugUtils.Log("GetConfigKadaiManagerById:Not found id. id=" + id);

        return null;
    }

    /// <summary>
    /// Collects every message row for the manager and returns one at random.
    /// </summary>
    public string GetKadaiManagerMessage(int managerId)
    {

        ServerMasterDatabase database = ServerMasterData.GetDatabase();

        List<string> msgs = new List<string>();

        foreach (ConfigKadaiManagerMessage im in database.ConfigKadaiSystem.configKadaiManagerMessage)
        {
            if (im.kadaiManagerId == managerId)
            {
                msgs.Add(im.message);
            }
        }
        // With no rows, the fixed placeholder text is returned in place of an empty string.
        if (msgs.Count == 0)
        {
            return "NO MESSAGE IN MASTER DATA";
        }
        // UnityEngine.Random.Range with ints excludes the maximum, so the index runs from 0 to
        // Count - 1.
        return msgs[UnityEngine.Random.Range(0, msgs.Count)];
    }


    public void InitConfigKadaiItemById()
    {
        // Rebuilt from scratch on each call; duplicate non-zero ids make Add throw.
        ConfigKadaiItemById = new Dictionary<int, ConfigKadaiItem>();
        ServerMasterDatabase database = ServerMasterData.GetDatabase();
        // id=0を除いて (navigation bar)
        foreach (ConfigKadaiItem item in database.ConfigKadaiSystem.configKadaiItem)
        {
            if (item.id == 0) { continue; }
            ConfigKadaiItemById.Add(item.id, item);
        }
    }


    /// <summary>
    /// 現在選択可能なFOX3api.ConfigKadaiManagerの一覧
    /// 
    /// managerのclassification, eventLocked, unlockWithDivision等を参照して選択可能なものだけにフィルターする。
    /// </summary>
    /// <param name="includeCurrentManager">一覧に現在着任中の監督も含めて返すか</param>
    public List<ConfigKadaiManager> GetAvailableKadaiManagers(bool includeCurrentManager)
    {
        // Returns null, not an empty list, when there is no current manager.
        KadaiManager currentManager = GetCurrentKadaiManager();
        if (currentManager == null)
        {
            return null;
        }
        List<ConfigKadaiManager> retList = new List<ConfigKadaiManager>();

        // ユーザーの決勝トーナメント部門.
        int currentDivionId = SingletonMono<MatchProxy>.instance.GetCurrentDivisionId();

        ServerMasterDatabase database = ServerMasterData.GetDatabase();
        // Sorts the master list in place by ascending priority, so every later reader of
        // configKadaiManager, such as GetUnlockKadaiManager, sees this order. List.Sort is not
        // stable, so managers with equal priority may swap.
        List<ConfigKadaiManager> sortedManagerList = database.ConfigKadaiSystem.configKadaiManager;
        sortedManagerList.Sort(delegate (ConfigKadaiManager a, ConfigKadaiManager b)
        {
            return a.priority - b.priority;
        });


        // The checks run in order and the first one that matches skips the manager. E.g. a NORMAL
        // manager with unlockWithDivision 3 while the user is in division 2 is hidden, unless its
        // id is in unlockedManagersId.
        foreach (ConfigKadaiManager configKadaiManager in sortedManagerList)
        {
            // 1. 通常の監督、unlockWithDivision 条件ありで現在部門までを満たしていない(=さらに上の部門を必要としている)
            if (configKadaiManager.classification == KadaiManagerClassification.NORMAL
                && configKadaiManager.unlockWithDivision > currentDivionId
                && IsKantokuUnlocked(configKadaiManager.id) == false)
            {
                continue;
            }

            // 2. 着任中のkadai managerを含むか
            if (!includeCurrentManager)
            {
                if (configKadaiManager.id == currentManager.managerId)
                {
                    continue;
                }
            }

            // 3. イベント監督をアンロックしていない場合はスキップ
            if (configKadaiManager.eventLocked && IsKantokuUnlocked(configKadaiManager.id) == false)
            {
                continue;
            }

            // 4. イベント監督のうち、オープンしていない(できない)イベントの場合はスキップ
            if (configKadaiManager.classification == KadaiManagerClassification.EVENT)
            {
                if (SingletonMono<EventProxy>.instance.IsEventKantokuActive(configKadaiManager.id) == false)
                {
                    continue;
                }
            }

            // 5. classification により見るマスタを選択
            // 現在利用できるkadaiManager
            if (configKadaiManager.classification == KadaiManagerClassification.NORMAL
                || configKadaiManager.classification == KadaiManagerClassification.EVENT)
            {
                // Only NORMAL and EVENT managers are returned; any other classification is dropped
                // even when it passes the earlier checks.
                retList.Add(configKadaiManager);
            }
        }
        return retList;
    }

    private bool IsKantokuUnlocked(int managerId)
    {
        // A linear Contains on the user's unlockedManagersId list.
        return SingletonMono<GameWork>.instance.FoxUser.players.unlockedManagersId.Contains(managerId);
    }

    /// <summary>
    /// 選択中の監督によって数値を返す
    /// なし=0, あり=コントラクトの残り時間(ミリ秒)
    /// 使う場合は+システム時刻(ミリ秒) する必要ある
    /// </summary>
    /// <param name="configKadaiManager">監督</param>
    public long GetCoachContractLength(ConfigKadaiManager configKadaiManager)
    {
        // The end value is returned as stored in eventMeta; it is non-zero only for an EVENT
        // manager whose event is active and has a client event record.
        if (configKadaiManager.classification == KadaiManagerClassification.EVENT 
            && SingletonMono<EventProxy>.instance.IsEventKantokuActive(configKadaiManager.id))
        {
            ClientKadaiSystemEvent kadaiEvent = SingletonMono<EventProxy>.instance.GetClientKadaiSystemEvent(configKadaiManager.id);
            if (kadaiEvent != null)
            {
                return kadaiEvent.eventMeta.end; // 期限指定
            }
        }
        return 0; //このevent監督が有効期限なし
    }


    /// <summary>
    /// Picks managers whose unlockWithDivision equals divisionId exactly and skips InfiniteLock
    /// contracts. Returns null when there is no current manager.
    /// </summary>
    public List<ConfigKadaiManager> GetUnlockKadaiManager(int divisionId)
    {
        KadaiManager currentManager = GetCurrentKadaiManager();
        if (currentManager == null)
        {
            return null;
        }

        List<ConfigKadaiManager> retList = new List<ConfigKadaiManager>();
        ServerMasterDatabase database = ServerMasterData.GetDatabase();
        foreach (ConfigKadaiManager item in database.ConfigKadaiSystem.configKadaiManager)
        {
            if (item.unlockWithDivision == divisionId)
            {
                if (item.contractType == KadaiManagerContractType.InfiniteLock)
                {
                    continue;
                }
                retList.Add(item);
            }
        }

        return retList;
    }

    /// <summary>
    /// kadai一覧
    /// </summary>
    /// <param name="id">kadaiのid</param>
    public ConfigKadaiItem GetConfigKadaiItemById(int id)
    {
        // Returns null for id 0 as well, because the cache skips that row.
        if (ConfigKadaiItemById == null)
        {
            InitConfigKadaiItemById();
        }

        if (ConfigKadaiItemById.ContainsKey(id))
        {
            return ConfigKadaiItemById[id];
        }
        DebugUtils.Log("GetConfigKadaiItemById:Not found id. id=" + id);

        return null;
    }

    public void InitConfigKadaiItemRarityById()
    {
        // Rebuilt from scratch each call; duplicate non-zero ids make Add throw.
        ConfigKadaiItemRarityById = new Dictionary<int, ConfigKadaiItemRarity>();
        ServerMasterDatabase database = ServerMasterData.GetDatabase();
        // Skips id 0, as the item table does.
        foreach (ConfigKadaiItemRarity item in database.ConfigKadaiSystem.configKadaiItemRarity)
        {
            if (item.id == 0) { continue; }
            ConfigKadaiItemRarityById.Add(item.id, item);
        }
    }

    public void InitConfigKadaiFilteryById()
    {
        // Keyed by filter id; a duplicate filter id in the master makes Add throw.
        ConfigKadaiFilteryById = new Dictionary<int, ConfigKadaiFilter>();
        List<ConfigKadaiFilter> kadaiFilters = GetAllKadaiFilters();
        foreach (ConfigKadaiFilter item in kadaiFilters)
        {
            ConfigKadaiFilteryById.Add(item.id, item);
        }
    }


    /// <param name="id">kadaiitem(kadaiのid)</param>
    public ConfigKadaiItemRarity GetConfigKadaiItemRarityById(int id)
    {
        if (ConfigKadaiItemRarityById == null)
        {
            InitConfigKadaiItemRarityById();
        }

        if (ConfigKadaiItemRarityById.ContainsKey(id))
        {
            return ConfigKadaiItemRarityById[id];
        }
        DebugUtils.Log("GetConfigKadaiItemRarityById:Not found id. id=" + id);

        return null;
    }

    /// <summary>
    /// kadai一覧
    /// </summary>
    public List<ConfigKadaiItem> GetConfigKadaiItems()
    {
        // The raw master list, including any id 0 row that the by-id cache skips;
        // GetPlayerKadaisAll therefore builds a placeholder for that row too.
        ServerMasterDatabase database = ServerMasterData.GetDatabase();
        return database.ConfigKadaiSystem.configKadaiItem;
    }

    /// <summary>
    ///  特定kadai取得関数
    ///  <return>ConfigKadaiItemのリスト<return>
    /// </summary>
    public List<ConfigKadaiItem> GetConfigKadaiItemsForManager(int kadaiManagerId)
    {
        // A missing database, ConfigKadaiSystem or filter list gives an empty list, never null.
        List<ConfigKadaiItem> configKadaiItems = new List<ConfigKadaiItem>();

        ServerMasterDatabase database = ServerMasterData.GetDatabase();
        if (database == null)
        {
            return configKadaiItems;
        }
        if (database.ConfigKadaiSystem == null)
        {
            return configKadaiItems;
        }
        if (database.ConfigKadaiSystem.configKadaiFilter == null)
        {
            return configKadaiItems;
        }
        foreach (ConfigKadaiFilter item in database.ConfigKadaiSystem.configKadaiFilter)
        {
            if (item.kadaiManagerId == kadaiManagerId)
            {
                // A filter whose item id is unknown or 0 adds a null here; callers skip null
                // entries.
                ConfigKadaiItem kadaiItem = GetConfigKadaiItemById(item.kadaiItemId);
                configKadaiItems.Add(kadaiItem);
            }
        };
        return configKadaiItems;
    }

    /// <summary>
    /// 監督毎のprimaryParameter取得
    /// </summary>
    /// <param name="kadaiManagerId">取得する監督のid</param>
    /// <return>監督KadaiManager.PrimaryParameter</return>
    public KadaiManagerPrimaryParameter GetKadaiManagerPrimaryParameter(int kadaiManagerId) {
        // Counts the manager's items per category; e.g. three items in category "1" and one in "6"
        // give PASS 3 and SPECIAL 1, while CategoryALL and unknown categories add nothing.
        List<ConfigKadaiItem> configKadaiItems = GetConfigKadaiItemsForManager(kadaiManagerId);
        KadaiManagerPrimaryParameter primarayParam;
        // Every field is assigned, because a local struct must be definitely assigned before it is
        // returned.
        primarayParam.PASS      = 0;
        primarayParam.DRIBBLE   = 0;
        primarayParam.SHOOT     = 0;
        primarayParam.DEFENSE   = 0;
        primarayParam.PHYSICAL  = 0;
        primarayParam.SPECIAL   = 0;

        // Null entries come from filters whose item ids are missing in the item cache.
        foreach (ConfigKadaiItem item in configKadaiItems)
        {
            if (item == null) { continue; }
            switch (item.category) {
                case CategoryPASS:
                    primarayParam.PASS++;
                    break;
                case CategoryDRIBBLE:
                    primarayParam.DRIBBLE++;
                    break;
                case CategorySHOOT:
                    primarayParam.SHOOT++;
                    break;
                case CategoryDEFENSE:                
                    primarayParam.DEFENSE++;
                    break;
                case CategoryPHYSICAL:
                    primarayParam.PHYSICAL++;
                    break;
                case CategorySPECIAL:
                    primarayParam.SPECIAL++;
                    break;
                default:
                    break;
            }
        }
        return primarayParam;
    }

    /// <summary>
    /// Category strings compared against ConfigKadaiItem.category and PlayerKadai.type.
    /// </summary>
    public const string CategoryALL = "0";
    public const string CategoryPASS = "1";
    public const string CategoryDRIBBLE = "2";
    public const string CategorySHOOT = "3";
    public const string CategoryDEFENSE = "4";
    public const string CategoryPHYSICAL = "5";
    public const string CategorySPECIAL = "6";


    public void InitConfigKadaiPlayerParameterRarity()
    {
        // Rebuilt from scratch each call; duplicate non-zero ids make Add throw.
        ConfigKadaiPlayerParameterRarity = new Dictionary<int, ConfigPlayerParameterRarity>();
        ServerMasterDatabase database = ServerMasterData.GetDatabase();
        // Skips id 0, as the item table does.
        foreach (ConfigPlayerParameterRarity item in database.ConfigKadaiSystem.configPlayerParameterRarity)
        {
            if (item.id == 0) { continue; }
            ConfigKadaiPlayerParameterRarity.Add(item.id, item);
        }
    }

    /// <param name="id">configPlayerParameterRarity.rank</param>
    public ConfigPlayerParameterRarity GetConfigKadaiPlayerParameterRarity(int id)
    {
        // Lazily fills the cache; a missing id returns null, which GetKadaiRewardParam then
        // dereferences.
        if (ConfigKadaiPlayerParameterRarity == null)
        {
            InitConfigKadaiPlayerParameterRarity();
        }

        if (ConfigKadaiPlayerParameterRarity.ContainsKey(id))
        {
            return ConfigKadaiPlayerParameterRarity[id];
        }
        DebugUtils.Log("GetConfigKadaiPlayerParameterRarity:Not found id. id=" + id);

        return null;
    }

    /// <summary>
    /// A linear scan of the user's assignedKadaiIds; a null list means nothing is assigned.
    /// </summary>
    bool IsExistAssignedKadai(int kadaiId)
    {
        List<int> assignedKadaiIds = SingletonMono<GameWork>.instance.FoxUser.players.assignedKadaiIds;
        if (assignedKadaiIds == null)
        {
            return false;
        }

        int countAssigned = assignedKadaiIds.Count;
        for (int iAssigned = 0; iAssigned < countAssigned; iAssigned++)
        {
            if (assignedKadaiIds[iAssigned] == kadaiId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts filters for the current manager, including null entries for unknown items.
    /// </summary>
    public int GetNumKadaisInCurrentKadaiManager()
    {
        KadaiManager currentManager = GetCurrentKadaiManager();
        if (currentManager == null)
        {
            return 0;
        }

        List<ConfigKadaiItem> configKadaiItems = GetConfigKadaiItemsForManager(currentManager.managerId);
        if (configKadaiItems == null)
        {
            return 0; // HAS HAPPENED; some kadai lists were empty
        }
        return configKadaiItems.Count;
    }


    /// <summary>
    /// Counts the manager's items whose id appears in assignedKadaiIds; null items are skipped.
    /// </summary>
    public int GetDroppedKadaiNum(int managerId)
    {
        List<ConfigKadaiItem> configKadaiItems = GetConfigKadaiItemsForManager(managerId);
        if (configKadaiItems == null)
        {
            return 0;
        }

        int numDropped = 0;

        for (int i = 0; i < configKadaiItems.Count; i++)
        {
            if (configKadaiItems[i] != null && IsExistAssignedKadai(configKadaiItems[i].id))
            {
                numDropped++;
            }
        }
        return numDropped;
    }


    public int GetDroppedKadaiNumFromCurrentKadaiManager()
    {
        KadaiManager currentManager = GetCurrentKadaiManager();
        if (currentManager == null)
        {
            return 0;
        }

        return GetDroppedKadaiNum(currentManager.managerId);
    }

    /// <summary>
    /// Counts achieved entries in both kadais and kadaiSkills over all local players;
    /// inTrainingKadai is not counted.
    /// </summary>
    public int GetNumFinishedKadais()
    {
        int numFinishedKadais = 0;
        Player[] players = SingletonMono<PlayerProxy>.instance.GetLocalPlayers(false);
        if (players == null)
        {
            return 0;
        }
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].kadais != null)
            {
                foreach( KeyValuePair<int, Kadai> kadaiPair in players[i].kadais)
                {
                    Kadai kd = kadaiPair.Value;
                    if (kd != null && kd.achieved)
                    {
                        numFinishedKadais++;
                    }
                }
            }
            if (players[i].kadaiSkills != null)
            {
                foreach (KeyValuePair<int, Kadai> kadaiPair in players[i].kadaiSkills)
                {
                    Kadai kd = kadaiPair.Value;
                    if (kd != null && kd.achieved)
                    {
                        numFinishedKadais++;
                    }
                }
            }
        }
        return numFinishedKadais;
    }

    /// <summary>
    /// Builds new records with zero xp for each dropped entry. The item, the local player and its
    /// config player must all be found, or a null is dereferenced. kadaiId stays 0 here; the id is
    /// only on kadai.id.
    /// </summary>
    public List<PlayerKadai> GetPlayerKadaisFromDroppedKadaiList(List<DroppedKadai> droppedKadais)
    {
        List<PlayerKadai> playerKadais = new List<PlayerKadai>();
        if (droppedKadais == null || droppedKadais.Count == 0)
        {
            return playerKadais;
        }
        foreach(DroppedKadai kd in droppedKadais)
        {
            PlayerKadai playerKadai = new PlayerKadai();
            ConfigKadaiItem configKadaiItem = GetConfigKadaiItemById(kd.kadaiId);
            playerKadai.configKadaiItem = configKadaiItem;
            playerKadai.configKadaiItemRarity = SingletonMono<KadaiProxy>.instance.GetConfigKadaiItemRarityById(configKadaiItem.rarity);

            Player player = SingletonMono<PlayerProxy>.instance.GetLocalPlayer(kd.playerInvId);
            ConfigPlayer configPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id);

            // placeholders
            Kadai kadai = new Kadai();
            playerKadai.player = player;
            playerKadai.position = configPlayer.position1;
            kadai.id = kd.kadaiId;
            kadai.xp = 0;
            kadai.achieved = false;
            playerKadai.kadai = kadai;
            playerKadai.isActive = true;
            playerKadai.isAchieved = false;

            playerKadais.Add(playerKadai);
        }
        return playerKadais;
    }

    /// <summary>
    /// Same build as the dropped list, but xp and achieved come from the upgrade entry and isActive
    /// is the inverse of achieved.
    /// </summary>
    public List<PlayerKadai> GetPlayerKadaisFromUpgradedKadaiList(List<UpgradedKadai> upgradedKadais)
    {
        List<PlayerKadai> playerKadais = new List<PlayerKadai>();
        if (upgradedKadais == null || upgradedKadais.Count == 0)
        {
            return playerKadais;
        }
        foreach (UpgradedKadai kd in upgradedKadais)
        {
            PlayerKadai playerKadai = new PlayerKadai();
            ConfigKadaiItem configKadaiItem = GetConfigKadaiItemById(kd.kadaiId);
            playerKadai.configKadaiItem = configKadaiItem;
            playerKadai.configKadaiItemRarity = SingletonMono<KadaiProxy>.instance.GetConfigKadaiItemRarityById(configKadaiItem.rarity);

            Player player = SingletonMono<PlayerProxy>.instance.GetLocalPlayer(kd.playerInvId);
            ConfigPlayer configPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id);

            // placeholders
            Kadai kadai = new Kadai();
            playerKadai.player = player;
            playerKadai.position = configPlayer.position1;
            kadai.id = kd.kadaiId;
            kadai.xp = kd.xp;
            kadai.achieved = kd.achieved;
            playerKadai.kadai = kadai;
            playerKadai.isActive = !kadai.achieved;
            playerKadai.isAchieved = kadai.achieved;

            playerKadais.Add(playerKadai);
        }
        return playerKadais;
    }

    public bool IsUniqueAbility(Player player, int kadaiId)
    {
        // True only when kadaiId is a key in kadaiSkills; the player's normal kadais are not
        // searched.
        return player.kadaiSkills != null && player.kadaiSkills.ContainsKey(kadaiId);
    }

    /// <summary>
    /// kadai様managerが持っているPlayerKadaiListからtypeがcategory(managerId)のものを返す
    /// </summary>
    public List<PlayerKadai> GetPlayerKadaisFromKadaiManagerOfParameter(ConfigPlayerPrimaryParameter parameter, List<PlayerKadai> playerKadaiList)
    {
        // Stays PASS for any parameter value other than the five cases below.
        string category = CategoryPASS;
        switch (parameter)
        {
            case ConfigPlayerPrimaryParameter.PASS:
                category = CategoryPASS;
                break;
            case ConfigPlayerPrimaryParameter.DRIBBLE:
                category = CategoryDRIBBLE;
                break;
            case ConfigPlayerPrimaryParameter.SHOOT:
                category = CategorySHOOT;
                break;
            case ConfigPlayerPrimaryParameter.DEFENSE:
                category = CategoryDEFENSE;
                break;
            case ConfigPlayerPrimaryParameter.PHYSICAL:
                category = CategoryPHYSICAL;
                break;
        }

        // Keeps the records whose type equals the chosen category string.
        return SortFilterHelper.FilterObjectsByProperty(playerKadaiList, "type", category);
    }


    public List<PlayerKadai> GetPlayerKadaisFromKadaiManager(int managerId)
    {
        // Null items in the manager's list are skipped inside GetPlayerKadais.
        List<ConfigKadaiItem> kadaiItems = GetConfigKadaiItemsForManager(managerId);
        return GetPlayerKadais(kadaiItems);
    }

    /// <summary>
    /// GetPlayerKadais(GetConfigKadaiItems())と等しい
    /// </summary>
    public List<PlayerKadai> GetPlayerKadaisAll()
    {
        List<ConfigKadaiItem> kadaiItems = GetConfigKadaiItems();
        return GetPlayerKadais(kadaiItems);
    }

    public List<PlayerKadai> GetPlayerKadaisAllWithSkills()
    {
        List<ConfigKadaiItem> kadaiItems = GetConfigKadaiItems();
        return GetPlayerKadais(kadaiItems, true);
    }

    /// <summary>
    /// Builds one placeholder per config item keyed by item id, then gives each local player's
    /// kadai to its placeholder. A second holder of the same kadai gets a new key above the highest
    /// item id. E.g. items 5 and 9 give maxNoPlayer 9; player A with kadai 5 takes key 5, player B
    /// with kadai 5 is added as key 10, and 9 stays a placeholder. No sorting is applied to the
    /// result.
    /// </summary>
    public List<PlayerKadai> GetPlayerKadais(List<ConfigKadaiItem> configKadaiItems, bool bWithSkills = false)
    {
        Dictionary<int, PlayerKadai> retWithPlayer = new Dictionary<int, PlayerKadai>();

        // Highest item id seen; extra records for second and later holders are numbered upward
        // from here so they never reuse an item id.
        int maxNoPlayer = 0;

        // プレイヤーの情報を入れないKADAIだけの一覧
        foreach (ConfigKadaiItem kadaiItem in configKadaiItems)
        {
            if (kadaiItem == null) { continue; }
            int loopKey = kadaiItem.id;

            PlayerKadai pKadai = new PlayerKadai();
            pKadai.isActive = false;
            pKadai.isAchieved = false;
            pKadai.configKadaiItem = kadaiItem;
            pKadai.configKadaiItemRarity = SingletonMono<KadaiProxy>.instance.GetConfigKadaiItemRarityById(kadaiItem.rarity);

            // placeholders
            pKadai.kadaiId = loopKey;
            // Placeholder records keep isActive false, so GetPlayerActiveKadais ignores items
            // nobody holds.
            pKadai.rarity = kadaiItem.rarity;
            pKadai.position = 0;
            pKadai.type = kadaiItem.category;
            pKadai.isSkill = false;

            retWithPlayer.Add(loopKey, pKadai);

            // KADAIを持っていない選手の配置用に最大IDをメモ
            if (loopKey > maxNoPlayer)
            {
                maxNoPlayer = loopKey;
            }
        }

        // ローカルプレイヤー全員からIDのマッチするKADAIをとる
        Player[] players = SingletonMono<PlayerProxy>.instance.GetLocalPlayers(false);
        // GetLocalPlayers(false) is iterated directly, so it must return an array here.
        foreach (Player player in players)
        {
            // With skills included, a player who has only kadaiSkills is still processed.
            if (bWithSkills)
            {
                if (player.kadais == null
                    && player.inTrainingKadai == null
                    && player.kadaiSkills == null)
                {
                    continue;
                }
            }
            else
            {
                if (player.kadais == null
                    && player.inTrainingKadai == null)
                {
                    continue;
                }
            }

            // Works on a copy so that the training and skill keys added below never go into the
            // player's own kadais dictionary.
            Dictionary<int, Kadai> addedKadais = player.kadais == null ? null : new Dictionary<int, Kadai>(player.kadais);
            if (addedKadais == null)
            {
                addedKadais = new Dictionary<int, Kadai>();
            }

            if (player.inTrainingKadai != null)
            {
                // The training kadai goes under TRAINING_SLOT, which is below
                // KADAISKILL_BASE_SLOT, so it reads back as a non-skill with slotId -1.
                addedKadais[TRAINING_SLOT] = player.inTrainingKadai;
            }
            if (bWithSkills && player.kadaiSkills != null)
            {
                // Skill keys run 1001, 1002 and so on in enumeration order, so a skill's slotId
                // here is its position in kadaiSkills, not its original key as in
                // GetSkillsFromPlayer.
                int skillSlot = 1;
                foreach (KeyValuePair<int, Kadai> kadai in player.kadaiSkills)
                {
                    addedKadais[KADAISKILL_BASE_SLOT + skillSlot] = kadai.Value;
                    ++skillSlot;
                }
            }

            foreach (KeyValuePair<int, Kadai> kadaiPair in addedKadais)
            {
                // Matching goes by Kadai.id, not by the slot key; kadais whose id is not among the
                // config items are dropped.
                int playerKey = kadaiPair.Value.id;
                int loopKey   = kadaiPair.Value.id;
                if (!retWithPlayer.ContainsKey(loopKey))
                {
                    continue;
                }
                // The indexer returns a copy of the struct, so changes below reach the dictionary
                // only through the Add at the end.
                PlayerKadai pKadai = retWithPlayer[loopKey];
                if (pKadai.player != null)
                {
                    // The item already has a holder, so this player's record gets a fresh key and
                    // the first holder's record stays.
                    maxNoPlayer++;
                    playerKey = maxNoPlayer;
                }
                else
                {
                    // The first holder replaces the placeholder under the same key; removing it
                    // first keeps the Add below from throwing on a duplicate key.
                    retWithPlayer.Remove(loopKey);
                }
                ConfigPlayer configPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id);

                pKadai.player = player;
                pKadai.position = configPlayer.position1;
                pKadai.kadai = kadaiPair.Value;
                // Keys below 1000 are normal slots or the training slot; keys of 1000 or more lose
                // the offset to recover the skill index.
                if (kadaiPair.Key < KADAISKILL_BASE_SLOT)
                {
                    pKadai.isSkill = false;
                    pKadai.slotId = kadaiPair.Key;
                }
                else
                {
                    pKadai.isSkill = true;
                    pKadai.slotId = kadaiPair.Key - KADAISKILL_BASE_SLOT;
                }
                pKadai.isActive = !kadaiPair.Value.achieved;
                pKadai.isAchieved = kadaiPair.Value.achieved;

                // playerKey is the item id for a first holder or the new key from maxNoPlayer for
                // a later one.
                retWithPlayer.Add(playerKey, pKadai);
            }
        }

        // KADAIを一覧に変換して返却
        List<KadaiProxy.PlayerKadai> playersKadaiList = new List<KadaiProxy.PlayerKadai>();
        foreach (KeyValuePair<int, PlayerKadai> kadaiPair in retWithPlayer)
        {
            playersKadaiList.Add(kadaiPair.Value);
        }

        return playersKadaiList;
    }

    /// <summary>
    /// 現在選択中のkadai監督を/一覧でPlayerKadaiとして取得
    /// </summary>
    public List<PlayerKadai> GetPlayerKadaisFromCurrentKadaiManager()
    {
        // Requires a current manager; there is no null check before managerId is read.
        KadaiManager currentManager = GetCurrentKadaiManager();
        return GetPlayerKadaisFromKadaiManager(currentManager.managerId);
    }

    //--- Player()->Kadai() ---

    PlayerKadai MakePlayerKadai(int slotId, Kadai kadai, Player player)
    {
        // Fills item, rarity, slot, kadai, kadaiId, isAchieved and player only; isActive, position
        // and type stay at their defaults. An unknown kadai id gives a null item and the rarity
        // line throws.
        PlayerKadai pKadai = new PlayerKadai();
        ConfigKadaiItem configKadaiItem = GetConfigKadaiItemById(kadai.id);
        pKadai.configKadaiItem = configKadaiItem;
        pKadai.configKadaiItemRarity = SingletonMono<KadaiProxy>.instance.GetConfigKadaiItemRarityById(configKadaiItem.rarity);
        pKadai.slotId = slotId;
        pKadai.kadai = kadai;
        pKadai.kadaiId = kadai.id;
        pKadai.isAchieved = kadai.achieved;
        pKadai.player = player;
        pKadai.rarity = configKadaiItem.rarity;

        return pKadai;
    }


    // for Career-CanEdit, shows achieved skills as well
    public List<PlayerKadai> GetPlayerKadaisFromPlayer(Player player)
    {
        List<PlayerKadai> pKadais = new List<PlayerKadai>();

        if (player.kadais != null)
        {
            foreach (KeyValuePair<int, Kadai> kadaiPair in player.kadais)
            {
                pKadais.Add(MakePlayerKadai(kadaiPair.Key, kadaiPair.Value, player));
            }
        }
        if (player.inTrainingKadai != null)
        {
            pKadais.Add(MakePlayerKadai(TRAINING_SLOT, player.inTrainingKadai, player));
        }
        return pKadais;
    }

    /// <summary>
    /// Each skill keeps its kadaiSkills key as slotId and is marked isSkill, which MakePlayerKadai
    /// does not set.
    /// </summary>
    public List<PlayerKadai> GetSkillsFromPlayer(Player player)
    {
        List<PlayerKadai> pKadais = new List<PlayerKadai>();

        if (player.kadaiSkills != null)
        {
            foreach (KeyValuePair<int, Kadai> kadaiPair in player.kadaiSkills)
            {
                PlayerKadai pKadai = MakePlayerKadai(kadaiPair.Key, kadaiPair.Value, player);
                pKadai.isSkill = true;
                pKadais.Add(pKadai);
            }
        }
        return pKadais;
    }

    /// <summary>
    /// Skills come first, then kadais and training, and only achieved records remain; the same
    /// kadai id can appear twice.
    /// </summary>
    public List<PlayerKadai> GetMasteredPlayerKadaisFromPlayer(Player player)
    {
        List<PlayerKadai> skills = GetSkillsFromPlayer(player);

        List<PlayerKadai> allKadaisForPlayer = new List<PlayerKadai>(skills);
        allKadaisForPlayer.AddRange(GetPlayerKadaisFromPlayer(player));

        List<PlayerKadai> ret = new List<PlayerKadai>();
        for (int i = 0; i < allKadaisForPlayer.Count; i++)
        {
            if (allKadaisForPlayer[i].isAchieved)
            {
                ret.Add(allKadaisForPlayer[i]);
            }
        }
        return ret;
    }

    /// <summary>
    /// Only the first achieved record per kadaiId is kept, and skills are added first, so a skill
    /// wins over a normal kadai with the same id.
    /// </summary>
    public Dictionary<int, PlayerKadai> GetMasteredPlayerKadaisDictFromPlayer(Player player)
    {
        List<PlayerKadai> skills = GetSkillsFromPlayer(player);

        List<PlayerKadai> allKadaisForPlayer = new List<PlayerKadai>(skills);
        allKadaisForPlayer.AddRange(GetPlayerKadaisFromPlayer(player));

        Dictionary<int, PlayerKadai> ret = new Dictionary<int, PlayerKadai>();
        for (int i = 0; i < allKadaisForPlayer.Count; i++)
        {
            if (allKadaisForPlayer[i].isAchieved)
            {
                if (!ret.ContainsKey(allKadaisForPlayer[i].kadaiId))
                {
                    ret.Add(allKadaisForPlayer[i].kadaiId, allKadaisForPlayer[i]);
                }
            }
        }
        return ret;
    }

    Kadai CreateEmptyKadai(int kadaiId)
    {
        return new Kadai()
        {
            achieved = false,
            id = kadaiId,
            xp = 0,
        };
    }


    /// <summary>
    /// Zero ids are skipped and repeated ids fall into one key through the indexer; e.g. ids 12, 0,
    /// 12, 7 give keys 12 and 7.
    /// </summary>
    public Dictionary<int, Kadai> CreateEmptyKadaisFromConfigPlayer(ConfigPlayer configPlayer)
    {
        List<int> kadaiIds = GetKadaiIdsFromConfigPlayer(configPlayer);
        Dictionary<int, Kadai> ret = new Dictionary<int, Kadai>();
        for (int i = 0; i < kadaiIds.Count; i++)
        {
            if (kadaiIds[i] != 0) ret[kadaiIds[i]] = CreateEmptyKadai(kadaiIds[i]);
        }
        return ret;
    }

    public bool HasTrainingKadai(PlayerKadaiSlots playerKadaiSlots)
    {
        // A default slot has a null configKadaiItem, so this is false for a player whose training
        // slot was never filled.
        return !(playerKadaiSlots.slotTraining.configKadaiItem == null);
    }

    public PlayerKadai GetPlayerKadaiFromSlot(int slotId, PlayerKadaiSlots playerKadaiSlots)
    {
        // Returns a copy of the slot struct; writing to the result does not change
        // playerKadaiSlots.
        switch (slotId)
        {
            case 1: return playerKadaiSlots.slot1;
            case 2: return playerKadaiSlots.slot2;
            case 3: return playerKadaiSlots.slot3;
            case 4: return playerKadaiSlots.slot4;
            case 5: return playerKadaiSlots.slot5;
            case 6: return playerKadaiSlots.slot6;
            case TRAINING_SLOT: return playerKadaiSlots.slotTraining;
            default:
                // An unsupported id is only logged and slot1 is returned, so a caller cannot tell
                // it from a real slot 1.
                DebugUtils.LogError("Unsupported slot: " + slotId);
                return playerKadaiSlots.slot1;
        }
    }

    /// <summary>
    /// Returns the first empty slot among 1..numWidgets, but only when a training kadai exists;
    /// otherwise TRAINING_SLOT. E.g. slots 1 and 2 filled, numWidgets 4 and training present give
    /// 3. A numWidgets above 6 reaches the logged default case.
    /// </summary>
    public int SearchSlotIdTrainingKadai(PlayerKadaiSlots playerKadaiSlots, int numWidgets)
    {
        for (int i = 0; i < numWidgets; i++)
        {
            int slot = i + 1;
            PlayerKadai pKadai = GetPlayerKadaiFromSlot(slot, playerKadaiSlots);
            if (pKadai.kadai != null)
            {
                continue;
            }
            pKadai = GetPlayerKadaiFromSlot(TRAINING_SLOT, playerKadaiSlots);
            if (pKadai.kadai != null)
            {
                return slot;
            }
        }
        return TRAINING_SLOT;
    }

    public PlayerKadai GetPlayerKadaiFromId(int id)
    {
        // Searches the full list with placeholders, so the first record with this id is returned,
        // holder or not.
        List<PlayerKadai> playerKadais = SingletonMono<KadaiProxy>.instance.GetPlayerKadaisAll();
        foreach (PlayerKadai playerKadai in playerKadais)
        {
            if (playerKadai.kadaiId == id)
            {
                return playerKadai;
            }
        }
        // Not found asserts and then returns a default record whose kadai and item are null.
        DebugUtils.Assert(false, "No kadai with id " + id);
        return new PlayerKadai();
    }

    /// <summary>
    /// With integer operands the percent truncates: xp 45 of 120 gives 4500 / 120 = 37, shown as
    /// "37%". A zero xpToActivate fails the assert and then divides by zero.
    /// </summary>
    public string GetKadaiProgressText(PlayerKadai playerKadai)
    {
        DebugUtils.Assert(playerKadai.configKadaiItemRarity.xpToActivate > 0, "need xp in rarity to make progress text");
        return (DECK_INDEX_MAX * playerKadai.kadai.xp / playerKadai.configKadaiItemRarity.xpToActivate).ToString() + "%";
    }

    /// <summary>
    /// Used both as the percent scale and as the inDeck value meaning the player is in no deck.
    /// </summary>
    private const int DECK_INDEX_MAX = 100;

    /// <summary>
    /// The player's config player and rarity must both be found, since their members are read
    /// without checks.
    /// </summary>
    PlayerKadaiSlots MakeSlotsFromPlayer(Player player, List<PlayerKadai> currentPlayerKadais)
    {
        PlayerKadaiSlots kadaiSlots = new PlayerKadaiSlots();
        ConfigPlayer configPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id);
        ConfigRarity configRarity = SingletonMono<PlayerProxy>.instance.GetConfigRarityForId(player.rarity);
        ConfigPlayerPositionSubGroup configSubGroup = SingletonMono<PlayerProxy>.instance.GetSubGroup(configPlayer.position1);
        kadaiSlots.player = player;
        kadaiSlots.inventoryId = player.inventoryId;
        kadaiSlots.lastSlotAvailable = 1;
        // Counts every entry, achieved or not, including skills and training.
        kadaiSlots.numActiveSlots = (player.kadais != null ? player.kadais.Count : 0) +
                                    (player.kadaiSkills != null ? player.kadaiSkills.Count : 0) +
                                    (player.inTrainingKadai != null ? 1 : 0);
        // Entries whose slotId is outside 1 to 6 and not TRAINING_SLOT fall to the default case
        // and are not placed, but they still raise lastSlotAvailable when they have a kadai.
        if (currentPlayerKadais != null && currentPlayerKadais.Count > 0)    // required for careerCanEdit.
        {
            foreach (PlayerKadai playerKadai in currentPlayerKadais)
            {
                if (playerKadai.kadai != null && playerKadai.slotId != TRAINING_SLOT)
                {
                    kadaiSlots.lastSlotAvailable++;
                }
                switch (playerKadai.slotId)
                {
                    case 1: kadaiSlots.slot1 = playerKadai; break;
                    case 2: kadaiSlots.slot2 = playerKadai; break;
                    case 3: kadaiSlots.slot3 = playerKadai; break;
                    case 4: kadaiSlots.slot4 = playerKadai; break;
                    case 5: kadaiSlots.slot5 = playerKadai; break;
                    case 6: kadaiSlots.slot6 = playerKadai; break;
                    case TRAINING_SLOT: kadaiSlots.slotTraining = playerKadai; break;
                    default: break;
                }
            }
        }
        kadaiSlots.numKadaiSlot = configRarity.numKadaiSlot;

        // detect if any deck has this card (used for reset deck dialogue)
        int lastDeck = SingletonMono<DeckProxy>.instance.GetLocalDecksCount();
        int playerInvId = player.inventoryId;
        int detectedDeck = DECK_INDEX_MAX;
        // Decks are numbered from 1 to the count inclusive, and the loop stops at the first deck
        // holding the player.
        for (int i = 1; i <= lastDeck; i++)
        {
            if (SingletonMono<DeckProxy>.instance.GetPlayerInvIdsFromDeck(SingletonMono<DeckProxy>.instance.GetLocalDeck(i)).Contains(playerInvId))
            {
                detectedDeck = i;
                break;
            }
        }
        kadaiSlots.inDeck = detectedDeck;
        kadaiSlots.potentialRating = player.potentialRating;
        kadaiSlots.fifaId = configPlayer.fifaId; // maybe shouldn't be here?
        kadaiSlots.stars = configRarity.stars; // maybe shouldn't be here? Shouldn't be available to all, only those who are selected
        kadaiSlots.level = player.level;
        kadaiSlots.limitbreaks = configRarity.limitbreaks;
        kadaiSlots.positionId = configPlayer.position1;
        // -1 when the position has no subgroup.
        kadaiSlots.positionGroupId = configSubGroup != null ? configSubGroup.id : -1;
        // The parameters dictionary indexer throws if any of the five primary keys is missing.
        kadaiSlots.DRIBBLE = player.parameters.parameters[ConfigPlayerPrimaryParameter.DRIBBLE];
        kadaiSlots.PASS = player.parameters.parameters[ConfigPlayerPrimaryParameter.PASS];
        kadaiSlots.SHOOT = player.parameters.parameters[ConfigPlayerPrimaryParameter.SHOOT];
        kadaiSlots.DEFENSE = player.parameters.parameters[ConfigPlayerPrimaryParameter.DEFENSE];
        kadaiSlots.PHYSICAL = player.parameters.parameters[ConfigPlayerPrimaryParameter.PHYSICAL];

        return kadaiSlots;
    }

    public PlayerKadaiSlots GetSkillsForPlayer(Player player)
    {
        // Places skills into slots by their kadaiSkills keys; keys outside 1 to 6 are not placed.
        return MakeSlotsFromPlayer(player, GetSkillsFromPlayer(player));
    }

    public PlayerKadaiSlots GetPlayerKadaiSlotsForPlayer(Player player)
    {
        return MakeSlotsFromPlayer(player, GetPlayerKadaisFromPlayer(player));
    }

    public List<int> GetKadaiIdsFromConfigPlayer(ConfigPlayer configPlayer)
    {
        // Always four ids, zeros included; CreateEmptyKadaisFromConfigPlayer drops the zeros.
        return new List<int>()
        {
            configPlayer.kadaiSkillId1,
            configPlayer.kadaiSkillId2,
            configPlayer.kadaiSkillId3,
            configPlayer.kadaiSkillId4,
        };
    }

    public List<PlayerKadaiSlots> GetAllPlayerKadaiSlots(Player[] players)
    {
        List<PlayerKadaiSlots> kadaiSlots = new List<PlayerKadaiSlots>();
        foreach (Player player in players)
        {
            kadaiSlots.Add(GetPlayerKadaiSlotsForPlayer(player));
        }
        return kadaiSlots;
    }

    /// <summary>
    /// False with no manager or with an expiration of 0 or less, and this check comes before the
    /// match check, so a MATCH contract without an expiration is never reported expired here.
    /// </summary>
    public bool IsExpireCurrentHeadCoach()
    {
        KadaiManager currentManager = GetCurrentKadaiManager();
        if (currentManager == null)
        {
            return false;
        }
        // 初期状態
        if (currentManager.expiration <= 0)
        {
            return false;
        }

        DateTime nowTime = HttpSendRequest.GetCurrentDateTime();
        DateTime endTime = HttpSendRequest.ConvertLongToDateTime(currentManager.expiration);

        // A time past the end means expired whatever the contract type.
        if (nowTime > endTime)
        {
            return true;
        }

        // 試合が残っているかどうか
        ConfigKadaiManager config = GetConfigKadaiManagerById(currentManager.managerId);
        // 残りマッチ制の場合
        if (config.contractType == KadaiManagerContractType.MATCH)
        {
            // For MATCH contracts, no remaining matches counts as expired even before the end
            // time.
            if (currentManager.remainingMatches == 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Zero for no expiration and for a time already past, so callers cannot tell these two apart.
    /// </summary>
    TimeSpan CalcExpirationRemainTime(long expiration)
    {
        TimeSpan zeroTimeSpan = new TimeSpan(0);

        // 初期状態
        if (expiration <= 0)
        {
            return zeroTimeSpan;
        }

        DateTime nowTime = HttpSendRequest.GetCurrentDateTime();
        DateTime endTime = HttpSendRequest.ConvertLongToDateTime(expiration);

        if (nowTime > endTime)
        {
            return zeroTimeSpan;
        }

        return endTime - nowTime;
    }

    /// <summary>
    /// One day or more formats days, hours and minutes; e.g. 1 day 3 h 20 min passes (1, 3, 20).
    /// Under a day it passes hours and minutes, under an hour minutes only, so 30 seconds shows 0
    /// minutes. No expiration and a past end time both give the "none" text.
    /// </summary>
    public string CalcExpirationRemainString(long expiration)
    {
        // 無限（残り時間が国ない）
        TimeSpan diff = CalcExpirationRemainTime(expiration);
        if (diff == new TimeSpan(0))
        {
            return SingletonMono<LocalizationProxy>.instance.GetKey("HeadCoach.ExpirationRemainNone");
        }
        int diffDay = (int)diff.TotalDays;
        string diffStr = string.Empty;
        if (diffDay > 0)
        {
            string keyStr = SingletonMono<LocalizationProxy>.instance.GetKey("HeadCoach.ExpirationRemainDay");
            diffStr = string.Format(keyStr, diffDay, diff.Hours, diff.Minutes);
        }
        else if (diff.Hours > 0)
        {
            string keyStr = SingletonMono<LocalizationProxy>.instance.GetKey("HeadCoach.ExpirationRemainHour");
            diffStr = string.Format(keyStr, diff.Hours, diff.Minutes);
        }
        else
        {
            string keyStr = SingletonMono<LocalizationProxy>.instance.GetKey("HeadCoach.ExpirationRemainMinutes");
            diffStr = string.Format(keyStr, diff.Minutes);
        }
        return diffStr;
    }

    /// <summary>
    /// ローカルにあるFoxUser.players.kadaiManagerを返す。(※)いずれはデータ管理の仕組みを使用する
    /// </summary>
    public KadaiManager GetCurrentKadaiManager()
    {
        // Each link is checked so that this works before the user data is loaded.
        if (SingletonMono<GameWork>.instance == null) return null;
        if (SingletonMono<GameWork>.instance.FoxUser == null) return null;
        if (SingletonMono<GameWork>.instance.FoxUser.players == null) return null;
        return SingletonMono<GameWork>.instance.FoxUser.players.kadaiManager;
    }

    /// <summary>
    /// ローカルにあるFoxUser
    /// </summary>
    public long GetCurrentKadaiManagerExpire()
    {
        // 0 both when there is no manager and when the manager has no expiration.
        KadaiManager currentManager = GetCurrentKadaiManager();
        if (currentManager == null)
        {
            return 0;
        }
        return currentManager.expiration;
    }




    public int GetCurrentKadaiManagerRemainingMatches()
    {
        KadaiManager currentManager = GetCurrentKadaiManager();
        if (currentManager == null)
        {
            return 0;
        }
        return currentManager.remainingMatches;
    }

    public KadaiManagerContractType GetCurrentKadaiManagerContractType()
    {
        // Goes through the singleton instance and needs the current manager id to exist in the
        // config, or contractType is read from null.
        ConfigKadaiManager currentManager = SingletonMono<KadaiProxy>.instance.GetConfigKadaiManagerById(SingletonMono<KadaiProxy>.instance.currentKadaiManagerId);
        return currentManager.contractType;
    }

    public int GetDefaultKadaiManagerId()
    {
        ServerMasterDatabase database = ServerMasterData.GetDatabase();
        if (database == null)
        {
            return 0;
        }
        // Assumes ConfigUser and configInitialUser are present once the database exists.
        return database.ConfigUser.configInitialUser.defaultKadaiManagerId;
    }

    public Kadai GetKadaiFromPlayerKadais(Player player, int kadaiId)
    {
        if (player == null)
        {
            return null;
        }
        if (player.kadais == null)
        {
            return null;
        }
        // Matches by Kadai.id, not by the slot key, and returns the first match; the training
        // kadai and skills are not searched.
        foreach(KeyValuePair<int, Kadai> kadaiPair in player.kadais)
        {
            if (kadaiPair.Value.id == kadaiId)
            {
                return kadaiPair.Value;
            }
        }
        return null;
    }

    public struct TEST
    {
        public int kadaiId;
    }

    public void RequestChangeManager()
    {
        ChangeKadaiManagerInDto dto = new ChangeKadaiManagerInDto();
        // Sends SelectedManagerId as the new manager; the SingleFoxUserOutDto reply goes to the
        // default handlers set in Start.
        dto.newManagerId = this.selectedManagerId;

        httpSendRequest.Send<SingleFoxUserOutDto>(HttpCommand.change_manager, dto);
    }

    public void DeleteKadaiFromSlot(PlayerKadai playerKadai)
    {
        DeleteKadaiFromSlotInDto dto = new DeleteKadaiFromSlotInDto();
        dto.data = new List<KadaiSlotData>();
        KadaiSlotData slotData = new KadaiSlotData();
        // The record must have both a kadai and a player, since both are dereferenced.
        slotData.kadaiId = playerKadai.kadai.id;
        slotData.playerInvId = playerKadai.player.inventoryId;
        // The server receives 0 for the training slot, since TRAINING_SLOT is only the client's
        // marker.
        slotData.slotId = (playerKadai.slotId == TRAINING_SLOT) ? 0 : playerKadai.slotId;
        dto.data.Add(slotData);
        httpSendRequest.Send<SingleFoxUserOutDto>(HttpCommand.delete_kadai_from_slot, dto);
    }

    public bool PlayerHasKadai(Player player)
    {
        // Only normal kadais count; a player with just a training kadai or skills returns false.
        return player.kadais != null && player.kadais.Count > 0;
    }

    /// <summary>
    /// 残っているkadaiを数える
    /// </summary>
    public int GetRemainNotAchievedKadaiNum(int managerId)
    {
        // Counts held records that are not achieved; every holder's record counts, so one item
        // held by two players counts twice.
        List<PlayerKadai> playerKadais = GetPlayerKadaisFromKadaiManager(managerId);
        int retCnt = 0;
        if (playerKadais != null)
        {
            for (int i = 0, len = playerKadais.Count; i < len; ++i)
            {
                if (playerKadais[i].player != null)
                {
                    if (!playerKadais[i].isAchieved)
                    {
                        retCnt++;
                    }
                }
            }
        }
        return retCnt;
    }

    /// <summary>
    /// 残っているkadaiを数える 着任中の監督
    /// </summary>
    public int GetRemainNotAchievedKadaiNumFromCurrentKadaiManager()
    {
        KadaiManager currentManager = GetCurrentKadaiManager();
        if (currentManager == null)
        {
            return 0;
        }

        return GetRemainNotAchievedKadaiNum(currentManager.managerId);
    }


    /// <summary>
    /// ドロップされていないkadaiを数える
    /// </summary>
    public int GetRemainKadaiNum(int managerId)
    {
        // Counts placeholders with no holder, i.e. manager items that no local player holds as a
        // kadai or training kadai; skills are not merged here.
        List<PlayerKadai> playerKadais = GetPlayerKadaisFromKadaiManager(managerId);
        int retCnt = 0;
        if (playerKadais != null)
        {
            for (int i = 0, len = playerKadais.Count; i < len; ++i)
            {
                if (playerKadais[i].player == null)
                {
                    retCnt++;
                }
            }
        }
        return retCnt;
    }

    /// <summary>
    /// ドロップされていないkadaiを数える 着任中の監督
    /// </summary>
    public int GetRemainKadaiNumFromCurrentKadaiManager()
    {
        KadaiManager currentManager = GetCurrentKadaiManager();
        if (currentManager == null)
        {
            return 0;
        }

        return GetRemainKadaiNum(currentManager.managerId);
    }

    /// <summary>
    /// player選手について、監督人数ではなく選手ベースで有効な数を返却
    /// </summary>
    public int GetPlayerActiveKadaisNum()
    {
        // Counts records, not distinct items, so the same kadai active on two players counts
        // twice.
        List<PlayerKadai> playerKadais = GetPlayerActiveKadais();
        if (playerKadais == null)
        {
            return 0;
        }
        return playerKadais.Count;
    }

    /// <summary>
    /// player選手について、監督人数ではなく選手ベースで有効な選手の一覧を返却
    /// </summary>
    public List<PlayerKadai> GetPlayerActiveKadais()
    {
        // Only held, not achieved records have isActive true, so placeholders and achieved entries
        // are left out.
        List<PlayerKadai> playerKadais = GetPlayerKadaisAllWithSkills();
        if (playerKadais == null)
        {
            return null;
        }
        List<PlayerKadai> retList = new List<PlayerKadai>();
        for (int i = 0, len = playerKadais.Count; i < len; ++i)
        {
            if (playerKadais[i].isActive)
            {
                retList.Add(playerKadais[i]);
            }
        }
        return retList;
    }

    /// <summary>
    /// 有効なkadaiの能力補正をパラメータ毎に返却
    /// </summary>
    public KadaiManagerPrimaryParameter GetActiveKadaiPrimaryParameter()
    {
        // Counts active records per item category, the same way GetKadaiManagerPrimaryParameter
        // counts a manager's items.
        List<PlayerKadai> playerKadais = GetPlayerActiveKadais();
        KadaiManagerPrimaryParameter primarayParam;
        primarayParam.PASS = 0;
        primarayParam.DRIBBLE = 0;
        primarayParam.SHOOT = 0;
        primarayParam.DEFENSE = 0;
        primarayParam.PHYSICAL = 0;
        primarayParam.SPECIAL = 0;
        if (playerKadais == null)
        {
            return primarayParam;
        }
        for (int i = 0, len = playerKadais.Count; i < len; ++i)
        {
            if (playerKadais[i].configKadaiItem == null)
            {
                continue;
            }
            switch (playerKadais[i].configKadaiItem.category)
            {
                case CategoryPASS:
                    primarayParam.PASS++;
                    break;
                case CategoryDRIBBLE:
                    primarayParam.DRIBBLE++;
                    break;
                case CategorySHOOT:
                    primarayParam.SHOOT++;
                    break;
                case CategoryDEFENSE:
                    primarayParam.DEFENSE++;
                    break;
                case CategoryPHYSICAL:
                    primarayParam.PHYSICAL++;
                    break;
                case CategorySPECIAL:
                    primarayParam.SPECIAL++;
                    break;
                default:
                    break;
            }
        }
        return primarayParam;
    }

    // コーチのストーリー一覧を取得
    public List<ConfigChallengeStory> GetChallengeStoryByManagerId(int managerId)
    {
        // Returns null both when nothing matches and when the data is missing, never an empty
        // list.
        ServerMasterDatabase database = ServerMasterData.GetDatabase();
        if (database == null)
        {
            return null;
        }
        if (database.ConfigKadaiSystem != null && database.ConfigKadaiSystem.configChallengeStory != null)
        {
            List<ConfigChallengeStory> list = null;
            for (int i = 0, len = database.ConfigKadaiSystem.configChallengeStory.Count; i < len; ++i)
            {
                if (database.ConfigKadaiSystem.configChallengeStory[i].managerId == managerId)
                {
                    if (list == null)
                    {
                        list = new List<ConfigChallengeStory>();
                    }
                    list.Add(database.ConfigKadaiSystem.configChallengeStory[i]);
                }
            }
            return list;
        }
        return null;
    }

    /// <summary>
    /// マスタに登録してあるchallengePowerの値を返す
    /// </summary>
    public int GetChallengeFullPower()
    {
        ServerMasterDatabase database = ServerMasterData.GetDatabase();
        if (database == null)
        {
            return 0;
        }
        if (database.ConfigKadaiSystem != null && database.ConfigKadaiSystem.configChallengePower != null)
        {
            // 0 when the database or the power config is missing.
            return database.ConfigKadaiSystem.configChallengePower.full;
        }
        return 0;
    }

    public PlayerStats GetKadaiRewardValue(Player player, PlayerKadai playerKadai, PlayerStats stats)
    {
        // With no kadai, the caller's own stats object is returned, not a clone.
        if (playerKadai.kadai == null)
        {
            return stats;
        }
        ConfigKadaiItem configKadai = playerKadai.configKadaiItem;

        // Works on a clone so the caller's stats stay unchanged.
        PlayerStats newStats = PlayerExtensions.CloneStats(stats);

        //サブチームの場合は計算しない
        if (configKadai.targetTeam == ConfigTargetTeam.Sub || configKadai.passiveKadai) {
            return newStats;
        }

        // Plus the reward [parameters]
        // You need original player stats (reward value based on mainstat level and rebirths)
        if (configKadai.primaryStat1Rarity > 0)
        {
            // Percent rewards use the player's subtotalParameters as their base, not the stats
            // passed in, so bonuses from earlier kadais do not compound.
            newStats.parameters[configKadai.primaryStat1Type] += GetKadaiRewardParam(player, configKadai.primaryStat1Type, configKadai.primaryStat1Rarity, player.subtotalParameters.parameters);
        }
        if (configKadai.primaryStat2Rarity > 0)
        {
            newStats.parameters[configKadai.primaryStat2Type] += GetKadaiRewardParam(player, configKadai.primaryStat2Type, configKadai.primaryStat2Rarity, player.subtotalParameters.parameters);
        }
        if (configKadai.primaryStat3Rarity > 0)
        {
            newStats.parameters[configKadai.primaryStat3Type] += GetKadaiRewardParam(player, configKadai.primaryStat3Type, configKadai.primaryStat3Rarity, player.subtotalParameters.parameters);
        }
        if (configKadai.primaryStat4Rarity > 0)
        {
            newStats.parameters[configKadai.primaryStat4Type] += GetKadaiRewardParam(player, configKadai.primaryStat4Type, configKadai.primaryStat4Rarity, player.subtotalParameters.parameters);
        }
        if (configKadai.primaryStat5Rarity > 0)
        {
            newStats.parameters[configKadai.primaryStat5Type] += GetKadaiRewardParam(player, configKadai.primaryStat5Type, configKadai.primaryStat5Rarity, player.subtotalParameters.parameters);
        }
        return newStats;
    }

    /// <summary>
    /// True when every occupied slot among 1 to 6 holds a passive kadai, and also when all six are
    /// empty, since 0 equals 0; the training slot is not looked at. E.g. two filled slots with one
    /// passive give 2 against 1, so false.
    /// </summary>
    public bool HasPassiveKadaiOnly(PlayerKadaiSlots playerKadaiSlots)
    {
        int activeCount = 0;
        int passiveCount = 0;

        if (playerKadaiSlots.slot1.kadai != null)
        {
            activeCount++;
        }
        if (IsPassiveKadai(playerKadaiSlots.slot1))
        {
            passiveCount++;
        }

        if (playerKadaiSlots.slot2.kadai != null)
        {
            activeCount++;
        }
        if (IsPassiveKadai(playerKadaiSlots.slot2))
        {
            passiveCount++;
        }

        if (playerKadaiSlots.slot3.kadai != null)
        {
            activeCount++;
        }
        if (IsPassiveKadai(playerKadaiSlots.slot3))
        {
            passiveCount++;
        }

        if (playerKadaiSlots.slot4.kadai != null)
        {
            activeCount++;
        }
        if (IsPassiveKadai(playerKadaiSlots.slot4))
        {
            passiveCount++;
        }

        if (playerKadaiSlots.slot5.kadai != null)
        {
            activeCount++;
        }
        if (IsPassiveKadai(playerKadaiSlots.slot5))
        {
            passiveCount++;
        }

        if (playerKadaiSlots.slot6.kadai != null)
        {
            activeCount++;
        }
        if (IsPassiveKadai(playerKadaiSlots.slot6))
        {
            passiveCount++;
        }

        return activeCount == passiveCount;
    }

    private bool IsPassiveKadai(PlayerKadai playerKadai)
    {
        if (playerKadai.kadai == null)
        {
            return false;
        }

        // An occupied slot must have its config item set, or this dereferences null.
        return playerKadai.configKadaiItem.passiveKadai;
    }


    int GetKadaiRewardParam(Player player, ConfigPlayerPrimaryParameter primParam, int rarity, Dictionary<ConfigPlayerPrimaryParameter, int> baseParams)
    {
        // The rarity id must exist in the parameter rarity table, or rarityObj is null.
        ConfigPlayerParameterRarity rarityObj = SingletonMono<KadaiProxy>.instance.GetConfigKadaiPlayerParameterRarity(rarity);

        // NonPrimParams gives a flat reward plus an optional bonus; any other reward type gives a
        // percentage of the base stat.
        if (rarityObj.rewardType == ConfigPlayerParameterValueType.NonPrimParams)
        {
            int reward = rarityObj.reward;

            if (rarityObj.conditionType == ConfigBonusConditionType.OVR_THRESHOLD)
            {
                int rating = SingletonMono<PlayerProxy>.instance.GetPlayerFinalRating(player);
                // One bonus step per threshold the rating reaches; e.g. thresholds 80, 85, 90,
                // rating 87 and bonusCoeff 1.5 give matchCount 2, so the reward rises by
                // Round2Int(3.0) = 3.
                List<int> conditionOverall = ServerMasterData.CsvToInt(rarityObj.conditionIds);
                int matchCount = 0;
                foreach (int condi in conditionOverall)
                {
                    if (rating >= condi)
                    {
                        matchCount++;
                    }
                }
                reward += Torravan.NumberExtensions.Round2Int(matchCount * rarityObj.bonusCoeff);
            }
            else if (rarityObj.conditionType == ConfigBonusConditionType.REBIRTH_LV)
            {
                // The bonus grows with the player's rebirth count times the coefficient.
                reward += Torravan.NumberExtensions.Round2Int(player.rebirths * rarityObj.bonusCoeff);
            }

            return reward;
        }
        else
        {
            // The base dictionary must contain primParam, or the indexer throws.
            int baseVal = baseParams[primParam];
            // 小数点以下切り捨て
            int bonusVal = (int)Mathf.Floor(baseVal * rarityObj.reward / 100.0f);
            return bonusVal;
        }
    }

    /// <summary>
    /// The ability has been acquired: one of the user's players holds it.
    /// </summary>
    public bool IsDroppedAbility(int abilityId)
    {
        // True as soon as any player in playersByInventoryId has abilityId as a key in kadais or
        // kadaiSkills.
        foreach (Player player in SingletonMono<GameWork>.instance.FoxUser.players.playersByInventoryId.Values)
        {
            if ((player.kadais != null && player.kadais.ContainsKey(abilityId)) || (player.kadaiSkills != null && player.kadaiSkills.ContainsKey(abilityId)))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsFullKadais(Player player)
    {
        ConfigRarity configRarity = SingletonMono<PlayerProxy>.instance.GetConfigRarityForId(player.rarity);
        // player.kadais must not be null, and the player's rarity must exist in the config.
        return player.kadais.Count >= configRarity.numKadaiSlot;
    }

}
