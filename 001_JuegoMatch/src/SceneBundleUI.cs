/*
 * This is a scene with a single button. InitScene wires the child named Button to OnClick, which
 * selects the DebugMirera scene and sets isFinish. UpdateScene reports that flag, and FinishScene
 * then changes to the selected scene.
 */
using UnityEngine;
using Torravan;

public class SceneBundleUI : SceneTop<SceneBundleUI> {

	protected override void InitScene()
	{
		GameObject scene_ui		= SceneManager.instance.GetNowSceneUI ();

		//ボタン初期化
		GameObject button_men	= scene_ui.transform.FindChild("Button").gameObject;

		SimpleSpriteButton men		= SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( button_men	, OnClick	, null);
		men		.SetLabelColor (Color.white);

	}

	protected override bool UpdateScene()
	{
        return isFinish;
    }

	protected override void FinishScene()
	{
		SceneManager.instance.ChangeScene (nextSceneName, true);
	}

	void OnClick( object parama )
	{
		//デバックモードへ遷移
		nextSceneName	= SceneManager.SceneName.DebugMirera;

		isFinish		= true;
	}
}
