/*
 * Shows the team deck after a match, marks players who levelled up or progressed a kadai, plays
 * the reward and team-rating animations, and then moves to a follow-up scene chosen by match type.
 * InitScene reads the end-match result from MatchProxy, groups its kadai data per player, and
 * builds the deck widget from that grouping. FinishedFadeInScene chains the ability-reward
 * animation, the rating-change animation and then the enabling of the footer buttons. The button
 * handlers only set nextSceneName and isFinish, sometimes inside HTTP or dialog callbacks.
 * UpdateScene reports that flag, and FinishScene despawns the widget and changes scene.
 */
using System;
using System.Collections.Generic;
using FOX3api;
using Menu;
using UnityEngine;
using Torravan;
using SceneName = Torravan.SceneManager.SceneName;

public class SceneMatchResultFormation : SceneTop<SceneMatchResultFormation> {
	/// <summary>
	/// End-of-match response kept for the whole scene; handlers cast it to the subtype that matches
	/// the current match type.
	/// </summary>
	private FOX3api.BaseDto endMatchDOutDto;

	private WidgetTeamDeck widgetTeamDeck;

	/// <summary>
	/// Set by the first Next press so later presses are ignored; only InitScene clears it.
	/// </summary>
	private bool isPushNext;

	/// <summary>
	/// Kadai rewards keyed by player inventory id, built by FindPlayerKadais and read by both the
	/// widget setup and the reward animation.
	/// </summary>
	private Dictionary<int, List<MatchResult.PlayerRewardData>> playerRewards;

	private Transform abilityResultEffects;
	private MatchResult.AbilityResultEffectManager abilityResultEffectManager;

	//InitScene: シーン初期化
	protected override void InitScene ()
	{
		this.isPushNext = false;
		this.endMatchDOutDto = SingletonMono<MatchProxy>.instance.EndMatchOutDto;
		// Must run before InitDeckWidget, because ToWidgetDeckRewards looks up playerRewards
		// through ToPlayerIconExtensionData and would hit a null dictionary otherwise.
		this.playerRewards = this.FindPlayerKadais(this.endMatchDOutDto);
		GameObject gameObject = SingletonMono<SceneManager>.instance.GetNowSceneUI();
		this.InitDeckWidget (gameObject);

		this.abilityResultEffects = gameObject.transform.FindChild("AbilityResultEffects");
		this.abilityResultEffectManager = MatchResult.AbilityResultEffectManager.Create(this.abilityResultEffects.gameObject);
	}
	
	private void InitDeckWidget(GameObject parentGameObject)
	{
		WidgetTeamDeck.Options option = new WidgetTeamDeck.Options ();
		option.decks = SingletonMono<DeckProxy>.instance.GetChosenLocalDeck(SingletonMono<MatchProxy>.instance.ChosenDeckId);
		option.playersByInventoryId = SingletonMono<DeckProxy>.instance.GetLocalPlayersByInvId();
		option.isEditable = false;
		option.isLongTappable = true;
		option.middleButtonPressed = OnMiddleButtonPressed;
		option.middleButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey ("MatchResult.Ability");
		option.nextButtonPressed = OnNextButtonPressed;
		option.matchResultPlayerData = ToWidgetDeckRewards ();
		option.backgroundType = PlayerItemEnums.BackgroundTypes.DEFAULT;
		option.clubName = SingletonMono<UserProxy>.instance.GetLocalClubName();

		option.isHideBonusEffects = true;
		option.isShowAcquiredExperience = true;
		option.acquiredExperience = this.GetPlayerAcquiredExperience ();

		widgetTeamDeck = WidgetTeamDeck.Spawn (parentGameObject.transform, option);

		// Footer buttons stay disabled until CheckPlayingTeamRatingChangeAnimation re-enables them
		// after the animations, so the player cannot leave mid-animation.
		widgetTeamDeck.SetFooterButtonsEnabled (false);
	}

	/// <summary>
	/// Gives the player experience from a COM match report, and 0 when the result is another DTO
	/// type or has no report.
	/// </summary>
	private int GetPlayerAcquiredExperience ()
	{
		EndComMatchOutDto matchDto = endMatchDOutDto as EndComMatchOutDto;
		if (matchDto == null || matchDto.matchReport == null) {
			return 0;
		}
		return matchDto.matchReport.playerExp;
	}

	//IsFinishInitScene: 初期化完了判定
	protected override bool IsFinishInitScene () {
		// Scene initialisation is only treated as done once the spawned deck widget has finished
		// loading.
		return widgetTeamDeck.IsWidgetLoaded;
	}

	//RequestCompletedForChallengeStatusByMatch: チャレンジステータス取得完了時
	public void RequestCompletedForChallengeStatusByMatch(HttpCommand command, BaseDto result)
	{
		// Responses for any other command are ignored, so only a challenge_status completion ends
		// the scene.
		if (command != HttpCommand.challenge_status)
		{
			return;
		}
		this.isFinish = true;
		this.nextSceneName = SceneManager.SceneName.ChallengeTrainingSelect;
	}

	private void OnMiddleButtonPressed(object param)
	{
		//アビリティ
		this.nextSceneName = SceneManager.SceneName.MatchResultAbility;
		this.isFinish = true;
	}

	private void OnNextButtonPressed(object param)
	{
		if (this.isPushNext)
		{
			return;
		}
		// Set before any branch runs, so an asynchronous branch such as Divergence cannot be
		// started twice by repeated taps.
		this.isPushNext = true;
		switch (SingletonMono<MatchProxy>.instance.matchType)
		{
		case MatchProxy.MatchTypes.Exhibition: // セリエのチャレンジ
			ChallengeStatusReport report = SingletonMono<ChallengeProxy>.instance.challengeStatusOutDto.report;
			this.isFinish = true;

			// チャレンジクリアチェック
			EndExhibitionDivisionMatchOutDto dto = endMatchDOutDto as EndExhibitionDivisionMatchOutDto;
			bool isChallengeCleared = false;
			// Only the first upgraded kadai decides clearance: with entries [achieved=false,
			// achieved=true] the challenge counts as not cleared.
			var upgradedKadaiList = dto.upgradedKadaiList;
			if (upgradedKadaiList != null && upgradedKadaiList.Count > 0)
			{
				isChallengeCleared = upgradedKadaiList[0].achieved;
			}
			
			// チャレンジ関連の表示に遷移
			if (ChallengeUtil.IsNextLastTurn(report) == true || isChallengeCleared)
			{
				this.nextSceneName = SceneName.ChallengeTrainingFinish;
			}
			else
			{
				this.nextSceneName = SceneName.ChallengeTrainingSelect;
			}
			break;

		case MatchProxy.MatchTypes.Friendly: // 友達または神殿対戦
			nextSceneName = SceneName.Friend;
			isFinish = true;
			break;
		case MatchProxy.MatchTypes.Special: // イベントの対戦
			nextSceneName = SceneName.EventStageSelect;
			isFinish = true;
			break;
		case MatchProxy.MatchTypes.Pvp: // ランクマッチ
			// ランクマッチ用の対戦相手が残っていたらそちらのシーンへ
			List<LightUser> rankMatchOpponents = SingletonMono<PvpLeagueProxy>.instance.GetCurrentSelectionList ();
			if (rankMatchOpponents != null && rankMatchOpponents.Count > 0) {
				nextSceneName = SceneName.LeagueRankMatchSelect;
			} else {
				nextSceneName = SceneName.LeagueRankMatchTop;
			}
			isFinish = true;
			break;
		//  アドベンチャー
		case MatchProxy.MatchTypes.Adventure:
			// アドベンチャーのリーグ最終戦だった場合
			if (SingletonMono<AdventureProxy>.instance.IsClearAllLeagueForPrevMatch () ||
				SingletonMono<AdventureProxy>.instance.IsClearLeagueForPrevMatch ()) {
				nextSceneName = SceneName.AdventureLeagueSelect;
				isFinish = true;
			} else {
				nextSceneName = SceneName.AdventureTeamSelect;
				isFinish = true;
			}
			break;

		case MatchProxy.MatchTypes.Divergence: // 分岐イベント
			EndDivergenceMatchOuput endDivergenceMatchOut = endMatchDOutDto as EndDivergenceMatchOuput;

			// P_callにwebViewが含まれたら表示
			bool showWebView = false;
			if (!string.IsNullOrEmpty (endDivergenceMatchOut.webview)) {
				showWebView = true;
			}

			// 分岐の現在ステータスを取得してからシーン遷移
			SingletonMono<MenuCollisionMask>.instance.On ();
			SingletonMono<DivergenceProxy>.instance.RequestGetDivergenceStatus(
				delegate (HttpCommand _commond1, object _baseDto1) {

				// 対戦相手のローカルキャッシュを作り直す
				SingletonMono<MatchProxy>.instance.DownloadNextMatchPlayers ();
				SingletonMono<MenuCollisionMask>.instance.Off();

				// 分岐イベント終了
				if (endDivergenceMatchOut.eventEnded) {
					// 結果表示へ
					nextSceneName = SceneName.DivergenceResult;
					isFinish = true;
				}
				// 分岐イベント継続
				else {
					// WebView が設定されていたら表示
					if (showWebView) {
						// WebView を表示して OK でロードマップへ
						InfoWebViewDialog.InitParam webViewParam =
							InfoWebViewDialog.InitParam.Create (
								size: InfoWebViewDialog.InitParam.defaultSize,
								title: SingletonMono<LocalizationProxy>.instance.GetKey ("Divergence.Webview.TitleOnFormation"), 
								buttonCenter: SingletonMono<LocalizationProxy>.instance.GetKey ("Common.Close"), 
								callback: delegate(object _webViewparam) {
								// The transition happens in the dialog's close callback, so the
								// scene only finishes after the web view has closed.
								DialogBase.currentDialog.Close(delegate(object _webViewparam2) {
									// ロードマップへ
									nextSceneName = SceneName.DivergenceRoadMap;
									isFinish = true;
								});
							}, 
							_url: endDivergenceMatchOut.webview);

						InfoWebViewDialog.Create(SingletonMono<SceneManager>.instance.GetNowSceneGameObject(), webViewParam);
					}
					// WebView が未設定ならロードマップへ
					else {
						nextSceneName = SceneName.DivergenceRoadMap;
						isFinish = true;
					}
				}				
			}, 
			// 失敗時のハンドリングは特に設けない。イベントリストに戻す
			delegate(HttpResponseError _param1) {
				SingletonMono<MenuCollisionMask>.instance.Off();
				nextSceneName = SceneName.EventList;
				isFinish = true;
			});
			break;
		default:
			switch (SingletonMono<MatchProxy>.instance.matchType)
			{
			case MatchProxy.MatchTypes.QuestLeague: // 2016/08 以前のリーグ戦対戦
				nextSceneName = SceneName.MatchLeagueTop;
				break;
			case MatchProxy.MatchTypes.Exhibition:
				nextSceneName = SceneName.MatchChallengeTop;
				break;
			default:
				// An unrecognised match type is rewritten to QuestLeague, so later code sees a
				// league match.
				SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.QuestLeague;
				nextSceneName = SceneName.MatchLeagueTop;
				break;
			}
			this.isFinish = true;
			break;
		}
	}

	//FinishedFadeInScene: フェードイン完了時
	protected override void FinishedFadeInScene () {
		// The flag lives on the MatchProxy singleton, so the reward animation plays at most once
		// even if this scene is re-entered, for example after returning from the ability scene.
		if (SingletonMono<MatchProxy>.instance.isVisibledKadaiStatusAnimation == false
			&& 0 < playerRewards.Count) {
			SingletonMono<MatchProxy>.instance.isVisibledKadaiStatusAnimation = true;

			// Flattens the per-player lists into one sequence in dictionary enumeration order, so
			// the effect manager plays every reward in one run.
			List<MatchResult.PlayerRewardData> totalRewards = new List<MatchResult.PlayerRewardData>();
			foreach (var item in this.playerRewards)
			{
				List<MatchResult.PlayerRewardData> rewards = item.Value;
				for (int i=0, max=rewards.Count; i<max; ++i)
				{
					totalRewards.Add(rewards[i]);
				}
			}
			
			// The rating check is deferred to the completion callback so that the two animations
			// play one after the other and do not overlap.
			abilityResultEffectManager.PlayAnimation(totalRewards, () => {
				this.CheckPlayingTeamRatingChangeAnimation();
			});
		}
		else
		{
			this.CheckPlayingTeamRatingChangeAnimation();
		}

		// Started straight away, alongside whichever animation chain began above.
		this.widgetTeamDeck.PlayPlayerIconExtensionAnimation ();
	}

	private void CheckPlayingTeamRatingChangeAnimation()
	{
		// Compares the potential rating of the deck in StartMatchCopy at index 1 with the
		// currently chosen deck; an equal rating skips the animation.
		Deck prevDeck = SingletonMono<MatchProxy>.instance.StartMatchCopy[1];
		Deck currentDeck = SingletonMono<MatchProxy>.instance.GetChosenDeck ();
		int prevRating = SingletonMono<DeckProxy>.instance.GetDeckPotentialRating (prevDeck);
		int currentRating = SingletonMono<DeckProxy>.instance.GetDeckPotentialRating (currentDeck);

        // Captured before branching so the tutorial step can point at the Next button after either
        // path.
        var nextButton = widgetTeamDeck.widgetCommonFooter.GetNextButtonWidget();

		// As with the kadai animation, a flag on the MatchProxy singleton limits this animation to
		// one playback.
		if (SingletonMono<MatchProxy>.instance.isVisibledTeamRateChangeAnimation == false && prevRating != currentRating) {
            SingletonMono<MatchProxy>.instance.isVisibledTeamRateChangeAnimation = true;

			widgetTeamDeck.PlayTeamRatingChangeAnimation (
				prevRating,
				currentRating,
				() => {
					widgetTeamDeck.SetFooterButtonsEnabled (true);
                    SingletonMono<TutorialHelper>.instance.ProgressMatchLeagueTutorialIfInTutorialMode(nextButton);
                }
			);
		} else {
			widgetTeamDeck.SetFooterButtonsEnabled (true);
            SingletonMono<TutorialHelper>.instance.ProgressMatchLeagueTutorialIfInTutorialMode(nextButton);
        }
    }

	protected override bool UpdateScene () {
		// Stays false until a button handler or request callback sets isFinish.
		return isFinish;
	}

	protected override void FinishScene () {
		// MatchSummaryProxy is checked for null because the singleton may not exist in this
		// context.
		if (SingletonMono<MatchSummaryProxy>.instance != null)
		{
			SingletonMono<MatchSummaryProxy>.instance.EndSubstitutions ();
		}

		SpawnPoolUtility.SafeDespawn<WidgetTeamDeck> (widgetTeamDeck);
		SingletonMono<SceneManager>.instance.ChangeScene (nextSceneName);
	}

	/// <summary>
	/// Groups kadai results by player inventory id. QuestLeague and Adventure dropped kadais become
	/// New. In Exhibition matches, achieved upgrades become Master and the rest Learning. Other
	/// match types yield an empty dictionary. Example: upgrades (p5,k1,achieved), (p5,k2,not),
	/// (p7,k3,not) give {5:[Master k1, Learning k2], 7:[Learning k3]}.
	/// </summary>
	private Dictionary<int, List<MatchResult.PlayerRewardData>> FindPlayerKadais(BaseDto endMatchDOutDto)
	{
		Dictionary<int, List<MatchResult.PlayerRewardData>> result = new Dictionary<int, List<MatchResult.PlayerRewardData>>();

		switch (SingletonMono<MatchProxy>.instance.matchType)
		{
		// 2016/08 以前のリーグ戦対戦
		case MatchProxy.MatchTypes.QuestLeague:
			EndOfficialDivisionMatchOutDto endOfficialDivisionMatch = endMatchDOutDto as EndOfficialDivisionMatchOutDto;
			List<DroppedKadai> droppedKadais = endOfficialDivisionMatch.droppedKadaiList;
			if (droppedKadais != null)
			{
				foreach (DroppedKadai droppedKadai in droppedKadais)
				{
					KadaiProgressType kadaiProgress = KadaiProgressType.New;
					int playerInvId = droppedKadai.playerInvId;
					// Creates the player's list on first sight, so several kadais for one player
					// accumulate in arrival order.
					if (result.ContainsKey(playerInvId) == false)
					{
						result.Add (playerInvId, new List<MatchResult.PlayerRewardData>());
					}
					
					MatchResult.PlayerRewardData playerRewardData = this.ToPlayerRewardData(playerInvId, droppedKadai.kadaiId, kadaiProgress);
					result[playerInvId].Add(playerRewardData);
				}
			}
			break;

		case MatchProxy.MatchTypes.Adventure:
			EndAdventureMatchOutDto adventureMacthOutDto = endMatchDOutDto as EndAdventureMatchOutDto;
			List<DroppedKadai> droppedKadaisForAdventure = adventureMacthOutDto.droppedKadaiList;
			if (droppedKadaisForAdventure != null)
			{
				foreach (DroppedKadai droppedKadaisFo in droppedKadaisForAdventure)
				{
					KadaiProgressType kadaiProgress = KadaiProgressType.New;
					int playerInvId = droppedKadaisFo.playerInvId;
					if (result.ContainsKey(playerInvId) == false)
					{
						result.Add (playerInvId, new List<MatchResult.PlayerRewardData>());
					}
					
					MatchResult.PlayerRewardData playerRewardData = this.ToPlayerRewardData(playerInvId, droppedKadaisFo.kadaiId, kadaiProgress);
					result[playerInvId].Add(playerRewardData);
				}
			}
			break;

		// セリエのチャレンジ
		case MatchProxy.MatchTypes.Exhibition:
			EndExhibitionDivisionMatchOutDto endExhibitionDivisionMatchOutDto = endMatchDOutDto as EndExhibitionDivisionMatchOutDto;
			List<FOX3api.UpgradedKadai> upgradedKadais = endExhibitionDivisionMatchOutDto.upgradedKadaiList;
			if (upgradedKadais != null)
			{
				foreach (FOX3api.UpgradedKadai upgradedKadai in upgradedKadais)
				{
					KadaiProgressType kadaiProgress = upgradedKadai.achieved ? KadaiProgressType.Master : KadaiProgressType.Learning;
					int playerInvId = upgradedKadai.playerInvId;
					if (result.ContainsKey(playerInvId) == false)
					{
						result.Add (playerInvId, new List<MatchResult.PlayerRewardData>());
					}
					
					MatchResult.PlayerRewardData playerRewardData = this.ToPlayerRewardData(playerInvId, upgradedKadai.kadaiId, kadaiProgress);
					result[playerInvId].Add(playerRewardData);
				}
			}
			break;
		}

		return result;
	}

	/// <summary>
	/// Builds icon-extension data for players in the chosen deck, keyed by inventory id. Players
	/// with neither a level-up nor kadai progress are left out, so the widget only decorates
	/// players who changed.
	/// </summary>
	private Dictionary<int, PlayerIconExtensionData> ToWidgetDeckRewards ()
	{
		Dictionary<int, PlayerIconExtensionData> result = new Dictionary<int, PlayerIconExtensionData>();
		// The player list from before the match is compared with the current user's list to detect
		// level-ups.
		FOX3api.FoxUser prevUser = SingletonMono<MatchProxy>.instance.PreviousFoxUser;
		FOX3api.FoxUser currentUser = SingletonMono<GameWork>.instance.FoxUser;
		Deck chosenDeck = SingletonMono<MatchProxy>.instance.GetChosenDeck ();
		Dictionary<FOX3api.Player,int> players = SingletonMono<DeckProxy>.instance.AllLocalPlayersInDeckAndPosition (chosenDeck);
		foreach (KeyValuePair<FOX3api.Player,int> pair in players)
		{
			FOX3api.Player player = pair.Key;
			int playerInvId = player.inventoryId;
			PlayerIconExtensionData data = this.ToPlayerIconExtensionData (prevUser, currentUser, playerInvId);
			if (data.IsLevelUp == false && data.KadaiProgressType == KadaiProgressType.None)
			{
				continue;
			}
			result.Add(playerInvId, data);
		}

		return result;
	}

	/// <summary>
	/// Packs one kadai outcome for one player into the record that the effect manager and the icon
	/// lookup consume.
	/// </summary>
	private MatchResult.PlayerRewardData ToPlayerRewardData(int playerInvId, int kadaiId, KadaiProgressType kadaiProgress)
	{
		MatchResult.PlayerRewardData result = new MatchResult.PlayerRewardData();
		result.PlayerInvId = playerInvId;
		result.KadaiId = kadaiId;
		result.KadaiProgressType = kadaiProgress;
		return result;
	}

	private PlayerIconExtensionData ToPlayerIconExtensionData(FOX3api.FoxUser beforeUser, FOX3api.FoxUser currentUser, int playerInvId)
	{
		// A struct local is used without construction here, so both of its fields must be assigned
		// on every path before it is returned.
		PlayerIconExtensionData target;
		target.IsLevelUp = SingletonMono<PlayerProxy>.instance.IsLevelUp(beforeUser.players, currentUser.players, playerInvId);
		if (this.playerRewards.ContainsKey (playerInvId) == false)
		{
			target.KadaiProgressType = KadaiProgressType.None;
		}
		else
		{
			// Only the first reward's progress type is shown: for player 5 in the example above,
			// the icon shows Master.
			target.KadaiProgressType = this.playerRewards[playerInvId][0].KadaiProgressType;
		}
		return target;
	}
}
