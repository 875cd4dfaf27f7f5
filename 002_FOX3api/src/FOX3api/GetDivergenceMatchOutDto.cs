/*
 * Output DTO with divergence state: counters and replay flags, the current difficulty, league,
 * stage and depth, per-level difficulty configs, current and next tiers of stage configs keyed by
 * int, entry stages, and lists of unlocked difficulties, entry stages and leagues.
 */
using System.Collections.Generic;

namespace FOX3api
{
	public class GetDivergenceMatchOutDto : SingleFoxUserOutDto
	{
		public bool canReplayCurrentStage { get; set; }

		public bool canResetEvent { get; set; }

		public int count { get; set; }

		public DivergenceCountType countType { get; set; }

		public int currentDifficulty { get; set; }

		public int currentLeague { get; set; }

		public int currentStageId { get; set; }

		public Dictionary<int, DivergenceMatchStageConfig> currentTier { get; set; }

		public int depth { get; set; }

		/// <summary>
		/// Difficulty configs come as six fixed properties, level 1 to 6, not as a list or map.
		/// </summary>
		public DivergenceMatchDifficultyConfig difficultyLevel1 { get; set; }

		public DivergenceMatchDifficultyConfig difficultyLevel2 { get; set; }

		public DivergenceMatchDifficultyConfig difficultyLevel3 { get; set; }

		public DivergenceMatchDifficultyConfig difficultyLevel4 { get; set; }

		public DivergenceMatchDifficultyConfig difficultyLevel5 { get; set; }

		public DivergenceMatchDifficultyConfig difficultyLevel6 { get; set; }

		public List<DivergenceMatchStageConfig> entryStages { get; set; }

		public List<int> forthcomingPlayers { get; set; }

		public bool isStagesRouteLocked { get; set; }

		public Dictionary<int, DivergenceMatchStageConfig> nextTier { get; set; }

		public Dictionary<int, bool> nextTierUnlock { get; set; }

		public Dictionary<int, int> remainingCountMap { get; set; }

		public int remainingReplayCount { get; set; }

		public bool replayedLast { get; set; }

		public List<int> unlockedDifficulties { get; set; }

		public List<int> unlockedEntryStages { get; set; }

		public List<int> unlockedLeagues { get; set; }
	}
}
