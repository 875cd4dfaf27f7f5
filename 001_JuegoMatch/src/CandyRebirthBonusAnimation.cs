/*
 * Shows a player's candy rebirth bonus screen. Init loads the player by inventory id and fills the
 * big player image, team type icon and parameter pentagon. Start plays the CandyRebirthBonus
 * animator state, and a release on the BtnBg14 button runs the caller's callback.
 */
using FOX3api;
using System;
using UnityEngine;
using Torravan;

public class CandyRebirthBonusAnimation : UIAnimationScript {

    [SerializeField] GameObject playerImageObject;
    [SerializeField] SkillsPentagon pentagon;
    [SerializeField] WidgetCommonTeamTypeIcon widgetCommonTeamTypeIcon;
    [SerializeField] GameObject buttonObject;

    private Player player;

    private PlayerItemBig playerItemBig;
    private Action onFinishAnimation;

    private static readonly string ANIMATION_LABEL = "CandyRebirthBonus";

    public void Init(int inventoryId, System.Action clickCallback) {
        player = PlayerProxy.instance.GetLocalPlayer(inventoryId);
        // Any big player item from an earlier Init is despawned first, so calling Init again does
        // not leave two spawned.
        SpawnPoolUtility.SafeDespawnSpawnable(ref playerItemBig);
        playerItemBig = PlayerItemBig.Spawn(playerImageObject, player, true);
        onFinishAnimation = clickCallback;
        UIEventTrigger button = buttonObject.transform.FindChild("BtnBg14").GetComponent<UIEventTrigger>();
        button.onRelease.Add(new EventDelegate(OnButtonPressed));
        widgetCommonTeamTypeIcon.Setup(PlayerProxy.GetPlayerTactic(player, null), true);
        pentagon.Init();
        pentagon.SetParameters(player.parameters);
    }

    public new void Start() {
        GetComponent<Animator>().Play(ANIMATION_LABEL);
    }

    private void OnButtonPressed() {
        if (onFinishAnimation != null) {
            onFinishAnimation();
        }
    }
}
