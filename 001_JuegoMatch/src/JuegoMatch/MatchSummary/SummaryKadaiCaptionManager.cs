/*
 * Singleton that spawns kadai caption objects as its own children, each tied to a caption root and
 * to the current camera from MatchSceneManager. Clear removes them all. ShowProgress shows a
 * progress caption, and ShowInvoke shows an invoke caption for a set lifetime.
 */
using UnityEngine;
using FOX3api;
using Torravan;

namespace JuegoMatch.MatchSummary
{

public class SummaryKadaiCaptionManager :
	SingletonMono<SummaryKadaiCaptionManager>
{
	/// <summary>
	/// Seconds the invoke caption is shown, passed to ShowInvokeCaption.
	/// </summary>
	private const float LifeTime = 0.6f;

	private GameObject m_KadaiCaptionPrefab;

	//----------------------------------------------------------------
	// ファクトリー関数.
	//----------------------------------------------------------------
	public static SummaryKadaiCaptionManager Create(GameObject go)
	{
		SummaryKadaiCaptionManager instance =
			go.AddComponent<SummaryKadaiCaptionManager>();
		instance.Init();
		return instance;
	}

	//----------------------------------------------------------------
	// 初期化.
	//----------------------------------------------------------------
	private void Init()
	{
		this.m_KadaiCaptionPrefab = BundleResource.Load<GameObject>(
			"Init/Prefabs/SceneUI/SceneJuegoMatch/Kadai/PlayerKadaiCaption.prefab");
	}

	private MatchKadaiCaption CreateCaption(Transform captionRoot)
	{
		Camera uiCamera = SingletonMono<MatchSceneManager>.instance.GetCurrentCamera();

		return MatchKadaiCaption.Create(gameObject, m_KadaiCaptionPrefab, uiCamera, captionRoot);
	}

	public void Clear()
	{
		// Destroys every caption created so far, since each one is a child of this object.
		GameObjectHelper.DestroyAllChildren(transform);
	}

	public void ShowProgress(Transform captionRoot, ConfigKadaiItem kadaiItem)
	{
		MatchKadaiCaption caption = CreateCaption(captionRoot);
		caption.ShowProgressCaption();
	}

	public void ShowInvoke(Transform captionRoot, MatchDef.TeamSide targetPlayerSide, ConfigKadaiItem kadaiItem, ConfigPlayerParameterRarity parameterRarity, PlayerStats effect)
	{
		MatchKadaiCaption caption = CreateCaption(captionRoot);

		const int tract = 3;
		const int startIndex = 0;
		// Keeps the first three characters of the stat type's enum name. For example, a name
		// "ABCDEF" gives "ABC".
		string type = kadaiItem.primaryStat1Type.ToString().Substring(startIndex, tract);

		// With no rarity, the code logs the rarity id and returns, so nothing is shown. The
		// caption created above stays until Clear.
		if (parameterRarity == null)
		{
			DebugUtils.LogError("Unknown ConfigKadaiPlayerParameterRarity: id=" + kadaiItem.primaryStat1Rarity, DebugUtils.Hockey.SEND_ALWAYS);
			return;
		}

		caption.ShowInvokeCaption(targetPlayerSide, type, parameterRarity, effect, LifeTime);
	}
}

}
