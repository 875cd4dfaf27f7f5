/*
 * Shows the result of a gacha draw and offers the follow-up actions: step-up next draw, retry,
 * draw again, or going back. InitScene builds the step-up, retry and footer buttons from
 * GachaProxy's last draw and then requests the gacha status. Initialisation finishes only after
 * the status reply has run EndPrepEnd and the drawn players are displayed. One drawn player gets a
 * large card with labels, kadai icons and a navigator bio; several fill a player list. Every
 * button shares the bPushButton lock, and leaving sets nextSceneName and calls
 * StartCloseAnimation, whose isFinish flag ends UpdateScene so FinishScene can change scene.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Menu;
using Torravan;

public class SceneGachaResult : Torravan.SceneTop<SceneGachaResult>
{
	/// <summary>
	/// Player list used only when the draw returned several players.
	/// </summary>
	private PlayerListWindow				playerListScript;
	private GameObject						ui;
	private StepUpGachaNextButton			stepUpButton;
	private SimpleSpriteButton				retryButton;
	private WidgetCommonFooter				widgetCommonFooter;
	/// <summary>
	/// The single drawn player built in ShowSingleGachaItem; CreateKadaiIcons, CheckNaviMessage and
	/// the info button all read it, so they must run after it is set.
	/// </summary>
	private FOX3api.Player					newPlayer;
	/// <summary>
	/// Set by LoadedPlayerItemBig for a single draw, or directly at the end of
	/// ShowMultipleGachaIcons; half of the IsFinishInitScene condition.
	/// </summary>
	private bool							isPlayerLoaded;
	/// <summary>
	/// False from PrepRequest until EndPrepEnd has handled the get_gacha_status reply.
	/// </summary>
	private bool							bPrepEnd;
	/// <summary>
	/// Lock shared by all buttons so only one action runs while a dialog or request is pending;
	/// cancel paths and GachaFailedCallback clear it.
	/// </summary>
	private bool							bPushButton;
	private MenuNavi						menuNavi;

	/// <summary>
	/// Navigator bio split into pages; playerBioId is the index of the next page and only grows,
	/// once per page shown.
	/// </summary>
	private List<string> playerBios;
	private int playerBioId;

	protected override void InitScene()
	{
		SceneShopGachaDetail.CreateResidentAsset();
		this.ui = SingletonMono<SceneManager>.instance.GetNowSceneUI();

		bool showStepUpButton = false;
		bool showRetryButton = false;
		int retryRemainingCount = 0;

		// The StepButton child is looked up unconditionally and deactivated when unused, so it
		// must exist in the scene UI.
		Transform stepUpButtonTransform = this.ui.transform.FindChild("StepButton");
		// ステップアップガチャ
		FOX3api.GachaConfigMeta gachaConfigMeta = GachaProxy.instance.LastGachaConfigMeta;
		// The step-up button appears only when the last config meta belongs to a client event
		// marked isStep; it reuses OnNextButtonPressed as its action.
		if (gachaConfigMeta != null)
		{
			FOX3api.ClientGachaEvent clientGachaEvent = GachaProxy.instance.GetClientGachaEventById( gachaConfigMeta.id );
			if ( clientGachaEvent != null &&
				 clientGachaEvent.isStep )
			{
				showStepUpButton = true;
				this.stepUpButton = StepUpGachaNextButton.Create(stepUpButtonTransform.gameObject,
					this.OnNextButtonPressed);
			}
		}
		stepUpButtonTransform.gameObject.SetActive(showStepUpButton);

		// リトライガチャ
		FOX3api.RetryGacha retryGacha = GachaProxy.instance.GetRetryGacha();
		Transform retryButtonTransform = this.ui.transform.FindChild("RetryButton");
		if ( retryGacha != null )
		{
			showRetryButton = true;
			// This count is captured once here; the footer lambda below passes this value, not a
			// later one, to OnRetryConfirmButtonPressed.
			retryRemainingCount = retryGacha.remainingCount;
			this.retryButton = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(retryButtonTransform.gameObject, OnRetryButtonPressed);
			this.retryButton.SetLabel(LocalizationProxy.instance.GetKey("Gacha.Retry.RemainingCount", retryRemainingCount.ToString()));
			// With no retries left, the button stays visible but disabled, so its label still
			// shows the remaining count of zero.
			if ( retryRemainingCount <= 0 )
			{
				this.retryButton.SetEnable( false, true, false );
			}
		}
		retryButtonTransform.gameObject.SetActive(showRetryButton);

		// フッター
		WidgetCommonFooter.Options footerOptions = new WidgetCommonFooter.Options();
		footerOptions.backType = WidgetCommonFooter.BackType.Normal;
		footerOptions.hideBackground = true;
		// Exactly one footer variant is chosen: step-up shows only Back, retry turns the back slot
		// into a Confirm button that accepts the current card, and a normal draw shows Back plus a
		// "one more time" next button.
		if ( showStepUpButton )
		{
			footerOptions.backButtonLabel = LocalizationProxy.instance.GetKey("Common.Back");
			footerOptions.backButtonPressed = OnBackButtonPressed;
			footerOptions.nextButtonPressed = null;
		}
		else if ( showRetryButton )
		{
			footerOptions.backButtonLabel = LocalizationProxy.instance.GetKey("Common.Confirm");
			footerOptions.backButtonPressed = (object param) =>
			{
				this.OnRetryConfirmButtonPressed(retryRemainingCount);
			};
			footerOptions.nextButtonPressed = null;
		}
		else
		{
			footerOptions.backButtonLabel = LocalizationProxy.instance.GetKey("Common.Back");
			footerOptions.nextButtonLabel = LocalizationProxy.instance.GetKey("Gacha.OneMoreTime");
			footerOptions.backButtonPressed = OnBackButtonPressed;
			footerOptions.nextButtonPressed = OnNextButtonPressed;
			footerOptions.OffSendDisableOnClickAtNext = true;
		}

		this.widgetCommonFooter = WidgetCommonFooter.Create(this.ui, footerOptions);

		// 背景
		MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png");

		// Runs UpdateButton once so the cooldown state is right before the first frame; it returns
		// early when the footer has no next button.
		this.InitButtons();

		// The full-inventory check uses the draw result already held by GachaProxy, so it does not
		// wait for the status request.
		this.CheckPlayersInventory();

		this.bPushButton = false;

		// The mask turned on here blocks input until FinishedFadeInScene turns it off.
		this.PrepRequest();
		MenuCollisionMask.instance.On();
	}

	/// <summary>
	/// Registers this scene's handlers on GachaProxy before sending the status request, so the
	/// get_gacha_status reply reaches GachaResultCallback; later draw and retry-accept replies
	/// arrive through the same handlers.
	/// </summary>
	private void PrepRequest()
	{
		GachaProxy.instance.SetCompleteCallback(this.GachaResultCallback);
		GachaProxy.instance.SetFailedCallback(this.GachaFailedCallback);
		GachaProxy.instance.LoadGachaStatus();

		bPrepEnd = false;
	}
	/// <summary>
	/// Both the status reply and the player display must be done; either one alone keeps the scene
	/// initialising.
	/// </summary>
	protected override bool IsFinishInitScene()
	{
		if (this.bPrepEnd && this.isPlayerLoaded) return true;

		return false;
	}
				
	/// <summary>
	/// Omake items for a retry draw are shown only after the card is accepted, in the
	/// gacha_retry_accept_card branch.
	/// </summary>
	protected override void FinishedFadeInScene()
	{
		// リトライ以外のみオマケカード一覧を表示
		FOX3api.RetryGacha retryGacha = GachaProxy.instance.GetRetryGacha();
		if ( retryGacha == null )
		{
			this.CheckShowOmakeItemsDialog( GachaProxy.instance.ResGachaDraw.omakeItems );
		}

		this.TryShowInfoButton();

		MenuCollisionMask.instance.Off();
	}

	/// <summary>
	/// Only a single draw gets the info button; multiple draws hide it in ShowMultipleGachaIcons.
	/// It is enabled only once the tutorial is finished.
	/// </summary>
	private void TryShowInfoButton()
	{
		if (GachaProxy.instance.IsSingleGacha())
		{
			var go = ui.transform.FindChild("ButtonInfo").gameObject;
			go.SetActive(true);
			var button = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(go, OnInfoButtonPressed, go);
			var isInTutorial = TutorialProxy.instance.IsTutorialFinished;
			button.SetEnable(isInTutorial, false, false);
		}
	}

	/// <summary>
	/// When the list is null or empty the callback runs at once; otherwise it is handed to the
	/// dialog together with the items.
	/// </summary>
	private void CheckShowOmakeItemsDialog( List<FOX3api.ConfigItem> omakeItems, Action callback = null )
	{
		if ( omakeItems != null && 0 < omakeItems.Count )
		{
			GachaOmakeItemsDialog omakeItemsDialog = GachaOmakeItemsDialog.Create(ui);
			omakeItemsDialog.Show(omakeItems, callback);
		}
		else
		{
			if (callback != null)
				callback();
		}
	}

	/// <summary>
	/// Chooses a fallback config from the same group for non-step events. Single and free draws
	/// return null. Otherwise entries costing more than the player's currency are removed and the
	/// last remaining entry is returned. Example: entries costing 100, 300 and 1000 in that order
	/// with 500 on hand drops 1000 and returns the 300 entry. Null also means nothing is
	/// affordable.
	/// </summary>
	private GachaProxy.DrawInfo ResetDrawInfo( FOX3api.GachaConfigMeta gachaConfigMeta)
	{
		// 単発or無料は処理しない
		if ( GachaProxy.instance.IsSingleGacha() || 
			gachaConfigMeta.costType == FOX3api.ConfigCostType.FREE )
		{
			return null;
		}

		List<GachaProxy.DrawInfo> sameGruopSortedList = GachaProxy.instance.GetSameGruopDrawInfoSortedList(gachaConfigMeta);
		int currentPoint = (int)UserProxy.instance.GetLocalCurrency(gachaConfigMeta.costType, gachaConfigMeta.costTicketType);
		sameGruopSortedList.RemoveAll( x => {return x.gachaConfigMeta.costAmount > currentPoint;} ); 
	
		if ( sameGruopSortedList.Count == 0 )
		{
			return null;
		}

		return sameGruopSortedList[sameGruopSortedList.Count-1];
	}

	/// <summary>
	/// Runs on the get_gacha_status reply. It prepares the config used by the next draw, displays
	/// the drawn players, sets the next button state and finally marks preparation done.
	/// </summary>
	private void EndPrepEnd()
	{
		int lastPlayGachaGroupId = GachaProxy.instance.LastGachaGroupId;

		FOX3api.GachaConfigMeta gachaConfigMeta = GachaProxy.instance.LastGachaConfigMeta;
		if ( gachaConfigMeta != null )
		{
			int gachaEventId = gachaConfigMeta.id;
			FOX3api.ClientGachaEvent clientGachaEvent = GachaProxy.instance.GetClientGachaEventById(gachaEventId);
			if ( clientGachaEvent != null )
			{
				// A non-negative nextStep indexes clientGachaEvent.metas; the button shows
				// nextStep+1, so index 2 is displayed as step 3.
				int nextStep = HomeProxy.instance.GetGachaNextStep( lastPlayGachaGroupId, gachaEventId );
				// 次ステップの排出情報がある場合は更新する
				if (nextStep >= 0)
				{
					FOX3api.GachaConfigMeta nextGachaConfigMeta = clientGachaEvent.metas[nextStep];
					GachaProxy.instance.SetLastGachaConfigMeta(nextGachaConfigMeta);
					stepUpButton.SetNextStep(nextStep+1, GachaProxy.instance.GetCost(nextGachaConfigMeta));
				}
				else	// ステップアップでない場合は１つ目の排出情報に戻す
				{
					FOX3api.GachaConfigMeta defaultGachaConfigMeta = clientGachaEvent.metas[0];
					// Without a step, the proxy is reset to metas[0] or to the affordable
					// same-group entry. Only the latter also changes the event and sheet, and
					// replaces the local gachaConfigMeta used by the cost check below.
					GachaProxy.DrawInfo minimumDrawInfo = ResetDrawInfo(defaultGachaConfigMeta);
					if ( minimumDrawInfo == null )
					{
						GachaProxy.instance.SetLastGachaConfigMeta(defaultGachaConfigMeta);
					}
					else
					{
						gachaConfigMeta = minimumDrawInfo.gachaConfigMeta;
						GachaProxy.instance.SetLastGachaConfigMeta(gachaConfigMeta);
						GachaProxy.instance.SetLastGachaEventAndSheet( minimumDrawInfo.gachaEvent.eventMeta.eventId, minimumDrawInfo.gachaEvent.id);
					}					
				}
			}
		}

		if ( GachaProxy.instance.IsSingleGacha() )
		{
			this.ShowSingleGachaItem();
		}
		else
		{
			this.ShowMultipleGachaIcons();
		}


		// For a free config both values stay 0, so only the remaining count decides the next
		// button. Example: 250 on hand against a cost of 300 disables it even with draws left.
		long lastGachaCost = 0;
		long currentPoint = 0;
		if ( gachaConfigMeta.costType != FOX3api.ConfigCostType.FREE )
		{
			currentPoint = UserProxy.instance.GetLocalCurrency(gachaConfigMeta.costType, gachaConfigMeta.costTicketType);
			lastGachaCost = GachaProxy.instance.GetCost(gachaConfigMeta);
		}

		FOX3api.CountAndResetTime cart = HomeProxy.instance.GetGachaCountAndResetTime(gachaConfigMeta.id);

		widgetCommonFooter.SetNextButtonState(currentPoint >= lastGachaCost &&
											  cart.remainingCount > 0);

		this.bPrepEnd = true;
		return ;
	}


	/// <summary>
	/// Any returned player with inventoryId -1 means the inventory was full; one dialog is shown
	/// however many players are affected.
	/// </summary>
	private void CheckPlayersInventory()
	{
		var drawOutDto = GachaProxy.instance.ResGachaDraw;

		bool hasFullInventory = false;
		foreach( FOX3api.PlayerReturnType playerR in drawOutDto.players )
		{
			if( playerR.inventoryId == -1 )
			{
				hasFullInventory = true;
				break;
			}
		}

		if( hasFullInventory == true )
		{
			this.ShowFullInventoryDialog();
		}
	}

	/// <summary>
	/// Releases the input mask and the button lock so the user can act again after a failed
	/// request.
	/// </summary>
	private void GachaFailedCallback(HttpResponseError err)
	{
		MenuCollisionMask.instance.Off();
		this.bPushButton = false;
	}

	/// <summary>
	/// Tutorial steps return to the previous screen through the normal back path.
	/// </summary>
	private void TutorialDelegate( TutorialProxy.TUTORIAL_STEP currentStep )
	{
		this.OnBackButtonPressed(null);
	}

	private void GachaResultCallback(HttpCommand command, object dto)
	{
		switch (command)
		{
		// A new draw arrived, from RepeatLastGacha via retry or draw again, so the scene closes
		// toward ShopGachaDetail; FinishScene keeps the resident assets for that scene.
		case HttpCommand.gacha_draw:
			MenuCollisionMask.instance.Off();
			TransitionManager.instance.PlayLoadingAnimation();
			nextSceneName = SceneManager.SceneName.ShopGachaDetail;
			this.StartCloseAnimation();
			if ( !TutorialProxy.instance.IsTutorialFinished &&
				 TutorialProxy.instance.CurrentStep == TutorialProxy.TUTORIAL_STEP.GACHA_RESULT_1 )
			{
				TutorialHelper.instance.ProgressTutorial(null, null, null);
			}
			break;

		// The retry card was accepted, so pending omake items are shown before leaving.
		case HttpCommand.gacha_retry_accept_card:
			// ムービー見終わった
			MenuCollisionMask.instance.Off();

			// オマケカード一覧を表示
			this.CheckShowOmakeItemsDialog( GachaProxy.instance.ResGachaDraw.omakeItems, () =>
			{
				// ガチャトップに戻る
				if ( !TutorialProxy.instance.IsTutorialFinished )
				{
					if ( TutorialProxy.instance.CurrentStep == TutorialProxy.TUTORIAL_STEP.GACHA_RESULT_1 )
					{
						// Moves the tutorial from result step 1 to step 2 before progressing;
						// TutorialDelegate then leaves through OnBackButtonPressed.
						TutorialProxy.instance.CurrentStep = TutorialProxy.TUTORIAL_STEP.GACHA_RESULT_2;
					}
					TutorialHelper.instance.ProgressTutorial(null, TutorialDelegate);
				}
				else
				{
					this.GotoGachaTop();
				}
			});

			break;

		case HttpCommand.get_gacha_status:
			this.EndPrepEnd();
			break;

		default:
			break;
		}
	}

	private void InitButtons()
	{
		this.UpdateButton();
	}

	/// <summary>
	/// Called every frame from UpdateScene. While the event's interval expire time lies in the
	/// future the next button is hidden, and it is shown again once that time passes. Example:
	/// expiry 30 seconds after server time gives span 30 and hides it. Without an expire time the
	/// visibility is left unchanged.
	/// </summary>
	private void UpdateButton()
	{
		if (this.widgetCommonFooter.NextButton == null)
			return;

		FOX3api.GachaConfigMeta gachaConfigMeta = GachaProxy.instance.LastGachaConfigMeta;
		if ( gachaConfigMeta != null )
		{
			// クールタイムで押せない角度があったので今回ガチャのイベントかどうかを調べる
			int gachaEventId = gachaConfigMeta.id;
			if (HomeProxy.instance.HasGachaIntervalExpireTime(gachaEventId))
			{
				DateTime serverTime = HttpSendRequest.GetCurrentDateTime();
				DateTime intervalExpireTime = HttpSendRequest.ConvertLongToDateTime(HomeProxy.instance.GetGachaIntervalExpireTime(gachaEventId));
				TimeSpan span = intervalExpireTime - serverTime;
				if ( span.TotalSeconds > 0 )
				{
					this.widgetCommonFooter.NextButton.gameObject.SetActive(false);
				}
				else
				{
					this.widgetCommonFooter.NextButton.gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Checks finish and lock, takes the lock, then asks for confirmation; both dialog buttons call
	/// the same handler, which switches on the button position.
	/// </summary>
	private void OnRetryButtonPressed(System.Object param)
	{
		if ( this.isFinish )
		{
			return;
		}

		if ( bPushButton )
		{
			return;
		}

		bPushButton = true;

		DialogYesNo.InitParam	   initParam = DialogYesNo.InitParam.Create(DialogBase.InitParam.defaultSize,
			LocalizationProxy.instance.GetKey("Gacha.Retry.Dialog.RetryTitle"),
			LocalizationProxy.instance.GetKey("Gacha.Retry.Dialog.RetryMessage", GachaProxy.instance.ResGachaDraw.retryGacha.remainingCount.ToString()),
			OnRetryYesNoButtonPressed,
			OnRetryYesNoButtonPressed,
			null, null, "Normal");

		DialogYesNo retryDlg = DialogYesNo.Create(this.ui, initParam);

		retryDlg.ChangeParentResident();
	}
	/// <summary>
	/// Right sends a retry draw and disables the retry button; the lock stays set until the
	/// gacha_draw reply moves the scene on. Left only releases the lock.
	/// </summary>
	private void OnRetryYesNoButtonPressed(System.Object param)
	{
		DialogBase.CurrentClose();

		switch ((DialogYesNo.ButtonPosition)param)
		{
			case DialogYesNo.ButtonPosition.Left:	// リトライしない
				this.bPushButton = false;
				break;
			case DialogYesNo.ButtonPosition.Right:	// リトライする
				MenuCollisionMask.instance.On();

				GachaProxy.instance.RepeatLastGacha(true);
				this.retryButton.SetEnable( false, true, false );

				break;
		}
	}

	private void OnRetryZeroCountConfirmButtonPressed(System.Object param)
	{
	}

	/// <summary>
	/// remainingCount is the value captured in InitScene. At zero, an OK-only dialog accepts the
	/// current card; otherwise a yes/no dialog asks first.
	/// </summary>
	private void OnRetryConfirmButtonPressed(int remainingCount)
	{
		if ( this.isFinish )
		{
			return;
		}

		if ( bPushButton )
		{
			return;
		}

		bPushButton = true;

		// 残り回数が0回だったら１つ前に戻る
		if (remainingCount <= 0)
		{
			DialogOk.InitParam initParam = DialogOk.InitParam.Create(DialogBase.InitParam.defaultSize,
				LocalizationProxy.instance.GetKey("Gacha.Retry.Dialog.ConfirmTitle"),
				LocalizationProxy.instance.GetKey("Gacha.Retry.Dialog.ZeroCountConfirmMessage"),
				OnRetryZeroCountConfirmYesNoButtonPressed, 
				null,
		        "Normal");
			DialogOk dlg = DialogOk.Create(ui, initParam);
			dlg.ChangeParentResident();
		}
		else
		{
			DialogYesNo.InitParam initParam = DialogYesNo.InitParam.Create(DialogBase.InitParam.defaultSize,
				LocalizationProxy.instance.GetKey("Gacha.Retry.Dialog.ConfirmTitle"),
				LocalizationProxy.instance.GetKey("Gacha.Retry.Dialog.ConfirmMessage"),
				OnRetryConfirmYesNoButtonPressed,
				OnRetryConfirmYesNoButtonPressed,
				null, null, "Normal");
			DialogYesNo dlg = DialogYesNo.Create(ui, initParam);
			dlg.ChangeParentResident();
		}
	}

	/// <summary>
	/// Accepts the current card without further choice; the reply is handled in the
	/// gacha_retry_accept_card branch.
	/// </summary>
	private void OnRetryZeroCountConfirmYesNoButtonPressed(System.Object param)
	{
		DialogBase.CurrentClose();

		MenuCollisionMask.instance.On();
		GachaProxy.instance.GachaRetryAcceptCard();
	}

	/// <summary>
	/// Right sends the accept request. During the tutorial the lock is released, because the
	/// tutorial path later reaches OnBackButtonPressed, which returns early while bPushButton is
	/// set.
	/// </summary>
	private void OnRetryConfirmYesNoButtonPressed(System.Object param)
	{
		DialogBase.CurrentClose();

		switch ((DialogYesNo.ButtonPosition)param)
		{
			case DialogYesNo.ButtonPosition.Left:	// リトライを受け入れない
				this.bPushButton = false;
				break;
			case DialogYesNo.ButtonPosition.Right:	// リトライを受け入れる
				MenuCollisionMask.instance.On();

				GachaProxy.instance.GachaRetryAcceptCard();
				if ( !TutorialProxy.instance.IsTutorialFinished )
				{
					this.bPushButton = false;
				}

				break;
		}
	}

	/// <summary>
	/// Same guards as the other buttons in the opposite order; either one makes the press a no-op.
	/// </summary>
	private void OnBackButtonPressed(System.Object param)
	{
		if ( this.bPushButton )
		{
			return;
		}

		if ( this.isFinish )
		{
			return;
		}

		this.bPushButton = true;

		this.GotoGachaTop();

		return ;
	}

	/// <summary>
	/// During the tutorial the next scene is Home without a rollback. Otherwise it rolls back to
	/// the free or paid gacha top, depending on whether the last gacha was free.
	/// </summary>
	private void GotoGachaTop()
	{
		if ( !TutorialProxy.instance.IsTutorialFinished )
		{
			nextSceneName = SceneManager.SceneName.Home;

		}
		else
		{
			nextSceneName = GachaProxy.instance.IsLastGachaFree() ?
				SceneManager.SceneName.ShopGachaFree : SceneManager.SceneName.ShopGacha;
			SceneManager.instance.RollbackScene(nextSceneName);
		}

		this.StartCloseAnimation();
	}

	/// <summary>
	/// A single draw finishes only when the close animation's "finish" event fires; a multiple draw
	/// finishes at once. UpdateScene returns isFinish, which ends the scene.
	/// </summary>
	private void StartCloseAnimation()
	{
		if (GachaProxy.instance.IsSingleGacha())
		{
			GameObject gachaResultAnimation = ui.transform.FindChild("GachaResultUIPlate/GachaResultAnimation").gameObject;
			Animator gachaResultAnimator = gachaResultAnimation.GetComponent<Animator>();
			// Plays the close clip from its start on the default layer, -1.
			gachaResultAnimator.Play( "GachaResultDeta_Close", -1, 0f );

			AnimatorEventHelper animatorEventHelper = gachaResultAnimation.GetComponent<AnimatorEventHelper>();
			animatorEventHelper.AddEvent("finish", OnFinishCloseAnimation);
		}
		else
		{
			this.isFinish = true;
		}

		return ;
	}

	private void OnFinishCloseAnimation()
	{
		this.isFinish = true;
	}

	/// <summary>
	/// Free and paid draws use different check functions and message keys. When the check passes, a
	/// confirmation dialog whose answer goes to OnRepeatLastGacha follows. The OnClickNoCost
	/// handlers are passed for the dialog each check may show.
	/// </summary>
	private void OnNextButtonPressed(System.Object param)
	{
		if ( this.isFinish )
		{
			return;
		}

		if ( this.bPushButton )
		{
			return;
		}

		this.bPushButton = true;

		FOX3api.GachaConfigMeta lastGachaConfigMeta = GachaProxy.instance.LastGachaConfigMeta;
		if ( GachaProxy.instance.IsLastGachaFree() )
		{
			// 通貨所持数を表示する
			long currentPoint = UserProxy.instance.GetLocalCurrency(lastGachaConfigMeta.costType, lastGachaConfigMeta.costTicketType);
			bool dlgOk = SceneShopGachaFree.CheckAndCallDialogGachaDraw(this.gameObject,
				LocalizationProxy.instance.GetKey( "GachaTop.NoCostDialog.Title" ),
				LocalizationProxy.instance.GetKey( "GachaTop.NoCostDialog.ForFreeMessage" , lastGachaConfigMeta.noCostText),
				currentPoint,
				GachaProxy.instance.GetCost( lastGachaConfigMeta ),
				OnClickNoCostFreeDialog );

			if ( dlgOk )
			{
				SceneShopGacha.ShowGachaConfirmationDialog(this.gameObject, currentPoint, lastGachaConfigMeta, OnRepeatLastGacha );              
			}
		}
		else
		{
			// 通貨所持数を表示する
			long currentPoint = UserProxy.instance.GetLocalCurrency(lastGachaConfigMeta.costType, lastGachaConfigMeta.costTicketType);
			bool dlgOk = SceneShopGacha.CheckAndCallDialogGachaDraw(this.gameObject,
				LocalizationProxy.instance.GetKey( "GachaTop.NoCostDialog.Title" ),
				LocalizationProxy.instance.GetKey( "GachaTop.NoCostDialog.ForPaidMessage" , lastGachaConfigMeta.noCostText),
				currentPoint,
				GachaProxy.instance.GetCost( lastGachaConfigMeta ),
				OnClickNoCostPaidDialog );

			if ( dlgOk )
			{
				SceneShopGacha.ShowGachaConfirmationDialog(this.gameObject, currentPoint, lastGachaConfigMeta, OnRepeatLastGacha );              
			}
		}
	}

	private void OnRepeatLastGacha(System.Object param)
	{
		// Only Right sends the draw, whose reply arrives as gacha_draw. Any other position falls
		// through to the cancel case and releases the lock. The dialog is closed in every case.
		DialogYesNo.ButtonPosition btnPos = (DialogYesNo.ButtonPosition)param;
		switch ( btnPos )
		{
			case DialogYesNo.ButtonPosition.Right:
				// OK(もう一度ガチャを引く)
				MenuCollisionMask.instance.On();
				GachaProxy.instance.RepeatLastGacha(false);
				break;
			default:
			case DialogYesNo.ButtonPosition.Left:
				// キャンセル
				this.bPushButton = false;
				break;
		}
		DialogBase.CurrentClose();
	}

	/// <summary>
	/// Right leaves for the coin shop. nextSceneName can be set after StartCloseAnimation because
	/// FinishScene reads it only later. Left releases the lock.
	/// </summary>
	private void OnClickNoCostPaidDialog(System.Object param)
	{
		DialogYesNo.ButtonPosition btnPos = (DialogYesNo.ButtonPosition)param;
		switch ( btnPos )
		{
			case DialogYesNo.ButtonPosition.Right:
				//ing:0028108 ショップ画面へ行く前にダイアログを閉じてフェードインで表示されないようにする
				DialogBase.CurrentClose();
				this.StartCloseAnimation();
				ShopProxy.instance.mode = ShopProxy.Mode.Coin;
				nextSceneName = SceneManager.SceneName.ShopCoin;
				break;
			case DialogYesNo.ButtonPosition.Left:
				this.bPushButton = false;
				break;
		}
	}

	/// <summary>
	/// Also the OK handler of the full-inventory dialog; there it just closes the dialog.
	/// </summary>
	private void OnClickNoCostFreeDialog(System.Object param)
	{
		DialogBase.CurrentClose();

		this.bPushButton = false;
	}


	// プレイヤー所持数上限になったダイアログ表示
	private void ShowFullInventoryDialog()
	{
		DialogOk.InitParam okdlgInitParam = DialogOk.InitParam.Create(
			DialogBase.InitParam.defaultSize,
		LocalizationProxy.instance.GetKey("InventoryPlayers.InventoryFull"),
		LocalizationProxy.instance.GetKey("InventoryPlayers.InventoryFullPlayersToPresentBox"),
		OnClickNoCostFreeDialog,
		null,
		"Normal");

		DialogOk.Create(ui, okdlgInitParam);
	}

	
	/// <summary>
	/// Uses only the first returned player and first animation effect; the assert requires at least
	/// one effect. isPlayerLoaded is set later by LoadedPlayerItemBig.
	/// </summary>
	private void ShowSingleGachaItem()
	{
		GameObject playerGo = ui.transform.FindChild("PlayerItemBig").gameObject;
		FOX3api.GachaDrawOutDto res = GachaProxy.instance.ResGachaDraw;
		this.newPlayer = PlayerAPIUtility.ConvertPlayerRewardToPlayer(res.players[0].player);
		PlayerItemBig pib = PlayerItemBig.Spawn(playerGo, this.newPlayer, useEffect: true, loadedCallback: LoadedPlayerItemBig);

		DebugUtils.Assert( res.animationEffects.Count > 0 );
		this.newPlayer.boost = res.animationEffects[0].statsBoost;

		// The boost effect is forced only when the draw's animation effect carried a stats boost.
		if (this.newPlayer.boost != null)
		{
			// ブースト演出を再生
			pib.ForceBoostEffect(true);
		}

		FOX3api.ConfigPlayer configPlayer = PlayerProxy.instance.GetPlayerByConfigId(this.newPlayer.id);
		FOX3api.ConfigPlayerTeam configPlayerTeam = PlayerProxy.instance.GetConfigPlayerTeam(configPlayer.teamId);
		FOX3api.ConfigRarity configRarity = PlayerProxy.instance.GetConfigRarityForId(this.newPlayer.rarity);

		// 以下はカテゴリ、リーグ、クラブで使われている。ここにあるのが良いかはわからない。
		this.newPlayer.kadaiSkills = KadaiProxy.instance.CreateEmptyKadaisFromConfigPlayer(configPlayer);

		this.CreateKadaiIcons();

		GameObject gachaResultUIPlate = ui.transform.FindChild("GachaResultUIPlate").gameObject;
		GameObject gachaResultAnimation = gachaResultUIPlate.transform.FindChild("GachaResultAnimation").gameObject;
		UILabel nationalNameLabel = gachaResultAnimation.transform.FindChild("MainBase/Nationality/Label_NationalityName").gameObject.GetComponent<UILabel>();
		UILabel playerNameLabel = gachaResultAnimation.transform.FindChild("MainBase/Label_PlayerName").gameObject.GetComponent<UILabel>();
		UILabel leagueNameLabel = gachaResultAnimation.transform.FindChild("LeagueDetaBase/Label_LeagueName").gameObject.GetComponent<UILabel>();
		UILabel teamNameLabel = gachaResultAnimation.transform.FindChild("TeamDetaBase/Label_TeamName").gameObject.GetComponent<UILabel>();
		nationalNameLabel.text = PlayerProxy.instance.GetPlayerNationalityName(configPlayer.nationalityId);
		playerNameLabel.text = configPlayer.name;
		bool isCoach = PlayerProxy.instance.isPlayerCoach(this.newPlayer.id);
		// Coaches get empty team and league labels, and no league or club icon is loaded for them.
		if ( isCoach )
		{
			teamNameLabel.text = String.Empty;
			leagueNameLabel.text = String.Empty;
		}
		else
		{
			teamNameLabel.text = configPlayerTeam.name;
			leagueNameLabel.text = PlayerProxy.instance.GetPlayerLeagueName(configPlayer.leagueId);

			PlayerItemTextureLoader.instance.LoadPlayerLeagueTexture(configPlayer.leagueId, 0, 
				(Texture2D texture) => 
			{
				gachaResultAnimation.transform.FindChild("LeagueDetaBase/Tex_LeagueIcon").gameObject.GetComponent<UITexture>().mainTexture = texture;
			});

			PlayerItemTextureLoader.instance.LoadBigPlayerClubTexture(configPlayer.teamId, 0, 
			(Texture2D texture) => 
			{
				gachaResultAnimation.transform.FindChild("TeamDetaBase/Tex_LeagueIcon").gameObject.GetComponent<UITexture>().mainTexture = texture;
			});
		}

		// League, club and rarity textures arrive through callbacks and may appear after the plate
		// is shown; the flag loads synchronously.
		PlayerItemTextureLoader.instance.GetRarityIconTexture(configRarity.stars,
			(Texture2D texture) => 
		{
			gachaResultAnimation.transform.FindChild("MainBase/Tex_RarityStar").gameObject.GetComponent<UITexture>().mainTexture = texture;
		});

		Texture2D nationalFlagTex = PlayerItemTextureLoader.instance.LoadNationalFlagImageTexture(configPlayer.nationalityId);
		gachaResultAnimation.transform.FindChild("MainBase/Nationality/Tex_NationalityIcon").gameObject.GetComponent<UITexture>().mainTexture = nationalFlagTex;

		gachaResultUIPlate.SetActive(true);
		
		this.CheckNaviMessage();
	}


	// 複数件引いたので選手一覧で表示する
	private void ShowMultipleGachaIcons()
	{
		// メニューヘッダーの表示
		var menuHeader = Header.MenuHeader.ShowInGameObject(ui, false);
		menuHeader.SetPointMode(Header.MenuHeader.PointMode.Training);
		// tipsy 021777 Android/iOS バックキーで破棄ののでガチャ選択画面に戻る
		if (TutorialProxy.instance.IsInTutorial || GachaProxy.instance.GetRetryGacha() != null)
		{
			menuHeader.GlobalMenuButtonSetEnable(false);
		}

		// ここから選手一覧のセットアップ
		this.playerListScript = ui.transform.FindChild("PlayerListWindow").gameObject.GetComponent<PlayerListWindow>();
		this.playerListScript.gameObject.SetActive(true);

		this.playerListScript.tapMode = PlayerListWindow.TapMode.SINGLE_TAP;

		FOX3api.GachaDrawOutDto res = GachaProxy.instance.ResGachaDraw;
		int playerCount = res.players.Count;
		DebugUtils.Assert( res.animationEffects.Count == playerCount );

		FOX3api.Player[] playerArray = new FOX3api.Player[playerCount];
		for (int i = 0; i < playerCount; ++i)
		{
			playerArray[i] = PlayerAPIUtility.ConvertPlayerRewardToPlayer(res.players[i].player);
			FOX3api.ConfigPlayer configPlayer = PlayerProxy.instance.GetPlayerByConfigId(playerArray[i].id);
			playerArray[i].kadaiSkills = KadaiProxy.instance.CreateEmptyKadaisFromConfigPlayer(configPlayer);
			playerArray[i].boost = res.animationEffects[i].statsBoost;

		}

		PlayerListWindow.SetPlayersOnList(playerArray, false);
		this.playerListScript.showAsPopPup = true;
		this.playerListScript.InitVisuals(SceneManager.instance.GetNowSceneName());

		this.playerListScript.SetLineAndPagerPositionY( -500 );

		// Every listed icon is marked new with boost display enabled, and the list filter is
		// hidden.
		PlayerItemSpecialIconSetup specialIconSetup = new PlayerItemSpecialIconSetup();
		specialIconSetup.isNew = true;
		specialIconSetup.boostStatus = PlayerItemEnums.BoostStatus.ENABLED;
		this.playerListScript.IconSetup = specialIconSetup;

		WidgetCommonFilter filter = this.playerListScript.GetWidgetCommonFilter();
		filter.gameObject.SetActive( false );

		// 詳細表示ボタン
		var infoGo = ui.transform.FindChild("ButtonInfo").gameObject;
		infoGo.SetActive(false);
		
		this.isPlayerLoaded = true;
	}

	private void LoadedPlayerItemBig( PlayerItemBig pib )
	{
		this.isPlayerLoaded = true;
	}

	
	/// <summary>
	/// Fills the children KadaiIcon01, KadaiIcon02 and so on in skill order, then re-lays them out.
	/// One icon moves to KadaiIcon02's position, two sit at x -90 and +90, and three or more keep
	/// their authored positions.
	/// </summary>
	private void CreateKadaiIcons()
	{		
		List<KadaiItem> kadaiIconObjects = new List<KadaiItem>();
		List<KadaiProxy.PlayerKadai>.Enumerator enumerator = KadaiProxy.instance.GetSkillsFromPlayer(this.newPlayer).GetEnumerator();
		Transform kadaiIconRoot = ui.transform.FindChild("KadaiIcon");
		kadaiIconRoot.gameObject.SetActive(true);
		int index = 1;
		while ( enumerator.MoveNext() )
		{
			KadaiItem kadaiIcon = KadaiItem.Create(kadaiIconRoot.FindChild("KadaiIcon0" + index).gameObject, enumerator.Current.kadaiId);
			kadaiIcon.WithKadaiNameLabel( enumerator.Current.configKadaiItem.name );
			kadaiIcon.SetupShow(KadaiItem.ShowType.UniqueNonLearning);
			kadaiIconObjects.Add(kadaiIcon);
			++index;			
		}
		
		switch ( kadaiIconObjects.Count )
		{
			case 1:
				kadaiIconObjects[0].transform.parent.localPosition = kadaiIconRoot.FindChild("KadaiIcon02").localPosition;
				break;
			case 2:
				kadaiIconObjects[0].transform.parent.SetLocalPositionX(-90);
				kadaiIconObjects[1].transform.parent.SetLocalPositionX(90);	
				break;
			default:
				break;
		}
		
	}

	/// <summary>
	/// Looks up the navigator bio by the drawn player's config id; bios of length 0 or 1 are
	/// ignored. The rest are split into pages and shown.
	/// </summary>
	private void CheckNaviMessage()
	{
		FOX3api.ConfigNavigators navigators = ServerMasterData.GetDatabase().ConfigNavigators;
		var naviPlayerBios = navigators.configNaviPlayerBio;
		if (navigators.configNaviPlayerBio == null)
		{
			return;
		}
		var naviPlayerBio = naviPlayerBios.Find(x => x.id == newPlayer.id);
		if (naviPlayerBio != null && naviPlayerBio.briefBio.Length > 1)
		{
			playerBios = MenuNavi.SplitComment(naviPlayerBio.briefBio);
			ShowNavi();
		}
	}

	/// <summary>
	/// Creates the navigator with background and collision mask, shows the first page, then moves
	/// it onto the NGUITOP layer.
	/// </summary>
	private void ShowNavi()
	{
		var option = new MenuNavi.Options();
		option.useBG = true;
		option.useCollisionMask = true;
		this.menuNavi = MenuNavi.Create(this.gameObject, option, MenuNavi.Mode.Common);
		this.menuNavi.ShowByConditionName("COMMON_NAVI");
		this.menuNavi.SetOnClickCommentCallback(OnTapNavi);
		this.menuNavi.Open();
		ShowNaviMessage();
		
		GameObjectHelper.ChangeLayer(menuNavi.gameObject, (int)LayerDef.Layer.NGUITOP);
	}

	/// <summary>
	/// Shows the page at playerBioId and advances the index; does nothing once all pages are shown.
	/// </summary>
	private void ShowNaviMessage()
	{
		if (this.playerBios != null && this.playerBios.Count > this.playerBioId)
		{
			this.menuNavi.SetMessage(this.playerBios[this.playerBioId]);
			++this.playerBioId;
		}
	}

	/// <summary>
	/// Each tap shows the next page. After the last page the navigator is destroyed and nulled, so
	/// later taps return early.
	/// </summary>
	private void OnTapNavi()
	{
		if (this.menuNavi == null)
		{
			return;
		}

		if ((this.playerBios != null && this.playerBios.Count > this.playerBioId))
		{
			this.ShowNaviMessage();
		}
		else
		{
			this.menuNavi.Destroy();
			this.menuNavi = null;
		}
	}

	/// <summary>
	/// Hides the footer while the detail widget is open; the widget's close callback shows it
	/// again.
	/// </summary>
	private void OnInfoButtonPressed(System.Object param)
	{
		if (isFinish)
		{
			return;
		}
		widgetCommonFooter.gameObject.SetActive(false);
		WidgetPlayerListDetail.Create(newPlayer, () =>
		{
			widgetCommonFooter.gameObject.SetActive(true);
		});
	}

	/// <summary>
	/// Re-checks the cooldown every frame so the next button reappears when the interval expires
	/// while the scene is open.
	/// </summary>
	protected override bool UpdateScene()
	{

		// vault:0016953 ガチャの進行スピードが持ち時間を越えるとボタンが押せないのが直そうと思ったら出現タイミング直したよっていわれたので修正
		this.UpdateButton();

		return this.isFinish;
	}

	/// <summary>
	/// Unregisters the complete callback so later replies do not reach this scene. Resident assets
	/// created in InitScene are freed unless the next scene is ShopGachaDetail, which uses them.
	/// </summary>
	protected override void FinishScene()
	{
		GachaProxy.instance.SetCompleteCallback(null);

		// 次のステートが詳細じゃない場合リソースを開放する
		if ( nextSceneName != SceneManager.SceneName.ShopGachaDetail )
		{
			SceneShopGachaDetail.FreeResidentAsset();
		}
		
		SceneManager.instance.ChangeScene( this.nextSceneName, true );
	}

}
