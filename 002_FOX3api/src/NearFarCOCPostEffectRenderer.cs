/*
 * Sets up the "COC/NearFarCOCPostEffect" material from a near and far focus distance. It keeps the
 * far distance above the near one. On each render it uploads both distances with the camera's
 * near/far depths, then returns the input texture unchanged.
 */
using UnityEngine;

[System.Serializable]
public class NearFarCOCPostEffectRenderer : BaseCOCPostEffectRenderer
{
	private static readonly int COC_CONSTANTS_PARAM = Shader.PropertyToID("_COCConstants");

	private const float NEAR_FAR_EPSILON = 0.1f;

	private NearFarCOCPostEffectParams m_params = NearFarCOCPostEffectParams.Instance();

	public void	SetCOCParams(NearFarCOCPostEffectParams parameters)
	{
		m_params = parameters;
		// An inverted range is repaired rather than rejected. For example, near 50 and far 30
		// store far as 50.1. Equal values pass through unchanged.
		m_params.FarFocalDist = (m_params.FarFocalDist < m_params.NearFocalDist) ? m_params.NearFocalDist + NEAR_FAR_EPSILON : m_params.FarFocalDist;
	}

	protected override RenderTexture	SetupRender(PostEffectRenderParams renderParams)
	{
		Vector2	zNearFar = PostEffectUtility.CalculateZNearFar(renderParams);
		Material	mat = GetOrLoadMaterial();

		// The component order is near focus, far focus, zNear, zFar.
		mat.SetVector(COC_CONSTANTS_PARAM, new Vector4(m_params.NearFocalDist, m_params.FarFocalDist, zNearFar.x, zNearFar.y));

		return renderParams.MainInputRT;
	}

	protected override Material	GetOrLoadMaterial()
	{
		if (null == m_material)
		{
			m_material = PostEffectMaterialsCache.GetOrCreateMaterialFromShader("COC/NearFarCOCPostEffect");
		}
		return m_material;
	}
}
