/*
 * Holds the inspector references for a league rank match record view: a no-records panel, the
 * records container, one best-record widget and ten recent-record widgets, all looked up by child
 * path in Reset.
 */
using UnityEngine;

public class ParamsLeagueRankMatchRecord : MonoBehaviour
{
	private const int LatestRecordsCount = 10;

	[SerializeField] public Transform noneRecords;
	[SerializeField] public Transform records;
	[SerializeField] public WidgetLeagueRankMatchRecord myBestRecord;
	[SerializeField] public WidgetLeagueRankMatchRecord[] otherRecords;

	private void Reset()
	{
		var tr = transform;
		noneRecords = tr.FindChild("None");
		records = tr.FindChild("Records");
		myBestRecord = records.FindChild("MyBest/WidgetLeagueRankMatchBestRecord").GetComponent<WidgetLeagueRankMatchRecord>();
		otherRecords = new WidgetLeagueRankMatchRecord[LatestRecordsCount];
		var parent = records.FindChild("OtherRecord");
		for(int i = 0; i < LatestRecordsCount; i++)
		{
			// Child names count from 1, so slot 0 gets WidgetLeagueRankMatchRecord1 and slot 9
			// gets WidgetLeagueRankMatchRecord10.
			otherRecords[i] = parent.FindChild("WidgetLeagueRankMatchRecord" + (i + 1)).GetComponent<WidgetLeagueRankMatchRecord>();
		}
	}
}
