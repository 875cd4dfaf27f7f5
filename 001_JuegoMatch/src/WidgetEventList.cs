/*
 * Row widget for the event list. Init picks one of four layouts from Options.mode: an event banner
 * with remaining-time text, a friend match banner, or one of two section headers. Clicks are
 * passed back through the stored delegates. In banner mode with an end time, Update refreshes the
 * remaining-time label about once a second. SetLockStatus toggles a disable mask with an unlock
 * message.
 */
using UnityEngine;
using Torravan;

public class WidgetEventList : MonoBehaviour
{
    // options
    WidgetEventList.OnClick onClick;
    WidgetEventList.OnClick onClickInfo;
    WidgetEventList.OnClickFriendMatch onClickFriendMatch;

    UILabel lblRemain;
    UILabel lblStatus;
    /// <summary>
    /// Seconds accumulated since the last remaining-time refresh.
    /// </summary>
    float expireRenewCount;
    string expireFormat;

    /// <summary>
    /// Event end value from the banner property. It stays 0 except in EventBanner mode, and a value
    /// of 0 or less turns off the per-frame refresh.
    /// </summary>
    long eventEnd;
    public enum Mode
    {
        EventBanner,
        FriendMatch,
        SpecialTitle,
        PermanentTitle
    }

    public delegate void OnClick(BannerProperty property);
    public delegate void OnClickFriendMatch();

    public struct Options
    {
        public Mode mode;
        public BannerProperty property;
        public OnClick onClick;
        public OnClick onClickInfo;
        public OnClickFriendMatch onClickFriendMatch;
    }

    [SerializeField]
    Transform m_DisableMask;

    [SerializeField]
    UILabel m_LockLabel;

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset. It fills the
    /// serialized mask and label references from child objects named Disable and Disable/LockLabel.
    /// </summary>
    void Reset()
    {
        Transform self = this.transform;

        m_DisableMask = self.FindChild("Disable");
        m_LockLabel = m_DisableMask.FindChild("LockLabel").GetComponent<UILabel>();
    }

    /// <summary>
    /// Stores all three callbacks regardless of mode, then configures child objects looked up by
    /// fixed paths under Panel or Header.
    /// </summary>
    public void Init(Options options)
    {
        onClick = options.onClick;
        onClickInfo = options.onClickInfo;
        onClickFriendMatch = options.onClickFriendMatch;

        Transform panel = transform.FindChild("Panel");

        switch (options.mode)
        {
            case Mode.EventBanner:
                {
                    var banner = panel.FindChild("Banner").gameObject.GetComponent<UITexture>();
                    var tex = ImagePool.instance.GetTexture(options.property.GetUrl());
                    // When the image pool has no texture for the URL, the banner keeps whatever
                    // texture it already had.
                    if (tex != null)
                    {
                        banner.mainTexture = tex;
                    }


                    // The whole panel acts as the button, and the banner property is passed
                    // through as the click parameter.
                    SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(panel.gameObject, OnClickButton, options.property);

                    // The info button stays in its prefab state unless an info callback was
                    // supplied.
                    if (onClickInfo != null)
                    {
                        var infoButton = panel.FindChild("BtnInfo");
                        infoButton.gameObject.SetActive(true);
                        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(infoButton.FindChild("BtnInfo").gameObject, OnClickButtonInfo, options.property);
                    }

                    var expireText = panel.FindChild("Event/Remain").gameObject;
                    eventEnd = options.property.GetEventEnd();
                    // lblRemain is only assigned here, so SetExpire and the Update refresh depend
                    // on eventEnd being positive.
                    if(eventEnd > 0)
                    {
                        var labelRemain = panel.FindChild("Event/Remain/LabelRemainValue").gameObject;
                        lblRemain = labelRemain.GetComponent<UILabel>();
                        SetExpire();
                    }
                    else
                    {
                        expireText.SetActive(false);
                    }
                    
                    var status = panel.FindChild("Event/LabelStatus").gameObject;
                    status.SetActive(false);

                    var iconNew = panel.FindChild("IconNew").gameObject;
                    iconNew.SetActive(SingletonMono<EventProxy>.instance.GetNewEventFlag(options.property.GetEventId()));
                }
                break;

            case Mode.FriendMatch:
                {
                    var bannerUrl = SingletonMono<TutorialProxy>.instance.GetLinkUrl("friends_event_banner");
                    if (!string.IsNullOrEmpty(bannerUrl))
                    {
                        var banner = panel.FindChild("Banner").gameObject.GetComponent<UITexture>();
                        var tex = ImagePool.instance.GetTexture(SingletonMono<TutorialProxy>.instance.GetLinkUrl("friends_event_banner"));
                        if (tex != null)
                        {
                            banner.mainTexture = tex;
                        }
                    }

                    panel.FindChild("FriendMatchSprite").gameObject.SetActive(true);
                    // The friend match handler ignores its parameter, so null is passed.
                    SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(panel.gameObject, OnClickFriendMatchButton, null);
                    panel.FindChild("BtnInfo").gameObject.SetActive(false);

                    var expireText = panel.FindChild("Event/Remain").gameObject;
                    expireText.SetActive(false);

                    var status = panel.FindChild("Event/LabelStatus").gameObject;
                    status.SetActive(false);

                    var iconNew = panel.FindChild("IconNew").gameObject;
                    iconNew.SetActive(false);
                }
                break;
            // Title modes only set the header text and leave the Panel children untouched.
            case Mode.SpecialTitle:
                {
                    Transform header = this.transform.FindChild("Header");
                    UILabel labelText = header.FindChild("Sprite/Label").gameObject.GetComponent<UILabel>();
                    labelText.text = SingletonMono<LocalizationProxy>.instance.GetKey("EventList.SpecialEvent");
                }
                break;
            case Mode.PermanentTitle:
                {
                    Transform header = this.transform.FindChild("Header");
                    UILabel labelText = header.FindChild("Sprite/Label").gameObject.GetComponent<UILabel>();
                    labelText.text = SingletonMono<LocalizationProxy>.instance.GetKey("EventList.PermanentEvent");
                }
                break;
        }
    }

    public void SetLockStatus(bool isLocked)
    {
        // Without both serialized references the call does nothing. Unlocking hides the mask but
        // leaves the last lock message in the label.
        if (m_DisableMask != null && m_LockLabel != null)
        {

            if (isLocked)
            {
                m_DisableMask.gameObject.SetActive(true);

                m_LockLabel.text = UserProxy.GetEventUnlockMessage(true);
            }
            else
            {
                m_DisableMask.gameObject.SetActive(false);
            }
        }
    }

    void OnClickButton(object param)
    {
        if (onClick != null)
        {
            // A parameter that is not a BannerProperty reaches the callback as null.
            onClick(param as BannerProperty);
        }
    }

    void OnClickButtonInfo(object param)
    {
        if (onClickInfo != null)
        {
            onClickInfo(param as BannerProperty);
        }
    }

    void OnClickFriendMatchButton(object param)
    {
        if (onClickFriendMatch != null)
        {
            onClickFriendMatch();
        }
    }

    private void SetExpire()
    {
        lblRemain.text = SingletonMono<ShopProxy>.instance.CalcRemainString(eventEnd);
        // An empty remaining-time string hides the whole Remain row, and later refreshes do not
        // show it again.
        if (string.IsNullOrEmpty(lblRemain.text))
        {
            transform.FindChild("Panel/Event/Remain").gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (eventEnd > 0)
        {
            expireRenewCount += Time.deltaTime;
            // Subtracting 1.0 keeps the remainder, so an accumulated 1.02 becomes 0.02 and the
            // refresh stays close to one second apart.
            if (expireRenewCount > 1.0f)
            {
                expireRenewCount -= 1.0f;
                SetExpire();
            }
        }
    }
}
