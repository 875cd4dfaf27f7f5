/*
 * Builds the event point reward screen up front and keeps it hidden until Show. Init loads the
 * reward animation prefab under the UI top camera and gathers every item id and player reward from
 * all event points into two flat lists for RewardList. It also ties the screen's button to
 * OnRewardButtonPressed. Show activates the screen, and a tap destroys it and clears
 * m_IsShowingDialog.
 */
using System.Collections.Generic;
using UnityEngine;

using FOX3api;
using Torravan;

/// <summary>
/// イベントポイント達成報酬ダイアログ
/// </summary>
public class EventPointsRewardsDialog : MonoBehaviour
{
    private const string TITLE = "MatchReward.PointRewardTitle";
    private const string NAVI_MESSAGE = "Navigator.PointReward.Text";
    private bool m_IsShowingDialog;
    private List<FOX3api.EventPoint> m_EventPoints;
    /// <summary>
    /// Created in Init and destroyed by OnRewardButtonPressed; Show only activates it.
    /// </summary>
    private RewardList m_RewardList;

    // ダイアログを表示中のみ true になります。表示の時間差が起きるため、別途フラグを管理しています。
    public bool IsShowingDialog { get { return m_IsShowingDialog; } }

    // ----------------------------------------------------
    // 作成、初期化

    /// <summary>
    /// 指定した GameObject にイベントポイント報酬一覧ダイアログ表示用のコンポーネントをアタッチします。
    /// </summary>
    /// <param name="go">対象の GameObject</param>        
    /// <param name="eventPoints">イベントポイントリスト</param>        
    /// <returns>アタッチしたコンポーネント</returns>
    public static EventPointsRewardsDialog Create(GameObject go, List<FOX3api.EventPoint> eventPoints)
    {
        var c = go.AddComponent<EventPointsRewardsDialog>();
        c.Init(eventPoints);
        return c;
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="eventPoints">イベントポイントリスト</param>        
    private void Init(List<FOX3api.EventPoint> eventPoints)
    {
        m_EventPoints = eventPoints;

        GameObject prefab = BundleResource.Load<GameObject>("Init/AnimationData/MatchResultStatus/RewardGetAnime.prefab");
        GameObject go = NGUITools.AddChild(SingletonMono<UIManager>.instance.topCamera.gameObject, prefab);
        m_RewardList = go.AddComponent<RewardList>();

        // 報酬取得
        var rewardItemIds = new List<int>();
        var rewardPlayers = new List<FOX3api.PlayerReturnType>();
        // The lists are joined in event point order with duplicates kept, and null items or
        // players are skipped. Example: points with items [1, 2] and [3] give [1, 2, 3].
        for (var i = 0; i < m_EventPoints.Count; i++)
        {
            if (m_EventPoints[i].items != null) rewardItemIds.AddRange(m_EventPoints[i].items);
            if (m_EventPoints[i].players != null) rewardPlayers.AddRange(m_EventPoints[i].players);
        }

        // 報酬内容
        m_RewardList.Init(
            LocalizationProxy.instance.GetKey(TITLE),
            LocalizationProxy.instance.GetKey(NAVI_MESSAGE),
            rewardItemIds,
            rewardPlayers
        );

        // Hidden right after setup so that nothing appears until Show.
        m_RewardList.gameObject.SetActive(false);

        // 画面タップで閉じる
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(m_RewardList.ButtonObject, OnRewardButtonPressed);
    }

    void OnRewardButtonPressed(object param)
    {
        // Destroying the whole reward object closes the screen.
        GameObject.Destroy(m_RewardList.gameObject);

        m_IsShowingDialog = false;
    }
    // ----------------------------------------------------

    /// <summary>
    /// ダイアログを表示します。
    /// </summary>
    public void Show()
    {
        if (m_IsShowingDialog) return;
        m_IsShowingDialog = true;
        m_RewardList.gameObject.SetActive(true);
    }
}
