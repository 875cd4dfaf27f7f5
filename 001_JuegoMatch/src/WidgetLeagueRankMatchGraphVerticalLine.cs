/*
 * Sets up one day column of the rank graph. Today shows the now objects and hides the others. Any
 * other day gets a localized day label, shows the not-now objects, and shows either the played or
 * the unplayed marker.
 */
using UnityEngine;
using Torravan;

public class WidgetLeagueRankMatchGraphVerticalLine : MonoBehaviour
{
    public class Options
    {
        public bool isToday;
        public bool played;
        public int number;
    }

    [SerializeField]
    public UILabel numberLabel;
    [SerializeField]
    public GameObject[] nowObjs;
    [SerializeField]
	public GameObject[] notNowObjs;
    [SerializeField]
    public GameObject afterMatchOnObj;
    [SerializeField]
    public GameObject afterMatchOffObj;

    public void Setup(Options options)
    {
        // Today's branch leaves the day label and both after-match objects as they were.
        if (options.isToday)
        {
            SetActives(notNowObjs, false);
            SetActives(nowObjs, true);
        }
        else
        {
            numberLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("LeagueRankMatchTop.Graph.Day", options.number.ToString());
            SetActives(notNowObjs, true);
            SetActives(nowObjs, false);
            afterMatchOnObj.SetActive(options.played);
            afterMatchOffObj.SetActive(!options.played);
        }
    }

    void SetActives(GameObject[] objs, bool sw)
    {
        // A null array is skipped, so an unassigned list in the inspector is allowed.
        if(objs == null)
        {
            return;
        }

        for(int i = 0; i < objs.Length; ++i)
        {
            objs[i].SetActive(sw);
        }
    }
}
