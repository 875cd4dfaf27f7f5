/*
 * Shows the confirmation screen before a challenge story starts: the player's ability plate, the
 * ticket cost, the training turns, the current head coach with the contract time left, and up to
 * three special-training plates. InitScene builds the header and reads the selected story, then
 * IsFinishInitScene runs Setup once to build the footer and fill the widgets. Pressing next
 * records the local ticket and stamina-item counts, and CheckCost then starts the challenge,
 * offers a recovery item or offers the shop. A successful start_challenge response sets isFinish
 * and nextSceneName, which UpdateScene reports so FinishScene can change scene.
 */
using UnityEngine;
using System.Collections.Generic;

using Torravan;
using Menu;
using FOX3api;

public class SceneChallengeKadaiReady : SceneTop<SceneChallengeKadaiReady> {
	const int DISP_KADAI_WIDGET_MAX = 5;
	const int REWARD_MAX = 5;
	const float REWARD_DEALY_SEC = 0.0f;

	private GameObject ui;
	/// <summary>
	/// Set at the end of InitScene; IsFinishInitScene keeps returning false until then.
	/// </summary>
	private bool bPrepEnd = false;
	/// <summary>
	/// Guards Setup so the footer and widgets are created only once, even if IsFinishInitScene is
	/// polled again.
	/// </summary>
	private bool bSetup = false;
	private Transform topTrans;
	private ConfigChallengeStory nowStory; 
	/// <summary>
	/// Stays null until Setup finds the label, so the per-frame refresh in UpdateScene does nothing
	/// before then.
	/// </summary>
	private UILabel uiKadaiHeadCoachExpirationRemainLabel = null;
	/// <summary>
	/// preRecoveryItemNum and preCost hold the counts taken before a check, and the item-use result
	/// dialog shows them as the "before" values.
	/// </summary>
	private int preRecoveryItemNum;
	private int preCost;
	
	protected override void InitScene() {
		ui = SingletonMono<SceneManager>.instance.GetNowSceneUI();

		// ヘッダ/フッタ類作成
		Header.MenuHeader.ShowInGameObject(ui, false);
		WidgetCommonTitleBar.Create(ui, "Icons_Challenge", SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.KadaiReady.Header"));

		SingletonMono<MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png");
	
		topTrans = ui.transform.FindChild("Top");
		nowStory = SingletonMono<MatchProxy>.instance.selectedChallengeStory;

		// プレイヤー能力値表示
		Transform widgetTrans = topTrans.FindChild("PlayerAbility/WidgetChallengeKadaiConfirmPlate");
		if (widgetTrans != null) {
			WidgetKadaiPlayerChallengeConfirmPlate widget = widgetTrans.GetComponent<WidgetKadaiPlayerChallengeConfirmPlate>();
			WidgetKadaiPlayerChallengeConfirmPlate.InitParam param = new WidgetKadaiPlayerChallengeConfirmPlate.InitParam();
			// Index 0 assumes the selected kadai list is not empty; an empty list throws here.
			param.playerKadai = SingletonMono<ChallengeProxy>.instance.SelectedChallengeKadaiList[0].playerKadai;
			widget.Setup(param);
		}

		bSetup = false;
		bPrepEnd = true;
	}
	
	protected override bool IsFinishInitScene() {
		if(bPrepEnd == true) {
			Setup();
			return true;
		}

		return false;
	}


	private void Setup() {
		if(bSetup == true) {
			return;
		}
		bSetup = true;

		// フッタ作成
		SetupFooter();

		// 各種スタミナ表示
		Transform paramTrans = topTrans.FindChild("Coaching");
		if (paramTrans != null) {
			Transform labelTrans = paramTrans.FindChild("StaminaValue");
			if (labelTrans != null) {
				// Shows the story's required tickets, not the player's current count.
				labelTrans.GetComponent<UILabel>().text = GetRequiredCost().ToString();
			}

			labelTrans = paramTrans.FindChild("DayValue");
			if (labelTrans != null) {
				labelTrans.GetComponent<UILabel>().text = nowStory.trainingTurns.ToString();
			}
		}

		// ヘッドコーチ情報
		Transform hcTrans = topTrans.FindChild("HeadCoach");
		if (hcTrans != null) {
			KadaiManager manager = SingletonMono<KadaiProxy>.instance.GetCurrentKadaiManager();
			ConfigKadaiManager config = SingletonMono<KadaiProxy>.instance.GetConfigKadaiManagerById(manager.managerId);
			KadaiManagerItem item= KadaiManagerItem.Create(hcTrans.gameObject, new KadaiManagerItem.Options {
				configKadaiManager = config,
				faceType = KadaiManagerItem.FaceType.Normal,
				scale = new Vector2(1.0f, 1.0f)
			});

			//Widgetの奥行（Depth）を一段前に表示
			UIWidget widget = item.gameObject.GetComponent<UIWidget>();
			// Depth 20 places the head coach widget in front of the others on the plate.
			widget.depth = 20;

			Transform paramsTrans = topTrans.FindChild("Params");
			if (paramsTrans != null) {
				paramsTrans.FindChild("LabelName").GetComponent<UILabel>().text = config.name;
				
				// 契約残り時間
				uiKadaiHeadCoachExpirationRemainLabel = paramsTrans.FindChild("LabelRemain").GetComponent<UILabel>();
				// Filled at once here and then refreshed every frame by UpdateScene.
				UpdateHeadCoachExpiration();
			}
		}

		// 特訓表示
		GameObject[] spPlate = new GameObject[3];
		Transform spTrans = topTrans.FindChild("SpPlate");
		for (int i = 0; i < spPlate.Length; i++) {
			// {0:00} gives SpPlate01, SpPlate02 and SpPlate03; if a child is missing, FindChild
			// returns null and .gameObject throws.
			spPlate[i] = spTrans.FindChild(string.Format("SpPlate{0:00}", (i + 1))).gameObject;
		}

		// With no CSV, all three plates are hidden.
		if (string.IsNullOrEmpty(nowStory.specialPatternCSV) == true) {
			// 特訓なし
			for (int i = 0; i < spPlate.Length; i++) {
				spPlate[i].SetActive(false);
			}
		} else {
			List<int> patterns = ChallengeUtil.CsvToInt(nowStory.specialPatternCSV);

			// If parsing returns null, the plates keep their prefab state.
			if (patterns != null) {
				for (int i = 0; i < spPlate.Length; i++) {
					// With two parsed ids, plates 1 and 2 are filled and plate 3 is hidden; ids
					// past the third are ignored.
					if (i < patterns.Count) {
						spPlate[i].SetActive(true);
						WidgetChallengeSpecialIcon.Create(spPlate[i].transform.FindChild("SpIcon").gameObject,
							new WidgetChallengeSpecialIcon.Options {
								id = patterns[i]
							}
						);

						ChallengeProxy.ChallengeSpecialInfo spInfo = SingletonMono<ChallengeProxy>.instance.GetChallengeSpecialInfo(patterns[i]);
						// If there is no special info, the icon still shows but the three labels
						// keep their prefab text.
						if (spInfo != null) {
							Transform lavelTrans = spPlate[i].transform.FindChild("SpLabel");
							lavelTrans.GetComponent<UILabel>().text = spInfo.effect.effectTitle;

							Transform conditionTrans = spPlate[i].transform.FindChild("Sp01");
							conditionTrans.GetComponent<UILabel>().text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.KadaiReady.ConditionTitle") + spInfo.turns.description;
						
							Transform effectTrans = spPlate[i].transform.FindChild("Sp02");
							effectTrans.GetComponent<UILabel>().text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.KadaiReady.EffectTitle") + spInfo.effect.description;
						}
					} else {
						spPlate[i].SetActive(false);
					}
				}
			}
		}
	}

	private void UpdateHeadCoachExpiration() {
		if(uiKadaiHeadCoachExpirationRemainLabel != null) {
			string str = null;
			// Trial-times contracts show the matches left; other contract types show a
			// remaining-time string built from the expiry.
			if(SingletonMono<KadaiProxy>.instance.GetCurrentKadaiManagerContractType() == KadaiManagerContractType.TrialTimes) {
				str = SingletonMono<LocalizationProxy>.instance.GetKey("HeadCoach.ExpirationRemainMatches", new string[] { SingletonMono<KadaiProxy>.instance.GetCurrentKadaiManagerRemainingMatches().ToString() });
			} else  {
				str = SingletonMono<KadaiProxy>.instance.CalcExpirationRemainString(SingletonMono<KadaiProxy>.instance.GetCurrentKadaiManagerExpire());
			}
			uiKadaiHeadCoachExpirationRemainLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.CategorySelect.ManagerContractLength", new string[] { str });
		}
	}

	private void SetupFooter() {
		// フッタ作成
		WidgetCommonFooter.Options footerOptions = new WidgetCommonFooter.Options();
		footerOptions.backButtonPressed = OnBackButtonPressed;
		footerOptions.nextButtonPressed = OnNextButtonPressed;
		footerOptions.nextButtonLabel = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok");
		
		WidgetCommonFooter footer = WidgetCommonFooter.Create(ui, footerOptions);
		
		// チュートリアル処理
		if (SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep == TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_KADAI_READY_1) {
			SingletonMono<TutorialHelper>.instance.ProgressMatchLeagueTutorial(footer.GetNextButtonWidget(), null, null);
		}
	}

	private void OnBackButtonPressed(object param) {
		isFinish = true;
		// Goes back to whichever scene the scene manager reports as last.
		nextSceneName = SingletonMono<SceneManager>.instance.PeekLastScene();
	}

	public void RequestCompletedUseRecoveryItem(HttpCommand command, object result) {
		// Acts only on the use_recovery_item command. It lifts the input mask and shows tickets
		// and item counts before and after, using the fresh local values.
		if (command == HttpCommand.use_recovery_item) {
			SingletonMono<MenuCollisionMask>.instance.Off();
			int postRecoveryItemAmount = GetRecoveryItem();
			int postCost = GetNowCost();
			DialogOk.InitParam param = DialogOk.InitParam.Create(
						DialogBase.InitParam.defaultSize,
						SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.KadaiReady.Dialog.UseItemTitle"),
						SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.KadaiReady.Dialog.UseItemMessage", new string[] { preCost.ToString(), postCost.ToString(), preRecoveryItemNum.ToString(), postRecoveryItemAmount.ToString() }),
						OnClickItemRecoveryDialogButton,
						null
						);
			DialogOk.Create(gameObject, param);
		}
	}

	private void OnClickUseRecoveryItemDialog(object param) {
		// The dialog passes the pressed button position as a boxed int.
		DialogBase.ButtonPosition pos = (DialogBase.ButtonPosition)(int)param;
		switch (pos) {
			case DialogBase.ButtonPosition.Right:
				DialogBase.CurrentClose();
				// The mask blocks input while the request is in flight, and the callback is
				// registered before the request so the response is not missed.
				SingletonMono<MenuCollisionMask>.instance.On();
				SingletonMono<ItemProxy>.instance.SetCompleteCallback(RequestCompletedUseRecoveryItem);
				SingletonMono<ItemProxy>.instance.RequestUseRecoveryTicketItem();
				break;
			case DialogBase.ButtonPosition.Left:
				break;
		}
	}

	private void OnClickNoStaminaDialog(object param) {
		DialogBase.ButtonPosition pos = (DialogBase.ButtonPosition)(int)param;
		switch (pos) {
			// Right sends the player to the coin shop, opened in item mode.
			case DialogBase.ButtonPosition.Right:
				DialogBase.CurrentClose();
				isFinish = true;
				SingletonMono<ShopProxy>.instance.mode = ShopProxy.Mode.Item;
				nextSceneName = SceneManager.SceneName.ShopCoin;
				break;
			case DialogBase.ButtonPosition.Left:
				break;
		}
	}

	private void CheckCost(int _preCost, int _preRecoveryItemNum) {
		// The check compares the required tickets with the counts passed in. Example with 3
		// required: 2 tickets and 1 item offers the item, 2 tickets and 0 items offers the shop,
		// and 3 tickets starts the challenge at once.
		if (GetRequiredCost() > _preCost) {
			if (_preRecoveryItemNum > 0) {
				// Both buttons route to the same handler, which acts only on Right.
				DialogYesNo.InitParam param = DialogYesNo.InitParam.Create(
						DialogBase.InitParam.defaultSize,
						SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.KadaiReady.Dialog.NoStaminaTitle"),
						SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.KadaiReady.Dialog.NoStaminaItemMessage", new string[] { _preCost.ToString(), _preRecoveryItemNum.ToString() }),
						OnClickUseRecoveryItemDialog,
						OnClickUseRecoveryItemDialog
						);
				DialogYesNo dialog = DialogYesNo.Create(gameObject, param);
				dialog.SetButtonColor(DialogBase.ButtonPosition.Right, DialogBase.ButtonColor.Yellow);
			} else {
				DialogYesNo.InitParam param = DialogYesNo.InitParam.Create(
						DialogBase.InitParam.defaultSize,
						SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.KadaiReady.Dialog.NoStaminaTitle"),
						SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.KadaiReady.Dialog.NoStaminaMessage"),
						OnClickNoStaminaDialog,
						OnClickNoStaminaDialog
						);
				DialogYesNo dialog = DialogYesNo.Create(gameObject, param);
				dialog.SetButtonColor(DialogBase.ButtonPosition.Right, DialogBase.ButtonColor.Yellow);
			}
		} else {
			CallStartChallenge();
		}
	}

	private void OnNextButtonPressed(object param) {
		// Recorded here so that, after an item is used, the result dialog can compare against
		// these values.
		preRecoveryItemNum = GetRecoveryItem();
		preCost = GetNowCost();
		CheckCost(preCost, preRecoveryItemNum);
	}

	private void CallStartChallenge() {
		// The mask stays on until the success or failure callback turns it off.
		SingletonMono<MenuCollisionMask>.instance.On();
		SingletonMono<ChallengeProxy>.instance.SetCompleteCallback(RequestCompletedStartChallenge);
		SingletonMono<ChallengeProxy>.instance.SetFailedCallback(FailedCallbackStartChallenge);
		
		StartChallengeInDto dto = new StartChallengeInDto();
		// The request carries the story id and one training entry for each selected kadai, in list
		// order.
		dto.storyId = nowStory.id;
		
		List<ChallengeProxy.ChallengeKadai> kadaiList = SingletonMono<ChallengeProxy>.instance.SelectedChallengeKadaiList;
		int count = kadaiList.Count;
		dto.kadaisSelectedForTraining = new List<KadaiSelectedForTraining>();
		// Each selected kadai is converted by the proxy before being added.
		for (int i = 0; i < count; i++) {
			KadaiSelectedForTraining kadai = SingletonMono<ChallengeProxy>.instance.MakeKadaiSelectedForTrainingFromChallengeKadai(kadaiList[i]);
			dto.kadaisSelectedForTraining.Add(kadai);
		}
		
		SingletonMono<ChallengeProxy>.instance.RequestStartChallenge(dto);
	}

	private int GetRecoveryItem() {
		return SingletonMono<UserProxy>.instance.GetRecoveryItemAmount(ConfigRecoveryType.STAMINA);
	}

	private int GetRequiredCost() {
		// チャレンジストーリー確定前はリクエストNGのためスタミナは減りません、表示だけです
		return nowStory.requiredTickets;
	}

	private int GetNowCost() {
		// This local ticket count is the "current cost" that CheckCost compares with the required
		// tickets.
		return SingletonMono<UserProxy>.instance.GetLocalChallengeTickets();
	}

	public void OnClickItemRecoveryDialogButton(object param) {
		DialogBase.CurrentClose();

		// リクエスト完了後のスタミナ
		// NewCoin, PaidCoin, NewStaminaを取りたいが、NewCoinのイベント時を考慮して結果は0を返すようにしているので
		// 基本はLocalのものを拾う
		preRecoveryItemNum = GetRecoveryItem();
		// These are recorded again so the follow-up check uses the counts after the item was used.
		preCost = GetNowCost();

		// If the item restored enough tickets the challenge starts straight away; otherwise the
		// shortage dialogs appear again.
		CheckCost(preCost, preRecoveryItemNum);
	}

	public void OnClickDialogButton(object param) {
		DialogBase.CurrentClose();
	}

	/// <summary>
	/// Lifts the mask taken in CallStartChallenge so the player can act on the error.
	/// </summary>
	private void FailedCallbackStartChallenge(object param) {
		SingletonMono<MenuCollisionMask>.instance.Off();

		// The failure parameter is treated as an HttpResponseError.
		HttpResponseError err = (HttpResponseError)param;
		string title = SingletonMono<LocalizationProxy>.instance.GetKey("Common.ErrorTitle");
		string message = err.message;

		// Only this error type gets a localized stamina message; any other error shows the
		// server's message under the common error title.
		if (err.type == "UNSUFFICIENT_STAMINA") {
			// スタミナ不足
			title = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.KadaiReady.Dialog.NoStaminaTitle");
			
			message = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.KadaiReady.Dialog.NoStaminaDefaultMessage");
		}
		
		// Its OK button only closes the dialog, so the player stays on this screen.
		DialogOk.InitParam param2 = DialogOk.InitParam.Create(DialogBase.InitParam.defaultSize, title, message ,OnClickDialogButton, null);
		DialogOk.Create(gameObject, param2);
	}

	public void RequestCompletedStartChallenge(HttpCommand command, object result) {
		if (command == HttpCommand.start_challenge) {
			// Advances the tutorial if it is running, lifts the mask, then hands off to the
			// challenge start scene.
			SingletonMono<TutorialHelper>.instance.ProgressMatchLeagueTutorialIfInTutorialMode(null, null, null);
			SingletonMono<MenuCollisionMask>.instance.Off();
			isFinish = true;
			nextSceneName = SceneManager.SceneName.ChallengeStart;
		}
	}

	protected override bool UpdateScene() {
		// Called every frame so the contract's remaining time stays current.
		UpdateHeadCoachExpiration();
		return isFinish;
	}
	
	protected override void FinishScene() {
		// nextSceneName was set by the back button, the shop choice or a successful start.
		SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName);
	}
}
