/*
 * Fires one bullet at each target point at the same moment, all from the same origin, and waits
 * for them to land before calling back. It then destroys itself along with all its bullets, which
 * are its children, so each instance serves a single PlayAnimation.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torravan;

namespace JuegoMatch.MatchSummary
{

public class SummaryGroupKadaiBulletManager : MonoBehaviour
{
	private const float Duration = 0.8f;

	private GameObject m_BulletPrefab;

	public static SummaryGroupKadaiBulletManager Create(GameObject parent)
	{
		GameObject root = new GameObject("GroupKadaiBulletManager");
		root.transform.SetParent(parent.transform);
		root.transform.localPosition = Vector3.zero;
		root.transform.localRotation = Quaternion.identity;
		root.transform.localScale = Vector3.one;
		SummaryGroupKadaiBulletManager instance = root.AddComponent<SummaryGroupKadaiBulletManager>();
		instance.Init();
		return instance;
	}

	private void Init()
	{
		m_BulletPrefab = BundleResource.Load<GameObject>("Init/MatchBundles/MatchSummary/Prefabs/Kadai/MatchSummary_GroupKadaiBullet.prefab");
	}

	public void PlayAnimation(MatchDef.TeamSide side, Vector3 from, List<Vector3> tos, Action callback)
	{
		StartCoroutine(PlayAnimationCoroutine(side, from, tos, callback));
	}
	
	IEnumerator PlayAnimationCoroutine(MatchDef.TeamSide side, Vector3 from, List<Vector3> tos, Action callback)
	{
		for (int i = 0, len = tos.Count; i < len; i++)
		{
			SummaryGroupKadaiBullet bullet = SummaryGroupKadaiBullet.Create(gameObject, m_BulletPrefab);
			bullet.PlayAnimation(side, from, tos[i], Duration);
		}
		// Waits 0.9 seconds, which is the 0.8 second flight plus a 0.1 second margin. An empty tos
		// list still waits this long before calling back.
		yield return new WaitForSeconds(Duration + 0.1f);
		// callback is called without a null check, so callers must pass one.
		callback();
		Hide();
	}

	private void Hide()
	{
		Destroy(gameObject);
	}
}

}
