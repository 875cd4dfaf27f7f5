/*
 * Serializable pair linking a player's skinned body renderer with its body mesh.
 */
using System;
using UnityEngine;

[Serializable]
public struct PlayerModelRefInfo
{
	public SkinnedMeshRenderer BodyRenderer;
	public Mesh BodyMesh;
}
