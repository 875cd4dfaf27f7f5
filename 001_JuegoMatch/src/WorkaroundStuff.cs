/*
 * Tears down render-texture cameras and render textures using Destroy with a 3-second delay. Each
 * camera is first moved to the Default layer, detached from its parent, disabled and deactivated,
 * so it stops rendering at once while the actual destruction waits.
 */
using System;
using UnityEngine;

public static class WorkaroundStuff
{
	public const float DestroyDelayTime = 3.0f;

	public static void DestroyRenderTextureCameras(Camera[] cameras)
	{
		for (int i = 0; i < cameras.Length; i++) {
			DestroyRenderTextureCamera(cameras[i]);
		}
	}

	public static void DestroyRenderTextureCamera(Camera camera)
	{
		Torravan.GameObjectHelper.ChangeLayer(camera.gameObject, (int)LayerDef.Layer.Default);
		camera.gameObject.transform.parent = null;
		camera.enabled = false;
		camera.gameObject.SetActive(false);
		UnityEngine.Object.Destroy(camera.gameObject, DestroyDelayTime);
	}

	public static void DestroyRenderTexture(RenderTexture rt)
	{
		UnityEngine.Object.Destroy(rt, DestroyDelayTime);
	}
}
