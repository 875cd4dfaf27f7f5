/*
 * Shows a warning pulse on a sprite, with the colour and repeat period chosen by the mode passed
 * to Setup. Setup sets the colour and period and resets the fade. Update then drives the alpha
 * each frame: it rises, falls, waits, and starts again each time the period counter runs out.
 */
using UnityEngine;

public class ChallengeHeaderAccidentBlink : MonoBehaviour {

	public enum BlinkMode {
		None,
		Type1,
		Type2,
		Type3,
	}
	/// <summary>
	/// Upper bound on the time step taken in one frame, so a long frame moves the fade forward by
	/// at most this amount.
	/// </summary>
	const float LIMIT_DELTA = 0.033333335f;

	[SerializeField]
	private UISprite accidentBlink;

	BlinkMode blinkMode;

	[SerializeField]
	private Color blinkCol1 = new Color(0f/255f, 204f/255f, 255f/255f, 0f);

	[SerializeField]
	private Color blinkCol2 = new Color(255f/255f, 156f/255f, 0f/255f, 0f);

	[SerializeField]
	private Color blinkCol3 = new Color(237f/255f, 0f/255f, 0f/255f, 0f);

	[SerializeField]
	private float BlinkAlphaMax = 0.6f;

	[SerializeField]
	private float BlinkTime1 = 3.0f;

	[SerializeField]
	private float BlinkTime2 = 1.5f;

	[SerializeField]
	private float BlinkTime3 = 0.5f;

	[SerializeField]
	private float BlinkSec = 0.5f;
	/// <summary>
	/// Alpha units per second, set to 1 / BlinkSec in Setup. With BlinkSec 0.5 the speed is 2, so a
	/// full rise takes 0.5 s and a full fall takes another 0.5 s.
	/// </summary>
	private float BlinkSpeed = 1.0f;

	enum AlphaDir {
		None,
		Up,
		Down,
	}

	AlphaDir alphaDir = AlphaDir.Up;
	float counter = 0;
	float org_counter = 0;
	float alphaCounter = 0;

	public void Setup(BlinkMode _blinkMode)
	{
		this.blinkMode = _blinkMode;

		switch (blinkMode)
		{
		case BlinkMode.None:
			// Only hides the sprite; the counters keep their values and Update keeps running.
			accidentBlink.gameObject.SetActive(false);
			break;

		case BlinkMode.Type1:
			alphaDir = AlphaDir.Up;
			alphaCounter = 0f;
			this.org_counter = this.counter = BlinkTime1;
			this.accidentBlink.color = blinkCol1;
			accidentBlink.gameObject.SetActive(true);
			break;

		case BlinkMode.Type2:
			alphaDir = AlphaDir.Up;
			alphaCounter = 0f;
			this.org_counter = this.counter = BlinkTime2;
			this.accidentBlink.color = blinkCol2;
			accidentBlink.gameObject.SetActive(true);
			break;

		case BlinkMode.Type3:
			alphaDir = AlphaDir.Up;
			alphaCounter = 0f;
			this.org_counter = this.counter = BlinkTime3;
			this.accidentBlink.color = blinkCol3;
			accidentBlink.gameObject.SetActive(true);
			break;

		}

		// A zero or negative BlinkSec keeps the previous speed, which avoids a division by zero.
		if(BlinkSec > 0)
		{
			BlinkSpeed = 1.0f / BlinkSec;
		}
	}

	void Update()
	{
		float delta = Time.deltaTime;
		if(delta > LIMIT_DELTA)
		{
			delta = LIMIT_DELTA;
		}
		this.counter -= delta;
		// A reload only sets the direction back to Up, and alphaCounter keeps its current level.
		// With the Type1 defaults, the sprite rises for 0.5 s, falls for 0.5 s, and stays dark
		// until the 3 s period restarts it.
		if(counter < 0)
		{
			counter = org_counter;
			alphaDir = AlphaDir.Up;
		}
		switch(alphaDir)
		{
		case AlphaDir.None:
			break;

		case AlphaDir.Up:
			alphaCounter += (delta * BlinkSpeed);
			if(alphaCounter >= 1.0f)
			{
				alphaCounter = 1.0f;
				alphaDir = AlphaDir.Down;
			}
			this.accidentBlink.alpha = alphaCounter * BlinkAlphaMax;
			break;

		case AlphaDir.Down:
			alphaCounter -= (delta * BlinkSpeed);
			if(alphaCounter <= 0.0f)
			{
				alphaCounter = 0.0f;
				alphaDir = AlphaDir.None;
			}
			this.accidentBlink.alpha = alphaCounter * BlinkAlphaMax;
			break;

		}
	}
}
