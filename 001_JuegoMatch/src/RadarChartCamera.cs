/*
 * Renders a radar chart offscreen into textures supplied by callers. Callers queue RenderReq
 * objects with AddRenderReq, and PostRender later drains that queue. For each request it copies
 * the values, colors and line width into this component's public fields and rebuilds the line and
 * board meshes from them. It then renders the camera into a 256x256 RenderTexture and reads the
 * result back into the request's Texture2D. Init must run first, because it creates the
 * RenderTexture, the materials and the meshes that these steps reuse.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class RadarChartCamera : MonoBehaviour {
	/// <summary>
	/// One queued render job. PostRender copies every entry of param into the camera's own param by
	/// index, so its length must not exceed the camera's; both default to 5.
	/// </summary>
	public class RenderReq {
		public float[] param = new float[5];
		public Color lineColor;
		public Color boardColor;
		public float lineWidth;
		public Texture2D texture;
	}

	private const float boardLength = 117f;
	public const float texSize = 256f;

	[Range(0f, 1f)]
	public float[] param = new float[5];

	[Range(1f, 10f)]
	public float lineWidth = 10f;

	public Color lineColor = Color.red;
	public Color boardColor = Color.blue;

	int cameraNo;
	MeshRenderer lineRenderer;
	MeshRenderer boardRenderer;
	Mesh radarLineMesh;
	Mesh radarBoardMesh;
	Camera myCamera;
	bool isInit;
	RenderTexture renderTexture;
	List<RenderReq> renderReqList = new List<RenderReq>();

	void Awake () {
		Init();
	}

	void CreateRT() {
		RenderTexture rt = new RenderTexture(256,256,0, RenderTextureFormat.ARGB32);
		rt.Create();
		rt.name = "RadarChartCameraTexture";
		myCamera.targetTexture = rt;
		renderTexture = rt;
	}

	void Init () {
		if (isInit) {
			return;
		}

		myCamera = GetComponent<Camera>();
		CreateRT();

		GameObject chart = transform.FindChild("RadarChart").gameObject;

		// Fits the 117-unit board plus a 12-unit margin inside the orthographic half-height, so an
		// orthographicSize of 129 gives a scale of 1.
		float scale = myCamera.orthographicSize / (boardLength + 12f);
		chart.transform.localScale = new Vector3(scale, scale, scale);

		{
			GameObject go = transform.FindChild("RadarChart/Line").gameObject;
			MeshRenderer mr = go.GetComponent<MeshRenderer>();
			Material mat = new Material(Shader.Find("Unlit/Color"));
			mat.SetColor("_Color", lineColor);
			mr.material = mat;
			lineRenderer = mr;
			
			MeshFilter mf = go.GetComponent<MeshFilter>();
			Mesh mesh = new Mesh();
			mesh.name = "RadarLine";
			UpdateLineMesh(mesh, boardLength, lineWidth);
			mf.mesh = mesh;
			radarLineMesh = mesh;
		}

		{
			GameObject go = transform.FindChild("RadarChart/Board").gameObject;
			MeshRenderer mr = go.GetComponent<MeshRenderer>();
			Material mat = new Material(Shader.Find("Alpha Color"));
			mat.SetColor("_Color", boardColor);
			mr.material = mat;
			boardRenderer = mr;
			
			MeshFilter mf = go.GetComponent<MeshFilter>();
			Mesh mesh = new Mesh();
			mesh.name = "RadarBoard";
			UpdateBoardMesh(mesh, boardLength);
			mf.mesh = mesh;
			radarBoardMesh = mesh;
		}

		// Applies the stored camera number, which is 0 unless set earlier, so the camera is placed
		// before any render.
		ChangeCameraNo( cameraNo );
		isInit = true;
	}
	
	public void ChangeCameraNo(int cameraNo) {
		this.cameraNo = cameraNo;
		// Camera n sits at (10n, 1000, 0).
		Vector3 pos = new Vector3(10f * cameraNo, 1000f, 0f);
		transform.position = pos;
	}

	void ChangeColor(Material mat, Color color) {
		mat.SetColor("_Color", color);
	}

	void Render(Texture2D tex) {
		if (renderTexture == null || ! renderTexture.IsCreated()) {
			CreateRT();
		}

		if (myCamera.targetTexture == null) {
			myCamera.targetTexture = renderTexture;
		}

		// ReadPixels copies from the active RenderTexture, so the previous active target is saved
		// here and restored after the copy.
		RenderTexture currentRT = RenderTexture.active;
		RenderTexture.active = myCamera.targetTexture;
		myCamera.Render();

		tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
		tex.Apply();

	    RenderTexture.active = currentRT;
	}

	void UpdateLineMesh(Mesh mesh, float length, float width) {
		List<Vector3> vertices = new List<Vector3>();
		List<int> triangles = new List<int>();

		int numDiv = param.Length;

		float angle = 0;												// •ª—£Šp“x
		if (numDiv > 0) {
			angle = 360f / numDiv;
		}

		// These are the directions halfway between spoke i and spoke i+1. Each outline segment is
		// thickened outward along its own direction.
		Vector3[] widthVecs = new Vector3[numDiv];						// ¿‚Ì’·‚³‚ğ³‹K‰»‚µ‚½•ûŒüƒxƒNƒgƒ‹
		for(int i = 0 ; i < numDiv ; i++){
			Quaternion rot = Quaternion.AngleAxis(angle * i + angle * 0.5f, -Vector3.forward);
			Vector3 vec = rot * Vector3.up;
			widthVecs[i] = vec;
		}

		// Each spoke adds four vertices: its tip, that tip pushed by width along widthVecs[i], the
		// next spoke's tip, and that tip pushed along the same vector. Together they give a band
		// along the edge between the two tips.
		for(int i = 0 ; i < numDiv ; i++) {
			Quaternion rot0 = Quaternion.AngleAxis(angle * i, -Vector3.forward);
			// Spoke 0 points up, and each later spoke turns angle degrees further toward +x; with
			// five values, angle is 72.
			Vector3 pos0 = rot0 * Vector3.up * length * param[i];
			vertices.Add(pos0);

			Quaternion rot1 = Quaternion.AngleAxis(angle * i, -Vector3.forward);
			Vector3 pos1 = rot1 * Vector3.up * length * param[i] + width * widthVecs[i];
			vertices.Add(pos1);

			int n0 = (i+1) % numDiv;
			Quaternion rot2 = Quaternion.AngleAxis(angle * n0, -Vector3.forward);
			Vector3 pos2 = rot2 * Vector3.up * length * param[n0];
			vertices.Add(pos2);

			int n1 = (i+1) % numDiv;
			Quaternion rot3 = Quaternion.AngleAxis(angle * n1, -Vector3.forward);
			Vector3 pos3 = rot3 * Vector3.up * length * param[n1] + width * widthVecs[i];
			vertices.Add(pos3);
		}

		// Triangles 0,1,2 and 1,3,2 fill segment i's band, and 2,3,5 reaches vertex 1 of the next
		// segment to close the corner. The modulo wraps the last segment, so with five spokes
		// segment 4 gives 18,19,21 and 21 becomes 1.
		for(int i = 0 ; i < numDiv ; i++) {
			int[] indices = new int[]{
				0,1,2,   1,3,2,		// ¶‘¤
				2,3,5				// ‰E‘¤
			};
			foreach (int ln in indices) {
				int line = ln + i * 4;
				line %= numDiv * 4;
				triangles.Add(line);
			}
		}

		mesh.Clear();
		mesh.vertices = vertices.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.UploadMeshData(false);
	}

	void UpdateBoardMesh(Mesh mesh, float length) {
		List<Vector3> vertices = new List<Vector3>();
		List<int> triangles = new List<int>();

		int numDiv = param.Length;

		float angle = 0;							// •ª—£Šp“x
		if (numDiv > 0) {
			angle = 360f / numDiv;
		}

		// Vertex 0 is the centre, and vertices 1 to numDiv are the spoke tips.
		vertices.Add(Vector3.zero);
		for(int i = 0 ; i < numDiv ; i++){
			{
				Quaternion rot = Quaternion.AngleAxis(angle * i, -Vector3.forward);
				Vector3 pos = rot * Vector3.up * length * param[i];
				vertices.Add(pos);
			}
		}

		// Builds a fan from the centre in which triangle i uses tips (i+1)%n+1 and (i+2)%n+1. With
		// five spokes, i=0 gives 0,2,3 and i=4 gives 0,1,2, so every edge is covered once.
		for(int i = 0 ; i < numDiv ; i++) {
			triangles.Add(0);
			int n = i + 1;
			n = (n % numDiv) + 1;
			triangles.Add(n);
			int l = i + 2;
			l = (l % numDiv) + 1;
			triangles.Add(l);
		}

		mesh.Clear();
		mesh.vertices = vertices.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.UploadMeshData(false);
	}

	void UpdateMesh (Texture2D tex) {
		if (radarBoardMesh == null || radarLineMesh == null) {
			return;
		}

		ChangeColor(lineRenderer.material, lineColor);
		ChangeColor(boardRenderer.material, boardColor);

		UpdateLineMesh(radarLineMesh, boardLength, lineWidth);
		UpdateBoardMesh(radarBoardMesh, boardLength);

		Render(tex);
	}

	public void AddRenderReq(RenderReq req) {
		renderReqList.Add(req);
	}

	/// <summary>
	/// Runs from the UI camera's post-render hook. The camera object is active only while each
	/// request is drawn, and the queue is cleared at the end so that each request renders once.
	/// </summary>
	public void PostRender() {
		for (int i = 0; i < renderReqList.Count; ++ i) {
			myCamera.gameObject.SetActive(true);
			RenderReq req = renderReqList[i];
			lineColor = req.lineColor;
			boardColor = req.boardColor;
			lineWidth = req.lineWidth;
			for (int j = 0; j < req.param.Length; ++ j) {
				param[j] = req.param[j];
			}
			UpdateMesh(req.texture);
			myCamera.gameObject.SetActive(false);
		}
		renderReqList.Clear();
	}
}
