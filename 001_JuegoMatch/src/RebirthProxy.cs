/*
 * Tracks a target player and a material partner for a rebirth (limit break), prices it in training
 * points, estimates its success chance and stat boost from master-data coefficient tables, then
 * sends the request and records the outcome. InitData fills the tables once and runs only from
 * CleanProxy, so CleanProxy must be called before any cost, chance or effect lookup.
 * ExecuteLimitbreak stores the chosen deck's potential rating; OnHttpSuccess stores it again after
 * the server replies, keeps the difference, and hands the reply to the callback set through
 * AddRebirthCallback.
 */
using FOX3api;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Torravan;

public class RebirthProxy : BaseProxy<RebirthProxy>
{
    /// <summary>
    /// Starts at 10 but InitData overwrites it with maxRebirth from the training config.
    /// </summary>
    public static int MAX_REBIRTH_LEVEL = 10;

    public Player rebirthPlayer;
    public Player partnerPlayer;
    public RebirthPreviewStats PreviewStats
    {
        get
        {
            return previewStats;
        }
        set
        {
            previewStats = value;
        }
    }
    /// <summary>
    /// Deck potential rating after the last rebirth reply minus the rating taken just before
    /// sending it; can be zero or negative.
    /// </summary>
    public int LastRebirthMyDeckPotentialRatingIncrese
    {
        get
        {
            return lastRebirthMyDeckPotentialRatingIncrese;
        }
    }

    private bool isInitialized;

    /// <summary>
    /// Keyed by rarity stars or by rebirth grade; a lookup with a key the config did not list
    /// throws KeyNotFoundException.
    /// </summary>
    private Dictionary<int, int> rarityCostToCoefficient = new Dictionary<int, int>();
    private Dictionary<int, int> gradeCostToCoefficient = new Dictionary<int, int>();

    private Dictionary<int, int> rarityTargetToCoefficient = new Dictionary<int, int>();
    private Dictionary<int, float> gradeTargetToCoefficient = new Dictionary<int, float>();

    private Dictionary<int, int> rarityMaterialToCoefficient = new Dictionary<int, int>();
    private Dictionary<int, float> gradeMaterialToCoefficient = new Dictionary<int, float>();
    private Dictionary<int, float> gradeToEffectCoefficient = new Dictionary<int, float>();

    /// <summary>
    /// Stays FAILURE until a rebirth reply arrives, and CleanProxy sets it back to FAILURE.
    /// </summary>
    private RebirthResult result = RebirthResult.FAILURE;

    private int beforeMyDeckRating;
    private int afterMyDeckRating;
    private int lastRebirthMyDeckPotentialRatingIncrese;

    private RebirthPreviewStats previewStats;
    private void Start()
    {
        HttpSendRequest.Options options = new HttpSendRequest.Options(1);
        httpSendRequest = HttpSendRequest.Create(getHttpGameObject(), OnHttpSuccess, DefaultOnHttpFailed, options);
    }

    /// <summary>
    /// Guarded by isInitialized, so later calls keep the first snapshot of the master data; a
    /// repeated stars or grade entry in one list keeps its last coefficient.
    /// </summary>
    private void InitData()
    {
        if (isInitialized)
            return;

        ServerMasterDatabase db = ServerMasterData.GetDatabase();

        db.ConfigTraining.configRebirthCostRarityCoefficient.ForEach((obj) =>
        {
            rarityCostToCoefficient[obj.stars] = obj.coefficient;
        });

        db.ConfigTraining.configRebirthCostGradeCoefficient.ForEach((obj) =>
        {
            gradeCostToCoefficient[obj.grade] = obj.coefficient;
        });

        db.ConfigTraining.configRebirthTargetRarityCoefficient.ForEach((obj) =>
        {
            rarityTargetToCoefficient[obj.stars] = obj.coefficient;
        });

        db.ConfigTraining.configRebirthTargetGradeCoefficient.ForEach((obj) =>
        {
            gradeTargetToCoefficient[obj.grade] = obj.coefficient;
        });

        db.ConfigTraining.configRebirthMaterialRarityCoefficient.ForEach((obj) =>
        {
            rarityMaterialToCoefficient[obj.stars] = obj.coefficient;
        });

        db.ConfigTraining.configRebirthMaterialGradeCoefficient.ForEach((obj) =>
        {
            gradeMaterialToCoefficient[obj.grade] = obj.coefficient;
        });

        db.ConfigTraining.configRebirthEffect.ForEach((obj) =>
        {
            gradeToEffectCoefficient[obj.grade] = obj.coefficient;
        });

        MAX_REBIRTH_LEVEL = db.ConfigTraining.configRebirthParameters.maxRebirth;

        isInitialized = true;


    }

    void OnHttpSuccess(object param)
    {
        // The reply is cast before the command is checked, so every request sent through this
        // proxy must answer with a PlayerRebirthOutDto.
        PlayerRebirthOutDto outDto = (PlayerRebirthOutDto)param;
        // Replacing the target with the server's copy makes later cost and chance calls use its
        // updated rebirth count.
        this.rebirthPlayer = outDto.targetPlayer;
        HttpCommand cmd = httpSendRequest.lastCommand;
        switch (cmd)
        {
            case HttpCommand.player_rebirth:

                // Count 0 maps to FAILURE, any positive count to SUCCESS and any negative count to
                // MASSIVE_FAILURE.
                if (outDto.count == 0)
                {
                    result = RebirthResult.FAILURE;
                }
                else if (outDto.count > 0)
                {
                    result = RebirthResult.SUCCESS;
                }
                else
                {
                    result = RebirthResult.MASSIVE_FAILURE;
                }
                break;
        }
        // Deck 잠재력 계산
        Deck deck = DeckProxy.instance.GetLocalDeck(MatchProxy.instance.ChosenDeckId);
        afterMyDeckRating = DeckProxy.instance.GetDeckPotentialRating(deck);
        lastRebirthMyDeckPotentialRatingIncrese = afterMyDeckRating - beforeMyDeckRating;

        // Runs after the result and rating difference are set, so the callback can read GetResult
        // and LastRebirthMyDeckPotentialRatingIncrese.
        completedCallback?.Invoke(httpSendRequest.lastCommand, outDto);
    }

    /// <summary>
    /// Cost uses the rarity coefficient and the grade coefficient for the next rebirth, scaled by
    /// the current event multiplier and rounded up: coefficients 3 and 5 with multiplier 1.5 give
    /// 22.5, returned as 23. Returns 0 while either player is unset.
    /// </summary>
    public int GetRebirthTPCost()
    {
        if (rebirthPlayer == null || partnerPlayer == null)
            return 0;

        ConfigRarity rebirthPlayerRarityConfig = PlayerProxy.instance.GetConfigRarityForId(rebirthPlayer.rarity);

        float tpCoefficient = EventProxy.instance.GetEventsTpCoefficient(ConfigTrainingEventType.LIMIT_BREAK);
        float RebirthTpCost = Mathf.Ceil(rarityCostToCoefficient[rebirthPlayerRarityConfig.stars] * gradeCostToCoefficient[rebirthPlayer.rebirths + 1] * tpCoefficient);

        return (int)RebirthTpCost;
    }
    /// <summary>
    /// Looks up the effect for the next rebirth grade and turns a percent into a fraction: a
    /// coefficient of 15 returns 0.15.
    /// </summary>
    public float GetParameterCoefficient()
    {
        if (rebirthPlayer == null)
            return 0;

        return gradeToEffectCoefficient[rebirthPlayer.rebirths + 1] / 100;
    }

    /// <summary>
    /// Chance is material weight over target weight, each being rarity coefficient times grade
    /// coefficient at the player's current rebirth count, capped at 1 and rounded to three
    /// decimals: material 2 × 0.5 over target 4 × 1.0 gives 0.25.
    /// </summary>
    public float GetPercentageOfSuccess()
    {
        if (rebirthPlayer == null || partnerPlayer == null)
            return 0;

        ConfigRarity rebirthPlayerRarityConfig = PlayerProxy.instance.GetConfigRarityForId(rebirthPlayer.rarity);
        ConfigRarity materialPlayerRarityConfig = PlayerProxy.instance.GetConfigRarityForId(partnerPlayer.rarity);

        float targetGrade = gradeTargetToCoefficient[rebirthPlayer.rebirths];
        float materialGrade = gradeMaterialToCoefficient[partnerPlayer.rebirths];
        float percentage = Mathf.Min(rarityMaterialToCoefficient[materialPlayerRarityConfig.stars] * materialGrade / (rarityTargetToCoefficient[rebirthPlayerRarityConfig.stars] * targetGrade), 1);

        percentage = (float)Math.Round(percentage, 3);
        return percentage;
    }

    public void SetPartnerPlayer(Player player)
    {
        this.partnerPlayer = player;
    }

    public Player GetRebirthPlayer()
    {
        return this.rebirthPlayer;
    }

    public void ExecuteLimitbreak()
    {
        PlayerRebirthInDto inDto = new PlayerRebirthInDto();
        // Both players must be set before this call; CanDoLimitbreak checks that together with the
        // TP balance.
        inDto.targetPlayerInventoryId = this.rebirthPlayer.inventoryId;
        inDto.materialPlayerInventoryId = this.partnerPlayer.inventoryId;

        // before Deck 잠재력 계산
        Deck deck = DeckProxy.instance.GetLocalDeck(MatchProxy.instance.ChosenDeckId);
        // Must be taken before sending, since OnHttpSuccess subtracts this value from the rating
        // it reads afterwards.
        beforeMyDeckRating = DeckProxy.instance.GetDeckPotentialRating(deck);

        httpSendRequest.Send<PlayerRebirthOutDto>(HttpCommand.player_rebirth, inDto, null);
        
    }

    public bool CanDoLimitbreak()
    {
        return IsTPEnough() && partnerPlayer != null && rebirthPlayer != null;
    }

    /// <summary>
    /// Replaces any earlier callback rather than adding to it.
    /// </summary>
    public void AddRebirthCallback(RequestCompleted callback)
    {
        this.completedCallback = callback;
    }

    public bool IsTPEnough()
    {
        return GetRebirthTPCost() <= UserProxy.instance.GetLocalTrainingPoints();
    }

    public RebirthResult GetResult()
    {
        return result;
    }

    /// <summary>
    /// Compares against PlayerProxy's MAX_REBIRTH_LEVEL, not this class's static field.
    /// </summary>
    public HashSet<Player> GetPlayersWithMaxRebirth()
    {
        Player[] localPlayersInDecks = PlayerProxy.instance.GetLocalPlayers();
        HashSet<Player> maxRebirthPlayers = new HashSet<Player>();
        for (int i = 0; i < localPlayersInDecks.Length; i++)
        {
            if (localPlayersInDecks[i].rebirths >= PlayerProxy.instance.MAX_REBIRTH_LEVEL)
                maxRebirthPlayers.Add(localPlayersInDecks[i]);
        }

        return maxRebirthPlayers;
    }

    /// <summary>
    /// Matches by inventoryId against players placed in decks; partnerPlayer must be set before
    /// this is called.
    /// </summary>
    public bool HasDeckPlayer()
    {
        Player[] deckPlayers = PlayerProxy.instance.GetLocalPlayersInDecks();
        for (int i = 0; i < deckPlayers.Length; i++)
        {
            if (partnerPlayer.inventoryId == deckPlayers[i].inventoryId)
                return true;
        }

        return false;
    }
    public void CleanProxy()
    {
        InitData();

        this.rebirthPlayer = null;
        this.partnerPlayer = null;
        this.result = RebirthResult.FAILURE;
    }
    protected override void ResetProxy()
    {
    }

    protected override void DestroyProxy()
    {
    }

    public enum RebirthResult { SUCCESS, MASSIVE_FAILURE, FAILURE }
    public struct RebirthPreviewStats
    {
        public PlayerStats before;
        public PlayerStats after;
    }
}
