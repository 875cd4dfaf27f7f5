/*
 * Shows the challenge title animation and waits for a tap before going to training select.
 * FinishedFadeInScene starts the In clip. UpdateScene polls UIAnimChallenge.IsAnimationEnd to
 * reveal the button and play the Stay clip; a tap plays the Out clip, and when it ends isFinish is
 * set. Until fade-in finishes, mode is None and nothing advances.
 */
using UnityEngine;
using Torravan;

public class SceneChallengeStart : SceneTop<SceneChallengeStart>
{
	enum Mode
	{
		None,
		WaitInAnimEnd,
		WaitButtonPush,
		WaitOutAnimEnd,
		End,
	}
	
	Transform topTrans;
	Animator animCtrl;
	UIAnimChallenge uiAnimChallenge;
	GameObject buttonObj;
	Mode mode;

	protected override void InitScene()
	{
		SingletonMono<Menu.MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);

		// TrainingJuegoSteup runs only when the training scene manager exists and reports ready.
		if (SingletonMono<TrainingJuegoSceneManager>.instance != null
		&&  SingletonMono<TrainingJuegoSceneManager>.instance.IsReady())
		{
			SingletonMono<ChallengeProxy>.instance.TrainingJuegoSteup();
		}

		GameObject sceneUI = SingletonMono<SceneManager>.instance.GetNowSceneUI();
		this.topTrans = sceneUI.transform.FindChild("Top");
		this.buttonObj = this.topTrans.FindChild("Button").gameObject;
		SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(buttonObj, OnPressTap, null);
		// Hidden until the In animation ends; OnPressTap also ignores taps outside WaitButtonPush.
		this.buttonObj.SetActive(false);

		GameObject anchorObj = this.topTrans.FindChild("AnimTop").gameObject;
		GameObject prefab = BundleResource.Load<GameObject>("Init/AnimationData/Challenge/ChallengeTitle.prefab");
		GameObject gobj = NGUITools.AddChild(anchorObj, prefab);
		this.animCtrl = gobj.GetComponent<Animator>();
		this.uiAnimChallenge = gobj.GetComponent<UIAnimChallenge>();
	}

	protected override void FinishedFadeInScene()
	{
		this.animCtrl.Play("ChallengeStart_In");
		this.mode = Mode.WaitInAnimEnd;
	}

	void OnPressTap(object param)
	{
		if (this.mode == Mode.WaitButtonPush)
		{
			animCtrl.Play("ChallengeStart_Out");
			buttonObj.SetActive(false);
			mode = Mode.WaitOutAnimEnd;
		}
	}


	protected override bool UpdateScene()
	{
		switch (mode)
		{
			case Mode.WaitInAnimEnd:
				if ((uiAnimChallenge != null) && (uiAnimChallenge.IsAnimationEnd))
				{
					if (buttonObj != null)
					{
						buttonObj.SetActive(true);
					}
					this.animCtrl.Play("ChallengeStart_Stay");
					this.mode = Mode.WaitButtonPush;
				}
				break;

			case Mode.WaitButtonPush:
				break;

			// The same IsAnimationEnd flag now marks the end of the Out clip, after which the
			// scene moves to ChallengeTrainingSelect.
			case Mode.WaitOutAnimEnd:
				if ((uiAnimChallenge != null) && (uiAnimChallenge.IsAnimationEnd)) 
				{
					nextSceneName = SceneManager.SceneName.ChallengeTrainingSelect;
					this.isFinish = true;
					this.mode = Mode.End;
				}
				break;

			case Mode.None:
			case Mode.End:
			default:
				break;
		}
		return isFinish;
	}

	protected override void FinishScene()
	{
		SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName, true); 
	}
}
