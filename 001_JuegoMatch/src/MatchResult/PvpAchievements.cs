/*
 * Shows the items earned from a match as a grid that reveals them one at a time. Each id is looked
 * up in the item config: a player item becomes a player icon with an amount label, anything else
 * becomes a common item widget, and unknown ids are dropped. Init builds the grid, grows the
 * widget for extra rows and hides the object. Animate then reveals one entry every 0.2 seconds and
 * sets IsFinished, while SkipAnimation shows them all at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FOX3api;
using Torravan;

namespace MatchResult
{
  public class PvpAchievements : MonoBehaviour
  {
    private const float DurationTime = 0.2f;
    /// <summary>
    /// Local offset of the amount label from the player icon's origin.
    /// </summary>
    private const float PLAYER_ITEM_AMOUNT_X = 55f;
    private const float PLAYER_ITEM_AMOUNT_Y = -54f;

    [SerializeField] UIGrid m_Grid;
    /// <summary>
    /// Holds either PlayerItem or WidgetCommonItem components, typed as Component so both kinds
    /// share one array.
    /// </summary>
    private Component[]     m_Items;

    public bool             IsFinished { get; private set; }

    public static PvpAchievements Create(GameObject go, List<int> items)
    {
      PvpAchievements achievements = go.GetComponent<PvpAchievements>();

      achievements.Init(items);

      return achievements;
    }

    private void Init(List<int> items)
    {
      IsFinished = false;
      SetItems(items);
      gameObject.SetActive(false);
    }

    void Reset()
    {
      Transform trans = transform;
      m_Grid  	      = trans.FindChild("Grid").GetComponent<UIGrid>();
    }

    private void SetItems(List<int> itemIds)
    {
      SetHeight(itemIds.Count);
      m_Items = new Component[itemIds.Count];

      for (int i = 0, max = itemIds.Count; i < max; i++){
        Component item = CreateItem(itemIds[i]);
        // An unknown id leaves a null slot in m_Items, and the Animate and SkipAnimation loops
        // skip null slots.
        if(item != null){
          m_Items[i] = item;
        }
      }

      m_Grid.Reposition();
    }

    private void SetHeight(int itemCount)
    {
      if(m_Grid.maxPerLine < itemCount){
        // With maxPerLine 4 and 6 items, (6-4)/4 = 0.5 rounds up to 1, adding one cell height.
        int line = Mathf.CeilToInt((float)(itemCount - m_Grid.maxPerLine) / m_Grid.maxPerLine);
        int margin = (int)(line * m_Grid.cellHeight);

        UIWidget widget = transform.GetComponent<UIWidget>();
        widget.SetDimensions(widget.width, widget.height + margin);
      }
    }

    private Component CreateItem(int itemId)
    {
      IConfigItem item = SingletonMono<ItemProxy>.instance.GetConfigItemById(itemId);

      // An id missing from the config yields null, which SetItems leaves as an empty slot.
      if(item == null){return null;}

      if(item is ConfigPlayerItem){
        return CreatePlayerItem(item as ConfigPlayerItem);
      }else {
        return CreateCommonItem(itemId);
      }

    }

    private PlayerItem CreatePlayerItem(ConfigPlayerItem configPlayerItem)
    {
      // typeId selects the player config, and the item's rarity is applied to the converted
      // player.
      ConfigPlayer configPlayer = SingletonMono<PlayerProxy>.instance.PlayersById[configPlayerItem.typeId];
      Player player = PlayerAPIUtility.ConvertConfigPlayerToPlayer(configPlayer, configPlayerItem.rarity);
      PlayerItem playerItem = PlayerItem.Create(m_Grid.gameObject, player);
      playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);

      // Amount
      GameObject amountLabelRes = BundleResource.Load<GameObject>("Prefabs/SceneUI/Common/WidgetPlayerIconAmountLabel.prefab");
      GameObject itemAmountLabel = NGUITools.AddChild(playerItem.gameObject, amountLabelRes);
      UILabel amountLabel = itemAmountLabel.GetComponent<UILabel>();
      itemAmountLabel.transform.localPosition = new Vector3(PLAYER_ITEM_AMOUNT_X, PLAYER_ITEM_AMOUNT_Y, 0);
      // The localized Common.Amount format receives the item's amount as its argument.
      amountLabel.text = string.Format(SingletonMono<LocalizationProxy>.instance.GetKey("Common.Amount"), configPlayerItem.amount);

      return playerItem;
    }

    private WidgetCommonItem CreateCommonItem(int itemId)
    {
      WidgetCommonItem commonItem = WidgetCommonItem.Create(this.m_Grid.gameObject, new WidgetCommonItem.Options(){itemId = itemId, disableCollision = false});

      return commonItem;
    }

    public void Animate()
    {
      gameObject.SetActive(true);
      foreach (var item in m_Items)
      {
        if (item != null) item.gameObject.SetActive(false);
      }
      StartCoroutine(AnimateCoroutine());
    }

    private IEnumerator AnimateCoroutine()
    {
      foreach (var item in m_Items)
      {
        // Empty slots are skipped without waiting, so only real entries take 0.2 seconds each.
        if (item == null) continue;
        item.gameObject.SetActive(true);
        yield return new WaitForSeconds(DurationTime);
      }
      IsFinished = true;
    }

    public void SkipAnimation()
    {
      gameObject.SetActive(true);
      StopAllCoroutines();
      foreach (var item in m_Items)
      {
        if (item != null) item.gameObject.SetActive(true);
      }
    }
  }
}
