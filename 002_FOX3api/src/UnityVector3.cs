/*
 * Mirrors UnityEngine.Vector3 as a protobuf-net three-float vector, used by
 * AnimationData.AverageSpeed. It converts implicitly both ways and scales by a float.
 */
using ProtoBuf;
using System;
using UnityEngine;

[Serializable]
[ProtoContract]
public struct UnityVector3
{
	[ProtoMember(10, IsRequired=false)]
	public float x;

	[ProtoMember(20, IsRequired=false)]
	public float y;

	[ProtoMember(30, IsRequired=false)]
	public float z;

	public UnityVector3(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	/// <summary>
	/// Scales each component by c; for example, (1, -2, 0.5) * 2 gives (2, -4, 1).
	/// </summary>
	public static UnityVector3 operator*(UnityVector3 v, float c)
	{
		return new UnityVector3(v.x * c, v.y * c, v.z * c);
	}

	public static implicit operator Vector3(UnityVector3 v)
	{
		return new Vector3(v.x, v.y, v.z);
	}

	public static implicit operator UnityVector3(Vector3 v)
	{
		return new UnityVector3()
		{
			x = v.x,
			y = v.y,
			z = v.z
		};
	}
}
