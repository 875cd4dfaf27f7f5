/*
 * Drives a percentage gauge. AddRate sets a new target and a speed, and Update then moves the
 * slider and its label toward that target each frame, scaled by JuegoSceneManager's playback
 * speed. When the target is reached, it fires OnMovingFinishedCallback with whether the gauge is
 * full, then OnFullCallback if it is, and then waits for the next AddRate. Clear resets everything
 * to 0%.
 */
using UnityEngine;
using System;
using Torravan;

namespace JuegoMatch.MatchSummary.UI
{

/// <summary>
/// ゲージ
/// </summary>
public class JuegoChanceGaugeSlider : MonoBehaviour
{
	#region Serialize variables

	// スライダー
	[SerializeField] private UISlider m_Slider = null;

	// 割合テキスト
	[SerializeField] private UILabel m_Label = null;

	#endregion

	// ステップ
	private enum Step
	{
		Init,
		Update,
		Finish,
	}

	#region Public methods

	public System.Action<bool> OnMovingFinishedCallback; // ゲージの動きが終わったら
	public System.Action OnFullCallback; // ゲージが満タンになったら

	// 生成する
	public static JuegoChanceGaugeSlider Create (GameObject go)
	{
		JuegoChanceGaugeSlider instance = go.GetComponent<JuegoChanceGaugeSlider>();
		instance.Init();
		return instance;
	}

	#endregion

	#region Private variables

	/// <summary>
	/// Init and Finish both leave Update idle. Only the Update step moves the gauge, and it lasts
	/// until the target is reached.
	/// </summary>
	private Step m_Step;

	// 割合
	private float m_CurrentRate;
	/// <summary>
	/// Target percentage, kept between 0 and 100. GetRate returns this value rather than the
	/// animated one.
	/// </summary>
	private int m_FinishRate;
	private float m_StepRate;

	#endregion

	#region Private methods

	// 初期化する
	private void Init ()
	{

	}

	//----------------------------------------------------------------
	// Editor向け.
	//----------------------------------------------------------------
	// Editor拡張より呼ばれます.
	private void Reset ()
	{
		Transform tr = transform;
		m_Slider = tr.FindChild("Gauge").GetComponent<UISlider>();
		m_Label = tr.FindChild("Rate").GetComponent<UILabel>();
	}

	// クリアする
	public void Clear ()
	{
		// 初期化する
		m_CurrentRate = 0;
		m_FinishRate = 0;
		m_StepRate = 0;

		// 0%にセットする
		SetRate(0);

		m_Step = Step.Init;
	}

	/// <summary>
	/// 割合を返す
	/// </summary>
	/// <returns></returns>
	public int GetRate ()
	{
		return m_FinishRate;
	}

	/// <summary>
	/// 割合を変更する
	/// </summary>
	/// <param name="rate"></param>
	private void SetRate (int rate)
	{
		// The int is divided by 100 for the slider, so 55 sets 0.55 and the label shows "55%".
		m_Slider.value = rate / 100f;
		m_Label.text = rate + "%";
	}

	/// <summary>
	/// 指定数値分足す
	/// </summary>
	/// <param name="rate"></param>
	public void AddRate (int rate , float duration)
	{
		DebugUtils.Assert(0 <= rate && rate <= 100, "rate should be 0 <= rate <= 100: rate=" + rate, DebugUtils.Hockey.SEND_ALWAYS);

		// 割合を足す
		m_CurrentRate = m_FinishRate;
		m_FinishRate = m_FinishRate + rate;
		if (100 < m_FinishRate)
		{
			// 100より大きくなることはない
			m_FinishRate = 100;
		}
		else if (m_FinishRate < 0)
		{
			// 0より小さくなることもない
			m_FinishRate = 0;
		}
		// For example, starting from 40, AddRate(30, 1.5f) gives a target of 70 and a speed of 20
		// per second, so at playback speed 1 the gauge reads 55% after 0.75 seconds. Clamping
		// leaves the speed unchanged: starting from 90, adding 30 aims at 100 at 30 per second.
		m_StepRate = rate / duration;

		m_Step = Step.Update;
	}

	/// <summary>
	/// 100%以上かどうか
	/// </summary>
	/// <returns></returns>
	private bool IsMax()
	{
		return 100 <= m_FinishRate;
	}

	//----------------------------------------------------------------
	// モノビヘイビアUpdate.
	//----------------------------------------------------------------
	private void Update ()
	{
		switch (m_Step)
		{
		case Step.Init:
			return;

		case Step.Update:
			bool isMove = UpdateValue();
			if (!isMove)
			{
				bool isMax = IsMax();
				if (OnMovingFinishedCallback != null)
				{
					OnMovingFinishedCallback(isMax);
				}
				if (OnFullCallback != null && isMax)
				{
					OnFullCallback();
				}

				// The callbacks fire once per AddRate, as the step leaves Update.
				m_Step = Step.Finish;
			}
			break;
		case Step.Finish:
			return;
		}
	}

	/// <summary>
	/// 値をアップデートする（割合を加算または減算する）
	/// </summary>
	private bool UpdateValue()
	{
		bool isMove = true;

        float speedPlayback = SingletonMono<JuegoSceneManager>.instance.speedPlayback;
		// ゲージを動かす
		float rate = m_CurrentRate + ((m_StepRate * Time.deltaTime) * speedPlayback);
		// The sign of the step picks the direction. A rate of 0 with a nonzero duration gives a
		// step of 0, which takes the else branch and finishes on the first frame with the gauge
		// unchanged.
		if (0 < m_StepRate)
		{
			if (m_FinishRate <= rate)
			{
				rate = m_FinishRate;
				isMove = false;
			}
		}
		else
		{
			if (rate <= m_FinishRate)
			{
				rate = m_FinishRate;
				isMove = false;
			}
		}

		m_CurrentRate = rate;
		// The cast truncates, so 54.9 shows 54%.
		SetRate((int)m_CurrentRate);

		return isMove;
	}

	#endregion
}

}
