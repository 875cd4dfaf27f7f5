// Stand-in for UniRate (store rating prompt): holds the prompt texts; no store and no dialog exist
// here, so a logged event never leads to a prompt.
using UnityEngine;

public class UniRate : MonoBehaviour
{
	static UniRate instance;

	public string messageTitle;
	public string message;
	public string cancelButtonLabel;
	public string remindButtonLabel;
	public string rateButtonLabel;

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
	}
}
