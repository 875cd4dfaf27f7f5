using UnityEngine;
using System.Collections.Generic;  // using
using FOX3api;
using Torravan;

/// <summary>
/// 特殊効果ボタン
/// ※練習場系UI、マッチ前UIなどで、特殊効果発動系のボタンとして使用する
/// </summary>
public class ChallengeSpecialButton : MonoBehaviour
{
	/// <summary>
	/// ボタンの見た目状態
	/// </summary>
	private enum ButtonStat
	{
		/// <summary>
		/// 押せる状態
		/// </summary>
		AllEnable,
		
		/// <summary>
		/// 押せない状態
		/// </summary>
		AllDisable,
		
		/// <summary>
		/// アイコンとタイトル背景が点灯するが、押すことのできない状態
		/// </summary>
		LightDisable,
	}
	
	
	/// <summary>
	/// 背景変更に使用するSprite名
	/// </summary>
	private const string titleBaseEnableSpriteName = "Btn_HomeBtnBase01";
	
	
	/// <summary>
	/// 背景変更に使用するSprite名
	/// </summary>
	private const string titleBaseDisableSpriteName = "Btn_HomeBtnBase03";
	
	
	/// <summary>
	/// タイトルラベル
	/// </summary>
	[SerializeField]
	private UILabel titleLabel = null;
	
	
	/// <summary>
	/// タイトル用背景スプライト
	/// </summary>
	[SerializeField]
	private UISprite titelSprite = null;

	
	/// <summary>
	/// アイコン置き場
	/// </summary>
	[SerializeField]
	private GameObject iconObj = null;
	
	
	/// <summary>
	/// バッジ置き場
	/// </summary>
	[SerializeField]
	private GameObject badgeTopObj = null;
	
	
	/// <summary>
	/// バッジアニメーター
	/// </summary>
	[SerializeField]
	private Animator badgeAnim = null;
	
	
	/// <summary>
	/// バッジのアンロック演出
	/// </summary>
	[SerializeField]
	private UIAnimChallengeSpecialUnlock badgeUnlockAnim = null;
	
	
	/// <summary>
	/// 施錠バッジ
	/// </summary>
	[SerializeField]
	private GameObject lockObj = null;
	
	
	/// <summary>
	/// 残りカウントを出すオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject countObj = null;
	
	
	/// <summary>
	/// 発動中の残りカウント表示オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject countDownObj = null;
	
	
	/// <summary>
	/// 次に解除になるまでまでのターン数ラベル
	/// </summary>
	[SerializeField]
	private UILabel countLabel = null;
	
	
	/// <summary>
	/// エフェクト置き場
	/// </summary>
	[SerializeField]
	private GameObject effectObj = null;
	
	
	/// <summary>
	/// テスト動作key
	/// </summary>
	[SerializeField]
	private bool testUpdate = false;
	
	
	/// <summary>
	/// テスト動作用の変数
	/// </summary>
	[SerializeField]
	private FOX3api.BoostActiveType testBoostActiveType = BoostActiveType.Locked_BadgeNone;

	/// <summary>
	/// 前回activeTypeがなんだったか保存用
	/// </summary>
	private FOX3api.BoostActiveType nowBoostActiveType = FOX3api.BoostActiveType.Locked_BadgeNone;
	
	/// <summary>
	/// 一番上位に持っていくゲームオブジェクト
	/// </summary>
	public GameObject buttonTopObj = null;
	
	
	/// <summary>
	/// バッジが付いているときにアニメを再生するタイミングを計る値
	/// </summary>
	private bool bPlayerBadgeAnim = false;

	
	// 初期化パラメータ定義
	public class InitParam
	{
		public ChallengeProxy.ChallengeSpecialInfo info;
		public FOX3api.ClientViewChallengeSpecialBoost boost;
		public FOX3api.BoostActiveType prevStatus;
	}
	
	/// <summary>
	/// 初期化パラメータ
	/// </summary>
	public InitParam initParam = null;
	
	
	/// <summary>
	/// エフェクトのアニメーター
	/// </summary>
	private Animator effectAnim = null;
	
	
	/// <summary>
	/// ボタンスクリプト
	/// </summary>
	private SimpleButtonBase buttonBase = null;
	
	
	/// <summary>
	/// 押したときの色調制御用
	/// </summary>
	private UIWidget buttonWidget = null;
	
	
	/// <summary>
	/// アイコンのウィジェット
	/// </summary>
	private WidgetChallengeSpecialIcon iconWidget;
	
	
	/// <summary>
	/// 操作可能なときのテキスト色
	/// </summary>
	private Color countColorInUnLocked = new Color(1f, 1f, 1f, 1f);
	
	
	/// <summary>
	/// 発動中のテキスト色
	/// </summary>
	private Color countColorInActivated = new Color(0f, 0f, 0f, 1f);
	
	
	/// <summary>
	/// アイコンオブジェクト取得用
	/// </summary>
	public GameObject IconTopObj
	{
		get { return iconObj; }
	}
	
	
	/// <summary>
	/// アイコンウィジェットのゲームオブジェクト取得用
	/// </summary>
	public GameObject IconWidgetObj
	{
		get
		{
			if (this.iconWidget != null)
			{
				return iconWidget.gameObject;
			}
			return null;
		}
	}
	
	
	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="_initParam">初期化パラメータ</param>
	public void Setup(InitParam _initParam)
	{
		initParam = _initParam;
		
		buttonBase = buttonTopObj.GetComponent<SimpleButtonBase>();
		buttonBase.useDisableColor = false;
		
		Transform buttonTop = buttonTopObj.transform.FindChild("Button");
		if (buttonTop != null)
		{
			buttonWidget = buttonTop.GetComponent<UIWidget>();
		}
		
		this.effectAnim = effectObj.GetComponent<Animator>();
		
		WidgetChallengeSpecialIcon.Options opt_new = new WidgetChallengeSpecialIcon.Options();
		opt_new.id = initParam.info.id;
		iconWidget = WidgetChallengeSpecialIcon.Create(iconObj, opt_new);

		UIWidget widget = iconObj.GetComponent<UIWidget>();
		
		if (initParam.info != null)
		{
			titleLabel.text = initParam.info.effect.shortTitle;
		}

		// チャレンジ特殊効果ステータスがnullでなければ反映する
		if (initParam.boost != null)
		{
			SetBoostActive(initParam.boost.status, false);
		}
	}
	
	
	/// <summary>
	/// 外部からステータスを食わせるように
	/// </summary>
	/// <param name="boost">特殊効果ステータス</param>
	public void SetBoostActive(FOX3api.ClientViewChallengeSpecialBoost boost)
	{
		initParam.boost = boost;
		SetBoostActive( boost.status);
	}
	
	
	/// <summary>
	/// ステータスを設定する
	/// </summary>
	/// <param name="status">ステータス値</param>
	/// <param name="bCountLabelNotDispIfZero">true: 残りターンが0以下ならカウントを表示しない</param>
	public void SetBoostActive(FOX3api.BoostActiveType status, bool bCountLabelNotDispIfZero = false)
	{
		nowBoostActiveType = status;

		switch (status)
		{
		// 訓練に行くと解除
		case BoostActiveType.Locked_BadgeNone:
			this.lockObj.SetActive(true);
			this.badgeAnim.enabled = false;
			this.countObj.SetActive(false);
			this.countLabel.gameObject.SetActive(false);
			this.countDownObj.SetActive(false);
			SetButtonStat(ButtonStat.AllDisable);
			// ロック時、エフェクトは非表示にする
			this.effectObj.SetActive(false);
			break;
			
		// 訓練に行くと解除
		case BoostActiveType.Locked_BadgeDone:
			this.lockObj.SetActive(true);
			this.badgeAnim.enabled = false;
			this.countObj.SetActive(false);
			this.countLabel.gameObject.SetActive(false);
			this.countDownObj.SetActive(false);
			SetButtonStat(ButtonStat.AllDisable);
			// ロック時、エフェクトは非表示にする
			this.effectObj.SetActive(false);
			break;
			
		// アイコンだけ見える状態
		case BoostActiveType.Locked_ToUnlock:
			this.lockObj.SetActive(true);
			this.badgeAnim.enabled = false;
			this.countObj.SetActive(true);
			this.countLabel.gameObject.SetActive(true);
			this.countDownObj.SetActive(false);
			
			// 表示上ロックカウントがマイナスにならないよう制御
			int count1 = initParam.info.turns.conditionCount - initParam.boost.conditionProgressCount;
			if (count1 < 0) count1 = 0;
			this.countLabel.text = count1.ToString();
			this.countLabel.color = countColorInUnLocked;
			SetButtonStat(ButtonStat.AllDisable);
			// ロック時、エフェクトは非表示にする
			this.effectObj.SetActive(false);
			break;
			
		// 未使用状態
		case BoostActiveType.UnLocked_NoActive:
			// 今見せた
			if (this.initParam.prevStatus == BoostActiveType.Locked_ToUnlock)
			{
				this.lockObj.SetActive(true);
				// アンロック演出前、エフェクトは非表示にする
				this.effectObj.SetActive(false);
				
				this.badgeAnim.enabled = true;
				this.bPlayerBadgeAnim = true;
				SetButtonStat(ButtonStat.AllDisable);
			}
			// 前から表示していた
			else
			{
				this.lockObj.SetActive(false);
				// アンロック済み、エフェクトは表示する
				this.effectObj.SetActive(true);
				this.effectAnim.Play("ButtanEffect");
				
				this.badgeAnim.enabled = false;
				SetButtonStat(ButtonStat.AllEnable);
			}
			
			this.countObj.SetActive(false);
			this.countLabel.gameObject.SetActive(false);
			this.countDownObj.SetActive(false);
			break;
			
		// 発動中
		case BoostActiveType.ACTIVATED:
			this.lockObj.SetActive(false);
			this.badgeAnim.enabled = false;
			this.countObj.SetActive(false);
			
			bool bCountLabelEnable = true;
			if (bCountLabelNotDispIfZero == true && initParam.boost.duration <= 0) bCountLabelEnable = false;
			
			this.countLabel.text = initParam.boost.duration.ToString();
			this.countLabel.color = countColorInActivated;
			this.countLabel.gameObject.SetActive(bCountLabelEnable);
			this.countDownObj.SetActive(bCountLabelEnable);
			SetButtonStat(ButtonStat.LightDisable);
			// 発動中、エフェクトは表示する
			this.effectObj.SetActive(true);
			this.effectAnim.Play("ButtanEffect_Tap");
			break;
			
		// 練習に行かないで解除
		case BoostActiveType.Lockout:
			this.lockObj.SetActive(true);
			this.badgeAnim.enabled = false;
			this.countObj.SetActive(true);
			this.countLabel.gameObject.SetActive(true);
			this.countDownObj.SetActive(false);
			
			// 表示上ロックカウントがマイナスにならないよう制御
			int count2 = initParam.info.turns.conditionCount;
			if (count2 < 0) count2 = 0;
			this.countLabel.text = count2.ToString();
			this.countLabel.color = countColorInUnLocked;
			SetButtonStat(ButtonStat.AllDisable);
			// ロック時、エフェクトは非表示にする
			this.effectObj.SetActive(false);
			break;
			
		default:
			break;
		}
	}
	
	
	/// <summary>
	/// バッジをアンロックするアニメーションを再生する
	/// </summary>
	private void PlayBadgeAnim()
	{
		this.badgeUnlockAnim.Play(() => {
			// アンロック時、エフェクトは再表示にする
			this.effectObj.SetActive(true);
			this.effectAnim.Play("ButtanEffect");
			SetButtonStat(ButtonStat.AllEnable);
		});
	}
	
	
	/// <summary>
	/// ボタンアニメーション
	/// </summary>
	/// <param name="stat">ボタンの状態</param>
	private void SetButtonStat(ButtonStat stat)
	{
		if (this.buttonWidget == null) return;
		
		switch (stat)
		{
		// 全て操作可能
		case ButtonStat.AllEnable:
			buttonWidget.color = Color.white;
			buttonBase.button.disabledColor = Color.white;
			iconWidget.SetColor(Color.white);
			titleLabel.color = Color.white;
			titelSprite.spriteName = titleBaseEnableSpriteName;
			
			buttonBase.SetEnable(true, false, false);
			titelSprite.color = Color.white;
			break;
			
		// 操作不能
		case ButtonStat.AllDisable:
			buttonWidget.color = Color.gray;
			buttonBase.button.disabledColor = Color.white;
			buttonBase.button.disabledSprite = titleBaseDisableSpriteName;
			iconWidget.SetColor(Color.gray);
			titleLabel.color = Color.white;
			titelSprite.spriteName = titleBaseDisableSpriteName;
			
			buttonBase.SetEnable(false, false, false);
			titelSprite.color = Color.white;
			break;
			
		// 色だけ光っている状態
		case ButtonStat.LightDisable:
			buttonWidget.color = Color.white;
			buttonBase.button.disabledColor = Color.white;
			buttonBase.button.disabledSprite = titleBaseEnableSpriteName;
			iconWidget.SetColor(Color.white);
			titleLabel.color = Color.white;
			titelSprite.spriteName = titleBaseEnableSpriteName;
			
			buttonBase.SetEnable(false, false, false);
			titelSprite.color = Color.white;
			break;
			
		default:
			break;
		}
	}
	
	
	/// <summary>
	/// 再セットアップ
	/// </summary>
	/// <param name="_initParam">初期化パラメータ</param>
	public void Resetup(InitParam _initParam)
	{
		initParam = _initParam;

		SetBoostActive(initParam.boost.status, false);
	}
	
	
	public void UseSpecial()
	{
		if (nowBoostActiveType == BoostActiveType.UnLocked_NoActive)
		{
			// エフェクトを再表示する
			this.effectObj.SetActive(true);
			this.effectAnim.Play("ButtanEffect_Tap");
			SetBoostActive(BoostActiveType.ACTIVATED, true);
		}
	}
	
	
	/// <summary>
	/// 表示するシーン毎に再表示するもの
	/// </summary>
	public void SetNowShow()
	{
		if (bPlayerBadgeAnim == true)
		{
			PlayBadgeAnim();
			bPlayerBadgeAnim = false;
		}
	}
	
	
	/// <summary>
	/// アップデート
	/// </summary>
	private void Update()
	{
		#if UNITY_EDITOR
		if (testUpdate == true)
		{
			testUpdate = false;
			SetBoostActive(testBoostActiveType);
		}
		#endif
	}
}
