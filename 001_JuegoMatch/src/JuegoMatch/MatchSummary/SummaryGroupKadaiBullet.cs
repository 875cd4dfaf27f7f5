/*
 * One bullet with a trail, tinted in its team's colour, that flies from one world point to another
 * over a given time.
 */
using UnityEngine;

namespace JuegoMatch.MatchSummary
{
public class SummaryGroupKadaiBullet : MonoBehaviour
{
	[SerializeField]
	private TrailRenderer m_TrailRenderer;

	public static SummaryGroupKadaiBullet Create(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)GameObject.Instantiate(prefab);
		go.transform.SetParent(parent.transform);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		SummaryGroupKadaiBullet bullet = go.GetComponent<SummaryGroupKadaiBullet>();
		bullet.Init();
		return bullet;
	}

	private void Init()
	{
	}

	/// <summary>
	/// Unity calls Reset in the editor when the component is added or reset. It fills the trail
	/// reference from the child named Trail.
	/// </summary>
	private void Reset()
	{
		Transform tr = transform;
		m_TrailRenderer = tr.FindChild("Trail").GetComponent<TrailRenderer>();
	}

	public void PlayAnimation(MatchDef.TeamSide side, Vector3 from, Vector3 to, float duration)
	{
		Color trailColor = Torravan.SingletonMono<MatchSummaryPlayerMaterial>.instance.GetTeamColor(side);
		m_TrailRenderer.material.SetColor("_TintColor", trailColor);

		transform.position = from;
		// easeInCirc starts slowly and speeds up toward the end, so the bullet moves fastest as it
		// reaches its target.
		iTween.MoveTo(gameObject, iTween.Hash(
			"position", to,
			"delay", 0,
			"time", duration,
			"easeType", iTween.EaseType.easeInCirc
		));
	}
}

}
