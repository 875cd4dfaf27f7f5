/*
 * Mirrors UnityEngine.Vector4 as a protobuf-net four-float vector. Unlike UnityVector2 and
 * UnityVector3, it declares no constructor or operator, only implicit conversions that copy x, y,
 * z and w.
 */
using ProtoBuf;
using System;
using UnityEngine;

[Serializable]
[ProtoContract]
public struct UnityVector4
{
	[ProtoMember(10, IsRequired=false)]
	public float x;

	[ProtoMember(20, IsRequired=false)]
	public float y;

	[ProtoMember(30, IsRequired=false)]
	public float z;

	[ProtoMember(40, IsRequired=false)]
	public float w;

	public static implicit operator Vector4(UnityVector4 v)
	{
		return new Vector4(v.x, v.y, v.z, v.w);
	}

	public static implicit operator UnityVector4(Vector4 v)
	{
		return new UnityVector4()
		{
			x = v.x,
			y = v.y,
			z = v.z,
			w = v.w
		};
	}
}
