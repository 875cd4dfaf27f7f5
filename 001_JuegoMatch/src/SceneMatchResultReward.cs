/*
 * Scene shown after a match in which kadais were dropped or upgraded. InitScene builds the deck
 * header, a footer whose back button returns to the previous scene, and the background, then
 * InitKadais fills a scroll view whose rows each hold two kadais. The list is split in halves: row
 * n pairs item n with item n + ceil(count / 2). The scene ends once isFinish is set, by the back
 * button or by a challenge_status response, and FinishScene changes to nextSceneName.
 */
using System;
using System.Collections.Generic;
using FOX3api;
using Menu;
using UnityEngine;
using Torravan;

public class SceneMatchResultReward : SceneTop<SceneMatchResultReward>
{
    // used for pagination to calculate num items
    private List<KadaiProxy.PlayerKadai> playerKadais;
    private GameObject ui;

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void InitScene()
    {
        ui = SingletonMono<SceneManager>.instance.GetNowSceneUI();

        var headerOption = new WidgetDeckHeader.Options
        {
            backgroundType = PlayerItemEnums.BackgroundTypes.BLUE,
            configKadaiManager =
                SingletonMono<KadaiProxy>.instance
                    .GetConfigKadaiManagerById(SingletonMono<KadaiProxy>.instance.GetCurrentKadaiManager().managerId),
            divisionId = SingletonMono<MatchProxy>.instance.GetCurrentDivisionId(),
            clubName = SingletonMono<UserProxy>.instance.GetLocalClubName()
        };

        var header = WidgetDeckHeader.Create(ui, headerOption);
        header.transform.localPosition = new Vector2(0f, 502f);
        header.SetDeckText(SingletonMono<DeckProxy>.instance.GetLocalDeck(SingletonMono<MatchProxy>.instance.ChosenDeckId));

        var footerOption = new WidgetCommonFooter.Options
        {
            backButtonPressed = OnBackButtonPressed
        };
        WidgetCommonFooter.Create(ui, footerOption);

        SingletonMono<MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", false);

        InitKadais();
    }

    private void InitKadais()
    {
        var panel = ui.transform.FindChild("KadaiPanel").gameObject;
        playerKadais = SingletonMono<MatchProxy>.instance.LastKadaiList();

        // The row count and pairing below assume a non-empty list; with zero kadais the scroll
        // view would get zero rows.
        DebugUtils.Assert(playerKadais.Count > 0, "you should only come to this scene if you have kadais dropped or upgdaded");

        var option = new WidgetCommonScrollView.Options
        {
            WidgetPrefabPath = "Prefabs/SceneUI/SceneKadaiHeadCoach/WidgetKadaiStatus.prefab",
            OnLoadItem = OnLoadItem,
            NumItems = (int)Math.Ceiling(playerKadais.Count / 2.0)
        };

        WidgetCommonScrollView.Create(panel.GetComponent<WidgetCommonScrollViewHelper>(), option);
    }

    private void OnLoadItem(GameObject go, int itemNumber)
    {
        var i = go.GetComponent<WidgetKadaiStatus>();
        // Adds the component when the row object lacks it, so Init always has a target.
        if (i == null) i = go.AddComponent<WidgetKadaiStatus>();
        var opt = new WidgetKadaiStatus.Options
        {
            playerKadai1 = playerKadais[itemNumber]
        };

        // Each row takes its partner from the second half: with 5 kadais, rows 0, 1 and 2 show 0
        // and 3, 1 and 4, and 2 alone, because index 5 is out of range.
        int itemNumberWhole = itemNumber + (int)Math.Ceiling(playerKadais.Count / 2.0);
        if(playerKadais.Count > itemNumberWhole)
            opt.playerKadai2 = playerKadais[itemNumberWhole];
        
        i.Init(opt);
    }

    private void OnBackButtonPressed(object param)
    {
        // Setting isFinish makes UpdateScene return true, which leads to FinishScene changing to
        // this target.
        nextSceneName = SceneManager.instance.PeekLastScene();
        isFinish = true;
    }

    /// <summary>
    /// ロード終了時のコールバック
    /// </summary>
    /// <param name="command">コマンド</param>
    /// <param name="result">Http結果</param>
    public void RequestCompletedForChallengeStatusByMatch(HttpCommand command, FOX3api.BaseDto result)
    {
        // Other commands are ignored. For challenge_status the next scene comes from the report
        // held by ChallengeProxy, not from the result argument.
        if (command == HttpCommand.challenge_status)
        {
            isFinish = true;
            nextSceneName = ChallengeUtil.GetNextSceneName(ChallengeProxy.instance.challengeStatusOutDto.report);
        }
    }

    /// <summary>
    /// 画面が終了するか確認
    /// </summary>
    /// <returns>画面が終了するならtrueを返す</returns>
    protected override bool UpdateScene()
    {
        // 終了したら次へ
        return isFinish;
    }

    /// <summary>
    /// 次の画面へ移動
    /// </summary>
    protected override void FinishScene()
    {
        SceneManager.instance.ChangeScene(nextSceneName, true);
    }
}
