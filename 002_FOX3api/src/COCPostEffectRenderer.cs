/*
 * Turns focal distance, focal length and f-number into one lens constant. Each render packs that
 * constant, the focal distance and the camera's near/far depths into a vector on the
 * "COC/COCPostEffect" material. The material is loaded lazily and reused.
 */
using UnityEngine;

[System.Serializable]
public class COCPostEffectRenderer : BaseCOCPostEffectRenderer
{
	private static readonly int COC_CONSTANTS_PARAM = Shader.PropertyToID("_COCConstants");

	private float	m_focalDist = 10.0f;
	private float	m_lensConstant = 1.0f;

	public void	SetCOCParams(COCPostEffectParams parameters)
	{
		// Capping focal length at FocalDist - 0.1 keeps (FocalDist - focalLength) at 0.1 or more,
		// so the divisor below cannot reach zero from that term.
		float	focalLength = Mathf.Min(parameters.FocalLength, parameters.FocalDist - 0.1f);
		// With the defaults (10, 1, 0.01) this gives 1 / (0.01 * 9) ≈ 11.11.
		float	lensConst = (focalLength * focalLength) / (parameters.FNumber * (parameters.FocalDist - focalLength));

		m_focalDist = parameters.FocalDist;
		m_lensConstant = lensConst;
	}

	protected override RenderTexture	SetupRender(PostEffectRenderParams renderParams)
	{
		Vector2	zNearFar = PostEffectUtility.CalculateZNearFar(renderParams);
		Material	mat = GetOrLoadMaterial();

		// The component order is focal distance, lens constant, zNear, zFar.
		mat.SetVector(COC_CONSTANTS_PARAM, new Vector4(m_focalDist, m_lensConstant, zNearFar.x, zNearFar.y));

		return renderParams.MainInputRT;
	}

	protected override Material	GetOrLoadMaterial()
	{
		if (null == m_material)
		{
			m_material = PostEffectMaterialsCache.GetOrCreateMaterialFromShader("COC/COCPostEffect");
		}
		return m_material;
	}
}
