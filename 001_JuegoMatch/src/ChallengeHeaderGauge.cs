/*
 * Fills a challenge header from one parameter object: power and experience gauges with their
 * labels, the accident percentage with its colour band and blink mode, localized ball and ticket
 * counts, and the player and kadai icons. Setup and Resetup both apply the display mode and
 * refresh every value, but only Setup builds the icons. Each public setter writes its value into
 * the stored parameter object and then redraws only its own part. For this reason, Setup must run
 * first, and the caller's InitParam is changed by those calls.
 */
using UnityEngine;
using Torravan;

public class ChallengeHeaderGauge : MonoBehaviour {

	public enum DispMode {
		No3DScene,
		In3DScene,
	}

	/// <summary>
	/// Argument bundle for Setup and Resetup. The component keeps this reference and later setters
	/// write into it.
	/// </summary>
	public class InitParam {
		public FOX3api.Player player;
		public int maxPower;
		public int nowPower;
		public int accidentRatio;
		public int ballNum;
		public int ticketNum;
		public int limitXp;
		public int xp;
		public KadaiProxy.PlayerKadai playerKadai;
		public DispMode dispMode= DispMode.No3DScene;

	}
	/// <summary>
	/// Accident percentages at or above 25 give orange and at or above 50 give red; anything lower
	/// is green.
	/// </summary>
	const int accidentThresholdOrange = 25;
	const int accidentThresholdRed = 50;

	[SerializeField]
	private WidgetGaugeBar powerGaugeBar;

	[SerializeField]
	private WidgetGaugeBar expGaugeBar;

	[SerializeField]
	private UILabel accidentLabel;

	[SerializeField]
	private UIWidget accidentBack;

	[SerializeField]
	ChallengeHeaderAccidentBlink accidentBlink;

	[SerializeField]
	private Color accidentColGreen = new Color(0f/255f, 204f/255f, 255f/255f, 255f/255f);

	[SerializeField]
	private Color accidentColOrange = new Color(255f/255f, 156f/255f, 0f/255f, 255f/255f);

	[SerializeField]
	private Color accidentColRed = new Color(237f/255f, 0f/255f, 0f/255f, 255f/255f);

	[SerializeField]
	private UILabel ballLabel;

	[SerializeField]
	private UILabel ticketLabel;

	[SerializeField]
	private UILabel remainExpLabel;

	[SerializeField]
	private UILabel nowPowerLabel;

	[SerializeField]
	private UILabel maxPowerLabel;

	[SerializeField]
	GameObject playerIconObj;

	[SerializeField]
	GameObject kadaiIconObj;

	[SerializeField]
	GameObject[] challenge3DSceneDispObjs;

	[SerializeField]
	GameObject[] challenge3DSceneNoDispObjs;

	/// <summary> init param </summary>
	InitParam initParam= null;

	public void Setup(InitParam _initParam)
	{
		this.initParam = _initParam;

		ApplyDispMode();

		UpdatePower();

		UpdateExp();

		SetAccident(initParam.accidentRatio);

		SetBallNum(initParam.ballNum);

		SetTicketNum(initParam.ticketNum);

		SetupPlayerIcon();
		
		SetupKadaiIcon();
	}

	/// <summary>
	/// Refreshes the same values as Setup but leaves the player and kadai icons already built.
	/// </summary>
	public void Resetup(InitParam _initParam)
	{
		this.initParam = _initParam;
		
		ApplyDispMode();
		
		UpdatePower();
		
		UpdateExp();

		SetAccident(initParam.accidentRatio);

		SetBallNum(initParam.ballNum);

		SetTicketNum(initParam.ticketNum);
	}

	/// <summary>
	/// The two object groups are switched to opposite states for each mode, and null entries are
	/// skipped.
	/// </summary>
	private void ApplyDispMode()
	{
		switch(initParam.dispMode) {
		case DispMode.No3DScene:
			for (int i=0; i<challenge3DSceneDispObjs.Length; ++i) {
				if (challenge3DSceneDispObjs[i] != null) {
					challenge3DSceneDispObjs[i].SetActive(false);
				}
			}
			for (int i=0; i<challenge3DSceneNoDispObjs.Length; ++i) {
				if (challenge3DSceneNoDispObjs[i] != null) {
					challenge3DSceneNoDispObjs[i].SetActive(true);
				}
			}
			break;

		case DispMode.In3DScene:
			for (int i=0; i<challenge3DSceneDispObjs.Length; ++i) {
				if (challenge3DSceneDispObjs[i] != null) {
					challenge3DSceneDispObjs[i].SetActive(true);
				}
			}
			for (int i=0; i<challenge3DSceneNoDispObjs.Length; ++i) {
				if (challenge3DSceneNoDispObjs[i] != null) {
					challenge3DSceneNoDispObjs[i].SetActive(false);
				}
			}
			break;
		}
	}

	public void SetPower(int power)
	{
		initParam.nowPower = power;
		UpdatePower();
	}

	public void SetExp(int xp, int limitXp)
	{
		initParam.limitXp = limitXp;
		initParam.xp = xp;
		UpdateExp();
	}

	/// <summary>
	/// Writes the bar's Max before passing the current value, then shows both numbers as plain
	/// text.
	/// </summary>
	private void UpdatePower()
	{
		powerGaugeBar.Max = initParam.maxPower;
		powerGaugeBar.Setup(initParam.nowPower);

		nowPowerLabel.text = initParam.nowPower.ToString();
		maxPowerLabel.text = initParam.maxPower.ToString();
	}

	private void UpdateExp()
	{
		expGaugeBar.Max = initParam.limitXp;
		expGaugeBar.Setup(initParam.xp);
		// Clamped at zero, so overshooting shows no negative value. For example, limitXp 100 and
		// xp 120 show 0, while xp 70 shows 30.
		int remainXp = initParam.limitXp - initParam.xp;
		if (remainXp < 0) {
			remainXp = 0;
		}
		remainExpLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.Header.Exp", remainXp.ToString());
	}

	public void SetAccident(int per)
	{
		initParam.accidentRatio = per;
		accidentLabel.text = initParam.accidentRatio.ToString();
		// Examples: 60 gives red and Type3, 30 gives orange and Type2, and 10 gives green and
		// Type1. Every call restarts the blink, because Setup resets its fade and period.
		if (per >= accidentThresholdRed) {
			accidentBack.color = accidentColRed;
			accidentBlink.Setup(ChallengeHeaderAccidentBlink.BlinkMode.Type3);
		} else if (per >= accidentThresholdOrange) {
			accidentBack.color = accidentColOrange;
			accidentBlink.Setup(ChallengeHeaderAccidentBlink.BlinkMode.Type2);
		} else {
			accidentBack.color = accidentColGreen;
			accidentBlink.Setup(ChallengeHeaderAccidentBlink.BlinkMode.Type1);
		}
	}

	public void SetBallNum(int num)
	{
		initParam.ballNum = num;
		ballLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.TrainingSelect.ItemValue", initParam.ballNum.ToString());
	}

	public void SetTicketNum(int num)
	{
		initParam.ticketNum = num;
		ticketLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.TrainingSelect.TicketValue", initParam.ticketNum.ToString());
	}
	
	private void SetupKadaiIcon()
	{
		var kadaiItemInst = KadaiItem.Create(this.kadaiIconObj, initParam.playerKadai, false);
		UIWidget uiWdiget = this.kadaiIconObj.GetComponent<UIWidget>();
		// The kadai item's depth is matched to the holder only when the holder has a UIWidget.
		if (uiWdiget != null) {
			kadaiItemInst.AdjustDepth(uiWdiget.depth);
		}
	}

	private void SetupPlayerIcon()
	{
		var playerItem = PlayerItem.Create(playerIconObj, initParam.player);
		playerItem.transform.localPosition = new Vector3(0,0,0);		
		playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);
		playerItem.Position = 0;
		
		// Turns off every box collider under the icon so the header icon ignores taps, together
		// with TapMode.NONE above.
		BoxCollider[] collider = playerIconObj.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider col in collider) { 
			col.enabled = false;
		}
	}
	
}
