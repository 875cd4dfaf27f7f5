/*
 * Holds a list of lightmap paths and an int LightmapsMode.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

[Serializable]
[ProtoContract]
public class UnityLightmapSettings
{
	[ProtoMember(300, IsRequired=false)]
	public List<LightmapPathData> LightmapPathList;

	[ProtoMember(310, IsRequired=false)]
	public int LightmapsMode;

	public UnityLightmapSettings()
	{
	}

	/// <summary>
	/// The copy shares LightmapPathList with the source, so adding or removing entries through one
	/// object shows in the other.
	/// </summary>
	public UnityLightmapSettings ShallowCopy()
	{
		return (UnityLightmapSettings)base.MemberwiseClone();
	}
}
