/*
 * Holds static menu navigation state. A fixed table maps each scene to the scene that follows it,
 * and four page-name fields track the previous page, the current page, the pending page and the
 * last footer tab visited. Callers set NextPageName and then call ChangeNextPage, which shifts the
 * fields along.
 */
using UnityEngine;
using Torravan;



public static class MenuFlow
{
	public static PageName PrevPageName = PageName.Invalid;
	public static PageName NowPageName = PageName.HomeTop;
	public static PageName NextPageName = PageName.HomeTop;
	public static PageName FooterPageName = PageName.Invalid;


	
	private class SceneFlow
	{
		public SceneManager.SceneName now;
		public SceneManager.SceneName next;

		public SceneFlow( SceneManager.SceneName _now, SceneManager.SceneName _next )
		{
			this.now = _now;
			this.next = _next;
		}
	}
	/// <summary>
	/// Searched linearly by SearchSecneFlow, and only the first entry whose now matches is used, so
	/// a later entry with the same now would never be reached.
	/// </summary>
	private static SceneFlow[] sceneFlowTbl = new SceneFlow[]
	{
		new SceneFlow( SceneManager.SceneName.Licenses, SceneManager.SceneName.Title ),
		new SceneFlow( SceneManager.SceneName.Title, SceneManager.SceneName.Download ),
		new SceneFlow( SceneManager.SceneName.Download, SceneManager.SceneName.Home ),

		new SceneFlow( SceneManager.SceneName.Information, SceneManager.SceneName.Home ),
	};

	public class PageTree
	{
		public PageName myName;
		public PageName prevName;

		public PageTree( PageName _myName )
		{
			this.myName = _myName;
		}
	}

	public enum PageName
	{
		Invalid = 0,
		Back,


		// 階層最上部は一番ページ番号が若い
		// 最上部とはFooterのタブの事を示す
		HomeTop,
		MatchTop,
		MatchQuest,
		MatchUltimateCup,
		MatchPvP,
		MatchLocalTournament,
		MatchTeamSetup,
		MatchPlayerRental,
		MatchScene,
		MatchReplay,
		MatchQuestLeague,
		MatchExhibition,
		MatchQuestLeagueSetting,
		MatchExhibitionSetting,

		TeamTop,
		TeamFormation,
		TeamDeck,

		PlayerList,
		PlayerTraining,
		PlayerClassChange,
		PlayerEvolution,
		PlayerAwake,
		PlayerRebirth,
		PlayerTransfers,
		PlayerSkill,
		PlayerChallenge,
		PlayerDetail,

		AbilityCard,
		AbilityCardSetting,

		ShopTop,
		ShopSoccerCoin,
		ShopAbilityCard,
		ShopHealing,
		ShopPlayerExtension,
		ShopItem,
		ShopToto,
		ShopPointExchange,

		EventTop,
		EventMatch,
		EventOther,
		EventRewardList,

		PresentTop,
		PresentBox,
		PresentLoginBonus,

		OtherTop,
		OtherAchievement,
		OtherClubGrade,	// ※ 削除
		OtherPoints,	// ※ 削除
		OtherClubHistory,
		OtherClubTotalResult,
		OtherClubMedal,
		OtherReplay,
		OtherItemList,
		OtherFriendList,
		OtherFriendGreeting,
		OtherFriendSearch,
		OtherCommunity,
		OtherHelp,
		OtherOption,
		OtherUserSupport,
		OtherUserInfo,
		OtherLegalInfo,


		KadaiHeadCoach,



	}

	private static SceneFlow SearchSecneFlow( SceneManager.SceneName nowScene )
	{
		for( int i=0; i<sceneFlowTbl.Length; i++ )
		{
			if( sceneFlowTbl[i].now == nowScene )
			{
				return sceneFlowTbl[i];
			}
		}

		return null;
	}

	/// <summary>
	/// 引数のシーンから次に飛ぶシーンを取得する便利メソッド
	/// </summary>
	public static SceneManager.SceneName GetNextScene( SceneManager.SceneName nowScene )
	{
		// For example, Title yields Download. A scene with no entry as now, such as Home, yields
		// SceneName.Invalid.
		var flow = MenuFlow.SearchSecneFlow( nowScene );
		if( flow == null )
		{
			return SceneManager.SceneName.Invalid;
		}
		return flow.next;
	}


	public static void ChangeNextPage()
	{
		// Order matters: Now is saved to Prev before Next overwrites it. Next is reset to Invalid,
		// so calling this twice without setting NextPageName makes Invalid the current page.
		MenuFlow.PrevPageName = MenuFlow.NowPageName;
		MenuFlow.NowPageName = MenuFlow.NextPageName;
		MenuFlow.NextPageName = PageName.Invalid;
	
		// FooterPageName changes only when the new page is a footer tab; moving from ShopTop to
		// ShopItem keeps ShopTop as the footer page.
		if( MenuFlow.IsFooterPage( MenuFlow.NowPageName ) )
		{
			MenuFlow.FooterPageName = MenuFlow.NowPageName;
			Debug.Log( "ChangeNextPage:" + MenuFlow.FooterPageName );
		}
	}

	public static bool IsFooterPage( PageName name )
	{
		// Only these six pages count as footer tabs, and the array is rebuilt on every call.
		var Footers = new PageName[]{
			PageName.HomeTop,
			PageName.MatchTop,
			PageName.ShopTop,
			PageName.EventTop,
			PageName.PresentTop,
			PageName.OtherTop,
		};
		for( int i=0; i<Footers.Length; i++ )
		{
			if( Footers[i] == name )
			{
				return true;
			}
		}
		return false;
	}

}
