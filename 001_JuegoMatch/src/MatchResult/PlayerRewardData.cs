/*
 * Value type pairing a player inventory ID with a Kadai ID and progress.
 */
namespace MatchResult {
	public struct PlayerRewardData {
		public int PlayerInvId;		//プレイヤーのInventoryId
		public int KadaiId;			//課題ID
		public KadaiProgressType KadaiProgressType;	//課題進捗フラグ
	}
}
