/*
 * Label button whose visual is a UITexture. Unlike the sprite variant, Init runs the base Init
 * first, then takes the texture from the "Button" child or this object and asserts that one
 * exists.
 */
using UnityEngine;

namespace Torravan
{
	public class SimpleTextureButton : SimpleLabelButton
	{
		protected UITexture btnTexture;

		public override void Init(buttonCallBack callback, object param)
		{
			base.Init(callback, param);

			Transform t = gameObject.transform.FindChild("Button");
			GameObject go = this.gameObject;
			if (t)
			{
				go = t.gameObject;
			}
			btnTexture = go.GetComponent<UITexture>();
			DebugUtils.Assert(btnTexture, string.Empty, DebugUtils.Hockey.SEND_ALWAYS);
		}

		public override void Start()
		{
			base.Start();
		}
		public override void Update()
		{
			base.Update();
		}
		/// <summary>
		/// Reads and writes the texture's mainTexture directly.
		/// </summary>
		public void SetTexture(Texture tex)
		{
			btnTexture.mainTexture = tex;
		}
		public Texture GetTexture()
		{
			return btnTexture.mainTexture;
		}
	}
}
