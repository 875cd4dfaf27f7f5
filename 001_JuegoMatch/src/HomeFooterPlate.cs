/*
 * Drives one footer plate button on the home screen. Setup fills the label, icon, button sprites
 * and new and badge icons from Options and the page info, then snaps the icon to its selected or
 * normal pose. OnSelect and OffSelect switch the sprites at once and start an icon animation
 * toward the other pose. Update then advances that animation each frame through UpdateSelect until
 * it finishes and the plate returns to Normal. A call made while the icon is already animating
 * toward the same state is ignored.
 */
using UnityEngine;
using Torravan;

public class HomeFooterPlate : MonoBehaviour {
	
	//==============================
	//
	//		  variables
	//
	//==============================
	// NGUI
	[SerializeField]
	private UILabel plateNameLabel;		// フッターのプレート名ラベル
	[SerializeField]
	private UISprite iconSprite;		// フッターのプレートアイコン
	[SerializeField]
	private GameObject buttonObj;		// プレートが押されたら呼び出されるイベント
	[SerializeField]
	private UIButton uiButtonWidget;	// ボタン
	[SerializeField]
	private GameObject newIconObj;		// 新着アイコン
	[SerializeField]
	private GameObject badgeIconObj;	// バッジアイコン
	[SerializeField]
	private UILabel badgeNumLabel;		// バッジ番号表示
	[SerializeField]
	private GameObject sideArrowObj;			// 選択アイコンオブジェクト
	[SerializeField]
	private GameObject sideArrowLeftObj;	// 選択アイコンオブジェクト
	[SerializeField]
	private GameObject sideArrowRightObj;	// 選択アイコンオブジェクト

	/// <summary>
	/// Icon height and uniform x/y scale for the unselected and selected poses; Setup snaps to
	/// these values and the select animations move between them.
	/// </summary>
	public float NORMAL_ICON_POS_Y = 10f;
	public float SELECT_ICON_POS_Y = 26f;

	public float NORMAL_ICON_SCALE = 1f;
	public float SELECT_ICON_SCALE = 1.5f;

	/// <summary>
	/// Durations in seconds: ON/OFF for a move that starts from rest, ON2/OFF2 for reversing a move
	/// still in progress. Each becomes a speed of 1/seconds, so a zero duration gives infinite
	/// speed and the move finishes on its first frame with nonzero deltaTime.
	/// </summary>
	public float SELECT_ICON_ON_SEC = 3.5f;
	public float SELECT_ICON_OFF_SEC = 3.5f;
	public float SELECT_ICON_ON2_SEC = 3.5f;
	public float SELECT_ICON_OFF2_SEC = 3.5f;


	/// <summary>
	/// Normal means the icon is at rest; OnSelect and OffSelect mean it is animating toward the
	/// selected or unselected pose.
	/// </summary>
	enum Mode
	{
		Nop = 0,
		Normal,
		OnSelect,
		OffSelect,
	}

	// オプション情報
	public struct Options
	{
		public GameHome.Page page;	// ページ？
		public bool selected;		// 選択状態か
		public bool isNew;			// 新着か
		public bool isBadge;		// バッジがあるか
		public int badgeNum;		// バッジ数
	}

	public Options options;

	private Mode mode = Mode.Normal;

	private GameHome.GameHomeTop.PageInfo pageInfo;

	private Transform iconTransform;

	/// <summary>
	/// Animation state: rate runs from 0 to 1, Src and Dst are the end points, and the deltas are
	/// Dst minus Src, computed once when a move starts.
	/// </summary>
	private float iconMoveSpeed = 1f;
	private float iconMoveRate;
	private float iconMoveSrcScale;
	private float iconMoveSrcPosY;
	private float iconMoveDstScale;
	private float iconMoveDstPosY;
	private float iconMoveScaleDelta;
	private float iconMovePosYDelta;

	//==============================
	//
		//		 public methods
		//
		//==============================
	
	// 初期化
	public void Setup(Options options)
	{
		this.options = options;
		//pageInfoを取得
		pageInfo = GameHome.GameHomeTop.GetPageInfo (options.page);

		mode = Mode.Normal;
		
		// Cached here and used by OnSelect, OffSelect and UpdateSelect, so Setup must run before
		// any of them.
		iconTransform = iconSprite.gameObject.transform;

		// テキストをセット
		plateNameLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey(pageInfo.localizationKey);

		iconSprite.spriteName = pageInfo.iconSpriteName;//アイコンを変え

		// 矢印をセット
		SetSideArrow(options.selected);

		// ボタンのスプライトをセット
		SetButtonSprite(options.selected);

		// アイコンの見た目を強制セット
		SetForceIconScaleAndPos(options.selected);
		
		// 新着アイコンをセット
		SetNewIcon(options.isNew);
		
		// バッジアイコンをセット
		SetBadgeIcon(options.isBadge, options.badgeNum);
	}

	void SetBadgeIcon(bool isBadge, int badgeNum)
	{
		if(isBadge)
		{
			badgeIconObj.SetActive(true);

			// The label is only written when a badge is shown, so while the badge is hidden the
			// old text stays in place.
			badgeNumLabel.text = badgeNum.ToString();
		}
		else
		{
			badgeIconObj.SetActive(false);
		}
	}

	void SetNewIcon(bool isNew)
	{
		// newIconObj may be left unassigned; the badge objects have no such check.
		if(newIconObj != null)
		{
			newIconObj.SetActive(isNew);
		}
	}

	void SetForceIconScaleAndPos(bool selected)
	{
		float scale = 0f;
		float posY = 0;
		if(selected)
		{
			scale = SELECT_ICON_SCALE;
			posY = SELECT_ICON_POS_Y;
		}
		else
		{
			scale = NORMAL_ICON_SCALE;
			posY = NORMAL_ICON_POS_Y;
		}

		iconTransform.localPosition = new Vector3(iconTransform.localPosition.x, posY, iconTransform.localPosition.z);
		// The same factor scales x and y; the z scale and the x and z positions are kept.
		iconTransform.localScale = new Vector3(scale, scale, iconTransform.localScale.z);
	}

	// 矢印を配置(主に両端の矢印をつくるためのもの)
	void SetSideArrow(bool selected)
	{
		// Hides the arrow whatever the value of selected.
		sideArrowObj.SetActive(false);
	}

	// ボタンのスプライトをセット
	void SetButtonSprite(bool selected)
	{
		if(selected)
		{
			uiButtonWidget.normalSprite = "Btn_BtnBg39";
		}
		else
		{
			uiButtonWidget.normalSprite = "Btn_BtnBg38";
		}
		// The pressed sprite is the normal name plus "_2", so a selected plate uses
		// "Btn_BtnBg39_2".
		uiButtonWidget.pressedSprite = uiButtonWidget.normalSprite+"_2";
	}
	
	public GameObject GetButtonObj()
	{
		return buttonObj;
	}

	// Update is called once per frame
	void Update () {
		// Only the moving modes do work; once UpdateSelect reports done, the plate goes back to
		// Normal so it accepts the next select change.
		switch(mode)
		{
		case Mode.Nop:
			break;

		case Mode.Normal:
			break;
			
		case Mode.OnSelect:
			if(this.UpdateSelect())
			{
				mode = Mode.Normal;
			}
			break;
		case Mode.OffSelect:
			if(this.UpdateSelect())
			{
				mode = Mode.Normal;
			}
			break;
		}
	}

	public void OffSelect()
	{
		// From rest, the move runs from the full selected pose to the normal pose; with the
		// default 3.5 s the speed is about 0.286 of the move per second.
		if(mode == Mode.Normal)
		{
			iconMoveSpeed  = 1f/SELECT_ICON_OFF_SEC;
			iconMoveRate	= 0f;
			iconMoveDstScale = NORMAL_ICON_SCALE;
			iconMoveSrcScale = SELECT_ICON_SCALE;
			iconMoveDstPosY = NORMAL_ICON_POS_Y;
			iconMoveSrcPosY = SELECT_ICON_POS_Y;
		}
		else if(mode == Mode.OnSelect)
		{
			iconMoveSpeed  = 1f/SELECT_ICON_OFF2_SEC;
			iconMoveRate	= 0f;
			iconMoveDstScale = NORMAL_ICON_SCALE;
			iconMoveSrcScale = iconTransform.localScale.x;
			iconMoveDstPosY = NORMAL_ICON_POS_Y;
			iconMoveSrcPosY = iconTransform.localPosition.y;
		}
		else
		{
			// 例外
			return;
		}

		// For a move from rest to unselected, the scale delta is 1 - 1.5 = -0.5 and the height
		// delta is 10 - 26 = -16.
		iconMoveScaleDelta = iconMoveDstScale - iconMoveSrcScale;
		iconMovePosYDelta = iconMoveDstPosY - iconMoveSrcPosY;

		// The sprite and arrow switch at once; only the icon animates.
		options.selected = false;

		//見た目を調整
		SetButtonSprite(options.selected);

		// 矢印を配置
		SetSideArrow(options.selected);

		mode = Mode.OffSelect;
	}

	public void OnSelect()
	{
		if(mode == Mode.Normal)
		{
			iconMoveSpeed  = 1f/SELECT_ICON_ON_SEC;
			iconMoveRate	= 0f;
			iconMoveDstScale = SELECT_ICON_SCALE;
			iconMoveSrcScale = NORMAL_ICON_SCALE;
			iconMoveDstPosY = SELECT_ICON_POS_Y;
			iconMoveSrcPosY = NORMAL_ICON_POS_Y;
		}
		else if(mode == Mode.OffSelect)
		{
			iconMoveSpeed  = 1f/SELECT_ICON_ON2_SEC;
			iconMoveRate	= 0f;
			iconMoveDstScale = SELECT_ICON_SCALE;
			iconMoveSrcScale = iconTransform.localScale.x;
			iconMoveDstPosY = SELECT_ICON_POS_Y;
			iconMoveSrcPosY = iconTransform.localPosition.y;
		}
		else
		{
			// 例外
			return;
		}

		iconMoveScaleDelta = iconMoveDstScale - iconMoveSrcScale;
		iconMovePosYDelta = iconMoveDstPosY - iconMoveSrcPosY;
		
		options.selected = true;

		//見た目を調整
		SetButtonSprite(options.selected);

		// 矢印を配置
		SetSideArrow(options.selected);
		
		mode = Mode.OnSelect;
	}
	
	private bool UpdateSelect()
	{
		bool done = false;

		var scale = 0f;
		var posY = 0f;

		float deltaTime = Time.deltaTime;

		// At 60 fps with a 3.5 s duration each frame adds about 0.0048, so the move takes roughly
		// 210 frames.
		iconMoveRate += deltaTime * iconMoveSpeed;

		// The last frame snaps to the exact destination values instead of using the curve.
		if(iconMoveRate >= 1f)
		{
			scale = iconMoveDstScale;
			posY = iconMoveDstPosY;
			done = true;
		}
		else
		{
			// The same curved factor scales both deltas, so scale and height move in step.
			float iconMoveCurveRate = ChallengeUtil.EaseOutExpo(0f, 1f, iconMoveRate);

			var add = iconMoveScaleDelta * iconMoveCurveRate;

			scale = iconMoveSrcScale + add;

			var addY = iconMovePosYDelta * iconMoveCurveRate;

			posY = iconMoveSrcPosY + addY;
		}

		// Writes only the y position and the x/y scale, keeping x and z from the current
		// transform.
		iconTransform.localPosition = new Vector3(iconTransform.localPosition.x, posY, iconTransform.localPosition.z);
		iconTransform.localScale = new Vector3(scale, scale, iconTransform.localScale.z);

		return done;
	}
}
