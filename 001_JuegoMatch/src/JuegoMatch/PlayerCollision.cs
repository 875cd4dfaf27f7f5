/*
 * Copies colliders from one player rig onto another rig whose bones are arranged the same way.
 * Init walks the subtree under "LODModels/References/Mid/Reference" and records each collider by
 * its slash-joined path, starting with the root's own name (for example "Reference/Spine").
 * CopyCollider(GameObject) later walks the same subtree on a second player. Wherever a bone has no
 * collider but its path was recorded, it adds a matching one. Init must run first, because the
 * public copy only reads the recorded map.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JuegoMatch
{
	public class PlayerCollision
	{
		/// <summary>
		/// Keys are bone paths and values are colliders on the source rig; a later bone with the
		/// same path overwrites an earlier entry.
		/// </summary>
		Dictionary<string, Collider> colliderPath = new Dictionary<string, Collider>();

		public PlayerCollision()
		{
		}

		public void Init(GameObject playerCollision)
		{
			// Re-running Init discards entries from any previous source rig.
			this.colliderPath = new Dictionary<string, Collider>();
			Transform tr = playerCollision.transform.FindChild("LODModels/References/Mid/Reference");
			SearchCollider(tr, string.Empty);
		}

		void SearchCollider(Transform trans, string path)
		{
			Collider collider = trans.gameObject.GetComponent<Collider>();
			if (collider) {
				colliderPath[path + trans.name] = collider;
			}

			for (int i = 0; i < trans.childCount; i++) {
				Transform tr = trans.GetChild(i);
				// The child's prefix gains this node's name, so the paths match the keys the copy
				// pass builds the same way.
				SearchCollider(tr, path + trans.name + "/");
			}
		}

		void CopyCollider(Transform trans, string path)
		{
			Collider collider = trans.gameObject.GetComponent<Collider>();
			// A bone that already has a collider is left as it is, so running the copy twice adds
			// no duplicates.
			if (collider == null) {
				string name = path + trans.name;
				if (this.colliderPath.ContainsKey(name)) {
					CopyColliderComponent(trans.gameObject, this.colliderPath[name]);
				}
			}

			for (int i = 0; i < trans.childCount; i++) {
				Transform tr = trans.GetChild(i);
				CopyCollider(tr, path + trans.name + "/");
			}
		}

		void CopyColliderComponent(GameObject go, Collider collider)
		{
			// The exact type is compared, so only these three collider types are copied and any
			// other collider on the source is skipped.
			if (collider.GetType() == typeof(CapsuleCollider)) {
				CapsuleCollider capsuleCollider = (CapsuleCollider)collider;
				CapsuleCollider c = go.AddComponent<CapsuleCollider>();
				c.isTrigger = capsuleCollider.isTrigger;
				c.material = capsuleCollider.material;
				c.center = capsuleCollider.center;
				c.radius = capsuleCollider.radius;
				c.height = capsuleCollider.height;
				c.direction = capsuleCollider.direction;
			}

			if (collider.GetType() == typeof(SphereCollider)) {
				SphereCollider sphereCollider = (SphereCollider)collider;
				SphereCollider s = go.AddComponent<SphereCollider>();
				s.isTrigger = sphereCollider.isTrigger;
				s.material = sphereCollider.material;
				s.center = sphereCollider.center;
				s.radius = sphereCollider.radius;
			}

			if (collider.GetType() == typeof(BoxCollider)) {
				BoxCollider boxCollider = (BoxCollider)collider;
				BoxCollider f = go.AddComponent<BoxCollider>();
				f.isTrigger = boxCollider.isTrigger;
				f.material = boxCollider.material;
				f.center = boxCollider.center;
				f.size = boxCollider.size;
			}
		}

		public void CopyCollider(GameObject player)
		{
			// This looks up the same child path that Init used, so the paths on both rigs start
			// from the same root name.
			Transform tr = player.transform.FindChild("LODModels/References/Mid/Reference");
			CopyCollider(tr, string.Empty);
		}
	}
}
