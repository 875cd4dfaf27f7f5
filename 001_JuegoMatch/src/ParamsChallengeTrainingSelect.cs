/*
 * Holds inspector-assigned references for the challenge training selection screen: panels, header
 * gauge, road pieces with a per-piece width, special-icon slots, tutorial highlight areas, shuffle
 * button and an animation controller. It has no logic of its own.
 */
using UnityEngine;
using FOX3api;
using Torravan;

public class ParamsChallengeTrainingSelect : MonoBehaviour {

	public GameObject MatchObj;
	public GameObject TrainingObj;
	public ChallengeHeaderGauge headerGauge;
	public GameObject ScheduleObj;

	public GameObject SP_BtnObj;

	public GameObject roadTopObj;
	public GameObject[] roadObjs;
	public int roadOneWidth;

	public GameObject[] specialIcon1Objs;
	public GameObject[] specialIcon2Objs;
	public GameObject[] specialIcon3Objs;
	public GameObject[] specialIconMatchMoveObjs;
	public GameObject[] specialIconMatchDispObjs;

	public GameObject topObj;

	public UIWidget tutorialBoxArea1;
	public UIWidget tutorialBoxArea2;
	public UIWidget tutorialSelectPlate1;
	public UIWidget tutorialSelectPlate2;

	public GameObject ShuffleButtonObj;

	public UIAnimChallengeToday animCtrlToday;
}
