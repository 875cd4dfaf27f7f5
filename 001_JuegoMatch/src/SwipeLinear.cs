/*
 * Lays out a row of page objects horizontally and lets the user drag them through a
 * SwipeFooterArea. When a drag is cancelled, the page nearest the centre snaps back to x=0. Init
 * connects the area's delegates to this component and calls MoveLinear once before it sets
 * linearStarted, so that first call spaces the pages by widget width plus margin. After that, each
 * move shifts every page by the drag delta times draggingSpeed. CallbackCancel clears the shared
 * interaction flag, so its MoveLinear call tweens the pages back to centre.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Torravan;
using UnityEngine;

public class SwipeLinear : MonoBehaviour
{
	[Serializable]
	public class Options
	{
		public GameObject[] pageTable;				//ページオブジェクトの配列
		public int dragThreshold;					//どのくらいスワイプしたら切り替わるか
		public float draggingSpeed;					//スワイプの速さ
		public float widgetScaling;					//オブジェクトの大きさ
		public int width;							//オブジェクトスワイプエリアの横幅
		public int startFromIndex;					//どのページから始めるか
		public int margin;							//ページオブジェクト同士のマージン(ウィジェットサイズと同じにしたい時は0)

		public Options()
		{
			dragThreshold = 25;
			draggingSpeed = 2.0f;
			widgetScaling = 1.0f;
			startFromIndex = -1;
			margin = 15;
			width = 960;
		}
	}
	
	private SwipeFooterArea swipeFooterArea;		//スワイプエリアのスクリプト
	
	private bool linearStarted;
	
	private float originalDelta;
	
	public Options options;

	private List<TweenPosition> tweeners = new List<TweenPosition>();

	/// <summary>
	/// Because this field is static, every SwipeLinear instance shares it. The end of a swipe sets
	/// it to true, and a cancel sets it to false.
	/// </summary>
	private static bool isInteracting = true;

	public static bool IsInteracting { get { return isInteracting; } }
	
	// スワイプオブジェクトを作成する。
	public static SwipeLinear Create(GameObject parent, Options options)
	{
		if(parent == null) return null;
		if(options == null) return null;
		
		var swipeLinearPrefab = BundleResource.Load<GameObject>("Prefabs/SceneUI/Common/SwipeLinear.prefab");
		var swipeLinearObj = NGUITools.AddChild(parent, swipeLinearPrefab);
		var swipeLinearManager = swipeLinearObj.GetComponent<SwipeLinear>();
		swipeLinearManager.Init(options);
		return swipeLinearManager;
	}

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_options"></param>
	public void Init(Options _options)
	{
		options = _options;	
		var swipeArea = transform.FindChild("SwipeArea");
		swipeFooterArea = swipeArea.GetComponent<SwipeFooterArea>();
		
		swipeFooterArea.callbackMove = CallbackMove;
		swipeFooterArea.callbackSwipe = CallbackSwipe;
		swipeFooterArea.callbackCancel = CallbackCancel;
		
		//スワイプエリアタッチ離したときにスワイプの判定を切る
		swipeFooterArea.TouchReleaseCheck = false;

		if(options.dragThreshold > 0)
			swipeFooterArea.dragThreshold = options.dragThreshold;
		
		MoveLinear();
		linearStarted = true;
	}

    // スワイプエリアの中止コールバック
	private void CallbackCancel()
	{
		isInteracting = false;
		
		if(!Mathf.Approximately(originalDelta, 0f))
			MoveLinear();
	}

	// スワイプ軌跡情報
	private void CallbackMove(Vector3 delta)
	{
		originalDelta = delta.x;
		
		if(isInteracting && !Mathf.Approximately(originalDelta, 0f))
			MoveLinear();
	}
	
	// スワイプエリアのスワイプ終了
	private void CallbackSwipe(NGUIDetectSwipe.Direction dir, Vector3 delta)
	{
		isInteracting = true;
	}

	/// <summary>
	/// スワイプ処理
	/// </summary>
	private void MoveLinear()
	{
		if(options.pageTable.Length <= 0) return;
		
		//ウィジェットの大きさを取得(大きさはみんな同じだとして、ウィジェットの一番大きさで計算する)
		var widgetSize = CalculateWidgetSize(options.pageTable[0].transform);
		//ページ間の間隔
		var margin = widgetSize.x + options.margin;
		
		//初期表示の場合は真ん中にしてその他のオブジェクトを置いていくので、差は０に近づける
		var difference = (!linearStarted && options.startFromIndex == -1) ? -(margin * (options.pageTable.Length -1)) / 2 : 0;
		
		var delta = Mathf.Approximately (originalDelta, 0f);
		
		// The raw x delta is scaled and stored back here, so the same offset is added to every
		// page in the loop below.
		originalDelta = delta ? 0 : originalDelta * options.draggingSpeed;
		
		//どのくらいの画面の端によってるかを取得(小さいほど真ん中に近い)
		var nearest = 0f;
		var near_pos = 0f;
		
		for(int i = 0; i < options.pageTable.Length; i++)
		{
			var pos_x = difference + options.pageTable[i].transform.localPosition.x + originalDelta;
			options.pageTable[i].transform.localPosition = new Vector3(pos_x, 0f, 0f);
			
			if(!linearStarted) difference += margin;
			
			// Finds the page whose x is closest to zero. The first page seeds the search, and on a
			// tie the earlier page is kept.
			if(i != 0)
			{
				if(!(nearest > Mathf.Abs(options.pageTable[i].transform.localPosition.x)))
					continue;
			}
			nearest = Mathf.Abs(options.pageTable[i].transform.localPosition.x);
			near_pos = options.pageTable[i].transform.localPosition.x;
		}
		
		var total_margin = ((widgetSize.x + options.margin) * options.pageTable.Length) + options.margin;
		// If the whole row fits inside width, swiping is turned off and no snap happens. For
		// example, 3 pages of 100 with margin 15 give a total of 360, which is less than 960.
		var nonInteract = options.width > total_margin;

		if(nonInteract)
		{
			swipeFooterArea.enabled = false;
			isInteracting = false;
		}
		
		//スワイプ中でなければ一番真ん中に近いページを真ん中に戻す
		if(!isInteracting && !nonInteract) {
			// Passing the negated x of the nearest page shifts every page by the same amount, so
			// that page lands on x=0.
			PositionToZero(-near_pos);
		}
	}
	
	// スワイプが中止した場合の処理
	private void PositionToZero(float difference)
	{

		for(int i = 0; i < options.pageTable.Length; i++)
		{
			var diff = difference + options.pageTable[i].transform.localPosition.x;
			// Each page tweens to its new x over 0.1 seconds. originalDelta is reset afterwards,
			// so the next MoveLinear call starts with no drag offset.
			tweeners.Add(TweenPosition.Begin(options.pageTable[i], 0.1f, new Vector3(diff, 0f, 0f)));
		}
		
		originalDelta = 0f;
	}
	
	/// <summary>
	/// ウィジェットの横幅を取得
	/// </summary>
	/// <returns>横幅</returns>
	/// <param name="trans">ウィジェットが含まれるオブジェクトのTransform</param>
	private Vector2 CalculateWidgetSize(Transform trans)
	{
		var widgetSize = Vector2.zero;
		
		if(trans != null)
		{
			var widgets = trans.GetComponentsInChildren<UIWidget>(true);

			if(widgets.Length <= 0) return Vector2.zero;
			
			for (int i = 0; i < widgets.Length; i++)
			{
				widgetSize.x = Mathf.Max(widgets[i].width, widgetSize.x);
				widgetSize.y = Mathf.Max(widgets[i].height, widgetSize.y);
			}
		}
		
		return widgetSize;
	}
}
