/*
 * Runs item exchanges against the server and answers paging questions over the list of
 * point-exchange events. Create must run first, because Init builds the HTTP sender; its success
 * handler stores the returned exchange status and then calls the callback saved by ExchangeItem.
 * Only one callback is held at a time, so a second exchange started before the first returns
 * replaces it.
 */
using UnityEngine;
using System.Collections.Generic;
using FOX3api;
using Torravan;

/// <summary>
/// 特殊交換ポイントの交換処理用クラス
/// </summary>
public class PointExchangeProxy : SingletonMono<PointExchangeProxy>
{
	/// <summary>
	/// 特殊交換ポイントの交換に使用するコールバック
	/// </summary>
	public delegate void OnCompleteCallback(System.Object result);

	/// <summary>
	/// Three parallel lists that SetPageOption fills together, one entry per event, so equal
	/// indices describe the same page.
	/// </summary>
	public class PageOption
	{
		public List<GameObject> pageTable = new List<GameObject>();
		public List<string> platePathTable = new List<string>();
		public List<string> plateTextTable = new List<string>();
	}

	HttpSendRequest httpSendRequest = null;
	OnCompleteCallback callback = null;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="go">GAMEOBJECT.</param>
	public static PointExchangeProxy Create(GameObject go)
	{
		var proxy = go.GetComponent<PointExchangeProxy>();
		proxy.Init(go);
		return proxy;
	}

	/// <summary>
	/// 特殊交換ポイントのイベント数取得
	/// </summary>
	/// <returns>The event count.</returns>
	public int GetEventCount()
	{
		List<FOX3api.ClientPointExchange> arr = EventProxy.instance.GetPointExchangeEvents();
		if (arr != null) {
			return arr.Count;
		}
		return 0;
	}

	/// <summary>
	/// ページの生成
	/// </summary>
	/// <param name="parent">ScrollViewの親</param>
	/// <param name="opt">Page target.</param>
	public void SetPageOption(GameObject parent, PageOption opt)
	{
		List<FOX3api.ClientPointExchange> arr = EventProxy.instance.GetPointExchangeEvents();
		if (arr != null) {
			int count = arr.Count;
			GameObject pageUI = BundleResource.Load<GameObject>( "Init/Prefabs/SceneUI/ScenePointExchange/PointExchangePage.prefab" );
			// The loaded prefab is deactivated first so the copies added from it start inactive.
			pageUI.SetActive(false);

			for(int i = 0; i < count; i++)
			{
				GameObject go = NGUITools.AddChild( parent, pageUI );
				// The index is zero-padded to two digits, e.g. index 3 gives the suffix _03.
				go.name = pageUI.name + string.Format("_{0:D2}", i);
				PagePointExchange.Setup( arr[i], go );

				opt.pageTable.Add( go );
				opt.platePathTable.Add( "Init/Prefabs/SceneUI/ScenePointExchange/PointExchangeSwipeFooterPlate.prefab" );
				opt.plateTextTable.Add( arr[i].titleText );
			}
		}
	}


	/// <summary>
	/// ページング通し番号取得
	/// </summary>
	/// <returns>The page number.</returns>
	/// <param name="eventId">Event identifier.</param>
	public int FindPageNum(int eventId)
	{
		// Matches on targetEventId, not id, and returns page 0 when nothing matches or the list is
		// null, so a miss reads the same as the first page.
		List<FOX3api.ClientPointExchange> arr = EventProxy.instance.GetPointExchangeEvents();
		if (arr != null) {
			int count = arr.Count;
			for (int i = 0; i < count; i++) {
				if (eventId == arr [i].targetEventId) {
					return i;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// アイテムの交換
	/// </summary>
	/// <param name="eventId">交換したいイベントのID(繋器切PointExchange.exchangeItem内のoutDto.requestItem.eventId)</param>
	/// <param name="itemId">交換したいアイテムのID(ConfigPointExchangeEvent.itemsで取得できるItemIdを設定)</param>
	/// <param name="callback">交換終了時に呼ばれるコールバック</param>
	public void ExchangeItem(int eventId, int itemId, OnCompleteCallback callback = null)
	{
		//引数のコールバックを記憶
		this.callback = callback;

		//通信
		var param = new ExchangePointsInDto();
		param.itemId = itemId;
		param.eventId = eventId;	//requestItemにイベントIDを入れなきゃダメみたいです

		// No per-request handler is passed; the reply goes to OnHttpSuccess, which tells requests
		// apart by lastCommand.
		httpSendRequest.Send<FOX3api.ExchangePointsOutDto>
		(
			HttpCommand.exchange_points,
			param,
			null
		);
		// Blocks menu input until OnHttpSuccess turns the mask off again.
		Menu.MenuCollisionMask.instance.On();

    }

	void Init(GameObject go)
	{
		httpSendRequest = HttpSendRequest.Create(go,
			new HttpSendRequest.SuccessCallback(OnHttpSuccess),
			new HttpSendRequest.FailedCallback(OnHttpFailed));
	}

	void OnHttpSuccess(object param)
	{
		DebugUtils.Log("PointExchangeProxy:OnHttpSuccess");

		HttpCommand cmd = httpSendRequest.lastCommand;
		switch (cmd)
		{
			case HttpCommand.exchange_points:
			{
				Menu.MenuCollisionMask.instance.Off();

				FOX3api.ExchangePointsOutDto outDto = param as FOX3api.ExchangePointsOutDto;
				// The status is stored before the callback runs, so callers read updated remaining
				// counts.
				UserProxy.instance.SetPointsExchangeStatus(outDto.pointsExchangeStatus);

				if(callback != null)
				{
					callback(param);
				}
			}
			break;
		}
	}

	void OnHttpFailed(HttpResponseError err)
	{
	}
}
