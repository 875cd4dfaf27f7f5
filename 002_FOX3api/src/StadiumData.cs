/*
 * Holds a stadium's list of StadiumLightingData under tag 30; MasterDatabase keys these objects by
 * string.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

[Serializable]
[ProtoContract]
public class StadiumData
{
	[ProtoMember(30, IsRequired=false)]
	public List<StadiumLightingData> LightingDataList;

	public StadiumData()
	{
	}
}
