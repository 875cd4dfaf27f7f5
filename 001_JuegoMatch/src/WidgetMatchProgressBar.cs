/*
 * Lays out a league progress gauge. Markers for the current, relegation and promotion points are
 * placed along a row of gauge segments in proportion to maxPoint. The segments are tinted down,
 * stay and up colors, a highlight bar spans the band the current points fall in, and one of three
 * status animators is played. Create instantiates one of two prefabs and runs Init, and
 * UpdateWidget reruns Init with new options. The previous options are kept, so grade icons and the
 * remaining-match label are rebuilt only when their values change. Home mode hides the grade icons
 * and the remaining-match block.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;


public class WidgetMatchProgressBar : MonoBehaviour {

	private WidgetGradeIcon beforeGradeIcon;	// グレードアップ演出用

	
	private const float GAUGE_COL_DOWN_R = 1f;
	private const float GAUGE_COL_DOWN_G = 60f / 255f;
	private const float GAUGE_COL_DOWN_B = 0;
	private const float GAUGE_COL_STAY_R = 1f;
	private const float GAUGE_COL_STAY_G = 1;
	private const float GAUGE_COL_STAY_B = 0;
	private const float GAUGE_COL_UP_R = 0f;
	private const float GAUGE_COL_UP_G = 198f / 255f;
	private const float GAUGE_COL_UP_B = 0;
	/// <summary>
	/// Down is (1, 60/255, 0), stay is yellow and up is (0, 198/255, 0). The segment-coloring
	/// methods blend between these at quarter steps.
	/// </summary>
	private Color gaugeColDown = new Color(GAUGE_COL_DOWN_R, GAUGE_COL_DOWN_G, GAUGE_COL_DOWN_B);
	private Color gaugeColStay = new Color(GAUGE_COL_STAY_R, GAUGE_COL_STAY_G, GAUGE_COL_STAY_B);
	private Color gaugeColUp = new Color(GAUGE_COL_UP_R, GAUGE_COL_UP_G, GAUGE_COL_UP_B);


	public WidgetGradeIcon BeforeGradeIcon
	{
		get
		{
			return this.beforeGradeIcon;
		}
	}


	/// <summary>
	/// Gauge segments ordered left to right. SetColorDownGauge indexes them by the relegation point
	/// value, treating each segment as one point, so the array must hold at least downPoint
	/// segments.
	/// </summary>
	public GameObject[] gaugeObjTbl;
	/// <summary>
	/// Right end of the gauge. Its x minus the first segment's x is the bar length used to place
	/// every marker.
	/// </summary>
	public GameObject gaugeObjLimit;


	public GameObject nowGredeIcon;
	public GameObject nextGredeIcon;


	public GameObject nowMinGrade;
	public GameObject nextMaxGrade;


	public GameObject nowPointObj;
	public UILabel nowPointLabel;

	public GameObject upGradePointObj;
	public UILabel upGradePointLabel;
	
	public GameObject downGradePointObj;
	public UILabel downGradePointLabel;
	

	public GameObject statStayTextObj;
	public GameObject statUpTextObj;
	public GameObject statDownTextObj;
	
	public GameObject remainMatchTopObj;
	public UILabel remainMatchLabel;
	public GameObject remainNowPointObj;
	public UILabel remainNowPointLabel;
	

	public UISprite nowBarSpr;

	
	/// <summary>
	/// Indexed by the band Init chooses: 0 below relegation, 1 in between, 2 at or past promotion.
	/// statAnimModeTbl is created with three entries and indexed in step with this array, so it
	/// must not hold more than three animators.
	/// </summary>
	public Animator[] statAnimatorTbl;
	public enum StatAnim
	{
		None = 0,
		On,
		Off,
	}
	public StatAnim[] statAnimModeTbl;


	/// <summary>
	/// False until the first Init finishes. The first call captures the original label positions
	/// and snaps the animators rather than transitioning them.
	/// </summary>
	private bool isFirst = false;


	
	[SerializeField]
	private Options options = null;
	
	/// <summary>
	/// The options passed to the preceding Init. They are compared with the new ones to skip
	/// rebuilding grade icons and the remaining-match label when their ids or counts are unchanged.
	/// </summary>
	private Options preOptions = null;

	[System.Serializable]
	public class Options
	{
		public int		maxPoint;				// 獲得できる最大ポイント
		public int		upPoint;				// 昇格ポイント
		public int		downPoint;				// 降格ポイント
		public float	nowPoint;				// 現在のポイント
		public int		nowDivisionId;			// 現在のクラスID
		public int		nextDivisionId;			// 現在よりも上のクラスID
		public int		remainMatch;			// 残り試合回数
		public bool		isLastDivision;			// 上に昇格できるクラスがあるか（完全優勝しているか）
		public bool		useHome;				// ホームで使用するか
		public SimpleButtonBase.buttonCallBack	nowGradeIconCallbackFunc;		// 現在クラスアイコンに登録するコールバック
		public SimpleButtonBase.buttonCallBack	nextGradeIconCallbackFunc;		// 一つ上のクラスアイコンに登録するコールバック
	}


	private Vector3 stayTextOrgPos;
	private Vector3 downTextOrgPos;
	private Vector3 upTextOrgPos;

	private Vector3 remainMatchOrgPos;


	/// <summary>
	/// 生成
	/// </summary>
	public static WidgetMatchProgressBar Create( GameObject parent, Options options )
	{
		GameObject prefab;
		// useHome picks the Top prefab variant. Both prefabs must carry this component, since it
		// is fetched with GetComponent and Init runs on it at once.
		if(options.useHome)
		{
			prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneMatchTop/WidgetMatchProgressBarTop.prefab");
		}
		else
		{
			prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneMatchTop/WidgetMatchProgressBar.prefab");
		}

		GameObject go = NGUITools.AddChild( parent, prefab );
		go.name = "WidgetMatchProgressBar";
		WidgetMatchProgressBar script = go.GetComponent<WidgetMatchProgressBar>();

		script.Init( options );
		return script;
	}


	/// <summary>
	/// 再設定（主にPrefabの差し替えを伴う対応に仮対応する為用意）
	/// </summary>
	public void UpdateWidget( WidgetMatchProgressBar.Options options )
	{
		this.Init( options );
	}


	
	/// <summary>
	/// バーの長さを算出
	/// </summary>
	private float calcBarLength()
	{
		
		// For example, a first segment at x -200 and a limit at 200 give a length of 400.
		float length = this.gaugeObjLimit.transform.localPosition.x - this.gaugeObjTbl[0].transform.localPosition.x;
		return length;
	}
	
	
	
	
	void Update () {
	}

	/// <summary>
	/// Init recomputes the whole layout from the options on every call. It runs in this order:
	/// markers, colors, highlight bar, animators, remaining-match label.
	/// </summary>
	private void Init( Options _options )
	{
		// Original positions are captured only once, so later calls can restore the labels that
		// this method moves.
		if( !this.isFirst )
		{
			this.stayTextOrgPos = this.statStayTextObj.transform.localPosition;
			this.upTextOrgPos = this.statUpTextObj.transform.localPosition;
			this.downTextOrgPos = this.statDownTextObj.transform.localPosition;

			this.remainMatchOrgPos = this.remainMatchTopObj.transform.localPosition;

			this.statAnimModeTbl = new StatAnim[3];
		}

		this.preOptions = this.options;
		this.options = _options;

		int maxPoint = this.options.maxPoint;
		int upPoint = this.options.upPoint;
		int downPoint = this.options.downPoint;
		float nowPoint = this.options.nowPoint;
		bool isLastDivision = this.options.isLastDivision;

		
		// 0割対応
		float fMaxPoint = maxPoint;		// 浮動小数点に予めコンバート
		// upPoint is capped at maxPoint and downPoint is floored at 0 before any position is
		// computed.
		if( upPoint > maxPoint )
		{
			upPoint = maxPoint;
		}

		if( downPoint < 0 )
		{
			downPoint = 0;
		}

		// Worked example with bar length 400, maxPoint 100, nowPoint 30, downPoint 20 and upPoint
		// 70: posX1 = 120, posX2 = 80 and posX3 = 4 × 50 = 200. The relegation marker sits 80 and
		// the promotion marker 280 from the first segment.
		float barLength = this.calcBarLength();
		
		
		// 現在のポイント
		float posX1 =  barLength / fMaxPoint * nowPoint;
		
		// 降格ポイント
		float posX2 =  barLength / fMaxPoint * downPoint;
		
		// 昇格ポイント
		float posX3 =  barLength / fMaxPoint * (upPoint - downPoint);
		
		// Holds the first segment's x, the origin that every marker offset is added to.
		float upPointPos = this.gaugeObjTbl[0].transform.localPosition.x;
		
		// Index of the first segment not yet colored. Each SetColor step returns where the next
		// one starts.
		int anim_index = 0;



		
		// 現在のグレードアイコン設定
		if( this.options.useHome )
		{
			this.nowGredeIcon.SetActive(false);
		}
		else
		{
			// 最初のみ生成または昇格時にアイコンを再設定
			if( this.preOptions == null || this.preOptions.nowDivisionId != this.options.nowDivisionId )
			{
				// Rebuilt only on first use or when the division changes. A null result, from a
				// division id of 0 or less, keeps the previous beforeGradeIcon.
				WidgetGradeIcon ret = this.MakeGradeIcon( this.nowGredeIcon, this.options.nowDivisionId, options.nowGradeIconCallbackFunc);
				if( ret != null )
				{
					this.beforeGradeIcon = ret;
				}
			}
		}
		
		
		// With no relegation points, the marker and its label are hidden and no segment is tinted
		// down, so anim_index stays 0.
		if( downPoint <= 0 )
		{
			this.downGradePointObj.SetActive( false );
			this.statDownTextObj.SetActive( false );
		}
		else
		{
			this.downGradePointObj.SetActive( true );
			this.downGradePointObj.transform.localPosition = new Vector3( upPointPos + posX2, this.downGradePointObj.transform.localPosition.y, this.downGradePointObj.transform.localPosition.z );
			this.downGradePointLabel.text = LocalizationProxy.instance.GetKey("Match.Quest.League.ProgressDownPoint", new string[]{ "" + downPoint });
			this.statDownTextObj.SetActive( true );
			this.statDownTextObj.transform.localPosition = this.downTextOrgPos;
			
			// Returns downPoint, the number of segments tinted, which becomes the start index for
			// the stay color.
			anim_index = this.SetColorDownGauge( upPointPos + posX2, downPoint );
		}
		
		
		// 現在の文字位置
		this.nowMinGrade.SetActive( false );
		this.nowPointObj.transform.localPosition = new Vector3( upPointPos + posX1, this.nowPointObj.transform.localPosition.y, this.nowPointObj.transform.localPosition.z );	// y,zは無視する
		// The shown value is truncated; 30.7 displays as 30.
		this.nowPointLabel.text = LocalizationProxy.instance.GetKey("Match.Quest.League.ProgressNowPoint", new string[]{ "" + (int)nowPoint });
		
		
		
		// Stay文字表示
		float posStay = upPointPos + posX2 + posX3 / 2;
		// The stay label is centered between the relegation and promotion markers (origin + 80 +
		// 100 in the example above), but never left of the relegation label's original x.
		if( posStay <= this.downTextOrgPos.x )
		{
			posStay = this.downTextOrgPos.x;
		}
		this.statStayTextObj.transform.localPosition = new Vector3( posStay, this.stayTextOrgPos.y, this.stayTextOrgPos.z );


		// 最高クラスで頭打ちだった場合
		if( isLastDivision == true )
		{
			// In the top division there is no promotion target, so the promotion marker, its
			// label, the gauge end and the remaining-points counter are hidden. Every segment from
			// anim_index onward is then tinted stay.
			this.upGradePointObj.SetActive( false );
			this.statUpTextObj.SetActive( false );
			this.gaugeObjLimit.SetActive( false );
			
			this.remainNowPointObj.SetActive( false );

			
			// 選択中がクラス1
			if( this.options.useHome )
			{
				this.nextGredeIcon.SetActive(false);
				this.nextMaxGrade.SetActive(false);
			}
			else
			{
				// The next-icon slot shows the current division, and the left grade label copies
				// the right label's text and localization key.
				this.nextGredeIcon.SetActive(true);
				this.MakeGradeIcon( this.nextGredeIcon, this.options.nowDivisionId, options.nowGradeIconCallbackFunc );

				this.nextMaxGrade.SetActive(true);

				// それまでのクラスをそのまま採用する
				this.nowMinGrade.GetComponent<UILabel>().text = this.nextMaxGrade.GetComponent<UILabel>().text;
				this.nowMinGrade.GetComponent<UILocalize>().key = this.nextMaxGrade.GetComponent<UILocalize>().key;
				this.nowMinGrade.SetActive( true );
			}
			
			
			// ゲージの色を昇格色に変えていく
			// 基本的に黄色を維持するが、停滞地点で色を変える
			anim_index = this.SetColorStayGauge( anim_index, -1 );
		}
		else
		{
			// 昇格PT表示
			this.upGradePointObj.SetActive( true );
			this.upGradePointObj.transform.localPosition = new Vector3( upPointPos + posX2 + posX3, this.upGradePointObj.transform.localPosition.y, this.upGradePointObj.transform.localPosition.z );
			this.upGradePointLabel.text = LocalizationProxy.instance.GetKey("Match.Quest.League.ProgressUpPoint", new string[]{ "" + upPoint });
			
			
			// 残りカウント設定
			this.remainNowPointObj.SetActive( true );
			// Points still needed, floored at 0: upPoint 70 with nowPoint 30.7 gives 70 - 30 = 40.
			int remainPt = upPoint - (int)nowPoint;
			if( remainPt < 0 )
			{
				remainPt = 0;
			}
			this.remainNowPointLabel.text = "" + remainPt;
			
			this.gaugeObjLimit.SetActive( true );
			this.statUpTextObj.SetActive( true );
			this.statUpTextObj.transform.localPosition = this.upTextOrgPos;
			
			// ゲージの色を上昇色に変更していく
			anim_index = this.SetColorStayGauge( anim_index, upPointPos + posX2 + posX3 );
			// Segments from the promotion marker onward get the up color, with a three-step blend
			// first when more than three segments remain.
			this.SetColorUpGauge( anim_index );

			
			
			if( this.options.useHome )
			{
				this.nextGredeIcon.SetActive(false);
			}
			else
			{
				// 最初のみ生成または昇格時にアイコンを再設定
				if( this.preOptions == null || this.preOptions.nextDivisionId != this.options.nextDivisionId )
				{
					// Rebuilt only on first use or when the next division id changes.
					this.nextGredeIcon.SetActive(true);
					this.MakeGradeIcon( this.nextGredeIcon, this.options.nextDivisionId, options.nextGradeIconCallbackFunc );
				}
			}

			this.nextMaxGrade.SetActive(false);
		}

		
		// 再生するアニメーションの番号
		anim_index = 0;
		// The highlight bar covers the band that holds the current points. Below relegation gives
		// band 0, and promotion reached outside the top division gives band 2; anything else is
		// band 1. In the example, pt 30 with downPoint 20 and upPoint 70 is band 1, spanning the
		// relegation marker to the promotion marker.
		if( this.nowBarSpr != null )
		{
			// 現在クラスのゲージ長を決定
			float beginPosition = this.gaugeObjTbl[0].transform.localPosition.x;
			float endPosition = this.gaugeObjLimit.transform.localPosition.x;
			int pt = (int)nowPoint;		// 代入で小数点切り捨て
			if( downPoint > 0		// 降格ポイントがあるクラスで
				&& pt < downPoint )	// 降格ポイントレベルに達していない
			{
				beginPosition = this.gaugeObjTbl[0].transform.localPosition.x;
				endPosition = this.downGradePointObj.transform.localPosition.x;
				anim_index = 0;
			}
			else if( !isLastDivision	// 最終クラスでなく
				&& pt >= upPoint )		// 昇格ポイントに達している
			{
				beginPosition = this.upGradePointObj.transform.localPosition.x;
				endPosition = this.gaugeObjLimit.transform.localPosition.x;
				anim_index = 2;
			}
			else
			{

				// Within band 1, the start is the first segment when there is no relegation point,
				// and the end is the gauge limit in the top division.
				if( downPoint <= 0 )	// 降格ポイントがない
				{
					beginPosition = this.gaugeObjTbl[0].transform.localPosition.x;
					endPosition = isLastDivision ? this.gaugeObjLimit.transform.localPosition.x : this.upGradePointObj.transform.localPosition.x;
				}
				else if( isLastDivision )	// 最終クラスに該当している
				{
					beginPosition = this.downGradePointObj.transform.localPosition.x;
					endPosition = this.gaugeObjLimit.transform.localPosition.x;
				}
				else						// 現在クラスの制限内（昇格ポイント、降格ポイントが存在するクラス）
				{
					beginPosition = this.downGradePointObj.transform.localPosition.x;
					endPosition = this.upGradePointObj.transform.localPosition.x;
				}
				anim_index = 1;
			}

			float currentBarLength = endPosition - beginPosition;

			this.nowBarSpr.gameObject.transform.localPosition = new Vector3( beginPosition, this.nowBarSpr.gameObject.transform.localPosition.y, this.nowBarSpr.gameObject.transform.localPosition.z );
			// Width is the band length truncated to whole units, so 199.6 becomes 199.
			this.nowBarSpr.width = (int)currentBarLength;
		}
		

		
		
		// アニメーション再生
		if( this.statAnimatorTbl != null )
		{
			// On the first call the chosen animator jumps to the start of On, and Update(0)
			// applies that pose at once. The others are only marked None and are not played.
			if( !this.isFirst )
			{
				// 初期状態に見せかけるために
				// ・左端の文字を強制OFFにする
				// ・True以外のアニメーションを強制OFFにする
				for( int i=0; i<this.statAnimatorTbl.Length; i++ )
				{
					if( i == anim_index )
					{
						this.statAnimModeTbl[i] = StatAnim.On;
						this.statAnimatorTbl[i].Play( "On", 0, 0f );
						this.statAnimatorTbl[i].Update( 0 );
					}
					else
					{
						this.statAnimModeTbl[i] = StatAnim.None;
					}
				}
			}
			else
			{
				for( int i=0; i<this.statAnimatorTbl.Length; i++ )
				{
					if( i == anim_index )
					{
						
						// On is replayed only if it is not already the recorded state, so repeated
						// Init calls in the same band do not restart it.
						if( this.statAnimModeTbl[i] != StatAnim.On )
						{
							this.statAnimModeTbl[i] = StatAnim.On;
							this.statAnimatorTbl[i].Play( "On", 0, 0f );
							this.statAnimatorTbl[i].Update( 0 );
						}
					}
					else
					{
						// 左端の文字がONになっていた場合のみOFFにする
						if( this.statAnimModeTbl[i] == StatAnim.On )
						{
							this.statAnimModeTbl[i] = StatAnim.Off;
							// Off starts at normalized time 1, its end, so the animator that was
							// On switches off without a visible transition.
							this.statAnimatorTbl[i].Play( "Off", 0, 1f );
							this.statAnimatorTbl[i].Update( 0 );
						}
					}
				}
			}
		}



		if( this.options.useHome )
		{
			this.remainMatchTopObj.SetActive( false );
		}
		else
		{
			this.remainMatchTopObj.transform.localPosition = this.remainMatchOrgPos;
			// The position is reset on every call, but the label text is rewritten only when the
			// count changes.
			if( this.preOptions == null || this.preOptions.remainMatch != this.options.remainMatch )
			{
				this.remainMatchLabel.text = LocalizationProxy.instance.GetKey("Match.Quest.League.RemainMatch", new string[]{ "" + this.options.remainMatch } );
			}
		}

		
		// From here on, Init treats each call as an update of the existing layout.
		this.isFirst = true;
	}

	/// <summary>
	/// グレードアイコンの作成
	/// ※ この関数でObjectを入れ替えないと_WidgetGradeIconのupdateが正しく動作しない実装ができてしまう
	/// </summary>
	private WidgetGradeIcon MakeGradeIcon( GameObject obj, int divisionId, SimpleButtonBase.buttonCallBack callbackFunc )
	{
		DebugUtils.Assert( obj != null, "Object needs to exist to create grade icon", DebugUtils.Hockey.SEND_ALWAYS );

		// Ids of 0 or less leave the existing icon untouched and return null.
		if( divisionId <= 0 )
		{
			return null;
		}

		// Existing icons under obj are destroyed before a new one is created, so repeated rebuilds
		// do not stack icons in the slot.
		WidgetGradeIcon[] gradeIconArray = obj.GetComponentsInChildren<WidgetGradeIcon>();
		if( gradeIconArray != null )
		{
			for( int i=0; i<gradeIconArray.Length; i++ )
			{
				GameObject.Destroy( gradeIconArray[i].gameObject );
			}
		}

		UIWidget widget = obj.GetComponent<UIWidget>();
		
		WidgetGradeIcon.Options gradeiconOptions;
		
		gradeiconOptions = new WidgetGradeIcon.Options();
		gradeiconOptions.divisionId = divisionId;
		gradeiconOptions.position = new Vector3( 0, 0, 0 );
		// The new icon takes the slot widget's depth and size.
		gradeiconOptions.depth = widget.depth;
		gradeiconOptions.width = widget.width;
		gradeiconOptions.height = widget.height;

		// クラスアップアイコン表示をしていたらコールバック登録。
		List<FOX3api.ConfigKadaiManager> nextKadaiManagerList = KadaiProxy.instance.GetUnlockKadaiManager( gradeiconOptions.divisionId );
		// The button callback is attached, with the division id as its parameter, only when
		// KadaiProxy lists unlock entries for that division.
		if( nextKadaiManagerList != null && nextKadaiManagerList.Count > 0 )
		{
			gradeiconOptions.callbackFunc = callbackFunc;
			gradeiconOptions.callbackParam = gradeiconOptions.divisionId;
		}
		
		WidgetGradeIcon retVal = WidgetGradeIcon.Create( obj, gradeiconOptions );
		return retVal;
	}




	/// <summary>
	/// Widgetの色を指定する
	/// </summary>
	private void SetWidgetColor( GameObject go, Color col )
	{
		// Requires go to carry a UIWidget.
		UIWidget widget = go.GetComponent<UIWidget>();
		widget.color = col;
	}




	/// <summary>
	/// Example with 15 segments and startIndex 9: upCount 6 exceeds 3, so segments 9, 10 and 11
	/// blend from stay to up at 0.25, 0.5 and 0.75, and segments 12 to 14 get full up. With
	/// startIndex 13 only 2 remain, and both get full up.
	/// </summary>
	private void SetColorUpGauge( int startIndex )
	{
		int upCount = this.gaugeObjTbl.Length - startIndex;
		float[] upAlpha = new float[]{ 0.25f, 0.5f, 0.75f };

		if( upCount > upAlpha.Length )
		{
			for( int j=0; j<upAlpha.Length; j++ )
			{
				this.SetWidgetColor( this.gaugeObjTbl[startIndex + j],
									 Color.Lerp( this.gaugeColStay, this.gaugeColUp, upAlpha[j] ) );
			}

			for( int j=startIndex+3; j<this.gaugeObjTbl.Length; j++ )
			{
				this.SetWidgetColor( this.gaugeObjTbl[j],
									 this.gaugeColUp );
			}
		}
		else
		{
			for( int j=startIndex; j<this.gaugeObjTbl.Length; j++ )
			{
				this.SetWidgetColor( this.gaugeObjTbl[j],
									 this.gaugeColUp );
			}
		}
	}


	/// <summary>
	/// A negative posX tints every segment from startIndex as stay. Otherwise the method counts
	/// consecutive segments left of posX and drops one, leaving the last of them to the up colors.
	/// Example: startIndex 5 with segments 5 to 9 left of posX gives 5 - 1 = 4, tints 5 to 8 and
	/// returns 9.
	/// </summary>
	private int SetColorStayGauge( int startIndex, float posX )
	{
		int stayCount = 0;
		if( posX < 0 )
		{
			stayCount = this.gaugeObjTbl.Length - startIndex;
		}
		else
		{
			for( int i=startIndex; i<this.gaugeObjTbl.Length; i++ )
			{
				if( this.gaugeObjTbl[i].transform.localPosition.x < posX )
				{
					stayCount++;
				}
				else
				{
					break;
				}
			}
			stayCount--;
		}

		int endIndex = startIndex + stayCount;
		for( int i=startIndex; i<endIndex; i++ )
        {
			this.SetWidgetColor( this.gaugeObjTbl[i],
								 this.gaugeColStay );
        }

		return endIndex;
	}


	
	/// <summary>
	/// Example: down 5 tints segments 0 and 1 full down and blends 2, 3 and 4 from down toward stay
	/// at 0.25, 0.5 and 0.75. Down 2 tints only 0 and 1. The method returns down as the next start
	/// index.
	/// </summary>
	private int SetColorDownGauge( float posX, int down )
	{
		float[] lowerAlpha = new float[]{ 0.25f, 0.50f, 0.75f };
		
		int downCount = down;
		if( downCount > lowerAlpha.Length )
		{
			int count = downCount - lowerAlpha.Length;
			int i;
			for( i=0; i<count; i++ )
			{
				this.SetWidgetColor( this.gaugeObjTbl[i],
									 this.gaugeColDown );
			}
			
			for( int j=0; j<lowerAlpha.Length; j++ )
			{
				this.SetWidgetColor( this.gaugeObjTbl[i+j],
									 Color.Lerp( this.gaugeColDown, this.gaugeColStay, lowerAlpha[j] ) );
			}
		}
		else if( downCount >= 0 )
		{
			for( int i=0; i<downCount; i++ )
			{
				this.SetWidgetColor( this.gaugeObjTbl[i],
									 this.gaugeColDown );
			}
		}

		return downCount;
	}

}
