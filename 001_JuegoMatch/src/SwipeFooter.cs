/*
 * Lays out a row of page plates on an elliptical arc around a center point, lets the user drag or
 * swipe them sideways, and makes a plate the current page once it passes a threshold angle. Spawn
 * takes the prefab from a pool and calls Init, which builds one plate per page (three copies of
 * every page when looping), hooks the drag, swipe and cancel callbacks of SwipeFooterArea, and
 * sets up the footer buttons, pager and side arrows. Input callbacks only record an angle delta or
 * start an animated move. Update applies that delta once per frame through the limit check, plate
 * placement, depth and alpha sorting, center detection and the background fade mask. Page changes
 * go through UpdatePageObject, which toggles page objects and calls back to the owner, while
 * queued forced moves step one plate per animated swipe until the requested plate is centered.
 */
using UnityEngine;
using Torravan;
using System.Collections.Generic;

//--------------------------------------------------------------------------------------
// スワイプフッター
//--------------------------------------------------------------------------------------
public class SwipeFooter : MonoBehaviour, ISpawnable
{
	/// <summary>
	/// Depth given to the plate nearest the center; each plate farther out gets DEPTH_STEP less,
	/// added on top of its widgets' own prefab depths.
	/// </summary>
	const int DEPTH_TOP = 100;
	const int DEPTH_STEP = 10;

	/// <summary>
	/// Callback types handed in through Options; several of them are invoked just after the static
	/// current is set to this footer.
	/// </summary>
	public delegate void ButtonPressed(object param);
	public delegate void CallbackChange(int now, int prev, GameObject nowObj, GameObject prevObj);
	public delegate void CallbackForcePlate(object param);
	public delegate void CallbackSetupPlate(int no, GameObject obj);

	/// <summary>
	/// Caller-supplied configuration; Init copies the scales and radius into fields and rewrites
	/// dispPlateNum and useSideArrow in place, so the caller's object is changed by Init.
	/// </summary>
	[System.Serializable]
	public class Options
	{
		// スワイプフッター座標
		public Vector2 swipeFooterPosition = new Vector2(0f, 0f);
		// スワイプフッター高さ
		public int swipeFooterHeight = 230;
		// 表示するプレートの数
		public int dispPlateNum;
		// 開始番号
		public int startNo;
		// プレート
		public GameObject[] pageTable;
		// プレートのプレハブパス
		public string[] platePathTable;
		// フッターの変わった時のコールバック関数
		public CallbackChange callbackChange;
		// プレートの初期化用コールバック関数
		public CallbackSetupPlate callbackSetupPlate;
		// ページャー
		public bool usePager = true;
		// バックボタン押した時の関数
		public ButtonPressed backButtonPressed;
		// バックボタンのラベル
		public string backButtonLabel;
		// ネクストボタン押した時の関数
		public ButtonPressed nextButtonPressed;
		// ネクストボタンのラベル
		public string nextButtonLabel;
		// 中心位置
		public Vector3 centerPosition = new Vector3(0f, -10f, 0f);
		// 円のスケール
		public Vector2 circleScale = new Vector2(0.8f, 1f);
		// スワイプの開始しきい値
		public int dragThreshold = 25;
		// 背景のフェードを使用するか
		public bool useFade = true;
		// 背景のフェード位置
		public Vector3 fadeMaskPosition = new Vector3(0f, 120f, 0f);
		// ページオンオフを使うか？
		public bool usePageOnOff = true;
		// ページャー位置
		public Vector2 pagerPosition = new Vector2(0f, 0f);
		// 背景を使うか
		public bool useBackground = true;
		/// <summary>
		/// When set, replaces the pager options Init would otherwise build from pageMax, nowNo and
		/// pagerPosition.
		/// </summary>
		public PagerControl.Options pagerOpt = null;
		// 横の矢印リソースを使うか
		public bool useSideArrow = true;
		// 矢印リソースのオフセット
		public Vector2 arrowOffset = new Vector2(318f, 59f);
		public float smallScale = 0.7f;
		public float normalScale = 1f;
		public float radius = 500f;
		public int swipeAreaX = 0;
		public int swipeAreaY = -533;
		/// <summary>
		/// With more than one page, makes Init build three copies of every page so plates can be
		/// recycled from one edge to the other and swipes wrap around at the ends.
		/// </summary>
		public bool loop = false;
	}

	/// <summary>
	/// Holds a widget's depth from the prefab so UpdateWidgets can re-add it to the per-plate depth
	/// every frame instead of accumulating offsets.
	/// </summary>
	public class KeepDepth
	{
		public UIWidget widget;
		public int depth;
	}

	/// <summary>
	/// Runtime record of one plate. ang is its signed angle from the center in degrees (0 is
	/// centered, positive lies to the right), absAng its magnitude after the last move; myNo is its
	/// index in plateTbl, and its page is ModPageMax(myNo).
	/// </summary>
	public class Plate
	{
		public int myNo;
		public Transform transform;
		public float ang;
		public float absAng;
		public float preAbsAng;
		public List<KeepDepth> keepDepthTbl;
		public UIWidget topWidget;
		
		public UIWidget		frontPlate;
		public UIWidget		backPlate;
		public UIWidget		frontLight;
		/// <summary>
		/// Set only when the root has a UIWidget and both FrontPlate and BackPlate widgets were
		/// found; only then does MovePlates fade frontPlate.
		/// </summary>
		public bool bDissolve;
		public Transform	plateTop;
	}

	private WidgetCommonFooter.Options m_footerOptions = new WidgetCommonFooter.Options();
	/// <summary>
	/// Points at the footer that is about to invoke a callback, so handlers can reach it without
	/// holding a reference.
	/// </summary>
	public static SwipeFooter current = null;

	public float radius = 500f;
	/// <summary>
	/// plateTbl keeps plates in creation order so its indices match nowNo; plateSortTbl holds the
	/// same plates, reordered by distance from the center in UpdateWidgets.
	/// </summary>
	private List<Plate> plateTbl = new List<Plate>();
	private List<Plate> plateSortTbl = new List<Plate>();
	/// <summary>
	/// Used in loop mode only: indices of the plates at the far right and far left of the arc,
	/// shifted by UpdatePageObject each time an edge plate is moved to the other side.
	/// </summary>
	private int rightEdgeIndex = 0;
	private int leftEdgeIndex = 0;
	/// <summary>
	/// Number of real pages, taken from options.pageTable.Length; plates beyond it are copies
	/// mapped back through ModPageMax.
	/// </summary>
	private int pageMax = 0;

	// 両端のプレートの角度
	private float ofsAngle;

	/// <summary>
	/// oneAngle is the arc from the center to the outermost shown neighbor, so one plate step is
	/// oneAngle / sidePlateNum; plates at endAngle or beyond are fully transparent, and centerAngle
	/// turns angle 0 into the bottom of the circle.
	/// </summary>
	private float endAngle = 35f;
	private float oneAngle = 25f;
	private float centerAngle = -90f;
	public	float smallScale = 0.7f;
	public	float normalScale = 1f;
	/// <summary>
	/// thresholdRate is the fraction of one step the center plate must travel before its neighbor
	/// becomes current; limitRate is the fraction of oneAngle an end plate may be pulled when not
	/// looping. With dispPlateNum 3: step 25, thresholdAng 16.25, limitAng 21.25.
	/// </summary>
	private float thresholdRate = 0.65f;
	private float thresholdAng;
	private float limitRate = 0.85f;
	private float limitAng;
	/// <summary>
	/// AutoMove progress per second, so an animated move takes about 1/6 second.
	/// </summary>
	private float autoSpeedRate = 6f;
	public NGUIDetectSwipe.Direction lastSwipeDirection = NGUIDetectSwipe.Direction.None;

	/// <summary>
	/// Within this many degrees of center a plate keeps full scale and full front alpha.
	/// swipeMoveRate converts drag to degrees, e.g. delta.x 40 gives 4 degrees.
	/// </summary>
	public float zeroThreshold = 2f;
	private float swipeMoveRate = 0.1f;

	/// <summary>
	/// Set when the back handler fires and cleared at the start of every Update, so the back button
	/// acts at most once per frame.
	/// </summary>
	private bool bBackInFrame = false;

	/// <summary>
	/// Return eases the mask from opaque toward the value derived from the center plate over about
	/// 1/3 second after a page change; Normal follows that value, smoothed whenever plates move.
	/// </summary>
	public enum FadeMode
	{
		Normal,
		Return,
	}
	// フェードモード
	private FadeMode fadeMode;
	private float fadeRate;
	private float fadeOrgRate;
	private float fadeMargeRate;
	private float fadeReturnSpeed = 3f;

	private float normalOrgFadeRate;
	private float normalOrgFadeAlpha;
	private float normalMargeSpeed = 3f;
	
	/// <summary>
	/// Normal waits for input or forced moves; AutoMove animates plate autoNo to angle 0 over
	/// several frames.
	/// </summary>
	public enum Mode
	{
		Normal,
		AutoMove,
	}

	// 現在の中心番号
	public int nowNo = 0;

	// 更新モード
	private Mode mode = Mode.Normal;

	// 自動動作時の現在プレート番号
	private int autoNo;
	// 自動動作時の開始角度
	private float autoOrgAng;
	// 自動動作時の終了角度
	private float autoTagetAng;
	
	// 自動動作時の移動角度
	private float autoDistance;
	// 自動動作時の割合
	private float autoRate;
	// プレート更新
	private bool bChangeAng;
	// 初回のみ更新
	private bool b1stChangeAng;
	// 移動量
	private float addAng;

	public SwipeFooter.Options options;

	[SerializeField]
	public WidgetCommonFooter widgetCommonFooter;
	[SerializeField]
	private UIWidget m_swipeAreaWidget;
	[SerializeField]
	private SwipeFooterArea m_swipeFooterArea;
	[SerializeField]
	private Transform centerObj;
	[SerializeField]
	private UIWidget fadeMaskWidget;
	[SerializeField]
	private Transform arrowLeftObj;
	[SerializeField]
	private Transform arrowRightObj;
	[SerializeField]
	private Transform backgroundObj;
	[SerializeField]
	private Transform m_pager;

	//強制スワイプ
	private class ForcePlate
	{
		/// <summary>
		/// distNo is a plateTbl index; dir stays None until UpdateForcePlate first picks a
		/// direction, which is then kept for every step of the move.
		/// </summary>
		public int distNo;
		public CallbackForcePlate callback;
		public object param;
		public NGUIDetectSwipe.Direction dir;
	}

	/// <summary>
	/// Holds at most two entries, the move in progress and the latest request, because
	/// RegistForceSwipe trims before adding.
	/// </summary>
	private List<SwipeFooter.ForcePlate> forcePlateList = new List<ForcePlate>();

	private SwipeFooter.ForcePlate nowPlayForcePlate;

	// 最初のページ変更か
	private bool isFirstChange = false;

	/**
	 * @brief	Despawnの際に呼ばれる.
	 * @note
	 *	LoadResourceから呼ばれる。
	 *	終了時の処理は必要であればサブクラスでオーバーライドする。
	 */
	void ISpawnable.Despawn()
	{
		// 生成したプレートをここで消す
		ClearPlates();
		// Undoes what Init set up: destroys plates and pager, drops queued moves, unhooks the
		// swipe-area and footer handlers and resets flags before the object goes back to the pool.
		GameObjectHelper.SafeDestroyComponentObject(pagerControl);

		forcePlateList.Clear();

		// スワイプエリアの後始末
		m_swipeFooterArea.callbackMove = null;
		m_swipeFooterArea.callbackSwipe = null;
		m_swipeFooterArea.callbackCancel = null;
		m_swipeFooterArea.dragThreshold = 0f;

		// フッター
		m_footerOptions.backButtonPressed = null;
		m_footerOptions.backButtonLabel = null;
		m_footerOptions.nextButtonPressed = null;
		m_footerOptions.nextButtonLabel = null;

		// プレート更新
		bChangeAng = false;
		isFirstChange = false;

		bBackInFrame = false;

		isMove = false;
		// With bReady false, Update does nothing until the next Init.
		bReady = false;

		bOnePanel = false;

		options = null;

		pagerControl = null;

		// プーリング機構にないので成功しても失敗してもGameObjectごと非アクティブで
		SpawnPoolUtility.DespawnUI("MainUIPool", this.transform);
	}

	private void CallbackCancel()
	{
		// Runs when the swipe area reports a cancelled touch. If a drag moved the plates and no
		// animation is running, the current plate is animated back to angle 0; isMove is cleared
		// either way.
		if (mode != Mode.AutoMove)
		{
			if (plateTbl != null)
			{
				// 戻る指示
				if (isMove)
				{
					autoNo = nowNo;
					autoOrgAng = plateTbl[autoNo].ang;
					autoTagetAng = 0f;
					autoDistance = autoTagetAng - autoOrgAng;
					autoRate	= 0f;
					mode		= Mode.AutoMove;
				}
			}
		}
		isMove = false;
	}

	bool isMove = false;

	private void CallbackMove(Vector3 delta)
	{
		// Stores the drag as this frame's angle delta, replacing rather than adding to an earlier
		// one; Update discards it unless GetCheckTouch is true.
		if(Mathf.Approximately(delta.x, 0) == false)
		{
			float ofs = delta.x * swipeMoveRate;
			isMove = true;
			// プレート更新
			addAng = ofs;
			bChangeAng = true;
		}
	}

	/// <summary>
	/// スワイプ対象に届いたとき
	/// </summary>
	private void SwipeProc(NGUIDetectSwipe.Direction dir)
	{
		// Chooses the neighbor in the swipe direction and animates it to the center: Right targets
		// nowNo - 1, Left targets nowNo + 1. Past either end the index wraps when looping (nowNo 0
		// with 12 plates gives 11) or becomes -1 and CallbackCancel is called instead.
		// UpdateForcePlate also uses this for simulated swipes.
		lastSwipeDirection = dir;

		int index = -1;
		switch (dir)
		{
		case NGUIDetectSwipe.Direction.Right:	// 右にスワイプすると左にいってしまう
			index = nowNo - 1;
			if (index < 0)
			{
				if (options.loop)
				{
					index = plateTbl.Count - 1;
				}
				else
				{
					index = -1;
				}
			}
			break;
		case NGUIDetectSwipe.Direction.Left:	// 左にスワイプすると右にいってしまう
			index = nowNo + 1;
			if (index >= plateTbl.Count)
			{
				if (options.loop)
				{
					index = 0;
				}
				else
				{
					index = -1;
				}
			}
			break;
		}

		if (isMove)
		{
			isMove = false;
		}

		if (index != -1)
		{
			// Only the target plate's angle is animated; the rest follow because Update adds the
			// same delta to every plate.
			autoNo = index;
			autoOrgAng = plateTbl[autoNo].ang;
			autoTagetAng = 0f;
			autoDistance = autoTagetAng - autoOrgAng;
			autoRate	= 0f;
			mode		= Mode.AutoMove;
		}
		else
		{
			CallbackCancel();
		}
	}

	private void CallbackSwipe(NGUIDetectSwipe.Direction dir, Vector3 delta)
	{
		// User swipes are ignored while forced moves are queued, so the two never compete for
		// autoNo.
		if (forcePlateList.Count > 0)
		{
			return;
		}
		SwipeProc(dir);
	}

	public static SwipeFooter Spawn(Transform parent, Options options)
	{
		// Both arguments must be non-null; the prefab is spawned from the MainUIPool pool under
		// parent and Init runs before returning.
		Torravan.DebugUtils.Assert(null != parent && null != options );
		ProfilerUtility.BeginSample("SwipeFooter::Spawn()");
		GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/SwipeFooter.prefab");
		Transform objInstance = SpawnPoolUtility.SpawnUI("MainUIPool", prefab, parent);
		SwipeFooter me = objInstance.GetComponent<SwipeFooter>();
		me.Init(options);
		ProfilerUtility.EndSample();
		return me;
	}

	private Plate MakePlateObject(int index, ref float ang)
	{
		// Builds plate index from the prefab of page ModPageMax(index), gives it angle ang and
		// advances ang by one step (oneAngle / sidePlateNum), so consecutive calls lay plates out
		// left to right; with sidePlateNum 0 ang is not advanced.
		ProfilerUtility.BeginSample("SwipeFooter::MakePlateObject()");

		int pageno = ModPageMax(index);

		GameObject objOrigin = BundleResource.Load<GameObject>(options.platePathTable[pageno]);
		GameObject obj = NGUITools.AddChild(this.gameObject, objOrigin);
		Transform trans = obj.transform;
		// Name carries real index and page, e.g. index 5 with 4 pages gets " 5 1".
		obj.name = obj.name + " " + index + " " + pageno;
		// Setup callback, button and dissolve children are looked up under PlateTop when the
		// prefab has one, otherwise under the root.
		Transform	plateTop	= obj.transform.FindChild("PlateTop");
		if (plateTop == null)
		{
			plateTop = obj.transform;
		}

		// プレートキャリブレーション用コールバック
		if (options.callbackSetupPlate != null)
		{
			current = this;
			options.callbackSetupPlate(pageno, plateTop.gameObject );
		}

		Plate plate = new Plate();
		plate.myNo	= index;
		plate.transform 	= trans;
		plate.plateTop		= plateTop;
		plate.keepDepthTbl = new List<KeepDepth>();
		UIWidget[] childWidgetTbl = obj.GetComponentsInChildren<UIWidget>();
		for (int i = 0, max = childWidgetTbl.Length; i < max; i++)
		{
			KeepDepth kd = new KeepDepth();
			kd.widget = childWidgetTbl[i];
			kd.depth = childWidgetTbl[i].depth;	// 現在のオブジェクトに設定されているDepthを保持。なおPlate自体のDepthは計算上0にしないといけないので、子に保存しておく
			plate.keepDepthTbl.Add(kd);
		}

		plate.bDissolve = false;
		UIWidget topWidget = obj.GetComponent<UIWidget>();
		if (topWidget != null)
		{
			plate.topWidget = topWidget;
			
			Transform front = plateTop.FindChild("FrontPlate");
			Transform back = plateTop.FindChild("BackPlate");
			UIWidget frontWidget = null;
			UIWidget frontLight = null;
			UIWidget backWidget = null;
			if (front != null)
			{
				frontWidget = front.GetComponent<UIWidget>();

				Transform trf = front.FindChild("FrontLight");
				if (trf != null)
				{
					frontLight = trf.GetComponent<UIWidget>();
				}
			}
			if (back != null)
			{
				backWidget = back.GetComponent<UIWidget>();
			}

			if (frontWidget != null && backWidget != null)
			{
				plate.frontPlate = frontWidget;
				plate.frontLight = frontLight;
				plate.backPlate = backWidget;
				plate.bDissolve = true;
			}
		}

		// A Button child with a sprite or texture makes PlateTop pressable; the handler receives
		// the plateTbl index, and OnPressPlate queues a forced move to that plate.
		Transform button = plateTop.FindChild("Button");
		if (button != null)
		{
			if (button.GetComponent<UISprite>() != null)			
			{
				SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( plateTop.gameObject, OnPressPlate, index);
			}
			else if (button.GetComponent<UITexture>() != null)
			{
				SimpleButtonUtility.GetOrCreate<SimpleTextureButton>( plateTop.gameObject, OnPressPlate, index);
			}
		}

		plate.ang	= ang;
		if (sidePlateNum > 0)
		{
			ang += oneAngle / sidePlateNum;
		}

		ProfilerUtility.EndSample();

		return plate;
	}

	public void Init(SwipeFooter.Options _options)
	{
		ProfilerUtility.BeginSample("SwipeFooter::Init()");

		mode = Mode.Normal;
		// Parked off screen until the first layout pass in Update calls SetVisible.
		transform.localPosition = new Vector2(0, 1000);

		isFirstChange = false;

		options = _options;
		bOnePanel = false;

		forcePlateList.Clear();

		smallScale = options.smallScale;
		normalScale = options.normalScale;
		radius = options.radius;

		// dispPlateNum is forced to at least 1 and odd so the center plate has the same number of
		// neighbors on each side, e.g. 4 becomes 5, giving sidePlateNum 2.
		if (options.dispPlateNum < 1)
		{
			DebugUtils.LogWarning("SwipeFooter:options.dispPlateNum lower 3. force set. " + options.dispPlateNum + " to 1");
			options.dispPlateNum = 1;
		}
		else if (0 == (options.dispPlateNum & 0x1))
		{
			DebugUtils.LogWarning("SwipeFooter:options.dispPlateNum is even. force odd. " + options.dispPlateNum + " to " + (options.dispPlateNum + 1));
			options.dispPlateNum++;
		}

		m_swipeAreaWidget.height	= options.swipeFooterHeight;
		m_swipeAreaWidget.cachedTransform.localPosition = new Vector3(options.swipeAreaX, options.swipeAreaY);

		m_swipeFooterArea.callbackMove = CallbackMove;
		m_swipeFooterArea.callbackSwipe = CallbackSwipe;
		m_swipeFooterArea.callbackCancel = CallbackCancel;
		m_swipeFooterArea.TouchReleaseCheck = false;

		// A non-positive dragThreshold keeps the swipe area's current threshold.
		if (options.dragThreshold > 0)
		{
			m_swipeFooterArea.dragThreshold = options.dragThreshold;
		}

		centerObj.localPosition = options.centerPosition;
		// centerObj stays hidden; only its local position is used as the circle center.
		centerObj.gameObject.SetActive(false);

		// フェードマスクの初期化
		InitFadeMask();

		// フッターリソースの初期化
		if (options.backButtonPressed != null)
		{
			// Footer buttons go through OnClickBack and OnClickNext so current is set and back is
			// limited to once per frame.
			m_footerOptions.backButtonPressed = OnClickBack;
		}

		if (!string.IsNullOrEmpty(options.backButtonLabel))
		{
			m_footerOptions.backButtonLabel = options.backButtonLabel;
		}

		if (options.nextButtonPressed != null)
		{
			m_footerOptions.nextButtonPressed = OnClickNext;
		}

		if (!string.IsNullOrEmpty(options.nextButtonLabel))
		{
			m_footerOptions.nextButtonLabel = options.nextButtonLabel;
		}

		m_footerOptions.hideBackground = true;
		widgetCommonFooter.Init(m_footerOptions);

		// With dispPlateNum 5: sidePlateNum 2, step 12.5, thresholdAng 8.125, limitAng 21.25.
		sidePlateNum = options.dispPlateNum / 2;					// プレートを左右に何枚もってるか
		ofsAngle = oneAngle / sidePlateNum;
		thresholdAng = 0f;
		if (sidePlateNum > 0)
		{
			thresholdAng = oneAngle / sidePlateNum * thresholdRate;
		}
		limitAng = (oneAngle * limitRate);

		// Plates from an earlier Init on a pooled instance are destroyed first.
		ClearPlates();

		pageMax = options.pageTable.Length;
		nowNo	= options.startNo;

		// 範囲外チェック
		if (nowNo >= pageMax)
		{
			// An out-of-range startNo is logged and clamped; an empty pageTable gives -1 here,
			// which the next check turns into 0.
			DebugUtils.LogError("SwipeFooter:Illegal startNo=" + options.startNo + " pageMax=" + pageMax);
			nowNo = pageMax - 1;
		}
		if (nowNo < 0)
		{
			DebugUtils.LogError("SwipeFooter:Illegal startNo=" + options.startNo + " pageMax=" + pageMax);
			nowNo = 0;
		}

		if ((options.loop == true) && (pageMax > 1))
		{
			// Loop mode starts in the middle copy: pageMax 4 and startNo 1 give realNum 12 and
			// nowNo 5, leaving copies on both sides to recycle.
			realNum = pageMax * 3;
			nowNo = pageMax + nowNo;
		}
		else
		{
			realNum = pageMax;
		}

		float ang = 0f;
		if (sidePlateNum > 0)
		{
			// The first plate starts nowNo steps left of center so plate nowNo lands at 0, e.g.
			// step 12.5 and nowNo 5 give -62.5.
			ang = -(oneAngle / sidePlateNum) * nowNo;				// 現在のページの位置に合わせてスタートする
		}
		for (int i = 0; i < realNum; i++)
		{
			Plate plate = MakePlateObject(i, ref ang);
			plateTbl.Add(plate);
			plateSortTbl.Add(plate);
		}
		rightEdgeIndex = realNum - 1;					// 右端の要素番号
		leftEdgeIndex = 0;								// 左端の要素番号

														// テーブルは前後に配置するので、実際のページ数 * 3 必要となる

		// ページ数が一つしかないとき
		if (options.dispPlateNum <= 1 || pageMax <= 1)
		{
			// With one page or one visible plate, touch is disabled and the arrows are hidden; the
			// plate itself still shows.
			bOnePanel = true;
			SetEnabled(false);
			// 一つしかないので矢印はださない
			options.useSideArrow = false;
		}
		else
		{
			bOnePanel = false;
			SetEnabled(true);
		}

		addAng = 0f;
		bChangeAng = false;
		// Forces one layout pass on the next Update even without input.
		b1stChangeAng = true;		// 初回の更新

		// pre -1 marks the first call: for pageMax above 1, ModPageMax(-1) is -1 since the C#
		// remainder keeps the sign, so no previous page object is touched and loop recycling is
		// skipped.
		UpdatePageObject(nowNo, -1, NGUIDetectSwipe.Direction.None);

		// ページャー
		if (options.usePager && !bOnePanel)
		{
			PagerControl.Options pagerOpt = new PagerControl.Options();
			if (options.pagerOpt == null)
			{
				pagerOpt.pageNum = pageMax;
				pagerOpt.startPageNo = nowNo;
				pagerOpt.position = options.pagerPosition;
			}
			else
			{
				pagerOpt = options.pagerOpt;
			}

			// ベースを生成
			pagerControl = PagerControl.Create(m_pager.gameObject, pagerOpt);
			if( pagerControl != null )
			{
				// The page is passed through ModPageMax so in loop mode the pager shows the real
				// page.
				pagerControl.SetPage(ModPageMax(nowNo));
			}
		}
		
		// 横矢印
		arrowLeftObj.transform.localPosition = new Vector2(-options.arrowOffset.x, options.arrowOffset.y);
		arrowRightObj.transform.localPosition = options.arrowOffset;
		if (options.useSideArrow)
		{
			if (options.loop == true)
			{
				arrowLeftObj.gameObject.SetActive(true);
				arrowRightObj.gameObject.SetActive(true);
			}
			else
			{
				// Without looping, each arrow shows only when a page exists on that side.
				if (nowNo <= 0)
				{
					arrowLeftObj.gameObject.SetActive(false);
				}
				else
				{
					arrowLeftObj.gameObject.SetActive(true);
				}
				
				if (nowNo >= (pageMax-1))
				{
					arrowRightObj.gameObject.SetActive(false);
				}
				else
				{
					arrowRightObj.gameObject.SetActive(true);
				}
			}
		}
		else
		{
			arrowLeftObj.gameObject.SetActive(false);
			arrowRightObj.gameObject.SetActive(false);
		}

		backgroundObj.gameObject.SetActive(options.useBackground);
		UIWidget uiw = backgroundObj.GetComponent<UIWidget>();
		// The fade mask is sized from the background height.
		SetFadePanel(uiw.height);

		bBackInFrame = false;

		bReady = true;
		ProfilerUtility.EndSample();
	}

	/// <summary>
	/// すべてのプレートオブジェクトを消す
	/// </summary>
	private void ClearPlates()
	{
		// Destroys every plate GameObject and empties both lists; page objects and the pager are
		// left alone.
		for (int i = 0, max = plateTbl.Count; i < max; i++)
		{
			GameObjectHelper.SafeDestroy(plateTbl[i].transform.gameObject);
		}
		plateTbl.Clear();
		plateSortTbl.Clear();
	}

	private void OnPressPlate(object param)
	{
		// param is the boxed plateTbl index given in MakePlateObject.
		int plateNo = (int)param;
		RegistForceSwipe(plateNo, null, null);
	}

	public void SetFadePanel(int backHeight)
	{
		// The mask covers 1280 minus the background height and is moved to y = backHeight / 2,
		// e.g. 230 gives height 1050 at y 115.
		int maskHeight = 1280 - backHeight;
		int y = backHeight / 2;
		fadeMaskWidget.height = maskHeight;

		Transform fadeMaskTr = fadeMaskWidget.cachedTransform;
		Vector3 pos = fadeMaskTr.localPosition;
		fadeMaskTr.localPosition = new Vector3(pos.x, y, pos.y);
	}

	bool bReady = false;
	/// <summary>
	/// sidePlateNum is the count of neighbors shown per side; realNum is the plate count, pageMax
	/// or three times it.
	/// </summary>
	private int sidePlateNum;		// プレートを左右に何枚もってるか
	private bool bOnePanel = false;	// パネルが１枚しかないか
	private Plate leftEdgePlate;
	private Plate rightEdgePlate;
	private int realNum;
	private PagerControl pagerControl;

	private void Update()
	{
		// Order matters here: the fade step reads bChangeAng before it is cleared at the end, and
		// addAng is zeroed so each delta is applied once.
		bBackInFrame = false;

		if (!bReady)
		{
			return;
		}

		if (m_swipeFooterArea != null)
		{
			if (!m_swipeFooterArea.GetCheckTouch()) // スワイプエリアタッチしていない
			{
				// Drag deltas are dropped while touch checking is off; AutoMove below sets
				// bChangeAng again, so animations still run.
				bChangeAng = false;					// プレート動かさない。力尽きても動いてた
			}
		}

		// 初回更新
		if (b1stChangeAng)
		{
			bChangeAng = true;
			b1stChangeAng = false;
		}

		switch(mode)
		{
		case Mode.Normal:
			// Forced moves advance only while no animation is running.
			UpdateForcePlate();
			break;
		case Mode.AutoMove:			// 強制更新
			float ang = 0f;
			// Linear from autoOrgAng to autoTagetAng; addAng is the gap to the plate's current
			// angle, overriding any drag in the same frame. From -12.5 after 0.1 s the rate is 0.6
			// and the angle -5.
			autoRate += autoSpeedRate * Time.deltaTime;
			if (autoRate >= 1f)
			{
				ang = autoTagetAng;
				mode = Mode.Normal;
			}
			else
			{
				ang = autoDistance * autoRate + autoOrgAng;
			}
			addAng = ang - plateTbl[autoNo].ang;
			bChangeAng = true;
			break;
		}

		if (bChangeAng)
		{
			// Looping rows recycle plates instead of being limited.
			if (!options.loop)
			{
				LimitCheck();			// 移動制限チェック
			}
			// MovePlates must run first: it sets absAng, which the depth sort, center detection
			// and fade all read.
			MovePlates();				// プレートの移動
			UpdateWidgets();			// ウィジェットの更新
			CalcCurrentPlate();			// 現在中心にあるプレートの番号を求める
			SetVisible();				// 表示状態を更新する
		}

		ProcFadeMask();

		addAng = 0f;
		bChangeAng = false;
	}

	/// <summary>
	/// フェードマスクの初期化
	/// </summary>
	private void InitFadeMask()
	{
		// Starts in Return with alpha 1 and blend weight 1, so the mask begins opaque and eases
		// toward its computed value.
		if (!options.useFade)
		{
			return;
		}

		fadeMode		= FadeMode.Return;
		fadeMaskWidget.alpha = 1f;

		fadeOrgRate		= 1f;
		fadeMargeRate	= 1f;	// なじませ率	// 始めにこれをいれると、Updateがはじめて呼ばれるパターンで、フェード率計算されずtimescaleコピーされてしまう

		fadeMaskWidget.cachedTransform.localPosition = options.fadeMaskPosition;
	}
	/// <summary>
	/// フェードマスクを戻すように戻す
	/// </summary>
	private void StartBackToReturnFadeMask()
	{
		// Runs on every page change and restarts the Return blend from a fully opaque start, since
		// fadeOrgRate ends at 1.
		if (!options.useFade)
		{
			return;
		}

		fadeMode		= FadeMode.Return;

		fadeOrgRate		= fadeMaskWidget.alpha;
		fadeOrgRate    = 1f;
		fadeMargeRate	= 1f;
	}
	/// <summary>
	/// フェードマスクの移動中の処理
	/// </summary>
	private void ProcFadeMask()
	{
		// The raw mask alpha is the center plate's absAng over thresholdAng, e.g. 4.0625 / 8.125
		// gives 0.5; it is 0 when thresholdAng is 0. nowNo is first clamped into plateTbl.
		if (!options.useFade)
		{
			return;
		}

		if (plateTbl == null)
		{
			DebugUtils.LogError("Illegal plateTbl is null");
			return;
		}

		if (nowNo >= plateTbl.Count)
		{
			DebugUtils.LogError("Illegal nowNow:ProcFadeMask:nowNo=" + nowNo + " plateTbl.Count=" + plateTbl.Count);
			nowNo = plateTbl.Count - 1;
		}
		if (nowNo < 0)
		{
			DebugUtils.LogError("Illegal nowNow:ProcFadeMask:nowNo=" + nowNo + " plateTbl.Count=" + plateTbl.Count);
			nowNo = 0;
		}
		fadeRate = (thresholdAng > 0f) ? (plateTbl[nowNo].absAng / thresholdAng) : 0f;

		switch (fadeMode)
		{
		case FadeMode.Normal:
			if (bChangeAng == true)
			{
				// Each frame with movement restarts a blend from the current alpha with weight 1,
				// decaying by 3 per second, so alpha lags behind the raw value instead of jumping.
				normalOrgFadeAlpha = fadeMaskWidget.alpha;
				normalOrgFadeRate = 1f;	// なじませ率
			}

			normalOrgFadeRate -= normalMargeSpeed * Time.deltaTime;
			if (normalOrgFadeRate <= 0f)
			{
				normalOrgFadeRate = 0f;
			}

			fadeRate = normalOrgFadeAlpha * normalOrgFadeRate + (fadeRate * (1f - normalOrgFadeRate));

			break;
		case FadeMode.Return:
			normalOrgFadeRate = 0f;
			
			// Once the weight reaches 0 the mode switches to Normal and the raw value becomes the
			// Normal blend start.
			if (fadeMargeRate <= 0f)
			{
				fadeMargeRate = 0f;
				fadeMode = FadeMode.Normal;
				// 戻り完了時の透過度保存
				normalOrgFadeAlpha = fadeRate;
			}
			else
			{
				fadeRate = fadeOrgRate * fadeMargeRate + (fadeRate * (1f - fadeMargeRate));
			}
			fadeMargeRate -= fadeReturnSpeed * Time.deltaTime;
			break;
		}
		fadeMaskWidget.alpha = fadeRate;

		// 表示チェック
		if (fadeMaskWidget.alpha > 0f)
		{
			if (fadeMaskWidget.gameObject.activeSelf != true)
			{
				fadeMaskWidget.gameObject.SetActive(true);
			}
		}
		else
		{
			if (fadeMaskWidget.gameObject.activeSelf != false)
			{
				fadeMaskWidget.gameObject.SetActive(false);
			}
		}
	}

	// 移動制限チェック
	private void LimitCheck()
	{
		// 移動制限
		if (nowNo == (pageMax-1))
		{										// めくれない位置に移動してたら、プレートは戻す
			// At the last page a drag past -limitAng is stopped: if the plate is already beyond,
			// addAng pulls it back to -limitAng, otherwise the frame's movement is dropped. With
			// limitAng 21.25, ang -20 and addAng -3, ofs is 1.25 and nothing moves.
			float ang = plateTbl[nowNo].ang + addAng;
			if (ang < -limitAng)
			{
				float ofs = plateTbl[nowNo].ang - -limitAng;
				if (ofs < 0f)
				{
					addAng = -ofs;
					bChangeAng = true;
				}
				else
				{
					addAng = 0f;				// プレート戻す
					bChangeAng = false;
				}
			}
		}
		else if (nowNo == 0)
		{
			// Mirror of the last-page rule for the first page, using +limitAng.
			float ang = plateTbl[nowNo].ang + addAng;
			if (ang > limitAng)
			{
				float ofs = plateTbl[nowNo].ang - limitAng;
				if (ofs > 0f)
				{
					addAng = -ofs;
					bChangeAng = true;
				}
				else
				{
					addAng = 0f;				// プレート戻す
					bChangeAng = false;
				}
			}
		}
	}

	// プレートの移動
	private void MovePlates()
	{
		// Places each plate on an ellipse around centerObj, scaled by circleScale; with radius
		// 500, scale (0.8, 1) and ang 12.5, the offset is about (86.6, -488.1).
		for (int i = 0; i < plateTbl.Count; i++)
		{
			plateTbl[i].preAbsAng = Mathf.Abs(plateTbl[i].ang);
			plateTbl[i].ang += addAng;

			float ang = plateTbl[i].ang + centerAngle;
			float rad = ang * UnityEngine.Mathf.PI / 180f;

			float cosVal = UnityEngine.Mathf.Cos(rad) * radius * options.circleScale.x;
			float sinnVal = UnityEngine.Mathf.Sin(rad) * radius * options.circleScale.y;
			
			plateTbl[i].transform.localPosition = new Vector3(cosVal + centerObj.transform.localPosition.x, sinnVal + centerObj.transform.localPosition.y, 0f);

			// 角度と距離からスケールを計算（ここではズームはいれない）
			float scale = normalScale;
			plateTbl[i].absAng = Mathf.Abs(plateTbl[i].ang);
			if (plateTbl[i].absAng > zeroThreshold)
			{
				// 数値 * (変化規模 / 変化角度) + 基準値
				scale = normalScale - (plateTbl[i].absAng * (normalScale - smallScale) / oneAngle);
			}
			scale = Mathf.Clamp(scale, 0f, normalScale);
			plateTbl[i].transform.localScale = new Vector3(scale, scale, 1f);

			// 透過度（ここではディゾルブを使う）
			if (plateTbl[i].bDissolve)
			{
				// The front plate and light fade with angle so the back plate shows through: 12.5
				// gives 0.5, oneAngle or more gives 0.
				float alpha = 1f;
				if (plateTbl[i].absAng >= oneAngle)
				{
					alpha = 0f;
				}
				else if (plateTbl[i].absAng > zeroThreshold)
				{
					alpha = 1f - (plateTbl[i].absAng / oneAngle);
					alpha = Mathf.Clamp(alpha, 0f, 1f);
				}
				plateTbl[i].frontPlate.alpha = alpha;
				if (plateTbl[i].frontLight != null)
				{
					plateTbl[i].frontLight.alpha = alpha;
				}
			}
		}
	}

	/// <summary>
	/// 表示状態を更新する
	/// </summary>
	private void SetVisible()
	{
		// Moves the footer from its parked spot to the configured position; repeated on every
		// layout pass.
		transform.localPosition = options.swipeFooterPosition;		
	}

	/// <summary>
	/// 現在中心にあるプレートの番号を求める
	/// </summary>
	private void CalcCurrentPlate()
	{
		// プレートセット処理
		int preNo = nowNo;
		NGUIDetectSwipe.Direction swipeDir = NGUIDetectSwipe.Direction.None;
		// Moves at most one step per frame: past +thresholdAng the left neighbor becomes current,
		// past -thresholdAng the right one. Left is reported when nowNo decreases, matching
		// UpdatePageObject, which then moves the right-edge plate to the left end.
		if (plateTbl[nowNo].ang >= thresholdAng)
		{
			swipeDir = NGUIDetectSwipe.Direction.Left;
			nowNo--;
			if (nowNo < 0)
			{
				if (options.loop)
				{
					nowNo = realNum - 1;
				}
				else
				{
					nowNo = 0;
				}
			}
		}
		else if (plateTbl[nowNo].ang <= -thresholdAng)
		{
			swipeDir = NGUIDetectSwipe.Direction.Right;
			nowNo++;
			if (nowNo >= plateTbl.Count)
			{
				if (options.loop)
				{
					nowNo = 0;
				}
				else
				{
					nowNo = realNum - 1;
				}
			}
		}

		if (preNo != nowNo)
		{
			UpdatePageObject(nowNo, preNo, swipeDir);
		}
	}

	/// <summary>
	/// ページ切り替え時の更新とページ移動用のコールバック呼び出し
	/// </summary>
	/// <param name="now"></param>
	/// <param name="pre"></param>
	/// <param name="dir"></param>
	private void UpdatePageObject(int now, int pre, NGUIDetectSwipe.Direction dir)
	{
		ProfilerUtility.BeginSample("SwipeFooter::UpdatePageObject()");

		StartBackToReturnFadeMask();

		// 旧ページオブジェクトオフ
		GameObject nowObj = null;
		GameObject preObj = null;
		// now and pre are plateTbl indices; page objects, pager and callback use the page number
		// from ModPageMax.
		int pageNow = ModPageMax(now);
		int pagePre = ModPageMax(pre);

		if (options.usePageOnOff)
		{
			// The previous page is turned off before the new one is turned on, so when both map to
			// the same page it ends active.
			if ((0 <= pagePre && pagePre < options.pageTable.Length) && options.pageTable[pagePre] != null)
			{
				preObj = options.pageTable[pagePre];
				options.pageTable[pagePre].SetActive(false);
			}

			// 新ページオブジェクトオン
			if ((0 <= pageNow && pageNow < options.pageTable.Length) && options.pageTable[pageNow] != null)
			{
				nowObj = options.pageTable[pageNow];
				options.pageTable[pageNow].SetActive(true);
			}
		}

		if (options.useSideArrow && (options.loop == false))
		{
			if (now <= 0)
			{
				arrowLeftObj.gameObject.SetActive(false);
			}
			else
			{
				arrowLeftObj.gameObject.SetActive(true);
			}
			
			if (now >= (pageMax-1))
			{
				arrowRightObj.gameObject.SetActive(false);
			}
			else
			{
				arrowRightObj.gameObject.SetActive(true);
			}
		}

		// ページャー
		if (pagerControl != null)
		{
			pagerControl.SetPage(pageNow);
		}
		
		// ページ移動のコールバック
		if (options.callbackChange != null)
		{
			current = this;
			// The first change, from Init, is silent; later ones play the swipe sound.
			// isFirstChange is only updated when callbackChange is set.
			if( !isFirstChange )
			{
				isFirstChange = true;
			}
			else
			{
				//音を鳴らす。
				SingletonMono<SoundProxy>.instance.PlaySoundEffect( SoundLabel.SEEvent.Swipe );
			}
			options.callbackChange(pageNow, pagePre, nowObj, preObj);
		}

		// プレート更新
		if (pre != -1)
		{
			// On Right the left-edge plate jumps one step beyond the right edge and both indices
			// advance with wrap; Left mirrors it. With 12 plates, left 0 and right 11, a Right
			// puts plate 0 after plate 11 and leaves left 1, right 0.
			if (options.loop)
			{
				if (dir == NGUIDetectSwipe.Direction.Right)
				{
					float ang = plateTbl[rightEdgeIndex].ang + ofsAngle;
					plateTbl[leftEdgeIndex].ang = ang;
					leftEdgeIndex++;
					if (leftEdgeIndex >= realNum)
					{
						leftEdgeIndex = 0;
					}
					rightEdgeIndex++;
					if (rightEdgeIndex >= realNum)
					{
						rightEdgeIndex = 0;
					}
				}
				else if (dir == NGUIDetectSwipe.Direction.Left)
				{
					float ang = plateTbl[leftEdgeIndex].ang - ofsAngle;
					plateTbl[rightEdgeIndex].ang = ang;
					leftEdgeIndex--;
					if (leftEdgeIndex < 0)
					{
						leftEdgeIndex = realNum - 1;
					}
					rightEdgeIndex--;
					if (rightEdgeIndex < 0)
					{
						rightEdgeIndex = realNum - 1;
					}
				}
			}
		}
		ProfilerUtility.EndSample();
	}

	/// <summary>
	/// ウィジェットのDepthとAlphaを調整する
	/// </summary>
	private void UpdateWidgets()
	{
		// Ascending absAng, so the nearest plate gets depth 100, the next 90, and so on; List.Sort
		// is not stable, so plates at equal angles may swap order.
		plateSortTbl.Sort((p1, p2) =>
			{
				float abs1 = p1.absAng;
				float abs2 = p2.absAng;
				if (abs1 == abs2)
				{
					return 0;
				}
				float diff = abs1 - abs2;
				if (diff < 0)
				{
					return -1;
				}
				return 1;
			}
		);

		int depth = DEPTH_TOP;					// 一番上のオブジェクトのDepth
		int depthStep = DEPTH_STEP;				// ウィジェットが複数持つときは、オフセットを使って隙間を空ける部分で使う
		
		for (int i = 0; i < plateSortTbl.Count; i++)
		{
			// 透過度
			float alpha = 1f;
			// Below oneAngle alpha is 1, from oneAngle to endAngle it falls linearly (30 gives
			// 0.5), beyond endAngle it is 0.
			if (plateSortTbl[i].absAng >= endAngle)
			{
				alpha = 0f;									// 可視範囲外は問題なく消していいはず
			}
			else if (plateSortTbl[i].absAng >= oneAngle)	// 可視範囲内だがページ外にあり、中心にないときは半透明
			{
				float via = plateSortTbl[i].absAng - oneAngle;
				float via2 = endAngle - oneAngle;
				if (via >= via2)
				{										// 可視範囲の端に来たら溶けまくり
					via = via2;
				}
				
				alpha = 1f - (via / via2);
				if (alpha >= 1f)
				{
					alpha = 1f;
				}
				if (alpha <= 0f)
				{
					alpha = 0f;
				}
			}

			// ウィジェット数分
			for (int i2 = plateSortTbl[i].keepDepthTbl.Count, j = 0; j < i2; j++)
			{
				// Depth is rebuilt from the stored prefab depth each time, so repeated calls do
				// not accumulate.
				plateSortTbl[i].keepDepthTbl[j].widget.depth = plateSortTbl[i].keepDepthTbl[j].depth + depth;
				if (plateSortTbl[i].topWidget != null)
				{
					plateSortTbl[i].topWidget.alpha = alpha;
				}
				else
				{
					plateSortTbl[i].keepDepthTbl[j].widget.alpha = alpha;
				}
			}
			depth -= depthStep;
		}
	}
	
	/// <summary>
	/// スワイプフッターの有効無効を切り替える
	/// </summary>
	/// <param name="sw">trueなら有効、falseで無効</param>
	/// <returns>切り替え前の有効状態</returns>
	public bool SetEnabled(bool sw)
	{
		// Returns the previous touch state; enabling is refused while only one panel exists, and
		// false is returned when there is no swipe area.
		if (m_swipeFooterArea != null)
		{
			bool ret = m_swipeFooterArea.GetCheckTouch();
			if (sw && bOnePanel)
			{
				sw = false;
			}

			m_swipeFooterArea.SetCheckTouch(sw);
			return ret;
		}

		return false;
	}

	/// <summary>
	/// スワイプフッターの有効無効を取得する
	/// </summary>
	/// <returns>trueなら操作可能、falseのときは操作できない状態です</returns>
	public bool GetEnabled()
	{
		if (m_swipeFooterArea != null)
		{
			return m_swipeFooterArea.GetCheckTouch();
		}
		return false;
	}

	// バックボタンのコールバック
	public void OnClickBack(object param)
	{
		// Extra back presses in the same frame are ignored.
		if (!bBackInFrame)
		{
			if (options.backButtonPressed != null)
			{
				current = this;
				options.backButtonPressed(param);
			}
			bBackInFrame = true;
		}
	}

	public void OnClickNext(object param)
	{
		// Unlike back, no once-per-frame guard applies here.
		if (options.nextButtonPressed != null)
		{
			current = this;
			options.nextButtonPressed(param);
		}
	}

	private void SetButtonText(GameObject button, string text)
	{
		button.transform.FindChild("Label").GetComponent<UILabel>().text = text;
	}

	// NextButtonのon offを切り替える
	public void SetDispNextButton(bool sw)
	{
		// Only applies when a next handler was given.
		if (options.nextButtonPressed != null)
		{
			widgetCommonFooter.NextButton.SetActive(sw);
		}
	}

	// 全プレートの初期化を呼び直す（表示物が変わる時）
	public void CallSetupAllPlate()
	{
		if (plateTbl != null)
		{
			// callbackSetupPlate must be set; every plate, loop copies included, is passed with
			// its page number.
			for (int i = 0, max = plateTbl.Count; i < max; i++)
			{
				// プレートのキャリブレーション
				int pageno = ModPageMax(i);
				options.callbackSetupPlate(pageno, plateTbl[i].plateTop.gameObject);
			}
		}
	}

	/// <summary>
	/// スワイプフッターエリアを取得
	/// </summary>
	public SwipeFooterArea GetSwipeFooterArea()
	{
		return m_swipeFooterArea;
	}

	// 指定したページ番号にプレートを移動し、そのまま移動し続ける
	private bool UpdateForcePlate()
	{
		// Returns true while a forced move is queued. When the head's target is current its
		// callback runs and it is removed; otherwise one simulated swipe is issued per Normal
		// frame.
		if (forcePlateList == null)
		{
			return false;
		}

		// リストに何もないとき
		if (forcePlateList.Count <= 0)
		{
			return false;
		}

		nowPlayForcePlate = forcePlateList[0];

		// プレートに到達したら
		if (nowNo == nowPlayForcePlate.distNo)
		{
			if (nowPlayForcePlate.callback != null)
			{
				nowPlayForcePlate.callback(nowPlayForcePlate.param);
			}

			// 到着プレートはリストから削除
			forcePlateList.RemoveAt(0);

			nowPlayForcePlate = null;
		}
		else
		{
			// 模擬的なスワイプを実行する
			if (nowPlayForcePlate.dir == NGUIDetectSwipe.Direction.None)
			{
				// A gap of pageMax or more occurs only in loop mode and goes the other way round:
				// pageMax 4, nowNo 9, distNo 2 gives gap 7, so Left steps 10, 11, 0, 1, 2.
				int mabsSa = nowNo - nowPlayForcePlate.distNo;
				if (mabsSa < 0)
				{
					mabsSa *= -1;
				}
				// 右から飛んでくることにする
				if (nowNo > nowPlayForcePlate.distNo)
				{
					// ページ数以上離れていたら逆からくる
					if (pageMax <= mabsSa)
					{
						nowPlayForcePlate.dir = NGUIDetectSwipe.Direction.Left;
					}
					else
					{
						nowPlayForcePlate.dir = NGUIDetectSwipe.Direction.Right;
					}
				}
				// 左から飛んでくることにする
				else if (nowNo < nowPlayForcePlate.distNo)
				{
					// ページ数以上離れていたら逆からくる
					if (pageMax <= mabsSa)
					{
						nowPlayForcePlate.dir = NGUIDetectSwipe.Direction.Right;
					}
					else
					{
						nowPlayForcePlate.dir = NGUIDetectSwipe.Direction.Left;
					}
				}
			}

			SwipeProc(nowPlayForcePlate.dir);
		}
		return true;
	}

	// 指定したページ番号にプレートを移動し、そのまま移動し続ける
	public void RegistForceSwipe(int distNo, CallbackForcePlate callback = null, object param = null)
	{
		// distNo is a plateTbl index; values outside 0 to realNum - 1 are ignored.
		if (distNo < 0)
		{
			return;
		}
		if (distNo >= plateTbl.Count)
		{
			return;
		}
		if (forcePlateList == null)
		{
			return;
		}
		// Dropping the waiting second entry makes the newest request replace an older pending one;
		// this trim happens even when the request is for the current plate.
		if (forcePlateList.Count > 1)
		{
			forcePlateList.RemoveAt(1);
		}
		// 現在のプレートのとき
		if (distNo == nowNo)
		{
			return;
		}

		ForcePlate forcePlate = new ForcePlate();
		forcePlate.distNo	= distNo;
		forcePlate.callback	= callback;
		forcePlate.param	= param;
		forcePlate.dir		= NGUIDetectSwipe.Direction.None;
		forcePlateList.Add(forcePlate);
	}

	/// <summary>
	/// ページ数で余りをだす関数
	/// </summary>
	private int ModPageMax(int arg)
	{
		// Maps plate indices to pages: pageMax 4 turns 9 into 1, while -1 stays -1. With pageMax
		// 0, arg is returned unchanged instead of dividing by zero.
		if (pageMax <= 0)
		{
			return arg;
		}
		return arg % pageMax;
	}

}
