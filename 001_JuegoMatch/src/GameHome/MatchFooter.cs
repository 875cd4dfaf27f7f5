/*
 * Each frame it forces this object's local x and/or y to fixed values, overriding any other
 * movement on the locked axes; it writes the transform only when an axis is locked.
 */
using UnityEngine;

namespace GameHome {
	public class MatchFooter : MonoBehaviour
	{
		public bool	lockX;								// Xの値を固定するかどうか
		public float xPosition;							// 固定するXの値
		public bool lockY;								// Yの値を固定するかどうか
		public float yPosition;							// 固定するYの値

		private void Update ()
		{
			Vector3 localPos = gameObject.transform.localPosition;

			bool modified = false;
			if ( lockX )
			{
				localPos.x = xPosition;
				modified = true;
			}
			if ( lockY )
			{
				localPos.y = yPosition;
				modified = true;
			}

			if ( modified )
				gameObject.transform.localPosition = localPos;
		}
	}
}
