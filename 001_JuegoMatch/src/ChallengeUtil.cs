/*
 * Helpers for the challenge training flow: they map primary-parameter enum values to display
 * abbreviations and sprite keys, filter and count the player's active kadai against a challenge
 * story's rarity and unique setting, read a ChallengeStatusReport's turn schedule to pick the next
 * scene, and refresh the kadai data held in ChallengeProxy's selected list from PlayerProxy's
 * local player. All members are static and keep no state of their own. The kadai methods read and
 * write the KadaiProxy, ChallengeProxy and PlayerProxy singletons directly, so those singletons
 * must be live when they are called.
 */
using FOX3api;
using Torravan;
using GameHome;
using UnityEngine;
using System.Collections.Generic;
using System;
using SceneName = Torravan.SceneManager.SceneName;

/// <summary>
/// チャレンジで使用するステータスのユーティリティ
/// </summary>
public class ChallengeUtil
{
    /// <summary>
    /// 表示用PlayerPrimaryParameter列挙型キーとスプライト名変換
    /// </summary>
    /// <param name="parameter"></param>
    /// <returns></returns>
    public static string GetParameterName(FOX3api.ConfigPlayerPrimaryParameter parameter)
    {
        switch (parameter)
        {
            case ConfigPlayerPrimaryParameter.PASS:
                return "PAS";
            case ConfigPlayerPrimaryParameter.DRIBBLE:
                return "DRI";
            case ConfigPlayerPrimaryParameter.SHOOT:
                return "SHO";
            case ConfigPlayerPrimaryParameter.DEFENSE:
                return "DEF";
            case ConfigPlayerPrimaryParameter.PHYSICAL:
                return "PHY";
        }
        // Any other parameter value yields an empty string, so callers get no label rather than an
        // exception.
        return string.Empty;
    }
    /// <summary>
    /// 表示用spriteKeyとスプライト名変換
    /// </summary>
    /// <param name="parameter"></param>
    /// <returns></returns>
    public static string GetParameterSpriteName(FOX3api.ConfigPlayerPrimaryParameter parameter)
    {
        switch (parameter)
        {
            case ConfigPlayerPrimaryParameter.PASS:
                return "Common_PentagonPAS";
            case ConfigPlayerPrimaryParameter.DRIBBLE:
                return "Common_PentagonDRI";
            case ConfigPlayerPrimaryParameter.SHOOT:
                return "Common_PentagonSHO";
            case ConfigPlayerPrimaryParameter.DEFENSE:
                return "Common_PentagonDEF";
            case ConfigPlayerPrimaryParameter.PHYSICAL:
                return "Common_PentagonPHY";
        }
        // Unmatched values give an empty sprite name, in step with GetParameterName above.
        return string.Empty;
    }

    /// <summary>
    /// モチベーション以外のユニーク課題なら真
    /// </summary>
    /// <param name="playerKadai"></param>
    /// <returns></returns>
    public static bool IsUniqueKadai(KadaiProxy.PlayerKadai playerKadai)
    {
        // The unique check rests solely on isSkill; the kadai's config data is not consulted.
        if (playerKadai.isSkill == true)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 標準フィルター処理
    /// 引数にユニーク課題かどうかを追加
    /// レアリティとユニーク課題かどうかをチェック
    /// </summary>
    /// <param name="playerKadai"></param>
    /// <param name="rarityMin"></param>
    /// <param name="rarityMax"></param>
    /// <returns></returns>
    public static bool CheckDefaultFiltering(KadaiProxy.PlayerKadai playerKadai, int rarityMin, int rarityMax, bool isUnique = false)
    {
        int rarity = playerKadai.configKadaiItem.rarity;
        // A kadai passes only when its rarity equals rarityMax exactly and its unique status
        // matches isUnique; e.g. rarityMax 4 with isUnique false accepts a rarity-4 non-skill
        // kadai but rejects a rarity-4 skill kadai and any rarity-3 kadai.
        if (rarity == rarityMax)
        {
            if (ChallengeUtil.IsUniqueKadai(playerKadai) == true)
            {
                if (isUnique == true)
                {
                    return true;
                }
            }
            else
            {
                if (isUnique == false)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// そのチャレンジストーリーにひっかかる未達成課題数を調べる
    /// </summary>
    /// <param name="story"></param>
    /// <returns></returns>
    public static int CalcNoAchivedKadaiNum(ConfigChallengeStory story)
    {
        int num = 0;
        // The active kadai list is read from the KadaiProxy singleton on every call, so the count
        // reflects its current state.
        List<KadaiProxy.PlayerKadai> list = SingletonMono<KadaiProxy>.instance.GetPlayerActiveKadais();
        // 有効なし芽課題数を数える
        for (var i = 0; i < list.Count; i++)
        {
            // A UNIQUE story counts only skill kadai at its kadaiRarity; any other ability type
            // counts only non-skill kadai at that rarity.
            if (ChallengeUtil.CheckDefaultFiltering(list[i], 0, story.kadaiRarity, story.abilityType == ConfigAbilityType.UNIQUE) == true)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// 現在が試合ターンかどうかの判定
    /// </summary>
    /// <param name="repo"></param>
    /// <returns></returns>
    public static bool IsNowTurnMatch(ChallengeStatusReport repo)
    {
        // A missing report counts as not a match turn, while the last-turn checks below treat a
        // missing report as already at the end.
        if (repo == null)
        {
            return false;
        }
        if (IsMatchOfTurn(repo, repo.turnSchedule.currentTurn) == true)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 現在が既に最終ターンかどうかの判定
    /// </summary>
    /// <param name="repo"></param>
    /// <returns></returns>
    public static bool IsOverLastTurn(ChallengeStatusReport repo)
    {
        if (repo == null)
        {
            return true;
        }
        // Strictly greater: with totalTurns 10, currentTurn 10 is still a playable turn and only
        // 11 counts as past the end.
        if (repo.turnSchedule.currentTurn > repo.turnSchedule.totalTurns)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 次のターンが最終ターンかどうかの判定
    /// </summary>
    /// <param name="repo"></param>
    /// <returns></returns>
    public static bool IsNextLastTurn(ChallengeStatusReport repo)
    {
        if (repo == null)
        {
            return true;
        }
        // Uses >= so the turn equal to totalTurns already reports true; with totalTurns 10,
        // currentTurn 10 gives true and 9 gives false.
        if (repo.turnSchedule.currentTurn >= repo.turnSchedule.totalTurns)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// 次のシーン遷移情報の取得
    /// </summary>
    /// <param name="repo"></param>
    /// <returns></returns>
    public static SceneName GetNextSceneName(ChallengeStatusReport repo)
    {
        // A null report also leads to the finish scene, because IsNextLastTurn returns true for
        // null; with totalTurns 10 and currentTurn 9 the flow goes back to training select.
        if (IsNextLastTurn(repo))
        {
            return SceneName.ChallengeTrainingFinish;
        }
        return SceneName.ChallengeTrainingSelect;
    }

    /// <summary>
    /// トレーニング内容の判定
    /// </summary>
    /// <returns></returns>
    public static bool IsTrainingTypeRest(FOX3api.TrainingType trainingType)
    {
        if (trainingType == TrainingType.REST)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// コンマ区切りの文字列からリストの取得、変換
    /// </summary>
    /// <param name="csv"></param>
    /// <returns></returns>
    public static List<int> CsvToInt(string csv)
    {
        // Null or empty input returns null rather than an empty list, so callers must null-check
        // the result.
        if (string.IsNullOrEmpty(csv) == true)
        {
            return null;
        }
        // RemoveEmptyEntries drops the blanks left by doubled or trailing commas, so "1,,2," gives
        // [1, 2].
        string[] array = csv.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        List<int> list = new List<int>();
        for (int i = 0; i < array.Length; i++)
        {
            // int.Parse throws FormatException on a non-numeric entry and OverflowException
            // outside the Int32 range; neither is caught here.
            list.Add(int.Parse(array[i]));
        }
        return list;
    }

    /// <summary>
    /// リストに指定値が含まれているか
    /// </summary>
    /// <param name="repo"></param>
    /// <param name="turnNo"></param>
    /// <returns></returns>
    public static bool IsMatchOfTurn(ChallengeStatusReport repo, int turnNo)
    {
        // repo must be non-null here; IsNowTurnMatch checks that before calling. A null
        // matchPositions means no turn is a match turn.
        if (repo.turnSchedule.matchPositions != null)
        {
            for (var i = 0; i < repo.turnSchedule.matchPositions.Count; i++)
            {
                if (repo.turnSchedule.matchPositions[i] == turnNo)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// PlayerKadaiのKadaiデータの更新
    /// </summary>
    /// <param name="playerKadai"></param>
    /// <returns></returns>
    public static KadaiProxy.PlayerKadai UpdatePlayerKadaiKadaiData(KadaiProxy.PlayerKadai playerKadai)
    {
        // Entries without a player are returned untouched.
        if (playerKadai.player != null)
        {
            // The held player is replaced by the current local copy from PlayerProxy, looked up by
            // inventoryId, so the checks below read fresh training and skill data.
            playerKadai.player = Torravan.SingletonMono<PlayerProxy>.instance.GetLocalPlayer(playerKadai.player.inventoryId);
            // ラベル未設定は無効課題として、トレーニングを表示、変更を可能にする
            if (playerKadai.slotId == -1)
            {
                // When the player no longer has a kadai in training, the training is treated as
                // finished: xp is set to the rarity's activation threshold and the kadai is marked
                // achieved.
                if (playerKadai.player.inTrainingKadai == null)
                {
                    // トレーニング上がり
                    playerKadai.kadai.xp = playerKadai.configKadaiItemRarity.xpToActivate;
                    playerKadai.kadai.achieved = true;
                }
                else
                {
                    // Otherwise the player's in-training kadai replaces the stored one.
                    playerKadai.kadai = playerKadai.player.inTrainingKadai;
                }
            }
            else if (playerKadai.isSkill)
            {
                // Skill kadai are matched by id against the values in the player's kadaiSkills.
                // The first match wins, and with no match the old kadai data stays.
                foreach (var kadaiSkill in playerKadai.player.kadaiSkills)
                {
                    if (playerKadai.kadaiId == kadaiSkill.Value.id)
                    {
                        playerKadai.kadai = kadaiSkill.Value;
                        break;
                    }
                }
            }
        }
        return playerKadai;
    }

    /// <summary>
    /// 全てのチャレンジ課題の更新
    /// </summary>
    public static void AllUpdateSelectedChallengeLadaiList()
    {
        // The count is read once into i before the loop, and j is the index.
        for (int i = SingletonMono<ChallengeProxy>.instance.SelectedChallengeKadaiList.Count, j = 0; j < i; j++)
        {
            KadaiProxy.PlayerKadai playerKadai = SingletonMono<ChallengeProxy>.instance.SelectedChallengeKadaiList[j].playerKadai;
            playerKadai = ChallengeUtil.UpdatePlayerKadaiKadaiData(playerKadai);
            // Writing the returned value back to the entry keeps the list holding the refreshed
            // data.
            SingletonMono<ChallengeProxy>.instance.SelectedChallengeKadaiList[j].playerKadai = playerKadai;
        }
    }

    /// <summary>
    /// イージングアウトエクスポ
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static float EaseOutExpo(float start, float end, float value)
    {
        end -= start;
        // Exponential ease-out from start toward end as value runs from 0 to 1; e.g. with start 0
        // and end 100, value 0 gives 0, value 0.5 gives 96.875, and value 1 gives about 99.90, not
        // exactly 100.
        return end * (-Mathf.Pow(2, -10 * value) + 1) + start;
    }
}
