/*
 * Holds style settings as six protobuf-net properties with tags 1 to 6: five ints, and
 * fontColorRgb as a string whose format the code does not fix.
 */
using ProtoBuf;

[ProtoContract]
public class ClientKitStyle
{
	[ProtoMember(1)]
	public int fontCase
	{
		get;
		set;
	}

	[ProtoMember(2)]
	public string fontColorRgb
	{
		get;
		set;
	}

	[ProtoMember(3)]
	public int fontColorStd
	{
		get;
		set;
	}

	[ProtoMember(4)]
	public int fontType
	{
		get;
		set;
	}

	[ProtoMember(5)]
	public int layoutType
	{
		get;
		set;
	}

	[ProtoMember(6)]
	public int placement
	{
		get;
		set;
	}

	public ClientKitStyle()
	{
	}
}
