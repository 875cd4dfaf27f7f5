/*
 * Shows a kadai's description text on a sliding panel. Show activates the panel, copies the
 * description from the kadai config and tweens it in. Hide tweens it out and then deactivates it,
 * or deactivates it at once when forced.
 */
using UnityEngine;
using Torravan;
using FOX3api;

namespace JuegoMatch
{
	public class MatchKadaiDescription : MonoBehaviour
	{
		[SerializeField]
		private TweenPosition				m_TweenPosition;				// ポジション変更
		[SerializeField]
		private UILabel						m_Label;						// ラベル

		#region Public method
		/// <summary>
		/// 生成
		/// </summary>
		public static MatchKadaiDescription Create(GameObject go)
		{
			var instance = go.GetComponent<MatchKadaiDescription>();

			instance.Init();

			return instance;
		}
		#endregion

		#region Private method
		private void Init()
		{
			m_TweenPosition.ResetToBeginning();
		}

		private void Reset()
		{
			var transform = base.transform;

			m_TweenPosition = transform.GetComponent<TweenPosition>();
			m_Label = transform.FindChild("Label").GetComponent<UILabel>();
		}

		/// <summary>
		/// プリレンダリング
		/// </summary>
		public void PreRender()
		{
		}

		/// <summary>
		/// 表示
		/// </summary>
		public void Show(int kadaiId)
		{
			gameObject.SetActive(true);

			// 課題の説明を取得
			var kadai = SingletonMono<KadaiProxy>.instance.GetConfigKadaiItemById(kadaiId);
			// An unknown id leaves the label's previous text unchanged.
			if (kadai != null)
			{
				m_Label.text = kadai.description;
			}

			// Clears any deactivate handler from a previous normal Hide before playing forward.
			m_TweenPosition.onFinished.Clear();
			m_TweenPosition.PlayForward();
		}

		/// <summary>
		/// 非表示
		/// </summary>
		public void Hide(bool isForce)
		{
			if (!isForce)
			{
				m_TweenPosition.SetOnFinished(delegate()
				{
					gameObject.SetActive(false);
				});
				m_TweenPosition.PlayReverse();
			}
			else
			{
				m_TweenPosition.ResetToBeginning();
				transform.localPosition = m_TweenPosition.from;
				gameObject.SetActive(false);
			}
		}
		#endregion
	}
}
