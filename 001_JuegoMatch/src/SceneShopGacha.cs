/*
 * Builds the paid gacha list scene. It loads the gacha events, turns each paid, activated event
 * group into a GachaInfo and fetches the group's images by HTTP download or asset bundle. It then
 * builds one swipe-footer page per group and starts downloading the featured player resources.
 * Control moves through a fixed chain of callbacks: RequestGetEvent, ProxyCallback(get_events),
 * LoadPreloadDatas with MakePaidGachaLIst, the optional image download and PreloadAllDownloaded,
 * StartAssetBundleLoad, SetupVisual and finally EndPrepEnd. Init counts as finished only when
 * bPrepEnd and allPlayersLoaded are both true. Every draw, info and back action checks the shared
 * bPushButton flag, so only one dialog flow runs at a time; a finished draw sets isFinish and
 * leads to ShopGachaDetail.
 */
using System;
using UnityEngine;
using Torravan;
using DebugUtils = Torravan.DebugUtils;
using ImagePool = Torravan.ImagePool;

/**
 * ショップガチャ一覧
 */
public class SceneShopGacha : SceneTop<SceneShopGacha>
{
	#region define & enum

	//-------------------------------------------------------------------------
	private enum Step
	{
		/// <summary>
		/// Default value of step. UpdateScene does no per-frame work until EndPrepEnd switches step
		/// to Update.
		/// </summary>
		Init,
		Update,
		End,
	}

	/// <summary>
	/// Tracks one draw button whose event had an interval expiry time when the button was created.
	/// UpdateCoreButtonInfo uses eventId to query HomeProxy, writes the countdown into
	/// uiLabelRemainTime, shows or hides baseObj (the "Timer" child) and locks btn while the
	/// countdown runs.
	/// </summary>
	public class UpdateButtonInfo
	{
		public int eventId;
		public UILabel uiLabelRemainTime;
		public SimpleSpriteButton btn;
		public GameObject baseObj;
		public FOX3api.GachaConfigMeta gachaConfigMeta; // どちらかのGachaConfigMeta
	}

	//-------------------------------------------------------------------------

	public class GachaPlayerReward
	{
		/// <summary>
		/// id and rarity come from one "id,rarity" string in the group's featuredPlayerIdAndRarity
		/// list; for "12345,5" id is 12345 and rarity is 5.
		/// </summary>
		public int id;
		public int rarity;
	}
	
	/// <summary>
	/// One entry per paid event group, built by MakePaidGachaLIst. Its position in nowGachaInfoList
	/// is also its page index in the swipe footer and in m_gachaPlayerInfoCtrlList.
	/// </summary>
	public class GachaInfo
	{
		// 単発回チェックも複数回チェックも通らない（ガチャ矢印で遷移した）場合は一回分でソートする
		public int groupId;

		/// <summary>
		/// Comes from gachaMetaIds[0]. Groups without this event are dropped, so every GachaInfo
		/// that reaches nowGachaInfoList has a non-null singleEvent.
		/// </summary>
		public FOX3api.ClientGachaEvent singleEvent;
		/// <summary>
		/// Taken from singleEvent.metas at the index GetGachaConfigMetaIndex returns: the current
		/// step for step events, otherwise 0.
		/// </summary>
		public FOX3api.GachaConfigMeta singleGachaConfigMeta;

		/// <summary>
		/// Comes from gachaMetaIds[1], or null when the group lists a single id. A group whose
		/// second id resolves to no event is dropped entirely.
		/// </summary>
		public FOX3api.ClientGachaEvent multiEvent;
		public FOX3api.GachaConfigMeta multiGachaConfigMeta;
		/// <summary>
		/// Holds an HTTP URL, an asset bundle image name, or null. MakeEventInfo picks ImagePool or
		/// BundleResource according to which of these it is.
		/// </summary>
		public string bannerUrl;
		public string webviewUrl;
		/// <summary>
		/// A purely numeric background value that is neither a bundle name nor an HTTP URL is
		/// replaced by the path from GetGachaBGImagePathFromPresetNo.
		/// </summary>
		public string bgUrl;
		public string buttonUrl;
		public string eyeCatcher;

		/// <summary>
		/// Filled by PreloadAllDownloaded, and only for banners that ImagePool reports as present
		/// after the download.
		/// </summary>
		public Texture2D bannerTex;

		public int playerDispIndex;

		// プレイヤー表示用. ID, レアリティを取得. 一体分のみの表示用
		public System.Collections.Generic.List<GachaPlayerReward> playerRewardList;

		/// <summary>
		/// Index into the step event's metas, written by GetGachaConfigMetaIndex. When both events
		/// are step events, the multi call runs last and its value is the one kept. MakeEventInfo
		/// reads this index for the step number, title and details.
		/// </summary>
		public int stepMetaIdx;
		/// <summary>
		/// Copied from the group detail and forwarded into GachaProxy.DrawInfo when a draw is
		/// confirmed.
		/// </summary>
		public FOX3api.ConfigGachaCategoryType categoryType;
	}
	#endregion

	//-------------------------------------------------------------------------
	private Step step;
	/// <summary>
	/// Set in EndPrepEnd, once SetupVisual has built the pages and the swipe footer.
	/// </summary>
	private bool bPrepEnd;
	/// <summary>
	/// Set either by SetupVisual, when the featured player count is zero, or by
	/// OnPlayerResourcesDownloaded, when the download count reaches m_numAllPlayers.
	/// </summary>
	private bool allPlayersLoaded;  // 全プレイヤーデータDL完了ならtrue
	/// <summary>
	/// Latest gacha_draw response. ProxyCallback also stores it on GachaProxy.ResGachaDraw.
	/// </summary>
	private FOX3api.GachaDrawOutDto resGachaDraw;
	private NormalDialog normalDialog;
	private UIScrollView page1ScrollView;
	private Vector2 scrollPanelOffset;
	/// <summary>
	/// The widget of the first draw button CreateGachaButton wires up. EndPrepEnd hands it to the
	/// tutorial progression and may pass null if no page produced a button.
	/// </summary>
	private UIWidget tutorialButton;

	private GameObject ui;

	/// <summary>
	/// Static group id to select. -1 means none. The value -1 is also stored back after a match.
	/// </summary>
	public static int selectGroupId = -1;

	/// <summary>
	/// Found under Panel/FlickIcons in SetupVisual. UpdateBigPlayerWidget re-initialises it with
	/// the players of the shown page.
	/// </summary>
	private MultipleBigPlayerWidget m_multipleBigPlayerWidget = null;
	/// <summary>
	/// Index of the page the swipe footer currently shows, set in CallbackChange. The swipe and
	/// download callbacks use it to address the right page.
	/// </summary>
	private int m_currentGachaInfo = 0;
	/// <summary>
	/// Counts download callbacks only; it does not match them to particular players.
	/// </summary>
	private int m_numPlayersDownloaded = 0;
	/// <summary>
	/// Total featured players over all pages, duplicates included, computed in SetupVisual before
	/// any download starts.
	/// </summary>
	private int m_numAllPlayers = 0;
	/// <summary>
	/// Number of asset bundle texture loads finished since StartAssetBundleLoad reset it.
	/// </summary>
	private int completedCount;
	/// <summary>
	/// Parallel to nowGachaInfoList: entry i is the GachaPlayerInfoCtrl on page i. It is cleared
	/// and refilled in SetupVisual.
	/// </summary>
	private System.Collections.Generic.List<GachaPlayerInfoCtrl> m_gachaPlayerInfoCtrlList = new System.Collections.Generic.List<GachaPlayerInfoCtrl>();

	/// <summary>BigPlayerWidget生成用リソース</summary>
	private GameObject prefabGachaInfo = null;


	// カウントダウンして回せなくなるボタンのリスト.
	private System.Collections.Generic.List<UpdateButtonInfo> updateButtonInfoList;

	/// <summary>
	/// 重複タップ防止
	/// </summary>
	private bool bPushButton = false;

	/// <summary>
	/// Set just before the confirmation dialog opens and set back to null after
	/// OnClickConfirmDialog handles the answer. RequestGachaDraw reads it in between.
	/// </summary>
	private GachaProxy.DrawInfo drawInfo;


	// Dialog表示中に　ページめくり不可に
	private bool swipeFooterKeepEnabled = false;
	/// <summary>
	/// The open information dialog. OnInfoWebViewButton closes it.
	/// </summary>
	private InfoWebViewDialog infoWebViewDialog;

	/// <summary>
	/// Page order of the scene, sorted by single-event priority at the end of MakePaidGachaLIst.
	/// </summary>
	private System.Collections.Generic.List<GachaInfo> nowGachaInfoList;
	/// <summary>
	/// HTTP image URLs for ImagePool to download before the pages are built.
	/// </summary>
	private System.Collections.Generic.List<string> downloadUrlList;
	/// <summary>
	/// Asset bundle image names under Assets/AssetBundles/JIT/ that are loaded asynchronously
	/// before the pages are built.
	/// </summary>
	private System.Collections.Generic.List<string> assetBundleUrlList;

	/// <summary>
	/// Spawned in SetupVisual and despawned in FinishScene. The draw and info handlers disable it
	/// while a dialog is open so that pages cannot be flipped.
	/// </summary>
	private SwipeFooter swipeFooter;

    /// <summary>
    /// Only starts the work. The event request runs asynchronously, and IsFinishInitScene keeps the
    /// scene in init until the whole load chain has finished.
    /// </summary>
    protected override void InitScene()
    {
		ProfilerUtility.BeginSample("SceneShopGacha::InitScene()");

        bPrepEnd = false;

		// flow初期化
		ui = Torravan.SingletonMono<Torravan.SceneManager>.instance.GetNowSceneUI();

		// Header
		Header.MenuHeader.ShowInGameObject(ui, false);

		// 見た
		Torravan.SingletonMono<HomeProxy>.instance.MarkNewGachaButton();
	
		// Returns as soon as the request has been sent; the rest of setup continues in
		// ProxyCallback.
		PrepRequest();

		ProfilerUtility.EndSample();
	}

	/**
     * 初期化終了判定.
     */
    protected override bool IsFinishInitScene()
    {
        // Both flags are needed: bPrepEnd means the pages exist, and allPlayersLoaded means every
        // featured player download has called back.
        return bPrepEnd && allPlayersLoaded;
	}

	protected override void FinishedFadeInScene()
    {
		ProfilerUtility.BeginSample("SceneShopGacha::FinishedFadeInScene()");

		// Paired with FinishScene, which frees these resident assets unless the next scene is
		// ShopGachaDetail, and with IsFinishCleanupScene, which waits for CanFreeResidentAsset.
		SceneShopGachaDetail.CreateResidentAsset();

		ProfilerUtility.EndSample();
	}

	private void OnBackButtonPressed(object param)
    {
		// Ignored while a draw, info or shortage dialog flow holds bPushButton.
		if (bPushButton)
        {
			return;
        }

		// Stops a second press from rolling back again once the scene is already finishing.
		if (isFinish)
        {
			return;
        }

		isFinish = true;
		nextSceneName = SceneManager.SceneName.Home;			
		// Rolls back to Home and sets isFinish, so UpdateScene reports the scene as done.
		SceneManager.instance.RollbackScene(nextSceneName);
	}

	protected override bool UpdateScene()
	{
		switch( step )
		{
			case Step.Init:
			break;
			case Step.Update:
				// Runs only after EndPrepEnd, when the buttons and updateButtonInfoList exist.
				UpdateAllButtonInfo();
			break;
			case Step.End:
			break;
		}
		
		// Returning true ends the update phase; isFinish is set by the back button, the coin shop
		// route and a finished draw.
		return isFinish;
	}

	protected override bool IsFinishCleanupScene()
    {
		return SceneShopGachaDetail.CanFreeResidentAsset();
	}

    /**
     * 終了.
     */
    protected override void FinishScene()
    {
		// Detaches ProxyCallback so that later proxy responses no longer reach this scene.
		GachaProxy.instance.SetCompleteCallback(null);
		// The detail scene keeps using the resident assets created in FinishedFadeInScene, so they
		// are freed only on other routes.
		if (nextSceneName != SceneManager.SceneName.ShopGachaDetail)
        {
			SceneShopGachaDetail.FreeResidentAsset();
        }
		SpawnPoolUtility.SafeDespawn(swipeFooter);

        // nextSceneName was chosen by whichever handler set isFinish: Home, ShopCoin or
        // ShopGachaDetail.
        SceneManager.instance.ChangeScene(nextSceneName, true);
    }

    /**
     * 初期化-リクエスト.
     */
    private void PrepRequest()
    {
		ProfilerUtility.BeginSample("SceneShopGacha::PrepRequest()");

        bPrepEnd = false;

        // The communication mark stays visible until EndPrepEnd hides it after the pages are
        // built.
        CommMarkPanel.instance.SetDisp(true);

        RequestGetEvent();

		ProfilerUtility.EndSample();
	}

	private void EndPrepEnd()
	{
		CommMarkPanel.instance.SetDisp(false);

		// From here UpdateScene refreshes the interval timers every update.
		step = Step.Update;
        bPrepEnd = true;

		TutorialHelper.instance.ProgressTutorialIfTutorialMode(tutorialButton);
    }

    /**
     * リクエスト-ガチャイベント取得.
     */
    void RequestGetEvent()
    {
		ProfilerUtility.BeginSample("SceneShopGacha::RequestGetEvent()");

		// The callback is registered before LoadGachaEvents so that the get_events response is
		// delivered to ProxyCallback. The same callback later receives gacha_draw.
		GachaProxy.instance.SetCompleteCallback( ProxyCallback );
        GachaProxy.instance.LoadGachaEvents();

		ProfilerUtility.EndSample();
	}

    /**
     * イベントガチャ提供割合通信のコールバック.
     */
    void ProxyCallback( HttpCommand command, System.Object dto )
	{
		switch (command)
		{
		// The event list is already held by GachaProxy at this point, so the list can be built
		// from it.
		case HttpCommand.get_events:
			LoadPreloadDatas();
			break;
		case HttpCommand.gacha_draw:
			// The as-cast yields null if the dto has a different type.
			resGachaDraw = dto as FOX3api.GachaDrawOutDto;
			GachaProxy.instance.ResGachaDraw = resGachaDraw;
			// Marks the scene finished with ShopGachaDetail as the next scene.
			GachaResultPage();
			break;
		}
	}

	/// <summary>ガチャドローに失敗した時のコールバック</summary>
	private void ProxyFailedCallback(HttpResponseError err)
	{
		// A failed draw releases the tap lock so the buttons respond again.
		bPushButton = false;
	}

    private void PreloadAllDownloaded()
    {
		ProfilerUtility.BeginSample("SceneShopGacha::PreloadAllDownloaded()");

		// Runs after ImagePool reports the download done. Only banners already in the pool get a
		// cached texture; buttons and backgrounds are not stored here.
		for( int i = 0; i < nowGachaInfoList.Count; i++ )
		{	
			if( nowGachaInfoList[i].bannerUrl == null )
				continue;
			if( !ImagePool.instance.TextureExists(nowGachaInfoList[i].bannerUrl) )
				continue;
			nowGachaInfoList[i].bannerTex = ImagePool.instance.GetTexture( nowGachaInfoList[i].bannerUrl, true );
		}

		// Asset bundle images load next, and SetupVisual runs only after them.
		StartAssetBundleLoad();

		ProfilerUtility.EndSample();
	}

	/// <summary>
	/// Each finished bundle load counts once. With three bundle names, the third callback reaches
	/// the count and calls SetupVisual exactly once.
	/// </summary>
	private void CompleteAssetBundleLoad(Texture2D tex)
    {
		completedCount++;
		if( completedCount >= assetBundleUrlList.Count )
        {
			SetupVisual();
		}
    }

    private void StartAssetBundleLoad()
    {
		ProfilerUtility.BeginSample("SceneShopGacha::StartAssetBundleLoad()");

		// With nothing to load, the else branch moves straight to SetupVisual so that the chain
		// does not stall waiting for callbacks.
		if (assetBundleUrlList != null && assetBundleUrlList.Count > 0)
		{
			// Reset before any load starts, so that a callback cannot be counted against an old
			// total.
			completedCount = 0;

			ProfilerUtility.BeginSample("LoadAsync");

			for( int i = 0; i < assetBundleUrlList.Count; i++ )
			{
				string bundleName = GachaProxy.GetAssetBundleImageName(assetBundleUrlList[i]);
				// Each name is converted to its bundle resource name, and the callbacks complete
				// in any order.
				BundleResource.LoadAsync<Texture2D>(bundleName, CompleteAssetBundleLoad);
            }

			ProfilerUtility.EndSample();
		}
		else
        {
			SetupVisual();
		}

		ProfilerUtility.EndSample();
	}

    private void LoadPreloadDatas()
    {
		ProfilerUtility.BeginSample("SceneShopGacha::LoadPreloadDatas()");

		// event listがすでに受け取っているのでそれをもとに式画像のAPIリクエスト
		System.Collections.Generic.List<FOX3api.ClientGachaEvent> clientGachaEvents = GachaProxy.instance.GetListOfGachaEvents();
		System.Collections.Generic.Dictionary<int, FOX3api.GachaEventGroupDetail> gachaGroupDetails = GachaProxy.instance.GetDictOfEventGroupDetails();
		// Fills nowGachaInfoList, downloadUrlList and assetBundleUrlList, which the rest of the
		// chain reads.
		MakePaidGachaLIst(clientGachaEvents, gachaGroupDetails);

		if (downloadUrlList != null && downloadUrlList.Count > 0)
		{
			// 画像ダウンロードが必要なので行う. Unityのwww.size無効なのでハッシュでイメージプールは使わない
			string[] infoGachaImages = new string[downloadUrlList.Count];
			// ImagePool.PrepareDownload takes an array, so the list is copied element by element.
			for (int i = 0; i < infoGachaImages.Length; i++)
			{
				infoGachaImages[i] = downloadUrlList[i];
			}

			ImagePool.instance.PrepareDownload(infoGachaImages);
			// PreloadAllDownloaded continues the chain once the download finishes.
			ImagePool.instance.StartDownload(PreloadAllDownloaded, true);
		}
		else
        {
			// No HTTP images are needed, so the chain skips the download step.
			StartAssetBundleLoad();
        }
		ProfilerUtility.EndSample();
	}

    /// <summary>
    /// Wires one draw button to its handler with gachaInfo as the callback parameter. It fills the
    /// title and cost, disables the button when the reset-limited count is used up, and registers
    /// the button for interval countdowns.
    /// </summary>
    private void CreateGachaButton(GameObject btnObj, SimpleButtonBase.buttonCallBack func, GachaInfo gachaInfo, FOX3api.ClientGachaEvent gachaEvent, FOX3api.GachaConfigMeta gachaConfigMeta)
	{
		ProfilerUtility.BeginSample("SceneShopGacha::CreateGachaButton()");

		// Only the first button created in the scene becomes the tutorial target.
		if (tutorialButton == null)
		{
			tutorialButton = btnObj.GetButtonWidget();
		}

		// The handlers cast their object parameter back to this GachaInfo.
		SimpleSpriteButton currentButton = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(btnObj, func, gachaInfo);
		// ボタンのタイトル表示
		Transform currentTransform = currentButton.gameObject.transform;
		UILabel uiLabelTitle = currentTransform.FindChild("TitleLabel_Meta").GetComponent<UILabel>();
		uiLabelTitle.text = gachaConfigMeta.goButtonText;

		// 回数表示
		Transform transformCost = currentTransform.FindChild("CostLabel");
		// The cost label is optional in the button prefab, so buttons without it keep their
		// existing layout.
		if( transformCost != null )
		{
			UILabel uiLabelCost = transformCost.gameObject.GetComponent<UILabel>();

			bool isSale;
			// isSale comes back from GetCost; the "Sale" child is activated only when it is true.
			int cost = GachaProxy.instance.GetCost(gachaConfigMeta, out isSale);
			uiLabelCost.text = LocalizationProxy.instance.GetKey( "GachaTop.Cost", cost.ToString() );
			if( isSale )
			{
				transformCost = currentTransform.FindChild("Sale");
				if( transformCost != null )
				{
					transformCost.gameObject.SetActive(true);
				}
			}
		}

		// ライフタイム -- リミット
		FOX3api.CountAndResetTime config = HomeProxy.instance.GetGachaCountAndResetTime(gachaEvent.id);
		// Disabled only when the limit type is not LifeTime, a count record exists with resetTime
		// >= 0, and remainingCount is 0 or less. For example, resetTime 0 and remainingCount 0
		// disables the button; remainingCount 1 leaves it enabled.
		if (gachaConfigMeta.limitType != FOX3api.ConfigLimitType.LifeTime &&
			config != null &&
			config.resetTime >= 0 &&
			config.remainingCount <= 0)
		{
			currentButton.SetEnable(false, false, false);
		}

		// The list is created lazily and shared by every button on every page.
		if (updateButtonInfoList == null)
		{
			updateButtonInfoList = new System.Collections.Generic.List<UpdateButtonInfo>();
		}
		// Only events that have an interval expiry time at this moment are tracked. Their timer
		// stays hidden until UpdateCoreButtonInfo finds time remaining.
		if (HomeProxy.instance.HasGachaIntervalExpireTime(gachaEvent.id))
		{
			UpdateButtonInfo tempUpdateBtnInfo = new UpdateButtonInfo();
			tempUpdateBtnInfo.eventId = gachaEvent.id;
			tempUpdateBtnInfo.gachaConfigMeta = gachaConfigMeta;
			tempUpdateBtnInfo.uiLabelRemainTime = btnObj.transform.FindChild("Timer/TimeText").gameObject.GetComponent<UILabel>();
			tempUpdateBtnInfo.baseObj = btnObj.transform.FindChild("Timer").gameObject;
			tempUpdateBtnInfo.btn = currentButton;
			tempUpdateBtnInfo.baseObj.SetActive(false);
			updateButtonInfoList.Add(tempUpdateBtnInfo);
		}

		ProfilerUtility.EndSample();
	}

	private void UpdateAllButtonInfo()
	{
		ProfilerUtility.BeginSample("SceneShopGacha::UpdateAllButtonInfo()");

		if (updateButtonInfoList != null)
		{
			// Iterates over the count taken at the start of the loop.
			int currentCount = updateButtonInfoList.Count;
			for (int count = 0; count < currentCount; count++)
			{
				UpdateCoreButtonInfo(updateButtonInfoList[count]);
			}
		}

		ProfilerUtility.EndSample();
	}

	private void UpdateCoreButtonInfo(UpdateButtonInfo updateButtonInfo)
	{
		// Entries with missing objects are skipped without error.
		if (updateButtonInfo == null)
		{
			return;
		}
		if (updateButtonInfo.baseObj == null)
		{
			return;
		}
		if (updateButtonInfo.uiLabelRemainTime == null)
		{
			return;
		}

		ProfilerUtility.BeginSample("SceneShopGacha::UpdateCoreButtonInfo()");

		// When the event has no expiry time, isTimerActive stays false and the button is shown as
		// available.
		bool isTimeRemain = HomeProxy.instance.HasGachaIntervalExpireTime(updateButtonInfo.eventId);
		bool isTimerActive = false;
		
		if (isTimeRemain)
		{
			System.DateTime now = HttpSendRequest.GetCurrentDateTime();
			System.DateTime expireTime = HttpSendRequest.ConvertLongToDateTime(HomeProxy.instance.GetGachaIntervalExpireTime(updateButtonInfo.eventId));
			// The remaining time is the expiry time minus the current time. With expiry at
			// 10:00:00 and now at 09:58:30, the span is 1m30s, so the label is formatted with 0, 1
			// and 30.
			TimeSpan remaining = expireTime - now;
			if (remaining.TotalSeconds > 0)
			{
				// 残り時間計算
				updateButtonInfo.uiLabelRemainTime.text = string.Format(LocalizationProxy.instance.GetKey("GachaTop.IntervalExpireTime"), remaining.Hours, remaining.Minutes, remaining.Seconds);
				isTimerActive = true;
			}
			else
			{
				isTimerActive = false;
			}
		}
		// Each branch changes the object or button only when its state differs, so repeated calls
		// while the state holds change nothing.
		if (isTimerActive)
		{
			if (!updateButtonInfo.baseObj.activeSelf)
			{
				updateButtonInfo.baseObj.SetActive(true);
			}
			if (updateButtonInfo.btn.IsEnable())
			{
				updateButtonInfo.btn.SetEnable(false, false, false);
				// The label colour is set only at the moment the button goes from enabled to
				// disabled.
				updateButtonInfo.uiLabelRemainTime.color = Color.white;
			}
		}
		else
		{
			if (updateButtonInfo.baseObj.activeSelf)
			{
				updateButtonInfo.baseObj.SetActive(false);
			}
			if (!updateButtonInfo.btn.IsEnable())
			{
				updateButtonInfo.btn.SetEnable(true, false, false);
			}
		}

		ProfilerUtility.EndSample();
	}

    /// <summary>
    /// Fills one page from its GachaInfo. The single and multi buttons are shown or hidden
    /// according to which events exist, and the title, count text, banner and info button are set.
    /// </summary>
    private void MakeEventInfo(GameObject go, GachaInfo gachaInfo)
    {
		ProfilerUtility.BeginSample("SceneShopGacha::MakeEventInfo()");

		Transform buttons = go.transform.FindChild("Buttons");

		GameObject buttonSingleObj = buttons.FindChild("ButtonSingle").gameObject;
		GameObject buttonMultiObj = buttons.FindChild("ButtonMulti").gameObject;

		FOX3api.ClientGachaEvent currentGachaEvent = null;
		FOX3api.GachaConfigMeta currentConfigMeta = null;
		// Only multi exists: the multi button is centred by moving its x position to 0.
		if (gachaInfo.singleEvent == null && gachaInfo.multiEvent != null)
        {
			buttonSingleObj.SetActive(false);
			buttonMultiObj.SetActive(true);
			Vector3 currentPos = buttonMultiObj.transform.localPosition;
			buttonMultiObj.transform.localPosition = new Vector3(0, currentPos.y, currentPos.z);
			CreateGachaButton(buttonMultiObj, OnDrawGachaMulti, gachaInfo, gachaInfo.multiEvent, gachaInfo.multiGachaConfigMeta);
			currentGachaEvent = gachaInfo.multiEvent;
			currentConfigMeta = gachaInfo.multiGachaConfigMeta;
		}
		else if (gachaInfo.singleEvent != null && gachaInfo.multiEvent == null)
        {
			buttonSingleObj.SetActive(true);
			buttonMultiObj.SetActive(false);
			Vector3 currentPos = buttonSingleObj.transform.localPosition;
			buttonSingleObj.transform.localPosition = new Vector3(0, currentPos.y, currentPos.z);
			CreateGachaButton(buttonSingleObj, OnDrawGachaSingle, gachaInfo, gachaInfo.singleEvent, gachaInfo.singleGachaConfigMeta);
			currentGachaEvent = gachaInfo.singleEvent;
			currentConfigMeta = gachaInfo.singleGachaConfigMeta;
		}
		else if (gachaInfo.singleEvent != null && gachaInfo.multiEvent != null)
        {
			buttonSingleObj.SetActive(true);
			buttonMultiObj.SetActive(true);
			CreateGachaButton(buttonMultiObj, OnDrawGachaMulti, gachaInfo, gachaInfo.multiEvent, gachaInfo.multiGachaConfigMeta);
			CreateGachaButton(buttonSingleObj, OnDrawGachaSingle, gachaInfo, gachaInfo.singleEvent, gachaInfo.singleGachaConfigMeta);
			currentGachaEvent = gachaInfo.singleEvent;
			currentConfigMeta = gachaInfo.singleGachaConfigMeta;
		}
		else
        {
			// A page with no event keeps its prefab defaults.
			ProfilerUtility.EndSample();
			return;
		}

		if (currentGachaEvent != null)
		{
			// Title
			UILabel uiTitle = go.transform.FindChild("Title/TitleText").GetComponent<UILabel>();

			// The TextLabel block is optional. Without it the title label is also left unset,
			// because it is inside this check.
			Transform transformLabel = go.transform.FindChild("TextLabel");
			if (transformLabel != null)
			{
				// Stays true when neither a step nor a reset count applies. Then only the centred
				// detail text is shown.
				bool isAnnounceTitle = true;

				UILabel uiLabelTitle = transformLabel.FindChild("LabelTitle").GetComponent<UILabel>();
				UILabel uiRemainNow = transformLabel.FindChild("RemainNow").GetComponent<UILabel>();
				UILabel uiRemainMax = transformLabel.FindChild("RemainMax").GetComponent<UILabel>();
				UILabel uiDetailsText = transformLabel.FindChild("detailsText").GetComponent<UILabel>();
				UILabel uiDetailsTextCenter = transformLabel.FindChild("detailsTextCenter").GetComponent<UILabel>();

				// 回数表示
				// Step
				if (currentGachaEvent.isStep)
				{
					int totalStep = currentGachaEvent.totalSteps;
					uiLabelTitle.text = LocalizationProxy.instance.GetKey("GachaTop.StepTitle");
					// stepMetaIdx starts at 0, so it is shown plus one: index 2 displays "3".
					uiRemainNow.text = (gachaInfo.stepMetaIdx + 1).ToString();
					uiRemainMax.text = LocalizationProxy.instance.GetKey("GachaTop.StepMax", totalStep.ToString());
					uiDetailsText.SetLineEndWrapText(currentGachaEvent.metas[gachaInfo.stepMetaIdx].detailsText);
					isAnnounceTitle = false;
					SetGachaTitle(uiTitle, currentGachaEvent.metas[gachaInfo.stepMetaIdx].titleText);
				}
				else
				{
					// ちゃんと表示する
					FOX3api.CountAndResetTime config = HomeProxy.instance.GetGachaCountAndResetTime(currentGachaEvent.id);
					// The remaining draws are shown under the same conditions that
					// CreateGachaButton uses for disabling, apart from the count itself.
					if (currentConfigMeta.limitType != FOX3api.ConfigLimitType.LifeTime &&
					config != null &&
					config.resetTime >= 0)
					{
						uiLabelTitle.text = LocalizationProxy.instance.GetKey("GachaTop.RemainTitle");
						uiRemainNow.text = config.remainingCount.ToString();
						uiRemainMax.text = LocalizationProxy.instance.GetKey("GachaTop.RemainTime");
						uiDetailsText.SetLineEndWrapText(currentGachaEvent.metas[0].detailsText);
						isAnnounceTitle = false;
                    }
					// Non-step titles always come from metas[0], whether or not the count block
					// applied.
					SetGachaTitle(uiTitle, currentGachaEvent.metas[0].titleText);
				}
                // The two layouts exclude each other: either the count and details labels are
                // shown, or only the centred detail text.
                if (isAnnounceTitle)
                {
					uiLabelTitle.gameObject.SetActive(false);
					uiRemainNow.gameObject.SetActive(false);
					uiRemainMax.gameObject.SetActive(false);
					uiDetailsText.gameObject.SetActive(false);
					uiDetailsTextCenter.SetLineEndWrapText(currentGachaEvent.metas[0].detailsText);
				}
                else
                {
					uiDetailsTextCenter.gameObject.SetActive(false);
				}
				
			}
		}

		// バナー画像.
		Transform transformBanner = go.transform.FindChild("ButtonBanner");
		UITexture uiTexture = transformBanner.FindChild("Button").GetComponent<UITexture>();
		// With an empty banner value, the texture from the prefab stays as it is.
		if (string.IsNullOrEmpty(gachaInfo.bannerUrl))
        {
		}
		else if (GachaProxy.IsAssetBundleImageName(gachaInfo.bannerUrl))
		{
			string bundleName = GachaProxy.GetAssetBundleImageName(gachaInfo.bannerUrl);
			// The bundle texture is loaded synchronously here; JIT bundles were loaded
			// asynchronously during StartAssetBundleLoad.
			uiTexture.mainTexture = BundleResource.Load<Texture2D>(bundleName);
		}
		else
		{
			// The HTTP banner is read from ImagePool, which received it during LoadPreloadDatas.
			uiTexture.mainTexture = Torravan.SingletonMono<Torravan.ImagePool>.instance.GetTexture(gachaInfo.bannerUrl, true);
		}

		// Info情報表示ボタン
		Transform buttonInfo = go.transform.FindChild("I_Btn");
		// Without a webview URL the I_Btn object gets no handler.
		if (!string.IsNullOrEmpty(gachaInfo.webviewUrl))
        {
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(buttonInfo.gameObject, OnClickInformation, gachaInfo);
		}

		ProfilerUtility.EndSample();
	}

	private void SetGachaTitle(UILabel label, string title)
    {
		label.text = title;
    }

	/**
	 *　ガチャ回す　複数
	 */
	private void OnDrawGachaMulti(object param)
    {
		// A second tap, or a tap during any other open flow, is dropped.
		if (bPushButton)
        {
			return;
        }
		bPushButton = true;
		// The value SetEnabled returns is kept and passed back to SetEnabled when a shortage or
		// info dialog is dismissed.
		swipeFooterKeepEnabled = swipeFooter.SetEnabled(false);
		
		GachaInfo gachaInfo = (GachaInfo)param;

		// The balance is read in the currency named by costType of the multi meta.
		long currentPoint = UserProxy.instance.GetLocalCurrency(gachaInfo.multiGachaConfigMeta.costType);

		DebugUtils.Log("costType=" + gachaInfo.multiGachaConfigMeta.costType, DebugUtils.Hockey.SEND_NEVER);

		// Returns false after opening the shortage dialog. bPushButton then stays set until
		// OnClickNoCostPaidDialog handles the answer.
		bool isPaidGachaTry = CheckAndCallDialogGachaDraw(
			gameObject,
			LocalizationProxy.instance.GetKey("GachaTop.NoCostDialog.Title"),
			LocalizationProxy.instance.GetKey("GachaTop.NoCostDialog.ForPaidMessage", gachaInfo.multiGachaConfigMeta.noCostText),
			currentPoint,
			GachaProxy.instance.GetCost(gachaInfo.multiGachaConfigMeta),
			OnClickNoCostPaidDialog);

		if (isPaidGachaTry)
		{
			// Captured before the dialog opens, because OnClickConfirmDialog issues the draw from
			// this object.
			drawInfo = new GachaProxy.DrawInfo(gachaInfo.groupId, gachaInfo.multiEvent, gachaInfo.multiGachaConfigMeta, gachaInfo.categoryType);
			ShowGachaConfirmationDialog(gameObject, currentPoint, gachaInfo.multiGachaConfigMeta, OnClickConfirmDialog);
		}
	}

	/// <summary>
	/// ガチャ確認ダイアログの取捨選択
	/// </summary>
	/// <param name="param"></param>
	private void OnClickConfirmDialog(object param)
    {
		// The dialog passes the pressed button position as the parameter.
		DialogBase.ButtonPosition buttonPosition = (DialogBase.ButtonPosition)param;
		// Without pending draw info, the answer is treated as a cancel.
		if (drawInfo == null)
		{
			buttonPosition = DialogBase.ButtonPosition.Left;
		}

		switch (buttonPosition)
		{
			case DialogBase.ButtonPosition.Right:
				DialogBase.CurrentClose();
				// RequestGachaDraw runs before drawInfo is reset below, so it still sees the
				// selection. bPushButton stays set until the draw response or failure arrives.
				RequestGachaDraw();
				break;

			case DialogBase.ButtonPosition.Left:
			default:
				// デフォルトはキャンセル
				bPushButton = false;
				// The cancel path enables the footer directly rather than restoring
				// swipeFooterKeepEnabled.
				swipeFooterKeepEnabled = swipeFooter.SetEnabled(true);
				break;
		}

		// リセット
		drawInfo = null;
	}

	/**
	 * ガチャ回す　単発
	 */
	private void OnDrawGachaSingle(object param)
	{
		if (bPushButton)
		{
			return;
		}

		bPushButton = true;
		swipeFooterKeepEnabled = swipeFooter.SetEnabled(false);

		// Mirrors OnDrawGachaMulti but uses the single event and meta.
		GachaInfo gachaInfo = (GachaInfo)param;

		long currentPoint = UserProxy.instance.GetLocalCurrency(gachaInfo.singleGachaConfigMeta.costType);

		DebugUtils.Log("costType=" + gachaInfo.singleGachaConfigMeta.costType, DebugUtils.Hockey.SEND_NEVER);

		bool isPaidGachaTry = CheckAndCallDialogGachaDraw(
			gameObject,
			LocalizationProxy.instance.GetKey("GachaTop.NoCostDialog.Title"),
			LocalizationProxy.instance.GetKey("GachaTop.NoCostDialog.ForPaidMessage", gachaInfo.singleGachaConfigMeta.noCostText),
			currentPoint,
			GachaProxy.instance.GetCost(gachaInfo.singleGachaConfigMeta),
			OnClickNoCostPaidDialog);

		if (isPaidGachaTry)
		{
			drawInfo = new GachaProxy.DrawInfo(gachaInfo.groupId, gachaInfo.singleEvent, gachaInfo.singleGachaConfigMeta, gachaInfo.categoryType);
			ShowGachaConfirmationDialog(gameObject, currentPoint, gachaInfo.singleGachaConfigMeta, OnClickConfirmDialog);
		}
	}

	/// <summary>
	/// 無料ガチャが引けないダイアログを閉じて何もせずに終了
	/// </summary>
	/// <param name="param"></param>
	private void OnClickNoCostFreeDialog(object param)
    {
		DialogBase.CurrentClose();
		swipeFooter.SetEnabled(swipeFooterKeepEnabled);
		bPushButton = false;
	}

	/// <summary>
	/// 有料ガチャを引くと　コイン屋へ行く
	/// </summary>
	/// <param name="param"></param>
	private void OnClickNoCostPaidDialog(object param)
    {
		// The right button goes to the coin shop; the left button, or any other value, cancels.
		DialogBase.ButtonPosition buttonPosition = (DialogBase.ButtonPosition)param;

		switch (buttonPosition)
		{
			case DialogBase.ButtonPosition.Right:
				DialogBase.CurrentClose();
				// Sets isFinish so that FinishScene changes to ShopCoin with ShopProxy in Coin
				// mode. bPushButton stays set, so no further taps register.
				isFinish = true;
				ShopProxy.instance.mode = ShopProxy.Mode.Coin;
				nextSceneName = SceneManager.SceneName.ShopCoin;
				break;
			case DialogBase.ButtonPosition.Left:
			default:
				// Restores the footer state saved when the draw button was pressed and releases
				// the tap lock.
				swipeFooter.SetEnabled(swipeFooterKeepEnabled);
				bPushButton = false;
				break;
		}
		
	}

	/// <summary>
	/// Information WebViewのコールバック.
	/// </summary>
	/// <param name="param"></param>
	private void OnInfoWebViewButton( object param )
	{
		// Closing the dialog releases the tap lock and restores the footer state saved in
		// OnClickInformation.
		infoWebViewDialog.Close();
		bPushButton = false;
		swipeFooter.SetEnabled(swipeFooterKeepEnabled);
	}

	/// <summary>
	/// webView詳細の設定.
	/// </summary>
	/// <param name="param"></param>
	private void OnClickInformation(object param)
	{
		// The info button shares the tap lock with the draw buttons, so only one dialog opens at a
		// time.
		if (bPushButton)
			return;

		bPushButton = true;
		swipeFooterKeepEnabled = swipeFooter.SetEnabled(false);
		
		GachaInfo gachaInfo = (GachaInfo)param;

		string url = gachaInfo.webviewUrl;

		DebugUtils.Log("GACHA WEBVIEW url=" + url, DebugUtils.Hockey.SEND_NEVER);

		var initParam = 
			InfoWebViewDialog.InitParam.Create( 
				InfoWebViewDialog.InitParam.defaultSize, 
				LocalizationProxy.instance.GetKey("GachaTop.InfoDialog.Title"),
				LocalizationProxy.instance.GetKey("Common.Close"),
				OnInfoWebViewButton,
				url, true, "Normal" );

		// The dialog is parented to the current scene object, and its close button calls
		// OnInfoWebViewButton.
		infoWebViewDialog = InfoWebViewDialog.Create(SceneManager.instance.GetNowSceneGameObject(), initParam);
	}

	private void TestRegistPlayerReward( GachaInfo info, FOX3api.ClientGachaEvent gachaEvent )
	{
		if (info.playerRewardList == null)
		{
			info.playerRewardList = new System.Collections.Generic.List<GachaPlayerReward>();
		}

		for( int i = 0; i < 3; i++ )
		{
			GachaPlayerReward temp = new GachaPlayerReward();

			switch (gachaEvent.metas[0].id)
			{
			case 100://Normalガチャの辺りのデフォ
				temp.id = 10001 + i;
				break;
			case 1001: //CP Gacha
				temp.id = 10010 + i;
				break;
			case 1000: //ABILITY
				temp.id = 10020 + i;
				break;
			default:
				temp.id = 10030 + i;
				break;
			}
			temp.rarity = 1;
			info.playerRewardList.Add(temp);
		}
	}

    /// <summary>
    /// Builds every page from nowGachaInfoList, starts the featured player downloads, spawns the
    /// swipe footer and then ends preparation. It runs once, at the end of the image loading chain.
    /// </summary>
    private void SetupVisual()
    {
		ProfilerUtility.BeginSample("SceneShopGacha::SetupVisual()");

		var ui = Torravan.SingletonMono<Torravan.SceneManager>.instance.GetNowSceneUI();
		var panelTransform = ui.transform.FindChild("Panel");
		var panelGameObject = panelTransform.gameObject;

		m_multipleBigPlayerWidget = panelTransform.FindChild("FlickIcons").FindChild("MultipleBigPlayerWidget").GetComponent<MultipleBigPlayerWidget>();

		// GachaSwipeFooterのpageTableを作る
		SwipeFooter.Options options = new SwipeFooter.Options();
		options.backButtonPressed = OnBackButtonPressed;
		//----------------------------------------------------------

		// ボタンの数分
		int buttonCount = nowGachaInfoList.Count;

		options.dispPlateNum = 5;
		options.pageTable = new GameObject[buttonCount];
		options.usePager = true;
		options.useFade = false;
		options.startNo = 0;

		// The page prefab is loaded once and reused for every page.
		if (prefabGachaInfo == null)
		{
			prefabGachaInfo = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneShopGacha/GachaInfo.prefab");
		}

		// 生成前に全プレイヤー数を明らかにしておく. 重複は考えず
		m_numAllPlayers = 0;
		// Every playerRewardList is non-null because MakePaidGachaLIst always creates it. Pages
		// with 2, 1 and 0 players give a total of 3.
		for (int i = 0; i < options.pageTable.Length; i++)
		{
			var playerList = nowGachaInfoList[i].playerRewardList;
			m_numAllPlayers += playerList.Count;
		}
		// With no players no download callback arrives, so the flag is set directly; otherwise
		// init would never finish.
		if (m_numAllPlayers == 0)
		{
			allPlayersLoaded = true;
		}
		m_gachaPlayerInfoCtrlList.Clear();

		for (int i = 0; i < options.pageTable.Length; i++)
		{
			var gachaInfoPage = NGUITools.AddChild(panelGameObject, prefabGachaInfo);
			// Pages are named GachaInfo00, GachaInfo01 and so on, with the index as two digits.
			gachaInfoPage.name = string.Format("GachaInfo{0:00}", i);

			options.pageTable[i] = gachaInfoPage;

			// 非同期プレイヤー入れ替え処理をするので取る
			var gachaPlayerInfoCtrl = gachaInfoPage.transform.FindChild("GachaPlayerInfoCtrl").GetComponent<GachaPlayerInfoCtrl>();
			// Added in page order, so index i matches nowGachaInfoList[i].
			m_gachaPlayerInfoCtrlList.Add(gachaPlayerInfoCtrl);

			var gachaInfo = nowGachaInfoList[i];
			MakeEventInfo(gachaInfoPage, gachaInfo);
			
			var playerList = gachaInfo.playerRewardList;
			for (int j = 0, playerNum = playerList.Count; j < playerNum; j++)
			{
				// なんやかんやしてPlayer型を作る
				var player = GachaProxy.MakePlayer(playerList[j]);
				// Each player, including repeats across pages, starts its own download, matching
				// the count in m_numAllPlayers.
				SingletonMono<PlayerItemTextureLoader>.instance.DownloadPlayerItemBigResources(player, OnPlayerResourcesDownloaded);
			}

			// 最初は見えなくする
			gachaInfoPage.SetActive(false);
		}

		options.platePathTable = new string[buttonCount];
		for (int i = 0; i < options.pageTable.Length; i++)
		{
			// Every page uses the same plate prefab.
			options.platePathTable[i] = "Init/Prefabs/SceneUI/SceneShopGacha/GachaSwipeFooterPlate.prefab";
		}

		// CallbackChange handles page flips and CallbackSetupPlate fills each plate. The values
		// below only lay out the circular footer.
		options.callbackChange = CallbackChange;
		options.callbackSetupPlate = CallbackSetupPlate;
		options.loop = false;
		options.circleScale = new Vector2(1.1f, 0.1f);
		options.centerPosition = new Vector3(0.0f, -435.0f, 0.0f);
		options.radius = 480;
		options.normalScale = 0.9f;
		options.smallScale = 0.5f;
		options.pagerPosition = new Vector2(0.0f, 15.0f);

		swipeFooter = SwipeFooter.Spawn(ui.transform, options);

		// Runs after the footer exists. The pages and button list are complete, and bPrepEnd can
		// now become true.
		EndPrepEnd();
		ProfilerUtility.EndSample();
	}

	private void OnMultipleBigPlayerWidgetSwiped(NGUIDetectSwipe.Direction dir, FOX3api.Player player)
    {
		// Forwards the swipe to the controller of the page currently shown.
		m_gachaPlayerInfoCtrlList[m_currentGachaInfo].SwipeBegan(dir, player);
    }

	/// <summary>
	/// group_idから選択中のガチャカテゴリを探す
	/// </summary>
	/// <param name="gachaInfoList"></param>
	/// <returns>PagerのImageListでのIndex</returns>
	private int SearchSelectGroupIdFromList(System.Collections.Generic.List<GachaInfo> gachaInfoList)
	{
		if (gachaInfoList == null)
		{
			return 0;
        }
		// 次に遷移したいgroup_idが入っている
		int count = gachaInfoList.Count;
		for (int i = 0; i < count; i++)
		{
			if (gachaInfoList[i].groupId == selectGroupId)
			{
				selectGroupId = -1;
				return i;
			}
		}
		// 無ければ仕方がないので最初のガチャ
		return 0;
	}

	/// <summary>
	/// Clears the player controller of the page being left, loads the controller of the page being
	/// entered and refreshes the big player widget.
	/// </summary>
	void CallbackChange(int now, int pre, GameObject nowObj, GameObject prevObj)
	{
		if (prevObj != null)
		{
			ProfilerUtility.BeginSample("SceneShopGacha::CallbackChange() prevObj");

			// 次回に備えてキャラ差し替え用オブジェクトを破棄
			Transform transformCtrl = prevObj.transform.FindChild("GachaPlayerInfoCtrl");
			if (transformCtrl != null)
			{
				GachaPlayerInfoCtrl gachaPlayerInfoCtrl = transformCtrl.gameObject.GetComponent<GachaPlayerInfoCtrl>();
				gachaPlayerInfoCtrl.Clear();
			}

			ProfilerUtility.EndSample();
		}

		m_currentGachaInfo = now;

		if (nowObj != null)
		{
			ProfilerUtility.BeginSample("SceneShopGacha::CallbackChange() nowObj");

			// Once every download is done, only the new page is set up.
			if ( allPlayersLoaded )
            {
				LoadGachaInfoCtrlForIndex(now);
			}
			else
            {
				int count = m_gachaPlayerInfoCtrlList.Count;
				for (int i = 0, i_max = count; i < i_max; i++)
				{
					// Before that, every page is set up, starting at the current one and wrapping:
					// with 4 pages and now = 2 the order is 2, 3, 0, 1.
					LoadGachaInfoCtrlForIndex((now + i) % count);
				}
			}

			// 現在選択中のインデックスを突っ込んで更新
			UpdateBigPlayerWidget(now);

			ProfilerUtility.EndSample();
		}
	}

	private void LoadGachaInfoCtrlForIndex(int index)
	{
		ProfilerUtility.BeginSample("SceneShopGacha::LoadGachaInfoCtrlForIndex()");

		// Setup takes the GachaInfo at the same index, so the controller shows that page's
		// featured players.
		var gachaPlayerInfoCtrl = m_gachaPlayerInfoCtrlList[index];

		// 次回に備えて差し替え
		GachaPlayerInfoCtrl.Options options = new GachaPlayerInfoCtrl.Options();
		options.gachaInfo = nowGachaInfoList[index];
		gachaPlayerInfoCtrl.Setup(options);

		ProfilerUtility.EndSample();
	}

	private void UpdateBigPlayerWidget(int gachaInfoIndex)
    {
		// The index must be a valid page, since it reads nowGachaInfoList directly.
		DebugUtils.Assert(gachaInfoIndex < nowGachaInfoList.Count);

		var options = new MultipleBigPlayerWidget.Options();
		options.playerSwippedCallback = OnMultipleBigPlayerWidgetSwiped;

		var gachaInfo = nowGachaInfoList[gachaInfoIndex];
		var playerInfoList = gachaInfo.playerRewardList;

		int count = playerInfoList.Count;
		options.players = new FOX3api.Player[count];
		for (int i = 0; i < count; i++)
		{
			// A fresh Player is built for each reward entry, in rarity order.
			options.players[i] = GachaProxy.MakePlayer(gachaInfo.playerRewardList[i]);
		}
		m_multipleBigPlayerWidget.Init(options);

		// 一体ならSwipeできないようにする
		m_multipleBigPlayerWidget.checkSwipe = (count > 1);
		if (!m_multipleBigPlayerWidget.checkSwipe)
		{
			m_multipleBigPlayerWidget.SetDontSwipeMode();
		}
	}

	private void OnPlayerResourcesDownloaded(FOX3api.Player player)
    {
		++m_numPlayersDownloaded;
		// Downloads are counted, not matched by player. m_numAllPlayers counts duplicates across
		// pages, and every requested download is expected to call back once. If the total is 0, no
		// callback ever arrives, so SetupVisual sets allPlayersLoaded up front.
		if (m_numPlayersDownloaded >= m_numAllPlayers)
		{
			allPlayersLoaded = true;
			// Refreshes the current page once the last download arrives, so the widget shows fully
			// loaded players.
			UpdateBigPlayerWidget(m_currentGachaInfo);
		}
	}

	/// <summary>
	/// Fills footer plate no with its GachaInfo and the event that the page text also uses: the
	/// single event when it exists, otherwise the multi event.
	/// </summary>
	void CallbackSetupPlate(int no, GameObject obj)
    {
		GachaInfo currentGachaInfo = nowGachaInfoList[no];

		FOX3api.ClientGachaEvent currentGachaEvent = null;
		if (currentGachaInfo.singleEvent == null && currentGachaInfo.multiEvent != null)
		{
			currentGachaEvent = currentGachaInfo.multiEvent;
		}
		else if (currentGachaInfo.singleEvent != null && currentGachaInfo.multiEvent == null)
		{
			currentGachaEvent = currentGachaInfo.singleEvent;
		}
		else if (currentGachaInfo.singleEvent != null && currentGachaInfo.multiEvent != null)
		{
			currentGachaEvent = currentGachaInfo.singleEvent;
		}
		else
		{
			return;
		}


		WidgetGachaPlate widgetGachaPlate = obj.GetComponent<WidgetGachaPlate>();
		WidgetGachaPlate.Options options = new WidgetGachaPlate.Options();
		options.gachaEvent = currentGachaEvent;
		options.gachaInfo = currentGachaInfo;
		// Plates that lack the component get one added before Setup.
		if (widgetGachaPlate == null)
		{
			widgetGachaPlate = obj.AddComponent<WidgetGachaPlate>();
		}
		widgetGachaPlate.Setup(options);
    }

    /// <summary>
    /// 単発ガチャかどうか. 引数なしの場合は単発ガチャとする
    /// </summary>
    private bool IsSingleGacha(FOX3api.ClientGachaEvent evt)
	{
		if (evt == null)
		{
			return true;
		}

		// metas 0 で判定
		if (evt.metas[0].drawMin > 1)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 優先度でソートする関数
	/// </summary>
	/// <param name="a">比較対象A</param>
	/// <param name="b">比較対象B</param>
	/// <returns></returns>
	private int GachaInfoCompareByPriority(GachaInfo a, GachaInfo b)
    {
		// Sorts ascending by the single event's priority, so priority 3 comes before 7 (3 - 7 =
		// -4). singleEvent is always set for entries in the list.
		return a.singleEvent.eventMeta.priority - b.singleEvent.eventMeta.priority;
    }

    /// <summary>
    /// 単発ガチャ回す際の　GachaConfigMetaを指定するための
    /// </summary>
    /// <param name="gachaInfo"></param>
    /// <param name="gachaEvent"></param>
    /// <returns></returns>
    private int GetGachaConfigMetaIndex(GachaInfo gachaInfo, FOX3api.ClientGachaEvent gachaEvent)
    {
		// Step events draw from the meta of the current step; other events always use metas[0].
		if (gachaEvent.isStep)
		{
			// The step index is also stored on gachaInfo for MakeEventInfo.
			gachaInfo.stepMetaIdx = GachaProxy.instance.GetMetaIndexByStepGacha(gachaInfo.groupId, gachaEvent);
			return gachaInfo.stepMetaIdx;
		}
        else
        {
			return 0;
		}
    }

	
	/// <summary>
	/// 有料ガチャGroupIDからリストを作る
	/// </summary>
	/// <param name="gachaEvents"></param>
	/// <param name="gachaEventGroupDetail"></param>
	void MakePaidGachaLIst(System.Collections.Generic.List<FOX3api.ClientGachaEvent> gachaEvents, System.Collections.Generic.Dictionary<int, FOX3api.GachaEventGroupDetail> gachaEventGroupDetail)
	{
		ProfilerUtility.BeginSample("SceneShopGacha::MakePaidGachaLIst()");

		// All three lists are rebuilt on every call, so earlier results are discarded.
		nowGachaInfoList = new System.Collections.Generic.List<GachaInfo>();
		downloadUrlList = new System.Collections.Generic.List<string>();
		assetBundleUrlList = new System.Collections.Generic.List<string>();

		// Without group details the lists stay empty, and SetupVisual later builds no pages.
		if (gachaEventGroupDetail == null)
        {
			return;
		}

		foreach (var kv in gachaEventGroupDetail)
		{
			var gachaGroupDetail = kv.Value;
			
			// 0は無料にする
			bool isFree = GachaProxy.instance.IsFreeGachaByGroupDetail(gachaGroupDetail);
			if (isFree)
			{
				continue;
			}

			GachaInfo tempGachaInfo = new GachaInfo();

			// gachaInfo
			// gachaInfo.gachaEventの設定
			tempGachaInfo.groupId = gachaGroupDetail.id;
			tempGachaInfo.categoryType = gachaGroupDetail.categoryType;

			// gachaInfo.bannerImage
			if (!string.IsNullOrEmpty(gachaGroupDetail.topImage))
			{
				tempGachaInfo.bannerUrl = gachaGroupDetail.topImage;
			}
			else
			{
				tempGachaInfo.bannerUrl = null;
			}

			if (!string.IsNullOrEmpty(gachaGroupDetail.background))
			{
				tempGachaInfo.bgUrl = gachaGroupDetail.background;
				if (!GachaProxy.IsAssetBundleImageName(tempGachaInfo.bgUrl) && !GachaProxy.IsHttpUrl(tempGachaInfo.bgUrl))
				{
					// ここにプリセット画像
					int presetNo = 0;
					// Only numeric backgrounds are replaced; any other text is kept as it is.
					if (Int32.TryParse(tempGachaInfo.bgUrl, out presetNo))
					{
						tempGachaInfo.bgUrl = GetGachaBGImagePathFromPresetNo(presetNo);
					}
				}
			}
			else
			{
				tempGachaInfo.bgUrl = null;
			}
			
			// ボタンに指定ありを取れるように
			if (!string.IsNullOrEmpty(gachaGroupDetail.buttonImage))
			{
				tempGachaInfo.buttonUrl = gachaGroupDetail.buttonImage;
			}
			else
			{
				tempGachaInfo.buttonUrl = null;
			}

			// サーバ確定情報から引く
			tempGachaInfo.singleEvent = GachaProxy.instance.GetClientGachaEventById(gachaGroupDetail.gachaMetaIds[0]);
			if (tempGachaInfo.singleEvent == null)
			{
				continue;
			}
			int metaIndex = GetGachaConfigMetaIndex(tempGachaInfo, tempGachaInfo.singleEvent);
			tempGachaInfo.singleGachaConfigMeta = tempGachaInfo.singleEvent.metas[metaIndex];
			
			if (gachaGroupDetail.gachaMetaIds.Count > 1)
			{
				tempGachaInfo.multiEvent = GachaProxy.instance.GetClientGachaEventById(gachaGroupDetail.gachaMetaIds[1]);
				if (tempGachaInfo.multiEvent == null)
				{
					continue;
				}
				metaIndex = GetGachaConfigMetaIndex(tempGachaInfo, tempGachaInfo.multiEvent);
				tempGachaInfo.multiGachaConfigMeta = tempGachaInfo.multiEvent.metas[metaIndex];
			}
			else
			{
				tempGachaInfo.multiEvent = null;
			}

			// singleに対して計算
			if (tempGachaInfo.singleEvent != null)
			{
				// A group is dropped if either of its events is not activated by EventProxy.
				if (!EventProxy.instance.IsEventActivated(tempGachaInfo.singleEvent.eventMeta))
				{
					continue;
				}
			}

			if (tempGachaInfo.multiEvent != null)
			{
				if (!EventProxy.instance.IsEventActivated(tempGachaInfo.multiEvent.eventMeta))
				{
					continue;
				}
			}

			// WebDetail
			tempGachaInfo.webviewUrl = gachaGroupDetail.webview;
			tempGachaInfo.eyeCatcher = gachaGroupDetail.eyeCatcher;

			tempGachaInfo.playerRewardList = new System.Collections.Generic.List<GachaPlayerReward>();

			// Playerを詰める
			if (gachaGroupDetail.featuredPlayerIdAndRarity != null)
			{
				int currentCount = gachaGroupDetail.featuredPlayerIdAndRarity.Count;
				for (int current = 0; current < currentCount; current++)
				{
					GachaPlayerReward tempPlayerInfo = new GachaPlayerReward();
					// Each entry has the form "id,rarity". Entries whose two parts are not both
					// integers are left out.
					string[] temp = gachaGroupDetail.featuredPlayerIdAndRarity[current].Split(',');

					if (int.TryParse(temp[0], out tempPlayerInfo.id) &&
						int.TryParse(temp[1], out tempPlayerInfo.rarity))
					{
						tempGachaInfo.playerRewardList.Add(tempPlayerInfo);
					}
				}
			}

			// GachaPlayerInfoCtrl.csも同じ並びに
			tempGachaInfo.playerRewardList.Sort((GachaPlayerReward x, GachaPlayerReward y) => { return y.rarity.CompareTo(x.rarity); });

			nowGachaInfoList.Add(tempGachaInfo);
			// 有料だけ画像リストに入れる
			if (GachaProxy.IsAssetBundleImageName(tempGachaInfo.bannerUrl))
            {	
				if (tempGachaInfo.bannerUrl.IndexOf("Assets/AssetBundles/JIT/") >= 0)
				{
					assetBundleUrlList.Add(tempGachaInfo.bannerUrl);
				}
			}
			else if (GachaProxy.IsHttpUrl(tempGachaInfo.bannerUrl))
			{
				downloadUrlList.Add(tempGachaInfo.bannerUrl);
            }

			if (GachaProxy.IsAssetBundleImageName(tempGachaInfo.buttonUrl))
			{
				if (tempGachaInfo.buttonUrl.IndexOf("Assets/AssetBundles/JIT/") >= 0)
				{
					assetBundleUrlList.Add(tempGachaInfo.buttonUrl);
				}
			}
			else if (GachaProxy.IsHttpUrl(tempGachaInfo.buttonUrl))
			{
				downloadUrlList.Add(tempGachaInfo.buttonUrl);
			}

			if (GachaProxy.IsAssetBundleImageName(tempGachaInfo.bgUrl))
			{
				if (tempGachaInfo.bgUrl.IndexOf("Assets/AssetBundles/JIT/") >= 0)
				{
					assetBundleUrlList.Add(tempGachaInfo.bgUrl);
				}
			}
			else if (GachaProxy.IsHttpUrl(tempGachaInfo.bgUrl))
			{
				downloadUrlList.Add(tempGachaInfo.bgUrl);
            }
        }

		// 優先度でソートする
		nowGachaInfoList.Sort(GachaInfoCompareByPriority);

		ProfilerUtility.EndSample();
	}

	/// <summary>
	/// Maps a preset number to a background path under Init/SingleFiles/BG.
	/// </summary>
	string GetGachaBGImagePathFromPresetNo( int presetNo )
	{
		if( presetNo < 0 )
		{
			// ここにデフォ画像
			return "Init/SingleFiles/BG/BG_Common01.png";
		}
		// ここにプリセット画像
		return "Init/SingleFiles/BG/BG_Common01.png";
	}

    /// <summary>
    /// リクエスト-ガチャリクエスト.
    /// </summary>
    void RequestGachaDraw()
    {
		// Both ids come from the event chosen for the draw: eventId from its eventMeta, configId
		// from the event itself.
		int eventId = drawInfo.gachaEvent.eventMeta.eventId;    
		int configId = drawInfo.gachaEvent.id;
        bool isForTutorial = false;

		// The result arrives through ProxyCallback as gacha_draw; a failure goes to
		// ProxyFailedCallback.
		GachaProxy.instance.WithdrawGacha(eventId, configId, drawInfo.categoryType, drawInfo.gachaConfigMeta, drawInfo.groupId, isForTutorial);

        GachaProxy.instance.SetFailedCallback(ProxyFailedCallback);
	}

    void GachaResultPage()
    {
		// Releases the tap lock.
		bPushButton = false;

		Debug.Log("** HttpGachaDrawResponse **");
		
		int num = resGachaDraw.players.Count;
		DebugUtils.Log("NUM=" + num, DebugUtils.Hockey.SEND_NEVER);
		
		string message = "Num:" + num;
		// Logs the player id of each result slot.
		for( int i = 0; i < num; i++ )
		{
			message += "\n" + i + " playerId=" + GetPlayerIdFromGachaResponse(i);
		}
		
		DebugUtils.Log( message, DebugUtils.Hockey.SEND_NEVER );
		
		isFinish = true;
		// The loading animation starts here, before the scene transition begins.
		TransitionManager.instance.PlayLoadingAnimation();	// トランジションが始まる前にアニメーションを開始させる
		nextSceneName = SceneManager.SceneName.ShopGachaDetail;
	}

	/// <summary>
	/// ガチャ結果からプレイヤーIDを取得する
	/// </summary>
	/// <returns>The player identifier from gacha response.</returns>
	/// <param name="index">Index.</param>
	private int GetPlayerIdFromGachaResponse( int index )
	{
		// Returns -1 when there is no response, no player list, or the index is past the end.
		if( resGachaDraw == null )
			return -1;
		if( resGachaDraw.players == null )
			return -1;
		if( resGachaDraw.players.Count <= index )
			return -1;
		
		return resGachaDraw.players[index].player.playerId;
	}

	#region Static
	/// <summary>
	/// ガチャ回す確認ダイアログを表示
	/// </summary>
	/// <param name="parent">Parent.</param>
	/// <param name="currentPoint">Current point.</param>
	/// <param name="meta">Meta.</param>
	/// <param name="callback">Callback.</param>
	public static void ShowGachaConfirmationDialog(GameObject parent, long currentPoint, FOX3api.GachaConfigMeta meta, SimpleButtonBase.buttonCallBack callback)
	{
		// The message shows the cost, the currency name, the current balance and the balance after
		// the draw: a cost of 500 with 1200 held shows 700.
		int cost = GachaProxy.instance.GetCost(meta);
		// Both buttons use the same callback, which reads the pressed position from its parameter.
		var initParam = DialogYesNo.InitParam.Create(
			DialogBase.InitParam.defaultSize,
			LocalizationProxy.instance.GetKey("GachaTop.Confirm.Title"),
			LocalizationProxy.instance.GetKey("GachaTop.Confirm.Message", cost.ToString(), ShopProxy.instance.GetCostTypeString(meta.costType), currentPoint.ToString(), (currentPoint - cost).ToString()),
			callback, callback, null, null, "Normal");

		DialogYesNo.Create(parent, initParam);
	}

	/// <summary>
	/// 有料ガチャを引くために必要な分の現在持っているポイントが無い場合にダイアログを表示し
	/// ショップへ誘導する. 表示した場合はfalse. 必要分あったならtrue. パラメーターの引用は目を瞑るか・・・。
	/// </summary>
	public static bool CheckAndCallDialogGachaDraw(GameObject parent, string title, string text, long currentPoint, long cost, SimpleButtonBase.buttonCallBack callback)
	{
		// Only a shortfall opens the dialog. With 300 held and a cost of 500 it is shown and the
		// method returns false; with 500 held it returns true.
		if (currentPoint < cost)
		{
			string message = LocalizationProxy.instance.GetKey("GachaTop.NoCostDialog.YouNeedCoins",currentPoint.ToString(),cost.ToString());
			var initParam = DialogYesNo.InitParam.Create(DialogBase.InitParam.defaultSize, title,text+message,
				callback, callback, null, null, "Normal");

			DialogYesNo.Create(parent, initParam);
			return false;
		}
		
		return true;
	}
    #endregion
}
