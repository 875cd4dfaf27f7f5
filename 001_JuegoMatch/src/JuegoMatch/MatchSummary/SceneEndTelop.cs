namespace JuegoMatch.MatchSummary
{
using UnityEngine;
using System;

/// <summary>
/// VSモードの演出.
/// </summary>
public class SceneEndTelop : MonoBehaviour
{
	/// <summary>
	/// ステップ.
	/// </summary>
	private enum Step
	{
		Init,
		Animation,
		Finish
	}

	/// <summary>
	/// 再生アニメーション.
	/// </summary>
	private const string VSModeAnimation = "VSMode";

	/// <summary>
	/// VSモードを表示するアニメーター.
	/// </summary>
	[SerializeField]
	private Animator m_Animator = null;

	/// <summary>
	/// 親となるパネル.
	/// </summary>
	[SerializeField]
	private Transform m_Panel;

	/// <summary>
	/// 完了時のコールバック.
	/// </summary>
	private Action m_OnFinishedCallback;

	/// <summary>
	/// ステップ.
	/// </summary>
	private Step m_Step = Step.Init;

	/// <summary>
	/// インスタンス生成.
	/// </summary>
	/// <param name="parent">The parent.</param>
	public static SceneEndTelop Create(GameObject parent)
	{
		var prefab = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneJuegoMatch/MatchSummary/SceneChange/SceneEndTelop.prefab");
		var go = NGUITools.AddChild(parent, prefab);
		var telop = go.GetComponent<SceneEndTelop>();
		telop.Init();

		return telop;
	}

	/// <summary>
	/// コンポーネントをセットする.
	/// </summary>
	private void Reset()
	{
		var tran = transform;
		m_Animator = tran.GetComponent<Animator>();
		m_Panel = tran.FindChild("Panel");
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Init()
	{
	}

	/// <summary>
	/// VSモードを表示する.
	/// </summary>
	/// <param name="camera">表示カメラ.</param>
	/// <param name="phase">フェーズ.</param>
	/// <param name="from">スタート座標.</param>
	/// <param name="ball">ゴール座標となるボール.</param>
	/// <param name="callback">演出完了時のコールバック.</param>
	public void Show(Camera camera, MatchDef.MatchPhase phase, Transform from, Transform ball, Action callback)
	{
		m_OnFinishedCallback = callback;

		// The VS animation and the moving effect start together.
		PlayAnimation(VSModeAnimation);

		var effect = SceneEndTelopEffect.Create(m_Panel.gameObject, phase);
		// Only the end point is converted to NGUI local space; the start stays as a world
		// position.
		var to = NGUIUtil.WorldToScreenPoint(camera, ball.position);
		// The effect moves for 0.55 seconds. The 0.4 delay is passed, but Animate uses a delay of
		// 0.
		effect.Animate(from.position, to, 0.4f, 0.55f);
	}

	/// <summary>
	/// アニメーションを再生します.
	/// </summary>
	/// <param name="stateName">State name.</param>
	private void PlayAnimation(string stateName)
	{
		m_Step = Step.Animation;
		ChangeAnimatorSpeed();
		m_Animator.Play(stateName, 0, 0.0f);
	}

	/// <summary>
	/// アニメーションが終了したか.
	/// </summary>
	/// <returns><c>true</c>, if finished animation, <c>false</c> otherwise.</returns>
	/// <param name="animator">Animator.</param>
	/// <param name="stateName">State name.</param>
	private bool IsFinishedAnimation(Animator animator, string stateName)
	{
		var current = animator.GetCurrentAnimatorStateInfo(0);

		// 今の状態が再生すべき状態で正規化時間が1.0以上であればアニメーション終了.
		return (1.0f <= current.normalizedTime) && current.IsName(stateName);
	}

	/// <summary>
	/// アニメ―ション終了時のコールバック.
	/// </summary>
	private void OnFinishedAnimation()
	{
		if (null != m_OnFinishedCallback)
		{
			m_OnFinishedCallback();
		}

		// オブジェクト破棄.
		UnityEngine.Object.Destroy(gameObject);
	}

	/// <summary>
	/// アニメーターの進行速度を変更.
	/// </summary>
	private void ChangeAnimatorSpeed()
	{
		var scaleSpeed = Torravan.SingletonMono<JuegoSceneManager>.instance.speedPlayback;
		m_Animator.speed = scaleSpeed;
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		switch (m_Step)
		{
			case Step.Init:
				break;

			case Step.Animation:
				ChangeAnimatorSpeed();

				if (IsFinishedAnimation(m_Animator, VSModeAnimation))
				{
					OnFinishedAnimation();
					// The step is moved to Finish so the callback does not fire again before the
					// destroy takes effect.
					m_Step = Step.Finish;
				}

				break;

			case Step.Finish:
				break;
		}
	}
}
}
