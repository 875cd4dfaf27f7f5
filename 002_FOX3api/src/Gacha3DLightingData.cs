/*
 * Holds the lighting state for one gacha scene: a background colour, render and lightmap settings,
 * per-model lightmap data by string key, and string-keyed float values.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

[Serializable]
[ProtoContract]
public class Gacha3DLightingData
{
	[ProtoMember(10, IsRequired=false)]
	public UnityColor BackgroundColor;

	[ProtoMember(20, IsRequired=false)]
	public UnityRenderSettings RenderSettings;

	[ProtoMember(30, IsRequired=false)]
	public UnityLightmapSettings LightmapSettings;

	[ProtoMember(50, IsRequired=false)]
	public Dictionary<string, ModelLightmapData> ModelLightmapDataSet;

	[ProtoMember(100, IsRequired=false)]
	public Dictionary<string, float> ActiveRealtimeLights;

	public Gacha3DLightingData()
	{
	}

	/// <summary>
	/// The clone copies BackgroundColor by value but shares RenderSettings, LightmapSettings and
	/// both dictionaries with the source, so a change to them through either object shows in both.
	/// </summary>
	public Gacha3DLightingData ShallowCopy()
	{
		return (Gacha3DLightingData)base.MemberwiseClone();
	}
}
