// Stand-in for UniRate (store rating prompt): holds the prompt texts and counts logged events; no
// store and no dialog exist here, so no prompt is shown.
using UnityEngine;

public class UniRate : MonoBehaviour
{
	static UniRate instance;

	public string messageTitle;
	public string message;
	public string cancelButtonLabel;
	public string remindButtonLabel;
	public string rateButtonLabel;
	public int eventCount;

	public static UniRate Instance
	{
		get
		{
			if (instance == null) instance = new GameObject("UniRateManager").AddComponent<UniRate>();
			return instance;
		}
	}

	public void LogEvent(bool canPromptForRating)
	{
		eventCount++;
	}
}
