/*
 * Fills one entry of a bonus or boost list, and Setup picks the path from Options.dispMode. Bonus
 * mode writes to the labels only when the bonus result is flagged as limited chemistry: a title, a
 * line of scaled stat bonuses, the player icon and the bonus percentage. Boost mode puts the boost
 * title next to the player icon, or alone in the description, and shows a condition emblem. It
 * then gives the boost as a percentage of the player's base stat total. The PlayerItem is built on
 * the first ShowPlayer call and reused after that, so Setup can run again on the same widget.
 */
using UnityEngine;
using System.Collections.Generic;
using FOX3api;
using Torravan;

public class WidgetBonusItem : MonoBehaviour
{
    public UITexture iconTextureMain;
    public UITexture iconTextureBoostDeck;
    public GameObject bonusTextTop;
    public GameObject playerItemGO;

    public UILabel bonusNameLabel;
    public UILabel bonusDescriptionLabel;

    private PlayerItem playerItem;

    public enum DispMode
    {
        Bonus,
        Boost
    }

    public class Options
    {
        public DispMode dispMode;

        public DeckProxy.PlayerBonusResult bonusResult;
        public PlayerProxy.PlayerBoostResult boostResult;

        public Player player;

        public bool showPlayerOnBoost;
    }

    public UILabel upValueLabel;

    /// <summary>
    /// Lists every stat with a positive limited bonus, scaled by totalBonusPercent and joined with
    /// ", " after a leading newline, then puts the localized description in front of it. If no stat
    /// is above zero, the result is the description followed by just the newline.
    /// </summary>
    private string GetBonusStatusText(Dictionary<ConfigPlayerPrimaryParameter, int> limitedBonusByStat, int totalBonusPercent, string description)
    {
        string resultStr = "\n";

        // Set once an entry has been written, so that each later entry gets a ", " separator and
        // the first one does not.
        bool firstStatus = false;

        foreach (var entry in limitedBonusByStat)
        {
            var stat = entry.Key;
            var value = entry.Value;

            if (value <= 0)
                continue;

            string statStr = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Abbr." + stat.ToString());

            // Float math keeps small products from being truncated before Round2Int: a value of 7
            // at 30% gives 7*30/100f = 2.1.
            int bonus = Torravan.NumberExtensions.Round2Int(value * totalBonusPercent / 100f);
            string val = SingletonMono<LocalizationProxy>.instance.GetKey("Deck.Dialog.BonusEffect.Value", bonus.ToString());

            // The localized value of the rounded bonus, with "%" added by hand, follows the stat
            // abbreviation and a space.
            string currentResultStr = statStr + " " + val + "%";

            if (firstStatus)
                resultStr += ", " + currentResultStr;
            else
                resultStr += currentResultStr;

            firstStatus = true;
        }

        return SingletonMono<LocalizationProxy>.instance.GetKey("WidgetBonusItem.LimitedBonusDescription", description) + resultStr;
    }

    /// <summary>
    /// If isLimitedChemistry is false, nothing here changes, so the labels keep whatever they
    /// showed before.
    /// </summary>
    private void BonusSetup(Options options)
    {
        // if item chemistry limited
        if (options.bonusResult.isLimitedChemistry)
        {
            var configPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(options.player.id);

            bonusNameLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("WidgetBonusItem.LimitedBonusTitle");
            bonusDescriptionLabel.text = GetBonusStatusText(options.bonusResult.limitedBonusByStat, options.bonusResult.limitedBonusPercent, options.bonusResult.description);

            ShowPlayer(options);

            upValueLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Deck.Dialog.BonusEffect.Value", options.bonusResult.limitedBonusPercent.ToString());
        }
    }

    private void BoostSetup(Options options)
    {
        // The player slot follows showPlayerOnBoost. ShowPlayer switches it back on only in the
        // branch that shows the player.
        playerItemGO.SetActive(options.showPlayerOnBoost);

        if (options.showPlayerOnBoost)
        {
            bonusNameLabel.text = options.boostResult.clientPlayerBoostEventList.titleText;
            ShowPlayer(options);
        }
        else
            bonusDescriptionLabel.text = options.boostResult.clientPlayerBoostEventList.titleText;

        ShowEmblem(options);

        int boostTotalValue = SingletonMono<DeckProxy>.instance.TotalPlayerStats(options.boostResult.playerStats);
        int totalValue = SingletonMono<DeckProxy>.instance.TotalPlayerStats(options.player.baseParameters);

        // Dividing as float avoids integer division. For example, boost stats totalling 30 against
        // base stats totalling 200 give 0.15, which becomes 15 once the cast below truncates it.
        float bonusRate = boostTotalValue / (float)totalValue;

        int bonus = (int)(bonusRate * 100f);

        upValueLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Deck.Dialog.BonusEffect.Value", bonus.ToString());
    }

    /// <summary>
    /// Only the first call creates the PlayerItem, with its boost icon set from that player's
    /// IsBoosted state and tapping turned off. Later calls only swap the player, so the icon setup
    /// is not evaluated again.
    /// </summary>
    private void ShowPlayer(Options options)
    {
        if (playerItem == null)
        {
            playerItem = PlayerItem.Create(playerItemGO, options.player, null);
            playerItem.IconSetup = new PlayerItemSpecialIconSetup()
            {
                boostStatus = PlayerExtensions.IsBoosted(options.player) ? PlayerItemEnums.BoostStatus.ENABLED : PlayerItemEnums.BoostStatus.DISABLED
            };
            playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);
        }
        else
        {
            playerItem.SetPlayer(options.player);
        }

        playerItemGO.SetActive(true);
    }

    /// <summary>
    /// The emblem goes on iconTextureBoostDeck when the player is shown and on iconTextureMain
    /// otherwise, and the other texture is hidden. For NONE, COMPETITION_SEASON and any unlisted
    /// condition type the host is hidden as well, so no emblem appears.
    /// </summary>
    private void ShowEmblem(Options options)
    {
        UITexture mainUi = iconTextureMain;
        UITexture subUi = iconTextureBoostDeck;

        if (options.showPlayerOnBoost)
        {
            mainUi = iconTextureBoostDeck;
            subUi = iconTextureMain;
        }

        subUi.gameObject.SetActive(false);
        mainUi.gameObject.SetActive(true);

        switch (options.boostResult.clientPlayerBoostEventList.conditionType)
        {
            default:
                mainUi.gameObject.SetActive(false);
                break;

            case ConfigPlayerBoostEventType.NONE:
                mainUi.gameObject.SetActive(false);
                break;

            case ConfigPlayerBoostEventType.COMPETITION_SEASON:
                mainUi.gameObject.SetActive(false);
                break;

            case ConfigPlayerBoostEventType.LEAGUE:
                // The condition value fills the league slot of the options and -1 the club slot.
                // The CLUB case does the reverse.
                var leagueIconOptions = new WidgetCommonLeagueClubIcon.Options(-1, options.boostResult.conditionValue, 0);
                leagueIconOptions.width = 80;
                leagueIconOptions.height = 80;
                var leagueIcon = WidgetCommonLeagueClubIcon.Create(mainUi.gameObject, leagueIconOptions);
                var leagueWidget = leagueIcon.gameObject.transform.FindChild("Image").GetComponent<UIWidget>();
                // The child "Image" widget takes the host texture's depth so the 80x80 icon draws
                // on the same layer as the texture it replaces.
                leagueWidget.depth = mainUi.depth;
                break;

            case ConfigPlayerBoostEventType.CLUB:
                var clubIconOptions = new WidgetCommonLeagueClubIcon.Options(options.boostResult.conditionValue, -1, 0);
                clubIconOptions.width = 80;
                clubIconOptions.height = 80;
                var clubIcon = WidgetCommonLeagueClubIcon.Create(mainUi.gameObject, clubIconOptions);
                var clubWidget = clubIcon.gameObject.transform.FindChild("Image").GetComponent<UIWidget>();
                clubWidget.depth = mainUi.depth;
                break;

            case ConfigPlayerBoostEventType.NATIONALITY:
                // For nationality the condition value is used as the flag's nationalityId.
                var nationalityIconOpitons = new WidgetCommonFlag.Options();
                nationalityIconOpitons.nationalityId = options.boostResult.conditionValue;
                nationalityIconOpitons.width = 80;
                nationalityIconOpitons.height = 80;
                var nationalityIcon = WidgetCommonFlag.Create(mainUi.gameObject, nationalityIconOpitons);
                var nationalityWidget = nationalityIcon.gameObject.transform.FindChild("Image").GetComponent<UIWidget>();
                nationalityWidget.depth = mainUi.depth;
                break;
        }

    }

    public void Setup(Options _options)
    {
        switch (_options.dispMode)
        {
            case DispMode.Bonus:
                BonusSetup(_options);
                break;

            case DispMode.Boost:
                BoostSetup(_options);
                break;
        }
    }
}
