/*
 * Asks the server to auto-build the deck being edited, then shows the result for confirmation.
 * InitScene registers OnHttpSuccess and sends the auto-formation request. When that command
 * completes, InitDeck spawns a read-only team widget for the deck and a header comparing it with
 * the pre-edit deck. IsFinishInitScene stays false until the widget exists and reports it has
 * loaded. Either footer button disables the footer and flags the scene to finish toward TeamDeck;
 * Yes also adopts the local deck as the editing deck, and FinishScene despawns the widget and
 * changes scene.
 */
using UnityEngine;
using Torravan;
using FOX3api;

public class SceneTeamAutoPreview : SceneTop<SceneTeamAutoPreview>
{
	private WidgetTeamDeck widgetTeamDeck;

    protected override void InitScene()
    {
		// Registered before the request is sent, so the completion callback is in place when the
		// response arrives.
		SingletonMono<DeckProxy>.instance.SetCompleteCallback(OnHttpSuccess);
		SingletonMono<DeckProxy>.instance.AutoDeck(SingletonMono<DeckProxy>.instance.EditingDeckId, OptimizationType.BALANCED);
    }

	private void InitDeck()
	{
		GameObject deckWindow = SceneManager.instance.GetNowSceneUI();

		WidgetTeamDeck.Options widgetTeamDeckOptions = new WidgetTeamDeck.Options();
        widgetTeamDeckOptions.decks                  = SingletonMono<DeckProxy>.instance.GetChosenLocalDeck(SingletonMono<DeckProxy>.instance.EditingDeckId);
		widgetTeamDeckOptions.playersByInventoryId   = SingletonMono<DeckProxy>.instance.GetLocalPlayersByInvId();
		widgetTeamDeckOptions.backButtonPressed      = OnBackButtonPressed;
		widgetTeamDeckOptions.nextButtonPressed      = OnNextButtonPressed;
		widgetTeamDeckOptions.backButtonLabel        = SingletonMono<LocalizationProxy>.instance.GetKey("Common.No");
		widgetTeamDeckOptions.nextButtonLabel        = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Yes");
		widgetTeamDeckOptions.noticeText             = SingletonMono<LocalizationProxy>.instance.GetKey("TeamDeck.AutoDeckConfirm");
		// Preview only: the user confirms or rejects the whole auto-built deck rather than editing
		// it here.
		widgetTeamDeckOptions.isEditable             = false;
		widgetTeamDeckOptions.backgroundType         = PlayerItemEnums.BackgroundTypes.DEFAULT;
		widgetTeamDeckOptions.clubName				 = SingletonMono<UserProxy>.instance.GetLocalClubName();

		widgetTeamDeck = WidgetTeamDeck.Spawn(deckWindow.gameObject.transform, widgetTeamDeckOptions);
		// Compares the deck as it was before editing with the current local deck for the same id.
		widgetTeamDeck.widgetDeckHeader.CompareDecks(SingletonMono<DeckProxy>.instance.GetLocalDeckBeforeEdit(SingletonMono<DeckProxy>.instance.EditingDeckId),
			SingletonMono<DeckProxy>.instance.GetLocalDeck(SingletonMono<DeckProxy>.instance.EditingDeckId));

		SingletonMono<Torravan.TransitionManager>.instance.PlayLoadingAnimation();
	}

	protected override bool IsFinishInitScene()
	{
		// The widget is created only inside the HTTP success handler, so scene init waits on the
		// server response.
		if (widgetTeamDeck == null)
		{
			return false;
		}
		return widgetTeamDeck.IsWidgetLoaded;
	}

	private void OnBackButtonPressed( object param)
	{
		// Footer buttons are disabled at once so a second press cannot act before FinishScene
		// runs.
		widgetTeamDeck.widgetCommonFooter.DisableBackNextButtons();
		isFinish = true;
		// Declining leaves the editing deck untouched and returns to TeamDeck.
		nextSceneName = SceneManager.SceneName.TeamDeck;
	}

	private void OnNextButtonPressed( object param)
	{
		widgetTeamDeck.widgetCommonFooter.DisableBackNextButtons();
		// Accepting copies the current local deck for EditingDeckId into the editing deck before
		// leaving.
		SingletonMono<DeckProxy>.instance.SetEditingDeck(SingletonMono<DeckProxy>.instance.GetLocalDeck(SingletonMono<DeckProxy>.instance.EditingDeckId));
		isFinish = true;
		nextSceneName = SceneManager.SceneName.TeamDeck;
	}

	protected override bool UpdateScene()
	{
		return isFinish;
	}

	protected override void FinishScene()
	{
		if (widgetTeamDeck != null)
		{
			SpawnPoolUtility.SafeDespawn<WidgetTeamDeck>(widgetTeamDeck);
		}
		// The next menu page is set to HomeTop before the scene change.
		MenuFlow.NextPageName = MenuFlow.PageName.HomeTop;
		SceneManager.instance.ChangeScene(nextSceneName, true);
	}

	public void OnHttpSuccess(HttpCommand command, object result)
	{
		// Only auto_formation is handled; any other command leaves the scene without a widget.
		switch (command)
		{
		case HttpCommand.auto_formation:
			InitDeck();
			break;
		}
	}
}
