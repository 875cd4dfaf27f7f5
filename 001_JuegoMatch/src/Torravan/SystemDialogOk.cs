using UnityEngine;

namespace Torravan
{
	/// <summary>
	/// One-button dialog that shows a single centered "OK" button.
	/// </summary>
	public class SystemDialogOk : SystemDialogBase
	{
		public class InitParam : SystemDialogBase.InitParam
		{
			/// <summary>
			/// OKボタンのダイアログの初期化パラメーター作成
			/// SystemDialogOkのInitParamを渡して下さい
			/// </summary>
			/// <returns>The init parameter.</returns>
			/// <param name="size">Size.</param>
			/// <param name="title">Title.</param>
			/// <param name="message">Message.</param>
			/// <param name="callback">Callback.</param>
			public static SystemDialogOk.InitParam Create(
				Vector2 size,
				string title,
				string message,
				SimpleButtonBase.buttonCallBack callback
				)
			{
				// Builds the parameter object from fixed values: ButtonType.One and an "OK" center
				// label, so Create only needs the size, text and callback.
				SystemDialogOk.InitParam param = new SystemDialogOk.InitParam();
				param.buttonType = SystemDialogBase.ButtonType.One;
				param.size = size;
				param.title = title;
				param.message = message;
				param.buttonCenter = "OK";
				param.callback = callback;

				return param;
			}
		}


		/// <summary>
		/// インスタンスの生成
		/// </summary>
		/// <returns>The create.</returns>
		/// <param name="go">Go.</param>
		/// <param name="initParam">Init parameter.</param>
		public static SystemDialogOk Create (GameObject go , InitParam initParam) {
			SystemDialogOk com = go.AddComponent <SystemDialogOk> ();
			com.Init(initParam);
			return com;
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="initParam">Init parameter.</param>
		private void Init (InitParam initParam) {
			// Runs the shared setup; this class adds nothing beyond the preset parameters.
			base.Init(initParam);
		}

		public override void Start () {
			base.Start ();
		}
		
		public override void Update () {
			base.Update ();
		}
	}
}
