/*
 * Shows one present row: name, description, expiry date and time, an item or player icon, and a
 * claim button that reports the present and its row index through the onClaim callback. The scene
 * builds rows with Init and loads icons later through LoadIcon, which reads the options Init
 * stored.
 */
using UnityEngine;
using Torravan;
using FOX3api;

public class WidgetPresentBox : MonoBehaviour {

	public delegate void OnClaim(Present present, int index);
    
    public struct Options
    {
        public int itemId;
        public int amount;
        public long expirationTime;
        public string title;
        public string text;
        public OnClaim onClaim;
        public int index;
        public Present present;
        public bool boostedPlayer;
        public bool isSkipLoadIcon;
    }

    private GameObject itemIcon;
    private OnClaim onClaim;
    private int index;
    private Present present;
    private Options options;
	/// <summary>
	/// Rows come from a pool, so Init first destroys any icon from a previous use before storing
	/// the new options.
	/// </summary>
	public void Init(Options options)
    {
        onClaim = options.onClaim;
        index = options.index;

        Transform tf = this.transform;
        UILabel labelName = tf.FindChild("Name").gameObject.GetComponent<UILabel>();
        UILabel labelDesc = tf.FindChild("Description").gameObject.GetComponent<UILabel>();

        if (itemIcon != null)
        {
            GameObject.Destroy(itemIcon);
            itemIcon = null;
        }

        this.options = options;
        if (!options.isSkipLoadIcon) LoadIcon();

        labelName.text = options.title;
        labelDesc.SetLineEndWrapText(options.text);

        bool isClaimable = true;

        Transform expireTf = tf.FindChild("LabelExpire");
        GameObject expireGo = expireTf.gameObject;

        // An expirationTime of zero or less means no expiry and hides the label; otherwise
        // claiming is allowed only while the time is not yet past.
        if (options.expirationTime > 0)
        {
            expireGo.SetActive(true);
            UILabel dateLabel = expireTf.FindChild("Expire").GetComponent<UILabel>();
            UILabel timeLabel = expireTf.FindChild("time").GetComponent<UILabel>();
            System.DateTime result = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            try
            {
                // The value is milliseconds since the Unix epoch, cut to whole seconds: 90500
                // becomes 90. On an out-of-range value the labels keep their previous text.
                result = result.AddSeconds(options.expirationTime / 1000).ToLocalTime();
                dateLabel.text = result.ToString("yyyy/MM/dd");
                timeLabel.text = result.ToString("HH:mm");
            }
            catch (System.ArgumentOutOfRangeException e)
            {
                DebugUtils.LogWarning("Present has expiration that is out of range " + options.expirationTime + " " + e.Message);
            }

            UILabel expLabel = expireGo.GetComponent<UILabel>();
            long nowTime = HttpSendRequest.GetCurrentTime();
            // The raw millisecond value is compared with HttpSendRequest.GetCurrentTime without
            // conversion.
            if (options.expirationTime < nowTime)
            {
                expLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Present.LabelExpired");
                isClaimable = false;
            }
            else
            {
                expLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Present.LabelExpire");
            }
        }
        else
        {
            expireGo.SetActive(false);
        }

        // Rows without a callback hide the claim button; with one, the whole row acts as the
        // button and is enabled only for unexpired presents.
        if (onClaim != null)
        {
            present = options.present;
            tf.FindChild("btnClaim").gameObject.SetActive(true);
            GameObject btnGo = tf.gameObject;
            var button = Torravan.SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(btnGo, OnClickClaim);
            button.SetEnable(isClaimable, false, false);
            gameObject.GetComponent<BoxCollider>().enabled = true;
            gameObject.GetComponent<SimpleSpriteButton>().enabled = isClaimable;
        }
        else
        {
            tf.FindChild("btnClaim").gameObject.SetActive(false);
        }
	}
	/// <summary>
	/// Player presents, or items with no information, show a player card when the converted player
	/// is a configured one; anything else, including an unconfigured player, falls back to a
	/// generic item icon showing the amount.
	/// </summary>
	public void LoadIcon()
	{
        if (itemIcon != null) DebugUtils.LogWarning("itemIcon is not null!");

        ItemProxy.ItemInformation itemInfo = Torravan.SingletonMono<ItemProxy>.instance.GetInformationById(options.itemId);

        GameObject parentGO = transform.FindChild("Icon").gameObject;
        if (itemInfo == null || itemInfo.category == ItemProxy.Category.Player)
        {
            FOX3api.Player player = PlayerAPIUtility.ConverPresentToPlayer(options.present);
            if (Torravan.SingletonMono<PlayerProxy>.instance.IsConfigPlayer(player.id)) {
                var playerItem = PlayerItem.Create(parentGO, player);
                playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);
                playerItem.SetBoostEffect(options.boostedPlayer);
                this.itemIcon = playerItem.gameObject;
            }
        }
        if (itemIcon == null)
        {
            var data = new WidgetCommonItem.Options();
            data.itemId = options.itemId;
            data.disableCollision = true;
            data.amountText = WidgetCommonItem.CreateAmountText(options.amount);
            WidgetCommonItem item = WidgetCommonItem.Create(parentGO, data);
            this.itemIcon = item.gameObject;
            item.AddDepth(32);
        }
    }

    /// <summary>
    /// Forwards the stored present and row index; the scene uses the index to keep the scroll place
    /// across the reload.
    /// </summary>
    public void OnClickClaim(object param)
    {
        if (onClaim != null)
        {
            onClaim(this.present, this.index);
        }
    }
}
