/*
 * Plays the rest screen between challenge turns: an oversized background pans across once while a
 * tween runs, and then a tap or the end of the pan moves on. ChallengeRestHelpter's isTweenEnd
 * flag decides when the tap button appears. The challenge status report then picks whether the
 * next scene is training finish or training select.
 */
using UnityEngine;
using Torravan;
using FOX3api;

public class ChallengeRestHelpter : MonoBehaviour
{
	public GameObject tapButtonObj;
	public bool isTweenEnd;
	
	public void OnTweenEnd()
	{
		this.isTweenEnd = true;
	}
}


public class SceneChallengeRest : SceneTop<SceneChallengeRest>
{
	enum Mode
	{
		Normal,
		WaitTap,
	}

	Transform topTrans;
    GameObject buttonObj;
	Mode mode;
	ChallengeRestHelpter helper;

	private FOX3api.ChallengeStatusReport repo;
	private int firstX, endX;
	private float deltaX;
	private float moveRate;
	private Vector3 bgPos;
	enum BGMoveMode
	{
		None,
		Move,
		End,
	}
	private BGMoveMode bgMoveMode;

	private const int BG_WIDTH = 1160;
	private const int BG_DEF_WIDTH = 960;
	private const int BG_HEIGHT = 1280;
	/// <summary>
	/// Caps the frame time; at 30 fps each frame advances only 1/60 s, so the 3-second pan takes 6
	/// seconds instead of jumping.
	/// </summary>
	private const float LIMIT_DELTA = (1f / 60f);
	private const float MOVE_SEC = 3f;
	private const float MOVE_SPEED_RATE = 1.0f / MOVE_SEC;

	private void UpdateBGMove()
	{
		float dt = Time.deltaTime;
		if (dt > LIMIT_DELTA) { dt = LIMIT_DELTA; }

		switch (bgMoveMode)
		{
			case BGMoveMode.None:
				break;

			case BGMoveMode.Move:
				// moveRate goes from 0 to 1 over MOVE_SEC; e.g. after 1.5 s it is 0.5, and x = 100
				// + (-200 × 0.5) = 0.
				moveRate += (MOVE_SPEED_RATE * dt);
				if (moveRate > 1f)
				{
					moveRate = 1f;
					bgPos = new Vector3(endX, bgPos.y, bgPos.z);
					bgMoveMode = BGMoveMode.End;
				}
				else
				{
					float rate = moveRate;
					bgPos = new Vector3(firstX + (deltaX * rate), bgPos.y, bgPos.z);
				}
				SingletonMono<Menu.MenuBG>.instance.SetLocalPosition(bgPos);
				break;

			case BGMoveMode.End:
				break;
		}
	}

	protected override void InitScene()
	{
		SingletonMono<Menu.MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_ChallengeRest.png", true);
		SingletonMono<Menu.MenuBG>.instance.SetDimension(BG_WIDTH, BG_HEIGHT);
		// With 1160 and 960, firstX is 100, endX is -100 and deltaX is -200, so the pan crosses
		// the whole overflow from one side to the other.
		firstX = ((BG_WIDTH - BG_DEF_WIDTH) / 2);
		endX = firstX * -1;
		deltaX = endX - firstX;
		moveRate = 0f;
		bgPos = SingletonMono<Menu.MenuBG>.instance.GetLocalPosition();
		bgMoveMode = BGMoveMode.Move;

		GameObject sceneUI = SingletonMono<SceneManager>.instance.GetNowSceneUI();
		repo = SingletonMono<ChallengeProxy>.instance.challengeStatusOutDto.report;

		helper = sceneUI.transform.FindChild("ChallengeRest").GetComponent<ChallengeRestHelpter>();
		buttonObj = helper.tapButtonObj;
		buttonObj.SetActive(false);
	}

	void OnPressTap(object param)
	{
		// The guard keeps the first choice when a tap and the end of the pan both trigger.
		if (isFinish) { return; }

		isFinish = true;
		if (ChallengeUtil.IsNextLastTurn(repo))
		{
			nextSceneName = SceneManager.SceneName.ChallengeTrainingFinish;
		}
		else
		{
			nextSceneName = SceneManager.SceneName.ChallengeTrainingSelect;
		}
	}

	void UpdateTap()
	{
		if (Input.GetMouseButtonUp(0))
		{
			this.OnPressTap(this);
		}
	}

	protected override bool UpdateScene()
	{
		switch (mode)
		{
			case Mode.Normal:
				this.UpdateBGMove();

				if (this.helper.isTweenEnd)
				{
					buttonObj.SetActive(true);
					mode = Mode.WaitTap;
				}
				break;

			case Mode.WaitTap:
				this.UpdateBGMove();
				this.UpdateTap();
				// Reaching the end of the pan acts like a tap, so the scene advances without
				// input.
				if (bgMoveMode == BGMoveMode.End)
				{
					this.OnPressTap(this);
				}
				break;
		}
		return isFinish;
	}

	protected override void FinishScene()
	{
		// Only the transition to ChallengeTrainingSelect passes false.
		bool fade = (nextSceneName != SceneManager.SceneName.ChallengeTrainingSelect);
		SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName, fade);
	}
}
