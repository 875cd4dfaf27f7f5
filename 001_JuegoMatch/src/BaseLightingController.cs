using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the lighting controllers (stadium, gacha): applies a lighting preset and the baked
/// lightmap of each model, found by renderer name.
/// </summary>
public class BaseLightingController<T> : MonoBehaviour
{
	public virtual void ApplyLightingData(T ld, Camera bgCamera)
	{
	}

	public virtual int GetNumLightings()
	{
		return 0;
	}

	protected Renderer[] GetRenderers()
	{
		return GetComponentsInChildren<Renderer>(true);
	}

	public void ApplyModelLightmapData(Dictionary<string, ModelLightmapData> modelLightmapDataSet)
	{
		if (modelLightmapDataSet == null)
		{
			return;
		}
		foreach (Renderer renderer in GetRenderers())
		{
			ModelLightmapData data;
			if (modelLightmapDataSet.TryGetValue(renderer.name, out data))
			{
				renderer.lightmapIndex = data.LightmapIndex;
				renderer.lightmapScaleOffset = data.LightmapScaleOffset;
			}
		}
	}
}
