/*
 * Maps each ConfigKitHotspotType to its ClientKitHotspot; a ClientKit holds one piece per
 * ConfigKitHotspotsType.
 */
using FOX3api;
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public class ClientKitPiece
{
	[ProtoMember(10)]
	public Dictionary<ConfigKitHotspotType, ClientKitHotspot> ClientKitHotspots
	{
		get;
		set;
	}

	public ClientKitPiece()
	{
	}
}
