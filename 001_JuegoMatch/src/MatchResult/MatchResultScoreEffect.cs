/*
 * Plays the score result animation through an Animator on a prefab loaded from the bundle. Create
 * instantiates that prefab under a parent. Init maps the result type to a normal state name and a
 * skip state name. Only Win and PkWin assign names. For Draw, Lose, PkDraw, PkLose and any other
 * value both names stay null, so PlayAnimation and SkipAnimation do nothing.
 */
namespace MatchResult
{
    using UnityEngine;

    public class MatchResultScoreEffect : MonoBehaviour
    {
        private const string WinAnimation = "ResultEffect_Win";

        private const string WinSkipAnimation = "ResultEffect_Win_Skip";

        private const string WinPKAnimation = "ResultEffect_PK_Win";

        private const string WinPKSkipAnimation = "ResultEffect_PK_Win_Skip";

        [SerializeField]
        private Animator m_Animator;

        /// <summary>
        /// These names are null until SetAnimationStateName assigns them, and null means "play
        /// nothing".
        /// </summary>
        private string m_NormalStateName;

        private string m_SkipStateName;

        public static MatchResultScoreEffect Create(GameObject parent, MatchResultScore.ScoreResultType resultType)
        {
            var prefab = Torravan.BundleResource.Load<GameObject>("Init/AnimationData/ResultEffect/MatchResultScoreEffect.prefab");
            var gameObj = NGUITools.AddChild(parent, prefab);
            var component = gameObj.GetComponent<MatchResultScoreEffect>();
            component.Init(resultType);
            return component;
        }

        private void Init(MatchResultScore.ScoreResultType resultType)
        {
            this.SetAnimationStateName(resultType);
        }

        /// <summary>
        /// Reset is a Unity editor callback that runs when the component is added or reset. It
        /// fills m_Animator from the child named EffectAnimator, and at runtime the serialized
        /// reference is used.
        /// </summary>
        private void Reset()
        {
            var myTransform = this.transform;
            this.m_Animator = myTransform.FindChild("EffectAnimator").GetComponent<Animator>();
        }

        public void PlayAnimation()
        {
            this.PlayAnimation(this.m_NormalStateName);
        }

        /// <summary>
        /// Skipping plays a separate state instead of seeking the normal one.
        /// </summary>
        public void SkipAnimation()
        {
            this.PlayAnimation(this.m_SkipStateName);
        }

        /// <summary>
        /// Playing on layer 0 at normalized time 0 restarts the state from its beginning, even if
        /// it is already playing.
        /// </summary>
        private void PlayAnimation(string stateName)
        {
            if (stateName == null)
            {
                return;
            }

            this.m_Animator.Play(stateName, 0, 0);
        }

        private void SetAnimationStateName(MatchResultScore.ScoreResultType resultType)
        {
            switch (resultType)
            {
                case MatchResultScore.ScoreResultType.Win:
                    this.m_NormalStateName = WinAnimation;
                    this.m_SkipStateName = WinSkipAnimation;

                    break;

                case MatchResultScore.ScoreResultType.Draw:

                    break;

                case MatchResultScore.ScoreResultType.Lose:

                    break;

                case MatchResultScore.ScoreResultType.PkWin:
                    this.m_NormalStateName = WinPKAnimation;
                    this.m_SkipStateName = WinPKSkipAnimation;

                    break;

                case MatchResultScore.ScoreResultType.PkDraw:

                    break;

                case MatchResultScore.ScoreResultType.PkLose:

                    break;

                default:
                    break;
            }
        }
    }
}
