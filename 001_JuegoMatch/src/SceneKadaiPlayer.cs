/*
 * Lists the kadai slots of the players in a filter group, with filter, sort and direction
 * controls. SortPlayers handles the first load and every filter change: it fetches the group's
 * players, builds their slot records, orders them by a property list chosen from the sort index,
 * and passes the result to PopulateList, which rebuilds the scroll view. Tapping a row stores its
 * slot record in KadaiProxy.ActivePlayerKadaiSlots and opens the detail scene. The static
 * lastScrollIndex and startScrollPosition outlive the scene instance, so the list can reopen at
 * the same position when the user comes back from the detail scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

using FOX3api;

using Menu;

public class SceneKadaiPlayer : SceneTop<SceneKadaiPlayer> {

	#region private

	GameObject 	ui;

	/// <summary>
	/// The list the scroll view was last built from. OnLoadItem and OnTapItem index into it by row
	/// number, so it must always match the current view.
	/// </summary>
	List<KadaiProxy.PlayerKadaiSlots> currentPlayerKadais;

	WidgetCommonFilter widgetCommonFilter;

	string filterString;
	GameObject listParent;
	WidgetCommonScrollView widgetCommonScrollView;
	/// <summary>
	/// Static so the tapped row survives the round trip to KadaiPlayerDetail and back.
	/// </summary>
	private static int lastScrollIndex = 0;
	private static Vector3 startScrollPosition;


	#endregion

	protected override void InitScene() {

		ui = SceneManager.instance.GetNowSceneUI();

		Header.MenuHeader.ShowInGameObject( ui, false );

		Menu.MenuBG.instance.ShowBackground( "Init/SingleFiles/BG/BG_Common03.png" );

		WidgetCommonFooter.Options footerOptions = new WidgetCommonFooter.Options();
		footerOptions.backButtonPressed = OnBackButtonPressed;
		footerOptions.backType = WidgetCommonFooter.BackType.Big;
		WidgetCommonFooter.Create( ui, footerOptions );

		WidgetCommonTitleBar.Create( ui, "Icons_Kadai", LocalizationProxy.instance.GetKey("KadaiPlayer.BannerTitle") );

		listParent = ui.transform.FindChild("KadaiPanel").gameObject;

		InitFilter();

		// The first load uses filter group 0 and sort index 0 (inventoryId), ascending.
		SortPlayers( DefaultButtonInfo() );
	}

	void PopulateList( List<KadaiProxy.PlayerKadaiSlots> playerKadais ) {

		// Stored before the empty check, so an empty result still replaces the previous list.
		currentPlayerKadais = playerKadais;

		foreach (Transform child in listParent.transform) {
			GameObject.Destroy(child.gameObject);
		}

		bool noKadais = playerKadais == null || playerKadais.Count == 0;
		ui.transform.FindChild("NoKadais").gameObject.SetActive(noKadais);
		if ( noKadais )	return;

		// The saved index is kept only when returning from the detail scene and is then clamped.
		// For example, index 7 with only 5 rows resets to 0.
		if(SceneManager.instance.GetPrevSceneName() != SceneManager.SceneName.KadaiPlayerDetail) {
			lastScrollIndex= 0;
		} else {
			if ( lastScrollIndex >= playerKadais.Count ) {
				lastScrollIndex = 0;
			}

			if ( lastScrollIndex < 0 ) {
				lastScrollIndex = 0;
			}
		}

		WidgetCommonScrollView.Options scrollOptions = new WidgetCommonScrollView.Options();
		scrollOptions.NumItems = playerKadais.Count;
		scrollOptions.OnLoadItem = OnLoadItem;
		scrollOptions.viewArea = 2000.0f;
		widgetCommonScrollView = WidgetCommonScrollView.Create(
			listParent.GetComponent<WidgetCommonScrollViewHelper>(),
			scrollOptions
		);

		// The saved scroll position is restored only for a nonzero index; index 0 leaves the view
		// at its starting position.
		if ( lastScrollIndex > 0 ) {
			widgetCommonScrollView.GetInfinitScrollView().SetCurrentScrollPosition ( startScrollPosition );
		}
	}

	void InitFilter() {
		WidgetCommonFilter.Options filterOptions = new WidgetCommonFilter.Options();
		filterOptions.filterButtonPressed = OnFilterButtonPressed;
		filterOptions.ascendantButtonPressed = OnAscendantButtonPressed;
		filterOptions.sortButtonPressed = OnSortButtonPressed;
		filterOptions.sortProperties = WidgetCommonFilter.playerPropertiesKeys;

		widgetCommonFilter = WidgetCommonFilter.Create( SceneManager.instance.GetNowSceneUI(),  filterOptions );
		widgetCommonFilter.InitPlayerFilterButtons(false);

	}

	void OnBackButtonPressed(object param) {

		isFinish = true;

		nextSceneName = SceneManager.instance.PeekLastScene();
	}

	void OnLoadItem( GameObject parent, int itemNumber ) {
		GameObject child_prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneKadaiHeadCoach/WidgetKadaiStatusPlayer.prefab");

		GameObject item_obj = NGUITools.AddChild(parent, child_prefab);
		InfiniteItemData data = item_obj.AddComponent<InfiniteItemData>();
		data.index = itemNumber;

		// There is one row per slot record, so itemNumber indexes currentPlayerKadais directly.
		KadaiProxy.PlayerKadaiSlots playerKadaisForSlots = currentPlayerKadais[itemNumber];

		WidgetKadaiStatusPlayer widgetKadaiStatus = item_obj.GetComponent<WidgetKadaiStatusPlayer>();
		if ( widgetKadaiStatus == null ) {
			widgetKadaiStatus = item_obj.AddComponent<WidgetKadaiStatusPlayer>();
		}

		WidgetKadaiStatusPlayer.Options options = new WidgetKadaiStatusPlayer.Options();

		options.playerKadaisBySlotId = playerKadaisForSlots;
		widgetKadaiStatus.Init(options);

		// The row object itself is the click parameter, so OnClickKadaiPlayer can read the
		// InfiniteItemData index attached above.
		SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(
		    item_obj, OnClickKadaiPlayer, item_obj
		);
	}

	void OnClickKadaiPlayer(object param) {
		GameObject obj = (GameObject)param;
		InfiniteItemData data = obj.GetComponent<InfiniteItemData>();

		OnTapItem(base.gameObject, data.index);
	}

	void OnTapItem( GameObject go, int itemNumber ) {

		// The detail scene reads this selection when it initialises.
		KadaiProxy.instance.ActivePlayerKadaiSlots = currentPlayerKadais[itemNumber];

		isFinish = true;

		nextSceneName = SceneManager.SceneName.KadaiPlayerDetail;
		lastScrollIndex = itemNumber;
		// Saved so that PopulateList can restore this scroll position when the user returns from
		// the detail scene.
		startScrollPosition = widgetCommonScrollView.GetInfinitScrollView ().GetCurrentScrollPosition ();
	}

	/// <summary>
	/// The filter, direction and sort handlers all rebuild the whole list from the full button
	/// state.
	/// </summary>
	void OnFilterButtonPressed( WidgetCommonFilter.ButtonInfo buttonInfo) {

		SortPlayers(buttonInfo);
	}

	void OnAscendantButtonPressed( WidgetCommonFilter.ButtonInfo buttonInfo) {
		SortPlayers(buttonInfo);
	}

	void OnSortButtonPressed( WidgetCommonFilter.ButtonInfo buttonInfo) {
		SortPlayers(buttonInfo);
	}

	WidgetCommonFilter.ButtonInfo DefaultButtonInfo() {
		WidgetCommonFilter.ButtonInfo buttonInfo = new WidgetCommonFilter.ButtonInfo();
		buttonInfo.filterIndex = 0;
		buttonInfo.sortIndex = 0;
		buttonInfo.ascendant = true;
		return buttonInfo;
	}

	void SortPlayers( WidgetCommonFilter.ButtonInfo buttonInfo ) {

		Player[] playersToDisplay = PlayerProxy.instance.GetLocalPlayersWithGroupId( buttonInfo.filterIndex );

		List<KadaiProxy.PlayerKadaiSlots> playerKadais = KadaiProxy.instance.GetAllPlayerKadaiSlots(playersToDisplay);

		string[] sortProperties = new string[] { "inventoryId" };
		// Every sort except index 0 adds fifaId after its main key, so ties are ordered by fifaId.
		// Index 5 also adds numActiveSlots as a third key.
		switch (buttonInfo.sortIndex) {
			case 0:
				sortProperties = new string[] { "inventoryId" };
			break;
			case 1:
				sortProperties = new string[] { "inDeck", "fifaId" };
			break;
			case 2:
				sortProperties = new string[] { "potentialRating", "fifaId" };
			break;
			case 3:
				sortProperties = new string[] { "stars", "fifaId" };
			break;
			case 4:
				sortProperties = new string[] { "level", "fifaId" };
			break;
			case 5:
				sortProperties = new string[] { "numKadaiSlot", "fifaId", "numActiveSlots" };
			break;
			case 6:
				sortProperties = new string[] { "limitbreaks", "fifaId" };
			break;
			case 7:
				sortProperties = new string[] { "DRIBBLE", "fifaId" };
			break;
			case 8:
				sortProperties = new string[] { "PASS", "fifaId" };
			break;
			case 9:
				sortProperties = new string[] { "SHOOT", "fifaId" };
			break;
			case 10:
				sortProperties = new string[] { "DEFENSE", "fifaId" };
			break;
			case 11:
				sortProperties = new string[] { "PHYSICAL", "fifaId" };
			break;
			default:
				// An unknown index raises an assertion and falls back to inventoryId.
				DebugUtils.Assert( false, "unsupported sort index " + buttonInfo.sortIndex, DebugUtils.Hockey.SEND_ALWAYS );
				sortProperties = new string[] { "inventoryId" };
				break;
		}

		// The ascendant flag sets the direction applied to the property list.
		List<KadaiProxy.PlayerKadaiSlots> sortedPlayers = SortFilterHelper.SortListWithMultipleProperties<KadaiProxy.PlayerKadaiSlots>( playerKadais, sortProperties, buttonInfo.ascendant );

		// update display list
		PopulateList(sortedPlayers);
	}

	// 毎フレーム後に呼ばれます;
	protected override bool UpdateScene()
	{
		return isFinish;
	}

	// シーン終了時に呼ばれます;
	protected override void FinishScene()
	{
		SceneManager.instance.ChangeScene( nextSceneName, true );
	}

}
