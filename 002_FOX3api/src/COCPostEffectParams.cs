using System;
using UnityEngine;

[Serializable]
public struct COCPostEffectParams
{
	public const float MAX_FOCAL_DIST = 100.0f;
	public const float MAX_FOCAL_LENGTH = 8.0f;
	public const float MAX_FNUMBER = 0.1f;

	[Range(0.0f, MAX_FOCAL_DIST)]
	public float	FocalDist; // focal distance which is at focus
	[Range(0.1f, MAX_FOCAL_LENGTH)]
	public float	FocalLength; // the distance between the lens and the camera sensor
	[Range(0.001f, MAX_FNUMBER)]
	public float	FNumber; // ratio between FocalLength and aperture diameter

	/// <summary>
	/// Use this rather than default construction, which leaves FocalLength and FNumber at zero,
	/// below their slider minimums.
	/// </summary>
	public static COCPostEffectParams Instance()
	{
		var result = new COCPostEffectParams();

		result.FocalDist = 10.0f;
		result.FocalLength = 1.0f;
		result.FNumber = 0.01f;

		return result;
	}
}
