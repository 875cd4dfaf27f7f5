using System;
using System.Collections.Generic;

using UnityEngine;

using Torravan;

using FOX3api;


/// <summary>
/// ユーザ情報取得プロキシ.
/// </summary>
public class UserProxy : BaseProxy<UserProxy> {

	#region protocol

	private enum BG_DOWNLOAD_TYPE
	{
		NOT_SET,
		ENABLED,
		DISABLED,
	}

	private BaseProxy<UserProxy>.RequestCompleted preResetCallbackSuccess = null;
	private BaseProxy<UserProxy>.RequestCompleted preResetCallbackFail = null;
	private BG_DOWNLOAD_TYPE bgDownloadType = BG_DOWNLOAD_TYPE.NOT_SET;

	#endregion

	#region constructor

	public UserProxy()
	{
	}

	#endregion

	#region system

	/// <summary>
	/// Builds the HTTP sender with this proxy's success and failure handlers, and clears any cached
	/// background-download decision so it is worked out again.
	/// </summary>
	void Start()
	{
		HttpSendRequest.Options option = new HttpSendRequest.Options(0);

		this.httpSendRequest = HttpSendRequest.Create(
			this.getHttpGameObject(),
			this.OnHttpSuccess,
			this.OnHttpFailed,
			option);

		this.bgDownloadType = BG_DOWNLOAD_TYPE.NOT_SET;
	}

	#endregion
	
	#region get Users variable

	/// <summary>
	/// ローカルのサッカーコイン取得.
	/// </summary>
	/// <returns>サッカーコイン.</returns>
	public long GetLocalSoccerCoin()
	{
		long point = GameWork.instance.FoxUser.bank.googleBalance;

		return point;
	}

	/// <summary>
	/// ローカルのclientId取得.
	/// </summary>
	/// <returns>The local client identifier.</returns>
	public string GetLocalClientId()
	{
		string clientId = GameWork.instance.FoxUser.clientId;

		return clientId;
	}

	/// <summary>
	/// ローカルのトークン取得.
	/// </summary>
	/// <returns>The local token.</returns>
	public string GetLocalToken()
	{
		string token = GameWork.instance.FoxUser.auth.token;

		return token;
	}

	/// <summary>
	/// ローカルの運営トークン取得.
	/// </summary>
	/// <returns>The CS token.</returns>
	public string GetCSToken()
	{
		string token = GameWork.instance.FoxUser.auth.csToken;

		return token;
	}

	/// <summary>
	/// ローカルのclubName取得.
	/// </summary>
	/// <returns>The local club name.</returns>
	public string GetLocalClubName()
	{
		string clubName = GameWork.instance.FoxUser.profile.clubName;

		return clubName;
	}

	/// <summary>
	/// ローカルのクエリー取得
	/// </summary>
	/// <returns>The query.</returns>
	public string GetQuery()
	{
		// Club name, client id and ops token are read from the local user; each is URL-escaped so
		// spaces or '&' cannot break the query string.
		string clubName = SingletonMono<UserProxy>.instance.GetLocalClubName();
		string clientId = SingletonMono<UserProxy>.instance.GetLocalClientId();
		string csToken  = SingletonMono<UserProxy>.instance.GetCSToken();
		
		// EscapeURL turns spaces into '+', so the club name gets "%20" instead for servers that do
		// not read '+' as a space.
		string query = "?name="		+ WWW.EscapeURL(clubName).Replace("+", "%20")
					+ "&uid="		+ WWW.EscapeURL(clientId)
					+ "&cstoken="	+ WWW.EscapeURL(csToken);
		
		return query;
	}

	/// <summary>
	/// BGダウンロード可能かどうか
	/// </summary>
	/// <returns></returns>
	public bool IsBGDownloadEnabled()
	{
		// 設定済みの場合、その値を返す
		if (this.bgDownloadType != BG_DOWNLOAD_TYPE.NOT_SET)
		{
			return (this.bgDownloadType == BG_DOWNLOAD_TYPE.ENABLED);
		}

		// dbのロード確認
		ServerMasterDatabase database = ServerMasterData.GetDatabase();
		// Until the master data and user are loaded, downloads stay allowed and nothing is cached,
		// so a later call can still pick up the real setting.
		if( (database == null) ||
			(database.ConfigGame == null) ||
			(GameWork.instance == null) ||
			(GameWork.instance.FoxUser == null) ||
			(database.ConfigGame.configClientParams.disableBgDownload == null)
			)
		{
			// defaultで可能にする
			return true;
		}
		
		// ローカルのユーザー ID を取得
		string clientId = this.GetLocalClientId();
		
		string configString = database.ConfigGame.configClientParams.disableBgDownload;
		char[] configStringChars = configString.ToCharArray();
		// An empty setting string means no user is throttled; returning here also avoids a modulo
		// by zero below.
		if(configStringChars.Length == 0)
		{
			return true;
		}
		
		// ローカルのユーザー ID の最後の文字コードを設定文字列の長さで割った余りを元に設定を取得
		byte clientIdChar = System.Convert.ToByte(clientId[clientId.Length-1]);
		int index = clientIdChar % configStringChars.Length;
		// Despite its name, this flag is true when the slot is '1', which means downloads are
		// disabled.
		bool enabled = (configString[index] == '1');

		// The result is cached, so the setting string is read only once per proxy until Start runs
		// again.
		this.bgDownloadType = enabled ? BG_DOWNLOAD_TYPE.DISABLED : BG_DOWNLOAD_TYPE.ENABLED;
		return !enabled;
	}

	/// <summary>
	/// ローカルのディビジョン取得.
	/// </summary>
	/// <returns>The local division id.</returns>
	public int GetLocalDivisionId()
	{
		QuestHeader questHeader = GameWork.instance.FoxUser.questHeader;
		// Returns division 1 when the quest header has not arrived yet.
		if(questHeader == null)
		{
			DebugUtils.LogWarning("questHeader is null");
			return 1;
		}
		int div = questHeader.division;

		return div;
	}

	/// <summary>
	/// ローカルのリーグディビジョン取得.
	/// </summary>
	/// <returns>The local league division id.</returns>
	public int GetLocalLeagueDivisionId()
	{
		QuestHeader questHeader = GameWork.instance.FoxUser.questHeader;
		if(questHeader == null)
		{
			DebugUtils.LogWarning("questHeader is null");
			return 1;
		}

		int div = questHeader.leagueDivision;

		return div;
	}

	/// <summary>
	/// ローカルのトレーニングポイント取得.
	/// </summary>
	/// <returns>The local training point.</returns>
	public int GetLocalTrainingPoints()
	{
		int point = GameWork.instance.FoxUser.points.training;

		return point;
	}

	/// <summary>
	/// ローカルのスカウトポイント取得.
	/// </summary>
	/// <returns>The local scout point.</returns>
	public int GetLocalScoutPoints()
	{
		int point = GameWork.instance.FoxUser.points.scout;

		return point;
	}

	/// <summary>
	/// ローカルのFIFAポイント取得.
	/// </summary>
	/// <returns>The local fifa point.</returns>
	public int GetLocalFifaPoints()
	{
		int point = GameWork.instance.FoxUser.points.fifa;

		return point;
	}
	
	/// <summary>
	/// ローカルの経験値取得.
	/// </summary>
	/// <returns>経験値.</returns>
	public int GetLocalExperience()
	{
		int exp = GameWork.instance.FoxUser.experience;
		return exp;
	}

	/// <summary>
	/// ローカルのレベル取得.
	/// </summary>
	/// <returns>レベル.</returns>
	public int GetLocalLevel()
	{
		int level = GameWork.instance.FoxUser.level;
		return level;
	}

	/// <summary>
	/// ローカルの所持デッキサイズ取得.
	/// </summary>
	/// <returns>The local max inventory size.</returns>
	public int GetLocalMaxInventorySize()
	{
		int size = GameWork.instance.FoxUser.players.maxInventorySize;
		return size;
	}

	/// <summary>
	/// ローカルのバトル可能なメンバー人数.
	/// </summary>
	/// <returns>The local max deck size.</returns>
	public int GetLocalMaxDeckSize()
	{
		int size = GameWork.instance.FoxUser.players.maxDeckSize;
		return size;
	}

	/// <summary>
	/// 所持アイテムの最大かどうか取得.
	/// </summary>
	/// <returns><c>true</c> if the inventory is full.</returns>
	public bool IsInventoryFull()
	{
		FOX3api.Player[] playerInformations = PlayerProxy.instance.GetLocalPlayers(true);
		// Full counts as reaching the cap, so equal to the max already blocks adding more.
		return playerInformations.Length >= GetLocalMaxInventorySize();
	}

	/// <summary>
	/// プレイヤーガチャ、アイテムガチャ、チケットガチャのいずれかの交換条件である「所持数が一定数以上であること」を成立させる。
	/// </summary>
	/// <returns>The local currency.</returns>
	/// <param name="configCostType">Config cost type.</param>
	public long GetLocalCurrency(ConfigCostType configCostType, string ticketType = null)
	{
		switch (configCostType) {
			case ConfigCostType.COINS:
				return GetLocalSoccerCoin();
			case ConfigCostType.SCOUT:
				return GetLocalScoutPoints();
			case ConfigCostType.FIFA:
				return GetLocalFifaPoints();
			case ConfigCostType.TRAINING:
				return GetLocalTrainingPoints();
			// For tickets the amount of one named ticket type is returned, not the total of all
			// tickets.
			case ConfigCostType.TICKET:
				// チケットガチャは所持数で条件を指定するのではなく、具体的にどのチケットかを条件に指定して、かつ所持枚数 >= 必要枚数を成立させる。

				if (ticketType == null)
				{
					// With no ticket type given there is nothing to match, so this falls through
					// to -1.
					break;
				}

				List<ItemProxy.InventoryInformation> tickets = ItemProxy.instance.GetLocalGachaTicketItems();
				if (tickets != null && tickets.Count > 0) {
					for (int i = 0, iMax = tickets.Count; i < iMax; i++) {
						// The cast assumes every gacha ticket entry carries a
						// ConfigGachaTicketItem config.
						ConfigGachaTicketItem ticketItem = (ConfigGachaTicketItem)tickets[i].configItem;

						if (ticketItem.type == ticketType)
						{
							return tickets[i].amount;
						}
					}
				}

				break;
			default:
				DebugUtils.LogWarning("Checking if user has currency for something not supported yet, returning -1");

				// -1 marks an unsupported or unmatched currency; callers must not read it as a
				// real balance.
				return -1;
		}

		return -1;
	}

	/// <summary>
	/// ローカルの体力等回復アイテム取得.
	/// </summary>
	/// <returns>The local recovery item amount.</returns>
	/// <param name="type">Recovery type.</param>
	public int GetRecoveryItemAmount(ConfigRecoveryType type)
	{
		if(GameWork.instance.FoxUser.items.recoveryItems.ContainsKey(type))
		{
			return GameWork.instance.FoxUser.items.recoveryItems[type];
		}

		return 0;
	}

	/// <summary>
	/// Find level information.
	/// </summary>
	/// <returns>The level information.</returns>
	/// <param name="level">Level.</param>
	public ConfigLevelInformation FindLevelInformation(int level)
	{
		// Levels are 1-based, so level n reads list entry n-1; a level past the list end throws.
		DebugUtils.Assert(0 < level, "Invalid level: level=" + level);

		ServerMasterDatabase database = ServerMasterData.GetDatabase();

		List<ConfigLevelInformation> levelInfos = database.ConfigUser.configLevelInformation;
		if (levelInfos != null)
		{
			return levelInfos [level-1];
		}
		return null;
	}

	/// <summary>
	/// Calcs the requirement exp for the level.
	/// </summary>
	/// <returns>The requirement exp.</returns>
	/// <param name="level">Level.</param>
	public int CalcRequirementExp(int level)
	{
		DebugUtils.Assert(0 < level, "Invalid level: level=" + level);

		// xpToLevelUp is a running total, so the cost of one level is this total minus the
		// previous one. Example: totals 100 and 250 give 150 for level 2.
		int exp = FindLevelInformation(level).xpToLevelUp;
		if (level == 1)
		{
			return exp;
		}

		int preExp = FindLevelInformation (level-1).xpToLevelUp;
		return exp - preExp;
	}

	/// <summary>
	/// Calcs the current exp on the level.
	/// </summary>
	/// <returns>The current exp on the level.</returns>
	/// <param name="level">Level.</param>
	/// <param name="currentTotalExp">Current total exp.</param>
	public int CalcCurrentExpOnTheLevel(int level, int currentTotalExp)
	{
		DebugUtils.Assert(0 < level, "Invalid level: level=" + level);
		DebugUtils.Assert(0 <= currentTotalExp, "Invalid exp: currentTotalExp=" + currentTotalExp);

		if (level == 1)
		{
			return currentTotalExp;
		}

		// Progress inside a level is the total exp minus the running total needed to finish the
		// previous level.
		int exp = FindLevelInformation(level-1).xpToLevelUp;
		return currentTotalExp - exp;
	}

	/// <summary>
	/// Set the points exchange status.
	/// </summary>
	/// <param name="pointsExchangeStatus">Points exchange status.</param>
	public void SetPointsExchangeStatus(List<PointExchangeStatus> pointsExchangeStatus)
	{
		// PointsExchangeStatusテーブルはほぼ毎日リセットされるため、
		// 前回の情報とDeepに同一であるかを比較しても、常にリストの中身は違う可能性が高いため(列挙数が同じだけでは純粋に中身の比較は出来ない)
		// ここはローカル情報に強制上書きする。
		GameWork.instance.pointsExchangeStatus = pointsExchangeStatus;
	}

	/// <summary>
	/// Points the exchange get item buy count list.
	/// </summary>
	/// <returns>The exchange get item buy count list.</returns>
	/// <param name="eventId">Event identifier.</param>
	public List<ItemBuyCount> PointsExchangeGetItemBuyCountList(int eventId)
	{
		// Returns the first status matching the event id, or null when there is none.
		foreach (var item in GameWork.instance.pointsExchangeStatus) {
			if(item.exchangeEventId == eventId)
			{
				return item.itemsStatus;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Points the exchange remaining count.
	/// </summary>
	/// <returns>The exchange remaining count.</returns>
	/// <param name="eventId">Event identifier.</param>
	/// <param name="itemId">Item identifier.</param>
	public int PointsExchangeGetRemainingCount(int eventId, int itemId)
	{
		List<ItemBuyCount> items = this.PointsExchangeGetItemBuyCountList(eventId);
		if(items != null)
		{
			foreach (var item in items) {
				if(item.id == itemId)
				{
					return item.remainingCount;
				}
			}
		}
		
		// Returns 0 both when the event or the item is unknown, the same as sold out.
		return 0;
	}

	protected override void DestroyProxy()
	{
	}

	protected override void ResetProxy()
	{
	}
	
	#endregion

	#region callback

	/// <summary>
	/// 通信成功時のコールバック.
	/// </summary>
	/// <param name="result">結果.</param>
	private void OnHttpSuccess(System.Object result)
	{
		DebugUtils.Log("UserProxy:OnHttpSuccess");

		if (this.completedCallback != null) 
		{
			// The general callback runs for every command before the per-command reset callbacks.
			this.completedCallback (this.httpSendRequest.lastCommand, result);
		}

		HttpCommand httpCommand = this.httpSendRequest.lastCommand;
		switch (httpCommand) {
		// Only the pre-reset request has its own callbacks; other commands get nothing here.
		case HttpCommand.pre_reset_account:
			{
				if (this.preResetCallbackSuccess != null) {
					this.preResetCallbackSuccess (this.httpSendRequest.lastCommand, result);
				}
				break;
			}
		}
	}

	/// <summary>
	/// 通信失敗時のコールバック.
	/// </summary>
	/// <param name="err">エラー内容.</param>
	private void OnHttpFailed(HttpResponseError err)
	{
		DebugUtils.LogError("UserProxy:OnHttpFailed");

		HttpCommand httpCommand = this.httpSendRequest.lastCommand;
		switch (httpCommand) {
		case HttpCommand.pre_reset_account:
			{
				if (this.preResetCallbackFail != null) {
					// The error object is passed where the success path passes the result.
					this.preResetCallbackFail (this.httpSendRequest.lastCommand, err);
				}
				break;
			}
		}
	}

	#endregion

	#region ユーサー操作（チケット・体力）

	private int GetSecondsToRecoverOneTiekct()
	{
		ServerMasterDatabase database = ServerMasterData.GetDatabase();

		return database.ConfigGame.configChallengeTickets.secondsToRecoverOneTicket;
	}

	private int GetSecondsToRecoverOneStamina()
	{
		ServerMasterDatabase database = ServerMasterData.GetDatabase();
		
		return database.ConfigGame.configStamina.secondsToRecoverOneStamina;
	}

	/// <summary>
	/// ローカルのチケットを返す.
	/// </summary>
	/// <returns>The calc tickets.</returns>
	public int GetLocalChallengeTickets()
	{
		// Refill is worked out locally from the last server snapshot instead of asking the server.
		int current = 0;

		FoxUser data = GameWork.instance.foxUser;

		int secondsToRecoverOneTiekct = this.GetSecondsToRecoverOneTiekct();

		if (data.status != null) {
			if (data.status.challengeTickets != null) {
				current = data.status.challengeTickets.currentValue;

				int maxValue = data.status.challengeTickets.maxValue;

				int ticket = maxValue - current;
				long cTime = HttpSendRequest.GetCurrentTime(); 

				// Milliseconds needed to refill every missing ticket. Example: 3 missing at 600 s
				// each gives 1,800,000 ms.
				long sMsec = ticket * secondsToRecoverOneTiekct * 1000L;

				//回復時間
				long lastRestoreTime = data.status.challengeTickets.lastRestoreTime;
				long diffMSec = lastRestoreTime + sMsec;

				// When the full refill time has passed, the value is capped at the max.
				if(cTime >= diffMSec){
					current = maxValue;
				} else {
					// Whole seconds since the last restore, divided by the refill period, gives
					// how many tickets came back; a clock behind the restore time gives a negative
					// count, which is clamped to 0.
					int sDiff = (int)((cTime - lastRestoreTime) / 1000);
					int restoreTimes = sDiff / secondsToRecoverOneTiekct;
					if (0 > restoreTimes) {
						restoreTimes = 0;
					}
					current += restoreTimes;
					if (current >= maxValue) {
						current = maxValue;
					}
				}
			}
		}
		
		return current;
	}

	/// <summary>
	/// ローカルの体力を返す.
	/// </summary>
	/// <returns>The calc stamina.</returns>
	public int GetNowStamina()
	{
		int current = 0;
		
		FoxUser data = GameWork.instance.foxUser;

		int secondsToRecoverOneStamina = this.GetSecondsToRecoverOneStamina();

		if (data.status != null) {
			if (data.status.stamina != null) {
				current = data.status.stamina.currentValue;

				int maxValue = data.status.stamina.maxValue;
				
				// Same refill rule as for tickets, applied to stamina.
				int ticket = maxValue - current;
				long cTime = HttpSendRequest.GetCurrentTime(); 

				// Example: 5 stamina missing at 300 s each gives 1,500,000 ms to full.
				long sMsec = ticket * secondsToRecoverOneStamina * 1000L;
				
				//回復時間
				long lastRestoreTime = data.status.stamina.lastRestoreTime;
				long diffMSec = lastRestoreTime + sMsec;
				
				if(cTime >= diffMSec){
					current = maxValue;
				} else {
					int sDiff = (int)((cTime - lastRestoreTime) / 1000);
					int restoreTimes = sDiff / secondsToRecoverOneStamina;
					if (0 > restoreTimes) {
						restoreTimes = 0;
					}
					current += restoreTimes;
					if (current >= maxValue) {
						current = maxValue;
					}
				}
			}
		}
		
		return current;
	}
	#endregion

	#region ガチャチケット関連
	
	/// <summary>
	/// ローカルのガチャチケットの合計枚数を取得する。
	/// </summary>
	/// <returns>The local currency all gacha ticket.</returns>
	public long GetLocalCurrencyAllGachaTicket()
	{
		// Adds the amounts of every gacha ticket type; an empty or null list gives 0.
		int count = 0;

		List<ItemProxy.InventoryInformation> tickets = ItemProxy.instance.GetLocalGachaTicketItems();
		if (tickets != null && tickets.Count > 0) {
			for (int i = 0, iMax = tickets.Count; i < iMax; i++) {			
				count += tickets[i].amount;
			}
		}
		
		return count;
	}
	
	#endregion

	#region HTTP通信

	/// <summary>
	/// アカウント移行前リクエスト
	/// </summary>
	/// <param name="success">Success.</param>
	/// <param name="fail">Fail.</param>
	public void PreResetAccount(RequestCompleted success, RequestCompleted fail)
	{
		// The callbacks are kept until the reply comes; a second call before then replaces the
		// first pair.
		this.preResetCallbackSuccess = success;
		this.preResetCallbackFail = fail;

		BaseInputDto dto = new BaseInputDto();

		this.httpSendRequest.Send<preResetAccountOutDto>(HttpCommand.pre_reset_account, dto);
	}

	#endregion
	
	#region アンロック条件文章

    /// <summary>
    /// Gets the challenge unlock message.
    /// </summary>
    /// <returns>The challenge unlock message.</returns>
	public static string GetChallengeUnlockMessage()
	{
		LocalizationProxy l10n = SingletonMono<LocalizationProxy>.instance;

		return l10n.GetKey("Common.Unlock.Challenge");
    }

    /// <summary>
    /// Gets the event unlock message.
    /// </summary>
    /// <returns>The event unlock message.</returns>
	/// <param name="isOneLine">If set to <c>true</c> is one line.</param>
	public static string GetEventUnlockMessage(bool isOneLine)
	{
		LocalizationProxy l10n = SingletonMono<LocalizationProxy>.instance;

		// The one-line key is for places where the unlock text must fit on a single line.
		string key = isOneLine ? "Common.Unlock.EventOneLine" : "Common.Unlock.Event";

		return l10n.GetKey(key);
    }

    /// <summary>
    /// Gets the pvp unlock message.
    /// </summary>
    /// <returns>The pvp unlock message.</returns>
	/// <param name="isOneLine">If set to <c>true</c> is one line.</param>
	public static string GetPvpUnlockMessage(bool isOneLine)
	{
		LocalizationProxy l10n = SingletonMono<LocalizationProxy>.instance;

		string key = isOneLine ? "Common.Unlock.PvPOneLine" : "Common.Unlock.PvP";

		return l10n.GetKey(key);
    }
	
	#endregion

}
