/*
 * Sample choices stored as indices, so TEN is 4, not 10, and MAX_BLUR_SAMPLES is 5.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public enum SeparableBlurSamples
{
	ONE = 0,
	TWO = 1,
	THREE = 2,
	FIVE = 3,
	TEN = 4,
	
	MAX_BLUR_SAMPLES
}
