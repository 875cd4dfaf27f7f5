/*
 * PvP result settings for one league and division. It holds base experience and tp values for a
 * win and a loss, and player and item reward table ids for a win, a loss and a draw, all under
 * protobuf-net tags 1 to 13. id is a field of its own, separate from leagueId and divisionId.
 * Nothing here checks that a league and division pair appears only once.
 */
namespace FOX3api
{
    [global::ProtoBuf.ProtoContract()]
    public class ConfigPvpLeagueDetail : IConfigTaggedBaseObject
    {
        public ConfigPvpLeagueDetail() {}
        
        private int _id;
        [global::ProtoBuf.ProtoMember(1)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// The explicit default(int) initialisers give 0, the same as the fields without one, so
        /// every int here starts at 0.
        /// </summary>
        private int _leagueId = default(int);
        [global::ProtoBuf.ProtoMember(2)]
        public int leagueId
        {
            get { return _leagueId; }
            set { _leagueId = value; }
        }
        private int _divisionId = default(int);
        [global::ProtoBuf.ProtoMember(3)]
        public int divisionId
        {
            get { return _divisionId; }
            set { _divisionId = value; }
        }
        /// <summary>
        /// Base experience and tp come only in win and lose forms. Draws have no amounts in this
        /// class, only the two reward table ids at tags 12 and 13.
        /// </summary>
        private int _baseXpForWin = default(int);
        [global::ProtoBuf.ProtoMember(4)]
        public int baseXpForWin
        {
            get { return _baseXpForWin; }
            set { _baseXpForWin = value; }
        }
        private int _baseXpForLose = default(int);
        [global::ProtoBuf.ProtoMember(5)]
        public int baseXpForLose
        {
            get { return _baseXpForLose; }
            set { _baseXpForLose = value; }
        }
        private int _tpForWin = default(int);
        [global::ProtoBuf.ProtoMember(6)]
        public int tpForWin
        {
            get { return _tpForWin; }
            set { _tpForWin = value; }
        }
        private int _tpForLose = default(int);
        [global::ProtoBuf.ProtoMember(7)]
        public int tpForLose
        {
            get { return _tpForLose; }
            set { _tpForLose = value; }
        }
        /// <summary>
        /// The six reward ids form three pairs, a player table and an item table for each outcome,
        /// at tags 8 to 13. Keep each tag number fixed, since serialized data matches fields by
        /// tag, not by name.
        /// </summary>
        private int _winRewardPlayerTableId;
        [global::ProtoBuf.ProtoMember(8)]
        public int winRewardPlayerTableId
        {
            get { return _winRewardPlayerTableId; }
            set { _winRewardPlayerTableId = value; }
        }
        private int _winRewardItemTableId;
        [global::ProtoBuf.ProtoMember(9)]
        public int winRewardItemTableId
        {
            get { return _winRewardItemTableId; }
            set { _winRewardItemTableId = value; }
        }
        private int _loseRewardPlayerTableId;
        [global::ProtoBuf.ProtoMember(10)]
        public int loseRewardPlayerTableId
        {
            get { return _loseRewardPlayerTableId; }
            set { _loseRewardPlayerTableId = value; }
        }
        private int _loseRewardItemTableId;
        [global::ProtoBuf.ProtoMember(11)]
        public int loseRewardItemTableId
        {
            get { return _loseRewardItemTableId; }
            set { _loseRewardItemTableId = value; }
        }
        private int _drawRewardPlayerTableId;
        [global::ProtoBuf.ProtoMember(12)]
        public int drawRewardPlayerTableId
        {
            get { return _drawRewardPlayerTableId; }
            set { _drawRewardPlayerTableId = value; }
        }
        private int _drawRewardItemTableId;
        [global::ProtoBuf.ProtoMember(13)]
        public int drawRewardItemTableId
        {
            get { return _drawRewardItemTableId; }
            set { _drawRewardItemTableId = value; }
        }
    }
  
}
