/*
 * Shows one player or coach as an NGUI card. Create adds a fresh prefab child and Spawn takes one
 * from the "MainUIPool" pool; both then run Init, which finds the emblem, base, frame and name
 * widgets under the icon root and passes on to SetPlayer. SetPlayer stores the player and
 * callback, sets up visibility for coach or player, hides the icon and asks
 * PlayerItemTextureLoader for the resources. When the download reports back for the same player,
 * SetPlayerTextures assigns the textures and InvokeCompleteCallback shows the icon and reports the
 * inventory id. DespawnPlayerItem and OnDestroy both unload the textures.
 */
using FOX3api;
using UnityEngine;
using Torravan;

[RequireComponent(typeof(PlayerItemDragDrop), typeof(PlayerItemLongTap))]
public class PlayerItem : BasePlayerItem
{
    public static readonly int REQUIRED_ITEMS_FOR_PLAYER = 4;
    public static readonly int REQUIRED_ITEMS_FOR_COACH = 1;
    
    [SerializeField] private UITexture texPlayer;
    [SerializeField] private UITexture texPlayerCoach;
    
    [SerializeField] private UISprite potentialBar;
    [SerializeField] private UISprite uiSelectionColorSprite;
    [SerializeField] private UISprite texIconPosition;

    /// <summary>
    /// Stored by SetPlayer and called with InventoryId, either at once when the player can't be
    /// loaded or after the textures are set. It is cleared on despawn.
    /// </summary>
    private OnLoadCompletedDelegate onLoadCompleted;
    
    /// <summary>
    /// These are found by path in Init, not serialized, so they stay null until Init has run.
    /// </summary>
    private UITexture texEmblem;
    private UITexture texBackground;
    private UITexture texFrame;
    private UILabel labelName;
    
    public static PlayerItem Create(GameObject parent, FOX3api.Player player, OnLoadCompletedDelegate onLoadCompleted = null)
    {
        ProfilerUtility.BeginSample("PlayerItem Create()");
        
        var itemPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/PlayerItem/PlayerItem.prefab");
        var itemObj = NGUITools.AddChild(parent, itemPrefab);
        
        var playerItem = itemObj.GetComponent<PlayerItem>();
        playerItem.Init(playerItem, player, onLoadCompleted);
        
        ProfilerUtility.EndSample();
        
        return playerItem;
    }

    public static PlayerItem Spawn(Transform parent, FOX3api.Player player, OnLoadCompletedDelegate onLoadCompleted)
    {
        ProfilerUtility.BeginSample("PlayerItem Spawn()");
        
        GameObject itemPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/PlayerItem/PlayerItem.prefab");
        Transform itemTransform = SpawnPoolUtility.SpawnUI("MainUIPool", itemPrefab, parent);
        PlayerItem playerItem = itemTransform.GetComponent<PlayerItem>();
        
        playerItem.Init(playerItem, player, onLoadCompleted);
        
        // A pooled instance may still carry icons from its previous use, so they are turned off
        // after Init. Create skips this because its instance comes fresh from the prefab.
        playerItem.SetSpecialIcon(PlayerItemEnums.SpecialIconImages.PositionBest, false);
        playerItem.SetSpecialIcon(PlayerItemEnums.SpecialIconImages.PositionBad, false);
        playerItem.SetCaptainIconEnable(false);
        
        ProfilerUtility.EndSample();
        
        return playerItem;
    }
    
    /// <summary>
    /// Restores the label and bar colors that ResetVisuals and SetSelectionInfo change. Clearing
    /// player makes any download still pending fail the identity check in
    /// OnPlayerResourceDownloaded.
    /// </summary>
    protected override void DespawnPlayerItem()
    {
        base.DespawnPlayerItem();
        
        labelLevelTitle.color = Color.black;
        labelLevel.color = Color.black;
        potentialBar.color = Color.white;
        
        uiSelectionColorSprite.gameObject.SetActive(false);
        
        UnloadTextures();
        
        player = null;
        onLoadCompleted = null;
    }
    
    // Unity MonoBehaviour methods

    private void OnDestroy()
    {
        // Textures are released whether the item goes back to the pool or is destroyed outright.
        UnloadTextures();
    }

    // Local methods

    private void UnloadTextures()
    {
        PlayerItemUtility.TryUnloadUITexture(texBackground);
        PlayerItemUtility.TryUnloadUITexture(texFrame);
        PlayerItemUtility.TryUnloadUITexture(texEmblem);
        PlayerItemUtility.TryUnloadUITexture(texPlayerCoach);
        PlayerItemUtility.TryUnloadUITexture(texPlayer);
    }

    /// <summary>
    /// Both shown callers pass the instance itself as playerItem. Init must come before SetPlayer,
    /// because SetPlayer and SetPlayerTextures use the widgets found here.
    /// </summary>
    public void Init(PlayerItem playerItem, FOX3api.Player player, OnLoadCompletedDelegate onLoadCompleted = null)
    {
        var iconRoot = GetIconRoot();
        
        texEmblem = iconRoot.FindChild("Parts/PlayerIconEmblem").GetComponent<UITexture>();
        texBackground = iconRoot.FindChild("Parts/PlayerIconBase").GetComponent<UITexture>();
        texFrame = iconRoot.FindChild("Parts/PlayerIconFrame").GetComponent<UITexture>();
        labelName = iconRoot.FindChild("Parts/Name").GetComponent<UILabel>();

        // For example, player id 120 with inventory id 5 gives the name "PlayerItem_120_5".
        playerItem.gameObject.name = "PlayerItem_" + player.id + "_" + player.inventoryId;
        playerItem.SetPlayer(player, onLoadCompleted);
    }

    /// <summary>
    /// Passing null replaces any callback stored by an earlier call.
    /// </summary>
    public override void SetPlayer(FOX3api.Player player)
    {
        SetPlayer(player, null);
    }
    
    public void EnableBackground(bool enabled)
    {
        // Only enabling is refused for coaches; disabling always goes through. SetPlayerTextures
        // loads the base texture only when the background is active, so enabling it later shows
        // whatever texture it already held.
        if (enabled && IsCoach())
        {
            DebugUtils.LogWarning("Sorry, Coach PlayerItems don't have backgrounds", DebugUtils.Hockey.SEND_NEVER);
            return;
        }
        
        texBackground.gameObject.SetActive(enabled);
    }
    
    /// <summary>
    /// SetPlayer calls this, so a reused item does not keep the previous player's selection plate
    /// or label colors.
    /// </summary>
    public override void ResetVisuals()
    {
        uiSelectionColorSprite.gameObject.SetActive(false);
            
        labelLevelTitle.color = Color.black;
        labelLevel.color = Color.black;

        base.ResetVisuals();
    }
    
    public void SetPlayer(FOX3api.Player player, OnLoadCompletedDelegate onLoadCompleted)
    {
        // These are stored before the validity check, so the invalid path can still report
        // InventoryId.
        this.player = player;
        InventoryId = player.inventoryId;
        this.onLoadCompleted = onLoadCompleted;

        if (!IsPlayerValidToLoad())
        {
            if (onLoadCompleted != null)
            {
                // On the invalid path the callback runs synchronously, and none of the visuals
                // change.
                onLoadCompleted(InventoryId);
            }
            
            return;
        }

        // This must come before the profiler sample, which reads configPlayer.nameShort.
        SetPlayerConfigPlayerAndRarity();
        
        ProfilerUtility.BeginSample("PlayerItem.SetPlayer = " + configPlayer.nameShort + "_" + player.rarity);
        
        ResetVisuals();
        var isCoach = IsCoach();
        SetupCommonUI();
        SetPlayerByConfigPlayerId(player.id);
        SetSpecialIconSetup(IconSetup);
        
        texBackground.gameObject.SetActive(!isCoach);
        
        texFrame.gameObject.SetActive(!isCoach);

        texPlayer.gameObject.SetActive(!isCoach);
        texPlayerCoach.gameObject.SetActive(isCoach);
        texIconPosition.gameObject.SetActive(!isCoach);

        // Level labels show only for players who are not coaches and not at max level.
        var labelsActive = !isCoach && !isMaxLevelPlayer;
        labelLevelTitle.gameObject.SetActive(labelsActive);
        labelLevel.gameObject.SetActive(labelsActive);

        // A selectionId of 0 means no selection. This runs after ResetVisuals hid the plate and
        // after SetPlayerByConfigPlayerId set the bar color, so the selection colors win.
        if (!isCoach && configPlayer.selectionId != 0)
        {
            SetSelectionInfo(configPlayer.selectionId);
        }
        
        // The icon stays hidden until InvokeCompleteCallback shows it again once the textures are
        // set.
        GetIcon().SetActive(false);
        
        // The download may finish later, after the item has been reassigned or destroyed;
        // OnPlayerResourceDownloaded handles that.
        SingletonMono<PlayerItemTextureLoader>.instance.DownloadPlayerItemResources(player, OnPlayerResourceDownloaded);
        
        ProfilerUtility.EndSample();
    }

    public void HidePlayerAndEmblemTextures()
    {
        texPlayer.gameObject.SetActive(false);
        texPlayerCoach.gameObject.SetActive(false);
        texEmblem.gameObject.SetActive(false);
    }

    public UITexture GetPlayerTexture()
    {
        return (IsCoach()) ? texPlayerCoach : texPlayer;
    }

    public UITexture GetEmblemTexture()
    {
        return texEmblem;
    }
    
    private void OnPlayerResourceDownloaded(FOX3api.Player player)
    {
        // Unity's overloaded equality makes this == null true once the object is destroyed. A
        // player mismatch means the item was reassigned or despawned after the request was made.
        if (this == null || this.player != player)
        {
            return;
        }
        
        SetPlayerTextures();
    }
    
    private void SetPlayerTextures()
    {
        ProfilerUtility.BeginSample("PlayerItem::SetPlayerTextures()");

        PlayerItemTextureLoader textureLoader = SingletonMono<PlayerItemTextureLoader>.instance;
        // Background and frame are loaded only when active. SetPlayer leaves them off for coaches,
        // so coaches skip these loads.
        if (texBackground.gameObject.activeSelf)
        {
            texBackground.mainTexture = textureLoader.LoadPlayerIconBaseTexture(cr.id);
        }
        
        if (texFrame.gameObject.activeSelf)
        {
            texFrame.mainTexture = textureLoader.LoadPlayerIconFrameTexture(cr.id);
        }

        var isCoach = IsCoach();
        if (!isCoach)
        {
            // A teamId of 0 fails the assertion, and both the emblem and the position sprite are
            // skipped.
            var isTeamIdValid = configPlayer.teamId != 0;
            DebugUtils.Assert(isTeamIdValid, "player must have a team id to show the team emblem, please confirm master data for player " + configPlayer.id, DebugUtils.Hockey.SEND_ALWAYS);
            
            if (isTeamIdValid)
            {
                ProfilerUtility.BeginSample("Set Emblem");
                texEmblem.mainTexture = textureLoader.LoadPlayerTeamEmblemTexture(configPlayer.teamId, cr.iconEmblemType);
                ProfilerUtility.EndSample();
                
                ProfilerUtility.BeginSample("Set Position");
                // If the short name were "GK", the sprite name would be "PlayerIconPosition_gk".
                texIconPosition.spriteName = "PlayerIconPosition_" + SingletonMono<PlayerProxy>.instance.GetPositionShortName(configPlayer.position1).ToLower();
                ProfilerUtility.EndSample();
            }
        }

        var texture = isCoach ? texPlayerCoach : texPlayer;

        ProfilerUtility.BeginSample("Set Player Picture");
        // The portrait loads synchronously by player id into the coach or player texture chosen
        // above.
        texture.mainTexture = textureLoader.LoadPlayerIconTextureSync(player.id);
        ProfilerUtility.EndSample();
        
        InvokeCompleteCallback();

        ProfilerUtility.EndSample();
    }
    
    private void InvokeCompleteCallback()
    {
        // If GetIcon returns null, the icon is not shown and the callback is not invoked.
        var icon = GetIcon();
        if (icon != null)
        {
            icon.SetActive(true);

            if (onLoadCompleted != null)
            {
                // The callback gets the inventory id, as on the invalid path.
                onLoadCompleted(InventoryId);
            }
        }
    }

    /// <summary>
    /// Records PlayerId. When configPlayer exists, it colors the potential bar from cr's rate-up or
    /// normal color depending on isRateUp, hides the bar and emblem for coaches, and sets the name
    /// label.
    /// </summary>
    private void SetPlayerByConfigPlayerId(int id, bool forceTexturePackage = false)
    {
        PlayerId = id;

        ProfilerUtility.BeginSample("PlayerItem.SetPlayerConfig:  " + id);

        if (configPlayer == null)
        {
            return;
        }

        var rateBarColor    = configPlayer.isRateUp ? PlayerProxy.TryParseColor(cr.iconRateBarUpColor) : PlayerProxy.TryParseColor(cr.iconRateBarColor);
        var isCoach         = IsCoach();

        potentialBar.gameObject.SetActive(!isCoach);
        potentialBar.color = rateBarColor;

        var shortName       = configPlayer != null ? configPlayer.nameShort : "PLYR " + id;
        labelName.text = shortName;
        
        texEmblem.gameObject.SetActive(!isCoach);

        if (id == 0 || SingletonMono<PlayerItemTextureLoader>.instance == null)
        {
            return;
        }
        
        ProfilerUtility.EndSample();
    }

    /// <summary>
    /// A missing info entry or a null color leaves the plate hidden and the bar color as
    /// SetPlayerByConfigPlayerId set it.
    /// </summary>
    private void SetSelectionInfo(int selectionId)
    {
        ConfigSelectionInfo selectionInfo = SingletonMono<PlayerProxy>.instance.GetSelectionInfo(selectionId);
        if (selectionInfo != null)
        {
            if (selectionInfo.iconPlateColor != null)
            {
                uiSelectionColorSprite.color = PlayerProxy.TryParseColor(selectionInfo.iconPlateColor);
                uiSelectionColorSprite.gameObject.SetActive(true);
            }

            if (selectionInfo.iconRateBarColor != null)
            {
                potentialBar.color = PlayerProxy.TryParseColor(selectionInfo.iconRateBarColor);
            }
        }
    }
}
