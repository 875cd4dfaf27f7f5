/*
 * Groups a list of Gacha3DLightingData with one AmbientLightingData; MasterDatabase holds a single
 * instance of this class under tag 80.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

[Serializable]
[ProtoContract]
public class Gacha3DData
{
	[ProtoMember(10, IsRequired=false)]
	public List<Gacha3DLightingData> LightingDataList;

	[ProtoMember(30, IsRequired=false)]
	public AmbientLightingData GachaAmbientLightingEventData;

	public Gacha3DData()
	{
	}
}
