namespace JuegoMatch.MatchSummary
{
using UnityEngine;

/// <summary>
/// シーン終了演出の移動エフェクト.
/// </summary>
public class SceneEndTelopEffect : MonoBehaviour
{
	/// <summary>
	/// インスタンス生成.
	/// </summary>
	/// <param name="parent">The parent.</param>
	/// <param name="phase">The phase.</param>
	public static SceneEndTelopEffect Create(GameObject parent, MatchDef.MatchPhase phase)
	{
		// The First phase uses the blue effect; every other phase uses the red one.
		var filename = (phase == MatchDef.MatchPhase.Offense) ?
			"Init/Prefabs/SceneUI/SceneJuegoMatch/MatchSummary/SceneChange/Effect_Blue.prefab" :
			"Init/Prefabs/SceneUI/SceneJuegoMatch/MatchSummary/SceneChange/Effect_Red.prefab";

		var prefab = Torravan.BundleResource.Load<GameObject>(filename);
		var go = NGUITools.AddChild(parent, prefab);
		// The component is added rather than fetched, so the effect prefabs need not carry it.
		var effect = go.AddComponent<SceneEndTelopEffect>();
		effect.Init();

		return effect;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Init()
	{
	}

	/// <summary>
	/// 座標まで移動させる.
	/// </summary>
	/// <param name="worldFrom">スタート座標(ワールド座標).</param>
	/// <param name="localTo">位置座標.</param>
	/// <param name="delay">ディレイ.</param>
	/// <param name="time">時間.</param>
	public void Animate(Vector3 worldFrom, Vector3 localTo, float delay, float time)
	{
		transform.position = worldFrom;

		// The start is set in world space, but the move goes to a local position. The tween time
		// is not scaled by playback speed.
		iTween.MoveTo(gameObject, iTween.Hash
			(
				"position", localTo,
				"delay", 0,
				"time", time,
				"islocal", true,
				"easeType", iTween.EaseType.easeInCirc)
		);
	}
}
}
