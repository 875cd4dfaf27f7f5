/*
 * Drives a post-effect pass: a subclass's SetupRender prepares the material and returns a texture
 * whose size and format describe the pass, then the material is drawn as a quad to the screen or
 * into a temporary texture. Subclasses also keep indexed lists of extra input and output textures
 * that grow on demand.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BasePostEffectRenderer
{
	protected List<RenderTexture> m_additionalInputRTs;
	protected List<RenderTexture> m_additionalOutputRTs;

	protected Material m_material;

	public virtual void PrePostEffectRender( PostEffectRenderParams renderParams ) {}

	public void RenderToScreen( PostEffectRenderParams renderParams )
	{
		RenderTexture descriptionRT = SetupRender( renderParams );
		PostEffectUtility.DrawGLQuadToScreen( GetOrLoadMaterial(), descriptionRT );
	}

	public RenderTexture RenderToTexture( PostEffectRenderParams renderParams )
	{
		RenderTexture descriptionRT = SetupRender( renderParams );
		// Matches the description texture's width, height and format without depth; the caller
		// receives it, as the DOF renderer does before releasing it through
		// PostEffectTexturesCache.
		RenderTexture outRT = PostEffectTexturesCache.AllocateTemporaryRT( descriptionRT.width, descriptionRT.height, 0, descriptionRT.format );
		PostEffectUtility.DrawGLQuadToRT( GetOrLoadMaterial(), descriptionRT, outRT );
		return outRT;
	}

	protected abstract RenderTexture SetupRender( PostEffectRenderParams renderParams );

	protected abstract Material GetOrLoadMaterial();

	// Getter for additional RenderTextures, if they are allocated.
	protected RenderTexture GetAdditionalInputRT( int index ) { return GetRT( m_additionalInputRTs, index ); }
	protected RenderTexture GetAdditionalOutputRT( int   index ) { return GetRT( m_additionalOutputRTs, index ); }

	// Setter for additional RenderTextures. They must be allocated separately, the renderer just holds reference.
	public void SetAdditionalInputRT( int index, RenderTexture rt )
	{
		// index + 1 is the smallest count for which index is valid, e.g. index 1 needs two slots.
		TryAllocateRT( ref m_additionalInputRTs, index + 1 );
		m_additionalInputRTs[index] = rt;
	}

	protected void SetAdditionalOutputRT( int index, RenderTexture rt )
	{
		TryAllocateRT( ref m_additionalOutputRTs, index + 1 );
		m_additionalOutputRTs[index] = rt;
	}

	private static RenderTexture GetRT( List<RenderTexture> renderTextureList, int index )
	{
		// Unset slots read as null, so callers can test for null and produce the texture
		// themselves.
		if( renderTextureList == null || index >= renderTextureList.Count )
			return null;

		return renderTextureList[index];
	}

	private static void TryAllocateRT( ref List<RenderTexture> renderTextureList, int minSize )
	{
		if( renderTextureList == null )
		{
			// The argument only reserves capacity; the list stays empty until the next call sizes
			// it.
			renderTextureList = new List<RenderTexture>( minSize );
		}

		renderTextureList.SetMinSizeWithDefault( minSize );
	}
}
