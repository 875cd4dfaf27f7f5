/*
 * Shows one user row of a match pair: a player card of the team captain, a name, a frame, an
 * effect plate for the local user, a loser overlay and a row of score slots. A caller first fills
 * the row through one of the SetUser overloads or SetEmptyUser, then adds one score or one empty
 * score per slot in order. IsLoaded becomes true once the player card reports completion, or at
 * once for an empty row.
 */
using Torravan;
using FOX3api;
using UnityEngine;

namespace PvpLeague
{
	public class WidgetPvpLeagueTournamentUser : MonoBehaviour
	{
		/// <summary>
		/// 一戦の得点数
		/// </summary>
		private const int MatchCount = 3;

		/// <summary>
		/// PlayerItemのDepth
		/// </summary>
		private const int PlayerItemDepth = 10;


		/// <summary>
		/// Index of the next slot in m_Matches. AddScore and AddEmptyScore each advance it and
		/// nothing resets it, so one instance takes at most as many adds as m_Matches has slots
		/// (MatchCount after Reset).
		/// </summary>
		private int m_ScoreIndex;


        [SerializeField]
        private UIWidget m_Widget;

		/// <summary>
		/// プレイヤーオブジェクトの親
		/// </summary>
		[SerializeField]
		private Transform m_PlayerItemParent;

		/// <summary>
		/// ユーザ名
		/// </summary>
		[SerializeField]
		private UILabel	m_UserName;


		/// <summary>
		/// UI：ユーザ毎のフレーム背景
		/// </summary>
		[SerializeField, Header("ユーザ毎のフレーム")]
		private UISprite m_UserFrame;


		/// <summary>
		/// 得点(表示制限があるのでPKの得点も持つ)
		/// </summary>
		[SerializeField, Header("スコアの履歴")]
		private PvpLeagueTournamentUserMatchScore[] m_Matches;


		[SerializeField, Header("ユーザの場合のエフェクトプレート")]
		private Transform m_UserPlateEffect;


		[SerializeField, Header("敗北時のレイヤ")]
		private Transform m_LoserLayer;


		/// <summary>
		/// PlayerItemが読み込み終わっているか
		/// </summary>
		public bool IsLoaded
		{
			get;
			private set;
		}


		/// <summary>
		/// インスタンス生成
		/// </summary>
		public static WidgetPvpLeagueTournamentUser Create(GameObject parent, GameObject prefab)
		{
			var gameObject = NGUITools.AddChild(parent, prefab);

			WidgetPvpLeagueTournamentUser instance = gameObject.GetComponent<WidgetPvpLeagueTournamentUser>();
			instance.Init();

			return instance;
		}

		private void Init()
		{
		}


        /// <summary>
        /// インスペクタ拡張処理
        /// </summary>
        private void Reset()
        {
            var t = this.transform;
			this.m_Widget = t.GetComponent<UIWidget>();

            var plate = t.FindChild("Plate");

            this.m_PlayerItemParent = plate.FindChild("PlayerItemParent");
            this.m_UserName = plate.FindChild("UserName").GetComponent<UILabel>();

            this.m_UserFrame = plate.FindChild("UserFrame/Frame").GetComponent<UISprite>();

            // The slots are found as MatchScore1 to MatchScore3 under Plate, in the order the
            // scores are added.
            this.m_Matches = new PvpLeagueTournamentUserMatchScore[MatchCount];
            for(int i = 0; i < MatchCount; i++)
            {
                this.m_Matches[i] = plate.FindChild("MatchScore" + (i + 1).ToString()).GetComponent<PvpLeagueTournamentUserMatchScore>();   
            }

            this.m_UserPlateEffect = t.FindChild("UserPlateEffect");
			this.m_LoserLayer = t.FindChild("Loser");
		}


		/// <summary>
		/// ユーザセット
		/// </summary>
		public void SetUser(FoxUser user, bool isFinalUser = false)
		{
			// 対戦班ハコ
			var deckId = user.players.awayTeamDeckId;
			// The local user's row shows the captain of the deck stored as the away team deck,
			// with the club name as the row title.
			var deck = SingletonMono<DeckProxy>.instance.GetLocalDeck(deckId);

			// キャプテン
			var player = SingletonMono<PlayerProxy>.instance.GetLocalPlayer(deck.captainInvId);

			this.SetUser(PvpLeagueUserTypes.User, player, user.profile.clubName, isFinalUser);
		}

		/// <summary>
		/// 対戦相手プレイヤーセット
		/// </summary>
		public void SetUser(PvpLeagueUserTypes userType, LightUser user, bool isFinalUser = false)
		{
			// The captain from the user data is converted to a Player so both overloads share one
			// path.
			var player = PlayerAPIUtility.ConvertSimplePlayerToPlayer(user.captain);

			this.SetUser(userType, player, user.name, isFinalUser);
		}

		/// <summary>
		/// ユーザー情報をまとめてセットする
		/// </summary>
		private void SetUser(PvpLeagueUserTypes userType, Player player, string userName, bool isFinalUser)
        {
            this.SetPlayerItem(player);
			this.SetUserName(userName);
			this.SetUserFrame(isFinalUser);
            this.SetVisibleUserEffect(userType == PvpLeagueUserTypes.User);

            // A final-round row shows no score slots at all.
            if (isFinalUser == true)
            {
                this.HideMatchScores();
            }
		}


        /// <summary>
        /// 対象が存在しないときのセット
        /// </summary>
        public void SetEmptyUser(bool isFinalUser = false)
        {
			this.SetPlayerItem(null);
			this.SetUserName(null);
			this.SetUserFrame(isFinalUser);
            this.SetVisibleUserEffect(false);

            if (isFinalUser == true)
            {
                this.HideMatchScores();
            }

            // No player card is created for an empty row, so no completion callback will arrive;
            // loaded is set directly.
            this.IsLoaded = true;
        }


		/// <summary>
		/// プレイヤー情報をセットする
		/// </summary>
		private void SetPlayerItem(Player player)
		{
			if (player != null)
			{
                this.m_PlayerItemParent.gameObject.SetActive(true);

				// IsLoaded stays false until the card calls OnLoadPlayerCompleted; the card's
				// depth is raised by PlayerItemDepth and taps are turned off.
				var item = PlayerItem.Create(m_PlayerItemParent.gameObject, player, this.OnLoadPlayerCompleted);
				item.SetTapMode(PlayerListWindow.TapMode.NONE);
				item.AddDepth(PlayerItemDepth, true);
			}
			else
			{
                this.m_PlayerItemParent.gameObject.SetActive(false);
			}
        }

		/// <summary>
		/// プレイヤーカード生成完了後処理
		/// </summary>
		private void OnLoadPlayerCompleted(int id)
		{
			this.IsLoaded = true;
		}


		/// <summary>
		/// ユーザ名をセット
		/// </summary>
		private void SetUserName(string name)
		{
			// Null hides the label; an empty string still shows it, with no text.
			if (name != null)
			{
                this.m_UserName.gameObject.SetActive(true);
				this.m_UserName.text = name;
			}
			else
            {
                this.m_UserName.gameObject.SetActive(false);
			}
		}


		/// <summary>
		/// ユーザ毎のフレーム設定
		/// </summary>
		private void SetUserFrame(bool isFinalUser)
		{
			// Non-final rows keep the frame width from the prefab.
			if (isFinalUser == true)
			{
				this.m_UserFrame.width = this.m_Widget.width;
			}
		}


		/// <summary>
		/// ユーザエフェクトプレートの表示
		/// </summary>
		private void SetVisibleUserEffect(bool visible)
        {
            // The effect plate can be absent, for example when Reset found no UserPlateEffect
            // child; then nothing is toggled.
            if(this.m_UserPlateEffect != null)
            {
                this.m_UserPlateEffect.gameObject.SetActive(visible);
            }
        }


		/// <summary>
		/// 得点を"追加"する(SetScoreではない)
		/// </summary>
        public void AddScore(bool isWin, bool hasPk, int score, int pkScore, Color winScoreColor)
        {
			this.m_Matches[this.m_ScoreIndex++].SetScore(isWin, hasPk, score, pkScore, winScoreColor);
        }

		public void AddEmptyScore()
		{
            this.m_Matches[this.m_ScoreIndex++].SetNone();
		}

		public void HideMatchScores()
		{
			foreach (var match in this.m_Matches)
			{
				match.gameObject.SetActive(false);
			}
		}


		/// <summary>
		/// 負けたキャラのレイヤー
		/// </summary>
		public void SetLoser(bool isLoser)
		{
			// The pair sets this only once all three scores are in, passing true for the losing
			// row.
			this.m_LoserLayer.gameObject.SetActive(isLoser);
		}
	}
}
