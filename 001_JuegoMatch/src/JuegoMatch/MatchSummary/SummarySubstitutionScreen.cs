/*
 * Drives the in-match substitution screen, which switches by fade between the user's editable deck
 * and a read-only view of the opponent's deck. The static isFirstVisited decides which one is
 * shown: true means the opponent deck. Show lazily creates the needed WidgetTeamDeck and starts a
 * fade from the other deck. OnFadeOutFinished then activates only the chosen one. The back, middle
 * and next buttons are ignored while the shown deck is still loading. Back discards pending
 * substitutions, next saves the first changed deck, and both end in Hide. Hide destroys both
 * decks, restores the match UI and runs the callback given to Show.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace JuegoMatch.MatchSummary
{
	/// <summary>
	/// マッチサマリーの選手交代画面.
	/// 自チームのデッキ編集と相手チームのデッキ表示を切り替える.
	/// </summary>
	public class SummarySubstitutionScreen : MonoBehaviour
	{
		private const int WIDGET_DEPTH = 60;

		/// <summary>
		/// Static, so the chosen side persists across screen instances. true selects the opponent
		/// deck.
		/// </summary>
		public static bool isFirstVisited = false;
		
		private WidgetTeamDeck userWidgetTeamDeck;
		private WidgetTeamDeck opponentWidgetTeamDeck;
		private PlayerTeamDecksFadeOutIn playerItemFader;
		private Action m_OnHideCallback;

		/// <summary>
		/// SummarySubstitutionScreenコンポーネントを取得し初期化する.
		/// </summary>
		/// <returns>初期化したコンポーネント</returns>
		public static SummarySubstitutionScreen Create (GameObject go)
		{
			SummarySubstitutionScreen instance = go.GetComponent<SummarySubstitutionScreen>();
			instance.Init();
			return instance;
		}

		private void Init ()
		{
			// Ensures MatchSummaryProxy has its substitution data before any deck reads pending
			// changes.
			MatchSummaryProxy.instance.CreateSubstututionsIfNotSet();
		}
		
#region 入力
		
		private void OnBackButtonPressed (System.Object param)
		{
			if ( !IsReadyForInteraction() ) return;
			// Pending substitutions are discarded before closing, so backing out leaves no edits.
			MatchSummaryProxy.instance.ResetPendingSubs();
			this.Hide();
		}
		
		private void OnMiddleButtonPressed (System.Object param)
		{
			if ( !IsReadyForInteraction() ) return;
			// Flips the side and reruns Show with the stored callback. Show creates the other deck
			// if needed and fades across.
			isFirstVisited = !isFirstVisited;
			this.Show(m_OnHideCallback);
		}
		
		private void OnNextButtonPressed (System.Object param)
		{
			if ( !IsReadyForInteraction() ) return;
			
			List<FOX3api.DeckChangeInDto> decks = param as List<FOX3api.DeckChangeInDto>;
			// The list is read as a list of deck changes. Only its first entry is saved, together
			// with the deck the user widget currently shows. An empty list closes without saving.
			if ( decks.Count > 0 )
			{
				FOX3api.DeckChangeInDto deckChangeIn = decks[0];
				FOX3api.Deck currentDeck = userWidgetTeamDeck.GetCurrentDeck();
				MatchSummaryProxy.instance.SavePendingSubs(deckChangeIn, currentDeck);
			}

			this.Hide();
		}
		
#endregion
		
		/// <summary>
		/// デッキを生成し、切り替えのフェードアニメーションを再生する.
		/// </summary>
		public void Show (Action onHideCallback = null)
		{
			m_OnHideCallback = onHideCallback;
			bool visitFirst = isFirstVisited;
			if ( visitFirst && opponentWidgetTeamDeck == null )
			{
				CreateWidgetTeamDeck(ref opponentWidgetTeamDeck);
				// The opponent deck is read-only: its back and next buttons are disabled, and it
				// starts at alpha 0 so the fade can reveal it.
				opponentWidgetTeamDeck.widgetCommonFooter.DisableBackNextButtons();
				opponentWidgetTeamDeck.SetDeckPanelAlpha(0f);
			}
			if ( !visitFirst && userWidgetTeamDeck == null )
			{
				CreateWidgetTeamDeck(ref userWidgetTeamDeck);
				// Hiding the playback buttons and footer happens only when the user deck is first
				// built. Hide restores them.
				TutorialHelper.instance.ProgressMatchSubTutorial(userWidgetTeamDeck.SubInfoArea);
				MatchUIManager.instance.SetVisiblePlaybackButtons(false);
				MatchUIManager.instance.SetVisibleFooter(false, false);
			}
			
			StartFadeAnimation();
		}
		
		private void CreateWidgetTeamDeck (ref WidgetTeamDeck widgetTeamDeck)
		{
			// TryAddComponent reuses the fader on later calls, so both decks share one fader.
			playerItemFader = Torravan.GameObjectHelper.TryAddComponent<PlayerTeamDecksFadeOutIn>(base.gameObject);
			WidgetTeamDeck.Options options;
			options = new WidgetTeamDeck.Options();
			
			if ( isFirstVisited )
			{
				options.decks = MatchProxy.instance.GetOpponentDecksForTeamDeckScreen(MatchProxy.instance.GetOpponentDecks());
				options.playersByInventoryId = MatchProxy.instance.GetOpponentPlayersByInvId();
				options.isEditable = false;
				options.isLongTappable = true;
				options.isSubstituteMode = false;
				options.backgroundType = PlayerItemEnums.BackgroundTypes.RED;
				options.clubName = MatchProxy.instance.GetOpponentClubName();
			}
			else
			{
				options.decks = MatchSummaryProxy.instance.GetPendingDeckChanges();
				options.playersByInventoryId = DeckProxy.instance.GetLocalPlayersByInvId();
				options.isEditable = true;
				options.isSubstituteMode = true;
				options.backgroundType = PlayerItemEnums.BackgroundTypes.BLUE;
				options.clubName = UserProxy.instance.GetLocalClubName();
				options.isDisableFormationButton = MatchSummaryProxy.instance.IsFormationChanged;
			}
			
			options.backButtonPressed = OnBackButtonPressed;
			// The middle button names the side it switches to: "my team" while the opponent deck
			// is shown, and "opponent team" otherwise.
			options.middleButtonLabel = isFirstVisited ? LocalizationProxy.instance.GetKey("MatchSetting.MyTeam") : LocalizationProxy.instance.GetKey("MatchSetting.OpponentTeam");
			options.middleButtonPressed = OnMiddleButtonPressed;
			options.nextButtonPressed = OnNextButtonPressed;
			options.isDeckSelectable = false;
			
			// Decks are spawned under the child named "decks" and raised to WIDGET_DEPTH.
			widgetTeamDeck = WidgetTeamDeck.Spawn (base.gameObject.transform.FindChild("decks"), options);
			widgetTeamDeck.AdjuestDepth(WIDGET_DEPTH);
		}
		
		private void StartFadeAnimation ()
		{
			playerItemFader.FadeOutFinishedCallback = OnFadeOutFinished;
			playerItemFader.FadeInFinishedCallback = OnFadeInFinished;
			
			if ( isFirstVisited )
			{
				// The first argument fades out and the second fades in. Either may still be null
				// if that side was never created.
				playerItemFader.FadeOutInTeamDecks(userWidgetTeamDeck, opponentWidgetTeamDeck);
			}
			else
			{
				playerItemFader.FadeOutInTeamDecks(opponentWidgetTeamDeck, userWidgetTeamDeck);
			}
			// The collision mask is turned on to block input for the duration of the fade.
			// OnFadeInFinished turns it off.
			Menu.MenuCollisionMask.instance.On();
		}
		
		private void OnFadeOutFinished ()
		{
			bool visited = isFirstVisited;
			if ( userWidgetTeamDeck != null )
				userWidgetTeamDeck.gameObject.SetActive(!visited);
			if ( opponentWidgetTeamDeck != null )
				opponentWidgetTeamDeck.gameObject.SetActive(visited);
		}
		
		private void OnFadeInFinished ()
		{
			Menu.MenuCollisionMask.instance.Off();
		}

		private void Update ()
		{
			// 入力処理.
			if (DetectBackKey.IsBackKey() && IsShowing() && !TutorialProxy.instance.IsMatchSubstitutionTutorialFinished) {
				TutorialHelper.instance.FinishMatchSubTutorial();
			}
		}
		
		private void Hide ()
		{
			SafeDestroyWidgetDeck();
			MatchUIManager.instance.SetVisiblePlaybackButtons(true);
			MatchUIManager.instance.SetVisibleFooter(true, false);
			Menu.MenuBG.instance.Hide(false);
			if ( m_OnHideCallback != null )
			{
				m_OnHideCallback();
			}
		}

		public bool IsShowing ()
		{
			// Also counts as showing while a player detail view is open.
			bool ret = WidgetPlayerListDetail.IsActive() ||
				(userWidgetTeamDeck != null && userWidgetTeamDeck.gameObject.activeInHierarchy) ||
					(opponentWidgetTeamDeck != null && opponentWidgetTeamDeck.gameObject.activeInHierarchy);
			return ret;
		}
		
		private void SafeDestroyWidgetDeck ()
		{
			if ( userWidgetTeamDeck != null )
			{
				GameObject.Destroy(userWidgetTeamDeck.gameObject);
				userWidgetTeamDeck = null;
			}
			if ( opponentWidgetTeamDeck != null )
			{
				GameObject.Destroy(opponentWidgetTeamDeck.gameObject);
				opponentWidgetTeamDeck = null;
			}
		}
		
		private bool IsReadyForInteraction ()
		{
			bool visitFirst = isFirstVisited;
			// Only the deck for the current side is checked. A side whose deck does not exist yet
			// counts as ready.
			if ( !visitFirst && userWidgetTeamDeck != null && !userWidgetTeamDeck.IsWidgetLoaded ) return false;
			if ( visitFirst && opponentWidgetTeamDeck != null && !opponentWidgetTeamDeck.IsWidgetLoaded ) return false;
			return true;
		}
	}
}
