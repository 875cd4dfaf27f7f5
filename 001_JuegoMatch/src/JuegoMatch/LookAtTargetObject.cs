/*
 * Aims this transform at targetTransform with world up each LateUpdate, and in the editor through
 * ExecuteInEditMode, unless no target is set or isIgnoreTarget is true; LookatSupport only carries
 * a follow transform and a ground flag.
 */
using UnityEngine;

namespace JuegoMatch {
	[ExecuteInEditMode]
	public class LookAtTargetObject : MonoBehaviour {
		public UnityEngine.Transform targetTransform;

		public bool isIgnoreTarget;

		void Awake() {
		}

		void Start(){
		}

		void UpdateEditor() {
			if(this != null && enabled) {
				UpdateLookAtTarget();
			}
		}

		public void UpdateLookAtTarget() {
			if(targetTransform == null || isIgnoreTarget) {
				return;
			}
			transform.LookAt(targetTransform.position, Vector3.up);
		}

		public void Update(){
		}

		public void LateUpdate() {
			UpdateLookAtTarget();
		}
	}

	public class LookatSupport : MonoBehaviour {
		public UnityEngine.Transform followTransform;
		public bool isOnGround = false;
		void Start () {
		
		}
		
		void Update () {
		}
	}
}
