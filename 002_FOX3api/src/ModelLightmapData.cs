/*
 * Lightmap index plus scale-offset for one model, serialized by protobuf under field tags 10 and
 * 20.
 */
using UnityEngine;
using ProtoBuf;

[System.Serializable, ProtoContract]
public struct ModelLightmapData
{
	[ProtoMember(10)]
	public int LightmapIndex;
	[ProtoMember(20)]
	public UnityVector4 LightmapScaleOffset;
}
