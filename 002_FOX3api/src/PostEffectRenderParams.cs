/*
 * Inputs for a post-effect pass: the source render texture and the camera's near and far clip
 * distances.
 */
using UnityEngine;

public struct PostEffectRenderParams {
	public RenderTexture MainInputRT;
	public float CameraNear;
	public float CameraFar;
}
