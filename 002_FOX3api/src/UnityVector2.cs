/*
 * Mirrors UnityEngine.Vector2 as a protobuf-net two-float vector, with implicit conversions both
 * ways and scaling by a float.
 */
using ProtoBuf;
using System;
using UnityEngine;

[Serializable]
[ProtoContract]
public struct UnityVector2
{
	[ProtoMember(10, IsRequired=false)]
	public float x;

	[ProtoMember(20, IsRequired=false)]
	public float y;

	public UnityVector2(float x, float y)
	{
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// Multiplies each component by c; for example, (2, 3) * 0.5f gives (1, 1.5).
	/// </summary>
	public static UnityVector2 operator*(UnityVector2 v, float c)
	{
		return new UnityVector2(v.x * c, v.y * c);
	}

	public static implicit operator Vector2(UnityVector2 v)
	{
		return new Vector2(v.x, v.y);
	}

	public static implicit operator UnityVector2(Vector2 v)
	{
		return new UnityVector2()
		{
			x = v.x,
			y = v.y
		};
	}
}
