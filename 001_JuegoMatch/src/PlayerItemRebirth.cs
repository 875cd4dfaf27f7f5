/*
 * Shows a player item's rebirth and candy rebirth counts as Roman numerals on a pooled UI
 * decoration. Spawn loads the prefab from the asset bundle and takes an instance from MainUIPool
 * under the given parent. Init then fills or hides each label. The ISpawnable Despawn returns the
 * instance to the same pool.
 */
using UnityEngine;

public class PlayerItemRebirth : GameBehaviour, ISpawnable
{
    [SerializeField] private UILabel m_rebirthCount;

    [SerializeField] private UILabel m_candyRebirthCount;

    void ISpawnable.Despawn()
    {
        SpawnPoolUtility.DespawnUI("MainUIPool", GetTransform());
    }

    /// <summary>
    /// 転生Prefab生成
    /// </summary>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static PlayerItemRebirth Spawn(Transform parent)
    {
        // BeginSample and EndSample bracket both the load and the spawn, so they must stay paired
        // on this path.
        ProfilerUtility.BeginSample("PlayerItemRebirth Spawn");
           //転生デコレーションのprefabを取得
          const string Path = "Assets/AssetBundles/Init/Prefabs/SceneUI/PlayerItem/PlayerItemEffects/PlayerItemRebirth.prefab";
          var prefab = Torravan.BundleResource.Load<GameObject>(Path);
          var t = SpawnPoolUtility.SpawnUI("MainUIPool", prefab, parent);
          var prc =  t.GetComponent<PlayerItemRebirth>();
        ProfilerUtility.EndSample();
        return prc;
    }

    /// <summary>
    /// 転生回数と超転生回数を表示
    /// </summary>
    /// <param name="cr"></param>
    /// <param name="rebirthCount"></param>
    /// <param name="candyRebirthColor"></param>
    /// <param name="candyRebirthCount"></param>
    public void Init(FOX3api.ConfigRarity cr, int rebirthCount, Color candyRebirthColor, int candyRebirthCount)
    {
        if (rebirthCount > 0)
        {
            // The regular count takes its color from the rarity config string, while the candy
            // count's color is passed in by the caller.
            Color color = PlayerProxy.TryParseColor(cr.iconRebirthCountColor);//色を指定
            var rebirthText = Torravan.NumberExtensions.ToRomanString(rebirthCount);
            m_rebirthCount.text = rebirthText;
            m_rebirthCount.color = color;
            m_rebirthCount.gameObject.SetActive(true);
        }
        else
        {
            m_rebirthCount.gameObject.SetActive(false);
        }

        if (candyRebirthCount > 0)
        {
            m_candyRebirthCount.text = Torravan.NumberExtensions.ToRomanString(candyRebirthCount);
            m_candyRebirthCount.color = candyRebirthColor;
            m_candyRebirthCount.gameObject.SetActive(true);
        }
        else
        {
            m_candyRebirthCount.gameObject.SetActive(false);
        }

        // The Animator runs only when both counts are positive. For example, counts of 2 and 1
        // enable it, while 2 and 0 disable it.
        this.gameObject.GetComponent<Animator>().enabled = rebirthCount > 0 && candyRebirthCount > 0;
    }

}
