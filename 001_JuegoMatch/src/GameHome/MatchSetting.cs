/*
 * Runs the pre-match screen that shows the opponent's decks and turns a next-button press into a
 * server match start. A press goes through a stamina check (CheckCost, which offers a recovery
 * item or sends the player to the shop), then a server skippability check, then either a skip
 * dialog or a direct start request. A normal start opens the match scene; a skipped start sends an
 * end-of-match report at once and opens the result screen. The bOnButtonPressed flag is shared by
 * every handler as a one-action-at-a-time guard: an action sets it, and a dismissed dialog, a
 * request answer or a finished fade clears it. MatchProxy callbacks are registered again before
 * each request, so each answer reaches the handler set just before that request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;
using FOX3api;
using Menu;
using JuegoMatch;
namespace GameHome
{
	public class MatchSetting : GameMenuBase
	{
		/// <summary>
		/// May already be assigned when the page opens; PreparePageIn re-initializes it in that
		/// case and spawns one only when it is null.
		/// </summary>
		public WidgetTeamDeck widgetTeamDeck;
		/// <summary>
		/// Attached by PreparePageIn; StartFadeAnimation wires its fade-out and fade-in callbacks
		/// back into this page.
		/// </summary>
		private PlayerTeamDecksFadeOutIn playerItemFader;
		/// <summary>
		/// Holds the skip choice passed to StartMatch, so OnStartRequestComplete can choose between
		/// ending the match at once and opening the match scene.
		/// </summary>
		private bool isMatchSkipSelected;		
		/// <summary>
		/// Set by CreateMatchSkipDialog and closed in OnEndRequestComplete, so the skip path needs
		/// this dialog to exist before the end request answers.
		/// </summary>
		private MatchSkipDialog matchSkipDialog;
		/// <summary>
		/// Recovery item count and stamina saved before an item is used, so the item result dialog
		/// can show before-and-after values.
		/// </summary>
		private int preRecoveryItemNum;
		private int preCost;
		/// <summary>
		/// Re-entry guard for all buttons and dialog answers; see the handlers for where it is
		/// cleared.
		/// </summary>
		private bool bOnButtonPressed;
		/// <summary>
		/// Builds read-only deck options (not selectable, not editable, long-tappable) from the
		/// opponent's data and wires the three footer buttons to this page. It always returns true.
		/// It also runs again from OnFadeOutFinished, which is why an existing widget is reused.
		/// </summary>
		public override bool PreparePageIn ()
		{
			this.playerItemFader = GameObjectHelper.TryAddComponent<PlayerTeamDecksFadeOutIn>(base.gameObject);

			WidgetTeamDeck.Options options = new WidgetTeamDeck.Options();
			options.decks = this.GetOpponentDecks();
			options.playersByInventoryId = SingletonMono<MatchProxy>.instance.GetOpponentPlayersByInvId();
			options.isDeckSelectable = false;
			options.isHideBonusEffects = true;
			options.clubName = SingletonMono<MatchProxy>.instance.GetOpponentClubName();
			options.isForceShowBadIcons = false;
			options.isEditable = false;
			options.isLongTappable = true;
			options.backButtonPressed = new WidgetTeamDeck.ButtonPressed(this.OnBackButtonPressed);
			options.middleButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("MatchSetting.ManageTeam");
			options.middleButtonPressed = new WidgetCommonFooter.ButtonPressed(this.OnMiddleButtonPressed);
			options.nextButtonPressed = new WidgetTeamDeck.ButtonPressed(this.OnNextButtonPressed);
			options.nextButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("MatchSetting.OnNextButtonPressed");
			options.backgroundType = PlayerItemEnums.BackgroundTypes.RED;

			if (this.widgetTeamDeck != null) {
				this.widgetTeamDeck.Init (options);
			} else {
				this.widgetTeamDeck = WidgetTeamDeck.Spawn (base.gameObject.transform, options);
			}
			// Exhibition matches hide the back button and leave only team management and next.
			if (SingletonMono<MatchProxy>.instance.matchType == MatchProxy.MatchTypes.Exhibition) {
				this.widgetTeamDeck.widgetCommonFooter.SetBackButtonActive(false);
			}
			// Clears any skip choice left from an earlier pass through the page.
			this.isMatchSkipSelected = false;

			this.widgetTeamDeck.PlayDefaultCaptainChant (SingletonMono<SceneManager>.instance.GetPrevSceneName ());
			return true;
		}
		
		private Dictionary<int, Deck> GetOpponentDecks ()
		{
			return SingletonMono<MatchProxy>.instance.GetOpponentDecksForTeamDeckScreen (SingletonMono<MatchProxy>.instance.GetOpponentDecks ());
		}

		/// <summary>
		/// Passes the next button to both tutorial paths, the general one and the match league one.
		/// </summary>
		public void FinishedFadeInScene() {
			SingletonMono<TutorialHelper>.instance.ProgressTutorialIfTutorialMode (this.widgetTeamDeck.widgetCommonFooter.GetNextButtonWidget ());
			SingletonMono<TutorialHelper>.instance.ProgressMatchLeagueTutorialIfInTutorialMode (this.widgetTeamDeck.widgetCommonFooter.GetNextButtonWidget ());
		}
		
		/// <summary>
		/// Returns to the scene at the top of the scene history; the guard stops a second tap from
		/// starting a second change.
		/// </summary>
		private void OnBackButtonPressed (object param)
		{
			if( this.bOnButtonPressed == true )
			{
				return;
			}
			this.bOnButtonPressed = true;
			this.ChangeScene (SingletonMono<SceneManager>.instance.PeekLastScene ());
		}
		
		private void OnMiddleButtonPressed (object param)
		{
			if( this.bOnButtonPressed == true )
			{
				return;
			}
			this.bOnButtonPressed = true;
			this.ChangeScene (SceneManager.SceneName.TeamDeck);
		}
		
		/// <summary>
		/// The collision mask blocks input while the decks fade. OnFadeOutFinished rebuilds the
		/// page while it is hidden, and OnFadeInFinished lifts the mask and clears the guard.
		/// </summary>
		private void StartFadeAnimation ()
		{
			this.playerItemFader.FadeOutFinishedCallback = new Action (this.OnFadeOutFinished);
			this.playerItemFader.FadeInFinishedCallback = new Action (this.OnFadeInFinished);
			this.playerItemFader.FadeOutInTeamDeck (this.widgetTeamDeck);
			SingletonMono<MenuCollisionMask>.instance.On ();
		}
		
		private void OnFadeOutFinished ()
		{
			this.PreparePageIn ();
		}
		
		private void OnFadeInFinished ()
		{
			SingletonMono<MenuCollisionMask>.instance.Off ();
			this.bOnButtonPressed = false;
		}
		
		/// <summary>
		/// Right switches the match type to Exhibition and opens the challenge top scene. Any other
		/// button only closes the dialog and clears the guard so the screen takes input again.
		/// </summary>
		private void OnClickQuestLeagueNoTicketDialog (object param)
		{
			DialogBase.ButtonPosition position = (DialogBase.ButtonPosition) param;
			switch (position) {
			case DialogBase.ButtonPosition.Right :
				DialogBase.CurrentClose ();
				SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Exhibition;
				this.ChangeScene (SceneManager.SceneName.MatchChallengeTop);
				break;
			default :
				DialogBase.CurrentClose ();
				this.bOnButtonPressed = false;
				break;
			}
		}
		
		/// <summary>
		/// Right opens the shop in item mode. Any other button closes the dialog and clears the
		/// guard.
		/// </summary>
		private void OnClickNoStaminaDialog (object param)
		{
			DialogBase.ButtonPosition position = (DialogBase.ButtonPosition) param;
			switch (position) {
			case DialogBase.ButtonPosition.Right :
				DialogBase.CurrentClose ();
				SingletonMono<ShopProxy>.instance.mode = ShopProxy.Mode.Item;
				this.ChangeScene (SceneManager.SceneName.ShopCoin);
				break;
			default :
				DialogBase.CurrentClose ();
				this.bOnButtonPressed = false;
				break;
			}
		}
		
		/// <summary>
		/// Match types that cost stamina save the current stamina and item count, then run
		/// CheckCost, which continues to CheckMatchSkippable when stamina is enough. All other
		/// types, such as Exhibition and Friendly, go straight to the skippability check. The guard
		/// stays set until a dialog answer or a request callback clears it.
		/// </summary>
		private void OnNextButtonPressed (object param)
		{
			if( this.bOnButtonPressed == true )
			{
				DebugUtils.Log ("MatchSetting:NextScene already call. NOP", DebugUtils.Hockey.SEND_NEVER);
				return;
			}
			DebugUtils.Log ("MatchSetting:NextScene call start match", DebugUtils.Hockey.SEND_NEVER);
			this.bOnButtonPressed = true;

			switch (SingletonMono<MatchProxy>.instance.matchType)
			{
			case MatchProxy.MatchTypes.Divergence:
				this.preCost = this.GetNowCost ();
				this.preRecoveryItemNum = this.GetRecoveryItem ();
				this.CheckCost (this.preCost, this.preRecoveryItemNum, this.CheckMatchSkippable);
				break;
			case MatchProxy.MatchTypes.QuestLeague:
			case MatchProxy.MatchTypes.Special:
			case MatchProxy.MatchTypes.Pvp:
			case MatchProxy.MatchTypes.Adventure:
			{
				this.preCost = this.GetNowCost ();
				this.preRecoveryItemNum = this.GetRecoveryItem ();
				this.CheckCost (this.preCost, this.preRecoveryItemNum, this.CheckMatchSkippable);
				return;
			}
			default:
				this.CheckMatchSkippable ();
				break;
			}
		}
		
		/// <summary>
		/// These two error types get no dialog from here; every other error is passed to MatchProxy
		/// to build one.
		/// </summary>
		public static void ShowMatchProxyErrorDialog (HttpResponseError err)
		{
			if (err.type == "INSUFFICIENT_POINTS_BALANCE") {
				return;
			}
			if (err.type == "MANAGER_EXPIRED") {
				return;
			}
			SingletonMono<MatchProxy>.instance.CreateErrorDialog (err);			
		}
		
		/// <summary>
		/// Reacts only to the use-recovery-item command. It lifts the mask set before the request
		/// and fills the message with previous stamina, new stamina, previous items and new items,
		/// in that order. The dialog's OK button runs the cost check again.
		/// </summary>
		public void RequestCompletedUseRecoveryItem (HttpCommand command, object result)
		{
			if (command == HttpCommand.use_recovery_item){
				SingletonMono<MenuCollisionMask>.instance.Off ();
				int afterRecoveryItemNum = this.GetRecoveryItem ();
				int afterStamina = this.GetNowCost ();
				DialogOk.InitParam param = DialogOk.InitParam.Create(DialogBase.InitParam.defaultSize, SingletonMono<LocalizationProxy>.instance.GetKey("Match.QuestLeague.Dialog.UseItemTitle"), SingletonMono<LocalizationProxy>.instance.GetKey("Match.QuestLeague.Dialog.UseItemMessage", new string[]{this.preCost.ToString(), afterStamina.ToString(), this.preRecoveryItemNum.ToString(), afterRecoveryItemNum.ToString()}), this.OnClickItemRecoveryDialogButton);
				DialogOk.Create (base.gameObject, param);
			}
		}

		private int GetRecoveryItem ()
		{
			// Only this one recovery item type is counted.
			return SingletonMono<UserProxy>.instance.GetRecoveryItemAmount(ConfigRecoveryType.GIRI_GIRI_RECOVERY);
		}

		/// <summary>
		/// Reads the required stamina from the proxy that owns the selected content. The default
		/// branch covers QuestLeague, Exhibition, Friendly and any unlisted type, and reads the
		/// selected quest league match config. Special looks up the event by specialMatchStageId.
		/// </summary>
		private int GetRequiredCost ()
		{
			switch (SingletonMono<MatchProxy>.instance.matchType) {
			case MatchProxy.MatchTypes.Divergence:
				return SingletonMono<DivergenceProxy>.instance.selectedMatchStageConfig.stage.requiredStaminaPoints;
			case MatchProxy.MatchTypes.Special:
				ClientSpecialMatchEvent eventDto = SingletonMono<EventProxy>.instance.FindSpecialMatchEventById (SingletonMono<MatchProxy>.instance.specialMatchStageId);
				return eventDto.requiredStaminaPoints;
			case MatchProxy.MatchTypes.QuestLeague:
			case MatchProxy.MatchTypes.Exhibition:
			case MatchProxy.MatchTypes.Friendly:
			default:
				return SingletonMono<MatchProxy>.instance.selectQuestLeagueMatch.config.requiredStamina;
			case MatchProxy.MatchTypes.Adventure:
				return SingletonMono<AdventureProxy>.instance.SelectAdventureStage.requiredStamina;
			case MatchProxy.MatchTypes.Pvp:
				return SingletonMono<PvpLeagueProxy>.instance.RequiredStamina;				
			}
		}

		private int GetNowCost ()
		{
			return SingletonMono<UserProxy>.instance.GetNowStamina ();
		}

		/// <summary>
		/// Example: with 5 stamina, 10 required and 2 items, the use-item dialog appears; with 0
		/// items, the shop dialog appears; with 10 stamina and 10 required, proc runs. Both buttons
		/// of each dialog go to one handler, which switches on the button position.
		/// </summary>
		private void CheckCost (int _preCost, int _preRecoveryItemNum, Action proc)
		{
			if (_preCost < this.GetRequiredCost ()) {
				if (_preRecoveryItemNum > 0) {
					DialogYesNo.InitParam param = DialogYesNo.InitParam.Create(DialogBase.InitParam.defaultSize, SingletonMono<LocalizationProxy>.instance.GetKey ("Match.QuestLeague.Dialog.NoStaminaTitle"), SingletonMono<LocalizationProxy>.instance.GetKey ("Match.QuestLeague.Dialog.NoStaminaItemMessage",new string[] { _preCost.ToString(), _preRecoveryItemNum.ToString() }), this.OnClickUseRecoveryItemDialog, this.OnClickUseRecoveryItemDialog);
					DialogYesNo dialog = DialogYesNo.Create (base.gameObject, param);
					dialog.SetButtonColor (DialogBase.ButtonPosition.Right, DialogBase.ButtonColor.Yellow);
				} else {
					DialogYesNo.InitParam param = DialogYesNo.InitParam.Create(DialogBase.InitParam.defaultSize, SingletonMono<LocalizationProxy>.instance.GetKey ("Match.QuestLeague.Dialog.NoStaminaTitle"), SingletonMono<LocalizationProxy>.instance.GetKey ("Match.QuestLeague.Dialog.NoStaminaMessage"), this.OnClickNoStaminaDialog, this.OnClickNoStaminaDialog);
					DialogYesNo dialog = DialogYesNo.Create (base.gameObject, param);
					dialog.SetButtonColor (DialogBase.ButtonPosition.Right, DialogBase.ButtonColor.Yellow);
				}
			} else if (proc != null) {
				proc ();
			}
		}

		/// <summary>
		/// Saves the counts again and re-checks them after an item is used. If one item was not
		/// enough, the offer appears again with the new numbers; otherwise the flow goes on to the
		/// skippability check.
		/// </summary>
		public void OnClickItemRecoveryDialogButton (object param)
		{
			DialogBase.CurrentClose ();
			this.preCost = this.GetNowCost ();
			this.preRecoveryItemNum = this.GetRecoveryItem ();

			switch (SingletonMono<MatchProxy>.instance.matchType)
			{
			case MatchProxy.MatchTypes.Divergence:
				this.CheckCost (this.preCost, this.preRecoveryItemNum, this.CheckMatchSkippable);
				break;
			default:
				this.CheckCost (this.preCost, this.preRecoveryItemNum, this.CheckMatchSkippable);
				break;
			}
		}

		/// <summary>
		/// Right masks input and asks ItemProxy to use an item, with
		/// RequestCompletedUseRecoveryItem registered first so it receives the answer. Any other
		/// button only clears the guard.
		/// </summary>
		private void OnClickUseRecoveryItemDialog (object param)
		{
			DialogBase.ButtonPosition position = (DialogBase.ButtonPosition) param;
			switch (position) {
			case DialogBase.ButtonPosition.Right :
				DialogBase.CurrentClose ();
				SingletonMono<MenuCollisionMask>.instance.On ();
				SingletonMono<ItemProxy>.instance.SetCompleteCallback (this.RequestCompletedUseRecoveryItem);
				SingletonMono<ItemProxy>.instance.RequestUseRecoveryItem ();
				break;
			default :
				this.bOnButtonPressed = false;
				break;
			}
		}
		
		/// <summary>
		/// Stops the captain chant for the next scene and sets the guard so no button acts during
		/// the change. It uses the current scene's SceneMatchSetting component when that exists,
		/// and otherwise calls SceneManager directly.
		/// </summary>
		private void ChangeScene (SceneManager.SceneName next)
		{
			widgetTeamDeck.StopCaptainChant (next);

			this.bOnButtonPressed = true;
			GameObject obj = SingletonMono<SceneManager>.instance.GetNowSceneGameObject ();
			SceneMatchSetting scene = obj.GetComponent<SceneMatchSetting> ();
			if (scene != null) {
				scene.ChangeScene (next);
			} else {
				SingletonMono<SceneManager>.instance.ChangeScene (next);
			}
		}

		/// <summary>
		/// Acts only when a start response exists but carries no stadium. Every match type branch
		/// then writes the same stadium and lighting into MatchWork.
		/// </summary>
		public static void FallbackStadiumInfo ()
		{
			var startMatchOutDto = (StartMatchOutDto)SingletonMono<MatchProxy>.instance.StartMatchOutDto;
			if (startMatchOutDto != null && startMatchOutDto.stadium == null) {
				DebugUtils.Log ("!!!!! NOTHING STADIUM SETTINGS !!!!!", DebugUtils.Hockey.SEND_NEVER);
				switch (SingletonMono<MatchProxy>.instance.matchType) {
				case MatchProxy.MatchTypes.QuestLeague:
					SingletonMono<MatchWork>.instance.stadiumType = StadiumType.BRITISH;
					SingletonMono<MatchWork>.instance.stdaiumLightingType = StadiumLightingType.SUNNY_0;
					break;
				case MatchProxy.MatchTypes.Exhibition:
					SingletonMono<MatchWork>.instance.stadiumType = StadiumType.BRITISH;
					SingletonMono<MatchWork>.instance.stdaiumLightingType = StadiumLightingType.SUNNY_0;
					break;
				case MatchProxy.MatchTypes.Friendly:
				case MatchProxy.MatchTypes.Special:
				case MatchProxy.MatchTypes.Pvp:
				default:
					SingletonMono<MatchWork>.instance.stadiumType = StadiumType.BRITISH;
					SingletonMono<MatchWork>.instance.stdaiumLightingType = StadiumLightingType.SUNNY_0;
					break;
				}
			}
		}

		/// <summary>
		/// Fills in stadium defaults, lifts the mask and advances both tutorial paths before
		/// opening the match scene.
		/// </summary>
		private void GoMatch ()
		{
			DebugUtils.Log ("Match started!", DebugUtils.Hockey.SEND_NEVER);
			MatchSetting.FallbackStadiumInfo ();
			SceneManager.SceneName nextScene = SceneManager.SceneName.JuegoMatch;
			SingletonMono<MenuCollisionMask>.instance.Off ();
			SingletonMono<TutorialHelper>.instance.ProgressTutorialIfTutorialMode();
			SingletonMono<TutorialHelper>.instance.ProgressMatchLeagueTutorialIfInTutorialMode();
			this.ChangeScene (nextScene);
		}

		private void CheckMatchSkippable ()
		{
			// Footer buttons stay disabled while requests run; MatchStartOnHttpFailed turns them
			// back on.
			this.widgetTeamDeck.DisableAllButtons ();
			
			SingletonMono<MatchProxy>.instance.SetCompleteCallback (this.OnCheckSkipComplete);
			SingletonMono<MatchProxy>.instance.SetFailedCallback (this.OnSkipCheckFailed);
			SingletonMono<MatchProxy>.instance.CheckIsMatchSkippable ();
		}
		
		/// <summary>
		/// The guard is cleared first because StartMatch returns at once while it is set. The skip
		/// dialog is offered only when the server allows a skip and the match league tutorial is
		/// not running.
		/// </summary>
		private void OnCheckSkipComplete (HttpCommand command, object result)
		{
			this.bOnButtonPressed = false;
			CheckMatchSkippableOutDto checkSkipResult = (CheckMatchSkippableOutDto)result;
			bool skippable = checkSkipResult.skippable && !SingletonMono<TutorialProxy>.instance.IsInMatchLeagueTutorial;
			if (skippable)
			{
				this.CreateMatchSkipDialog ();
			}
			else
			{
				this.StartMatch (false);
			}
		}

		/// <summary>
		/// A failed skip check is logged and falls back to a normal, non-skipped start.
		/// </summary>
		private void OnSkipCheckFailed (object param)
		{
			DebugUtils.LogError ("OnSkipCheckFailed! " + param, DebugUtils.Hockey.SEND_ALWAYS);
			this.bOnButtonPressed = false;
			this.StartMatch (false);
		}
		
		/// <summary>
		/// Both skip dialog buttons call this method. The guard lets only the first choice send a
		/// start request.
		/// </summary>
		private void StartMatch (bool skipMatch)
		{
			if (this.bOnButtonPressed == true)
			{
				return;
			}
			this.bOnButtonPressed = true;
			this.isMatchSkipSelected = skipMatch;
			SingletonMono<MatchProxy>.instance.SetCompleteCallback (this.OnStartRequestComplete);
			SingletonMono<MatchProxy>.instance.SetFailedCallback (this.MatchStartOnHttpFailed);
			SingletonMono<MatchProxy>.instance.StartMatch (skipMatch);		
		}
		
		private void OnStartRequestComplete (HttpCommand command, object result)
		{
			// A skipped start is closed right away with an end report instead of opening the match
			// scene.
			if (this.isMatchSkipSelected)
			{
				this.EndMatch ();
			}
			else
			{
				this.GoMatch ();
			}
		}
		
		/// <summary>
		/// An already running match on the server is treated as a successful start. After any
		/// failure the guard, the footer buttons and collision mask are released so the player can
		/// retry.
		/// </summary>
		private void MatchStartOnHttpFailed (object param)
		{
			HttpResponseError err = (HttpResponseError)param;
			if (err.type == "MATCH_ALREADY_INPROGRESS")
			{
				GoMatch ();
			}
			else if (err.handling == HttpResponseError.Handling.CUSTOM || err.handling == HttpResponseError.Handling.IGNORE) 
			{
				// Errors with any other handling value get no dialog from this method.
				ShowMatchProxyErrorDialog (err);
			}
			bOnButtonPressed = false;
			this.widgetTeamDeck.EnableAllButtons ();
		}
		
		private void OnDestroy ()
		{
			// Destroys the deck widget component together with this page.
			Destroy (this.widgetTeamDeck);
		}
		
		/// <summary>
		/// Sends a zero-zero result for the skipped match through the end call for its type; Pvp
		/// takes four zero values. A type with no case here, such as Exhibition, sends no end
		/// request.
		/// </summary>
		private void EndMatch ()
		{
			switch (SingletonMono<MatchProxy>.instance.matchType) {
			case MatchProxy.MatchTypes.QuestLeague:
				SingletonMono<MatchProxy>.instance.EndOfficialDivisionMatch (0, 0, this.OnEndRequestComplete);
				break;
			case MatchProxy.MatchTypes.Divergence:
				SingletonMono<MatchProxy>.instance.EndDivergenceMatch (0, 0, this.OnEndRequestComplete);
				break;
			case MatchProxy.MatchTypes.Friendly:
				SingletonMono<MatchProxy>.instance.EndFriendlyDivisionMatch (0, 0, this.OnEndRequestComplete);
				break;
			case MatchProxy.MatchTypes.Special:
				SingletonMono<MatchProxy>.instance.EndSpecialDivisionMatch (0, 0, this.OnEndRequestComplete);
				break;
			case MatchProxy.MatchTypes.Adventure:
				SingletonMono<MatchProxy>.instance.EndAdventureMatch (0, 0, this.OnEndRequestComplete);
				break;
			case MatchProxy.MatchTypes.Pvp:
				SingletonMono<MatchProxy>.instance.EndPvpLeagueMatch (0, 0, 0, 0, this.OnEndRequestComplete);
				break;
			}
		}
		
		/// <summary>
		/// Closes the skip dialog first; once it has closed, the callback fills in stadium
		/// defaults, lifts the mask, advances the tutorial and opens the result screen.
		/// </summary>
		private void OnEndRequestComplete (HttpCommand command, object result)
		{
			this.matchSkipDialog.Close ((object param) => {
				DebugUtils.Log ("Match Skip!", DebugUtils.Hockey.SEND_NEVER);
				MatchSetting.FallbackStadiumInfo ();
				SingletonMono<MenuCollisionMask>.instance.Off ();
				SceneManager.SceneName nextScene = SceneManager.SceneName.MatchResult;
				SingletonMono<TutorialHelper>.instance.ProgressTutorialIfTutorialMode(null, null, null);
				this.ChangeScene (nextScene);
			});
		}

		/// <summary>
		/// The dialog is placed under the current scene's UI object. Its two buttons start the
		/// match skipped or not; the guard was already cleared in OnCheckSkipComplete, so the first
		/// choice goes through.
		/// </summary>
		private void CreateMatchSkipDialog()
		{
			GameObject obj = SingletonMono<SceneManager>.instance.GetNowSceneUI ();
			GameObject buttonPrefab = BundleResource.Load<GameObject> ("Init/Prefabs/SceneUI/Common/WidgetSkipMatchDialog.prefab");
			MatchSkipDialog.InitParam param = MatchSkipDialog.InitParam.Create(DialogBase.InitParam.defaultSize, SingletonMono<LocalizationProxy>.instance.GetKey("MatchSetting.SkipTitle"), SingletonMono<LocalizationProxy>.instance.GetKey("MatchSetting.SkipMessage"),
			                                                               p => this.StartMatch(true),
			                                                               p => this.StartMatch(false),
			                                                               buttonPrefab);
			this.matchSkipDialog = MatchSkipDialog.Create (obj, param);
		}

		private void Update ()
		{
		}
	}
}
