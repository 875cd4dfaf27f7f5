/*
 * Forms the root of the kit tree: each ConfigKitType maps to a ClientKit, which maps to pieces,
 * which map to hotspots.
 */
using FOX3api;
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public class ClientTeamKit
{
	[ProtoMember(1)]
	public Dictionary<ConfigKitType, ClientKit> ClientKits
	{
		get;
		set;
	}

	public ClientTeamKit()
	{
	}
}
