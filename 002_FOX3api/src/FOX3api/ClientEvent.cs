/*
 * Defines the shapes of event data sent to a client. Most event classes inherit every field of a
 * Config* base type and add an eventMeta property to implement IEventMetaHolder, plus lists,
 * nested objects or URLs for that event kind. No class here holds logic or initializes its
 * properties. Every list, dictionary, string and object property therefore stays null, and every
 * int stays zero, until a caller sets it. Some events nest helper types from this file, such as
 * mission levels that hold stages.
 */
using System.Collections.Generic;

namespace FOX3api
{
    /// <summary>
    /// Adds only eventMeta; every other field comes from ConfigGanbareEvent and, through it, from
    /// ConfigEventMeta.
    /// </summary>
    public class ClientGanbareEvent : ConfigGanbareEvent, IEventMetaHolder
    {
        public EventMeta eventMeta { get; set; }
    }

    /// <summary>
    /// The base ConfigGroupLeagueMeta holds the difficulties only as the difficultiesInCSV string.
    /// The groups, stages and difficulties lists here are separate typed collections and stay null
    /// unless a caller fills them.
    /// </summary>
    public class ClientGroupLeagueEvent : ConfigGroupLeagueMeta, IEventMetaHolder
    {
        public EventMeta eventMeta { get; set; }

        public List<GroupLeagueConfig> groups { get; set; }

        public List<GroupLeagueStageConfig> stages { get; set; }

        public List<GroupLeagueDifficultyConfig> difficulties { get; set; }
    }

    public class ClientInfoEvent : ConfigInfoEvent, IEventMetaHolder
    {
        public EventMeta eventMeta { get; set; }
    }

    public class ClientKadaiSystemEvent : ConfigKadaiSystemEvent, IEventMetaHolder
    {
        public EventMeta eventMeta { get; set; }

        /// <summary>
        /// A ClientKantoku wrapper, so the manager config itself is reached as manager.manager. The
        /// inherited managerId is just a plain int.
        /// </summary>
        public ClientKantoku manager { get; set; }
    }

    /// <summary>
    /// Bundles a manager config, its rarity record, message strings and kadai items into one
    /// object, as used by ClientKadaiSystemEvent.manager.
    /// </summary>
    public class ClientKantoku
    {
        public ConfigKadaiManager manager { get; set; }

        public ConfigKadaiManagerRarity managerRarity { get; set; }

        public List<string> messages { get; set; }

        public List<ConfigKadaiItem> kadaiItems { get; set; }
    }

    /// <summary>
    /// Pairs a category string with a log string; nothing here restricts either value.
    /// </summary>
    public class ClientLog
    {
        public string category { get; set; }

        public string log { get; set; }
    }

    // ミッションイベント
    public class ClientMissionEvent : ConfigMission, IEventMetaHolder
    {
        public EventMeta eventMeta { get; set; }

        public List<EventPoint> eventPoints { get; set; }

        /// <summary>
        /// Forms a tree with ClientMissionLevel and ClientMissionStage: each level number owns a
        /// stage list, and each stage carries its ConfigMissionStage and opponent data. The base
        /// ConfigMission separately exposes level1FirstStageId to level8FirstStageId as plain ints.
        /// </summary>
        public List<ClientMissionLevel> levels { get; set; }

        public string joinWebView { get; set; }
    }

    /// <summary>
    /// One mission level; level is a plain int, with no range or uniqueness check within the list.
    /// </summary>
    public class ClientMissionLevel
    {
        public int level { get; set; }

        public List<ClientMissionStage> stages { get; set; }
    }

    /// <summary>
    /// Couples a stage number with its ConfigMissionStage, the team meta and player list in
    /// teamMeta and teamPlayers, and two banner URLs.
    /// </summary>
    public class ClientMissionStage
    {
        public int stage { get; set; }

        public ConfigMissionStage stageConfig { get; set; }

        public ConfigTeamItemMeta teamMeta { get; set; }

        public List<ExtendedConfigTeamItemPlayers> teamPlayers { get; set; }

        public string afterMatchBannerUrl { get; set; }

        public string opponentBannerUrl { get; set; }
    }

    /// <summary>
    /// Adds dungeonIconUrl beside the base showDungeonIcon flag, and url and widget lists beside
    /// the base urlGroupId and widgetsGroupId strings. Nothing here links a flag or group id to its
    /// list.
    /// </summary>
    public class ClientNoticeEvent : ConfigNoticeEvent, IEventMetaHolder
    {
        public EventMeta eventMeta { get; set; }

        public string dungeonIconUrl { get; set; }

        public List<ConfigNoticeUrl> urls { get; set; }

        public List<ConfigWidgetNotice> widgets { get; set; }
    }

    public class ClientPlayerBonusEvent : ConfigPlayerBonusEvent, IEventMetaHolder
    {
        public EventMeta eventMeta { get; set; }
    }

    public class ClientPlayerBoostEvent : ConfigPlayerBoostEvent, IEventMetaHolder
    {
        public EventMeta eventMeta { get; set; }
    }


    /// <summary>
    /// Adds the exchange rows as ConfigExchange items, each with an item id, cost and limit, to the
    /// inherited exchangeId and targetEventId.
    /// </summary>
    public class ClientPointExchange : ConfigPointsExchangeEvent, IEventMetaHolder
    {
        public EventMeta eventMeta { get; set; }

        public List<ConfigExchange> items { get; set; }
    }

    public class ClientPointsEvent : ConfigPointsEvent, IEventMetaHolder
    {
        public string rankingRewardUrl { get; set; }

        public EventMeta eventMeta { get; set; }
    }

    public class ClientQuestEvent : ConfigQuestEvent, IEventMetaHolder
    {
        public EventMeta eventMeta { get; set; }

        public List<ConfigQuestEventStage> stages { get; set; }
    }

    public class ClientSerialCodeEvent : ConfigSerialCodeEvent, IEventMetaHolder
    {
        public EventMeta eventMeta { get; set; }
    }

    public class ClientShopBundleEvent : ConfigShopBundleEvent, IEventMetaHolder
    {
        public List<IncludedItem> bundleItems { get; set; }

        public EventMeta eventMeta { get; set; }
    }

    public class ClientShopEvent : ConfigShopEvent, IEventMetaHolder
    {
        public List<DiscountItemWrapper> items { get; set; }

        public EventMeta eventMeta { get; set; }
    }

    /// <summary>
    /// Carries the opponent as a PublicUser, the event points, two banner URLs and
    /// ConfigJoinCondition entries that state level, PvP league and team requirements.
    /// </summary>
    public class ClientSpecialMatchEvent : ConfigSpecialMatch, IEventMetaHolder
    {
        public EventMeta eventMeta { get; set; }

        public PublicUser opponent { get; set; }

        public List<EventPoint> eventPoints { get; set; }

        public string opponentBannerUrl { get; set; }

        public string afterMatchBannerUrl { get; set; }

        public List<ConfigJoinCondition> joinConditions { get; set; }
    }

    public class ClientTotoEvent : ConfigTotoEvent, IEventMetaHolder
    {
        public EventMeta eventMeta { get; set; }

        /// <summary>
        /// Keyed by int. Filling it with Dictionary.Add throws on a duplicate key, and reading
        /// through the indexer throws on a missing one.
        /// </summary>
        public Dictionary<int, ConfigTotoEventMatch> matches { get; set; }
    }

    public class ClientTournamentEvent : ConfigTournamentMeta, IEventMetaHolder
    {
        public EventMeta eventMeta { get; set; }

        public string rewardWebviewUrl { get; set; }
    }

    public class ClientTrainingEvent : ConfigTrainingEvent, IEventMetaHolder
    {
        public EventMeta eventMeta { get; set; }
    }

    public class ClientTransferEvent : ConfigTransferEvent, IEventMetaHolder
    {
        public EventMeta eventMeta { get; set; }
    }

    /// <summary>
    /// Implements IChallengeSpecialBoost with four settable values; duration is a bare int whose
    /// unit is not fixed here.
    /// </summary>
    public class ClientViewChallengeSpecialBoost : IChallengeSpecialBoost
    {
        public int conditionId { get; set; }

        public int conditionProgressCount { get; set; }

        public int duration { get; set; }

        public BoostActiveType status { get; set; }
    }

    /// <summary>
    /// Holds one end reward's state: two independent flags and the ConfigChallengeEndReward they
    /// describe. Nothing here stops received and newReward from both being true.
    /// </summary>
    public class ConditionalRewardStatus
    {
        public bool received { get; set; }

        public bool newReward { get; set; }

        public ConfigChallengeEndReward rewardCondition { get; set; }
    }
}
