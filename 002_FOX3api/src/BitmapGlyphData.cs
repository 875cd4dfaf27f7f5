/*
 * Holds one glyph's record in BitmapFontData.Glyphs: a float rectangle X, Y, Width and Height, an
 * integer AdvancePixels and a UnityVector2 OffsetPixels.
 */
using ProtoBuf;
using System;

[Serializable]
[ProtoContract]
public class BitmapGlyphData
{
	[ProtoMember(10, IsRequired=false)]
	public float X;

	[ProtoMember(20, IsRequired=false)]
	public float Y;

	[ProtoMember(30, IsRequired=false)]
	public float Width;

	[ProtoMember(40, IsRequired=false)]
	public float Height;

	[ProtoMember(80, IsRequired=false)]
	public int AdvancePixels;

	[ProtoMember(90, IsRequired=false)]
	public UnityVector2 OffsetPixels;

	public BitmapGlyphData()
	{
	}
}
