/*
 * Label button whose visual is a UISprite on the "Button" child, or on this object if there is no
 * such child. Init caches the sprite before the base Init, then sets the pressed tint to white.
 * The setters change the UIButton's sprite names or the sprite's size and collider.
 */
using UnityEngine;
using System;

namespace Torravan
{
	public class SimpleSpriteButton : SimpleLabelButton
	{
		protected UISprite btnSpr;

		public override void Init(buttonCallBack callback, object param)
		{
			Transform t = gameObject.transform.FindChild("Button");
			GameObject go = this.gameObject;
			if (t)
			{
				go = t.gameObject;
			}
			btnSpr = go.GetComponent<UISprite>();

			base.Init(callback, param);

			button.pressed = Color.white;
		}
		public void SetSpriteName(string sprName)
		{
			btnSpr.enabled = true;
			// A null or empty name hides the sprite and leaves normalSprite unchanged.
			if (String.IsNullOrEmpty(sprName))
			{
				btnSpr.enabled = false;
				return;
			}
			button.normalSprite = sprName;
		}
		public string GetSpriteName()
		{
			return button.normalSprite;
		}

		public void SetPressedSpriteName(string sprName)
		{
			button.pressedSprite = sprName;
		}

		public void SetDimensions(int w, int h)
		{
			btnSpr.SetDimensions(w, h);
		}

		public void SetColliderSize(int w, int h)
		{
			// Auto-resize is turned off so sprite resizing does not override this manual size; z
			// becomes 0.
			btnSpr.autoResizeBoxCollider = false;
			btnCollider.size = new Vector3(w, h);
		}

		public override void Start()
		{
			base.Start();
		}
		public override void Update()
		{
			base.Update();
		}
	}
}
