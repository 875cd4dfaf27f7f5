/*
 * Post-effect helpers: near and far planes as a Vector2, a pooled downscaled copy of a texture,
 * and material draws to a texture or the screen via Graphics.Blit.
 */
using UnityEngine;

public static class PostEffectUtility
{
	public static Vector2 CalculateZNearFar( PostEffectRenderParams renderParams )
	{
		return new Vector2( renderParams.CameraNear, renderParams.CameraFar );
	}

	// The result comes from PostEffectTexturesCache and goes back there through ReleaseTemporaryRT.
	public static RenderTexture DownSample( RenderTexture source, float ratio )
	{
		// Sizes are truncated and kept at least 1: a 1920x1080 source at ratio 0.25 gives 480x270,
		// at 0.0001 it gives 1x1.
		int width = Mathf.Max( 1, (int)( source.width * ratio ) );
		int height = Mathf.Max( 1, (int)( source.height * ratio ) );
		RenderTexture outRT = PostEffectTexturesCache.AllocateTemporaryRT( width, height, 0, source.format );
		Graphics.Blit( source, outRT );
		return outRT;
	}

	public static void DrawGLQuadToRT( Material material, RenderTexture source, RenderTexture dest )
	{
		Graphics.Blit( source, dest, material );
	}

	public static void DrawGLQuadToScreen( Material material, RenderTexture source )
	{
		Graphics.Blit( source, null, material );
	}
}
