/*
 * Maps each ConfigKitHotspotsType to a ClientKitPiece; ClientTeamKit holds one ClientKit per
 * ConfigKitType.
 */
using FOX3api;
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public class ClientKit
{
	[ProtoMember(1)]
	public Dictionary<ConfigKitHotspotsType, ClientKitPiece> ClientKitPieces
	{
		get;
		set;
	}

	public ClientKit()
	{
	}
}
