
/*
 * Declares configuration records for events, matches, gacha, leagues, missions, shops and point
 * campaigns as property bags with no logic. Most event records derive from ConfigEventMeta, which
 * supplies shared display texts plus show flags, priorities and redirect types for each screen
 * placement. Client* types extend several of these records to add client data. Many lists are
 * stored as unparsed CSV strings, and several records repeat numbered slots instead of
 * collections. Rewards are referenced as pairs of item and player table ids for each outcome.
 */
namespace FOX3api
{
    /// <summary>
    /// difficultiesIdCSV keeps the difficulty ids as one delimited string, and nothing in this
    /// class splits it.
    /// </summary>
    public class ConfigDivergenceMatch: ConfigEventMeta
    {
        public bool canReplayPreviousMatch { get; set; }

        public string difficultiesIdCSV { get; set; }
    }

    /// <summary>
    /// Stage record for a divergence match: up to six following stage ids, reward table pairs,
    /// display sizes and texts, a widget, and a stamina cost. No field links it to its
    /// ConfigDivergenceMatch.
    /// </summary>
    public class ConfigDivergenceMatchStage
    {
        public int stageId { get; set; }

        public bool canResetEvent { get; set; }

        /// <summary>
        /// nextStageId1 to nextStageId6 are separate ints, not a collection. Code that gathers the
        /// branches has to read all six by name, and an unset slot reads as zero.
        /// </summary>
        public int nextStageId1 { get; set; }

        public int nextStageId2 { get; set; }

        public int nextStageId3 { get; set; }

        public int nextStageId4 { get; set; }

        public int nextStageId5 { get; set; }

        public int nextStageId6 { get; set; }

        /// <summary>
        /// Rewards come in pairs, one item table id and one player table id, for first win, first
        /// play, win, draw and lose.
        /// </summary>
        public int firstWinRewardItemTableId { get; set; }

        public int firstWinRewardPlayerTableId { get; set; }

        public int firstPlayRewardItemTableId { get; set; }

        public int firstPlayRewardPlayerTableId { get; set; }

        public int winRewardItemTableId { get; set; }

        public int winRewardPlayerTableId { get; set; }

        public int drawRewardItemTableId { get; set; }

        public int drawsRewardPlayerTableId { get; set; }

        public int loseRewardItemTableId { get; set; }

        public int loseRewardPlayerTableId { get; set; }

        public int managerLevel { get; set; }

        public int fontSize { get; set; }

        public int opponentDescriptionFontSize { get; set; }

        public int subtitleFontSize { get; set; }

        public int requiredStaminaPoints { get; set; }

        /// <summary>
        /// Two independent flags that choose when a webview is shown: after the next stage unlocks,
        /// or after a clear.
        /// </summary>
        public bool showWebViewIfNextStageUnlocked { get; set; }

        public bool showWebViewIfCleared { get; set; }

        public int opponentTeamId { get; set; }

        public string opponentDescription { get; set; }

        /// <summary>
        /// Another unparsed delimited id list, like difficultiesIdCSV on ConfigDivergenceMatch.
        /// </summary>
        public string conditionsIdCSV { get; set; }

        public int widgetId { get; set; }

        public string subtitleText { get; set; }

        public string titleText { get; set; }

        public string titleFontSize { get; set; }

        public int widgetType { get; set; }
    }

    /// <summary>
    /// Adds an opponent id and a stamina cost to the fields of ConfigBaseDivisionMatch.
    /// </summary>
    public class ConfigDivisionOfficialMatch: ConfigBaseDivisionMatch
    {
        public int opponentId { get; set; }

        public int requiredStamina { get; set; }
    }

    /// <summary>
    /// Shared base for most event configs. It holds display texts, then one settings group for each
    /// placement: home button, home top, match event, match PvP, scout top and scout banner. Each
    /// group has a show flag and a ConfigRedirectType. Only home button, home top and scout top
    /// also take a priority int.
    /// </summary>
    public class ConfigEventMeta: ConfigBaseObject, IConfigEventMeta
    {
        public string detailsText { get; set; }

        public string goButtonText { get; set; }

        public string webviewBtnTxt { get; set; }

        public string subtitleText { get; set; }

        public string titleText { get; set; }

        public bool showRemainingTime { get; set; }

        public bool isDungeonEvent { get; set; }

        public bool showHomeButton { get; set; }

        public int homeButtonPriority { get; set; }

        public ConfigRedirectType homeButtonRedirectType { get; set; }


        public bool showHomeTop { get; set; }

        public int homeTopPriority { get; set; }

        public ConfigRedirectType homeTopRedirectType { get; set; }


        public bool showMatchEvent { get; set; }

        public ConfigRedirectType matchEventRedirectType { get; set; }


        public bool showMatchPvp { get; set; }

        public ConfigRedirectType matchPvpRedirectType { get; set; }


        public bool showScoutTop { get; set; }

        public int scoutTopPriority { get; set; }

        public ConfigRedirectType scoutTopRedirectType { get; set; }


        public bool showScoutBanner { get; set; }

        public ConfigRedirectType scoutBannerRedirectType { get; set; }


        /// <summary>
        /// Kept as a string; no color format is checked here.
        /// </summary>
        public string clientWidgetColor { get; set; }

        public bool showIntroduction { get; set; }
    }

    /// <summary>
    /// Exchange row with item id, cost and limit as ints. There is no range check, so zero or
    /// negative values pass through as given.
    /// </summary>
    public class ConfigExchange : ConfigBaseObject2
    {
        public int itemId { get; set; }

        public int cost { get; set; }

        public int limit { get; set; }
    }

    /// <summary>
    /// Gacha config with up to three cost options side by side. Each option has a ConfigCostType,
    /// an amount, a rarity type int and a ticket type string, and the three sets are told apart by
    /// a missing, 2 or 3 suffix. drawGroupIds and pickupTeamIds are id lists held as strings.
    /// </summary>
    public class ConfigGachaMeta: ConfigCountLimitedEvent
    {
        public bool disable { get; set; }

        public int boxGachaId { get; set; }

        public string drawGroupIds { get; set; }

        public string pickupTeamIds { get; set; }

        public int retryCount { get; set; }

        public int costRarityType { get; set; }

        public int cost2RarityType { get; set; }

        public int cost3RarityType { get; set; }

        public string costTicketType { get; set; }

        public string cost2TicketType { get; set; }

        public string cost3TicketType { get; set; }

        public ConfigCostType costType { get; set; }

        public ConfigCostType cost2Type { get; set; }

        public ConfigCostType cost3Type { get; set; }

        public int costAmount { get; set; }

        public int cost2Amount { get; set; }

        public int cost3Amount { get; set; }

        /// <summary>
        /// discountLimit is an int and discountValue is a float; this class does not define how a
        /// discount applies.
        /// </summary>
        public int discountLimit { get; set; }

        public float discountValue { get; set; }

        public int clientWidgetId { get; set; }

        public string clientAnimationId { get; set; }

        public int omakeItemTableId { get; set; }

        /// <summary>
        /// stepToNext and stepLoopType are static settings; this record keeps no step progress.
        /// </summary>
        public int stepToNext { get; set; }

        public ConfigStepLoopType stepLoopType { get; set; }

        public string noCostText { get; set; }

        public string costText { get; set; }

        public string numScoutsPossibleText { get; set; }

        public string omakeDetailsTxt { get; set; }

        public string remainingTimeText { get; set; }
    }

    /// <summary>
    /// Adds a match result enum, a target reward table, and a winning bonus bundle with its title
    /// and description to the shared event fields.
    /// </summary>
    public class ConfigGanbareEvent: ConfigEventMeta
    {
        public string enterEventText { get; set; }

        public GanbareMatchResultType matchResult { get; set; }

        public int targetRewardTableId { get; set; }

        public int winningBonusBundleId { get; set; }

        public string winningBonusDescription { get; set; }

        public string winningBonusTitle { get; set; }
    }

    /// <summary>
    /// Group league record that does not derive from ConfigEventMeta. It names one first stage in
    /// stage1Id and a count in numStages. It also holds item and player reward table pairs for
    /// ranks 1 to 3, practice match, official match and other.
    /// </summary>
    public class ConfigGroupLeague
    {
        public int groupId { get; set; }

        public string difficulty { get; set; }

        public string groupLeagueName { get; set; }

        public string groupDetailsTxt { get; set; }

        public int numStages { get; set; }

        public int practiceMatchStaminaReq { get; set; }

        public int stage1Id { get; set; }

        public int rank1ItemRewardTable { get; set; }
        public int rank1PlayerRewardTable { get; set; }

        public int rank2ItemRewardTable { get; set; }
        public int rank2PlayerRewardTable { get; set; }

        public int rank3ItemRewardTable { get; set; }
        public int rank3PlayerRewardTable { get; set; }

        public int practiceMatchItemRewardTable { get; set; }
        public int practiceMatchPlayerRewardTable { get; set; }

        public int officialMatchItemRewardTable { get; set; }
        public int officialMatchPlayerRewardTable { get; set; }

        public int otherItemRewardTable { get; set; }
        public int otherPlayerRewardTable { get; set; }

        /// <summary>
        /// Lists the practice teams in one unparsed string.
        /// </summary>
        public string practiceTeamsCSV { get; set; }
    }

    /// <summary>
    /// Per-difficulty settings: float XP per opponent level for win, lose and draw, and int points
    /// per match result. It also names a rival team and the groups in groupIdsCSV, with reward
    /// pairs for first clear and for all rank 1.
    /// </summary>
    public class ConfigGroupLeagueDifficulty
    {
        public int difficultyId { get; set; }

        public string difficultyName { get; set; }

        public float winXpPerOpponentLvl { get; set; }

        public float loseXpPerOpponentLvl { get; set; }

        public float drawXpPerOpponentLvl { get; set; }

        public int rivalTeamId { get; set; }

        public string groupIdsCSV { get; set; }

        public int firstClearItemRewardTable { get; set; }
        public int firstClearPlayerRewardTable { get; set; }

        public int allRank1ItemRewardTable { get; set; }
        public int allRank1PlayerRewardTable { get; set; }

        public int matchWinPoints { get; set; }

        public int matchDrawPoints { get; set; }

        public int matchLosePoints { get; set; }
    }

    public class ConfigGroupLeagueMeta: ConfigEventMeta
    {
        public string difficultiesInCSV { get; set; }
    }

    /// <summary>
    /// One league stage: a name, stamina cost, opponent team id, and int progress values for lose,
    /// draw and win.
    /// </summary>
    public class ConfigGroupLeagueStage
    {
        public int stageId { get; set; }
        public string stageName { get; set; }

        public int staminaReq { get; set; }
        public int teamId { get; set; }

        public int loseProgress { get; set; }
        public int drawProgress { get; set; }
        public int winProgress { get; set; }
    }

    public class ConfigInfoEvent: ConfigEventMeta
    {
        public bool showInGachaScreen { get; set; }
    }

    /// <summary>
    /// Entry conditions: a required level, a PvP league, and a team condition of the given
    /// ConfigTeamConditionType. The team condition has a player count and values held in one
    /// unparsed string.
    /// </summary>
    public class ConfigJoinCondition : ConfigBaseObject
    {
        public int requiredLvl { get; set; }

        public int requiredPvpLeague { get; set; }

        public ConfigTeamConditionType requiredTeamConditionType { get; set; }

        public int requiredTeamConditionNumberOfPlayers { get; set; }

        public string requiredTeamConditionValueCSV { get; set; }
    }

    /// <summary>
    /// Stores only the manager id; ClientKadaiSystemEvent carries the manager objects in a
    /// ClientKantoku.
    /// </summary>
    public class ConfigKadaiSystemEvent : ConfigEventMeta
    {
        public int managerId { get; set; }
    }

    /// <summary>
    /// Eight separate first-stage ids, level1 to level8, instead of a list; an unset slot reads as
    /// zero.
    /// </summary>
    public class ConfigMission: ConfigEventMeta
    {
        public int level1FirstStageId { get; set; }

        public int level2FirstStageId { get; set; }

        public int level3FirstStageId { get; set; }

        public int level4FirstStageId { get; set; }

        public int level5FirstStageId { get; set; }

        public int level6FirstStageId { get; set; }

        public int level7FirstStageId { get; set; }

        public int level8FirstStageId { get; set; }

        public bool showJoinEventWebView { get; set; }
    }

    /// <summary>
    /// Mission stage: opponent, stamina cost, one nextStageId, and the win and play counts needed
    /// to move on. It also holds item and player reward pairs for win, first win, lose, draw and
    /// first play, and webview flags for first win, first play and clear.
    /// </summary>
    public class ConfigMissionStage : ConfigBaseObject
    {
        public int widgetId { get; set; }

        public int fontSize { get; set; }

        public int opponentTeamId { get; set; }

        public string opponentDescription { get; set; }

        public int managerLevel { get; set; }

        public int requiredStaminaPoints { get; set; }

        public string afterMatchDescription { get; set; }

        public int nextStageId { get; set; }

        public string eventFinishedMessage { get; set; }

        /// <summary>
        /// Both win and play thresholds are stored; this class does not say how they combine.
        /// </summary>
        public int requiredWinCountToGoToNextStage { get; set; }

        public int winRewardItemTableId { get; set; }

        public int winRewardPlayerTableId { get; set; }

        public int requiredPlayCountToGoToNextStage { get; set; }
        
        public int firstWinRewardItemTableId { get; set; }
        
        public int firstWinRewardPlayerTableId { get; set; }

        public bool showWebviewFirstWin { get; set; }

        public int loseRewardItemTableId { get; set; }

        public int loseRewardPlayerTableId { get; set; }

        public int drawRewardItemTableId { get; set; }

        public int drawsRewardPlayerTableId { get; set; }

        public int firstPlayRewardItemTableId { get; set; }

        public int firstPlayRewardPlayerTableId { get; set; }

        public bool showWebviewFirstPlay { get; set; }

        public bool showWebviewClear { get; set; }
    }

    /// <summary>
    /// urlGroupId and widgetsGroupId are strings; ClientNoticeEvent carries the matching urls and
    /// widgets lists.
    /// </summary>
    public class ConfigNoticeEvent : ConfigEventMeta
    {
        public bool showDungeonIcon { get; set; }

        public string urlGroupId { get; set; }

        public string widgetsGroupId { get; set; }
    }

    /// <summary>
    /// Notice URL entry with an active flag, a screen name and a webview name.
    /// </summary>
    public class ConfigNoticeUrl: ConfigBaseObject2
    {
        public bool active { get; set; }

        public string screenName { get; set; }

        public string webviewName { get; set; }
    }

    /// <summary>
    /// Bonus event keyed by a ConfigPlayerBonusEventType and a values string, with excluded
    /// rarities in a second unparsed string.
    /// </summary>
    public class ConfigPlayerBonusEvent: ConfigEventMeta
    {
        public int bonusTableId { get; set; }

        public int bonusValueLimit { get; set; }

        public ConfigPlayerBonusEventType conditionType { get; set; }

        public string conditionValueCSV { get; set; }

        public string excludeRaritiesCSV { get; set; }
    }

    /// <summary>
    /// Up to five boosts in numbered slots, each a ConfigPlayerPrimaryParameter paired with a float
    /// value.
    /// </summary>
    public class ConfigPlayerBoostEvent: ConfigEventMeta
    {
        public ConfigPlayerBoostEventType conditionType { get; set; }

        public string conditionValueCSV { get; set; }

        public ConfigPlayerPrimaryParameter param1BoostType { get; set; }

        public float param1BoostValue { get; set; }

        public ConfigPlayerPrimaryParameter param2BoostType { get; set; }

        public float param2BoostValue { get; set; }

        public ConfigPlayerPrimaryParameter param3BoostType { get; set; }

        public float param3BoostValue { get; set; }

        public ConfigPlayerPrimaryParameter param4BoostType { get; set; }

        public float param4BoostValue { get; set; }

        public ConfigPlayerPrimaryParameter param5BoostType { get; set; }

        public float param5BoostValue { get; set; }
    }

    /// <summary>
    /// For each match kind (mission, PvP, quest, friend match, special match, divergence match),
    /// holds an active flag and four floats for draw, lose, win and score difference. Only mission,
    /// special match and divergence match also take an id list string. Campaign and fever time have
    /// their own coefficients.
    /// </summary>
    public class ConfigPointsEvent: ConfigEventMeta
    {
        public float campaignCoeff { get; set; }

        public int campaignDurationDays { get; set; }
        
        public int campaignRelativeStartDay { get; set; }

        public float feverTimeCoeff { get; set; }

        /// <summary>
        /// feverTimeStart and feverTimeEnd are strings, so any parsing and time zone handling is
        /// left to the reader.
        /// </summary>
        public string feverTimeEnd { get; set; }

        public string feverTimeStart { get; set; }

        public bool activeGacha { get; set; }

        public string activeGachaIds { get; set; }

        public bool activeMission { get; set; }

        public string missionIds { get; set; }

        public float missionDrawCoeff { get; set; }

        public float missionLoseCoeff { get; set; }

        public float missionWinCoeff { get; set; }

        public float missionScoreDiffCoeff { get; set; }

        public bool activePvp { get; set; }

        public float pvpDrawCoeff { get; set; }

        public float pvpLoseCoeff { get; set; }

        public float pvpWinCoeff { get; set; }

        public float pvpScoreDiffCoeff { get; set; }

        public bool activeQuest { get; set; }

        public float questDrawCoeff { get; set; }

        public float questLoseCoeff { get; set; }

        public float questWinCoeff { get; set; }

        public float questScoreDiffCoeff { get; set; }

        public bool activeFriendMatch { get; set; }

        public float friendMatchDrawCoeff { get; set; }

        public float friendMatchLoseCoeff { get; set; }

        public float friendMatchWinCoeff { get; set; }

        public float friendMatchScoreDiffCoeff { get; set; }

        public bool activeSpecialMatch { get; set; }

        public string specialMatchIds { get; set; }

        public float specialMatchDrawCoeff { get; set; }

        public float specialMatchLoseCoeff { get; set; }

        public float specialMatchWinCoeff { get; set; }

        public float specialMatchScoreDiffCoeff { get; set; }

        public bool activeDivergenceMatch { get; set; }

        public string divergenceMatchIds { get; set; }

        public float divergenceMatchDrawCoeff { get; set; }

        public float divergenceMatchLoseCoeff { get; set; }

        public float divergenceMatchWinCoeff { get; set; }

        public float divergenceMatchScoreDiffCoeff { get; set; }

        /// <summary>
        /// pointsRewardsTableId, pointTableId and rankingRewardTableId are strings, while the
        /// reward table ids elsewhere in this file are ints. The two give-rewards flags are
        /// independent booleans.
        /// </summary>
        public string pointsRewardsTableId { get; set; }

        public bool givePointsRewardsOnTheFly { get; set; }

        public bool givePointsRewardsBasedOnTotalPoints { get; set; }

        public string pointTableId { get; set; }

        public string rankingRewardTableId { get; set; }
    }

    /// <summary>
    /// Points exchange with an exchangeId string, display texts, a boolean kind flag and a
    /// targetEventId int.
    /// </summary>
    public class ConfigPointsExchangeEvent : ConfigEventMeta
    {
        public string exchangeId { get; set; }

        public string pointsText { get; set; }

        public string buttonText { get; set; }

        public bool isFifaPointExchange { get; set; }

        public int targetEventId { get; set; }
    }

    public class ConfigQuestEvent: ConfigEventMeta
    {
        public int targetId { get; set; }
    }

    /// <summary>
    /// Quest stage with item and player reward pairs for win, lose and draw, a float coefficient,
    /// an event type, an overrideRewards flag and a text.
    /// </summary>
    public class ConfigQuestEventStage : ConfigBaseObject
    {
        public int stageId { get; set; }

        public int winRewardItemTableId { get; set; }

        public int winRewardPlayerTableId { get; set; }

        public int loseRewardItemTableId { get; set; }

        public int loseRewardPlayerTableId { get; set; }

        public int drawRewardItemTableId { get; set; }

        public int drawsRewardPlayerTableId { get; set; }

        public float coefficient { get; set; }

        public ConfigQuestEventType eventType { get; set; }

        public bool overrideRewards { get; set; }

        public string text { get; set; }
    }

    /// <summary>
    /// Serial code event: a ConfigCodeToUserType, a config id, and the present's title and message.
    /// </summary>
    public class ConfigSerialCodeEvent: ConfigEventMeta
    {
        public ConfigCodeToUserType codeToUser { get; set; }

        public int configId { get; set; }

        public string presentMessage { get; set; }

        public string presentTitle { get; set; }
    }

    /// <summary>
    /// Shop bundle: display texts, a price with its ConfigShopCostType, a limit and a filter group
    /// id; ClientShopBundleEvent adds the included items.
    /// </summary>
    public class ConfigShopBundleEvent : ConfigEventMeta
    {
        public string eyeCatcher { get; set; }

        public string iconText { get; set; }

        public string discountText { get; set; }

        public string afterPurchaseText { get; set; }

        public int price { get; set; }

        public int limit { get; set; }

        public int filterGroupId { get; set; }

        public ConfigShopCostType priceType { get; set; }
    }

    /// <summary>
    /// Stores only targetDiscountId; ClientShopEvent adds the discount items as DiscountItemWrapper
    /// entries.
    /// </summary>
    public class ConfigShopEvent : ConfigEventMeta
    {
        public string targetDiscountId { get; set; }
    }
}
