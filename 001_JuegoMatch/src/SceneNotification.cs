/*
 * Runs a notification scene that starts a 2-second timer and finishes on a left mouse release or
 * once the timer field is null, then changes to the scene the menu flow gives after Notification.
 */
using UnityEngine;
using Torravan;

public class SceneNotification : SceneTop<SceneNotification>
{
    enum Step
    {
        Init,
        Wait,
        End
    }
    Step step;
	Timer timer;

    // Use this for initialization
	public override void Start()
	{
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();
	}

    protected override void InitScene()
    {
		timer = Timer.Create(gameObject, 2f, true);
    }

    protected override bool UpdateScene()
    {
		// A release ends the scene even while the timer still exists.
		if (Input.GetMouseButtonUp(0)) {
			isFinish = true;
		}
		else if (timer == null) {
			isFinish = true;
		}
		if (isFinish) {
			nextSceneName = MenuFlow.GetNextScene(SceneManager.SceneName.Notification);
		}
		return isFinish;
    }

    protected override void FinishScene()
    {
		// Stores the DebugLoginSequence successor in the manager before the switch.
		Torravan.SceneManager.instance.SetNextSceneName (MenuFlow.GetNextScene (SceneManager.SceneName.DebugLoginSequence));
		Torravan.SceneManager.instance.ChangeScene(nextSceneName, true);
    }
}
