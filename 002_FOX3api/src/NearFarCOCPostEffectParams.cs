/*
 * Serializable pair of near and far focus distances, each limited to 0–300 in the inspector.
 * Instance() supplies the defaults 10 and 100.
 */
using System;
using UnityEngine;

[Serializable]
public struct NearFarCOCPostEffectParams
{
	public const float MIN_FOCAL_DIST = 0.0f;
	public const float MAX_FOCAL_DIST = 300.0f;

	[Range(MIN_FOCAL_DIST, MAX_FOCAL_DIST)]
	public float	NearFocalDist;
	[Range(MIN_FOCAL_DIST, MAX_FOCAL_DIST)]
	public float	FarFocalDist;

	public static NearFarCOCPostEffectParams Instance()
	{
		var result = new NearFarCOCPostEffectParams();

		result.NearFocalDist = 10.0f;
		result.FarFocalDist = 100.0f;

		return result;
	}
}
