/*
 * Runs the candy rebirth screen, where the player picks a squad member, spends candy items to
 * raise that member's rebirth level, and then distributes the bonus points gained. InitScene
 * builds the UI and registers callbacks, and SetState switches which parts are visible across
 * SELECT, LEVELUP, EDIT and RESULT. The flow goes from a tap in the player list to a settings
 * popup, then a server request through CandyRebirthProxy. CandyRebirthResponseCallback then starts
 * the level-up animation, whose click returns to EDIT. Confirming in EDIT sends the distribution
 * request, whose response plays the bonus animation before going back to SELECT. The player being
 * worked on is carried between these steps by PlayerListWindow.lastTouchedItem rather than by a
 * field.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Torravan;
using FOX3api;
using Menu;
using Header;

public class ScenePlayerCandyRebirth : Torravan.SceneTop<ScenePlayerCandyRebirth>
{
	/// <summary>
	/// Scene UI root returned by the scene manager; every other widget here is found or created
	/// under it.
	/// </summary>
	private GameObject mainUI = null;
	private MenuHeader header = null;
	private WidgetCommonTitleBar titleBar = null;
	private PlayerListWindow playerListWindow = null;
	private WidgetPlayerCandyRebirthEdit editMenu = null;
	private CandyRebirthLevelUpAnimation levelupAnimation = null;
	private CandyRebirthBonusAnimation bonusAnimation = null;
	private WidgetCommonFooter footer = null;
	private GameObject candyCountRoot = null;
	/// <summary>
	/// One count widget per candy type, created on the first UpdateCandyItemCount pass and only
	/// updated after that.
	/// </summary>
	private Dictionary<ItemProxy.CandyItemTitleId, WidgetCommonItem> widgetCommonItems = null;

	// 画面状態遷移の定義
	private enum State
	{
		SELECT,
		LEVELUP,
		EDIT,
		RESULT
	}

	private State currentState = State.SELECT;
	/// <summary>
	/// Set in InitScene so the first UpdateScene call builds the right-hand menu once.
	/// </summary>
	private bool isFirstFrame = false;

	protected override void InitScene()
	{
		mainUI = SceneManager.instance.GetNowSceneUI();

		// 最初の更新処理でNavi表示処理を行う
		isFirstFrame = true;

		if (widgetCommonItems == null) {
			widgetCommonItems = new Dictionary<ItemProxy.CandyItemTitleId, WidgetCommonItem>();
		}

		// プレイヤーリストが表示されるように必要な情報をセットする
		PlayerListWindow.SetPlayersOnList(GetPLayersForCandyRebirth(), false);

		// PlayerListWindow表示までは時間がかかるので、ローカル変数に代入の結果、nullが出続ける
		// そのため、Playerのリストを見る人が使うinstanceの取得方法でListを取得できるようにする
		playerListWindow = PlayerListWindow.instance;

		// 共通タイトルバー表示
		this.titleBar = WidgetCommonTitleBar.Create(mainUI, 
			"Icons_CandyRebirth",
			LocalizationProxy.instance.GetKey("CandyRebirth.Title"));

		this.editMenu = mainUI.transform.FindChild("WidgetPlayerCandyRebirthEdit").
			GetComponent<WidgetPlayerCandyRebirthEdit>();
		// Lets the edit widget enable or disable the footer's confirm button as the distribution
		// changes.
		this.editMenu.OnChangeButtonState = OnChangeButtonState;
		this.levelupAnimation = mainUI.transform.FindChild("CandyRebirthAnime").GetComponent<CandyRebirthLevelUpAnimation>();
		this.bonusAnimation = mainUI.transform.FindChild("CandyRebirthBonus").GetComponent<CandyRebirthBonusAnimation>();

		candyCountRoot = mainUI.transform.FindChild("InfoPanel_CandyRebirth").gameObject;

		// 背景表示
		var menuBG = MenuBG.instance;
		menuBG.ShowBackground("Assets/AssetBundles/Init/SingleFiles/BG/BG_Common03.png", true);
	
		// ヘッダ表示
		header = MenuHeader.ShowInGameObject(mainUI);

		// プレイヤーリストウィンドウの初期化
		playerListWindow.tapMode = PlayerListWindow.TapMode.SINGLE_TAP;
		
		// フッターを表示
		WidgetCommonFooter.Options options = new WidgetCommonFooter.Options ();
		options.backButtonPressed = this.OnBackButtonPressed;
		options.middleButtonPressed = this.OnMiddleButtonPressed;
		options.middleButtonLabel = LocalizationProxy.instance.GetKey ("CandyRebirth.Reset");
		options.nextButtonPressed = this.OnNextButtonPressed;
		options.nextButtonLabel = LocalizationProxy.instance.GetKey ("CandyRebirth.Distribution");
		options.backType = WidgetCommonFooter.BackType.Normal;
		footer = WidgetCommonFooter.Create (mainUI, options);


		// プレイヤーアイテムリストのアイコン表示情報を初期化する
		PlayerItemSpecialIconSetup specialIconSetup = new PlayerItemSpecialIconSetup ();
		specialIconSetup.isNew = true;
		specialIconSetup.isStatusInTeam = true;
		specialIconSetup.isCandyRebirthInsufficientPoint = true; // あめ転生ができない場合でも表示する
		specialIconSetup.isCandyRebirthDistributed = true; // 配分ポイントを転生あめで支払った場合、表示する
		specialIconSetup.boostStatus = PlayerItemEnums.BoostStatus.ENABLED;
		// アイコン分岐の実行
		playerListWindow.InitVisuals(SceneManager.instance.GetNowSceneName());

		// 選手タップ時のアクションを定義する
		playerListWindow.showAsPopPup = true; // ポップアップ表示を行う
		playerListWindow.IconSetup = specialIconSetup;
		playerListWindow.tapActionCallback = this.PlayerTapAction;

		// あめ残数を表示する
		ShowCandyItemCount(true);
		// On this first call the dictionary is empty, so this creates the count widgets rather
		// than updating them.
		UpdateCandyItemCount();

		// プレイヤーリストに配分対象であるプレイヤーがいない場合、非活性表示する
		RefreshDisabledPlayers();

		// 情報ボタンの表示を行う
		if (HomeProxy.instance.InfoURLExists (HomeProxy.INFO_TYPE.CANDY_REBIRTH)) {
			PlayerListWindow.instance.SetInfoButton();
		}

		// 転生あめの使用サーバー通信後コールバック登録
		CandyRebirthProxy.instance.AddCandyRebirthCallback(CandyRebirthResponseCallback);

		// Starting in SELECT hides the footer's middle and next buttons, which only EDIT uses.
		SetState(State.SELECT);
	}

	protected override bool UpdateScene()
	{
		// The flag is cleared before building the navi, so the navi is created once per scene
		// start.
		if (isFirstFrame) {
			isFirstFrame = false;
            
			// 右メニュー表示
			MenuNavi.CreateStandard(SceneManager.instance.GetNowSceneUI().gameObject, ConfigScreenType.ML06);
		}

		CheckPlayerListUnload();

		// Becomes true only when the back button is pressed in SELECT; FinishScene then moves to
		// nextSceneName.
		return isFinish;
	}

	// 画面状態の切り替え
	private void SetState(State state)
	{
		// Each case sets the visibility of every part, so the screen never depends on which state
		// came before.
		currentState = state;

		switch (currentState) {
		case State.SELECT:
			header.gameObject.SetActive(true);
			titleBar.gameObject.SetActive(true);
			candyCountRoot.gameObject.SetActive(true);
			playerListWindow.gameObject.SetActive(true);
			editMenu.gameObject.SetActive(false);
			levelupAnimation.gameObject.SetActive(false);
			bonusAnimation.gameObject.SetActive(false);
			footer.gameObject.SetActive(true);
			// Reset and confirm belong only to point distribution, so they are hidden while
			// choosing a player.
			footer.MiddleButton.SetActive(false);
			footer.NextButton.SetActive(false);
			break;
		case State.LEVELUP:
			header.gameObject.SetActive(false);
			titleBar.gameObject.SetActive(false);
			candyCountRoot.gameObject.SetActive(false);
			playerListWindow.gameObject.SetActive(false);
			editMenu.gameObject.SetActive(false);
			// LEVELUP and RESULT hide the header, list and footer so the animation fills the
			// screen; each animation's click callback moves to the next state.
			levelupAnimation.gameObject.SetActive(true);
			levelupAnimation.Start();
			bonusAnimation.gameObject.SetActive(false);
			footer.gameObject.SetActive(false);
			break;
		case State.EDIT:
			header.gameObject.SetActive(true);
			titleBar.gameObject.SetActive(true);
			candyCountRoot.gameObject.SetActive(true);
			playerListWindow.gameObject.SetActive(false);
			editMenu.gameObject.SetActive(true);
			levelupAnimation.gameObject.SetActive(false);
			bonusAnimation.gameObject.SetActive(false);
			footer.gameObject.SetActive(true);
			footer.MiddleButton.SetActive(true);
			footer.NextButton.SetActive(true);
			// Confirm starts disabled on entering EDIT; OnChangeButtonState enables it once the
			// edit widget reports a valid distribution.
			footer.NextButton.GetComponent<Torravan.SimpleSpriteButton>().SetEnable(false, false, false);
			break;
		case State.RESULT:
			header.gameObject.SetActive(false);
			titleBar.gameObject.SetActive(false);
			candyCountRoot.gameObject.SetActive(false);
			playerListWindow.gameObject.SetActive(false);
			editMenu.gameObject.SetActive(false);
			levelupAnimation.gameObject.SetActive(false);
			bonusAnimation.gameObject.SetActive(true);
			bonusAnimation.Start();
			footer.gameObject.SetActive(false);
			break;
		}
	}

	private void CheckPlayerListUnload()
	{
		// After the back button ends the scene, the shared player list window is destroyed along
		// with it.
		if (this.isFinish == true) {
			GameObjectHelper.SafeDestroyComponentObject(playerListWindow);
		}
	}

	protected override bool IsFinishInitScene()
	{
		// Initialization counts as finished only once the player list window reports its items
		// loaded.
		return playerListWindow.isPlayerItemsLoaded;
	}		

	// 配分対象である選手がいない場合、ポップアップを表示しない設定にする
	private void RefreshDisabledPlayers()
	{
		// 非活性表示とする選手リストを初期化する
		HashSet<Player> playerToBeDisabled = new HashSet<Player>();
		playerToBeDisabled.Clear ();

		// プレイヤーリストウィンドウに非活性表示とする選手リストを設定する
		playerToBeDisabled.UnionWith(PlayerProxy.instance.CandyRebirthPlayersToBeDisabled().Values);
		// Players returned by the proxy are greyed out in the list.
		playerListWindow.DisablePlayers(playerToBeDisabled);
	}

	private void PlayerTapAction(PlayerListWindow.TapMode mode)
	{
		Player player = PlayerListWindow.lastTouchedItem;
		// A player who can rebirth gets the settings popup; one who can't but still has unspent
		// bonus points goes straight to EDIT; anyone else gets no response to the tap.
		bool existCanRebirthPlayers = PlayerProxy.instance.CanCandyRebirth (player);
		if (existCanRebirthPlayers) {
			// Widgetの生成、その中には配分ポイントを振る画面に行くためのボタンが存在する
			var config = new WidgetCandyRebirthSetting.Options();
			config.player = player;
			config.buttonPressed = this.PlayerWindowButtonPressed;
			WidgetCandyRebirthSetting.Create(mainUI, config);
		}
		else {
			// 転生できない場合、残りの配分ポイントがあれば配分ポイント設定画面へ遷移する
			if (player.candyBonusPointLeft > 0){
				int inventoryId = player.inventoryId;
				this.editMenu.Init(inventoryId);
				SetState(State.EDIT);
			}
		}
	}

	private void PlayerWindowButtonPressed(WidgetCandyRebirthSetting.ButtonType buttonType, Player player, int targetLv)
	{

		switch (buttonType) {

		case WidgetCandyRebirthSetting.ButtonType.CANDY_REBIRTH:
			// 転生あめを使うためのサーバー通信を開始
			MenuCollisionMask.instance.On ();
			CandyRebirthProxy.instance.ExecuteCandyRebirth (player, targetLv);
			break;

		case WidgetCandyRebirthSetting.ButtonType.EDIT:
			int inventoryId = player.inventoryId;
			this.editMenu.Init(inventoryId);
			SetState(State.EDIT);
			break;

		// The popup closes itself; the screen stays in SELECT.
		case WidgetCandyRebirthSetting.ButtonType.CLOSE:
			// 何も処理はしない
			break;
		}
	}

	// バックボタン
	private void OnBackButtonPressed(object param)
	{
		// widgetの処理が行われていたら、処理をしない
		if (WidgetPlayerListDetail.CurrentWidget != null) {
			return;
		}

		// LEVELUP and RESULT have no case, so back does nothing while an animation plays.
		switch (currentState) {
		case State.SELECT:
			// ホーム画面に戻る
			MenuFlow.NextPageName = MenuFlow.PageName.HomeTop;
			nextSceneName = SceneManager.SceneName.Home;
			SceneManager.instance.RollbackScene(nextSceneName);
			isFinish = true;
			break;

		case State.EDIT:
			// PlayerListWindowを表示するための情報をセットする必要がある
			playerListWindow.RecreatePlayerList(GetPLayersForCandyRebirth(),false);
			UpdateCandyItemCount();
			RefreshDisabledPlayers();

			// 配分ポイント設定画面いたら、プレイヤーリストのParentはSelect前であるため、
			// アクティブが切れるので、またアクティブにしなおす必要がある
			SetState(State.SELECT);
			break;
		}
	}

	// リセットボタン
	private void OnMiddleButtonPressed(object param)
	{
		// 再振り分けの処理は編集画面の時のみ
		if (currentState != State.EDIT) {
			return;
		}

		// ポイントの設定を再度行う
		if (this.editMenu != null) {
			this.editMenu.ResetPoints();
		}
	}

	// 振り分け確定
	private void OnNextButtonPressed(object param)
	{
		// 再振り分けの処理は編集画面の時のみ
		if (currentState != State.EDIT) {
			return;
		}

		// サーバー通信を行う
		Player player = PlayerListWindow.lastTouchedItem;
		
		Dictionary <ConfigPlayerPrimaryParameter, int> distributions = this.editMenu.GetDistributionPoints();
		CandyRebirthProxy.instance.ExecuteCandyBonusDistribution (player, distributions);
		// Input stays blocked until the candy_bonus_distribution response arrives.
		MenuCollisionMask.instance.On ();
	}

	// ボタンの状態を変更する
	private void OnChangeButtonState(bool isActive ){
		// The edit widget can call this before the footer is created in InitScene, so a null
		// footer is ignored.
		if (this.footer == null) {
			return;
		}

		this.footer.NextButton.GetComponent<Torravan.SimpleSpriteButton> ().SetEnable (isActive, false, false);
	}

	// レベルアップの演出が終わったら
	private void OnFinishLevelUpAnimation()
	{
		// Candy counts are refreshed only after the animation, so the old amounts stay on screen
		// while it plays.
		UpdateCandyItemCount ();
		SetState ( State.EDIT );
	}

	// 配分ポイント変更の演出が終わったら
	private void OnFinishBonusAnimation()
	{
		SetState ( State.SELECT );
	}

	private void CandyRebirthResponseCallback(HttpCommand command, object dto)
	{
		// The player is taken from the list's last tap at response time, so it must still be the
		// player the request was sent for.
		int inventoryId = PlayerListWindow.lastTouchedItem.inventoryId;

		switch (command) {
		case HttpCommand.candy_rebirth:
			// 転生あめを使ったときのコールバック
			CandyRebirthOutDto res = (CandyRebirthOutDto)dto;
			// The edit widget is loaded with the player's new state now, so EDIT is ready when the
			// animation's click moves there.
			this.editMenu.Init( inventoryId );
			
			// 次の状態，LEVELUPへ
			CandyRebirthLevelUpAnimation.Options options = new CandyRebirthLevelUpAnimation.Options ();
			options.inventoryId = inventoryId;
			options.totalPoint = res.gainedBonusPoint;
			options.levelFrom = res.candyRebirthLvBefore;
			options.levelTo = res.candyRebirthLvAfter;
			// The animation's color follows the hardest candy type the level change required.
			options.titleId = GetEffectTitleId( options.levelFrom, options.levelTo );
			options.clickCallback = OnFinishLevelUpAnimation;

			this.levelupAnimation.Init( options );
			SetState ( State.LEVELUP );

			// 新着フラグをOFFにする
			PlayerAPIUtility.SetPlayerAsNew ( PlayerListWindow.lastTouchedItem, false );
            MenuCollisionMask.instance.Off();

            break;
		case HttpCommand.candy_bonus_distribution:
			// ボーナスポイントを配分したときのコールバック

			playerListWindow.RecreatePlayerList(GetPLayersForCandyRebirth(),false);
			UpdateCandyItemCount();
			RefreshDisabledPlayers();
			bonusAnimation.Init( inventoryId, OnFinishBonusAnimation);
			SetState ( State.RESULT );
			header.UpdatePotentialRate();
            MenuCollisionMask.instance.Off();

            break;
		}
	}
	
	// 今転生あめの獲得を求められている状態であり、どの色のイベントを発生させるか決める
	private ItemProxy.CandyItemTitleId GetEffectTitleId( int from, int to )
	{
		// Only requirement entries with a positive candy count add their type to the dictionary;
		// the summed counts are kept but only the presence of a key decides the result.
		var condotions = PlayerProxy.instance.GetCandyRebirthRequirementConditions( from, to );

		var candyDict = new Dictionary<ItemProxy.CandyItemTitleId, int> ();
		foreach ( var condition in condotions )
		{
			if ( condition.candyCount > 0 )
			{
				if ( candyDict.ContainsKey ( (ItemProxy.CandyItemTitleId)condition.classTitleId ) )
				{
					candyDict [(ItemProxy.CandyItemTitleId)condition.classTitleId] += condition.candyCount;
				} else {
					candyDict [(ItemProxy.CandyItemTitleId)condition.classTitleId] = condition.candyCount;
				}
			}
		}

		// Priority is VeryHard, then Hard, then Normal. For example, requirements of Normal 3 and
		// Hard 0 give Normal, and adding VeryHard 2 gives VeryHard.
		if ( candyDict.ContainsKey ( ItemProxy.CandyItemTitleId.VeryHard ) )
		{
			return ItemProxy.CandyItemTitleId.VeryHard;
		}
		if ( candyDict.ContainsKey ( ItemProxy.CandyItemTitleId.Hard ) )
		{
			return ItemProxy.CandyItemTitleId.Hard;
		}

		// Normal is also the result when no condition needs any candy.
		return ItemProxy.CandyItemTitleId.Normal;
	}

	// 配分ポイントの画面に表示すべき選手一覧を取得する
	private Player[] GetPLayersForCandyRebirth()
	{
		List<Player> list = new List<Player>();
		Player[] players = PlayerProxy.instance.GetLocalPlayers(false);
		foreach(Player player in players) {
			// 配分/転生が可能な選手を抽出する
			if (player.candyBonusPointLeft > 0 ||
			    player.candyRebirths < CandyRebirthProxy.MAX_CANDY_REBIRTH_LEVEL) {
					list.Add(player);
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// あめ残数の表示
	/// </summary>
	/// <param name="show">If set to <c>true</c> show.</param>
	public void ShowCandyItemCount( bool show )
	{
		Transform normalNode = candyCountRoot.transform.FindChild ("Normal");
		Transform hardNode = candyCountRoot.transform.FindChild ("Hard");
		Transform veryHardNode = candyCountRoot.transform.FindChild ("VHard");
		// Each of the three count nodes is optional; a missing one is skipped.
		if ( normalNode != null )
		{
			normalNode.gameObject.SetActive ( show );
		}
		if ( hardNode != null )
		{
			hardNode.gameObject.SetActive ( show );
		}
		if ( veryHardNode != null )
		{
			veryHardNode.gameObject.SetActive ( show );
		}
	}

	// あめ所持数の更新
	public void UpdateCandyItemCount()
	{
		// Iterates every value of the enum, so a new candy type needs a matching case below or it
		// gets no widget.
		foreach ( ItemProxy.CandyItemTitleId candyItemId in Enum.GetValues( typeof ( ItemProxy.CandyItemTitleId ) ) )
		{
			int amount = ItemProxy.instance.GetCandyItemAmount( candyItemId );
			// An existing widget only has its text replaced; a missing one is created once under
			// its node.
			if ( widgetCommonItems.ContainsKey ( candyItemId ) )
			{
				widgetCommonItems [candyItemId].SetTextAmount ( amount.ToString ( ) );
			}
			else
			{
				Transform parent = null;
				switch ( candyItemId )
				{
				case ItemProxy.CandyItemTitleId.Normal:
					parent = candyCountRoot.transform.FindChild ("Normal");
					break;
				case ItemProxy.CandyItemTitleId.Hard:
					parent = candyCountRoot.transform.FindChild ("Hard");
					break;
				case ItemProxy.CandyItemTitleId.VeryHard:
					parent = candyCountRoot.transform.FindChild ("VHard");
					break;
				}
				// Types with no matching node, or with no case in the switch, are skipped without
				// a widget.
				if ( parent == null )
				{
					continue;
				}

				// The widget is attached to the node's IconCandyRebirth child, not to the node
				// itself.
				GameObject parentObj	= parent.FindChild ("IconCandyRebirth").gameObject;
				int itemId				= ItemProxy.instance.GetItemIdByCandyItemTitleId ( candyItemId );
				WidgetCommonItem.Options	options;

				options = new WidgetCommonItem.Options();
				options.amountText							= amount.ToString ();
				options.itemId								= itemId;

				// Storing the widget here is what makes later calls take the update branch.
				widgetCommonItems [candyItemId] = WidgetCommonItem.Create ( parentObj, options );
			}

		}
	}

	protected override void FinishScene()
	{
		// nextSceneName is only set by the back button, after RollbackScene has been called for
		// the same scene.
		SceneManager.instance.ChangeScene(nextSceneName);
	}

	/// <summary>
	/// 選手の数が変わったため、ヘッダ表示更新
	/// </summary>
	public void PlayerKadaiErased()
	{
		// Refreshes the header's potential rate after the number of players changes.
		header.UpdatePotentialRate ();
	}
}
