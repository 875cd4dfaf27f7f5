/*
 * Draws a line graph inside this object's UIWidget from an integer table. Setup checks the
 * options, resolves the prefabs, destroys objects from an earlier call, scales the values to 0..1,
 * places a point object per displayed value, then joins neighbouring points with rotated line
 * sprites. The lines read the point positions, so that order must hold.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UIWidget))]
public class MenuGraphLine : MonoBehaviour
{
	//グラフの表示を行うスクリプト
	//指定された数を指定されたサイズに詰めて表示する

	GameObject linePrefabObject;	//表示用ライン
	GameObject pointPrefabObject;	//表示用事項

	public class Options
	{
		public int pointNum;			//グラフのポイント数
		public int dispNum;				//表示するポイント数
		public int[] graphPointTbl;		//グラフポイントテーブル
		public GameObject linePrefabObject;
		public GameObject pointPrefabObject;
		public int defaultPointMax;
	}

	public int PointNum
	{
		get
		{
			return options.pointNum;
		}
	}

	public int DispNum
	{
		get
		{
			return options.dispNum;
		}
	}

	float[] graphNormalizePointTbl;
	Options options;

	List<GameObject> pointObjList = new List<GameObject>();
	List<GameObject> lineObjList = new List<GameObject>();

	public List<GameObject> PointObjList
	{
		get
		{
			return pointObjList;
		}
	}
	
	/// <summary>
	/// Returns false and changes nothing on a null table, or when dispNum is above pointNum or
	/// above the table length; the last check keeps the reads in MakePointsObjects inside the
	/// table.
	/// </summary>
	public bool Setup(Options options)
	{
		if(options.graphPointTbl == null)
		{
			return false;
		}
		if(options.dispNum > options.pointNum)
		{
			return false;
		}
		if(options.dispNum > options.graphPointTbl.Length)
		{
			return false;
		}

		this.options = options;
		PrepPrefabs();
		
		ClearObjects();
		NormalizePoints();
		MakePointsObjects();
		MakePointsLines();

		return true;
	}

	void MakePointsLines()
	{
		//点と点をライン化
		for(int n = 0; n < (pointObjList.Count - 1); n++)
		{
			// Each line starts at point n, is as wide as the gap to point n+1 and turns by the
			// angle between them: (0,0) to (100,100) gives width 141 at 45 degrees.
			float lineLen = Vector3.Distance(pointObjList[n + 1].transform.localPosition, pointObjList[n].transform.localPosition);
			GameObject lineObject = NGUITools.AddChild(gameObject,linePrefabObject);
			UISprite lineSprite = lineObject.GetComponent<UISprite>();
			lineSprite.width = (int)lineLen;
			lineObject.transform.localPosition = pointObjList[n].transform.localPosition;
			lineObjList.Add(lineObject);

			//方向取得
			Vector2 dirS = new Vector2(lineObject.transform.localPosition.x,lineObject.transform.localPosition.y);
			Vector2 dirD = new Vector2(pointObjList[n + 1].transform.localPosition.x,pointObjList[n + 1].transform.localPosition.y);
			float dirz = Mathf.Atan2(dirD.y - dirS.y,dirD.x - dirS.x) * Mathf.Rad2Deg;

			//回転
			lineObject.transform.eulerAngles = new Vector3(0,0,dirz);
		}
	}

	void MakePointsObjects()
	{
		UIWidget widget = GetComponent<UIWidget>();
		
		int height = widget.height;
		int width = widget.width;
		
		// Spacing uses pointNum, not dispNum, so a partial graph keeps full-graph spacing; width
		// 400 and pointNum 5 give x -200, -100, 0, 100, 200.
		float space = (float)width / (float)(options.pointNum - 1);
		float posW = -width / 2;

		for(int n = 0; n < options.pointNum; n++)
		{
			if(n < options.dispNum)
			{
				GameObject pointObject = NGUITools.AddChild(gameObject,pointPrefabObject);
				// Height 200 maps 0 to y -100, 0.5 to 0 and 1 to 100.
				pointObject.transform.localPosition = new Vector3(posW,graphNormalizePointTbl[n] * (float)height - (height / 2),0);
				pointObjList.Add(pointObject);
			}

			posW = posW + space;
		}
	}

	void NormalizePoints()
	{
		// The scale top is the largest value, but never below a non-zero defaultPointMax: {3,6,12}
		// with default 20 gives 0.15, 0.3, 0.6.
		int numMax = options.defaultPointMax;
		
		if(0 == numMax)
		{
			numMax = options.graphPointTbl[0];
		}
		
		for(int n = 0; n < options.graphPointTbl.Length; n++)
		{
			if(numMax < options.graphPointTbl[n])
			{
				numMax = options.graphPointTbl[n];
			}
		}
		
		graphNormalizePointTbl = new float[options.graphPointTbl.Length];
		
		for(int n = 0; n < options.graphPointTbl.Length; n++)
		{
			graphNormalizePointTbl[n] = (float)options.graphPointTbl[n] / (float)numMax;
		}
	}
	
	void PrepPrefabs()
	{
		// A prefab is resolved only while its field is still null, so prefabs in later Options are
		// ignored; when Options has none, a bundled default loads.
		if(linePrefabObject == null)
		{
			if(options.linePrefabObject != null)
			{
				linePrefabObject = options.linePrefabObject;
			}
			else
			{
				linePrefabObject = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneLeagueRankMatchTop/GraphLine.prefab");
			}
		}
		if(pointPrefabObject == null)
		{
			if(options.pointPrefabObject != null)
			{
				pointPrefabObject = options.pointPrefabObject;
			}
			else
			{
				pointPrefabObject = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneLeagueRankMatchTop/GraphPoint.prefab");
			}
		}
	}

	public void ClearObjects()
	{
		if(lineObjList != null)
		{
			for(int n = 0; n < lineObjList.Count; n++)
			{
				Destroy(lineObjList[n]);
			}
			lineObjList.Clear();
		}
		if(pointObjList != null)
		{
			for(int n = 0; n < pointObjList.Count; n++)
			{
				Destroy(pointObjList[n]);
			}
			pointObjList.Clear();
		}
	}
}
