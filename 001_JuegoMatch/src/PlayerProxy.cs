/*
 * Serves player master data and the local user's player inventory to the rest of the game through
 * a singleton proxy. InitPlayersById indexes config players, leagues, teams, nationalities,
 * selection info, rarities and growth types from ServerMasterData, and copies a few limits from
 * the client and training parameters. Several lookups call it lazily when their map is still null,
 * but the league, team, nationality, selection and growth-type lookups do not. Formation lookups
 * build their own maps from the formation master data on first use. Deck and inventory queries
 * read the user's players through GameWork. Position status gives multipliers for stat and
 * boost-event sums, and model data picks prefab, uniform and kit by uniform mode and match side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Torravan;
using FOX3api;
using JuegoMatch;
using UnityEngine;

public class PlayerProxy : BaseProxy<PlayerProxy>
{
	public const int MAX_INVALID_PLAYER_ID = -1;
	
    /// <summary>
    /// Lowest level a player can have; a plain instance field with a default of 1 that nothing in
    /// this class overwrites.
    /// </summary>
    public int MIN_PLAYER_LEVEL = 1;	
	/// <summary>
	/// Set by InitPlayersById from the training master data's maxRebirth, so it reads 0 until that
	/// has run.
	/// </summary>
	public int MAX_REBIRTH_LEVEL;
	/// <summary>
	/// Static and shared by every instance: it starts at 3 and InitPlayersById overwrites it from
	/// the client params' highRarityPlayer. IsRarePlayer compares a rarity's star count against it.
	/// </summary>
	public static int WARNING_RARITY_LEVEL = 3;
	/// <summary>
	/// Running maximum of the star count over all rarity rows, raised in InitPlayersById and never
	/// lowered, so repeated initialisation keeps the highest value seen.
	/// </summary>
	public int MAX_STARS_LEVEL;
	
	// masterData
	public Dictionary<int, ConfigPlayer> PlayersById;
	/// <summary>
	/// Rarity rows by id, built in InitPlayersById; GetConfigRarityForId triggers that build when
	/// this is null.
	/// </summary>
	public Dictionary<int, ConfigRarity> configRaritiesById;
	
	// formation master data
	private Dictionary<int, ConfigPlayerPositionSubGroup> ConfigPlayerPositionSubGroupBySubGroupId;
	/// <summary>
	/// Formation maps, built lazily on first use by GetSubGroup and GetGroupForId from
	/// ServerMasterData, not by InitPlayersById; ResetProxy nulls them so they are rebuilt on the
	/// next lookup.
	/// </summary>
	private Dictionary<int, ConfigPlayerPosition> ConfigPlayerPositionByPositionId;
	private Dictionary<int, ConfigPlayerPositionGroup> ConfigPlayerPositionGroupById;
	/// <summary>
	/// Group id to the ids of its subgroups, built once by GetGroupsAndSubGroupsMap.
	/// </summary>
	private Dictionary<int, List<int>> GroupSubGroupMap; 
	
	// league, team , nationalities master data
	private Dictionary<int, ConfigPlayerLeague> configPlayerLeagueById;
	/// <summary>
	/// These three maps are filled only by InitPlayersById; their getters further down check for
	/// null instead of building them, so before initialisation they log a warning and return empty
	/// or null.
	/// </summary>
	private Dictionary<int, ConfigPlayerTeam> configPlayerTeamById;
	private Dictionary<int, ConfigPlayerNationality> configPlayerNationalityById ;
	
	/// <summary>
	/// Left null when the master data has no selection info list, in which case GetSelectionInfo
	/// always returns null.
	/// </summary>
	private Dictionary<int, ConfigSelectionInfo> configSelectionInfoById;

	// growth type master data
	private Dictionary<int, ConfigGrowthType> configGrowthTypeById;
	
	// special
	private List<int> coachIds;	
    /// <summary>
    /// Buffer reused by GetLocalPlayersInDecks: it is cleared on each call, and callers get a
    /// copied array rather than the list itself.
    /// </summary>
    private List<FOX3api.Player> localPlayersInDecks = new List<FOX3api.Player>();
	
	/// <summary>
	/// Highest rarity "to" value divided by 100, kept as a running maximum in InitPlayersById; for
	/// example a "to" of 150 gives 1.5.
	/// </summary>
	public float MAX_RARITY_COEF;
	/// <summary>
	/// Becomes true only when InitPlayersById reaches its end; the early return on a bad config
	/// player leaves it false.
	/// </summary>
	public bool isReady { get; private set; }
		
	#region Local player model
	/// <summary>
	/// Prefabs cached by GetOrLoadKeeperPrefab and GetOrLoadPlayerPrefab after their first load;
	/// ResetProxy does not clear them.
	/// </summary>
	private GameObject keeperPrefab;
	private GameObject playerPrefab;

	/// <summary>
	/// Everything needed to build one player's match model: body, head, hair, uniform and kit, plus
	/// the name and number printed on the shirt.
	/// </summary>
	public struct PlayerModelData
	{
		public string Name;
		public int UniformNumber;
		public bool IsUnique;
		public PlayerBodyModelData BodyData;
		public PlayerHeadModelData HeadData;
		public PlayerHairModelData HairData;
		public PlayerUniformModelData UniformData;
		public ClientKit Kit;

		public PlayerModelData(string name, int uniformNumber, bool isUnique, 
		                        PlayerBodyModelData bodyData, PlayerHeadModelData headData, PlayerHairModelData hairData,
								PlayerUniformModelData uniformData, ClientKit kit)
		{
			Name = name;
			UniformNumber = uniformNumber;
			IsUnique = isUnique;
			BodyData = bodyData;
			HeadData = headData;
			HairData = hairData;
			UniformData = uniformData;
			Kit = kit;
		}
		
		/// <summary>
		/// A default-constructed value, as returned by GetPlayerModelData when the config player is
		/// missing, fails this check because its prefab and kit are null and its strings are empty.
		/// </summary>
		public bool IsInitialized()
		{
			return null != BodyData.Prefab && 
				   !string.IsNullOrEmpty(HeadData.ModelPath) &&
					!string.IsNullOrEmpty(UniformData.JerseyTexturePath) &&
					null != Kit;
		}
	}
	
	public struct PlayerBodyModelData
	{
		public string TexturePath;
		public GameObject Prefab;
		
		public PlayerBodyModelData(string texturePath, GameObject prefab)
		{
			TexturePath = texturePath;
			Prefab = prefab;
		}		
	}

	public struct PlayerHeadModelData
	{
		// masterdataに入っているmodelPath. This is not path. Key.
		public string ModelPath;
		public string TexturePath;
		
		public PlayerHeadModelData(string modelPath, string texturePath)
		{
			ModelPath = modelPath;
			TexturePath = texturePath;
		}		
	}
	
	/// <summary>
	/// Hair geometry and texture keys from the config player, and a tint converted from its RGBA
	/// value.
	/// </summary>
	public struct PlayerHairModelData
	{
		public string TexturePath;
		public string GeometryPath;
		public Color Tint;
		
		public PlayerHairModelData(string texturePath, string geometryPath, Color tint)
		{
			TexturePath = texturePath;
			GeometryPath = geometryPath;
			Tint = tint;
		}		
	}

	/// <summary>
	/// Filled by GetPlayerUniformModelData from a ConfigPlayerTeam: colours are parsed from comma
	/// strings and the case and placement values are converted from strings to enums.
	/// </summary>
	public struct PlayerUniformModelData
	{
	    public int TeamID;
		public string JerseyTexturePath;
		public string ShortsTexturePath;
		public string ShoesTexturePath;
		public string CrestTexturePath;
		public string GloveTexturePath;
		public string JerseyNameFont;
		public Color JerseyNameFontColor;
		public PlayerJerseyNameFontCase JerseyNameFontCase;
		public string JerseyNumberBackFont;
		public Color JerseyNumberBackFontColor;
		public PlayerJerseyFrontNumberPlacement JerseyNumberFrontPlacement;
		public string JerseyNumberFrontFont;
		public Color JerseyNumberFrontFontColor;
		public PlayerShortsNumberPlacement ShortsNumberPlacement;
		public string ShortsNumberFont;
		public Color ShortsNumberFontColor;
	}
	
	#endregion //Local player model

	void Start()
	{
		// Builds the HTTP request helper with the default success and failure callbacks.
		HttpSendRequest.Options options = new HttpSendRequest.Options(0);
		httpSendRequest = HttpSendRequest.Create(getHttpGameObject(), DefaultOnHttpSuccess, DefaultOnHttpFailed, options);
	}

	/// <summary>
	/// A config player counts as a coach only when its item type is one of the five coach boost
	/// types; every other item type is a regular player.
	/// </summary>
	public static bool isPlayerCoach(ConfigPlayer configPlayer)
	{
		switch(configPlayer.playerItemType)
		{
		case ConfigPlayerItemType.COACH_BOOST_12:
		case ConfigPlayerItemType.COACH_BOOST_6:
		case ConfigPlayerItemType.COACH_BOOST_ATK:
		case ConfigPlayerItemType.COACH_BOOST_DEF:
		case ConfigPlayerItemType.COACH_BOOST_GK: 
			return true;
		default:
			return false;
		}
	}
	
	/// <summary>
	/// Looks the id up in coachIds instead of reading the config player, so it works on the list of
	/// coach ids built during initialisation.
	/// </summary>
	public bool isPlayerCoach(int configPlayerId)
	{
		// coachIds is only filled by InitPlayersById, which is called here if it is not built yet.
		if(null == coachIds)
			InitPlayersById();
		// The assert also fires when the master data simply has no coach entries, since the list
		// is then empty after initialisation.
		DebugUtils.Assert(coachIds.Count > 0, "InitPlayersById must be called before isPlayerCoach", DebugUtils.Hockey.SEND_ALWAYS);

		return coachIds.Contains(configPlayerId);
	}
	
	/// <summary>
	/// Rebuilds every master-data map from ServerMasterData in a single pass per table.
	/// Dictionary.Add throws on a duplicate id, so each table must have unique ids, except growth
	/// types, where the indexer keeps the last row for an id.
	/// </summary>
	public void InitPlayersById()
	{
        ProfilerUtility.BeginSample("InitPlayersById");
        PlayersById = new Dictionary<int, FOX3api.ConfigPlayer>();
		coachIds = new List<int>();

		ServerMasterDatabase database = ServerMasterData.GetDatabase();

		// Starts keys 0 to 4 at zero and is handed to PlayerAPIUtility.SetSkillsMaxValues for
		// every config player; the dictionary is local, so whatever it collects is dropped when
		// this method returns.
		Dictionary<int, int> skillsMaxValues = new Dictionary<int, int>();
		skillsMaxValues[1] = 0;
		skillsMaxValues[0] = 0;
		skillsMaxValues[2] = 0;
		skillsMaxValues[3] = 0;
		skillsMaxValues[4] = 0;

		foreach (ConfigPlayer cp in database.ConfigPlayers.configPlayer)
		{
			// An id of 0 stops initialisation at once: PlayersById stays partly filled, the later
			// maps keep their old values (null after a reset), and isReady stays false. Because
			// PlayersById is then not null, GetPlayerByConfigId will not retry.
			if (cp.id == 0)
			{
                Torravan.DebugUtils.LogWarning("players are not properly serialized!  Temporary fix is to delete VersionData.bin and log in again", DebugUtils.Hockey.SEND_NEVER);
				
				return;
			}
			
			// Coach ids are collected here so isPlayerCoach(int) and the coach filters can work on
			// ids without a config lookup.
			if (isPlayerCoach(cp))
			{
				coachIds.Add(cp.id);
			}
			PlayerAPIUtility.SetSkillsMaxValues(cp, skillsMaxValues);

			PlayersById.Add(cp.id, cp);
		}

		configPlayerLeagueById = new Dictionary<int, ConfigPlayerLeague>();
		foreach (ConfigPlayerLeague league in database.ConfigPlayers.configPlayerLeague)
		{
			configPlayerLeagueById.Add(league.id, league);
		}

		configPlayerTeamById = new Dictionary<int, ConfigPlayerTeam>();
		foreach (ConfigPlayerTeam team in database.ConfigPlayers.configPlayerTeam)
		{
			configPlayerTeamById.Add(team.id, team);
		}

		configPlayerNationalityById = new Dictionary<int, ConfigPlayerNationality>();
		foreach (ConfigPlayerNationality nationality in database.ConfigPlayers.configPlayerNationality)
		{
			configPlayerNationalityById.Add(nationality.id, nationality);
		}
		
		if (null != database.ConfigPlayers.configSelectionInfo)
		{
			configSelectionInfoById = new Dictionary<int, ConfigSelectionInfo>();
			foreach (ConfigSelectionInfo selectionInfo in database.ConfigPlayers.configSelectionInfo)
			{
				configSelectionInfoById.Add(selectionInfo.id, selectionInfo);
			}
		}

        configRaritiesById = new Dictionary<int, ConfigRarity>();
		foreach(ConfigRarity rarity in database.ConfigCardTable.configRarity)
		{
			// Both maxima compare against their current field values rather than restarting from
			// zero, so they only ever grow across calls.
			MAX_STARS_LEVEL = rarity.stars > MAX_STARS_LEVEL?rarity.stars:MAX_STARS_LEVEL;
			MAX_RARITY_COEF = (rarity.to / 100.0F) > MAX_RARITY_COEF?(rarity.to / 100.0F):MAX_RARITY_COEF;
			configRaritiesById.Add(rarity.id, rarity);
		}

		configGrowthTypeById = new Dictionary<int, ConfigGrowthType>();
		foreach(ConfigGrowthType type in database.ConfigCardTable.configGrowthType)
		{
			configGrowthTypeById[type.id] = type;
		}

		// These values overwrite the static defaults, so they affect every instance and
		// EvolutionProxy as well.
		WARNING_RARITY_LEVEL = database.ConfigGame.configClientParams.highRarityPlayer;
		MAX_REBIRTH_LEVEL = database.ConfigTraining.configRebirthParameters.maxRebirth;
		EvolutionProxy.WARNING_KADAI_RARITY_LEVEL = database.ConfigGame.configClientParams.highRarityKadai;
        ProfilerUtility.EndSample();
		isReady = true;
	}

	/// <summary>
	/// Compares subgroups, not exact positions: a player is in the right position when any of its
	/// five listed positions falls in the same subgroup as positionId. For example, if positionId
	/// maps to subgroup 7 and position3 also maps to subgroup 7, the result is
	/// PLAYER_IN_RIGHT_POSITION.
	/// </summary>
	public PositionStatus GetPlayerPositionStatus(FOX3api.Player player, int positionId)
	{
		// A position id of -1 (used for substitutes) and an invalid player both count as the sub
		// position, so substitutes receive the sub multiplier.
		if (positionId == -1 || !player.IsPlayerValid())
		{
			return PositionStatus.PLAYER_IN_SUB_POSITION;
		}

		// The target position must resolve to a subgroup, because .id is read from the result of
		// GetSubGroup without a null check.
		int subGroupId = GetSubGroup(positionId).id;

		ConfigPlayer configPlayer = GetPlayerByConfigId(player.id);
		int[] positionIds = new int[5] { configPlayer.position1, configPlayer.position2, configPlayer.position3, configPlayer.position4, configPlayer.position5 };
		
		foreach (int pos in positionIds)
		{
			// Negative entries mark unused position slots and are skipped.
			if(pos > -1)
			{
				if (GetSubGroup(pos).id == subGroupId)
				{
					return PositionStatus.PLAYER_IN_RIGHT_POSITION;
				}
			}
		}
		
		return PositionStatus.PLAYER_OUT_OF_POSITION;
	}

    public enum PositionStatus
    {
        PLAYER_IN_RIGHT_POSITION,
        PLAYER_IN_SUB_POSITION,
        PLAYER_OUT_OF_POSITION
    }
    
    /// <summary>
    /// Scales each current parameter by the position multiplier and then adds the team tactic
    /// bonus, computed from the base parameter. Example with multiplier 0.9: a parameter of 80
    /// gives 72; a base of 70 with a tactic value of 10 gives floor(7.0) = 7, times 0.9 = 6.3,
    /// truncated to 6, so the result is 78.
    /// </summary>
    public FOX3api.PlayerStats GetPlayerStatsInPosition(FOX3api.Player player, int positionId, ConfigTeamTactic configTeamTactic = null)
    {
        float positionMatch = GetPositionCoefficient(player, positionId);

        FOX3api.PlayerStats playerStats = new FOX3api.PlayerStats();
        playerStats.parameters = new Dictionary<ConfigPlayerPrimaryParameter, int>();

        foreach (ConfigPlayerPrimaryParameter key in player.parameters.parameters.Keys)
        {
            playerStats.parameters[key] = (player.parameters.parameters[key] * positionMatch).Round2Int();
            float paramValue = DeckProxy.instance.GetTeamTacticParam(key, configTeamTactic);
            // The tactic bonus is floored first and then truncated again after the multiplier, so
            // small bonuses can drop to zero.
            playerStats.parameters[key] += (int)(Mathf.Floor((float)player.baseParameters.parameters[key] * paramValue / 100.0f) * positionMatch);
        }

        // Only the primary parameters are adjusted; the sums and sub-parameters are copied from
        // the player's current values unchanged.
        playerStats.paramsSum = player.parameters.paramsSum;
        playerStats.subParams = player.parameters.subParams;
        playerStats.subParamsSum = player.parameters.subParamsSum;

        return playerStats;
    }

	protected override void DestroyProxy()
	{
	}

	/// <summary>
	/// Clears the cached maps so the next lookups rebuild them from the master data;
	/// configGrowthTypeById, isReady, the rarity maxima and the loaded prefabs are left as they
	/// are.
	/// </summary>
	protected override void ResetProxy()
	{
		PlayersById = null;
		configRaritiesById = null;
		
		// formation master data
		ConfigPlayerPositionSubGroupBySubGroupId = null;
		ConfigPlayerPositionByPositionId = null;
		ConfigPlayerPositionGroupById = null;
		GroupSubGroupMap = null; 
		
		// league, team , nationalities master data
		configPlayerLeagueById = null;
		configPlayerTeamById = null;
		configPlayerNationalityById = null;
		
		configSelectionInfoById = null;
		
		// special
		coachIds = null;
	}
	
	/// <summary>
	/// Also logs the not-found warning through GetPlayerByConfigId when the id is unknown.
	/// </summary>
	public bool IsConfigPlayer(int id)
	{
	    return GetPlayerByConfigId(id) != null;
	}

	/// <summary>
	/// Builds all maps on first use. An unknown id logs a warning and returns null, so callers that
	/// dereference the result need a valid id.
	/// </summary>
	public ConfigPlayer GetPlayerByConfigId(int configPlayerId)
	{
		if(PlayersById == null)
		{
			InitPlayersById();
		}
		if (PlayersById.ContainsKey(configPlayerId))
		{
			return PlayersById[configPlayerId];
		}
		
        Torravan.DebugUtils.LogWarning("The player is not found: configPlayerId=" + configPlayerId, DebugUtils.Hockey.SEND_NEVER);
		return null;
	}
	
	/// <summary>
	/// An unknown rarity id fires an assert and returns null; IsRarePlayer, IsMaxLevelPlayer and
	/// GetPlayersWithStars read .stars or .maxLevel straight from this result.
	/// </summary>
	public ConfigRarity GetConfigRarityForId(int id)
	{
		if (configRaritiesById == null)
		{
			InitPlayersById();
		}
		if (configRaritiesById.ContainsKey(id))
		{
			return configRaritiesById[id];
		}

		DebugUtils.Assert(false, "The rarity is not found: id=" + id, DebugUtils.Hockey.SEND_ALWAYS);
		return null;
	}
	
	/// <summary>
	/// The result keeps the input's length and order; an entry is null wherever the player's config
	/// id is unknown.
	/// </summary>
	public ConfigPlayer[] GetConfigPlayersFromPlayers(FOX3api.Player[] players)
	{
		ConfigPlayer[] configPlayers = new ConfigPlayer[players.Length];
		for (int ii = 0; ii < players.Length; ii++) 
		{
			configPlayers[ii] = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(players[ii].id);
		}
		return configPlayers;
	}
	
	/// <summary>
	/// Needs a known config id, because the config player is dereferenced without a null check.
	/// </summary>
	public bool IsLimited(FOX3api.Player p)
	{
		ConfigPlayer cp = GetPlayerByConfigId(p.id);
		return cp.IsLimited();
	}
	
	public string GetImageNameForPlayerId(int id)
	{
		return GetPlayerByConfigId(id).GetImageNameForPlayer();
	}
		
	/// <summary>
	/// Distinct config ids of all owned players in the order first seen, so two copies of the same
	/// card add one id. List.Contains makes this quadratic in the number of owned players.
	/// </summary>
	public List<int> GetAllPlayersConfigIds()
	{
		List<int> configIdFromPlayers = new List<int>();
		foreach (FOX3api.Player p in SingletonMono<GameWork>.instance.FoxUser.players.playersByInventoryId.Values) 
		{
			if (!configIdFromPlayers.Contains(p.id)) 
			{
				configIdFromPlayers.Add(p.id);
			}
		}
		return configIdFromPlayers;
	}
	
	/// <summary>
	/// The result has the same length and order as inventoryIds; each entry comes from
	/// GetLocalPlayer.
	/// </summary>
	public FOX3api.Player[] GetLocalPlayersWithInventoryIds(List<int> inventoryIds)
	{
		FOX3api.Player[] players = new FOX3api.Player[inventoryIds.Count];
		
		List<int>.Enumerator inventoryEnumerator = inventoryIds.GetEnumerator();
		int iter = 0;
		while(inventoryEnumerator.MoveNext())
		{
			int inventoryId = inventoryEnumerator.Current;
			
			players[iter] = GetLocalPlayer(inventoryId);
			
			++iter;
		}
		
		return players;
	}
	
	/// <summary>
	/// Goes from inventory id to the owned player, then from its config id to the config team id.
	/// </summary>
	public int GetLocalPlayerTeamId(int inventoryId)
	{
		int playerConfigId = GetLocalPlayer(inventoryId).id;
		return GetPlayerByConfigId(playerConfigId).teamId;
	}
	
	public FOX3api.Player GetLocalPlayer(int inventoryId)
	{
		FOX3api.FoxUser foxUser = SingletonMono<GameWork>.instance.FoxUser;
		FOX3api.Player player = foxUser.players.GetUsersPlayer(inventoryId);
		
		return player;
	}
		
	public bool IsLocalPlayer(int inventoryId)
	{
		FOX3api.FoxUser foxUser = SingletonMono<GameWork>.instance.FoxUser;
		return foxUser.players.playersByInventoryId.ContainsKey(inventoryId);
	}
	
	public int GetNumLocalPlayers()
	{
		FOX3api.FoxUser foxUser = SingletonMono<GameWork>.instance.FoxUser;
		// Counts the owned players; GetLocalPlayers uses it to size its copy array.
		return foxUser.players.playersByInventoryId.Values.Count;
	}
	
	/// <summary>
	/// Tests each player through isPlayerCoach(int), which builds the coach ids on first use; input
	/// order is kept.
	/// </summary>
	public FOX3api.Player[] GetCoachPlayers(FOX3api.Player[] players)
	{
		List<FOX3api.Player> coachPlayers = new List<FOX3api.Player>();
		for(int ii = 0; ii < players.Length; ++ii)
		{
			if(isPlayerCoach(players[ii].id))
			{
				coachPlayers.Add(players[ii]);
			}
		}
		
		return coachPlayers.ToArray();
	}
	
	/// <summary>
	/// The inverse filter of GetCoachPlayers, keeping input order and reading coachIds directly
	/// once they are built.
	/// </summary>
	public FOX3api.Player[] GetNonPlayerCoachPlayers(FOX3api.Player[] players)
	{
		List<FOX3api.Player> nonCoachPlayers = new List<FOX3api.Player>();
		
		if(null == coachIds)
			InitPlayersById();
		
		for(int ii = 0; ii < players.Length; ++ii)
		{
			if(false == coachIds.Contains(players[ii].id))
			{
				nonCoachPlayers.Add(players[ii]);
			}
		}
		
		return nonCoachPlayers.ToArray();
	}
	
	/// <summary>
	/// Copies the owned players in the dictionary's enumeration order; with includeCoaches false
	/// the coaches are filtered out by config id.
	/// </summary>
	public FOX3api.Player[] GetLocalPlayers(bool includeCoaches = true)
	{
		FOX3api.Player[] allPlayers = new FOX3api.Player[GetNumLocalPlayers()];
		SingletonMono<GameWork>.instance.FoxUser.players.playersByInventoryId.Values.CopyTo(allPlayers, 0);
		
		if(false == includeCoaches)
		{
			return GetNonPlayerCoachPlayers(allPlayers);
		}
		
		return allPlayers;
	}
	
	/// <summary>
	/// Lists the deck's field players first, in the enumeration order of playersInvIdToPositions,
	/// and then the substitutes in list order. Any id of -1 or below is an empty slot and becomes a
	/// placeholder from PlayerExtensions.EmptyPlayer; every other id must be an owned inventory id,
	/// or the dictionary indexer throws.
	/// </summary>
	public FOX3api.Player[] GetLocalPlayersInDeck(int deckId)
	{
		FOX3api.Deck deck = SingletonMono<GameWork>.instance.FoxUser.players.decks[deckId];
		List<FOX3api.Player> players = new List<FOX3api.Player>();

		foreach (int key in deck.playersInvIdToPositions.Keys)
		{
			if (key > -1)
            {
                players.Add(SingletonMono<GameWork>.instance.FoxUser.players.playersByInventoryId[key]);
            }
            else // Empty Slot
            {
                players.Add(PlayerExtensions.EmptyPlayer(key));
            }
		}
        
        if (deck.substitutesByInvId != null)
        {
            foreach (int inventoryId in deck.substitutesByInvId)
            {
                if (inventoryId > -1)
                {
                    players.Add(SingletonMono<GameWork>.instance.FoxUser.players.playersByInventoryId[inventoryId]);
                }
                else // Empty Slot
                {
                    players.Add(PlayerExtensions.EmptyPlayer(inventoryId));
                }
            }
        }

		return players.ToArray();		
	}
	
    /// <summary>
    /// Pairs a field player's inventory id with its position id so the deck's players can be sorted
    /// by position.
    /// </summary>
    private class PosIdAndInvId
    {
        public int positionId;
        public int inventoryId;
    }

    /// <summary>
    /// Subtraction-based comparers for List.Sort: a negative result orders a first. The Biggest
    /// variant gives descending position ids.
    /// </summary>
    private int CompareByPositionIdSmallest(PosIdAndInvId a, PosIdAndInvId b)
    {
        return a.positionId - b.positionId;
    }
    private int CompareByPositionIdBiggest(PosIdAndInvId a, PosIdAndInvId b)
    {
        return b.positionId - a.positionId;
    }

    /// <summary>
    /// Returns the deck's field players sorted by descending position id, optionally with the
    /// captain moved to the front. Every key must be an owned inventory id; unlike
    /// GetLocalPlayersInDeck, negative keys are not turned into empty players, and substitutes are
    /// not included.
    /// </summary>
    public FOX3api.Player[] GetLocalRegularPlayersInDeck(int deckId, bool topCaptain)
	{
		FOX3api.Deck deck = SingletonMono<GameWork>.instance.FoxUser.players.decks[deckId];

        List<PosIdAndInvId> posInvSortingHelper = new List<PosIdAndInvId>();
        foreach (var kvpair in deck.playersInvIdToPositions)
        {
            PosIdAndInvId item = new PosIdAndInvId();
            item.inventoryId = kvpair.Key;
            item.positionId = kvpair.Value;
            posInvSortingHelper.Add(item);
        }
        posInvSortingHelper.Sort(CompareByPositionIdBiggest);

        List<FOX3api.Player> players = new List<FOX3api.Player>();
		
        // The captain is added first and then skipped in the loop, so it appears exactly once. The
        // captain must be an owned inventory id.
        if (topCaptain)
        {
            players.Add(SingletonMono<GameWork>.instance.FoxUser.players.playersByInventoryId[deck.captainInvId]);
        }
        
        for(int ii = 0; ii < posInvSortingHelper.Count; ii++)
		{
            int inventoryId = posInvSortingHelper[ii].inventoryId;
			if (topCaptain && (deck.captainInvId == inventoryId))
				continue;

            players.Add(SingletonMono<GameWork>.instance.FoxUser.players.playersByInventoryId[inventoryId]);
		}
		
		return players.ToArray();		
	}

	/// <summary>
	/// Uses the player's own config team as the team, which matters only in Club mode. A missing
	/// config player logs an error and returns a default model whose IsInitialized is false.
	/// </summary>
	public PlayerModelData GetPlayerModelData(bool isOwn, int configPlayerId, MatchDef.Side side, bool isGoalie, UniformMode uniformMode)
	{
		ConfigPlayer configPlayer = GetPlayerByConfigId(configPlayerId);
		if (null == configPlayer)
		{
            DebugUtils.LogError("Player not found : " + configPlayerId, DebugUtils.Hockey.SEND_ALWAYS);
			return new PlayerModelData();
		}

		return GetPlayerModelData(isOwn, configPlayer, configPlayer.teamId, side, isGoalie, uniformMode);
	}

	/// <summary>
	/// Same as the overload above, but the caller chooses the team used in Club mode, such as the
	/// captain's team for the whole side.
	/// </summary>
	public PlayerModelData GetPlayerModelData(bool isOwn, int configPlayerId, int captainTeamID, MatchDef.Side side, bool isGoalie, UniformMode uniformMode)
	{
		ConfigPlayer configPlayer = GetPlayerByConfigId(configPlayerId);
		if (null == configPlayer)
		{
			DebugUtils.LogError("Player not found : " + configPlayerId, DebugUtils.Hockey.SEND_ALWAYS);
			return new PlayerModelData();
		}

		return GetPlayerModelData(isOwn, configPlayer, captainTeamID, side, isGoalie, uniformMode);
	}

	/// <summary>
	/// Special team ids that GetTeamId returns in Bib and EA modes; they are looked up as ordinary
	/// team and kit rows.
	/// </summary>
	public struct OriginalUniformTeamIds
	{
		public const int EAUniformOwnTeam = 1000001;
		public const int EAUniformRivalTeam = 1000002;
		public const int ExhibitionBibOwnTeam = 1000003;
		public const int ExhibitionBibRivalTeam = 1000004;
	}

	/// <summary>
	/// Bib, EA and Club pick the team in GetTeamId; the remaining values are themselves used as
	/// team ids, so Event0 selects team 1000006.
	/// </summary>
	public enum UniformMode
	{
		Bib = 0,
		EA = 1,
		Club = 2,
		Friend = 1000005,
		Event0 = 1000006,
		Event1 = 1000007,
		Event2 = 1000008,
		Event3 = 1000009,
		Event4 = 1000010,
	}

	public struct PlayerType
	{
		public const int NORMAL_ACTION_SHOT = 0;
		public const int BUNDES_SHOT = 1;
		public const int HEAD_SHOT = 2;
	}
	
	/// <summary>
	/// Chooses the keeper or outfield prefab, takes body, head and hair keys from the config
	/// player, and then takes uniform and kit from the team chosen by uniform mode, so both depend
	/// on the same teamId.
	/// </summary>
	private PlayerModelData GetPlayerModelData(bool isOwn, ConfigPlayer configPlayer, int captainTeamID,  MatchDef.Side side, bool isGoalie, UniformMode uniformMode)
	{
		GameObject prefabMold = null;
		if (isGoalie)
		{
			prefabMold = GetOrLoadKeeperPrefab();
		}
		else
		{
			prefabMold = GetOrLoadPlayerPrefab();
		}
		
		PlayerBodyModelData body = new PlayerBodyModelData(
			                            configPlayer.bodyTexture,
			                            prefabMold);
			
		PlayerHeadModelData head = new PlayerHeadModelData(
			                            configPlayer.headModel,
			                            configPlayer.headTexture);
		
		PlayerHairModelData hair = new PlayerHairModelData(
			                            configPlayer.hairTexture,
			                            configPlayer.hairModel,
										configPlayer.hairColor.RGBAToColor());

		int teamId = GetTeamId(isOwn, captainTeamID, uniformMode);
		PlayerUniformModelData uniform = GetPlayerUniformModelData(teamId, side, isGoalie);

		ClientKit kit = FindClientKit(teamId, isGoalie, side);
		
		return new PlayerModelData(
			configPlayer.playerJerseyName,
			configPlayer.teamJerseyNumber,
			configPlayer.isUnique,
			body,
			head,
			hair,
			uniform,
			kit
			);
	}
	
	/// <summary>
	/// Loads from the bundle once and returns the cached prefab on later calls.
	/// </summary>
	private GameObject GetOrLoadKeeperPrefab()
	{
		if(null == keeperPrefab)
		{
			keeperPrefab = BundleResource.Load<GameObject>("Init/MatchBundles/Players/Prefabs/JuegoKeeperShorts.prefab");
		}
		
		return keeperPrefab;
	}
	
	private GameObject GetOrLoadPlayerPrefab()
	{
		if(null == playerPrefab)
		{
			playerPrefab = BundleResource.Load<GameObject>("Init/MatchBundles/Players/Prefabs/JuegoPlayer.prefab");
		}
		return playerPrefab;
	}
	
	/// <summary>
	/// A home goalie gets the goalie home kit and home outfield players get the home kit; on the
	/// away side goalies and outfield players share the away kit. The team must have a client kit
	/// row with the needed kit type.
	/// </summary>
	private ClientKit FindClientKit(int teamID, bool isGoalie, MatchDef.Side side)
	{
		ClientTeamKit teamKit = ServerMasterData.GetDatabase().GetClientTeamKit(teamID);
		
		if(MatchDef.Side.Home == side)
		{
		    if (isGoalie)
		        return teamKit.ClientKits[ConfigKitType.GOALIE_HOME];
		    else
		        return teamKit.ClientKits[ConfigKitType.HOME];
		}
		else
		{
		    return teamKit.ClientKits[ConfigKitType.AWAY];
		}	
	}
	
	/// <summary>
	/// Bib and EA map to the fixed ids for own or rival team, for example Bib with isOwn false
	/// gives 1000004. Club returns the given captain team. Any other mode's numeric value is
	/// returned as the team id.
	/// </summary>
	private static int GetTeamId(bool isOwn, int captainTeamID, UniformMode mode)
	{
		switch(mode)
		{
		case UniformMode.Bib:
		{
			return isOwn ? OriginalUniformTeamIds.ExhibitionBibOwnTeam : OriginalUniformTeamIds.ExhibitionBibRivalTeam;
		}
		case UniformMode.EA:
		{
			return isOwn ? OriginalUniformTeamIds.EAUniformOwnTeam : OriginalUniformTeamIds.EAUniformRivalTeam;
		}
		case UniformMode.Club:
		{
			return captainTeamID;
		}
		default:
		{
			return (int)mode;
		}
		}
	}
	
	/// <summary>
	/// Exhibition uses bibs and the listed match types use club uniforms; any other type fires an
	/// assert and falls back to bibs.
	/// </summary>
	public static UniformMode GetUniformMode(MatchProxy.MatchTypes matchTypes)
	{
		switch(matchTypes)
		{
			case MatchProxy.MatchTypes.Exhibition:
				return UniformMode.Bib;
			case MatchProxy.MatchTypes.QuestLeague:
			case MatchProxy.MatchTypes.Friendly:
			case MatchProxy.MatchTypes.Special:
			case MatchProxy.MatchTypes.Pvp:
			case MatchProxy.MatchTypes.Divergence:
			case MatchProxy.MatchTypes.Adventure:
				return UniformMode.Club;
			default:
				DebugUtils.Assert(false, "Unknown matchTypes:" + matchTypes, DebugUtils.Hockey.SEND_ALWAYS);
				return UniformMode.Bib;
		}

	}
		
	/// <summary>
	/// Starts from the goalie set and replaces it with the home or away set for outfield players
	/// only, so goalies wear the goalie set on both sides. The glove texture is never replaced. The
	/// team comes from configPlayerTeamById, so InitPlayersById must have run and the team id must
	/// exist, or configPlayerTeam is null here.
	/// </summary>
	private PlayerUniformModelData GetPlayerUniformModelData(int teamId, MatchDef.Side side, bool isGoalie)
	{
		ConfigPlayerTeam configPlayerTeam = GetConfigPlayerTeam(teamId);
		
		string jerseyPath = configPlayerTeam.goalieHomeJerseyTexture;
		string shortsPath = configPlayerTeam.goalieHomeShortsTexture;
		string shoesPath = configPlayerTeam.goalieHomeShoeTexture;
		string crestPath = configPlayerTeam.goalieHomeCrestTexture;
		string glovePath = configPlayerTeam.goalieHomeGloveTexture;
		string jerseyNameFont = configPlayerTeam.goalieJerseyNameFont;
		string jerseyNameFontColor = configPlayerTeam.goalieJerseyNameFontColor;
		string jerseyNameFontCase = configPlayerTeam.goalieJerseyNameFontCase;
		string jerseyNumberBackFont = configPlayerTeam.goalieJerseyNumberBackFont;
		string jerseyNumberBackFontColor = configPlayerTeam.goalieJerseyNumberBackFontColor;
		string jerseyNumberFrontFont = configPlayerTeam.goalieJerseyNumberFrontFont;
		string jerseyNumberFrontFontColor = configPlayerTeam.goalieJerseyNumberFrontFontColor;
		string jerseyNumberFrontPlacement = configPlayerTeam.goalieJerseyNumberFrontPlacement;
		string shortsNumberFont = configPlayerTeam.goalieShortsNumberFont;
		string shortsNumberFontColor = configPlayerTeam.goalieShortsNumberFontColor;
		string shortsNumberPlacement = configPlayerTeam.goalieShortsNumberPlacement;

		if(false == isGoalie)
		{
			if(MatchDef.Side.Home == side)
			{
				jerseyPath = configPlayerTeam.homeJerseyTexture;
				shortsPath = configPlayerTeam.homeShortsTexture;
				shoesPath = configPlayerTeam.homeShoeTexture;
				crestPath = configPlayerTeam.homeCrestTexture;
				jerseyNameFont = configPlayerTeam.homeJerseyNameFont;
				jerseyNameFontColor = configPlayerTeam.homeJerseyNameFontColor;
				jerseyNameFontCase = configPlayerTeam.homeJerseyNameFontCase;
				jerseyNumberBackFont = configPlayerTeam.homeJerseyNumberBackFont;
				jerseyNumberBackFontColor = configPlayerTeam.homeJerseyNumberBackFontColor;
				jerseyNumberFrontFont = configPlayerTeam.homeJerseyNumberFrontFont;
				jerseyNumberFrontFontColor = configPlayerTeam.homeJerseyNumberFrontFontColor;
				jerseyNumberFrontPlacement = configPlayerTeam.homeJerseyNumberFrontPlacement;
				shortsNumberFont = configPlayerTeam.homeShortsNumberFont;
				shortsNumberFontColor = configPlayerTeam.homeShortsNumberFontColor;
				shortsNumberPlacement = configPlayerTeam.homeShortsNumberPlacement;
			}
			else
			{
				jerseyPath = configPlayerTeam.awayJerseyTexture;
				shortsPath = configPlayerTeam.awayShortsTexture;
				shoesPath = configPlayerTeam.awayShoeTexture;
				crestPath = configPlayerTeam.awayCrestTexture;
				jerseyNameFont = configPlayerTeam.awayJerseyNameFont;
				jerseyNameFontColor = configPlayerTeam.awayJerseyNameFontColor;
				jerseyNameFontCase = configPlayerTeam.awayJerseyNameFontCase;
				jerseyNumberBackFont = configPlayerTeam.awayJerseyNumberBackFont;
				jerseyNumberBackFontColor = configPlayerTeam.awayJerseyNumberBackFontColor;
				jerseyNumberFrontFont = configPlayerTeam.awayJerseyNumberFrontFont;
				jerseyNumberFrontFontColor = configPlayerTeam.awayJerseyNumberFrontFontColor;
				jerseyNumberFrontPlacement = configPlayerTeam.awayJerseyNumberFrontPlacement;
				shortsNumberFont = configPlayerTeam.awayShortsNumberFont;
				shortsNumberFontColor = configPlayerTeam.awayShortsNumberFontColor;
				shortsNumberPlacement = configPlayerTeam.awayShortsNumberPlacement;
			}
		}
		
		PlayerUniformModelData uniformData = new PlayerUniformModelData();
		uniformData.TeamID = teamId;
		uniformData.JerseyTexturePath = jerseyPath;
		uniformData.ShortsTexturePath = shortsPath;
		uniformData.ShoesTexturePath = shoesPath;
		uniformData.CrestTexturePath = crestPath;
		uniformData.GloveTexturePath = glovePath;
		uniformData.JerseyNameFont = jerseyNameFont;
		// Colour strings go through TryParseColor, so a malformed value becomes white instead of
		// throwing.
		uniformData.JerseyNameFontColor = TryParseColor(jerseyNameFontColor);
		uniformData.JerseyNumberBackFont = jerseyNumberBackFont;
		uniformData.JerseyNumberBackFontColor = TryParseColor(jerseyNumberBackFontColor);
		uniformData.JerseyNumberFrontFont = jerseyNumberFrontFont;
		uniformData.JerseyNumberFrontFontColor = TryParseColor(jerseyNumberFrontFontColor);
		uniformData.ShortsNumberFont = shortsNumberFont;
		uniformData.ShortsNumberFontColor = TryParseColor(shortsNumberFontColor);
		// Case and placement strings are converted to their enums through the ToEnum extension.
		uniformData.JerseyNameFontCase = jerseyNameFontCase.ToEnum<PlayerJerseyNameFontCase>();
		uniformData.JerseyNumberFrontPlacement = jerseyNumberFrontPlacement.ToEnum<PlayerJerseyFrontNumberPlacement>();
		uniformData.ShortsNumberPlacement = shortsNumberPlacement.ToEnum<PlayerShortsNumberPlacement>();
		
		return uniformData;
	}
	
	/// <summary>
	/// Splits on commas and needs exactly three or four parts, otherwise it returns white. Alpha
	/// keeps 255 when only three parts are given, so "200,100,0" is opaque.
	/// </summary>
	public static Color TryParseColor(string strColor)
	{
        ProfilerUtility.BeginSample("TryParseColor");
        
		// Format is "200,100,0" or "253,122,23,255" in emergency cases
        string[] items = strColor.Split(',');
		int numComponents = items.Length;
		if (numComponents != 3 && numComponents != 4)
		{
            ProfilerUtility.EndSample();
            return Color.white;
		}

        int rI = 255, gI = 255, bI = 255, aI = 255;
        // int.TryParse sets its output to 0 when parsing fails, so a bad component becomes 0
        // rather than keeping 255.
        int.TryParse(items[0], out rI);
        int.TryParse(items[1], out gI);
        int.TryParse(items[2], out bI);
        if (numComponents == 4)
            int.TryParse(items[3], out aI);

        ProfilerUtility.EndSample();
        // Components are cast to byte without clamping before Color32 converts them to 0-1 floats.
        return (Color)new Color32((byte)rI, (byte)gI, (byte)bI, (byte)aI);
	}
	
	#region Formation list data

	/// <summary>
	/// Returns an empty string when the position has no subgroup, so callers do not need a null
	/// check.
	/// </summary>
	public string GetPositionShortName(int positionId)
	{
		ConfigPlayerPositionSubGroup subGroup = GetSubGroup(positionId);
		if (subGroup == null)
		{
			return string.Empty;
		}
		
		return subGroup.shortName;
	}

	/// <summary>
	/// True when any of the five listed positions is in the goalkeeper group; a null config player
	/// is never a goalkeeper.
	/// </summary>
	public bool IsGoalKeeperByConfigPlayer(ConfigPlayer configPlayer)
	{
		if (configPlayer == null)
		{
			return false;
		}
		if (IsGoalKeeperByPositionId(configPlayer.position1))
		{
			return true;
		}
		if (IsGoalKeeperByPositionId(configPlayer.position2))
		{
			return true;
		}
		if (IsGoalKeeperByPositionId(configPlayer.position3))
		{
			return true;
		}
		if (IsGoalKeeperByPositionId(configPlayer.position4))
		{
			return true;
		}
		if (IsGoalKeeperByPositionId(configPlayer.position5))
		{
			return true;
		}
		return false;
	}

	public bool IsGoalKeeperByPositionId(int positionId)
	{
		ConfigPlayerPositionSubGroup subGroup = GetSubGroup(positionId);
		if (subGroup == null)
		{
			return false;
		}
		// Group id 4 is the goalkeeper group in this class and is shared with the red colour in
		// GetPositionColor. The subgroup's group must exist, since group.id is read without a null
		// check.
		ConfigPlayerPositionGroup group = GetGroupForId(subGroup.groupId);
		if (group.id == 4)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Follows position, then subgroup, then group without null checks, so an unknown position or
	/// group throws here.
	/// </summary>
	public int GetGroupIdForPositionId(int positionId)
	{
		ConfigPlayerPositionSubGroup subGroup = GetSubGroup(positionId);
		ConfigPlayerPositionGroup group = GetGroupForId(subGroup.groupId);
		return group.id;
	}

	/// <summary>
	/// Group ids 1 to 4 each have a fixed colour; any other id gives opaque black.
	/// </summary>
	public Color GetPositionColor(int positionId)
	{
		int groupId = GetGroupIdForPositionId(positionId);
		switch (groupId)
		{
			case 1:
				return new Color(32 / 255.0f, 0.75f, 235 / 255.0f, 1);
			case 2:
				return new Color(139 / 255.0f, 228 / 255.0f, 0 / 255.0f, 1);
			case 3:
				return new Color(242 / 255.0f, 229 / 255.0f, 28 / 255.0f, 1);
			case 4:
				return new Color(232 / 255.0f, 44 / 255.0f, 42 / 255.0f, 1);
			default:
				return new Color(0, 0, 0, 1);
		}
	}

	public string GetGroupShortName(int groupId)
	{
		ConfigPlayerPositionGroup group = GetGroupForId(groupId);
		if (group == null)
		{
			return string.Empty;
		}

		return group.shortName;
	}

	/// <summary>
	/// Counts come straight from the master data lists, not from the cached maps.
	/// </summary>
	public int GetSubGroupsAmount()
	{
		ServerMasterDatabase database = ServerMasterData.GetDatabase();
		return database.ConfigFormation.configPlayerPositionSubGroup.Count;
	}
	
	public int GetGroupsAmount()
	{
		ServerMasterDatabase database = ServerMasterData.GetDatabase();
		return database.ConfigFormation.configPlayerPositionGroup.Count;
	}

	/// <summary>
	/// Built once and cached until ResetProxy clears it. Reverse works in place on the database's
	/// group list, so that list's order also changes for every other reader, and it flips again
	/// whenever the map is rebuilt.
	/// </summary>
	public Dictionary<int, List<int>> GetGroupsAndSubGroupsMap()
	{
		ServerMasterDatabase database = ServerMasterData.GetDatabase();

		if (GroupSubGroupMap == null)
		{
			GroupSubGroupMap = new Dictionary<int, List<int>>();
			database.ConfigFormation.configPlayerPositionGroup.Reverse();
			foreach (ConfigPlayerPositionGroup group in database.ConfigFormation.configPlayerPositionGroup)
			{
				List<int> subGroupsIdsInGroup = new List<int>();
				foreach (ConfigPlayerPositionSubGroup subGroup in database.ConfigFormation.configPlayerPositionSubGroup)
				{
					if (subGroup.groupId == group.id)
					{
						subGroupsIdsInGroup.Add(subGroup.id);
					}
				}
				// Subgroups keep their master data order inside each group, and a group with no
				// subgroups gets an empty list.
				GroupSubGroupMap.Add(group.id, subGroupsIdsInGroup);
			}
		}

		return GroupSubGroupMap;
	}

	/// <summary>
	/// Builds the group map on first use; an unknown group id returns null without a warning.
	/// </summary>
	public ConfigPlayerPositionGroup GetGroupForId(int groupId)
	{
		if (ConfigPlayerPositionGroupById == null)
		{
			ServerMasterDatabase database = ServerMasterData.GetDatabase();
			ConfigPlayerPositionGroupById = new Dictionary<int, ConfigPlayerPositionGroup>();
			foreach (ConfigPlayerPositionGroup group in database.ConfigFormation.configPlayerPositionGroup)
			{
				ConfigPlayerPositionGroupById.Add(group.id, group);
			}
		}

		if (!ConfigPlayerPositionGroupById.ContainsKey(groupId))
		{
			return null;
		}

		return ConfigPlayerPositionGroupById[groupId];
	}

	/// <summary>
	/// Resolves a position in two steps, position to subgroup id and subgroup id to subgroup,
	/// building both maps on first use. A missing position or subgroup logs a warning and returns
	/// null.
	/// </summary>
	public ConfigPlayerPositionSubGroup GetSubGroup(int positionId)
	{
		ServerMasterDatabase database = ServerMasterData.GetDatabase();

		if (ConfigPlayerPositionByPositionId == null)
		{
			ConfigPlayerPositionByPositionId = new Dictionary<int, ConfigPlayerPosition>();
			foreach (ConfigPlayerPosition pos in database.ConfigFormation.configPlayerPosition)
			{
				ConfigPlayerPositionByPositionId.Add(pos.id, pos);
			}
		}
		
		if (ConfigPlayerPositionSubGroupBySubGroupId == null)
		{
			ConfigPlayerPositionSubGroupBySubGroupId = new Dictionary<int, ConfigPlayerPositionSubGroup>();
			foreach (ConfigPlayerPositionSubGroup group in database.ConfigFormation.configPlayerPositionSubGroup)
			{
				ConfigPlayerPositionSubGroupBySubGroupId.Add(group.id, group);
			}
		}

		if (!ConfigPlayerPositionByPositionId.ContainsKey(positionId))
		{
			DebugUtils.LogWarning("No position master data for position id " + positionId, DebugUtils.Hockey.SEND_NEVER);
			return null;
		}
		
		if (!ConfigPlayerPositionSubGroupBySubGroupId.ContainsKey(ConfigPlayerPositionByPositionId[positionId].subGroupId))
		{
			DebugUtils.LogWarning("No subgroup position master data for position id " + positionId, DebugUtils.Hockey.SEND_NEVER);
			return null;
		}

		int subGroupId = ConfigPlayerPositionByPositionId[positionId].subGroupId;
		return ConfigPlayerPositionSubGroupBySubGroupId[subGroupId];
	}
	#endregion //Formation list data
	
	#region Formation objects

	// *************** Players inventory **********/
	
	// Returns inventory IDs of players in specified deck
	private List<int> PlayerInventoryIdsInLocalDeck(int deckId)
	{
		// The deck id must be a key of decks, or the indexer throws.
		return SingletonMono<GameWork>.instance.foxUser.players.decks[deckId].PlayerInventoryIdsInDeck();
	}
	
	// Returns inventory IDs of players in all decks
	private List<int> PlayerInventoryIdsInLocalDecks()
	{
		// Walks deck ids 1 to Count, so it relies on decks being keyed 1 through N. Ids that
		// appear in several decks are listed once per deck.
		int numDecks = SingletonMono<GameWork>.instance.foxUser.players.decks.Count;
		
		List<int> inventoryIdsForPlayersInDecks = new List<int>();
		for(int deckId = 1; deckId <= numDecks; ++deckId)
		{
			inventoryIdsForPlayersInDecks.AddRange( PlayerInventoryIdsInLocalDeck(deckId) );
		}
		return inventoryIdsForPlayersInDecks;
	}
	
    public bool IsPlayerInLocalDeck(FOX3api.Player player)
    {
        return PlayerInventoryIdsInLocalDecks().Contains(player.inventoryId);
    }

	/// <summary>
	/// Walks every deck by its actual key and keeps each player once, using List.Contains and so
	/// the player type's equality. Empty-slot placeholders from GetLocalPlayersInDeck can also be
	/// included.
	/// </summary>
	public FOX3api.Player[] GetLocalPlayersInDecks()
	{
	    localPlayersInDecks.Clear();

	    foreach (int deckId in SingletonMono<GameWork>.instance.foxUser.players.decks.Keys)
		{
			foreach (FOX3api.Player player in GetLocalPlayersInDeck(deckId))
			{
			    if (!localPlayersInDecks.Contains(player))
                    localPlayersInDecks.Add(player);
			}
		}
		
		return localPlayersInDecks.ToArray();
	}
	
	/// <summary>
	/// Starts from owned players without coaches and keeps those that DeckProxy reports as being in
	/// the current deck.
	/// </summary>
	public FOX3api.Player[] GetLocalPlayersInCurrentDeck()
	{
	    List<FOX3api.Player> localPlayers = new List<FOX3api.Player>();
        
        FOX3api.Player[] players = GetLocalPlayers(false);
        for (int ii = 0; ii < players.Length; ii++)
        {
            if (DeckProxy.instance.IsPlayerInCurrentDeck(players[ii]))
            {
                localPlayers.Add(players[ii]);
            }
        }
	    
	    return localPlayers.ToArray();
	}
	
	/// <summary>
	/// Excludes by inventory id, so a second copy of the same card that is not in any deck is still
	/// returned.
	/// </summary>
	public FOX3api.Player[] GetLocalPlayersNotInDecks(bool includeCoaches)
	{
		// Get players already placed in decks
		List<int> playerIdsInDecks = PlayerInventoryIdsInLocalDecks();

		// Filter to only include players not in decks	
		List<FOX3api.Player> localPlayersNotInDecks = new List<FOX3api.Player>();
		FOX3api.Player[] allPlayers = GetLocalPlayers(includeCoaches);
		foreach(FOX3api.Player player in allPlayers)
		{
			if(false == playerIdsInDecks.Contains(player.inventoryId))
			{
				localPlayersNotInDecks.Add(player);
			}
		}
		return localPlayersNotInDecks.ToArray();
	}

	// returns an array of players that are not already in the deck.
	public FOX3api.Player[] GetLocalPlayersNotInDeck(FOX3api.Deck deck)
	{
		// Get players already placed in the deck
		List<int> playerIdsInDeck = deck.PlayerInventoryIdsInDeck();

		// Filter to only include players not in decks	
		List<FOX3api.Player> localPlayersNotInDeck = new List<FOX3api.Player>();
		FOX3api.Player[] allPlayers = GetLocalPlayers();
		// Coach filtering always applies here, because GetLocalPlayers() is called with coaches
		// included and coaches are then removed by config id.
		if(null == coachIds)
			InitPlayersById();
		foreach(FOX3api.Player player in allPlayers)
		{
			// coachIds is built above if it was not built yet.
			if(false == playerIdsInDeck.Contains(player.inventoryId) && false == coachIds.Contains(player.id))
			{
				localPlayersNotInDeck.Add(player);
			}
		}
		return localPlayersNotInDeck.ToArray();
	}
	#endregion //Formation objects

	// Gets all local players in chosen group
	// if group Id = 0 - returns all the players
	public FOX3api.Player[] GetLocalPlayersWithGroupId(int groupId)
	{
		// With groupId above zero, only position1, the first listed position, decides a player's
		// group; coaches are always excluded.
		FOX3api.Player[] allLocalPlayers = SingletonMono<PlayerProxy>.instance.GetLocalPlayers(false);
		
		if (groupId <= 0)
		{
			return allLocalPlayers;
		}
		
		List<FOX3api.Player> playersByGroup = new List<FOX3api.Player>();
		for (int ii = 0; ii < allLocalPlayers.Length; ii++)
		{
			FOX3api.Player player = allLocalPlayers[ii];
			ConfigPlayer configPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id);

			int playerGroupId = GetGroupIdForPositionId(configPlayer.position1);
			if (playerGroupId == groupId)
			{
				playersByGroup.Add(player);
			}
		}
		
		return playersByGroup.ToArray();
	}
	
	/// <summary>
	/// Keeps input order and duplicates, unlike GetAllPlayersConfigIds.
	/// </summary>
	public List<int> GetConfigIdsForPlayers(FOX3api.Player[] players)
	{
		List<int> configIds = new List<int>();
		
		foreach (FOX3api.Player currentPlayer in players)
		{
		    configIds.Add(currentPlayer.id);
		}
		
		return configIds;
	}

	#region Leagues, Team, Nationality

	/// <summary>
	/// Unlike GetPlayerByConfigId, this does not start initialisation; before InitPlayersById it
	/// logs and returns null.
	/// </summary>
	public ConfigPlayerTeam GetConfigPlayerTeam(int teamId)
	{
		if (configPlayerTeamById != null && configPlayerTeamById.ContainsKey(teamId))
		{
			return configPlayerTeamById[teamId];
		}

		DebugUtils.LogWarning("No master data for team id: " + teamId, DebugUtils.Hockey.SEND_NEVER);
		return null;
	}
	
	public string GetPlayerLeagueName(int leagueId)
	{
		if (configPlayerLeagueById != null && configPlayerLeagueById.ContainsKey(leagueId))
		{
			return configPlayerLeagueById[leagueId].name;
		}
		
		DebugUtils.LogWarning("No master data for league id: " + leagueId, DebugUtils.Hockey.SEND_NEVER);
		return string.Empty;
	}
	
	public string GetPlayerClubName(int clubId)
	{
		if (configPlayerTeamById != null && configPlayerTeamById.ContainsKey(clubId))
		{
			return configPlayerTeamById[clubId].name;
		}
		
		DebugUtils.LogWarning("No master data for club id: " + clubId, DebugUtils.Hockey.SEND_NEVER);
		return string.Empty;
	}
	
	public string GetPlayerNationalityName(int nationalityId)
	{
		if (configPlayerNationalityById != null && configPlayerNationalityById.ContainsKey(nationalityId))
		{
			return configPlayerNationalityById[nationalityId].name;
		}

		DebugUtils.LogWarning("No master data for nationality id: " + nationalityId, DebugUtils.Hockey.SEND_NEVER);
		return string.Empty;
	}
	
	/// <summary>
	/// Returns null both for an unknown id and when the master data had no selection list.
	/// </summary>
	public ConfigSelectionInfo GetSelectionInfo(int selectionId)
	{
		if (configSelectionInfoById != null && configSelectionInfoById.ContainsKey(selectionId))
		{
			return configSelectionInfoById[selectionId];
		}
		
		DebugUtils.LogWarning("No master data for selection id: " + selectionId, DebugUtils.Hockey.SEND_NEVER);
		return null;
	}
	#endregion //Leagues, Team, Nationality

	#region Collection Item list data

	/// <summary>
	/// Reads the master data list directly rather than PlayersById, so it works before
	/// initialisation and is not cut short by the id-0 check.
	/// </summary>
	public List<ConfigPlayer> GetConfigPlayersWithPictures()
	{
		ServerMasterDatabase database = ServerMasterData.GetDatabase();
		List<ConfigPlayer> database_players = database.ConfigPlayers.configPlayer;

		List<ConfigPlayer> players_with_pictures = new List<ConfigPlayer>();
		
		foreach(ConfigPlayer player in database_players)
		{
			if (player.hasPicture)
			{
				players_with_pictures.Add(player);
			}
		}

		return players_with_pictures;
	}

	#endregion //Collection Item list data

	// ------------------- Additional ------------------------
	public bool IsRarePlayer(FOX3api.Player player)
	{
		// A player is rare when its rarity's star count reaches WARNING_RARITY_LEVEL; for example,
		// with a level of 3, a 3-star rarity is rare and a 2-star one is not.
		ConfigRarity rarity = SingletonMono<PlayerProxy>.instance.GetConfigRarityForId(player.rarity);
		int rarityLevel = rarity.stars;
		return rarityLevel >= WARNING_RARITY_LEVEL;
	}
	
	/// <summary>
	/// Both snapshots must hold the inventory id; the result is true only when the level went
	/// strictly up.
	/// </summary>
	public bool IsLevelUp(FOX3api.Players previousPlayers, FOX3api.Players currentPlayers, int inventoryId)
	{
		DebugUtils.Assert(previousPlayers != null, "previous players is null", DebugUtils.Hockey.SEND_ALWAYS);
		DebugUtils.Assert(currentPlayers != null, "current players is null", DebugUtils.Hockey.SEND_ALWAYS);
		
		FOX3api.Player previousPlayer = previousPlayers.GetUsersPlayer(inventoryId);
		FOX3api.Player currentPlayer = currentPlayers.GetUsersPlayer(inventoryId);
		
		return previousPlayer.level < currentPlayer.level;
	}

	public ConfigGrowthType GetConfigGrowthType(int growthTypeId)
	{
		// Uses the indexer without initialising, so this throws for an unknown id or before
		// InitPlayersById has built the map.
		return configGrowthTypeById[growthTypeId];
	}

	public bool IsMaxLevelPlayer(FOX3api.Player player)
	{
		// Exact equality with the rarity's maxLevel; a level above it would not count as max.
		return GetConfigRarityForId(player.rarity).maxLevel == player.level;
	}

	/// <summary>
	/// Keeps players whose rarity has exactly the given number of stars, in GetLocalPlayers order.
	/// </summary>
	public FOX3api.Player[] GetPlayersWithStars(int stars, bool includeCoaches = true)
	{
		FOX3api.Player[] allLocalPlayers = GetLocalPlayers(includeCoaches);
		
		List<FOX3api.Player> playersWithStars = new List<FOX3api.Player>();
		for (int ii = 0; ii < allLocalPlayers.Length; ii++)
		{
			ConfigRarity configRarity = GetConfigRarityForId(allLocalPlayers[ii].rarity);
			if (configRarity.stars == stars)
			{
				playersWithStars.Add(allLocalPlayers[ii]);
			}
		}

		FOX3api.Player[] arrayToRet = new FOX3api.Player[playersWithStars.Count];
		playersWithStars.CopyTo(arrayToRet);
		return arrayToRet;
	}
	
	/// <summary>
	/// A potential rating of 0 or below falls back to the config player's initialRating; for
	/// example a potential of 0 with an initial rating of 75 gives 75.
	/// </summary>
	public int GetPlayerFinalRating(FOX3api.Player player)
	{
		// Return config player if potential rating is zero
		return (player.potentialRating <= 0) ? GetPlayerByConfigId(player.id).initialRating : player.potentialRating;
	}
	
    /// <summary>
    /// True when any skill from GetSkillsFromPlayer, or any entry from GetPlayerKadaisFromPlayer,
    /// has a rarity with at least kadaiLevel stars. The second loop returns true on its first entry
    /// when the first loop already matched, and otherwise on its first entry that meets the level.
    /// </summary>
    public bool PlayerHasRarityKadai(FOX3api.Player player, int kadaiLevel)
    {
        bool hasKadai = false;
        foreach (KadaiProxy.PlayerKadai playerKadai in SingletonMono<KadaiProxy>.instance.GetSkillsFromPlayer(player))
        {
            if (playerKadai.configKadaiItemRarity.stars >= kadaiLevel)
            {
                hasKadai = true;
                break;
            }
        }

        foreach (KadaiProxy.PlayerKadai playerKadai in SingletonMono<KadaiProxy>.instance.GetPlayerKadaisFromPlayer(player))
        {
            if (!hasKadai)
                if (playerKadai.configKadaiItemRarity.stars < kadaiLevel)
                    continue;
            
            return true;
        }
        return hasKadai;
    }
	
	/// <summary>
	/// Maps the position status to the formation multipliers in the master data; position -1 gives
	/// the sub multiplier.
	/// </summary>
	public float GetPositionCoefficient(FOX3api.Player player, int positionId)
	{
		PositionStatus status = GetPlayerPositionStatus(player, positionId);
		
		ServerMasterDatabase database = ServerMasterData.GetDatabase();
		ConfigFormationParameters config = database.ConfigFormation.configFormationParameters;

		float positionMatch = 1.0f;
		switch (status)
		{
			case PositionStatus.PLAYER_IN_RIGHT_POSITION:
				positionMatch = config.primaryPositionMatchMult;
				break;
			case PositionStatus.PLAYER_IN_SUB_POSITION:
				positionMatch = config.subMult;
				break;
			case PositionStatus.PLAYER_OUT_OF_POSITION:
				positionMatch = config.noMatchMult;
				break;
		}
		return positionMatch;
	}

	// boost mode
	public static bool IsLimitedClubBonusByPlayer(FOX3api.Player player)
	{
		return IsLimitedBoostByPlayer(player, ConfigPlayerBoostEventType.LIMITED_CLUB);
	}
	
	public static bool IsLimitedLeagueBonusByPlayer(FOX3api.Player player)
	{
		return IsLimitedBoostByPlayer(player, ConfigPlayerBoostEventType.LIMITED_LEAGUE);
	}
	
	public static bool IsLimitedNationalityBonusByPlayer(FOX3api.Player player)
	{
		return IsLimitedBoostByPlayer(player, ConfigPlayerBoostEventType.LIMITED_NATIONALITY);
	}

	/// <summary>
	/// Returns the config player's limited flag, or false when the config id is unknown.
	/// </summary>
	public static bool IsLimitedBoostByPlayer(FOX3api.Player player, ConfigPlayerBoostEventType eventType)
	{
		ConfigPlayer plyr = PlayerProxy.instance.GetPlayerByConfigId(player.id);
		if (null != plyr)
		{
			return plyr.limited;	
		}
		
		return false;
	}

    /// <summary>
    /// One boost event's effect on one player: the added stats, the id that matched the event's
    /// condition, the event itself and the player.
    /// </summary>
    public class PlayerBoostResult
    {
        public FOX3api.PlayerStats playerStats;
        public int conditionValue;
        public ClientPlayerBoostEvent clientPlayerBoostEventList;
        public FOX3api.Player affectedPlayer;
    }
	
	/// <summary>
	/// Returns one result for each active boost event whose condition matches the player, and an
	/// empty list when the player, the events or the config player are missing.
	/// </summary>
	public List<PlayerBoostResult> CalcPlayerBoost(FOX3api.Deck deck, FOX3api.Player player)
	{
		List<PlayerBoostResult> result = new List<PlayerBoostResult>();
		if (player == null)
		{
			return result;
		}

		List<ClientPlayerBoostEvent> clientPlayerBoostEvents = SingletonMono<EventProxy>.instance.GetPlayerBoostEvent();
		if (clientPlayerBoostEvents == null)
		{
			return result;
		}
		
		ConfigPlayer playerConfig = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id);
		if (playerConfig == null)
		{
			return result;
		}

		for (int ii = 0; ii < clientPlayerBoostEvents.Count; ii++)
		{
			if (!SingletonMono<EventProxy>.instance.IsEventActivated(clientPlayerBoostEvents[ii].eventMeta, false))
			{
				continue;
			}
			
			// The id checked against the event's CSV depends on the condition type: card id,
			// player id, team, league or nationality. Other types keep -1.
			int conditionId = -1;
			switch (clientPlayerBoostEvents[ii].conditionType)
			{
			case ConfigPlayerBoostEventType.PLAYER:
				conditionId = player.id;
				break;
				
			case ConfigPlayerBoostEventType.PLAYER_ID:
				conditionId = playerConfig.fifaId;
				break;
				
			case ConfigPlayerBoostEventType.CLUB:
				conditionId = playerConfig.teamId;
				break;		
				
			case ConfigPlayerBoostEventType.LEAGUE:
				conditionId = playerConfig.leagueId;
				break;
				
			case ConfigPlayerBoostEventType.NATIONALITY:
				conditionId = playerConfig.nationalityId;
				break;
				
			default:
				break;
			}
			
			if (!SingletonMono<EventProxy>.instance.CheckCsvIntoId(clientPlayerBoostEvents[ii].conditionValueCSV, conditionId))
			{
				continue;
			}
			
			// Starters use their position's multiplier and substitutes use the sub multiplier
			// through position -1. Players outside the deck, or any case where the deck or either
			// of its collections is null, keep 1.0.
			float positionCoefficient = 1.0f;
			if (deck != null && deck.playersInvIdToPositions != null && deck.substitutesByInvId != null)
			{
				if (deck.playersInvIdToPositions.ContainsKey(player.inventoryId))
				{
					int positionId = deck.playersInvIdToPositions[player.inventoryId];
					positionCoefficient = GetPositionCoefficient(player, positionId);
				}
				else
				{
					for (int subIter = 0; subIter < deck.substitutesByInvId.Count; subIter++)
					{
						if (deck.substitutesByInvId[subIter] == player.inventoryId)
						{
							positionCoefficient = GetPositionCoefficient(player, -1);
							break;
						}
					}
				}
			}
			
			// The five parameter slots add into one stats object, so two slots naming the same
			// parameter add their bonuses together.
			FOX3api.PlayerStats playerStats = new FOX3api.PlayerStats();
			playerStats.parameters = new Dictionary<ConfigPlayerPrimaryParameter, int>();
			
			ConfigPlayerPrimaryParameter config_type = clientPlayerBoostEvents[ii].param1BoostType;
			float config_value = clientPlayerBoostEvents[ii].param1BoostValue;
			playerStats = CalcConfigPlayerBoost(playerStats, player, config_type, config_value, positionCoefficient);
			
			config_type = clientPlayerBoostEvents[ii].param2BoostType;
			config_value = clientPlayerBoostEvents[ii].param2BoostValue;
			playerStats = CalcConfigPlayerBoost(playerStats, player, config_type, config_value, positionCoefficient);
			
			config_type = clientPlayerBoostEvents[ii].param3BoostType;
			config_value = clientPlayerBoostEvents[ii].param3BoostValue;
			playerStats = CalcConfigPlayerBoost(playerStats, player, config_type, config_value, positionCoefficient);
			
			config_type = clientPlayerBoostEvents[ii].param4BoostType;
			config_value = clientPlayerBoostEvents[ii].param4BoostValue;
			playerStats = CalcConfigPlayerBoost(playerStats, player, config_type, config_value, positionCoefficient);
			
			config_type = clientPlayerBoostEvents[ii].param5BoostType;
			config_value = clientPlayerBoostEvents[ii].param5BoostValue;
			playerStats = CalcConfigPlayerBoost(playerStats, player, config_type, config_value, positionCoefficient);

            PlayerBoostResult res = new PlayerBoostResult();
            res.playerStats = playerStats;
            res.clientPlayerBoostEventList = clientPlayerBoostEvents[ii];
            res.conditionValue = conditionId;
            res.affectedPlayer = player;
			result.Add(res);
		}
		
		return result;
	}
	
	private FOX3api.PlayerStats CalcConfigPlayerBoost(
		FOX3api.PlayerStats playerStats, 
		FOX3api.Player player, 
		ConfigPlayerPrimaryParameter parameter,
		float boostValue,
		float positionCoefficient)
	{
		// Floors the boost for one parameter, taken as a percentage of the base parameter and
		// scaled by the position multiplier. For example, a base of 80, a boost of 10 and a
		// multiplier of 0.8 give floor(6.4) = 6. The base parameters must contain the parameter,
		// or the indexer throws.
		int value = (int)Mathf.Floor(boostValue * player.baseParameters.parameters[parameter] * positionCoefficient / 100.0f);
		if (playerStats.parameters.ContainsKey(parameter))
		{
			playerStats.parameters[parameter] += value;
		}
		else
		{
			playerStats.parameters[parameter] = value;
		}
		
		return playerStats;
	}

	/// <summary>
	/// Candy rebirth: the requirement row of level L has id L; upgradeConditionIdCsv lists the
	/// conditions (candy class and count) it costs, distributionBonus the points it gives.
	/// </summary>
	public List<ConfigCandyRebirthRequirement> GetCandyRebirthRequirements(int levelFrom, int levelTo)
	{
		// Returns the rows with ids in (levelFrom, levelTo]; for example, from 2 to 4 returns rows
		// 3 and 4.
		return ServerMasterData.GetDatabase().ConfigCandyRebirth.configCandyRebirthRequirement.FindAll(x => x.id > levelFrom && x.id <= levelTo);
	}

	/// <summary>
	/// Lists, for each requirement row in the range, every condition whose id is in that row's CSV;
	/// a condition shared by two levels appears twice, so its cost counts twice.
	/// </summary>
	public List<ConfigCandyRebirthCondition> GetCandyRebirthRequirementConditions(int levelFrom, int levelTo)
	{
		List<ConfigCandyRebirthCondition> conditions = ServerMasterData.GetDatabase().ConfigCandyRebirth.configCandyRebirthCondition;
		var list = new List<ConfigCandyRebirthCondition>();
		foreach (ConfigCandyRebirthRequirement requirement in GetCandyRebirthRequirements(levelFrom, levelTo))
		{
			list.AddRange(conditions.FindAll(x => SingletonMono<EventProxy>.instance.CheckCsvIntoId(requirement.upgradeConditionIdCsv, x.id)));
		}
		return list;
	}

	public int CandyRebirthOvrBonus(int level)
	{
		// Levels without a bonus row give a bonus of 0.
		ConfigCandyRebirthOvrBonus bonus = ServerMasterData.GetDatabase().ConfigCandyRebirth.configCandyRebirthOvrBonus.Find(x => x.id == level);
		return bonus == null ? 0 : bonus.ovrBonus;
	}

	/// <summary>
	/// Without a target level, the next one.
	/// </summary>
	public bool CanCandyRebirth(FOX3api.Player player, int targetLv = 0)
	{
		// A target of 0 means the next level, one above the player's current candy rebirths.
		if (targetLv == 0)
		{
			targetLv = player.candyRebirths + 1;
		}
		// Every level up to the target needs its requirement row.
		if (targetLv > CandyRebirthProxy.MAX_CANDY_REBIRTH_LEVEL || GetCandyRebirthRequirements(player.candyRebirths, targetLv).Count < targetLv - player.candyRebirths)
		{
			return false;
		}
		// Sums the candy count per class over every level in the range; for example, two levels
		// that each need 5 candies of one class need 10 of it.
		var needs = new Dictionary<int, int>();
		foreach (ConfigCandyRebirthCondition condition in GetCandyRebirthRequirementConditions(player.candyRebirths, targetLv))
		{
			int count;
			needs.TryGetValue(condition.classTitleId, out count);
			needs[condition.classTitleId] = count + condition.candyCount;
		}
		foreach (var need in needs)
		{
			// The player is eligible only if every class is covered by the amount owned.
			if (SingletonMono<ItemProxy>.instance.GetCandyItemAmount((ItemProxy.CandyItemTitleId)need.Key) < need.Value)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Players with neither a rebirth they can pay for nor points left to distribute, by inventory id.
	/// </summary>
	public Dictionary<int, FOX3api.Player> CandyRebirthPlayersToBeDisabled()
	{
		// Considers only non-coach players and checks only the next level, keyed by inventory id.
		var players = new Dictionary<int, FOX3api.Player>();
		foreach (FOX3api.Player player in GetLocalPlayers(false))
		{
			if (player.candyBonusPointLeft <= 0 && !CanCandyRebirth(player))
			{
				players[player.inventoryId] = player;
			}
		}
		return players;
	}

	/// <summary>
	/// The tactic of the player's highest primary stat (plus the distribution, if any) through
	/// ConfigPlayerTactic; when the highest stats lead to different tactics, the fallout tactic.
	/// </summary>
	public static ConfigTactic GetPlayerTactic(FOX3api.Player player, Dictionary<ConfigPlayerPrimaryParameter, int> distribution)
	{
		ConfigCandyRebirth config = ServerMasterData.GetDatabase().ConfigCandyRebirth;
		var tactics = new List<ConfigTactic>();
		// Tracks the highest stat value and the tactics of every stat that ties with it. Stats
		// that have no ConfigPlayerTactic row are ignored.
		int max = int.MinValue;
		foreach (var pair in player.parameters.parameters)
		{
			int added;
			// The distribution, when given, is added to the current stat before comparing; stats
			// missing from it add 0.
			int value = pair.Value + (distribution != null && distribution.TryGetValue(pair.Key, out added) ? added : 0);
			ConfigPlayerTactic playerTactic = config.configPlayerTactic.Find(x => x.primaryStat == pair.Key);
			if (playerTactic == null || value < max)
			{
				continue;
			}
			if (value > max)
			{
				max = value;
				tactics.Clear();
			}
			tactics.Add(playerTactic.teamTactic);
		}
		// One distinct tactic among the top stats wins. For example, two stats of 80 that both map
		// to OFFENSIVE give OFFENSIVE, while if they map to OFFENSIVE and DEFENSIVE the fallout is
		// used.
		if (tactics.Count > 0 && tactics.TrueForAll(x => x == tactics[0]))
		{
			return tactics[0];
		}
		// The first fallout row decides; with no rows, and also when no stat had a tactic, NONE or
		// that row is returned.
		return config.configPlayerTacticFallout.Count > 0 ? config.configPlayerTacticFallout[0].playerTactic : ConfigTactic.NONE;
	}

	private static readonly Dictionary<ConfigTactic, Color> TYPE_COLORS = new Dictionary<ConfigTactic, Color>
	{
		{ ConfigTactic.DEFENSIVE, new Color(0.3f, 0.6f, 1f) },
		{ ConfigTactic.BALANCE, new Color(0.4f, 0.9f, 0.3f) },
		{ ConfigTactic.OFFENSIVE, new Color(1f, 0.35f, 0.3f) }
	};

	/// <summary>
	/// Tactics without an entry, including NONE, are shown white.
	/// </summary>
	public static Color GetTypeColor(ConfigTactic tactic)
	{
		Color color;
		return TYPE_COLORS.TryGetValue(tactic, out color) ? color : Color.white;
	}

	/// <summary>
	/// Uses current stats with no distribution, so the colour follows the tactic from
	/// GetPlayerTactic for the player as it is now.
	/// </summary>
	public Color GetTypeColor(FOX3api.Player player)
	{
		return GetTypeColor(GetPlayerTactic(player, null));
	}
}
