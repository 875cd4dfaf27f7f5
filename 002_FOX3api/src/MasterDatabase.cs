/*
 * Acts as the top-level protobuf-net contract tying together bind-pose matrices, string-keyed goal
 * transforms, stadium and font data, one Gacha3DData and an array of scene render settings. Each
 * field stays null until it is set or read, since the constructor initializes nothing.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public class MasterDatabase
{
	[ProtoMember(30, IsRequired=false)]
	public UnityMatrix4x4[] PlayerModelBindPoseMatrices;

	[ProtoMember(40, IsRequired=false)]
	public Dictionary<string, TransformData> GoalTransformDataSet;

	[ProtoMember(70, IsRequired=false)]
	public Dictionary<string, StadiumData> StadiumDataSet;

	[ProtoMember(80, IsRequired=false)]
	public Gacha3DData Gacha3DDataSet;

	[ProtoMember(90, IsRequired=false)]
	public Dictionary<string, BitmapFontData> BitmapFontDataSet;

	[ProtoMember(100, IsRequired=false)]
	public UnityRenderSettings[] SceneRenderSettings;

	public MasterDatabase()
	{
	}
}
