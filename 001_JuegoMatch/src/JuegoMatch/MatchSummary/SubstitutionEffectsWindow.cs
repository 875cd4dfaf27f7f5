/*
 * Plays the substitution announcement: one window per team, each listing incoming and outgoing
 * player pairs. Create instantiates the prefab under a parent and loads the pair prefab.
 * ShowPlayers fills team names and pair lists, then starts the PlayAnimation coroutine. That
 * coroutine opens the user window and its pairs, opens the opponent window and its pairs, plays
 * the change animation on both, holds, closes both windows, runs the callback and destroys the
 * window. Animator speed and the hold time follow JuegoSceneManager's playback speed. The per-pair
 * tempo waits do not.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace JuegoMatch.MatchSummary
{
	/// <summary>
	/// 選手交代演出 ウィンドウ
	/// </summary>
	public class SubstitutionEffectsWindow : MonoBehaviour {
		
		/// <summary>
		/// Filled by ShowPlayers and read by the animation coroutine to decide between pair
		/// animations and the "none" label.
		/// </summary>
		private List<SubstitutionEffectsPlayersPair> m_UserPlayersPairs = new List<SubstitutionEffectsPlayersPair>();
		private List<SubstitutionEffectsPlayersPair> m_OpponentPlayersPairs = new List<SubstitutionEffectsPlayersPair>();

		//------------------------------------アニメーションの名前------------------------------------
		//---WindowOpen---
		private const string StateNameWindowOpen = "WindowOpen";
		//---WindowClose_User---
		private const string StateNameWindowCloseUser = "WindowClose_User";
		//---WindowClose_Opponent---
		private const string StateNameWindowCloseOpponent = "WindowClose_Opponent";
		//---------------------------------------------------------------------------------------------

		//プレハブ
		GameObject m_PlayerPairPrefab;
		
		/// <summary>
		/// The serialized references below are those that Reset fills by child name.
		/// </summary>
		[SerializeField]
		private Animator m_UserWindowAnimator;
		[SerializeField]
		private UILabel m_UserTeamName;
		[SerializeField]
		private UILabel m_UserPlayersNoneLabel;
		[SerializeField]
		private UIGrid m_UserPlayers;
		
		[SerializeField]
		private Animator m_OpponentWindowAnimator;
		[SerializeField]
		private UILabel m_OpponentTeamName;
		[SerializeField]
		private UILabel m_OpponentPlayersNoneLabel;
		[SerializeField]
		private UIGrid m_OpponentPlayers;

		/// <summary>
		/// 交代選手アイコンが表示される間隔[秒]
		/// </summary>
		[SerializeField]
		private float m_PairsShowingWaitTime;

		/// <summary>
		/// 選手のビフォー表示中に、アフター表示に切替わる間隔[秒]
		/// </summary>
		[SerializeField]
		private float m_PairsChangingWaitTime;

		/// <summary>
		/// アフター表示終了時から、ロゴが消えるまでの待ち時間[秒]
		/// </summary>
		[SerializeField]
		private float m_ClosingWaitTime;
		
		
		/// <summary>
		/// このオブジェクトを生成する
		/// </summary>
		/// <returns>生成したオブジェクト</returns>
		public static SubstitutionEffectsWindow Create(GameObject parent)
		{
			// Assumes the prefab carries this component, since Init is called on GetComponent's
			// result.
			GameObject substitutionWindowPrefab = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneJuegoMatch/MatchSummary/Substitution/SubstitutionEffectsWindow.prefab");
			GameObject substitutionEffectsWindow = NGUITools.AddChild(parent, substitutionWindowPrefab);
			var retValue = substitutionEffectsWindow.GetComponent<SubstitutionEffectsWindow>();
			retValue.Init();
			return retValue;
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		private void Init()
		{
			// Must be loaded before ShowPlayers, because AddPlayer instantiates pairs from it.
			this.m_PlayerPairPrefab = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneJuegoMatch/MatchSummary/Substitution/SubstitutionEffectsPlayersPair.prefab");
		}
		
		/// <summary>
		/// Unity calls Reset in the editor when the component is added or reset. It wires fields
		/// from the child hierarchy User/WindowWrap and Opponent/WindowWrap and sets default
		/// timings. Missing children make FindChild return null here.
		/// </summary>
		private void Reset()
		{
			var self = this.transform;
			
			//User
			var userObj = self.FindChild("User");
			var userWindowWrap = userObj.FindChild("WindowWrap");
			this.m_UserWindowAnimator = userObj.GetComponent<Animator>();
			this.m_UserTeamName = userWindowWrap.FindChild("TeamName").GetComponent<UILabel>();
			this.m_UserPlayersNoneLabel = userWindowWrap.FindChild("NoneLabel").GetComponent<UILabel>();
			this.m_UserPlayers = userWindowWrap.FindChild("Players").GetComponent<UIGrid>();
			
			//Opponent
			var opponentObj = self.FindChild("Opponent");
			var opponentWindowWrap = opponentObj.FindChild("WindowWrap");
			this.m_OpponentWindowAnimator = opponentObj.GetComponent<Animator>();
			this.m_OpponentTeamName = opponentWindowWrap.FindChild("TeamName").GetComponent<UILabel>();
			this.m_OpponentPlayersNoneLabel = opponentWindowWrap.FindChild("NoneLabel").GetComponent<UILabel>();
			this.m_OpponentPlayers = opponentWindowWrap.FindChild("Players").GetComponent<UIGrid>();
			
			//その他
			this.m_PairsShowingWaitTime = 0.04f;
			this.m_PairsChangingWaitTime = 0.5f;
			this.m_ClosingWaitTime = 2f;
		}

		/// <summary>
		/// 交代メンバーを表示
		/// </summary>
		/// <param name="userTeamName"> 自チームのチーム名</param>
		/// <param name="opponentTeamName"> 相手チームのチーム名</param>
		/// <param name="userPlayers">自チームの交代メンバー</param>
		/// <param name="opponentPlayers">相手チームの交代メンバー</param>
		/// <param name="callback">アニメーションの演出が終わったあとに実行するコールバック</param>
		public void ShowPlayers(string userTeamName, string opponentTeamName, Dictionary<int, int> userPlayers, List<FOX3api.OpponentSub> opponentPlayers, Action callback)
		{
			// The none labels are hidden here and shown only later, by the coroutine, when a team
			// has no pairs.
			this.gameObject.SetActive(true);

			//チーム名
			this.SetTeamName(MatchDef.TeamSide.Player, userTeamName);

			//交代メンバー
			this.m_UserPlayersNoneLabel.gameObject.SetActive(false);
			if(userPlayers != null)
			{
				// Each entry's key is passed as the incoming player's inventory id and its value
				// as the outgoing one.
				foreach(KeyValuePair<int, int> p in userPlayers)
				{
					var pair = this.AddPlayer(MatchDef.TeamSide.Player, this.m_UserPlayers.gameObject, p.Key, p.Value);
					this.m_UserPlayersPairs.Add(pair);
				}
			}
			// Reposition lays out the grid after all pair children are added.
			this.m_UserPlayers.Reposition();
			
			
			//チーム名
			this.SetTeamName(MatchDef.TeamSide.Opponent, opponentTeamName);
			
			//交代メンバー
			this.m_OpponentPlayersNoneLabel.gameObject.SetActive(false);
			if(opponentPlayers != null)
			{
				int num = opponentPlayers.Count;
				for(int i = 0; i < num; i++)
				{
					FOX3api.OpponentSub opponentSub = opponentPlayers[i];
					// Opponent entries give the incoming and outgoing ids as fields instead of a
					// key/value pair.
					var pair = AddPlayer(MatchDef.TeamSide.Opponent, m_OpponentPlayers.gameObject, opponentSub.inInvId, opponentSub.outInvId);
					m_OpponentPlayersPairs.Add(pair);
				}
			}
			this.m_OpponentPlayers.Reposition();
			// Animation runs as a coroutine, so this method returns before the sequence ends.
			// Completion is reported only through the callback.
			StartCoroutine(PlayAnimation(callback));
		}

		/// <summary>
		/// チーム名をセット
		/// </summary>
		private void SetTeamName(MatchDef.TeamSide side, string teamName)
		{
			switch(side)
			{
			case MatchDef.TeamSide.Player:
				this.m_UserTeamName.text = teamName;
				break;
			case MatchDef.TeamSide.Opponent:
				this.m_OpponentTeamName.text = teamName;
				break;
			}
		}
		
		/// <summary>
		/// 選手ペアを追加
		/// </summary>
		/// <returns>生成した選手ペアのオブジェクト</returns>
		private SubstitutionEffectsPlayersPair AddPlayer(MatchDef.TeamSide side, GameObject parent, int inPlayerInvId, int outPlayerInvId)
		{
			var ret = SubstitutionEffectsPlayersPair.Create(parent, this.m_PlayerPairPrefab);
			ret.SetPlayers(side, inPlayerInvId, outPlayerInvId);
			return ret;
		}
		
		/// <summary>
		/// アニメーション
		/// </summary>
		private IEnumerator PlayAnimation(Action callback)
		{
			//User
			yield return StartCoroutine(this.PlayAnimation(this.m_UserWindowAnimator, SubstitutionEffectsWindow.StateNameWindowOpen));
			// PlayPlayersPairsAnimation with waiting reads the last element, so it is called only
			// for non-empty lists.
			if(0 < this.m_UserPlayersPairs.Count)
			{
				yield return StartCoroutine(this.PlayPlayersPairsAnimation(this.m_UserPlayersPairs, "PlayerOpen", this.m_PairsShowingWaitTime));
			}
			else
			{
				this.m_UserPlayersNoneLabel.gameObject.SetActive(true);
			}
				
			//Opponent
			yield return StartCoroutine(this.PlayAnimation(this.m_OpponentWindowAnimator, SubstitutionEffectsWindow.StateNameWindowOpen));
			if(0 < this.m_OpponentPlayersPairs.Count)
			{
				yield return StartCoroutine(this.PlayPlayersPairsAnimation(this.m_OpponentPlayersPairs, "PlayerOpen", this.m_PairsShowingWaitTime));
			}
			else
			{
				this.m_OpponentPlayersNoneLabel.gameObject.SetActive(true);
			}

			//Changing
			if(0 < this.m_UserPlayersPairs.Count)
			{
				// The user change pass is not awaited and runs alongside the opponent pass. Only
				// the opponent pass is awaited, so with no opponent pairs the sequence goes
				// straight on to the hold.
				StartCoroutine(this.PlayPlayersPairsAnimation(this.m_UserPlayersPairs, "PlayerChange", this.m_PairsChangingWaitTime, false));
			}
			if(0 < this.m_OpponentPlayersPairs.Count)
			{
				yield return StartCoroutine(this.PlayPlayersPairsAnimation(this.m_OpponentPlayersPairs, "PlayerChange", this.m_PairsChangingWaitTime));
			}
			
			//変化が終わってから、一定時間表示したままにしておく
			float playBackSpeed = JuegoSceneManager.instance.speedPlayback;
			// The hold shrinks as playback speeds up. For example, 2 s at speed 2 waits 1 s.
			yield return new WaitForSeconds(this.m_ClosingWaitTime / playBackSpeed);
			
			//User
			StartCoroutine(this.PlayAnimation(this.m_UserWindowAnimator, SubstitutionEffectsWindow.StateNameWindowCloseUser, false));
			yield return StartCoroutine(this.PlayAnimation(this.m_OpponentWindowAnimator, SubstitutionEffectsWindow.StateNameWindowCloseOpponent));
			
			//アニメーション終了コールバックの実行
			if(callback != null)
			{
				callback();
			}
			
			// Hide destroys this window, so the callback runs first, while the window still
			// exists.
			this.Hide();
		}
		
		/// <summary>
		/// アニメーション
		/// </summary>
		/// <param name="willWait">アニメーションの終わりを待つか</param>
		/// <returns></returns>
		private IEnumerator PlayAnimation(Animator animator, string stateName, bool willWait = true)
		{
			// Rebind resets the animator before each Play, and the state restarts from normalized
			// time 0 on layer 0.
			animator.Rebind();
			this.ChangeAnimatorSpeed(animator);
			
			animator.Play(stateName, 0, 0f);
			
			if(willWait)
			{
				//指定したアニメーションが終わるまでループ
				while(!this.IsFinishedAnimation(animator, stateName))
				{
					yield return new WaitForEndOfFrame();
					// Speed is reapplied every frame, so a playback speed change during the
					// animation takes effect at once.
					this.ChangeAnimatorSpeed(animator);
				}
			}
		}

		/// <summary>
		/// 選手ペアアニメーション
		/// </summary>
		/// <returns></returns>
		private IEnumerator PlayPlayersPairsAnimation(List<SubstitutionEffectsPlayersPair> pairs, string stateName, float tempoTime, bool willWait = true)
		{
			//全ての選手ペアにアニメーションを施す
			foreach (var pair in pairs) {
				pair.PlayAnimation(stateName);
				// Each pair starts tempoTime seconds after the previous one. The last pair's wait
				// also passes before the completion check.
				yield return new WaitForSeconds(tempoTime);
			}
			
			if(willWait)
			{
				//最後の選手ペアのアニメーションが終わるまでループ
				int lastIndex = pairs.Count - 1;
				// Completion is judged only by the last pair, which started last.
				while(!pairs[lastIndex].IsFinishedAnimation())
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}

		/// <summary>
		/// アニメーションが終了しているか
		/// </summary>
		/// <returns>真：終了している、偽：終了していない</returns>
		private bool IsFinishedAnimation(Animator animator, string stateName)
		{
		    var animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
		    // The state-name check keeps a still-reported previous state at normalizedTime 1 or
		    // more from counting as finished before the requested state begins.
		    return 1.0f <= animatorStateInfo.normalizedTime && animatorStateInfo.IsName(stateName);
		}
		
		/// <summary>
		/// アニメーターの速度を変更
		/// </summary>
		/// <param name="animator"></param>
		private void ChangeAnimatorSpeed(Animator animator)
		{
			float playbackSpeed = JuegoSceneManager.instance.speedPlayback;
			animator.speed = playbackSpeed;
		}

		/// <summary>
		/// このオブジェクトを非表示にする
		/// </summary>
		private void Hide()
		{
			// Deactivating first hides the window in this frame, since Destroy takes effect only
			// at the end of the frame.
			this.gameObject.SetActive(false);
			GameObject.Destroy(this.gameObject);
		}
	}
}
