/*
 * Decides whether to offer a recommended gacha on the home scene and shows the offer dialog. The
 * constructor reads target event ids, reminder intervals and the recurring flag from server
 * config, and loads per-event reminder state from PlayerPrefs JSON. On the first construction in
 * the process, it prunes reminder entries for events no longer targeted and snapshots ticket
 * counts into a static table. CheckGacha compares current tickets against that table and offers an
 * affordable gacha whose tickets grew or whose reminder is due. In the dialog, the left button
 * postpones the offer along the reminder schedule and the right button starts the draw.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Torravan;
using FOX3api;
using Pathfinding.Serialization.JsonFx;

public class RecommendedGacha {
	private const string REMINDER_DATA_KEY = "ReminderData";

	private SceneHome home;
	private GachaProxy.DrawInfo drawInfo;
	/// <summary>
	/// Reminder state per event id, stored as JSON under REMINDER_DATA_KEY.
	/// </summary>
	private Dictionary<int, ReminderData> reminderDataList;
	private List<int> eventIdList;
	/// <summary>
	/// Days to wait after a decline, indexed by ReminderData.reminderIndex. It defaults to a single
	/// one-day wait when the config gives none.
	/// </summary>
	private List<int> reminderDaysList;
	private bool reminderRecurring;
	/// <summary>
	/// Last seen ticket count per target event. It is static, so it outlives instances and starts
	/// from the launch-time snapshot.
	/// </summary>
	private static Dictionary<int, int> ticketsList;

	/// <summary>
	/// declinedDay holds HttpSendRequest.GetCurrentDay from the last decline. reminderIndex picks
	/// from reminderDaysList, and a negative index switches the reminder off.
	/// </summary>
	public class ReminderData {
		public int declinedDay { get; set; }
		public int reminderIndex { get; set; }
	}

	public RecommendedGacha (SceneHome home) {
		this.home = home;

		// 設定値を取得
		ServerMasterDatabase db = ServerMasterData.GetDatabase();
		ConfigClientParams culureConfigClientParams = db.ConfigGame.configClientParams;
		if (!string.IsNullOrEmpty(culureConfigClientParams.gachaTicketReminderTargetCSV)) {
			eventIdList = ServerMasterData.CsvToInt(culureConfigClientParams.gachaTicketReminderTargetCSV);
		}
		if (eventIdList == null) {
			eventIdList = new List<int>();
		}

		if (!string.IsNullOrEmpty(culureConfigClientParams.gachaTicketReminderTriggerCSV)) {
			reminderDaysList = ServerMasterData.CsvToInt (culureConfigClientParams.gachaTicketReminderTriggerCSV);
		}
		if (reminderDaysList == null || reminderDaysList.Count == 0) {
			reminderDaysList = new List<int> { 1 };
		}

		reminderRecurring = culureConfigClientParams.gachaTicketReminderRecurring;

		string json = PlayerPrefs.GetString (REMINDER_DATA_KEY);
		if (string.IsNullOrEmpty (json)) {
			reminderDataList = new Dictionary<int, ReminderData> ();
		} else {
			reminderDataList = JsonParser.Deserialize<Dictionary<int, ReminderData>> (json);
		}

		// isFirst is static, so pruning and the ticket snapshot happen only on the first
		// construction; later instances keep the existing ticketsList.
		if (isFirst) {
			isFirst = false;

			// 対象から外れたものの削除
			Dictionary<int, ReminderData>.KeyCollection keys = reminderDataList.Keys;
			List<int> delKeyList = new List<int>();
			foreach (int key in keys) {
				if (!eventIdList.Exists(delegate(int x) {
					return (x == key);
				})) {
					delKeyList.Add(key);
				}
			}
			if (delKeyList.Count > 0) {
				for (int i = 0; i < delKeyList.Count; i++) {
					reminderDataList.Remove (delKeyList [i]);
				}
				json = JsonWriter.Serialize (reminderDataList);
				PlayerPrefs.SetString (REMINDER_DATA_KEY, json);
			}

			// アプリ起動時の現在チケット数格納
			ticketsList = new Dictionary<int, int> ();
			// Events without draw info get no snapshot entry. CheckGacha later adds them with a
			// previous count of 0, so any tickets held at that point count as an increase.
			for (int i = 0; i < eventIdList.Count; i++) {
				GachaProxy.DrawInfo info = GetDrawInfoFromEventID (eventIdList [i]);
				if (info != null) {
					ticketsList.Add (eventIdList [i], GetCurrentTicket (info));
				}
			}
		}
	}

	private static bool isFirst = true;

	/// <summary>
	/// Returns true when a dialog was shown. For example, with 2 tickets at launch, 3 now and a
	/// cost of 1, the gacha counts as an increase and is offered. Missing draw info resets the
	/// stored count to 0, so tickets held when the gacha comes back count as new.
	/// </summary>
	public bool CheckGacha () {
		drawInfo = null;

		int maxEventID = -1; // イベントIDが一番大きいガチャ
		for (int i = 0; i < eventIdList.Count; i++) {
			GachaProxy.DrawInfo info = GetDrawInfoFromEventID (eventIdList [i]);
			if (info == null) {
				// チケット保有数が0にする
				if (ticketsList.ContainsKey (eventIdList [i])) {
					ticketsList [eventIdList [i]] = 0;
				}
				continue;
			}
			int beforeTicket = 0;
			int currentTicket = GetCurrentTicket (info);
			if (ticketsList.ContainsKey (eventIdList [i])) {
				beforeTicket = ticketsList [eventIdList [i]];
				ticketsList [eventIdList [i]] = currentTicket;
			} else {
				ticketsList.Add (eventIdList [i], currentTicket);
			}
			
			// 表示可能か
			if (SingletonMono<GachaProxy>.instance.GetCost(info.gachaConfigMeta) > currentTicket) {
				// Unaffordable gachas are skipped, but the stored count above has already been
				// updated, so a later increase is measured from this count.
				continue;
			}

			// (アプリ起動直後からチケット増加の場合×)起動直後チケット所持数はサーバー再取得なし
			if (IsShownByReminder (eventIdList [i]) || beforeTicket < currentTicket) {
				// 複数ある場合はイベントIDが一番大きいもの
				if (maxEventID < info.gachaEvent.id) {
					// Among the qualifying events, the highest gachaEvent.id wins. That drawInfo
					// feeds both the dialog and the button handler.
					maxEventID = info.gachaEvent.id;
					drawInfo = info;
				}
			}
		}

		if (drawInfo != null) {
			ConfigGachaTicketItem item = SingletonMono<ItemProxy>.instance.FindGachaTicketItem(drawInfo.gachaConfigMeta.costTicketType);//ガチャチケットの場合
			int cost = SingletonMono<GachaProxy> .instance.GetCost(drawInfo.gachaConfigMeta);
			ConfigCostType costType = drawInfo.gachaConfigMeta.costType;
			string haveNum = SingletonMono<UserProxy>.instance.GetLocalCurrency(drawInfo.gachaConfigMeta.costType, drawInfo.gachaConfigMeta.costTicketType).ToString();
			var drawInfoInitParam = IconDialog.InitParam.Create (
				DialogBase.InitParam.defaultSize,
				SingletonMono<LocalizationProxy>.instance.GetKey ("Home.Shop.Recommend"),
				SingletonMono<LocalizationProxy>.instance.GetKey ("Home.RecommendedGacha.Message",
					drawInfo.gachaConfigMeta.titleText,
					SingletonMono<ShopProxy>.instance.GetCostTypeString(costType),
					cost.ToString(),
					haveNum),
				item != null ? item.id : 0,
				OnRecommendedGachaButtonPressed,
				null,
				"Normal");
			// Right accepts and left asks to be reminded later. Both callbacks go to the same
			// handler, which tells them apart by the ButtonPosition parameter.
			drawInfoInitParam.buttonType = DialogBase.ButtonType.Two;
			drawInfoInitParam.buttonRight = SingletonMono<LocalizationProxy>.instance.GetKey ("Home.RecommendedGacha.Message.Yes");
			drawInfoInitParam.buttonLeft = SingletonMono<LocalizationProxy>.instance.GetKey ("Home.RecommendedGacha.Message.Remind");
			drawInfoInitParam.callback2 = OnRecommendedGachaButtonPressed;
			drawInfoInitParam.overrideAmountText = true;
			drawInfoInitParam.amountText = WidgetCommonItem.CreateAmountText (cost);
			IconDialog.Create (home.gameObject, drawInfoInitParam);
			return true;
		}
		return false;
	}

	// 対象か
	private bool IsShownByReminder(int eventId) {

		// With days 1, 3, 7, index 1 and a decline on day 100, the gacha becomes due on day 103.
		// An index past the end is clamped to the last entry.
		if (reminderDataList.ContainsKey (eventId)) {
			ReminderData reminderData = reminderDataList [eventId];
			if (reminderData.reminderIndex >= 0) {
				int ri  = Math.Min (reminderData.reminderIndex, reminderDaysList.Count - 1);
				int day = reminderDaysList [ri];
				if (reminderData.declinedDay + day <= HttpSendRequest.GetCurrentDay()) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// With days 1, 3, 7 and no recurrence, the index goes 0, 1, 2, then -1, and -1 stops
	/// reminders. With recurrence it stays at 2, so each decline waits 7 days, and -1 also jumps to
	/// 2. A single entry without recurrence turns 0 straight into -1.
	/// </summary>
	private int GetNextReminderDays(int currentIndex) {
		if (reminderRecurring && currentIndex < 0) {
			return reminderDaysList.Count - 1;
		} else if (currentIndex < reminderDaysList.Count - 1) {
			return currentIndex + 1;
		} else {
			if (reminderRecurring) {
				return reminderDaysList.Count - 1;
			}
		}
		return -1;
	}

	/// <summary>
	/// Changes rd in place and returns that same object.
	/// </summary>
	private ReminderData UpdateReminderData(ReminderData rd) {
		rd.declinedDay = HttpSendRequest.GetCurrentDay();
		rd.reminderIndex = GetNextReminderDays (rd.reminderIndex);
		return rd;
	}

	/// <summary>
	/// A new entry starts at index 0, so its first decline moves it to index 1 through
	/// GetNextReminderDays. The whole table is saved after each change.
	/// </summary>
	private void UpdateReminder(int eventId) {
		// 更新
		if (reminderDataList.ContainsKey (eventId)) {
			reminderDataList[eventId] = UpdateReminderData (reminderDataList[eventId]);
		} else {
			reminderDataList.Add (eventId, UpdateReminderData (new ReminderData()));
		}
		string json = JsonWriter.Serialize(reminderDataList);
		PlayerPrefs.SetString (REMINDER_DATA_KEY, json);
	}

	/// <summary>
	/// Relies on drawInfo set by CheckGacha. Left stores a reminder keyed by the event meta's
	/// eventId. Right registers the completion callback before WithdrawGacha, so the gacha_draw
	/// response stores its result and opens the detail scene. drawInfo is cleared afterward.
	/// </summary>
	private void OnRecommendedGachaButtonPressed(object param) {
		DialogBase.CurrentClose();
		DialogBase.ButtonPosition pos = (DialogBase.ButtonPosition)param;
		switch (pos) {
		case DialogBase.ButtonPosition.Left:
			UpdateReminder (drawInfo.gachaEvent.eventMeta.eventId);
			break;
		case DialogBase.ButtonPosition.Right:
			SingletonMono<GachaProxy>.instance.SetCompleteCallback (delegate(HttpCommand command, object dto) {
				if (command == HttpCommand.gacha_draw) {
					SingletonMono<GachaProxy>.instance.ResGachaDraw = dto as GachaDrawOutDto;
					home.GotoScene (SceneManager.SceneName.ShopGachaDetail);
				}
			});
			SingletonMono<GachaProxy>.instance.WithdrawGacha (drawInfo, false);		// 抽選実行させる
			SceneShopGachaDetail.CreateResidentAsset ();						// ガシャ抽選演出を常駐させる
			drawInfo = null;
			break;
		}
	}

	/// <summary>
	/// Returns null when the gacha proxy has no group detail for the event.
	/// </summary>
	private GachaProxy.DrawInfo GetDrawInfoFromEventID(int eventId) {
		GachaEventGroupDetail gachaEventGroupDetail = SingletonMono<GachaProxy>.instance.GetGachaEventGroupDetail(eventId);
		if (gachaEventGroupDetail == null) {
			return null;
		}
		return SingletonMono<GachaProxy>.instance.GetDrawInfoFromGroupDetail(gachaEventGroupDetail);
	}

	/// <summary>
	/// The local currency amount is cast to int for ticket comparisons.
	/// </summary>
	private int GetCurrentTicket(GachaProxy.DrawInfo info) {
		return (int)SingletonMono<UserProxy>.instance.GetLocalCurrency(info.gachaConfigMeta.costType, info.gachaConfigMeta.costTicketType);
	}
}
