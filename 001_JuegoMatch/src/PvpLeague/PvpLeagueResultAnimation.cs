/*
 * Builds and plays the full-screen win or lose result animation for a PvP league tournament.
 * Create instantiates the bundled prefab under a parent, and one of the two Play methods then
 * fills the labels, the result image and the point texts before starting the matching Animator
 * state from its first frame. The callback passed to a Play method is stored, and NaviEventTrigger
 * later runs it. Hide destroys the whole object, so each instance serves a single showing.
 */
using FOX3api;
using UnityEngine;
using Torravan;

namespace PvpLeague
{
    /// <summary>
    /// PvP大会のリザルトアニメ
    /// </summary>
    public class PvpLeagueResultAnimation : MonoBehaviour
    {
        /// <summary>
        /// Animator state names passed to Animator.Play. They must match state names in the
        /// prefab's controller, or nothing plays.
        /// </summary>
        private const string VictoryAnimation = "LeagueResult_Victory";
        private const string LoseAnimation = "LeagueResult_Lose";

        [SerializeField]
        private Animator m_Animator;

        [Header("ラベル")]
        [SerializeField]
        private UILabel m_LeagueName;
        [SerializeField]
        private UILabel m_SeasonName;
        [SerializeField]
        private UILabel m_DivisionName;
        [SerializeField]
        private UILabel m_Day;
        [SerializeField]
        private UILabel m_TournamentName;
        [SerializeField]
        private UITexture m_ImageTexture;

        [Header("ポイント")]
        [SerializeField]
        private UILabel m_PointTitle;
        [SerializeField]
        private UILabel m_RankingPoint;
        [SerializeField]
        private UILabel m_TotalPoint;

        /// <summary>
        /// Set by PlayAnimation and run by NaviEventTrigger. It stays null until a Play method has
        /// been called.
        /// </summary>
        private System.Action m_OnNaviEventTriggerCallback;

        /////////////////////////////////////////////////////////////////////////
        //
        // 生成・破棄
        //

        /// <summary>
        /// 生成
        /// </summary>
        /// <returns>生成したインスタンス</returns>
        public static PvpLeagueResultAnimation Create(GameObject parent)
        {
            // The prefab is loaded from the bundle on every Create call, so each call makes a new,
            // separate instance.
            var prefab = BundleResource.Load<GameObject>(
                "AnimationData/PvpLeague/LeagueResult.prefab");
            var go = NGUITools.AddChild(parent, prefab);
            var component = go.GetComponent<PvpLeagueResultAnimation>();
            // NGUITools.AddChild resets the child's local position, so the prefab's authored
            // offset is copied back here.
            component.transform.localPosition = prefab.transform.localPosition;
            component.Init();
            return component;
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset. It fills the
        /// serialized fields by child name, so renaming a child in the prefab makes FindChild
        /// return null and these lines fail.
        /// </summary>
        private void Reset()
        {
            var t = transform;
            m_Animator = t.GetComponent<Animator>();

            var labels = t.FindChild("Labels");
            m_LeagueName = labels.FindChild("LeagueName").GetComponent<UILabel>();
            m_SeasonName = labels.FindChild("SeasonName").GetComponent<UILabel>();
            m_DivisionName = labels.FindChild("DivisionName").GetComponent<UILabel>();
            m_Day = labels.FindChild("Day").GetComponent<UILabel>();
            m_TournamentName = labels.FindChild("TournamentName").GetComponent<UILabel>();
            m_ImageTexture = t.FindChild("Image").GetComponent<UITexture>();

            var point = t.FindChild("PointWindow");
            var wrap = point.FindChild("TextWrap");
            m_PointTitle = wrap.FindChild("Text_TournamentPointTitle").GetComponent<UILabel>();
            m_RankingPoint = wrap.FindChild("Label_RankPoint").GetComponent<UILabel>();
            m_TotalPoint = wrap.FindChild("Label_TotalGetPoint").GetComponent<UILabel>();
        }

        private void Init()
        {
        }

        /////////////////////////////////////////////////////////////////////////
        //
        // アニメ制御
        //

        /// <summary>
        /// 勝利アニメを再生
        /// </summary>
        /// <param name="leagueName">リーグ名</param>
        /// <param name="seasonName">シーズン名</param>
        /// <param name="divisionName">ディビジョン名</param>
        /// <param name="day">日付</param>
        /// <param name="tournamentName">大会名</param>
        /// <param name="rankPoint">ランクポイント</param>
        /// <param name="totalPoint">合計ポイント</param>
        /// <param name="naviEventTriggerCallback">ナビイベント発生時の処理</param>
        public void PlayVictoryAnimation(
            string leagueName, string seasonName, string divisionName, int day,
            string tournamentName,
            int rankPoint, int totalPoint,
            System.Action naviEventTriggerCallback)
        {
            // The texts and image are set before the Animator starts, so the first animated frame
            // already shows the right data.
            SetTournamentData(leagueName, seasonName, divisionName, day, tournamentName);
            SetImage("Init/SingleFiles/PvpLeagueResultImage/Victory_1.png");
            SetPointData(tournamentName, rankPoint, totalPoint);
            PlayAnimation(VictoryAnimation, naviEventTriggerCallback);
        }

        /// <summary>
        /// 敗北アニメを再生
        /// </summary>
        /// <param name="leagueName">リーグ名</param>
        /// <param name="seasonName">シーズン名</param>
        /// <param name="divisionName">ディビジョン名</param>
        /// <param name="day">日付</param>
        /// <param name="tournamentName">大会名</param>
        /// <param name="rankPoint">ランクポイント</param>
        /// <param name="totalPoint">合計ポイント</param>
        /// <param name="naviEventTriggerCallback">ナビイベント発生時の処理</param>
        public void PlayLoseAnimation(
            string leagueName, string seasonName, string divisionName, int day,
            string tournamentName,
            int rankPoint, int totalPoint,
            System.Action naviEventTriggerCallback)
        {
            SetTournamentData(leagueName, seasonName, divisionName, day, tournamentName);
            SetImage("Init/SingleFiles/PvpLeagueResultImage/Lose_1.png");
            SetPointData(tournamentName, rankPoint, totalPoint);
            PlayAnimation(LoseAnimation, naviEventTriggerCallback);
        }

        /// <summary>
        /// 演出の画像を差し替え
        /// </summary>
        /// <param name="path">画像パス</param>
        private void SetImage(string path)
        {
            // Replaces the texture each time a Play method runs, so one instance can switch
            // between the win and lose images.
            m_ImageTexture.mainTexture = BundleResource.Load<Texture2D>(path);
        }

        /// <summary>
        /// 大会データを設定
        /// </summary>
        /// <param name="leagueName">リーグ名</param>
        /// <param name="seasonName">シーズン名</param>
        /// <param name="divisionName">ディビジョン名</param>
        /// <param name="day">日付</param>
        /// <param name="tournamentName">大会名</param>
        private void SetTournamentData(
            string leagueName,
            string seasonName,
            string divisionName,
            int day,
            string tournamentName)
        {
            m_LeagueName.text = leagueName;
            m_SeasonName.text = seasonName;
            m_DivisionName.text = divisionName;
            // The day is shown with a fixed prefix, for example day 5 becomes "DAY5".
            m_Day.text = "DAY" + day.ToString();
            m_TournamentName.text = tournamentName;
        }

        /// <summary>
        /// わくドキPt詳細を設定
        /// </summary>
        /// <param name="tournamentName">大会名</param>
        /// <param name="rankPoint">獲得ランクポイント</param>
        /// <param name="totalPoint">獲得わくドキポイント</param>
        private void SetPointData(string tournamentName, int rankPoint, int totalPoint)
        {
            var key = "PvP.TournamentPointTitle";
            // The tournament name is passed to the localized title format as its argument, so the
            // title changes with the tournament.
            m_PointTitle.text = SingletonMono<LocalizationProxy>.instance.GetKey(key, tournamentName);
            m_RankingPoint.text = PvpLeagueProxy.ToPointString(rankPoint);
            m_TotalPoint.text = PvpLeagueProxy.ToPointString(totalPoint);
        }

        /// <summary>
        /// アニメーション再生
        /// </summary>
        /// <param name="stateName">ステート名</param>
        /// <param name="naviEventTriggerCallback">ナビイベント発生時の処理</param>
        private void PlayAnimation(string stateName, System.Action naviEventTriggerCallback)
        {
            // The callback is stored before Play starts, so any event fired during the animation
            // sees the new callback.
            m_OnNaviEventTriggerCallback = naviEventTriggerCallback;
            // Plays the state on layer 0 from normalized time 0, so calling it again restarts the
            // animation from the beginning.
            m_Animator.Play(stateName, 0, 0);
        }

        /// <summary>
        /// Hide
        /// </summary>
        public void Hide()
        {
            // Destroys the entire result object rather than hiding it, so the instance must not be
            // used after this call.
            Destroy(gameObject);
        }

        /// <summary>
        /// ナビイベント発生時の処理
        /// </summary>
        private void NaviEventTrigger()
        {
            // The callback is not cleared after it runs. It stays in place until the next
            // PlayAnimation call replaces it.
            if (m_OnNaviEventTriggerCallback != null)
            {
                m_OnNaviEventTriggerCallback();
            }
        }
    }
}
