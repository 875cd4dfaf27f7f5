/*
 * Adds an optional child UILabel named "Label" to the base button. Init finds the label before
 * running the base Init and afterwards turns off its gradient.
 */
using UnityEngine;

namespace Torravan
{
	public class SimpleLabelButton : SimpleButtonBase
	{
		public UILabel label { get; protected set; }

		public override void Init(buttonCallBack callback, object param)
		{
			Transform t = gameObject.transform.FindChild("Label");

			if (t)
			{
				GameObject go = t.gameObject;
				label = go.GetComponent<UILabel>();
			}

			base.Init(callback, param);

			if (label)
			{
				label.applyGradient = false;
			}
		}
		public void SetLabel(string text)
		{
			// The label setters do nothing when Init found no "Label" child.
			if (label)
			{
				label.text = text;
			}
		}
		public void SetLabelColor(Color32 color)
		{
			if (label)
			{
				label.color = color;
			}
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
