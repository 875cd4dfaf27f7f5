/*
 * Unity component whose public fields reference a scroll list, info button, empty-state object and
 * three event labels.
 */
using UnityEngine;

public class ParamsDivergenceList : MonoBehaviour
{
	public GameObject scrollListObj;
	public GameObject infoButtonObj;
	public GameObject noneDataObj;
	public UILabel eventNameLabel;
	public UILabel eventPointLabel;
	public UILabel eventEndTimeLabel;
}
