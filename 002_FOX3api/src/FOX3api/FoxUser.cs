/*
 * Full user record built on AbstractUser<UserInfoField> and exposed as IPublicUser. It gathers
 * achievements, auth, gacha, items, players, quests, event status and profile, along with level,
 * experience, league and division ids.
 */
using ProtoBuf;

namespace FOX3api
{
	public class FoxUser : AbstractUser<UserInfoField>, IPublicUser {
		public Achievements achievements { get; set; }
		public Auth auth { get; set; }
		public PlayerStats awayDeckStats { get; set; }
		public BattleHistory battleHistory { get; set; }
		public int divisionId { get; set; }
		public bool dummyUser { get; set; }
		public EventStatus eventStatus { get; set; }
		public int experience { get; set; }
		public Gacha gacha { get; set; }
		public Items items { get; set; }
		public int leagueId { get; set; }
		public int level { get; set; }
		public Players players { get; set; }
		public Points points { get; set; }
		public Profile profile { get; set; }
		public Quest quest { get; set; }
		public Status status { get; set; }
		public QuestHeader questHeader { get; set; }
	}
}
