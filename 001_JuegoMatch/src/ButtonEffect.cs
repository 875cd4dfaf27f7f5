using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The highlight on a home menu button while banners of its kind run: the effect and highlight
/// show, the label and ribbon carry the first banner's title and the number of banners, and a
/// press of the button (onSubmit) turns the highlight off.
/// </summary>
public class ButtonEffect
{
	private GameObject effect;
	private GameObject highlight;
	private GameObject ribbon;
	private GameObject label;
	private UILabel labelLabel;
	private UILabel ribbonLabel;

	public bool hasHeader { get; private set; }

	public ButtonEffect(GameObject effect, GameObject highlight, GameObject ribbon, GameObject label, UILabel labelLabel, UILabel ribbonLabel)
	{
		this.effect = effect;
		this.highlight = highlight;
		this.ribbon = ribbon;
		this.label = label;
		this.labelLabel = labelLabel;
		this.ribbonLabel = ribbonLabel;
	}

	public void Setup(Banner.BANNER_TYPE type)
	{
		List<BannerProperty> banners = EventProxy.instance.GetHomeBannerSortedList(type);
		bool any = banners.Count > 0;
		string title = any ? banners[0].GetTitleText() : null;
		hasHeader = !string.IsNullOrEmpty(title);
		effect.SetActive(any);
		highlight.SetActive(any);
		label.SetActive(hasHeader);
		labelLabel.text = title ?? "";
		ribbon.SetActive(banners.Count > 1);
		ribbonLabel.text = banners.Count.ToString();
	}

	public void onSubmit()
	{
		highlight.SetActive(false);
	}
}
