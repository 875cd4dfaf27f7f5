/*
 * Holds the state of a divergence run: the current league, stage and difficulty, a count with its
 * DivergenceCountType, and the previous match's stage and scores. It also holds replay data,
 * several progress flags, and two lists of stage ids played and won. It derives from
 * AbstractChangeableObject. Its own properties are plain get/set pairs that do not keep the fields
 * consistent with each other.
 */
using System.Collections.Generic;

namespace FOX3api
{
    public class DivergenceMatchStatus : AbstractChangeableObject
    {
        public DivergenceMatchStatus() {}
        
        private int _count = default(int);
        public int count
        {
            get { return _count; }
            set { _count = value; }
        }
        private DivergenceCountType _countType = default(DivergenceCountType);
        public DivergenceCountType countType
        {
            get { return _countType; }
            set { _countType = value; }
        }
        private int _currentDifficulty = default(int);
        public int currentDifficulty
        {
            get { return _currentDifficulty; }
            set { _currentDifficulty = value; }
        }
        private int _currentLeague = default(int);
        public int currentLeague
        {
            get { return _currentLeague; }
            set { _currentLeague = value; }
        }
        /// <summary>
        /// currentStage and previousStage are separate ints, and this class never copies one into
        /// the other. Code that advances the stage must update both.
        /// </summary>
        private int _currentStage = default(int);
        public int currentStage
        {
            get { return _currentStage; }
            set { _currentStage = value; }
        }
        private bool _inProgress = default(bool);
        public bool inProgress
        {
            get { return _inProgress; }
            set { _inProgress = value; }
        }
        /// <summary>
        /// Kept as two raw ints, for example 2 for the user and 1 for the opponent. No result is
        /// derived from them here.
        /// </summary>
        private int _previousMatchOpponentScore = default(int);
        public int previousMatchOpponentScore
        {
            get { return _previousMatchOpponentScore; }
            set { _previousMatchOpponentScore = value; }
        }
        private int _previousMatchUserScore = default(int);
        public int previousMatchUserScore
        {
            get { return _previousMatchUserScore; }
            set { _previousMatchUserScore = value; }
        }
        private int _previousStage = default(int);
        public int previousStage
        {
            get { return _previousStage; }
            set { _previousStage = value; }
        }
        /// <summary>
        /// replayCount and stageReplayedStatus are set independently, and the class does not reset
        /// one when the other changes.
        /// </summary>
        private int _replayCount = default(int);
        public int replayCount
        {
            get { return _replayCount; }
            set { _replayCount = value; }
        }
        private bool _stagePlayed = default(bool);
        public bool stagePlayed
        {
            get { return _stagePlayed; }
            set { _stagePlayed = value; }
        }
        private ReplayStatus _stageReplayedStatus = default(ReplayStatus);
        public ReplayStatus stageReplayedStatus
        {
            get { return _stageReplayedStatus; }
            set { _stageReplayedStatus = value; }
        }
        private bool _stageSelected = default(bool);
        public bool stageSelected
        {
            get { return _stageSelected; }
            set { _stageSelected = value; }
        }
        /// <summary>
        /// Both stage lists start null and may hold repeated ids. Nothing here keeps stagesWon a
        /// subset of stagesPlayed, or keeps either list sorted.
        /// </summary>
        private List<int> _stagesPlayed;
        public List<int> stagesPlayed
        {
            get { return _stagesPlayed; }
            set { _stagesPlayed = value; }
        }
        private bool _stagesRouteLocked = default(bool);
        public bool stagesRouteLocked
        {
            get { return _stagesRouteLocked; }
            set { _stagesRouteLocked = value; }
        }
        private List<int> _stagesWon;
        public List<int> stagesWon
        {
            get { return _stagesWon; }
            set { _stagesWon = value; }
        }

    }
}
