/*
 * Appends each name passed to OnAnimationEvent to a public list, keeping order and duplicates.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaHelper : MonoBehaviour 
{
	
	public List<string> animationEvents = new List<string>();

	void OnAnimationEvent(string name) 
	{
		animationEvents.Add(name);
	}

}
