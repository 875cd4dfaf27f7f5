using UnityEngine;

namespace JuegoMatch
{
	/// <summary>
	/// Marks a fixed match camera by name.
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class FixedCameraInfo : MonoBehaviour
	{
		public string cameraName;

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update() {
		
		}
	}
}
