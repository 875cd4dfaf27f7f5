/*
 * Builds and runs an adventure-clear sequence: a clear animation chosen by clear type, then a
 * reward list popup. Create makes a holder under the given parent. Init then loads the matching
 * animation prefab beneath the holder, and a hidden reward-list prefab under the UI manager's top
 * camera. Play switches the menu collision mask on, runs the clear animation, then shows and fills
 * the reward list with a localized navigation message. The reward list's button switches the mask
 * off, destroys what Init created and then invokes the caller's completion callback.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;

public class AdventureCleardAnimationManager : MonoBehaviour
{
    private AdventureClearedAnimationTypes m_ClearType;
    private FOX3api.AdventureDifficulty m_Difficulty;
    private int m_LeagueId;
    private FOX3api.RewardsGroup m_Division;

    AdventureClearedAnimation m_AdventureClearedAnimation;
    RewardList m_RewardList; // 報酬一覧

    private System.Action m_OnCompleteCallback;

    public static AdventureCleardAnimationManager Create(GameObject parent,
        AdventureClearedAnimationTypes type,
        FOX3api.AdventureDifficulty difficulty,
        int leagueId,
        FOX3api.RewardsGroup division
        )
    {
        // The holder copies the parent's layer and gets an identity local transform, so the prefab
        // added beneath it sits at the parent's origin and scale.
        var go = new GameObject("AdventureClearedAnimation");
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        var manager = go.AddComponent<AdventureCleardAnimationManager>();

        manager.Init(type, difficulty, leagueId, division);

        return manager;
    }

    private void Init(AdventureClearedAnimationTypes type, FOX3api.AdventureDifficulty difficulty, int leagueId, FOX3api.RewardsGroup division)
    {
        m_ClearType = type;
        m_Difficulty = difficulty;
        m_LeagueId = leagueId;
        m_Division = division;

        // 一番下地面に、辿などのクリア時演出を配置する。
        var viewObject = BundleResource.Load<GameObject>(GetClearAnimationPrefabPath(type));
        var adventureInfoView = NGUITools.AddChild(this.gameObject, viewObject);
        // Create looks up the AdventureClearedAnimation component already on the prefab instance
        // rather than adding one.
        this.m_AdventureClearedAnimation = AdventureClearedAnimation.Create(adventureInfoView);

        // 報酬リストアニメーションを配置する
        var rewardListViewObject = BundleResource.Load<GameObject>("Init/AnimationData/Adventure/AdventureRewardAnime.prefab");
        // Parented to the top camera rather than this holder, so destroying the holder does not
        // remove it; OnRewardButtonPressed destroys it explicitly.
        var rewardListViewGameObject = NGUITools.AddChild(Torravan.SingletonMono<Torravan.UIManager>.instance.topCamera.gameObject, rewardListViewObject);
        this.m_RewardList = rewardListViewGameObject.AddComponent<RewardList>();
        this.m_RewardList.gameObject.SetActive(false);

        // Must run after m_AdventureClearedAnimation is assigned above, since the League and
        // Difficulty branches call into it.
        SetLeagueEmblem(type);
    }

    void SetLeagueEmblem(AdventureClearedAnimationTypes type)
    {
        switch (type)
        {
            case AdventureClearedAnimationTypes.Division:
                // 再生しないので処理しない
                break;
            case AdventureClearedAnimationTypes.League:
                // リーグのエンブレムを描画
                this.m_AdventureClearedAnimation.SetLeagueEmblem(m_LeagueId);
                break;
            case AdventureClearedAnimationTypes.Difficulty:
                // drop_adventure_list.txt からIDを引ける気がするけどしつこくハードコードしておく
                int[] leagueIds = new[]{ 16, 13, 19, 31, 53 };
                this.m_AdventureClearedAnimation.SetLeagueEmblems(leagueIds);
                break;
        }
    }

    private string GetClearAnimationPrefabPath(AdventureClearedAnimationTypes type)
    {
        switch (type)
        {
            case AdventureClearedAnimationTypes.Division:
                return "Init/AnimationData/Adventure/DivisionClear.prefab";
            case AdventureClearedAnimationTypes.League:
                return "Init/AnimationData/Adventure/LeagueClear.prefab";
            case AdventureClearedAnimationTypes.Difficulty:
                return "Init/AnimationData/Adventure/LeagueConquer.prefab";
        }

        // Any other type gets no path, so BundleResource.Load receives null.
        return null;
    }

    /// <summary>
    /// Division keys depend on type, difficulty and division; League and Difficulty keys ignore the
    /// division. For example, Division, HARD and DIVISION2 give
    /// "LeagueMatch.DivisionClearReward.Hard.Division2". Any unlisted combination breaks out of the
    /// switches to the assert and yields null.
    /// </summary>
    string GetNaviMessageKey(AdventureClearedAnimationTypes type, FOX3api.AdventureDifficulty difficulty, FOX3api.RewardsGroup division)
    {
        switch (type)
        {
            case AdventureClearedAnimationTypes.Division:
                switch (difficulty)
                {
                    case FOX3api.AdventureDifficulty.NORMAL:
                        switch (division)
                        {
                            case FOX3api.RewardsGroup.DIVISION1:
                                return "LeagueMatch.DivisionClearReward.Normal.Division1";
                            case FOX3api.RewardsGroup.DIVISION2:
                                return "LeagueMatch.DivisionClearReward.Normal.Division2";
                            case FOX3api.RewardsGroup.DIVISION3:
                                return "LeagueMatch.DivisionClearReward.Normal.Division3";
                        }
                        break;
                    case FOX3api.AdventureDifficulty.HARD:
                        switch (division)
                        {
                            case FOX3api.RewardsGroup.DIVISION1:
                                return "LeagueMatch.DivisionClearReward.Hard.Division1";
                            case FOX3api.RewardsGroup.DIVISION2:
                                return "LeagueMatch.DivisionClearReward.Hard.Division2";
                            case FOX3api.RewardsGroup.DIVISION3:
                                return "LeagueMatch.DivisionClearReward.Hard.Division3";
                        }
                        break;
                }
                break;
            case AdventureClearedAnimationTypes.League:
                switch (difficulty)
                {
                    case FOX3api.AdventureDifficulty.NORMAL:
                        return "LeagueMatch.LeagueClearReward.Normal";
                    case FOX3api.AdventureDifficulty.HARD:
                        return "LeagueMatch.LeagueClearReward.Hard";
                }
                break;
            case AdventureClearedAnimationTypes.Difficulty:
                switch (difficulty)
                {
                    case FOX3api.AdventureDifficulty.NORMAL:
                        return "LeagueMatch.AllcompleteClearReward.Normal";
                    case FOX3api.AdventureDifficulty.HARD:
                        return "LeagueMatch.AllcompleteClearReward.Hard";
                }
                break;
        }

        DebugUtils.Assert(false, string.Format("Unknown: type={0}, difficulty={1}, division={2}", type, difficulty, division));
        return null;
    }

    string GetNaviMessage(AdventureClearedAnimationTypes type, FOX3api.AdventureDifficulty difficulty, FOX3api.RewardsGroup division)
    {
        string key = GetNaviMessageKey(type, difficulty, division);
        return Torravan.SingletonMono<LocalizationProxy>.instance.GetKey(key);
    }

    /// <summary>
    /// クリアポップアップを再生する.
    /// クリア演出の再生が終わった後のコールバックに onCompleteCallback を登録し呼ぶ
    /// </summary>
    /// <param name="items">報酬アイテムリスト</param>
    /// <param name="configPlayerIds">報酬選手リスト</param>
    /// <param name="onCompleteCallback">演出終了時のコールバック</param>
    public void Play(List<int> items, List<FOX3api.PlayerReturnType> configPlayerIds, System.Action onCompleteCallback)
    {
        // Switched on for the whole sequence and switched off only in OnRewardButtonPressed.
        Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.On();
        // 演出再生
        this.m_OnCompleteCallback = onCompleteCallback;
        // Reward list setup is deferred to this callback, which AdventureClearedAnimation invokes
        // after both its open and close steps.
        this.m_AdventureClearedAnimation.Play(this.m_ClearType, this.m_Difficulty, this.m_LeagueId, this.m_Division, () =>
        {
            m_RewardList.gameObject.SetActive(true);
            m_RewardList.Init(GetNaviMessage(this.m_ClearType, this.m_Difficulty, this.m_Division), items, configPlayerIds);
            // The reward list's button is wired only after the list is shown and filled, so
            // teardown cannot start earlier.
            SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(m_RewardList.ButtonObject, OnRewardButtonPressed);
        });
    }

    private void OnRewardButtonPressed(object param)
    {
        Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.Off();
        if (m_RewardList != null)
        {
            Destroy(m_RewardList.gameObject);
            m_RewardList = null;
        }
        if (m_AdventureClearedAnimation != null)
        {
            // Only the component is destroyed here; its GameObject is a child of this holder and
            // goes with the holder below.
            Destroy(m_AdventureClearedAnimation);
            m_AdventureClearedAnimation = null;
        }
        Destroy(this.gameObject);
        
        // Unity defers Destroy to the end of the frame, so this callback still runs from a live
        // component.
        if (this.m_OnCompleteCallback != null)
        {
            this.m_OnCompleteCallback();
        }
    }
}
