/*
 * Mirrors UnityEngine.Quaternion's x, y, z and w for protobuf-net, with implicit conversions both
 * ways that copy the four components without normalizing them.
 */
using ProtoBuf;
using System;
using UnityEngine;

[Serializable]
[ProtoContract]
public struct UnityQuaternion
{
	/// <summary>
	/// A default instance is (0,0,0,0), not the identity rotation (0,0,0,1).
	/// </summary>
	[ProtoMember(10, IsRequired=false)]
	public float x;

	[ProtoMember(20, IsRequired=false)]
	public float y;

	[ProtoMember(30, IsRequired=false)]
	public float z;

	[ProtoMember(40, IsRequired=false)]
	public float w;

	public static implicit operator Quaternion(UnityQuaternion q)
	{
		return new Quaternion(q.x, q.y, q.z, q.w);
	}

	public static implicit operator UnityQuaternion(Quaternion q)
	{
		return new UnityQuaternion()
		{
			x = q.x,
			y = q.y,
			z = q.z,
			w = q.w
		};
	}
}
