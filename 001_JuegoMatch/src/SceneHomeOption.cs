/*
 * Runs the options scene. InitScene builds the background, header, back footer, title bar and
 * option widget inside a scroll table, and records the push notification setting. The scene ends
 * when either the back button or the option widget sets isFinish with a next scene. FinishScene
 * then registers push again only if that setting changed, and switches to the chosen scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Torravan;

public class SceneHomeOption : SceneTop<SceneHomeOption> {
	/// <summary>
	/// Push setting at scene start, compared in FinishScene to tell whether it was changed.
	/// </summary>
	private bool initialValue_PNs;
		
	//================================================================================
	// functions
	//================================================================================
	override protected void InitScene() {
		GameObject orgBaseObj = SingletonMono<SceneManager>.instance.GetNowSceneUI();

		SingletonMono<Menu.MenuBG>.instance.ShowBackground(SceneHome.GetBgFilename(GameHome.Page.Home), true);
	
		Header.MenuHeader.ShowInGameObject( SingletonMono<SceneManager>.instance.GetNowSceneUI(), false );

		WidgetCommonFooter.Options fopt = new WidgetCommonFooter.Options();
		fopt.backButtonPressed = OnBackButtonCallBack;
		fopt.backButtonLabel = LocalizationProxy.instance.GetKey("Home.OtherMenu.Back");
		WidgetCommonFooter footer = WidgetCommonFooter.Create(orgBaseObj, fopt);

		WidgetCommonTitleBar titile = WidgetCommonTitleBar.Create(
			orgBaseObj, 
			"Icons_Setting", 
			LocalizationProxy.instance.GetKey("Home.OtherMenu.Option")
		);



		// The option widget goes into this table, so Reposition must run after it is created to
		// lay the rows out.
		GameObject orgBaseObj2 = orgBaseObj.transform.FindChild("List/ScrollView/Table").gameObject;
		UITable newUITable = orgBaseObj2.GetComponent<UITable>();


		WidgetOption.InitParam param = WidgetOption.InitParam.Create(OnChangeScene);	

		WidgetOption widgetChara = WidgetOption.Create(orgBaseObj2, param);	//WIDGET
		
		// ------------------------------
		newUITable.Reposition();

		// ------------------------------
		Transform draggablePanelBase = orgBaseObj.transform.FindChild("List/ScrollView");	//NGUIセッティング
		// Adjusts the scroll view's movement after its content is in place.
		UIScrollView ScrollViewComp = draggablePanelBase.GetComponent<UIScrollView>();
		WidgetCommonScrollView.AdjustMovement(ScrollViewComp);

		// ------------------------------
		initialValue_PNs = GameOptions.AllowPushNotifications;
	}
	
	private void OnBackButtonCallBack(object param) {
		nextSceneName = SceneManager.SceneName.HomeOtherMenu;
		isFinish = true;
	}

	/// <summary>
	/// Stays false until the back button or the widget's callback sets isFinish.
	/// </summary>
	override protected bool UpdateScene() {
		return isFinish;
	}
	
	override protected void FinishScene() {

		// Registers push again only when the option differs from its value at scene start.
		if(initialValue_PNs != GameOptions.AllowPushNotifications){
			SingletonMono<SocialProxy>.instance.RegisterPushTNG();
		}

		SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName, true);
	}

	private void OnChangeScene(SceneManager.SceneName scene) {
		nextSceneName = scene;
		isFinish = true;
	}
}
