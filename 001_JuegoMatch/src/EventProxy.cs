/*
 * Caches one GetEventsOutDto, from get_events or from the login home data, and keeps the md5 of
 * its events serialized as JSON. Every getter reads through GetCachedEvents, so before any events
 * arrive the results are empty lists, nulls or zeros rather than exceptions. Active filters a kind
 * of event by IsEventActivated and orders it by priority, and the banner builders merge several
 * kinds into sorted BannerProperty lists. The "new" marks are comma-separated id sets in
 * PlayerPrefs that are read and rewritten on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using FOX3api;
using Pathfinding.Serialization.JsonFx;
using Torravan;
using UnityEngine;

/// <summary>
/// Holds the events of get_events (or of the home data) and hands them out filtered and sorted:
/// gacha, shop, campaigns, achievements, banners, point exchange and transfer, and the event list.
/// "New" marks are kept per kind as seen event ids in PlayerPrefs.
/// </summary>
public class EventProxy : BaseProxy<EventProxy>
{
	/// <summary>
	/// Replaced only by a response whose events object is non-null, so an answer without events
	/// keeps the previous cache.
	/// </summary>
	private GetEventsOutDto cachedEvents;
	/// <summary>
	/// Null until the first SetEvents; afterwards a 32-character lowercase hex string.
	/// </summary>
	private string eventsMd5;

	private void Start()
	{
		var options = new HttpSendRequest.Options(0);
		// OnHttpSuccess replaces the default handler so that the events are cached before the
		// completion callback runs.
		httpSendRequest = HttpSendRequest.Create(getHttpGameObject(), OnHttpSuccess, DefaultOnHttpFailed, options);
	}

	protected override void DestroyProxy()
	{
	}

	protected override void ResetProxy()
	{
		cachedEvents = null;
	}

	public void SetEventCallback(RequestCompleted callback)
	{
		SetCompleteCallback(callback);
	}

	/// <summary>
	/// Sends no md5, so the server answers with every event.
	/// </summary>
	public void GetAllEvents()
	{
		httpSendRequest.Send<GetEventsOutDto>(HttpCommand.get_events, new BaseInputDto());
	}

	private void OnHttpSuccess(object param)
	{
		// SetEvents must run first: DefaultOnHttpSuccess triggers the callback, which expects to
		// read the new events.
		SetEvents(param as GetEventsOutDto);
		DefaultOnHttpSuccess(param);
	}

	public void SetEventsDataFromHomeData(LoginOutDto loginOutDto)
	{
		// The login data carries events in the same shape, so it goes through the same caching and
		// hashing.
		SetEvents(loginOutDto.events);
	}

	private void SetEvents(GetEventsOutDto dto)
	{
		if (dto != null && dto.events != null)
		{
			cachedEvents = dto;
			using (MD5 md5 = MD5.Create())
			{
				// BitConverter yields pairs such as "A1-B2"; removing the dashes and lowercasing
				// gives the plain hex form.
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(JsonWriter.Serialize(dto.events)));
				eventsMd5 = BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
			}
		}
	}

	/// <summary>
	/// The md5 of the held events (their JSON), sent so the server can leave unchanged events out.
	/// </summary>
	public string GetMd5()
	{
		return eventsMd5;
	}

	/// <summary>
	/// Never null: before any events arrive it is an empty set.
	/// </summary>
	public GetEventsOutDto GetCachedEvents()
	{
		// The empty set is stored, so a later SetEvents replaces it like any other cache.
		if (cachedEvents == null)
		{
			cachedEvents = new GetEventsOutDto();
			cachedEvents.events = new ClientEvents();
		}
		return cachedEvents;
	}

	private ClientEvents Events
	{
		get { return GetCachedEvents().events; }
	}

	private static List<T> Active<T>(List<T> list, bool useGate = true) where T : IEventMetaHolder
	{
		if (list == null)
		{
			return new List<T>();
		}
		// A null list becomes an empty one. OrderBy is ascending, so a lower priority number comes
		// first, and it is stable, so server order is kept on ties. The method is static and so
		// reaches the proxy through instance.
		return list.Where(e => instance.IsEventActivated(e.eventMeta, useGate)).OrderBy(e => e.eventMeta.priority).ToList();
	}

	/// <summary>
	/// With useGate the event counts from gateOpen to gateClose (it is shown), otherwise from start
	/// to end (it can be played). Before the server clock is known every event counts as active.
	/// </summary>
	public bool IsEventActivated(EventMeta eventMeta, bool useGate = true)
	{
		if (eventMeta == null)
		{
			return false;
		}
		long now = HttpSendRequest.GetCurrentTime();
		// A time of 0 means the server clock is not known yet.
		if (now == 0)
		{
			return true;
		}
		// Each bound falls back on its own: a gate bound of 0 or less uses start or end. Example:
		// gateOpen 0, start 100, end 200. At now 150 the window is 100 to 200, so the event is
		// active; at now 200 it is not, because the end is exclusive. An end of 0 or less leaves
		// the window open.
		long from = useGate && eventMeta.gateOpen > 0 ? eventMeta.gateOpen : eventMeta.start;
		long to = useGate && eventMeta.gateClose > 0 ? eventMeta.gateClose : eventMeta.end;
		return from <= now && (to <= 0 || now < to);
	}

	public DateTime UnixTimeToDateTime(long msec)
	{
		return HttpSendRequest.ConvertLongToDateTime(msec).ToLocalTime();
	}

	public bool CheckCsvIntoId(string csv, int id)
	{
		if (string.IsNullOrEmpty(csv))
		{
			return false;
		}
		// Entries are trimmed and non-numbers are skipped. Example: "3, 7,x" with id 7 returns
		// true.
		foreach (string s in csv.Split(','))
		{
			int value;
			if (int.TryParse(s.Trim(), out value) && value == id)
			{
				return true;
			}
		}
		return false;
	}

	public List<ClientShopEvent> GetShopEvents() { return Active(Events.shopEvents); }
	public List<ClientShopBundleEvent> GetShopBundleEvents() { return Active(Events.shopBundleEvents); }
	public List<ClientCampaignEvent> GetCampaignEvents() { return Active(Events.campaignEvents); }
	public List<ClientAchievementEvent> GetAchievementEvents() { return Active(Events.achievementEvents); }
	/// <summary>
	/// Unlike its neighbours, it returns the held list with no activity filter and no sort; the
	/// list can be null.
	/// </summary>
	public List<ClientPlayerBoostEvent> GetPlayerBoostEvent() { return Events.playerBoostEvents; }
	public List<ClientPointExchange> GetPointExchangeEvents() { return Active(Events.pointsExchangeEvents); }
	public List<ClientSerialCodeEvent> GetSerialCodeEvents() { return Active(Events.serialCodeEvents); }
	public List<ClientPointTransfer> GetPointTransferEvents() { return Active(Events.pointTransferEvents); }

	public ClientCampaignEvent GetCampaignEvent(int campaignId)
	{
		return Events.campaignEvents == null ? null : Events.campaignEvents.Find(e => e.id == campaignId);
	}

	public ClientPointsEvent GetPointsEvent(int eventId)
	{
		return Events.pointsEvents == null ? null : Events.pointsEvents.Find(e => e.id == eventId);
	}

	public ClientPointTransfer GetClientPointTransferEventById(int eventId)
	{
		// Matches on eventMeta.eventId rather than on an id field.
		return Events.pointTransferEvents == null ? null : Events.pointTransferEvents.Find(e => e.eventMeta.eventId == eventId);
	}

	public ClientSpecialMatchEvent FindSpecialMatchEventById(int id)
	{
		return Events.specialMatchEvents == null ? null : Events.specialMatchEvents.Find(e => e.id == id);
	}

	/// <summary>
	/// The active stages of the group the given stage belongs to.
	/// </summary>
	public List<ClientSpecialMatchEvent> FindSpecialMatchEventsGroupById(int id)
	{
		ClientSpecialMatchEvent stage = FindSpecialMatchEventById(id);
		List<ClientSpecialMatchEvent> all = Active(Events.specialMatchEvents);
		// Example: stage 5 of group 2 returns the active stages with groupId 2, which leaves out
		// stage 5 itself if it is inactive. An unknown id finds nothing, so the result is empty.
		return stage == null ? all.FindAll(e => e.id == id) : all.FindAll(e => e.groupId == stage.groupId);
	}

	public int GetDivergentMatchEventNum()
	{
		return Events.divergentMatchEvents == null ? 0 : Events.divergentMatchEvents.Count;
	}

	public ClientDivergentMatchEvent GetDivergentMatchEventByIndex(int index)
	{
		// Indexes the held list directly, with no activity filter and no null check; the index
		// must be below GetDivergentMatchEventNum.
		return Events.divergentMatchEvents[index];
	}

	public ClientDivergentMatchEvent GetDivergentMatchEventById(int id)
	{
		return Events.divergentMatchEvents == null ? null : Events.divergentMatchEvents.Find(e => e.id == id);
	}

	/// <summary>
	/// The points event that counts the given divergence event, or 0.
	/// </summary>
	public int SearchDivergencePointsEventId(int divergenceEventId)
	{
		if (Events.pointsEvents == null)
		{
			return 0;
		}
		// The first match in list order wins; only points events with activeDivergenceMatch set
		// are considered.
		ClientPointsEvent pointsEvent = Events.pointsEvents.Find(e => e.activeDivergenceMatch && CheckCsvIntoId(e.divergenceMatchIds, divergenceEventId));
		return pointsEvent == null ? 0 : pointsEvent.id;
	}

	public bool PointExchangeEventExists(int pointsEventId)
	{
		// Only exchanges inside their shown window count.
		return GetPointExchangeEvents().Exists(e => e.targetEventId == pointsEventId);
	}

	public bool IsEventKantokuActive(int managerId)
	{
		return GetClientKadaiSystemEvent(managerId) != null;
	}

	public ClientKadaiSystemEvent GetClientKadaiSystemEvent(int managerId)
	{
		// With several active events for the same manager, the one with the lowest priority number
		// is returned.
		return Active(Events.kadaiSystemEvents).Find(e => e.managerId == managerId);
	}

	/// <summary>
	/// Product of the coefficients of the active training events of the type; 1 with none.
	/// </summary>
	public float GetEventsTpCoefficient(ConfigTrainingEventType type)
	{
		float coefficient = 1.0f;
		// useGate false selects the playable start-to-end window. Example: two active XP_UP events
		// with coefficients 1.5 and 2 give 3.0.
		foreach (ClientTrainingEvent e in Active(Events.trainingEvents, false))
		{
			if (e.eventType == type)
			{
				coefficient *= e.coefficient;
			}
		}
		return coefficient;
	}

	public float GetEventsExpCoefficient()
	{
		return GetEventsTpCoefficient(ConfigTrainingEventType.XP_UP);
	}

	/// <summary>
	/// A feature is shown unless the home data lists it as disabled.
	/// </summary>
	public bool IsShowNewFeature(string key)
	{
		GameFeature feature;
		// A key that names no GameFeature (compared ignoring case) counts as shown.
		return !Enum.TryParse(key, true, out feature) || !SingletonMono<HomeProxy>.instance.GetDisabledFeatures(feature);
	}

	#region banners
	/// <summary>
	/// The shown events of every kind whose show flag is set, as banners with the given priority
	/// and redirect, plus the gacha groups with their own flags.
	/// </summary>
	private List<BannerProperty> HomeBanners(Func<ConfigEventMeta, bool> show, Func<ConfigEventMeta, int> priority, Func<ConfigEventMeta, ConfigRedirectType> redirect,
		Func<GachaEventGroupDetail, bool> showGacha, Func<GachaEventGroupDetail, int> gachaPriority, Func<GachaEventGroupDetail, ConfigRedirectType> gachaRedirect)
	{
		var list = new List<BannerProperty>();
		Action<IEnumerable<ConfigEventMeta>, BannerProperty.EventType> add = (events, type) =>
		{
			foreach (ConfigEventMeta e in events)
			{
				// Each event passed in comes out of Active, which requires IEventMetaHolder, so
				// the cast holds.
				EventMeta meta = ((IEventMetaHolder)e).eventMeta;
				if (show(e))
				{
					var o = new BannerProperty.Options();
					o.priority = priority(e);
					o.imageUrl = meta.bannerImage;
					o.titleText = e.titleText;
					o.configRedirectType = redirect(e);
					o.configEventListType = meta.eventListType;
					o.eventMeta = meta;
					o.eventType = type;
					list.Add(new BannerProperty(o));
				}
			}
		};
		// Each kind is filtered to its shown window before its show flag is tested; the final Sort
		// sets the overall order.
		add(Active(Events.campaignEvents).Cast<ConfigEventMeta>(), BannerProperty.EventType.Campaign);
		add(Active(Events.specialMatchEvents).Cast<ConfigEventMeta>(), BannerProperty.EventType.SpecialMatch);
		add(Active(Events.pointsExchangeEvents).Cast<ConfigEventMeta>(), BannerProperty.EventType.PointExchange);
		add(Active(Events.shopEvents).Cast<ConfigEventMeta>(), BannerProperty.EventType.Shop);
		add(Active(Events.shopBundleEvents).Cast<ConfigEventMeta>(), BannerProperty.EventType.ShopBundle);
		add(Active(Events.divergentMatchEvents).Cast<ConfigEventMeta>(), BannerProperty.EventType.DivergenceMatch);
		if (Events.gachaEventGroupDetails != null && Events.gachaEvents != null)
		{
			foreach (GachaEventGroupDetail detail in Events.gachaEventGroupDetails.Values)
			{
				// A gacha group is represented by the first gacha in list order that belongs to it
				// and is active; a group with none gets no banner. Gacha banners carry no title
				// text.
				ClientGachaEvent gacha = detail.gachaMetaIds == null ? null
					: Events.gachaEvents.Find(g => detail.gachaMetaIds.Contains(g.id) && IsEventActivated(g.eventMeta));
				if (gacha != null && showGacha(detail))
				{
					var o = new BannerProperty.Options();
					o.priority = gachaPriority(detail);
					o.imageUrl = detail.bannerImage;
					o.configRedirectType = gachaRedirect(detail);
					o.configEventListType = gacha.eventMeta.eventListType;
					o.eventMeta = gacha.eventMeta;
					o.eventType = BannerProperty.EventType.Gacha;
					o.gachaEvent = gacha;
					o.gachaEventGroupDetail = detail;
					o.groupId = detail.id;
					list.Add(new BannerProperty(o));
				}
			}
		}
		// Uses BannerProperty's own comparison.
		list.Sort();
		return list;
	}

	public List<BannerProperty> GetHomeTopBannerSortedList()
	{
		return HomeBanners(e => e.showHomeTop, e => e.homeTopPriority, e => e.homeTopRedirectType,
			g => g.showHomeTop, g => g.homeTopPriority, g => g.homeTopRedirectType);
	}

	public List<BannerProperty> GetHomeScoutMainBannerSortedList()
	{
		return HomeBanners(e => e.showScoutTop, e => e.scoutTopPriority, e => e.scoutTopRedirectType,
			g => g.showScoutTop, g => g.scoutTopPriority, g => g.scoutTopRedirectType);
	}

	public List<BannerProperty> GetHomeMatchTopBannerSortedList()
	{
		return GetHomeBannerSortedList(Banner.BANNER_TYPE.MATCH_TOP);
	}

	/// <summary>
	/// GACHA_TOP: the scout banners; MATCH_TOP: the match event banners.
	/// </summary>
	public List<BannerProperty> GetHomeBannerSortedList(Banner.BANNER_TYPE type)
	{
		if (type == Banner.BANNER_TYPE.MATCH_TOP)
		{
			// Match top never includes gacha groups, so the gacha priority and redirect selectors
			// are never called.
			return HomeBanners(e => e.showMatchEvent, e => e.homeButtonPriority, e => e.matchEventRedirectType,
				g => false, g => 0, g => g.homeTopRedirectType);
		}
		return HomeBanners(e => e.showScoutBanner, e => e.homeButtonPriority, e => e.scoutBannerRedirectType,
			g => g.showScoutBanner, g => g.homeButtonPriority, g => g.scoutBannerRedirectType);
	}

	/// <summary>
	/// The event list: one banner per special match group, the divergence events and the point
	/// exchanges, in event-list order.
	/// </summary>
	public List<BannerProperty> GetEventBannerSortedList()
	{
		var list = new List<BannerProperty>();
		// GroupBy keeps the order in which each group first appears, and Active has sorted the
		// stages, so First is the group's stage with the lowest priority number.
		foreach (var group in Active(Events.specialMatchEvents).GroupBy(e => e.groupId))
		{
			ClientSpecialMatchEvent e = group.First();
			list.Add(new BannerProperty(e, e.eventMeta, BannerProperty.EventType.SpecialMatch, e.groupId));
		}
		foreach (ClientDivergentMatchEvent e in Active(Events.divergentMatchEvents))
		{
			list.Add(new BannerProperty(e, e.eventMeta, BannerProperty.EventType.DivergenceMatch, 0));
		}
		foreach (ClientPointExchange e in GetPointExchangeEvents())
		{
			list.Add(new BannerProperty(e, e.eventMeta, BannerProperty.EventType.PointExchange, 0));
		}
		// The event list uses its own ordering, not the home banner comparison.
		list.Sort((a, b) => a.CompareToForEventList(b));
		return list;
	}

	/// <summary>
	/// Keeps in the image pool only the images the held events use.
	/// </summary>
	public void DeleteUnusedImagePoolImages()
	{
		var names = new List<string>();
		foreach (var list in new IEnumerable<IEventMetaHolder>[] { Events.campaignEvents, Events.specialMatchEvents, Events.pointsExchangeEvents,
			Events.shopEvents, Events.shopBundleEvents, Events.divergentMatchEvents, Events.gachaEvents, Events.achievementEvents })
		{
			if (list == null) continue;
			foreach (IEventMetaHolder e in list)
			{
				// Collects all four image names per event; nulls and empty names are dropped
				// below.
				names.AddRange(new[] { e.eventMeta.bannerImage, e.eventMeta.buttonImage, e.eventMeta.eventImage, e.eventMeta.topImage });
			}
		}
		if (Events.gachaEventGroupDetails != null)
		{
			foreach (GachaEventGroupDetail d in Events.gachaEventGroupDetails.Values)
			{
				names.AddRange(new[] { d.bannerImage, d.buttonImage, d.topImage, d.background, d.eyeCatcher });
			}
		}
		// The de-duplicated names are the files to keep; the pool removes the rest.
		SingletonMono<ImagePool>.instance.ClearOtherFiles(names.Where(n => !string.IsNullOrEmpty(n)).Distinct().ToArray());
	}
	#endregion

	#region new flags
	private const string NEW_EVENT = "EventProxy.NewEvent";
	private const string NEW_HOME_EVENT = "EventProxy.NewHomeEvent";
	private const string NEW_HOME_GACHA = "EventProxy.NewHomeGacha";
	private const string NEW_HOME_CAMPAIN = "EventProxy.NewHomeCampain";
	private const string NEW_HOME_PVP = "EventProxy.NewHomePvp";

	private static HashSet<int> Seen(string key)
	{
		var set = new HashSet<int>();
		// A missing key reads as "", which splits into one empty entry that fails to parse, so the
		// set is empty; malformed entries are dropped the same way.
		foreach (string s in PlayerPrefs.GetString(key, "").Split(','))
		{
			int id;
			if (int.TryParse(s, out id)) set.Add(id);
		}
		return set;
	}

	private static void SaveSeen(string key, IEnumerable<int> ids)
	{
		// HashSet order is not fixed, but order does not matter because the string is only read
		// back into a set.
		PlayerPrefs.SetString(key, string.Join(",", ids));
		PlayerPrefs.Save();
	}

	private static void Mark(string key, int[] ids)
	{
		HashSet<int> set = Seen(key);
		// A union keeps earlier marks, and ids marked twice collapse into one.
		set.UnionWith(ids);
		SaveSeen(key, set);
	}

	/// <summary>
	/// True means the id is not yet in the seen set. GetFirstViewEventFlag reads the same set, so
	/// marking one clears both.
	/// </summary>
	public bool GetNewEventFlag(int eventId) { return !Seen(NEW_EVENT).Contains(eventId); }
	public bool GetFirstViewEventFlag(int eventId) { return GetNewEventFlag(eventId); }
	public void MarkNewEventFlags(int[] eventIds) { Mark(NEW_EVENT, eventIds); }
	public bool GetNewHomeEventFlag(int eventId) { return !Seen(NEW_HOME_EVENT).Contains(eventId); }
	public void MarkNewHomeEventFlags(int[] eventIds) { Mark(NEW_HOME_EVENT, eventIds); }
	public bool GetNewHomeGachaFlag(int id) { return !Seen(NEW_HOME_GACHA).Contains(id); }
	public void MarkNewHomeGachaFlags(int[] ids) { Mark(NEW_HOME_GACHA, ids); }
	public bool GetNewHomeCampainFlag(int id) { return !Seen(NEW_HOME_CAMPAIN).Contains(id); }
	public void MarkNewHomeCampainFlags(int[] ids) { Mark(NEW_HOME_CAMPAIN, ids); }
	public bool GetNewHomePvpFlag(int id) { return !Seen(NEW_HOME_PVP).Contains(id); }
	public void MarkNewHomePvpFlags(int[] ids) { Mark(NEW_HOME_PVP, ids); }

	/// <summary>
	/// Forgets the seen marks of events that are no longer listed, so the saved sets stay small.
	/// </summary>
	public void UpdateNewEventFlags()
	{
		// Only these two sets are pruned, both against the event list's ids; the gacha, campaign
		// and pvp sets are not touched here.
		var eventIds = new HashSet<int>(GetEventBannerSortedList().Select(b => b.GetEventId()));
		SaveSeen(NEW_EVENT, Seen(NEW_EVENT).Where(eventIds.Contains));
		SaveSeen(NEW_HOME_EVENT, Seen(NEW_HOME_EVENT).Where(eventIds.Contains));
	}
	#endregion
}
