/*
 * Keeps a goal's cloth and its skinned mesh renderer enabled only while this component is. Callers
 * can set the single sphere the cloth collides with or clear the cloth's accumulated transform
 * motion.
 */
using UnityEngine;

public class GoalController : GameBehaviour {
	
	[SerializeField]
	private Cloth m_goalCloth;
	[SerializeField]
	private SkinnedMeshRenderer m_clothSkinnedMeshRenderer;
	
	void OnEnable() {
		m_goalCloth.enabled = true;
		m_clothSkinnedMeshRenderer.enabled = true;
	}
	
	void OnDisable() {
		m_goalCloth.enabled = false;
		m_clothSkinnedMeshRenderer.enabled = false;
	}
	
	public void SetClothCollider(SphereCollider collider) {
		// A null second collider makes the pair a single sphere. Any cloth sphere colliders
		// assigned before are replaced.
		ClothSphereColliderPair[] clothPairs = new ClothSphereColliderPair[]{new ClothSphereColliderPair(collider,null)};
		m_goalCloth.sphereColliders = clothPairs;
	}

	public void ClearClothMotion() {
		m_goalCloth.ClearTransformMotion();
	}
}
