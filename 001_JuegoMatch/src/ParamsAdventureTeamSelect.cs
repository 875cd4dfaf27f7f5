/*
 * Holds inspector references for the adventure team select screen, such as the head coach slot,
 * labels, league emblem, division progress widgets and info button. It has no behaviour of its
 * own; other code reads and drives these fields.
 */
using UnityEngine;
using Torravan;

/// <summary>
/// 冒険チーム選択画面のパラメータ
/// </summary>
public class ParamsAdventureTeamSelect : MonoBehaviour
{
    public string titleSpriteName = "Icons_OfficialMatch";
    public GameObject headCoachObj;
    public UILabel kadaiRemainLabel;

    public WidgetCommonTitleBar widgetCommonTitleBar;
    
    public GameObject divisionPanelObj;
    public WidgetCommonScrollViewHelper scrollViewHelper;
    public UITexture leagueEmblemTexture;
    public UILabel teamRemainLabel;
    public UILabel achievementRemainLabel;

    public UIWidget leagueEmblemBaseWidget;
    public UIWidget divProgressWidget;
    /// <summary>
    /// Kept as a separate int beside divProgressWidget rather than read from that widget.
    /// </summary>
    public int divProgressWidth;
    public GameObject[] divPoints;
    public GameObject divLeagues;
    public GameObject[] leagueBoxEffectObjs;
    public GameObject infoButtonObj;
    public GameObject leagueInfoObj;
}
