/*
 * Runs the player list scene through the SceneTop lifecycle. InitScene loads the local players
 * into the shared PlayerListWindow and builds the title bar, background, header and a two-button
 * footer. IsFinishInitScene holds the scene until the window reports its player items loaded.
 * Footer and window callbacks pick nextSceneName and set isFinish. UpdateScene then destroys the
 * window and reports finish, after which FinishScene changes to the chosen scene.
 */
using UnityEngine;
using FOX3api;
using Menu;
using Torravan;

public class ScenePlayerList : SceneTop<ScenePlayerList>
{
	private PlayerListWindow playerListWindow;
	private GameObject mainUI;

	#region MonoBehaviour Functions

	protected override void	InitScene() 
    {
        mainUI = SceneManager.instance.GetNowSceneUI();

        // Init logic objs
        PlayerListWindow.SetPlayersOnList(PlayerProxy.instance.GetLocalPlayers(), false);

        // The window is taken from its static instance after the players are set, so later
        // configuration applies to that shared object.
        playerListWindow = PlayerListWindow.instance;

        // Init views
        WidgetCommonTitleBar.Create(mainUI, "Icons_PlayerList", LocalizationProxy.instance.GetKey("Playerlist.title"));
        MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png");

        Header.MenuHeader.ShowInGameObject(mainUI, false);

        playerListWindow.tapMode = PlayerListWindow.TapMode.SINGLE_TAP;

        // Footer has 2 buttons (typically back & next), can be reused for other use-cases as required.
        WidgetCommonFooter.Options footerOptions = new WidgetCommonFooter.Options
        {
            backButtonPressed = OnBackButtonPressed,
            nextButtonPressed = OnNextButtonPressed,
            nextButtonLabel = LocalizationProxy.instance.GetKey("Playerlist.GotoTransferButton"),
            backType = WidgetCommonFooter.BackType.Middle
        };

        WidgetCommonFooter.Create(mainUI, footerOptions);

        // Marks which special icons the list items should show: new, in-team, challenge status and
        // boost enabled.
        PlayerItemSpecialIconSetup p;
        p = new PlayerItemSpecialIconSetup();
        p.isNew = true;
        p.isStatusInTeam = true;
        p.isStatusChallenge = true;
        p.boostStatus = PlayerItemEnums.BoostStatus.ENABLED;
        playerListWindow.InitVisuals(SceneManager.instance.GetNowSceneName());
        playerListWindow.IconSetup = p;
        playerListWindow.SetPlayerWindowCallback(PlayerWindowButtonPressed);
    }
	
	protected override bool	UpdateScene() 
	{
		CheckPlayerListUnload();
		return isFinish; 
	}

	private void CheckPlayerListUnload()
	{
		// Runs inside UpdateScene, so the window is destroyed in the same update that returns true
		// for finish.
		if (isFinish)
		{
			GameObjectHelper.SafeDestroyComponentObject(playerListWindow);
		}
	}

	protected override bool	IsFinishInitScene() 
	{ 
		return (playerListWindow.isPlayerItemsLoaded); 
	}

	#endregion

	#region UI Callbacks

	void PlayerWindowButtonPressed(WidgetTeamPlayerWindow.ButtonType buttonType, BasePlayerItem playerItem)
    {
	    switch (buttonType)
	    {
	        // Only the training button is handled; any other button type is ignored. The tap mode
	        // is set to NONE before finishing, so the list has no tap action during the
	        // transition.
	        case WidgetTeamPlayerWindow.ButtonType.TRAINING:
	            TrainingProxy.instance.SetTrainingPlayerAndShowImmediately(playerItem.player.inventoryId);
                playerListWindow.tapMode = PlayerListWindow.TapMode.NONE;
                isFinish = true;
                nextSceneName = SceneManager.SceneName.PlayerTraining;
	            break;
	    }
	}

	void OnBackButtonPressed(object param)
	{
		// While a player detail widget is open, the back press is ignored entirely.
		if (WidgetPlayerListDetail.CurrentWidget != null)
		{
			return;
		}

		MenuFlow.NextPageName = MenuFlow.PageName.HomeTop;

		nextSceneName = SceneManager.SceneName.Home;
		// Back uses RollbackScene to Home, and the HomeTop page is set beforehand so the menu
		// opens there; FinishScene still calls ChangeScene with the same name afterwards.
		SceneManager.instance.RollbackScene(nextSceneName);
		isFinish = true;
	}

	void OnNextButtonPressed(object param)
	{
		nextSceneName = SceneManager.SceneName.TransferMain;
		isFinish = true;
	}

	#endregion

	protected override void FinishScene()
	{
		// The second argument is passed as true for every exit route: back, next and training.
		SceneManager.instance.ChangeScene(nextSceneName, true);
	}
}
