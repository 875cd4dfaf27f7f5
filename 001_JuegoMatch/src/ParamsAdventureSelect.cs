/*
 * Holds Inspector-assigned references for the adventure-select screen (difficulty and league
 * buttons, headCoachObj, kadaiRemainLabel, title bar, info button) plus a default title sprite
 * name.
 */
using UnityEngine;

public class ParamsAdventureSelect : MonoBehaviour
{
    public GameObject      difficultyButtonObj;
    public UILabel         difficultyButtonLabel;
    public GameObject[]    leagueButtonObjs;

    public GameObject      headCoachObj;
    public UILabel         kadaiRemainLabel;

    public string          titleSpriteName = "Icons_OfficialMatch";
    public WidgetCommonTitleBar widgetCommonTitleBar;

    public GameObject      infoButtonObj;
}
