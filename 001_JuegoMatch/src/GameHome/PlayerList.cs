/*
 * Runs the player-management menu on the home screen. Awake wires the four panel buttons, and
 * their presses go through OnButtonPanel to a scene change on the current scene's SceneHome.
 * HomeDataReady is the data entry point. It fills the player icon slots from the home proxy's
 * notices, builds a tappable PlayerItem in each slot and sets that slot's notice badge and from/to
 * labels. It then calls SetupEventLabels to show cached training and transfer event titles on the
 * base plates. Tapping an icon opens a WidgetTeamPlayerWindow, whose buttons come back to
 * PlayerItemButtonPressed; that handler can open training or rebuild the icons by calling
 * HomeDataReady again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Torravan;
using FOX3api;

//==================================================================
namespace GameHome {
	//==================================================================
	public class PlayerList : GameMenuBase
	{
		/// <summary>
		/// Icon slots in display order. Their count is also how many notices HomeDataReady asks
		/// for, and each slot needs a child named "PlayerIcon".
		/// </summary>
		[SerializeField]
		private List<GameObject> playerIcons;

		/// <summary>
		/// Event title labels, addressed by fixed index: 0 is training, 1 transfer, 2 food
		/// training, 3 servitor training. The label's parent object is what gets switched on.
		/// </summary>
		[SerializeField] 
		private List<UILabel> basePlate;

		/// <summary>
		/// The names double as child names, because SetupButtons looks up "Button" plus the name,
		/// giving "ButtonPanel01" to "ButtonPanel04". Num is the panel count, not a panel.
		/// </summary>
		private enum ButtonType {
			Panel01,
			Panel02,
			Panel03,
			Panel04,
			Num,
		}

		/// <summary>
		/// The window most recently opened by OnPlayerTapped. PlayerItemButtonPressed hides it
		/// before training or after a transfer.
		/// </summary>
		private WidgetTeamPlayerWindow widgetTeamPlayerWindow;

		/// <summary>
		/// Button transforms in ButtonType order, filled by SetupButtons during Awake.
		/// </summary>
		private List <Transform> buttonTransTbl;

		/// <summary>
		/// Sets every panel button back to unit scale each time the menu is enabled, so a scale
		/// left on a button while the menu was disabled does not carry over. The null checks skip
		/// the reset when the table has not been built.
		/// </summary>
		private void OnEnable()
		{
			if (null != buttonTransTbl) {
				for (int i = 0; i < buttonTransTbl.Count; i++) {
					if (buttonTransTbl[i] != null) {
						buttonTransTbl[i].localScale = Vector3.one;
					}
				}
			}
		}

		void Awake () {
			SetupButtons();
		}

		/// <summary>
		/// Turns a page name, passed as a boxed int, into a scene. Only the rebirth and transfer
		/// pages lead anywhere; any other value does nothing.
		/// </summary>
		private void OnButtonCallBack(object param) {
			GameObject nowScreen = SceneManager.instance.GetNowSceneGameObject();
			SceneHome sceneHome = nowScreen.GetComponent<SceneHome>();
			MenuFlow.PageName srcId = (MenuFlow.PageName)(int)param;
			switch (srcId) {
				case MenuFlow.PageName.PlayerRebirth:
					sceneHome.GotoScene(SceneManager.SceneName.PlayerTraining);
					break;
				case MenuFlow.PageName.PlayerTransfers:
					sceneHome.GotoScene(SceneManager.SceneName.TransferMain);
					break;
			}
		}

		private void SetupButtons() {
			buttonTransTbl = new List<Transform> ();
		
			string prefixButtonName;
			Transform buttonPanelTrans;
			Transform self;

			// All four buttons must exist as direct children of "MenuPlayerPanel" under this
			// object, because each lookup's gameObject is used straight away.
			self = this.gameObject.transform.FindChild("MenuPlayerPanel");

			int max = (int)ButtonType.Num;
			for (int i = 0; i < max; i++) {
				ButtonType type =	(ButtonType)i;
				//選手管理
				prefixButtonName = "Button" + type.ToString();
				buttonPanelTrans = self.FindChild(prefixButtonName);
			
				buttonTransTbl.Add(buttonPanelTrans);
			
				// The ButtonType value becomes the callback parameter, which OnButtonPanel casts
				// back through int.
				SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(buttonPanelTrans.gameObject, OnButtonPanel, type);
			}
		}

		/// <summary>
		/// Reads the cached training and transfer event lists and treats a null list as empty. Each
		/// event writes its plate in turn, so when several events map to one plate, the last one's
		/// title is the one left showing.
		/// </summary>
		private void SetupEventLabels() {
			List<ClientTrainingEvent> trainingEventList = SingletonMono<EventProxy>.instance.GetCachedEvents ().events.trainingEvents;
			if (null == trainingEventList) {
				trainingEventList = new List<ClientTrainingEvent>();
			}
			for (int i = 0; i < trainingEventList.Count; ++i) {
				ClientTrainingEvent ev = trainingEventList[i];
				SetTrainingEventLabel (ev);
			}

			List<ClientTransferEvent> transferEventList = SingletonMono<EventProxy>.instance.GetCachedEvents ().events.transferEvents;
			if (null == transferEventList) {
				transferEventList = new List<ClientTransferEvent>();
			}
			for (int i = 0; i < transferEventList.Count; ++i) {
				ClientTransferEvent ev = transferEventList[i];
				SetTransferEventLabel (ev);
			}

		}

		/// <summary>
		/// Every transfer event goes to plate 1, whatever its contents.
		/// </summary>
		private void SetTransferEventLabel(ClientTransferEvent _event) {
			basePlate[1].transform.parent.gameObject.SetActive (true);
			basePlate[1].text = _event.titleText;
		}

		/// <summary>
		/// Groups training event types onto plates 0, 2 and 3. A type not listed here leaves every
		/// plate untouched.
		/// </summary>
		private void SetTrainingEventLabel(ClientTrainingEvent _event) {
		
			switch( _event.eventType ) {
			
				case ConfigTrainingEventType.PLAYER:
				case ConfigTrainingEventType.OVERALL_PLAYER:
				case ConfigTrainingEventType.SINGLE_PLAYER:
				case ConfigTrainingEventType.PLYER_SPECIAL_ABILITY:
				{
					basePlate[0].transform.parent.gameObject.SetActive (true);
					basePlate[0].text = _event.titleText;
				}
					break;
			
				case ConfigTrainingEventType.PLAYER_FOOD:
				case ConfigTrainingEventType.PLAYER_FOOD_RANDOM:
				{
					basePlate[2].transform.parent.gameObject.SetActive (true);
					basePlate[2].text = _event.titleText;
				}
					break;
			
				case ConfigTrainingEventType.PLAYER_SERVITOR:
				{
					basePlate[3].transform.parent.gameObject.SetActive (true);
					basePlate[3].text = _event.titleText;
				}
					break;
			}
		
		}

		private void OnButtonPanel(object param)
		{
			DebugUtils.Log("PlayerMenu:" + DebugUtils.GetMethod() + " " + param);
			ButtonType button = (ButtonType)(int)param;
			
			GameObject nowScreen = SceneManager.instance.GetNowSceneGameObject();
			SceneHome sceneHome = nowScreen.GetComponent<SceneHome>();
			switch( button ) {
			case ButtonType.Panel01: //「練習・進化」
				sceneHome.GotoScene(SceneManager.SceneName.PlayerTraining);
				break;
			case ButtonType.Panel02: //「所持選手」
				// The locally held players are handed to PlayerListWindow before the scene change,
				// so the player list scene opens with that list already set.
				PlayerListWindow.SetPlayersOnList(PlayerProxy.instance.GetLocalPlayers());
				sceneHome.GotoScene(SceneManager.SceneName.PlayerList);
				break;
			case ButtonType.Panel03:
				sceneHome.GotoScene(SceneManager.SceneName.PlayerEvolution);
				break;
			case ButtonType.Panel04: //「輪廻」
				sceneHome.GotoScene(SceneManager.SceneName.PlayerRebirth);
				break;
			}
		}

		/// <summary>
		/// Can run repeatedly: each shown slot has its old icon children destroyed before a new
		/// PlayerItem is built in it, and slots without a notice are switched off.
		/// </summary>
		public void HomeDataReady(){
			List<ScreenTopNotice> noticeList = HomeProxy.instance.GetPlayerNotices (playerIcons.Count);
			for (int i = 0; i < playerIcons.Count; i++) {
				GameObject player = playerIcons[i];
				// Slots beyond the number of returned notices are deactivated and get no icon.
				if (i >= noticeList.Count)
				{
					player.SetActive (false);
					continue;
				} 
				// Notices fill the slots in reverse. With three notices and four slots, slot 0
				// shows notice 2, slot 1 notice 1, slot 2 notice 0, and slot 3 is hidden.
				int noticeIndex = noticeList.Count - 1 - i;
				ScreenTopNotice notice = noticeList[noticeIndex];
				Transform iconParent = player.transform.FindChild("PlayerIcon");
				GameObjectHelper.DestroyAllChildren(iconParent);

				player.SetActive (true);

				Player homeListData = PlayerProxy.instance.GetLocalPlayer (notice.playerInvId);
				PlayerItem pi = PlayerItem.Create(iconParent.gameObject, homeListData);
				pi.SetTapMode(PlayerListWindow.TapMode.SINGLE_TAP);
				pi.SetTapCallback(OnPlayerTapped);
				// Notice
				Transform noticeParent = SetScreenTopNoticeActive(player.transform,notice.category);
				// When the category has no matching badge child, from and to stay null and both
				// labels are skipped.
				Transform from = noticeParent != null ? noticeParent.FindChild ("from") : null;
				Transform to = 	noticeParent != null ? noticeParent.FindChild ("to") : null;
				// The from label is formatted by category: rebirth values become Roman numerals,
				// and assist values get a "Lv." prefix, so "5" shows as "Lv.5". The to label below
				// uses no assist prefix.
				if (!string.IsNullOrEmpty(notice.fromValue) && from != null)
				{
					if (notice.category == NoticeCategoryType.REIN)
					{
						from.GetComponent<UILabel>().text = GetRebirthRomanString(notice.fromValue);
					} else if (notice.category == NoticeCategoryType.ASSIST){
						from.GetComponent<UILabel>().text = "Lv." + notice.fromValue;
					} else {
						from.GetComponent<UILabel>().text = notice.fromValue;
					}
				}

				if (!string.IsNullOrEmpty(notice.toValue)  && to != null)
				{
					if (notice.category == NoticeCategoryType.REIN)
					{
						to.GetComponent<UILabel>().text = GetRebirthRomanString(notice.toValue);
					} else {
						to.GetComponent<UILabel>().text = notice.toValue;
					}
				}
			}

			SetupEventLabels ();
		}
	
		/// <summary>
		/// Switches on only the child named after the given category among the four known badges,
		/// switches the others off, and returns the one shown. It returns null when the category is
		/// not one of the four or its child is absent; in that case every badge it found ends up
		/// hidden.
		/// </summary>
		private Transform SetScreenTopNoticeActive(Transform parentTrans, NoticeCategoryType category)
		{
			NoticeCategoryType[] types = { NoticeCategoryType.TRAINING,
				NoticeCategoryType.ASSIST,
				NoticeCategoryType.LIMIT_BREAK,
				NoticeCategoryType.REIN };
			Transform newTrans = null;
			for (int i = 0; i < types.Length; i++)
			{
				Transform trans = parentTrans.FindChild (types[i].ToString());
				if (trans == null)
					continue;
				
				if (category == types[i])
				{
					newTrans = trans;
					trans.gameObject.SetActive(true);
				} else {
					trans.gameObject.SetActive(false);
				}
			}

			return newTrans;
		}

		/// <summary>
		/// Returns "0" for zero or negative numbers and the ToRomanString text for positive ones.
		/// When the value is not an integer, it logs an error and returns an empty string, so the
		/// label shows blank.
		/// </summary>
		private string GetRebirthRomanString(string value) {
			int outValue = 0;
			string outString = string.Empty;
			if (int.TryParse (value, out outValue)) {

				// ローマ数字に変換
				outString = outValue <= 0 ? "0" : outValue.ToRomanString ();

			} else {
				Torravan.DebugUtils.LogError("Trying to parse an invalid number : " + value);
			}

			return outString;
		}

		/// <summary>
		/// Ignores taps while a detail widget is open. Otherwise it records the tapped player as
		/// PlayerListWindow's last touched item and opens the team player window with the transfer
		/// button shown and captain off, routing that window's buttons to PlayerItemButtonPressed.
		/// </summary>
		private void OnPlayerTapped(BasePlayerItem playerItem, PlayerListWindow.TapMode mode) {
			// 既に詳細を開いている時は何もしない
			if (WidgetPlayerListDetail.IsActive()) return;

			PlayerListWindow.lastTouchedItem = playerItem.player;
			WidgetTeamPlayerWindow.Options options;
			options = new WidgetTeamPlayerWindow.Options();
			options.playerItem = playerItem;
			options.buttonPressed = PlayerItemButtonPressed;
			options.isCaptain = false;
			options.showTransferButton =  true;

			widgetTeamPlayerWindow = WidgetTeamPlayerWindow.Create (SceneManager.instance.GetNowSceneUI (), options);
		}

		/// <summary>
		/// DETAIL opens the detail widget on top without hiding the window, and CLOSE does nothing
		/// here. TRAINING and TRANSFER both hide the window held in widgetTeamPlayerWindow.
		/// </summary>
		private void PlayerItemButtonPressed(WidgetTeamPlayerWindow.ButtonType buttonType, BasePlayerItem playerItem) {
			GameObject nowScreen = SceneManager.instance.GetNowSceneGameObject();
			SceneHome sceneHome = nowScreen.GetComponent<SceneHome>();
		                
			switch (buttonType) {
				case WidgetTeamPlayerWindow.ButtonType.CLOSE:
					break;
				case WidgetTeamPlayerWindow.ButtonType.DETAIL:
					WidgetPlayerListDetail.Create(playerItem.player);
					break;
				case WidgetTeamPlayerWindow.ButtonType.TRAINING:
					widgetTeamPlayerWindow.Hide ();
					// The player is registered with the training proxy before the scene change, so
					// the training scene can show that player straight away.
					TrainingProxy.instance.SetTrainingPlayerAndShowImmediately(playerItem.player.inventoryId);
					sceneHome.GotoScene(SceneManager.SceneName.PlayerTraining);
					break;
				case WidgetTeamPlayerWindow.ButtonType.TRANSFER:
					widgetTeamPlayerWindow.Hide ();
					// After a transfer, the icon slots are rebuilt from fresh notices and the
					// event labels are applied again.
					HomeDataReady();
					break;
			}
		}
	}
}
