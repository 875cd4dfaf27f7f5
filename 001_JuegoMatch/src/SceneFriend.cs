/*
 * Shows the player's friend list as a pooled infinite scroll view and moves to the next scene when
 * a friend, the search button or the back button is chosen. InitScene builds the UI and sends the
 * friend-list request, and CallbackGetFriendList fills the list through InitList and ends the
 * preparation step. UpdateScene then counts down the friendly-match reset time and loads one
 * deferred row icon per frame while scrolling is slow. A row tap sends a profile search, and
 * CallbackSearch copies the result into FriendProxy before setting isFinish and the next scene.
 * The static preScrollIndex and startScrollPosition carry the scroll position over a visit to the
 * FriendDeck scene.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Torravan;
using Menu;

public class SceneFriend : SceneTop<SceneFriend>
{
	
	private Step step;
		
	/// <summary>
	/// Stays false from PrepRequest until the friend-list response has been handled, and
	/// IsFinishInitScene reports this value.
	/// </summary>
	private bool bPrepEnd = false;
	private WidgetCommonScrollView widgetCommonScrollView;
	public bool calcScroll = true;
	/// <summary>
	/// Static, so it outlives this scene instance; InitList keeps it only when returning from
	/// FriendDeck, and the back button resets it to 0.
	/// </summary>
	public static int preScrollIndex = 0;
	private static UnityEngine.Vector3 startScrollPosition;
	
	private GameObject ui;
	private UILabel resetTimeLabel;
	private int lastDisplayTime = 0;
	/// <summary>
	/// Server timestamp compared directly with HttpSendRequest.GetCurrentTime; 0 means there is no
	/// countdown to show.
	/// </summary>
	private long matchResetTime;
	private InfiniteScrollView infiniteScrollView;
	private const string SCENE_FRIEND_UI_POOL_NAME = "SceneFriendUIPool";
	private const float DELAYED_ICON_THRESHOLD = 10;

	
	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
	}
		
	protected override void InitScene()
	{
		this.ui = SceneManager.instance.GetNowSceneUI();
		
		GameObject menuUIPrefab = Torravan.BundleResource.Load<GameObject>("Prefabs/MainUIPool.prefab");
		// The row widgets are spawned from and despawned to this pool, and FinishScene destroys it
		// again.
		SpawnPoolUtility.TryCreatePool(SCENE_FRIEND_UI_POOL_NAME, menuUIPrefab);				
		Header.MenuHeader.ShowInGameObject(this.ui,false);

		WidgetCommonFooter.Options options = new WidgetCommonFooter.Options();
		options.backButtonPressed = this.OnBackButtonPressed;
		// Only the menu mode gets a next button, which opens the friend search in
		// OnNextButtonPressed.
		if (SingletonMono<FriendProxy>.instance.friendListMode == FriendProxy.FriendListMode.Menu) {
			options.nextButtonPressed = this.OnNextButtonPressed;
			options.nextButtonLabel = LocalizationProxy.instance.GetKey("FriendFooter.SearchID");
		}
		WidgetCommonFooter.Create(this.ui, options);
		
		string headerKey = LocalizationProxy.instance.GetKey("Friend.ListHeader");
		WidgetCommonTitleBar.Create(this.ui, "Icons_Friend", headerKey);

		MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);
		
		GameObject btnContact = this.ui.transform.FindChild("I_btn").gameObject;
		SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(btnContact, this.OnContactButtonPressed, null);
		
		PrepRequest();
		SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Friendly;
	}
		
	private void PrepRequest()
	{
		this.bPrepEnd = false;
		CommMarkPanel.instance.SetDisp(true);
		// The callback is registered before the request is sent so that the response goes to
		// CallbackGetFriendList.
		SingletonMono<FriendProxy>.instance.SetCompleteCallback(new BaseProxy<FriendProxy>.RequestCompleted(this.CallbackGetFriendList));
		
		SingletonMono<FriendProxy>.instance.SendGetFriendsList();
	}
	
	private void EndPrepEnd()
	{
		CommMarkPanel.instance.SetDisp(false);
		this.step = Step.Update;
		this.bPrepEnd = true;
	}
	
	private void CallbackGetFriendList(HttpCommand command, System.Object result)
	{
		this.InitList();
		this.EndPrepEnd();
	}
	
	protected override bool IsFinishInitScene()
	{
		if (this.bPrepEnd) {
			return(true);
		}
		return(false);
	}

	/// <summary>
	/// Icons are loaded one per frame, and only while the list moves by 10 units or less between
	/// frames. When scrolling 25 units per frame nothing loads, and loading resumes once scrolling
	/// slows down.
	/// </summary>
	private void DelayedIconLoad()
	{
		if(infiniteScrollView == null)
			return;
		
		float currentScrollPos = infiniteScrollView.GetCurrentScrollPosition().y;
		if(pendIconList.Count > 0) {
			if(System.Math.Abs(lastScrollPositon - currentScrollPos) <= DELAYED_ICON_THRESHOLD) {
				// A pooled row that Unity has already destroyed compares equal to null; it is
				// dropped without loading.
				if(pendIconList[0] != null) {
					WidgetFriend widget = pendIconList[0].GetComponent<WidgetFriend>();
					widget.LoadIcon();
				}
				pendIconList.RemoveAt(0);
			}
		}
		
		this.lastScrollPositon = currentScrollPos;
		return;
	}

	protected override bool UpdateScene()
	{
		switch (this.step) {
		case Step.Init:
			break;
			
		case Step.Update:
			// Once SetMatchResetTime has passed the reset time, it sets matchResetTime to 0, which
			// stops these calls.
			if(matchResetTime != 0) {
				SetMatchResetTime();
			}
			
			DelayedIconLoad();			
			break;
			
		case Step.End:
			break;
		}	

		return(this.isFinish);
	}
		
	protected override void FinishScene()
	{
		SpawnPoolUtility.TryDestroyPool(SCENE_FRIEND_UI_POOL_NAME);

		Torravan.SceneManager.instance.ChangeScene(this.nextSceneName, true);
	}

	
	private GameObject m_widgetFriendPrefab;
	private List<GameObject> pendIconList;
	private float lastScrollPositon;
	private InfoWebViewDialog infoWebViewDialog;
	private UIPanel myPanel;
	private class FriendInfo
	{
		public FOX3api.LightFriend lightFriend;
		public string lastLoginMessage;
	}
	
	private List<FriendInfo> friendInfoList;
	/// <summary>
	/// Builds friendInfoList from the last friend-list response. In menu mode, received requests
	/// come first and friends follow; in match mode, only friends are listed and they are sorted.
	/// It also sets the friend count label and the reset-time label, and creates the scroll view.
	/// It returns early with no scroll view when there are no entries.
	/// </summary>
	private void InitList()
	{
		// Counts FRIEND entries only, so received requests do not raise the number shown against
		// friendLimit.
		SingletonMono<FriendProxy>.instance.nowFriendNum = 0;
		m_widgetFriendPrefab = Torravan.BundleResource.Load<GameObject> ("Init/Prefabs/SceneUI/SceneFriend/WidgetFriend.prefab");
		this.pendIconList = new List<GameObject> ();

		UILabel numberLabel = null;
		Transform numberTransform = this.ui.transform.FindChild ("Number");
		numberLabel = numberTransform.gameObject.GetComponent<UILabel> ();
		// A first value of "0" stays shown if the list turns out to be empty; it is replaced
		// further down.
		numberLabel.text = LocalizationProxy.instance.GetKey ("Friend.FriendNum",
			                                               new string[2]{ "0",SingletonMono<FriendProxy>.instance.friendLimit.ToString()} );
		
		this.resetTimeLabel = ui.transform.FindChild ("ResetTime").GetComponent<UILabel> ();
		this.resetTimeLabel.gameObject.SetActive (false);

		Transform listTransform = this.ui.transform.FindChild ("List");
		if (SingletonMono<FriendProxy>.instance.getFriendsListOutDto == null ||
				SingletonMono<FriendProxy>.instance.getFriendsListOutDto.friends == null ||
				SingletonMono<FriendProxy>.instance.getFriendsListOutDto.friends.Count <= 0) {
			GameObject noneObj = listTransform.FindChild ("None").gameObject;
			noneObj.SetActive (true);

			return;
		}


		this.friendInfoList = new List<FriendInfo> ();
		int friendNum = SingletonMono<FriendProxy>.instance.getFriendsListOutDto.friends.Count;
		// Received requests are listed only in menu mode, and always above the friends.
		if (SingletonMono<FriendProxy>.instance.friendListMode == FriendProxy.FriendListMode.Menu) {
			for (int i=0; i<friendNum; i++) {				
				if (SingletonMono<FriendProxy>.instance.getFriendsListOutDto.friends [i].status == FOX3api.FriendStatus.REQUEST_RECEIVED) {
					FriendInfo info = new FriendInfo ();
					info.lightFriend = SingletonMono<FriendProxy>.instance.getFriendsListOutDto.friends [i];
					info.lastLoginMessage = GetLastLoginMessage (info.lightFriend.lastLogin);
					if(info.lastLoginMessage == "over") {
						continue;
					}
					friendInfoList.Add (info);
				}
			}
		}
		for (int i=0; i<friendNum; i++) {
			if (SingletonMono<FriendProxy>.instance.getFriendsListOutDto.friends [i].status == FOX3api.FriendStatus.FRIEND) {
				FriendInfo info = new FriendInfo ();
				info.lightFriend = SingletonMono<FriendProxy>.instance.getFriendsListOutDto.friends [i];
				info.lastLoginMessage = GetLastLoginMessage (info.lightFriend.lastLogin);
				if(info.lastLoginMessage == "over") {
					continue;
				}
				SingletonMono<FriendProxy>.instance.nowFriendNum++;
				friendInfoList.Add (info);
			}
		}

		if(SingletonMono<FriendProxy>.instance.friendListMode == FriendProxy.FriendListMode.Match) {
			SortFriendList();

			// If more than one friend has match activity text, the reset time of the last such
			// friend in sorted order is the one used.
			for(int i=0, infoNum=friendInfoList.Count; i<infoNum; i++) {
				FOX3api.LightFriend lightFriend = friendInfoList[i].lightFriend;
				if(lightFriend.friendlyMatchActivity != null && lightFriend.friendlyMatchActivity.mes != null) {
					this.matchResetTime = lightFriend.friendlyMatchReset;
				}
			}
			
			((UnityEngine.Component)resetTimeLabel).gameObject.SetActive(this.matchResetTime != 0);
		}else{
			((UnityEngine.Component)resetTimeLabel).gameObject.SetActive(false);
		}
		
		
		if (friendInfoList.Count <= 0) {
			
			GameObject noneObj = listTransform.FindChild ("None").gameObject;
			noneObj.SetActive (true);
			
			return;
		}



		
		numberLabel.text = LocalizationProxy.instance.GetKey ("Friend.FriendNum",
			                                               new string[2]{ SingletonMono<FriendProxy>.instance.nowFriendNum.ToString(), SingletonMono<FriendProxy>.instance.friendLimit.ToString()} );
		
		GameObject panelObj = listTransform.FindChild ("Panel").gameObject;
		// The saved scroll index is kept only when coming back from FriendDeck, and it is clamped
		// to 0 if it falls outside the new list.
		if (SceneManager.instance.GetPrevSceneName () != SceneManager.SceneName.FriendDeck) {
			preScrollIndex = 0;
		} else {
			if (preScrollIndex >= friendInfoList.Count) {
				preScrollIndex = 0;
			}
			if (preScrollIndex < 0) {
				preScrollIndex = 0;
			}
		}
		WidgetCommonScrollView.Options opt;
		opt = new WidgetCommonScrollView.Options ();
		opt.NumItems = friendInfoList.Count;
		opt.OnLoadItem = new InfiniteScrollView.OnLoadItemDelegate (OnLoadItem);
		opt.OnUnloadItem = new InfiniteScrollView.OnUnloadItemDelegate (OnUnloadItem);
		opt.viewArea = 2000;

		this.widgetCommonScrollView = WidgetCommonScrollView.Create(panelObj.GetComponent<WidgetCommonScrollViewHelper>(), opt);
		
		this.infiniteScrollView = this.widgetCommonScrollView.GetInfinitScrollView();

		// The saved position is restored only when the index is above 0, so a tap on the first row
		// leaves the list at its start.
		if (preScrollIndex > 0) {			
			this.infiniteScrollView.SetCurrentScrollPosition(startScrollPosition);
		}
	}

	/// <summary>
	/// Friends whose match is finished go to the bottom, and the rest are ordered by level, highest
	/// first. For a at level 30 and b at level 20, the comparer returns 20 - 30 = -10, so a is
	/// placed before b.
	/// </summary>
	private void SortFriendList() {
		friendInfoList.Sort(
			(a, b) => {
				//大会が終わっている人は一番下へ
				bool aMatchFinished = FriendProxy.IsMatchFinished(a.lightFriend);
				bool bMatchFinished = FriendProxy.IsMatchFinished(b.lightFriend);

				if(aMatchFinished != bMatchFinished) {
					return aMatchFinished ? 1 : -1;
				}
				
				return b.lightFriend.level - a.lightFriend.level;
			}
		);
	}

	/// <summary>
	/// Refreshes the label at most once per whole second of the current time. When the current time
	/// reaches matchResetTime, it clears the label and sets the time to 0.
	/// </summary>
	private void SetMatchResetTime()
	{
		int nowTime = (int)(HttpSendRequest.GetCurrentTime () / 1000);
		if (lastDisplayTime != nowTime) {
			this.lastDisplayTime = nowTime;
			if (HttpSendRequest.GetCurrentTime () >= this.matchResetTime) {
				resetTimeLabel.text = string.Empty;
				matchResetTime = 0;
			} else {
				resetTimeLabel.text = LocalizationProxy.instance.GetKey ("Friend.ResetMatchTime",
					new string[1] { ShopProxy.instance.CalcRemainString (matchResetTime) });
			}
		}
	}

	
	/// <summary>
	/// Called by the infinite scroll view for each row that comes into view. It fills a pooled
	/// WidgetFriend from friendInfoList[itemNumber] and queues the row in pendIconList instead of
	/// loading its icon at once.
	/// </summary>
	void OnLoadItem (GameObject parent, int itemNumber)
	{
		GameObject obj = SpawnPoolUtility.SpawnUI(SCENE_FRIEND_UI_POOL_NAME, this.m_widgetFriendPrefab, parent.transform).gameObject;
		// The index is stored on the row so that OnButtonClick can map a tap back to
		// friendInfoList.
		obj.GetComponent<InfiniteItemData> ().index = itemNumber;

		Debug.Log ("FRIEND : OnLoadItem: itemNumber="+itemNumber+" name="+obj.name);

		if (this.myPanel == null) {
			this.myPanel = NGUITools.FindInParents<UIPanel> (obj);
		}

		UISprite panel = obj.transform.FindChild ("Panel").GetComponent<UISprite>();

		FOX3api.LightFriend info = this.friendInfoList [itemNumber].lightFriend;
		bool isRequest = (info.status == FOX3api.FriendStatus.REQUEST_RECEIVED);

		var widget = obj.GetComponent<WidgetFriend>();
		var options = new WidgetFriend.Options();
		options.isRequest = isRequest;
		options.name = info.name;
		options.level = info.level;
		options.lastLoginDate = this.friendInfoList[itemNumber].lastLoginMessage;
		options.panel = this.myPanel;
		options.size = new Vector3(panel.width, panel.height, 0f);
		options.clickCallbackFunc = this.OnButtonClick;
		options.clickCallbackParam = obj;
		options.captain = info.captain;
		options.divisionId = info.divisionId;
		options.isSkipLoadIcon = true;

		// In match mode, a friend whose match is finished is shown disabled, with the reset time
		// given to the widget so it can enable itself again.
		if (SingletonMono<FriendProxy>.instance.friendListMode == FriendProxy.FriendListMode.Menu) {
			options.enabled = true;
		} else {
			if(!FriendProxy.IsMatchFinished(info)) {
				options.enabled = true;
			}else{
				options.matchResetTime = info.friendlyMatchReset;
				options.enabled = false;
			}

			if(info.friendlyMatchActivity != null 
				&& info.friendlyMatchActivity.type == FOX3api.ActivityType.FRIENDLY_MATCH) {
				options.matchHistory = info.friendlyMatchActivity.mes;
			}
		}
		
		widget.Setup(options);

		this.pendIconList.Add (obj);
	}
	
	
	/// <summary>
	/// Each despawned child is also removed from pendIconList, so that DelayedIconLoad never loads
	/// an icon into a row that has gone back to the pool.
	/// </summary>
	void OnUnloadItem (GameObject go, int itemNumber)
	{
		Transform t = go.transform;
		for (int i = 0, imax = t.childCount; i < imax; i++) {
			Transform c = t.GetChild (i);
			GameObject cObj = c.gameObject;

			int index = this.pendIconList.IndexOf(cObj);
			if ( index >= 0 ) {
				this.pendIconList.RemoveAt (index);
			}
			SpawnPoolUtility.DespawnUI(SCENE_FRIEND_UI_POOL_NAME, c);
		}
	}

	public static string GetLastLoginMessage(long lastLogin)
	{
		// Dividing both timestamps by 86400000 before subtracting counts day boundaries crossed,
		// not elapsed full days. A login 1 ms before a boundary, checked 1 ms after it, gives 1
		// ("yesterday"), and a future lastLogin gives a negative value that counts as today.
		long days = (HttpSendRequest.GetCurrentTime () / 86400000L) - (lastLogin / 86400000L);
		if (days <= 0) {
			//今日
			return LocalizationProxy.instance.GetKey ("Friend.LoginToday");
		} else if (days == 1) {
			//昨日
			return LocalizationProxy.instance.GetKey ("Friend.LoginYesterday");
		} else {
			return LocalizationProxy.instance.GetKey ("Friend.LoginPastDay", new string[1] { days.ToString () });
		}
	}

	private void OutOfButtonFunc(NGUIOutOfScrollArea.Stat stat, GameObject go, object param)
	{
		go.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Blocks further taps while a profile search is in flight; either search callback clears it.
	/// </summary>
	private bool bSendSearch = false;
	private void OnButtonClick(object param)
	{
		if (this.bSendSearch) {
			return;
		}
		if (this.isFinish) {
			return;
		}

		this.bSendSearch = true;
		GameObject obj = (GameObject)param;
		InfiniteItemData itemdata = obj.GetComponent<InfiniteItemData> ();
		Debug.Log ("OnButtonClick!:" + obj.name + " itemNumber=" + itemdata.index);
		// The row index and the current scroll position are saved before leaving, so InitList can
		// restore them when coming back from FriendDeck.
		SceneFriend.preScrollIndex = itemdata.index;
		startScrollPosition = widgetCommonScrollView.GetInfinitScrollView ().GetCurrentScrollPosition();
		CommMarkPanel.instance.SetDisp (true);
		SingletonMono<FriendProxy>.instance.SetCompleteCallback(new BaseProxy<FriendProxy>.RequestCompleted(this.CallbackSearch));
		SingletonMono<FriendProxy>.instance.SetFailedCallback(new HttpSendRequest.FailedCallback(this.FailedCallbackSearch));
		SingletonMono<FriendProxy>.instance.SendSearch (this.friendInfoList[itemdata.index].lightFriend.clientId);

		// The deck mode is chosen from the friend status at tap time, before the search response
		// arrives.
		bool isRequest = (this.friendInfoList[itemdata.index].lightFriend.status == FOX3api.FriendStatus.REQUEST_RECEIVED);
		if (isRequest) {
			SingletonMono<FriendProxy>.instance.friendDeckMode = FriendProxy.FriendDeckMode.Approve;
		}else{
			SingletonMono<FriendProxy>.instance.friendDeckMode = FriendProxy.FriendDeckMode.Remove;
		}
		return;
	}

	private void FailedCallbackSearch(System.Object param)
	{
		this.bSendSearch = false;
		CommMarkPanel.instance.SetDisp (false);
		return;
	}

	/// <summary>
	/// Copies the searched profile into the FriendProxy selection fields before the scene ends. The
	/// next scene is FriendDeck in menu mode and MatchSetting otherwise.
	/// </summary>
	private void CallbackSearch(HttpCommand command, System.Object result)
	{		
		SingletonMono<FriendProxy>.instance.selectedName = SingletonMono<FriendProxy>.instance.getPublicProfileOutDto.user.name;
		SingletonMono<FriendProxy>.instance.selectedId = SingletonMono<FriendProxy>.instance.getPublicProfileOutDto.user.clientId;
		SingletonMono<FriendProxy>.instance.selectedPlayers = SingletonMono<FriendProxy>.instance.getPublicProfileOutDto.user.players;
		SingletonMono<FriendProxy>.instance.selectedDivisionId = SingletonMono<FriendProxy>.instance.getPublicProfileOutDto.user.divisionId;
		this.isFinish = true;
		this.bSendSearch = false;
	
		CommMarkPanel.instance.SetDisp (false);

		if (SingletonMono<FriendProxy>.instance.friendListMode == FriendProxy.FriendListMode.Menu) {
			this.nextSceneName = SceneManager.SceneName.FriendDeck;
		} else {
			SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Friendly;
			this.nextSceneName = SceneManager.SceneName.MatchSetting;
		}
	}
	
	private void OnNextButtonPressed(object param)
	{
		if (this.isFinish) {
			return;
		}

		this.isFinish = true;
		this.nextSceneName = SceneManager.SceneName.FriendSearch;
		return;
	}
	
	private void OnBackButtonPressed(object param)
	{
		if (this.isFinish) {
			return;
		}
		SceneFriend.preScrollIndex = 0;

		this.isFinish = true;
		if (SingletonMono<FriendProxy>.instance.friendListMode == FriendProxy.FriendListMode.Match) {
			this.nextSceneName = SceneManager.SceneName.EventList;
		} else {
			// Outside match mode, the previous scene on the SceneManager stack is the target.
			this.nextSceneName = SceneManager.instance.PeekLastScene ();
		}
	}

	private void OnContactButtonPressed(object param) {
		string baseUrl = SingletonMono<TutorialProxy>.instance.GetLinkUrl("user-support");
		string query = SingletonMono<UserProxy>.instance.GetQuery();
		// The user query string is appended directly to the support link URL.
		string inquiryUrl = baseUrl + query;
		DebugUtils.LogInfo<string>("Access User Support site by ---> " + inquiryUrl, DebugUtils.Hockey.SEND_NEVER);

		var webViewParam = InfoWebViewDialog.InitParam.Create(
			InfoWebViewDialog.InitParam.defaultSize
			, SingletonMono<LocalizationProxy>.instance.GetKey("Home.OtherMenu.Contact")
			, SingletonMono<LocalizationProxy>.instance.GetKey("Common.Close")
			, this.OnInfoWebViewButton
			, inquiryUrl
			, true
			, "Normal"
		);

		infoWebViewDialog = InfoWebViewDialog.Create(
			SceneManager.instance.GetNowSceneGameObject()
			, webViewParam
		);
	}

	private void OnInfoWebViewButton(object param) {
		infoWebViewDialog.Close();
	}

	private enum Step
	{
		Init,
		Update,
		End
	}
}
