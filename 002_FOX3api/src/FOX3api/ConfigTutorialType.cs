/*
 * Tutorial kinds; MAIN is 0, and url, after MATCH_LEAGUE, is 4.
 */
using ProtoBuf;

namespace FOX3api {

    /// <summary>チュートリアルのタイプ</summary>
    [ProtoContract]
    public enum ConfigTutorialType
    {
        MAIN,
        KADAI,
        EVOLUTION,
        MATCH_LEAGUE,
        url
    }
}
