/*
 * A selectable training plate. Setup picks a rest layout or a training layout by training type,
 * then fills the title, a background texture loaded by option id, up to three parameter rows, the
 * level, an accident mask and special-effect icon slots, and arms an optional slide-in. Update
 * runs a small state machine. While a slide is running it moves the plate along X with an
 * exponential ease-out. Otherwise it polls the parameter rows, so text queued by an animated
 * SetParamText is swapped in when the row animation reaches its change point. Callers use
 * SlideOut, IsSlideEnd and ForceSlideEnd to start, poll and cut the motion.
 */
using UnityEngine;
using System.Collections.Generic;
using FOX3api;
using Torravan;

/// <summary>
/// 訓練所直接選択UI
/// 練習の場合は、スターとレベルが見える
/// </summary>
public class ChallengeTrainingSelectPlateWidget : MonoBehaviour
{
	/// <summary>
	/// パラメーター管理モード
	/// </summary>
	public enum ParamMode
	{
		/// <summary>
		/// Init means the row has never been touched, and its first SetParamDisp clears both labels
		/// and moves it to Nop. Wait means new text is queued until the row animation signals the
		/// swap.
		/// </summary>
		Init,
		Nop,
		Wait,
	}
	
	
	/// <summary>
	/// パラメータ制御の単位
	/// </summary>
	[System.Serializable]
	public class Param
	{
		/// <summary>
		/// obj is the row's root, toggled by SetParamDisp, while the two labels hold the visible
		/// text.
		/// </summary>
		public GameObject obj;
		public UILabel titleLabel;
		public UILabel valueLabel;
		public UIAnimChallengeTrainingParam animCtrlTrainingParam;
		/// <summary>
		/// These runtime fields hold the row state and the queued text that UpdateParamTbl copies
		/// into the labels.
		/// </summary>
		[HideInInspector] public ParamMode mode;
		[HideInInspector] public string titleText;
		[HideInInspector] public string valueText;
		[HideInInspector] public Color valueCol;
	}
	
	
	/// <summary>
	/// 画像配置するもの
	/// </summary>
	[SerializeField] private GameObject maskObj;
	
	
	/// <summary>
	/// リカバリーオブジェクト
	/// </summary>
	[SerializeField] private UILabel recoveryLabel;
	
	
	/// <summary>
	/// タイトルスプライト（色込み）
	/// </summary>
	[SerializeField] private UISprite titleSprite;
	
	
	/// <summary>
	/// タイトルラベル
	/// </summary>
	[SerializeField] private UILabel titleLabel;
	
	
	/// <summary>
	/// レベルラベル
	/// </summary>
	[SerializeField] private UILabel lvLabel;
	
	
	/// <summary>
	/// レベルの★表記部分
	/// </summary>
	[SerializeField] private GameObject lvTextObj;
	
	
	/// <summary>
	/// レベルの色が変わる部分
	/// </summary>
	[SerializeField] private GameObject lvBase;
	
	
	/// <summary>
	/// 訓練内容のパラメーターテーブル
	/// </summary>
	[SerializeField] private Param[] paramTbl;
	
	
	/// <summary>
	/// 特殊効果アイコン
	/// </summary>
	[SerializeField] private GameObject[] specialObjs;
	
	
	/// <summary>
	/// ボタンのラベル
	/// </summary>
	[SerializeField] private UILabel buttonLabel;
	
	
	/// <summary>
	/// 背景プレートオブジェクト
	/// </summary>
	[SerializeField] private UITexture bgPlate = null;
	
	
	/// <summary>
	/// 休憩時のタイトル背景スプライト名
	/// </summary>
	[SerializeField] private string TitleRestBaseSpriteName = "Quest_ChallengeDataBaseGreen";
	
	/// <summary>
	/// 訓練時のタイトル背景スプライト名
	/// </summary>
	[SerializeField] private string TitleTrainingBaseSpriteName = "Quest_ChallengeDataBaseOrange";
	
	/// <summary>
	/// ボタンの画像基底パス
	/// </summary>
	private const string imageBasePath = "Init/SingleFiles/ChallengeMainPanel/600x140/";
	
	/// <summary>
	/// ボタンの最上位オブジェクト
	/// </summary>
	public GameObject buttonTopObj = null;
	
	
	/// <summary>
	/// Caps the per-frame delta at about 1/30 s, so a long frame advances a slide by at most 0.0333
	/// × 4 ≈ 0.133 of its progress and delay timers shrink by the same capped amount.
	/// </summary>
	public const float LIMIT_DELTA = 0.0333333350f;
	
	/// <summary>
	/// 初期化パラメータ
	/// </summary>
	private ChallengeTrainingSelectPlateWidget.InitParam initParam;
	
	
	/// <summary>
	/// 処理モード
	/// </summary>
	private ChallengeTrainingSelectPlateWidget.Mode mode;
	
	
	/// <summary>
	/// 移動割合
	/// </summary>
	private float moveRate;
	
	
	/// <summary>
	/// 移動ディレイ
	/// </summary>
	private float moveDelay;
	
	
	/// <summary>
	/// 移動に使用する秒数
	/// </summary>
	public const float MOVE_SEC = 0.25f;
	
	/// <summary>
	/// 移動スピード
	/// </summary>
	private const float moveSpeed = 4.0f;
	
	
	/// <summary>
	/// 移動X座標出始め
	/// </summary>
	private const float xOut = -900;
	
	
	/// <summary>
	/// 移動X座標出終わり
	/// </summary>
	private const float xIn = -xOut;
	
	
	/// <summary>
	/// 訓練一覧タイトルテキストの色
	/// </summary>
	private Color otherCol = new Color(1f, 1f, 1f, 1f);
	
	
	/// <summary>
	/// 訓練一覧値テキスト色（リカバリ）
	/// </summary>
	private Color powerCol = new Color(0.97647059f, 0.57647059f, 0.25098039f, 1f);
	
	
	/// <summary>
	/// 訓練一覧値テキスト色（経験値）
	/// </summary>
	private Color expCol = new Color(0.2f, 1f, 0.18431373f, 1f);
	
	/// <summary>
	/// スペシャルアイコンがはまる場所を算出する
	/// </summary>
	/// <returns>
	/// The special icon index.
	/// </returns>
	public int GetSpecialIconIndex()
	{
		// Rest plates never take a special icon.
		if (ChallengeUtil.IsTrainingTypeRest(initParam.trainingOption.trainingType)) return -1;
		
		// Returns the first inactive slot. Setup activates one slot per specialTbl entry, so with
		// two entries the result is 2, and -1 means every slot is in use.
		for (int i = 0; i < specialObjs.Length; i++)
		{
			if (specialObjs[i].activeSelf == false) return i;
		}
		
		return -1;
	}
	
	
	/// <summary>
	/// スペシャルアイコン置き場を取得する
	/// </summary>
	/// <returns>アイコン置き場のオブジェクト</returns>
	public GameObject GetSpecialIconObj(int index)
	{
		// index must be a valid slot, so a -1 from GetSpecialIconIndex has to be checked first.
		return specialObjs[index];
	}
	
	
	/// <summary>
	/// SpecialIconを取得する処理
	/// </summary>
	/// <returns>アイコン置き場のワールド座標</returns>
	public Vector3 GetSpecialIconWorldPosition(int no)
	{
		// Only the upper bound is tested, and an index at or past the end yields Vector3.zero.
		if (no < specialObjs.Length)
		{
			return specialObjs[no].transform.position;
		}
		return Vector3.zero;
	}
	
	
	/// <summary>
	/// このプレートの訓練種別を取得する
	/// </summary>
	/// <returns>訓練種別</returns>
	public FOX3api.TrainingType GetTrainingType()
	{
		// Reads initParam, so Setup must have run.
		return initParam.trainingOption.trainingType;
	}
	
	
	/// <summary>
	/// 初期化パラメータ
	/// </summary>
	public class InitParam
	{
		public FOX3api.TrainingOption trainingOption;
		public FOX3api.ConfigTrainingSettings trainingSettings;
		public List<FOX3api.ClientViewChallengeSpecialBoost> challengeSpecialStatuses;
		public bool bAccident;
		/// <summary>
		/// Shown only when bAccident is true, as the recovery value on the mask.
		/// </summary>
		public int recoveryCount;
		public int level;
		public List<int> specialTbl;
		/// <summary>
		/// If true, Setup places the plate off to the side and it slides in, after delaySlideIn
		/// seconds when that is positive.
		/// </summary>
		public bool slideIn;
		public float delaySlideIn;
	}
	
	
	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="_initParam">初期化パラメータ</param>
	/// <param name="withAnimation">パラメータ切り替えをアニメーションするか</param>
	public void Setup(ChallengeTrainingSelectPlateWidget.InitParam _initParam, bool withAnimation = false)
	{
		// Kept for the getters and GetSpecialIconIndex, which all depend on the training option.
		this.initParam = _initParam;
		
		// 表示物
		titleLabel.text = initParam.trainingOption.title;
		
		// For example, option id 12 loads "Init/SingleFiles/ChallengeMainPanel/600x140/12.png".
		string bgPath = imageBasePath + initParam.trainingOption.id.ToString() + ".png";
		Texture2D bgImage = BundleResource.Load<Texture2D>(bgPath);
		
		this.bgPlate.mainTexture = bgImage;
		
		if (ChallengeUtil.IsTrainingTypeRest(initParam.trainingOption.trainingType))
		{
			int powerCount = initParam.trainingOption.requiredPower;
			
			// The rest layout shows only row 1, the recovered power.
			SetParamDisp(0, false);
			// The "+0;-0" format signs the number explicitly: 5 gives "+5", -5 gives "-5", and 0
			// falls into the first section as "+0".
			SetParamText(1, LocalizationProxy.instance.GetKey("ChallengeSelect.RecoverPowerTitle"), powerCount.ToString("+0;-0"), this.powerCol, withAnimation);
			SetParamDisp(2, false);
			
			maskObj.gameObject.SetActive(false);
			lvTextObj.gameObject.SetActive(false);
			
			titleSprite.spriteName = TitleRestBaseSpriteName;
			
			buttonLabel.text = LocalizationProxy.instance.GetKey("Match.Challenge.TrainingSelect.GoRest");
			
			// All slots are hidden, which matches GetSpecialIconIndex returning -1 for rest
			// plates.
			for (int i = 0; i < specialObjs.Length; i++)
			{
				specialObjs[i].SetActive(false);
			}
		}
		else
		{
			// Power is negated to show it as a cost, so requiredPower 3 is displayed as "-3".
			int powerCount = initParam.trainingOption.requiredPower * -1;
			
			SetParamText(0, LocalizationProxy.instance.GetKey("ChallengeSelect.RequiredPowerTitle"), powerCount.ToString("+0;-0")       , this.powerCol, withAnimation);
			SetParamText(1, LocalizationProxy.instance.GetKey("ChallengeSelect.ExpTitle"), initParam.trainingOption.grantXP.ToString("+0;-0"), this.expCol, withAnimation);
			SetParamText(2, LocalizationProxy.instance.GetKey("ChallengeSelect.AchievementTitle"), initParam.trainingOption.achievementText, this.otherCol, withAnimation);
			
			// The mask with the recovery count appears only for an accident.
			if (initParam.bAccident == true)
			{
				recoveryLabel.text = LocalizationProxy.instance.GetKey("Match.Challenge.TrainingSelectWidget.RecoverValue", initParam.recoveryCount.ToString());
				maskObj.gameObject.SetActive(true);
			}
			else
			{
				maskObj.gameObject.SetActive(false);
			}
			
			lvLabel.text = initParam.level.ToString();
			lvTextObj.gameObject.SetActive(true);
			
			titleSprite.spriteName = TitleTrainingBaseSpriteName;
			
			buttonLabel.text = LocalizationProxy.instance.GetKey("Match.Challenge.TrainingSelect.GoTraining");
			
			for (int i = 0; i < specialObjs.Length; i++)
			{
				// Existing icons are destroyed first so that re-running Setup does not pile up
				// icons in a slot.
				WidgetChallengeSpecialIcon[] items = specialObjs[i].GetComponentsInChildren<WidgetChallengeSpecialIcon>();
				foreach (WidgetChallengeSpecialIcon item in items)
				{
					UnityEngine.Object.Destroy(item.gameObject);
				}
				
				// Slots past the table's count, or every slot when the table is null, are hidden.
				if (initParam.specialTbl != null && i < initParam.specialTbl.Count)
				{
					specialObjs[i].SetActive(true);
					
					WidgetChallengeSpecialIcon.Options opt = new WidgetChallengeSpecialIcon.Options();
					opt.id = initParam.specialTbl[i];
					
					WidgetChallengeSpecialIcon.Create(specialObjs[i], opt);
				}
				else
				{
					specialObjs[i].SetActive(false);
				}
			}
		}
		
		// 移動処理
		if (initParam.slideIn == true)
		{
			// The slide-in starts from xIn (+900) and eases toward x = 0.
			moveRate = 0f;
			
			this.transform.localPosition = new Vector3(xIn, this.transform.localPosition.y, this.transform.localPosition.z);
			// A delay of zero or less starts sliding on the next Update.
			if (initParam.delaySlideIn <= 0f)
			{
				moveDelay = 0f;
				mode = ChallengeTrainingSelectPlateWidget.Mode.SlideIn;
			}
			else
			{
				moveDelay = initParam.delaySlideIn;
				mode = ChallengeTrainingSelectPlateWidget.Mode.DelaySlideIn;
			}
		}
		else
		{
			// Without slide-in the position is left as it is, and row updates start at once.
			mode = ChallengeTrainingSelectPlateWidget.Mode.None;
		}
	}
	
	
	/// <summary>
	/// パラメータのテキストをセットする
	/// </summary>
	/// <param name="idx">parameterテーブルのインデックス</param>
	/// <param name="titleText">タイトルラベル</param>
	/// <param name="valueText">値テキスト</param>
	/// <param name="valueCol">値テキストの色</param>
	public void SetParamText(int idx, string titleText, string valueText, Color valueCol, bool withAnimation)
	{
		// Indices outside the table are silently ignored.
		if (idx < 0) return;
		if (idx >= paramTbl.Length) return;
		
		// Showing the row also clears its labels if it is still in Init mode.
		SetParamDisp(idx, true);
		
		// With animation the labels are not changed here. New values are queued and applied by
		// UpdateParamTbl, which Update runs only in Mode.None, so the swap waits for any slide to
		// finish. Identical text and colour return early and skip the animation.
		if (withAnimation == true)
		{
			// 同じだったら
			if (paramTbl[idx].titleLabel.text == titleText && paramTbl[idx].valueLabel.text == valueText && paramTbl[idx].valueLabel.color == valueCol) return;
			
			// アニメモードに入る
			paramTbl[idx].mode = ChallengeTrainingSelectPlateWidget.ParamMode.Wait;
			paramTbl[idx].titleText = titleText;
			paramTbl[idx].valueText = valueText;
			paramTbl[idx].valueCol = valueCol;
			paramTbl[idx].animCtrlTrainingParam.gameObject.SetActive(true);
			paramTbl[idx].animCtrlTrainingParam.PlayOpen();
		}
		else
		{
			// そのまま表示
			paramTbl[idx].titleLabel.text = titleText;
			paramTbl[idx].valueLabel.text = valueText;
			paramTbl[idx].valueLabel.color = valueCol;
		}
	}
	
	
	/// <summary>
	/// パラメータテーブルを更新する
	/// </summary>
	private void UpdateParamTbl()
	{
		// This runs only from Update in Mode.None.
		for (int i = 0; i < paramTbl.Length; i++)
		{
			switch (paramTbl[i].mode)
			{
			case ChallengeTrainingSelectPlateWidget.ParamMode.Init:
			case ChallengeTrainingSelectPlateWidget.ParamMode.Nop:
				// 何もやることはない
				break;
				
			case ChallengeTrainingSelectPlateWidget.ParamMode.Wait:
				// 文章を切り替える
				if (paramTbl[i].animCtrlTrainingParam.IsAnimationChangeParam == true)
				{
					paramTbl[i].titleLabel.text = paramTbl[i].titleText;
					paramTbl[i].valueLabel.text = paramTbl[i].valueText;
					paramTbl[i].valueLabel.color = paramTbl[i].valueCol;
					paramTbl[i].mode = ChallengeTrainingSelectPlateWidget.ParamMode.Nop;
				}
				break;
			}
		}
	}
	
	
	/// <summary>
	/// パラメータを表示する・しない
	/// </summary>
	/// <param name="idx">インデックス。存在しない場合は、無視される</param>
	/// <param name="sw">true: 表示、false:非表示</param>
	public void SetParamDisp(int idx, bool sw)
	{
		if (idx < 0) return;
		if (idx >= paramTbl.Length) return;
		
		// A row leaves Init only here, and its labels are emptied once so placeholder text never
		// shows.
		if (paramTbl[idx].mode == ParamMode.Init)
		{
			paramTbl[idx].titleLabel.text = string.Empty;
			paramTbl[idx].valueLabel.text = string.Empty;
			paramTbl[idx].mode = ParamMode.Nop;
		}
		paramTbl[idx].obj.SetActive(sw);
	}
	
	
	/// <summary>
	/// ウィジェット処理中モード
	/// </summary>
	private enum Mode
	{
		/// <summary>
		/// 何もない
		/// </summary>
		None,
		
		/// <summary>
		/// 退場ディレイ
		/// </summary>
		DelaySlideOut,
		
		/// <summary>
		/// 退場
		/// </summary>
		SlideOut,
		
		/// <summary>
		/// 遅延入場
		/// </summary>
		DelaySlideIn,
		
		/// <summary>
		/// とうじょう
		/// </summary>
		SlideIn,
	}
	
	
	/// <summary>
	/// アップデート
	/// </summary>
	private void Update()
	{
		// Clamping keeps eased slides and delay timers from jumping after a frame hitch.
		float delta = Time.deltaTime;
		if (LIMIT_DELTA < delta)
		{
			delta = LIMIT_DELTA;
		}
		
		switch (mode)
		{
		case ChallengeTrainingSelectPlateWidget.Mode.None:
			// パラメータ管理を行う
			UpdateParamTbl();
			break;
			
		// 画面入場（処理中）
		case ChallengeTrainingSelectPlateWidget.Mode.SlideIn:
			// At moveSpeed 4 a full slide takes 0.25 s of capped time. Once progress exceeds 1,
			// the plate snaps exactly to x = 0.
			moveRate += delta * moveSpeed;
			if (1f < moveRate)
			{
				moveRate = 1f;
				mode = ChallengeTrainingSelectPlateWidget.Mode.None;
				this.transform.localPosition = new Vector3(0f, this.transform.localPosition.y, this.transform.localPosition.z);
			}
			else
			{
				float value = easeOutExpo(0f, 1f, moveRate);
				// x = 900 × (1 − ease). At progress 0.5 the ease is 1 − 2^-5 = 0.96875, so x is
				// about 28.1.
				this.transform.localPosition = new Vector3(xIn * (1f - value), this.transform.localPosition.y, this.transform.localPosition.z);
			}
			break;
			
		// 画面入場（処理前）
		case ChallengeTrainingSelectPlateWidget.Mode.DelaySlideIn:
			// When the delay runs out, moveRate is still 0 from Setup, so the slide starts from
			// the edge.
			moveDelay -= delta;
			if (moveDelay <= 0f)
			{
				moveDelay = 0f;
				mode = ChallengeTrainingSelectPlateWidget.Mode.SlideIn;
			}
			break;
			
		// 退場ディレイ
		case ChallengeTrainingSelectPlateWidget.Mode.DelaySlideOut:
			moveDelay -= delta;
			if (moveDelay <= 0f)
			{
				moveDelay = 0f;
				mode = ChallengeTrainingSelectPlateWidget.Mode.SlideOut;
			}
			break;
			
		// 画面退場
		case ChallengeTrainingSelectPlateWidget.Mode.SlideOut:
			moveRate += delta * moveSpeed;
			if (1f < moveRate)
			{
				moveRate = 1f;
				mode = ChallengeTrainingSelectPlateWidget.Mode.None;
				this.transform.localPosition = new Vector3(xOut, this.transform.localPosition.y, this.transform.localPosition.z);
			}
			else
			{
				float value = easeOutExpo(0f, 1f, moveRate);
				// x = −900 × ease, moving leftward until it snaps to xOut.
				this.transform.localPosition = new Vector3(xOut * value, this.transform.localPosition.y, this.transform.localPosition.z);
			}
			break;
		}
	}
	
	
	/// <summary>
	/// イージング計算処理
	/// </summary>
	/// <returns>値</returns>
	/// <param name="start">Start.</param>
	/// <param name="end">End.</param>
	/// <param name="value">Value.</param>
	private float easeOutExpo(float start, float end, float value)
	{
		end -= start;
		// The formula returns start at 0 but only about 0.999 of the range at 1 (1 − 2^-10), which
		// is why the callers snap to the exact end position once progress passes 1.
		return end * ( -Mathf.Pow(2, -10 * value) + 1) + start;
	}
	
	
	/// <summary>
	/// 退場演出をする
	/// </summary>
	/// <param name="delay">ディレイ時間</param>
	public void SlideOut(float delay = 0f)
	{
		// Progress restarts at 0, and the ease starts from x = 0 whatever the current position is.
		moveRate = 0f;
		if (delay <= 0f)
		{
			moveDelay = 0f;
			mode = ChallengeTrainingSelectPlateWidget.Mode.SlideOut;
		}
		else
		{
			moveDelay = delay;
			mode = ChallengeTrainingSelectPlateWidget.Mode.DelaySlideOut;
		}
	}
	
	
	/// <summary>
	/// スペシャルアイコンの追加
	/// </summary>
	/// <param name="i">アイコン置き場のインデックス</param>
	/// <param name="iconObj">追加するアイコンのプレハブ</param>
	public void SetSpecialIcon(int i, GameObject iconObj)
	{
		specialObjs[i].SetActive(true);
		// NGUITools.AddChild instantiates the prefab under the slot. The scale is then set to 1 on
		// X and Y and 0 on Z.
		GameObject icon = NGUITools.AddChild(specialObjs[i], iconObj);
		icon.transform.localScale = new Vector3(1f, 1f, 0f);
	}
	
	
	/// <summary>
	/// 移動が終わったかどうか確認
	/// </summary>
	/// <returns>true:終わった false:移動中</returns>
	public bool IsSlideEnd()
	{
		// The delay modes also count as moving, so this is true only in Mode.None.
		if (mode == ChallengeTrainingSelectPlateWidget.Mode.None) return true;
		return false;
	}
	
	
	/// <summary>
	/// 強制的に移動終了状態にする
	/// </summary>
	public void ForceSlideEnd()
	{
		// Places the plate at x = 0 whichever slide or delay was running, including a slide-out.
		this.transform.localPosition = new Vector3(0f, this.transform.localPosition.y, this.transform.localPosition.z);
		this.mode = ChallengeTrainingSelectPlateWidget.Mode.None;
	}
}
