/*
 * Runs the screen shown when a challenge training ends, and waits for two things before the player
 * may go on: the title animation must end and the server work must be done. InitScene tears down
 * the training 3D scene, builds the title animation and hides the tap button. When a challenge
 * story is selected, it sends a status request whose callback copies the task list and then sends
 * a finalize request; only the finalize response sets bRequestCompleted. UpdateScene shows the
 * button once both conditions hold, OnPressTap sets isFinish and the result scene name, and
 * FinishScene changes the scene.
 */
using UnityEngine;
using Torravan;

public class SceneChallengeTrainingFinish : SceneTop<SceneChallengeTrainingFinish>
{
	private Transform topTrans;
    private FOX3api.ConfigChallengeStory nowStory;

	private Animator animCtrl;
	private enum Mode
	{
		Normal,
		WaitTap,
	};

	private UIAnimChallenge uiAnimChallenge;
	private GameObject buttonObj;
	private Mode mode;
	private bool bRequestCompleted;

	override protected void InitScene() 
	{
		// Unmounts and destroys the training stage left from the training scene before this screen
		// builds its own UI.
		if( TrainingJuegoSceneManager.instance != null )
		{
			TrainingJuegoSceneManager.Destroy();
		}

		Menu.MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);

		GameObject sceneTop = SceneManager.instance.GetNowSceneUI();

		topTrans = sceneTop.transform.FindChild("Top");

        nowStory = MatchProxy.instance.selectedChallengeStory;

		buttonObj = topTrans.FindChild("Button").gameObject;
		SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(buttonObj, OnPressTap, null);
		buttonObj.SetActive(false);

		GameObject prf = BundleResource.Load<GameObject>("Init/AnimationData/Challenge/ChallengeTitle.prefab");
		GameObject ct = NGUITools.AddChild(sceneTop,prf);

		animCtrl = ct.GetComponent<Animator>();
		uiAnimChallenge = ct.GetComponent<UIAnimChallenge>();

        bRequestCompleted = false;

        if (nowStory != null)
        {
            ChallengeProxy.instance.SetCompleteCallback(RequestCompletedForChallengeStatus);
            ChallengeProxy.instance.RequestChallengeStatus();
        }
        else
        {
            // With no selected story there is no server work, so the button can appear as soon as
            // the animation ends.
            bRequestCompleted = true;
        }

		mode = Mode.Normal;
	}

	override protected void FinishedFadeInScene()
	{
		animCtrl.Play("ChallengeFinish_In");
	}

	public void RequestCompletedForChallengeStatus( HttpCommand command, object result )
	{
		if( command == HttpCommand.challenge_status )
		{
			ChallengeUtil.AllUpdateSelectedChallengeLadaiList();
			// レスポンスで取得された修行課題一覧データをコピーする
			ChallengeProxy.instance.CopySlectedChallengeKadaiListToPreList();


			// 修行を閉じる
			ChallengeProxy.instance.SetCompleteCallback( RequestCompletedForFinalizeChallenge );
			// The callback is replaced before sending, so the finalize response goes to
			// RequestCompletedForFinalizeChallenge and not back to this method.
			ChallengeProxy.instance.RequestFinalizeChallenge();
		}
	}

	public void RequestCompletedForFinalizeChallenge( HttpCommand command, object result )
	{
		if( command == HttpCommand.finalize_challenge )
		{
			bRequestCompleted = true;
		}
	}


	void OnPressTap(object param)
	{
		if (isFinish)
		{
			return;
		}

        // A tap before finalize completes is ignored, and the isFinish check stops a second tap
        // from setting the next scene again.
        if (bRequestCompleted == false)
        {
            return;
        }

		isFinish = true;
        nextSceneName = Torravan.SceneManager.SceneName.ChallengeTrainingResult;
	}

	protected override bool UpdateScene()
	{
		switch (mode)
		{
			case Mode.Normal:
				bool flag = false;
				if( uiAnimChallenge != null && uiAnimChallenge.IsAnimationEnd) 
				{
					flag = true;
				} 
				if( flag && bRequestCompleted)
				{
					buttonObj.SetActive(true);
					mode = Mode.WaitTap;
				}
				break;
			case Mode.WaitTap:
				break;
		}

		return isFinish;
	}

	override protected void FinishScene()
	{
		// シーン遷移
		SceneManager.instance.ChangeScene(nextSceneName, true);     
	}
}
