/*
 * Drives the league top screen: Setup reads the current quest status, the previous status snapshot
 * and the end-of-match result from MatchProxy, fills the team, opponent, record and head coach
 * panels, and builds the win-point progress bar. When both a previous snapshot and an end result
 * exist, Update animates the bar from the old points to the old points plus the points just
 * earned, then either plays the grade/league result animation with a navigator or goes straight to
 * the follow-up chain. MatchResultStatusEffectToNext and the dialog callbacks then pick, in a
 * fixed order, tutorial navigation, reward list, unlocked head coach dialog, new kadai dialog or
 * head coach expiry, moving the Mode state machine that Update polls. The menu header depth is
 * saved in keepDepth before each overlay and restored when it closes. sceneTop is looked up only
 * while mode is Init, which ends when Setup runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FOX3api;
using Torravan;
using Menu;

/**
 * @brief リーグ戦トップ
 */
namespace GameHome
{
/// <summary>
/// A MonoBehaviour whose Update runs a Mode state machine; most transitions happen in dialog and
/// animation callbacks rather than in Update itself.
/// </summary>
public class MatchLeague : MonoBehaviour 
{
	//私の携わりゲーム専用（勝ちポイント表示のバー）---------------
	[SerializeField] GameObject progressBar;

	/// <summary>
	/// Receives the league division name each time MakeLeagueIcon runs.
	/// </summary>
	[SerializeField] UILabel uiLabelGrade; 

	/// <summary>
	/// Container for the league icon; its UIWidget depth, width and height size each newly created
	/// WidgetLeagueDivisionIcon.
	/// </summary>
	[SerializeField] GameObject nowGradeIconObj;
	
	/// <summary>
	/// Wired to OnClickGo in UpdatePanelText; its LabelItemNum child, if present, shows the stamina
	/// cost of the current official match.
	/// </summary>
	[SerializeField] public GameObject goBtn;
	
	/// <summary>
	/// Activated and wired only when HomeProxy reports a season info URL.
	/// </summary>
	[SerializeField] GameObject infoButton;

	/// <summary>
	/// Header depth while the result animation overlay is shown; the earlier depth is kept in
	/// keepDepth and restored when the overlay is destroyed.
	/// </summary>
	private const int MatchResultStatusEffectHeaderDepth = 9;
	/// <summary>
	/// Header depth while the reward list is shown, restored from keepDepth in
	/// OnRewardDialogPressed.
	/// </summary>
	private const int RewardListHeaderDepth = 9;

	private const float ICON_MOVE_SEC = 1.0f;
	/// <summary>
	/// progressRate grows by deltaTime times 0.5 each frame, so the bar animation reaches 1.0 after
	/// about two seconds.
	/// </summary>
	private const float PROGRESSBAR_SPEED = 0.5f;
	private const float NAVI_DISP_SEC = 3.0f;
	
	/// <summary>
	/// Result animation instance created in ForceMatchResultStatusEffect and destroyed in Navi mode
	/// after the tap.
	/// </summary>
	MatchResultStatus matchResultStatus = null;
	/// <summary>
	/// Reward overlay set by StartRewardAnimation and destroyed on its button press.
	/// </summary>
	RewardList rewardList = null;
	/// <summary>
	/// True only when no kadai remain, the dialog has not been shown yet, and more than one head
	/// coach is available; OnClickGo then shows the change dialog instead of submitting.
	/// </summary>
	bool showNoKadaiHeadCoachChangeDialog = false;
	
	/// <summary>
	/// Makes UpdatePanelText do its work only once per component instance.
	/// </summary>
	private bool bUpdatePanelText = false;
	
	/// <summary>
	/// True when GetNextDivisionId returns -1 for the displayed division, so the bar shows no next
	/// grade.
	/// </summary>
	private bool isLastDivision = false;
	
	/// <summary>
	/// Remaining-contract label found in UpdatePanelText and refreshed every frame while mode is
	/// Normal.
	/// </summary>
	private UILabel uiKadaiHeadCoachExpirationRemainLabel = null;

	/// <summary>
	/// Fetched from the current scene object only in Init mode; callbacks that use it assume it was
	/// found.
	/// </summary>
	SceneMatchLeagueTop sceneTop;
	
	/// <summary>
	/// Current scene UI root, used as the parent of the result animation prefab.
	/// </summary>
	GameObject ui;

	/// <summary>
	/// Created lazily on the first bar update and updated in place afterwards.
	/// </summary>
	WidgetMatchProgressBar widgetMatchProgressBar = null;
	/// <summary>
	/// Navigator opened by startNavi and destroyed once the tap is seen in Navi mode.
	/// </summary>
	MenuNavi menuNavi = null;

	/// <summary>
	/// Top-level state polled by Update; stays Init until UpdatePanelText switches it to
	/// ProgressBarEffect.
	/// </summary>
	Mode mode = Mode.Init;
	/// <summary>
	/// Chosen in UpdatePanelText from the before/after division and league; None and Normal skip
	/// the result animation, the other values play it.
	/// </summary>
	ClubGradeEffectMode clubGradeEffectMode = ClubGradeEffectMode.None;
	/// <summary>
	/// Sub-state of the bar animation while mode is ProgressBarEffect.
	/// </summary>
	ProgressMode progressMode = ProgressMode.None;

	/// <summary>
	/// Animation fraction from 0 to 1; the drawn value is progressStartPoint + progressDeltaPoint *
	/// progressRate, e.g. 10 + 3 * 0.5 = 11.5.
	/// </summary>
	float progressRate = 0.0f;
	float progressNowPoint = 0.0f;
	float progressStartPoint = 0.0f;
	float progressEndPoint = 0.0f;
	/// <summary>
	/// Points earned in the previous match as returned by GetPrevMatchWinPoint.
	/// </summary>
	int progressDeltaPoint = 0;
	/// <summary>
	/// Promotion threshold passed to the bar.
	/// </summary>
	int progressUpPoint = 0;
	/// <summary>
	/// Demotion threshold passed to the bar.
	/// </summary>
	int progressDownPoint = 0;
	/// <summary>
	/// Division before the match; -1 when there is no previous snapshot.
	/// </summary>
	int progressPrevDivision = 0;
	int progressNowDivision = 0;
	/// <summary>
	/// League division ids before and after the match, compared through their HomeProxy index to
	/// detect a league change.
	/// </summary>
	int progressPrevLeague = 0;
	int progressNowLeague = 0;

	Transform nextGradeTrans = null;

	/// <summary>
	/// Current status copied from MatchProxy; must be non-null because its stats are read directly.
	/// </summary>
	GetQuestStatusOutDto nowDto = null;
	DivisionStats nowStats = null;
	/// <summary>
	/// Status before the match, present only right after a match; MatchResultStatusEffectToNext
	/// clears the MatchProxy copy.
	/// </summary>
	GetQuestStatusOutDto prevDto = null;
	DivisionStats prevStats = null;
	/// <summary>
	/// End-of-match result held locally, so it stays readable after MatchProxy.EndMatchOutDto is
	/// cleared.
	/// </summary>
	EndOfficialDivisionMatchOutDto endDto = null;

	/// <summary>
	/// Static flag polled in TutorialNavi mode; Update moves on to rewards or unlock only once it
	/// is true.
	/// </summary>
	public static bool endNavi = false;

	/// <summary>
	/// Public entry point that fills the screen; repeat calls do nothing because of
	/// bUpdatePanelText.
	/// </summary>
	public void Setup()
	{
		UpdatePanelText();
	}
	
	/// <summary>
	/// 表示テキストの更新
	/// </summary>
	private void UpdatePanelText()
	{
		 
		if(bUpdatePanelText == true) return;
		// The collision mask is enabled only for league matches and is turned off again in
		// MatchResultStatusEffectToNext.
		if(MatchProxy.instance.matchType == MatchProxy.MatchTypes.QuestLeague) //リーグ戦の場合のみ
		{
			MenuCollisionMask.instance.On();
		}
		ui = SceneManager.instance.GetNowSceneUI();

		
		// 今月の成績
		nowDto = MatchProxy.instance.getQuestStatusOutDto;
		nowStats = nowDto.stats;
		
		prevDto = MatchProxy.instance.PrevGetQuestStatusOutDto;
		prevStats = null;
		
		// The as cast yields null for any other result type, which sends control to the
		// no-animation branch.
		endDto = MatchProxy.instance.EndMatchOutDto as EndOfficialDivisionMatchOutDto;
		
		bool bMatch = false;
		
		progressNowDivision = nowDto.currentDivisionId;
		progressNowLeague = nowDto.currentLeagueDivisionId;
		progressPrevDivision = -1;
		
		int showDivision = -1;
		int showLeague = -1;
		int nextDivisionId = -1;
		// Without both a previous snapshot and an end result there is nothing to animate, so the
		// current division is shown; otherwise the pre-match division is shown and then animated
		// toward the new state.
		if(prevDto == null || endDto == null)
		{
			nextDivisionId = HomeProxy.instance.GetNextDivisionId(progressNowDivision);
			showDivision = progressNowDivision;
			showLeague = progressNowLeague;
			bMatch = false;
		}
		else
		{
			prevStats = prevDto.stats;
			progressPrevDivision = prevDto.currentDivisionId;
			progressPrevLeague = prevDto.currentLeagueDivisionId;
			nextDivisionId = HomeProxy.instance.GetNextDivisionId(progressPrevDivision);
			showDivision = progressPrevDivision;
			showLeague = progressPrevLeague;
			bMatch = true;
		}

		// A next division id of -1 marks the last division.
		if(nextDivisionId == -1) isLastDivision = true;
		else isLastDivision = false;

		// While animating this shows the pre-match league; RenewNowProgress switches it to the
		// current one afterwards.
		MakeLeagueIcon(showLeague);

		// Resets the open guard so a grade icon tap can show the unlock dialog again after
		// re-entering.
		bGradeUnlockKadaiManagerDialog = false; //入りなおしたので、ダイアログ表示飛んだ者フラグを一旦解除

		if(bMatch == false)
		{
			// No animation: the End state makes the first Update call
			// MatchResultStatusEffectToNext, since the effect mode is None.
			progressMode = ProgressMode.End;
			
			UpdateWinPointProgressBar(
					MatchProxy.instance.GetMaximumPointsWinInDivision(nowDto),
					nowStats.minPointsToPromote,
					nowStats.maxPointsToDemote,
					nowStats.currentPoints,
					isLastDivision, showDivision, nextDivisionId, nowDto.stats.remainingMatches);

			clubGradeEffectMode = ClubGradeEffectMode.None;
			MatchProxy.instance.GradeResult = MatchProxy.GradeResultMode.None;
		}
		else
		{
			// Example: previous points 12 and a win worth 3 give a start of 12 and an end of 15.
			progressNowPoint = prevStats.currentPoints;
			progressStartPoint = progressNowPoint;
			progressUpPoint = prevStats.minPointsToPromote;
			progressDownPoint = prevStats.maxPointsToDemote;
			
			progressDeltaPoint = GetPrevMatchWinPoint();
			progressEndPoint = prevStats.currentPoints + progressDeltaPoint;
			// A zero or negative gain skips the animation and goes straight to the effect phase.
			if(progressDeltaPoint <= 0) progressMode = ProgressMode.End;
			else progressMode = ProgressMode.Playing;

			int indexPrevLeague = HomeProxy.instance.GetIndexFromLeagueId(progressPrevLeague);
			int indexNowLeague = HomeProxy.instance.GetIndexFromLeagueId(progressNowLeague);

			// Same league, so the division ids are compared and a higher id is treated as a higher
			// grade.
			if(indexPrevLeague == indexNowLeague) //リーグ内の節移動
			{
				//グレード比較
				if(progressPrevDivision == progressNowDivision)
				{
					// IsLastPrevMatch reads MatchProxy's previous snapshot; one or fewer remaining
					// matches there means the last match was just played.
					if(IsLastPrevMatch() == true) //最終戦
					{
						//残留エフェクト
						clubGradeEffectMode = ClubGradeEffectMode.StayGrade;
						MatchProxy.instance.GradeResult = MatchProxy.GradeResultMode.Stay;
					}
					else //通常進行
					{
						clubGradeEffectMode = ClubGradeEffectMode.Normal;
						MatchProxy.instance.GradeResult = MatchProxy.GradeResultMode.Normal;
					}
				}
				else if(progressPrevDivision < progressNowDivision)
				{
					//昇格エフェクト
					clubGradeEffectMode = ClubGradeEffectMode.UpGrade;
					MatchProxy.instance.GradeResult = MatchProxy.GradeResultMode.Up;
				}
				else if(progressPrevDivision > progressNowDivision)
				{
					//堕落エフェクト
					clubGradeEffectMode = ClubGradeEffectMode.DownGrade;
					MatchProxy.instance.GradeResult = MatchProxy.GradeResultMode.Down;
				}
			}
			else //昇格？降格？
			{
				if(indexPrevLeague < indexNowLeague) //リーグが上がった
				{
					clubGradeEffectMode = ClubGradeEffectMode.UpLeagueDivision;
					MatchProxy.instance.GradeResult = MatchProxy.GradeResultMode.UpLeague;
				}
				else if(indexPrevLeague > indexNowLeague) //リーグが下がった
				{
					clubGradeEffectMode = ClubGradeEffectMode.DownLeagueDivision;
					MatchProxy.instance.GradeResult = MatchProxy.GradeResultMode.DownLeague;
				}
			}

			// Restart the interpolation so Update animates from progressStartPoint.
			progressRate = 0.0f;
			
			// Draw the bar at the pre-match points before the animation begins.
			UpdateWinPointProgressBar(
				MatchProxy.instance.GetMaximumPointsWinInDivision(prevDto),
				progressUpPoint,
				progressDownPoint,
				progressNowPoint,
				isLastDivision, showDivision, nextDivisionId, prevDto.stats.remainingMatches);
		}
		
		//成績更新
		UpdateInformations(nowStats);
		
		//ヘッドコーチ更新
		Transform headCoachTr = gameObject.transform.FindChild("HeadCoach");
		
		// The child lookups here are dereferenced directly, so the prefab hierarchy must contain
		// these names.
		Transform tmptf = gameObject.transform.FindChild("InfoHeadCoach");
		Transform infoHeadCoachTr = tmptf;
		tmptf = tmptf.FindChild("ButtonKadaiHeadCoach");
		
		SimpleSpriteButton ssb = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(tmptf.gameObject, OnClickKadaiHeadCoach, null);
		
		// The head coach button stays visible but is disabled while the tutorial locks managers.
		if(TutorialProxy.IsManagerLocked())
		{
			ssb.SetEnable(false, true, true);
		}
		else
		{
			ssb.SetEnable(true, true, true);
		}
			
		tmptf = infoHeadCoachTr.FindChild("RemainTime/Label");
		uiKadaiHeadCoachExpirationRemainLabel = tmptf.GetComponent<UILabel>();
		UpdateHeadCoachExpiration();

		UILabel KahReamingLabel = headCoachTr.FindChild("OwnTeam/CoachCount/RemainingCount").GetComponent<UILabel>();
		UILabel KahReamingOffLabel = headCoachTr.FindChild("OwnTeam/CoachCount/RemainingCountNone").GetComponent<UILabel>();
		
		showNoKadaiHeadCoachChangeDialog = false;
		// With no kadai left a switch dialog is armed, but only once per MatchProxy flag and only
		// when more than one manager is available.
		int remainKadaiNum = KadaiProxy.instance.GetRemainKadaiNumFromCurrentKadaiManager();
		if(0 == remainKadaiNum)
		{
			//残課題数0になったら選択可能なコーチがいるはずなので、ここでダイアログ呼ばなきゃならない・・・
			if(!MatchProxy.instance.ShowedNoKadaiHeadCoachChangeDialog) //ダイアログ表示楯
			{
				List<FOX3api.ConfigKadaiManager> availableKadaiManagers = KadaiProxy.instance.GetAvailableKadaiManagers(true);
				if(availableKadaiManagers != null && availableKadaiManagers.Count > 1)
				{
					showNoKadaiHeadCoachChangeDialog = true;
				}
			}
			
			// Show the empty-state label in place of the count.
			KahReamingLabel.gameObject.SetActive(false);
			KahReamingOffLabel.gameObject.SetActive(true);
		}
		else
		{
			KahReamingLabel.gameObject.SetActive(true);
			KahReamingLabel.text = remainKadaiNum.ToString();
			
			KahReamingOffLabel.gameObject.SetActive(false);
		}
		
		//対戦成績
		List<FOX3api.DivisionOfficialMatch> officialMatches = MatchProxy.instance.GetOfficalMatchList();
		// The current official match is resolved to a list index and stored as the selected league
		// match for later submission.
		int currentid = MatchProxy.instance.GetCurrentOfficalMatchId();
		int currentindex = MatchProxy.instance.GetOfficalMatchIndexFromId(currentid);

		PublicUser opponent = officialMatches[currentindex].opponent;
		MatchProxy.instance.selectQuestLeagueMatch = officialMatches[currentindex];
		
		//自分の成績
		Transform ttrans;
		UILabel tlbl;
		
		Transform ownTRANS = gameObject.transform.FindChild("HeadCoach/OwnTeam");
		ttrans = ownTRANS.FindChild("Name/Label");
		tlbl = ttrans.GetComponent<UILabel>();
		tlbl.text = UserProxy.instance.GetLocalClubName();
		
		// Rank and formation for the own team come from the chosen local deck.
		Deck nodeck = DeckProxy.instance.GetLocalDeck(MatchProxy.instance.ChosenDeckId);
		ttrans = ownTRANS.FindChild("Rank/Label");
		tlbl = ttrans.GetComponent<UILabel>();
		int ownRank = DeckProxy.instance.GetDeckPotentialRating(nodeck);
		tlbl.text = ownRank.ToString();
		
		ConfigFormationDefinition cff = DeckProxy.instance.GetDeckFormationDefinition(nodeck);
		ttrans = ownTRANS.FindChild("Formation/Label");
		tlbl = ttrans.GetComponent<UILabel>();
		tlbl.text = cff.name;
		
		ttrans = ownTRANS.FindChild("HeadCoachIcon");
		ConfigKadaiManager ckm2 = KadaiProxy.instance.GetConfigKadaiManagerById(KadaiProxy.instance.currentKadaiManagerId);
		var options3 = new KadaiManagerItem.Options();
		options3.configKadaiManager = ckm2;
		options3.faceType = KadaiManagerItem.FaceType.Normal;
		options3.scale = new Vector2(0.43f, 0.43f);
		// Own head coach face at 0.43 scale with depth 19.
		KadaiManagerItem kmi3 = KadaiManagerItem.Create(ttrans.gameObject, options3);
		UIWidget uiwidget3 = kmi3.gameObject.GetComponent<UIWidget>();
		uiwidget3.depth = 19;

		//対戦相手の成績
		Transform enTRANS = gameObject.transform.FindChild("HeadCoach/EnemyTeam");
		ttrans = enTRANS.FindChild("Name/Label");
		tlbl = ttrans.GetComponent<UILabel>();
		// Opponent details are filled only when the opponent has players and decks; otherwise the
		// name label keeps its existing text.
		if(opponent != null && opponent.players != null && opponent.players.decks != null) //勝った場合は対戦相手がいない
		{
			tlbl.text = opponent.name;
			int opponentDeckId = opponent.players.currentTeamDeckId;
			Deck opponentDeck = null;
			// The opponent deck stays null when the current deck id is missing from the
			// dictionary, which skips the rank, formation and pentagon.
			if(opponent.players.decks.ContainsKey(opponentDeckId))
			{
				opponentDeck = opponent.players.decks[opponentDeckId];
			}
			
			if(opponentDeck != null && nodeck != null)
			{
				ttrans = enTRANS.FindChild("Rank/Label");
				tlbl = ttrans.GetComponent<UILabel>();
				int enRank = DeckProxy.instance.GetDeckPotentialRating(opponentDeck);
				tlbl.text = enRank.ToString();
				
				ttrans = enTRANS.FindChild("Formation/Label");
				tlbl = ttrans.GetComponent<UILabel>();
				ConfigFormationDefinition cff2 = DeckProxy.instance.GetDeckFormationDefinition(opponentDeck);
				tlbl.text = cff2.name;

				Transform skillsPentagonTr = gameObject.transform.FindChild("HeadCoach/SkillsPentagon");
				SkillsPentagon sp = skillsPentagonTr.gameObject.GetComponent<SkillsPentagon>();
				sp.Init();
				sp.mode = SkillsPentagon.PentagonMode.FOR_DECK;
				sp.diffMode = SkillsPentagon.PentagonDiffMode.NoDiff;
				// The pentagon compares the own and opponent deck stats without a difference
				// display.
				sp.SetParametersCompareAnimation(nodeck.deckStats, opponentDeck.deckStats, false);

				ttrans = enTRANS.FindChild("HeadCoachIcon");
				ConfigKadaiManager ckm = KadaiProxy.instance.GetConfigKadaiManagerById(opponent.players.kadaiManager.managerId);
				var options = new KadaiManagerItem.Options();
				options.configKadaiManager = ckm;
				options.faceType = KadaiManagerItem.FaceType.Normal;
				options.scale = new Vector2(0.43f, 0.43f);

				KadaiManagerItem kmi = KadaiManagerItem.Create(ttrans.gameObject, options);
				UIWidget uiwidget = kmi.gameObject.GetComponent<UIWidget>();
				// The opponent coach face is drawn at depth 9, below the own coach's 19.
				uiwidget.depth = 9;
			}
		}
		
		//goボタン
		Transform goTran = goBtn.transform;
		
		SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(goTran.gameObject, OnClickGo, null);
		
		Transform cosTr = goTran.FindChild("LabelItemNum");
		if(cosTr != null)
		{
			UILabel uiLabel = cosTr.GetComponent<UILabel>();
			if(uiLabel != null)
			{
				// The stamina cost of the current official match is formatted through a
				// localization key.
				int cost = officialMatches[currentindex].config.requiredStamina;
				uiLabel.text = LocalizationProxy.instance.GetKey("Match.Quest.League.RecoveryItemNum", cost.ToString());
			}
		}

		//次の状態へ遷移
		mode = Mode.ProgressBarEffect;
		
		bUpdatePanelText = true;
		
		// The info button is left as it is unless a season info URL exists.
		if(HomeProxy.instance.InfoURLExists(HomeProxy.INFO_TYPE.SEASON) == true)
		{
			infoButton.SetActive(true);
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(infoButton, HomeProxy.instance.OnClickInfoButton, infoButton);
		}
	}

	/// <summary>
	/// Submits through sceneTop unless the no-kadai dialog is armed and the league tutorial is not
	/// running.
	/// </summary>
	void OnClickGo(System.Object param)
	{
		if(showNoKadaiHeadCoachChangeDialog && !TutorialProxy.instance.IsInMatchLeagueTutorial)
		{
			MakeDialogNoKadaiHeadCoachChange();
		}
		else
		{
			sceneTop.OnClickSubmit(param);
		}
	}
	
	private void Awake()
	{
	}
	
	/// <summary>
	/// Start このゲームオブジェクトに対する FixedUpdate が最初に呼ばれる前にこのメソッドを呼び出します.
	/// </summary>
	private void Start()
	{
	}
	
	/// <summary>
	/// Switches the icon and bar to the post-match state using nowDto, after the result sequence.
	/// </summary>
	private void RenewNowProgress()
	{
		int divisionId = progressNowDivision;
		int leagueId = progressNowLeague;
		
		MakeLeagueIcon(leagueId);
		int nextDivisionId = HomeProxy.instance.GetNextDivisionId(progressNowDivision);
		isLastDivision = (nextDivisionId == -1);
		
		progressNowPoint = nowStats.currentPoints;
		progressUpPoint = nowStats.minPointsToPromote;
		progressDownPoint = nowStats.maxPointsToDemote;
		
		UpdateWinPointProgressBar(
				MatchProxy.instance.GetMaximumPointsWinInDivision(nowDto),
				progressUpPoint,
				progressDownPoint,
				progressNowPoint,
				isLastDivision, divisionId, nextDivisionId, nowDto.stats.remainingMatches);
	}

	/// <summary>
	/// Returns an empty string when HomeProxy has no league division for the id.
	/// </summary>
	private string GetLeagueDivisionName(int leagueDivisionId)
	{
		LeagueDivision ld = HomeProxy.instance.GetLeagueDivision(leagueDivisionId);
		if(ld != null)
		{
			return ld.name;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// リーグ名変更
	/// </summary>
	/// <param name="nowLeague">League identifier.</param>
	private void MakeLeagueIcon(int nowLeague)
	{
		// Existing icons are destroyed first so repeated calls do not stack icons; Unity defers
		// the actual destruction to the end of the frame.
		WidgetLeagueDivisionIcon[] oldDivisionIcons = nowGradeIconObj.GetComponentsInChildren<WidgetLeagueDivisionIcon>();
		if(oldDivisionIcons != null)
		{
			for(int i = 0; i < oldDivisionIcons.Length; i++) 
			{
				Destroy(oldDivisionIcons[i].gameObject);
			}
		}
		
		UIWidget uiwijet = nowGradeIconObj.GetComponent<UIWidget>();
		
		WidgetLeagueDivisionIcon.Options options = new WidgetLeagueDivisionIcon.Options();
		options.divisionId = nowLeague;
		options.position = new Vector3(0.0f, 0.0f, 0.0f);
		options.depth = uiwijet.depth;
		options.width = uiwijet.width;
		options.height = uiwijet.height;
		
		WidgetLeagueDivisionIcon.Create(nowGradeIconObj, options);
		uiLabelGrade.text = GetLeagueDivisionName(nowLeague);
	}
	
	/// <summary>
	/// Update は毎フレーム呼び出されます.
	/// </summary>
	private void Update()
	{
		// Most states wait for callbacks; only Init, ProgressBarEffect, Navi, TutorialNavi and
		// Normal act on their own.
		switch(mode)
		{
		case Mode.Init:
			if(sceneTop == null)
			{
				GameObject scene = SceneManager.instance.GetNowSceneGameObject();
				sceneTop = scene.GetComponent<SceneMatchLeagueTop>();
			}
			break;
		case Mode.ProgressBarEffect:
			switch(progressMode)
			{
			case ProgressMode.None:
				break;
			// Once the rate reaches 1 the value is set exactly to the end point and the state
			// becomes End; division ids are passed as -1 during the animation.
			case ProgressMode.Playing:
				{
					progressRate += Time.deltaTime * PROGRESSBAR_SPEED;
					if(progressRate >= 1.0f)
					{
						progressNowPoint = progressEndPoint;
						UpdateWinPointProgressBar(
							MatchProxy.instance.GetMaximumPointsWinInDivision(prevDto),
							progressUpPoint,
							progressDownPoint,
							progressNowPoint,
							isLastDivision, -1, -1, prevDto.stats.remainingMatches);
						
						progressMode = ProgressMode.End;
						
					}
					else
					{
						progressNowPoint = progressStartPoint + (progressDeltaPoint * progressRate);
						UpdateWinPointProgressBar(
							MatchProxy.instance.GetMaximumPointsWinInDivision(prevDto),
							progressUpPoint,
							progressDownPoint,
							progressNowPoint,
							isLastDivision, -1, -1, prevDto.stats.remainingMatches);
					}
				}
				break;
			// Grades are derived from division ids; None and Normal go straight to the follow-up
			// chain, while the other modes play the result animation, which later calls startNavi.
			case ProgressMode.End:
				{
					int gradeBefore = MenuUtil.ConvertDivisionIdToGrade(progressPrevDivision);
					int gradeAfter = MenuUtil.ConvertDivisionIdToGrade(progressNowDivision);
					int leagueBefore = progressPrevLeague;
					int leagueAfter = progressNowLeague;
					switch(clubGradeEffectMode)
					{
					case ClubGradeEffectMode.None:
						MatchResultStatusEffectToNext();
						break;
					case ClubGradeEffectMode.Normal:
						MatchResultStatusEffectToNext();
						break;
					case ClubGradeEffectMode.DownGrade:
						StartMatchResultStatusEffect(gradeBefore, gradeAfter, leagueBefore, leagueAfter);
						break;
					case ClubGradeEffectMode.StayGrade:
						StartMatchResultStatusEffect(gradeBefore, gradeAfter, leagueBefore, leagueAfter);
						break;
					case ClubGradeEffectMode.UpGrade:
						StartMatchResultStatusEffect(gradeBefore, gradeAfter, leagueBefore, leagueAfter);
						break;
					case ClubGradeEffectMode.UpLeagueDivision:
						StartMatchResultStatusEffect(gradeBefore, gradeAfter, leagueBefore, leagueAfter);
						break;
					case ClubGradeEffectMode.DownLeagueDivision:
						StartMatchResultStatusEffect(gradeBefore, gradeAfter, leagueBefore, leagueAfter);
						break;
					}
					
					// Update takes no action in ClubGradeEffect; progress continues through
					// startNavi or the dialogs started above.
					mode = Mode.ClubGradeEffect;
				}
				break;
			}
			break;
		case Mode.ClubGradeEffect:
			break;
		// After the tap, restore the header depth, destroy the result animation and navigator,
		// then run the follow-up chain.
		case Mode.Navi:
			if(isTap)
			{
				sceneTop.myMenuHeader.SetDepth(keepDepth);
				Destroy(matchResultStatus.gameObject);
				matchResultStatus = null;
				menuNavi.Destroy();
				menuNavi = null;
				MatchResultStatusEffectToNext();
			}
			break;
		case Mode.NewKadaiDialog:
			break;
		case Mode.HeadCoachExpire:
			break;
		case Mode.Reward:
			break;
		case Mode.UnlockKadaiManager:
			break;
		// Waits for endNavi, then shows rewards first or the unlock dialog; with neither it stays
		// in this state.
		case Mode.TutorialNavi:
			if(endNavi)
			{
				if(GetRewardNum() > 0)
				{
					StartRewardAnimation();
					mode = Mode.Reward;
				}
				else if(GetUnlockKadaiManagerNum() > 0)
				{
					StartUnlockKadaiManager();
					mode = Mode.UnlockKadaiManager;
				}
			}
			break;
		// Keeps the contract remaining label current while idle.
		case Mode.Normal:
			UpdateHeadCoachExpiration();
			break;
		}
	}

	/// <summary>
	/// Blocks a second press of the reward button; it is reset each time the reward list opens.
	/// </summary>
	bool bRewardDialogPressed = false;

	/// <summary>
	/// Closes the reward overlay, restores the header depth, then continues the chain: unlock
	/// dialog, new kadai dialog (only after the main tutorial), head coach expiry, or idle.
	/// </summary>
	void OnRewardDialogPressed(System.Object param)
	{
		if(bRewardDialogPressed) return;
		bRewardDialogPressed = true;

		if(rewardList != null)
		{
			GameObject.Destroy(rewardList.gameObject);
			rewardList = null;
			
			if(sceneTop.myMenuHeader != null)
			{
				sceneTop.myMenuHeader.SetDepth(keepDepth);
			}
		}
		
		if(GetUnlockKadaiManagerNum() > 0)
		{
			StartUnlockKadaiManager();
		}
		else if(IsNewKadaiForPrevQuest() && TutorialProxy.instance.IsTutorialFinished == true)
		{
			MakeNewKadaiDialog();
			mode = Mode.NewKadaiDialog;
			mode = Mode.UnlockKadaiManager;
		}
		else if(sceneTop.IsHeadCoachExpire(true))
		{
			// The end result is cleared in MatchProxy; the local endDto still holds it.
			MatchProxy.instance.EndMatchOutDto = null;
			sceneTop.CallHeadCoachChange();
			mode = Mode.HeadCoachExpire;
		}
		else
		{
			MatchProxy.instance.EndMatchOutDto = null;
			mode = Mode.Normal;
		}
	}
	
	/// <summary>
	/// Saves the header depth, lowers it under the overlay, adds the reward prefab under the top
	/// camera and fills it with the items and players from the end result.
	/// </summary>
	public void StartRewardAnimation()
	{
		keepDepth = sceneTop.myMenuHeader.GetDepth();
		sceneTop.myMenuHeader.SetDepth(RewardListHeaderDepth);
		UnityEngine.GameObject obj = BundleResource.Load<UnityEngine.GameObject>("Init/AnimationData/MatchResultStatus/RewardGetAnime.prefab");
		UnityEngine.GameObject e = NGUITools.AddChild(SingletonMono<UIManager>.instance.topCamera.gameObject, obj);
		
		rewardList = e.AddComponent<RewardList>();
		
		List<int> itemList = null;
		List<PlayerReturnType> playerList = null;
		if(endDto != null && endDto.areaReward != null)
		{
			if(endDto.areaReward.items != null)
			{
				itemList = endDto.areaReward.items;
			}
			
			// The player list is passed only when it is non-empty; otherwise it stays null.
			if(endDto.areaReward.configPlayerIds != null && endDto.areaReward.configPlayerIds.Count > 0)
			{
				playerList = endDto.areaReward.configPlayerIds;
			}
		}

		
		rewardList.Init(LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.RewardTitle"),
									LocalizationProxy.instance.GetKey("Navigator.SpecialReward.Text"),
									itemList, playerList);
		
		bRewardDialogPressed = false;
		SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(rewardList.ButtonObject, OnRewardDialogPressed, null);
	}

	/// <summary>
	/// The list dialog has two buttons once the league tutorial is finished and one before that.
	/// </summary>
	private void StartUnlockKadaiManager()
	{
		DialogBase.ButtonType buttonType = (TutorialProxy.instance.IsMatchLeagueTutorialFinished) ? DialogBase.ButtonType.Two : DialogBase.ButtonType.One;

		ListDialog.InitParam initParam = ListDialog.InitParam.Create(
			buttonType,
			new Vector2(720.0f, ListDialog.InitParam.defaultSize.y),
			LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.UnlockHeadCoachTitle"),
			null,
			LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.UnlockHeadCoachChange"),
			LocalizationProxy.instance.GetKey("Common.Ok"),
			LocalizationProxy.instance.GetKey("Common.Next"),
			OnUnlockKadaiManagerDialogPressed,
			OnUnlockKadaiManagerDialogListInit);

		ListDialog.Create(gameObject, initParam);
	}
	
	/// <summary>
	/// Adds one unlock entry per id in endDto.unlockedKadaiManagers; this runs only after
	/// GetUnlockKadaiManagerNum was positive.
	/// </summary>
	private void OnUnlockKadaiManagerDialogListInit(System.Object param)
	{
		GameObject dialogObj = (GameObject)param;

		Transform dt = dialogObj.transform.FindChild("Dialog");
		GameObject tbl = dt.FindChild("Scroll/ScrollView/Table").gameObject;
		UITable ut = tbl.GetComponent<UITable>();
		GameObject addItem = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneHome/UnlockHeadCoachDialog.prefab");
		
		for(int i = 0, max = endDto.unlockedKadaiManagers.Count; i < max; ++i)
		{
			GameObject myItem = NGUITools.AddChild(tbl, addItem);
			UnlockHeadCoachDialog uhcd = myItem.GetComponent<UnlockHeadCoachDialog>();
			UnlockHeadCoachDialog.Options options = new UnlockHeadCoachDialog.Options();
			options.configKadaiManager = KadaiProxy.instance.GetConfigKadaiManagerById(endDto.unlockedKadaiManagers[i]);
			uhcd.Setup(options);
		}
		
		// The table must be repositioned after its children are added so the entries are laid out.
		ut.Reposition();
	}
	
	/// <summary>
	/// Resets the item position, adds a WidgetKadaiHeadCoachStatus if none exists, and initializes
	/// it with the unlocked manager at itemNumber.
	/// </summary>
	private void OnLoadCoachItem(GameObject go, int itemNumber)
	{
		go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		ConfigKadaiManager configKadaiManager = KadaiProxy.instance.GetConfigKadaiManagerById(endDto.unlockedKadaiManagers[itemNumber]);
		
		var options = new WidgetKadaiHeadCoachStatus.Options();
		options.configKadaiManager = configKadaiManager;
		
		WidgetKadaiHeadCoachStatus whc = go.GetComponent<WidgetKadaiHeadCoachStatus>();
		if(whc == null)
		{
			whc = go.AddComponent<WidgetKadaiHeadCoachStatus>();
		}
		whc.Init(options);
	}
	
	/// <summary>
	/// Advances the league tutorial only when the main tutorial is done and the league one is not,
	/// then advances any tutorial in progress.
	/// </summary>
	private void OnFinishUnlockKadaiDialogTutorial(System.Object param)
	{
		if(TutorialProxy.instance.IsTutorialFinished == true && TutorialProxy.instance.IsMatchLeagueTutorialFinished == false)
		{
			TutorialHelper.instance.ProgressMatchLeagueTutorial();
		}
		TutorialHelper.instance.ProgressTutorialIfTutorialMode();
	}
	
	private void OnFinishUnlockKadaiDialog(System.Object param)
	{
		sceneTop.GotoChangeManager();
	}
	
	/// <summary>
	/// Clears the end result first; Center or unknown closes with tutorial progression, Left opens
	/// the manager change, and Right continues the chain with new kadai, then expiry, then idle.
	/// </summary>
	private void OnUnlockKadaiManagerDialogPressed(System.Object param)
	{
		DialogBase.ButtonPosition pos = (DialogBase.ButtonPosition)param;
		MatchProxy.instance.EndMatchOutDto = null;
		
		switch(pos)
		{

		case DialogBase.ButtonPosition.Center:
		default:
			DialogBase.currentDialog.Close(OnFinishUnlockKadaiDialogTutorial);
			break;

		
		case DialogBase.ButtonPosition.Left:
			DialogBase.currentDialog.Close(OnFinishUnlockKadaiDialog);
			break;

		case DialogBase.ButtonPosition.Right:
			DialogBase.CurrentClose();
			if(IsNewKadaiForPrevQuest())
			{
				MakeNewKadaiDialog();
				mode = Mode.NewKadaiDialog;
			}
			else if(sceneTop.IsHeadCoachExpire(true))
			{
				sceneTop.CallHeadCoachChange();
				mode = Mode.HeadCoachExpire;
			}
			else
			{
				mode = Mode.Normal;
			}
			break;
		}
	}
	
	/// <summary>
	/// Open guard for the grade unlock dialog, cleared when that dialog finishes closing.
	/// </summary>
	private bool bGradeUnlockKadaiManagerDialog = false;
	private ListDialog gradeUnlockKadaiManagerDialog = null;
	/// <summary>
	/// Managers listed in the grade unlock dialog; non-null while the dialog is open or a choice is
	/// pending, which blocks reopening.
	/// </summary>
	private List<ConfigKadaiManager> gradeUnlockKadaiManagerDivisionManagerList = null;
	ConfigKadaiManager gradeUnlockKadaiManagerSelectConfigKadaiManager = null;
	
	/// <summary>
	/// Lists the head coaches unlocked at the tapped division and offers to view one; the asserts
	/// report a missing or empty list.
	/// </summary>
	private void GradeUnlockKadaiManagerDialog(int divisionId)
	{
		if(gradeUnlockKadaiManagerDivisionManagerList != null)
		{
			//採用後はなにもしない
			return;
		}
		
		if(bGradeUnlockKadaiManagerDialog) return;
		bGradeUnlockKadaiManagerDialog = true;
		
		gradeUnlockKadaiManagerDivisionManagerList = KadaiProxy.instance.GetUnlockKadaiManager(divisionId);
		
		DebugUtils.Assert(gradeUnlockKadaiManagerDivisionManagerList != null, "gradeUnlockKadaiManagerDivisionManagerList is null for division " + divisionId, DebugUtils.Hockey.SEND_ALWAYS);
		DebugUtils.Assert(gradeUnlockKadaiManagerDivisionManagerList.Count > 0, "gradeUnlockKadaiManagerDivisionManagerList is empty for division " + divisionId, DebugUtils.Hockey.SEND_ALWAYS);

		// The grade number derived from the division id is inserted into the dialog title.
		int ownGrade = MenuUtil.ConvertDivisionIdToGrade(divisionId);
		
		ListDialog.InitParam initParam = ListDialog.InitParam.Create(
			DialogBase.ButtonType.One,
			new Vector2(720.0f, ListDialog.InitParam.defaultSize.y),
			LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.GradeUnlockHeadCoachTitle", ownGrade.ToString()),
			null,
			LocalizationProxy.instance.GetKey("Common.No"),
			LocalizationProxy.instance.GetKey("Common.Ok"),
			LocalizationProxy.instance.GetKey("Common.Yes"),
			OnGradeUnlockKadaiManagerDialogPressed,
			OnGradeUnlockKadaiManagerDialogListInit);

		// Kept so that choosing an entry can close this particular dialog.
		gradeUnlockKadaiManagerDialog = ListDialog.Create(gameObject, initParam);
	}
	
	/// <summary>
	/// Each entry's callback receives its own ConfigKadaiManager as its parameter.
	/// </summary>
	private void OnGradeUnlockKadaiManagerDialogListInit(System.Object param)
	{
		GameObject dialogObj = (GameObject)param;
		
		Transform dt = dialogObj.transform.FindChild("Dialog");
		GameObject tbl = dt.FindChild("Scroll/ScrollView/Table").gameObject;
		UITable ut = tbl.GetComponent<UITable>();
		GameObject addItem = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneHome/UnlockHeadCoachDialog.prefab");
		
		for(int i = 0, max = gradeUnlockKadaiManagerDivisionManagerList.Count; i < max; ++i)
		{
			GameObject myItem = NGUITools.AddChild(tbl, addItem);
			UnlockHeadCoachDialog uhcd = myItem.GetComponent<UnlockHeadCoachDialog>();
			UnlockHeadCoachDialog.Options options = new UnlockHeadCoachDialog.Options();
			options.configKadaiManager = gradeUnlockKadaiManagerDivisionManagerList[i];
			options.callbackFunc = OnClickGradeUnlockKadaiManager;
			options.callbackParam = options.configKadaiManager;
			uhcd.Setup(options);
		}
		
		ut.Reposition();
	}
	
	/// <summary>
	/// Advances the league tutorial, closes the dialog, and drops the list at once; the open guard
	/// is cleared only when the close completes.
	/// </summary>
	private void OnGradeUnlockKadaiManagerDialogPressed(System.Object param)
	{
		TutorialHelper.instance.ProgressMatchLeagueTutorialIfInTutorialMode();
		DialogBase.currentDialog.Close((System.Object _param) => {
			bGradeUnlockKadaiManagerDialog = false;
		});
		
		gradeUnlockKadaiManagerDivisionManagerList = null;
	}
	
	/// <summary>
	/// Stores the chosen manager and closes the dialog; the finish callback then opens the head
	/// coach scene in view mode for it.
	/// </summary>
	private void OnClickGradeUnlockKadaiManager(System.Object param)
	{
		gradeUnlockKadaiManagerSelectConfigKadaiManager = (ConfigKadaiManager)param;
		gradeUnlockKadaiManagerDialog.Close(OnFinishGradeUnlockKadaiManager);
	}
	
	private void OnFinishGradeUnlockKadaiManager(System.Object param)
	{
		gradeUnlockKadaiManagerDivisionManagerList = null;
		SceneKadaiHeadCoach.viewMode = true;
		SceneKadaiHeadCoach.viewManagerId = gradeUnlockKadaiManagerSelectConfigKadaiManager.id;
		sceneTop.JumpScene(SceneManager.SceneName.KadaiHeadCoach);
	}
	
	
	/// <summary>
	/// The callback parameter is the division id; taps are ignored while the tutorial locks
	/// managers.
	/// </summary>
	private void OnClickGradeIcon(System.Object param)
	{
		if(TutorialProxy.IsManagerLocked())
		{
			//無視
		}
		else
		{
			int divisionId = (int)param;
			GradeUnlockKadaiManagerDialog(divisionId);
		}
	}
	
	/// <summary>
	/// 結果発表　ここから　始まります
	/// </summary>
	private int keepDepth = 39;
	/// <summary>
	/// Lowers the header, instantiates the result animation under the scene UI, and starts it with
	/// startNavi as its completion callback.
	/// </summary>
	public void ForceMatchResultStatusEffect(int gradeBefore, int gradeAfter, int leagueBefore, int leagueAfter)
	{
		DebugUtils.Log("MatchProxy.instance.GradeResult=" + MatchProxy.instance.GradeResult);

		//必死にごりおしスタート----------------------------------------------
		keepDepth = sceneTop.myMenuHeader.GetDepth();
		sceneTop.myMenuHeader.SetDepth(MatchResultStatusEffectHeaderDepth);
		UnityEngine.GameObject go = BundleResource.Load<GameObject>("Init/AnimationData/MatchResultStatus/MatchResultStatus.prefab");	
		UnityEngine.GameObject uh = NGUITools.AddChild(ui, go);

		//ダメ押し、アメ押しで、アニメーションをスタートさせます。
		matchResultStatus = uh.GetComponent<MatchResultStatus>();

		matchResultStatus.StartAnimation(null, startNavi,
		                                 gradeBefore, gradeAfter, leagueBefore, leagueAfter);
	}

	private void StartMatchResultStatusEffect(int gradeBefore, int gradeAfter, int leagueBefore, int leagueAfter)
	{
		ForceMatchResultStatusEffect(gradeBefore, gradeAfter, leagueBefore, leagueAfter);
	}
	
	/// <summary>
	/// Switches the display to the post-match state, prepares new kadai, and clears the previous
	/// snapshot and the end result so a later entry takes the no-animation branch; the local endDto
	/// still feeds the reward and unlock checks below.
	/// </summary>
	private void MatchResultStatusEffectToNext()
	{
		RenewNowProgress();
		
		PrepareNewKadaiFromPrevQuest();

		MatchProxy.instance.PrevGetQuestStatusOutDto = null;
		
		MenuCollisionMask.instance.Off();
		MatchProxy.instance.EndMatchOutDto = null;

		mode = Mode.Normal;

		// The tutorial navigator takes priority only for an in-league promotion while the league
		// tutorial is unfinished.
		if(TutorialProxy.instance.IsTutorialFinished == true && 
				TutorialProxy.instance.IsMatchLeagueTutorialFinished == false &&
				clubGradeEffectMode == ClubGradeEffectMode.UpGrade)
		{
			TutorialHelper.instance.ProgressMatchLeagueTutorialIfInTutorialMode();
			mode = Mode.TutorialNavi;
		}
		else if(GetRewardNum() > 0)
		{
			StartRewardAnimation();
			mode = Mode.Reward;
		}
		else if(GetUnlockKadaiManagerNum() > 0)
		{
			StartUnlockKadaiManager();
			mode = Mode.UnlockKadaiManager;
		}
		else
		{
			if(IsNewKadaiForPrevQuest())
			{
				MakeNewKadaiDialog();
				mode = Mode.NewKadaiDialog;
			}
			else if(sceneTop.IsHeadCoachExpire(true))
			{
				MatchProxy.instance.EndMatchOutDto = null;
				sceneTop.CallHeadCoachChange();
				mode = Mode.HeadCoachExpire;
			}
		}
	}
	
	/// <summary>
	/// Valid only after the progress bar widget has been created by Setup.
	/// </summary>
	public UIWidget GetFirstWidgetGradeIcon()
	{
		return widgetMatchProgressBar.BeforeGradeIcon.GetIconWidget();
	}
	public UIWidget GetGoButtonIcon()
	{
		return SimpleButtonUtility.GetButtonWidget(goBtn);
	}
	bool isTap;
	/// <summary>
	/// Sets isTap, which Navi mode polls, and hides the tap button so it cannot be pressed twice.
	/// </summary>
	public void OnTapButton(System.Object param)
	{
		isTap = true;
		matchResultStatus.tapButtonObj.SetActive(false);
		
		TutorialHelper.instance.ProgressTutorialIfTutorialMode();
	}
	
	/// <summary>
	/// Runs when the result animation finishes: opens the navigator with a collision mask, shows
	/// the tap button and enters Navi mode.
	/// </summary>
	void startNavi()
	{
		MenuNavi.Options options = new MenuNavi.Options();
		options.useCollisionMask = true;
		menuNavi = MenuNavi.Create(gameObject, options, MenuNavi.Mode.Common);
		menuNavi.UpdateFromMatchResult(true);
		menuNavi.Open();
		
		SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(matchResultStatus.tapButtonObj, OnTapButton, null);
		matchResultStatus.tapButtonObj.SetActive(true);
		mode = Mode.Navi;
	}
	
	/// <summary>
	/// ヘッドコーチ契約状態を計算
	/// </summary>
	private void UpdateHeadCoachExpiration()
	{
		if(uiKadaiHeadCoachExpirationRemainLabel != null)
		{
			if(KadaiProxy.instance.GetCurrentKadaiManagerContractType() == KadaiManagerContractType.VARIABLE_MATCHES)
			{
				uiKadaiHeadCoachExpirationRemainLabel.text = LocalizationProxy.instance.GetKey("HeadCoach.ExpirationRemainMatches",
				                                                                               		KadaiProxy.instance.GetCurrentKadaiManagerRemainingMatches().ToString());
			}
			else
			{
				uiKadaiHeadCoachExpirationRemainLabel.text = KadaiProxy.instance.CalcExpirationRemainString(
					KadaiProxy.instance.GetCurrentKadaiManagerExpire());
			}
		}
	}
	
	/// <summary>
	/// プログレスバー更新
	/// </summary>
	/// <param name="maxPoint">最大値.</param>
	/// <param name="upPoint">昇級.</param>
	/// <param name="downPoint">降級.</param>
	/// <param name="nowPoint">現在値.</param>
	private void UpdateWinPointProgressBar(int maxPoint, int upPoint, int downPoint, float nowPoint, bool isLastDivision, 
	                                       int nowDivisionId, int nextDivisionId, int remainMatch)
	{
		var options = new WidgetMatchProgressBar.Options();
		
		options.maxPoint = maxPoint;
		options.upPoint = upPoint;
		options.downPoint = downPoint;
		options.nowPoint = nowPoint;

		options.nowDivisionId = nowDivisionId;
		options.nextDivisionId = nextDivisionId;
		options.remainMatch = remainMatch;
		options.isLastDivision = isLastDivision;
		options.useHome = false;
		
		
		if(TutorialProxy.IsManagerLocked())
		{
			options.nowGradeIconCallbackFunc = null; //ロック中は無しで
			options.nextGradeIconCallbackFunc = null;
		}
		else
		{
			options.nowGradeIconCallbackFunc = OnClickGradeIcon;
			options.nextGradeIconCallbackFunc = OnClickGradeIcon;
		}
		
		if(widgetMatchProgressBar == null)
		{
			widgetMatchProgressBar = WidgetMatchProgressBar.Create(progressBar, options);
		}
		else
		{
			widgetMatchProgressBar.UpdateWidget(options);
		}
	}
	
	/// <summary>
	/// ヘッドコーチの選択
	/// </summary>
	/// <param name="param">Parameter.</param>
	public void OnClickKadaiHeadCoach(System.Object param)
	{
		// Ignored until sceneTop is known; the pressed button is disabled so a repeat tap cannot
		// trigger a second transition.
		if(sceneTop == null) return;
		
		SimpleButtonBase.current.SetEnable(false, false, false);

		sceneTop.OnClickMiddle(null);
	}
	
	/// <summary>
	/// 最終戦チェック
	/// </summary>
	/// <returns><c>true</c>, if the previous match was the last one, <c>false</c> otherwise.</returns>
	private bool IsLastPrevMatch()
	{
		GetQuestStatusOutDto prevDto = MatchProxy.instance.PrevGetQuestStatusOutDto;
		if(prevDto == null) return false;
		if(prevDto.stats.remainingMatches > 1) return false;
		return true;
	}
	
	/// <summary>
	/// 貰った勝ちポイントチェック
	/// </summary>
	private int GetPrevMatchWinPoint()
	{
		if(endDto == null) return 0;
		
		switch(endDto.clearedType)
		{
		default:
		case ClearedType.LOSE:
			return MatchProxy.instance.GetConstPointsLose();
		case ClearedType.DRAW:
			return MatchProxy.instance.GetConstPointsDraw();
		case ClearedType.WIN:
			return MatchProxy.instance.GetConstPointsWin();
		}
	}
	
	/// <summary>
	/// headcoachリストが何個あるか
	/// </summary>
	/// <returns>The unlock kadai manager number.</returns>
	private int GetUnlockKadaiManagerNum()
	{
		if(endDto == null) return 0;
		if(endDto.unlockedKadaiManagers == null) return 0;
		return endDto.unlockedKadaiManagers.Count;
	}
	
	/// <summary>
	/// 報酬が何個あるか
	/// </summary>
	/// <returns>The reward number.</returns>
	private int GetRewardNum()
	{
		if(endDto == null) return 0;
		if(endDto.areaReward == null) return 0;

		int sum = 0;
		if(endDto.areaReward.configPlayerIds != null) sum += endDto.areaReward.configPlayerIds.Count;
		if(endDto.areaReward.items != null) sum += endDto.areaReward.items.Count;
		if(endDto.areaReward.presents != null) sum += endDto.areaReward.presents.Count;
		return sum;
	}

	/// <summary>
	/// 演出用のダミーデータ生成
	/// </summary>
	private void MakeFakeOutDto()
	{
		EndOfficialDivisionMatchOutDto outDto = new EndOfficialDivisionMatchOutDto();
		
		outDto.areaReward = new PlayersAndItemsReward();
		
		outDto.areaReward.configPlayerIds = new List<PlayerReturnType>();
		PlayerReturnType prt1 = new PlayerReturnType();
		prt1.player = new PlayerReward();
		prt1.inventoryId = -1;
		prt1.playerTypeId = 10128;
		prt1.player.level = 1;
		prt1.player.parameters = null;
		prt1.player.playerId = 10128;
		prt1.player.rarity = 3;
		prt1.player.skillLevel = 1;
		outDto.areaReward.configPlayerIds.Add(prt1);
		PlayerReturnType prt2 = new PlayerReturnType();
		prt2.player = new PlayerReward();
		prt2.inventoryId = -1;
		prt2.playerTypeId = 10107;
		prt2.player.level = 1;
		prt2.player.parameters = null;
		prt2.player.playerId = 10107;
		prt2.player.rarity = 3;
		prt2.player.skillLevel = 1;
		outDto.areaReward.configPlayerIds.Add(prt2);

		outDto.areaReward.items = new List<int>();
		outDto.areaReward.items.Add(401);

		outDto.areaReward.presents = null;
		
		outDto.navigatorComment = "おめでとう";
		outDto.navigatorImage = "normal";
		outDto.nextDivisionId = 2;
		outDto.clearedType = FOX3api.ClearedType.WIN;
		
		// The ids from this list are appended three times, so the unlock count is three times its
		// length.
		List<ConfigKadaiManager> configKadaiManagerList = KadaiProxy.instance.GetUnlockKadaiManager(3);
		
		outDto.unlockedKadaiManagers = new List<int>();
		for(int i = 0; i < configKadaiManagerList.Count; i++)
		{
			outDto.unlockedKadaiManagers.Add(configKadaiManagerList[i].id);
		}
		
		for(int i = 0; i < configKadaiManagerList.Count; i++)
		{
			outDto.unlockedKadaiManagers.Add(configKadaiManagerList[i].id);
		}

		for(int i = 0; i < configKadaiManagerList.Count; i++)
		{
			outDto.unlockedKadaiManagers.Add(configKadaiManagerList[i].id);
		}
		
		MatchProxy.instance.EndMatchOutDto = outDto;
	}
	
	/// <summary>
	/// 成績更新
	/// </summary>
	private void UpdateInformations(FOX3api.DivisionStats stats)
	{
		Transform informationTr = gameObject.transform.FindChild("Information");
		
		UILabel tempLabel;
		
		Transform scoreLabelTr = informationTr.FindChild("Scores/WIN/Label");
		tempLabel = scoreLabelTr.GetComponent<UILabel>();
		tempLabel.text = LocalizationProxy.instance.GetKey("Match.Quest.League.RecordValue", stats.win.ToString());
		
		scoreLabelTr = informationTr.FindChild("Scores/DRAW/Label");
		tempLabel = scoreLabelTr.GetComponent<UILabel>();
		tempLabel.text = LocalizationProxy.instance.GetKey("Match.Quest.League.RecordValue", stats.draw.ToString());
		
		scoreLabelTr = informationTr.FindChild("Scores/LOSE/Label");
		tempLabel = scoreLabelTr.GetComponent<UILabel>();
		tempLabel.text = LocalizationProxy.instance.GetKey("Match.Quest.League.RecordValue", stats.lost.ToString());
	}
	
	/// <summary>
	/// UI選択時
	/// </summary>
	public void OnSelect()
	{
		DebugUtils.Log("MatchLeague:OnSelect");
	}
	
	/// <summary>
	/// Stays null until PrepareNewKadaiFromPrevQuest runs; IsNewKadaiForPrevQuest treats null like
	/// an empty list.
	/// </summary>
	private List<KadaiProxy.PlayerKadai> newPlayerKadaiList = null;
	
	private bool IsNewKadaiForPrevQuest()
	{
		if(newPlayerKadaiList != null && newPlayerKadaiList.Count > 0) return true;
		return false;
	}
	
	/// <summary>
	/// Uses an empty list when there is no end result or no dropped kadai list, so the new kadai
	/// check becomes false.
	/// </summary>
	private void PrepareNewKadaiFromPrevQuest()
	{
		if(endDto != null && endDto.droppedKadaiList != null)
		{
			newPlayerKadaiList = KadaiProxy.instance.GetPlayerKadaisFromDroppedKadaiList(endDto.droppedKadaiList);
		}
		else
		{
			newPlayerKadaiList = new List<KadaiProxy.PlayerKadai>();
		}
	}
	
	/// <summary>
	/// The first button closes and goes to the manager change, the second closes and submits the
	/// match; the MatchProxy flag stops the dialog from being armed again.
	/// </summary>
	private void MakeDialogNoKadaiHeadCoachChange()
	{
		var initParam = NoKadaiHeadCoachChangeDialog.InitParam.Create(
			LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.NoKadaiHeadCoachChangeTitle"),
			LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.NoKadaiHeadCoachChangeMessage"),
			(System.Object _param1) => {
				DialogBase.currentDialog.Close((System.Object _param11) => {
					sceneTop.GotoChangeManager();
				});
			},
			(System.Object _param2) => {
				DialogBase.currentDialog.Close((System.Object _param12) => {
					sceneTop.OnClickSubmit(_param12);
				});
			},
			LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.NoKadaiHeadCoachChangeOK"),
			LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.NoKadaiHeadCoachChangeMatch"));
		
		NoKadaiHeadCoachChangeDialog.Create(gameObject, initParam);
		MatchProxy.instance.ShowedNoKadaiHeadCoachChangeDialog = true;
	}
	
	/// <summary>
	/// Uses the tutorial button layout during the league tutorial and two buttons otherwise.
	/// </summary>
	private void MakeNewKadaiDialog()
	{
		DialogBase.ButtonType buttonType = (TutorialProxy.instance.IsInMatchLeagueTutorial) ? DialogBase.ButtonType.Tutorial : DialogBase.ButtonType.Two;
		var initParam = ChallengeKadaiAcquisitionDialog.InitParam.Create(
			buttonType,
			new Vector2(720.0f, ListDialog.InitParam.defaultSize.y),
			LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.NewKadaiTitle"),
			LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.NewKadaiMessage"),
			LocalizationProxy.instance.GetKey("Common.No"),
			LocalizationProxy.instance.GetKey("Common.Ok"),
			LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.GotoChallenge"),
			OnNewKadaiDialogPressed,
			OnNewKadaiDialogListInit);
		ChallengeKadaiAcquisitionDialog.Create(gameObject, initParam);
	}
	
	/// <summary>
	/// Adds one acquisition plate per new kadai and then lays out the table.
	/// </summary>
	private void OnNewKadaiDialogListInit(System.Object param)
	{
		GameObject dialogObj = (GameObject)param;
		
		Transform dt = dialogObj.transform.FindChild("Dialog");
		GameObject tbl = dt.FindChild("Scroll/ScrollView/Table").gameObject;
		UITable ut = tbl.GetComponent<UITable>();
		GameObject addItem = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneMatchTop/WidgetChallengeKadaiAcquisitionPlate.prefab");
		
		for(int i = 0, max = newPlayerKadaiList.Count; i < max; ++i)
		{
			GameObject myItem = NGUITools.AddChild(tbl, addItem);
			WidgetChallengeKadaiAcquisitionPlate kadaiPlate = myItem.GetComponent<WidgetChallengeKadaiAcquisitionPlate>();
			WidgetChallengeKadaiAcquisitionPlate.Options options = new WidgetChallengeKadaiAcquisitionPlate.Options();
			options.playerKadai = newPlayerKadaiList[i];
			kadaiPlate.Setup(options);
		}
		
		ut.Reposition();
	}
	/// <summary>
	/// Switches the match type to exhibition before jumping to the challenge top scene.
	/// </summary>
	private void OnFinissNewKadaiDialog(System.Object param)
	{
		TutorialHelper.instance.ProgressMatchLeagueTutorialIfInTutorialMode();
		MatchProxy.instance.matchType = MatchProxy.MatchTypes.Exhibition;
		sceneTop.JumpScene(SceneManager.SceneName.MatchChallengeTop);	
	}
	
	/// <summary>
	/// Clears the end result; Center or unknown closes with tutorial progression, Left continues to
	/// the expiry check, and Right goes to the challenge scene.
	/// </summary>
	private void OnNewKadaiDialogPressed(System.Object param)
	{
		DialogBase.ButtonPosition pos = (DialogBase.ButtonPosition)param;
		MatchProxy.instance.EndMatchOutDto = null;
		
		switch(pos)
		{
		case DialogBase.ButtonPosition.Center:
		default:
			DialogBase.currentDialog.Close(OnFinishUnlockKadaiDialogTutorial);
			break;

		case DialogBase.ButtonPosition.Left:
			DialogBase.CurrentClose();
			if(sceneTop.IsHeadCoachExpire(true))
			{
				sceneTop.CallHeadCoachChange();
				mode = Mode.HeadCoachExpire;
			}
			else
			{
				mode = Mode.Normal;
			}
			break;

		case DialogBase.ButtonPosition.Right:
			DialogBase.currentDialog.Close(OnFinissNewKadaiDialog);
			break;
		}
	}

	/// <summary>
	/// Outcome of the last match for the grade display; None and Normal skip the result animation.
	/// </summary>
	private enum ClubGradeEffectMode
	{
		None = 0,
		Normal = 1,
		UpGrade = 2,
		DownGrade = 3,
		StayGrade = 4,
		UpLeagueDivision = 5,
		DownLeagueDivision = 6,
	}

	/// <summary>
	/// States of the screen flow polled by Update; most are left only through callbacks.
	/// </summary>
	private enum Mode
	{
		Init = 0,
		ProgressBarEffect = 1,
		ClubGradeEffect = 2,
		Navi = 3,
		HeadCoachExpire = 4,
		Reward = 5,
		UnlockKadaiManager = 6,
		TutorialNavi = 7,
		NewKadaiDialog = 8,
		Normal = 9,
	}

	/// <summary>
	/// Bar animation phases: Playing interpolates the points, and End starts the grade effect.
	/// </summary>
	private enum ProgressMode
	{
		None = 0,
		Playing = 1,
		End = 2,
	}
}
}
