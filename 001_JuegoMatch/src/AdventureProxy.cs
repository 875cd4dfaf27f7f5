/*
 * Holds the client-side state of adventure league play and fetches it from the server. The
 * adventure-status, league-status and opponent requests share one HttpSendRequest. OnHttpSuccess
 * routes each response by the last command sent, stores it, derives the difficulty, league ids and
 * division from it, then calls the registered completion callback. The league-status request sends
 * the difficulty and league id that the status response or NotifyEndMatch left behind. The
 * opponent request needs SelectAdventureStage to be set. Results of the last match are read from
 * MatchProxy's end-match data. The class also builds the new-kadai and head-coach unlock dialogs
 * and keeps their button callbacks in fields until a button is pressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

/// <summary>アドベンチャー情報管理.</summary>
public class AdventureProxy : BaseProxy<AdventureProxy>
{
	/// <summary>
	/// Last opponent response, stored by OnHttpSuccess and read by IsSkippableMatch; it stays null
	/// until a get_adventure_opponent request succeeds.
	/// </summary>
	public FOX3api.GetAdventureOpponentOutDto getAdventureOpponentOutDto;
	public FOX3api.GetAdventureOpponentOutDto GetAdventureOpponentOutDto
	{
		get{return this.getAdventureOpponentOutDto;}
		set{this.getAdventureOpponentOutDto = value;}
	}
    public enum EffectType
    {
        None = 0,
        DivisionClear,      //ディビジョンをクリア。
        LeagueClear,        //ディビジョンをクリアしてリーグクリア。
        AllLeagueClear,     //ディビジョンをクリアしてリーグクリアし、イージー、ノーマル、ハードを全部クリア。
        UnlockedHeadCoach,  //ヘッドコーチ開放。
        NewKadai,           //キンボシ開放。

        Max,
    }

    //プレイ難易度.
    private FOX3api.AdventureDifficulty nowDifficulty;
    public FOX3api.AdventureDifficulty NowDifficulty { get { return this.nowDifficulty; } set { this.nowDifficulty = value; } }

    //プレイしているリーグの取得.
    private int nowLeagueId;
    public int NowLeagueId { get { return this.nowLeagueId; } set { this.nowLeagueId = value; } }

    //エンブレムID.
    private int nowLeagueEmblemId; 
    public int NowLeagueEmblemId { get { return this.nowLeagueEmblemId; } set { this.nowLeagueEmblemId = value; } }

    //プレイしているディビジョンの取得
    private FOX3api.RewardsGroup nowDivision; 
    /// <summary>
    /// Read-only from outside; set only from the league-status response (derived from cleared
    /// stages) and by NotifyEndMatch.
    /// </summary>
    public FOX3api.RewardsGroup NowDivision { get { return this.nowDivision; } }

    //GetAdventureStatusの取得 (難易度、リーグ情報).
    private FOX3api.GetAdventureStatusOutDto nowGetAdventureStatus;
    public FOX3api.GetAdventureStatusOutDto NowGetAdventureStatus { get { return this.nowGetAdventureStatus; } set { this.nowGetAdventureStatus = value; } }

    //GetAdventureLeagueStatusを取得.
    private FOX3api.GetAdventureLeagueStatusOutDto nowGetAdventureLeagueStatus;
    public FOX3api.GetAdventureLeagueStatusOutDto NowGetAdventureLeagueStatus { get { return this.nowGetAdventureLeagueStatus; } set { this.nowGetAdventureLeagueStatus = value; } }

    //現在の状態の対戦相手の情報(Opponent, Teams, Decks).
    public Dictionary<int, FOX3api.Deck> OpponentDecks = null;    //Dictionary<TeamId,Deck>

    //再戦アドベンチャーステージ.
    public FOX3api.AdventureStage SelectAdventureStage = null;

    //新規課題ダイアログのコールバック.
    private System.Action newKadaiOkCallback;
    /// <summary>
    /// Unlike the OK callback, this one is not cleared after it runs, so a later press reuses it
    /// until MakeNewKadaiDialog replaces it.
    /// </summary>
    private System.Action newKadaiGotoChallengeCallback;

    //ヘッドコーチ開放ダイアログのコールバック.
    private System.Action unlockHeadCoachOkCallback;
    /// <summary>
    /// Both head-coach callbacks are kept after they run and are overwritten on the next
    /// MakeUnlockHeadCoach call.
    /// </summary>
    private System.Action unlockHeadCoachGotoChangeHeadCoachCallback;


    /// <summary>開始処理.</summary>
    private void Start()
    {
        // The request object must exist before any Request* method is called, because they all
        // send through httpSendRequest.
        var options = new HttpSendRequest.Options(0);
        this.httpSendRequest = HttpSendRequest.Create(this.getHttpGameObject(), OnHttpSuccess, OnHttpFailed, options);
    }

    protected override void DestroyProxy()
    {
    }

    protected override void ResetProxy()
    {
    }
 	/// <summary>通信成功した.</summary>
	private void OnHttpSuccess(object param)
	{
		// The three checks are independent; a response matches at most one command, and the
		// completion callback below runs in every case.
		if(httpSendRequest.lastCommand == HttpCommand.get_adventure_opponent)
        {
			this.GetAdventureOpponentOutDto = param as FOX3api.GetAdventureOpponentOutDto;
		}

        if(httpSendRequest.lastCommand == HttpCommand.get_adventure_league_status)
        {
            this.NowGetAdventureLeagueStatus = param as FOX3api.GetAdventureLeagueStatusOutDto;
            // NowGetAdventureLeagueStatus has to be assigned first, because GetNowDivision reads
            // its stagesCountByDivision through GetDivNumRange.
            this.nowDivision = GetNowDivision(NowGetAdventureLeagueStatus.stages);

            // id is the league record that later requests send back; leagueId is kept as the
            // emblem id and matched by GetNowLeagueByLeagueId.
            this.NowLeagueId = NowGetAdventureLeagueStatus.league.id;
            this.NowLeagueEmblemId = NowGetAdventureLeagueStatus.league.leagueId;
        }

        if (httpSendRequest.lastCommand == HttpCommand.get_adventure_status)
        {
            this.NowGetAdventureStatus = param as FOX3api.GetAdventureStatusOutDto;
            this.NowDifficulty = NowGetAdventureStatus.difficulty;

            // The status must be stored first, since the lookup reads
            // NowGetAdventureStatus.leagues and lastPlayedLeague.
            this.NowLeagueEmblemId = GetLeaugeEmblemIdByAdventureStatus();
        }

		if (this.completedCallback != null)
		{
			this.completedCallback(httpSendRequest.lastCommand, param);
		}
	}

    /// <summary>NowGetAdventureStatusよりNowLeagueEmblemIdの取得(NowLeagueIdからリーグ位置の取得).</summary>
    private int GetLeaugeEmblemIdByAdventureStatus()
    {
        // Seeds NowLeagueId from lastPlayedLeague when it is still 0, then finds the league whose
        // id matches it and returns that league's leagueId. For example, with NowLeagueId 0,
        // lastPlayedLeague 5 and a league {id 5, leagueId 12}, NowLeagueId becomes 5 and 12 is
        // returned. With no match, the emblem id already held is returned, which is 0 if none was
        // set.
        if (this.NowGetAdventureStatus != null)
        {
            // しかし何故か nowLeagueId に初期値を代入しないといけない事になってるwww
            if (this.NowLeagueId == 0)
            {
                this.NowLeagueId = this.NowGetAdventureStatus.lastPlayedLeague;
            }

            if (this.NowGetAdventureStatus.leagues != null)
            {
                int arrayLength = this.NowGetAdventureStatus.leagues.Count;

                for (int i = 0; i < arrayLength; i++)
                {
                    if (NowGetAdventureStatus.leagues[i].id == NowLeagueId)
                    {
                        this.NowLeagueEmblemId = NowGetAdventureStatus.leagues[i].leagueId;
                        return this.NowLeagueEmblemId;
                    }
                }
            }
        }

        if (this.NowLeagueEmblemId != 0)
        {
            return this.NowLeagueEmblemId;
        }

        return 0;
    }

    /// <summary>通信失敗した.</summary>
	private void OnHttpFailed(HttpResponseError param)
	{
		// A failure callback is one-shot and cleared after use. Without one, only CUSTOM and
		// IGNORE errors show a dialog here; other handling values do nothing in this method.
		HttpResponseError error = param;

        // リトライ等は RequestバージョンのOnHttpSuccess(...) を使用すること.
		if (this.failedCallback != null)
		{
			this.failedCallback(error);
			this.failedCallback = null;
		}
		else
		{
			switch(error.handling)
			{
			case HttpResponseError.Handling.CUSTOM:
			case HttpResponseError.Handling.IGNORE:
				// 通信エラーダイアログ.
				var initParam = DialogOk.InitParam.Create(
					DialogOk.InitParam.defaultSize,
					LocalizationProxy.instance.GetKey("Common.ErrorTitle"),
					error.message,
                    delegate (object _dlg_param) {
                        // Closing the error dialog forces the communication mark off and returns
                        // to the Title scene, so the adventure flow is abandoned.
                        DialogBase.currentDialog.Close(delegate (object _dlg_close) {
                            CommMarkPanel.instance.SetDispForceOff(false);
                            SceneManager.instance.ChangeScene(SceneManager.SceneName.Title, true);
                        });
                    },
					null,
					"Normal",
					null
				);
				DialogOk.Create(base.gameObject, initParam);
				break;
			}
		}
	}

	/// <summary> アドベンチャーステータスデータを問い合わせる.</summary>
	public void RequestGetAdventureStatus(BaseProxy<AdventureProxy>.RequestCompleted completedFunc, HttpSendRequest.FailedCallback failedFunc=null)
	{
		// The callbacks are stored on the shared base before sending, so the response handlers
		// find them. The parameterless overload reuses whatever callbacks were set last.
		this.SetFailedCallback(failedFunc);
		this.SetCompleteCallback(completedFunc);
		this.RequestGetAdventureStatus();
	}

	/// <summary>アドベンチャーステータスデータを問い合わせる.</summary>
	public void RequestGetAdventureStatus()
	{
		var inParam = new FOX3api.GetAdventureStatusInDto();
        // NowDifficulty is sent as-is, so it should be set before the call if a specific
        // difficulty is wanted.
        inParam.difficulty = this.NowDifficulty;

		this.httpSendRequest.Send<FOX3api.GetAdventureStatusOutDto>(HttpCommand.get_adventure_status, inParam, null);
	}

    /// <summary>取得するリーグ状態の取得.</summary>
    public void RequestGetAdventureLeagueStatus(BaseProxy<AdventureProxy>.RequestCompleted completedFunc, HttpSendRequest.FailedCallback failedFunc = null)
    {
        this.SetFailedCallback(failedFunc);
        this.SetCompleteCallback(completedFunc);
        this.RequestGetAdventureLeagueStatus();
    }

    /// <summary>取得するリーグ状態の取得.</summary>
    public void RequestGetAdventureLeagueStatus()
    {
        var inParam = new FOX3api.GetAdventureLeagueStatusInDto();
        inParam.difficulty = this.NowDifficulty;
        // Both values normally come from a prior status response or NotifyEndMatch; with
        // NowLeagueId still 0, league 0 is requested.
        inParam.id = NowLeagueId;

        this.httpSendRequest.Send<FOX3api.GetAdventureLeagueStatusOutDto>(HttpCommand.get_adventure_league_status, inParam, null);
    }

    /// <summary>マッチ対戦相手の情報の取得.</summary>
    public void RequestGetAdventureOpponentStatus(BaseProxy<AdventureProxy>.RequestCompleted completedFunc, HttpSendRequest.FailedCallback failedFunc = null)
    {
        this.SetFailedCallback(failedFunc);
        this.SetCompleteCallback(completedFunc);
        this.RequestGetAdventureOpponentStatus();
    }

    /// <summary>マッチ対戦相手の情報の取得.</summary>
    public void RequestGetAdventureOpponentStatus()
    {
        var inParam = new FOX3api.StartDivisionMatchInDto();
        inParam.deckId = MatchProxy.instance.ChosenDeckId;
        // The league record id is sent as the division id, and SelectAdventureStage must be
        // non-null (set by callers or NotifyEndMatch); otherwise this throws.
        inParam.divisionId = NowLeagueId;
        inParam.matchId = this.SelectAdventureStage.id;
        this.httpSendRequest.Send<FOX3api.GetAdventureOpponentOutDto>(HttpCommand.get_adventure_opponent, inParam, null);
    }

    /// <summary>現在のリーグの取得 (難易度、リーグ情報より. ※RequestGetAdventureStatus後に使用).</summary>
    public FOX3api.AdventureLeague GetNowLeagueByLeagueId(int leagueId)
    {
        if(this.NowGetAdventureStatus == null)
        {
            return null;
        }

        // Matches on leagueId, the emblem-side id; GetNowLeagueById below matches on the record id
        // instead. Both return null before any status response and on no match.
        int arrayLength = this.NowGetAdventureStatus.leagues.Count;

        for (int i=0;i< arrayLength;i++)
        {
            if (this.NowGetAdventureStatus.leagues[i].leagueId == leagueId)
            {
                return this.NowGetAdventureStatus.leagues[i];
            }
        }

        return null;
    }

    /// <summary>現在のリーグの取得 (難易度、リーグ情報より. ※RequestGetAdventureStatus後に使用).</summary>
    public FOX3api.AdventureLeague GetNowLeagueById(int id)
    {
        if (this.NowGetAdventureStatus == null)
        {
            return null;
        }

        int arrayLength = this.NowGetAdventureStatus.leagues.Count;

        for (int i = 0; i < arrayLength; i++)
        {
            if (this.NowGetAdventureStatus.leagues[i].id == id)
            {
                return this.NowGetAdventureStatus.leagues[i];
            }
        }

        return null;
    }

    /// <summary>現在のリーグの取得.</summary>
    public int GetNowIdByLeagueId(int leagueId)
    {
        // Converts an emblem-side leagueId into the league record id, or -1 when no status is
        // loaded or no league matches.
        var league = GetNowLeagueByLeagueId(leagueId);
        if (league != null)
        {
            return league.id;
        }

        return -1;
    }


    /// <summary>現在の難易度で開放されている難易度数の取得.</summary>
    public int GetNumDifficulty()
    {
        // Requires NowGetAdventureStatus to be loaded. The highest unlocked difficulty maps to a
        // count of 1, 2 or 3; any other value counts as 1.
        switch (this.NowGetAdventureStatus.maxDifficulty)
        {
            case FOX3api.AdventureDifficulty.NORMAL:
                return 1;
            case FOX3api.AdventureDifficulty.HARD:
                return 2;
            case FOX3api.AdventureDifficulty.VERY_HARD:
                return 3;

            default:
                return 1;
        }
    }

    /// <summary>難易度名の取得.</summary>
    public string GetDifficultyName(FOX3api.AdventureDifficulty difficulty)
    {
        switch (difficulty)
        {
            case FOX3api.AdventureDifficulty.NORMAL:
                return LocalizationProxy.instance.GetKey("Adventure.LeaugeSelect.Difficluty.Normal");
            case FOX3api.AdventureDifficulty.HARD:
                return LocalizationProxy.instance.GetKey("Adventure.LeaugeSelect.Difficluty.Hard");
            case FOX3api.AdventureDifficulty.VERY_HARD:
                return LocalizationProxy.instance.GetKey("Adventure.LeaugeSelect.Difficluty.VeryHard");

            default:
                // Unknown difficulties give an empty label rather than a missing-key lookup.
                return string.Empty;
        }
    }

    /// <summary>エンブレムTexture2Dの取得.</summary>
    public Texture2D GetEmblemTexture(int id)
    {
        // Emblem type 0 gives the plain icon, e.g. id 12 gives "PlayerLeagueEmblem/256x256/12".
        var assetInfo = this.GetPlayerLeagueIconPath(id,0);
        var tex = BundleResource.Load<Texture2D>(assetInfo.TexturePath);
        return tex;
    }

    /// <summary>id のリーグエンブレムのアイコンパスを取得する.</summary>
    public PlayerItemTextureAssetInfo GetPlayerLeagueIconPath(int id, int emblemType)
    {
        // Only emblemType 1 adds the "_lbg" suffix, e.g. id 12 becomes
        // "PlayerLeagueEmblem/256x256/12_lbg"; every other value uses the plain path.
        var suffix = emblemType == 1 ? "_lbg" : string.Empty;
        return new PlayerItemTextureAssetInfo("PlayerLeagueEmblem/256x256/" + id + suffix);
    }

    /// <summary>
    /// Inclusive range of 1-based stage numbers belonging to one division.
    /// </summary>
    public class DivRange
    {
        public int start;
        public int end;
    }

    /// <summary>ディビジョン(1, 2, 3)の範囲を出す.</summary>
    public Dictionary<FOX3api.RewardsGroup, DivRange> GetDivNumRange()
    {
        // Builds cumulative ranges from the per-division stage counts of the loaded league status,
        // which must already be set. With counts 5, 5 and 5, the ranges are 1–5, 6–10 and 11–15.
        DivRange div1 = new DivRange();
        DivRange div2 = new DivRange();
        DivRange div3 = new DivRange();

        div1.start = 1;
        div1.end = NowGetAdventureLeagueStatus.stagesCountByDivision[FOX3api.RewardsGroup.DIVISION1];

        div2.start = div1.end + 1;
        div2.end = div1.end + NowGetAdventureLeagueStatus.stagesCountByDivision[FOX3api.RewardsGroup.DIVISION2];

        div3.start = div2.end + 1;
        div3.end = div2.end + NowGetAdventureLeagueStatus.stagesCountByDivision[FOX3api.RewardsGroup.DIVISION3];

        Dictionary<FOX3api.RewardsGroup, DivRange> divNumRange = new Dictionary<FOX3api.RewardsGroup, DivRange>();
        divNumRange.Add(FOX3api.RewardsGroup.DIVISION1, div1);
        divNumRange.Add(FOX3api.RewardsGroup.DIVISION2, div2);
        divNumRange.Add(FOX3api.RewardsGroup.DIVISION3, div3);

        return divNumRange;
    }

    /// <summary>ステージのクリア数.</summary>
    public int GetStageClearNum(List<FOX3api.AdventureStage> stages)
    {
        // Counts cleared flags anywhere in the list, regardless of order; a null list counts as 0.
        if(stages == null)
        {
            return 0;
        }

        int clear = 0;

        int arraryLength = stages.Count;
        for(int i=0;i< arraryLength; i++)
        {
            if(stages[i].cleared)
            {
                clear++;
            }
        }

        return clear;
    }



    /// <summary>ステージクリア数より現在のディビジョンを出す.</summary>
    public FOX3api.RewardsGroup GetNowDivision(List<FOX3api.AdventureStage> stages)
    {
        // A null list gives DIVISION1 without touching the league status. Otherwise the clear
        // count is compared with the cumulative division ends.
        if (stages == null)
        {
            return FOX3api.RewardsGroup.DIVISION1;
        }

        var divNumRange = this.GetDivNumRange();
        int clear = GetStageClearNum(stages);


        // With counts 5, 5, 5: 7 clears reaches division 1's end of 5 but not 10, so the result is
        // DIVISION2. 10 or more clears give DIVISION3, including a fully cleared league.
        if (clear >= divNumRange[FOX3api.RewardsGroup.DIVISION2].end)
        {
            return FOX3api.RewardsGroup.DIVISION3;
        }
        else if(clear >= divNumRange[FOX3api.RewardsGroup.DIVISION1].end)
        {
            return FOX3api.RewardsGroup.DIVISION2;
        }
        else
        {
            return FOX3api.RewardsGroup.DIVISION1;
        }

    }

    /// <summary>indexのディビジョンを出す.</summary>
    public FOX3api.RewardsGroup GetDivisionFromIndex(Dictionary<FOX3api.RewardsGroup, AdventureProxy.DivRange> divNumRange, int index)
    {
        if(divNumRange == null)
        {
            return FOX3api.RewardsGroup.DIVISION1;
        }

        // Compares a zero-based list index against the end values with a strict less-than. With
        // ranges 1–5, 6–10 and 11–15, indexes 0–4 give DIVISION1, 5–9 give DIVISION2 and 10–14
        // give DIVISION3. Any index beyond that falls back to DIVISION1.
        if (index < divNumRange[FOX3api.RewardsGroup.DIVISION1].end)
        {
            return FOX3api.RewardsGroup.DIVISION1;
        }
        else if(index < divNumRange[FOX3api.RewardsGroup.DIVISION2].end)
        {
            return FOX3api.RewardsGroup.DIVISION2;
        }
        else if (index < divNumRange[FOX3api.RewardsGroup.DIVISION3].end)
        {
            return FOX3api.RewardsGroup.DIVISION3;
        }

        return FOX3api.RewardsGroup.DIVISION1;
    }

    /// <summary>ディビジョン名より名前のStringを返す.</summary>
    public string GetDivisionName(FOX3api.RewardsGroup division)
    {
        switch (division)
        {
            // The default label covers DIVISION1 and any value not listed.
            default:
                return LocalizationProxy.instance.GetKey("Adventure.TeamWidget.Division1");
            case FOX3api.RewardsGroup.DIVISION2:
                return LocalizationProxy.instance.GetKey("Adventure.TeamWidget.Division2");
            case FOX3api.RewardsGroup.DIVISION3:
                return LocalizationProxy.instance.GetKey("Adventure.TeamWidget.Division3");
        }

    }

    /// <summary>Idより配列要素のステージの検索.</summary>
    public FOX3api.AdventureStage SearchAdventureStageById(int id, List<FOX3api.AdventureStage> stages)
    {
        // Returns the first stage with the id, or null when the list is null or has no match.
        int index = this.SearchAdventureStageIndexById(id, stages);
        if(index >= 0)
        {
            return stages[index];
        }

        return null;
    }

    /// <summary>Idより配列要素のステージの検索(stage無し).</summary>
    public int SearchAdventureStageIndexById(int id, List<FOX3api.AdventureStage> stages)
    {
        if (stages == null)
        {
            return -1;
        }

        int arraryLength = stages.Count;
        for (int i = 0; i < arraryLength; i++)
        {
            if (stages[i].id == id)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>未クリアの配列要素のステージの検索.</summary>
    public int SearchNotClearAdventureStageIndex(List<FOX3api.AdventureStage> stages)
    {
        // Returns the index of the first uncleared stage; for example, with cleared flags true,
        // true, false it returns 2. Returns -1 when the list is null or every stage is cleared.
        if (stages == null)
        {
            return -1;
        }

        int arraryLength = stages.Count;
        for (int i = 0; i<arraryLength; i++)
        {
            if (!stages[i].cleared)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>難易度の色の取得.</summary>
    public Color GetNowDifficultyColor()
    {
        switch(this.NowDifficulty)
        {
            default:
            // Unknown difficulties fall through to the NORMAL colour: yellow, then orange (green
            // 182/255) for HARD and red for VERY_HARD.
            case FOX3api.AdventureDifficulty.NORMAL:
                return new Color(1.0f, 1.0f, 0f, 1.0f);
            case FOX3api.AdventureDifficulty.HARD:
                return new Color(1.0f, 182f / 255f, 0f, 1.0f);
            case FOX3api.AdventureDifficulty.VERY_HARD:
                return new Color(1.0f, 0.0f, 0.0f, 1.0f);
        }
    }

    /// <summary>表示するリストの取得.</summary>
    public List<FOX3api.AdventureStage> GetDispAdventureStageList(FOX3api.RewardsGroup dispLastDivision)
    {
        List<FOX3api.AdventureStage> stageList = new List<FOX3api.AdventureStage>();

        // When league status is loaded, its own stage list is returned rather than a copy, so
        // callers that change it change the proxy's data.
        if(this.NowGetAdventureLeagueStatus == null || this.NowGetAdventureLeagueStatus.stages == null)
        {
            return stageList;
        }

        return this.NowGetAdventureLeagueStatus.stages;
    }

    /// <summary>引数ディビジョンと同じ最初のステージの要素番号を返す(0~).</summary>
    public int GetDivisionTopIndexFromDispStageList(FOX3api.RewardsGroup division, List<FOX3api.AdventureStage> stages)
    {
        // Returns the first stage index in the given division. 0 stands for a null list, no match
        // and a real match at index 0 alike.
        if(stages == null)
        {
            return 0;
        }

        int arrayLength = stages.Count;
        for(int i=0;i< arrayLength;i++)
        {
            if(stages[i].rewardsGroup == division)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>直近の試合はディビジョンクリアか.</summary>
    public bool IsClearDivisionForPrevMatch()
    {
        //デフォルト：失敗.
        bool isClear = false;

        // Each of these three checks reads one flag of the last end-match result and gives false
        // when no adventure end-match data is present.
        var endMatch = this.GetEndMatch();
        if (endMatch != null)
        {
            isClear = endMatch.divisionCleared;
        }

        return isClear;
    }

    /// <summary>直近の試合はリーグクリアか.</summary>
    public bool IsClearLeagueForPrevMatch()
    {
        //デフォルト：失敗.
        bool isClear = false;

        var endMatch = this.GetEndMatch();
        if (endMatch != null)
        {
            isClear = endMatch.leagueCleared;
        }

        return isClear;
    }

    /// <summary>直近の試合はこの難易度の全リーグクリアか.</summary>
    public bool IsClearAllLeagueForPrevMatch()
    {
        //デフォルト：失敗.
        bool isClear = false;

        var endMatch = this.GetEndMatch();
        if (endMatch != null)
        {
            isClear = endMatch.difficultyCleared;
        }

        return isClear;
    }

    /// <summary>直前試合で新規解放されたコーチIDを返す.</summary>
    public List<int> GetNewUnlockHeadCoachForPrevMatch()
    {
        // Never returns null. When present, the end match's own list is returned; otherwise a new
        // empty list.
        List<int> unlockHeadCoachIds = new List<int>();

        var endMatch = GetEndMatch();
        if (endMatch != null && endMatch.unlockedKadaiManagers != null)
        {
            unlockHeadCoachIds = endMatch.unlockedKadaiManagers;
        }

        return unlockHeadCoachIds;
    }

    /// <summary>直前試合で新規解放された課題を返す.</summary>
    public List<KadaiProxy.PlayerKadai> GetNewKadaiFromPrevMatch()
    {
        List<KadaiProxy.PlayerKadai> playerKadaiList = new List<KadaiProxy.PlayerKadai>();

        var endMatch = GetEndMatch();
        if (endMatch != null && endMatch.droppedKadaiList != null)
        {
            // Converts the dropped kadai entries of the last match into player kadai entries; an
            // empty list is used when there is no end match or no dropped list.
            playerKadaiList = KadaiProxy.instance.GetPlayerKadaisFromDroppedKadaiList(endMatch.droppedKadaiList);
        }

        return playerKadaiList;
    }

    /// <summary>新規課題図鑑登録ダイアログの生成.</summary>
    public void MakeNewKadaiDialog(GameObject go, List<KadaiProxy.PlayerKadai> newPlayerKadaiList, System.Action okCallback, System.Action gotoChallengeCallback)
    {
        // Kept in fields because the button handler runs later, after the dialog closes, and has
        // no other way to reach them.
        this.newKadaiOkCallback = okCallback;
        this.newKadaiGotoChallengeCallback = gotoChallengeCallback;

        // During the match-league tutorial the dialog uses the tutorial button layout instead of
        // two buttons.
        DialogBase.ButtonType buttonType = TutorialProxy.instance.IsInMatchLeagueTutorial ? DialogBase.ButtonType.Tutorial : DialogBase.ButtonType.Two;
        var initParam = ChallengeKadaiAcquisitionDialog.InitParam.Create(
            buttonType,
            new Vector2(720.0f, ListDialog.InitParam.defaultSize.y),
            LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.NewKadaiTitle"),
            LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.NewKadaiMessage"),
            LocalizationProxy.instance.GetKey("Common.No"),
            LocalizationProxy.instance.GetKey("Common.Ok"),
            LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.GotoChallenge"),
            OnNewKadaiDialogPressed,          //ボタンを押した時呼ばれる.
            delegate (object _init_pram)      //コールバック設定.
            {
                var root = (GameObject)_init_pram;
                // The setup delegate gets the dialog root and adds one plate per new kadai under
                // Dialog/Scroll/ScrollView/Table. It then calls Reposition so the table lays the
                // plates out; a null list adds no plates.
                var container = root.transform.FindChild("Dialog");

                var scrollView = container.FindChild("Scroll/ScrollView/Table").gameObject;
                var tableComponent = scrollView.GetComponent<UITable>();

                var prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneMatchTop/WidgetChallengeKadaiAcquisitionPlate.prefab");
                int arrayLength = newPlayerKadaiList == null ? 0 : newPlayerKadaiList.Count;
                for (int i = 0; i < arrayLength; i++)
                {
                    var plate = NGUITools.AddChild(scrollView, prefab);
                    var component = plate.GetComponent<WidgetChallengeKadaiAcquisitionPlate>();
                    var option = new WidgetChallengeKadaiAcquisitionPlate.Options();
                    option.playerKadai = newPlayerKadaiList[i];
                    component.Setup(option);
                }
                tableComponent.Reposition();
            },
            "Normal"
        );
        
        ChallengeKadaiAcquisitionDialog.Create(go, initParam);
    }

    /// <summary>課題ダイアログのチュートリアル設定.</summary>  
    private void OnFinishUnlockKadaiDialogTutorial(object param)
    {
        // The match-league tutorial advances only when the main tutorial is done and this tutorial
        // is not. ProgressTutorialIfTutorialMode runs either way.
        if (TutorialProxy.instance.IsTutorialFinished && !TutorialProxy.instance.IsMatchLeagueTutorialFinished)
        {
            TutorialHelper.instance.ProgressMatchLeagueTutorial(null, null, null);
        }
        
        TutorialHelper.instance.ProgressTutorialIfTutorialMode(null, null, null);
    }

    /// <summary>新規課題ダイアログ.</summary>  
    private void OnNewKadaiDialogPressed(object param)
    {
        // Positions other than Left and Right, such as the tutorial button, only close the dialog
        // and advance the tutorial.
        var position = (DialogBase.ButtonPosition)param;
        switch (position)
        {
            default:
                DialogBase.currentDialog.Close(this.OnFinishUnlockKadaiDialogTutorial);
                break;
            case DialogBase.ButtonPosition.Left:
                DialogBase.currentDialog.Close(delegate (object _left_param)
                {
                    if (this.newKadaiOkCallback != null)
                    {
                        this.newKadaiOkCallback();
                        // The OK callback is cleared after it runs, so a repeated press cannot run
                        // it twice.
                        this.newKadaiOkCallback = null;
                    }
                });
                break;
            case DialogBase.ButtonPosition.Right:
                DialogBase.currentDialog.Close(delegate (object _right_param)
                {
                    if (this.newKadaiGotoChallengeCallback != null)
                    {
                        this.newKadaiGotoChallengeCallback();
                    }
                });
                break;
        }
    }

    /// <summary>ヘッドコーチ開放ダイアログの生成.</summary>
    public void MakeUnlockHeadCoach(GameObject go, List<int> unlockedKadaiManagers, System.Action okCallback, System.Action gotoChangeHeadCoachCallback)
    {
        // During the match-league tutorial no dialog is shown and okCallback runs at once, so
        // okCallback must be non-null in that case.
        if (TutorialProxy.instance.IsInMatchLeagueTutorial)
        {
            okCallback();
            return;
        }

        this.unlockHeadCoachOkCallback = okCallback;
        this.unlockHeadCoachGotoChangeHeadCoachCallback = gotoChangeHeadCoachCallback;

        // A second button for changing the head coach appears only after the match-league tutorial
        // is finished.
        DialogBase.ButtonType buttonType = TutorialProxy.instance.IsMatchLeagueTutorialFinished ? DialogBase.ButtonType.Two : DialogBase.ButtonType.One;
        var initParam = ListDialog.InitParam.Create(
                buttonType,
                new Vector2(720.0f, ListDialog.InitParam.defaultSize.y),
                LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.UnlockHeadCoachTitle"),
                null,
                LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.UnlockHeadCoachChange"),
                LocalizationProxy.instance.GetKey("Common.Ok"),
                LocalizationProxy.instance.GetKey("Common.Next"),
                OnUnlockKadaiManagerDialogPressed,        //ボタンを押したとき.
                delegate (object _init_pram)    //コールバック設定.
                {
                    var root = (GameObject)_init_pram;
                    var container = root.transform.FindChild("Dialog");

                    var scrollView = container.FindChild("Scroll/ScrollView/Table").gameObject;
                    var tableComponent = scrollView.GetComponent<UITable>();

                    // One plate per unlocked coach id, each filled from KadaiProxy's config for
                    // that id; a null list adds none.
                    var prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneHome/UnlockHeadCoachDialog.prefab");
                    int arrayLength = unlockedKadaiManagers == null ? 0 : unlockedKadaiManagers.Count;
                    for (int i = 0; i < arrayLength; i++)
                    {
                        var plate = NGUITools.AddChild(scrollView, prefab);
                        var component = plate.GetComponent<UnlockHeadCoachDialog>();
                        var option = new UnlockHeadCoachDialog.Options();
                        option.configKadaiManager = KadaiProxy.instance.GetConfigKadaiManagerById(unlockedKadaiManagers[i]);
                        component.Setup(option);
                    }
                    tableComponent.Reposition();
                },
                "Normal",
                null
            );

        ListDialog.Create(base.gameObject, initParam);
    }

    /// <summary>ヘッドコーチ開放ダイアログ.</summary>  
    private void OnUnlockKadaiManagerDialogPressed(object param)
    {
        var position = (DialogBase.ButtonPosition)param;

        // Starting the tutorial before closing means the close callbacks below already see it as
        // started.
        if (TutorialProxy.instance.IsTutorialFinished && !TutorialProxy.instance.IsMatchLeagueTutorialFinished)
        {
            TutorialProxy.instance.StartMatchLeagueTutorial();
        }

        switch (position)
        {
            default:
                DialogBase.currentDialog.Close(this.OnFinishUnlockKadaiDialogTutorial);
                break;
            case DialogBase.ButtonPosition.Left:
                // In this dialog Left opens the head-coach change and Right runs OK, unlike the
                // kadai dialog.
                DialogBase.currentDialog.Close(delegate (object _left_param)
                {
                    if (this.unlockHeadCoachGotoChangeHeadCoachCallback != null)
                    {
                        this.unlockHeadCoachGotoChangeHeadCoachCallback();
                    }
                });
                break;
            case DialogBase.ButtonPosition.Right:
                DialogBase.currentDialog.Close(delegate (object _right_param)
                {
                    if (this.unlockHeadCoachOkCallback != null)
                    {
                        this.unlockHeadCoachOkCallback();
                    }
                });
                break;
        }
    }

    /// <summary>スキップ可能な試合か.</summary>  
    public bool IsSkippableMatch()
    {
        // Stays false until an opponent response has been stored.
        if (this.GetAdventureOpponentOutDto != null)
        {
            return this.GetAdventureOpponentOutDto.skippable;
        }
        return false;
    }

    /// <summary>試合終了情報を消す.</summary>  
    public void ClearEndMatch()
    {
        // Clears the shared match result in MatchProxy; GetEndMatch and every method built on it
        // then return their defaults.
        MatchProxy.instance.EndMatchOutDto = null;
    }

    /// <summary>試合終了情報の取得.</summary>  
    public FOX3api.EndAdventureMatchOutDto GetEndMatch()
    {
        // The as-cast yields null when the stored result is null or is not an adventure match
        // result.
        var endMatch = MatchProxy.instance.EndMatchOutDto as FOX3api.EndAdventureMatchOutDto;
        return endMatch;
    }
	
	/// <summary>クリア報酬の取得.</summary>  
    public FOX3api.PlayersAndItemsReward GetClearRewards(FOX3api.Tier tier)
	{
		var registered = this.GetEndMatch();
        // Missing data or a tier without rewards gives a new empty reward object instead of null.
        if (registered == null || registered.clearRewards == null || !registered.clearRewards.ContainsKey(tier))
        {
            return new FOX3api.PlayersAndItemsReward();
        }
		return registered.clearRewards[tier];
	}

    /// <summary>試合終了通知.</summary>  
    public void NotifyEndMatch()
    {
        var endMatch = GetEndMatch();
        // Without end-match data the current position is left unchanged.
        if (endMatch == null) {
            return;
        }

		// 次へ.
		this.NowLeagueId = endMatch.leagueId;
		this.nowDivision = endMatch.division;
		this.NowDifficulty = endMatch.difficulty;
		// A bare stage with only its id is enough for RequestGetAdventureOpponentStatus, which
		// sends just SelectAdventureStage.id.
		this.SelectAdventureStage = new FOX3api.AdventureStage();
		this.SelectAdventureStage.id = endMatch.matchId;
    }
}
