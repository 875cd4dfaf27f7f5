/*
 * Holds serialized references to the ranking view's header, own-rank widget, empty-state object,
 * list helper and filter toggle, and fills them from fixed child paths when the component is reset
 * in the editor.
 */
using UnityEngine;

public class ParamsLeagueRankMatchRanking : MonoBehaviour {

	[SerializeField] public GameObject infoButtonObj;
	[SerializeField] public UILabel headLabel;
	[SerializeField] public WidgetLeagueRankMatchRanking myRankingWidget;
	[SerializeField] public Transform noneRanking;
	[SerializeField] public WidgetCommonScrollViewHelper scrollViewHelper;
	[SerializeField] public GameObject filterTopObj;
	[SerializeField] public Transform rankingToggleButton;
	[SerializeField] public UILabel rankingPosition;


	/// <summary>
	/// Order matters here: the toggle button is found under filterTopObj and the position label
	/// under the toggle button, so both must be assigned first.
	/// </summary>
	private void Reset()
	{
		var tt = base.transform;
		this.infoButtonObj = tt.FindChild("I_btn").gameObject;
		this.headLabel = tt.FindChild("Header").GetComponent<UILabel>();
		this.myRankingWidget = tt.FindChild("MyRanking/WidgetLeagueRankMatchRanking").GetComponent<WidgetLeagueRankMatchRanking>();
		this.noneRanking = tt.FindChild("None");
		this.scrollViewHelper = tt.FindChild("ListTop/List").GetComponent<WidgetCommonScrollViewHelper>();
		this.filterTopObj = tt.FindChild("Filter").gameObject;
		this.rankingToggleButton = this.filterTopObj.transform.FindChild("ToggleButton");
		this.rankingPosition = rankingToggleButton.FindChild("Label").GetComponent<UILabel>();

	}

}
