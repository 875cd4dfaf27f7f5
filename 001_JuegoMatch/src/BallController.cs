/*
 * Moves a rigidbody ball and briefly shrinks a separate goal sphere collider after the ball hits
 * an object tagged GoalNetCollider. OnCollisionEnter records the hit time, and Update compares
 * Time.time against it. The collider radius is set to zero for a while and then restored to the
 * radius Awake cached.
 */
using UnityEngine;
using Torravan;

[ExecuteInEditMode]
[RequireComponent(typeof(Rigidbody))]
public class BallController : GameBehaviour
{
	[SerializeField]
	private SphereCollider	m_goalSphereCollider;
	private Rigidbody		m_rigidbody;

	private float m_collisionTime;
	
	[SerializeField]
	private float m_colliderSizeZeroInterval = 0.5f;
	[SerializeField]
	private float m_colliderSizeResetInterval = 1f;

	private float m_goalSphereColliderRadius = 1f;

	public SphereCollider GetGoalSphereCollider () { return m_goalSphereCollider; }
	
	public void ForcePosition (Vector3 pos) {
		GetTransform().position = pos;
		m_rigidbody.angularVelocity = Vector3.zero;
		m_rigidbody.velocity = Vector3.zero;
		m_collisionTime = 0;
	}
	
	/// <summary>
	/// Solves p = p0 + v·t + ½·a·t² for v so the ball reaches futurePos after t seconds under
	/// acceleration a. E.g. a target 10 units ahead in x, t = 2 and a = (0,-9.81,0) give v = (5,
	/// 9.81, 0).
	/// </summary>
	public void SetVelocity (Vector3 futurePos, float t, Vector3 a) {
		Vector3 velocity = -a * t * 0.5f + (futurePos - m_transform.position) / t;
		m_rigidbody.velocity = velocity;
	}
	
	protected override void Awake () {
		base.Awake();
		m_rigidbody = GetComponent<Rigidbody>();
		m_goalSphereColliderRadius = m_goalSphereCollider.radius;
		DebugUtils.Assert(!m_goalSphereCollider.enabled);
	}
	
	void Update () {
		// With the default intervals, nothing changes during the first 0.5 s after a net hit. From
		// 0.5 s to 1 s the radius is zero, and after 1 s it is restored.
		if(m_collisionTime + m_colliderSizeResetInterval <= Time.time) {
			m_goalSphereCollider.radius = m_goalSphereColliderRadius;
		} else if (m_collisionTime + m_colliderSizeZeroInterval <= Time.time ) {
			m_goalSphereCollider.radius = 0f;
		}
		
	}
	
	void OnCollisionEnter (Collision collisionInfo) {
		if (collisionInfo.collider.gameObject.tag == "GoalNetCollider")
		{
			m_collisionTime = Time.time;
		}
	}
}
