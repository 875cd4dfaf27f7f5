/*
 * Banner widget for a special match event. Init fills the banner image, level, status, remaining
 * plays, stamina cost and opponent team rating from the event config. It disables the button when
 * no plays remain, and the click reports the event id. It also writes the event's opponent into
 * MatchProxy, which is shared state.
 */
using UnityEngine;
using Torravan;

public class WidgetEventStageSelect : MonoBehaviour
{
    // options
    WidgetEventStageSelect.OnClick onClick;

    public delegate void OnClick(int eventId);

    public struct Options
    {
        public FOX3api.ClientSpecialMatchEvent configEvent;
        public WidgetEventStageSelect.OnClick onClick;
    }


    public void Init(Options options)
    {
        onClick = options.onClick;

        Transform panel = transform.FindChild("Panel");

        var banner = panel.FindChild("Banner").gameObject.GetComponent<UITexture>();
        var tex = Torravan.ImagePool.instance.GetTexture(options.configEvent.eventMeta.bannerImage);
        if (tex != null)
        {
            banner.mainTexture = tex;
        }

        // The event id is boxed as the click parameter and unboxed in OnClickButton.
        var button = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(panel.gameObject, OnClickButton, options.configEvent.eventMeta.eventId);

        var level = panel.FindChild("Event/SpecialMatchInfo/LabelLevel").gameObject;
        level.GetComponent<UILabel>().text = options.configEvent.subtitleText;

        var status = panel.FindChild("Event/LabelStatus").gameObject;
        status.GetComponent<UILabel>().text = options.configEvent.detailsText;

        // The config limit is the default. A count returned by HomeProxy for this special match
        // event replaces it.
        int remain = options.configEvent.limit;
        var result = SingletonMono<HomeProxy>.instance.GetCountAndResetTime(FOX3api.ConfigEventType.SPECIAL_MATCH, options.configEvent.eventMeta.eventId);
        if (result != null)
        {
            remain = result.remainingCount;
        }
        var remainValue = panel.FindChild("Event/Remain/LabelRemainValue").gameObject;
        remainValue.GetComponent<UILabel>().text = remain.ToString();

        // At exactly zero remaining plays the button is disabled; any other value leaves it as it
        // was.
        if (remain == 0)
        {
            button.SetEnable(false);
        }

        var requireStamina = panel.FindChild("Event/SpecialMatchInfo/LabelStaminaValue").gameObject;
        requireStamina.GetComponent<UILabel>().text = options.configEvent.requiredStaminaPoints.ToString();

        // Set before GetOpponentDeck is called on the same proxy. Every Init overwrites it, so the
        // last widget initialized leaves its opponent in MatchProxy.
        SingletonMono<MatchProxy>.instance.specialMatchOpponent = options.configEvent.opponent;
        var teamRate = panel.FindChild("Event/SpecialMatchInfo/LabelTeamRateValue").gameObject;
        teamRate.GetComponent<UILabel>().text = SingletonMono<DeckProxy>.instance.GetDeckPotentialRating(SingletonMono<MatchProxy>.instance.GetOpponentDeck()).ToString();

        var iconNew = panel.FindChild("IconNew").gameObject;
        iconNew.SetActive(false);

        var infoButton = transform.FindChild("Panel/BtnInfo").gameObject;
        infoButton.SetActive(false);
    }

    void OnClickButton(object param)
    {
        if (onClick != null)
        {
            // The cast unboxes the int event id given at button creation.
            onClick((int)param);
        }
    }
}
