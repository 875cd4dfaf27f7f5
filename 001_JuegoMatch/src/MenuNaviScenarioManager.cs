/*
 * Picks and rotates navigation messages for a screen. Create initialises the component found on
 * the given object. One of the CreateNaviList methods then builds the current list from NaviProxy,
 * and GetCurrentNavi hands out its entries in turn. Display counts sit in static dictionaries
 * shared by every instance, so a message's count keeps growing across lists and screens.
 * ReadAfterProcess adds to that count only after an entry has stayed current long enough, and
 * UpdateDispCount uses the totals to drop messages that reached their maximum and to lower the
 * priority of ones already seen. An optional history keeps recently read high-priority entries.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;
using FOX3api;

public class MenuNaviScenarioManager : MonoBehaviour
{
		private const int NORMAL_PRIORITY = 0;

		/// <summary>
		/// Minimum time, in HttpSendRequest.GetCurrentTime units, that an entry must stay current
		/// before it counts as read.
		/// </summary>
		private const int READ_TIME_MS = 500;

		/// <summary>
		/// Cap on the number of history entries kept by ReadAfterProcess.
		/// </summary>
		private const int HISTORY_NUM = 4;
	

		private List<NaviProxy.Info> currentList;

		/// <summary>
		/// How many times each message id has been counted as read, kept for the life of the
		/// process and shared by all instances.
		/// </summary>
		private static Dictionary<int,int> dispCount;

		/// <summary>
		/// Ids already counted during the current list, so a single list counts an id at most once.
		/// It is cleared whenever a list is built.
		/// </summary>
		private static Dictionary<int,bool> currentDispCount;

		private List<NaviProxy.Info> history;

		private int currentIndex;

		private NaviProxy.Info currentInfo;

		private long displayTime;

		private bool isUseHistory;

		/// <summary>
		/// The component must already be on go. Init must run before any list is built, because the
		/// list builders clear currentDispCount.
		/// </summary>
		public static MenuNaviScenarioManager Create (GameObject go)
		{
				MenuNaviScenarioManager comp;

				comp = go.GetComponent<MenuNaviScenarioManager> ();
				comp.Init ();
		
				return comp;
		}

		/// <summary>
		/// Freeing the previous list first lets its last shown entry be counted before the state is
		/// reset. History pruning runs last, because UpdateHistory compares against the new list.
		/// </summary>
		public void CreateNaviList (ConfigScreenType screen, bool isUseHistory = false)
		{
				if (null != currentList) {
						FreeNaviList ();
				}

				this.isUseHistory = isUseHistory;

				List<NaviProxy.Info> infoList = new List<NaviProxy.Info> ();
				infoList = SingletonMono<NaviProxy>.instance.CreateNextList (screen, infoList);
				infoList = UpdateDispCount (infoList);
				currentList = SortList (infoList);
				currentIndex = 0;
				currentInfo = null;
				currentDispCount.Clear ();

				if (isUseHistory) {
						UpdateHistory (screen);
				}
		}

		/// <summary>
		/// This list skips UpdateDispCount, so maximum-count limits and the priority drop do not
		/// apply. It also never feeds the history.
		/// </summary>
		public void CreateNaviListByConditionKey (string conditionKey)
		{
				if (null != currentList) {
						FreeNaviList ();
				}

				isUseHistory = false;

				currentList = SortList (SingletonMono<NaviProxy>.instance.GetInfoListByConditionKey (conditionKey));

				currentIndex = 0;
				currentInfo = null;
				currentDispCount.Clear ();
		}

		public int GetCurrentNaviCount ()
		{
				return currentList.Count;
		}

		/// <summary>
		/// Counts the previously returned entry through ReadAfterProcess before moving on. Without
		/// isRemove the index cycles: with three entries, index 2 returns the third entry and wraps
		/// to 0. With isRemove the entry is taken out, and the index then points at the next entry,
		/// wrapping to 0 past the end. An empty or missing list returns NaviProxy's default info.
		/// </summary>
		public NaviProxy.Info GetCurrentNavi (bool isRemove = false)
		{
				if (null == currentList || 0 == currentList.Count) {
						return SingletonMono<NaviProxy>.instance.defaultInfo;
				}

				ReadAfterProcess ();
		
				if (isRemove) {
						currentInfo = currentList [currentIndex];
						currentList.RemoveAt (currentIndex);
						if (currentIndex >= currentList.Count) {
								currentIndex = 0;
						}
				} else {
						currentInfo = currentList [currentIndex];
						currentIndex = (currentIndex + 1) % currentList.Count;
				}
				displayTime = HttpSendRequest.GetCurrentTime ();
		
				SingletonMono<NaviProxy>.instance.OnShownMessage (currentInfo.id);
		
				return currentInfo;
		}

		public void FreeNaviList ()
		{
				ReadAfterProcess ();
				currentList = null;
				currentIndex = 0;
				currentInfo = null;
		}

		public List<NaviProxy.Info> GetHistory ()
		{
				return history;
		}

		/// <summary>
		/// dispCount and currentDispCount are created together, once, by the first instance that
		/// initialises; later instances reuse them.
		/// </summary>
		private void Init ()
		{
				currentList = new List<NaviProxy.Info> ();

				if (null == dispCount) {
						dispCount = new Dictionary<int, int> ();
						currentDispCount = new Dictionary<int, bool> ();
				}
				history = new List<NaviProxy.Info> ();
		}

		/// <summary>
		/// Only ids counted before are checked. For example, a message with maxDispCount 3 that has
		/// been read 3 times is removed. One read once stays, but its priority is set to
		/// NORMAL_PRIORITY on the shared Info object. A maxDispCount of 0 or less means no limit.
		/// </summary>
		private List<NaviProxy.Info> UpdateDispCount (List<NaviProxy.Info> list)
		{
				Dictionary<int,int>.KeyCollection keys = dispCount.Keys;
				foreach (int id in keys) {
						int index = list.FindIndex (delegate(NaviProxy.Info item) {
								return (item.id == id);
						});

						if (index >= 0) {
								NaviProxy.Info data = list [index];
								if (data.maxDispCount >0) {
										if (data.maxDispCount <= dispCount [id]) {
												list.RemoveAt (index);
												continue;
										}
								}
								data.priority = NORMAL_PRIORITY;
						}
				}

				return list;
		}

		/// <summary>
		/// Sorts by descending priority, then shuffles each run of equal priority by inserting each
		/// item at a random index. Random.value can be 1, which gives index work.Count, still a
		/// valid insert position. Priorities 5, 5, 0 come out as the two 5s in random order, then
		/// the 0. The input list is left empty.
		/// </summary>
		private List<NaviProxy.Info> SortList (List<NaviProxy.Info> list)
		{
				List<NaviProxy.Info> result = new List<NaviProxy.Info> ();
				List<NaviProxy.Info> work = new List<NaviProxy.Info> ();
		
				list.Sort ((NaviProxy.Info a, NaviProxy.Info b) => {
						return			b.priority - a.priority;
				});
		
				while (list.Count > 0) {
						int basePriority = list [0].priority;
						work.Clear ();
						while (list.Count > 0) {
								if (list [0].priority == basePriority) {
										work.Insert ((int)(Random.value * work.Count), list [0]);
										list.RemoveAt (0);
								} else {
										break;
								}
						}
						result.AddRange (work);
				}

				return result;
		}

		/// <summary>
		/// Counts the current entry as read only once it has been current for READ_TIME_MS and has
		/// not yet been counted in this list. With history on, a positive-priority entry moves to
		/// the end of the history. The history is then cut back to HISTORY_NUM by removing entries
		/// from that index onward, so with four already held, the entry just appended is the one
		/// removed.
		/// </summary>
		private void ReadAfterProcess ()
		{
				if (null == currentInfo) {
						return;
				}

				if (displayTime + READ_TIME_MS > HttpSendRequest.GetCurrentTime ()) {
						return;
				}

				if (currentDispCount.ContainsKey (currentInfo.id)) {
						return;
				}

				currentDispCount.Add (currentInfo.id, true);

				if (dispCount.ContainsKey (currentInfo.id)) {
						dispCount [currentInfo.id]++;
				} else {
						dispCount.Add (currentInfo.id, 1);
				}

				if (isUseHistory) {
						if (0 < currentInfo.priority) {

								int index = history.FindIndex (delegate(NaviProxy.Info item) {
										return item.id == currentInfo.id;
								});

								if (0 <= index) {
										history.RemoveAt (index);
								}
								history.Add (currentInfo);

								int addnum = history.Count - HISTORY_NUM;
								if (0 < addnum) {
										history.RemoveRange (HISTORY_NUM, addnum);
								}
						}	
				}
		}

		/// <summary>
		/// Removes this screen's history entries whose id is missing from the new list. The index
		/// advances only when nothing was removed, so the entry that shifts into place is examined
		/// too.
		/// </summary>
		private void UpdateHistory (ConfigScreenType screen)
		{
				for (int i = 0; i < history.Count;) {
						if (history [i].screen != screen) {
								i++;
								continue;
						}
						int id = history [i].id;
						int n = currentList.FindIndex (delegate(NaviProxy.Info item) {
								return item.id == id;
						});
			
						if (n < 0) {
								history.RemoveAt (i);
						} else {
								i++;
						}
				}
		}

		/// <summary>
		/// Keeps the order of the given ids and skips ids that NaviProxy does not return.
		/// Display-count filtering applies, but no sorting does.
		/// </summary>
		public void CreateNaviListByID (int[] id)
		{
				if (null != currentList) {
						FreeNaviList ();
				}

				isUseHistory = false;

				List<NaviProxy.Info> infoList = new List<NaviProxy.Info> ();

				for (int i = 0; i < id.Length; i++) {
						NaviProxy.Info data = SingletonMono<NaviProxy>.instance.GetInfoByID (id [i]);
						if (null != data) {
								infoList.Add (data);
						}
				}
				currentList = UpdateDispCount (infoList);

				currentIndex = 0;
				currentInfo = null;
				currentDispCount.Clear ();
		}

		/// <summary>
		/// Freeing on destroy lets the last shown entry be counted.
		/// </summary>
		void OnDestroy ()
		{
				FreeNaviList ();
		}
}
