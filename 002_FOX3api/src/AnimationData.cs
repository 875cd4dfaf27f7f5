/*
 * Describes one animation as a protobuf-net contract: a name, averaged motion figures, an
 * action-target flag, four tag objects and a list of warpers. PlayerAnimationGroupData stores
 * these under integer keys.
 */
using ProtoBuf;
using System;

[Serializable]
[ProtoContract]
public class AnimationData
{
	[ProtoMember(10, IsRequired=false)]
	public string Name;

	[ProtoMember(21, IsRequired=false)]
	public UnityVector3 AverageSpeed;

	[ProtoMember(30, IsRequired=false)]
	public float AverageDuration;

	[ProtoMember(40, IsRequired=false)]
	public float AverageAngularSpeed;

	[ProtoMember(51, IsRequired=false)]
	public float InverseApparentSpeed;

	[ProtoMember(60, IsRequired=false)]
	public bool HasActionTarget;

	[ProtoMember(85, IsRequired=false)]
	public AnimationBallTouchTag BallTouchTag;

	[ProtoMember(150, IsRequired=false)]
	public AnimationBallOutTag BallOutTag;

	[ProtoMember(160, IsRequired=false)]
	public AnimationBallInTag BallInTag;

	[ProtoMember(170, IsRequired=false)]
	public AnimationHoldBallTag HoldBallTag;

	/// <summary>
	/// The constructor does not create this list, so it is null until it is assigned or filled by
	/// deserialization.
	/// </summary>
	[ProtoMember(180, IsRequired=false)]
	public System.Collections.Generic.List<AnimationWarper> Warpers;

	public AnimationData()
	{
	}
}
