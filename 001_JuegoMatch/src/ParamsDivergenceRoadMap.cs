/*
 * Inspector-wired references for the divergence road map screen: the scroll list, player status,
 * unlock conditions, the next match panel and the current, next and future stage markers with
 * their animations. The prev fields repeat the stage set for the previous-day state.
 */
using UnityEngine;

public class ParamsDivergenceRoadMap : MonoBehaviour {
	public GameObject   scrollListObj;
	public GameObject   quitButtonObj;
	public GameObject   noneDataObj;
	public GameObject   playerIconObj;
	public UILabel      eventNameLabel;
	public UILabel      eventPointLabel;
	public GameObject[] conditionObjs;
	public UILabel[]    conditionLabels;
	public UISprite[]   conditionIcons;
	public UILabel      playerStatusLabel;
	public GameObject   playInfoObj;
	public GameObject   nextMatchObj;
	public ChallengeMatchHeadCoach challengeMatchHeadCoach;
	public GameObject   matchStartButtonObj;
	public GameObject   plateTopObj;
	public UILabel      matchCostLabel;
    public GameObject   nowStageObj;
    /// <summary>
    /// The arrays pair up by index: nextStageAnim pairs with nextStageObjs, and prevNextStageAnim
    /// pairs with prevNextStageObjs.
    /// </summary>
    public GameObject[] nextStageObjs;
    public GameObject[] futureStageObjs;
    public GameObject[] allDispOffObjes;
	public UIAnimDivergenceMyRoad nowStageAnim;
	public UIAnimDivergenceMyRoad[] nextStageAnim;
	public UILabel      allStageLabel;
	public UILabel      nowStageLabel;
    public UIWidget     nowMapWidget;
    public UIWidget     mapCenterWidget1;
    public UIWidget     mapCenterWidget2;
	public UILabel      matchTitleLabel;
	public UILabel      matchSubTitleLabel;
	public UILabel      matchDescriptionLabel;
    public GameObject   matchTicketIconObj;
    public GameObject   matchPlayerIconObj;
    public UISprite     matchRoadIconSprite;
    public GameObject   matchRematchObj;
    public GameObject   matchSubTextObj;
    public UILabel      matchRoadRankLabel;
	// 前日情報
	public UILabel      prevNowStageLabel;
	public GameObject   prevNowStageObj;
    public GameObject[] prevNextStageObjs;
    public GameObject[] prevFutureStageObjs;
	public UIAnimDivergenceMyRoad prevNowStageAnim;
	public UIAnimDivergenceMyRoad[] prevNextStageAnim;
    public UIWidget     prevMapWidget;

}
