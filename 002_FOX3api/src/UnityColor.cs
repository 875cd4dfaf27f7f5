/*
 * Mirrors UnityEngine.Color with implicit conversions both ways that copy r, g, b and a unchanged,
 * with no clamping. A default instance is (0,0,0,0), which is transparent black.
 */
using ProtoBuf;
using System;
using UnityEngine;

[Serializable]
[ProtoContract]
public struct UnityColor
{
	[ProtoMember(10, IsRequired=false)]
	public float r;

	[ProtoMember(20, IsRequired=false)]
	public float g;

	[ProtoMember(30, IsRequired=false)]
	public float b;

	[ProtoMember(40, IsRequired=false)]
	public float a;

	public static implicit operator Color(UnityColor c)
	{
		return new Color(c.r, c.g, c.b, c.a);
	}

	public static implicit operator UnityColor(Color c)
	{
		return new UnityColor()
		{
			r = c.r,
			g = c.g,
			b = c.b,
			a = c.a
		};
	}
}
