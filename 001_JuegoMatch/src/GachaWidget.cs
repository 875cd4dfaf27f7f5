/*
 * Fills a scout banner's title and detail labels from the first meta of a gacha event, and
 * forwards scout-button releases to a registered callback along with that event. SetEventObject
 * needs an event with at least one meta. The callback is read only at release time, so it can be
 * set before or after the event.
 */
using UnityEngine;

public class GachaWidget : MonoBehaviour {

	private FOX3api.ClientGachaEvent gachaEvent;

	public delegate void ScoutButtonDelegate(FOX3api.ClientGachaEvent eventObject);
	private ScoutButtonDelegate callback;

	public void SetEventObject(FOX3api.ClientGachaEvent gachaEvent)
	{
		this.gachaEvent = gachaEvent;
		InitVisuals();
	}

	private void InitVisuals()
	{
		// Set title text
		var TitleText = gameObject.transform.Find("BottomLabel/Title").gameObject.GetComponent<UILabel>();
		TitleText.text = gachaEvent.metas[0].titleText;

		// Set effect text
		var EffectText = gameObject.transform.Find("BottomLabel/Label").gameObject.GetComponent<UILabel>();
		EffectText.text = gachaEvent.metas[0].detailsText;

		// Register scout button release handler
		var ButtonTrigger = gameObject.transform.Find("ScoutButton/Button").gameObject.GetComponent<UIEventTrigger>();
		ButtonTrigger.onRelease.Add(new EventDelegate(ScoutButtonReleased));
	}

	private void ScoutButtonReleased()
	{
		// Call back function to do more stuff.
		if(callback != null)
		{
			callback(gachaEvent);
		}
	}

	private void SetInfoUrl(string url)
	{
	}


	private void SetBannerUrl(string bannerUrl)
	{
	}

	public void SetWidgetButtonCallback(ScoutButtonDelegate callback)
	{
		this.callback = callback;
	}
}
