using ProtoBuf;

namespace FOX3api
{
    /// <summary>
    /// ゲーム難易度
    /// </summary>
    [ProtoContract]
    public enum AdventureDifficulty
    {
        /// <summary>未設定</summary>
        UNKNOWN,

        /// <summary>ノーマル</summary>
        NORMAL,

        /// <summary>ハード</summary>
        HARD,

        /// <summary>ベリーハード</summary>
        VERY_HARD,
    }
}
