/*
 * Builds the league-match point breakdown panel from a match result and plays its reveal
 * animation. WidgetLeagueRankMatchPointDetail.Init writes each category row through
 * PointDetailSubPoint, where the point is score times coefficient. It fills up to three hat-trick
 * player rows, colours rows by whether they earned anything, and hides the panel. PlayAnimation
 * then shows the panel and asks PointDetailAnimation for an Animator state chosen by the clamped
 * hat-trick count, so Init must run first. PointDetailAnimation polls the animator in Update and
 * fires its callback once the state reaches normalized time 1. A mouse-button release during the
 * animation switches once to the matching skip state.
 */
using UnityEngine;
using Torravan;
using FOX3api;

namespace MatchResult
{
    public class PointDetailAnimation : MonoBehaviour
    {
        /// <summary>
        /// Animator state names. The two-digit suffix is the number of hat-trick players (0–3) that
        /// ToAnimationName selects on.
        /// </summary>
        private const string Open00Animation = "Open00";
        private const string Open01Animation = "Open01";
        private const string Open02Animation = "Open02";
        private const string Open03Animation = "Open03";
        private const string Skip00Animation = "Skip00";
        private const string Skip01Animation = "Skip01";
        private const string Skip02Animation = "Skip02";
        private const string Skip03Animation = "Skip03";

        /// <summary>
        /// Update only polls the animator in OpenAnimation or SkipAnimation. Init (nothing started)
        /// and Finish (callback already fired) are idle.
        /// </summary>
        private enum Step
        {
            Init,
            OpenAnimation,
            SkipAnimation,
            Finish,
        }


        [SerializeField]
        private Animator m_Animator;


        /// <summary>
        /// Kept so Update checks the same state that PlayAnimation started, because the name varies
        /// with the hat-trick count.
        /// </summary>
        private string m_PlayingStateName;
        /// <summary>
        /// Replaced on every play request and fired at most once, when the playing state finishes.
        /// </summary>
        private System.Action m_OnCompleteCallback;
        private Step m_Step;


        // Reset to default values.
        private void Reset()
        {
            // Reset is the Unity editor hook for adding or resetting the component. It wires the
            // Animator on this same GameObject.
            var accessor = base.transform;
            m_Animator = accessor.GetComponent<Animator>();
        }


        // 通常再生.
        public void PlayAnimation(int hatTrickPlayersCount, System.Action callback)
        {
            PlayAnimation(m_Animator, ToAnimationName(hatTrickPlayersCount, isSkip: false), Step.OpenAnimation, callback);
        }


        // スキップ再生.
        public void PlaySkipAnimation(int hatTrickPlayersCount, System.Action callback)
        {
            PlayAnimation(m_Animator, ToAnimationName(hatTrickPlayersCount, isSkip: true), Step.SkipAnimation, callback);
        }


        /// <summary>
        /// Maps a hat-trick count to a state name. Counts outside 0–3 fall back to the 00 pair, so
        /// -1 gives Open00 or Skip00. The widget clamps its count to 3, so 3 or more always reaches
        /// the 03 states.
        /// </summary>
        private string ToAnimationName(int hatTrickPlayersCount, bool isSkip)
        {
            switch (hatTrickPlayersCount)
            {
            case 0:     return (isSkip ? Skip00Animation : Open00Animation);
            case 1:     return (isSkip ? Skip01Animation : Open01Animation);
            case 2:     return (isSkip ? Skip02Animation : Open02Animation);
            case 3:     return (isSkip ? Skip03Animation : Open03Animation);
            default:    return (isSkip ? Skip00Animation : Open00Animation);
            }
        }

        // アニメーション再生処理
        private void PlayAnimation(Animator animator, string stateName, Step step, System.Action callback)
        {
            // Overwrites the state name, step and callback of any animation already running. A
            // skip started during an open therefore drops the open's callback.
            m_PlayingStateName = stateName;
            m_Step = step;
            m_OnCompleteCallback = callback;
            // Plays on layer 0 from normalized time 0, so the state restarts from its first frame
            // even if it is already current.
            animator.Play(stateName, 0, 0f);
        }


        // アニメーションが終わったか.
        private bool IsFinishedAnimation(Animator animator, string stateName)
        {
            AnimatorStateInfo currentStateInfo = animator.GetCurrentAnimatorStateInfo(0);
            // normalizedTime counts completed loops, so 1 or more means at least one full pass.
            // The name check stops a different state that has already passed 1 from counting as
            // finished.
            return (1f <= currentStateInfo.normalizedTime && currentStateInfo.IsName(stateName));
        }


        // アニメーションが終わった直後に呼ばれる.
        private void OnFinishAnimation()
        {
            if (null != m_OnCompleteCallback)
            {
                m_OnCompleteCallback();
            }
        }


        // Update.
        private void Update()
        {
            switch (m_Step)
            {
            case Step.Init:
                break;
            case Step.OpenAnimation:
            case Step.SkipAnimation:
                if (IsFinishedAnimation(m_Animator, m_PlayingStateName))
                {
                    // Step is set to Finish before the callback runs, so the callback fires once
                    // and can start a new animation without its step being overwritten.
                    m_Step = Step.Finish;
                    OnFinishAnimation();
                }
                break;
            case Step.Finish:
                break;
            }
        }
    }


    /// <summary>
    /// One hat-trick row. It shows a player's display name and that player's rate.
    /// </summary>
    public class PointDetailHatTrickPlayer : MonoBehaviour
    {
        [SerializeField]
        private UILabel m_PlayerName;
        [SerializeField]
        private UILabel m_PlayerRate;


        // Reset to default values.
        private void Reset()
        {
            var accessor = base.transform;
            // Expects child objects named exactly "PlayerName" and "PlayerRate", each carrying a
            // UILabel.
            m_PlayerName       = accessor.FindChild("PlayerName")       .GetComponent<UILabel>();
            m_PlayerRate       = accessor.FindChild("PlayerRate")       .GetComponent<UILabel>();
        }


        // 設定.
        public void SetPlayer(int inventoryId, int rate)
        {
            // Two lookups: the inventory id gives the local player record, and that record's id is
            // used as a config id to fetch the entry whose name is shown.
            var player = SingletonMono<PlayerProxy>.instance.GetLocalPlayer(inventoryId);
            var config = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id);
            m_PlayerName.text = config.name;
            m_PlayerRate.text = rate.ToString();
        }
    }


    /// <summary>
    /// One category row. It has a category label, an optional score label and a point label, and
    /// all of them can be recoloured together.
    /// </summary>
    public class PointDetailSubPoint : MonoBehaviour
    {
        [SerializeField]
        private UILabel m_Category;
        [Header("スコア(無い場合もある)")]
        [SerializeField]
        private UILabel m_Score;
        [Header("ポイント")]
        [SerializeField]
        private UILabel m_Point;


        // Reset to default values.
        private void Reset()
        {
            var accessor = base.transform;
            m_Category = accessor.FindChild("Category")    .GetComponent<UILabel>();
            // Score and Point are optional children and stay unassigned when missing. SetColor
            // checks for that. SetScoreAndPoint writes m_Score unchecked, so rows without a Score
            // child must use SetPoint only.
            var score = accessor.FindChild("Score");
            if (null != score)
            {
                m_Score    = score.GetComponent<UILabel>();
            }
            var point = accessor.FindChild("Point");
            if (null != point)
            {
                m_Point    = point.GetComponent<UILabel>();
            }
        }


        // ポイントを設定する.負数なら減点.
        public void SetPoint(int point)
        {
            // The sign and format of the text come from PvpLeagueProxy.ToPointString. Every point
            // written to a row passes through here.
            m_Point.text = PvpLeagueProxy.ToPointString(point);
        }


        // ポイントを計算して設定する.負数なら減点.
        public void SetPoint(int score, int coeff)
        {
            // The point is the plain product. For example, score 3 with coefficient 10 shows 30,
            // and score 2 with coefficient -5 shows -10.
            SetPoint(score * coeff);
        }


        // スコアとポイントを設定する.負数なら減点.
        public void SetScoreAndPoint(int score, int coeff)
        {
            // The raw score goes to the score label and the multiplied value to the point label.
            m_Score.text = score.ToString();
            SetPoint(score, coeff);
        }


        public void SetColor(Color color)
        {
            // The category label is always recoloured. The optional labels are recoloured only
            // when present.
            m_Category.color = color;
            if (null != m_Score)
            {
                m_Score.color = color;
            }
            if (null != m_Point)
            {
                m_Point.color = color;
            }
        }
    }


    /// <summary>
    /// Fills the category rows from PvpEndMatchOutDto.earnedPointDetails, keeps the panel hidden
    /// until PlayAnimation, and lets a click skip the reveal.
    /// </summary>
    public class WidgetLeagueRankMatchPointDetail : MonoBehaviour
    {
        private enum Step
        {
            Init,
            Animation,
            Finish,
        }


        /// <summary>
        /// Matches the number of player rows Reset builds and the highest animation variant
        /// (Open03/Skip03).
        /// </summary>
        private const int HatTrickPlayersMaxCount = 3;



        [SerializeField]
        private PointDetailSubPoint m_OpponentTeamRatingPoint;
        [SerializeField]
        private PointDetailSubPoint m_ScorePoint;
        [SerializeField]
        private PointDetailSubPoint m_AbilityInvokeCountPoint;
        [SerializeField]
        private PointDetailSubPoint m_BallPossessionRatePoint;
        [SerializeField]
        private PointDetailSubPoint m_HatTrickCountPoint;
        /// <summary>
        /// Reset sizes this to HatTrickPlayersMaxCount, but the inspector can change it. Init only
        /// writes indices below Length.
        /// </summary>
        [SerializeField]
        private PointDetailHatTrickPlayer[] m_HatTrickPlayers;
        [SerializeField]
        private PointDetailSubPoint m_GiantKillingBonusPoint;
        [SerializeField]
        private PointDetailSubPoint m_SubTotalPoint;
        /// <summary>
        /// Default colours from Reset: grey for a row with no points, white for hat-tricks present,
        /// yellow for a giant-killing bonus.
        /// </summary>
        [SerializeField]
        private Color m_PointNoneColor;
        [SerializeField]
        private Color m_HatTrickExistsColor;
        [SerializeField]
        private Color m_GiantKillingExistsColor;
        [SerializeField]
        private PointDetailAnimation m_PointDetailAnimation;


        private Step m_Step;
        /// <summary>
        /// Clamped hat-trick count from Init. It picks which Open/Skip state pair
        /// PointDetailAnimation plays.
        /// </summary>
        private int m_HatTrickPlayersCount;
        /// <summary>
        /// Latches on the first click so later clicks during Step.Animation do not restart the Skip
        /// state.
        /// </summary>
        private bool m_IsSkipping = false;


        // Reset to default values.
        private void Reset()
        {
            var accessor = base.transform;
            // Expected hierarchy: PointDetail/Category/Bar01–Bar06, Bar05/Players/Player1–Player3,
            // and PointDetail/Total, with the PointDetailAnimation on PointDetail.
            var pointDetail = accessor.FindChild("PointDetail");

            var category = pointDetail.FindChild("Category");
            m_OpponentTeamRatingPoint   = category.FindChild("Bar01").GetComponent<PointDetailSubPoint>();
            m_ScorePoint                = category.FindChild("Bar02").GetComponent<PointDetailSubPoint>();
            m_AbilityInvokeCountPoint   = category.FindChild("Bar03").GetComponent<PointDetailSubPoint>();
            m_BallPossessionRatePoint   = category.FindChild("Bar04").GetComponent<PointDetailSubPoint>();
            m_HatTrickCountPoint        = category.FindChild("Bar05").GetComponent<PointDetailSubPoint>();
            m_HatTrickPlayers           = new PointDetailHatTrickPlayer[HatTrickPlayersMaxCount];
            var players = m_HatTrickCountPoint.transform.FindChild("Players");
            for (int i = 0, le = HatTrickPlayersMaxCount; i < le; ++i)
            {
                m_HatTrickPlayers[i] = players.FindChild("Player" + (i + 1)).GetComponent<PointDetailHatTrickPlayer>();
            }
            m_GiantKillingBonusPoint    = category.FindChild("Bar06").GetComponent<PointDetailSubPoint>();
            m_SubTotalPoint             = pointDetail.FindChild("Total").GetComponent<PointDetailSubPoint>();
            m_PointNoneColor            = new Color32(128, 128, 128, 255);
            m_HatTrickExistsColor       = new Color32(255, 255, 255, 255);
            m_GiantKillingExistsColor   = new Color32(255, 255, 0,   255);
            m_PointDetailAnimation      = pointDetail.GetComponent<PointDetailAnimation>();
        }


        // 初期化.
        public void Init(PvpEndMatchOutDto dto)
        {
            var details = dto.earnedPointDetails;

            // The opponent-rating row uses resultPoints as its multiplier; the other rows use
            // their own named coefficient.
            m_OpponentTeamRatingPoint.SetScoreAndPoint(details.opponentTeamRating, details.resultPoints);
            m_ScorePoint             .SetScoreAndPoint(details.score,              details.scoreCoeff);
            m_AbilityInvokeCountPoint.SetScoreAndPoint(details.abilityCount,       details.abilityCoeff);
            m_BallPossessionRatePoint.SetScoreAndPoint(details.possessionRate,     details.possessionCoeff);
            // A null list means no hat-tricks. The row's texts are then left untouched, and only
            // its colour is set below.
            if (null != details.hatTricksPlayerRating)
            {
                int hatTrickPoints = 0;
                // Every entry adds to the total, but only the first m_HatTrickPlayers.Length
                // entries get a row. For example, rates 2 and 3 with hatTrickCoeff 10 give score 5
                // and point 50.
                for (int i = 0, le = details.hatTricksPlayerRating.Count; i < le; ++i)
                {
                    var kvp = details.hatTricksPlayerRating[i];
                    int inventoryId  = kvp.left;
                    int hatTrickRate = kvp.right;

                    if (i < m_HatTrickPlayers.Length)
                    {
                        m_HatTrickPlayers[i].SetPlayer(inventoryId, hatTrickRate);
                    }
                    hatTrickPoints += hatTrickRate;
                }
                m_HatTrickCountPoint.SetScoreAndPoint(hatTrickPoints, details.hatTrickCoeff);
                m_HatTrickCountPoint.SetColor(m_HatTrickExistsColor);
            }
            // Capped at 3 for the animation choice. For example, four entries still play Open03.
            m_HatTrickPlayersCount = (null == details.hatTricksPlayerRating ? 0 : details.hatTricksPlayerRating.Count);
            if (HatTrickPlayersMaxCount < m_HatTrickPlayersCount)
            {
                m_HatTrickPlayersCount = HatTrickPlayersMaxCount;
            }
            // The final colour follows the clamped count. A non-null but empty list shows score 0
            // and point 0 and ends up grey.
            if (0 < m_HatTrickPlayersCount)
            {
                m_HatTrickCountPoint.SetColor(m_HatTrickExistsColor);
            }
            else
            {
                m_HatTrickCountPoint.SetColor(m_PointNoneColor);
            }


            // This row shows only a point, with no score, so it is safe for a prefab without a
            // Score child.
            m_GiantKillingBonusPoint.SetPoint(details.giantKillingBonus, details.giantKillingCoeff);
            // Highlighted only when the product is positive. For example, bonus 2 with coefficient
            // 50 gives 100 and turns yellow; a product of zero or below stays grey.
            bool isGiantKilling = (0 < details.giantKillingBonus * details.giantKillingCoeff);
            if (isGiantKilling)
            {
                m_GiantKillingBonusPoint.SetColor(m_GiantKillingExistsColor);
            }
            else
            {
                m_GiantKillingBonusPoint.SetColor(m_PointNoneColor);
            }


            // The subtotal is taken from the result data, not summed from the rows above.
            m_SubTotalPoint.SetPoint(details.subTotalEarnedPoints);


            // Hidden after filling. PlayAnimation reactivates the panel so the reveal starts from
            // a filled panel.
            gameObject.SetActive(false);
        }


        // アニメーション再生.
        public void PlayAnimation()
        {
            // Activating first lets this Update and the child animator run.
            gameObject.SetActive(true);

            m_Step = Step.Animation;
            // The widget leaves Step.Animation only through this callback or a skip.
            m_PointDetailAnimation.PlayAnimation(m_HatTrickPlayersCount, callback: () =>
            {
                m_Step = Step.Finish;
            });
        }


        // スキップ再生.
        private void PlaySkipAnimation()
        {
            // Passes no callback and marks Finish at once, so the widget does not wait for the
            // skip state to end. The open callback stored earlier is discarded by the overwrite.
            gameObject.SetActive(true);

            m_PointDetailAnimation.PlaySkipAnimation(m_HatTrickPlayersCount, null);
            m_Step = Step.Finish;
        }


        // Update.
        private void Update()
        {
            switch (m_Step)
            {
            case Step.Init:
                break;
            case Step.Animation:
                // GetMouseButtonUp(0) is true only on the frame the primary button is released.
                // Clicks before PlayAnimation or after Finish are ignored.
                if (!m_IsSkipping && Input.GetMouseButtonUp(0))
                {
                    m_IsSkipping = true;
                    PlaySkipAnimation();
                }
                break;
            case Step.Finish:
                break;
            }
        }
    }
}
