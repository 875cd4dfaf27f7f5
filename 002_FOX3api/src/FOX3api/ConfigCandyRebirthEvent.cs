/*
 * Settings for a candy rebirth event: display texts, and for each place it can appear (home
 * button, home top, scout top, scout banner, match event, match PvP) a show flag and a redirect
 * type, with priorities only for home button, home top and scout top.
 */
using UnityEngine;
using ProtoBuf;

namespace FOX3api
{
    [ProtoContract]
    public class ConfigCandyRebirthEvent : IConfigEventMeta, IConfigBaseObject
    {
        public int activeTargetId { get; set; }

        public string clientWidgetColor { get; set; }

        public string detailsText { get; set; }

        public string goButtonText { get; set; }

        public int homeButtonPriority { get; set; }

        public ConfigRedirectType homeButtonRedirectType { get; set; }

        public int homeTopPriority { get; set; }

        public ConfigRedirectType homeTopRedirectType { get; set; }

        public int id { get; set; }

        /// <summary>
        /// isDungeonEvent, showIntroduction and showRemainingTime are the only flags not paired
        /// with a placement's redirect type.
        /// </summary>
        public bool isDungeonEvent { get; set; }

        public ConfigRedirectType matchEventRedirectType { get; set; }

        public ConfigRedirectType matchPvpRedirectType { get; set; }

        public ConfigRedirectType scoutBannerRedirectType { get; set; }

        public int scoutTopPriority { get; set; }

        public ConfigRedirectType scoutTopRedirectType { get; set; }

        public bool showHomeButton { get; set; }

        public bool showHomeTop { get; set; }

        public bool showIntroduction { get; set; }

        public bool showMatchEvent { get; set; }

        public bool showMatchPvp { get; set; }

        public bool showRemainingTime { get; set; }

        public bool showScoutBanner { get; set; }

        public bool showScoutTop { get; set; }

        public string subtitleText { get; set; }

        public string titleText { get; set; }

        public string webviewBtnTxt { get; set; }

    }
}
