/*
 * Protobuf-net enum of clear conditions, numbered implicitly from PLAY = 0 to 5.
 */
using ProtoBuf;

namespace FOX3api {

    // コンフィグ: 片手クリア条件
    [ProtoContract]
    public enum ConfigClearConditionType
    {
        PLAY,
        WIN,
        WIN_NO_GOAL_LOST,
        WIN_WITH_GOAL_DIFF,
        WIN_PURE_LEAGUE_TEAM,
        WIN_PURE_CLUB_TEAM_OF_LEAGUE,
    }
}
