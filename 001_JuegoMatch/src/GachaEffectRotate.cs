using UnityEngine;

public class GachaEffectRotate : MonoBehaviour
{
	public float x;
	public float y;
	public float z;

	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The angles are applied every frame, so the spin speed depends on frame rate.
		transform.Rotate(x, y, z);
	}
}
