/*
 * Fills one opponent plate in an adventure team list from an Options record: opponent name,
 * rating, division name, localized stamina cost, frame colour and manager icon. A cleared stage
 * shows the clear marker and the clear picture for the current language. The mini achievement
 * slots mirror the stage's achievement list. The team info button opens a web view dialog on the
 * opponent club's page, built from the adventure proxy's URL template.
 */
using UnityEngine;
using Language = FoxLocalization.Language;

public class WidgetAdventureTeamSelectPlate : MonoBehaviour
{
	[SerializeField]
	private UIWidget iconWidget;

	[SerializeField]
	private UILabel teamNameLabel;

	[SerializeField]
	private UILabel teamRatingLabel;

	[SerializeField]
	private UILabel matchStaminaLabel;

    [SerializeField]
    private GameObject clearObj;

    // 各種実績を表示するためのオブジェクト.
    [SerializeField]
    private GameObject[] achievementObjs;

    [SerializeField]
    private UIWidget frameWidget;

    // TutorialStep:_134
    [SerializeField]
    public UIWidget tutorialRewardHighlightArea;

    // TutorialStep:_135
    [SerializeField]
    public UIWidget tutorialMatchHighlightArea;

    // クリアピックアップ画像々
    [SerializeField]
    private GameObject clearPic_eng;
    [SerializeField]
    private GameObject clearPic_jpn;
    [SerializeField]
    private GameObject clearPic_th;
    [SerializeField]
    private GameObject clearPic_zh_hant;

    // 辿一覧用
    [SerializeField]
    private UILabel divisionNameLabel;
    [SerializeField]
    private GameObject teamInfoButton;

    public GameObject achievementButtonObj;// 実績タブ
    public GameObject matchButtonObj; // 対戦タブ

    /// <summary>
    /// Holds the last options passed to Setup; OnPressTeamInfoButton reads the club id from here.
    /// </summary>
    public Options options;

	public class Options
	{
		public int index;

        public bool selected = false;

        public FOX3api.AdventureStage stage;

        public FOX3api.RewardsGroup division;
	}

	/// <summary>
	/// Expects options.stage and its opponent to be non-null.
	/// </summary>
	public void Setup(Options options)
	{
		this.options = options;

        this.teamNameLabel.text = options.stage.opponent.name;
        this.teamRatingLabel.text = options.stage.opponent.teamRating.ToString();

        // 辿の一覧表示情報.
        this.divisionNameLabel.text = Torravan.SingletonMono<AdventureProxy>.instance.GetDivisionName(options.division);

        // スタミナ消費量
        this.matchStaminaLabel.text = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey("Match.Quest.League.RecoveryItemNum", options.stage.requiredStamina.ToString());
        
        // clearObj follows the cleared flag on every call, including for uncleared stages.
        this.clearObj.SetActive(options.stage.cleared);

        // Picture selection runs only for cleared stages; otherwise the four pictures keep their
        // current active state.
        if (options.stage.cleared)
        {
            // クリアしているので色々判定
            GameObject target = null;
            var lang = Torravan.SingletonMono<LocalizationProxy>.instance.CurrentLanguage;
            switch (lang)
            {
                case Language.eng: target = this.clearPic_eng; break;
                case Language.zh_hant: target = this.clearPic_zh_hant; break;
                case Language.th: target = this.clearPic_th; break;
                case Language.jpn: target = this.clearPic_jpn; break;
                // Languages without their own picture fall back to the English one.
                default: target = this.clearPic_eng; break;
            }
            // 対象以外を非表示化.
            GameObject[] objs = { this.clearPic_eng, this.clearPic_jpn, this.clearPic_th, this.clearPic_zh_hant };
            // Exactly the matched picture is activated, and the other three are deactivated.
            for (var i = 0; i < objs.Length; i++)
            {
                if (objs[i] == target)
                {
                    objs[i].SetActive(true);
                }
                else
                {
                    objs[i].SetActive(false);
                }
            }
        }

        // The colour comes from the proxy's current difficulty, not from options.
        this.frameWidget.color = Torravan.SingletonMono<AdventureProxy>.instance.GetNowDifficultyColor();

        // アイコン描画.
        var iconOptions = new KadaiManagerItem.Options();
        iconOptions.configKadaiManager = Torravan.SingletonMono<KadaiProxy>.instance.GetConfigKadaiManagerById(options.stage.opponent.managerId);
        // A manager id with no config leaves the icon area empty.
        if (iconOptions.configKadaiManager != null)
        {
            iconOptions.faceType = KadaiManagerItem.FaceType.Normal;
            iconOptions.sizeType = KadaiManagerItem.SizeType.Small;
            iconOptions.scale = Vector2.one;
            iconOptions.depth = iconWidget.depth;

            KadaiManagerItem.Create(this.iconWidget.gameObject, iconOptions);
        }

        // 各種実績.
        if (options.stage.achievements == null)
        {
            this.AllOffMiniAchievement();
        }
        else
        {
            // Slots fill from the front. With 2 achievements and 3 slots, slots 0 and 1 are shown
            // and slot 2 is hidden; achievements beyond the slot count are not shown.
            int achievementsCount = options.stage.achievements.Count;
            for (int i = 0; i < this.achievementObjs.Length; i++)
            {
                if (i < achievementsCount)
                {
                    // 適切に非表示表示.
                    this.achievementObjs[i].SetActive(true);
                    // クリアしているか
                    this.SetMiniAchievement(i, options.stage.achievements[i].cleared);
                }
                else
                {
                    // 非表示にしてしまう
                    this.achievementObjs[i].SetActive(false);
                }
            }
        }

        // "チーム情報"押下でチーム情報表示.
        Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>(this.teamInfoButton, OnPressTeamInfoButton);
    }

    /// <summary>
    /// 各種実績(小)をすべて非表示に.
    /// </summary>
    private void AllOffMiniAchievement()
    {
        for (int i = 0; i < this.achievementObjs.Length; i++)
        {
            this.achievementObjs[i].SetActive(false);
        }
    }

    /// <summary>
    /// 該当のアチーブメント(小)に達成表示.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="clear"></param>
    private void SetMiniAchievement(int index, bool clear)
    {
        // Each slot needs Icon01 and Icon02 children: Icon01 is shown for a cleared achievement
        // and Icon02 otherwise.
        Transform icon1 = this.achievementObjs[index].transform.FindChild("Icon01");
        Transform icon2 = this.achievementObjs[index].transform.FindChild("Icon02");

        if (clear)
        {
            icon1.gameObject.SetActive(true);
            icon2.gameObject.SetActive(false);
        }
        else
        {
            icon1.gameObject.SetActive(false);
            icon2.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// チーム情報ボタン(T3-004)押下時呼び出し.
    /// </summary>
    /// <param name="param"></param>
    private void OnPressTeamInfoButton(object param)
    {
        LocalizationProxy localizer = Torravan.SingletonMono<LocalizationProxy>.instance;

        InfoWebViewDialog.InitParam initParam = InfoWebViewDialog.InitParam.Create(InfoWebViewDialog.InitParam.defaultSize,
            localizer.GetKey("InfoWebView.LeagueInfo.Title"),
            localizer.GetKey("Common.Close"),
            _param =>
            {
                // The close action closes whichever dialog is current, if any.
                if (DialogBase.currentDialog != null)
                {
                    DialogBase.currentDialog.Close();
                }
            }, 
            string.Format(Torravan.SingletonMono<AdventureProxy>.instance.NowGetAdventureLeagueStatus.adventureClubUrl, options.stage.opponent.clubId), true, "Normal");

        // The opponent's club id fills placeholder {0} of the proxy's club URL template, and the
        // dialog is created under the current scene's object.
        InfoWebViewDialog.Create(Torravan.SingletonMono<Torravan.SceneManager>.instance.GetNowSceneGameObject(), initParam);
    }
}
