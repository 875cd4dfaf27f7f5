/*
 * Shows one day of the season as a marker in one of three states (past, current or future), plus
 * an optional rank label. Start hides all the markers and the label, and the setters then switch
 * on only the parts that are needed.
 */
using UnityEngine;
using Torravan;

namespace PvpLeague
{
	public class WidgetPvpLeagueTopDay : MonoBehaviour
	{
		public enum Status
		{
			Past,
			Current,
			Future,
		}

		// 光の玉関連.
		[SerializeField]
		[Header("光の玉")]
		private Transform m_IconPast;
		[SerializeField]
		private Transform m_IconCurrent;
		[SerializeField]
		private Transform m_IconFuture;

		// 順位.
		[SerializeField]
		[Header("順位")]
		private UILabel m_RankResult;

		private void Reset()
		{
			Transform parent = this.transform;

			// 光の玉.
			Transform points = parent.FindChild("Icons");
			this.m_IconPast = points.FindChild("Past");
			this.m_IconCurrent = points.FindChild("Current");
			this.m_IconFuture = points.FindChild("Future");

			// 順位.
			Transform rankResult = parent.FindChild("RankResult");
			this.m_RankResult = rankResult.GetComponent<UILabel>();
		}

		/// <summary>
		/// Because this hides everything, SetDayStatus and SetResult take effect only if they are
		/// called after Start has run.
		/// </summary>
		private void Start()
		{
			m_IconPast.gameObject.SetActive(false);
			m_IconCurrent.gameObject.SetActive(false);
			m_IconFuture.gameObject.SetActive(false);
			m_RankResult.gameObject.SetActive(false);
		}

		/// <summary>
		/// 日付の状態を設定します.
		/// </summary>
		public void SetDayStatus(Status status)
		{
			this.SetPointIcon(status);
		}

		/// <summary>
		/// 玉のスプライトを設定します.
		/// </summary>
		private void SetPointIcon(Status status)
		{
			Transform target = null;
			switch (status)
			{
				case Status.Past:
					target = m_IconPast;
					break;
				case Status.Current:
					target = m_IconCurrent;
					break;
				case Status.Future:
					target = m_IconFuture;
					break;
			}
			// Only the chosen marker is switched on and none are switched off, so a second call
			// with another status leaves two markers visible.
			if (target != null)
			{
				target.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// 順位情報を設定します.
		/// </summary>
		public void SetResult(string rank,Color color)
		{
			m_RankResult.gameObject.SetActive(true);
			m_RankResult.text = rank;
			m_RankResult.color = color;
		}
	}
}
