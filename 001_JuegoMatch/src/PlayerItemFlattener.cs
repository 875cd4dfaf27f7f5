/*
 * Exposes one shared constant, the default render-texture format ARGB32.
 */
using UnityEngine;

public static class PlayerItemFlattener
{
	public const RenderTextureFormat DEFAULT_RT_FORMAT = RenderTextureFormat.ARGB32;
}
