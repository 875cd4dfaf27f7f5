/*
 * Shows the players received after a match as a grid of icons that appear one by one. Create runs
 * Init, which builds every icon, grows the widget to fit extra rows and hides the object. Animate
 * then reveals one item every 0.2 seconds and sets IsFinished after the last, while SkipAnimation
 * shows all of them at once. IsFinishedDownload reports whether every icon has signalled its
 * download callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FOX3api;

namespace MatchResult
{
  public class Players : MonoBehaviour
  {
    private const float DurationTime = 0.2f;

    [SerializeField] UIGrid                 m_Grid;
    private PlayerItem[]                    m_Items;

    /// <summary>
    /// Holds the ids reported by each icon's download callback; they are appended without checking
    /// for repeats.
    /// </summary>
    private List<int>                       m_DownloadedItems = new List<int>();
    public bool                             IsFinished { get; private set; }

    public static Players Create(GameObject go, List<PlayerReturnType> players)
    {
      Players MatchResultPlayers = go.GetComponent<Players>();
      MatchResultPlayers.Init(players);

      return MatchResultPlayers;
    }

    private void Init(List<PlayerReturnType> players)
    {
      IsFinished = false;
      SetPlayers(players);
      gameObject.SetActive(false);
    }

    void Reset()
    {
      Transform trans = transform;
      m_Grid  	      = trans.FindChild("Grid").GetComponent<UIGrid>();
    }

    public void SetPlayers(List<PlayerReturnType> players)
    {
      SetHeight(players.Count);

      m_Items = new PlayerItem[players.Count];

      for (int i = 0, max = players.Count; i < max; i++){
        PlayerItem item = CreatePlayerItem(players[i]);
        m_Items[i] = item;
      }

      m_Grid.Reposition();
    }

    private void SetHeight(int itemCount)
    {
      if(m_Grid.maxPerLine < itemCount){
        // Adds height for each row beyond the first. With maxPerLine 5 and 12 items, (12-5)/5 =
        // 1.4 rounds up to 2 rows, so the widget grows by two cell heights.
        int   line = Mathf.CeilToInt((float)(itemCount - m_Grid.maxPerLine) / m_Grid.maxPerLine);
        int   margin = (int)(line * m_Grid.cellHeight);

        UIWidget widget = transform.GetComponent<UIWidget>();
        widget.SetDimensions(widget.width, widget.height + margin);
      }
    }

    private PlayerItem CreatePlayerItem(PlayerReturnType playerReturnType)
    {
      Player player = PlayerAPIUtility.ConvertPlayerRewardToPlayer(playerReturnType.player);
      PlayerItem playerItem = PlayerItem.Create(m_Grid.gameObject, player, (id) => {
        m_DownloadedItems.Add(id);
      });
      playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);

      return playerItem;
    }

    public bool IsFinishedDownload()
    {
      // True once the number of callbacks reaches the item count; stays false until SetPlayers has
      // run.
      if (m_Items != null && m_Items.Length <= m_DownloadedItems.Count)
      {
        return true;
      }
      return false;
    }

    public void Animate()
    {
      gameObject.SetActive(true);
      foreach (var item in m_Items)
      {
        // All items are hidden first so the coroutine can switch them on in order.
        item.gameObject.SetActive(false);
      }
      StartCoroutine(AnimateCoroutine());
    }

    private IEnumerator AnimateCoroutine()
    {
      foreach (var item in m_Items)
      {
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
        item.gameObject.SetActive(true);
      }
    }
  }
}
