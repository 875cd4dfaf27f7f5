/*
 * Sets the ParticleSystem renderer's material to render queue 4000, the overlay range, once at
 * Start.
 */
using UnityEngine;

/// <summary>
/// パーティクルをNGUIの上に表示するときに使用する
/// </summary>
public class NGUIOverParticleRenderQueue : MonoBehaviour {

	const int OverRenderQueue = 4000;

	void Start()
    {
		gameObject.GetComponent<ParticleSystem>().GetComponent<Renderer>().material.renderQueue = OverRenderQueue;
	}

}
