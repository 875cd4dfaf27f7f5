/*
 * Carries a scene's ambient-light values as a protobuf-net contract. Every field is a value type,
 * so ShallowCopy returns a copy that shares nothing with its source.
 */
using ProtoBuf;
using System;

[Serializable]
[ProtoContract]
public class AmbientLightingData
{
	/// <summary>
	/// With IsRequired=false, a field left at zero is not written, and a field missing when reading
	/// keeps its zero default.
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

	public AmbientLightingData()
	{
	}

	public AmbientLightingData ShallowCopy()
	{
		return (AmbientLightingData)base.MemberwiseClone();
	}
}
