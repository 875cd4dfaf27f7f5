/*
 * Eases an assigned camera Transform toward a fixed look-at pose. Update does nothing until
 * SetCameraTransform has been called. SetLookAtPos computes the target position and rotation and
 * switches to the one state Update acts on. Each frame the current pose is lerped toward the
 * target by factors that grow at the configured rates and stop at 1. Init resets those factors to
 * 0.
 */
using UnityEngine;

public class MatchCameraController : MonoBehaviour
{
	private enum CameraState
	{
		IDLE,
		FOLLOW_BALL,
		FOLLOW_GLOBAL_CAMERA_TRAJECTORY,
		FOLLOW_LOCAL_CAMERA_TRAJECTORY,
		LOOK_AT_POSITION
	}

	private CameraState m_cameraState;

	private Transform m_mainCameraTransform;

	[SerializeField]
	private float m_translationTimeDelta = 0.05f;

	[SerializeField]
	private float m_rotationTimeDelta = 0.03f;

	private Vector3 m_lookAtCameraPos = Vector3.zero;

	private Quaternion m_lookAtCameraRotation = Quaternion.identity;

	private float m_curTranslationTime;

	private float m_curRotationTime;

	public void Init()
	{
		m_curTranslationTime = 0.0f;
		m_curRotationTime = 0.0f;
	}

	/// <summary>
	/// The camera sits lookAtDist times lookAtVector behind the target, facing along the vector.
	/// Example: target (0,0,0), vector (0,0,1) and distance 10 give position (0,0,-10) looking
	/// toward +z. The lerp factors are not reset here, so once they reach 1 a new target is reached
	/// in a single frame.
	/// </summary>
	public void SetLookAtPos(Vector3 lookAtTargetPos, Vector3 lookAtVector, float lookAtDist)
	{
		m_cameraState = CameraState.LOOK_AT_POSITION;

		Vector3 lookAtVectorNormalized = lookAtVector * lookAtDist;
		Vector3 newCameraPos = lookAtTargetPos - lookAtVectorNormalized;
		Quaternion newCameraRotation = Quaternion.LookRotation(lookAtVectorNormalized);

		m_lookAtCameraRotation = newCameraRotation;
		m_lookAtCameraPos = newCameraPos;
	}

	public void SetTransitionTimeDelta(float translationTimeDelta, float rotationTimeDelta)
	{
		m_translationTimeDelta = translationTimeDelta;
		m_rotationTimeDelta = rotationTimeDelta;
	}

	public void SetCameraTransform(Transform camTransform)
	{
		m_mainCameraTransform = camTransform;
	}

	private void Start()
	{
		Init();
	}

	private void Update()
	{
		if (null == m_mainCameraTransform)
		{
			return;
		}
		
		// Only LOOK_AT_POSITION moves the camera. The default IDLE state and the other states
		// leave it alone while the factors still advance.
		switch (m_cameraState)
		{
			case CameraState.LOOK_AT_POSITION:
				SmoothTransform(m_mainCameraTransform, m_lookAtCameraPos, m_lookAtCameraRotation, m_curTranslationTime, m_curRotationTime);
				break;
		}

		// At the default 0.05 per second the translation factor takes 20 seconds to reach 1. Each
		// frame lerps from the current position, so the camera closes in faster than linearly and
		// snaps once the factor is 1.
		m_curRotationTime += m_rotationTimeDelta * Time.deltaTime;
		m_curRotationTime = Mathf.Min(m_curRotationTime, 1.0f);
		m_curTranslationTime += m_translationTimeDelta * Time.deltaTime;
		m_curTranslationTime = Mathf.Min(m_curTranslationTime, 1.0f);
	}

	private static void SmoothTransform(Transform camTransform, Vector3 requiredPos, Quaternion requiredRot, float translationT, float rotationT)
	{
		camTransform.position = Vector3.Lerp(camTransform.position, requiredPos, translationT);
		camTransform.rotation = Quaternion.Lerp(camTransform.rotation, requiredRot, rotationT);
	}
}
