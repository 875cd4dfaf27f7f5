/*
 * Holds nine integer match settings as varint fields tagged 1 to 9: base scout points for each
 * result, a battle history size, XP rates per opponent level for each result, a preview score
 * difference and a goal-difference factor. The class only stores these values and computes no
 * points or XP from them.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigMatch : FOX3api.ConfigBaseObject
    {
        /// <summary>
        /// Tags 1 to 3 hold the three base scout amounts, in the alphabetical order draw, lose,
        /// win.
        /// </summary>
        private int _baseScoutPointsEarnedWhenDraw;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"baseScoutPointsEarnedWhenDraw", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int baseScoutPointsEarnedWhenDraw
        {
            get { return this._baseScoutPointsEarnedWhenDraw; }
            set { this._baseScoutPointsEarnedWhenDraw = value; }
        }
        private int _baseScoutPointsEarnedWhenLose;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"baseScoutPointsEarnedWhenLose", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int baseScoutPointsEarnedWhenLose
        {
            get { return this._baseScoutPointsEarnedWhenLose; }
            set { this._baseScoutPointsEarnedWhenLose = value; }
        }
        private int _baseScoutPointsEarnedWhenWin;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"baseScoutPointsEarnedWhenWin", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int baseScoutPointsEarnedWhenWin
        {
            get { return this._baseScoutPointsEarnedWhenWin; }
            set { this._baseScoutPointsEarnedWhenWin = value; }
        }
        /// <summary>
        /// battleHistorySize is a plain int, and nothing here bounds it.
        /// </summary>
        private int _battleHistorySize;
        [ProtoBuf.ProtoMemberAttribute(4, Name=@"battleHistorySize", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int battleHistorySize
        {
            get { return this._battleHistorySize; }
            set { this._battleHistorySize = value; }
        }
        /// <summary>
        /// The per-level XP rates follow the alphabetical order of the names, so draw is at tag 5,
        /// lose at 6 and win at 9, with previewScoreDiff and the goal-difference factor between
        /// them.
        /// </summary>
        private int _drawXpEarnedPerOpponentLevel;
        [ProtoBuf.ProtoMemberAttribute(5, Name=@"drawXpEarnedPerOpponentLevel", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int drawXpEarnedPerOpponentLevel
        {
            get { return this._drawXpEarnedPerOpponentLevel; }
            set { this._drawXpEarnedPerOpponentLevel = value; }
        }
        private int _loseXpEarnedPerOpponentLevel;
        [ProtoBuf.ProtoMemberAttribute(6, Name=@"loseXpEarnedPerOpponentLevel", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int loseXpEarnedPerOpponentLevel
        {
            get { return this._loseXpEarnedPerOpponentLevel; }
            set { this._loseXpEarnedPerOpponentLevel = value; }
        }
        /// <summary>
        /// The type allows a negative value here, but under TwosComplement a negative varint takes
        /// ten bytes: -1 costs ten while 1 costs one.
        /// </summary>
        private int _previewScoreDiff;
        [ProtoBuf.ProtoMemberAttribute(7, Name=@"previewScoreDiff", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int previewScoreDiff
        {
            get { return this._previewScoreDiff; }
            set { this._previewScoreDiff = value; }
        }
        /// <summary>
        /// The goal-difference factor is an int, so it holds only whole numbers; a zero is not
        /// written and reads back as 0.
        /// </summary>
        private int _scoutPointsEarnedPerGoalDiffFactor;
        [ProtoBuf.ProtoMemberAttribute(8, Name=@"scoutPointsEarnedPerGoalDiffFactor", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int scoutPointsEarnedPerGoalDiffFactor
        {
            get { return this._scoutPointsEarnedPerGoalDiffFactor; }
            set { this._scoutPointsEarnedPerGoalDiffFactor = value; }
        }
        private int _winXpEarnedPerOpponentLevel;
        [ProtoBuf.ProtoMemberAttribute(9, Name=@"winXpEarnedPerOpponentLevel", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int winXpEarnedPerOpponentLevel
        {
            get { return this._winXpEarnedPerOpponentLevel; }
            set { this._winXpEarnedPerOpponentLevel = value; }
        }
    }
}
