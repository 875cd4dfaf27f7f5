/*
 * Shows the match period and clock as a telop at the start of a summary scene, then removes
 * itself. Create instantiates the prefab under a parent, and ShowTelop fills the labels and the
 * two half sliders, then waits a time scaled by the scene manager's playback speed.
 * OnFinishedAnimation runs the caller's callback and destroys the object. The labels and sliders
 * are serialized references, which Reset fills from the child hierarchy in the editor.
 */
namespace JuegoMatch.MatchSummary
{
using UnityEngine;
using Torravan;
using System.Collections;
using System;

/// <summary>
/// サマリでの時間表示のテロップ.
/// </summary>
public class SceneBeginTelop : MonoBehaviour
{
	/// <summary>
	/// 親のPanel.
	/// </summary>
	[SerializeField]
	private Transform m_Panel;

	/// <summary>
	/// 前半・後半ゲーム.
	/// </summary>
	[SerializeField]
	private UILabel m_PeriodText;

	/// <summary>
	/// 分.
	/// </summary>
	[SerializeField]
	private UILabel m_Minutes;

	/// <summary>
	/// 秒.
	/// </summary>
	[SerializeField]
	private UILabel m_Seconds;

	/// <summary>
	/// ゲーム時間スライダー.
	/// </summary>
	[SerializeField]
	private UISlider m_FirstHalfTimeSlider;

	/// <summary>
	/// 後半試合時間スライダー.
	/// </summary>
	[SerializeField]
	private UISlider m_SecondHalfTimeSlider;

	/// <summary>
	/// アニメーション終了時のコールバック.
	/// </summary>
	private Action m_OnFinishedCallback;

	/// <summary>
	/// インスタンス生成.
	/// </summary>
	/// <param name="parent">親オブジェクト.</param>
	public static SceneBeginTelop Create(GameObject parent)
	{
		var prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneJuegoMatch/MatchSummary/SceneChange/SceneBeginTelop.prefab");
		// NGUITools.AddChild instantiates the prefab as a child of parent, so the telop is drawn
		// inside that UI tree.
		var go = NGUITools.AddChild(parent, prefab);
		var telop = go.GetComponent<SceneBeginTelop>();
		telop.Init();

		return telop;
	}

	/// <summary>
	/// コンポーネントの取得.
	/// </summary>
	private void Reset()
	{
		var tran = transform;
		// Expects Panel/Time/PeriodText, Panel/Time/TimeText/Minutes and Seconds, and both sliders
		// under Panel; a missing child makes FindChild return null and the next GetComponent call
		// throws.
		m_Panel = tran.FindChild("Panel");

		var timeTran = m_Panel.FindChild("Time");
		m_PeriodText = timeTran.FindChild("PeriodText").GetComponent<UILabel>();

		var text = timeTran.FindChild("TimeText");
		m_Minutes = text.FindChild("Minutes").GetComponent<UILabel>();
		m_Seconds = text.FindChild("Seconds").GetComponent<UILabel>();

		m_FirstHalfTimeSlider = m_Panel.FindChild("FirstHalfTimeSlider").GetComponent<UISlider>();
		m_SecondHalfTimeSlider = m_Panel.FindChild("SecondHalfTimeSlider").GetComponent<UISlider>();
	}

	/// <summary>
	/// 初期化処理.
	/// </summary>
	private void Init()
	{
	}

	/// <summary>
	/// テロップを表示する.
	/// </summary>
	/// <param name="time">試合時間.</param>
	/// <param name="callback">演出完了時のコールバック.</param>
	public void ShowTelop(MatchTime time, Action callback)
	{
		m_OnFinishedCallback = callback;
		m_PeriodText.text = MatchDef.ToPeriodString(time.MatchPeriod);
		// "D2" pads to two digits, so 5 minutes shows as "05".
		m_Minutes.text = time.Minutes.ToString("D2");
		m_Seconds.text = time.Seconds.ToString("D2");

		// Scales elapsed seconds to the slider range by dividing by 2700, e.g. 1350 seconds gives
		// 0.5.
		var value = time.TotalSeconds / 2700f;

		if (time.MatchPeriod == MatchDef.MatchPeriod.FirstHalf)
		{
			m_FirstHalfTimeSlider.value = value;
			m_SecondHalfTimeSlider.value = 0;
		}
		else
		{
			// Any period other than FirstHalf shows the first-half bar full and puts the progress
			// on the second bar.
			m_FirstHalfTimeSlider.value = 1;
			m_SecondHalfTimeSlider.value = value;
		}

		// Unity cannot start a coroutine on an inactive object, so in that case the telop finishes
		// at once: the callback runs synchronously and the object is destroyed.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(PlayAnimation());
		}
		else
		{
			OnFinishedAnimation();
		}
	}

	/// <summary>
	/// アニメーションを再生します.
	/// </summary>
	private IEnumerator PlayAnimation()
	{
		var playBackSpeed = SingletonMono<JuegoSceneManager>.instance.speedPlayback;
		// Speed is read once here, so a speed change during the wait does not shorten it; at speed
		// 2 the wait is 1 second.
		yield return new WaitForSeconds(2.0f / playBackSpeed);

		OnFinishedAnimation();
	}

	/// <summary>
	/// アニメーション終了時.
	/// </summary>
	private void OnFinishedAnimation()
	{
		if (null != m_OnFinishedCallback)
		{
			// The callback runs before the destroy, so it still sees this object alive.
			m_OnFinishedCallback();
		}
		
		GameObjectHelper.SafeDestroy(gameObject);
	}
}
}
