/*
 * Scene listing how often each ability (kadai) fired in the last match, per player. InitScene
 * builds the background, header, title bar and footer, then InitKadais turns the match report into
 * a flat list of KadaiInvokeData. Starting players come first in deck order, then substitutes
 * sorted by position1, and within each player the rows run from highest to lowest fire percentage.
 * A non-empty list drives a scroll view that builds rows on demand in OnLoadItem; an empty one
 * shows the "None" node instead. The back button sets the next scene to the previous one and
 * raises isFinish, which UpdateScene returns.
 */
using System;
using System.Collections.Generic;
using FOX3api;
using Menu;
using UnityEngine;
using Torravan;

public class SceneMatchResultAbility : SceneTop<SceneMatchResultAbility>
{
    /// <summary>
    /// The outer key is the player inventory id and the inner key is the kadai inventory id, each
    /// mapping to fire and potential counts. The dictionary comes straight from the DTO's match
    /// report.
    /// </summary>
    private Dictionary<int, Dictionary<int, Count>> m_FiredKadaisByPlayerInvId;
    /// <summary>
    /// This holds the rows in display order, appended one player at a time. The scroll view indexes
    /// it by item number.
    /// </summary>
    private List<KadaiInvokeData> m_InvokeKadais = new List<KadaiInvokeData>();

    struct KadaiInvokeData 
    {
        public Player Player;
        public KadaiProxy.PlayerKadai Kadai;
        public int Fire;
        public int Potential;
        /// <summary>
        /// This is fire / potential * 100, rounded to the nearest integer.
        /// </summary>
        public int Percentage;
    }


    protected override void InitScene()
    {
        GameObject nowSceneUI = SingletonMono<SceneManager>.instance.GetNowSceneUI();

        SingletonMono<MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);
        Header.MenuHeader.ShowInGameObject(nowSceneUI, false);

        WidgetCommonTitleBar.Create(nowSceneUI, "Icons_Kadai", SingletonMono<LocalizationProxy>.instance.GetKey("MatchResult.AbilityList.Title"));
        WidgetCommonFooter.Options options = new WidgetCommonFooter.Options
        {
            backButtonPressed = this.OnBackButtonPressed
        };
        WidgetCommonFooter.Create(nowSceneUI, options);

        EndComMatchOutDto dto = SingletonMono<MatchProxy>.instance.GetEndComMatchOutDto();

        // The helper is fetched before InitKadais. Its object and the None node are both toggled
        // below, whether or not the list is empty.
        WidgetCommonScrollViewHelper scrollViewHelper
            = nowSceneUI.transform.FindChild("Abilities/List/Panel").GetComponent<WidgetCommonScrollViewHelper>();
        this.InitKadais(dto);

        bool hasAbility = 0 < m_InvokeKadais.Count;
        if (hasAbility)
        {
            this.InitScrollView(scrollViewHelper);
        }

        Transform noneTransform = nowSceneUI.transform.FindChild("Abilities/List/None");
        scrollViewHelper.gameObject.SetActive(hasAbility);
        noneTransform.gameObject.SetActive(!hasAbility);
    }

    private Dictionary<int, KadaiProxy.PlayerKadai> GetMasteredPlayerKadaisDictFromPlayer(Player player)
    {
        return SingletonMono<KadaiProxy>.instance.GetMasteredPlayerKadaisDictFromPlayer(player);
    }

    private void InitmFiredKadaisByPlayerInvId(EndComMatchOutDto dto)
    {
        this.m_FiredKadaisByPlayerInvId = dto.matchReport.firedKadaisByPlayerInvId;
    }

    /// <summary>
    /// Every fired kadai id must appear in the player's mastered dictionary, since the dictionary
    /// indexer throws KeyNotFoundException otherwise. Example: fire 3 and potential 4 give 3/4*100
    /// = 75. The sort uses b - a, so for 75 and 40 it returns 40 - 75 &lt; 0 and places 75 first.
    /// List.Sort is not stable, so rows with equal percentages may appear in any order.
    /// </summary>
    private List<KadaiInvokeData> CreateKadaiInvokeData(Player player)
    {
        Dictionary<int, KadaiProxy.PlayerKadai> playerKadaiInvIdDict = GetMasteredPlayerKadaisDictFromPlayer(player);

        List<KadaiInvokeData> invokeDataList = new List<KadaiInvokeData>();

        // The indexer would throw for a player without an entry. AddKadaiInvokeData checks
        // ContainsKey before calling this.
        foreach (KeyValuePair<int, Count> kadaiCount in this.m_FiredKadaisByPlayerInvId[player.inventoryId])
        {
            int kadaiInvId = kadaiCount.Key;
            int fireCount = kadaiCount.Value.fire;
            int potential = kadaiCount.Value.potential;

            invokeDataList.Add(new KadaiInvokeData
            {
                Player = player,
                Kadai = playerKadaiInvIdDict[kadaiInvId],
                Fire = fireCount,
                Potential = potential,
                Percentage = Mathf.RoundToInt((float)fireCount / (float)potential * 100),
            });
        }

        invokeDataList.Sort((a, b) => b.Percentage - a.Percentage);

        return invokeDataList;
    }

    /// <summary>
    /// A player with no entry in the report contributes no rows.
    /// </summary>
    private void AddKadaiInvokeData(int inventoryId)
    {
        Player player = SingletonMono<PlayerProxy>.instance.GetLocalPlayer(inventoryId);

        // 能力が１つでも発動していたら
        if (this.m_FiredKadaisByPlayerInvId.ContainsKey(inventoryId))
        {
            // 発動したけだいを作成
            List<KadaiInvokeData> invokeDataList = CreateKadaiInvokeData(player);

            // リストに追加
            this.m_InvokeKadais.AddRange(invokeDataList);
        }
    }

    private void InitKadais(EndComMatchOutDto dto)
    {
        InitmFiredKadaisByPlayerInvId(dto);
        Deck deck = SingletonMono<MatchProxy>.instance.GetChosenDeck();

        List<int> startingPlayerInventoryIds = SingletonMono<DeckProxy>.instance.GetStartingPlayerInventoryIds(deck);

        for (int i = 0, l = startingPlayerInventoryIds.Count; i < l; ++i)
        {
            AddKadaiInvokeData(startingPlayerInventoryIds[i]);
        }

        List<Player> subPlayers = SingletonMono<DeckProxy>.instance.GetSubstitutesPlayers(deck);

        // Substitutes are sorted ascending by position1 of their config player. Both configs are
        // looked up again on each comparison.
        subPlayers.Sort((a, b) =>
        {
            ConfigPlayer aPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(a.id);
            ConfigPlayer bPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(b.id);

            return aPlayer.position1 - bPlayer.position1;
        });

        for (int i = 0, l = subPlayers.Count; i < l; ++i)
        {
            AddKadaiInvokeData(subPlayers[i].inventoryId);
        }
    }

    private void InitScrollView(WidgetCommonScrollViewHelper scrollViewHelper)
    {
        var options = new WidgetCommonScrollView.Options();
        options.NumItems = this.m_InvokeKadais.Count;
        options.OnLoadItem = this.OnLoadItem;
        options.viewArea = 100000.0f;

        WidgetCommonScrollView.Create(scrollViewHelper, options);
    }

    private void OnLoadItem(GameObject parent, int itemNumber)
    {
        // The prefab is loaded for each row the scroll view asks for.
        GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneChallengeKadaiSelect/ChallengeKadaiSelectLine.prefab");
        GameObject instance = NGUITools.AddChild(parent, prefab);
        instance.AddComponent<InfiniteItemData>().index = itemNumber;

        KadaiInvokeData invokeData = m_InvokeKadais[itemNumber];

        // If the row has no child with this name, it stays as the prefab left it.
        Transform widgetTransform = instance.transform.FindChild("WidgetChallengeKadaiSelectPlateLong");
        if (widgetTransform != null)
        {
            var initParam = new WidgetKadaiPlayerChallengeSelectLong.InitParam();
            initParam.playerKadai = this.m_InvokeKadais[itemNumber].Kadai;
            initParam.index = itemNumber;
            initParam.description = null;
            initParam.abilityInvokeSuccessCount = invokeData.Fire;
            initParam.abilityInvokeInvokeCount = invokeData.Potential;
            initParam.abilityInvokePercentage = invokeData.Percentage;
            initParam.isButtonWidget = false;
            var kadaiLong = widgetTransform.GetComponent<WidgetKadaiPlayerChallengeSelectLong>();
            kadaiLong.Setup(initParam);
        }
    }

    private void OnBackButtonPressed(object param)
    {
        // The previous scene is only peeked here. The actual change happens in FinishScene.
        nextSceneName = SingletonMono<SceneManager>.instance.PeekLastScene();
        isFinish = true;
    }

    /// <summary>
    /// This stays false every frame until the back button is pressed.
    /// </summary>
    override protected bool UpdateScene()
    {
        return isFinish;
    }

    override protected void FinishScene()
    {
        SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName, true);
    }
}
