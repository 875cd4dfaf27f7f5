/*
 * Holds the inspector-assigned references for the league opponent selection screen.
 * SceneLeagueRankMatchSelect fills the selectObjs slots with opponent widgets and writes the
 * player's deck, ranking and win-streak details into these labels.
 */
using UnityEngine;

/// <summary>
/// リーグ戦　対戦相手選出画面
/// </summary>
public class ParamsLeagueRankMatchSelect : MonoBehaviour
{
	[SerializeField] public GameObject[] selectObjs;
	[SerializeField] public WidgetCommonTeamTypeIcon tacticIcon;
	[SerializeField] public UILabel deckNameLabel;
	[SerializeField] public UILabel rankingLabel;
	[SerializeField] public UILabel teamRatingLabel;
	[SerializeField] public GameObject streakOfWinsObj;
	[SerializeField] public UILabel streakOfWinsMessageLabel;
	[SerializeField] public UILabel streakOfWinsRateLabel;
	[SerializeField] public GameObject captainIconObj;
	[SerializeField] public GameObject myStatusObj;
}
