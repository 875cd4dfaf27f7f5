using UnityEngine;
using Torravan;
using Menu;
using Header;


/// <summary>
/// Information scene: InitScene builds the header, footer and background and marks preparation
/// complete, IsFinishInitScene then calls InformationCtrl.PrepScreen on the scene UI once, and the
/// footer's back button sends the scene to Home. UpdateScene reports isFinish, and FinishScene
/// switches to nextSceneName.
/// </summary>
public class SceneInformation : SceneTop<SceneInformation>
{
	private enum Step
	{
		Init,
		Wait,
		End,
	}

	private Step step;
	private bool prepareCompleted;
	private bool oncePrepareCompleted;

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
	}

	protected override bool IsFinishInitScene()
	{
		// PrepScreen runs on the first poll after preparation; oncePrepareCompleted stops later
		// polls from repeating it.
		if (prepareCompleted) {
			if (!oncePrepareCompleted) {
				PrepScreen();
				oncePrepareCompleted = true;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Scene初期化時に呼ばれます。
	/// </summary>
	protected override void InitScene()
	{
		// Both flags reset here so a scene re-entry prepares the screen again.
		prepareCompleted = false;
		oncePrepareCompleted = false;

		GameObject ui = SceneManager.instance.GetNowSceneUI();
		MenuHeader.ShowInGameObject(ui, false);

		WidgetCommonFooter.Options widgetCommonFooterOption = new WidgetCommonFooter.Options();
		widgetCommonFooterOption.backButtonPressed = this.OnBackButtonPressed;
		WidgetCommonFooter.Create(ui, widgetCommonFooterOption);

		MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);

		prepareCompleted = true;
	}

	protected override bool UpdateScene()
	{
		return this.isFinish;
	}

	/// <summary>
	/// Scene終了時に呼ばれます。
	/// </summary>
	protected override void FinishScene()
	{
		SceneManager.instance.ChangeScene(this.nextSceneName, true);
	}

	/// <summary>
	/// Only records the target; the switch happens in FinishScene once UpdateScene reports
	/// isFinish.
	/// </summary>
	public void ChangeScene(SceneManager.SceneName next)
	{
		this.nextSceneName = next;
		this.isFinish = true;
	}

	private void PrepScreen()
	{
		GameObject ui = SceneManager.instance.GetNowSceneUI();
		// The scene UI must carry an InformationCtrl.
		InformationCtrl informationCtrl = ui.GetComponent<InformationCtrl>();
		informationCtrl.PrepScreen();
	}

	private void OnBackButtonPressed(object param)
	{
		ChangeScene(SceneManager.SceneName.Home);
	}
}
