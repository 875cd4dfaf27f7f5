/*
 * Stores a 4x4 matrix as sixteen floats named m<row><column>, as in UnityEngine.Matrix4x4, with
 * tags 10 through 160 running row by row. It converts implicitly to and from Matrix4x4 by copying
 * each element, and MasterDatabase keeps an array of these as player-model bind poses.
 */
using ProtoBuf;
using System;
using UnityEngine;

[Serializable]
[ProtoContract]
public struct UnityMatrix4x4
{
	/// <summary>
	/// A default instance has every element at 0, which converts to a zero matrix rather than
	/// Matrix4x4.identity; an identity matrix needs m00, m11, m22 and m33 set to 1.
	/// </summary>
	[ProtoMember(10, IsRequired=false)]
	public float m00;

	[ProtoMember(20, IsRequired=false)]
	public float m01;

	[ProtoMember(30, IsRequired=false)]
	public float m02;

	[ProtoMember(40, IsRequired=false)]
	public float m03;

	[ProtoMember(50, IsRequired=false)]
	public float m10;

	[ProtoMember(60, IsRequired=false)]
	public float m11;

	[ProtoMember(70, IsRequired=false)]
	public float m12;

	[ProtoMember(80, IsRequired=false)]
	public float m13;

	[ProtoMember(90, IsRequired=false)]
	public float m20;

	[ProtoMember(100, IsRequired=false)]
	public float m21;

	[ProtoMember(110, IsRequired=false)]
	public float m22;

	[ProtoMember(120, IsRequired=false)]
	public float m23;

	[ProtoMember(130, IsRequired=false)]
	public float m30;

	[ProtoMember(140, IsRequired=false)]
	public float m31;

	[ProtoMember(150, IsRequired=false)]
	public float m32;

	[ProtoMember(160, IsRequired=false)]
	public float m33;

	/// <summary>
	/// Builds the result element by element, so a round trip through Matrix4x4 and back returns the
	/// same sixteen values with nothing transposed.
	/// </summary>
	public static implicit operator Matrix4x4(UnityMatrix4x4 input)
	{
		return new Matrix4x4()
		{
			m00 = input.m00,
			m01 = input.m01,
			m02 = input.m02,
			m03 = input.m03,
			m10 = input.m10,
			m11 = input.m11,
			m12 = input.m12,
			m13 = input.m13,
			m20 = input.m20,
			m21 = input.m21,
			m22 = input.m22,
			m23 = input.m23,
			m30 = input.m30,
			m31 = input.m31,
			m32 = input.m32,
			m33 = input.m33
		};
	}

	public static implicit operator UnityMatrix4x4(Matrix4x4 input)
	{
		return new UnityMatrix4x4()
		{
			m00 = input.m00,
			m01 = input.m01,
			m02 = input.m02,
			m03 = input.m03,
			m10 = input.m10,
			m11 = input.m11,
			m12 = input.m12,
			m13 = input.m13,
			m20 = input.m20,
			m21 = input.m21,
			m22 = input.m22,
			m23 = input.m23,
			m30 = input.m30,
			m31 = input.m31,
			m32 = input.m32,
			m33 = input.m33
		};
	}
}
