/*
 * Wraps the coach image. Create binds to an existing component and builds a KadaiManagerItem for
 * the current manager. Show slides the image in with a position tween, and Hide slides it back and
 * deactivates the object, the inactive state that MatchKadaiCoach checks to know the hide has
 * finished.
 */
using UnityEngine;
using Torravan;
using FOX3api;

namespace JuegoMatch
{
	public class MatchKadaiCoachImage : GameBehaviour
	{
		[SerializeField]
		private TweenPosition				m_TweenPosition;				// ポジション変更
		[SerializeField]
		private UIWidget					m_ManagerImageBase;				// マネージャー画像

		/**
		 * フィールド
		 */
		private	KadaiManagerItem			m_KadaiManagerItem	= null;		// カイダーマネージャーアイテム

		#region Public method
		/// <summary>
		/// 生成
		/// </summary>
		public static MatchKadaiCoachImage Create(GameObject go)
		{
			var instance = go.GetComponent<MatchKadaiCoachImage>();

			instance.Init();

			return instance;
		}
		#endregion

		#region Private method
		private void Init()
		{
			// Resetting the tween makes the first Show start from the tween's start position.
			m_TweenPosition.ResetToBeginning();

			var kadaiManagerId = SingletonMono<KadaiProxy>.instance.currentKadaiManagerId;
			var faceType = KadaiManagerItem.FaceType.Normal;
			m_KadaiManagerItem = KadaiManagerItem.Create(m_ManagerImageBase.gameObject, new KadaiManagerItem.Options
			{
				configKadaiManager = SingletonMono<KadaiProxy>.instance.GetConfigKadaiManagerById(kadaiManagerId),
				faceType = faceType,
				scale = Vector3.one,
				depth = m_ManagerImageBase.depth,
			});

			// 並び順を考慮して位置調整
			var size = m_ManagerImageBase.localSize;
			// Puts the item at the base widget's top-left corner; a 200×100 base gives (-100, 50).
			m_KadaiManagerItem.transform.localPosition = new Vector3(-size.x / 2, size.y / 2);
		}

		private void Reset()
		{
			// In the editor, Unity calls Reset when the component is added or reset, and this
			// fills the serialized fields from this object and its "ManagerImageBase" child.
			var transform = GetTransform();

			m_TweenPosition	= transform.GetComponent<TweenPosition>();
			m_ManagerImageBase = transform.FindChild("ManagerImageBase").GetComponent<UIWidget>();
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
		public void Show()
		{
			Animate();
		}

		/// <summary>
		/// アニメーションを再生
		/// </summary>
		private void Animate()
		{
			gameObject.SetActive(true);

			// Clears any deactivate handler left by an earlier normal Hide, so it cannot switch
			// the object off at the end of this forward play.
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
				// The handler deactivates the object only after the reverse tween finishes.
				m_TweenPosition.PlayReverse();
			}
			else
			{
				m_TweenPosition.ResetToBeginning();
				// A forced hide snaps to the tween's start position and deactivates within this
				// call.
				transform.localPosition = m_TweenPosition.from;
				gameObject.SetActive(false);
			}
		}
		#endregion
	}
}
