/*
 * Builds and maintains one road map entry panel. Setup stores the options and fills labels, icons,
 * unlock conditions and the banner, then marks the panel ready. Regular entries (index zero or
 * above) take their lock state from DivergenceProxy, while retry entries (negative index) are open
 * unless no retries remain. Update plays the unlock animation once FinishedFadeIn asks for it. For
 * entries with an index above zero, it also re-checks the time window each frame, switches the
 * button, lock overlay and condition text, and reports each change through changeLockCallback.
 */
using UnityEngine;
using Torravan;
using FOX3api;
using System.Collections.Generic;
/// <summary>
/// UI部品ウィジェット：ロードマップパネル.
/// </summary>
public class WidgetRoadMapPlate : MonoBehaviour
{
	/// <summary>
	/// 設定項目.
	/// </summary>
	public class Options
	{
		/// <summary>
		/// ID.
		/// </summary>
		public int id;
		
		/// <summary>
		/// インデックス : マッチ一覧の先頭を0として連続した値.
		/// </summary>
		public int index;

		/// <summary>
		/// Stage data whose stage, unlockConditions, utcTimeConditions and banner drive SetupPlage.
		/// </summary>
		public FOX3api.DivergenceMatchStageConfig	matchStageConfig;
		
		/// <summary>
		/// ボタン押下コールバック.
		/// </summary>
		public SimpleButtonBase.buttonCallBack	callbackFunc;
		
		/// <summary>
		/// 有効になる条件を満たした時のコールバック.
		/// </summary>
		public SimpleButtonBase.buttonCallBack	changeLockCallback;
		
		/// <summary>
		/// リクエスト後から有効になるかどうかの判定に使用する.
		/// モデル更新前のデータのままになる事への対応.
		/// </summary>
		public bool	nowUnlocked;
		
		/// <summary>
		/// 挑戦可能数.
		/// </summary>
		public int	retryRemain;
	}

	//==============================================================================
	// 定数定義
	//==============================================================================
	
	private const int MAX_COND_NUM = 2;

	//==============================================================================
	// 変数定義
	//==============================================================================
	
	[SerializeField]
	private UILabel		titleLabel;
	[SerializeField]
	private UILabel		subTitleLabel;
	[SerializeField]
	private UILabel		descriptionLabel;
	[SerializeField]
	private UILabel[]	conditionLabels;
	[SerializeField]
	private GameObject[]	conditionObjs;
	[SerializeField]
	private GameObject	conditionTopObj;
	[SerializeField]
	private GameObject	buttonObj;
	[SerializeField]
	private GameObject	noneOpenObj;
	[SerializeField]
	private GameObject	ticketIconObj;
	[SerializeField]
	private GameObject	playerIconObj;
	[SerializeField]
	private UISprite	roadIconSprite;
	[SerializeField]
	private GameObject	powerIconObj;
	[SerializeField]
	private UILabel		powerLabel;
	[SerializeField]
	private GameObject	newObj;
	[SerializeField]
	private GameObject	rematchObj;
	[SerializeField]
	private GameObject	rematchTitleNoLimitObj;
	[SerializeField]
	private GameObject	rematchTitleLimitObj;
	[SerializeField]
	private UILabel		rematchLimitNumLabel;
	[SerializeField]
	private UITexture	panelTexture;
	[SerializeField]
	private UILabel		roadRankLabel;
	[SerializeField]
	private GameObject	subTextObj;
	
	public Options options;
	public ConfigDivergenceMatchStage stageConfig;

	/// <summary>
	/// Set by FinishedFadeIn; Update uses it once to play the unlock animation, then clears it.
	/// </summary>
	private bool			requestUnlocked = false;
	private	bool			setuped = false;
	/// <summary>
	/// Lock state the panel currently shows; Update compares it with the time check and rewrites it
	/// on each change.
	/// </summary>
	public	bool			unlocked;
	private SimpleSpriteButton	button = null;
	private DivergenceProxy.TimeDuration timeDuration;
	/// <summary>
	/// True while a newly unlocked entry waits for its unlock animation; Update skips the time
	/// check until then.
	/// </summary>
	private bool waitUnlockAnim;
	//==============================================================================
	// 関数定義
	//==============================================================================

	/// <summary>
	/// セットアップ。
	/// 画面に表示した時に呼び出す。
	/// </summary>
	public void Setup(Options options)
	{
		this.options = options;
		waitUnlockAnim = false;
		SetupPlage();
		// Update does no time-based switching until this is set.
		setuped = true;
	}
	
	/// <summary>
	/// UIの設定.
	/// </summary> 
	private void SetupPlage()
	{
		// 入り口設定.
		stageConfig = options.matchStageConfig.stage;

		// タイトル.
		SetTitleText(titleLabel, stageConfig.titleText, stageConfig.titleFontSize);

		// 種類ごとに分岐して表示を行う
		switch (stageConfig.widgetType) {
			// widgetType 1 shows the subtitle in roadRankLabel and hides the sub text; any other
			// value uses subTitleLabel and hides roadRankLabel.
			case 1:
				roadRankLabel.text = stageConfig.subtitleText;
				subTextObj.SetActive(false);
				break;
			default:
				// The size is passed as a string, which SetTitleText hands to the font size
				// parser.
				SetTitleText(subTitleLabel, stageConfig.subtitleText, stageConfig.subtitleFontSize.ToString());
				roadRankLabel.gameObject.SetActive(false);
				break;
		}

		// 説明文.
		SetTitleText(descriptionLabel, stageConfig.opponentDescription, stageConfig.opponentDescriptionFontSize.ToString());

		if (options.index < 0) {
			// 再挑戦.
			rematchObj.SetActive(true);
			roadIconSprite.gameObject.SetActive(false);
			// A retryRemain of -1 shows the no-limit title; any other value shows the remaining
			// count.
			if (options.retryRemain == -1) {
				rematchTitleNoLimitObj.SetActive(true);
				rematchTitleLimitObj.SetActive(false);
			} else {
				rematchTitleNoLimitObj.SetActive(false);
				rematchTitleLimitObj.SetActive(true);
				// 再挑戦回数.
				rematchLimitNumLabel.text = LocalizationProxy.instance.GetKey("Divergence.RoadMap.RetryMatchNum",
					options.retryRemain.ToString());
			}
		} else {
			// ロードマップ.
			rematchObj.SetActive(false);
			roadIconSprite.gameObject.SetActive(true);
			roadIconSprite.spriteName =	DivergenceProxy.instance.GetRoadIconSpriteName(options.index);
		}
		
		// 解除条件.
		ProcCondition(options.matchStageConfig.unlockConditions, options.matchStageConfig.utcTimeConditions);
		
		// 解除済み区分判定.
		if (options.index < 0) {
			// 再挑戦.
			unlocked = true;
			// Zero remaining retries locks the entry; -1 and positive counts leave it open.
			if (options.retryRemain == 0) {
				unlocked = false;
			}
			
			if (unlocked && options.callbackFunc != null) {
				// ボタン押下時のイベントを追加.
				button = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(buttonObj, OnClickButton);
			}

			// ボタン.
			noneOpenObj.SetActive(!unlocked);
			// 条件文.
			conditionTopObj.SetActive(false);

		} else {
			unlocked = DivergenceProxy.instance.IsUnlockedEntryStage(options.id);
			if (unlocked)
			{
				// The entry was just unlocked by a request, so the lock overlay and conditions
				// stay visible and no button is created until FinishedFadeIn triggers the
				// animation in Update.
				if (options.nowUnlocked) {
					waitUnlockAnim = true;
					// ロック画面.
					noneOpenObj.SetActive(true);
					// 条件文.
					conditionTopObj.SetActive(true);
				}
				else
				{
					if (options.callbackFunc != null)
					{
						// ボタン押下時のイベントを追加.
						button = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(buttonObj, OnClickButton);
					}
					// ボタン.
					noneOpenObj.SetActive(false);
					// 条件文.
					conditionTopObj.SetActive(false);
				}
			}
			else
			{
				// ボタン.
				noneOpenObj.SetActive(true);
				// 条件文.
				conditionTopObj.SetActive(true);
			}
		}
		
		// パワー.
		powerLabel.text = LocalizationProxy.instance.GetKey("Divergence.RoadMap.MatchCoast",
			stageConfig.requiredStaminaPoints.ToString ());

		//チケット判定
		DivergenceProxy.instance.SetupTicketOrPlayerIcon(stageConfig, ticketIconObj, playerIconObj);
		
		SetupBanner(options.matchStageConfig.banner);
	}
	
	//--------------------------------------------------------------------------
	/// <summary>
	/// タイトルテキストを設定.
	/// </summary>
	/// <param name="uiLabel">設定対象のUILabel。</param>
	/// <param name="text">テキスト。</param>
	/// <param name="size">サイズ。</param>
	void SetTitleText(UILabel uiLabel, string text, string size)
	{
		uiLabel.SetLineEndWrapText(text);
		// フォントサイズの変更.
		int fontSize = uiLabel.fontSize;
		// A returned size below 5, such as 3, is rejected and the font size read before the call
		// is restored.
		int retFontSize = CommonUtils.SetUILabelFontSizeFromString(uiLabel, size);
		if (retFontSize < 5){
			uiLabel.fontSize = fontSize;
		}
	}

	//--------------------------------------------------------------------------
	/// <summary>
	/// 解除条件を加工します。.
	/// </summary>
	void ProcCondition (List<ConfigDivergenceCondition> unlockConditions, Dictionary<ConfigDivergenceConditionType, string> utcTimeConditions)
	{
		// Kept for Update, which calls CheckNow on it each frame.
		timeDuration = DivergenceProxy.instance.GetTimeData(unlockConditions, utcTimeConditions);

		// 解除条件ない場合は、表示を隠す.
		if (unlockConditions == null || unlockConditions.Count <= 0)
		{
			for (int i = 0; i < conditionObjs.Length; ++i)
			{
				conditionObjs[i].SetActive(false);
			}
			conditionTopObj.SetActive(false);
			return;
		}

		// 解除条件あり.
		conditionTopObj.SetActive(true);
		
		// Shows at most MAX_COND_NUM (2) conditions and never more than conditionObjs holds; with
		// one condition, the second row is hidden.
		for (int i = 0; i < MAX_COND_NUM; ++i)
		{
			if (i >= conditionObjs.Length)
			{
				break;
			}

			if (i >= unlockConditions.Count) {
				conditionObjs[i].SetActive(false);
			} else {
				conditionObjs[i].SetActive(true);
				conditionLabels[i].text = unlockConditions[i].description;
			}
		}
	}
	
	//--------------------------------------------------------------------------
	/// <summary>
	/// ボタン押下.
	/// </summary>
	void OnClickButton(object param)
	{
		if (options.callbackFunc != null)
		{
			// Passes the panel itself, not the click parameter, to the callback.
			options.callbackFunc(this);
		}
	}
	
	/// <summary>
	/// 表示するフレームが出た際に呼び出される.
	/// </summary>
	public void FinishedFadeIn(bool nowUnlocked)
	{
		// Only records the flag; the animation runs on the next Update.
		requestUnlocked = nowUnlocked;
	}

	void Update()
	{
		// Acts only while the lock overlay is visible, so a panel that is already open ignores the
		// request.
		if (requestUnlocked && noneOpenObj.activeSelf)
		{
			Animator anim = noneOpenObj.GetComponent<Animator>();
			if (anim != null)
			{
				// Plays the unlock state from its start on layer 0.
				anim.Play("RootUnLock",0,0);
			}
			if (options.callbackFunc != null)
			{
				// ボタン押下時のイベントを追加.
				button = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(buttonObj, OnClickButton);
				// The new marker appears only when a click callback exists.
				newObj.SetActive(true);
			}
			conditionTopObj.SetActive(false);
			requestUnlocked = false;
			waitUnlockAnim = false;
		}

		// Only entries with an index above zero are re-checked against the time window, and only
		// after Setup and any pending unlock animation.
		if (!waitUnlockAnim && setuped && options.index > 0 && timeDuration != null) {
			bool checkNow = timeDuration.CheckNow();
			// Acts only on a change, so the callback fires once per transition.
			if (checkNow != unlocked) {
				if (checkNow) {
					if (button == null) {
						// 普通出来ないようにしておいて何か来たら動かしてみよう.
						if (options.callbackFunc != null)
						{
							// ボタン押下時のイベントを追加.
							button = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(buttonObj, OnClickButton);
						}
					} else {
						// An existing button is re-enabled rather than recreated.
						button.enabled = true;
					}
					noneOpenObj.SetActive(false);
					conditionTopObj.SetActive(false);
				} else {
					if (button != null) {
						// Locking disables the button but keeps it for a later unlock.
						button.enabled = false;
					}
					
					// ボタン.
					noneOpenObj.SetActive(true);
					// 条件文.
					conditionTopObj.SetActive(true);
				}
				// コールバック.
				if (options.changeLockCallback != null) {
					options.changeLockCallback(this);
				}
				unlocked = checkNow;
			}
		}
	}

	/// <summary>
	/// pl33新バナー設定
	/// </summary>
	private void SetupBanner(string banner)
	{
		DebugUtils.Log("SetupBanner:" + banner);
		// The banner string is used as the key into the image pool.
		Texture2D bannerTexture = ImagePool.instance.GetTexture(banner);
		panelTexture.mainTexture = bannerTexture;
	}
}
