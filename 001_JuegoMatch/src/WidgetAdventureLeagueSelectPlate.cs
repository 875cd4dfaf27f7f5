/*
 * Shows one league plate on the league select screen. Setup stores the given options, sets the
 * emblem texture, plays an animator state for the difficulty, and fills the remaining-team and
 * achievement labels. The options stay on the plate so that a press handler can read the league
 * ids.
 */
using UnityEngine;
using Torravan;

/// <summary>
/// Adventure league select plateのウィジェット
/// </summary>
public class WidgetAdventureLeagueSelectPlate : MonoBehaviour
{
    public class Options
    {
        public int id;
        public int leagueEmblemId;
        public FOX3api.AdventureDifficulty difficulty;
        /// <summary>
        /// wins and achievement each carry a current and a max count, which Setup compares.
        /// </summary>
        public FOX3api.AdventureProgress wins;
        public FOX3api.AdventureProgress achievement;
    }

    public GameObject buttonObj;

    [SerializeField]
    private UITexture leagueIconTexture;
    [SerializeField]
    private UILabel teamRemainLabel;
    [SerializeField]
    private UILabel achievementRemainLabel;
    [SerializeField]
    private UnityEngine.Animator buttonEffectAnimator;

    /// <summary>
    /// チュートリアルハイライト切り替えに必要なWidget
    /// </summary>
    [SerializeField]
    public UIWidget tutorialHighlightArea;

    /// <summary>
    /// Public so that the league select scene can read the league ids when this plate is pressed.
    /// </summary>
    public Options options;

    public void Setup(Options options)
    {
        this.options = options;

        leagueIconTexture.mainTexture = AdventureProxy.instance.GetEmblemTexture(options.leagueEmblemId);

        PlayButtonEffect(options.difficulty);

        // 残りチーム数
        int teamRemain = options.wins.max - options.wins.current;
        if (teamRemain <= 0)
        {
            teamRemainLabel.text = LocalizationProxy.instance.GetKey( "Adventure.LeaugeWidget.RemainTeamComplete" );
        }
        else
        {
            teamRemainLabel.text = LocalizationProxy.instance.GetKey("Adventure.LeaugeWidget.RemainTeamNum", teamRemain.ToString());
        }


        // あちーぶめんと
        if (options.achievement.current >= options.achievement.max)
        {
            achievementRemainLabel.text = LocalizationProxy.instance.GetKey("Adventure.LeaugeWidget.AchievementComplete");
        }
        else
        {
            achievementRemainLabel.text = LocalizationProxy.instance.GetKey("Adventure.LeaugeWidget.AchievementNum", options.achievement.current.ToString(), options.achievement.max.ToString());
        }
    }

    /// <summary>
    /// エフェクトの再生
    /// </summary>
    /// <param name="difficulty"></param>
    private void PlayButtonEffect(FOX3api.AdventureDifficulty difficulty)
    {
        // Picks the animator state by difficulty name; any other value leaves the animator
        // unchanged.
        switch(difficulty)
        {
            case FOX3api.AdventureDifficulty.NORMAL:
                buttonEffectAnimator.Play("Normal");
                break;
            case FOX3api.AdventureDifficulty.HARD:
                buttonEffectAnimator.Play("Hard");
                break;
            case FOX3api.AdventureDifficulty.VERY_HARD:
                buttonEffectAnimator.Play("VeryHard");
                break;
        }
    }
}
