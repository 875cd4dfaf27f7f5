/*
 * Holds the four float edges of one hotspot (bottom, left, right and top) under tags 1, 2, 4 and
 * 5; tag 3 is not used here.
 */
using ProtoBuf;

[ProtoContract]
public class ClientKitHotspot
{
	[ProtoMember(1)]
	public float bottom
	{
		get;
		set;
	}

	[ProtoMember(2)]
	public float left
	{
		get;
		set;
	}

	[ProtoMember(4)]
	public float right
	{
		get;
		set;
	}

	[ProtoMember(5)]
	public float top
	{
		get;
		set;
	}

	public ClientKitHotspot()
	{
	}
}
