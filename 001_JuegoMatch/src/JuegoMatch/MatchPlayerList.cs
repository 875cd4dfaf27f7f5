/*
 * Shows the starting lineup for one side of a match. Create spawns the list from the pool. Show
 * clears old entries, shows the team name for the side, orders the starters by the deck's starting
 * position ids and creates one item per starter in the matching slot, then plays the Animator
 * state. Update watches that state and calls the callback once it has played through, and Hide
 * returns the object to the pool.
 */
using System.Collections.Generic;
using FOX3api;
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
	/// <summary>
	/// 試合時のプレイヤーリスト
	/// </summary>
	public class MatchPlayerList : MonoBehaviour, ISpawnable
	{
		private enum Step
		{
			Init,			// 初期化
			Animation,		// アニメーション
			Finish,			// 完了
		};
		/// <summary>
		/// Used both as the state to play and as the state whose end Update waits for.
		/// </summary>
		private const string MatchPlayerListAnimation = "MatchPlayerList";

		[SerializeField]
		private Animator m_Animator;

		[SerializeField]
		[Header("Home")]
		private Transform m_HomeParent;
		[SerializeField]
		private UILabel m_HomeTeamName;

		[SerializeField]
		[Header("Away")]
		private Transform m_AwayParent;
		[SerializeField]
		private UILabel m_AwayTeamName;

		/// <summary>
		/// Slot i receives the i-th starter, so there must be at least as many slots as starters.
		/// </summary>
		[SerializeField]
		private Transform[] m_PlayerParents;

		[SerializeField]
		private GameObject m_StartingLineupPlayerItemPrefab;

		/**
		 * フィールド
		 */
		private Step m_Step = default(Step);
		/// <summary>
		/// Replaced on each Show and called once when that show's animation ends.
		/// </summary>
		private System.Action m_CompleteCallback = null;				// 完了通達コールバック

		#region ISpawnable interface implement
		void ISpawnable.Despawn()
		{
			SpawnPoolUtility.DespawnUI("MainUIPool", transform);
		}
		#endregion
		
		#region Public method
		/// <summary>
		/// 生成する
		/// </summary>
		public static MatchPlayerList Create(GameObject parent)
		{
			var resource = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneJuegoMatch/MatchPlayerList/MatchPlayerList.prefab");
			var transform = SpawnPoolUtility.SpawnUI("MainUIPool", resource, parent.transform);
			var instance = transform.GetComponent<MatchPlayerList>();
			instance.Init();

			return instance;
		}

		/// <summary>
		/// リストを表示する
		/// </summary>
		/// <param name="side">陣営</param>
		/// <param name="deck">先発メンバーを含むデッキ</param>
		/// <param name="players">全選手</param>
		/// <param name="callback">終了時にコールするコールバック</param>
		public void Show(MatchDef.Side side, string teamName, Deck deck, Dictionary<int, MatchPlayerData> players, System.Action callback)
		{
			m_CompleteCallback = callback;

			Clear();

			SetTeam(side, teamName);

			// Starters come back in the order GetStartingPlayerPositionIds returns them; no
			// further sorting happens.
			var sortedPlayers = SortPlayersByPositionId(deck, players);

			for (int i = 0, iMax = sortedPlayers.Count; i < iMax; ++i)
			{
				var invId = sortedPlayers[i].inventoryId;
				// The position id shown on each item comes from the deck's inventory-id map.
				var positionId = deck.playersInvIdToPositions [invId];

				// An index past the end of m_PlayerParents throws here.
				AddPlayer(m_PlayerParents[i], side, positionId, sortedPlayers[i]);
			}

			PlayAnimation(MatchPlayerListAnimation);
		}

		/// <summary>
		/// ポジションID順に選手リストをソートする
		/// </summary>
		/// <returns>ソートされた試合用の選手リスト</returns>
		/// <param name="deck">デッキ</param>
		/// <param name="players">全選手のリスト</param>
		private List<Player> SortPlayersByPositionId(Deck deck, Dictionary<int, MatchPlayerData> players)
		{
			var sortPlayers = new List<Player>();

			// The returned map is indexed by position id and yields an inventory id.
			var playerInvIdToPositionId = SingletonMono<DeckProxy>.instance.ConvertPlayerPositionIdToInvIds(deck);
			var startingPlayerPositionIds = SingletonMono<DeckProxy>.instance.GetStartingPlayerPositionIds(deck);

			// 先発メンバーのみ追加
			for (int i = 0, iMax = startingPlayerPositionIds.Count; i < iMax; ++i)
			{
				var positionId = startingPlayerPositionIds [i];

				var playerInvId = playerInvIdToPositionId [positionId];
				// An inventory id that is not a key of players throws KeyNotFoundException.
				sortPlayers.Add(players [playerInvId].player);
			}

			return sortPlayers;
		}
		
		/// <summary>
		/// リストを隠す
		/// </summary>
		public void Hide()
		{
			((ISpawnable)this).Despawn();
		}
		#endregion

		#region Private method
		private void Init()
		{

		}

		private void Reset()
		{

		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Clear()
		{
			// チーム情報を非表示
			m_HomeParent.gameObject.SetActive(false);
			// Both sides are hidden so that only the one chosen by SetTeam shows.
			m_AwayParent.gameObject.SetActive(false);

			// 子オブジェクトをすべて破棄する
			foreach (var parent in m_PlayerParents)
			{
				// Removes the items from a previous Show so repeated shows don't stack entries.
				parent.DestroyAllChildren();
			}
		}

		/// <summary>
		/// 陣営ごとのチーム名を設定する
		/// </summary>
		/// <param name="side">陣営を指定する</param>
		/// <param name="teamName">チーム名を指定する</param>
		private void SetTeam(MatchDef.Side side, string teamName)
		{
			// A side other than Home or Away leaves both team panels hidden.
			switch (side)
			{
				case MatchDef.Side.Home:
				{
					m_HomeParent.gameObject.SetActive(true);
					m_HomeTeamName.text = teamName;
					break;
				}
				case MatchDef.Side.Away:
				{
					m_AwayParent.gameObject.SetActive(true);
					m_AwayTeamName.text = teamName;
					break;
				}
			}
		}

		/// <summary>
		/// 選手を追加する
		/// </summary>
		/// <param name="parent">親オブジェクト</param>
		/// <param name="side">陣営</param>
		/// <param name="positionId">ポジションID</param>
		/// <param name="player">選手</param>
		private void AddPlayer(Transform parent, MatchDef.Side side, int positionId, Player player)
		{
			var startingLineupPlayerItem = StartingLineupPlayerItem.Create(parent.gameObject, m_StartingLineupPlayerItemPrefab);
			startingLineupPlayerItem.SetPlayer(side, positionId, player);
		}

		/// <summary>
		/// アニメーションを再生
		/// </summary>
		private void PlayAnimation(string stateName)
		{
			m_Step = Step.Animation;
			// Plays on layer 0 from normalized time 0, so a repeated Show restarts the animation.
			m_Animator.Play(stateName, 0, 0f);
		}

		/// <summary>
		/// アニメーションが終了したか判定する
		/// </summary>
		private bool IsFinishedAnimation(Animator animator, string stateName)
		{
			var currentInfo = animator.GetCurrentAnimatorStateInfo(0);
			// normalizedTime reaches 1.0 at the end of the first full play, and the name check
			// ignores every other state.
			return (1.0f <= currentInfo.normalizedTime && currentInfo.IsName(stateName));
		}

		private void Update()
		{
			switch (m_Step)
			{
			case Step.Init:
				break;
			case Step.Animation:
				if (IsFinishedAnimation(m_Animator, MatchPlayerListAnimation))
				{
					// Switching to Finish before the call means the callback fires once per Show.
					m_Step = Step.Finish;

					// 完了を通達
					if (m_CompleteCallback != null)
					{
						m_CompleteCallback();
					}
				}
				break;
			case Step.Finish:
				break;
			}
		}
		#endregion
	}
}
