/*
 * Groups the kadai status and description panels and shows them together for either a drop or a
 * completion. Init creates both children and starts the plate hidden. The Show methods activate
 * the plate and its children, and Hide passes the call to both children. Update switches the plate
 * off once both children have deactivated, which is what MatchKadaiCoach waits for.
 */
using UnityEngine;
using System;

namespace JuegoMatch
{
	public class MatchKadaiPlate : MonoBehaviour
	{
		[SerializeField]
		private Transform			m_DescriptionTransform;				// 課題ボード
		[SerializeField]
		private Transform			m_StatusTransform;					// 課題ステータス

		private MatchKadaiStatus	m_KadaiStatus		= null;			// 課題ステータス
		private MatchKadaiDescription	m_KadaiDescription				= null;			// 課題ボード

		#region Public method
		/// <summary>
		/// 生成
		/// </summary>
		public static MatchKadaiPlate Create(GameObject go)
		{
			var instance = go.GetComponent<MatchKadaiPlate>();

			instance.Init();

			return instance;
		}
		#endregion

		#region Private method
		private void Init()
		{
			m_KadaiDescription = MatchKadaiDescription.Create(m_DescriptionTransform.gameObject);
			m_KadaiStatus = MatchKadaiStatus.Create(m_StatusTransform.gameObject);

			// オブジェクトを非表示
			gameObject.SetActive(false);
		}

		private void Reset()
		{
			var transform = base.transform;

			m_DescriptionTransform	= transform.FindChild("Description");
			m_StatusTransform	= transform.FindChild("Status");
		}

		/// <summary>
		/// プリレンダリング
		/// </summary>
		public void PreRender()
		{
			m_KadaiDescription.PreRender();
			m_KadaiStatus.PreRender();
		}

		/// <summary>
		/// ドロップ表示
		/// </summary>
		public void ShowDrop(int kadaiId, Transform to, bool isMatch, Action effectCallback, Action completeCallback)
		{
			// Drops show the item with OrderNonAssign; the status panel then plays the drop icon
			// animation, and completeCallback goes to the drop effect.
			Show(kadaiId, MatchKadaiProgressTypes.Drop, KadaiItem.ShowType.OrderNonAssign);
			m_KadaiStatus.ShowDropIcon(to, isMatch, effectCallback, completeCallback);
		}

		/// <summary>
		/// 完了表示
		/// </summary>
		public void ShowCompletion(int kadaiId, KadaiItem.ShowType showType, Transform from, bool isMatch, Action completeCallback)
		{
			// The trail effect starts only after the status panel finishes sliding in, through the
			// appearanced handler.
			Show(kadaiId, MatchKadaiProgressTypes.Complete, showType, delegate() {
				m_KadaiStatus.ShowCompletionTrailEffect(from, isMatch, completeCallback);
			});
			// The completion icon is shown at full size at once, without the scale tween used for
			// drops.
			m_KadaiStatus.ShowCompletionIcon();
		}

		/// <summary>
		/// 表示
		/// </summary>
		private void Show(int kadaiId, MatchKadaiProgressTypes type, KadaiItem.ShowType showType, Action appearancedCallback = null)
		{
			m_KadaiStatus.Show(kadaiId, type, showType, appearancedCallback);
			m_KadaiDescription.Show(kadaiId);
			gameObject.SetActive(true);
		}

		/// <summary>
		/// 非表示
		/// </summary>
		public void Hide(bool isForce)
		{
			m_KadaiStatus.Hide(isForce);
			m_KadaiDescription.Hide(isForce);
		}

		private void Update()
		{
			// Skips frames before Init has created the children.
			if (m_KadaiStatus == null || m_KadaiDescription == null)
			{
				return;
			}

			// 子要素が非表示になったら
			if (!m_KadaiStatus.gameObject.activeInHierarchy && !m_KadaiDescription.gameObject.activeInHierarchy)
			{
				// Hide does not deactivate the plate itself; this line does, on the first frame
				// both children are off.
				gameObject.SetActive(false);
			}
		}
		#endregion
	}
}
