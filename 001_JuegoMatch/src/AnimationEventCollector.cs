/*
 * Records the name of each animation event received into a public list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationEventCollector : MonoBehaviour
{
	public List<string> animationEvents = new List<string>();
	private void OnAnimationEvent(string name)
	{
		animationEvents.Add(name);
	}
}
