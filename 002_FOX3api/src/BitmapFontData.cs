/*
 * Holds a bitmap font as glyph records keyed by int, plus a single integer LineHeight.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

[Serializable]
[ProtoContract]
public class BitmapFontData
{
	[ProtoMember(10, IsRequired=false)]
	public Dictionary<int, BitmapGlyphData> Glyphs;

	[ProtoMember(20, IsRequired=false)]
	public int LineHeight;

	public BitmapFontData()
	{
	}
}
