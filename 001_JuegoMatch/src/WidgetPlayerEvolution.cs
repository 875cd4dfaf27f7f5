/*
 * Builds the evolution screen for training a player. SetTrainedPlayer clears any previous grid and
 * fills the name, current and next rarity stars, frames and arrows. It spawns the large player
 * item and creates one empty placeholder per partner required by the player's rarity.
 * SetTrainingPartnerIcons then places a PlayerItem over placeholders in order and records whether
 * any partner triggers the kadai warning. Taps on placeholders or partners are all reported to one
 * Action<string> callback, and the accessors plus ChangeActiveForAnimation prepare the objects for
 * the evolution animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FOX3api;
using Torravan;

public class WidgetPlayerEvolution : MonoBehaviour
{
	/// <summary>
	/// Page size of the partner grid, compared against the rarity's star count to decide whether
	/// flick icons show.
	/// </summary>
	private const int PlayerCountOnGridPage = 5;
	private const float TweeningTime = 0.5f;

    private PlayerItemBig playerItemBig;
    private Action<string> callback;

	[SerializeField] private Transform trainedPlayer;
	[SerializeField] private Transform mainPlayer;
	[SerializeField] private Transform needTP;
	[SerializeField] private Transform trainingPartner;
	[SerializeField] private Transform flickIcons;
	[SerializeField] private Transform scrollViewTransform;
	[SerializeField] private UIGrid grid;
	[SerializeField] private Transform warning;

	private List<PlayerItemEmpty> playerEmptyItems = new List<PlayerItemEmpty>();
	private List<PlayerItem> playerItems = new List<PlayerItem>();
	
	/// <summary>
	/// Recomputed on every SetTrainingPartnerIcons call; it is true when at least one partner meets
	/// the kadai rarity check.
	/// </summary>
	public bool showKadaiWarning = false; 

	//Initiate the data based on the input from the server on the Player
	public void SetTrainedPlayer(Player player)
	{    
		//Clean up
		if( 0 < this.grid.transform.childCount )
		{
			// CleanInterface destroys every grid child and empties both item lists, so
			// placeholders are rebuilt from scratch for the new player.
			CleanInterface();
		}

		var configPlayerItem = PlayerProxy.instance.GetPlayerByConfigId(player.id);

		// Add player item big.
		if( playerItemBig != null )
		{
			// The previous big item is despawned before a new one is spawned for this player.
			playerItemBig.Despawn();
		}

        // The "to" star uses rarity + 1 and the "from" star uses the current rarity. Both are
        // assigned whenever their texture callbacks run.
        PlayerItemTextureLoader.instance.GetRarityIconTexture(player.rarity + 1,
            delegate (Texture2D texture)
            {
                this.trainedPlayer.FindChild("evol_name/Rarity_StarTo").GetComponent<UITexture>().mainTexture = texture;
			}
		);
        PlayerItemTextureLoader.instance.GetRarityIconTexture(player.rarity,
            delegate(Texture2D texture)
            {
                this.trainedPlayer.FindChild("evol_name/Rarity_StarFrom").GetComponent<UITexture>().mainTexture = texture;
			}
		);

		this.trainedPlayer.FindChild("evol_name/playerName").GetComponent<UILabel>().text = configPlayerItem.name;
		// Frame sprite names append the rarity to a fixed prefix. For rarity 2, the left frame
		// gets "Evolution_RarityFrame_02" and the right frame gets "Evolution_RarityFrame_03".
		this.trainedPlayer.FindChild("evol_name/frame_color02/RarityFrameL/RarityFrame").GetComponent<UISprite>().spriteName = "Evolution_RarityFrame_0" + player.rarity.ToString();
		this.trainedPlayer.FindChild("evol_name/frame_color02/RarityFrameR/RarityFrame").GetComponent<UISprite>().spriteName = "Evolution_RarityFrame_0" + (player.rarity+1).ToString();

		GameObject bigPlayerParent = this.mainPlayer.gameObject;
		this.playerItemBig = PlayerItemBig.Spawn(bigPlayerParent, player);

		this.needTP.FindChild("TPCostLabel").GetComponent<UILabel>().text = SingletonMono<LocalizationProxy>.instance.GetKey("Training.RequiredPoints");

		this.trainingPartner.gameObject.SetActive(true);

		SetupArrowsAnimation(player);
	}

	private void SetupArrowsAnimation(Player player)
	{
		// Three arrow sprites are tinted for the target rarity. For rarity 2, each becomes
		// "Evolution_EvoArrow03".
		for (int i = 0, max = 3; i < max; i++)
		{
			GameObject icon = this.trainedPlayer.FindChild("evol_arrowTop/evol_arrow"+i+"/evol_arrow").gameObject;
			icon.GetComponent<UISprite>().spriteName = "Evolution_EvoArrow0" + (player.rarity+1).ToString();
		}
		SetupSwipePartnerList(player);
	}

	private void SetupSwipePartnerList(Player player)
	{
		var scrollView = this.scrollViewTransform.GetComponent<UIPanel>();
		var uiScrollView = this.scrollViewTransform.GetComponent<UIScrollView>();

		var configRarity = PlayerProxy.instance.GetConfigRarityForId(player.rarity);
		// The placeholder count comes from reqNumForEvolution of the current rarity; a value of 0
		// creates no placeholders.
		int max = configRarity.reqNumForEvolution;
		for (int i = 0; i < max; i++)
		{
	    	var listItem = NGUITools.AddChild(this.grid.gameObject);
			listItem.name = "Item" + i;
			var item = PlayerItemEmpty.Create(listItem);
			item.AddPlayerItemCallback(PlayerItemEmptyCallback);

			// Each item gets a UIDragScrollView pointed at the shared scroll view, so dragging on
			// an item scrolls the list.
			var dsv = item.gameObject.AddComponent<UIDragScrollView>();
			dsv.scrollView = uiScrollView;

			this.playerEmptyItems.Add(item);
		}

		// The panel is reset to zero offset and the grid is repositioned immediately, so the new
		// placeholders start laid out from the beginning.
		this.scrollViewTransform.localPosition = Vector3.zero;
		scrollView.clipOffset = Vector2.zero;
		uiScrollView.enabled = true;
		uiScrollView.ResetPosition();
		grid.repositionNow = true;
		grid.Reposition();
		this.flickIcons.gameObject.SetActive(configRarity.stars > PlayerCountOnGridPage);
	}

	public void AddPlayerItemCallback(Action<string> callback)
	{
		this.callback = callback;
	}

    private void PlayerItemEmptyCallback(PlayerItemEmpty playerItemEmpty)
	{
		InvokeCallback();
	}

	private void PlayerItemCallback(BasePlayerItem playerItem, PlayerListWindow.TapMode tapAction)
	{
		InvokeCallback();
	}

	private void InvokeCallback()
	{
		if (this.callback != null)
		{
			// Placeholder taps and partner taps are not told apart; both report the same
			// "PlayerTapped" string.
			this.callback("PlayerTapped");
		}
	}

	public void SetTrainingPartnerIcons(List<Player> partnerPlayers)
	{
		// Only the partner items are destroyed; the placeholders stay and are re-shown or hidden
		// below.
		for (int i = 0, max = this.playerItems.Count; i < max; i++)
		{
			Destroy(this.playerItems[i].gameObject);
		}
		this.showKadaiWarning = false;
		this.playerItems.Clear();

		UIScrollView uiScrollView = this.scrollViewTransform.GetComponent<UIScrollView>();

		int partnerIndex;
		for (partnerIndex = 0; partnerIndex < partnerPlayers.Count; partnerIndex++)
		{
			// Partner i sits on placeholder i as a sibling under the same grid cell. The list is
			// therefore expected to hold no more players than the placeholders created in
			// SetupSwipePartnerList.
			var placeHolder = this.playerEmptyItems[partnerIndex];
			placeHolder.ShowPlaceHolder(false);

			var playerItem = PlayerItem.Create(placeHolder.transform.parent.gameObject, partnerPlayers[partnerIndex]);
			
			playerItem.SetTapMode(PlayerListWindow.TapMode.SINGLE_TAP);
			playerItem.SetTapCallback(PlayerItemCallback);

			var iconSetup = new PlayerItemSpecialIconSetup();
			iconSetup.boostStatus = PlayerItemEnums.BoostStatus.ENABLED;
			playerItem.IconSetup = iconSetup;

			this.playerItems.Add(playerItem);

			var dsv = playerItem.gameObject.AddComponent<UIDragScrollView>();
			dsv.scrollView = uiScrollView;

			// Once the flag is set, later partners skip the kadai check because of the
			// short-circuit.
			if(!this.showKadaiWarning 
				&& PlayerProxy.instance.PlayerHasRarityKadai (partnerPlayers [partnerIndex]
					, EvolutionProxy.WARNING_KADAI_RARITY_LEVEL)) 
			{
				this.showKadaiWarning = true;
			}
		}

		// The loop continues from the first unfilled index. With 4 placeholders and 1 partner,
		// placeholders 1 to 3 show again.
		for (; partnerIndex < this.playerEmptyItems.Count; partnerIndex++)
		{
			this.playerEmptyItems[partnerIndex].ShowPlaceHolder(true);
		}
	}


	public void ShowWarningText(bool visible,string text, bool isKadai)
	{
		this.warning.gameObject.SetActive(visible);

		this.warning.FindChild("textLayer").gameObject.SetActive(visible);
		this.warning.FindChild("textLayer").GetComponent<UILabel>().text = text;
		this.warning.FindChild("AlertHaveKadai").gameObject.SetActive(isKadai);
	}

	public void SetTPCost(int tpCost)
	{
		// The cost is shown negated, so a cost of 120 reads "-120". This overwrites the localised
		// caption set in SetTrainedPlayer.
		this.needTP.FindChild("TPCostLabel").GetComponent<UILabel>().text = (-tpCost).ToString();
	}

	public void SetTPCostColor(Color color)
	{
		this.needTP.FindChild("TPCostLabel").GetComponent<UILabel>().color = color;
	}

	
	#region Accesor functions for the evolution animation call
	public PlayerItemBig GetPlayerItemBig()
	{
		return this.playerItemBig;
	}

	public Transform GetTrainingPartnersTransform()
	{
		return this.trainingPartner;
	}

	public List<PlayerItem> GetPlayerItems()
	{
		return this.playerItems;
	}
	#endregion Accesor functions for the evolution
	
	private void CleanInterface()
	{
		GameObjectHelper.DestroyAllChildren(this.grid.transform);
		this.playerEmptyItems.Clear();
		this.playerItems.Clear();
	}

	public void ChangeActiveForAnimation()
	{
		// Only the training partner area is left visible, and the scroll view is disabled so the
		// partner items cannot be dragged during the animation.
		this.trainedPlayer.gameObject.SetActive(false);
		this.mainPlayer.gameObject.SetActive(false);
		this.needTP.gameObject.SetActive(false);
		this.trainingPartner.gameObject.SetActive(true);
		this.warning.gameObject.SetActive(false);

		this.scrollViewTransform.GetComponent<UIScrollView>().enabled = false;
	}
}
