/*
 * Builds a debug menu screen: when the scene starts it puts one button for each MenuItem value
 * into the scroll view, and a click on a button marks the scene finished. UpdateScene reports
 * isFinish, and FinishScene passes nextSceneName to SceneManager.ChangeScene. The destination of
 * each button comes from sceneNameTbl.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Torravan;

public class SceneDebugSample : SceneTop<SceneDebugSample>
{
	private enum Step
	{
		Init,
		Update,
		End,
	}

	enum MenuItem
	{
		DebugMenu,
	}

	private Step step;

	/// <summary>
	/// Every MenuItem value needs an entry here: InitScene and OnClickItem both use the indexer,
	/// which throws KeyNotFoundException for a missing item.
	/// </summary>
	private Dictionary<MenuItem, SceneManager.SceneName> sceneNameTbl = new Dictionary<MenuItem, SceneManager.SceneName>()
	{
		{ MenuItem.DebugMenu, SceneManager.SceneName.DebugMenu},
	};

	private UIScrollView scrollView;
	
	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
	}

	protected override void InitScene()
	{
		var ui = SceneManager.instance.GetNowSceneUI();

		var buttonObj = Resources.Load<GameObject>("Prefabs/SceneUI/SceneDebug/SceneDebugMenu/ButtonMenu");

		// メニューの生成.
		scrollView = ui.transform.FindChild("Scroll View").gameObject.GetComponent<UIScrollView>();
		var objList = new List<GameObject>();
		var itemArray = Enum.GetValues(typeof(MenuItem));
	    for (int i = 0; i < itemArray.Length; i++) {
			var buttonInst = GameObject.Instantiate(buttonObj) as GameObject;
			objList.Add(buttonInst);
			buttonInst.transform.localPosition = Vector3.zero;
			buttonInst.transform.localScale = Vector3.one;
			var item = (MenuItem)itemArray.GetValue(i);
			// The enum value goes in as the button's parameter, and OnClickItem casts that
			// parameter back to MenuItem.
			var button = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(buttonInst, OnClickItem, item);
			button.SetLabel(item.ToString());
			// A button whose table entry holds the default SceneName is greyed out, so it can't
			// send the player to the default scene.
			if(sceneNameTbl[item] == default(SceneManager.SceneName)) {
				button.SetEnable(false);
			}
	    }
		// The buttons are created without a parent; DebugMenuScrollView receives the whole list
		// and lays them out.
		DebugMenuScrollView.Create(scrollView.gameObject, objList);
	}

	protected override bool UpdateScene()
	{
		switch(step)
		{
		case Step.Init:
			break;
		case Step.Update:
			break;
		case Step.End:
			break;
		}
		return isFinish;
	}

	protected override void FinishScene()
	{
		SceneManager.instance.ChangeScene(nextSceneName);		
	}

	private void OnClickBack(object param)
	{
		isFinish = true;
		nextSceneName = SceneManager.instance.GetPrevSceneName();		
	}

	/// <summary>
	/// Sets the destination before the finish flag is read, so FinishScene changes to the scene
	/// mapped for the clicked item.
	/// </summary>
	private void OnClickItem(object param)
	{
		DebugUtils.Log(DebugUtils.GetMethod());
		var item = (MenuItem)param;
		isFinish = true;
		nextSceneName = sceneNameTbl[item];		
	}
}
