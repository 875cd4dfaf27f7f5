using UnityEngine;
using Torravan;

/// <summary>
/// The in-match ability panel that MatchManager opens once, on the first tap of the ability
/// button; it lives on the match manager's object.
/// </summary>
public class InteractiveAvility : MonoBehaviour
{
	public static InteractiveAvility Create(GameObject parent)
	{
		return GameObjectHelper.TryAddComponent<InteractiveAvility>(parent);
	}
}
