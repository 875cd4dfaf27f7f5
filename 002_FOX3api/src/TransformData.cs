/*
 * Position and rotation pair, serializable by Unity and by protobuf-net under field numbers 10 and
 * 20.
 */
using System;
using UnityEngine;
using ProtoBuf;

[Serializable]
[ProtoContract]
public struct TransformData
{
	[ProtoMember(10)]
	public UnityVector3 Pos;
	[ProtoMember(20)]
	public UnityQuaternion Rot;
}
