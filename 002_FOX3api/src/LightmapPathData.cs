/*
 * Holds two path strings, FarPath and NearPath; each stays null unless it is set or read.
 */
using ProtoBuf;
using System;

[Serializable]
[ProtoContract]
public class LightmapPathData
{
	[ProtoMember(10, IsRequired=false)]
	public string FarPath;

	[ProtoMember(20, IsRequired=false)]
	public string NearPath;

	public LightmapPathData()
	{
	}
}
