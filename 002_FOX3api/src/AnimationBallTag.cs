using System;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// Animation tag that specifies at this point in the animation,  
/// the table tennis ball should enter the ball body's mouth
/// </summary>	
[Serializable, ProtoContract]
public struct AnimationBallInTag
{
	/// <summary>
	/// The ideal direction of the ball's velocity at the time of landing
	/// </summary>
	[ProtoMember(10)]
	public UnityVector2 IdealDir;
	/// <summary>
	/// The negative tolerance angle in degrees.  The ball should never be more than 
	/// 90 deg from the IdealDir in the negative direction
	/// </summary>
	[ProtoMember(20)]
	public float NegativeToleranceAngle;
	/// <summary>
	/// The positive tolerance angle in degrees.  The ball should never be more than 
	/// 90 deg from the IdealDir in the postive direction.
	/// </summary>
	[ProtoMember(30)]
	public float PositiveToleranceAngle;
}
/// <summary>
/// Animation tag that specifies at this point in the animation,  
/// the table tennis ball should leave the ball body's mouth
/// </summary>	
[Serializable, ProtoContract]
public struct AnimationBallOutTag
{
	/// <summary>
	/// The ideal direction of the ball's velocity at the time of landing
	/// </summary>
	[ProtoMember(11)]
	public UnityVector2 IdealDir;
	/// <summary>
	/// The negative tolerance angle in degrees.  The ball should never be more than 
	/// 90 deg from the IdealDir in the negative direction
	/// </summary>
	[ProtoMember(20)]
	public float NegativeToleranceAngle;
	/// <summary>
	/// The positive tolerance angle in degrees.  The ball should never be more than 
	/// 90 deg from the IdealDir in the postive direction.
	/// </summary>
	[ProtoMember(30)]
	public float PositiveToleranceAngle;
}
/// <summary>
/// Animation tag that specifies at this point in the animation,  
/// the table tennis ball is expected to touch the character
/// </summary>	
[Serializable, ProtoContract]
public struct AnimationBallTouchTag {

	/// <summary>
	/// Normalized time when the ball should be touching a particular body bone.  This
	/// value should never be used on its own, and may represent an outer range if the tolerances
	/// are enabled 
	/// </summary>
	[ProtoMember(10)]
	public float NormalizedTouchTime;
	/// <summary>
	/// The ideal position the ball should be at the time it it hit.  This value should never
	/// be used on its own, and may represent an outer range if the tolerances are enabled.
	/// </summary>
	[ProtoMember(20)]
	public UnityVector3 TouchPos;
	/// <summary>
	/// The id of the LogicalBodyBone that the ball should be facing.  This value should  
	/// never be used on its own.
	/// </summary>
	[ProtoMember(30)]
	public int TouchBodyBone;
	/// <summary>
	/// The positive 3D tolerance of the touch point. This value always be used on its own.
	/// </summary>
	[ProtoMember(40)]
	public UnityVector3 TolerancePositive;
	/// <summary>
	/// The negative 3D tolerance of the touch point. This value always be used on its own.
	/// </summary>
	[ProtoMember(50)]
	public UnityVector3 ToleranceNegative;
}
/// <summary>
/// Animation tag that specifies at this point in the animation,   
/// the character must be holding the ball.  
/// </summary>
[Serializable, ProtoContract]
public struct AnimationHoldBallTag {

	/// <summary>
	/// The hand 
	/// </summary>
	[ProtoMember(10)]
	public int Hand;	

	/// <summary>
	/// Start of the hold, read together with Duration. Unlike the touch and warp tags, the name
	/// does not say the value is normalized, so the units are not stated here. The protobuf field
	/// number 20 identifies this value in stored data. Renumbering it would make existing
	/// serialized tags read back with Time left at 0, so keep the number fixed even if the field is
	/// renamed.
	/// </summary>
	[ProtoMember(20)]
	public float Time;

	/// <summary>
	/// Length of the hold, measured from Time in the same units, so the hold window ends at Time +
	/// Duration. For example, Time 0.4 with Duration 0.2 ends at 0.6. A value of 0 is a legal
	/// default: protobuf-net does not write zero values by default, and they read back as 0. Field
	/// number 30 must stay fixed for the same reason as Time.
	/// </summary>
	[ProtoMember(30)]
	public float Duration;
}

/// <summary>
///	Animation tags that specifies at this point in the animation,   
///	a warp of the root bone should take place.  
/// </summary>
[Serializable, ProtoContract]
public struct AnimationWarper {

	/// <summary>
	/// The beginning of the warp timing window
	/// </summary>
	[ProtoMember(10)]
	public float NormalizedStartTime;
	/// <summary>
	/// The end of the warp timing window
	/// </summary>
	[ProtoMember(20)]
	public float NormalizedEndTime;
	/// <summary>
	/// The amount translation to be warped
	/// </summary>
	[ProtoMember(30)]
	public UnityVector2 TranslationXZ;
	/// <summary>
	/// The amount rotation to be warped
	/// </summary>
	[ProtoMember(40)]
	public float RotationY;
	/// <summary>
	/// The type of blend to be used for the warp
	/// </summary>
	[ProtoMember(50)]
	public int BlendType; 
}
