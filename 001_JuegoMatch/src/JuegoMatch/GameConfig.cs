/*
 * Defines a serializable set of switches and tuning values for matches and debugging. GameConfig
 * exposes one static MatchConfig instance that all callers share. The field initializers give a
 * freshly constructed instance its defaults.
 */
using System;

namespace JuegoMatch
{
	/// <summary>
	/// Fields with no initializer take their type's default: false, zero, null, or an enum's zero
	/// value.
	/// </summary>
	[Serializable]
	public class MatchConfig : Torravan.ConfigBase<MatchConfig>
	{
		public bool isDispUI = true;
		public bool isMatchAdvertiseDummyBonus;
		public bool isMatchSummaryUsingDummyDropKadai;
		public bool isMatchSummaryUsingDummyProgressKadai;
		public bool isMatchSummaryUsingDummyCompleteKadai;
		public bool isMatchSummaryUsingDummyKadaiInvoke;
		/// <summary>
		/// Starts at 1.0f, while the other numeric fields below mostly start at zero or one.
		/// </summary>
		public float isMatchSummaryUsingDummyKadaiRate = 1.0f;
		public bool isSkipMatchSummary;
		public bool isSkipJuegoScene;
		public bool isFinisuSummaryImmediate;
		public bool isOverwriteMatchTypes;
		/// <summary>
		/// A new instance defaults to QuestLeague, whatever isOverwriteMatchTypes holds.
		/// </summary>
		public MatchProxy.MatchTypes matchTypes = MatchProxy.MatchTypes.QuestLeague;
		public bool isOverwriteStadiumTypes;
		/// <summary>
		/// Having no initializer, this starts as the StadiumType value numbered zero. teamSide
		/// behaves the same way.
		/// </summary>
		public StadiumType stadiumType;

		public bool isOverwriteSpecialEffect;
		public int specialEffectType = 0;
		public int specialEffectRarity = 1;
		public bool isCheckChallengeEffect;
		public int playerEffectType = 0;
		public MatchDef.TeamSide teamSide;
		public string hpEffectPrefabName;
		public string oaEffectPrefabName;
		public string ballEffectPrefabName;

		public FOX3api.ConfigPlayerPrimaryParameter triggerAction = FOX3api.ConfigPlayerPrimaryParameter.SkillWithBallScore;
		public int kadaiRarity = 1;
		public bool isCheckFirstFiring = false;
		public float ballLookatOffsetY = 0.75f;
		public float playerLookatOffsetY = 0.75f;
		public float practiceLookatOffsetY = -0.85f;

		public float coachAppearDelay = 0.0f;
		public bool isForceTutorial = false;
		
		public bool isSummaryMatchupBreak = false;
	}
}

public class GameConfig : Torravan.ConfigJsonBase
{
	public GameConfig()
	{
	}

	/// <summary>
	/// Created when GameConfig's static fields are initialized. Reassigning it changes the instance
	/// seen by every reader.
	/// </summary>
	public static JuegoMatch.MatchConfig juegoMatchConfig = new JuegoMatch.MatchConfig();
}
