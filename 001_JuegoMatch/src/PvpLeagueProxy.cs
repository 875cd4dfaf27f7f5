/*
 * Singleton proxy for the PvP league mode. It sends the league's server requests through one
 * HttpSendRequest created in Start: status, opponent, ranking, history, public profile, auto-match
 * prepare and start, and tournament. Each reply is routed by the last sent command to a cached DTO
 * and to the caller's callback. Most getters then read the cached status DTO at
 * StatusDto.userData.leaguesData[CurrentLeagueId], so a status must be loaded (GetStatus,
 * SetPvpGetStatus or SetEndMatch) and CurrentLeagueId set before they are used. Static values come
 * from the server master data, and ranking-screen scroll positions are kept between visits.
 */
using System;
using System.Collections.Generic;
using FOX3api;
using UnityEngine;
using Torravan;
using Menu;


/// <summary>
/// Derives from BaseProxy with itself as the type argument, and is reached elsewhere as
/// SingletonMono&lt;PvpLeagueProxy&gt;.instance, so the request callbacks, cached DTOs and scroll
/// positions are shared by every screen that uses it.
/// </summary>
public class PvpLeagueProxy : BaseProxy<PvpLeagueProxy>
{
	/// <summary>
	/// Result of CheckChangeRanking. Unknown covers both missing match data and a current rank that
	/// is not positive.
	/// </summary>
	public enum RankingResult
	{
		Unknown,
		Up,		// Up by the previous matching.
		Stay,
		Down,
	}
	
	/// <summary>
	/// Member names are matched case-insensitively against division names by FindDivisionGroup, so
	/// a renamed member no longer parses for divisions that use the old prefix.
	/// </summary>
	public enum DivisionGroup
	{
		Bronze,
		Silver,
		Gold,
	}
	
	/// <summary>
	/// Used by GetNumberOfMatchesPerDay only when the static PvP master data is missing.
	/// </summary>
	private const int DEFAULT_NUMBER_OF_MATCHES_PER_DAY = 4;

	/// <summary>
	/// Key into StatusDto.userData.leaguesData. Nearly every league getter indexes with it, so it
	/// must name a league present in the loaded status.
	/// </summary>
	private int	m_CurrentLeagueId;
	private int m_RequiredStamina;
	
	/*************
	 *  RANKING
	 *************/
	// カテゴリ・リーグランキング・フレンドランキングに移動したときに、スクロールせずにUserが見えるように。
	public int SelectedRankingCategoryIndex;
	/// <summary>
	/// Together with SelectedRankingCategoryIndex (0, 1 or 2 in the switches below), this picks the
	/// ranking type sent by GotoRanking and the scroll slot used by AdjustScrollPosition and
	/// SaveScrollPosition.
	/// </summary>
	public bool IsSelectedRankingPositionTop;
	/// <summary>
	/// Per-tab scroll offsets. The two "My" slots use y == -1 as a sentinel meaning "not yet
	/// computed"; see ResetRankingScrollPosition and AdjustScrollPosition.
	/// </summary>
	public Vector3 LeagueTopScrollPosition;
	public Vector3 LeagueMyScrollPosition;
	public Vector3 DivisionTopScrollPosition;
	public Vector3 DivisionMyScrollPosition;
	public Vector3 FriendScrollPosition;
	
	private int prevMatchRank;      // 直前の試合の順位.
	private int automatchesLimit;   // 自動対戦の回数の上限値

	/*************
	 *  COMM
	 *************/
	private HttpSendRequest	m_HttpSendRequest;
	private PvpGetStatusOutDto	m_GetStatusResponseDto;
	private PvpOpponentOutputDto m_GetOpponentResponseDto;
	private PvpRankingOutDto m_GetRankingResponseDto;
	private PvpHistoryOutputDto	m_GetHistoryResponseDto;
	private GetPublicProfileOutDto m_GetPublicProfileResponseDto;
	private PvpAutoMatchOutDto m_StartAutoMatchResponseDto;
	private PvpPrepareAutoMatchOutDto m_PrepAutoMatchResponseDto;
	/// <summary>
	/// Filled from the prepare-auto-match reply and readable or overwritable through
	/// AutoMatchToken. StartAutoMatch takes the token as an argument instead of reading this field.
	/// </summary>
	private string m_AutoMatchToken;
	
	private Action<PvpGetStatusOutDto> m_GetStatusCallback;
	private Action<PvpOpponentOutputDto> m_GetOpponentCallback;
	private Action<PvpRankingOutDto> m_GetRankingCallback;
	private Action<PvpHistoryOutputDto> m_GetHistoryCallback;
	private Action<PvpAutoMatchOutDto> m_StartAutoMatchCallback;
	private Action<PvpPrepareAutoMatchOutDto> m_PrepAutoMatchCallback;
	private Action<GetPublicProfileOutDto> m_GetPublicProfileCallback;
	/// <summary>
	/// One slot shared by every request: each Send method overwrites it, so only the failure
	/// callback passed to the most recent request is run by OnHttpFailed.
	/// </summary>
	private Action m_OnHttpFailedCallback;
	/// <summary>
	/// Read by IsGiantKilling. It starts empty rather than null, so comparisons against client ids
	/// need no null check.
	/// </summary>
	private string m_CurrentOpponentId = string.Empty;
		
	/// <summary>
	/// Not stored here; each read asks HomeProxy again.
	/// </summary>
	public int CurrentSeasonId
	{
		get { return SingletonMono<HomeProxy>.instance.GetPvpCurrentSeason(); }
	}
	
	public int CurrentLeagueId
	{
		get { return m_CurrentLeagueId; }
		set { m_CurrentLeagueId = value; }
	}
	public string CurrentOpponentId
	{
		get { return m_CurrentOpponentId; }
		set { m_CurrentOpponentId = value; }
	}
	
	public int RequiredStamina
	{
		get { return m_RequiredStamina; }
		set { m_RequiredStamina = value; }
	}
	/// <summary>
	/// Built with the proxy itself and never replaced here, so cached ranking pages live as long as
	/// this singleton.
	/// </summary>
	public LeagueRankMatchRankingCacheManager RankingCacheManager
		= new LeagueRankMatchRankingCacheManager();
	public int RankingSeasonId
	{
		get;
		set;
	}
	
	public int RankingLeagueId
	{
		get;
		set;
	}
	
	public SeasonResult PreviousSeasonResult
	{
		get;
		set;
	}
	
	public bool IsFinishedRankingAnimation
	{
		get;
		set;
	} = false;
	
	/// <summary>
	/// Set by other code. GetDivisionRanking returns it instead of the server rank when the
	/// previous scene was MatchResultFormation.
	/// </summary>
	public int PrevMatchRank
	{
		get;
		set;
	}

	/// <summary>
	/// 対戦可能回数.
	/// </summary>
	public int AutoMatchesLimit
	{
		// Only raised from status replies whose limit is greater than zero, so it keeps its last
		// positive value; it is 0 until such a reply arrives.
		get { return this.automatchesLimit; }
	}

	/// <summary>
	/// Get status dto.
	/// </summary>
	public PvpGetStatusOutDto StatusDto
	{
		get { return this.m_GetStatusResponseDto; }
	}
	
	/// <summary>
	/// Replaces the whole cached status without firing any callback and without updating
	/// AutoMatchesLimit, which only OnHttpSuccess does.
	/// </summary>
	public void SetPvpGetStatus(PvpGetStatusOutDto status)
	{
		m_GetStatusResponseDto = status;
	}

	/// <summary>
	/// Get opponent dto.
	/// </summary>
	public PvpOpponentOutputDto OpponentDto
	{
		get { return this.m_GetOpponentResponseDto; }
	}

	/// <summary>
	/// Get ranking dto.
	/// </summary>
	public PvpRankingOutDto RankingDto
	{
		get { return this.m_GetRankingResponseDto; }
	}
	
	/// <summary>
	/// Get history dto.
	/// </summary>
	public PvpHistoryOutputDto HistoryDto
	{
		get { return this.m_GetHistoryResponseDto; }
	}

	/// <summary>
	/// Get public profile dto.
	/// </summary>
	public GetPublicProfileOutDto PublicProfileDto
	{
		get { return this.m_GetPublicProfileResponseDto; }
	}

	/// <summary>
	/// Get Start automatch dto.
	/// </summary>
	public PvpAutoMatchOutDto AutoMatchDto
	{
		get { return this.m_StartAutoMatchResponseDto; }
	}

	/// <summary>
	/// Get prep automatch token.
	/// </summary>
	public string AutoMatchToken
	{
		get { return this.m_AutoMatchToken; }
		set { this.m_AutoMatchToken = value; }
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		// Unity calls Start once, before the first frame. Every Send method dereferences
		// m_HttpSendRequest, so a request made earlier than this would have no sender.
		HttpSendRequest.Options options = new HttpSendRequest.Options( 
												0
		);
		// Both handlers are bound once here. Every command this proxy sends comes back through
		// OnHttpSuccess or OnHttpFailed, which route replies by the sender's last command.
		m_HttpSendRequest = HttpSendRequest.Create( 
						getHttpGameObject(),
						OnHttpSuccess, 
						OnHttpFailed,
						options );

		// Puts the "My" scroll slots into their y == -1 state, so the first ranking view scrolls
		// to the local user.
		ResetRankingScrollPosition();
	}

	/// <summary>
	/// Gets the league data.
	/// </summary>
	/// <param name="success">Get status callback.</param>
	/// <param name="failure">On failed callback. (nullable)</param>
	public void GetStatus(
		Action<PvpGetStatusOutDto> success,
        Action failure = null
	)
	{
		// Stores the callbacks before sending, because the reply is delivered to OnHttpSuccess and
		// finds its callback through these fields.
		m_GetStatusCallback = success;
		m_OnHttpFailedCallback = failure;
		
		// Sent with no body. The reply sets the cached status, and AutoMatchesLimit too when its
		// limit is positive.
		m_HttpSendRequest.Send<PvpGetStatusOutDto>( 
			HttpCommand.pvp_get_status,
			null 
		);
	}
	
	/// <summary>
	/// Gets the opponent.
	/// </summary>
	/// <param name="leagueId">League identifier.</param>
	/// <param name="opponentId">Opponent identifier.</param>
	/// <param name="success">Success callback.</param>
	/// <param name="failure">Failure callback.</param>
	public void GetOpponent(
		int leagueId,
		string opponentId,
		Action<PvpOpponentOutputDto> success,
		Action failure = null
	)
	{
		// The same pattern holds for every request below: the success slot belongs to this command
		// only, while the failure slot is shared and overwritten.
		m_GetOpponentCallback = success;
		m_OnHttpFailedCallback = failure;
			
		// DTO for post data
		PvpLeagueInDto inDto = new PvpLeagueInDto();
		inDto.leagueId = leagueId;
		inDto.opponentId = opponentId;
		
		m_HttpSendRequest.Send<PvpOpponentOutputDto>( 
			HttpCommand.pvp_get_opponent,
			inDto 
		);
	}
	
	/// <summary>
	/// Gets the ranking.
	/// </summary>
	/// <param name="seasonId">Season identifier.</param>
	/// <param name="leagueId">League identifier.</param>
	/// <param name="rankingType">Ranking type.</param>
	/// <param name="success">Success callback.</param>
	/// <param name="failure">Failure callback.</param>
	public void GetRanking(
		int seasonId,
		int leagueId,
		RankingType rankingType,
		Action<PvpRankingOutDto> success,
		Action failure = null
	)
	{
		// The sent season and league are not remembered here. GotoRanking copies them to
		// RankingSeasonId and RankingLeagueId itself.
		m_GetRankingCallback = success;
		m_OnHttpFailedCallback = failure;
		
		PvpRankingInDto inDto = new PvpRankingInDto();
		inDto.seasonId = seasonId;
		inDto.leagueId = leagueId;
		inDto.rankingType = rankingType;
		
		m_HttpSendRequest.Send<PvpRankingOutDto>(
			HttpCommand.pvp_get_ranking,
			inDto
		);
	}

	/// <summary>
	/// Gets the history.
	/// </summary>
	/// <param name="leagueId">League identifier.</param>
	/// <param name="success">Success callback.</param>
	/// <param name="failure">Failure callback.</param>
	public void GetHistory(
		int leagueId,
		Action<PvpHistoryOutputDto> success,
		Action failure = null
	)
	{
		// The reply replaces HistoryDto. GetHistoryMatchingDatas reads the cached status instead,
		// not this DTO.
		m_GetHistoryCallback = success;
		m_OnHttpFailedCallback = failure;
		
		PvpLeagueInDto inDto = new PvpLeagueInDto();
		inDto.leagueId = leagueId;
		
		m_HttpSendRequest.Send<PvpHistoryOutputDto>(
			HttpCommand.pvp_get_history,
			inDto
		);
	}
	
	/// <summary>
	/// Gets the public profile.
	/// </summary>
	/// <param name="otherUserId">Other user identifier.</param>
	/// <param name="success">Success callback.</param>
	/// <param name="failure">Failure callback.</param>
	public void GetPublicProfile(
		string otherUserId,
		Action<GetPublicProfileOutDto> success,
		Action failure = null
	)
	{
		// Shares the callback pattern and the HTTP sender with the PvP calls, although the command
		// is not a pvp_ command.
		m_GetPublicProfileCallback = success;
		m_OnHttpFailedCallback = failure;
		
		GetPublicProfileInDto inDto = new GetPublicProfileInDto();
		inDto.otherUserId = otherUserId;
		
		m_HttpSendRequest.Send<GetPublicProfileOutDto>(
			HttpCommand.get_public_profile,
			inDto 
		);
	}

	/// <summary>
	/// Starts the automatch.
	/// </summary>
	/// <param name="token">自動対戦トークン.</param>
	/// <param name="success">Success.</param>
	/// <param name="failure">Failure.</param>
	public void StartAutoMatch(
		string token,
        Action<PvpAutoMatchOutDto> success,
        Action failure = null
	)
	{
		// The token is normally the one saved from the PrepAutoMatch reply, read through
		// AutoMatchToken.
		m_StartAutoMatchCallback = success;
		m_OnHttpFailedCallback = failure;
		
		PvpAutoMatchInDto dto = new PvpAutoMatchInDto();
		dto.autoMatchToken = token;

		m_HttpSendRequest.Send<PvpAutoMatchOutDto>(
			HttpCommand.pvp_start_automatch,
			dto
		);
	}

	/// <summary>
	/// Prepares the automatch.
	/// </summary>
	/// <param name="leagueId">リーグ.</param>
	/// <param name="success">Success.</param>
	/// <param name="failure">Failure.</param>
	public void PrepAutoMatch(
		int leagueId,
        Action<PvpPrepareAutoMatchOutDto> success,
        Action failure = null
	)
	{
		m_PrepAutoMatchCallback = success;
		m_OnHttpFailedCallback = failure;

		// The deck id is read from MatchProxy at call time, so the deck must be chosen before
		// preparing the auto-match.
		PvpStartMatchInDto dto = new PvpStartMatchInDto()
		{
			leagueId = leagueId,
			deckId = SingletonMono<MatchProxy>.instance.ChosenDeckId,
		};
		m_HttpSendRequest.Send<PvpPrepareAutoMatchOutDto>(
			HttpCommand.pvp_prepare_automatch,
			dto
		);
	}
	
	//-----------------------------------------------
	//	HTTP Callbacks
	//-----------------------------------------------
	private T OnHttpSuccessCallbackHandler<T>( object param, Action<T> callback ) 
		where T : BaseDto
	{
		// Hard cast: a reply whose object is not T throws here. The callback runs before the
		// caller stores the returned DTO in its field, so inside a callback the proxy's cached DTO
		// still holds the previous reply; use the callback argument.
		T dto = (T)param;
		
		if( callback != null )
		{
			callback(dto);
		}
		return dto;
	}

	/// <summary>
	/// Ons the http success.
	/// </summary>
	/// <param name="param">Parameter.</param>
	private void OnHttpSuccess( object param )
	{
		// Dispatch depends on lastCommand only, so a reply is matched to whichever command the
		// sender reports as sent last. Unlisted commands fall through and are ignored.
		switch( m_HttpSendRequest.lastCommand )
		{
		case HttpCommand.pvp_get_status:
			m_GetStatusResponseDto = OnHttpSuccessCallbackHandler<PvpGetStatusOutDto>
					( param, m_GetStatusCallback );
			// A zero or negative limit leaves the previous AutoMatchesLimit untouched instead of
			// clearing it.
			if (m_GetStatusResponseDto.automatchesLimit > 0) {
				this.automatchesLimit = m_GetStatusResponseDto.automatchesLimit;
			}
			break;

		// TournamentDto has a private setter and is only assigned here; see the tournament region.
		case HttpCommand.pvp_get_tournament:
			TournamentDto = OnHttpSuccessCallbackHandler<PvpGetTournamentOutDto>( param, m_GetTournamentCallback );
			break;

		case HttpCommand.pvp_get_opponent:
			m_GetOpponentResponseDto = OnHttpSuccessCallbackHandler<PvpOpponentOutputDto>
					( param, m_GetOpponentCallback );
			break;
			
		case HttpCommand.pvp_get_ranking:
			m_GetRankingResponseDto = OnHttpSuccessCallbackHandler<PvpRankingOutDto>
					( param, m_GetRankingCallback );
			break;

		case HttpCommand.pvp_get_history:
			m_GetHistoryResponseDto = OnHttpSuccessCallbackHandler<PvpHistoryOutputDto>
					( param, m_GetHistoryCallback );
			break;

		case HttpCommand.get_public_profile:
			m_GetPublicProfileResponseDto = OnHttpSuccessCallbackHandler<GetPublicProfileOutDto>
					( param, m_GetPublicProfileCallback );
			break;

		case HttpCommand.pvp_start_automatch:
			m_StartAutoMatchResponseDto = OnHttpSuccessCallbackHandler<PvpAutoMatchOutDto>
					( param, m_StartAutoMatchCallback );
			break;

		case HttpCommand.pvp_prepare_automatch:
			// The token is taken from the reply after the success callback has already run, so
			// during that callback AutoMatchToken still returns the previous token.
			m_PrepAutoMatchResponseDto = OnHttpSuccessCallbackHandler<PvpPrepareAutoMatchOutDto>
					( param, m_PrepAutoMatchCallback );
			m_AutoMatchToken = m_PrepAutoMatchResponseDto.autoMatchToken;
			DebugUtils.LogInfo("PVP_AUTO_MATCH_TOKEN:" + m_AutoMatchToken,
				DebugUtils.Hockey.SEND_NEVER);
			break;
		}
	}

	/// <summary>
	/// Ons the http failed.
	/// </summary>
	/// <param name="err">Error.</param>
	private void OnHttpFailed( HttpResponseError err )
	{
		// The error object is not passed on: callers only learn that the most recent request
		// failed. With no failure callback registered, the failure is dropped silently.
		if( m_OnHttpFailedCallback != null )
		{
			m_OnHttpFailedCallback();
		}
	}
	
	//-----------------------------------------------
	//	Master Data Access Methods
	//-----------------------------------------------
	/// <summary>
	/// PvP全般で用いる静的データを取得.
	/// </summary>
	private ConfigPvpStatic GetConfigPvpStatic()
	{
		// Each accessor below fetches the database again on every call, so after a master-data
		// reload they return the new tables.
		ServerMasterDatabase masterDatabase = ServerMasterData.GetDatabase();
		return masterDatabase.ConfigPvp.configPvpStatic;
	}
	
	/// <summary>
	/// Pvpリーグ定義を取得.
	/// </summary>
	private List<ConfigPvpLeagueDefinition> GetConfigPvpLeagueDefinitions()
	{
		ServerMasterDatabase masterDatabase = ServerMasterData.GetDatabase();
		return masterDatabase.ConfigPvp.configPvpLeagueDefinition;
	}

	/// <summary>
	/// Pvpシーズン定義を取得.
	/// </summary>
	private List<ConfigPvpSeason> GetConfigPvpSeasons()
	{
		ServerMasterDatabase masterDatabase = ServerMasterData.GetDatabase();
		return masterDatabase.ConfigPvp.configPvpSeason;
	}

	/// <summary>
	/// 所属リーグ内ディビジョンの定義データを取得.
	/// </summary>
	private List<ConfigPvpLeagueDivision> GetConfigPvpLeagueDivisions()
	{
		ServerMasterDatabase masterDatabase = ServerMasterData.GetDatabase();
		return masterDatabase.ConfigPvp.configPvpLeagueDivision;
	}
	
	/// <summary>
	/// 対戦相手サーバマスタ情報を取得.
	/// </summary>
	/// <returns>対戦相手サーバマスタ情報</returns>
	private List<ConfigPvpOpponentLevel> GetConfigPvpOpponentLevel() {
		ServerMasterDatabase masterDatabase = ServerMasterData.GetDatabase();
		return masterDatabase.ConfigPvp.configPvpOpponentLevel;
	}
	
	private List<ConfigPvpWinStreakBonus> GetConfigPvpWinStreakBonus()
	{
		ServerMasterDatabase masterDatabase = ServerMasterData.GetDatabase();
		return masterDatabase.ConfigPvp.configPvpWinStreakBonus;
	}
	
	public bool IsPvpEnabled()
	{
		bool disabled = SingletonMono<HomeProxy>.instance.GetDisabledFeatures(GameFeature.PVP);
		return !disabled;
	}
	
	/// <summary>
	/// Pvpリーグ定義を検索.
	/// </summary>
	public ConfigPvpLeagueDefinition FindPvpLeagueDefinition(int leagueId)
	{
		// Linear scan that returns the first definition whose soccerLeagueId equals the argument.
		// If several share an id, the later ones are never returned.
		List<ConfigPvpLeagueDefinition> definitions = GetConfigPvpLeagueDefinitions();
		for (int i = 0, count = definitions.Count; i < count; ++i)
		{
			ConfigPvpLeagueDefinition item = definitions[i];
			if (item.soccerLeagueId == leagueId)
			{
				return item;
			}
		}
		// When nothing matches, the assert is reported and null is returned, so callers must
		// handle null.
		DebugUtils.Assert(
			false, "not found the definition: leagueId=" + leagueId, DebugUtils.Hockey.SEND_ALWAYS
		);
		return null;
	}

	/// <summary>
	/// シーズン定義を検索.
	/// </summary>
	public ConfigPvpSeason FindPvpSeason(int seasonId)
	{
		List<ConfigPvpSeason> seasons = GetConfigPvpSeasons();
		for (int i = 0, count = seasons.Count; i < count; ++i)
		{
			ConfigPvpSeason item = seasons[i];
			if (item.id == seasonId)
			{
				return item;
			}
		}
		DebugUtils.Assert(
			false, "not found the season: seasonId=" + seasonId, DebugUtils.Hockey.SEND_ALWAYS
		);
		return null;
	}
	
	/// <summary>
	/// ディビジョン定義を検索.
	/// </summary>
	public ConfigPvpLeagueDivision FindPvpLeagueDivision(int divisionId)
	{
		List<ConfigPvpLeagueDivision> divisionDefinitions = GetConfigPvpLeagueDivisions();
		for (int i = 0, count = divisionDefinitions.Count; i < count; ++i)
		{
			ConfigPvpLeagueDivision item = divisionDefinitions[i];
			if (item.id == divisionId)
			{
				return item;
			}
		}
		DebugUtils.Assert(
			false, "not found the division: divisionId=" + divisionId, DebugUtils.Hockey.SEND_ALWAYS
		);
		return null;
	}
	
	/// <summary>
	/// 対戦相手の定義の検索.
	/// </summary>
	public ConfigPvpOpponentLevel FindPvpOpponentLevel(int id) 
	{
		// Unlike the other Find methods, a missing id returns null without an assert, because
		// GetOpponentLevelByClientId is expected to miss.
		List<ConfigPvpOpponentLevel> levels = GetConfigPvpOpponentLevel();
		for (int i = 0; i < levels.Count; i++) {
			if (levels[i].id == id) {
				return levels[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Largest winStreaks among bonus rows for the current league and division. Example: rows with
	/// 2, 5 and 3 give 5, and no matching rows give 0. GetRateStreakOfWins uses it as a clamp.
	/// </summary>
	public int GetMaxWinStreaks()
	{
		int max = 0;
		List<ConfigPvpWinStreakBonus> bonuses = GetConfigPvpWinStreakBonus();
		
		if (bonuses == null)
		{
			return 0;
		}

		// Reading the division goes through GetCurrentLeagueData, so this needs a loaded status.
		int leagueId = CurrentLeagueId;
		int divisionId = GetCurrentDivisionId();
		
		for (int i = 0; i < bonuses.Count; i++)
		{
			if ( bonuses[i].leagueId == leagueId 
				&& bonuses[i].division == divisionId
				&& bonuses[i].winStreaks > max)
			{
				max = bonuses[i].winStreaks;
			}
		}
		
		return max;
	}

	/// <summary>
	/// Exact match on winStreaks within the current league and division, so a count with no row
	/// (for example 4 when rows exist for 3 and 5) returns null.
	/// </summary>
	public ConfigPvpWinStreakBonus FindPvpWinStreakBonus(int winStreaks)
	{
		List<ConfigPvpWinStreakBonus> bonuses = GetConfigPvpWinStreakBonus();
		
		if (bonuses == null)
		{
			return null;
		}
		
		int leagueId = this.CurrentLeagueId;
		int divisionId = this.GetCurrentDivisionId();
		
		for (int i = 0; i < bonuses.Count; i++)
		{
			if ( bonuses[i].leagueId == leagueId 
				&& bonuses[i].division == divisionId
				&& bonuses[i].winStreaks == winStreaks)
			{
				return bonuses[i];
			}
		}

		return null;
	}
	
	/// <summary>
	/// Get the League of current season.
	/// </summary>
	public FOX3api.PvpLeague GetSeasonPvpLeague(int leagueId)
	{
		// Looks the league up in the season part of the cached status, not in leaguesData. The
		// assert and null return cover a league id the season does not list.
		var leagues = this.StatusDto.season.leagues;
		if (! leagues.ContainsKey(leagueId))
		{
			DebugUtils.Assert(
				false, "not found the league: leagueId=" + leagueId, DebugUtils.Hockey.SEND_ALWAYS
			);
			return null;
		}
		return leagues[leagueId];
	}
	
	/// <summary>
	/// ディビジョンのグループを検索.
	/// </summary>
	public DivisionGroup FindDivisionGroup(int divisionId)
	{
		// FindPvpLeagueDivision can return null, which would throw on the next line.
		ConfigPvpLeagueDivision divisionDefinition = FindPvpLeagueDivision(divisionId);
		string name = divisionDefinition.leagueName;
		// Drops exactly one trailing character: a name like "Silver2" becomes "Silver". A name
		// with two trailing digits would keep one digit and fail to parse.
		string groupName = name.Substring(0, name.Length - 1); // Numberを除去
		// Case-insensitive parse against DivisionGroup. Enum.Parse throws ArgumentException when
		// the remaining text is not a member name.
		return (DivisionGroup)Enum.Parse(typeof(DivisionGroup), groupName, true);
	}
	
	//-----------------------------------------------
	//	Data helper methods
	//-----------------------------------------------
	/// <summary>
	/// PvPがロックされているかどうか.
	/// </summary>
	public static bool IsLocked()
	{
		return TutorialProxy.IsPvpLocked();
	}
	
	/// <summary>
	/// Convert the points string.
	/// </summary>
	public static string ToPointString(int points)
	{
		return SingletonMono<LocalizationProxy>.instance.GetKey( 
		                                                        "PvP.Common.Point",
		                                                        points.ToString() 
		);
	}

	/// <summary>
	/// Convert the ranking string.
	/// </summary>
	public static string ToRankingString(int rank)
	{
		// Ranks of 0 or below are shown as "-" instead of a number, because they mean no rank yet.
		string rankStr = ( rank > 0 ) ?  rank.ToString() : "-";
		return SingletonMono<LocalizationProxy>.instance.GetKey( 
		                                                        "PvP.Common.Ranking",
		                                                        rankStr 
		);
	}


	/// <summary>
	/// シーズン表記.
	/// </summary>
	public static string ToSeasonName(int seasonNumber)
	{
		return SingletonMono<LocalizationProxy>.instance.GetKey( 
		                                                        "PvP.Common.Season",
		                                                        seasonNumber.ToString() 
		);
	}

	/// <summary>
	/// opponent User of LeagueRankMatchRanking 
	/// </summary>
	/// <param name="userType"></param>
	/// <returns></returns>
	public static string ToUserDetailText(LeagueRankUserTypes userType)
	{
		// Only the local user maps to the season-history text. Every other user type gets the
		// team-information text.
		string key = userType == LeagueRankUserTypes.User
				? "PvP.SeasonHistory" : "PvP.TeamInfomation";
		return SingletonMono<LocalizationProxy>.instance.GetKey( 
		                                                        key
		);
	}
	
    /// <summary>
    /// 連勝中のチーム効果テキスト
    /// </summary>
    /// <param name="rate"></param>
    /// <returns></returns>
	public static string ToStreakOfWinsRateText(float rate) 
	{
		return SingletonMono<LocalizationProxy>.instance.GetKey( 
		                                                        "LeagueRankMatchSelect.Rate.StreakOfWins",
		                                                        rate.ToString("0.0")
		);
	}
	
    /// <summary>
    /// 連勝数テキスト
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
	public static string ToStreakOfWinCountText(int count) 
	{
		return SingletonMono<LocalizationProxy>.instance.GetKey( 
		                                                        "MatchResult.PvP.StreakOfWins",
		                                                        count.ToString()
		);
	}

	/// <summary>
	/// 自分か、フレンド（相互）か、フレンド（片方からのみ）か.
	/// </summary>
	/// <returns>The user type.</returns>
	/// <param name="clientId">Client identifier.</param>
	public static LeagueRankUserTypes ToUserType(
		Dictionary<string, FriendStatus> friendStatus,
		string clientId
	)
	{
		// The local user is detected by client id before any friend lookup, so the user is never
		// classified by friend status.
		if (clientId == UserData.instance.clientId)
		{
			return LeagueRankUserTypes.User;
		}
		
		// Missing dictionaries and unknown ids come back as FriendStatus.NONE from
		// GetFriendStatus.
		FriendStatus status = GetFriendStatus(friendStatus, clientId);
			
		return status == FriendStatus.FRIEND
				? LeagueRankUserTypes.Friend
				: LeagueRankUserTypes.Friend;

	}

	/// <summary>
	/// ユーザータイプを変換.
	/// </summary>
	/// <param name="clientId"></param>
	/// <returns></returns>
	public static LeagueRankUserTypes ToUserType(FriendStatus status, string clientId)
	{
		if (clientId == UserData.instance.clientId)
		{
			return LeagueRankUserTypes.User;
		}

		return status == FriendStatus.FRIEND
				? LeagueRankUserTypes.Friend
				: LeagueRankUserTypes.Friend;
	}

	/// <summary>
	/// フレンドステータスを取得.
	/// </summary>
	/// <returns>The friend status.</returns>
	/// <param name="clientId">Client identifier.</param>
	public static FriendStatus GetFriendStatus(
		Dictionary<string, FriendStatus> friendStatus,
		string clientId
	)
	{
		// A null map or an absent id both yield NONE, so callers can pass a DTO's map without
		// checking it first.
		if (friendStatus == null
			|| ! friendStatus.ContainsKey(clientId)
		)
		{
			return FriendStatus.NONE;
		}
		return friendStatus[clientId];
	}
	
    /// <summary>
    /// STRING.現在順位
    /// </summary>
    /// <param name="isSelectedTopRanking"></param>
    /// <returns></returns>
	public static string ToRankingPositionText(bool isSelectedTopRanking)
	{
		string key = isSelectedTopRanking
				? "LeagueRankMatchRanking.TopRank"
				: "LeagueRankMatchRanking.MyRank";
		return SingletonMono<LocalizationProxy>.instance.GetKey( key );
	}
	
	/// <summary>
	/// グローバル順位を取得.
	/// </summary>
	public int GetGlobalRanking()
	{
		PvpLeagueData lockedData = this.GetCurrentLeagueData();
		// Uses the league-wide rank. A rank of 0 or less is replaced by leagueRankSize, so an
		// unranked user shows as last.
		int rank = GetNormalizedRank(lockedData.leagueRank, lockedData.leagueRankSize);
		return rank;
	}
	
	/// <summary>
	/// Get the day on PvP season.
	/// </summary>
	public int GetNowDay()
	{
		return this.StatusDto.userData.dayOfSeason;
	}
	
	/// <summary>
	/// Get the season number.
	/// </summary>
	public int GetSeasonNumber()
	{
		return this.StatusDto.userData.seasonNumber;
	}

	/// <summary>
	/// シーズン番号を上書き.
	/// </summary>
	/// <param name="season"></param>
	public void SetSeasonNumber(int season)
	{
		// Builds the status DTO and its userData on demand, so the season number can be set before
		// any status has been fetched. Other fields of a freshly made DTO stay at their defaults.
		if (m_GetStatusResponseDto == null)
		{
			m_GetStatusResponseDto = new PvpGetStatusOutDto();
		}
		
		if (m_GetStatusResponseDto.userData == null)
		{
			m_GetStatusResponseDto.userData = new PvpSeasonData();
		}
		
		m_GetStatusResponseDto.userData.seasonNumber = season;
	}
	
	/// <summary>
	/// グローバルポイントを取得.
	/// </summary>
	public int GetGlobalPoint()
	{
		PvpLeagueData lockedData = this.GetCurrentLeagueData();
		return lockedData.rankingPoints;
	}
	
	/// <summary>
	/// 勢力図ランキングを取得.
	/// </summary>
	public int GetDivisionRanking()
	{
		int rank = 0;
		
		// Right after a match result, the stored PrevMatchRank is used instead of the division
		// rank in the cached status.
		if (SingletonMono<SceneManager>.instance.GetPrevSceneName() 
			== SceneManager.SceneName.MatchResultFormation)
		{
			rank = this.PrevMatchRank;
		}
		else
		{
			PvpLeagueData data = this.GetCurrentLeagueData();
			rank = GetNormalizedRank(data.divisionRank, data.divisionRankSize);
		}
		return rank;
	}

	/// <summary>
	/// 1日あたりの総試合可能回数.
	/// </summary>
	public int GetTotalAllowedMatches()
	{
		return this.StatusDto.userData.totalAllowedMatches;
	}
	
	/// <summary>
	/// 残り試合可能回数.
	/// </summary>
	public int GetNumRemainMatches()
	{
		PvpLeagueData data = this.GetCurrentLeagueData();
		if (data == null)
		{
			return 0;
		}
		// Example: 4 allowed and 5 played gives -1, which is clamped to 0 below.
		int totalMax = this.GetTotalAllowedMatches();
		int totalPlayedMatches = data.totalPlayedMatches;
		int num = totalMax - totalPlayedMatches;
		
		if (num < 0)
		{
			num = 0;
		}

		return num;
	}
	
	/// <summary>
	/// 現在のディビジョン表記IDを取得.
	/// </summary>
	public int GetCurrentDivisionId()
	{
		return this.GetCurrentLeagueData().division;
	}
	
	/// <summary>
	/// 現在の選択リストを取得.
	/// </summary>
	public List<LightUser> GetCurrentSelectionList()
	{
		return this.GetCurrentLeagueData().opponentSelectionList;
	}
	
	/// <summary>
	/// 現在のPvPの状態を取得.
	/// </summary>
	public PvpLeagueData GetCurrentLeagueData()
	{
		// The single source for per-league state. It fails if StatusDto is null or if
		// CurrentLeagueId is not a key of leaguesData, and every caller inherits that
		// precondition.
		return StatusDto.userData.leaguesData[CurrentLeagueId];
	}
	
	/// <summary>
	/// カレントのディビジョン名を取得.
	/// </summary>
	public string GetCurrentDivisionName()
	{
		int divisionId = GetCurrentDivisionId();
		ConfigPvpLeagueDivision division = FindPvpLeagueDivision(divisionId);

		// FindPvpLeagueDivision asserts before returning null, so this path also reports the
		// missing division.
		if (division == null)
		{
			return string.Empty;
		}
		
		return division.leagueName;
	}

	/// <summary>
	/// カレントのリーグ名を取得.
	/// </summary>
	public string GetCurrentLeagueName()
	{
		FOX3api.PvpLeague curleagueInfo = GetSeasonPvpLeague(this.CurrentLeagueId);
		if (curleagueInfo == null)
		{
			return string.Empty;
		}
		
		return curleagueInfo.leagueName;
	}
	
	/// <summary>
	/// Set the end match.
	/// </summary>
	 public void SetEndMatch(BaseDto baseDto)
	 {
	 	// Takes season and userData from the end-match reply. Other cached status fields, such as
	 	// the auto-match limit, keep their earlier values.
	 	PvpEndMatchOutDto dto = baseDto as PvpEndMatchOutDto;
		if(this.m_GetStatusResponseDto == null)
		{
			this.m_GetStatusResponseDto = new PvpGetStatusOutDto();
		}
	 	this.m_GetStatusResponseDto.season = dto.season;
		this.m_GetStatusResponseDto.userData = dto.userData;
	 }
	 
	/// <summary>
	/// Get current division icon texture.
	/// </summary>
	public Texture2D GetCurrentDivisionIcon()
	{
		int divisionId = GetCurrentDivisionId();
		Texture2D texture = SingletonMono<PlayerItemTextureLoader>.instance
				.GetPvpLeagueDivisionIconTexture( divisionId );
		return texture;
	}

	/// <summary>
	/// Determines whether this instance is current division top.
	/// </summary>
	/// <returns>Whether current division is highest.</returns>
	public bool IsCurrentDivisionTop()
	{
		FOX3api.PvpLeague leagueInfo = this.GetSeasonPvpLeague(this.CurrentLeagueId);
		PvpLeagueData lockedLeagueData = this.GetCurrentLeagueData();
		int maxDivision = leagueInfo.maxDivision;
		int division = this.GetCurrentDivisionId();
		// A maxOpenDivision of 0 means no cap. Otherwise it lowers the top. Example: league
		// maxDivision 10, open up to 6, current division 6 gives true.
		if (lockedLeagueData.maxOpenDivision != 0
			&& maxDivision > lockedLeagueData.maxOpenDivision)
		{
			maxDivision = lockedLeagueData.maxOpenDivision;
		}
		if (maxDivision == division)
		{
			return true;
		}
		return false;	
	}

	/// <summary>
	/// Determines whether this instance is current division bottom.
	/// </summary>
	/// <returns>Whether current division is lowest.</returns>
	public bool IsCurrentDivisionBottom()
	{
		FOX3api.PvpLeague leagueInfo = this.GetSeasonPvpLeague(this.CurrentLeagueId);
		int division = this.GetCurrentDivisionId();

		// Compares only against the season league's minDivision. There is no open-division cap at
		// the bottom.
		if (leagueInfo.minDivision == division)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 昇格ボーダーを取得.
	/// </summary>
	/// <returns></returns>
	public int GetPromoteRank() 
	{
		PvpLeagueData lockedData = this.GetCurrentLeagueData();
		return lockedData.rankToPromote;
	}
	
	/// <summary>
	/// 降格ボーダーを取得.
	/// </summary>
	/// <returns></returns>
	public int GetDemoteRank()
	{
		PvpLeagueData lockedData = this.GetCurrentLeagueData();
		return lockedData.rankToDemote;
	}
	
#region Competition Duration

	/// <summary>
	/// Gets the season starting time of current server.
	/// シーズン開始日時.
	/// </summary>
	/// <returns>The season starting time.</returns>
	public string GetSeasonOriginDate()
	{
		// With no static config this returns null, which makes GetOriginDateLocal's parse fail.
		ConfigPvpStatic masterData = GetConfigPvpStatic();
		
		// for fallback
		if (masterData == null)
		{
			return null;
		}

		return masterData.pvpOriginDate;
	}

	/// <summary>
	/// サーバーのシーズン開始日時をローカル時間表記で取得.
	/// </summary>
	/// <returns>The origin date local.</returns>
	public DateTime GetOriginDateLocal()
	{
		// If parsing fails, ret stays default(DateTime) (year 1, kind Unspecified), and that value
		// flows into GetSeasonStartDateUtc.
		DateTime ret = new DateTime();
		string pvpOriginDate = this.GetSeasonOriginDate();
		
		// DateTime.TryParse returns false for null or malformed text. Marking the parsed value
		// Local means ToUniversalTime later shifts it by the device's own UTC offset.
		if(DateTime.TryParse(pvpOriginDate, out ret))
		{
			ret = DateTime.SpecifyKind( ret, DateTimeKind.Local );
		}
		
		return ret;
	}

	/// <summary>
	/// Gets the season starting time on UTC.
	/// そのシーズンの開始日時.
	/// </summary>
	/// <returns>The season starting time in UTC.</returns>
	public DateTime GetSeasonStartDateUtc()
	{
		// Start is the origin plus (seasonNo - 1) × seasonLength × dayLength minutes. Example:
		// season 3, 7 days, 1440 minutes per day gives 2 × 7 × 1440 = 20160 minutes, which is 14
		// days after the origin.
		int seasonNo = GetSeasonNumber();
		int seasonLength = GetSeasonLengthInDays();
		// Despite its name, this holds the count of game days in earlier seasons; the next lines
		// turn it into minutes.
		int prevSeasonMinutes = ( seasonNo - 1 ) * seasonLength;
		int dayLengthInMinutes = GetDayLengthInMinutes();
		int totalMinutes = prevSeasonMinutes * dayLengthInMinutes;
		TimeSpan totalTimeSpan = new TimeSpan(0, totalMinutes, 0);
		DateTime originDate = GetOriginDateLocal();
		return ( originDate + totalTimeSpan ).ToUniversalTime();
	}
	
	/// <summary>
	/// Get the maximum matches within the season.
	/// 最大戦可能回数.
	/// </summary>
	/// <returns>最大戦可能回数</returns>
	public int GetMaxMatchesOfDays()
	{
		// Example: a 7-day season with 4 matches per day gives 28. Missing config makes the length
		// 0 and the result 0.
		return GetSeasonLengthInDays() * GetNumberOfMatchesPerDay();
	}
	
	/// <summary>
	/// Gets the length of the season in days.
	/// シーズンの日数.
	/// </summary>
	/// <returns>The season length in days.</returns>
	public int GetSeasonLengthInDays()
	{
		ConfigPvpStatic masterData = GetConfigPvpStatic();
		
		// for fallback
		if (masterData == null)
		{
			return 0;
		}
		
		return masterData.pvpSeasonLengthInDays;
	}
	
	/// <summary>
	/// Gets the day length in minutes.
	/// ○分で進行する.
	/// </summary>
	/// <returns>The day length in minutes.</returns>
	public int GetDayLengthInMinutes()
	{
		ConfigPvpStatic masterData = GetConfigPvpStatic();
		
		// for fallback
		if (masterData == null)
		{
			return 0;
		}
		
		return masterData.pvpDayLengthInMinutes;
	}
	
	/// <summary>
	/// Get the remaining days of the current season.
	/// シーズン残り日数.
	/// </summary>
	/// <returns>Remaining days of the current season.</returns>
	public int GetRemainDay()
	{
		// The day of season is 1-based, so day 1 means no full day has passed yet.
		int passingDay = GetNowDay() - 1;
	
		if (passingDay < 0)
		{	// for fallback
			passingDay = 0;
		}
	
		int seasonLen = GetSeasonLengthInDays();
		// Example: day 3 of a 7-day season gives passingDay 2 and remainDay 5. On day 1, the whole
		// season length remains.
		int remainDay = seasonLen - passingDay;

		if (remainDay < 0)
		{
			remainDay = 0;
		}
		
		return remainDay;
	}

	/// <summary>
	/// 1日あたりの試合可能数を取得.
	/// </summary>
	/// <returns>1日あたりの試合可能数.</returns>
	public int GetNumberOfMatchesPerDay()
	{
		ConfigPvpStatic masterData = GetConfigPvpStatic();
		
		// for fallback
		if (masterData == null) 
		{
			// This is the only static getter with a non-zero fallback. GetMaxMatchesOfDays still
			// yields 0 without config, because the length falls back to 0.
			return DEFAULT_NUMBER_OF_MATCHES_PER_DAY;
		}
		
		return masterData.maxNumberOfMatchesPerDay;
	}
#endregion Competition Duration

#region Opponent Levels
	/// <summary>
	/// 対戦相手タイプのIDを取得.
	/// </summary>
	public int GetOpponentLevelIdFromClientId(string clientId)
	{
		PvpLeagueData data = this.GetCurrentLeagueData();
		
		// The level map comes from the cached per-league status. -1 means the client id is not in
		// it, and GetOpponentLevelByClientId checks for that value.
		if (data.opponentLevelMap.ContainsKey(clientId)) 
		{
			return data.opponentLevelMap[clientId];
		}
		
		return -1;
	}
	
	/// <summary>
	/// 対戦相手のタイプのオブジェクトを取得.
	/// </summary>
	public ConfigPvpOpponentLevel GetOpponentLevelByClientId(string clientId)
	{
		int typeId = this.GetOpponentLevelIdFromClientId(clientId);

		// A missing id short-circuits here, so FindPvpOpponentLevel is only searched for ids
		// present in the map.
		if (typeId < 0)
		{
			return null;
		}
		
		return FindPvpOpponentLevel(typeId);
	}		

	/// <summary>
	/// Get the histories.
	/// </summary>
	public List<PvpMatchingData> GetHistoryMatchingDatas()
	{
		PvpLeagueData data = this.GetCurrentLeagueData();
		
		if (data.matchingDataPerDay == null)
		{
			return null;
		}
		
		// Merges all days into one flat list in the dictionary's enumeration order, without
		// sorting by day. Null day lists are skipped.
		List<PvpMatchingData> matchingDatas = new List<PvpMatchingData>();
		
		foreach (KeyValuePair<int, List<PvpMatchingData>> kv in data.matchingDataPerDay)
		{
			var list = kv.Value;
			if (list != null)
			{
				for (int i = 0; i < list.Count; ++i)
				{
					matchingDatas.Add(list[i]);
				}
			}
		}
		return matchingDatas;
	}
#endregion Opponent Levels

	/// <summary>
	/// 勝ち連勝を取得.
	/// </summary>
	/// <returns></returns>
	public int GetNumStreakOfWins()
	{
		PvpLeagueData data = GetCurrentLeagueData();
		
		return data.winningStreaks;
	}
	
	/// <summary>
	/// 連勝中かどうか.
	/// </summary>
	public bool IsStreakOfWins()
	{
		int numWins = this.GetNumStreakOfWins();
		
		// Any streak of at least one win counts.
		if (numWins >= 1)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Get the rate of streaks of win.
	/// </summary>
	public float GetRateStreakOfWins(int num)
	{
		// Counts beyond the longest configured streak use the top row. Example: rows up to 5 and
		// num 8 give the coefficient of 5.
		int max = GetMaxWinStreaks();
		if (num > max)
		{
			num = max;
		}
		
		// 1.0 means no bonus. It stays 1.0 when no row matches the clamped count, including every
		// count when the league has no rows, since then the count is clamped to 0.
		float rate = 1.0f;
		ConfigPvpWinStreakBonus bonus = FindPvpWinStreakBonus(num);

		if (bonus != null)
		{
			rate = bonus.winStreaksCoeff;
		}
		
		return rate;
	}
	
	/// <summary>
	/// Formats the coefficient for the current streak with one decimal through the localized
	/// streak-rate text.
	/// </summary>
	public string GetRateStreakOfWins()
	{
		int streaks = GetNumStreakOfWins();
		float rate = GetRateStreakOfWins(streaks);
		return ToStreakOfWinsRateText(rate);
	}
	
	//-----------------------------------------------
	//	Game flow
	//-----------------------------------------------
	/// <summary>
	/// Start PvP mode.
	/// </summary>
	/// <param name="callbackOpening">Callback opening.</param>
	/// <param name="callbackTop">Callback top.</param>
	public void StartLeagueRankMach( 
			Action callbackOpening,
			Action callbackTop,
			Action callbackResult,
			Action callbackError = null
	)
	{
        SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Pvp;

		// The season number is captured before the refresh, so the break-time branch can record it
		// as the previous season.
		int preSeasonNo = 0;
        if( null != StatusDto && null != StatusDto.userData )
        {
            preSeasonNo = StatusDto.userData.seasonNumber;
        }

        PvpEntryState state = SingletonMono<HomeProxy>.instance.GetPvpEntryState();

		// Input is blocked while the status request runs and released at the start of both the
		// success and the failure handler.
		MenuCollisionMask.instance.On();
		SingletonMono<PvpLeagueProxy>.instance.GetStatus(
			statusDto => {
				MenuCollisionMask.instance.Off();

                // Branches on the fresh reply, not on StatusDto, which is only replaced after this
                // callback returns.
                PvpEntryState entryState = statusDto.userData.pvpState;
				if (entryState == PvpEntryState.Opening)
				{	// just started the season.
					if (callbackOpening != null)
					{
						callbackOpening();
					}
				}
				else if (
					entryState == PvpEntryState.Breaking
					|| entryState == PvpEntryState.MaintBreaking
				)
				{	// is break time.
					// 0 means no status was cached before, so no previous season is recorded then.
					if (preSeasonNo != 0)
					{
                        SingletonMono<HomeProxy>.instance.SetPvpPreviusSeason(preSeasonNo);
					}
					SingletonMono<HomeProxy>.instance.SetPvpCurrentSeason(statusDto.userData.seasonNumber);
					
					if (callbackResult != null)
					{
						callbackResult();
					}
				}
				else
				{	// open the main page.
					if (callbackTop != null)
					{
						callbackTop();
					}
				}
			},
			() => {
				// Failure releases the mask and hands over to callbackError. None of the page
				// callbacks run on this path.
				MenuCollisionMask.instance.Off();
				if (callbackError != null)
				{
					callbackError();
				}
			}
		);
	}
	
	/// <summary>
	/// Goto the ranking.
	/// </summary>
	/// <param name="successCallback">Success callback.</param>
	/// <param name="faildCallback">Faild callback.</param>
	public void GotoRanking( Action successCallback,
			Action faildCallback = null )
	{
		// Shows the comm mark for the duration of the ranking request.
		SingletonMono<CommMarkPanel>.instance.SetDisp( true );

		int seasonId = this.CurrentSeasonId;
		int leagueId = this.CurrentLeagueId;
		RankingType type = this.GetCurrentSelectedRankingType();
		// Records which season and league the ranking shown on screen belongs to, before the
		// request completes.
		this.RankingSeasonId = seasonId;
		this.RankingLeagueId = leagueId;
		
		GetRanking( seasonId,
				leagueId, 
				type, 
				dto => {
					// The comm mark is hidden on both the success and the failure path.
					SingletonMono<CommMarkPanel>.instance.SetDisp( false );
					if( successCallback != null )
					{
						successCallback();
					}
				}, 
				() => {
					SingletonMono<CommMarkPanel>.instance.SetDisp( false );
					if( faildCallback != null )
					{
						faildCallback();
					}
				}
		);
	}

	/// <summary>
	/// 自動対戦の相手の対戦状態を返却.
	/// </summary>
	/// <returns></returns>
	public FriendStatus GetFriendStatusAtAutoMatch(string opponentId)
	{
		// NONE covers three cases: no auto-match reply yet, a reply without a friend map, and an
		// opponent absent from the map.
		if (this.AutoMatchDto == null)
		{
			return FriendStatus.NONE;
		}

		if (this.AutoMatchDto.opponentFriendStatus == null)
		{
			return FriendStatus.NONE;
		}

		if (this.AutoMatchDto.opponentFriendStatus.ContainsKey(opponentId))
		{
			return this.AutoMatchDto.opponentFriendStatus[opponentId];
		}
		return FriendStatus.NONE;
	}

	/// <summary>
	/// ランキングタイプ.
	/// </summary>
	/// <returns>ランキングタイプ.</returns>
	public RankingType GetCurrentSelectedRankingType()
	{
		return ToRankingType(SelectedRankingCategoryIndex, IsSelectedRankingPositionTop);
	}

	private static RankingType ToRankingType(int categoryIndex, bool isSelectedTop) {
		// Category 0 (league) and 1 (global) both choose between top and around-me by the flag.
		// Category 2 (friends) ignores the flag.
		switch (categoryIndex) {
		case 0:		// リーグ
		case 1:		// 全体
			return isSelectedTop ? RankingType.TOP_RANKING : RankingType.AROUND_RANKING;
		case 2:		// フレンド
			return RankingType.FRIEND_RANKING;
		}
		// Any other index is reported, then treated as TOP_RANKING, so the request is still sent.
		DebugUtils.Assert( false, "Unknown index: category=" + categoryIndex
				+ ", isSelectedTop=" + isSelectedTop, DebugUtils.Hockey.SEND_ALWAYS );
		return RankingType.TOP_RANKING;
	}
	
	/// <summary>
	/// 「全体」か、「リーグ内」か
	/// </summary>
	public static bool IsSelectedLeagueRanking(int categoryIndex)
	{
		// True only for category index 1.
		return categoryIndex == 1;
	}

	/// <summary>
	/// ランキング画面のヘッダーの内容
	/// </summary>
	/// <returns></returns>
	public static string GetRankingHeaderText(int categoryIndex, bool isSelectedTop)
	{
		// Key selection mirrors ToRankingType's categories. An unknown index leaves key null and
		// trips the assert before the lookup.
		string key = null;
		
		switch (categoryIndex) {
		case 0:		// リーグ
			key = isSelectedTop ? "LeagueRankMatchRanking.Head.LeagueTop"
					: "LeagueRankMatchRanking.Head.LeagueAround";
			break;
		case 1:		// 全体
			key = isSelectedTop ? "LeagueRankMatchRanking.Head.GlobalTop"
					: "LeagueRankMatchRanking.Head.GlobalAround";
			break;
		case 2:		// フレンド
			key = "LeagueRankMatchRanking.FriendRank";
			break;
		}
		DebugUtils.Assert( key != null, "Unknown index: category=" + categoryIndex
				+ ", isSelectedTop=" + isSelectedTop, DebugUtils.Hockey.SEND_ALWAYS );
		return SingletonMono<LocalizationProxy>.instance.GetKey( key );
	}

	/// <summary>
	/// 順位を正規化する.
	/// </summary>
	public static int GetNormalizedRank(int rank, int rankSize)
	{
		// Example: rank 0 with a rank size of 120 gives 120, so an unranked user is placed last.
		// Positive ranks pass through unchanged.
		return 0 < rank ? rank : rankSize;
	}
	
	/// <summary>
	/// 本日の試合一覧を取得.
	/// </summary>
	public List<PvpMatchingData> GetTodayMatchingDatas()
	{
		int day = this.GetNowDay();
		var matchingDataPerDay = this.GetCurrentLeagueData().matchingDataPerDay;

		if (matchingDataPerDay == null)
		{
			return new List<PvpMatchingData>();
		}
		
		// Missing per-day data gives a fresh empty list. An existing day returns the cached list
		// itself, so changes by the caller alter the status DTO.
		if(! matchingDataPerDay.ContainsKey(day))
		{
			return new List<PvpMatchingData>();
		}
		
		return matchingDataPerDay[day];
	}
	
	/// <summary>
	/// ACHIEVEMENT.本日完了一覧.
	/// </summary>
	public List<PvpAchievement> GetAchievements()
	{
		return this.GetCurrentLeagueData().achievements;
	}

	/// <summary>
	/// Get last matching data.
	/// 過去日の最後の対戦データを取得.
	/// </summary>
	/// <param name="day">Day.</param>
	public PvpMatchingData GetLastMatchingData(int day, bool prev = false)
	{
		// With prev false it returns the day's last match. With prev true it returns the one
		// before it, and null when the day has fewer than two.
		var matchingDataPerDay = this.GetCurrentLeagueData().matchingDataPerDay;

		if (matchingDataPerDay == null)
		{
			return null;
		}
		
		if (! matchingDataPerDay.ContainsKey(day)) 
		{
			return null;
		}
		
		List<PvpMatchingData> matches = matchingDataPerDay[day];
		int idx = matches.Count - 1;
		if (idx < 0)
		{
			return null;
		}

		// The prev option skips the match just played, which is already in the day's list when the
		// home screen opens after a match.
		if (prev)
		{
			--idx;
			if (idx < 0)
			{
				return null;
			}
		}

		return matches[idx];
	}

	/// <summary>
	/// check up or down when the opening on home.
	/// </summary>
	public RankingResult CheckChangeRanking()
	{
		var matchingDataPerDay = this.GetCurrentLeagueData().matchingDataPerDay;
		
		if (matchingDataPerDay == null)
		{
			return RankingResult.Unknown;
		}
		
		// Current division rank, or PrevMatchRank right after a match result; the rank of an
		// earlier match is compared against it below.
		int lastRank = this.GetDivisionRanking();
		int day = this.GetNowDay();
		
		// 試合直後の場合は、前の試合データを取る.
		PvpMatchingData lastMatch = null;
		// Today's second-to-last match is the state before the latest match. Earlier days,
		// searched in the loop below, use their last match instead.
		lastMatch = this.GetLastMatchingData(day, true);
		
		if (lastMatch == null)
		{	// 一試合もやっていない
			// Walks backwards from yesterday to day 1 and stops at the first day that has a match.
			for (int i = (day - 1); i > 0; -- i)
			{
				lastMatch = this.GetLastMatchingData(i, false);
				if (lastMatch != null)
				{
					break;
				}
			}
		}
		
		// With no earlier match at all: a positive rank counts as Up for a new player, and
		// otherwise the result is Unknown.
		if (lastMatch == null)
		{
			if (lastRank <= 0)
			{
				return RankingResult.Unknown;
			}
			
			// for new comer
			return RankingResult.Up;
		}
		
		if (lastMatch.rank == lastRank)
		{
			return RankingResult.Stay;
		}
		
		// Lower numbers are better ranks. Example: the last match ranked 5 and the current rank is
		// 3 gives Up.
		if (lastMatch.rank > lastRank)
		{
			return RankingResult.Up;
		}
		
		if (lastMatch.rank < lastRank)
		{
			return RankingResult.Down;
		}
		
		return RankingResult.Unknown;
	}

	/// <summary>
	/// ジャイアントキリングを判定する（対戦相手指定）.
	/// </summary>
	public bool IsGiantKillingByClientId(string clientId)
	{
		// Both checks must hold: the id is in giantOpponents, and its opponent level is of type
		// GIANT_KILLING.
		PvpLeagueData data = this.GetCurrentLeagueData();
		
		if (data.giantOpponents == null)
		{
			return false;
		}
		
		for (int i = 0; i < data.giantOpponents.Count; ++i)
		{
			// The first matching entry decides: a wrong or missing level returns false at once,
			// without looking at later entries.
			if (data.giantOpponents[i] == clientId)
			{
				ConfigPvpOpponentLevel level = this.GetOpponentLevelByClientId(clientId);
				
				if (level != null
					&& level.levelType == ConfigPvpOpponentLevelType.GIANT_KILLING) {	
					return true;
				}
				
				return false;
			}
		}

		return false;
	}
	
	/// <summary>
	/// ジャイアントキリングを判定する（CurrentOpponent）.
	/// </summary>
	public bool IsGiantKilling()
	{
		// Outside PvP matches the current opponent id is not consulted, and the answer is false.
		if (SingletonMono<MatchProxy>.instance.matchType == MatchProxy.MatchTypes.Pvp)
		{
			return IsGiantKillingByClientId(this.CurrentOpponentId);
		}

		return false;
	}

	/// <summary>
	/// ジャイキリ文字.
	/// </summary>
	/// <returns></returns>
	public string GetGiantKillingSpriteName()
	{
		string spriteName;

		// Only Japanese gets its own sprite. Every other language, listed or not, uses the English
		// sprite.
		switch (SingletonMono<LocalizationProxy>.instance.CurrentLanguage)
		{
		case FoxLocalization.Language.jpn:
			spriteName = "LeagueRankMatch_GkIconJpn";
			break;
			
		case FoxLocalization.Language.eng:
		case FoxLocalization.Language.th:
		case FoxLocalization.Language.zh_hant:
		default:
			spriteName = "LeagueRankMatch_GkIconEng";
			break;
		}
		
		return spriteName;
	}
	
	/// <summary>
	/// 「リーグランキング」「グローバルランキング」の前回のスクロール位置を初期化.
	/// </summary>
	public void ResetRankingScrollPosition()
	{
		DivisionTopScrollPosition = Vector3.zero;
		// y == -1 marks the slot as not yet computed. AdjustScrollPosition replaces it with the
		// local user's row offset on first use.
		DivisionMyScrollPosition = new Vector3( 0f, -1f ,0f ); // 取りあえずダミーの値で初期化
		LeagueTopScrollPosition = Vector3.zero;
		LeagueMyScrollPosition = new Vector3( 0f, -1f, 0f ); // 取りあえずダミーの値で初期化
		FriendScrollPosition = Vector3.zero;
	}
	
	/// <summary>
	/// Index of the local user's row in the list. When the user is absent it falls back to 0, so
	/// the list scrolls to the top.
	/// </summary>
	private int CalcUserIndex( List<DetailedRankingData> rankList )
	{
		string clientId = SingletonMono<UserProxy>.instance.GetLocalClientId();
		for( int i=0, cnt=rankList.Count; i<cnt; i++ )
		{
			if( rankList[i].clientId == clientId )
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// 前回のスクロール位置を適用したスクロール位置（常にランキング可能な対象を引数）.
	/// </summary>
	public Vector3 AdjustScrollPosition( List<DetailedRankingData> rankList,
			float widgetHeight )
	{
		Vector3 scrollPosition = Vector3.zero;
		
		// Category 2 (friends) always restores the saved position, and an unknown category gives
		// Vector3.zero.
		switch( SelectedRankingCategoryIndex )
		{
		case 0:		// リーグ
			if( IsSelectedRankingPositionTop )
			{
				scrollPosition = DivisionTopScrollPosition;
			}
			else
			{
				// Computed only once per reset. Example: widgetHeight 100 and the user at index 4
				// give y = 400, which is then saved and reused.
				if( DivisionMyScrollPosition.y == -1f )
				{
					int idx = CalcUserIndex( rankList );
					DivisionMyScrollPosition = new Vector3( 0f, widgetHeight * idx, 0f );
				}
				scrollPosition = DivisionMyScrollPosition;
			}
			break;
			
		case 1:		// 全体
			if( IsSelectedRankingPositionTop )
			{
				scrollPosition = LeagueTopScrollPosition;
			}
			else
			{
				if( LeagueMyScrollPosition.y == -1f )
				{
					int idx = CalcUserIndex( rankList );
					LeagueMyScrollPosition = new Vector3( 0f, widgetHeight * idx, 0f );
				}
				scrollPosition = LeagueMyScrollPosition;
			}
			break;
			
		case 2:		// フレンド
			scrollPosition = FriendScrollPosition;
			break;
		}
		
		return scrollPosition;
	}
	
	/// <summary>
	/// スクロールビューに表示されているリストの位置を保存.
	/// </summary>
	public void SaveScrollPosition( WidgetCommonScrollView scrollView )
	{
		// A null view saves nothing, so the previous positions stay.
		if( scrollView == null )
		{
			return;
		}
		
		// Writes the same slot that AdjustScrollPosition reads for the current tab and top flag. A
		// saved "My" position replaces the -1 sentinel, so it is not recomputed.
		switch( SelectedRankingCategoryIndex )
		{
		case 0:		// リーグ
			if( IsSelectedRankingPositionTop )
			{
				DivisionTopScrollPosition = scrollView.GetCurrentScrollPosition();
			}
			else
			{
				DivisionMyScrollPosition = scrollView.GetCurrentScrollPosition();
			}
			break;

		case 1:		// 全体
			if( IsSelectedRankingPositionTop )
			{
				LeagueTopScrollPosition = scrollView.GetCurrentScrollPosition();
			}
			else
			{
				LeagueMyScrollPosition = scrollView.GetCurrentScrollPosition();
			}
			break;
			
		case 2:		// フレンド
			FriendScrollPosition = scrollView.GetCurrentScrollPosition();
			break;
		}
	}

	public bool IsWinAtPreviousMatch()
	{
		int day = this.GetNowDay();
		PvpMatchingData lastMatchData = null;
		// Unlike CheckChangeRanking, this takes today's last match rather than the second-to-last,
		// then searches back to day 1.
		lastMatchData = this.GetLastMatchingData(day);
		if( lastMatchData == null )
		{
			// Walks from yesterday down to day 1 and stops at the first day with a match.
			for (int i = (day - 1); i > 0; -- i)
			{
				lastMatchData = this.GetLastMatchingData(i);
				if( lastMatchData != null )
				{
					break;
				}
			}
		}
		
		if (lastMatchData == null)
		{
			return false;
		}
		
		// Only a strictly higher user score counts as a win; a draw or no match at all returns
		// false.
		if( lastMatchData.userScore > lastMatchData.opponentScore )
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// CalcExpectedPoint.
	/// 獲得ポイントを算出(前の試合が勝ちかどうかも算出する版).
	/// </summary>
	/// <param name="opponentRate"></param>
	/// <param name="ownRate"></param>
	/// <param name="isGiantKilling">True if this instance is giant killing; otherwise, false.</param>
	public int CalcExpectedPoint(
		int opponentRate,
		int ownRate,
		bool isGiantKilling
	)
	{
		// Expected points are (opponentRate × matchWinPoint) + (50 × possessionCoeff) +
		// giant-killing bonus, multiplied by the streak coefficient and rounded with Round2Int.
		int divisionId = this.GetCurrentDivisionId();
		
		// ディビジョン定義
		ConfigPvpLeagueDivision divisionData = FindPvpLeagueDivision(divisionId);
		
		if (divisionData == null)
		{
			return 0;
		}

		// {レーティング}×{勝利値}
		int matchWinPoint = opponentRate * divisionData.matchWinPoint;
		
		// {（相手レーティング－自レーティング）×GiantKillingCoeff}
		// 但し、ジャイアントキリングの場合に限る.
		int giantKillingPoint = 0;
		
		// The bonus applies only when giant killing is flagged and the opponent is rated higher.
		// Example: ratings 12 against own 10 with coefficient 2 give 4. An equal or lower rating
		// gives 0.
		if (isGiantKilling)
		{
			int giantKillingDiff = opponentRate - ownRate;

			if (giantKillingDiff > 0)
			{
				giantKillingPoint = giantKillingDiff
				                        * divisionData.giantKillingCoeff;
			}
		}
		
		// ポゼッションの獲得ポイント分
		int defaultPossesionPoint = 
			50 // 仮: ゲームの内容に依存する値で、サーバとしては分からない
				* divisionData.possessionCoeff;
		
		// Example: opponentRate 10 × matchWinPoint 3 = 30, plus 50 × possessionCoeff 1 = 50, plus
		// the bonus 4, gives 84 before the streak rate.
		int totalPoint = matchWinPoint + defaultPossesionPoint + giantKillingPoint;
		float winningRate = 1.0f;
		
		int numWins = this.GetNumStreakOfWins();
		// The rate assumes this match is won, so it looks up streak count + 1. A previous win also
		// triggers it with a streak of 0, for example rate(1).
		if (numWins > 0 || this.IsWinAtPreviousMatch() )
		{
            // GetRateStreakOfWins clamps the count to the longest configured streak and falls back
            // to 1.0 when no row matches.
            winningRate = GetRateStreakOfWins(numWins + 1);
		}
		
		float val = totalPoint * winningRate;
		// Example: 84 × 1.2 = 100.8, which is rounded to an int by Round2Int.
		int expectedPoints = Torravan.NumberExtensions.Round2Int( val );

		return expectedPoints;
	}

#region tournament
	/// <summary>
	/// Plain holder for the localized tournament name built by FindTournamentName.
	/// </summary>
	public class TournamentName
	{
		public string matchName;
	}

	/// <summary>
	/// Success slot for pvp_get_tournament. Failure still goes through the shared
	/// m_OnHttpFailedCallback.
	/// </summary>
	private Action<PvpGetTournamentOutDto> m_GetTournamentCallback;

	/// <summary>
	/// The tournament of the last pvp_get_tournament.
	/// </summary>
	public PvpGetTournamentOutDto TournamentDto { get; private set; }

	/// <summary>
	/// Set after a tournament match, so the tournament screen animates its lines once.
	/// </summary>
	public bool IsAfterMatch { get; set; }

	/// <summary>
	/// Only stored here and read by other code; this proxy does not set it.
	/// </summary>
	public TournamentPhase CurrentTournamentResult { get; set; }

	public void GetTournament(int leagueId, Action<PvpGetTournamentOutDto> success, Action failure = null)
	{
		m_GetTournamentCallback = success;
		m_OnHttpFailedCallback = failure;
		// The league id is sent in the same input DTO the opponent and history requests use. The
		// reply lands in TournamentDto through OnHttpSuccess.
		m_HttpSendRequest.Send<PvpGetTournamentOutDto>(HttpCommand.pvp_get_tournament, new PvpLeagueInDto() { leagueId = leagueId });
	}

	public static bool IsFinishedTournament(TournamentPhase phase)
	{
		// True for the four terminal phases listed. Any other phase counts as a tournament still
		// running.
		return phase == TournamentPhase.Completed_Tournament || phase == TournamentPhase.Tournament_LossLeage
			|| phase == TournamentPhase.COMPLETED_WIN || phase == TournamentPhase.COMPLETED_LOST;
	}

	/// <summary>
	/// Rounds needed to bring the users down to one winner: 8 users give 3.
	/// </summary>
	public static int CalcTournamentPhaseCount(int userCount)
	{
		// Ceiling of log2 of the user count. Example: 5 users give ceil(2.32) = 3, and 1 user
		// gives 0. Counts below 1 are raised to 1, so they also give 0.
		return (int)Math.Ceiling(Math.Log(Math.Max(userCount, 1), 2));
	}

	public static bool HasPk(Score score)
	{
		// Any non-zero PK value on either side counts as a shootout.
		return score.user1Pk > 0 || score.user2Pk > 0;
	}

	public static bool IsUser1Win(Score score)
	{
		// Goals decide when they differ. Otherwise the PK counts decide, and equal PK counts give
		// false, so user2 wins that tie.
		return score.user1Goals != score.user2Goals ? score.user1Goals > score.user2Goals : score.user1Pk > score.user2Pk;
	}

	/// <summary>
	/// The pairing goes to the user who won more of its matches.
	/// </summary>
	public static bool IsUser1Win(PvpTournamentMatchingData matching)
	{
		int wins = 0;
		// Each score adds +1 for a user1 win and -1 otherwise. A null score list is treated as
		// empty.
		foreach (Score score in matching.scores ?? new List<Score>())
		{
			wins += IsUser1Win(score) ? 1 : -1;
		}
		// A level count (including no scores at all) gives false, and FindWinUserId then returns
		// user2.
		return wins > 0;
	}

	public static string FindWinUserId(PvpTournamentMatchingData matching)
	{
		return IsUser1Win(matching) ? matching.clientId1 : matching.clientId2;
	}

	/// <summary>
	/// Percentage of the tournament matches the user won.
	/// </summary>
	public int CalcTournamentWinPercent(Dictionary<TournamentPhase, List<PvpTournamentMatchingData>> tournament)
	{
		// Counts every score of every pairing that includes the local user, from either side,
		// across all phases.
		string clientId = SingletonMono<GameWork>.instance.FoxUser.clientId;
		int played = 0, won = 0;
		foreach (List<PvpTournamentMatchingData> matchings in tournament.Values)
		{
			foreach (PvpTournamentMatchingData matching in matchings)
			{
				bool isUser1 = matching.clientId1 == clientId;
				// Pairings the user is not part of are skipped.
				if (!isUser1 && matching.clientId2 != clientId) continue;
				foreach (Score score in matching.scores ?? new List<Score>())
				{
					played++;
					if (IsUser1Win(score) == isUser1) won++;
				}
			}
		}
		// Integer division rounds down: 2 wins out of 3 gives 66. No played scores gives 0 rather
		// than a division by zero.
		return played == 0 ? 0 : won * 100 / played;
	}

	public LightUser GetTournamentUserDetail(string clientId)
	{
		// Linear search over the tournament details; it needs a tournament reply to have been
		// loaded. Only id, name, level, division and league are copied into the new LightUser, and
		// an unknown id returns null.
		foreach (SimpleUser user in TournamentDto.tournamentUserDetails.Values)
		{
			if (user.clientId == clientId)
			{
				var lightUser = new LightUser();
				lightUser.clientId = user.clientId;
				lightUser.name = user.name;
				lightUser.level = user.level;
				lightUser.divisionId = user.divisionId;
				lightUser.leagueId = user.leagueId;
				return lightUser;
			}
		}
		return null;
	}

	/// <summary>
	/// The ranking points the user's matches of the day earned.
	/// </summary>
	public int GetRankingPointsByDay(int day)
	{
		List<PvpMatchingData> matches;
		Dictionary<int, List<PvpMatchingData>> perDay = GetCurrentLeagueData().matchingDataPerDay;
		int points = 0;
		// Sums earnedPoints of that day's matches from the cached status. A missing map or day
		// gives 0.
		if (perDay != null && perDay.TryGetValue(day, out matches))
		{
			matches.ForEach(m => points += m.earnedPoints);
		}
		return points;
	}

	public TournamentName FindTournamentName(int tournamentNameId)
	{
		// The name is built from the localization key for the given id. No master data is
		// consulted.
		return new TournamentName() { matchName = SingletonMono<LocalizationProxy>.instance.GetKey("PvpLeague.TournamentName." + tournamentNameId) };
	}

	public static string GetPhaseLocalization(TournamentPhase phase)
	{
		// The key ends with the enum member's name, so renaming a TournamentPhase member changes
		// the localization key it needs.
		return SingletonMono<LocalizationProxy>.instance.GetKey("PvpLeague.TournamentPhase." + phase);
	}

	public static string GetTournamentResultLocalization(TournamentPhase result)
	{
		return SingletonMono<LocalizationProxy>.instance.GetKey("PvpLeague.TournamentResult." + result);
	}

	/// <summary>
	/// The page of the type from the links master data, empty without one.
	/// </summary>
	public string GetWebViewUrl(PvpWebViewType type)
	{
		List<ConfigLink> links = ServerMasterData.GetDatabase().ConfigLinks.configLink;
		// Matches a link id against the enum name of the type. A missing table or no match returns
		// an empty string.
		ConfigLink link = links == null ? null : links.Find(l => l.id == type.ToString());
		return link == null ? string.Empty : link.url;
	}
#endregion tournament

#region Obligatory methods order to inherited BaseProxy
	/// <summary>
	/// Both overrides are empty, so destroy and reset leave the cached DTOs, callbacks and scroll
	/// positions as they are.
	/// </summary>
	protected override void DestroyProxy(){}
	
	protected override void ResetProxy(){}
#endregion Obligatory methods order to inherited BaseProxy
}
