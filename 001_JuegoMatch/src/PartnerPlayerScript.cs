/*
 * Lets a partner-player UI object report taps. On release of its UIEventTrigger it starts a
 * coroutine that waits for the end of the frame and then hands its GameObject and stored player
 * index to the registered callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PartnerPlayerScript : MonoBehaviour
{
	
	public delegate void PartnerPlayerCallback(GameObject go, int playerIndex);

	private PartnerPlayerCallback callback;
	private int playerIndex = -1;

    public void SetPlayerIndex(int index)
    {
        playerIndex = index;
    }

    public int GetPlayerIndex()
	{
		return this.playerIndex;
	}

	public void SetPlayerCallback(PartnerPlayerCallback callback)
	{
		this.callback = callback;
	}

	void Start()
	{
		// Assigning a new list replaces any release handlers already on the trigger.
		gameObject.GetComponent<UIEventTrigger>().onRelease = new List<EventDelegate>
        {
			new EventDelegate(this.OnPartnerPressed)
		};
	}

	void OnPartnerPressed()
	{
		StartCoroutine(CallbackCoroutine());
	}

	IEnumerator CallbackCoroutine()
	{
		// playerIndex is -1 until SetPlayerIndex is called, and if no callback is set the tap is
		// dropped.
		yield return new WaitForEndOfFrame();
		if (callback != null)
        {
			callback(gameObject, playerIndex);
		}
	}
}
