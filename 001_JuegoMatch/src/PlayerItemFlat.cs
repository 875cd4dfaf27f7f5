/*
 * Displays one player as a flat card and lifts it above the rest of the UI while it is dragged. A
 * card can be built fresh or taken from the MainUIPool spawn pool. Both factories share Init,
 * which resets the carousel swipe, names the object after the player id, makes it fully opaque and
 * loads the player. ResizeForDrag raises the card's widgets by DRAG_DEPTH and records them, and
 * ResizeForNormalUse lowers exactly the recorded ones, so the two calls must alternate.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(PlayerItemDragDrop))]
[RequireComponent(typeof(PlayerItemLongTap))]
public class PlayerItemFlat : BasePlayerItem
{

    private const int DRAG_DEPTH = 120;

    [SerializeField]
    private UITexture m_bgTexture;
    [SerializeField]
    private UITexture m_mainUITexture;
    [SerializeField]
    private UIWidget m_uiWidget;

    /// <summary>
    /// Holds the widgets whose depth is currently raised. It is empty while the card is at rest, so
    /// calling ResizeForNormalUse without a prior ResizeForDrag leaves all depths unchanged.
    /// </summary>
    private Stack<UIWidget> depthWidgets = new Stack<UIWidget>();

    public UITexture GetMainUITexture()
    {
        return m_mainUITexture;
    }

    public UITexture GetBackgroundTexture()
    {
        return m_bgTexture;
    }

    private static GameObject LoadPrefab()
    {
        GameObject playerItemFlatPrefab
            = Torravan.BundleResource.Load<GameObject>(
                "Init/Prefabs/SceneUI/PlayerItem/PlayerItemFlat.prefab"
            );
        return playerItemFlatPrefab;
    }

    protected override void DespawnPlayerItem()
    {
        base.DespawnPlayerItem();
        // Clearing the textures means a despawned card no longer holds its previous player's
        // images.
        m_bgTexture.mainTexture = null;
        m_mainUITexture.mainTexture = null;
    }

    public static PlayerItemFlat Create(GameObject parent, FOX3api.Player player)
    {
        ProfilerUtility.BeginSample("PlayerItemFlat Create: playerId=" + player.id);
        GameObject go = NGUITools.AddChild(parent, LoadPrefab());
        PlayerItemFlat playerItemFlat = go.GetComponent<PlayerItemFlat>();
        Init(playerItemFlat, player);
        ProfilerUtility.EndSample();
        return playerItemFlat;
    }

    public static PlayerItemFlat Spawn(Transform parent, FOX3api.Player player)
    {
        ProfilerUtility.BeginSample("PlayerItemFlat Spawn: playerId=" + player.id);
        Transform go = SpawnPoolUtility.SpawnUI("MainUIPool", LoadPrefab(), parent);
        PlayerItemFlat playerItemFlat = go.GetComponent<PlayerItemFlat>();
        Init(playerItemFlat, player);
        ProfilerUtility.EndSample();
        return playerItemFlat;
    }

    private static void Init(PlayerItemFlat playerItemFlat, FOX3api.Player player)
    {
        CarouselSwipe.ResetSwipping();
        playerItemFlat.gameObject.name = ("PlayerItemFlat_" + player.id);
        playerItemFlat.SetAlpha(1.0f);
        playerItemFlat.SetPlayer(player);
    }

    public override void SetPlayer(FOX3api.Player player)
    {
        // The player and inventory id are stored even when the player fails the load check; only
        // the visual setup is skipped.
        this.player = player;
        this.InventoryId = player.inventoryId;
        if (!IsPlayerValidToLoad())
        {
            return;
        }

        SetPlayerConfigPlayerAndRarity();
        ResetVisuals();
        SetupCommonUI();
    }

    public override void ResizeForDrag()
    {
        ProfilerUtility.BeginSample("PlayerItemFlat.ResizeForDrag");
        depthWidgets = new Stack<UIWidget>();
        // The root widget and every widget under PlayerItemInside/Parts are raised; for example, a
        // part at depth 5 draws at 125 while dragged and returns to 5 in ResizeForNormalUse.
        m_uiWidget.depth += DRAG_DEPTH;
        depthWidgets.Push(m_uiWidget);
        Transform[] parts = transform.FindChild("PlayerItemInside/Parts").GetComponentsInChildren<Transform>();
        foreach (Transform part in parts)
        {
            UIWidget widget = part.GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.depth += DRAG_DEPTH;
                depthWidgets.Push(widget);
            }
        }

        // The New badge is hidden during a drag and shown again on release only if IconSetup.isNew
        // is set and the player still counts as new.
        SetSpecialIcon(PlayerItemEnums.SpecialIconImages.New, false);
        ProfilerUtility.EndSample();
        base.ResizeForDrag();
    }

    public override void ResizeForNormalUse() {
        if (IconSetup.isNew && PlayerAPIUtility.IsNewPlayer(player)) {
            SetSpecialIcon(PlayerItemEnums.SpecialIconImages.New, true);
        }

        foreach (UIWidget widget in depthWidgets) {
            widget.depth -= DRAG_DEPTH;
        }
        depthWidgets = new Stack<UIWidget>();
        
        base.ResizeForNormalUse();
    }

    public void SetAlpha(float alpha)
    {
         m_uiWidget.alpha = alpha;
    }

}
