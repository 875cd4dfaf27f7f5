/*
 * Maps string keys to lists of VersionManagerItem, plus a string-to-string additionalData map;
 * both stay null until set.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public class VersionDatabase
{
	[ProtoMember(100, IsRequired=false)]
	public Dictionary<string, List<VersionManagerItem>> versionList;

	[ProtoMember(101, IsRequired=false)]
	public Dictionary<string, string> additionalData;

	public VersionDatabase()
	{
	}
}
