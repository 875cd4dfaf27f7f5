using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

using FOX3api;

using Torravan;

using JuegoMatch;


/// <summary>
/// Used through SingletonMono&lt;MatchProxy&gt;.instance by other proxies and by its own methods,
/// so every field here is shared by the single live instance.
/// </summary>
public class MatchProxy : BaseProxy<MatchProxy> 
{
    /// <summary>
    /// Chooses, in every switch below, where the opponent comes from, which start and end request
    /// is sent and which scene is the match top; ServerMatchTypeFromMatchProxyMatchTypes maps each
    /// value to the server's MatchType, with Invalid giving MatchType.NONE.
    /// </summary>
    public enum MatchTypes {
        Invalid = 0,
        QuestLeague,
        Exhibition,
        Friendly,
        Special,
        Pvp,
        Divergence,
        Adventure,
    };

    /// <summary>
    /// ON only sets match.resume to true in the end request; ResumeOfficialDivisionMatch is the
    /// method here that passes ON.
    /// </summary>
    public enum ResumeMode
    {
        OFF = 0,
        ON
    }


    /// <summary>
    /// PlayerPrefs key that keeps the special-match stage id across launches;
    /// SetSpecialMatchStageId writes it and Reset reads it back.
    /// </summary>
    private const string SPECIA_MATCH_STAGE_ID = "SpecialMatchStageID";

    /// <summary>
    /// Speed factors picked by MatchPlaySpeedIndex, which keeps the index in 0..Length-1 (0..2
    /// here); indexes 1 and 2 both give 4f.
    /// </summary>
    static public readonly float[] MatchPlaySpeeds = new float[]
    {
        1f, 4f, 4f
    };

    /// <summary>
    /// Snapshot of the chosen deck dictionary, taken by SaveCurrentUserData when StartMatch runs;
    /// null until the first match is started.
    /// </summary>
    private Dictionary<int, Deck> startMatchCopy = null;
    public Dictionary<int, Deck> StartMatchCopy 
    { 
		get { return startMatchCopy; } 
		set { startMatchCopy = value; } 
	}

    // 試合前に上書きされる試合後のデッキ情報だが試合前は空
    private Dictionary<int, Deck> endMatchCopy = null;
    /// <summary>
    /// Returns the stored post-match copy once one is set; until then it falls back to the live
    /// chosen local deck from DeckProxy, so it is never null just because nothing was assigned yet.
    /// </summary>
    public Dictionary<int, Deck> EndMatchCopy {
        get {
            // Casting to object makes this a plain reference null check.
            if ((object)endMatchCopy != null)
            {
                return endMatchCopy;
            }
            return SingletonMono<DeckProxy>.instance.GetChosenLocalDeck(SingletonMono<MatchProxy>.instance.ChosenDeckId);
        }
        set {
            endMatchCopy = value;
        }
    }

    /// <summary>
    /// Deck id sent as deckId and homeDeckId in every start, skip-check and end request here. A
    /// stored currentTeamDeckId of 0 is treated as unset and mapped to 1, so 0 gives 1 and 3 gives
    /// 3.
    /// </summary>
    public int ChosenDeckId 
    {
        get { 
            var id = SingletonMono<GameWork>.instance.FoxUser.players.currentTeamDeckId;
            if (id == 0) 
            {
                id = 1;
            }

            return id;
        }
    }

	// 防御デッキ
	public int DefenseDeckId 
	{
		// Defense deck and chosen deck are the same id here; no separate defense deck is kept.
		get { return ChosenDeckId;  }
	}


	public void ViewPVPDeck( bool isDefense )
	{
	}



    /// <summary>
    /// Starts at QuestLeague; GetMatchTopSceneName also resets it to QuestLeague for any type it
    /// has no scene for.
    /// </summary>
    MatchTypes _matchType = MatchTypes.QuestLeague;
    public MatchTypes matchType { set { _matchType = value; } get { return _matchType; } }

    /// <summary>
    /// Stage id for special matches, used by StartMatch, CheckIsMatchSkippable and
    /// EndSpecialDivisionMatch; Reset reloads it from PlayerPrefs, which gives 0 when the key was
    /// never written.
    /// </summary>
    public int specialMatchStageId = 0;
    /// <summary>
    /// Opponent for MatchTypes.Special, filled by SetSpecialMatchStageId from the event it finds
    /// for the stage id.
    /// </summary>
    public PublicUser specialMatchOpponent = null;

    // 対戦選択中のMatchDto（対戦相手を表示するためのダイアログ表示に使う)
    private DivisionOfficialMatch _selectQuestLeagueMatch = null;
    /// <summary>
    /// Opponent source for MatchTypes.QuestLeague. GetSelectOpponent checks it for null, but
    /// GetOpponentPlayersByInvId and GetOpponentDecks read through it directly, so it must be set
    /// before those are called for a league match.
    /// </summary>
    public DivisionOfficialMatch selectQuestLeagueMatch
    {
        set{ _selectQuestLeagueMatch = value; }
        get{ return _selectQuestLeagueMatch; }
    }

    /// <summary>
    /// Opponent for MatchTypes.Exhibition, returned as is by GetSelectOpponent and null-checked by
    /// the player and deck getters.
    /// </summary>
    public PublicUser exhibitionOpponent = null;
    /// <summary>
    /// Exhibition match, story and turn ids; StartMatch sends all three, EndExhibitionDivisionMatch
    /// sends only the story and match ids.
    /// </summary>
    public int exhibitionMatchId = 0;
    public int exhibitionStoryId = 0;
    public int exhibitionTurnNo = 0;

    /// <summary>
    /// Divergence event and stage ids; start and skip-check send both, EndDivergenceMatch sends
    /// only the event id.
    /// </summary>
    public int divergenceEventId = 0;
    public int divergenceStageId = 0;
    /// <summary>
    /// Opponent for MatchTypes.Divergence, read without a null check by the player and deck
    /// getters.
    /// </summary>
    public PublicUser divergenceOpponent = null;

    // ゲームプレイスピード
    public int MatchPlaySpeedIndex {
        // Keeps the stored index in range on read, so a stored 5 gives 2 and a stored -1 gives 0,
        // and MatchPlaySpeeds[MatchPlaySpeedIndex] cannot go out of bounds.
        get {
            var idx = SingletonMono<UserData>.instance.matchPlaySpeedIndex;
            if (idx < 0) return 0;
            if (MatchPlaySpeeds.Length <= idx) return MatchPlaySpeeds.Length-1;
            return idx;
        }
        // Keeps the value in range the same way, then writes it into UserData and saves at once,
        // so the choice outlives the current session.
        set {
            var  idx = value;
            if (idx < 0) idx = 0;
            else if (MatchPlaySpeeds.Length <= idx) idx = MatchPlaySpeeds.Length-1;

            SingletonMono<UserData>.instance.matchPlaySpeedIndex = idx;
            SingletonMono<UserData>.instance.Save(false);
        }
    }

    // StartMatch時に受信したDTO
    private BaseDto startMatchOutDto = null;
    /// <summary>
    /// Assigning this also applies the stadium settings to MatchWork. A null value leaves MatchWork
    /// unchanged, and any other value must be a StartMatchOutDto because SetStadiumSetting casts
    /// it.
    /// </summary>
    public BaseDto StartMatchOutDto 
	{ 
		get { return startMatchOutDto; } 
		set {
			startMatchOutDto = value;
			SetStadiumSetting(startMatchOutDto);
		} 
	}

    // EndComMatch系共通で受信するDTO
    private BaseDto endMatchOutDto = null;
    /// <summary>
    /// Set by OnHttpSuccess for every known end-of-match reply type; GetEndComMatchOutDto and the
    /// Last*KadaiList methods read it back as their specific types.
    /// </summary>
    public BaseDto EndMatchOutDto { get { return endMatchOutDto; } set { endMatchOutDto = value; } }

    /// <summary>
    /// Gives callers one result shape. An EndComMatchOutDto is returned as stored; a friendly reply
    /// is rebuilt into a new EndComMatchOutDto with its match report and a reward filled from the
    /// friendly reward; any other type, or null, gives null through the as-cast.
    /// </summary>
    public EndComMatchOutDto GetEndComMatchOutDto()
    {
        EndComMatchOutDto ret = EndMatchOutDto as EndComMatchOutDto;
        if (EndMatchOutDto is EndFriendlyMatchOutDto)
        {
            EndFriendlyMatchOutDto dtoConv = EndMatchOutDto as EndFriendlyMatchOutDto;
            ret = new EndComMatchOutDto();
            ret.matchReport = dtoConv.friendlyReward.matchReport;

            ret.reward = new PlayersAndItemsReward();
            // The reward is written into a new PlayersAndItemsReward instead of assigning the
            // friendly reward object, because the two fields have different types.
            JsonParser.CopyMember(dtoConv.friendlyReward.reward, ret.reward);

        }

        return ret;
    }

    /// <summary>
    /// Rebuilt by every RequestQuestStatus call.
    /// </summary>
    public GetQuestStatusInDto getQuestStatusInDto;

    private GetQuestStatusOutDto _getQuestStatusOutDto;
    /// <summary>
    /// The setter runs PostProcGetQuestStatus, so officialMatches are sorted by config id after
    /// every assignment, from a server reply or from the login reply in
    /// ResumeOfficialDivisionMatch. Index lookups such as GetOfficalMatchIndexFromId rely on that
    /// order.
    /// </summary>
    public GetQuestStatusOutDto getQuestStatusOutDto 
    {
        get{ return _getQuestStatusOutDto; }
        set {
            _getQuestStatusOutDto = value;
            PostProcGetQuestStatus();
        }
    }

    public ConfigChallengeStory selectedChallengeStory;

	/// <summary>previous GetQuestStatusOutDto</summary>
	public GetQuestStatusOutDto PrevGetQuestStatusOutDto;

    /// <summary>
    /// With isRequestQuestStatus this makes a small state: both false lets
    /// RequestQuestStatusIfNoneAvailable send, isRequestQuestStatus true means a request is in
    /// flight, and completedQuestStatus true means the cached status is used. Reset, StartMatch,
    /// OnHttpFailed and the resume callback set both back to false.
    /// </summary>
    public bool completedQuestStatus = false; 
    public bool isRequestQuestStatus = false;

	// KADAI増加や入れ替えのアニメーションをすでに表示したかどうか
	// IMatchHandlerがインスタンスファクトリー毎に作られるのでMatchHandlerに置くことができない
	public bool isVisibledKadaiStatusAnimation = false;

	// チーム能力値変化のアニメーションを表示したかどうか
	// IMatchHandlerがインスタンスファクトリー毎に作られるのでMatchHandlerに置くことができない
	public bool isVisibledTeamRateChangeAnimation = false;

    private DialogOk dialog;

    /// <summary>
    /// EndOfficialDivisionMatch sets GradeResult back to None before each official end request, so
    /// a value from an earlier match is not shown for the new one.
    /// </summary>
    public enum GradeResultMode
    {
        None = 0     ,
        Normal= 1  ,
        Stay  = 2    ,
        Up    = 3      ,
        Down  = 4    ,
        UpLeague= 5  ,
        DownLeague= 6,
    }

    // 試合結果ダイアログを共通用にしつつ、ダイアログ側で分かれ道が欲しいので
    // 現在どちらのリザルトモードであるかをメンバー変数に格納しておく。
    // end??????MatchOutDtoから情報が高い位置にはあるけど引数渡し等で対応するよりも処理が少なくて済みそうだから。
    public GradeResultMode GradeResult = GradeResultMode.None;

	/// <summary>
	/// Cleared by Reset.
	/// </summary>
	private bool showedNoKadaiHeadCoachChangeDialog = false;

	public bool ShowedNoKadaiHeadCoachChangeDialog 
	{ 
		get { return showedNoKadaiHeadCoachChangeDialog; } 
		set { showedNoKadaiHeadCoachChangeDialog = value; }
	}

    /// <summary>
    /// Unity start hook: builds the HTTP sender that sends to OnHttpSuccess and OnHttpFailed, adds
    /// the peek callback so OnPeekHttpFailed can look at each error and change its handling, then
    /// runs Reset to load the starting state.
    /// </summary>
    void Start()
    {
        HttpSendRequest.Options options = new HttpSendRequest.Options(1);
        httpSendRequest = HttpSendRequest.Create( getHttpGameObject(), new HttpSendRequest.SuccessCallback(OnHttpSuccess), new HttpSendRequest.FailedCallback(OnHttpFailed), options );
		// KadaiアップグレードのHttpエラーを無視する処理を挟み込むために使用
		httpSendRequest.SetPeekFailedCallback( new HttpSendRequest.PeekFailedCallback(OnPeekHttpFailed) );

        Reset();
    }

    /// <summary>
    /// Clears only the quest-status flags and the dialog flag and reloads specialMatchStageId from
    /// PlayerPrefs (0 if never saved); matchType, the stored DTOs and the deck copies stay as they
    /// are.
    /// </summary>
    public void Reset()
    {
        completedQuestStatus = false;
        isRequestQuestStatus = false;

        specialMatchStageId = PlayerPrefs.GetInt(SPECIA_MATCH_STAGE_ID);

        showedNoKadaiHeadCoachChangeDialog = false;
    }

    /// <summary>
    /// Sends only when no status is cached and none is in flight, so repeated calls while waiting
    /// send nothing. The in-flight flag is set before the send, and
    /// RequestCompletedForGetQuestStatus is made the completion callback so the reply is stored and
    /// the flags updated.
    /// </summary>
    public void RequestQuestStatusIfNoneAvailable()
    {
        if ((false == completedQuestStatus) && (false == isRequestQuestStatus))
        {
            isRequestQuestStatus = true;
            SetCompleteGetQuestStatusCallback();
            RequestQuestStatus();
        }
    }

    /// <summary>
    /// Always asks with deckId 1, whatever ChosenDeckId is, and shows the communication mark, which
    /// RequestCompletedForGetQuestStatus hides. Calling this directly skips the in-flight flag and
    /// the callback setup done by RequestQuestStatusIfNoneAvailable.
    /// </summary>
    public void RequestQuestStatus()
    {
        getQuestStatusInDto = new GetQuestStatusInDto();
        getQuestStatusInDto.deckId = 1;
        SingletonMono<CommMarkPanel>.instance.SetDisp(true);
        httpSendRequest.Send<GetQuestStatusOutDto>( HttpCommand.get_quest_status, getQuestStatusInDto);
    }

    /// <summary>
    /// Returns the player's own current division id through GetCurrentDivisionId().
    /// </summary>
    public int GetOpponentDivisionId()
    {
        return GetCurrentDivisionId();
    }

    // 仕様としては、対戦相手のGetQuestDtoは見ない
    // 前提は自分の登録しているClubともう出会ったことのあるClubしかマッチングしないので、
    // 対戦する段階であれば自分のDivisionListに対戦相手のIDが(必ず)存在するはず
    public int GetCurrentDivisionId(GetQuestStatusOutDto dto)
    {
        if (null == dto)
        {
            DebugUtils.LogWarning("getQuestStatusOutDto is null, setting 1 to current division id");    
            return 1;
        }

        return dto.currentDivisionId;
    }
    /// <summary>
    /// Uses the cached status, so it gives 1 until the first quest status reply arrives.
    /// </summary>
    public int GetCurrentDivisionId()
    {
        return GetCurrentDivisionId(getQuestStatusOutDto);
    }

    /// <summary>
    /// Same fallback to 1 as GetCurrentDivisionId when no status is cached.
    /// </summary>
    public int GetCurrentLeagueDivisionId()
    {
        if (null == getQuestStatusOutDto)
        {
            DebugUtils.LogWarning("getQuestStatusOutDto is null, setting 1 to current league division id");    
            return 1;
        }
        return getQuestStatusOutDto.currentLeagueDivisionId;
    }

    /// <summary>
    /// Reads name straight from GetSelectOpponent(), which is null for a league match with no
    /// selection or for a type with no opponent source, so an opponent must be resolvable first.
    /// </summary>
    public string GetOpponentClubName()
    {
        return GetSelectOpponent().name;
    }

    /// <summary>
    /// 0 stands for "no status yet"; ResumeOfficialDivisionMatch passes the result to
    /// GetOfficalMatchIndexFromId.
    /// </summary>
    public int GetCurrentOfficalMatchId()
    {
        if (null == getQuestStatusOutDto)
        {
            return 0;
        }
        
        return getQuestStatusOutDto.currentOfficialMatchId;
    }

    /// <summary>
    /// Only league and exhibition matches have a localized header here; every other type gives
    /// null.
    /// </summary>
    public string GetCurrentMatchTypeName()
    {
        switch(matchType)
        {
        case MatchTypes.QuestLeague:
            return SingletonMono<LocalizationProxy>.instance.GetKey("Match.Quest.League.Header");
        case MatchTypes.Exhibition:
            return SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.CategorySelect.Header");
        }
        return null;
       
    }

    /// <summary>
    /// Null when there is no status or no match list. An unknown id finds index 0 and returns the
    /// first match: with ids [3, 5, 8], id 5 gives index 1 and the match with id 5, while id 9
    /// gives the match with id 3. On an empty list index 0 is out of range and the indexer throws.
    /// </summary>
    public DivisionOfficialMatch GetOfficalMatchFromId(int id)
    {
        if (null == getQuestStatusOutDto)
        {
            return null;
        }
        if (null == getQuestStatusOutDto.officialMatches)
        {
            return null;
        }

        int index = GetOfficalMatchIndexFromId(id);
        return getQuestStatusOutDto.officialMatches[index];
    }

    /// <summary>
    /// Number of official matches in the cached status, 0 when there is none.
    /// </summary>
    public int GetOfficalMatchNum()
    {
        if (null == getQuestStatusOutDto)
        {
            return 0;
        }
        if (null == getQuestStatusOutDto.officialMatches)
        {
            return 0;
        }

        return getQuestStatusOutDto.officialMatches.Count;
    }

    /// <summary>
    /// Returns the cached list itself, sorted by id, so changes by the caller change the cached
    /// status.
    /// </summary>
    public List<DivisionOfficialMatch> GetOfficalMatchList()
    {
        if (null == getQuestStatusOutDto)
        {
            return null;
        }
        if (null == getQuestStatusOutDto.officialMatches)
        {
            return null;
        }

        return getQuestStatusOutDto.officialMatches;
    }
    
    /// <summary>
    /// Linear search over the sorted list. It returns 0 both for a match at index 0 and for no
    /// match or no status, so callers cannot tell the two apart.
    /// </summary>
    public int GetOfficalMatchIndexFromId(int id)
    {
        if (null == getQuestStatusOutDto)
        {
            return 0;
        }
        if (null == getQuestStatusOutDto.officialMatches)
        {
            return 0;
        }
        
        for (int i = 0; i < getQuestStatusOutDto.officialMatches.Count; ++i)
        {
            if (getQuestStatusOutDto.officialMatches[i].config.id == id)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Same search and same 0 fallback, but over a status passed in, for example
    /// PrevGetQuestStatusOutDto, instead of the cached one.
    /// </summary>
    public int GetOfficalMatchIndexFromId(GetQuestStatusOutDto dto, int id)
    {
        if (null == dto)
        {
            return 0;
        }
        if (null == dto.officialMatches)
        {
            return 0;
        }
        
        for (int i = 0; i < dto.officialMatches.Count; ++i)
        {
            if (dto.officialMatches[i].config.id == id)
            {
                return i;
            }
        }
        return 0;
    }

    //対戦相手の最初のデッキを返却する
    static public Deck GetFirstDeckFromQuestStatus(PublicUser opponent)
    {
        if (null == opponent)
        {
            return null;
        }
        if (null == opponent.players)
        {
            return null;
        }
        if (null == opponent.players.decks)
        {
            return null;
        }

        if (0 >= opponent.players.decks.Count)
        {
            return null;
        }

        foreach (var deck in opponent.players.decks)
        {
            return deck.Value;
        }

        return null;

    }

    /// <summary>
    /// Scans every player and compares inventoryId instead of looking up by key, so it finds a
    /// player even if the dictionary key differs from the player's own inventoryId; null when none
    /// matches or any level is missing.
    /// </summary>
    static public Player GetOpponentPlayerFromInventoryId(PublicUser opponent, int invId)
    {
        if (null == opponent)
        {
            return null;
        }

        if (null == opponent.players)
        {
            return null;
        }

        if (null == opponent.players.playersByInventoryId)
        {
            return null;
        }

        foreach(var player in opponent.players.playersByInventoryId)
        {
            if (player.Value.inventoryId == invId)
            {
                return player.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Thin wrapper that looks up the config player by config id through PlayerProxy.
    /// </summary>
    static public ConfigPlayer GetConfigPlayerIndexFromMD(int configPlayerId)
    {
        ConfigPlayer config = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(configPlayerId);
        return config;
    }

    /// <summary>
    /// Each of these ready checks only compares matchType with one value; nothing else about the
    /// match is checked.
    /// </summary>
    private bool IsExhibitionMatchReady()
    {
        return (MatchTypes.Exhibition == matchType);
    }

    private bool IsFriendlyMatchReady()
    {
        return (MatchTypes.Friendly == matchType);
    }    
    
    private bool IsSpecialMatchReady()
    {
        return (MatchTypes.Special == matchType);
    }    

    private bool IsPvpMatchReady()
    {
        return (MatchTypes.Pvp == matchType);
    }

    /** 選択された対戦相手の所属する選手リストを取得 */
    public Dictionary<int,Player> GetOpponentPlayersByInvId() 
    {
        // Only the Exhibition branch checks for null; every other branch reads its source chain
        // directly, so that source must already be filled. Invalid falls through to null.
        switch (matchType)
        {
        case MatchTypes.Exhibition:
            if (null == exhibitionOpponent)
            {
                return null;
            }
            if (null == exhibitionOpponent.players)
            {
                return null;
            }
            return exhibitionOpponent.players.playersByInventoryId;

        case MatchTypes.QuestLeague:
            // Needs selectQuestLeagueMatch set, or this throws.
            return selectQuestLeagueMatch.opponent.players.playersByInventoryId;

        case MatchTypes.Friendly:
            // Friendly players come from FriendProxy.selectedPlayers, while GetSelectOpponent
            // takes the friendly opponent from FriendProxy.getPublicProfileOutDto.user, so these
            // are two separate sources that must both be filled.
            return SingletonMono<FriendProxy>.instance.selectedPlayers.playersByInventoryId;

        case MatchTypes.Special:
            return specialMatchOpponent.players.playersByInventoryId;

        case MatchTypes.Pvp:
            return SingletonMono<PvpLeagueProxy>.instance.OpponentDto.opponent.players.playersByInventoryId;
        case MatchTypes.Divergence:
            return divergenceOpponent.players.playersByInventoryId;
        case MatchTypes.Adventure:
            return SingletonMono<AdventureProxy>.instance.GetAdventureOpponentOutDto.opponent.players.playersByInventoryId;
        }
        return null;
    }

	/** 選択された対戦相手のPublicUserを取得　対戦相手が所属するクラブの情報が取れると思ってほしい*/
	public PublicUser GetSelectOpponent() 
	{
		// Same sources as GetOpponentPlayersByInvId but one level up. A league match with no
		// selection breaks out to null; the other branches return their source even if it is null.
		switch( matchType )
		{
		case MatchTypes.Exhibition:
			return exhibitionOpponent;

		case MatchTypes.QuestLeague:
            if (null != selectQuestLeagueMatch)
            {
                return selectQuestLeagueMatch.opponent;
            }
            break;

		case MatchTypes.Friendly:
			return SingletonMono<FriendProxy>.instance.getPublicProfileOutDto.user;

        case MatchTypes.Special:
            return specialMatchOpponent;

		case MatchTypes.Pvp:
			return SingletonMono<PvpLeagueProxy>.instance.OpponentDto.opponent;
        case MatchTypes.Divergence:
            return divergenceOpponent;
        case MatchTypes.Adventure:
            return SingletonMono<AdventureProxy>.instance.GetAdventureOpponentOutDto.opponent;
		}
		return null;
	}


	/** 選択された対戦相手のデッキ情報を取得 */
	public Dictionary<int, Deck> GetOpponentDecks()
	{
		// Same branches and null rules as GetOpponentPlayersByInvId, returning the decks
		// dictionary instead of the players.
		switch( matchType )
		{
		case MatchTypes.Exhibition:
            if (null == exhibitionOpponent)
            {
                return null;
            }
            if (null == exhibitionOpponent.players)
            {
                return null;
            }
            return exhibitionOpponent.players.decks;

		case MatchTypes.QuestLeague:
			return selectQuestLeagueMatch.opponent.players.decks;

		case MatchTypes.Friendly:
			return SingletonMono<FriendProxy>.instance.selectedPlayers.decks;

        case MatchTypes.Special:
            return specialMatchOpponent.players.decks;

		case MatchTypes.Pvp:
			return SingletonMono<PvpLeagueProxy>.instance.OpponentDto.opponent.players.decks;
        case MatchTypes.Divergence:
            return divergenceOpponent.players.decks;
        case MatchTypes.Adventure:
            return SingletonMono<AdventureProxy>.instance.GetAdventureOpponentOutDto.opponent.players.decks;
		}
		return null;
	}
    /// <summary>
    /// 相手のデッキの情報から相手のデッキ画面用のデッキ情報を作る(アクティブデッキのIDが１以外なら変更するデータを作る)。
    /// </summary>
    public Dictionary<int, Deck> GetOpponentDecksForTeamDeckScreen( Dictionary<int, Deck> opponentDecks)
    {
        // Expects exactly one deck. If its deckId is already 1, the same dictionary is returned.
        // Otherwise DeckProxy makes a clone, it is emptied, and the deck is stored under key 1:
        // {7: deck with deckId 7} becomes {1: that deck}. An empty dictionary leaves Current at
        // its default, so reading deckId throws.
        DebugUtils.Assert( opponentDecks.Count == 1 , "Opponent should only have one deck", DebugUtils.Hockey.SEND_ALWAYS ) ;
        var enDecks = opponentDecks.GetEnumerator();
        enDecks.MoveNext() ;
        var activeDeck = enDecks.Current.Value ;
        if( activeDeck.deckId == 1 ) return opponentDecks ;

        // The entry put under key 1 is the Deck object from opponentDecks, not one from the clone,
        // and its own deckId stays as it was.
        var ret = SingletonMono<DeckProxy>.instance.CloneDecks(opponentDecks) ;
        ret.Clear();
        ret[1] = activeDeck;
        return ret;

    }

    // 対戦相手のKADAIMANAGER情報を返却
    public ConfigKadaiManager GetOpponentConfigKadaiManager() 
	{
        // Needs a resolvable opponent whose players carry kadaiManager; the manager id is then
        // looked up in KadaiProxy.
        return SingletonMono<KadaiProxy>.instance.GetConfigKadaiManagerById(GetSelectOpponent().players.kadaiManager.managerId);
	}

    // 自分のデッキ情報
    public Deck GetChosenDeck()
    {
        // Reads from DeckProxy's local decks, while SetChosenDeck writes straight into FoxUser's
        // decks; both use the same ChosenDeckId, with 0 mapped to 1.
        return SingletonMono<DeckProxy>.instance.GetLocalDeck(ChosenDeckId);
    }
    public void SetChosenDeck(Deck deck)
    {
        SingletonMono<GameWork>.instance.FoxUser.players.decks[ChosenDeckId] = deck;
    }

    // 対戦相手のデッキ情報を返却
    public Deck GetOpponentDeck() 
	{
        // Null when the opponent's decks are missing. Otherwise it indexes by the opponent's
        // currentTeamDeckId as is, with no 0-to-1 mapping as in ChosenDeckId, so a key that is not
        // present makes the Dictionary indexer throw KeyNotFoundException.
        var opponentDecks = GetOpponentDecks() ;
        if ((object)opponentDecks == null) return null ;
		int opponentTeamDeckId = GetSelectOpponent().players.currentTeamDeckId;
		return opponentDecks[ opponentTeamDeckId ];
	}


    /// <summary>
    /// Orders by ascending config id through subtraction: a negative result puts a first.
    /// </summary>
    private int DivisionOfficialMatchCompareByID(DivisionOfficialMatch a, DivisionOfficialMatch b)
	{
        return (a.config.id - b.config.id);
	}

	/// <summary>
	/// Same ascending order for divisions, by id.
	/// </summary>
	private int DivisionInfoCompareByID(Division a, Division b)
	{
		return (a.id - b.id);
    }

    /// <summary>
    /// Sorts officialMatches in place, so every holder of the list sees the new order. List.Sort is
    /// not stable, so entries with equal ids may come out in either order.
    /// </summary>
    public void PostProcGetQuestStatus()
    {
        if (null == getQuestStatusOutDto)
        {
            return;
        }

        if (null != getQuestStatusOutDto.officialMatches)
        {
            getQuestStatusOutDto.officialMatches.Sort(DivisionOfficialMatchCompareByID);
        }

    }


    /// <summary>
    /// Stores the result only for get_quest_status; the as-cast gives null for any other type, and
    /// the setter sorts the list. The communication mark is hidden for every command, not only this
    /// one.
    /// </summary>
    public void RequestCompletedForGetQuestStatus(HttpCommand command, object result)
    {
        DebugUtils.Log("*************************************");
        DebugUtils.Log("RequestCompletedForGetQuestStatus");

        if (HttpCommand.get_quest_status == command)
        {
            getQuestStatusOutDto = result as GetQuestStatusOutDto;
            completedQuestStatus = true;
            isRequestQuestStatus = false;
        }
        SingletonMono<CommMarkPanel>.instance.SetDisp(false);

    }

    /// <summary>
    /// Starts texture downloads for the players of the next match, reading from DivergenceProxy,
    /// the cached quest status or AdventureProxy by type. A missing or empty forthcomingPlayers
    /// list returns without doing anything, and other types do nothing.
    /// </summary>
    public void DownloadNextMatchPlayers()
    {
        switch (matchType)
        {
        case MatchTypes.Divergence:
            if ((null == SingletonMono<DivergenceProxy>.instance.NowGetDivergenceMatchOutDto) ||
                (null == SingletonMono<DivergenceProxy>.instance.NowGetDivergenceMatchOutDto.forthcomingPlayers) ||
                (0 == SingletonMono<DivergenceProxy>.instance.NowGetDivergenceMatchOutDto.forthcomingPlayers.Count))
            {
                return;
            }
            SingletonMono<PlayerItemTextureLoader>.instance.DownloadPlayerTextures(SingletonMono<DivergenceProxy>.instance.NowGetDivergenceMatchOutDto.forthcomingPlayers);
            break;
        case MatchTypes.QuestLeague:
            if ((null == getQuestStatusOutDto) ||
                (null == getQuestStatusOutDto.forthcomingPlayers) ||
                (0 == getQuestStatusOutDto.forthcomingPlayers.Count))
            {
                return;
            }
            SingletonMono<PlayerItemTextureLoader>.instance.DownloadPlayerTextures(getQuestStatusOutDto.forthcomingPlayers);
            break;
        case MatchTypes.Adventure:
            if ((null == SingletonMono<AdventureProxy>.instance.NowGetAdventureLeagueStatus) ||
                (null == SingletonMono<AdventureProxy>.instance.NowGetAdventureLeagueStatus.forthcomingPlayers) ||
                (0 == SingletonMono<AdventureProxy>.instance.NowGetAdventureLeagueStatus.forthcomingPlayers.Count))
            {
                return;
            }
            SingletonMono<PlayerItemTextureLoader>.instance.DownloadPlayerTextures(SingletonMono<AdventureProxy>.instance.NowGetAdventureLeagueStatus.forthcomingPlayers);
            break;
        }
    }

    /// <summary>
    /// Divergence maps to MatchType.PROMOTION; Invalid and any value not listed give
    /// MatchType.NONE.
    /// </summary>
    private MatchType ServerMatchTypeFromMatchProxyMatchTypes()
    {
        switch (matchType)
        {
        case MatchTypes.Exhibition:
            return MatchType.EXHIBITION_MATCH;
        case MatchTypes.QuestLeague:
            return MatchType.QUEST;
        case MatchTypes.Friendly:
            return MatchType.FRIEND;
        case MatchTypes.Special:
            return MatchType.SPECIAL_MATCH;
        case MatchTypes.Pvp:
            return MatchType.PVP;
        case MatchTypes.Divergence:
            return MatchType.PROMOTION;
        case MatchTypes.Adventure:
            return MatchType.ADVENTURE_LEAGUE;
        }
        return MatchType.NONE;
    }

    /// <summary>
    /// Replaces the dictionary of scoring times and saves, so goals from the previous match are not
    /// carried into the new one.
    /// </summary>
    private void ResetMatchScoredTime()
    {
        SingletonMono<UserData>.instance.matchScoredTime = new Dictionary<Period, List<int>>();
        SingletonMono<UserData>.instance.Save(false);
    }

    /// <summary>得点した時間をセッティングする</summary>
    public void AddScoredTime(Period period, int time)
    {
        // Creates the list for a period on its first goal and appends after that: AddScoredTime(p,
        // 12) then AddScoredTime(p, 40) leaves [12, 40]. UserData is saved after every goal.
        if (!SingletonMono<UserData>.instance.matchScoredTime.ContainsKey(period))
        {
            SingletonMono<UserData>.instance.matchScoredTime.Add(period, new List<int> { time });
        }
        else
        {
            SingletonMono<UserData>.instance.matchScoredTime[period].Add(time);
        }
        SingletonMono<UserData>.instance.Save(false);
    }

    public List<int> GetScoredTimes(Period period)
    {
        // Null means no goal in that period; otherwise the stored list itself is returned.
        if (!SingletonMono<UserData>.instance.matchScoredTime.ContainsKey(period)) return null;
        return SingletonMono<UserData>.instance.matchScoredTime[period];
    }

    /// <summary>
    /// Builds a skip check with the deck, the EventProxy MD5 and the server match type, then adds
    /// the ids for the current type; Exhibition and Friendly add none. A league check needs the
    /// cached quest status. The reply is not one of the types OnHttpSuccess handles, so it only
    /// reaches completedCallback.
    /// </summary>
    public void CheckIsMatchSkippable()
    {
        CheckMatchSkippableInDto param = new CheckMatchSkippableInDto();
        param.deckId        = ChosenDeckId;
        param.eventsMd5     = SingletonMono<EventProxy>.instance.GetMd5();
        param.matchType     = ServerMatchTypeFromMatchProxyMatchTypes();
        param.skipMatch     = true;

        switch (matchType)
        {
        case MatchTypes.Exhibition:
            // NOP
            break;
        case MatchTypes.QuestLeague:
            param.divisionId    = getQuestStatusOutDto.currentDivisionId;
            param.matchId       = getQuestStatusOutDto.currentOfficialMatchId;
            break;
        case MatchTypes.Friendly:
            // NOP
            break;
        case MatchTypes.Special:
            param.matchId       = specialMatchStageId;
            break;
        case MatchTypes.Pvp:
            param.leagueId      = SingletonMono<PvpLeagueProxy>.instance.CurrentLeagueId;
            param.opponentId    = SingletonMono<PvpLeagueProxy>.instance.CurrentOpponentId;
            break;
        case MatchTypes.Divergence:
            param.eventId       = divergenceEventId;
            param.matchId       = divergenceStageId;
            break;
        case MatchTypes.Adventure:
            param.divisionId    = SingletonMono<AdventureProxy>.instance.NowLeagueId;
            param.matchId       = SingletonMono<AdventureProxy>.instance.SelectAdventureStage.id;
            break;
        }

        param.deckId            = ChosenDeckId;

        httpSendRequest.Send<CheckMatchSkippableOutDto>(HttpCommand.check_match_skippable, param);
    }

    /// <summary>
    /// Order matters: the user and deck snapshot is taken first, then scoring times are cleared,
    /// then the start request for the type is sent. Friendly and Special expect their own reply
    /// types, which OnHttpSuccess turns into a StartMatchOutDto.
    /// </summary>
    public void StartMatch(bool skipMatch)
    {
        SaveCurrentUserData();

        ResetMatchScoredTime();

        switch (matchType)
        {
        case MatchTypes.Exhibition:
            {
                DebugUtils.Log("START MATCH");
                StartExhibitionMatchInDto dto = new StartExhibitionMatchInDto();
                dto.deckId      = ChosenDeckId;
                dto.matchId     = SingletonMono<MatchProxy>.instance.exhibitionMatchId;
                dto.storyId     = SingletonMono<MatchProxy>.instance.exhibitionStoryId ;
                dto.turn        = SingletonMono<MatchProxy>.instance.exhibitionTurnNo;
                dto.skipMatch   = skipMatch;
                DebugUtils.Log("START EXHIBITION MATCH");
                httpSendRequest.Send<StartMatchOutDto>( HttpCommand.start_exhibition_match, dto);
            }
            break;

        case MatchTypes.QuestLeague:
            {
                DebugUtils.Log("START MATCH with deck " + ChosenDeckId);
                StartDivisionMatchInDto dto = new StartDivisionMatchInDto();
                dto.deckId      = ChosenDeckId;
                // The league start reads the current division and match from the cached quest
                // status, so it must be present.
                dto.divisionId  = getQuestStatusOutDto.currentDivisionId;
                dto.matchId     = getQuestStatusOutDto.currentOfficialMatchId;
                dto.skipMatch   = skipMatch;
                DebugUtils.Log("START OFFICIAL MATCH");
                httpSendRequest.Send<StartMatchOutDto>( HttpCommand.start_official_match, dto);
            }
            break;

        case MatchTypes.Friendly:
            {
                DebugUtils.Log("START MATCH with deck " + ChosenDeckId);
                StartFriendlyMatchInDto dto = new StartFriendlyMatchInDto();
                dto.friendId    = SingletonMono<FriendProxy>.instance.selectedId;
                dto.deckId      = ChosenDeckId;
                dto.skipMatch   = skipMatch;
                DebugUtils.Log("START FRIENDLY MATCH");
                httpSendRequest.Send<StartFriendlyMatchOutDto>( HttpCommand.start_friendly_match, dto);
            }
            break;

        case MatchTypes.Special:
            {
                DebugUtils.Log("START MATCH with deck " + ChosenDeckId);
                // Special matches are started as a quest stage, with stageId taken from
                // specialMatchStageId.
                StartQuestStageInDto dto = new StartQuestStageInDto();
                dto.stageId   = this.specialMatchStageId;
                dto.deckId    = this.ChosenDeckId;
                dto.skipMatch = skipMatch;
                DebugUtils.Log("START SPECIAL MATCH");
                httpSendRequest.Send<StartSpecialQuestStageOutDto>( HttpCommand.start_special_quest, dto);
            }
            break;


        case MatchTypes.Pvp:
			{
				DebugUtils.Log("START MATCH with deck " + ChosenDeckId);
                PvpStartMatchInDto dto = new PvpStartMatchInDto();
				dto.leagueId = SingletonMono<PvpLeagueProxy>.instance.CurrentLeagueId;
				dto.opponentId = SingletonMono<PvpLeagueProxy>.instance.CurrentOpponentId;
				dto.deckId = ChosenDeckId;
                dto.skipMatch = skipMatch;

                DebugUtils.Log("START PVP MATCH");
                httpSendRequest.Send<StartMatchOutDto>( HttpCommand.pvp_start_match, dto);
            }
            break;
        case MatchTypes.Divergence:
            {
                DebugUtils.Log("START MATCH with deck " + ChosenDeckId);
                StartDivergenceMatchInDto dto = new StartDivergenceMatchInDto();
                dto.stageId    = divergenceStageId;
                dto.eventId    = divergenceEventId;
                dto.deckId      = ChosenDeckId;
                dto.skipMatch   = skipMatch;
                DebugUtils.Log("START DIVERGENCE MATCH");
                httpSendRequest.Send<StartMatchOutDto>(HttpCommand.select_and_start_divergence_match, dto);
            }
            break;
        case MatchTypes.Adventure:
            {
                DebugUtils.Log("START MATCH with deck " + ChosenDeckId);
                // Adventure matches reuse the division start DTO, filled with the adventure league
                // id and the id of the selected stage.
                StartDivisionMatchInDto dto = new StartDivisionMatchInDto();
                dto.divisionId  = SingletonMono<AdventureProxy>.instance.NowLeagueId;
                dto.matchId     = SingletonMono<AdventureProxy>.instance.SelectAdventureStage.id;
                dto.deckId      = ChosenDeckId;
                dto.skipMatch   = skipMatch;
                DebugUtils.Log("START ADVENTURE MATCH");
                httpSendRequest.Send<StartMatchOutDto>(HttpCommand.start_adventure_match, dto);
            }
            break;
        }

        // These run right after the send, before any reply, so the next
        // RequestQuestStatusIfNoneAvailable fetches a new status and the result animations can
        // play again for this match.
        completedQuestStatus = false;
        isRequestQuestStatus = false;
        isVisibledKadaiStatusAnimation = false;
        isVisibledTeamRateChangeAnimation = false;

        // Substitution tracking is started for the new match; OnHttpSuccess later applies any
        // substituted players to the deck.
        SingletonMono<MatchSummaryProxy>.instance.BeginSubstututions();
    }

    /// <summary>試合開始時のユーザーデータを保存</summary>
    public void SaveCurrentUserData()
    {
		// JsonParser.DeepCopy makes a separate object, so later changes to FoxUser do not change
		// PreviousFoxUser, and StartMatchCopy gets a cloned dictionary of the chosen local deck.
		PreviousFoxUser = JsonParser.DeepCopy( SingletonMono<GameWork>.instance.FoxUser );
		StartMatchCopy = SingletonMono<DeckProxy>.instance.CloneDecks( SingletonMono<DeckProxy>.instance.GetChosenLocalDeck( ChosenDeckId ) );
    }



    // 今の対戦リーグのMatch数から最大ポイントを計算
	public int GetMaximumPointsWinInDivision(GetQuestStatusOutDto dto)
	{

		// Number of official matches times the points for a win: with 10 matches and a pointsWin
		// of 3 the maximum would be 30. A null status or missing master data gives 0.
		int matchNum = GetMatchNumInDivision(dto);
		
		int maximum = matchNum * GetConstPointsWin();
		return maximum;
	}

	private int GetMatchNumInDivision(GetQuestStatusOutDto dto)
	{
		if ((null != dto) && (null != dto.officialMatches))
		{
            return dto.officialMatches.Count;    
		}
		return 0;
	}

	public int GetConstPointsWin()
	{
        // All three point getters read configQuests from the server master database and give 0
        // while it is not loaded.
        ServerMasterDatabase db = ServerMasterData.GetDatabase();
        if (null == db)
        {
           return 0;       
        }

        return db.ConfigGame.configQuests.pointsWin;
	}

	public int GetConstPointsLose()
	{
        ServerMasterDatabase db = ServerMasterData.GetDatabase();
        if (null == db)
        {
            return 0;
        }
        return db.ConfigGame.configQuests.pointsLoss;
	}

	public int GetConstPointsDraw()
	{
        ServerMasterDatabase db = ServerMasterData.GetDatabase();
        if (null == db)
        {
            return 0;
        }
        return db.ConfigGame.configQuests.pointsDraw;
	}

	/// <summary>
	/// Reports an exhibition end. The Match carries only the scores, the deck id and the resume
	/// flag; the other fields are sent as 0 or empty strings. The callback is passed to
	/// SetCompleteCallback before Send so it is in place when the reply arrives.
	/// </summary>
	public void EndExhibitionDivisionMatch(int homeScore, int awayScore, RequestCompleted callback, ResumeMode resumeMode = ResumeMode.OFF, bool useDebugApi = false)
	{
        DebugUtils.Log("END EXHIBITION MATCH");

		EndExhibitionMatchInDto endDto = new EndExhibitionMatchInDto();
		endDto.storyId = SingletonMono<MatchProxy>.instance.exhibitionStoryId;
		endDto.matchId = SingletonMono<MatchProxy>.instance.exhibitionMatchId;
		endDto.isTutorial = false;
		endDto.skip = SkipType.NORMAL;
		endDto.match = new Match();
		endDto.match.homeScore = homeScore;
		endDto.match.awayScore = awayScore;
		endDto.match.homeDeckId = ChosenDeckId;
		endDto.match.choiceRewardTotal = 0;
		endDto.match.choiceHistoryString = string.Empty;
		endDto.match.substitutionInputs = string.Empty;
		endDto.match.roleChangesInput = string.Empty;
		endDto.match.homeDeckPower = 0;
		endDto.match.awayDeckPower = 0;
		endDto.match.resume = (resumeMode == ResumeMode.ON);
        
        SetCompleteCallback(callback);
        
       	httpSendRequest.Send<EndExhibitionDivisionMatchOutDto>( HttpCommand.end_exhibition_match, endDto);

	}

    /// <summary>
    /// Forces the league type and takes the quest status from the login reply, when there is one,
    /// so the sorted list matches the server. It then selects the current official match (index 0
    /// if not found) and sends an official end with a 0-0 score and ResumeMode.ON.
    /// </summary>
    public void ResumeOfficialDivisionMatch(RequestCompleted callback)
    {
        SingletonMono<MatchProxy>.instance.matchType = MatchTypes.QuestLeague;
        LoginOutDto dto = SingletonMono<HomeProxy>.instance.LoginOutDto;
        if (null != dto)
        {
            this.getQuestStatusOutDto = dto.currentQuestStatus;
        }

        List<DivisionOfficialMatch> officialMatches = SingletonMono<MatchProxy>.instance.GetOfficalMatchList();
        int id = SingletonMono<MatchProxy>.instance.GetCurrentOfficalMatchId();
        int index = SingletonMono<MatchProxy>.instance.GetOfficalMatchIndexFromId(id);
        // GetOfficalMatchList gives null when the status has no matches, so a status with
        // officialMatches must be present here.
        SingletonMono<MatchProxy>.instance.selectQuestLeagueMatch = officialMatches[index];
        
        int homeScore = 0;
        int awayScore = 0;
        SingletonMono<MatchProxy>.instance.EndOfficialDivisionMatch(homeScore, awayScore, (HttpCommand endCommand, object endResult) =>
        {
            // The wrapper clears the match-in-progress marker in HomeProxy and both quest-status
            // flags before the caller's callback runs, so the next status request refetches.
            SingletonMono<HomeProxy>.instance.ClearMatchTypeInProgress();
            SingletonMono<MatchProxy>.instance.completedQuestStatus = false;
            SingletonMono<MatchProxy>.instance.isRequestQuestStatus = false;
            callback(endCommand, endResult);
        }, ResumeMode.ON);
    }

	public void EndOfficialDivisionMatch(int homeScore, int awayScore, RequestCompleted callback, ResumeMode resumeMode = ResumeMode.OFF, bool useDebugApi = false)
	{
        DebugUtils.Log("END OFFICIAL MATCH");
        this.GradeResult = GradeResultMode.None;

		EndDivisionMatchInDto endDto = new EndDivisionMatchInDto();
		// Division and match ids come from the cached quest status, so a league end needs it, as
		// the start does.
		endDto.divisionId = getQuestStatusOutDto.currentDivisionId;
		endDto.matchId = getQuestStatusOutDto.currentOfficialMatchId;
		endDto.isTutorial = false;
		endDto.skip = SkipType.NORMAL;
		endDto.match = new Match();
		endDto.match.homeScore = homeScore;
		endDto.match.awayScore = awayScore;
		endDto.match.homeDeckId = ChosenDeckId;
		endDto.match.choiceRewardTotal = 0;
		endDto.match.choiceHistoryString = string.Empty;
		endDto.match.substitutionInputs = string.Empty;
		endDto.match.roleChangesInput = string.Empty;
		endDto.match.homeDeckPower = 0;
		endDto.match.awayDeckPower = 0;
		endDto.match.resume = (resumeMode == ResumeMode.ON);

        SetCompleteCallback(callback);

        HttpCommand command = HttpCommand.end_official_match;

		httpSendRequest.Send<EndOfficialDivisionMatchOutDto>( command, endDto);
	}

	public void EndFriendlyDivisionMatch(int homeScore, int awayScore, RequestCompleted callback, ResumeMode resumeMode = ResumeMode.OFF, bool useDebugApi = false)
	{
        DebugUtils.Log("END FRIENDLY MATCH");
        // Local decks are restored through DeckProxy before the friendly end request is built.
        SingletonMono<DeckProxy>.instance.RestoreLocalDecks();

		InteractiveMatchInDto endDto = new InteractiveMatchInDto();
		endDto.skip = SkipType.NORMAL;
		endDto.match = new Match();
		endDto.match.homeScore = homeScore;
		endDto.match.awayScore = awayScore;
		endDto.match.homeDeckId = ChosenDeckId;
		endDto.match.choiceRewardTotal = 0;
		endDto.match.choiceHistoryString = string.Empty;
		endDto.match.substitutionInputs = string.Empty;
		endDto.match.roleChangesInput = string.Empty;
		endDto.match.homeDeckPower = 0;
		endDto.match.awayDeckPower = 0;
		endDto.match.resume = (resumeMode == ResumeMode.ON);
        
        SetCompleteCallback(callback);

		httpSendRequest.Send<EndFriendlyMatchOutDto>( HttpCommand.end_friendly_match, endDto);
	}

    public void EndSpecialDivisionMatch(int homeScore, int awayScore, RequestCompleted callback, ResumeMode resumeMode = ResumeMode.OFF, bool useDebugApi = false)
    {
        DebugUtils.Log("END SPECIAL MATCH");

        // Special matches end as a quest stage identified by specialMatchStageId; the Match is
        // filled the same way as in the other end requests.
        EndQuestStageInDto endDto = new EndQuestStageInDto();
        endDto.isTutorial = false ;
        endDto.stageId  = this.specialMatchStageId;
        endDto.skip     = SkipType.NORMAL;
        endDto.match    = new Match();
        endDto.match.homeScore = homeScore;
        endDto.match.awayScore = awayScore;
        endDto.match.homeDeckId = ChosenDeckId;
        endDto.match.choiceRewardTotal = 0;
        endDto.match.choiceHistoryString = string.Empty;
        endDto.match.substitutionInputs = string.Empty;
        endDto.match.roleChangesInput = string.Empty;
        endDto.match.homeDeckPower = 0;
        endDto.match.awayDeckPower = 0;
        endDto.match.resume = (resumeMode == ResumeMode.ON);
        
		SetCompleteCallback(callback);

		httpSendRequest.Send<EndSpecialQuestStageOutDto>( HttpCommand.end_special_quest, endDto);
	}

	/// <summary>
	/// The only end request that also carries penalty shoot-out scores; the league id comes from
	/// PvpLeagueProxy.
	/// </summary>
	public void EndPvpLeagueMatch(int homeScore, int awayScore, int homePkScore, int awayPkScore, RequestCompleted callback, ResumeMode resumeMode = ResumeMode.OFF, bool useDebugApi = false)
    {
        DebugUtils.Log("END PVP MATCH");

		PvpEndMatchInDto endDto = new PvpEndMatchInDto();
		endDto.leagueId = SingletonMono<PvpLeagueProxy>.instance.CurrentLeagueId;
		endDto.skip = SkipType.NORMAL;
		endDto.match = new Match();
		endDto.match.homeScore = homeScore;
		endDto.match.awayScore = awayScore;
		endDto.match.homePkScore = homePkScore;
		endDto.match.awayPkScore = awayPkScore;
		endDto.match.homeDeckId = ChosenDeckId;
		endDto.match.choiceRewardTotal = 0;
		endDto.match.choiceHistoryString = string.Empty;
		endDto.match.substitutionInputs = string.Empty;
		endDto.match.roleChangesInput = string.Empty;
		endDto.match.homeDeckPower = 0;
		endDto.match.awayDeckPower = 0;
		endDto.match.resume = (resumeMode == ResumeMode.ON);
        
        SetCompleteCallback(callback);

		httpSendRequest.Send<PvpEndMatchOutDto>( HttpCommand.pvp_end_match, endDto);
	}

    public void EndDivergenceMatch(int homeScore, int awayScore, RequestCompleted callback, ResumeMode resumeMode = ResumeMode.OFF, bool useDebugApi = false)
    {
        DebugUtils.Log("END DIVERGENCE MATCH");
        // Sends only the event id, with no stage id and no skip type, together with the usual
        // Match fields.
        EndDivergenceMatchInDto endDto = new EndDivergenceMatchInDto();
        endDto.eventId = divergenceEventId;
        endDto.match = new Match();
        endDto.match.homeScore = homeScore;
        endDto.match.awayScore = awayScore;
        endDto.match.homeDeckId = ChosenDeckId;
        endDto.match.choiceRewardTotal = 0;
        endDto.match.choiceHistoryString = string.Empty;
        endDto.match.substitutionInputs = string.Empty;
        endDto.match.roleChangesInput = string.Empty;
        endDto.match.homeDeckPower = 0;
        endDto.match.awayDeckPower = 0;
        endDto.match.resume = (resumeMode == ResumeMode.ON);

        SetCompleteCallback(callback);

        httpSendRequest.Send<EndDivergenceMatchOuput>(HttpCommand.end_divergence_match, endDto);
    }
    public void EndAdventureMatch(int homeScore, int awayScore, RequestCompleted callback, ResumeMode resumeMode = ResumeMode.OFF, bool useDebugApi = false)
    {
        DebugUtils.Log("END ADVENTURE MATCH");
        // Reuses the division end DTO without setting a division or match id; only the Match
        // fields are filled.
        EndDivisionMatchInDto endDto = new EndDivisionMatchInDto();
        endDto.match = new Match();
        endDto.match.homeScore = homeScore;
        endDto.match.awayScore = awayScore;
        endDto.match.homeDeckId = ChosenDeckId;
        endDto.match.choiceRewardTotal = 0;
        endDto.match.choiceHistoryString = string.Empty;
        endDto.match.substitutionInputs = string.Empty;
        endDto.match.roleChangesInput = string.Empty;
        endDto.match.homeDeckPower = 0;
        endDto.match.awayDeckPower = 0;
        endDto.match.resume = (resumeMode == ResumeMode.ON);

        // The explicit cast throws if the reply is not an EndAdventureMatchOutDto. When the
        // general tutorial is finished, the league tutorial is not, and the reply lists unlocked
        // managers, IsWaitingLeagueTutorial is set before the caller's callback runs.
        SetCompleteCallback((endCommand,endResult)=>
        {
            EndAdventureMatchOutDto tmp = (EndAdventureMatchOutDto)endResult;
            if (SingletonMono<TutorialProxy>.instance.IsTutorialFinished &&
                !SingletonMono<TutorialProxy>.instance.IsMatchLeagueTutorialFinished &&
                null != tmp.unlockedKadaiManagers)
            {
                SingletonMono<TutorialProxy>.instance.IsWaitingLeagueTutorial = true;
            }
            callback(endCommand, endResult);
        });

        httpSendRequest.Send<EndAdventureMatchOutDto>(HttpCommand.end_adventure_match, endDto);
    }

    /// <summary>
    /// Never returns null: a missing reply, a reply of another type, or a null or empty list all
    /// give a new empty list.
    /// </summary>
    private List<UpgradedKadai> LastUpgradedKadaiList()
    {
        List<UpgradedKadai> upgradedKadaiList = new List<UpgradedKadai>();

        // EXHIBITIONでのみ使用するので問題ない
        EndExhibitionDivisionMatchOutDto dto = EndMatchOutDto as EndExhibitionDivisionMatchOutDto;
        if ((null == dto) || (null == dto.upgradedKadaiList) || (0 == dto.upgradedKadaiList.Count))
        {
            return upgradedKadaiList;
        }

        return dto.upgradedKadaiList;
    }

    /// <summary>
    /// Same empty-list fallback as LastUpgradedKadaiList, but for an official league end reply.
    /// </summary>
    private List<DroppedKadai> LastDroppedKadaiList()
    {
        List<DroppedKadai> droppedKadaiList = new List<DroppedKadai>();

        // LEAGUEでのみ使用するので問題ない
        EndOfficialDivisionMatchOutDto dto = EndMatchOutDto as EndOfficialDivisionMatchOutDto;
        if ((null == dto) || (null == dto.droppedKadaiList) || (0 == dto.droppedKadaiList.Count))
        {
            return droppedKadaiList;
        }

        return dto.droppedKadaiList;
    }

	/// <summary>
	/// Exhibition matches read upgraded entries and every other type reads dropped entries; for
	/// types whose end reply is not an official league reply, the dropped list is empty.
	/// </summary>
	public List<KadaiProxy.PlayerKadai> LastKadaiList()
	{
		if( matchType == MatchTypes.Exhibition )
		{
            return SingletonMono<KadaiProxy>.instance.GetPlayerKadaisFromUpgradedKadaiList(LastUpgradedKadaiList());
		}
		else
		{
            return SingletonMono<KadaiProxy>.instance.GetPlayerKadaisFromDroppedKadaiList(LastDroppedKadaiList());
		}
	}




    /// <summary>
    /// No teardown of its own; the state stays until Reset or until it is overwritten.
    /// </summary>
    protected override void DestroyProxy()
    {
        
    }

    /// <summary>
    /// Does nothing; Reset is the method that clears the quest-status state.
    /// </summary>
    protected override void ResetProxy()
	{
        
	}


    /// <summary>
    /// Makes RequestCompletedForGetQuestStatus the callback for the next reply.
    /// </summary>
    public void SetCompleteGetQuestStatusCallback()
    {
        SetCompleteCallback(RequestCompletedForGetQuestStatus);
    }

    /// <summary>
    /// Chooses by exact runtime type with GetType() ==, so a subclass of a listed type matches none
    /// of the branches and only reaches completedCallback.
    /// </summary>
    void OnHttpSuccess(object param)
	{
        DebugUtils.Log("MatchProxy:OnHttpSuccess: paramType=" + param.GetType());
        
		if (param.GetType() == typeof (StartMatchOutDto)) 
		{        
			// Assigning through the property also applies the stadium settings.
			StartMatchOutDto = param as StartMatchOutDto;
		} 
		else if( param.GetType() == typeof( StartFriendlyMatchOutDto ) )
		{
			// 現在はStartFriendlyMatchOutDto型を独自に扱わず、同じ型として扱っている
			StartFriendlyMatchOutDto dto = param as StartFriendlyMatchOutDto;
			// Only expectedResult, scenarios and stadium are copied into the new StartMatchOutDto;
			// every other field keeps its default.
			StartMatchOutDto d = new StartMatchOutDto();
			
			d.expectedResult = dto.expectedResult;
			d.scenarios = dto.scenarios;
			d.stadium = dto.stadium;
			
			StartMatchOutDto = d;
		}
		else if( param.GetType() == typeof( StartSpecialQuestStageOutDto ) )
		{
			// 現在はStartSpecialQuestMatchDto型を独自に扱わず、同じ型として扱っている
			StartSpecialQuestStageOutDto dto = param as StartSpecialQuestStageOutDto;
			// Like the friendly case, but stamina is copied as well.
			StartMatchOutDto d = new StartMatchOutDto();
			
			d.expectedResult = dto.expectedResult;
			d.scenarios = dto.scenarios;
			d.stadium = dto.stadium;
            d.stamina = dto.stamina;
			
			StartMatchOutDto = d;
		}
		else if( param.GetType() == typeof( EndOfficialDivisionMatchOutDto )
       	     ||  param.GetType() == typeof( EndExhibitionDivisionMatchOutDto )
             ||  param.GetType() == typeof( EndAdventureMatchOutDto )
             ||  param.GetType() == typeof( EndDivergenceMatchOuput )
       	     ||	 param.GetType() == typeof( EndFriendlyMatchOutDto )
       	     ||	 param.GetType() == typeof( EndComMatchOutDto )
       	     ||	 param.GetType() == typeof( PvpEndMatchOutDto )
       	     ||	 param.GetType() == typeof( EndSpecialQuestStageOutDto )
             )
		{
			// Every end reply is stored first so that the type-specific steps below, and the
			// callback, see it.
			EndMatchOutDto = param as BaseDto;
			
			// PVP対戦後はここでEndMatchOutDtoを反映
			if( matchType == MatchTypes.Pvp )
			{
				SingletonMono<PvpLeagueProxy>.instance.SetEndMatch( EndMatchOutDto );
			}
            if (matchType == MatchTypes.Adventure)
            {
                SingletonMono<AdventureProxy>.instance.NotifyEndMatch();
            }
            
            if (matchType == MatchTypes.QuestLeague)
			{
                // Keeps a reference to the status from before the match; StartMatch cleared
                // completedQuestStatus, so the next fetch replaces getQuestStatusOutDto while this
                // keeps the old one for comparison.
                PrevGetQuestStatusOutDto = getQuestStatusOutDto;
			}

            // Substituted players are written back into the deck only when substitutions were
            // recorded.
            if (null != SingletonMono<MatchSummaryProxy>.instance.AllSubstitutedPlayers)
            {
                SingletonMono<MatchSummaryProxy>.instance.ReplaceDeckSubstitutePlayers();
            }

            if (matchType == MatchTypes.Special)
            {
                // Explicit cast: a special match must end with an EndSpecialQuestStageOutDto, or
                // this throws InvalidCastException.
                EndSpecialQuestStageOutDto dto= (EndSpecialQuestStageOutDto)this.EndMatchOutDto;
                SingletonMono<HomeProxy>.instance.CopyEventCountStatus(dto.eventsCountStatus);
            }

            //SET 試合が終わったときに光らせておく必要ののあるものの情報を格納しておく。
            SingletonMono<NaviProxy>.instance.OnMatchFinished();

		}

        // Runs for every success, including skip checks and quest status, with the last sent
        // command. Unlike failedCallback it is not cleared here, so the same callback stays in
        // place until another one is set.
        if (completedCallback != null) {
            completedCallback(httpSendRequest.lastCommand, param);
        }
    }

    /// <summary>
    /// Clears the quest-status flags and the previous status on any failure, so the next
    /// RequestQuestStatusIfNoneAvailable sends again.
    /// </summary>
    void OnHttpFailed(HttpResponseError err)
    {
        DebugUtils.Log("MatchProxy:OnHttpFailed:" + err);
        
        completedQuestStatus = false;
        isRequestQuestStatus = false;

		PrevGetQuestStatusOutDto = null;

		// Only CUSTOM and IGNORE handling allow the default dialog; any other handling shows
		// nothing here.
		bool openErrorDialog = false;

		switch( err.handling )
		{
		case HttpResponseError.Handling.CUSTOM:
		case HttpResponseError.Handling.IGNORE:
			openErrorDialog = true;
			break;
		}

        
        // A registered failedCallback takes priority over the dialog and is cleared after one use.
        if( null != failedCallback )
        {
            failedCallback( err );
            failedCallback = null;
        }
		else if( openErrorDialog ) 
        {
            // デフォルトのエラーダイアログを出して終了
            // showErrorDialogは送信側でfalseにしているので
            CreateErrorDialog( err );
        }
    }

    /// <summary>
    /// Closes whatever dialog is current, which is the error dialog built by CreateErrorDialog.
    /// </summary>
    public void OnClickDialogButton(object param)
    {
        Debug.Log("OnClickDialogButton:" + param);
        DialogBase.CurrentClose();
    }

    /// <summary>
    /// Shows the server's error message under the localized error title, with one button that calls
    /// OnClickDialogButton.
    /// </summary>
    public void CreateErrorDialog(HttpResponseError err)
    {
        var initParam = DialogOk.InitParam.Create(
            DialogBase.InitParam.defaultSize,
            SingletonMono<LocalizationProxy>.instance.GetKey("Common.ErrorTitle"), 
            err.message, 
            OnClickDialogButton,
            null,
            "Normal"
         );
        var dialogBase = DialogOk.Create(this.gameObject, initParam);
        dialogBase.ChangeParentResident();
    }
    /// <summary>ダイアログを閉じたら呼ばれる</summary>
    public void DialogCloseCallback( object param )
    {
        // Forces the communication mark off and goes back to the title scene.
        SingletonMono<CommMarkPanel>.instance.SetDispForceOff( false );
        
        SingletonMono<Torravan.SceneManager>.instance.ChangeScene( Torravan.SceneManager.SceneName.Title, true );
    }
    
	/// <summary>
	/// Starts from the values already in MatchWork, so an unknown stadium, environment or lighting
	/// value keeps the previous setting instead of setting a new one.
	/// </summary>
	public void SetStadiumSetting(FOX3api.BaseDto dto)
	{
		if( dto == null )
		{
			return;
		}
		
		FOX3api.StartMatchOutDto startMatchOutDto = (FOX3api.StartMatchOutDto)dto;
		if( startMatchOutDto.stadium == null )
		{
			return;
		}
		
		// エラーが出た場合はデフォルト値で指定されるはず。デフォルト値はマスタで設定。ドコのスタジアムも一緒だったりするかも
        
        var stadiumType = SingletonMono<MatchWork>.instance.stadiumType;
        var lightingType = SingletonMono<MatchWork>.instance.stdaiumLightingType;
        
		// Three stadium values are mapped; anything else keeps the current stadiumType.
		switch( startMatchOutDto.stadium.stadium )
		{
		case FOX3api.ConfigStadium.GERMANY:
			stadiumType = JuegoMatch.StadiumType.GERMAN;
			break;
		case FOX3api.ConfigStadium.SPAIN:
			stadiumType = JuegoMatch.StadiumType.SPANISH;
			break;
		case FOX3api.ConfigStadium.BRITISH:
			stadiumType = JuegoMatch.StadiumType.BRITISH;
			break;
		}

		// Environment picks the lighting set (HOME gives the _0 variants, SPORTS the _1 variants)
		// and stadiumLighting picks within it; SPORTS with NIGHT gives NIGHT_1.
		switch( startMatchOutDto.stadium.stadiumEnvironment )
		{
			// 自宅
		case FOX3api.ConfigStadiumEnvironment.HOME:
			switch( startMatchOutDto.stadium.stadiumLighting )
			{
			case FOX3api.ConfigStadiumLighting.SUNNY:
				lightingType = StadiumLightingType.SUNNY_0;
				break;
			case FOX3api.ConfigStadiumLighting.EVENING:
				lightingType = StadiumLightingType.EVENING_0;
				break;
			case FOX3api.ConfigStadiumLighting.NIGHT:
				lightingType = StadiumLightingType.NIGHT_0;
				break;
			}
			break;
			
			// スポーツ専用
		case FOX3api.ConfigStadiumEnvironment.SPORTS:
			switch( startMatchOutDto.stadium.stadiumLighting )
			{
			case FOX3api.ConfigStadiumLighting.SUNNY:
				lightingType = StadiumLightingType.SUNNY_1;
				break;
			case FOX3api.ConfigStadiumLighting.EVENING:
				lightingType = StadiumLightingType.EVENING_1;
				break;
			case FOX3api.ConfigStadiumLighting.NIGHT:
				lightingType = StadiumLightingType.NIGHT_1;
				break;
			}
			break;
		}

		DebugUtils.Log("*** STADIUM SETTING ***");
		DebugUtils.Log("stadiumType=" + stadiumType + " stdaiumLightingType=" + lightingType);

		// Both results are written back even when unchanged.
		SingletonMono<MatchWork>.instance.stadiumType = stadiumType;
		SingletonMono<MatchWork>.instance.stdaiumLightingType = lightingType;
	}

    /// <summary>
    /// Sets the type to Special, then saves the id to PlayerPrefs before looking up the opponent,
    /// so the id is kept even if that lookup fails. FindSpecialMatchEventById must find an event,
    /// since its opponent is read directly.
    /// </summary>
    public void SetSpecialMatchStageId(int id)
    {
        matchType = MatchTypes.Special;
        this.specialMatchStageId = id;
        PlayerPrefs.SetInt(SPECIA_MATCH_STAGE_ID, id);
        PlayerPrefs.Save();
        this.specialMatchOpponent = SingletonMono<EventProxy>.instance.FindSpecialMatchEventById(id).opponent ;
    }

    /// <summary>
    /// League, Exhibition and Adventure each have their own top scene. Any other type also sets
    /// matchType back to QuestLeague as a side effect and returns the league top scene.
    /// </summary>
    public Torravan.SceneManager.SceneName GetMatchTopSceneName()
    {
        Torravan.SceneManager.SceneName sceneName;
		switch( matchType )
		{
		case MatchTypes.QuestLeague:
            sceneName = Torravan.SceneManager.SceneName.MatchLeagueTop;
			break;
		case MatchTypes.Exhibition:
            sceneName = Torravan.SceneManager.SceneName.MatchChallengeTop;
			break;
        case MatchTypes.Adventure:
            sceneName = Torravan.SceneManager.SceneName.AdventureLeagueSelect;
            break;
        default:
            SingletonMono<MatchProxy>.instance.matchType = MatchTypes.QuestLeague;
            sceneName = Torravan.SceneManager.SceneName.MatchLeagueTop;
            break;
		}
        return sceneName;

    }

    /// <summary>
    /// Only a MANAGER_EXPIRED error with a current manager that has a config changes anything:
    /// handling becomes CUSTOM and the expiry dialog is shown. The same error object is returned in
    /// every case, changed or not.
    /// </summary>
    private HttpResponseError OnPeekHttpFailed( HttpResponseError err )
    {
        if ( err.type == "MANAGER_EXPIRED" )
        {
			FOX3api.KadaiManager currentKadaiManager = SingletonMono<KadaiProxy>.instance.GetCurrentKadaiManager();
		
			if( currentKadaiManager != null )
			{
				FOX3api.ConfigKadaiManager currentConfigKadaiManager = SingletonMono<KadaiProxy>.instance.GetConfigKadaiManagerById( currentKadaiManager.managerId );

				if( currentConfigKadaiManager != null )
				{
					err.handling = HttpResponseError.Handling.CUSTOM;

                    var message = SingletonMono<LocalizationProxy>.instance.GetKey("HeadCoach.Expire", currentConfigKadaiManager.name);

                    var initParam = HeadCoachExpireDialog.InitParam.Create(
                      SingletonMono<LocalizationProxy>.instance.GetKey("HeadCoach.Title.Expire"), 
                        message,
                        SingletonMono<LocalizationProxy>.instance.GetKey("HeadCoach.UserSelect.Expire"),
                        currentConfigKadaiManager,
                        param=>{
                            // The dialog's button closes it and then moves to the head coach list
                            // through ChangeHeadCoachList.
                            DialogBase.currentDialog.Close(this.ChangeHeadCoachList);
                        });
                   
                    HeadCoachExpireDialog.Create(this.gameObject, initParam);
              
				}
			}
        }

        return err;
    }

    /// <summary>
    /// Goes to the head coach list by the same path as every other scene change here.
    /// </summary>
    private void ChangeHeadCoachList( object param )
    {
        ChangeScene( Torravan.SceneManager.SceneName.HeadCoachList );
    }

    /// <summary>指定シーンへ遷移命令を送る。</summary>
    /// <param name="sceneName">指定シーン名</param>
    private void ChangeScene(Torravan.SceneManager.SceneName sceneName)
    {
        // 対戦が終わった直後に遷移するので、
        // SceneBaseを自動継承したScene**に遷移と同時にデータを渡しておかないと、
        // 対戦トップ画面へ遷移する時にSceneBaseから継承したScene**が毎回新規作成され、
        // 対戦後に正しい画面内容が表示されない。

        //現在動いているシーンを取得
        GameObject obj = SingletonMono<Torravan.SceneManager>.instance.GetNowSceneGameObject();
        // Tries to go through the running scene's own ForceJumpScene. The class name is "Scene"
        // plus the current scene name, so MatchLeagueTop gives "SceneMatchLeagueTop", which
        // Type.GetType looks up without an assembly name, and the method is called on that class's
        // component attached to the current scene object. If any step finds nothing, the call
        // falls back to SceneManager.ChangeScene.
        if (null != obj)
        {
            Torravan.SceneManager.SceneName nowSceneName = SingletonMono<Torravan.SceneManager>.instance.GetNowSceneName();
            if (Torravan.SceneManager.SceneName.Invalid != nowSceneName)
            {
                //文字列からシーン名のクラスを発見。
                string typeName = "Scene" + nowSceneName.ToString();
                System.Type type = System.Type.GetType(typeName);
                if (null != type)
                {
                    //シーン名のクラスから遷移工程failedを送りたいメソッドを発見
                    MethodInfo method = type.GetMethod("ForceJumpScene");
                    if (null != method)
                    {
                        //現在動いているGameObjectに紐付いたコンポーネント上のメソッドを使用して、遷移工程failedを送る
                        method.Invoke(obj.GetComponent(type), new object[] { sceneName });
                        return;
                    }
                }
            }
        }
        SingletonMono<Torravan.SceneManager>.instance.ChangeScene(sceneName, true);
    }
}
