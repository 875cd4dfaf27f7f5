/*
 * Saves the object's local position, rotation and scale when Create runs Init. Clear restores
 * those saved values, so any movement made in between is undone.
 */
using UnityEngine;

namespace JuegoMatch.MatchSummary
{
	public class WideCamera : MonoBehaviour
	{
		Vector3 DefaultPosition;
		Quaternion DefaultRotation;
		Vector3 DefaultScale;

		public static WideCamera Create(GameObject go)
		{
			WideCamera instance = go.GetComponent<WideCamera>();
			instance.Init();

			return instance;
		}

		void Init()
		{
			Transform transform = this.transform;
			DefaultPosition = transform.localPosition;
			DefaultRotation = transform.localRotation;
			DefaultScale = transform.localScale;
		}

		public void Clear()
		{
			Transform transform = this.transform;
			transform.localPosition = DefaultPosition;
			transform.localRotation = DefaultRotation;
			transform.localScale = DefaultScale;
		}
	}
}
