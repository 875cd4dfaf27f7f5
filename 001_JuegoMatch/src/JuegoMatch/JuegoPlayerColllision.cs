/*
 * Shows the matched-up player's name when the ball enters this player's trigger, and hides it
 * again from Update once a per-hit timer is gone. The side and name shown must first be set
 * through the static Init.
 */
using UnityEngine;

namespace JuegoMatch
{
	public class JuegoPlayerColllision : MonoBehaviour
	{
		const float hideLag = 0.5f;
		/// <summary>
		/// Static, so it is shared by every player collider and remembers which one last started a
		/// hide timer.
		/// </summary>
		private static int lastInstanceId= 0;
        private MatchDef.Side side;
        private string playerName;
        private bool isReqHide = false;
        private Torravan.Timer timer;

        
		/// <summary>
		/// Expects the component to already be on go; it only fills in side and playerName.
		/// </summary>
		public static JuegoPlayerColllision Init(GameObject go, MatchDef.Side side, string playerName )
		{
			JuegoPlayerColllision col = go.GetComponent<JuegoPlayerColllision>();
			col.Init( side, playerName );
			return col;
		}

		void Init(MatchDef.Side side, string playerName )
		{
			this.side = side;
            this.playerName = playerName;
		}

		void Update()
        {
			// The hide is deferred: it is sent only after timer reads as null, so the name stays
			// up while the timer made with hideLag still exists.
			if ( isReqHide && timer == null )
            {
                Torravan.SingletonMono<MatchUIManager>.instance.HideMatchUpDefenderName();
				isReqHide = false;
            }
        }

		void OnTriggerEnter( Collider collider )
		{
			if ( "Ball" == collider.tag && Torravan.SingletonMono<MatchUIManager>.instance )
            {
                Torravan.SingletonMono<MatchUIManager>.instance.ShowMatchUpPlayersName(side, playerName, null);

                int currentInstanceId = this.GetInstanceID();

				//HideとShowの呼び出し順をきちんと制御するのは面倒なので、直前が自分だったら再度呼び出さない
				//（相手->相手だったらshowが２回呼ばれてしまうケースがある）
				if (currentInstanceId != lastInstanceId) { 
					// Only a new player replaces the timer; a repeat hit on the same player shows
					// the name again but leaves the running timer as it is.
					timer = Torravan.Timer.Create(this.gameObject, hideLag, true);
					isReqHide = true;
					lastInstanceId = currentInstanceId;
				}
            }
		}
	}
}
