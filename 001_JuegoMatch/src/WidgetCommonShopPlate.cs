/*
 * Shop item plate whose labels and sub-objects are wired in the inspector. Init hides the optional
 * parts and clears the main texts so the caller fills in only what applies. It also puts a sprite
 * button on the plate whose callback gets the plate's GameObject. The enable methods act on that
 * button, so Init must run first.
 */
using UnityEngine;
using Torravan;

/// <summary>
/// ショッププレート
/// </summary>
public class WidgetCommonShopPlate : MonoBehaviour
{
    public GameObject goRibbon;
    public UILabel labelRibbon;
    public UILabel labelTitle;
    public UILabel labelDescription;
    public UILabel labelBundle;
    public UILabel labelPriceMoney;
    public GameObject goCurrentPoint;
    public UILabel labelCurrentPointNum;
    public GameObject goCurrentTicket;
    public UILabel labelCurrentTicketNum;
    public GameObject goTicketType;
    public GameObject goTicketIcon;
    public UILabel labelPriceTicket;
    public GameObject goCostType;
    public UILabel labelPriceCost;
    public GameObject goLeftAmount;
    public UILabel labelLeftAmount;
    public GameObject goLeftTime;
    public UILabel labelLeftTime;
    public GameObject goIcon;
    public GameObject goExpireBase;
    public UILabel labelExpireTime;

    private SimpleSpriteButton button;

    public void Init(SimpleButtonBase.buttonCallBack callback)
    {
        // The ribbon label, ticket icon, icon, expire base and expire time are left as the prefab
        // has them.
        goRibbon.SetActive(false);
        labelTitle.text = string.Empty;
        labelDescription.text = string.Empty;
        labelBundle.text = string.Empty;
        labelPriceMoney.text = string.Empty;
        goCurrentPoint.SetActive(false);
        goCurrentTicket.SetActive(false);
        goTicketType.SetActive(false);
        goCostType.SetActive(false);
        goLeftAmount.SetActive(false);
        goLeftTime.SetActive(false);

        button = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(gameObject, callback, gameObject);
    }

    public void SetDisable()
    {
        // Disables the plate's button.
        button.SetEnable(false, true, true);
    }

    public void SetEnable()
    {
        button.SetEnable(true, true, true);
    }

    public bool IsEnable()
    {
        return button.IsEnable();
    }

    public void SetActive(bool flag)
    {
        // Hides or shows the whole plate, button included.
        gameObject.SetActive(flag);
    }
}
