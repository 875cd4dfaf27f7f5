/*
 * Declares protobuf-net data contracts for game configuration records, so configuration tables can
 * be read from and written to the protobuf wire format. Two roots, ConfigBaseObject with an int id
 * and ConfigBaseObject2 with a string id, list their subtypes through ProtoInclude tags. A stream
 * read as either root carries the tag that picks the concrete class, and that subtype's own fields
 * travel as a nested message under the tag. Container classes such as ConfigCardTable,
 * ConfigFormation and ConfigGame hold lists or single instances of these records. The types hold
 * properties and no logic, so the ProtoMember and ProtoInclude numbers are the whole contract:
 * changing one makes data written under the old number land in a different member or be skipped.
 */
namespace FOX3api
{
    using FOX3api;
    using ProtoBuf;
    using System.Collections.Generic;
    using Torravan;

    /// <summary>
    /// Tags 100 and 0x65 (101) pick ConfigInitialScene or ConfigScene when a scene is read. They
    /// share a number space with this class's own members, which use 1 to 26, so new members must
    /// stay below 100. This class is itself registered under tag 102 of ConfigBaseObject, so a
    /// ConfigScene read through the root is nested two levels deep.
    /// </summary>
    [ProtoContract, ProtoInclude(100, typeof(ConfigInitialScene)), ProtoInclude(0x65, typeof(ConfigScene))]
    public class ConfigBasicScene : ConfigBaseObject, IConfigBasicScene
    {
        /// <summary>
        /// protobuf-net calls this parameterless constructor to create an instance before filling
        /// properties from the stream. The other empty constructors below serve the same purpose.
        /// </summary>
        public ConfigBasicScene()
        {
        }

        /// <summary>
        /// Tag 1 here does not clash with the inherited id, which is also tag 1. Subtype members
        /// are written in their own nested message, apart from the base class's fields.
        /// </summary>
        [ProtoMember(1)]
        public ConfigSide allows { get; set; }

        /// <summary>
        /// The d-series tags follow the alphabetical order of the names, not the numeric suffix: d0
        /// is 2, d1 is 3, d10 is 4, then d2 is 5 through d9 at 12. Renaming or reordering these
        /// properties is harmless, but swapping their tag numbers would move stored values between
        /// them.
        /// </summary>
        [ProtoMember(2)]
        public string d0 { get; set; }

        [ProtoMember(3)]
        public string d1 { get; set; }

        [ProtoMember(4)]
        public string d10 { get; set; }

        [ProtoMember(5)]
        public string d2 { get; set; }

        [ProtoMember(6)]
        public string d3 { get; set; }

        [ProtoMember(7)]
        public string d4 { get; set; }

        [ProtoMember(8)]
        public string d5 { get; set; }

        [ProtoMember(9)]
        public string d6 { get; set; }

        [ProtoMember(10)]
        public string d7 { get; set; }

        [ProtoMember(11)]
        public string d8 { get; set; }

        [ProtoMember(12)]
        public string d9 { get; set; }

        /// <summary>
        /// An int with no initializer, so a record without this tag reads back as 0.
        /// </summary>
        [ProtoMember(13)]
        public int failSceneId { get; set; }

        /// <summary>
        /// Same alphabetical numbering as the d-series: o0 is 14, o1 is 15, o10 is 0x10 (16), o2 is
        /// 0x11 (17), and so on up to o9 at 0x18 (24). Hex and decimal literals are mixed but form
        /// one unbroken run.
        /// </summary>
        [ProtoMember(14)]
        public string o0 { get; set; }

        [ProtoMember(15)]
        public string o1 { get; set; }

        [ProtoMember(0x10)]
        public string o10 { get; set; }

        [ProtoMember(0x11)]
        public string o2 { get; set; }

        [ProtoMember(0x12)]
        public string o3 { get; set; }

        [ProtoMember(0x13)]
        public string o4 { get; set; }

        [ProtoMember(20)]
        public string o5 { get; set; }

        [ProtoMember(0x15)]
        public string o6 { get; set; }

        [ProtoMember(0x16)]
        public string o7 { get; set; }

        [ProtoMember(0x17)]
        public string o8 { get; set; }

        [ProtoMember(0x18)]
        public string o9 { get; set; }

        /// <summary>
        /// 0x19 is 25 and the next member is 0x1a (26), the highest tag in use here.
        /// </summary>
        [ProtoMember(0x19)]
        public int sceneActionType { get; set; }

        [ProtoMember(0x1a)]
        public int sceneArea { get; set; }
    }

    /// <summary>
    /// Derives from ConfigBaseObject2, so its inherited id is a string. It is registered under tag
    /// 101 of that root.
    /// </summary>
    [ProtoContract]
    public class ConfigCaptainSkill : ConfigBaseObject2
    {
        public ConfigCaptainSkill()
        {
        }

        [ProtoMember(1)]
        public string activateCondition { get; set; }

        [ProtoMember(2)]
        public string description { get; set; }

        [ProtoMember(3)]
        public string rank { get; set; }

        [ProtoMember(4)]
        public int targetId { get; set; }
    }

    /// <summary>
    /// Has no base class and so no id. A row is told apart only by its experience, level and rarity
    /// values.
    /// </summary>
    [ProtoContract]
    public class ConfigCardLevelsPerRarity
    {
        public ConfigCardLevelsPerRarity()
        {
        }

        [ProtoMember(1)]
        public int experience { get; set; }

        [ProtoMember(2)]
        public int level { get; set; }

        [ProtoMember(3)]
        public int rarity { get; set; }
    }

    /// <summary>
    /// The list properties have no initializer. protobuf-net writes nothing for an empty list, so a
    /// list that was empty or absent comes back null after reading. Callers must check for null
    /// before iterating. The same holds for every List property in the classes below.
    /// </summary>
    [ProtoContract]
    public class ConfigCardTable : ConfigBaseLocalization
    {
        public ConfigCardTable()
        {
        }

        [ProtoMember(1)]
        public List<ConfigCardLevelsPerRarity> configCardLevelsPerRarity { get; set; }

        [ProtoMember(2)]
        public List<ConfigGrowthType> configGrowthType { get; set; }

        [ProtoMember(3)]
        public List<ConfigRarity> configRarity { get; set; }
    }

    /// <summary>
    /// Registers ConfigRangeRewards under tag 100. That subtype's fields nest inside this message,
    /// next to the five reward lists at tags 1 to 5.
    /// </summary>
    [ProtoContract, ProtoInclude(100, typeof(ConfigRangeRewards))]
    public class ConfigBaseReward : ConfigBaseLocalization
    {
        public ConfigBaseReward()
        {
        }

        [ProtoMember(1)]
        public List<ConfigItemReward> configItemReward { get; set; }

        [ProtoMember(2)]
        public List<ConfigItemRewards> configItemRewards { get; set; }

        [ProtoMember(3)]
        public List<ConfigItemTableReward> configItemTableReward { get; set; }

        [ProtoMember(4)]
        public List<ConfigPlayerRewards> configPlayerRewards { get; set; }

        [ProtoMember(5)]
        public List<ConfigPlayerTableReward> configPlayerTableReward { get; set; }
    }

    [ProtoContract]
    public class ConfigChallengeCoeff : ConfigBaseObject2
    {
        public ConfigChallengeCoeff()
        {
        }

        [ProtoMember(1)]
        public float value { get; set; }
    }

    /// <summary>
    /// A plain holder with no base class and one int at tag 1. If the tag is absent, full reads as
    /// 0.
    /// </summary>
    [ProtoContract]
    public class ConfigChallengePower
    {
        public ConfigChallengePower()
        {
        }

        [ProtoMember(1)]
        public int full { get; set; }
    }

    /// <summary>
    /// Registered as subtype 104 of ConfigBaseObject, so each effect also carries the inherited int
    /// id.
    /// </summary>
    [ProtoContract]
    public class ConfigChallengeSpecialEffect : ConfigBaseObject
    {
        public ConfigChallengeSpecialEffect()
        {
        }

        [ProtoMember(1)]
        public float appliedCoeff { get; set; }

        [ProtoMember(2)]
        public string description { get; set; }

        [ProtoMember(3)]
        public int duration { get; set; }

        [ProtoMember(4)]
        public string effectTitle { get; set; }

        [ProtoMember(5)]
        public ChallengeSpecialEffectType effectType { get; set; }

        [ProtoMember(6)]
        public string shortTitle { get; set; }
    }

    /// <summary>
    /// Registered as subtype 105 of ConfigBaseObject. Its five fields are written in a nested
    /// message apart from the inherited id.
    /// </summary>
    [ProtoContract]
    public class ConfigChallengeSpecialTurns : ConfigBaseObject
    {
        public ConfigChallengeSpecialTurns()
        {
        }

        [ProtoMember(1)]
        public int appearanceProbability { get; set; }

        [ProtoMember(2)]
        public int conditionCount { get; set; }

        [ProtoMember(3)]
        public ChallengeSpecialConditionType conditionType { get; set; }

        [ProtoMember(4)]
        public string description { get; set; }

        [ProtoMember(5)]
        public int effectId { get; set; }
    }

    /// <summary>
    /// The three CSV-named members are single strings on the wire. No splitting or validation
    /// happens in this class.
    /// </summary>
    [ProtoContract]
    public class ConfigChallengeStory : ConfigBaseObject
    {
        public ConfigChallengeStory()
        {
        }

        [ProtoMember(1)]
        public ConfigAbilityType abilityType { get; set; }

        [ProtoMember(2)]
        public int kadaiRarity { get; set; }

        [ProtoMember(3)]
        public int managerId { get; set; }

        [ProtoMember(4)]
        public string matchesGroupsCSV { get; set; }

        [ProtoMember(5)]
        public string matchesPositionsCSV { get; set; }

        [ProtoMember(6)]
        public int requiredTickets { get; set; }

        [ProtoMember(7)]
        public string specialPatternCSV { get; set; }

        [ProtoMember(8)]
        public int trainingTurns { get; set; }
    }

    // Each subtype has its own tag from 100 to 165, consecutive and each used once. When reading,
    // the tag found in the stream decides which class is created. A new subtype needs an unused
    // tag above 165 or between 2 and 99. Reusing or renumbering a tag makes existing data
    // deserialize as the wrong class. Tag 1 is taken by id.
    [ProtoContract, ProtoInclude(100, typeof(ConfigActionType)), ProtoInclude(101, typeof(ConfigBackgroundParams)), ProtoInclude(102, typeof(ConfigBasicScene)), ProtoInclude(103, typeof(ConfigBGM)), ProtoInclude(104, typeof(ConfigChallengeSpecialEffect)), ProtoInclude(105, typeof(ConfigChallengeSpecialTurns)), ProtoInclude(106, typeof(ConfigChallengeStory)), ProtoInclude(107, typeof(ConfigChallengeSuccessCoeff)), ProtoInclude(108, typeof(ConfigClientParams)), ProtoInclude(109, typeof(ConfigDefaultUserName)), ProtoInclude(110, typeof(ConfigEventToSE)), ProtoInclude(111, typeof(ConfigExtraJunkPlayers)), 
                    ProtoInclude(112, typeof(ConfigFormationDefinition)), ProtoInclude(113, typeof(ConfigFriends)), ProtoInclude(114, typeof(ConfigGrowthType)), ProtoInclude(115, typeof(ConfigHelpItem)), ProtoInclude(116, typeof(ConfigInitialItem)), ProtoInclude(117, typeof(ConfigInitialPresent)), ProtoInclude(118, typeof(ConfigInitialUser)), ProtoInclude(119, typeof(ConfigItem)), ProtoInclude(120, typeof(ConfigItemReward)), ProtoInclude(121, typeof(ConfigItemRewards)), ProtoInclude(122, typeof(ConfigItemTableReward)), ProtoInclude(123, typeof(ConfigKadaiCondition)), 
                    ProtoInclude(124, typeof(ConfigKadaiFilter)), ProtoInclude(125, typeof(ConfigKadaiItem)), ProtoInclude(126, typeof(ConfigKadaiItemRarity)), ProtoInclude(127, typeof(ConfigKadaiManager)), ProtoInclude(128, typeof(ConfigKadaiManagerMessage)), ProtoInclude(129, typeof(ConfigKadaiManagerRarity)), ProtoInclude(130, typeof(ConfigLevelInformation)), ProtoInclude(131, typeof(ConfigLocalizedField)), ProtoInclude(132, typeof(ConfigMatch)), ProtoInclude(133, typeof(ConfigMatchExperience)), ProtoInclude(134, typeof(ConfigMaxUser)), ProtoInclude(135, typeof(ConfigNaviCondition)), 
                    ProtoInclude(136, typeof(ConfigNavigatorDetail)), ProtoInclude(137, typeof(ConfigPlayer)), ProtoInclude(138, typeof(ConfigPlayerLeague)), ProtoInclude(139, typeof(ConfigPlayerNationality)), ProtoInclude(140, typeof(ConfigPlayerParameterRarity)), ProtoInclude(141, typeof(ConfigPlayerPosition)), ProtoInclude(142, typeof(ConfigPlayerPositionGroup)), ProtoInclude(143, typeof(ConfigPlayerPositionSubGroup)), ProtoInclude(144, typeof(ConfigPlayerRewards)), ProtoInclude(145, typeof(ConfigPlayerTableReward)), ProtoInclude(146, typeof(ConfigPlayerTeam)), ProtoInclude(147, typeof(ConfigPresentBoxExpiration)), 
                    ProtoInclude(148, typeof(ConfigPvpLeagueDefinition)), ProtoInclude(149, typeof(ConfigPvpLeagueDivision)), ProtoInclude(150, typeof(ConfigPvpRankingTable)), ProtoInclude(151, typeof(ConfigPvpSeason)), ProtoInclude(152, typeof(ConfigPvpStadium)), ProtoInclude(153, typeof(ConfigQuests)), ProtoInclude(154, typeof(ConfigRangeRewardTable)), ProtoInclude(155, typeof(ConfigRarity)), ProtoInclude(156, typeof(ConfigScreenToBGM)), ProtoInclude(157, typeof(ConfigScreenTopNotice)), ProtoInclude(158, typeof(ConfigSE)), ProtoInclude(159, typeof(ConfigShopItem)), 
                    ProtoInclude(160, typeof(ConfigTacticPoint)), ProtoInclude(161, typeof(ConfigTeamItemPlayers)), ProtoInclude(162, typeof(ConfigTeamMetaBase)), ProtoInclude(163, typeof(ConfigTeamTactic)), ProtoInclude(164, typeof(ConfigTrainingSettings)), ProtoInclude(165, typeof(ConfigTutorialTrainingSteps))]
    public class ConfigBaseObject
    {
        public ConfigBaseObject()
        {
        }

        // Shared int key for every subtype listed above. It reads as 0 when absent, so 0 cannot be
        // told apart from a missing id.
        [ProtoMember(1)]
        public int id { get; set; }
    }

    /// <summary>
    /// A second root, parallel to ConfigBaseObject, for records whose key is a string. Its subtypes
    /// use tags 100 to 105. A class cannot sit under both roots, since each derives from only one.
    /// </summary>
    [ProtoContract, ProtoInclude(100, typeof(ConfigAppleItem)), ProtoInclude(101, typeof(ConfigCaptainSkill)), ProtoInclude(102, typeof(ConfigChallengeCoeff)), ProtoInclude(103, typeof(ConfigGoogleItem)), ProtoInclude(104, typeof(ConfigLink)), ProtoInclude(105, typeof(ConfigPersonalSkill))]
    public class ConfigBaseObject2
    {
        public ConfigBaseObject2()
        {
        }

        /// <summary>
        /// A string key, so an absent tag leaves it null rather than empty.
        /// </summary>
        [ProtoMember(1)]
        public string id { get; set; }
    }

    /// <summary>
    /// Registered under tag 107 of ConfigBaseObject. settingsId, successLevel and weight sit at
    /// tags 1 to 3 of the nested message.
    /// </summary>
    [ProtoContract]
    public class ConfigChallengeSuccessCoeff : ConfigBaseObject
    {
        public ConfigChallengeSuccessCoeff()
        {
        }

        [ProtoMember(1)]
        public int settingsId { get; set; }

        [ProtoMember(2)]
        public SuccessType successLevel { get; set; }

        [ProtoMember(3)]
        public int weight { get; set; }
    }

    /// <summary>
    /// A plain holder with no id. It appears as a single instance at tag 2 of ConfigGame.
    /// </summary>
    [ProtoContract]
    public class ConfigChallengeTickets
    {
        public ConfigChallengeTickets()
        {
        }

        [ProtoMember(1)]
        public int secondsToRecoverOneTicket { get; set; }
    }

    /// <summary>
    /// The properties at tags 12 to 24 are declared above the constructor and those at 1 to 11
    /// below it. Only the tag numbers decide the wire layout, not the order in source. Each block
    /// is numbered in alphabetical order of its names, so a new member should take 25 or higher.
    /// </summary>
    [ProtoContract]
    public class ConfigClientParams : ConfigBaseObject
    {
        [ProtoMember(12)]
        public int daysAsNewbie { get; set; }

        [ProtoMember(13)]
        public ConfigGraphicsQuality defaultGraphicsQuality { get; set; }

        [ProtoMember(14)]
        public string disableBgDownload { get; set; }

        /// <summary>
        /// A bool with no initializer reads as false when the tag is missing. The same holds for
        /// the other bool flags in this class.
        /// </summary>
        [ProtoMember(15)]
        public bool disableTransferPointEvent { get; set; }

        [ProtoMember(16)]
        public bool gachaTicketReminderRecurring { get; set; }

        [ProtoMember(17)]
        public string gachaTicketReminderTargetCSV { get; set; }

        [ProtoMember(18)]
        public string gachaTicketReminderTriggerCSV { get; set; }

        [ProtoMember(19)]
        public int imageCacheSize { get; set; }

        [ProtoMember(20)]
        public float maxDeckParameter { get; set; }

        [ProtoMember(21)]
        public float maxPlayerParameter { get; set; }

        [ProtoMember(22)]
        public int newTutorialGachaGroupId { get; set; }

        [ProtoMember(23)]
        public float parameterGraphCoefficient { get; set; }

        [ProtoMember(24)]
        public string rateMyAppTargetVersion { get; set; }

        public ConfigClientParams()
        {
        }

        /// <summary>
        /// Tag 1 here is separate from the inherited id at tag 1, because subtype fields travel in
        /// their own nested message.
        /// </summary>
        [ProtoMember(1)]
        public float bannerRotateSpeed { get; set; }

        [ProtoMember(2)]
        public bool disableFriendInvite { get; set; }

        [ProtoMember(3)]
        public bool disableSerialCode { get; set; }

        [ProtoMember(4)]
        public string gachaShareMessagePattern { get; set; }

        [ProtoMember(5)]
        public int highRarityKadai { get; set; }

        [ProtoMember(6)]
        public int highRarityPlayer { get; set; }

        [ProtoMember(7)]
        public string inviteUserMessagePattern { get; set; }

        [ProtoMember(8)]
        public float teamRatingCoefficient { get; set; }

        [ProtoMember(9)]
        public int triggerRateMyAppHPVisitCount { get; set; }

        [ProtoMember(10)]
        public string triggerRateMyAppLvlCSV { get; set; }

        [ProtoMember(11)]
        public int tutorialGachaGroupId { get; set; }
    }

    /// <summary>
    /// Derives from ConfigItem, which ConfigBaseObject registers at tag 119. Tags 1 to 3 here
    /// belong to this class's own nested message, so they do not clash with ConfigItem's members.
    /// </summary>
    [ProtoContract]
    public class ConfigClubEmblemItem : ConfigItem
    {
        public ConfigClubEmblemItem()
        {
        }

        [ProtoMember(1)]
        public int clubId { get; set; }

        [ProtoMember(2)]
        public int leagueId { get; set; }

        [ProtoMember(3)]
        public string rank { get; set; }
    }

    /// <summary>
    /// Another ConfigItem subtype with a single member at tag 1 of its own message.
    /// </summary>
    [ProtoContract]
    public class ConfigCurrencyItem : ConfigItem
    {
        public ConfigCurrencyItem()
        {
        }

        [ProtoMember(1)]
        public ConfigCurrencyType type { get; set; }
    }

    /// <summary>
    /// No base class or id. The tags follow alphabetical order: draw is 1, loss is 2 and win is 3.
    /// </summary>
    [ProtoContract]
    public class ConfigDefaultMatchExperience
    {
        public ConfigDefaultMatchExperience()
        {
        }

        [ProtoMember(1)]
        public int draw { get; set; }

        [ProtoMember(2)]
        public int loss { get; set; }

        [ProtoMember(3)]
        public int win { get; set; }
    }

    [ProtoContract]
    public class ConfigDefaultUserName : ConfigBaseObject
    {
        public ConfigDefaultUserName()
        {
        }

        [ProtoMember(1)]
        public string name { get; set; }
    }

    /// <summary>
    /// A wrapper whose only content is the list at tag 1. Each entry is a ConfigDefaultUserName
    /// carrying its own int id from ConfigBaseObject.
    /// </summary>
    [ProtoContract]
    public class ConfigDefaultUserNames : ConfigBaseLocalization
    {
        public ConfigDefaultUserNames()
        {
        }

        [ProtoMember(1)]
        public List<ConfigDefaultUserName> configDefaultUserName { get; set; }
    }

    [ProtoContract]
    public class ConfigEventToSE : ConfigBaseObject
    {
        public ConfigEventToSE()
        {
        }

        [ProtoMember(1)]
        public string eventName { get; set; }
    }

    /// <summary>
    /// A ConfigItem subtype. expireTimeMin is tag 1 and type is tag 2, and both read as 0 or the
    /// enum's zero value when absent.
    /// </summary>
    [ProtoContract]
    public class ConfigExpireRecoveryItem : ConfigItem
    {
        public ConfigExpireRecoveryItem()
        {
        }

        [ProtoMember(1)]
        public int expireTimeMin { get; set; }

        [ProtoMember(2)]
        public ConfigRecoveryType type { get; set; }
    }

    [ProtoContract]
    public class ConfigExtraJunkPlayers : ConfigBaseObject
    {
        public ConfigExtraJunkPlayers()
        {
        }

        [ProtoMember(1)]
        public int level { get; set; }

        [ProtoMember(2)]
        public int limitBreak { get; set; }

        [ProtoMember(3)]
        public int playerId { get; set; }

        [ProtoMember(4)]
        public int rarity { get; set; }

        [ProtoMember(5)]
        public int skilLevel { get; set; }
    }

    /// <summary>
    /// squaresIdsList is one string, not a collection, despite its name. Whatever list it holds
    /// stays encoded inside that string.
    /// </summary>
    [ProtoContract]
    public class ConfigFieldSquares
    {
        public ConfigFieldSquares()
        {
        }

        [ProtoMember(1)]
        public string squaresIdsList { get; set; }

        [ProtoMember(2)]
        public int y { get; set; }
    }

    /// <summary>
    /// Combines a list of formation definitions, one ConfigFormationParameters instance, and three
    /// position lists. The single instance at tag 2 stays null if it is absent from the stream.
    /// </summary>
    [ProtoContract]
    public class ConfigFormation : ConfigBaseLocalization
    {
        public ConfigFormation()
        {
        }

        [ProtoMember(1)]
        public List<ConfigFormationDefinition> configFormationDefinition { get; set; }

        [ProtoMember(2)]
        public ConfigFormationParameters configFormationParameters { get; set; }

        [ProtoMember(3)]
        public List<ConfigPlayerPosition> configPlayerPosition { get; set; }

        [ProtoMember(4)]
        public List<ConfigPlayerPositionGroup> configPlayerPositionGroup { get; set; }

        [ProtoMember(5)]
        public List<ConfigPlayerPositionSubGroup> configPlayerPositionSubGroup { get; set; }
    }

    [ProtoContract]
    public class ConfigFormationDefinition : ConfigBaseObject
    {
        public ConfigFormationDefinition()
        {
        }

        [ProtoMember(1)]
        public string description { get; set; }

        [ProtoMember(2)]
        public string name { get; set; }

        /// <summary>
        /// Position tags follow alphabetical name order: position10Id is 3, position11Id is 4, then
        /// position1Id is 5 through position9Id at 13. Eleven slots in all.
        /// </summary>
        [ProtoMember(3)]
        public int position10Id { get; set; }

        [ProtoMember(4)]
        public int position11Id { get; set; }

        [ProtoMember(5)]
        public int position1Id { get; set; }

        [ProtoMember(6)]
        public int position2Id { get; set; }

        [ProtoMember(7)]
        public int position3Id { get; set; }

        [ProtoMember(8)]
        public int position4Id { get; set; }

        [ProtoMember(9)]
        public int position5Id { get; set; }

        [ProtoMember(10)]
        public int position6Id { get; set; }

        [ProtoMember(11)]
        public int position7Id { get; set; }

        [ProtoMember(12)]
        public int position8Id { get; set; }

        [ProtoMember(13)]
        public int position9Id { get; set; }
    }

    /// <summary>
    /// No base class. Holds three float multipliers at tags 1 to 3, each reading as 0 when absent.
    /// </summary>
    [ProtoContract]
    public class ConfigFormationParameters
    {
        public ConfigFormationParameters()
        {
        }

        [ProtoMember(1)]
        public float noMatchMult { get; set; }

        [ProtoMember(2)]
        public float primaryPositionMatchMult { get; set; }

        [ProtoMember(3)]
        public float subMult { get; set; }
    }

    /// <summary>
    /// Registered as subtype 113 of ConfigBaseObject. Its tags run from 1 to 20 without gaps, with
    /// 16 to 19 written in hex and 20 in decimal.
    /// </summary>
    [ProtoContract]
    public class ConfigFriends : ConfigBaseObject
    {
        public ConfigFriends()
        {
        }

        [ProtoMember(1)]
        public int acceptInvitePresentId { get; set; }

        [ProtoMember(2)]
        public string acceptInvitePresentMessage { get; set; }

        [ProtoMember(3)]
        public string acceptInvitePresentTitle { get; set; }

        [ProtoMember(4)]
        public int dailyMatchResetTime { get; set; }

        [ProtoMember(5)]
        public string friendlyMatchActivityDrawText { get; set; }

        [ProtoMember(6)]
        public string friendlyMatchActivityLoseText { get; set; }

        [ProtoMember(7)]
        public string friendlyMatchActivityText { get; set; }

        [ProtoMember(8)]
        public ConfigMatchActivityType friendlyMatchActivityType { get; set; }

        [ProtoMember(9)]
        public string friendlyMatchActivityWinText { get; set; }

        [ProtoMember(10)]
        public int friendlyMatchTP { get; set; }

        [ProtoMember(11)]
        public string gachaActivityText { get; set; }

        [ProtoMember(12)]
        public int gachaActivityTimeOutMS { get; set; }

        [ProtoMember(13)]
        public string gachaRarityForActivityCSV { get; set; }

        [ProtoMember(14)]
        public string leagueActivityText { get; set; }

        [ProtoMember(15)]
        public int leagueActivityTimeOutMS { get; set; }

        [ProtoMember(0x10)]
        public int matchActivityTimeOutMS { get; set; }

        [ProtoMember(0x11)]
        public int maxNumberOfFriends { get; set; }

        [ProtoMember(0x12)]
        public int maxNumberOfRequestReceived { get; set; }

        [ProtoMember(0x13)]
        public int maxNumberOfRequestSent { get; set; }

        [ProtoMember(20)]
        public int requestExpirationInNumberOfDays { get; set; }
    }

    /// <summary>
    /// expireDate is kept as a raw string. Nothing here parses it into a date.
    /// </summary>
    [ProtoContract]
    public class ConfigGachaTicketExpiration
    {
        public ConfigGachaTicketExpiration()
        {
        }

        [ProtoMember(1)]
        public string expireDate { get; set; }

        [ProtoMember(2)]
        public string ticketName { get; set; }
    }

    /// <summary>
    /// A ConfigItem subtype whose type member is a string, not an enum as in ConfigCurrencyItem.
    /// </summary>
    [ProtoContract]
    public class ConfigGachaTicketItem : ConfigItem
    {
        public ConfigGachaTicketItem()
        {
        }

        [ProtoMember(1)]
        public string type { get; set; }
    }

    /// <summary>
    /// The list at tag 9 is declared above the constructor, while tags 1 to 8 come after it. The
    /// source order has no effect on serialization. New members should start at 10.
    /// </summary>
    [ProtoContract]
    public class ConfigGame : ConfigBaseLocalization
    {
        [ProtoMember(9)]
        public List<ConfigGraphicsQualitySetting> configGraphicsQualitySetting { get; set; }

        public ConfigGame()
        {
        }

        [ProtoMember(1)]
        public List<ConfigBackgroundParams> configBackgroundParams { get; set; }

        [ProtoMember(2)]
        public ConfigChallengeTickets configChallengeTickets { get; set; }

        [ProtoMember(3)]
        public ConfigClientParams configClientParams { get; set; }

        [ProtoMember(4)]
        public ConfigFriends configFriends { get; set; }

        [ProtoMember(5)]
        public ConfigMatch configMatch { get; set; }

        [ProtoMember(6)]
        public ConfigQuests configQuests { get; set; }

        [ProtoMember(7)]
        public ConfigScreenTopNotice configScreenTopNotice { get; set; }

        [ProtoMember(8)]
        public ConfigStamina configStamina { get; set; }
    }

    /// <summary>
    /// Uses the string id from ConfigBaseObject2 and is registered at tag 103 of that root.
    /// gameItemId is an int, unlike that string id.
    /// </summary>
    [ProtoContract]
    public class ConfigGoogleItem : ConfigBaseObject2
    {
        public ConfigGoogleItem()
        {
        }

        [ProtoMember(1)]
        public int cost { get; set; }

        [ProtoMember(2)]
        public int gameItemId { get; set; }
    }

    /// <summary>
    /// No base class or id. countLimit and type are tags 1 and 2 and read as 0 and the enum's zero
    /// value when absent.
    /// </summary>
    [ProtoContract]
    public class ConfigGroupKadaiLimit
    {
        public ConfigGroupKadaiLimit()
        {
        }

        [ProtoMember(1)]
        public int countLimit { get; set; }

        [ProtoMember(2)]
        public ConfigEffectDuration type { get; set; }
    }
}
