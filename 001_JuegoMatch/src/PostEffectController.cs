using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the post effects (depth of field) over the image of the source camera.
/// </summary>
public class PostEffectController : MonoBehaviour
{
	private readonly List<BasePostEffectRenderer> postEffects = new List<BasePostEffectRenderer>();
	private Camera sourceCamera;
	private Camera bgCamera;

	public void AddPostEffect(BasePostEffectRenderer postEffect)
	{
		postEffects.Add(postEffect);
	}

	public void SetSourceCamera(Camera source, Camera background)
	{
		sourceCamera = source;
		bgCamera = background;
	}
}
