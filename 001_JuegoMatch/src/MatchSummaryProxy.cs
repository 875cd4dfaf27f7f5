/*
 * Tracks substitutions during a match in three stages: an editable pending set, a saved set
 * waiting for the server, and a total for the match capped at three. BeginSubstututions must run
 * first, because it creates the change sets, and EndSubstitutions clears the working state.
 * UpdateSubstitutions edits the pending set. SavePendingSubs moves it into the saved sets and
 * stores the resulting deck, and SendSubsToServer posts that deck. OnHttpSuccess then makes the
 * saved deck the chosen deck and clears the set waiting for the server.
 */
using System;
using System.Collections.Generic;
using FOX3api;
using JuegoMatch;
using MatchSummary = JuegoMatch.MatchSummary;
using JuegoMatch.MatchSummary;
using Torravan;
public class MatchSummaryProxy : BaseProxy<MatchSummaryProxy>
{
	/// <summary>
	/// GetRemainingSubstitutions counts submitted and pending in-players against this cap.
	/// </summary>
	public const int MAX_SUBSTITUTIONS_PER_MATCH = 3;

	public bool IsFormationChanged;

	/// <summary>
	/// Maps in-player to out-player for the batches saved since the last
	/// ResetLastSubstitutedPlayers call.
	/// </summary>
	private Dictionary<int, int> lastSubstitutedPlayers;

	/// <summary>
	/// Same in-to-out mapping, but it keeps building across saves until EndSubstitutions or
	/// BeginSubstututions replaces it.
	/// </summary>
	private Dictionary<int, int> allSubstitutedPlayers;

	/// <summary>
	/// Working edits not yet saved; its in and out lists are read pairwise by index.
	/// </summary>
	private MatchSummary.PlayerChangeData pendingPlayerChangeData;

	/// <summary>
	/// Every saved substitution since BeginSubstututions; it counts toward the cap and is never
	/// cleared by a server reply.
	/// </summary>
	private MatchSummary.PlayerChangeData submittedPlayerChangeData;

	/// <summary>
	/// Saved substitutions not yet confirmed; OnHttpSuccess empties it.
	/// </summary>
	private MatchSummary.PlayerChangeData currentPlayerChangeData;

	private DeckChangeInDto lastDeckChangeInDto;

	private bool playerChangeDataInitialized;

	/// <summary>
	/// Deck applied as the chosen deck once the server accepts the request.
	/// </summary>
	private Deck deckAfterChanges;

	/// <summary>
	/// Copy of the saved deck that IsDeckChanged compares; it is null when nothing is waiting.
	/// </summary>
	private Deck deckPendingChanges;

	public Dictionary<int, int> LastSubstitutedPlayers
	{
		get
		{
			return this.lastSubstitutedPlayers;
		}
	}

	public Dictionary<int, int> AllSubstitutedPlayers
	{
		get
		{
			return this.allSubstitutedPlayers;
		}
	}

	public MatchSummary.PlayerChangeData PendingPlayerChangeData
	{
		get
		{
			return this.pendingPlayerChangeData;
		}
	}

	public Dictionary<int, int> OldPositionsToNewPositions { get; private set; }

	private void Start()
	{
		HttpSendRequest.Options options = new HttpSendRequest.Options(1);
		this.httpSendRequest = HttpSendRequest.Create(this.getHttpGameObject(), new HttpSendRequest.SuccessCallback(this.OnHttpSuccess), new HttpSendRequest.FailedCallback(base.DefaultOnHttpFailed), options);
		// Only this dictionary exists after Start, so the change sets stay null until
		// BeginSubstututions runs.
		this.lastSubstitutedPlayers = new Dictionary<int, int>();
	}

	public void BeginSubstututions()
	{
		SingletonMono<DeckProxy>.instance.CopyLocalDecks();
		this.submittedPlayerChangeData = new MatchSummary.PlayerChangeData();
		this.pendingPlayerChangeData = new MatchSummary.PlayerChangeData();
		this.currentPlayerChangeData = new MatchSummary.PlayerChangeData();
		this.ResetLastSubstitutedPlayers();
		this.playerChangeDataInitialized = true;
		this.allSubstitutedPlayers = new Dictionary<int, int>();
	}

	public void ReplaceDeckSubstitutePlayers()
	{
	}

	public void ReplaceOpponentDeckSubstitutePlayers(List<OpponentSub> opponentSubs)
	{
		Deck opponentDeck = SingletonMono<MatchProxy>.instance.GetOpponentDeck();
		SingletonMono<DeckProxy>.instance.SubstituteOpponentDeck(opponentDeck, opponentSubs);
	}

	public void EndSubstitutions()
	{
		this.lastSubstitutedPlayers = new Dictionary<int, int>();
		this.allSubstitutedPlayers = new Dictionary<int, int>();
		this.pendingPlayerChangeData = new MatchSummary.PlayerChangeData();
		this.deckPendingChanges = null;
		this.deckAfterChanges = null;
	}

	public void CreateSubstututionsIfNotSet()
	{
	}

	/// <summary>
	/// Rebuilds the pending lists so that a swap cancels an earlier one. With pending in [7] and
	/// out [3], the call (in 5, out 7) drops 7 and adds no out, leaving in [5] and out [3]. The
	/// call (in 3, out 7) cancels the swap entirely.
	/// </summary>
	public MatchSummary.PlayerChangeData UpdateSubstitutions(Player playerIn, Player playerOut)
	{
		int inId = playerIn.inventoryId;
		int outId = playerOut.inventoryId;
		MatchSummary.PlayerChangeData playerChangeData = new MatchSummary.PlayerChangeData();
		// Indexes both lists with the same i, so their lengths must match.
		for (int i = 0; i < this.pendingPlayerChangeData.InPlayerInventoryIds.Count; i++)
		{
			int pendingInId = this.pendingPlayerChangeData.InPlayerInventoryIds[i];
			if (pendingInId == playerOut.inventoryId)
			{
				outId = -1;
			}
			else
			{
				playerChangeData.InPlayerInventoryIds.Add(pendingInId);
			}
			int pendingOutId = this.pendingPlayerChangeData.OutPlayerInventoryIds[i];
			if (pendingOutId == playerIn.inventoryId)
			{
				inId = -1;
			}
			else
			{
				playerChangeData.OutPlayerInventoryIds.Add(pendingOutId);
			}
		}
		// -1 means the player was consumed by cancelling a pending pair.
		if (inId > -1)
		{
			playerChangeData.InPlayerInventoryIds.Add(inId);
		}
		if (outId > -1)
		{
			playerChangeData.OutPlayerInventoryIds.Add(outId);
		}
		this.pendingPlayerChangeData = playerChangeData;
		// Called for its asserts only; the return value is ignored.
		this.GetRemainingSubstitutions();
		return this.pendingPlayerChangeData;
	}

	public bool IsPlayerSubbed(int inventoryId)
	{
		// Checks every out-player saved in this session, whether confirmed or not.
		return this.submittedPlayerChangeData.OutPlayerInventoryIds.Contains(inventoryId);
	}

	public bool IsPlayerAdded(int inventoryId)
	{
		return this.currentPlayerChangeData.InPlayerInventoryIds.Contains(inventoryId);
	}

	public bool IsPlayerSubstituted(int inventoryId)
	{
		// Values of allSubstitutedPlayers are out-player ids, so this matches players taken off or
		// brought on while unconfirmed.
		return this.AllSubstitutedPlayers.ContainsValue(inventoryId) || this.currentPlayerChangeData.InPlayerInventoryIds.Contains(inventoryId);
	}

	public bool IsSubsAvailable()
	{
		return this.GetRemainingSubstitutions() > 0;
	}

	public bool IsDeckChanged()
	{
		if (this.deckPendingChanges == null)
		{
			return false;
		}
		Dictionary<int, Deck> deckInDict = SingletonMono<DeckProxy>.instance.GetDeckInDict(this.deckPendingChanges);
		// True when the saved deck differs from the chosen local deck.
		List<int> list = SingletonMono<DeckProxy>.instance.ChangedDecks(SingletonMono<DeckProxy>.instance.GetChosenLocalDeck(SingletonMono<MatchProxy>.instance.ChosenDeckId), deckInDict);
		return list.Count > 0;
	}

	public void SavePendingSubs(DeckChangeInDto deckChangeInDto, Deck deckAfterChanges)
	{
		this.lastDeckChangeInDto = deckChangeInDto;
		for (int i = 0; i < this.pendingPlayerChangeData.InPlayerInventoryIds.Count; i++)
		{
			// Dictionary.Add throws if an in-player id is already a key.
			this.lastSubstitutedPlayers.Add(this.pendingPlayerChangeData.InPlayerInventoryIds[i], this.pendingPlayerChangeData.OutPlayerInventoryIds[i]);
			this.allSubstitutedPlayers.Add(this.pendingPlayerChangeData.InPlayerInventoryIds[i], this.pendingPlayerChangeData.OutPlayerInventoryIds[i]);
		}
		this.submittedPlayerChangeData.InPlayerInventoryIds.AddRange(this.pendingPlayerChangeData.InPlayerInventoryIds);
		this.submittedPlayerChangeData.OutPlayerInventoryIds.AddRange(this.pendingPlayerChangeData.OutPlayerInventoryIds);
		this.currentPlayerChangeData.InPlayerInventoryIds.AddRange(this.pendingPlayerChangeData.InPlayerInventoryIds);
		this.currentPlayerChangeData.OutPlayerInventoryIds.AddRange(this.pendingPlayerChangeData.OutPlayerInventoryIds);
		this.pendingPlayerChangeData = new MatchSummary.PlayerChangeData();
		// Compared against the chosen deck before OnHttpSuccess replaces it.
		this.IsFormationChanged = (deckAfterChanges.formationId != SingletonMono<MatchProxy>.instance.GetChosenDeck().formationId);
		this.deckAfterChanges = deckAfterChanges;
		this.deckPendingChanges = SingletonMono<DeckProxy>.instance.CloneDeck(deckAfterChanges);
	}

	public Dictionary<int, Deck> GetPendingDeckChanges()
	{
		if (this.deckPendingChanges != null)
		{
			return SingletonMono<DeckProxy>.instance.GetDeckInDict(this.deckPendingChanges);
		}
		// Falls back to the chosen local deck when nothing is saved.
		return SingletonMono<DeckProxy>.instance.GetChosenLocalDeck(SingletonMono<MatchProxy>.instance.ChosenDeckId);
	}

	public void ResetPendingSubs()
	{
		this.pendingPlayerChangeData = new MatchSummary.PlayerChangeData();
	}

	public void ResetLastSubstitutedPlayers()
	{
		this.lastSubstitutedPlayers = new Dictionary<int, int>();
		this.IsFormationChanged = false;
	}

	/// <summary>
	/// Example: 2 submitted and 1 pending in-player give 3 − 3 = 0 remaining.
	/// </summary>
	public int GetRemainingSubstitutions()
	{
		int num = this.submittedPlayerChangeData.InPlayerInventoryIds.Count + this.pendingPlayerChangeData.InPlayerInventoryIds.Count;
		DebugUtils.Assert(num <= MAX_SUBSTITUTIONS_PER_MATCH, "only allowed 3 subs per match", DebugUtils.Hockey.SEND_ALWAYS);
		DebugUtils.Assert(num == this.submittedPlayerChangeData.OutPlayerInventoryIds.Count + this.pendingPlayerChangeData.OutPlayerInventoryIds.Count, "number of in and out players must be equal", DebugUtils.Hockey.SEND_ALWAYS);
		return MAX_SUBSTITUTIONS_PER_MATCH - num;
	}

	public Dictionary<int, int> GetPositionIdToStamina(MatchDef.TeamSide side)
	{
		return SingletonMono<SummaryPlayerManager>.instance.GetPositionIdToStamina(side);
	}

	public static int GetRemainingStamina(MatchDef.TeamSide side, int inventoryId)
	{
		return SingletonMono<MatchSummaryManager>.instance.GetPlayerStamina(side, inventoryId);
	}

	public void SendSubsToServer(int scenarioId)
	{
		SubstitutePlayersInDto substitutePlayersInDto = new SubstitutePlayersInDto();
		substitutePlayersInDto.scenarioId = scenarioId;
		// Uses the DTO stored by SavePendingSubs, which must have run first.
		substitutePlayersInDto.playersInvIdToPositions = this.lastDeckChangeInDto.playersInvIdToPositions;
		substitutePlayersInDto.substitutesByInvId = this.lastDeckChangeInDto.substitutesByInvId;
		substitutePlayersInDto.formationId = this.lastDeckChangeInDto.formationId;
		substitutePlayersInDto.captainInvId = this.lastDeckChangeInDto.captainInvId;
		this.httpSendRequest.Send<SubstitutePlayersOutDto>(HttpCommand.substitute_players, substitutePlayersInDto, null);
	}

	private void OnHttpSuccess(object param)
	{
		// Reads the old formation before SetChosenDeck overwrites it; otherwise both ids would be
		// the new formation.
		int formationId = SingletonMono<MatchProxy>.instance.GetChosenDeck().formationId;
		int formationId2 = this.deckAfterChanges.formationId;
		this.OldPositionsToNewPositions = DeckProxy.RetrieveOldPositionsToNewPositions(formationId, formationId2);
		SingletonMono<MatchProxy>.instance.SetChosenDeck(this.deckAfterChanges);
		this.deckPendingChanges = null;
		this.currentPlayerChangeData = new MatchSummary.PlayerChangeData();
		if (this.completedCallback != null)
		{
			this.completedCallback(this.httpSendRequest.lastCommand, param);
		}
	}

	protected override void DestroyProxy()
	{
	}

	protected override void ResetProxy()
	{
	}
}
