/*
 * Scene showing the player produced by an evolution. It sets up the background, a footer and a
 * large player card. The footer's next button and a tap on the card both open the player detail
 * widget without leaving the scene. Back sets nextSceneName and isFinish, which UpdateScene
 * reports, and FinishScene then clears EvolutionProxy and switches to that scene.
 */
using UnityEngine;
using Torravan;
using Menu;

public class SceneEvolutionResult : SceneTop<SceneEvolutionResult>
{
	protected override void InitScene()
	{
		GameObject uiRoot = SingletonMono<SceneManager>.instance.GetNowSceneUI();

		SingletonMono<MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);

		var options = new WidgetCommonFooter.Options();
		options.nextButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("PlayerDetail.PlayerDetail");
		options.backButtonPressed = BackButtonPressed;
		options.nextButtonPressed = OkButtonPressed;
		WidgetCommonFooter.Create(uiRoot, options);

		PlayerItemBig playerItem = PlayerItemBig.Spawn(uiRoot, SingletonMono<EvolutionProxy>.instance.trainedPlayer, useEffect: false, scale: Vector2.one);
		playerItem.AddTapCallback(PlayerBigCallback);
	}

	void PlayerBigCallback()
	{
		// The parameter is unused by OkButtonPressed, so null is passed.
		OkButtonPressed(null);
	}

	void BackButtonPressed(object param)
	{
		// nextSceneName must be set before isFinish, because FinishScene reads it when switching
		// scenes.
		nextSceneName = SceneManager.SceneName.PlayerEvolution;
		SceneManager.instance.RollbackScene(nextSceneName);
		isFinish = true;
	}

	void OkButtonPressed(object param)
	{
		WidgetPlayerListDetail.Create(SingletonMono<EvolutionProxy>.instance.trainedPlayer);
	}

	protected override bool UpdateScene()
	{
		return isFinish;
	}

	protected override void FinishScene()
	{
		// trainedPlayer is read from this proxy while the scene is open, so it is cleaned only
		// when the scene finishes.
		SingletonMono<EvolutionProxy>.instance.CleanProxy();

		// シーン切替
		SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName);
	}
}
