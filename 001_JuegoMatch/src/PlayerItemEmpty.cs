/*
 * Creates a clickable placeholder from a prefab under a given parent, and passes the placeholder
 * to a registered callback when it is clicked. Create caches the sprite and collider and hooks up
 * the click before it returns, so ShowPlaceHolder and the callback both work on the returned
 * object.
 */
using System;
using UnityEngine;
using Torravan;

public class PlayerItemEmpty : MonoBehaviour
{
    private Action<PlayerItemEmpty> playerItemCallback;
    private UISprite emptySprite;
    private BoxCollider boxCollider;

    public static PlayerItemEmpty Create(GameObject parent)
    {
        var PlayerItemEmptyResource = BundleResource.Load<GameObject>(
            "Init/Prefabs/SceneUI/ScenePlayerList/PlayerItemEmpty.prefab"
        );
        PlayerItemEmpty emptyPlayerItem
            = NGUITools.AddChild(parent, PlayerItemEmptyResource).GetComponent<PlayerItemEmpty>();
        emptyPlayerItem.emptySprite = emptyPlayerItem.gameObject.GetComponent<UISprite> ();
        emptyPlayerItem.boxCollider = emptyPlayerItem.gameObject.GetComponent<BoxCollider> ();
        emptyPlayerItem.Init();
        return emptyPlayerItem;
    }

    private void Init()
    {
        UIEventTrigger Trigger = this.gameObject.GetComponent<UIEventTrigger>();
        // Clicks reach the callback only through this handler.
        Trigger.onClick.Add(new EventDelegate(this.OnPlayerItemRelease));
    }

    private void OnPlayerItemRelease()
    {
        if (playerItemCallback != null)
        {
            playerItemCallback(this);
        }
    }

    public void ShowPlaceHolder(bool value)
    {
        // Hiding the placeholder also turns off its collider, so it cannot be clicked while
        // invisible.
        this.emptySprite.enabled = value;
        this.boxCollider.enabled = value;
    }

    public void AddPlayerItemCallback(Action<PlayerItemEmpty> callback)
    {
        // Only one callback is kept; a later call replaces the earlier one.
        this.playerItemCallback = callback;
    }
}
