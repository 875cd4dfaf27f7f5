/*
 * Maps integer keys to AnimationData; the dictionary is null until it is assigned or deserialized.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

[Serializable]
[ProtoContract]
public class PlayerAnimationGroupData
{
	[ProtoMember(10, IsRequired=false)]
	public Dictionary<int, AnimationData> AnimationDataSet;

	public PlayerAnimationGroupData()
	{
	}
}
