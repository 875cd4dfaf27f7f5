/*
 * Each frame forces this object's local x and/or y to fixed values, writing the transform only
 * when an axis is locked.
 */
using UnityEngine;

public class NGUIAnchorLock : MonoBehaviour
{
	public bool		lockX;
	public float	xPosition;
	public bool		lockY;
	public float	yPosition;

	void Update ()
	{
		Vector3 position = gameObject.transform.localPosition;

		bool update = false;

		if(lockX == true)
		{
			position.x = xPosition;
			update = true;
		}

		if(lockY == true)
		{
			position.y = yPosition;
			update = true;
		}

		if(update == true)
		{
			gameObject.transform.localPosition = position;
		}
	}
}
