using UnityEngine;
using Torravan;

/// <summary>
/// E{WidgetGradeIconSmall} for out game
/// </summary>
/// <usage>
/// Spawn シーン上にインスタンスを作成 
/// </usage>
public class WidgetGradeIconSmall : GameBehaviour, ISpawnable
{
    [SerializeField]
    private UISprite m_gradeSprite;

    [SerializeField]
    private UISprite m_leagueSprite;

    /***
    * ISpawnable Start **************************************************************************
    */
    /// <summary>
    /// To call from WidgetSpawner Despawn SpawnObject
    /// </summary>
    void ISpawnable.Despawn()
    {
        // Returns this widget to the shared UI pool rather than destroying it, so it can be reused
        // by a later Spawn.
        SpawnPoolUtility.DespawnUI("MainUIPool", m_transform);
    }
    /***
    * ISpawnable Stop **************************************************************************
    */

    /// <summary>
    /// spawn a E{WidgetGradeIconSmall}.
    /// </summary>
    /// <param name="parent">Parent transform.</param>
    public static WidgetGradeIconSmall Spawn(Transform parent)
    {
        GameObject prefab = BundleResource.Load<GameObject>("Prefabs/SceneUI/Common/WidgetGradeIconSmall.prefab");
        // Takes the instance from the shared UI pool, so a reused widget may still show the
        // sprites set by its previous owner until SetDivisionId runs again.
        Transform t = SpawnPoolUtility.SpawnUI("MainUIPool", prefab, parent);

        WidgetGradeIconSmall obj = t.GetComponent<WidgetGradeIconSmall>();

        return obj;
    }

    /// <summary>
    /// get divisionId and setting grade divisionIcon and openLeaugeIcon
    /// </summary>
    /// <param name="divisionId">division identifier.</param>
    public void SetDivisionId(int divisionId)
    {
        // The grade number is appended to the sprite name, so the atlas needs a sprite for every
        // grade this conversion can return.
        int _grade = MenuUtil.ConvertDivisionIdToGrade(divisionId);
        m_gradeSprite.spriteName = "MatchIcon_ClubGradeIcon" + _grade;

        int _openLeagueId = SingletonMono<HomeProxy>.instance.SearchLeagueIdFromAllDivisions(divisionId);
        // Zero or a negative id means there is no open league for this division, so the league
        // sprite is hidden instead of pointing at a missing sprite name.
        if (0 >= _openLeagueId)
        {
            EnableLeague(false);
        }
        else
        {
            EnableLeague(true);
            m_leagueSprite.spriteName = "MatchIcon_DivisionIcon" + _openLeagueId;
        }
    }

    /// <summary>
    /// enableLeaugeIcon.
    /// </summary>
    /// <param name="sw">trueならEnable falseならDisable.</param>
    private void EnableLeague(bool sw)
    {
        m_leagueSprite.gameObject.SetActive(sw);
    }

}
