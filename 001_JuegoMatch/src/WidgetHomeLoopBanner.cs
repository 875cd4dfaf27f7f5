/*
 * Holds public references to one home banner's button, texture, widget and property data.
 */
using UnityEngine;
using Torravan;

public class WidgetHomeLoopBanner : MonoBehaviour {
	public GameObject		buttonObj;
	public UITexture		uiTexture;
	public UIWidget			uiWidget;
	public BannerProperty	bannerProperty;
}
