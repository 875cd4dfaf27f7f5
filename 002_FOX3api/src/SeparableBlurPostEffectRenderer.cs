using UnityEngine;

public class SeparableBlurPostEffectRenderer : BasePostEffectRenderer
{
	private static readonly int BLUR_PARAMS_PARAM = Shader.PropertyToID( "_BlurParams" );

	private SeparableBlurSamples m_blurSamples;
	private Vector2 m_blurOffsets;

	public void SetBlurSamples( SeparableBlurSamples blurSamples )
	{
		m_blurSamples = blurSamples;
	}

	// Offsets are in texels of the input; SetupRender turns them into UV units.
	public void SetBlurOffsets( Vector2 blurOffsets )
	{
		m_blurOffsets = blurOffsets;
	}

	protected override RenderTexture SetupRender( PostEffectRenderParams renderParams )
	{
		RenderTexture input = renderParams.MainInputRT;
		Material material = GetOrLoadMaterial();
		// Packed as UV offset x, UV offset y, sample count index.
		material.SetVector( BLUR_PARAMS_PARAM, new Vector4( m_blurOffsets.x / input.width, m_blurOffsets.y / input.height, (float)m_blurSamples, 0.0f ) );
		return input;
	}

	protected override Material GetOrLoadMaterial()
	{
		if( null == m_material )
		{
			m_material = PostEffectMaterialsCache.GetOrCreateMaterialFromShader( "Blur/SeparableBlurPostEffect" );
		}
		return m_material;
	}
}
