using UnityEngine;

namespace JuegoMatch
{
	// ローカル座標
	[ExecuteInEditMode]
	public class FixedTarget : MonoBehaviour
	{
		public Transform targetTransform;
		public float targetY;
		public float angleX;
		public float angleY;
		public float radius;

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}
	}
}
