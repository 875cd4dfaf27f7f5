/*
 * Holds a user's status values: three lock flags, experience figures, friend and present counts
 * and change flags, an invitation code, and two RecoverableItem values, challengeTickets and
 * stamina, the second typed as Stamina.
 */
using FOX3api;

namespace FOX3api
{
	public class Status : AbstractChangeableObject
	{
		public bool eventsLocked { get; set; }

		public bool kantokuLocked { get; set; }

		public bool pvpLocked { get; set; }

		public Status()
		{
		}

		public bool achievementUnlocked
		{
			get;
			set;
		}

		public RecoverableItem challengeTickets
		{
			get;
			set;
		}

		public int experienceGainedThisLevel
		{
			get;
			set;
		}

		/// <summary>
		/// experienceTillLevelUp is stored, not derived from experienceGainedThisLevel, and nothing
		/// here keeps the two in step.
		/// </summary>
		public int experienceTillLevelUp
		{
			get;
			set;
		}

		public int friendCount
		{
			get;
			set;
		}

		public bool friendsChanged
		{
			get;
			set;
		}

		public int invitationCode
		{
			get;
			set;
		}

		public bool newPresent
		{
			get;
			set;
		}

		public int presentCount
		{
			get;
			set;
		}

		public Stamina stamina
		{
			get;
			set;
		}

		public int unclaimedAchCount
		{
			get;
			set;
		}
	}
}
