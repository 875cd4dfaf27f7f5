/*
 * Keeps a projector blob shadow one unit above its parent every frame, aimed straight down, with
 * its up axis on the parent's forward so the shadow turns with it.
 */
using UnityEngine;

namespace JuegoMatch
{
	[RequireComponent(typeof(Projector))]
	public class BlobShadowController : GameBehaviour
	{
		private Transform mTransform;
		private Transform mParentTransform;

		protected override void Awake ()
		{
			base.Awake ();
			// The parent is cached once, so the object needs a parent before Awake runs.
			this.mTransform = this.GetTransform ();
			this.mParentTransform = this.GetTransform ().parent;
		}

		private void Update()
		{
			var offset = Vector3.up;
			this.mTransform.position = this.mParentTransform.position + offset;
			this.mTransform.rotation = Quaternion.LookRotation (-offset, this.mParentTransform.forward);
		}
	}
}
