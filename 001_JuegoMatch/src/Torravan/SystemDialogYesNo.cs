/*
 * Sets up a two-button dialog whose InitParam.Create uses ButtonType.Two, with the left button
 * labelled いいえ and the right one はい. SystemDialogBase.Init then shows those two and hides the
 * centre button; the overrides only pass through to the base.
 */
using UnityEngine;

namespace Torravan
{
	public class SystemDialogYesNo : SystemDialogBase
	{
		public class InitParam : SystemDialogBase.InitParam
		{
			public static SystemDialogYesNo.InitParam Create(
				Vector2 size,
				string title,
				string message,
				SimpleButtonBase.buttonCallBack callback
				)
			{
				return new SystemDialogYesNo.InitParam ()
				{
					buttonType = ButtonType.Two,
					size = size,
					title = title,
					message = message,
					buttonLeft = "いいえ",
					buttonRight = "はい",
					callback = callback
				};
			}
		}

		public static SystemDialogYesNo Create (GameObject go , InitParam initParam) {
			SystemDialogYesNo com = go.AddComponent <SystemDialogYesNo> ();
			com.Init(initParam);
			return com;
		}

		private void Init (InitParam initParam) {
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
