/*
 * Drains the radar chart camera's queue each time this camera finishes rendering.
 */
using UnityEngine;

public class RadarChartPostRender : MonoBehaviour {
	void OnPostRender() {
		RadarChartCamera rcc = Torravan.SingletonMono<RadarChartManager>.instance.GetRadarChartCamera();
		rcc.PostRender();
	}
}
