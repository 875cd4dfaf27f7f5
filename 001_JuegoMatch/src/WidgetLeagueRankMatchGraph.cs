/*
 * Draws a season rank graph with one vertical line per day and rank points linked by lines. Setup
 * reads the season length, current day and ranks from PvpLeagueProxy, and picks one of three
 * headers by division. It then builds the last-match-per-day map, turns it into PosInfo heights,
 * and adds the day lines. Points are placed last, unless a zero rank rules them out. The order is
 * required: MakeNormalizeMatch and MakeVerticalLine read matchPerDayList, and MakePoints reads
 * posInfoList.
 */
using UnityEngine;
using Torravan;
using System.Collections.Generic;
using FOX3api;

public class WidgetLeagueRankMatchGraph : MonoBehaviour
{
	[SerializeField]
	public UILabel		promoteTitleLabel;
	[SerializeField]
	public UILabel		stayTitleLabel;
	[SerializeField]
	public UILabel		demoteTitleLabel;
	[SerializeField]
	public UIWidget		graphAreaWidget;

	[SerializeField]
	public UIWidget		graphAreaLimitWidget;

	[SerializeField]
	public GameObject	headerType1Obj;
	[SerializeField]
	public GameObject	headerType2Obj;
	[SerializeField]
	public GameObject	headerType3Obj;

	
	[SerializeField]
	public float 		verticalLineOfsY = 82f;

	private GameObject parentObj;

	private int 		dayPerSeason;
	private int 		matchPerDay;
	private int 		maxMatches;

	private int			today;
	private Vector2 	startPos;
	private float		limitTopY;
	private float		limitBottomY;
	private Dictionary<int,PvpMatchingData>	matchPerDayList;
	private List<PosInfo>	posInfoList;

	private int			promoteRank;
	private int			demoteRank;
	private int			nowRank;
	private int			deltaRank;

	public class Options
	{
		public int	index;
	}
	
	public void Setup( Options options )
	{
		parentObj = graphAreaWidget.gameObject;

		// 配置数取得
		dayPerSeason	= PvpLeagueProxy.instance.GetSeasonLengthInDays();
		matchPerDay		= PvpLeagueProxy.instance.GetNumberOfMatchesPerDay();
		today			= PvpLeagueProxy.instance.GetNowDay();

		maxMatches		= dayPerSeason * matchPerDay;

		// Bottom-left corner of the graph area, measured from its centre. For example, width 600
		// and height 300 give (-300, -150).
		startPos = new Vector2( -graphAreaWidget.width/2 , -graphAreaWidget.height/2 );

		// Top and bottom edges of the limit widget in the parent's space. For example, height 200
		// at y 10 gives top 110 and bottom -90.
		limitTopY = graphAreaLimitWidget.height/2 + graphAreaLimitWidget.gameObject.transform.localPosition.y;
		limitBottomY = -graphAreaLimitWidget.height/2 + graphAreaLimitWidget.gameObject.transform.localPosition.y;

		promoteRank = PvpLeagueProxy.instance.GetPromoteRank();
		demoteRank = PvpLeagueProxy.instance.GetDemoteRank();

		nowRank = PvpLeagueProxy.instance.GetDivisionRanking();

		// 降格カテゴリと昇格カテゴリ選択
		if( PvpLeagueProxy.instance.IsCurrentDivisionBottom() )
		{
			headerType1Obj.SetActive( true );
			headerType2Obj.SetActive( false );
			headerType3Obj.SetActive( false );
		}
		else if( PvpLeagueProxy.instance.IsCurrentDivisionTop() )
		{
			headerType1Obj.SetActive( false );
			headerType2Obj.SetActive( false );
			headerType3Obj.SetActive( true );
		}
		else
		{
			headerType1Obj.SetActive( false );
			headerType2Obj.SetActive( true );
			headerType3Obj.SetActive( false );
		}

		// 対戦してる日を抽出
		matchPerDayList = MakeMatchingDataPerDay();

		// 対戦データの加工
		MakeNormalizeMatch();

		// 縦線作成
		MakeVerticalLine();

		int	globalPoint = PvpLeagueProxy.instance.GetGlobalPoint();
		bool isDsip = false;

		// A promote rank of 0 outside the top division, or a zero demote or current rank, stops
		// before any points are drawn. The day lines are already in place by then.
		if( promoteRank == 0 && !PvpLeagueProxy.instance.IsCurrentDivisionTop() )
		{
			isDsip = true;
		}

		if( isDsip || demoteRank == 0 || nowRank == 0 )
		{
			return;
		}

		// 点々打つ
		MakePoints();

		return;
	}

	// 縦位置
	float GetPosVerticalLine( int no )
	{
		// Day 1 maps to x 0 and the last day to the full width. For example, width 600 with 7 days
		// puts day 4 at 600*3/6 = 300.
		return ((float)graphAreaWidget.width) * (float)(no-1) / (dayPerSeason-1);
	}

	// 縦線作成
	void MakeVerticalLine()
	{
		// 日付欄のプレハブ取得
		GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneLeagueRankMatchTop/WidgetLeagueRankMatchGraphVerticalLine.prefab");

		for( int i = 1 ; i <= dayPerSeason; ++i )
		{
			float ofsPosX = GetPosVerticalLine(i);

			GameObject obj = NGUITools.AddChild( parentObj , prefab );

			WidgetLeagueRankMatchGraphVerticalLine widget = obj.GetComponent<WidgetLeagueRankMatchGraphVerticalLine>();

			WidgetLeagueRankMatchGraphVerticalLine.Options options = new WidgetLeagueRankMatchGraphVerticalLine.Options();

			obj.transform.localPosition = new Vector3(startPos.x + ofsPosX , verticalLineOfsY , 0f );

			obj.name = "Vertical:" + i;

			options.number = i;
			// Today gets the highlighted look, and other days get the played or unplayed marker.
			options.isToday = (i == today);
            options.played = matchPerDayList.ContainsKey(i);

			widget.Setup( options );
		}
	}

	// 加工したデータを加工したデータから位置情報などを作全て作る
	void MakeNormalizeMatch()
	{
		// The rate runs from 0 at the demote rank to 1 at the promote rank. For example, promote
		// 5, demote 25 and rank 10 give ofsRank 15, rate 0.75, and y 225 at height 300.
		int delta = demoteRank - promoteRank;

		float fDelta = delta;

		float wHeight = graphAreaWidget.height;
		
		posInfoList = new List<PosInfo>();

		int	globalPoint = PvpLeagueProxy.instance.GetGlobalPoint();

		for( int i = 1 ; i <= dayPerSeason ; ++i )
		{
			PosInfo posInfo = new PosInfo();

			posInfo.day = i;

			if( matchPerDayList.ContainsKey(i) )
			{
				posInfo.rank	= matchPerDayList[i].rank;
				posInfo.ofsRank	= demoteRank - posInfo.rank;

				// If delta is 0 or less, rate stays 0 and the point sits on the bottom line.
				if( fDelta > 0 )
				{
					posInfo.rate = posInfo.ofsRank / fDelta;
				}

				posInfo.y = posInfo.rate * wHeight;

				posInfoList.Add( posInfo );
			}
			else if( i == 1 )
			{
				posInfo.rank	= -1;
				posInfo.rate	= -10000f;
				posInfo.y		= posInfo.rate * wHeight;

				posInfoList.Add( posInfo );
			}
			else if( i == today )
			{
				posInfo.rank	= nowRank;

				if( posInfo.rank <= 0 || globalPoint == 0 )
				{
					posInfo.rank	= -1;
					posInfo.rate	= -10000f;
					posInfo.y		= posInfo.rate * wHeight;
				}
				else
				{
					posInfo.ofsRank	= demoteRank - posInfo.rank;

					if( fDelta > 0 )
					{
						posInfo.rate = posInfo.ofsRank / fDelta;
					}

					posInfo.y = posInfo.rate * wHeight;
				}

				posInfoList.Add( posInfo );
			}
		}
	}

	float GetPosXPoint( int no )
	{
		return ((float)graphAreaWidget.width) * (float)(no) / maxMatches;
	}

	class PosInfo
	{
		public int	day;
		public int	ofsRank;
		public float rate;
		public float y;
		public int rank;
	}

	/// <summary>
	/// Clamps y between the limit widget's bottom and top edges.
	/// </summary>
	float CheckLimitY( float y )
	{
		if( limitTopY < y ) y = limitTopY;
		if( limitBottomY > y ) y = limitBottomY;

		return y;
	}

	void MakePoints()
	{
		if( posInfoList.Count <= 0 )
		{
			return;
		}

		GameObject pointPrefab1 = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneLeagueRankMatchTop/WidgetLeagueRankMatchGraphPoint1.prefab");

		GameObject pointPrefab2 = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneLeagueRankMatchTop/WidgetLeagueRankMatchGraphPoint2.prefab");

		GameObject prefabLine2 = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneLeagueRankMatchTop/GraphLine.prefab");

		// 点生成
		List<GameObject>	pointList = new List<GameObject>();

		for( int i = 0 ; i < posInfoList.Count ; ++i )
		{
			GameObject obj;
			int pos = posInfoList[i].day;

			// Today's point uses the first prefab, and all other days use the second.
			if( pos == today )
			{
				obj = NGUITools.AddChild( parentObj , pointPrefab1 );
			}
			else
			{
				obj = NGUITools.AddChild( parentObj , pointPrefab2 );
			}

			float ofsPosX = GetPosVerticalLine(pos);

			// The name records the list index, day, rank and unclamped y.
			obj.name = i + " " + pos + " " + posInfoList[i].rank + " y=" + posInfoList[i].y;

			float ofsY = startPos.y + posInfoList[i].y;

			ofsY = CheckLimitY( ofsY );

			obj.transform.localPosition = new Vector3(startPos.x + ofsPosX , ofsY , 0f );

			pointList.Add( obj );
		}

		// 点間の角和
		Vector3 pos1 = new Vector3(0,0,0);

		if( pointList.Count > 0 )
		{
			pos1 = pointList[0].transform.localPosition;
		}

		// Each segment starts at the previous point, its width is the distance to the next point,
		// and it is rotated by the angle between them. For example, going from (0,0) to (100,100)
		// gives width 141 at 45 degrees.
		for( int i = 1 ; i < pointList.Count ; ++i )
		{
			Vector3 pos2 = pointList[i].transform.localPosition;

			float deltaDist = Vector3.Distance( pos2 , pos1 );

			GameObject obj = NGUITools.AddChild( parentObj , prefabLine2 );

			UISprite widget = obj.GetComponent<UISprite>();

			widget.width = (int)deltaDist;

			obj.transform.localPosition = pos1;

			Vector2 point1 = new Vector2 (obj.transform.localPosition.x , obj.transform.localPosition.y );
			Vector2 point2 = new Vector2 ( pos2.x , pos2.y );

			var degree = Mathf.Atan2(point2.y - point1.y, point2.x - point1.x) * Mathf.Rad2Deg;

			obj.transform.eulerAngles = new Vector3(0, 0, degree);

			pos1 = pos2;
		}
	}
	Dictionary<int, PvpMatchingData> MakeMatchingDataPerDay()
	{
		Dictionary<int , PvpMatchingData > list = new Dictionary<int , PvpMatchingData >();

		for( int i = 1 ; i <= dayPerSeason ; ++i )
		{
			// Only days where GetLastMatchingData returns data are added, so the map is keyed by
			// day from 1 to dayPerSeason and may have gaps.
			PvpMatchingData data = PvpLeagueProxy.instance.GetLastMatchingData( i, false );

			if( data != null )
			{
				list.Add( i , data );
			}
		}

		return list;
	}
}
