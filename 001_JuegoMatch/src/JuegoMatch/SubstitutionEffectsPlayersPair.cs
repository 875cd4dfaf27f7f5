/*
 * Displays one substitution as an outgoing and an incoming player item animated by an Animator.
 * Create instantiates a caller-supplied prefab under a parent and caches the Animator. SetPlayers
 * looks both players up by inventory ID in the user's or the selected opponent's roster, builds a
 * PlayerItem in each wrap, and then deactivates the object. PlayAnimation reactivates it and runs
 * a coroutine that plays a state from its start while applying the playback speed every frame.
 * Callers poll the public IsFinishedAnimation, which reads the state name recorded by that
 * coroutine.
 */
using UnityEngine;
using Torravan;
using FOX3api;
using System.Collections;

namespace JuegoMatch
{
    namespace MatchSummary
    {
        public class SubstitutionEffectsPlayersPair : MonoBehaviour
        {
            /// <summary>
            /// The private IsFinishedAnimation only reports completion when the Animator's current
            /// state name equals the name passed in, so these strings have to match state names in
            /// the prefab's controller.
            /// </summary>
            public const string StateNamePlayerOpen = "PlayerOpen";
            public const string StateNamePlayerChange = "PlayerChange";

            /// <summary>
            /// 交代元のプレイヤーアイテムが入っているパネル.
            /// </summary>
            [SerializeField]
            private UIPanel m_OutPlayer;

            /// <summary>
            /// m_OutPlayer.<see cref="UIPanel"/>の子オブジェクトにいれておくUI.
            /// <para>みんな大好き位置調整用親子関係.</para>
            /// </summary>
            [SerializeField]
            private Transform m_OutPlayerWrap;

            /// <summary>
            /// 交代先のプレイヤーアイテムが入っているパネル.
            /// </summary>
            [SerializeField]
            private UIPanel m_InPlayer;

            /// <summary>
            /// m_InPlayer.<see cref="UIPanel"/>の子オブジェクトにいれておくUI.
            /// <para>みんな大好き位置調整用親子関係.</para>
            /// </summary>
            [SerializeField]
            private Transform m_InPlayerWrap;

            /// <summary>
            /// 再生するアニメーター.
            /// </summary>
            private Animator m_Animator;

            /// <summary>
            /// 再生されているアニメーションのステート名(アニメーションクリップ名).
            /// </summary>
            private string m_PlayingStateName;

            /// <summary>
            /// 交代元プレイヤーアイテム.
            /// </summary>
            private PlayerItem m_OutPlayerItem;

            /// <summary>
            /// 交代先プレイヤーアイテム.
            /// </summary>
            private PlayerItem m_InPlayerItem;

            public static SubstitutionEffectsPlayersPair Create(GameObject parent, GameObject prefab)
            {
                var go = NGUITools.AddChild(parent, prefab);
                // The prefab must carry this component; otherwise GetComponent returns null and
                // the Init call throws.
                var effect = go.GetComponent<SubstitutionEffectsPlayersPair>();
                effect.Init();

                return effect;
            }

            /// <summary>
            /// 初期化処理.
            /// </summary>
            private void Init()
            {
                var tran = transform;
                // The Animator is looked up only here, so PlayAnimation and IsFinishedAnimation
                // need Create to have run first.
                m_Animator = tran.GetComponent<Animator>();
            }

            /// <summary>
            /// コンポーネントのセット.
            /// </summary>
            private void Reset()
            {
                var tran = transform;
                // Editor-time wiring that expects children OutPlayer and InPlayer, each with a
                // PlayerItemWrap child holding the item.
                m_OutPlayer = tran.FindChild("OutPlayer").GetComponent<UIPanel>();
                m_OutPlayerWrap = m_OutPlayer.transform.FindChild("PlayerItemWrap").GetComponent<Transform>();
                m_InPlayer = tran.FindChild("InPlayer").GetComponent<UIPanel>();
                m_InPlayerWrap = m_InPlayer.transform.FindChild("PlayerItemWrap").GetComponent<Transform>();
            }

            /// <summary>
            /// テロップに表示するプレイヤーをセットする.
            /// </summary>
            /// <param name="side">Side.</param>
            /// <param name="inPlayerInvId">In player inventory identifier.</param>
            /// <param name="outPlayerInvId">Out player inventory identifier.</param>
            public void SetPlayers(MatchDef.TeamSide side, int inPlayerInvId, int outPlayerInvId)
            {
                // 取得.
                var players = ((side == MatchDef.TeamSide.Player) ? GameWork.instance.FoxUser.players : MatchProxy.instance.GetSelectOpponent().players);
                // Both IDs are looked up in the same roster: the user's players for
                // TeamSide.Player, the selected opponent's for any other side.
                var inPlayer = PlayerAPIUtility.GetUsersPlayer(players, inPlayerInvId);
                var outPlayer = PlayerAPIUtility.GetUsersPlayer(players, outPlayerInvId);

                // セットしていく.
                m_InPlayerItem = PlayerItem.Create(m_InPlayerWrap.gameObject, inPlayer);
                // Both items get TapMode.NONE.
                m_InPlayerItem.SetTapMode(PlayerListWindow.TapMode.NONE);
                m_OutPlayerItem = PlayerItem.Create(m_OutPlayerWrap.gameObject, outPlayer);
                m_OutPlayerItem.SetTapMode(PlayerListWindow.TapMode.NONE);

                // 使うときにActiveにするためfalse設定.
                gameObject.SetActive(false);
            }

            /// <summary>
            /// アニメーションを再生します.
            /// </summary>
            /// <param name="stateName">再生ステート名.</param>
            public void PlayAnimation(string stateName)
            {
                // SetPlayers left the object inactive, and Unity refuses to start a coroutine on
                // an inactive object, so it is activated before StartCoroutine.
                gameObject.SetActive(true);
                StartCoroutine(PlayAnimation(m_Animator, stateName));
            }

            /// <summary>
            /// アニメーションを再生します.
            /// </summary>
            /// <param name="animator">Animator.</param>
            /// <param name="stateName">再生ステート名.</param>
            /// <returns>The animation.</returns>
            private IEnumerator PlayAnimation(Animator animator, string stateName)
            {
                // Rebind reinitializes the Animator, so a replay starts from the default pose
                // instead of the pose where the previous state ended.
                animator.Rebind();
                // Recorded before Play so that the public IsFinishedAnimation polls this state.
                m_PlayingStateName = stateName;
                ChangeAnimatorSpeed(animator);
                animator.Play(stateName, 0, 0.0f);

                // Speed is re-applied after every frame, so a playback speed change takes effect
                // mid-animation.
                while (IsFinishedAnimation(animator, stateName) == false)
                {
                    yield return new WaitForEndOfFrame();
                    ChangeAnimatorSpeed(animator);
                }
            }

            /// <summary>
            /// アニメーションが終了したか.
            /// </summary>
            /// <returns><c>true</c>, if finished animation, <c>false</c> otherwise.</returns>
            /// <param name="animator">Animator.</param>
            /// <param name="stateName">State name.</param>
            private bool IsFinishedAnimation(Animator animator, string stateName)
            {
                var current = animator.GetCurrentAnimatorStateInfo(0);

                // 今の状態が再生すべき状態で正規化時間が1.0以上であればアニメーション終了.
                return (1.0f <= current.normalizedTime) && current.IsName(stateName);
            }

            /// <summary>
            /// アニメーションが終了したか.
            /// </summary>
            /// <returns><c>true</c>, if finished animation was ised, <c>false</c> otherwise.</returns>
            public bool IsFinishedAnimation()
            {
                // Null until PlayAnimation has run, so an effect that was never played counts as
                // finished and a caller waiting on it is not held up.
                if (null == m_PlayingStateName)
                {
                    return true;
                }

                return IsFinishedAnimation(m_Animator, m_PlayingStateName);
            }

            /// <summary>
            /// アニメーターの進行速度を変更.
            /// </summary>
            private void ChangeAnimatorSpeed(Animator animator)
            {
                var sceneManager = SingletonMono<JuegoSceneManager>.instance;
                float scaleSpeed = sceneManager.speedPlayback;
                // At speed 2 the state runs twice as fast; at 0 it stops advancing and the
                // coroutine keeps waiting.
                animator.speed = scaleSpeed;
            }

            /// <summary>
            /// 入替時に描画の深度を変更する. 
            /// </summary>
            private void ChangeDepth()
            {
                // Swaps the two panels' depths, e.g. in 3 and out 5 become in 5 and out 3, which
                // changes which panel NGUI draws on top.
                int inDepth = m_InPlayer.depth;
                int outDepth = m_OutPlayer.depth;

                m_InPlayer.depth = outDepth;
                m_OutPlayer.depth = inDepth;
            }
        }
    }
}
