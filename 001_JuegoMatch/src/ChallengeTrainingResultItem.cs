/*
 * Shows one reward slot on the challenge training result screen and reveals it after a delay.
 * Setup fills the slot's after-object with either a ball item widget or a player card built from
 * the ticket, makes it transparent and shows the matching before-object. Update then runs a small
 * state machine: DelayPlay starts a wait of initParam.delay seconds, Play starts the ball or
 * ticket animation, and IsNormal turns true once animCtrl reports the animation ended.
 */
using UnityEngine; 

public class ChallengeTrainingResultItem : MonoBehaviour
{
	public UIAnimChallengeItemOpen animCtrl;
	public GameObject beforeBallObj;
	public GameObject beforeTicketObj;

	private enum Mode
	{
		None,
		Wait,
		EffectPlay,
		Normal,
	}

	private Mode mode;
	private InitParam initParam;
	private float counter;
	private AnimatedAlpha animAlpha;

	public void Setup(InitParam _initParam)
	{
		initParam = _initParam;

		animCtrl.Init();

		animAlpha = animCtrl.AfterObj.GetComponent<AnimatedAlpha>();

		// The revealed content starts fully transparent.
		animAlpha.alpha = 0f;

		// A null ticket selects the ball path, and Play makes the same test to pick the animation,
		// so the ticket has to stay the same between Setup and Play.
		if(initParam.ticket == null)
		{
			var opt = new WidgetCommonItem.Options();
			opt.itemId = initParam.ball;

			var CommonItemController = WidgetCommonItem.Create(animCtrl.AfterObj, opt);

			beforeBallObj.SetActive(true);
			beforeTicketObj.SetActive(false);
		}
		else
		{
			var player = PlayerAPIUtility.ConvertPlayerRewardToPlayer(initParam.ticket);

			var playerItem = PlayerItem.Create(animCtrl.AfterObj, player, null);
			playerItem.transform.localPosition = new Vector3(0,0,0);
			
			playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);
			playerItem.Position = 0;

			// The card is for display only, so every box collider under it is turned off as well
			// as its tap mode.
			var colliders = animCtrl.AfterObj.transform.GetComponentsInChildren<BoxCollider>();
			foreach(var collider in colliders)
			{
				collider.enabled = false;
			}

			beforeBallObj.SetActive(false);
			beforeTicketObj.SetActive(true);
		}

		counter = 0f;

		mode = Mode.None;
	}

	void Update()
	{
		switch(mode)
		{
			case Mode.None:
				break;

			case Mode.Wait:
				
				counter += Time.deltaTime;
				if(counter >= initParam.delay)
				{
					Play();
					mode = Mode.EffectPlay;
				}

				break;

			case Mode.EffectPlay:
			{
				if(animCtrl.IsAnimationEnd)
				{
					mode = Mode.Normal;
				}
				break;
			}
			case Mode.Normal:
				break;
		}
	}

	public void DelayPlay()
	{
		mode = Mode.Wait;
	}

	/// <summary>
	/// Cuts a pending wait short; before DelayPlay, or once playback has started, it does nothing.
	/// </summary>
	public void SkipPlay()
	{
		if(mode == Mode.Wait)
		{
			Play();
			mode = Mode.EffectPlay;
		}
	}

	public void Play()
	{
		if(initParam.ticket == null)
		{
			animCtrl.PlayBall();
		}
		else
		{
			animCtrl.PlayTicket();
		}

		mode = Mode.EffectPlay;
	}

	public bool IsNormal()
	{
		if(mode == Mode.Normal)
		{
			return true;
		}
		return false;
	}

	public class InitParam
	{
		public float delay;
		public int ball;
		public int index;
		public FOX3api.PlayerReward ticket;

		public InitParam()
		{
			// -1 marks no ball item; a ticket left null sends Setup down the ball path.
			ball = -1;
			ticket = null;
		}
	}
}
