/*
 * Serializable depth-of-field blur settings with inspector ranges. Instance() returns
 * editor-friendly defaults, because a zeroed struct would have no blur size and no down-sampling
 * ratio.
 */
using System;
using UnityEngine;

[Serializable]
public struct DOFPostEffectParams
{
	public const float MAX_DOF_BLUR_NORMALIZED_SIZE = 0.03f;
	public const float MAX_DOWN_SAMPLE_RATIO = 0.5f;

	[Range(0.0f, MAX_DOF_BLUR_NORMALIZED_SIZE)]
	public float				DOFBlurNormalizedSize;
	[Range(0.1f, MAX_DOWN_SAMPLE_RATIO)]
	public float				DownSampleRatio;
	public SeparableBlurSamples	BlurSamples;

	public static DOFPostEffectParams	Instance()
	{
		var result = new DOFPostEffectParams();

		// 1/720 ≈ 0.00139, well inside the 0–0.03 range.
		result.DOFBlurNormalizedSize = 1.0f / 720.0f;
		result.DownSampleRatio = 0.25f;
		result.BlurSamples = SeparableBlurSamples.ONE;

		return result;
	}
}
