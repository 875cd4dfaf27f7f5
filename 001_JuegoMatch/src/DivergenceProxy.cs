/*
 * Keeps the client-side state of a staged match mode that is loaded over HTTP, and answers UI
 * queries about difficulties, leagues, stages, unlocks, rewards, event points and open times from
 * one stored response DTO. Three request methods send the status, reset and difficulty-select
 * commands, building their input from NowSelectedInfo and the deck chosen in MatchProxy, so the
 * event id and any difficulty and league must be set there before sending. OnHttpSuccess replaces
 * the stored DTO and copies its positive current difficulty, league and stage ids back into
 * NowSelectedInfo before calling the completion callback. Stage queries branch on whether the DTO
 * carries an entry-stage list: with it that list is read directly; without it the current stage
 * and the next tier are used. TimeDuration objects built from condition strings are checked
 * against the request layer's current time, read through the singleton instance.
 */
using UnityEngine;
using Torravan;
using FOX3api;
using DateTime = System.DateTime;
using System.Collections.Generic;

public class DivergenceProxy : BaseProxy<DivergenceProxy>
{
    public enum ListMode
    {
        Difficulty,
        Leagues,
    }

    // difficulty limit
    private const int DifficultyLimit = 6;
    // stage limit
    private const int StageLimit = 6;
    // time(残り時間算出は最大31日のため、それ以上前なら表示しない対応)
    private const int NODISP_DAYS = 31;

    public ListMode listMode;

    /// <summary>
    /// http request結果データ(挑戦ステータス)
    /// </summary>
    private GetDivergenceMatchOutDto nowGetDivergenceMatchOutDto;

    /// <summary>
    /// プロ用選択済み情報(予選選択済み)
    /// </summary>
    public SelectedInfo NowSelectedInfo = new SelectedInfo();

    // リーグ選択済み情報
    public DivergenceMatchLeagueConfig selectedMatchLeagueConfig;
    // ステージ選択済み情報
    public DivergenceMatchStageConfig selectedMatchStageConfig;

    /// <summary>
    /// Holds the ids the request methods send; 0 in any field means nothing chosen, and
    /// OnHttpSuccess only overwrites a field when the server returns a positive value.
    /// </summary>
    public class SelectedInfo
    {
        public SelectedInfo()
        {
            // Running Clear here lets a new instance and a reused one start from the same all-zero
            // state.
            Clear();
        }

        public int eventId { get; set; }
        public int difficultyId { get; set; }
        public int leagueId { get; set; }
        public int stageId { get; set; }

        public void Clear()
        {
            eventId = 0;
            difficultyId = 0;
            leagueId = 0;
            stageId = 0;
        }
    }

    /// <summary>
    /// 期間
    /// </summary>
    public class TimeDuration
    {
        // 開始日
        public DateTime startDate;
        // 終了日
        public DateTime endDate;
        // 現在期間中
        public bool nowInto;

        public TimeDuration()
        {
        }

        /// <summary>
        /// Start is inclusive and end exclusive: with start 10:00 and end 12:00, now 10:00 gives
        /// true and now 12:00 gives false. The result is also stored in nowInto, so each call
        /// refreshes that field.
        /// </summary>
        public bool CheckNow()
        {
            nowInto = false;
            // The nested class reads the time through the proxy's singleton instance, so the proxy
            // must exist before any TimeDuration is checked.
            var now = SingletonMono<DivergenceProxy>.instance.GetNowLocalDateTime();
            if (this.startDate <= now && this.endDate > now) {
                this.nowInto = true;
            }
            return nowInto;
        }

        /// <summary>
        /// Returns an empty string outside the period, so callers can show the text directly
        /// without a separate check.
        /// </summary>
        public string GetRemain()
        {
            if (!CheckNow()) {
                return string.Empty;
            }

            var now = SingletonMono<DivergenceProxy>.instance.GetNowLocalDateTime();
            // Measured from the current time, not from startDate, so the text counts down to the
            // end of the period.
            var remain = endDate-now;
            // Days is the whole-day part of the span, so 30 days 23 hours still passes this check
            // while 31 days does not.
            if (remain.Days >= NODISP_DAYS) {
                return string.Empty;
            }

            // Example: 3 hours 7 minutes left gives TotalHours 3.1, so hour is "3" and min is "07"
            // from the two-digit format; 2 days 5 hours left gives TotalHours 53 and the day text
            // "2".
            if ( remain.TotalHours < 24 ) {
                var hour = string.Format("{0}", remain.Hours);
                var min = string.Format("{0:00}", remain.Minutes);
                return SingletonMono<LocalizationProxy>.instance.GetKey("Divergence.List.Within24Hours", hour, min);
            } else {
                // Only the whole days are passed on; the hours beyond them are dropped from the
                // text.
                var day = string.Format("{0}", remain.Days);
                return SingletonMono<LocalizationProxy>.instance.GetKey("Divergence.List.Over24Hours", day);
            }
        }
    }

    private void Start()
    {
        // One request object is created for the proxy's lifetime; every Request method below sends
        // through it and its two callbacks route all replies to OnHttpSuccess or OnHttpFailed.
        HttpSendRequest.Options options = new HttpSendRequest.Options(1);
        httpSendRequest = HttpSendRequest.Create(
            getHttpGameObject(),
            new HttpSendRequest.SuccessCallback(OnHttpSuccess),
            new HttpSendRequest.FailedCallback(OnHttpFailed),
            options
        );

        // Replaces the instance made by the field initializer, so any selection written before
        // Start runs is discarded.
        NowSelectedInfo = new SelectedInfo();
    }

    protected override void DestroyProxy()
    {
    }

    protected override void ResetProxy()
    {
    }

    // HTTP成功時に呼び出されるコールバック.
    private void OnHttpSuccess(object param)
    {
        DebugUtils.Log("DivergenceProxy:OnHttpSuccess: paramType=" + param.GetType());

        // lastCommand tells which request this reply belongs to; only the three status-shaped
        // commands carry a GetDivergenceMatchOutDto.
        var cmd = httpSendRequest.lastCommand;
        if (cmd == HttpCommand.get_divergence_status ||
            cmd == HttpCommand.reset_divergence_status ||
            cmd == HttpCommand.select_divergence_difficulty
            ) {
            // get_divergence_status/reset_divergence_status/select_divergence_difficulty
            NowGetDivergenceMatchOutDto = param as FOX3api.GetDivergenceMatchOutDto;
            if (NowGetDivergenceMatchOutDto != null)
            {
                // A zero current value keeps the previous selection: if the reply says
                // currentDifficulty 0 while NowSelectedInfo.difficultyId is 3, it stays 3.
                if (NowGetDivergenceMatchOutDto.currentDifficulty > 0) {
                    SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.difficultyId = NowGetDivergenceMatchOutDto.currentDifficulty;
                }
                if (NowGetDivergenceMatchOutDto.currentLeague > 0) {
                    SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.leagueId = NowGetDivergenceMatchOutDto.currentLeague;
                }
                if (NowGetDivergenceMatchOutDto.currentStageId > 0) {
                    SingletonMono<DivergenceProxy>.instance.NowSelectedInfo.stageId = NowGetDivergenceMatchOutDto.currentStageId;
                }
            }
        }

        // Called for every successful command, including ones that do not update the DTO, and
        // completedCallback is not cleared in this method.
        if ((completedCallback != null))
        {
            completedCallback(httpSendRequest.lastCommand, param);
        }
    }

    // HTTP失敗時に呼び出されるコールバック.
    private void OnHttpFailed(object param)
    {
        DebugUtils.Log("DivergenceProxy:OnHttpFailed:" + param);

        // The direct cast assumes the failure payload is always an HttpResponseError; any other
        // type throws here.
        HttpResponseError responseError = (HttpResponseError)param;

        // コールバックが指定されていれば呼び出し、参照を破棄する.
        if (failedCallback != null)
        {
            // A caller-supplied handler replaces the default dialog, and clearing it makes it
            // apply to this one failure only.
            failedCallback(responseError);
            failedCallback = null;
            return;
        }

        // コールバックが指定されていない場合は固定の処理.
        switch (responseError.handling)
        {
            case HttpResponseError.Handling.IGNORE:
            case HttpResponseError.Handling.CUSTOM:
                DialogOk.InitParam initParam = DialogOk.InitParam.Create(
                    DialogBase.InitParam.defaultSize,
                    SingletonMono<LocalizationProxy>.instance.GetKey("Common.ErrorTitle"),
                    responseError.message,
                    new SimpleButtonBase.buttonCallBack(OnClickDialogButton),
                    null,
                    "Normal",
                    null
                );
                DialogOk.Create(gameObject, initParam);
                break;
        }
    }

    public void OnClickDialogButton(object param)
    {
        DebugUtils.Log("DivergenceProxy:OnClickDialogButton:" + param);
        // Closing the current dialog first, then DialogCloseCallback switches scenes once the
        // close has finished.
        DialogBase.currentDialog.Close(this.DialogCloseCallback);
    }

    public void DialogCloseCallback(object param)
    {
        // Forces the communication mark back on display before leaving, then returns to the title
        // scene; so a failure with no handler ends the current flow.
        CommMarkPanel.instance.SetDispForceOff(false);
        SceneManager.instance.ChangeScene(SceneManager.SceneName.Title, true);
    }

    /// <summary>
    /// API呼び出し用メソッド
    /// </summary>
    public FOX3api.GetDivergenceMatchOutDto NowGetDivergenceMatchOutDto
    {
        set
        {
            nowGetDivergenceMatchOutDto = value;
        }
        get
        {
            return nowGetDivergenceMatchOutDto;
        }
    }

    /// <summary>
    /// get_divergence_status のリクエストを送る
    /// </summary>
    public void RequestGetDivergenceStatus()
    {
        // eventId comes from NowSelectedInfo, so it must be set before this call; deckId is read
        // from MatchProxy at send time.
        FOX3api.GetDivergenceStatusInDto inDto = new FOX3api.GetDivergenceStatusInDto();
        inDto.eventId = NowSelectedInfo.eventId;
        inDto.deckId = SingletonMono<MatchProxy>.instance.ChosenDeckId;

        // No per-request callback is passed; the reply arrives through OnHttpSuccess or
        // OnHttpFailed registered in Start.
        httpSendRequest.Send<FOX3api.GetDivergenceMatchOutDto>(HttpCommand.get_divergence_status, inDto, null);
    }
    public void RequestGetDivergenceStatus(RequestCompleted completedFunc, HttpSendRequest.FailedCallback failedFunc)
    {
        // The handlers are stored before sending so they are already in place when the reply
        // arrives; they are held on the proxy, not per request.
        SetFailedCallback(failedFunc);
        SetCompleteCallback(completedFunc);
        RequestGetDivergenceStatus();
    }

    /// <summary>
    /// reset_divergence_status のリクエストを送る
    /// </summary>
    public void RequestResetDivergenceStatus()
    {
        // Takes the same inputs as the status request; the reply has the same DTO shape and is
        // handled by the same branch in OnHttpSuccess.
        FOX3api.ResetDivergenceStatusInDto inDto = new FOX3api.ResetDivergenceStatusInDto();
        inDto.eventId = NowSelectedInfo.eventId;
        inDto.deckId = SingletonMono<MatchProxy>.instance.ChosenDeckId;

        httpSendRequest.Send<FOX3api.GetDivergenceMatchOutDto>(HttpCommand.reset_divergence_status, inDto, null);
    }
    public void RequestResetDivergenceStatus(RequestCompleted completedFunc, HttpSendRequest.FailedCallback failedFunc)
    {
        // Same pattern as the status overload: handlers first, then the send.
        SetFailedCallback(failedFunc);
        SetCompleteCallback(completedFunc);
        RequestResetDivergenceStatus();
    }

    /// <summary>
    /// select_divergence_difficulty のリクエストを送る
    /// </summary>
    public void RequestSelectDivergenceDifficulty()
    {
        // Sends the difficulty and league from NowSelectedInfo; stageId is not part of this
        // request.
        FOX3api.SelectDivergenceDifficultyInDto inDto = new FOX3api.SelectDivergenceDifficultyInDto();
        inDto.eventId = NowSelectedInfo.eventId;
        inDto.difficultyLevel = NowSelectedInfo.difficultyId;
        inDto.leagueId = NowSelectedInfo.leagueId;
        inDto.deckId = SingletonMono<MatchProxy>.instance.ChosenDeckId;

        httpSendRequest.Send<FOX3api.GetDivergenceMatchOutDto>(HttpCommand.select_divergence_difficulty, inDto, null);
    }
    public void RequestSelectDivergenceDifficulty(RequestCompleted completedFunc, HttpSendRequest.FailedCallback failedFunc)
    {
        // Same pattern as the status overload: handlers first, then the send.
        SetFailedCallback(failedFunc);
        SetCompleteCallback(completedFunc);
        RequestSelectDivergenceDifficulty();
    }

    /// <summary>
    /// difficulty の数を取得する
    /// </summary>
    public int GetDifficlutyNum()
    {
        // Counts the non-null difficultyLevel slots, from 0 to 6; gaps are skipped, so levels 1
        // and 3 alone give 2.
        if (NowGetDivergenceMatchOutDto == null)
        {
            return 0;
        }

        int num = 0;
        if (NowGetDivergenceMatchOutDto.difficultyLevel1 != null)
        {
            num++;
        }
        if (NowGetDivergenceMatchOutDto.difficultyLevel2 != null)
        {
            num++;
        }
        if (NowGetDivergenceMatchOutDto.difficultyLevel3 != null)
        {
            num++;
        }
        if (NowGetDivergenceMatchOutDto.difficultyLevel4 != null)
        {
            num++;
        }
        if (NowGetDivergenceMatchOutDto.difficultyLevel5 != null)
        {
            num++;
        }
        if (NowGetDivergenceMatchOutDto.difficultyLevel6 != null)
        {
            num++;
        }
        return num;
    }

    /// <summary>
    /// leaguer数を取得する
    /// </summary>
    public int GetLeagueNum(int difficultyId)
    {
        // Looks the difficulty up by id, not by position, then counts the entries in its league
        // map; a missing difficulty or map gives 0.
        var diff = GetDifficlutyConfigById(difficultyId);
        if (diff == null)
        {
            return 0;
        }

        if (diff.leaguesMap == null)
        {
            return 0;
        }
        return diff.leaguesMap.Count;
    }

    /// <summary>
    /// difficluty data structのリストから該当Difficlutyを探す
    /// </summary>
    public DivergenceMatchDifficultyConfig GetDifficlutyConfigById(int id)
    {
        // Walks positions among non-null slots and compares each slot's difficulty.id; the first
        // match wins and an unknown id gives null.
        for (int index = 0; index < DifficultyLimit; index++)
        {
            var config = GetDifficlutyConfigByIndex(index);
            if (config == null)
            {
                continue;
            }

            if (config.difficulty.id == id)
            {
                return config;
            }
        }
        return null;
    }

    /// <summary>
    /// difficluty data structのリストからindexで該当Difficlutyを取得する
    /// </summary>
    public DivergenceMatchDifficultyConfig GetDifficlutyConfigByIndex(int index)
    {
        if (NowGetDivergenceMatchOutDto == null)
        {
            return null;
        }

        // workIndex counts only the filled slots, so index is a position among them: with level1
        // null and levels 2 and 3 set, index 0 returns level2 and index 1 returns level3.
        int workIndex = 0;
        if (NowGetDivergenceMatchOutDto.difficultyLevel1 != null)
        {
            if (index == workIndex)
            {
                return NowGetDivergenceMatchOutDto.difficultyLevel1;
            }
            workIndex++;
        }
        if (NowGetDivergenceMatchOutDto.difficultyLevel2 != null)
        {
            if (index == workIndex)
            {
                return NowGetDivergenceMatchOutDto.difficultyLevel2;
            }
            workIndex++;
        }
        if (NowGetDivergenceMatchOutDto.difficultyLevel3 != null)
        {
            if (index == workIndex)
            {
                return NowGetDivergenceMatchOutDto.difficultyLevel3;
            }
            workIndex++;
        }
        if (NowGetDivergenceMatchOutDto.difficultyLevel4 != null)
        {
            if (index == workIndex)
            {
                return NowGetDivergenceMatchOutDto.difficultyLevel4;
            }
            workIndex++;
        }
        if (NowGetDivergenceMatchOutDto.difficultyLevel5 != null)
        {
            if (index == workIndex)
            {
                return NowGetDivergenceMatchOutDto.difficultyLevel5;
            }
            workIndex++;
        }
        if (NowGetDivergenceMatchOutDto.difficultyLevel6 != null)
        {
            if (index == workIndex)
            {
                return NowGetDivergenceMatchOutDto.difficultyLevel6;
            }
            workIndex++;
        }
        // Reached when index is negative or not below the number of filled slots.
        return null;
    }

    /// <summary>
    /// 選択可能なdifficulty範囲かどうか
    /// </summary>
    public bool IsUnlockedDifficulty(int id)
    {
        // Membership test on the server's unlocked-difficulty id list; no DTO or no list counts as
        // locked.
        if (NowGetDivergenceMatchOutDto == null)
        {
            return false;
        }
        if (NowGetDivergenceMatchOutDto.unlockedDifficulties == null)
        {
            return false;
        }

        int count = NowGetDivergenceMatchOutDto.unlockedDifficulties.Count;
        for (int i = 0; i < count; ++i)
        {
            if (NowGetDivergenceMatchOutDto.unlockedDifficulties[i] == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 選択可能なリーグ範囲かどうか
    /// </summary>
    public bool IsUnlockedLeague(int id)
    {
        // Same test as IsUnlockedDifficulty, against the unlocked-league id list.
        if (NowGetDivergenceMatchOutDto == null)
        {
            return false;
        }
        if (NowGetDivergenceMatchOutDto.unlockedLeagues == null)
        {
            return false;
        }
        int count = NowGetDivergenceMatchOutDto.unlockedLeagues.Count;
        for (int i = 0; i < count; ++i)
        {
            if (NowGetDivergenceMatchOutDto.unlockedLeagues[i] == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 選択中の難易度、リーグからリーグを返す
    /// </summary>
    public DivergenceMatchLeagueConfig GetDivergenceMatchLeagueConfig()
    {
        // Uses the ids in NowSelectedInfo; with either id still 0 the result is null unless the
        // data holds that id.
        return GetDivergenceMatchLeagueConfig(NowSelectedInfo.difficultyId, NowSelectedInfo.leagueId);
    }

    /// <summary>
    /// 難易度内リーグのリストから先頭の(一つしか含まない)リーグを返す
    /// </summary>
    public DivergenceMatchLeagueConfig GetOneDivergenceMatchLeagueConfig(DivergenceMatchDifficultyConfig difficultyConfig)
    {
        if (difficultyConfig == null)
        {
            return null;
        }
        if (difficultyConfig.leaguesMap == null)
        {
            return null;
        }
        // Returns on the first pass, so the result is whichever entry the map's enumeration yields
        // first; an empty map falls through to null.
        foreach( var league in difficultyConfig.leaguesMap )
        {
            // 先頭
            return league.Value;
        }
        return null;
    }

    /// <summary>
    /// 難易度内リーグのリストから指定のリーグを返す
    /// </summary>
    public DivergenceMatchLeagueConfig GetDivergenceMatchLeagueConfig(DivergenceMatchDifficultyConfig difficultyConfig, int leagueId)
    {
        if (difficultyConfig == null)
        {
            return null;
        }
        if (difficultyConfig.leaguesMap == null)
        {
            return null;
        }
        // Checked before indexing so an unknown league id gives null instead of a missing-key
        // error.
        if (!difficultyConfig.leaguesMap.ContainsKey(leagueId))
        {
            return null;
        }

        return difficultyConfig.leaguesMap[leagueId];
    }

    /// <summary>
    /// 指定難易度、リーグのリストから指定のリーグを返す
    /// </summary>
    public DivergenceMatchLeagueConfig GetDivergenceMatchLeagueConfig(int difficultyId, int leagueId)
    {
        if (NowGetDivergenceMatchOutDto == null)
        {
            return null;
        }

        // A difficulty id that is not found gives null here, which the overload above turns into a
        // null result.
        var diff = GetDifficlutyConfigById(difficultyId);
        return GetDivergenceMatchLeagueConfig(diff, leagueId);
    }

    /// <summary>
    /// 指定Stageが選択可能かどうかを調べる
    /// </summary>
    public bool IsUnlockedEntryStage(int stageId)
    {
        if (NowGetDivergenceMatchOutDto == null)
        {
            return false;
        }

        // When the entry list is present it alone decides: an id missing from it returns false
        // without looking at nextTierUnlock.
        if (NowGetDivergenceMatchOutDto.unlockedEntryStages != null)
        {
            // エントリースタート可能なドメインIndex
            // 挑戦中は nextTierだけに含まれる
            int count = NowGetDivergenceMatchOutDto.unlockedEntryStages.Count;
            for (int i = 0; i < count; ++i)
            {
                if (NowGetDivergenceMatchOutDto.unlockedEntryStages[i] == stageId)
                {
                    return true;
                }
            }
        }
        else
        {
            // Without the entry list the next-tier map decides, so a stage id is unlocked only if
            // the map has it with a true value.
            return IsNextTierUnlock(stageId);
        }
        return false;
    }

    /// <summary>
    ///　指定のに挑戦ができるかどうか取得する
    /// </summary>
    public bool IsNextTierUnlock(int stageId)
    {
        if (NowGetDivergenceMatchOutDto == null)
        {
            return false;
        }

        if (NowGetDivergenceMatchOutDto.nextTierUnlock != null)
        {
            // A stage absent from the map counts as locked, the same as a stored false.
            if (NowGetDivergenceMatchOutDto.nextTierUnlock.ContainsKey(stageId))
            {
                return NowGetDivergenceMatchOutDto.nextTierUnlock[stageId];
            }
        }
        return false;
    }

    /// <summary>
    /// 現在ステージのステージデータを取得する
    /// </summary>
    public DivergenceMatchStageConfig GetMatchStageConfigCurrentStage()
    {
        // Looks up the DTO's currentStageId in the current tier map; the result is null when that
        // id is not a key there.
        return GetMatchStageConfigFromCurrentTierByStageId(NowGetDivergenceMatchOutDto.currentStageId);
    }

    /// <summary>
    /// 現在挑戦中のTier(挑戦中ステージの次以降)から指定のステージデータを取得する
    /// </summary>
    public DivergenceMatchStageConfig GetMatchStageConfigFromCurrentTierByStageId(int stageId)
    {
        if (NowGetDivergenceMatchOutDto == null)
        {
            return null;
        }

        if (NowGetDivergenceMatchOutDto.currentTier == null)
        {
            return null;
        }

        // Keyed by stage id, so the map's order does not matter for this lookup.
        if (NowGetDivergenceMatchOutDto.currentTier.ContainsKey(stageId))
        {
            return NowGetDivergenceMatchOutDto.currentTier[stageId];
        }

        return null;
    }

    /// <summary>
    /// 入場開始 > 次ステージのTierから指定のステージデータを取得する
    /// </summary>
    public DivergenceMatchStageConfig GetMatchStageConfigFromNextTierByStageId(int stageId)
    {
        if (NowGetDivergenceMatchOutDto == null)
        {
            return null;
        }

        if (NowGetDivergenceMatchOutDto.nextTier == null)
        {
            return null;
        }

        // Same keyed lookup as the current-tier method, against nextTier.
        if (NowGetDivergenceMatchOutDto.nextTier.ContainsKey(stageId))
        {
            return NowGetDivergenceMatchOutDto.nextTier[stageId];
        }

        return null;
    }


    /// <summary>
    /// ステージ数を取得する
    /// </summary>
    public int GetDivergenceMatchStageNum()
    {
        if (NowGetDivergenceMatchOutDto == null)
        {
            return 0;
        }

        int retNum = 0;
        // With an entry list the count is its length; otherwise it is the number of next
        // candidates of the current stage.
        if (NowGetDivergenceMatchOutDto.entryStages != null)
        {
            // エントリースタート可能なドメイン
            retNum = NowGetDivergenceMatchOutDto.entryStages.Count;
        }
        else
        {
            // 挑戦中は次ステージが取得できるか
            var stageConf = GetMatchStageConfigCurrentStage();
            if (stageConf != null)
            {
                // Counts the positive nextStageId fields of the current stage, so a stage with
                // next ids 12, 13 and 0 gives 2.
                retNum = GetNextStageCount(stageConf);
            }
            else
            {
                retNum = 0;
            }
        }

        return retNum;
    }

    /// <summary>
    /// 指定Indexのステージデータを取得する
    /// </summary>
    public DivergenceMatchStageConfig GetDivergenceMatchStageConfig(int stageIndex)
    {
        if (NowGetDivergenceMatchOutDto == null)
        {
            return null;
        }
        // A negative index is rejected up front, since the list indexer would throw on it.
        if (stageIndex < 0)
        {
            return null;
        }

        if (NowGetDivergenceMatchOutDto.entryStages != null)
        {
            // エントリースタート可能なドメイン
            if (stageIndex >= NowGetDivergenceMatchOutDto.entryStages.Count)
            {
                return null;
            }

            return NowGetDivergenceMatchOutDto.entryStages[stageIndex];
        }
        else
        {
            // 挑戦中は次ステージから取得できるか
            return GetDivergenceMatchStageConfigMemberByIndex(stageIndex);
        }
    }
    /// <summary>
    /// Finds a stage by id in the same source GetDivergenceMatchStageConfig uses: the entry list
    /// when present, otherwise nextTier; the current tier is not searched.
    /// </summary>
    public DivergenceMatchStageConfig GetDivergenceMatchStageConfigById(int stageId)
    {
        if (NowGetDivergenceMatchOutDto == null)
        {
            return null;
        }

        if (NowGetDivergenceMatchOutDto.entryStages != null)
        {
            // エントリースタート可能なドメイン
            for (int index=0;index< NowGetDivergenceMatchOutDto.entryStages.Count; index++)
            {
                // Linear scan comparing each entry's stage.stageId; the first match is returned.
                if (NowGetDivergenceMatchOutDto.entryStages[index].stage.stageId == stageId)
                {
                    return NowGetDivergenceMatchOutDto.entryStages[index];
                }
            }
        }
        else
        {
            // 挑戦中は次ステージのTierから取得できるか
            if (NowGetDivergenceMatchOutDto.nextTier != null)
            {
                if (NowGetDivergenceMatchOutDto.nextTier.ContainsKey(stageId))
                {
                    return NowGetDivergenceMatchOutDto.nextTier[stageId];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 開催条件が条件表示すべきかどうか
    /// </summary>
    public bool IsDispCondiiton(ConfigDivergenceCondition condition)
    {
        // Any of the ten listed condition types gives false; every other type, including ones not
        // named here, gives true.
        switch ( condition.conditionType )
        {
            // 下記ステータス表示条件じゃない条件
            case ConfigDivergenceConditionType.MinimumLevel:
            case ConfigDivergenceConditionType.MinimumRarity:
            case ConfigDivergenceConditionType.MinimumRankPoint:
            case ConfigDivergenceConditionType.RequiredStory:
            case ConfigDivergenceConditionType.RequiredUnit:
            case ConfigDivergenceConditionType.RequiredAbility:
            case ConfigDivergenceConditionType.MissionClear:
            case ConfigDivergenceConditionType.OPEN_TIME:
            case ConfigDivergenceConditionType.OPEN_PERIOD:
            case ConfigDivergenceConditionType.OpenUtcDayOfWeek:
                return false;
        }

        return true;
    }

    /// <summary>
    /// ステージ表示すべき開催条件が全て満たしたいしているかどうか
    /// </summary>
    public bool IsAllDispConditions(List<ConfigDivergenceCondition> unlockConditions)
    {
        // A null list gives false, while an empty list passes the loop and gives true.
        if (unlockConditions == null)
        {
            return false;
        }
        for ( int index=0; index<unlockConditions.Count ; index++ )
        {
            // Stops at the first condition whose type is in the list in IsDispCondiiton.
            if (!IsDispCondiiton(unlockConditions[index]))
            {
                return false;
            }
        }
        return true;
    }
    public bool IsAllDispConditionsById(int stageId)
    {
        // The stage is found through GetDivergenceMatchStageConfigById, so in challenge mode only
        // next-tier stages can give true.
        var stageConfig = GetDivergenceMatchStageConfigById(stageId);
        if (stageConfig == null)
        {
            return false;
        }
        return IsAllDispConditions(stageConfig.unlockConditions);
    }

    /// <summary>
    /// 次ステージのTierから指定のステージデータを取得する
    /// </summary>
    private DivergenceMatchStageConfig GetDivergenceMatchStageConfigMemberByIndex(int index)
    {
        if (NowGetDivergenceMatchOutDto == null)
        {
            return null;
        }

        if (NowGetDivergenceMatchOutDto.nextTier == null)
        {
            return null;
        }

        int retIndex = 0;
        // Counts entries in the map's enumeration order, so the same index can name a different
        // stage if nextTier's order changes.
        foreach (var entry in NowGetDivergenceMatchOutDto.nextTier)
        {
            if (index == retIndex)
            {
                return entry.Value;
            }
            retIndex++;
        }
        return null;
    }

    /// <summary>
    /// stage設定から報酬アイコンを判別する
    /// </summary>
    public int SetupTicketOrPlayerIcon(ConfigDivergenceMatchStage stageConfig, GameObject ticketIconObj, GameObject playerIconObj)
    {
        int iconType = -1;

        // The first positive table id decides, checked in this order: first play, first win, win,
        // draw, lose, with the item id before the player id at each step. Example: both first-play
        // ids 0 and firstWinRewardItemTableId 5 shows the ticket icon and returns 0.
        if (stageConfig.firstPlayRewardItemTableId > 0)
        {
            ticketIconObj.SetActive(true);
            playerIconObj.SetActive(false);
            iconType = 0;
        }
        else
        if (stageConfig.firstPlayRewardPlayerTableId > 0)
        {
            ticketIconObj.SetActive(false);
            playerIconObj.SetActive(true);
            iconType = 1;
        }
        else
        if (stageConfig.firstWinRewardItemTableId > 0)
        {
            ticketIconObj.SetActive(true);
            playerIconObj.SetActive(false);
            iconType = 0;
        }
        else
        if (stageConfig.firstWinRewardPlayerTableId > 0)
        {
            ticketIconObj.SetActive(false);
            playerIconObj.SetActive(true);
            iconType = 1;
        }
        else
        if (stageConfig.winRewardItemTableId > 0)
        {
            ticketIconObj.SetActive(true);
            playerIconObj.SetActive(false);
            iconType = 0;
        }
        else
        if (stageConfig.winRewardPlayerTableId > 0)
        {
            ticketIconObj.SetActive(false);
            playerIconObj.SetActive(true);
            iconType = 1;
        }
        else
        if (stageConfig.drawRewardItemTableId > 0)
        {
            ticketIconObj.SetActive(true);
            playerIconObj.SetActive(false);
            iconType = 0;
        }
        else
        if (stageConfig.drawsRewardPlayerTableId > 0)
        {
            ticketIconObj.SetActive(false);
            playerIconObj.SetActive(true);
            iconType = 1;
        }
        else
        if (stageConfig.loseRewardItemTableId > 0)
        {
            ticketIconObj.SetActive(true);
            playerIconObj.SetActive(false);
            iconType = 0;
        }
        else
        if (stageConfig.loseRewardPlayerTableId > 0)
        {
            ticketIconObj.SetActive(false);
            playerIconObj.SetActive(true);
            iconType = 1;
        }
        else
        {
            ticketIconObj.SetActive(false);
            playerIconObj.SetActive(false);
            iconType = -1;
        }

        return iconType;
    }

    /// <summary>
    /// 挑戦場所ロードIconのスプライト名を返す
    /// </summary>
    public string GetRoadIconSpriteName(int index)
    {
        // Only 0, 1 and 2 have sprite names; any other index gives an empty string.
        switch( index ) {
            case 0:
                return "Divergence_RoadIcon01";
            case 1:
                return "Divergence_RoadIcon02";
            case 2:
                return "Divergence_RoadIcon03";
        }

        return string.Empty;
    }

    /// <summary>
    /// ステージの次候補数を取得する
    /// </summary>
    public int GetNextStageCount(DivergenceMatchStageConfig matchStageConfig)
    {
        if (matchStageConfig == null)
        {
            return 0;
        }

        int retNum = 0;
        var stage = matchStageConfig.stage;
        // Only positive ids count; the six fields are checked one by one, so a 0 between two set
        // ids does not stop the count.
        if (stage.nextStageId1 > 0)
        {
            retNum++;
        }
        if (stage.nextStageId2 > 0)
        {
            retNum++;
        }
        if (stage.nextStageId3 > 0)
        {
            retNum++;
        }
        if (stage.nextStageId4 > 0)
        {
            retNum++;
        }
        if (stage.nextStageId5 > 0)
        {
            retNum++;
        }
        if (stage.nextStageId6 > 0)
        {
            retNum++;
        }
        return retNum;
    }

    /// <summary>
    /// EventPointの値を取得
    /// </summary>
    public int GetEventPoint(int id)
    {
        // Each link of the chain is checked so a user with no event status or no entry for this id
        // gives 0.
        if (GameWork.instance.FoxUser.eventStatus != null &&
            GameWork.instance.FoxUser.eventStatus.eventPoints != null &&
            GameWork.instance.FoxUser.eventStatus.eventPoints.ContainsKey(id)
        )
        {
            // Returns the value held in the entry's left field.
            return GameWork.instance.FoxUser.eventStatus.eventPoints[id].left.value;
        }
        return 0;
    }
    public int GetNowEventPoint()
    {
        // Maps the selected event id to its point-event id; a non-positive result is treated as
        // none and gives 0 points.
        int id = SingletonMono<EventProxy>.instance.SearchDivergencePointsEventId(NowSelectedInfo.eventId);
        if (id <= 0)
        {
            return 0;
        }
        return GetEventPoint(id);
    }

    /// <summary>
    /// EventPoint Idを取得
    /// </summary>
    public int GetPointEventId()
    {
        // Returns the search result as is, including zero or negative values that GetNowEventPoint
        // filters out.
        return SingletonMono<EventProxy>.instance.SearchDivergencePointsEventId(NowSelectedInfo.eventId);
    }

    /// <summary>
    /// 挑戦中情報取得
    /// </summary>
    public FOX3api.DivergenceMatchStatus GetInProgressStatus(int eventId)
    {
        // Returns the user's stored in-progress status for this event, or null when the user has
        // none.
        if (GameWork.instance.FoxUser.eventStatus != null &&
            GameWork.instance.FoxUser.eventStatus.divergenceMatchStatus != null &&
            GameWork.instance.FoxUser.eventStatus.divergenceMatchStatus.ContainsKey(eventId)
        )
        {
            // 対象イベントの挑戦中情報が含まれている
            return GameWork.instance.FoxUser.eventStatus.divergenceMatchStatus[eventId];
        }

        return null;
    }

    /// <summary>
    /// ステージ番号取得
    /// </summary>
    public int GetStageNo()
    {
        if (NowGetDivergenceMatchOutDto == null)
        {
            return 0;
        }

        // Return codes: no DTO gives 0, NONE gives -1, ENDLESS gives -2, COUNT gives the server
        // count, and STAGE or any other type gives the current stage's number, or 0 when that
        // stage is not found.
        switch (NowGetDivergenceMatchOutDto.countType)
        {
            case FOX3api.DivergenceCountType.NONE:
                return -1;

            case FOX3api.DivergenceCountType.STAGE:
            default:
                // ステージ表示
                var ncs = GetMatchStageConfigCurrentStage();
                if (ncs != null)
                {
                    return ncs.number;
                }
                else
                {
                    return 0;
                }

            case FOX3api.DivergenceCountType.COUNT:
                return NowGetDivergenceMatchOutDto.count;

            case FOX3api.DivergenceCountType.ENDLESS:
                return -2;
        }
    }

    /// <summary>
    /// 履歴情報取得
    /// </summary>
    public DivergenceHistory GetHistory()
    {
        // Read from UserData on every call, so it reflects the value last stored there.
        return UserData.instance.divergenceHistory;
    }

    /// <summary>
    /// 履歴情報クリア
    /// </summary>
    public void ClearHistory()
    {
        UserData.instance.divergenceHistory = null;
        // ForceSave writes the cleared value right away instead of waiting for a later save.
        UserData.instance.ForceSave();
    }


    /// <summary>
    /// 指定のDifficultyの挑戦残り回数を取得する
    /// </summary>
    public int GetRemainCountFromDifficultyId(int difficluty)
    {
        // Two empty results are kept apart: 0 when no status has been loaded, -1 when status
        // exists but has no remaining count for this difficulty.
        if (NowGetDivergenceMatchOutDto == null)
        {
            return 0;
        }
        if (NowGetDivergenceMatchOutDto.remainingCountMap == null)
        {
            return -1;
        }
        if ( !NowGetDivergenceMatchOutDto.remainingCountMap.ContainsKey(difficluty) )
        {
            return -1;
        }

        return NowGetDivergenceMatchOutDto.remainingCountMap[difficluty];
    }

    public TimeDuration MakeTimeDurationFromOpenTime(ConfigDivergenceCondition condition, string srcText)
    {
        // Expects exactly two comma-separated times; RemoveEmptyEntries drops empty pieces, so
        // "10:00:00," yields one piece and returns null.
        string[] strings = srcText.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        if (strings == null || strings.Length != 2)
        {
            return null;
        }

        // 00:00:00,23:59:59 のフォーマット
        int hourS, minS, secS, hourE, minE, secE;

        // Each time must have exactly three numeric parts; any failed parse returns null rather
        // than a partial duration.
        string[] startS = strings[0].Split(new string[] { ":" }, System.StringSplitOptions.RemoveEmptyEntries);
        if (startS == null || startS.Length != 3)
        {
            return null;
        }
        if (!int.TryParse(startS[0], out hourS))
        {
            return null;
        }
        if (!int.TryParse(startS[1], out minS))
        {
            return null;
        }
        if (!int.TryParse(startS[2], out secS))
        {
            return null;
        }

        string[] endS = strings[1].Split(new string[] { ":" }, System.StringSplitOptions.RemoveEmptyEntries);
        if (endS == null || endS.Length != 3)
        {
            return null;
        }
        if (!int.TryParse(endS[0], out hourE))
        {
            return null;
        }
        if (!int.TryParse(endS[1], out minE))
        {
            return null;
        }
        if (!int.TryParse(endS[2], out secE))
        {
            return null;
        }

        TimeDuration durationTime = new TimeDuration();

        // 基準は取得場所IPのタイムゾーンとするため平地DateTimeを設定して、このUTC扱いとする
        var nt = this.GetNowLocalDateTime();
        // Both ends are placed on the current date, so the window is always the one starting
        // today.
        durationTime.startDate = new DateTime(nt.Year, nt.Month, nt.Day, hourS, minS, secS, 0);
        durationTime.startDate = DateTime.SpecifyKind(durationTime.startDate, System.DateTimeKind.Utc);
        // Only the hour parts are compared: "23:00:00,01:00:00" on day D gives start D 23:00 and
        // end D+1 01:00, because the added TimeSpan carries one day plus the end time.
        if ( hourS > hourE )
        {
            // 23:00:00,01:00:00 の場合は日を跨ぐ設定
            durationTime.endDate = new DateTime(nt.Year, nt.Month, nt.Day, 0, 0, 0, 0) + new System.TimeSpan(1,hourE, minE, secE);
        }
        else
        {
            // With an end hour not below the start hour, both ends stay on the same date, for
            // example "10:00:00,12:30:00" gives D 10:00 to D 12:30.
            durationTime.endDate = new DateTime(nt.Year, nt.Month, nt.Day, hourE, minE, secE, 0);
        }
        durationTime.endDate = DateTime.SpecifyKind(durationTime.endDate, System.DateTimeKind.Utc);

        // Fills nowInto before returning, so callers can read it without calling CheckNow again.
        durationTime.CheckNow();

        return durationTime;
    }

    private DateTime GetNowLocalDateTime()
    {
        // Uses the request layer's current time as the clock for every TimeDuration check.
        DateTime dt = HttpSendRequest.GetCurrentDateTime();
        // 基準は取得場所IPのタイムゾーンとするため、マスクして強制的にUTC扱いとする
        DateTime ret = DateTime.SpecifyKind(dt, System.DateTimeKind.Utc);
        return ret;
    }

    public TimeDuration MakeTimeDurationFromOpenPeriod(ConfigDivergenceCondition condition, string srcText)
    {
        // Expects two comma-separated date strings; anything other than exactly two pieces returns
        // null.
        string[] strings = srcText.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        if (strings == null || strings.Length != 2)
        {
            return null;
        }

        // "2016/12/02,2016/12/02" , のフォーマットであることに注意

        TimeDuration durationTime = new TimeDuration();
        // The out argument writes straight into the TimeDuration field; if either parse fails the
        // half-filled object is dropped and null is returned.
        if ( !DateTime.TryParse(strings[0], out durationTime.startDate) )
        {
            return null;
        }
        // The parsed value has no kind of its own, and ToUniversalTime treats such a value as
        // device local time when shifting it to UTC.
        durationTime.startDate = durationTime.startDate.ToUniversalTime();
        if ( !DateTime.TryParse(strings[1], out durationTime.endDate) )
        {
            return null;
        }
        durationTime.endDate = durationTime.endDate.ToUniversalTime();

        // Like the open-time path, nowInto is set before the duration is returned.
        durationTime.CheckNow();

        return durationTime;
    }


    /// <summary>
    /// 開催条件でTimeを指定しているのが存在する場合はTimeDurationを返す
    /// </summary>
    public TimeDuration GetTimeData(List<ConfigDivergenceCondition> conditions, Dictionary<ConfigDivergenceConditionType,string> utcTimeConditions )
    {
        if (conditions == null) {
            return null;
        }

        // The first OPEN_TIME or OPEN_PERIOD condition that has a string in the map decides the
        // result, even if parsing it gives null.
        for (int i = 0; i < conditions.Count; ++i)
        {
            if (conditions[i].conditionType == ConfigDivergenceConditionType.OPEN_TIME)
            {
                // A time condition with no matching string in the map is skipped and the scan goes
                // on to the next condition.
                if (utcTimeConditions != null && utcTimeConditions.ContainsKey(conditions[i].conditionType))
                {
                    var strOri = utcTimeConditions[conditions[i].conditionType];
                    return MakeTimeDurationFromOpenTime(conditions[i], strOri);
                }
            }
            else if (conditions[i].conditionType == ConfigDivergenceConditionType.OPEN_PERIOD)
            {
                if (utcTimeConditions != null && utcTimeConditions.ContainsKey(conditions[i].conditionType))
                {
                    var strOri = utcTimeConditions[conditions[i].conditionType];
                    return MakeTimeDurationFromOpenPeriod(conditions[i], strOri);
                }

            }
        }
        // Reached when no condition is a time type that has a matching string, including an empty
        // condition list.
        return null;
    }
}
