/*
 * Each frame in LateUpdate, copies this transform's local scale into every child camera found in
 * Awake, including inactive ones: x goes to near clip, y to far clip, z to field of view.
 */
using UnityEngine;

/// <summary>
/// Mayaカメラの値を子カメラへ反映するクラス
/// transformのスケール(x,y,z)をそれぞれnearClipPlane、farClipPlane、fieldOfViewとして扱う
/// </summary>
public class MayaCameraConverter : MonoBehaviour
{
	Camera[] _camera;


	void Awake()
	{
		_camera = GetComponentsInChildren<Camera>( true );
	}



	void LateUpdate()
	{
		for( int i = 0; i < _camera.Length; ++ i )
		{
			Camera targetScript = _camera[ i ];
			targetScript.nearClipPlane = transform.localScale.x;
			targetScript.farClipPlane = transform.localScale.y;
			targetScript.fieldOfView = transform.localScale.z;
		}
	}
}
