/*
 * AllocateTemporaryRT removes the first matching free texture from the list or creates and Creates
 * a new one; ReleaseTemporaryRT appends. A handed-out texture stays off the list until released,
 * so another request meanwhile gets a different one.
 */
using System.Collections.Generic;
using UnityEngine;

// Released render textures are kept and handed out again for the same size, depth and format.
public static class PostEffectTexturesCache
{
	private static readonly List<RenderTexture> s_freeRTs = new List<RenderTexture>();

	public static RenderTexture AllocateTemporaryRT( int width, int height, int depth, RenderTextureFormat format )
	{
		for( int i = 0; i < s_freeRTs.Count; ++i )
		{
			RenderTexture rt = s_freeRTs[i];
			if( rt.width == width && rt.height == height && rt.depth == depth && rt.format == format )
			{
				s_freeRTs.RemoveAt( i );
				return rt;
			}
		}
		RenderTexture newRT = new RenderTexture( width, height, depth, format );
		newRT.Create();
		return newRT;
	}

	public static void ReleaseTemporaryRT( RenderTexture rt )
	{
		// The Contains check stops a texture released twice from sitting in the list twice, where
		// two allocations could both take it; null is ignored.
		if( null != rt && !s_freeRTs.Contains( rt ) )
		{
			s_freeRTs.Add( rt );
		}
	}
}
