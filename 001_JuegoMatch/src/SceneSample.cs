/*
 * Minimal scene: it does no setup, reports isFinish, and changes to nextSceneName when it
 * finishes.
 */
using UnityEngine;
using Torravan;

public class SceneSample : SceneTop<SceneSample>
{
	protected override void InitScene()
	{
	}

	protected override bool UpdateScene()
	{
		return isFinish;
	}

	protected override void FinishScene()
	{
		SceneManager.instance.ChangeScene(nextSceneName);		
	}
}
