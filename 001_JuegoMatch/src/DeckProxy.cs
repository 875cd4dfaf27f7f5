using System;
using System.Collections.Generic;
using System.Linq;
using FOX3api;
using Torravan;
using UnityEngine;

/// <summary>
/// The user's decks. The local decks are the ones in GameWork's FoxUser (a response carrying a
/// foxUser replaces them); CopyLocalDecks keeps a copy from before editing to compare and restore,
/// and the deck screens hand their edits over as the editing decks. Saves one deck with
/// change_formation and lets the server build one with auto_formation. Empty slots hold negative
/// inventory ids.
/// </summary>
public class DeckProxy : BaseProxy<DeckProxy>
{
	public class PlayerBonusResult
	{
		public Player affectedPlayer;
		public bool isLimitedChemistry;
		public Dictionary<ConfigPlayerPrimaryParameter, int> limitedBonusByStat;
		public int limitedBonusPercent;
		public string description;
	}

	private const int STARTERS = 11;
	private const int CHOSEN_DECK_KEY = 1;

	private Dictionary<int, Deck> localDecksBeforeEdit;
	private Dictionary<int, Deck> editingDecks;

	public int EditingDeckId { get; set; } = 1;

	private void Start()
	{
		var options = new HttpSendRequest.Options(0);
		httpSendRequest = HttpSendRequest.Create(getHttpGameObject(), DefaultOnHttpSuccess, DefaultOnHttpFailed, options);
	}

	protected override void DestroyProxy()
	{
	}

	protected override void ResetProxy()
	{
		localDecksBeforeEdit = null;
		editingDecks = null;
	}

	#region requests
	public void ChangeDeck(DeckChangeInDto deckChangeInDto)
	{
		httpSendRequest.Send<SingleFoxUserOutDto>(HttpCommand.change_formation, deckChangeInDto);
	}

	public void AutoDeck(int deckId, OptimizationType type)
	{
		var param = new OptimizeDeckInDto();
		param.deckId = deckId;
		param.type = type;
		httpSendRequest.Send<SingleFoxUserOutDto>(HttpCommand.auto_formation, param);
	}
	#endregion

	#region local decks
	public Dictionary<int, Deck> GetLocalDecks()
	{
		return SingletonMono<GameWork>.instance.FoxUser.players.decks;
	}

	public int GetLocalDecksCount()
	{
		return GetLocalDecks().Count;
	}

	public Deck GetLocalDeck(int deckId)
	{
		Deck deck;
		GetLocalDecks().TryGetValue(deckId, out deck);
		return deck;
	}

	public Dictionary<int, Player> GetLocalPlayersByInvId()
	{
		return SingletonMono<GameWork>.instance.FoxUser.players.playersByInventoryId;
	}

	private Player GetLocalPlayer(int inventoryId)
	{
		return SingletonMono<PlayerProxy>.instance.GetLocalPlayer(inventoryId);
	}

	/// <summary>
	/// The chosen deck alone, under key 1, as the deck widgets expect a single deck.
	/// </summary>
	public Dictionary<int, Deck> GetChosenLocalDeck(int deckId)
	{
		return GetDeckInDict(GetLocalDeck(deckId));
	}

	public Dictionary<int, Deck> GetDeckInDict(Deck deck)
	{
		return new Dictionary<int, Deck> { { CHOSEN_DECK_KEY, deck } };
	}

	public void CopyLocalDecks()
	{
		localDecksBeforeEdit = CloneDecks(GetLocalDecks());
	}

	public void RestoreLocalDecks()
	{
		if (localDecksBeforeEdit != null)
		{
			SingletonMono<GameWork>.instance.FoxUser.players.decks = CloneDecks(localDecksBeforeEdit);
		}
	}

	public Deck GetLocalDeckBeforeEdit(int deckId)
	{
		Deck deck;
		(localDecksBeforeEdit ?? GetLocalDecks()).TryGetValue(deckId, out deck);
		return deck;
	}

	/// <summary>
	/// The decks handed over by the last screen, or a fresh copy of the local decks (which also
	/// becomes the before-edit copy); the hand-over is cleared either way.
	/// </summary>
	public Dictionary<int, Deck> GetEditingDecksAndReset()
	{
		Dictionary<int, Deck> decks = editingDecks;
		if (decks == null)
		{
			CopyLocalDecks();
			decks = CloneDecks(GetLocalDecks());
		}
		editingDecks = null;
		return decks;
	}

	public void SetEditingDecks(Dictionary<int, Deck> decks)
	{
		editingDecks = CloneDecks(decks);
	}

	public void SetEditingDeck(Deck deck)
	{
		if (editingDecks == null)
		{
			editingDecks = CloneDecks(GetLocalDecks());
		}
		editingDecks[deck.deckId] = CloneDeck(deck);
	}

	public void ResetEditingDecks()
	{
		editingDecks = null;
	}

	/// <summary>
	/// Ids of the decks that differ from the decks before editing.
	/// </summary>
	public List<int> LocallyChangedDecks(Dictionary<int, Deck> decks)
	{
		return ChangedDecks(localDecksBeforeEdit ?? GetLocalDecks(), decks);
	}

	public bool HasLocalChange(Dictionary<int, Deck> decks)
	{
		return LocallyChangedDecks(decks).Count > 0;
	}

	public List<int> ChangedDecks(Dictionary<int, Deck> originalDecks, Dictionary<int, Deck> decks)
	{
		var changed = new List<int>();
		foreach (KeyValuePair<int, Deck> pair in decks)
		{
			Deck original;
			if (!originalDecks.TryGetValue(pair.Key, out original) || !IsSameDeck(original, pair.Value))
			{
				changed.Add(pair.Key);
			}
		}
		return changed;
	}

	private static bool IsSameDeck(Deck a, Deck b)
	{
		return a.formationId == b.formationId && a.captainInvId == b.captainInvId && a.tactic == b.tactic
			&& (a.deckName ?? "") == (b.deckName ?? "")
			&& a.playersInvIdToPositions.Count == b.playersInvIdToPositions.Count && !a.playersInvIdToPositions.Except(b.playersInvIdToPositions).Any()
			&& (a.substitutesByInvId ?? new List<int>()).SequenceEqual(b.substitutesByInvId ?? new List<int>());
	}

	public bool IsDeckSamePlayers(Deck a, Deck b)
	{
		return new HashSet<int>(GetPlayerInvIdsFromDeck(a)).SetEquals(GetPlayerInvIdsFromDeck(b));
	}

	public Deck CloneDeck(Deck deck)
	{
		if (deck == null)
		{
			return null;
		}
		var clone = new Deck();
		clone.captainInvId = deck.captainInvId;
		clone.deckId = deck.deckId;
		clone.deckName = deck.deckName;
		clone.deckStats = deck.deckStats;
		clone.formationId = deck.formationId;
		clone.optimizationType = deck.optimizationType;
		clone.playerBonusEffectsByInvId = deck.playerBonusEffectsByInvId;
		clone.playerBonusTypesByInvId = deck.playerBonusTypesByInvId;
		clone.playerParamTotalsByInvId = deck.playerParamTotalsByInvId;
		clone.playerPositionCoefficientsByInvId = deck.playerPositionCoefficientsByInvId;
		clone.playersInvIdToPositions = deck.playersInvIdToPositions == null ? null : new Dictionary<int, int>(deck.playersInvIdToPositions);
		clone.substitutesByInvId = deck.substitutesByInvId == null ? null : new List<int>(deck.substitutesByInvId);
		clone.tactic = deck.tactic;
		clone.teamRating = deck.teamRating;
		return clone;
	}

	public Dictionary<int, Deck> CloneDecks(Dictionary<int, Deck> decks)
	{
		return decks == null ? null : decks.ToDictionary(pair => pair.Key, pair => CloneDeck(pair.Value));
	}
	#endregion

	#region deck contents
	public bool IsPlayerInCurrentDeck(Player player)
	{
		Deck deck = GetLocalDeck(SingletonMono<GameWork>.instance.FoxUser.players.currentTeamDeckId);
		return deck != null && GetPlayerInvIdsFromDeck(deck).Contains(player.inventoryId);
	}

	/// <summary>
	/// Starters and substitutes.
	/// </summary>
	public List<int> GetPlayerInvIdsFromDeck(Deck deck)
	{
		var ids = new List<int>(deck.playersInvIdToPositions.Keys);
		if (deck.substitutesByInvId != null)
		{
			ids.AddRange(deck.substitutesByInvId);
		}
		return ids;
	}

	/// <summary>
	/// Every starting slot holds a player the user owns.
	/// </summary>
	public bool IsValidDeck(Deck deck)
	{
		return deck != null && deck.playersInvIdToPositions.Count == STARTERS
			&& deck.playersInvIdToPositions.Keys.All(id => id > -1 && GetLocalPlayer(id) != null);
	}

	public List<int> GetStartingPlayerInventoryIds(Deck deck)
	{
		return deck.playersInvIdToPositions.Keys.Where(id => id > -1).ToList();
	}

	public List<int> GetStartingPlayerPositionIds(Deck deck)
	{
		return deck.playersInvIdToPositions.Values.OrderBy(id => id).ToList();
	}

	public Dictionary<int, int> ConvertPlayerPositionIdToInvIds(Deck deck)
	{
		return deck.playersInvIdToPositions.ToDictionary(pair => pair.Value, pair => pair.Key);
	}

	public int GetInventoryIdByPositionId(Deck deck, int positionId)
	{
		foreach (KeyValuePair<int, int> pair in deck.playersInvIdToPositions)
		{
			if (pair.Value == positionId)
			{
				return pair.Key;
			}
		}
		return -1;
	}

	public List<Player> StartMemberLocalPlayersInDeck(Deck deck)
	{
		return GetStartingPlayerInventoryIds(deck).Select(GetLocalPlayer).Where(p => p != null).ToList();
	}

	public List<Player> GetSubstitutesPlayers(Deck deck)
	{
		if (deck.substitutesByInvId == null)
		{
			return new List<Player>();
		}
		return deck.substitutesByInvId.Where(id => id > -1).Select(GetLocalPlayer).Where(p => p != null).ToList();
	}

	public Dictionary<Player, int> AllLocalPlayersInDeckAndPosition(Deck deck)
	{
		var players = new Dictionary<Player, int>();
		foreach (KeyValuePair<int, int> pair in deck.playersInvIdToPositions)
		{
			Player player = GetLocalPlayer(pair.Key);
			if (player != null)
			{
				players[player] = pair.Value;
			}
		}
		return players;
	}

	/// <summary>
	/// The deck after the two players change places. A player dragged in from the list takes the
	/// other's place and the other leaves the deck; the captaincy stays with the starting slot.
	/// </summary>
	public Deck DeckAfterSwap(Deck deck, Player player1, int position1, Player player2, int position2, bool isFromPlayerList)
	{
		Deck swapped = CloneDeck(deck);
		int inv1 = player1.inventoryId;
		int inv2 = player2.inventoryId;
		int pos1, pos2;
		bool main1 = deck.playersInvIdToPositions.TryGetValue(inv1, out pos1) && !isFromPlayerList;
		bool main2 = deck.playersInvIdToPositions.TryGetValue(inv2, out pos2);
		int sub1 = isFromPlayerList || deck.substitutesByInvId == null ? -1 : deck.substitutesByInvId.IndexOf(inv1);
		int sub2 = deck.substitutesByInvId == null ? -1 : deck.substitutesByInvId.IndexOf(inv2);

		swapped.playersInvIdToPositions.Remove(inv1);
		swapped.playersInvIdToPositions.Remove(inv2);
		if (main2) swapped.playersInvIdToPositions[inv1] = pos2;
		if (main1) swapped.playersInvIdToPositions[inv2] = pos1;
		if (sub2 > -1) swapped.substitutesByInvId[sub2] = inv1;
		if (sub1 > -1) swapped.substitutesByInvId[sub1] = inv2;
		if (deck.captainInvId == inv2 && main2) swapped.captainInvId = inv1;
		else if (deck.captainInvId == inv1 && main1) swapped.captainInvId = inv2;
		return swapped;
	}

	/// <summary>
	/// The opponent's substitutions of the running match applied to its deck.
	/// </summary>
	public void SubstituteOpponentDeck(Deck deck, List<OpponentSub> opponentSubs)
	{
		if (opponentSubs == null)
		{
			return;
		}
		foreach (OpponentSub sub in opponentSubs)
		{
			int position;
			if (!deck.playersInvIdToPositions.TryGetValue(sub.outInvId, out position))
			{
				continue;
			}
			deck.playersInvIdToPositions.Remove(sub.outInvId);
			deck.playersInvIdToPositions[sub.inInvId] = position;
			if (deck.substitutesByInvId != null)
			{
				int index = deck.substitutesByInvId.IndexOf(sub.inInvId);
				if (index > -1) deck.substitutesByInvId[index] = sub.outInvId;
			}
			if (deck.captainInvId == sub.outInvId)
			{
				deck.captainInvId = sub.inInvId;
			}
		}
	}

	public string GetDeckName(Deck deck)
	{
		return SingletonMono<LocalizationProxy>.instance.GetKey("TeamDeck.DeckName", new string[] { deck.deckId.ToString() });
	}
	#endregion

	#region formation
	public ConfigFormationDefinition GetDeckFormationDefinition(int formationId)
	{
		return ServerMasterData.GetDatabase().ConfigFormation.configFormationDefinition.Find(def => def.id == formationId);
	}

	public ConfigFormationDefinition GetDeckFormationDefinition(Deck deck)
	{
		return GetDeckFormationDefinition(deck.formationId);
	}

	public static int[] FormationPositions(int formationId)
	{
		ConfigFormationDefinition d = instance.GetDeckFormationDefinition(formationId);
		return new[] { d.position1Id, d.position2Id, d.position3Id, d.position4Id, d.position5Id, d.position6Id,
			d.position7Id, d.position8Id, d.position9Id, d.position10Id, d.position11Id };
	}

	/// <summary>
	/// Old position id to the position id at the same place of the new formation.
	/// </summary>
	public static Dictionary<int, int> RetrieveOldPositionsToNewPositions(int oldFormationId, int newFormationId)
	{
		int[] oldPositions = FormationPositions(oldFormationId);
		int[] newPositions = FormationPositions(newFormationId);
		var map = new Dictionary<int, int>();
		for (int i = 0; i < oldPositions.Length; i++)
		{
			map[oldPositions[i]] = newPositions[i];
		}
		return map;
	}

	public Deck UpdateFormationIdsInLocalDeck(Deck deck, int formationId, ConfigTactic tactic)
	{
		Dictionary<int, int> map = RetrieveOldPositionsToNewPositions(deck.formationId, formationId);
		Deck updated = CloneDeck(deck);
		updated.playersInvIdToPositions = deck.playersInvIdToPositions.ToDictionary(pair => pair.Key, pair => map.ContainsKey(pair.Value) ? map[pair.Value] : pair.Value);
		updated.formationId = formationId;
		updated.tactic = tactic;
		return updated;
	}

	/// <summary>
	/// The chemistry links of a formation: each position is linked with the positions of the
	/// formation that lie about as near on the pitch as its nearest one.
	/// </summary>
	public Dictionary<int, List<int>> GetPositionIdInfluencesForFormation(int formationId)
	{
		List<ConfigPlayerPosition> all = ServerMasterData.GetDatabase().ConfigFormation.configPlayerPosition;
		List<ConfigPlayerPosition> positions = FormationPositions(formationId).Select(id => all.Find(p => p.id == id)).Where(p => p != null).ToList();
		Func<ConfigPlayerPosition, ConfigPlayerPosition, float> distance = (a, b) => new Vector2(a.screenX - b.screenX, a.screenY - b.screenY).magnitude;
		var influences = new Dictionary<int, List<int>>();
		foreach (ConfigPlayerPosition p in positions)
		{
			List<ConfigPlayerPosition> others = positions.Where(o => o != p).ToList();
			float nearest = others.Min(o => distance(p, o));
			influences[p.id] = others.Where(o => distance(p, o) <= nearest * 1.5f).Select(o => o.id).ToList();
		}
		return influences;
	}

	public bool IsLimitedPlayer(Deck deck, Dictionary<int, Player> playersByInventoryId, int positionId)
	{
		Player player;
		int inventoryId = GetInventoryIdByPositionId(deck, positionId);
		return playersByInventoryId.TryGetValue(inventoryId, out player)
			&& SingletonMono<PlayerProxy>.instance.IsLimited(player);
	}
	#endregion

	#region rating and stats
	/// <summary>
	/// Sum of the potential ratings of the starters the user owns; another user's deck keeps the
	/// rating the server gave it.
	/// </summary>
	public int GetDeckPotentialRating(Deck deck)
	{
		List<Player> players = StartMemberLocalPlayersInDeck(deck);
		return players.Count == 0 ? deck.teamRating : players.Sum(p => p.potentialRating);
	}

	public int TotalPlayerStats(PlayerStats stats)
	{
		return stats == null || stats.parameters == null ? 0 : stats.parameters.Values.Sum();
	}

	private static PlayerStats NewStats()
	{
		var stats = new PlayerStats();
		stats.parameters = new Dictionary<ConfigPlayerPrimaryParameter, int>();
		return stats;
	}

	private static void AddStats(PlayerStats sum, Dictionary<ConfigPlayerPrimaryParameter, int> parameters, int sign = 1)
	{
		foreach (KeyValuePair<ConfigPlayerPrimaryParameter, int> pair in parameters)
		{
			int value;
			sum.parameters.TryGetValue(pair.Key, out value);
			sum.parameters[pair.Key] = value + sign * pair.Value;
		}
		sum.paramsSum = sum.parameters.Values.Sum();
	}

	/// <summary>
	/// The starters' parameters in their positions, summed.
	/// </summary>
	public PlayerStats LocalDeckStats(Deck deck)
	{
		PlayerStats stats = NewStats();
		foreach (KeyValuePair<int, int> pair in deck.playersInvIdToPositions)
		{
			Player player = GetLocalPlayer(pair.Key);
			if (player != null)
			{
				AddStats(stats, SingletonMono<PlayerProxy>.instance.GetPlayerStatsInPosition(player, pair.Value).parameters);
			}
		}
		return stats;
	}

	/// <summary>
	/// The bonus effects of the starters, summed by parameter.
	/// </summary>
	public Dictionary<ConfigPlayerPrimaryParameter, int> GetBonusEffectsForDeck(Deck deck)
	{
		PlayerStats sum = NewStats();
		if (deck.playerBonusEffectsByInvId != null)
		{
			foreach (int inventoryId in deck.playersInvIdToPositions.Keys)
			{
				PlayerStats effect;
				if (deck.playerBonusEffectsByInvId.TryGetValue(inventoryId, out effect) && effect != null && effect.parameters != null)
				{
					AddStats(sum, effect.parameters);
				}
			}
		}
		return sum.parameters;
	}

	public PlayerStats DeckStatsWithoutTacticBonus(Deck deck)
	{
		PlayerStats stats = NewStats();
		AddStats(stats, deck.deckStats.parameters);
		AddStats(stats, GetBonusEffectsForDeck(deck), -1);
		return stats;
	}

	/// <summary>
	/// A percent bonus as points of the base value, floored.
	/// </summary>
	public int StatBonusNumber(int baseValue, int percent)
	{
		return Mathf.FloorToInt(baseValue * percent / 100.0f);
	}

	/// <summary>
	/// The tactic's bonus percent for the parameter. ConfigTeamTactic holds no per-parameter values
	/// (its master table has no fields here), so no tactic adds a bonus.
	/// </summary>
	public float GetTeamTacticParam(ConfigPlayerPrimaryParameter key, ConfigTeamTactic configTeamTactic)
	{
		return 0.0f;
	}

	/// <summary>
	/// Offensive beats balanced, balanced beats defensive, defensive beats offensive.
	/// </summary>
	public bool IsWinStyle(ConfigTactic tactic, ConfigTactic opponentTactic)
	{
		return (tactic == ConfigTactic.OFFENSIVE && opponentTactic == ConfigTactic.BALANCE)
			|| (tactic == ConfigTactic.BALANCE && opponentTactic == ConfigTactic.DEFENSIVE)
			|| (tactic == ConfigTactic.DEFENSIVE && opponentTactic == ConfigTactic.OFFENSIVE);
	}

	public string GetDeckTacticsText(ConfigTactic tactic)
	{
		return SingletonMono<LocalizationProxy>.instance.GetKey("TeamDeck.Tactic." + tactic);
	}
	#endregion

	#region bonuses
	/// <summary>
	/// Club id to the number of the deck's starters from that club.
	/// </summary>
	public Dictionary<int, int> CalcTeamIdToPlayerCounts(Deck deck, Players players)
	{
		var counts = new Dictionary<int, int>();
		foreach (int inventoryId in deck.playersInvIdToPositions.Keys)
		{
			Player player;
			if (!players.playersByInventoryId.TryGetValue(inventoryId, out player))
			{
				continue;
			}
			ConfigPlayer config = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id);
			int count;
			counts.TryGetValue(config.teamId, out count);
			counts[config.teamId] = count + 1;
		}
		return counts;
	}

	private static bool HasBonusType(Deck deck, Player player, ConfigPlayerBonusEventType type)
	{
		List<ConfigPlayerBonusEventType> types;
		return deck.playerBonusTypesByInvId != null && deck.playerBonusTypesByInvId.TryGetValue(player.inventoryId, out types)
			&& types != null && types.Contains(type);
	}

	/// <summary>
	/// The bonus level (1 to 3) grows with the starters sharing the player's club or league.
	/// </summary>
	private PlayerItemEnums.BonusStatus BonusStatus(Deck deck, Player player, ConfigPlayerBonusEventType type, Func<ConfigPlayer, int> group, PlayerItemEnums.BonusStatus level1)
	{
		if (!HasBonusType(deck, player, type))
		{
			return PlayerItemEnums.BonusStatus.DISABLED;
		}
		PlayerProxy playerProxy = SingletonMono<PlayerProxy>.instance;
		int id = group(playerProxy.GetPlayerByConfigId(player.id));
		int same = StartMemberLocalPlayersInDeck(deck).Count(p => group(playerProxy.GetPlayerByConfigId(p.id)) == id);
		return level1 + Mathf.Clamp(same / 3, 1, 3) - 1;
	}

	public PlayerItemEnums.BonusStatus GetClubBonusEventTypeForPlayerInDeck(Deck deck, Player player)
	{
		return BonusStatus(deck, player, ConfigPlayerBonusEventType.RECV_CLUB, c => c.teamId, PlayerItemEnums.BonusStatus.TEAM1);
	}

	public PlayerItemEnums.BonusStatus GetLeagueBonusEventTypeForPlayerInDeck(Deck deck, Player player)
	{
		return BonusStatus(deck, player, ConfigPlayerBonusEventType.RECV_LEAGUE, c => c.leagueId, PlayerItemEnums.BonusStatus.LEAGUE1);
	}

	/// <summary>
	/// A limited player gives its chemistry bonus while it starts.
	/// </summary>
	public PlayerItemEnums.LimitedStatus GetLimitedBonusForPlayerInDeck(Player player, bool isMainPlayer)
	{
		if (!SingletonMono<PlayerProxy>.instance.IsLimited(player))
		{
			return PlayerItemEnums.LimitedStatus.DISABLED;
		}
		return isMainPlayer ? PlayerItemEnums.LimitedStatus.MAIN1 : PlayerItemEnums.LimitedStatus.ENABLED;
	}

	/// <summary>
	/// One result per starter receiving a limited chemistry bonus, with the bonus per parameter
	/// and as a percentage of the player's parameters.
	/// </summary>
	public List<PlayerBonusResult> CalcLimitedChemistryBonus(Deck deck, List<Player> players)
	{
		var results = new List<PlayerBonusResult>();
		foreach (Player player in players)
		{
			PlayerStats effect;
			bool limited = HasBonusType(deck, player, ConfigPlayerBonusEventType.RECV_LIMITED_CLUB)
				|| HasBonusType(deck, player, ConfigPlayerBonusEventType.RECV_LIMITED_LEAGUE)
				|| HasBonusType(deck, player, ConfigPlayerBonusEventType.RECV_LIMITED_NATIONALITY);
			if (!limited || deck.playerBonusEffectsByInvId == null || !deck.playerBonusEffectsByInvId.TryGetValue(player.inventoryId, out effect))
			{
				continue;
			}
			var result = new PlayerBonusResult();
			result.affectedPlayer = player;
			result.isLimitedChemistry = true;
			result.limitedBonusByStat = effect.parameters;
			int total = TotalPlayerStats(player.parameters);
			result.limitedBonusPercent = total == 0 ? 0 : TotalPlayerStats(effect) * 100 / total;
			result.description = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id).name;
			results.Add(result);
		}
		return results;
	}

	public List<PlayerProxy.PlayerBoostResult> CalcBoostsInDeck(Deck deck, List<Player> players)
	{
		return players.SelectMany(p => SingletonMono<PlayerProxy>.instance.CalcPlayerBoost(deck, p)).ToList();
	}
	#endregion
}
