/*
 * Configuration for one points-transfer event. It holds text for the title, subtitle, details and
 * buttons, and a widget color string. For the home button, home top, scout banner, scout top,
 * match event and match PvP placements it holds show flags, some priorities and a
 * ConfigRedirectType each. It also holds ids for the target and two reward tables. It implements
 * IConfigEventMeta and IConfigBaseObject and only stores values, with no logic tying a show flag
 * to its priority or redirect.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigPointsTransferEvent : IConfigEventMeta, IConfigBaseObject
    {
        public ConfigPointsTransferEvent() {}
        
        /// <summary>
        /// The color is kept as a string, and its format is neither parsed nor checked here.
        /// </summary>
        private string _clientWidgetColor;
        public string clientWidgetColor
        {
            get { return _clientWidgetColor; }
            set { _clientWidgetColor = value; }
        }
        private string _detailsText;
        public string detailsText
        {
            get { return _detailsText; }
            set { _detailsText = value; }
        }
        private string _goButtonText;
        public string goButtonText
        {
            get { return _goButtonText; }
            set { _goButtonText = value; }
        }
        /// <summary>
        /// Each default(...) initialiser gives the type's zero or null default, the same value a
        /// field with no initialiser gets. A new instance therefore has every show flag false,
        /// every priority 0 and every id 0.
        /// </summary>
        private int _homeButtonPriority = default(int);
        public int homeButtonPriority
        {
            get { return _homeButtonPriority; }
            set { _homeButtonPriority = value; }
        }
        /// <summary>
        /// Each placement has its own redirect field, set separately, so changing one placement's
        /// redirect leaves the others as they were.
        /// </summary>
        private ConfigRedirectType _homeButtonRedirectType = default(ConfigRedirectType);
        public ConfigRedirectType homeButtonRedirectType
        {
            get { return _homeButtonRedirectType; }
            set { _homeButtonRedirectType = value; }
        }
        /// <summary>
        /// Priorities are plain ints with no range limit here, and ties or negative values pass
        /// through unchanged.
        /// </summary>
        private int _homeTopPriority = default(int);
        public int homeTopPriority
        {
            get { return _homeTopPriority; }
            set { _homeTopPriority = value; }
        }
        private ConfigRedirectType _homeTopRedirectType = default(ConfigRedirectType);
        public ConfigRedirectType homeTopRedirectType
        {
            get { return _homeTopRedirectType; }
            set { _homeTopRedirectType = value; }
        }
        private int _id = default(int);
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// A single flag on the event. Nothing in this class changes other fields based on it.
        /// </summary>
        private bool _isDungeonEvent = default(bool);
        public bool isDungeonEvent
        {
            get { return _isDungeonEvent; }
            set { _isDungeonEvent = value; }
        }
        private ConfigRedirectType _matchEventRedirectType = default(ConfigRedirectType);
        public ConfigRedirectType matchEventRedirectType
        {
            get { return _matchEventRedirectType; }
            set { _matchEventRedirectType = value; }
        }
        private ConfigRedirectType _matchPvpRedirectType = default(ConfigRedirectType);
        public ConfigRedirectType matchPvpRedirectType
        {
            get { return _matchPvpRedirectType; }
            set { _matchPvpRedirectType = value; }
        }
        /// <summary>
        /// targetId and the two reward table ids are numeric references. This class does not check
        /// that what they refer to exists, and an unset id holds 0.
        /// </summary>
        private int _pointsRewardsTableId = default(int);
        public int pointsRewardsTableId
        {
            get { return _pointsRewardsTableId; }
            set { _pointsRewardsTableId = value; }
        }
        private int _rankingRewardTableId = default(int);
        public int rankingRewardTableId
        {
            get { return _rankingRewardTableId; }
            set { _rankingRewardTableId = value; }
        }
        private ConfigRedirectType _scoutBannerRedirectType = default(ConfigRedirectType);
        public ConfigRedirectType scoutBannerRedirectType
        {
            get { return _scoutBannerRedirectType; }
            set { _scoutBannerRedirectType = value; }
        }
        private int _scoutTopPriority = default(int);
        public int scoutTopPriority
        {
            get { return _scoutTopPriority; }
            set { _scoutTopPriority = value; }
        }
        private ConfigRedirectType _scoutTopRedirectType = default(ConfigRedirectType);
        public ConfigRedirectType scoutTopRedirectType
        {
            get { return _scoutTopRedirectType; }
            set { _scoutTopRedirectType = value; }
        }
        /// <summary>
        /// Show flags are independent of the matching priority and redirect fields. A hidden
        /// placement can still carry a priority and a redirect, and a shown one can have 0 for its
        /// priority.
        /// </summary>
        private bool _showHomeButton = default(bool);
        public bool showHomeButton
        {
            get { return _showHomeButton; }
            set { _showHomeButton = value; }
        }
        private bool _showHomeTop = default(bool);
        public bool showHomeTop
        {
            get { return _showHomeTop; }
            set { _showHomeTop = value; }
        }
        private bool _showIntroduction = default(bool);
        public bool showIntroduction
        {
            get { return _showIntroduction; }
            set { _showIntroduction = value; }
        }
        private bool _showMatchEvent = default(bool);
        public bool showMatchEvent
        {
            get { return _showMatchEvent; }
            set { _showMatchEvent = value; }
        }
        private bool _showMatchPvp = default(bool);
        public bool showMatchPvp
        {
            get { return _showMatchPvp; }
            set { _showMatchPvp = value; }
        }
        private bool _showRemainingTime = default(bool);
        public bool showRemainingTime
        {
            get { return _showRemainingTime; }
            set { _showRemainingTime = value; }
        }
        private bool _showScoutBanner = default(bool);
        public bool showScoutBanner
        {
            get { return _showScoutBanner; }
            set { _showScoutBanner = value; }
        }
        private bool _showScoutTop = default(bool);
        public bool showScoutTop
        {
            get { return _showScoutTop; }
            set { _showScoutTop = value; }
        }
        /// <summary>
        /// The text fields start null, not empty, so code that builds text from them must handle
        /// null.
        /// </summary>
        private string _subtitleText;
        public string subtitleText
        {
            get { return _subtitleText; }
            set { _subtitleText = value; }
        }
        private int _targetId = default(int);
        public int targetId
        {
            get { return _targetId; }
            set { _targetId = value; }
        }
        private string _titleText;
        public string titleText
        {
            get { return _titleText; }
            set { _titleText = value; }
        }
        /// <summary>
        /// Button text for the web view, stored like the other strings and null until set.
        /// </summary>
        private string _webviewBtnTxt;
        public string webviewBtnTxt
        {
            get { return _webviewBtnTxt; }
            set { _webviewBtnTxt = value; }
        }
  
    }
}
