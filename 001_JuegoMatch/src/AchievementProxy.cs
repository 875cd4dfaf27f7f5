/*
 * Builds the player's achievement list for display and sends claim requests to the server.
 * GetLocalAchievements pairs each achievement event from EventProxy with the user's stored
 * progress from GameWork, or a zeroed record when none exists. GetAchievementStage turns that
 * progress into the stage to show, which also fills in the reward item and the cleared flag. The
 * list is then sorted by limit type, by claimability and by event priority. Start must run before
 * ClaimAchievement, because it creates the request sender the claim uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;
using FOX3api;

public class AchievementProxy : BaseProxy<AchievementProxy> {

	/// <summary>
	/// Sort rank per limit type; a lower number sorts earlier, so permanent achievements come first
	/// and short-term ones last.
	/// </summary>
	private Dictionary<ConfigLimitType, int> limitTypePriority;

  public AchievementProxy() {
    limitTypePriority = new Dictionary<ConfigLimitType, int>()
    {
        { ConfigLimitType.PERMANENT, 0 },
        { ConfigLimitType.DAILY, 1 }, { ConfigLimitType.WEEKLY, 2 }, { ConfigLimitType.MONTHLY, 3 },
        { ConfigLimitType.SHORT_TERM, 4 }
    };
  }

  //---------------------------------------------------------------------------
  void Start() {
    HttpSendRequest.Options options = new HttpSendRequest.Options(0);
    httpSendRequest = HttpSendRequest.Create(
        getHttpGameObject(),
        OnHttpSuccessClearCallback,
        DefaultOnHttpFailed,
        options);
  }

  protected override void DestroyProxy() {
  }

  protected override void ResetProxy() {
  }

  // Local
  public List<UserAchievement> GetLocalAchievements() {
    List<UserAchievement> achievementList = new List<UserAchievement>();
    
    // With no achievement data yet the caller gets an empty list rather than null.
    if (SingletonMono<GameWork>.instance.FoxUser.achievements == null ||
        SingletonMono<GameWork>.instance.FoxUser.achievements.achievementMap == null)
    {
      return achievementList;
    }

    List<ClientAchievementEvent> cAchList = SingletonMono<EventProxy>.instance.GetAchievementEvents();
    foreach (ClientAchievementEvent cAch in cAchList) {
      int eventId = cAch.id;
      
      Achievement achievement = null;
      if (SingletonMono<GameWork>.instance.FoxUser.achievements.achievementMap.ContainsKey(eventId))
      {
        achievement = SingletonMono<GameWork>.instance.FoxUser.achievements.achievementMap[eventId];
      }
      else
      {
        // An event the user has no record for is shown as untouched, with count 0 and no stage
        // claimed.
        achievement = new Achievement();
        achievement.count = 0;
        achievement.lastClaimedStage = 0; // First stage starts with:   1, 2, 3, ...
      }

      // Derived Data
      AchievementStage achievementStage = GetAchievementStage(cAch.stages, achievement.count, achievement.lastClaimedStage);

      // UserAchievement Data Structure
      UserAchievement userAchievement = new UserAchievement();
      userAchievement.clientAchievementEvent = cAch;
      userAchievement.achievement = achievement;
      userAchievement.achievementStage = achievementStage;
      userAchievement.rewardItem = SingletonMono<ItemProxy>.instance.GetConfigItemById(userAchievement.achievementStage.rewardId);
      // Cleared means every stage is claimed, e.g. lastClaimedStage 3 of 3 stages; an event with
      // no stages has numStages 0, so it counts as cleared while lastClaimedStage is 0.
      userAchievement.isCleared = userAchievement.achievement.lastClaimedStage == achievementStage.numStages;

      achievementList.Add(userAchievement);
    }

    // Custom sort
    achievementList.Sort((x, y) => {
      // Every event's limitType must be a key of limitTypePriority, or the lookup throws during
      // the sort.
      int limitPriority = limitTypePriority[x.clientAchievementEvent.limitType] - limitTypePriority[y.clientAchievementEvent.limitType];
      if (limitPriority != 0) {
        return limitPriority;
      }

      // Claimable items first
      bool isXClaimable = x.achievementStage.isClaimable;
      bool isYClaimable = y.achievementStage.isClaimable;
      if (isXClaimable != isYClaimable) {
        return isXClaimable ? -1 : 1;
      }

      // Ties fall back to the event's meta priority in ascending order.
      return x.clientAchievementEvent.eventMeta.priority - y.clientAchievementEvent.eventMeta.priority;
    });

    return achievementList;
  }

  private AchievementStage GetAchievementStage(Dictionary<int, ClientAchievementStage> stages, int userAchievementCount, int lastClaimedStage) {
    // Derived data - Achievement Stage
    AchievementStage achievementStage = new AchievementStage();

    // Keys are stage levels starting at 1; the first entry that is either the next unclaimed level
    // or the final level supplies the result, and an empty dictionary yields a default stage.
    foreach (KeyValuePair<int, ClientAchievementStage> entry in stages) {
      int level = entry.Key;
      ClientAchievementStage stage = entry.Value;

      int req = stage.req;
      // A stage with req 0 or less is never claimable; e.g. req 10 with count 12 is claimable.
      bool isClaimable = req > 0 && userAchievementCount >= req;
      bool isLastStage = level == stages.Count;

      // Not cleared yet
      if (level == (lastClaimedStage + 1) || isLastStage) {
        ClientAchievementStage curStage = stages[level];
        achievementStage.numStages = stages.Count;
        // Level reports stages already claimed, not the level of the chosen stage; e.g.
        // lastClaimedStage 1 of 3 selects stage 2 but stores level 1.
        achievementStage.level = lastClaimedStage;
        achievementStage.description = curStage.description;
        achievementStage.countNextRequirement = curStage.req;
        achievementStage.rewardId = curStage.rewardId;
        // Once all stages are claimed the final stage is still shown, but it is never claimable.
        achievementStage.isClaimable = isClaimable && lastClaimedStage != stages.Count;
        achievementStage.isLastStage = isLastStage;
        break;
      }
    }

    return achievementStage;
  }

  public int GetLocalAchievementSize() {
    // Reads the server-reported unclaimed count instead of counting claimable entries in the local
    // list.
    return SingletonMono<GameWork>.instance.FoxUser.status.unclaimedAchCount;
  }

  //---------------------------------------------------------------------------
  public void ClaimAchievement(UserAchievement userAchievement) {
    // Request
    IdInDto request = new IdInDto();
    request.id = userAchievement.clientAchievementEvent.id;

    // No per-call callback is given, so the response goes to the success and failure handlers
    // registered in Start.
    httpSendRequest.Send<LeagueEmblemsOutDto>(HttpCommand.claim_achievement, request, null);
  }

  public struct UserAchievement {
    public ClientAchievementEvent clientAchievementEvent;
    public Achievement achievement;
    public AchievementStage achievementStage;
    public IConfigItem rewardItem;
    /// <summary>
    /// True when lastClaimedStage equals the event's stage count.
    /// </summary>
    public bool isCleared; // claimed last stage level
  }

  public struct AchievementStage {
    public int level;
    public string description;
    public int countNextRequirement;
    public int rewardId;
    public bool isClaimable;
    public bool isLastStage;
    public int numStages;
  }
}
