using UnityEngine;
using System;
using Torravan;
using FOX3api;

namespace JuegoMatch
{
	namespace MatchSummary
	{
		/// <summary>
		/// プレイヤー交代処理のエフェクト.
		/// </summary>
		public class JuegoTimeout : MonoBehaviour
		{
			/// <summary>
			/// ボタン.
			/// </summary>
			private SimpleSpriteButton m_Button;

			/// <summary>
			/// インスタンス生成.
			/// </summary>
			/// <param name="go">インスタンス作成したいオブジェクト.</param>
			/// <param name="callback">プレイヤー交代シーンへ遷移するボタンのコールバック.</param>
			/// <returns>JuegoTimeout.</returns>
			public static JuegoTimeout Create(GameObject go, Action callback)
			{
				var timeout = go.GetComponent<JuegoTimeout>();
				timeout.Init(callback);

				return timeout;
			}

			/// <summary>
			/// 初期化.
			/// </summary>
			/// <param name="callback">プレイヤー交代シーンへ遷移するボタンのコールバック.</param>
			private void Init(Action callback)
			{
				var tran = transform;
				var button = tran.FindChild("PlayerChangeButton").gameObject;
				// The button handler ignores its parameter and always runs the given callback.
				m_Button = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(button, (param) =>
					{
						callback();
					});

				// The timeout starts hidden; the caller must call Show to reveal it.
				Hide();
			}

			/// <summary>
			/// 表示する.
			/// </summary>
			public void Show()
			{
			    base.gameObject.SetActive(true);
			}

			/// <summary>
			/// 有効時間が終了しているか.
			/// </summary>
			/// <param name="enabled">有効時間外:false,有効時間内:true.</param>
			public void SetEnabled(bool enabled)
			{
				// Enabling or disabling the button works apart from visibility, so the button can
				// be shown greyed out.
				m_Button.SetEnable(enabled);
			}

			/// <summary>
			/// 非表示にする.
			/// </summary>
			public void Hide()
			{
			    base.gameObject.SetActive(false);
			}
		}
	}
}
