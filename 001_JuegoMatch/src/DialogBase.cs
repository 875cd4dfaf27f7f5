/*
 * Builds and runs a modal NGUI dialog. Init instantiates a prefab (a custom one or the bundled
 * NormalDialog2) under the current scene UI, registers it with NGUIDialogManager, wires the left,
 * center and right buttons, fills in the title and message, and moves it onto the resident top
 * layer. Update then drives a step machine Init → DialogIn → Update → DialogOut → End → Ended;
 * each transition waits for both the animator clip and the subclass Extend hook. During DialogIn
 * and DialogOut, Update also copies the animated widget's alpha onto the body's child widgets.
 * Button and back-key input is accepted only in the Update step. On destroy the component
 * unregisters, restores the comm mark, runs the close callback and destroys the dialog UI.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;

/// <summary>
/// ダイアログ表示基底クラス：NGUI専用
/// </summary>
public abstract class DialogBase : MonoBehaviour
{
    /// <summary>
    /// SetButtonColor uses these sprite names. Each color has a normal sprite and a pressed sprite.
    /// </summary>
    public const string SPRITE_NAME_BLUE = "StartDialog_BtnBg25";
    public const string SPRITE_NAME_BLUE_PRESSED = "StartDialog_BtnBg25_2";
    public const string SPRITE_NAME_YELLOW = "StartDialog_BtnBg31";
    public const string SPRITE_NAME_YELLOW_PRESSED = "StartDialog_BtnBg31_2";

    /// <summary>
    /// Set when a click passes the checks in OnClickButton or OnClickButtonCancel. OnDestroy clears
    /// it only if it still points to this instance. The static CurrentClose overloads close
    /// whatever it holds.
    /// </summary>
    public static DialogBase currentDialog = null;

    /// <summary>
    /// ダイアログ状態
    /// </summary>
    public enum Step
    {
        Init,   // 初期化
        DialogIn,   // ダイアログ出現
        Update, // 更新
        DialogOut,  // ダイアログ退場
        End,    // 終了
        Ended,  // 終了済み
    }

    /// <summary>
    /// Changed only by Update and Close. The first Update call after Init moves it to DialogIn.
    /// </summary>
    public Step step = Step.Init;
    /// <summary>
    /// 表示するボタン
    /// </summary>
    public enum ButtonType
    {
        /// <summary>
        /// Button visibility set in Init: One shows only the center button. Two and Tutorial show
        /// left and right, with left disabled for Tutorial. Zero and None hide all three. For
        /// back-key handling, One maps to the center button and every other type maps to cancel.
        /// </summary>
        One,
        Two,
        Zero,
        Tutorial,   // 左右手動
        None,   // ボタン表示無し
    }

	// 表示するとことのボタンとか
	private ButtonType buttonType = ButtonType.One; 

	/// <summary>
	/// ダイアログの親
	/// </summary>
	protected GameObject dialog;
	
	/// <summary>
	/// タイトルラベル
	/// </summary>
	private UILabel titleLabel;
	
	/// <summary>
	/// ダイアログアニメータ
	/// </summary>
	private Animator dialogAnimator;

	/// <summary>
	/// ダイアログのWidget
	/// BloomColor用：バス
	/// </summary>
	public UIWidget dialogWidget;
	/// <summary>
	/// Transform of the "Dialog" child. When the prefab lacks it, KeepDialogWidgets and
	/// UpdateChangeColor return without doing anything.
	/// </summary>
	private Transform dialogWidgetTrans;

	/// <summary>
	/// コールバック
	/// </summary>
	private SimpleButtonBase.buttonCallBack callback;
	/// <summary>
	/// callback serves the center and right buttons and the back key on One dialogs. callback2
	/// serves the left button and the cancel path.
	/// </summary>
	private SimpleButtonBase.buttonCallBack callback2;

	private const float DISP_X_POS = 0;
	/// <summary>
	/// SetDispDialog moves the body to this x offset to push it out of view without deactivating
	/// it. DISP_X_POS brings it back to 0.
	/// </summary>
	private const float NOT_DISP_X_POS = 100000;

	/// <summary>
	/// ボディ名
	/// </summary>
	private string bodyName;

	/// <summary>
	/// NGUIDialogManager 上での管理番号
	/// </summary>
	private int dialogIndex;

	/// <summary>
	/// Options read by Init. With the defaults, buttonType is One (the enum's first member) and the
	/// center button reads "OK".
	/// </summary>
	public class InitParam {
		public static readonly Vector2 defaultSize = new Vector2(660f, 500f);
		public static readonly Vector2   bigSize = new Vector2(660f, 500f);

        public ButtonType buttonType;
        public SimpleButtonBase.buttonCallBack callback;
        public SimpleButtonBase.buttonCallBack callback2;
        public string title = "ダイアログタイトル";
		public string message = "テストメッセージ";
		public string buttonLeft = "";
		public string buttonCenter = "OK";
		public string buttonRight = "";
		public GameObject customPrefab = null;
		public string bodyName = "Normal";
		public UIWidget.Pivot messagePivot = UIWidget.Pivot.Left;
		public Vector2 size = defaultSize;
		public SimpleButtonBase.buttonCallBack startDialogInCallback = null;
		public SimpleButtonBase.buttonCallBack endDialogInCallback = null;

		/// <summary>
		/// Fills every field except messagePivot and endDialogInCallback. Those keep their defaults
		/// unless set on the returned object before it is used.
		/// </summary>
		public static InitParam Create( ButtonType buttonType, Vector2 size, string title, string message, string buttonLeft, string buttonCenter, string buttonRight, SimpleButtonBase.buttonCallBack callback, SimpleButtonBase.buttonCallBack callback2 = null, string bodyName = "Normal", GameObject customPrefab = null, SimpleButtonBase.buttonCallBack startDialogInCallback = null )
		{
			InitParam initParam = new InitParam();
			initParam.buttonType = buttonType;
			initParam.size = size;
			initParam.title = title;
			initParam.message = message;
			initParam.buttonLeft = buttonLeft;
			initParam.buttonCenter = buttonCenter;
			initParam.buttonRight = buttonRight;
			initParam.callback = callback;
			initParam.callback2 = callback2;
			initParam.bodyName = bodyName;
			initParam.customPrefab = customPrefab;
			initParam.startDialogInCallback = startDialogInCallback;
			return initParam;
		}
	};

	// 初期化用要素
	private InitParam initParam;

	/// <summary>
	/// 中央ボタン
	/// </summary>
	private Transform	buttonCenter;

	/// <summary>
	/// ベースパネル
	/// </summary>
	protected UIPanel basePanel;

	/// <summary>
	/// ボタンを色変更したいとき
	/// </summary>
	public enum ButtonColor {
		Blue,
		Yellow,
	};
	public enum ButtonPosition {
		Left,
		Center,
		Right,
	};
	/// <summary>
	/// Init adds an entry only for button objects found in the prefab, which is why every lookup
	/// checks ContainsKey first.
	/// </summary>
	protected Dictionary<ButtonPosition, SimpleSpriteButton> dialogButton = new Dictionary<ButtonPosition, SimpleSpriteButton>();

    public Animator DialogAnimator
	{
		get {
			return dialogAnimator;
		}
	}

    /// <summary>
    /// BackKeyを許可するかどうか
    /// true：許可しない
    /// false：許可する
    /// </summary>
    public bool IsNotUseBackKey {
        get {
            return isNotUseBackKey;
        }
        set {
            isNotUseBackKey = value;
        }
    }

	/// <summary>
	/// Overrides nothing, so every Extend hook reports completion immediately.
	/// </summary>
	private sealed class DefaultDialog : DialogBase
	{
	}

	/// <summary>
	/// ダイアログ生成
	/// </summary>
	public static DialogBase Create(GameObject go, InitParam initParam)
	{
		// Init runs right away, but Unity calls Update only on later frames, so step stays Init
		// until then.
		DialogBase itemDialog = go.AddComponent<DefaultDialog>();
		itemDialog.Init(initParam);
		return itemDialog;
	}

    /// <summary>
    /// おまけ程度に...
    /// レイヤーの変更
    /// </summary>
    /// <param name="go"></param>
    /// <param name="layer"></param>
    void ChangeLayer(GameObject go, int layer)
    {
        // Depth-first recursion over every descendant transform, inactive children included.
        Transform tran = go.transform;
        go.layer = layer;
        for (int i = 0; i < tran.childCount; i++) {
            ChangeLayer(tran.GetChild(i).gameObject, layer);
        }
    }

    /// <summary>
    /// 親をResidentに変更する
    /// </summary>
    public void ChangeParentResident()
    {
        // Runs only when UIManager's resident and the dialog both exist. It reparents under
        // topResident, resets to the local origin and sets the whole subtree to the NGUITOP layer.
        if (UIManager.instance.resident != null && dialog != null)
        {
            dialog.transform.parent = UIManager.instance.topResident.transform;
            dialog.transform.localPosition = Vector3.zero;
            ChangeLayer(dialog, (int)LayerDef.Layer.NGUITOP);
        }
    }

    /// <summary>
    /// 親をSceneUIに戻す
    /// </summary>
    public void ChangeParentSceneUI()
    {
        // Reverse of ChangeParentResident: moves under the current scene UI and sets the subtree
        // to the NGUI layer. Does nothing when there is no scene UI.
        GameObject sceneUI = SceneManager.instance.GetNowSceneUI();
        if (sceneUI != null)
        {
            dialog.transform.parent = sceneUI.transform;
            dialog.transform.localPosition = Vector3.zero;
            ChangeLayer(dialog, (int)LayerDef.Layer.NGUI);
        }
    }


	/// <summary>
	/// センターのボタンを返す
	/// </summary>
	public UIWidget GetCenterButton()
	{
		// Returns the center button found in Init, even when that button was hidden because the
		// type is not One.
		return SimpleButtonUtility.GetButtonWidget(buttonCenter.gameObject);
	}

	/// <summary>
	/// ボタンの色変更
	/// </summary>
	public void SetButtonColor( ButtonPosition position, ButtonColor color )
	{
		// Positions with no button are ignored. Blue pairs with a white label, yellow with a black
		// one.
		if( !dialogButton.ContainsKey(position) )
			return;
		switch (color) {
		case ButtonColor.Blue:
			dialogButton[position].SetSpriteName( SPRITE_NAME_BLUE );
			dialogButton[position].SetPressedSpriteName( SPRITE_NAME_BLUE_PRESSED );
			dialogButton[position].SetLabelColor( Color.white );
			break;
		case ButtonColor.Yellow:
			dialogButton[position].SetSpriteName( SPRITE_NAME_YELLOW );
			dialogButton[position].SetPressedSpriteName( SPRITE_NAME_YELLOW_PRESSED );
			dialogButton[position].SetLabelColor( Color.black );
			break;
		}
	}
	
	/// <summary>
    /// ダイアログ生成
    /// </summary>
	protected void Init( InitParam initParam )
	{
		// Kept for the DialogIn callbacks in Update and for the logging in OnDestroy.
		this.initParam = initParam;

		// パラメータ保持
		buttonType = initParam.buttonType;
		callback = initParam.callback;
		callback2 = initParam.callback2;
		bodyName = initParam.bodyName;

		// Starts each dialog with the one-press-per-frame guard open and with cancel allowed to
		// close the dialog.
		bBackInFrame = false;
        isNotCloseOnCancel = false;

        if (initParam.title != null)
        {
            DebugUtils.Log("CreateDialog:title=" + initParam.title, DebugUtils.Hockey.SEND_NEVER);
        }
        if (initParam.message != null)
        {
            DebugUtils.Log("CreateDialog:message=" + initParam.message, DebugUtils.Hockey.SEND_NEVER);
        }

		// ダイアログを生成する
		GameObject parent = SceneManager.instance.GetNowSceneUI();
		// A customPrefab, when given, replaces the bundled default.
		GameObject childTemp = initParam.customPrefab == null ? BundleResource.Load<GameObject>("Common/Dialog/NormalDialog2.prefab") : initParam.customPrefab;
		GameObject child = NGUITools.AddChild(parent, childTemp);

        basePanel = child.GetComponent<UIPanel>();
        // Base depth 100. Later every child panel is shifted by dialogIndex so stacked dialogs
        // draw in order; for example, index 2 gives 102.
        basePanel.depth = 100;

		dialog = child;

		// マルチダイアログマネージャに通知する
		dialogIndex = -1;
        if (NGUIDialogManager.instance != null)
        {
			dialogIndex = NGUIDialogManager.instance.StartDialog(this);
        }

		// Dialogの取得（ボタンアニメOFF用）
        Transform dialogTrans = dialog.transform.FindChild("Dialog");
        if (dialogTrans != null)
        {
            dialogObj = dialogTrans.gameObject;
        }

        //---------------------------------------------
        // 手前の透過を変更する
        //---------------------------------------------
        SetMostBottomBackGroundImage();
        
		// Looks for the Animator on the root first, then on the "Dialog" child. The clip played is
		// bodyName + "DialogIn", e.g. "NormalDialogIn" with the default body name.
		dialogAnimator = dialog.GetComponent<Animator>();
		if( dialogAnimator != null ) {
		}
        else
        {
            // @Memo ちょっと冗長なコード
        	Transform dialogObject = dialog.transform.FindChild ("Dialog");
			if (dialogObject != null) {
				dialogAnimator = dialogObject.GetComponent<Animator>();
			}
		}
		if( dialogAnimator != null ) {
			dialogAnimator.Play(bodyName + "DialogIn", 0, 0 );
		}

		dialogWidgetTrans = dialog.transform.FindChild ("Dialog");
		if (dialogWidgetTrans != null) {
			dialogWidget = dialogWidgetTrans.GetComponent<UIWidget>();
		}

        // ボタン作成(左)
        Transform ButtonLeftObj = dialog.transform.FindChild("Dialog/Button/ButtonLeft");
        if (ButtonLeftObj != null)
        {
            // The left button always routes to the cancel handler and plays the Cancel sound.
            SimpleSpriteButton ssb = SimpleButtonUtility.GetOrCreate< SimpleSpriteButton >( ButtonLeftObj.gameObject, OnClickButtonCancel, ButtonPosition.Left );
            ssb.SetLabel(initParam.buttonLeft);
            ssb.soundLabel = SoundLabel.SEEvent.Cancel;
			// The left button is disabled only for Tutorial; other types leave it enabled.
			ssb.SetEnable(!(buttonType == ButtonType.Tutorial), false, false );
			dialogButton[ButtonPosition.Left] = ssb;

			if (buttonType == ButtonType.Two || buttonType == ButtonType.Tutorial) {
				// 2択
			} else {
				// 2択でない場合は非表示にする
				ButtonLeftObj.gameObject.SetActive(false);
			}
        }

		// ボタン作成(中央)
		buttonCenter = dialog.transform.FindChild("Dialog/Button/ButtonCenter");
		if (buttonCenter != null)
		{
			// Center and right both route to OnClickButton and pass their own ButtonPosition as
			// the parameter.
			SimpleSpriteButton ssb = SimpleButtonUtility.GetOrCreate< SimpleSpriteButton >( buttonCenter.gameObject, OnClickButton, ButtonPosition.Center );
			ssb.SetLabel(initParam.buttonCenter);
			dialogButton[ButtonPosition.Center] = ssb;

			// 1択の場合のみ表示する
			if (buttonType != ButtonType.One) {
				buttonCenter.gameObject.SetActive(false);
			}
		}

        // ボタン作成(右)
        Transform ButtonRightObj = dialog.transform.FindChild("Dialog/Button/ButtonRight");
        if (ButtonRightObj != null)
        {
            SimpleSpriteButton ssb = SimpleButtonUtility.GetOrCreate< SimpleSpriteButton >( ButtonRightObj.gameObject, OnClickButton, ButtonPosition.Right );
            ssb.SetLabel(initParam.buttonRight);
			dialogButton[ButtonPosition.Right] = ssb;

            if (buttonType == ButtonType.Two || buttonType == ButtonType.Tutorial) {
				// 2択
			} else {
				// 2択でない場合は非表示にする
				ButtonRightObj.gameObject.SetActive(false);
			}
		}


		// タイトル部分
        Transform titleObj = dialog.transform.FindChild("Dialog/Title");
        if (titleObj != null)
        {			
			titleLabel = titleObj.GetComponent< UILabel >();
			if( titleLabel != null ) {
				titleLabel.text = initParam.title;
			}
		}
		
		// メッセージ部分
        Transform messageObj = dialog.transform.FindChild("Dialog/Message");
        if (messageObj != null)
        {			
			UILabel messageLabel = messageObj.GetComponent< UILabel >();
			if( messageLabel != null ) {
				messageLabel.SetLineEndWrapText(initParam.message);
				// The message pivot comes from InitParam and defaults to Left.
				messageLabel.pivot = initParam.messagePivot;
			}
		}
        
        // daialogIndexが有効な値で、かつ 0より 大きい場合
        if (dialogIndex > 0)
        { 
			// Only a positive index shifts depths, so index 0 keeps the prefab's values. For
			// example, index 1 turns 100 into 101.
			UIPanel[] panels = dialog.GetComponentsInChildren<UIPanel>();
			foreach (UIPanel it in panels) {
				it.depth += dialogIndex;
			}
		}

		// 初期化にはダイアログを見えなくしておく
		UpdateChangeColor(new Color(1, 1, 1, 0));

        // The dialog is created under the scene UI, then moved to the resident top layer here.
        ChangeParentResident();
	}

    /// <summary>
    /// 初期化
    /// </summary>
    public virtual void Start()
	{
	}


    /// <summary>
	/// 初期にやっとくこと
	/// </summary>
	protected virtual void ExtendFirstStep() { }

	/// <summary>
	/// ダイアログ入場拡張
	/// Falseが返ると処理中になる
	/// </summary>
	protected virtual bool ExtendDialogIn() { return true; }

	/// <summary>
	/// ダイアログ退場拡張
	/// Falseが返ると処理中になる
	/// </summary>
	protected virtual bool ExtendDialogOut() { return true; }

	/// <summary>
	/// 終わる時にやる処理
	/// </summary>
	protected virtual void ExtendClose() { } 

	/// <summary>
	/// 更新
	/// </summary>
	public virtual void Update()
	{
		// Each frame handles exactly one step.
		switch( step ){
        
        // 初期化
        case Step.Init:
			// Restarts the in-clip from time 0 at normal speed.
			if( dialogAnimator != null ) {
				dialogAnimator.Play(bodyName + "DialogIn", 0, 0 );
				dialogAnimator.speed = 1.0f;
			}

			// Resets the completion latches so both phases wait for the animator side and the
			// Extend side.
			bDialogInSystem = false;
			bDialogOutSystem = false;
			bDialogInExtend = false;
			bDialogOutExtend = false;

            ExtendFirstStep();

            step = Step.DialogIn;

            // モーション動画の表示がブレないように処理追加
            CommMarkPanel.instance.SetDispForceOff(true);
            // Remembered so that the comm mark is restored only once, either in DialogOut or in
            // OnDestroy.
            isSetCommMarkForceOff = true;
                       
			break;

		// ダイアログ・イン
		case Step.DialogIn:
			// Caches the body widgets and their base alphas on the first DialogIn frame; later
			// calls return early.
			KeepDialogWidgets();
			if( dialogAnimator != null ) {
				AnimatorStateInfo info = dialogAnimator.GetCurrentAnimatorStateInfo( 0 );
				// When the clip reaches its end (normalizedTime ≥ 1), it is pinned to the last
				// frame at speed 0. The open sound and startDialogInCallback then fire once,
				// guarded by the latch. Without an animator this side completes immediately.
				if( !bDialogInSystem && info.normalizedTime >= 1.0f ) {
					dialogAnimator.Play( bodyName + "DialogIn", 0, 1.0f );
					dialogAnimator.speed = 0;
			        SoundProxy.instance.PlaySoundEffect( SoundLabel.SEEvent.WindowOpen);

					if (initParam.startDialogInCallback != null) {
						initParam.startDialogInCallback( dialog );
					}

					bDialogInSystem = true;
				}
			}
			else {
				bDialogInSystem = true;
			}

			if( !bDialogInExtend ) {
				// The hook is polled every frame until it returns true, and that result is then
				// latched.
				bDialogInExtend = ExtendDialogIn();
			}
			
			// システム側もExtend側も終了したら 終了！
			if( bDialogInSystem && bDialogInExtend ) {
				// ボタンのアニメが再生されないように対策する
				foreach( var it in dialogButton ) {
					// Null buttons are skipped through Unity's bool conversion.
					SimpleSpriteButton ssb = it.Value;
					if( ssb ) {
						var button = ssb.button;
						button.defaultColor = Color.white;
					}
				}

				// コールバック
				if (initParam.endDialogInCallback != null) {
					// Runs once, just before the dialog starts accepting input.
					initParam.endDialogInCallback( dialog );
				}

				step = Step.Update;
			}
			
			// ダイアログのBloomColorを変更
			if( dialogWidget != null ) {
				// Copies the animated widget's current alpha onto all cached widgets each frame,
				// so the children fade with the animation.
				UpdateChangeColor( dialogWidget.color );
			}
			break;

        // 更新
        case Step.Update:
			// Cleared every frame, so the bBackInFrame guard accepts at most one press between
			// Update calls.
			bBackInFrame = false;

            // The back key also reaches the cancel path on Zero and None dialogs. Cancel closes
            // the dialog unless isNotCloseOnCancel is set.
            if (IsNotUseBackKey == false) {
	            // カドボ対策
                if (buttonType == ButtonType.One) {
                    if (DetectBackKey.IsBackKey()) {
                        SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.Decide);
						OnClickButton( ButtonPosition.Center );
                    }
                    else {
						// 何もせず
                    }

	            } else {
	                if (DetectBackKey.IsBackKey()) {
                        SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.Back);
						OnClickButtonCancel( ButtonPosition.Left );
	                }
	            }
            }
			
            break;
        
        // ダイアログ・アウト
        case Step.DialogOut:
			if( dialogAnimator != null ) {
				AnimatorStateInfo info = dialogAnimator.GetCurrentAnimatorStateInfo( 0 );
				// Same latch as DialogIn, applied to the out-clip with the close sound.
				if( !bDialogOutSystem && info.normalizedTime >= 1.0f ) {
					dialogAnimator.Play( bodyName + "DialogOut", 0, 1.0f );
					dialogAnimator.speed = 0;
                    SoundProxy.instance.PlaySoundEffect( SoundLabel.SEEvent.WindowClose);
					bDialogOutSystem = true;
				}
			}
			else {
				bDialogOutSystem = true;
			}
			
			if( !bDialogOutExtend ) {
				bDialogOutExtend = ExtendDialogOut();
			}
			if( bDialogOutSystem && bDialogOutExtend ) {
                // 通信マーク制御用
                CommMarkPanel.instance.RestoreDispForceOff();
                // Cleared here so that OnDestroy does not restore the comm mark a second time.
                isSetCommMarkForceOff = false;

                step = Step.End;
            }
			
			// ダイアログのBloomColorを変更
			if( dialogWidget != null ) {
				UpdateChangeColor( dialogWidget.color );
			}

			break;
        
        // 終了
        case Step.End:
			// The backdrop is recomputed while this dialog is still registered. Step is set to
			// Ended before Destroy because Unity defers destruction, so any further Update call
			// does nothing.
			SetMostBottomBackGroundImage();
            step = Step.Ended;
            // Only the component is destroyed here; its OnDestroy then destroys the dialog UI.
            Destroy(this);
            break;
       
        // 既に終了
        case Step.Ended:
            break;
        }
	}

	/// <summary>
	/// ダイアログのWidgetを保持しておく
	/// </summary>
	void KeepDialogWidgets()
	{
		// Returning early once the cache exists means base alphas are captured once, from the
		// prefab values.
		if( dialogWidgetTrans == null ) {
			return;
		}
		if( dialogWidgets != null ) { 
			return;
		}
		
		myDilaogWidget = dialogWidgetTrans.GetComponent< UIWidget >();
		// By default this includes the root widget itself and skips inactive children.
		dialogWidgets = dialogWidgetTrans.GetComponentsInChildren< UIWidget >();
		if( dialogWidgets == null ) {
			return;
		}
		
		dialogAlphas = new float[dialogWidgets.Length];
		for (int i=0; i<dialogWidgets.Length; i++) {
			dialogAlphas[i] = dialogWidgets[i].color.a;
		}
	}
	
	/// <summary>
	/// ダイアログのWidgetの色を変更する
	/// </summary>
	void UpdateChangeColor( Color col )
	{
		if( dialogWidgetTrans == null ) {
			return;
		}
		if( dialogWidgets == null ) { 
			return;
		}

		// Example: with col.a 0.5, a child whose base alpha is 0.8 gets 0.4, while the root widget
		// gets 0.5 directly.
		for( int i=0; i<dialogWidgets.Length; i++) {
			Color setCol = dialogWidgets[i].color;
			// @Memo 背景部分はBloomが掛からないように、不透明だけとする（見た目の問題）
			if( myDilaogWidget == dialogWidgets[i] ) {
				setCol.a = col.a;
			}
			else {
				setCol.a = col.a * dialogAlphas[i];
			}
			dialogWidgets[i].color = setCol;
		}
	}

	/// <summary>
	/// When true, cancel still runs callback2 but does not start Close.
	/// </summary>
	public bool isNotCloseOnCancel = false;

	/// <summary>
	/// 終了
	/// </summary>
	public void Close(SimpleButtonBase.buttonCallBack _closeEndCallback)
	{
		// The callback is stored even when Close then does nothing. OnDestroy invokes it with the
		// component's host GameObject.
		closeEndCallback = _closeEndCallback;
		Close ();
	}
	
	/// <summary>
	/// 終了
	/// </summary>
	public void Close()
	{
		// Close acts only in the Update step; calls during DialogIn or later are ignored. It plays
		// the out-clip from the start, or goes straight to End when there is no dialog object.
		// ExtendClose runs in both cases.
		if( step == Step.Update ) {
			if( dialog != null ) {
				if( dialogAnimator != null ) {
					dialogAnimator.Play(bodyName + "DialogOut");
					dialogAnimator.speed = 1.0f;
				}
				
				SetMostBottomBackGroundImage();
				step = Step.DialogOut;
			}
			else {
				step = Step.End;
			}

            ExtendClose();
        }
	}

	/// <summary>
	/// 手前の背景画像を変更する
	/// </summary>
	void SetMostBottomBackGroundImage()
	{
        // ダイアログの数
        int dialogNum = NGUIDialogManager.instance.GetDialogCount();
        // Nothing to update when no dialogs are registered.
        if (dialogNum <= 0) {
            return;
        }

        // 死んでいないダイアログの数のチェック
        int endialogNum = 0;
        int singleDialogIndex = -1;
		// Counts the non-null entries and remembers the first one.
		for (int i=0; i<dialogNum; i++) {
            DialogBase db = NGUIDialogManager.instance.GetDialog(i);
            if (db != null)
            {
                if (singleDialogIndex < 0)
                {
                    singleDialogIndex = i;
                }
                endialogNum++;
            }
        }

		// With one live dialog, that dialog gets its backImage. Otherwise only the second live
		// dialog in index order shows it and all others hide it; for example, with live entries at
		// indices 0, 2 and 3, only index 2 shows it.
		if ( endialogNum == 1 ) {
			// ダイアログが１個だけの場合
			DialogBase dialogInfo = NGUIDialogManager.instance.GetDialog( singleDialogIndex );
			SetBackImage( dialogInfo.dialog, true );
		} else {
			// 複数ダイアログの代表を選ぶ
			// いくつかの選択ルールがあると思いますが現在は番号が２番目のものを使用します

			endialogNum = 0;
			for ( int i=0; i<dialogNum; ++i ) {
				DialogBase dialogInfo = NGUIDialogManager.instance.GetDialog(i);
				if (dialogInfo != null) {
					if (endialogNum == 1) {
						SetBackImage ( dialogInfo.dialog, true );
					} else {
						SetBackImage( dialogInfo.dialog, false );
					}
					endialogNum++;
				}
			}
		}
	}


	/// <summary>
	/// カレントダイアログを閉じる
	/// </summary>
    static public void CurrentClose()
	{
		// Does nothing when no dialog is current.
		if (currentDialog != null) {
            currentDialog.Close();
        }
	}

	/// <summary>
	/// カレントダイアログを閉じる
	/// </summary>
	static public void CurrentClose(SimpleButtonBase.buttonCallBack _closeEndCallback)
	{
		if (currentDialog != null) {
            currentDialog.Close(_closeEndCallback);
        }
	}

	/// <summary>
	/// 終了状態にあるかどうか
	/// </summary>
	public bool IsClosed()
	{
		// Returns true only while step is End; every other step, Ended included, gives false.
		if( step == Step.Init ){
			return false;
		}
		return step == Step.End;
	}

	/// <summary>
	/// ボタンクリック時
	/// </summary>
	public void OnClickButton(object param)
	{
		// ボタン自体のエナブル設定を見る
		if (param != null) {
			// A null parameter skips these checks, and so does a position that has no button
			// entry. A button that is null, inactive or disabled makes the click be ignored.
			ButtonPosition pos = (ButtonPosition)param;
			if (dialogButton.ContainsKey(pos))
			{
				// ボタンがない場合
				if(dialogButton[pos] == null )
					return;

				// 非アクティブ
				if( !dialogButton[pos].gameObject.activeSelf )
					return;

				// エナブルでない
				if( !dialogButton[pos].IsEnable() )
					return;
			}
		}

		// ダイアログ更新中でなければ何もしない
		if (step != Step.Update) {
			return;
		}
		
		currentDialog = this;
		
		// 1択
		if (buttonType == ButtonType.One) {
			// For One dialogs the guard fires the callback at most once per frame; other types
			// fire it on every accepted press. This method never closes the dialog itself.
			if (bBackInFrame == false) {
				
				// コールバックが設定している場合
				if (callback != null) {
					callback(param);
				}
				
				bBackInFrame = true;
			}
		}
		else {
			if (callback != null) {
				callback(param);
			}
		}
	}

	/// <summary>
	/// ボタンクリック時
	/// </summary>
	public void OnClickButtonCancel(object param)
	{
		// ボタン自体のエナブル設定を見る
		if (param != null) {
			ButtonPosition pos = (ButtonPosition)param;
			if (dialogButton.ContainsKey(pos))
			{
				// ボタンがない場合
				if(dialogButton[pos] == null )
					return;

				// 非アクティブ
				if( !dialogButton[pos].gameObject.activeSelf )
					return;

				// エナブルでない
				if( !dialogButton[pos].IsEnable() )
					return;
			}
		}

        // ダイアログ更新中でなければ何もしない
        if (step != Step.Update) {
            return;
        }

		// 2択
		if (bBackInFrame == false) {
			
			currentDialog = this;
			if( !isNotCloseOnCancel ) {
				Close();
			}
			
			// コールバックが設定している場合
			if (callback2 != null) {
				callback2(param);
			}
			bBackInFrame = true;
		}
	}

	/// <summary>
	/// 裏画像をオンにセットするか
	/// </summary>
	void SetBackImage( GameObject obj, bool sw )
	{
		// finalize阻止
		if (obj != null)
		{
			// Looks for a direct child named "backImage". On, its widget is enabled at alpha 0.5
			// and activated; off, it is disabled and deactivated. A missing child means nothing
			// happens.
			Transform backImageObj = obj.transform.FindChild("backImage");
			if( backImageObj != null ) {
				UIWidget backWidget = backImageObj.GetComponent< UIWidget >();
				if( sw ) {
					if( backWidget != null ) {
						backWidget.enabled = true;
						backWidget.alpha = 0.5f;
					}
					backImageObj.gameObject.SetActive( true );
				} else {
					if( backWidget != null ) {
						backWidget.enabled = false;
					}
					backImageObj.gameObject.SetActive( false );
				}
			}
		}
	}

    /// <summary>
    /// ダイアログを削除する
    /// </summary>
    void OnDestroy()
	{
        // Mirrors the creation logging in Init.
        if (initParam.title != null ){
            DebugUtils.Log("DestroyDialog:title=" + initParam.title, DebugUtils.Hockey.SEND_NEVER);
        }
        if ( initParam.message != null ){
            DebugUtils.Log("DestroyDialog:message=" + initParam.message, DebugUtils.Hockey.SEND_NEVER);
        }

        // 通信マーク制御用先に制御終了
        if (isSetCommMarkForceOff) {
            CommMarkPanel.instance.RestoreDispForceOff();
            isSetCommMarkForceOff = false;
        }

		// マルチダイアログマネージャに終了を通知する
        if (NGUIDialogManager.instance != null)
        {
			// Unregisters first so the backdrop is recomputed without this dialog.
			NGUIDialogManager.instance.EndDialog(this);
			SetMostBottomBackGroundImage();
		}

		// クローズのコールバック指定がある場合
		if( closeEndCallback != null ) {
			// Receives the component's host GameObject, not the dialog UI.
			closeEndCallback( gameObject );
		}
		
        // 破棄
        if (dialog != null)
        {
			// The dialog UI was instantiated as its own child object, so it is destroyed
			// separately here.
			Destroy(dialog);
        }

        // AND対策
        if (currentDialog == this)
        {
            currentDialog = null;
        }        
    }

	/// <summary>
	/// ダイアログオブジェクトを返す
	/// </summary>
	public GameObject GetDialogUI()
	{
		return dialog;
	}

	/// <summary>
	/// SimpleSpriteButtonを返す
	/// </summary>
	/// <returns><c>SimpleSpriteButton</c> <c>null</c>ならそんなボタンはない</returns>
	public SimpleSpriteButton GetSimpleSpriteButton( ButtonPosition buttonPositionName )
	{
		// Returns null when the prefab had no button at that position.
		if (dialogButton.ContainsKey (buttonPositionName))
		{
			return dialogButton [buttonPositionName];
		}

		return null;
	}

	/// <summary>
	/// ボタンをルールに基づいて有効・無効にする
	/// </summary>
	public void SetEnabled( ButtonPosition position, bool enabled )
	{
		if( dialogButton.ContainsKey( position ) ) {
			// Unknown positions are ignored. The extra arguments match the SetEnable call in Init.
			dialogButton[position].SetEnable( enabled, false, false );
		}
	}

    // コード的に汚くてすみませんが、
    // ようはアニメーションのON/OFFためにbodyに入っているダイアログ本文を取っています
	private GameObject dialogObj = null;

	// バスのためのウィジットトランスフォーム
	// ダイアログのWidgetを保持
	// ダイアログのbloomを個別に変更するために必要
	private UIWidget[] dialogWidgets = null;
	private UIWidget myDilaogWidget = null;
	private float[] dialogAlphas;


	/// <summary>
	/// ダイアログオブジェクトを返す
	/// </summary>
	public GameObject GetDialogObj()
	{
		return dialogObj;
	}

    public void SetDispDialog(bool sw) 
	{
		// Does nothing without the "Dialog" child. Only x changes; y and z are kept.
		if (dialogObj == null)
			return;
		if( sw ) {
			dialogObj.transform.localPosition = new Vector3( DISP_X_POS, dialogObj.transform.localPosition.y, dialogObj.transform.localPosition.z );
		}
		else {
			dialogObj.transform.localPosition = new Vector3( NOT_DISP_X_POS, dialogObj.transform.localPosition.y, dialogObj.transform.localPosition.z );
		}
    }

	/// <summary>
	/// 通信マーク制御用フラグ
	/// </summary>
	private bool isSetCommMarkForceOff;

	/// <summary>
	/// Set by Close(callback) and invoked in OnDestroy.
	/// </summary>
	private SimpleButtonBase.buttonCallBack closeEndCallback;

	/// <summary>
	/// One-press guard, reset on every frame spent in the Update step.
	/// </summary>
	private bool bBackInFrame;
    private bool isNotUseBackKey = false;
	
	/// <summary>
	/// Per-phase completion latches: System means the clip finished or there is no animator, Extend
	/// means the hook returned true. All four are reset in the Init step.
	/// </summary>
	private bool bDialogInSystem = false;
	private bool bDialogOutSystem = false;
	private bool bDialogInExtend = false;
	private bool bDialogOutExtend = false;
}
