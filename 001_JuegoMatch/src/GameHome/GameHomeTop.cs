/*
 * Drives the home screen's paged menus. Prepare collects the page menus found among the children,
 * Init creates the fixed footer and shows the page stored in SceneHome.nowPage, and every later
 * page change, from a footer tap or from MoveToMenuPage, ends in SetMenuPage. The other methods
 * fan one call out to every collected menu, or hand out widgets for the tutorial to point at.
 * Prepare has to run before Init, or no menu would be shown or hidden.
 */
using System.Collections.Generic;
using Menu;
using UnityEngine;

namespace GameHome
{
	/// <summary>
	/// The home screen: its menu pages (shop, match, home, team, players) under one object, the
	/// fixed footer that switches between them and the widgets the tutorial points at.
	/// </summary>
	public class GameHomeTop : GameMenuBase
	{
		/// <summary>
		/// Display data for one footer entry, built by GetPageInfo.
		/// </summary>
		public class PageInfo
		{
			public Page page;
			public int dispIndex;
			public string iconSpriteName;
			public string localizationKey;
		}

		/// <summary>
		/// Every field comes from the enum value. For Page.Shop this gives dispIndex as the enum's
		/// integer, icon "Icon_Footer_Shop" and key "Home.Footer.Shop".
		/// </summary>
		public static PageInfo GetPageInfo(Page page)
		{
			var info = new PageInfo();
			info.page = page;
			info.dispIndex = (int)page;
			info.iconSpriteName = "Icon_Footer_" + page;
			info.localizationKey = "Home.Footer." + page;
			return info;
		}

		public WidgetHomeFixedFooter widgetHomeFixedFooter;
		[SerializeField] private UIWidget teamButton;
		[SerializeField] private UIWidget matchButton;
		[SerializeField] private UIWidget trainingButton;
		[SerializeField] private UIWidget gachaButton;
		[SerializeField] private UIWidget menuHeader;

		/// <summary>
		/// One menu per page, filled by Prepare; only the pages whose menu was found have an entry.
		/// </summary>
		private Dictionary<Page, GameMenuBase> menus = new Dictionary<Page, GameMenuBase>();

		/// <summary>
		/// Finds the page menus among the children.
		/// </summary>
		public void Prepare()
		{
			menus.Clear();
			AddMenu<ShopMenu>(Page.Shop);
			AddMenu<MatchMenu>(Page.Match);
			AddMenu<HomeMenu>(Page.Home);
			AddMenu<TeamMenu>(Page.Team);
			AddMenu<PlayerList>(Page.Player);
		}

		/// <summary>
		/// GetComponentInChildren with true also finds inactive children, so hidden pages are
		/// collected; a page without a menu is left out of the map.
		/// </summary>
		private void AddMenu<T>(Page page) where T : GameMenuBase
		{
			T menu = GetComponentInChildren<T>(true);
			if (menu != null)
			{
				menus[page] = menu;
			}
		}

		/// <summary>
		/// The footer is given SetMenuPage as its change callback, so a footer tap switches pages
		/// through the same path as this first call.
		/// </summary>
		public void Init()
		{
			var options = new WidgetHomeFixedFooter.Options();
			options.callbackChange = SetMenuPage;
			options.startPage = SceneHome.nowPage;
			widgetHomeFixedFooter = WidgetHomeFixedFooter.Create(gameObject, options);
			SetMenuPage(SceneHome.nowPage);
		}

		public void ReInit()
		{
			foreach (GameMenuBase menu in menus.Values)
			{
				menu.ReInitMenu();
			}
		}

		public override void Setup()
		{
			foreach (GameMenuBase menu in menus.Values)
			{
				menu.Setup();
			}
		}

		public void EventsReady()
		{
			foreach (GameMenuBase menu in menus.Values)
			{
				menu.BuildHomeBanners();
			}
		}

		/// <summary>
		/// Shows SceneHome.nowPage again once the home data has arrived, so the active page can run
		/// PreparePageIn with that data.
		/// </summary>
		public void HomeDataReady()
		{
			SetMenuPage(SceneHome.nowPage);
		}

		/// <summary>
		/// Shows the page's menu and hides the others.
		/// </summary>
		public void SetMenuPage(Page page)
		{
			GameMenuBase shown;
			// If the page's menu refuses in PreparePageIn, both nowPage and the visible page stay
			// as they are. A page with no menu is still taken, and every collected menu is hidden.
			if (menus.TryGetValue(page, out shown) && !shown.PreparePageIn())
			{
				return;
			}
			SceneHome.nowPage = page;
			foreach (KeyValuePair<Page, GameMenuBase> pair in menus)
			{
				pair.Value.gameObject.SetActive(pair.Key == page);
			}
		}

		/// <summary>
		/// Moves as a tap on the page's footer button does.
		/// </summary>
		public void MoveToMenuPage(Page page)
		{
			// Needs Init to have created the footer first.
			widgetHomeFixedFooter.EmulatePushFooter(page);
		}

		public void EnableSwipe()
		{
			widgetHomeFixedFooter.EnableSwipe(true);
		}

		/// <summary>
		/// True when no menu was collected, since the loop then finds nothing to refuse.
		/// </summary>
		public bool IsMenusReady()
		{
			foreach (GameMenuBase menu in menus.Values)
			{
				if (!menu.IsMenuReady()) return false;
			}
			return true;
		}

		public bool IsAllPostLoadReady()
		{
			foreach (GameMenuBase menu in menus.Values)
			{
				if (!menu.IsPostLoadReady()) return false;
			}
			return true;
		}

		public void HomeMenuClearNewsNewButton()
		{
			GameMenuBase menu;
			if (menus.TryGetValue(Page.Home, out menu))
			{
				((HomeMenu)menu).ClearNewsNewButton();
			}
		}

		/// <summary>
		/// Without includeInactive only an active MenuNavi is found, so this returns null when it
		/// sits on a hidden page.
		/// </summary>
		public MenuNavi GetNavi()
		{
			return GetComponentInChildren<MenuNavi>();
		}

		public UIWidget GetTeamFooterButton() { return widgetHomeFixedFooter.TeamFooterButton; }
		public UIWidget GetTeamButton() { return teamButton; }
		public UIWidget GetMatchButton() { return matchButton; }
		public UIWidget GetTrainingButton() { return trainingButton; }
		public UIWidget GetGachaButton() { return gachaButton; }
		public UIWidget GetMenuHeader() { return menuHeader; }
	}
}
