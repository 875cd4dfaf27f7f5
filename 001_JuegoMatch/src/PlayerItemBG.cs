/*
 * Shows only a rarity-based background texture for a player. Spawn takes the prefab from
 * "MainUIPool" and calls Init, which looks up the rarity config and requests its download.
 * OnPlayerItemBGDownloaded then assigns that rarity's base texture and hands the player to the
 * callback. Despawn returns the item to the pool, unloads the texture and drops the callback.
 */
using System;

using UnityEngine;

using FOX3api;

using Torravan;

public class PlayerItemBG : MonoBehaviour, ISpawnable
{
    [SerializeField] private UITexture m_bgTex;

    /// <summary>
    /// Nulled in Despawn, so a download that finishes after despawning does not report to the old
    /// caller.
    /// </summary>
    private Action<FOX3api.Player> m_onLoadCallback;
    private FOX3api.Player m_player;
    private ConfigRarity m_configRarity;

    public static PlayerItemBG Spawn(Transform parent, FOX3api.Player player, Action<FOX3api.Player> onLoadCompleted)
    {
        var prefab = BundleResource.Load<GameObject>("Prefabs/SceneUI/PlayerItem/PlayerItemBG.prefab");
        var spawnTransform = SpawnPoolUtility.SpawnUI("MainUIPool", prefab, parent);
        var item = spawnTransform.GetComponent<PlayerItemBG>();

        item.Init(player, onLoadCompleted);

        return item;
    }

    public void Despawn()
    {
        SpawnPoolUtility.DespawnUI("MainUIPool", transform);
        PlayerItemUtility.TryUnloadUITexture(m_bgTex);
        m_onLoadCallback = null;
    }

    private void OnDestroy()
    {
        PlayerItemUtility.TryUnloadUITexture(m_bgTex);
    }

    public void Init(FOX3api.Player player, Action<FOX3api.Player> onLoadCallback)
    {
        m_player = player;
        m_onLoadCallback = onLoadCallback;
        m_configRarity = SingletonMono<PlayerProxy>.instance.GetConfigRarityForId(player.rarity);

        SingletonMono<PlayerItemTextureLoader>.instance.DownloadPlayerItemBG(m_configRarity, OnPlayerItemBGDownloaded);
    }

    private void OnPlayerItemBGDownloaded()
    {
        // The texture comes from the same base-texture loader that PlayerItem uses for its
        // background, keyed by rarity id.
        m_bgTex.mainTexture = SingletonMono<PlayerItemTextureLoader>.instance.LoadPlayerIconBaseTexture(m_configRarity.id);

        if (m_onLoadCallback != null)
        {
            m_onLoadCallback(m_player);
        }
    }
}
