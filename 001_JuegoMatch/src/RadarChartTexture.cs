/*
 * Shows a radar chart on the UITexture of the same object. On Awake it creates a transparent
 * 256x256 texture, assigns it to the UITexture and queues a render request with its values, colors
 * and line width. UpdateMesh and SetParam queue further requests. The shared radar chart camera
 * fills the texture later, after the UI camera has rendered.
 */
using UnityEngine;
using System.Collections.Generic;
using FOX3api;

[ExecuteInEditMode]
public class RadarChartTexture : MonoBehaviour {
	public int cameraNo;

	RadarChartCamera rcc;
	UITexture uiTex;
	public int initialDepth;

	[Range(0f, 1f)]
	public float[] param = new float[5];

	[Range(1f, 10f)]
	public float lineWidth = 10f;

	public Color lineColor = Color.red;
	public Color boardColor = Color.blue;

	void Awake () {
		// Acts as a sentinel so that Init records the UITexture's depth only on its first run.
		initialDepth = int.MinValue;
		Init();
	}

	/// <summary>
	/// Init created this texture, so it is destroyed together with this component.
	/// </summary>
	void OnDestroy() {
		if (uiTex != null && uiTex.mainTexture != null){
			Destroy(uiTex.mainTexture);
		}
	}

	void Init() {
		if (Torravan.SingletonMono<RadarChartManager>.instance == null) {
			return;
		}

		rcc = Torravan.SingletonMono<RadarChartManager>.instance.GetRadarChartCamera();
		uiTex = GetComponent<UITexture>();
		Texture2D tex = new Texture2D(Mathf.FloorToInt(RadarChartCamera.texSize), Mathf.FloorToInt(RadarChartCamera.texSize), TextureFormat.ARGB32, false);
		tex.name = "RadarChartTexture";

		Color initColor = new Color(0f,0f,0f,0f);
		for (int i = 0 ; i < RadarChartCamera.texSize ; ++ i) {
			for (int j = 0 ; j < RadarChartCamera.texSize ; ++ j) {
				tex.SetPixel(j, i, initColor);
			}
		}
		tex.Apply();

		uiTex.mainTexture = tex;
		if (initialDepth == int.MinValue) {
			initialDepth = uiTex.depth;
		}

		CopySettingToRadarChartCamera();
	}

	public void SetDepth(int depth) {
		if (uiTex == null) {
			return;
		}
		uiTex.depth = depth;
	}

	void CopySettingToRadarChartCamera() {
		RadarChartCamera.RenderReq req = new RadarChartCamera.RenderReq();
		req.lineColor = lineColor;
		req.boardColor = boardColor;
		req.lineWidth = lineWidth;
		for (int i = 0; i < param.Length; ++ i) {
			req.param[i] = param[i];
		}
		req.texture = (Texture2D)uiTex.mainTexture;

		rcc.AddRenderReq(req);
	}

	public void UpdateMesh() {
		if (Torravan.SingletonMono<RadarChartManager>.instance == null) {
			return;
		}

		rcc = Torravan.SingletonMono<RadarChartManager>.instance.GetRadarChartCamera();
		CopySettingToRadarChartCamera();
	}

	public void SetParam(Dictionary<ConfigPlayerPrimaryParameter, float> dict, float maxValue) {
		if (Torravan.SingletonMono<RadarChartManager>.instance == null) {
			return;
		}

		Dictionary<ConfigPlayerPrimaryParameter,int> paramToIndex = new Dictionary<ConfigPlayerPrimaryParameter, int>();
		paramToIndex.Add(ConfigPlayerPrimaryParameter.ATTACK, 0);
		paramToIndex.Add(ConfigPlayerPrimaryParameter.HIT, 1);
		paramToIndex.Add(ConfigPlayerPrimaryParameter.AVOID, 2);
		paramToIndex.Add(ConfigPlayerPrimaryParameter.LEGGINS, 3);
		paramToIndex.Add(ConfigPlayerPrimaryParameter.HP, 4);

		var serverMaster = ServerMasterData.GetDatabase();
		float C = serverMaster.ConfigGame.configClientParams.parameterGraphCoefficient;
		// Values are log-scaled as log10(v/max*C + 1) / log10(C). With C = 100, v = 0 gives 0, and
		// v/max = 0.5 gives log10(51)/2, which is about 0.85.
		float denominator = Mathf.Log10(C);

		foreach (var kv in dict) {
			// A key outside the five mapped here throws KeyNotFoundException. Parameters that are
			// absent from dict keep their previous values.
			int idx = paramToIndex[kv.Key];
			float value = (kv.Value / maxValue) * C + 1f;
			float molecule = Mathf.Log10(value);
			// When log10(C) is not positive, for example when C = 1, the spoke is drawn at full
			// length.
			if (denominator <= 0) {
				param[idx] = 1f;
			} else {
				param[idx] = (molecule / denominator);
			}
		}

		UpdateMesh();
	}
}
