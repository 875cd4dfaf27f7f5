/*
 * Shows an enlarged detail card for one player. Create instantiates the prefab under a parent and
 * fills it through SetPlayerDetails. That method reads the config record for the player's id into
 * labels, localises the preferred foot and fetches a rarity star texture. Each Update shows or
 * hides the arrows from the carousel's current page and swipe limit, and pins the pager's
 * position.
 */
using UnityEngine;
using FOX3api;
using System;
using Torravan;

public class WidgetPlayerDetailMagnification : MonoBehaviour
{
	[SerializeField] private UILabel bdayLabel;
	[SerializeField] private UILabel nationality;
	[SerializeField] private UILabel heightLabel;
	[SerializeField] private UILabel weightLabel;
	[SerializeField] private UILabel footLabel;
	[SerializeField] private UILabel appearancesLabel;
	[SerializeField] private UILabel scoreLabel;
	[SerializeField] private UILabel detailLabel;
	[SerializeField] private UIEventTrigger leftArrowTrigger;
	[SerializeField] private UIEventTrigger rightArrowTrigger;
	[SerializeField] private UILabel nameLabel;
	[SerializeField] private UITexture starTexture;
	[SerializeField] private CarouselControl carousel;

	public static WidgetPlayerDetailMagnification Create(GameObject parent, Player player)
	{
		GameObject resource = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/ScenePlayerList/WidgetPlayerDetailMagnification.prefab");
		GameObject widget = NGUITools.AddChild(parent,resource);
		WidgetPlayerDetailMagnification script = widget.GetComponent<WidgetPlayerDetailMagnification>();

		script.SetPlayerDetails(player);

		return script; 
	}

	public void SetPlayerDetails(Player player)
	{
		// Stats come from the config record looked up by player.id, not from the Player object
		// itself; only rarity is read from the Player.
		var configPlayerItem = PlayerProxy.instance.GetPlayerByConfigId(player.id);

		this.bdayLabel.text = configPlayerItem.birthday;
		this.nationality.text = PlayerProxy.instance.GetPlayerNationalityName(configPlayerItem.nationalityId);
		this.heightLabel.text = configPlayerItem.height.ToString();
		this.weightLabel.text = configPlayerItem.weight.ToString();

		// A foot value outside the three handled cases leaves the label empty.
		string foot = String.Empty;
		switch (configPlayerItem.performanceFoot)
		{
			case ConfigPerformanceFoot.LEFT:
				foot = SingletonMono<LocalizationProxy>.instance.GetKey("PlayerFoot.Left");
				break;
			case ConfigPerformanceFoot.RIGHT:
				foot = SingletonMono<LocalizationProxy>.instance.GetKey("PlayerFoot.Right");
				break;
			case ConfigPerformanceFoot.AMBIDEXTROUS:
				foot = SingletonMono<LocalizationProxy>.instance.GetKey("PlayerFoot.Both");
				break;
		}

		this.footLabel.text = foot;
		this.appearancesLabel.text = configPlayerItem.lastYearGameCount.ToString();
		this.scoreLabel.text = configPlayerItem.lastYearGoalCount.ToString();
		this.nameLabel.text = configPlayerItem.name;

		this.detailLabel.text = configPlayerItem.description;
		// An empty description limits swiping to one page, so the description page cannot be
		// reached.
		if (string.IsNullOrEmpty(this.detailLabel.text))
		{
			this.carousel.SetMaxLimitForSwipe(1);
		}

		var configRarity = PlayerProxy.instance.GetConfigRarityForId(player.rarity);


        // The star texture is set from a callback, so the icon appears whenever the loader
        // delivers the texture.
        PlayerItemTextureLoader.instance.GetRarityIconTexture(configRarity.stars,
            delegate (Texture2D texture)
            {
                this.starTexture.mainTexture = texture;
			}
		);
	}

	void Update()
	{
		// The left arrow is hidden on page 0.
		this.leftArrowTrigger.gameObject.SetActive(this.carousel.GetCurrentPageIndex() != 0);
		// The right arrow needs both a page beyond the current one and a swipe limit above 1. With
		// 2 pages and the limit set to 1 by an empty description, it stays hidden even on page 0.
		this.rightArrowTrigger.gameObject.SetActive(
			this.carousel.GetCurrentPageIndex() != this.carousel.numberOfPages - 1 &&
			this.carousel.MaxValueToSwipe > 1);

		// Setting the pager position every frame keeps it at (0, -30) whatever else moves it.
		this.carousel.GetPagerControl().transform.localPosition = new Vector2(0, -30);
	}

}
