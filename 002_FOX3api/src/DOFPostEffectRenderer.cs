using UnityEngine;

[System.Serializable]
public class DOFPostEffectRenderer : BasePostEffectRenderer
{
	/// <summary>
	/// Slot indices into the additional input and output texture lists.
	/// </summary>
	const int DOWNSAMPLED_INPUT = 0;
	const int COC_INPUT = 1;

	const int DOWNSAMPLED_OUTPUT = 0;
	const int COC_OUTPUT = 1;

	private float m_dofBlurNormalizedSize;
	private float m_downSampleRatio = DEFAULT_DOWNSAMPLE_RATIO;

	private const float DEFAULT_DOWNSAMPLE_RATIO = 0.25f;

	private SeparableBlurSamples m_blurSamples;
	private SeparableBlurPostEffectRenderer m_separableBlurRenderer;
	private BaseCOCPostEffectRenderer m_cocPostEffectRenderer;

	private RenderTexture m_cocTex;
	private RenderTexture m_blurredTex;
	private bool m_ownsBlurredTex;

	private readonly static int BLURRED_TEX_PARAM = Shader.PropertyToID( "_BlurredTex" );
	private readonly static int COC_TEX_PARAM = Shader.PropertyToID( "_COCTex" );

	public DOFPostEffectRenderer( BaseCOCPostEffectRenderer cocPostEffectRenderer, SeparableBlurPostEffectRenderer separableBlurPostEffect )
	{
		m_cocPostEffectRenderer = cocPostEffectRenderer;
		m_separableBlurRenderer = separableBlurPostEffect;
	}

	public void SetDOFParams( DOFPostEffectParams parameters )
	{
		m_dofBlurNormalizedSize = parameters.DOFBlurNormalizedSize;
		m_downSampleRatio = parameters.DownSampleRatio;
		m_blurSamples = parameters.BlurSamples;
	}

	public override void PrePostEffectRender( PostEffectRenderParams renderParams )
	{
		// Since the DOF is layered into multiple render passes, we render the source data to some default textures.
		// These are passed in as the pass's additional textures.
		// We already handle the COC pass separately, so this is trivial for us.
		m_cocTex = GetAdditionalInputRT( COC_INPUT );
		// A COC texture passed in by an earlier pass is reused; otherwise it is rendered here and
		// stored as an additional output.
		if( null == m_cocTex )
		{
			m_cocTex = m_cocPostEffectRenderer.RenderToTexture( renderParams );
			SetAdditionalOutputRT( COC_INPUT, m_cocTex );
		}

		RenderTexture inputTexture = renderParams.MainInputRT;
		// Get the input texture, which is downsampled by default.
		RenderTexture downSampledInputTexture = GetAdditionalInputRT( DOWNSAMPLED_INPUT );
		if( null == downSampledInputTexture )
		{
			downSampledInputTexture = PostEffectUtility.DownSample( inputTexture, m_downSampleRatio );
			SetAdditionalOutputRT( DOWNSAMPLED_INPUT, downSampledInputTexture );
		}

		// For example, a normalized size of 0.01 on a 1920-wide input gives 19.2 texels.
		float dofBlurSize = m_dofBlurNormalizedSize * renderParams.MainInputRT.width; // Scaled to texel size.

		if( m_ownsBlurredTex )
		{
			PostEffectTexturesCache.ReleaseTemporaryRT( m_blurredTex );
			m_ownsBlurredTex = false;
		}
		// If the blur passes are skipped, the downsampled scene itself is used as the blurred
		// texture.
		m_blurredTex = downSampledInputTexture;
		// Optimization: No point in doing these passes if we're going to blur by a very small amount.
		if( dofBlurSize > 0.1f )
		{
			// We set the renderParams to render from the downsampled texture.
			renderParams.MainInputRT = downSampledInputTexture;

			// We have to blur in two passes - first horizontally on the (downsampled) input, then vertically on that result.
			// The output of the separable blur renderer is a RT of a downsampled size with just the blurred scene, coming from the input.
			m_separableBlurRenderer.SetBlurSamples( m_blurSamples );
			m_separableBlurRenderer.SetBlurOffsets( new Vector2( dofBlurSize, 0.0f ) );
			RenderTexture fullBlurHoriztonal = m_separableBlurRenderer.RenderToTexture( renderParams );

			// Similar to above, but the sample offset is now vertical.
			renderParams.MainInputRT = fullBlurHoriztonal;

			m_separableBlurRenderer.SetBlurOffsets( new Vector2( 0.0f, dofBlurSize ) );
			m_blurredTex = m_separableBlurRenderer.RenderToTexture( renderParams );
			m_ownsBlurredTex = true;

			// The horizontal result is only needed as the vertical pass's input, so it is released
			// here; the vertical result stays in m_blurredTex.
			PostEffectTexturesCache.ReleaseTemporaryRT( fullBlurHoriztonal );
		}
	}

	protected override RenderTexture SetupRender( PostEffectRenderParams renderParams )
	{
		// PrePostEffectRender must run first, or m_blurredTex and m_cocTex are stale or null.
		RenderTexture descriptionRT = renderParams.MainInputRT;

		// At this point, the DOF is combined for the final pass. We pass in the blurred scene and the coc channel, along with the base input.
		// The coc stores the offset we use to lerp between the blurred and sharp scene.
		Material material = GetOrLoadMaterial();
		material.SetTexture( BLURRED_TEX_PARAM, m_blurredTex );
		material.SetTexture( COC_TEX_PARAM, m_cocTex );

		return descriptionRT;
	}

	protected override Material GetOrLoadMaterial()
	{
		// The material is created once on first use and then reused.
		if( null == m_material )
		{
			m_material = PostEffectMaterialsCache.GetOrCreateMaterialFromShader( "DOF/DOFPostEffect" );
		}

		return m_material;
	}
}
