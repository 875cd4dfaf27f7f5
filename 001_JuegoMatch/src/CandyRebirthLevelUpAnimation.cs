/*
 * Plays a candy rebirth level-up screen for one player, choosing the animator state by candy
 * title. Init loads the player, spawns the big player image and sets the before and after level
 * textures and the point total. It also works out the potential rating from before the level-up so
 * the rating can count up to the current value. Init must run before Start, since Start plays the
 * label that Init stores. The button stops the rating count-up and then runs the caller's
 * callback.
 */
using FOX3api;
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

public class CandyRebirthLevelUpAnimation : MonoBehaviour {
    private static readonly Dictionary<ItemProxy.CandyItemTitleId, string> ANIMATION_LABELS = new Dictionary<ItemProxy.CandyItemTitleId, string> {
        { ItemProxy.CandyItemTitleId.Normal, "CandyRebirth_bronze" },
        { ItemProxy.CandyItemTitleId.Hard,    "CandyRebirth_silver" },
        { ItemProxy.CandyItemTitleId.VeryHard, "CandyRebirth_gold" }
    };

    public struct Options {
        public ItemProxy.CandyItemTitleId titleId;
        public int inventoryId;
        public int levelFrom;
        public int levelTo;
        public int totalPoint;
        public System.Action clickCallback;
    }

    [SerializeField] GameObject playerImageObject;
    [SerializeField] UITexture beforeTexture;
    [SerializeField] UITexture afterTexture;
    [SerializeField] UILabel pointsLabel;
    [SerializeField] GameObject buttonObject;

    private Player player;
    private PlayerItemBig playerItemBig;
    private Action onFinishAnimation;
    private Animator animator;
    private int levelFrom;
    private int levelTo;
    private int potentialRateFrom;
    private int potentialRateTo;
    private string animationLabel;

    public void Init(Options options) {
        player = PlayerProxy.instance.GetLocalPlayer(options.inventoryId);
        SpawnPoolUtility.SafeDespawnSpawnable(ref playerItemBig);
        playerItemBig = PlayerItemBig.Spawn(playerImageObject, player, true);
        onFinishAnimation = options.clickCallback;
        UIEventTrigger button = buttonObject.transform.FindChild("BtnBg14").GetComponent<UIEventTrigger>();
        button.onRelease.Add(new EventDelegate(OnButtonPressed));
        levelFrom = options.levelFrom;
        levelTo = options.levelTo;
        // The player already holds the new rating, so the old one is the current rating minus the
        // bonus gained. With bonuses of 12 at levelTo and 8 at levelFrom and a rating of 80, the
        // count-up runs from 76 to 80.
        int difference = PlayerProxy.instance.CandyRebirthOvrBonus(levelTo) - PlayerProxy.instance.CandyRebirthOvrBonus(levelFrom);
        potentialRateFrom = player.potentialRating - difference;
        potentialRateTo = player.potentialRating;
        playerItemBig.SetPotentialRate(potentialRateFrom);
        UpdateLevelTexture();
        pointsLabel.text = options.totalPoint.ToString();
        // A titleId missing from ANIMATION_LABELS throws KeyNotFoundException.
        animationLabel = ANIMATION_LABELS[options.titleId];
    }

    public new void Start() {
        animator = GetComponent<Animator>();
        animator.Play(animationLabel);
    }

    private void UpdateLevelTexture() {
        // Both textures share the player's type colour, while the level images are assigned inside
        // the loader callbacks.
        var typeColor = PlayerProxy.instance.GetTypeColor(player);
        beforeTexture.color = typeColor;
        afterTexture.color = typeColor;
        PlayerItemTextureLoader.instance.GetRebirthCountTexture(levelFrom, delegate (Texture2D texture) {
            beforeTexture.mainTexture = texture;
        });
        PlayerItemTextureLoader.instance.GetRebirthCountTexture(levelTo, delegate (Texture2D texture) {
            afterTexture.mainTexture = texture;
        });
    }

    private void OnPotentialRateAnimationStart() {
        playerItemBig.PlayPotentialRateAnimation(OnPotentialRateAnimationEnd, potentialRateFrom, potentialRateTo);
    }

    private void OnPotentialRateAnimationEnd() {
    }

    private void OnButtonPressed() {
        if (onFinishAnimation != null) {
            playerItemBig.StopPotentialRateAnimation();
            onFinishAnimation();
        }
    }
}
