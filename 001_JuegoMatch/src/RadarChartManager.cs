/*
 * Builds the radar chart camera at startup. It instantiates the camera prefab under a new
 * RadarChart object, numbers the camera and deactivates it. It then hooks RadarChartPostRender
 * onto the UI camera so that queued charts are drawn after each UI render.
 */
using UnityEngine;

public class RadarChartManager : Torravan.SingletonMono<RadarChartManager> {
	public const int maxCamera = 1;

	RadarChartCamera radarChartCamera;

	public void Init () {
		GameObject parentGo = new GameObject("RadarChart");
		parentGo.transform.SetParent(this.transform);
		parentGo.transform.position = Vector3.zero;
		parentGo.transform.rotation = Quaternion.identity;

		GameObject originalCameraGo = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/Common/RadarChart/RadarChartCamera.prefab");
		// With maxCamera at 1 only one camera exists, and the field keeps the last one created.
		for (int i = 0; i < maxCamera; ++ i) {
			GameObject cameraGo = Torravan.GameObjectHelper.Instantiate<GameObject>(originalCameraGo);
			cameraGo.transform.SetParent(parentGo.transform);
			RadarChartCamera rcc = cameraGo.GetComponent<RadarChartCamera>();
			rcc.ChangeCameraNo(i);
			radarChartCamera = rcc;
			cameraGo.SetActive(false);
		}

		Torravan.SingletonMono<Torravan.UIManager>.instance.uiCamera.gameObject.AddComponent<RadarChartPostRender>();
	}

	public RadarChartCamera GetRadarChartCamera() {
		return radarChartCamera;
	}
}
