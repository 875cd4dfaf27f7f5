/*
 * Switches the sprite on this object's UISprite between the chosen and unchosen page-dot names.
 */
using UnityEngine;

public class WidgetCommonDot : MonoBehaviour {

	private const string DOT_ON = "Common_Page01";
	private const string DOT_OFF = "Common_Page02";

	public void SetAsChosen(bool value)
	{
		var sprite = gameObject.GetComponent<UISprite>();
		sprite.spriteName = value ? DOT_ON : DOT_OFF;
	}

}
