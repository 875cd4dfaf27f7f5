/*
 * Holds a protobuf-net copy of scene render settings: ambient, reflection, flare, fog, halo and
 * skybox values. MasterDatabase keeps an array of these, and each of the two lighting-data classes
 * holds one.
 */
using ProtoBuf;
using System;

[Serializable]
[ProtoContract]
public class UnityRenderSettings
{
	/// <summary>
	/// Tags 20 to 70 match AmbientLightingData's six fields in name, type and number.
	/// </summary>
	[ProtoMember(20, IsRequired=false)]
	public UnityColor AmbientEquatorColor;

	[ProtoMember(30, IsRequired=false)]
	public UnityColor AmbientGroundColor;

	[ProtoMember(40, IsRequired=false)]
	public float AmbientIntensity;

	[ProtoMember(50, IsRequired=false)]
	public UnityColor AmbientLight;

	[ProtoMember(60, IsRequired=false)]
	public int AmbientMode;

	[ProtoMember(70, IsRequired=false)]
	public UnityColor AmbientSkyColor;

	[ProtoMember(80, IsRequired=false)]
	public int DefaultReflectionMode;

	[ProtoMember(90, IsRequired=false)]
	public int DefaultReflectionResolution;

	[ProtoMember(100, IsRequired=false)]
	public float FlareFadeSpeed;

	[ProtoMember(110, IsRequired=false)]
	public float FlareStrength;

	/// <summary>
	/// With IsRequired=false, a false Fog, like any zero field, is not written, and reading data
	/// without it leaves the default.
	/// </summary>
	[ProtoMember(120, IsRequired=false)]
	public bool Fog;

	[ProtoMember(130, IsRequired=false)]
	public UnityColor FogColor;

	[ProtoMember(140, IsRequired=false)]
	public float FogDensity;

	[ProtoMember(150, IsRequired=false)]
	public float FogEndDistance;

	[ProtoMember(160, IsRequired=false)]
	public int FogMode;

	[ProtoMember(170, IsRequired=false)]
	public float FogStartDistance;

	[ProtoMember(180, IsRequired=false)]
	public float HaloStrength;

	[ProtoMember(190, IsRequired=false)]
	public int ReflectionBounces;

	[ProtoMember(200, IsRequired=false)]
	public float ReflectionIntensity;

	[ProtoMember(210, IsRequired=false)]
	public string SkyboxPath;

	[ProtoMember(220, IsRequired=false)]
	public float SkyboxExposure;

	public UnityRenderSettings()
	{
	}

	/// <summary>
	/// Every field is a value type or a string, so this shallow copy shares no mutable state with
	/// its source.
	/// </summary>
	public UnityRenderSettings ShallowCopy()
	{
		return (UnityRenderSettings)base.MemberwiseClone();
	}
}
