/*
 * Has the same shape as Gacha3DLightingData plus FXLightIntensity and a crowd lightmap texture
 * path. Its tags after BackgroundColor differ, so data written as one type does not read as the
 * other.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

[Serializable]
[ProtoContract]
public class StadiumLightingData
{
	[ProtoMember(10, IsRequired=false)]
	public UnityColor BackgroundColor;

	[ProtoMember(250, IsRequired=false)]
	public UnityRenderSettings RenderSettings;

	[ProtoMember(330, IsRequired=false)]
	public UnityLightmapSettings LightmapSettings;

	[ProtoMember(350, IsRequired=false)]
	public float FXLightIntensity;

	[ProtoMember(500, IsRequired=false)]
	public Dictionary<string, ModelLightmapData> ModelLightmapDataSet;

	[ProtoMember(520, IsRequired=false)]
	public Dictionary<string, float> ActiveRealtimeLights;

	[ProtoMember(530, IsRequired=false)]
	public string CrowdLightmapDataTexPath;

	public StadiumLightingData()
	{
	}

	/// <summary>
	/// The copy shares both settings objects and both dictionaries with the source; only the value
	/// fields and the string reference are duplicated.
	/// </summary>
	public StadiumLightingData ShallowCopy()
	{
		return (StadiumLightingData)base.MemberwiseClone();
	}
}
