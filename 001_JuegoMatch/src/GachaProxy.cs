/*
 * Acts as the client-side gacha service: it sends draw, retry-accept and status requests over one
 * HTTP sender and keeps the last draw request and result. It also caches the gacha event list and
 * group details that later lookups read. Successful responses are sorted by type in OnHttpSuccess,
 * which copies counters to HomeProxy or refreshes step metadata and then passes the result to the
 * shared completed callback. Event data arrives through EventProxy's callback or
 * SetLoadedGachaEvents, and either path starts a single download of featured-player resources.
 * Helpers compute discounted costs, pick the step meta from HomeProxy's next-step value, and build
 * preview players from rarity-scaled parameters.
 */
using System;
using System.Collections.Generic;
using FOX3api;
using Torravan;
using System.IO;
using UnityEngine;

public class GachaProxy : BaseProxy<GachaProxy>
{
    public enum BillboardColor
    {
        GOLD,
        RED,
        STANDARD,
    }

    /// <summary>
    /// Stays true once featured-player resources have been requested, so later event reloads don't
    /// queue the same downloads again.
    /// </summary>
    private bool isGachaPlayersDownloaded = false;
    
	public FOX3api.GachaConfigMeta LastGachaConfigMeta{ get; private set; }
	public int LastGachaGroupId{ get; private set; }
	public FOX3api.ConfigGachaCategoryType LastGachaCategory{ get; private set; }

	private FOX3api.GachaDrawOutDto resGachaDraw;
	private FOX3api.GachaDrawInDto req;
	private List<FOX3api.ClientGachaEvent> gachaEvents;
	private Dictionary<int, FOX3api.GachaEventGroupDetail> gachaEventGroupDetails;

	public FOX3api.GachaDrawOutDto ResGachaDraw {
		get {return resGachaDraw;}
		// Only writes through this property copy the count status and next step into HomeProxy;
		// OnHttpSuccess assigns the backing field directly and skips this.
		set {
			resGachaDraw = value;
			SingletonMono<HomeProxy>.instance.CopyGachaEventCountStatus(resGachaDraw.eventsCountStatus);
			SingletonMono<HomeProxy>.instance.CopyGachaNextStep(resGachaDraw.nextStep);
		}
	}

    private void Start()
    {
		// The sender is created here, so every Send in this class depends on Start having run
		// first.
		var httpOption = new HttpSendRequest.Options(1);
		httpSendRequest = HttpSendRequest.Create(getHttpGameObject(),new HttpSendRequest.SuccessCallback(OnHttpSuccess),new HttpSendRequest.FailedCallback(OnHttpFailed), httpOption);
    }

	private void SetTutorialGachaId(GachaDrawOutDto resultDto)
	{
		// Saves the first drawn player only while the tutorial is unfinished; an empty player list
		// leaves the tutorial ids unchanged.
		if (!SingletonMono<TutorialProxy>.instance.IsTutorialFinished)
		{
			if (0 < resultDto.players.Count) {
				SingletonMono<TutorialProxy>.instance.TutorialGachaPlayerId = resultDto.players[0].playerTypeId;
				SingletonMono<TutorialProxy>.instance.TutorialGachaPlayerInventoryId = resultDto.players[0].inventoryId;
			}
		}
	}
    
    private void OnHttpSuccess(object param)
    {
		// Picks the branch by exact runtime type, so a subclass of these DTOs would match none of
		// the branches and would only reach the callback.
		var type = param.GetType();
		if (type == typeof(GachaDrawOutDto)) 
		{
			var dto = param as GachaDrawOutDto;
			this.resGachaDraw = dto;
			UpdateStepGachaMeta();
		} 
		else if (type == typeof(TokenOutputDto)) 
		{
			// A TokenOutputDto comes from GachaRetryAcceptCard, so the accepted player is taken
			// from the stored last draw result, not from this response.
			SetTutorialGachaId(this.resGachaDraw);
		} 
		else if(type == typeof(GachaStatusOutDto))
		{
			var dto = param as GachaStatusOutDto;
			if(dto.events != null && dto.events.events != null)
			{
				SingletonMono<GachaProxy>.instance.SetGachaEventFromHomeData(dto.events.events);
			}
			SingletonMono<HomeProxy>.instance.CopyGachaEventCountStatus(dto.eventsCountStatus);
			SingletonMono<HomeProxy>.instance.CopyGachaNextStep(dto.nextStep);
		}
		// Runs for every success type, including ones no branch handles, and reports the command
		// that was last sent.
		InvokeRequestCallback(httpSendRequest.lastCommand, param);
    }

	private void UpdateStepGachaMeta()
	{
		// Uses req.sheetId from the most recent WithdrawGacha, so it must follow a draw request.
		// For step gachas, LastGachaConfigMeta is replaced with the meta at HomeProxy's current
		// next-step index.
		var clientGachaEvent = SingletonMono<GachaProxy>.instance.GetClientGachaEventById(req.sheetId);
		if(clientGachaEvent.isStep){
			var metaIndex = GetMetaIndexByStepGacha(clientGachaEvent.groupId, clientGachaEvent);
			LastGachaConfigMeta =  clientGachaEvent.metas[metaIndex];
		}
	}
    
	private void InvokeRequestCallback(HttpCommand command, object dto)
    {
        if (this.completedCallback != null)
        {
            completedCallback(command, dto);
        }
    }
    
    private void OnHttpFailed(object param)
    {
		DebugUtils.Log("GachaProxy:OnHttpFailed:" + param, DebugUtils.Hockey.SEND_NEVER);
		var error = (HttpResponseError)param;
		// CUSTOM and IGNORE handling both lead to the fallback dialog below, and only when no
		// failure callback is registered.
		bool isIgnore = false;
		switch(error.handling)
		{
		case HttpResponseError.Handling.CUSTOM:
		case HttpResponseError.Handling.IGNORE:
			isIgnore = true;
			break;
		}
		if (this.failedCallback != null)
		{
			this.failedCallback(error);
			// The failure callback is single-use, and it is cleared so a later failure doesn't
			// call a stale handler.
			this.failedCallback = null;
		}
		else if (isIgnore)
		{
			var initParam = DialogOk.InitParam.Create(DialogBase.InitParam.defaultSize, 
			                                          SingletonMono<LocalizationProxy>.instance.GetKey("Common.ErrorTitle"), 
			                                          error.message, 
			                                          OnClickDialogButton, 
			                                          null,
			                                          "Normal",
			                                          null);
			DialogOk.Create(this.gameObject, initParam);
		}
    }
    
    public void OnClickDialogButton(object param)
    {
        Debug.Log("OnClickDialogButton:" + param);
        // Closing the dialog runs DialogCloseCallback, which sends the player back to the Title
        // scene.
        DialogBase.currentDialog.Close(DialogCloseCallback);
    }
    
    public void DialogCloseCallback(object param)
    {
        SingletonMono<CommMarkPanel>.instance.SetDispForceOff(false);
        SingletonMono<SceneManager>.instance.ChangeScene(SceneManager.SceneName.Title, true);
    }
    
    public void LoadGachaEvents()
	{
		// The callback must be registered before the request so that the result reaches
		// EventProxyCallback.
		SingletonMono<EventProxy>.instance.SetEventCallback(EventProxyCallback);
		SingletonMono<EventProxy>.instance.GetAllEvents();
	}

	public void LoadGachaStatus()
	{
		var dto = new BaseInputDto();
		// Sends the MD5 that EventProxy holds. The response is handled in the GachaStatusOutDto
		// branch of OnHttpSuccess.
		dto.eventsMd5 = SingletonMono<EventProxy>.instance.GetMd5();
		httpSendRequest.Send<GachaStatusOutDto>(HttpCommand.get_gacha_status, dto);
	}

    /// <summary>
    /// Handles event data that was already fetched elsewhere. It follows the same path as
    /// EventProxyCallback: cache the data, notify as get_events, then start the one-time player
    /// download.
    /// </summary>
    public void SetLoadedGachaEvents(GetEventsOutDto dto)
    {
		SingletonMono<EventProxy>.instance.SetEventCallback(EventProxyCallback);
		gachaEvents = dto.events.gachaEvents;
		gachaEventGroupDetails = dto.events.gachaEventGroupDetails;
		InvokeRequestCallback(HttpCommand.get_events, dto);
		DownloadGachaPlayers();
    }

	public int GetCost(GachaConfigMeta gachaConfigMeta)
	{
		// The discount flag is discarded; callers who only need the price use this overload.
		bool dummy;
		return GetCost(gachaConfigMeta, out dummy);
	}
	
	public int GetCost(GachaConfigMeta gachaConfigMeta, out bool isDiscount)
	{
		isDiscount = false;
		if (gachaConfigMeta == null)
		{
			// A null meta returns this fixed constant instead of a price.
			return 10000000;
		}
		var costAmount = gachaConfigMeta.costAmount;
		var countAndResetTime = SingletonMono<HomeProxy>.instance.GetGachaCountAndResetTime(gachaConfigMeta.id);
		if (countAndResetTime != null)
		{
			if ( 0 < countAndResetTime.discountRemainingCount )
			{
				isDiscount = true;
			}
			if (isDiscount)
			{
				// The discount applies only while HomeProxy reports remaining discount uses.
				// Example: costAmount 300 with discountValue 0.2 gives 300 - (int)60 = 240. The
				// result is clamped at zero if discountValue is above 1.
				costAmount -= (int)(costAmount * gachaConfigMeta.discountValue);
				if (costAmount < 0)
				{
					costAmount = 0;
				}
				return costAmount;
			}
			else
			{
				return costAmount;
			}
		}
		// Without count data for this meta id, the full price is returned and isDiscount stays
		// false.
		return costAmount;
	}

	public void SetGachaEventFromHomeData(ClientEvents events)
	{
		if(events == null)
		{
			return;
		}
		// Each part is replaced only when present, so a partial payload keeps the previously
		// cached list or dictionary.
		if(events.gachaEvents != null)
		{
			gachaEvents = events.gachaEvents;
		}
		if(events.gachaEventGroupDetails != null)
		{
			gachaEventGroupDetails = events.gachaEventGroupDetails;
		}
	}

	public List<ClientGachaEvent> GetListOfGachaEvents()
	{
		return gachaEvents;
	}

	public Dictionary<int, GachaEventGroupDetail> GetDictOfEventGroupDetails()
	{
		// During the tutorial only the groups whose id matches the configured tutorial group id
		// are returned, as a new dictionary. After the tutorial the cached dictionary itself is
		// returned.
		if (!SingletonMono<TutorialProxy>.instance.IsTutorialFinished)
		{
			var tutorialGroupDetails = new Dictionary<int, GachaEventGroupDetail>();
			var serverData = ServerMasterData.GetDatabase();
			var tutorialGroupId = serverData.ConfigGame.configClientParams.newTutorialGachaGroupId;
			foreach(KeyValuePair<int, GachaEventGroupDetail> pair in gachaEventGroupDetails)
			{
				if(pair.Value.id == tutorialGroupId)
				{
					tutorialGroupDetails.Add(pair.Key, pair.Value);
				}
			}
			DebugUtils.Assert(0 < tutorialGroupDetails.Count, "No gacha set for tutorial! (group id = " + tutorialGroupId + ")", DebugUtils.Hockey.SEND_ALWAYS);
			return tutorialGroupDetails;
		}
		return gachaEventGroupDetails;
	}

    protected override void DestroyProxy()
    {
        
    }
    
	public void WithdrawGacha(DrawInfo drawInfo, bool isRetry = false)
	{
		// Unpacks a DrawInfo into the full overload, through the singleton instance.
		SingletonMono<GachaProxy>.instance.WithdrawGacha(drawInfo.gachaEvent.eventMeta.eventId, drawInfo.gachaEvent.id, drawInfo.categoryType, drawInfo.gachaConfigMeta, drawInfo.groupId, isRetry);
	}

	public void WithdrawGacha(int eventId, int sheetId, ConfigGachaCategoryType category, GachaConfigMeta configMeta, int groupId, bool isRetry)
    {
        UnityEngine.Debug.Log("########## RequestGachaDraw ");
        // A new request object is built for each draw, and the Last* values are recorded so that
        // RepeatLastGacha and the success handler can rebuild or refine the request.
        this.req = new GachaDrawInDto();
        this.req.sheetId = sheetId;
        this.req.eventId = eventId;
        this.req.retry = isRetry;
        LastGachaCategory = category;
        LastGachaConfigMeta = configMeta;
        LastGachaGroupId = groupId;
        httpSendRequest.Send<GachaDrawOutDto>(HttpCommand.gacha_draw, req);
    }
    
    public void GachaRetryAcceptCard()
    {
        var inputDto = new BaseInputDto();
        httpSendRequest.Send<TokenOutputDto>(HttpCommand.gacha_retry_accept_card, inputDto);
    }

	/// <summary>
	/// Rebuilds draw state from a saved retry, without any request, so a retry flow can resume. The
	/// synthesized result goes through the ResGachaDraw setter, and req is marked as a retry for
	/// the saved gacha id.
	/// </summary>
	public void SetResumeRetryGachaData(RetryGacha retryGacha, List<GachaAnimationEffect> animationEffects,
		ClientGachaEvent gachaEvent)
	{
		GachaDrawOutDto resumeDrawOutDto = new GachaDrawOutDto();
		resumeDrawOutDto.players = retryGacha.drawnPlayers;
		resumeDrawOutDto.retryGacha = retryGacha;
		resumeDrawOutDto.animationEffects = animationEffects;
		ResGachaDraw = resumeDrawOutDto;

		req = new GachaDrawInDto();
		req.sheetId = retryGacha.gachaId;
		req.eventId = gachaEvent.eventMeta.eventId;
		req.retry = true;

        var groupDetail = GetGachaEventGroupDetail(gachaEvent.groupId);
		LastGachaCategory = groupDetail.categoryType;
		LastGachaGroupId = gachaEvent.groupId;

		// Chooses the current step's meta in the same way UpdateStepGachaMeta does after a live
		// draw.
		int metaIndex = GetMetaIndexByStepGacha(gachaEvent.groupId, gachaEvent);
		LastGachaConfigMeta = gachaEvent.metas[metaIndex];
	}

    public bool IsSingleGacha()
    {
		// Is true for a result with zero or one player, and false when there is no result yet.
		return resGachaDraw != null && resGachaDraw.players.Count < 2;
    }

	public RetryGacha GetRetryGacha()
	{
		if(resGachaDraw == null)
		{
			return null;
		}
		return resGachaDraw.retryGacha;
	}

	/// <summary>
	/// Is 0 for non-step gachas or a negative next step. Otherwise the next step is clamped to the
	/// last meta. Example: next step 5 with 3 metas gives index 2, and next step 1 gives index 1.
	/// </summary>
	public int GetMetaIndexByStepGacha(int groupId, ClientGachaEvent gachaEvent)
	{
		var res= 0;
		if(gachaEvent.isStep){
			var nextStep = SingletonMono<HomeProxy>.instance.GetGachaNextStep(groupId, gachaEvent.id);
			if( 0 <= nextStep)
			{
				res = nextStep;
				if(gachaEvent.metas.Count <= res)
				{
					res = gachaEvent.metas.Count - 1;
				}
			}
		}
		return res;
	}

	public void RepeatLastGacha(bool isRetry)
	{
		// Does nothing before the first draw, because there is no earlier request to copy.
		if(req == null)
		{
			return;
		}
		WithdrawGacha(req.eventId, req.sheetId, LastGachaCategory, LastGachaConfigMeta, LastGachaGroupId, isRetry);
	}

    protected override void ResetProxy()
    {
        
    }
    
	public void SetLastGachaConfigMeta(GachaConfigMeta gacahConfigMeta)
	{
		this.LastGachaConfigMeta = gacahConfigMeta;
	}

	/// <summary>
	/// Changes the stored request in place, so a later RepeatLastGacha targets this event and
	/// sheet.
	/// </summary>
	public void SetLastGachaEventAndSheet(int eventId, int sheetId)
	{
		req.eventId = eventId;
		req.sheetId = sheetId;
	}

	public string GetWebViewURL(ConfigGachaCategoryType categoryType)
	{
		var serverData = ServerMasterData.GetDatabase();
		var linkList = serverData.ConfigLinks.configLink;
        if (linkList == null)
        {
            return string.Empty;
        }
		var gachaId = string.Empty;
		// Maps each category to the id of a link entry. Categories not listed use the standard
		// info link.
		switch (categoryType)
		{
			case ConfigGachaCategoryType.STANDARD:
				gachaId = "standardGachaInfo";
				break;
			case ConfigGachaCategoryType.LIMITED:
				gachaId = "eventGachaInfo";
				break;
			case ConfigGachaCategoryType.TRADE:
				gachaId = "tradeGachaInfo";
				break;
			default:
				gachaId = "standardGachaInfo";
				break;
		}
		// The first link with a matching id wins. An empty string means the link list is missing
		// or has no matching entry.
		for(var i=0; i<linkList.Count; i++)
		{
			if(linkList[i].id == gachaId)
			{
				return linkList[i].url;
			}
		}
        return string.Empty;
	}

	private void DownloadGachaPlayers()
	{
		if(isGachaPlayersDownloaded)
		{
			return;
		}
		// Goes through GetDictOfEventGroupDetails, so during the tutorial only the tutorial
		// group's featured players are downloaded. The flag is then set, and later calls skip even
		// the groups that were filtered out.
		var groupDetails = SingletonMono<GachaProxy>.instance.GetDictOfEventGroupDetails();
		var enu = groupDetails.GetEnumerator();
		while(enu.MoveNext())
		{
			var item = enu.Current.Value;
			if(item.featuredPlayerIdAndRarity != null)
			{
				var count = item.featuredPlayerIdAndRarity.Count;
				for(var i=0 ; i<count ; ++i)
				{
					SceneShopGacha.GachaPlayerReward reward = new SceneShopGacha.GachaPlayerReward();
					// Each entry is split on commas into an id and a rarity. The entry is skipped
					// when either part fails to parse as an integer.
					var idAndRarity = item.featuredPlayerIdAndRarity[i].Split(',');
					if(int.TryParse(idAndRarity[0], out reward.id) && int.TryParse(idAndRarity[1], out reward.rarity))
					{
						var player = MakePlayer(reward);
						SingletonMono<PlayerItemTextureLoader>.instance.DownloadPlayerItemBigResources(player);
					}
				}
			}
		}
		isGachaPlayersDownloaded = true;
	}

	public List<ClientGachaEvent> GetClientGachaEventFromGroupDetails()
	{
		var gachaEvents = new List<ClientGachaEvent>();
		var groupDetails = GetDictOfEventGroupDetails();
		if(groupDetails == null)
		{
			return gachaEvents;
		}
		foreach(KeyValuePair<int, GachaEventGroupDetail> pair in groupDetails)
		{
			var groupDetail = pair.Value;
			// Skips null details and any group whose category isn't STANDARD, so only STANDARD
			// groups add events. Those events must also be found in the cached list and be active.
			if(SingletonMono<GachaProxy>.instance.IsFreeGachaByGroupDetail(groupDetail))
			{
				continue;
			}
			if(groupDetail.gachaMetaIds == null)
			{
				continue;
			}
			for(var i=0; i<groupDetail.gachaMetaIds.Count; i++)
			{
				var kv = SingletonMono<GachaProxy>.instance.GetClientGachaEventById(groupDetail.gachaMetaIds[i]);
				if(kv != null && SingletonMono<EventProxy>.instance.IsEventActivated(kv.eventMeta, false))
				{
					gachaEvents.Add(kv);
				}
			}
		}
		return gachaEvents;
	}

	//移動ボタンに参照する、同グループのドロー情報をソートして取得
	public List<DrawInfo> GetSameGruopDrawInfoSortedList(GachaConfigMeta gachaConfigMeta)
	{
		List<DrawInfo> ret = new List<DrawInfo>();
		foreach(KeyValuePair<int, GachaEventGroupDetail> pair in gachaEventGroupDetails)
		{
			var groupDetail = pair.Value;
			var drawInfoNullable = GetDrawInfoFromGroupDetail(groupDetail);
			if(drawInfoNullable != null 
				&& gachaConfigMeta.costType == drawInfoNullable.gachaConfigMeta.costType 
				&& gachaConfigMeta.costTicketType == drawInfoNullable.gachaConfigMeta.costTicketType
				&& gachaConfigMeta.titleText == drawInfoNullable.gachaConfigMeta.titleText
			)
			{
				ret.Add(drawInfoNullable);
			}
		}
		// Sorts by costAmount ascending; for example, metas costing 300, 100 and 200 come out as
		// 100, 200, 300.
		ret.Sort((a,b) => {return a.gachaConfigMeta.costAmount - b.gachaConfigMeta.costAmount;});
		return ret;
	}

	/// <summary>
	/// Bundles what WithdrawGacha needs to send a draw: the event, the chosen meta, its category
	/// and its group id.
	/// </summary>
	public class DrawInfo
    {
		public ClientGachaEvent gachaEvent;
		public GachaConfigMeta gachaConfigMeta;
		public ConfigGachaCategoryType categoryType;
		public int groupId;
		public DrawInfo(){}
		//イベントに依存せずグループ情報からのセット
		public DrawInfo(int groupId, ClientGachaEvent gachaEvent, GachaConfigMeta gachaConfigMeta, ConfigGachaCategoryType categoryType)
		{
			this.gachaEvent = gachaEvent;
			this.gachaConfigMeta = gachaConfigMeta;
			this.categoryType = categoryType;
			this.groupId = groupId;
		}
    }

	public GachaEventGroupDetail GetGachaEventGroupDetail(int id)
	{
		Dictionary<int, GachaEventGroupDetail> groupDetails = GetDictOfEventGroupDetails();
		// Returns null for an unknown id. During the tutorial only the tutorial group's ids can be
		// found.
		if(groupDetails.ContainsKey (id) == true)
		{
			return groupDetails[id];
		}
		return null;
	}

	public ClientGachaEvent GetClientGachaEventById(int id)
	{
		if (gachaEvents == null)
		{
			return null;
		}
	    var count = gachaEvents.Count;
	    // Linear search that returns the first event with this id, or null if none exists or no
	    // events are cached yet.
	    for (var i = 0; i < count; i++)
	    {
		    if (gachaEvents[i].id == id)
		    {
				return gachaEvents[i];
		    }
	    }
		return null;
	}

	public DrawInfo GetDrawInfoFromGroupDetail(GachaEventGroupDetail groupDetail)
	{
		// Only groups that IsFreeGachaByGroupDetail accepts can produce a DrawInfo. The first meta
		// id and that event's first meta are used.
		var isFree = IsFreeGachaByGroupDetail(groupDetail);
		if(!isFree)
		{
			return null;
		}
		var drawInfo = new DrawInfo();
		drawInfo.groupId = groupDetail.id;
		drawInfo.categoryType = groupDetail.categoryType;
		drawInfo.gachaEvent = GetClientGachaEventById(groupDetail.gachaMetaIds[0]);
		if(drawInfo.gachaEvent == null)
		{
			return null;
		}
		drawInfo.gachaConfigMeta = drawInfo.gachaEvent.metas[0];

		//毎日１回ガチャのリミットを超えていた場合
		var countAndResetTime = SingletonMono<HomeProxy>.instance.GetGachaCountAndResetTime(drawInfo.gachaEvent.id);
		if (countAndResetTime != null && 0 < countAndResetTime.resetTime)
		{
			var now = HttpSendRequest.GetCurrentDateTime();
			var resetTime = HttpSendRequest.ConvertLongToDateTime(countAndResetTime.resetTime);
			// Returns null when no uses remain and the reset time hasn't passed yet. After the
			// reset time, the stale zero count no longer blocks the draw.
			if (now <= resetTime && countAndResetTime.remainingCount == 0) {
				return null;
			}
		}

		//終了済みのイベントの場合
		long gachaendTime = drawInfo.gachaEvent.eventMeta.end;
		// An end value of 0 or less counts as having no end time.
		if(0 < gachaendTime && gachaendTime < HttpSendRequest.GetCurrentTime()) {
			return null;
		}

		var costType = drawInfo.gachaConfigMeta.costType;
		var amountCost = SingletonMono<UserProxy>.instance.GetLocalCurrency(costType, drawInfo.gachaConfigMeta.costTicketType);
		// Also returns null when the player holds none of the required currency or ticket.
		if (amountCost <= 0) {
			return null;
		}

		return drawInfo;
	}

	public bool IsLastGachaFree()
	{
		if(req == null)
		{
			// With no draw yet, this reports true.
			return true;
		}
		return IsFreeGacha(LastGachaCategory);
	}

	public bool IsFreeGachaByGroupDetail(GachaEventGroupDetail groupDetail)
	{
		if(groupDetail == null)
		{
			return true;
		}
		return IsFreeGacha(groupDetail.categoryType);
	}

	public bool IsFreeGacha(ConfigGachaCategoryType categoryType)
	{
		// Only STANDARD returns false. LIMITED, TRADE and any other category return true.
		switch(categoryType)
		{
			case ConfigGachaCategoryType.STANDARD:
				return false;
			case ConfigGachaCategoryType.LIMITED:
			case ConfigGachaCategoryType.TRADE:
			default:
				return true;
		}
	}

	public static bool IsAssetBundleImageName(string name)
	{
		if (string.IsNullOrEmpty(name)) {
			return false;
		}
		// Only the exact prefix without a leading slash is recognized.
		if (name.FastStartsWith("Assets/AssetBundles/")) {
			return true;
		}
		return false;
	}

	public static string GetAssetBundleImageName(string name)
	{
		if (string.IsNullOrEmpty(name)) {
			return string.Empty;
		}
		// Removes the prefix with and without a leading slash. Replace removes every occurrence,
		// not only a leading one.
		name = name.Replace("/Assets/AssetBundles/", string.Empty);
		name = name.Replace("Assets/AssetBundles/", string.Empty);
		return name;
	}

	public static bool IsHttpUrl(string path)
	{
		if (string.IsNullOrEmpty(path)) {
			return false;
		}
		// The check ignores case and matches any string starting with http, so https URLs pass as
		// well.
		path = path.ToLower();
		if (path.FastStartsWith("http")) {
			return true;
		}
		return false;
	}

	private void EventProxyCallback(HttpCommand command, object obj)
	{
		// Runs after LoadGachaEvents or SetLoadedGachaEvents has registered it with EventProxy.
		// The result is assumed to be a GetEventsOutDto.
		var res = obj as FOX3api.GetEventsOutDto;
		gachaEvents = res.events.gachaEvents;
		gachaEventGroupDetails = res.events.gachaEventGroupDetails;
		InvokeRequestCallback(HttpCommand.get_events, obj);
		DownloadGachaPlayers();
	}

	/// <summary>
	/// Builds a preview Player from a master-data id and rarity, with five primary parameters
	/// scaled by that rarity. The five parameter kinds must be distinct, because Dictionary.Add
	/// throws on a repeated key.
	/// </summary>
	public static Player MakePlayer(SceneShopGacha.GachaPlayerReward reward)
	{
		var player = new Player();
		player.id = reward.id;
		player.rarity = reward.rarity;

		var configPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id);
		var configRarity = SingletonMono<PlayerProxy>.instance.GetConfigRarityForId(player.rarity);
		player.parameters = new PlayerStats();
		player.parameters.parameters =
			new Dictionary<ConfigPlayerPrimaryParameter, int>();
		var primaryParam = configPlayer.param1;
		var primaryParamValue = CalcParamWithRarity(configPlayer.param1Init, configPlayer.param1Max, configRarity.to);
		player.parameters.parameters.Add(primaryParam, primaryParamValue);
		primaryParam = configPlayer.param2;
		primaryParamValue = CalcParamWithRarity(configPlayer.param2Init, configPlayer.param2Max, configRarity.to);
		player.parameters.parameters.Add(primaryParam, primaryParamValue);
		primaryParam = configPlayer.param3;
		primaryParamValue = CalcParamWithRarity(configPlayer.param3Init, configPlayer.param3Max, configRarity.to);
		player.parameters.parameters.Add(primaryParam, primaryParamValue);
		primaryParam = configPlayer.param4;
		primaryParamValue = CalcParamWithRarity(configPlayer.param4Init, configPlayer.param4Max, configRarity.to);
		player.parameters.parameters.Add(primaryParam, primaryParamValue);
		primaryParam = configPlayer.param5;
		primaryParamValue = CalcParamWithRarity(configPlayer.param5Init, configPlayer.param5Max, configRarity.to);
		player.parameters.parameters.Add(primaryParam, primaryParamValue);
		return player;
	}

	private static int CalcParamWithRarity(int init, int max, int rarityTo)
	{
		// Interpolates linearly from init toward max by rarityTo percent. Example: init 50, max
		// 150, rarityTo 40 gives 50 + RoundToInt(100 × 0.4) = 90.
		float rarityRatio = rarityTo / 100f;
		int ret = init + Mathf.RoundToInt((max - init) * rarityRatio);
		return ret;
	}
    
}
