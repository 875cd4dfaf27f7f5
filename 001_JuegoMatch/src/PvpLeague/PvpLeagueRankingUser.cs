/*
 * Fills one row of the PvP league ranking with a user's name, division icon, captain player item,
 * league rank, global rank and points, and makes the whole row clickable. SetUser is the single
 * entry point. It converts the captain from SimplePlayer to Player and formats the ranks and
 * points through PvpLeagueProxy's string helpers.
 */
using FOX3api;
using System;
using UnityEngine;
using Torravan;

namespace PvpLeague {
  /// <summary>
  /// PvPリーグ ランキング画面のユーザ情報表示View
  /// </summary>
  public class PvpLeagueRankingUser : MonoBehaviour {
    [SerializeField]
    private Transform m_PlayerItemParent = null;
    [SerializeField]
    private UITexture m_DivisionIcon = null;
    [SerializeField]
    private UILabel m_UserName = null;
    [SerializeField]
    private UILabel m_LeagueRank = null;
    [SerializeField]
    private UILabel m_GlobalRank = null;
    [SerializeField]
    private UILabel m_Points = null;

    /// <summary>
    /// Editor-time Reset. The rank and point labels are found by slash paths such as League/Rank,
    /// so renaming either level in the prefab breaks the lookup.
    /// </summary>
    private void Reset() {
      // プレイヤーアイテム
      this.m_PlayerItemParent = this.transform.FindChild( "PlayerItemParent" );
      
      // ディビジョン
      this.m_DivisionIcon = this.transform.FindChild("DivisionIcon").GetComponent<UITexture>();

      // ユーザ名
      this.m_UserName = this.transform.FindChild( "UserName" ).GetComponent<UILabel>();

      // リーグ順位
      this.m_LeagueRank = this.transform.FindChild( "League/Rank" ).GetComponent<UILabel>();

      // グローバル順位
      this.m_GlobalRank = this.transform.FindChild( "Global/Rank" ).GetComponent<UILabel>();

      // ポイント
      this.m_Points = this.transform.FindChild("Points/Points" ).GetComponent<UILabel>();
    }

    public void SetUser(string name, int divisionId, SimplePlayer captain, int leagueRank, int globalRank, int points, Action clickCallback) {
      // ボタン
      SimpleSpriteButton button = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(this.gameObject, delegate(object param) {
        if (clickCallback != null) {
          clickCallback();
        }
      });

      // ユーザ名
      SetUserName(name);

      // ディビジョンアイコン
      SetDivisionIcon(divisionId);

      // キャプテン
      Player player = PlayerAPIUtility.ConvertSimplePlayerToPlayer(captain);
      // The converted captain is what the row's player item is built from.
      SetPlayerItem(player);

      // リーグ順位
      SetLeagueRanking(leagueRank);

      // グローバル順位
      SetGlobalRanking(globalRank);

      // ポイント
      SetPoints(points);
    }

    /// <summary>
    /// プレイヤーアイテムの設定
    /// </summary>
    private void SetPlayerItem(Player player) {
      // Each call creates a PlayerItem under m_PlayerItemParent and sets its tap mode to NONE.
      PlayerItem playerItemView = PlayerItem.Create(m_PlayerItemParent.gameObject, player);
      playerItemView.SetTapMode( PlayerListWindow.TapMode.NONE );
    }

    /// <summary>
    /// ディビジョンアイコンの設定
    /// </summary>
    private void SetDivisionIcon(int divisionId) {
      m_DivisionIcon.mainTexture = SingletonMono<PlayerItemTextureLoader>.instance.GetPvpLeagueDivisionIconTexture(divisionId);
    }

    /// <summary>
    /// ユーザ名の設定
    /// </summary>
    private void SetUserName(string name) {
      m_UserName.text = name;
    }

    /// <summary>
    /// リーグ順位の設定
    /// </summary>
    private void SetLeagueRanking(int rank) {
      // League and global rank use the same formatter, so the same number reads the same in both
      // labels.
      m_LeagueRank.text = PvpLeagueProxy.ToRankingString(rank);
    }

    /// <summary>
    /// グローバル順位の設定
    /// </summary>
    private void SetGlobalRanking(int rank) {
      m_GlobalRank.text = PvpLeagueProxy.ToRankingString(rank);
    }

    /// <summary>
    /// ポイントの設定
    /// </summary>
    private void SetPoints(int points) {
      // Points use a separate formatter from the ranks.
      m_Points.text = PvpLeagueProxy.ToPointString(points);
    }
  }
}
