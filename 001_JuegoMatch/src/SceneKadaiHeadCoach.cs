/*
 * Scene showing the current or a chosen head coach, with the player kadais under that coach in a
 * two-column scrolling list. InitScene builds the footer, title and background, picks the kadai
 * source from the static viewManagerId, fills the coach header, offers a renewal dialog when the
 * current coach's contract has expired, then builds the list. Other screens set the static
 * viewMode and viewManagerId before entry, and FinishScene resets them to false and -1, so every
 * transition away returns the scene to normal mode. Button and dialog callbacks only set isFinish
 * and nextSceneName; UpdateScene reports isFinish and FinishScene performs the scene change.
 */
using System.Collections.Generic;
using KadaiMenu;
using UnityEngine;
using Torravan;
/// <summary>
/// 課題 - ヘッドコーチ詳細。
/// </summary>
public class SceneKadaiHeadCoach : Torravan.SceneTop<SceneKadaiHeadCoach> {
	/// <summary>
	/// UIのゲームオブジェクト。
	/// </summary>
	private GameObject ui;
	/// <summary>
	/// 一覧のスクロール先の親のゲームオブジェクト。
	/// </summary>
	private GameObject listParent;
	/// <summary>
	/// 選手が持っている課題の情報。
	/// </summary>
	private List<KadaiProxy.PlayerKadai> playerKadais;
	/// <summary>
	/// 開いているダイアログ。
	/// </summary>
	private DialogBase dialog;

	/// <summary>
	/// VS画面等から起動されたかどうか。
	/// BOX&BITSとかで使われている
	/// </summary>
	public static bool viewMode = false;
	/// <summary>
	/// viewModeがtrueの場合、見たい監督のID。
	/// </summary>
	public static int viewManagerId = -1;

	/// <summary>
	/// シーンの内容を初期化する。
	/// </summary>
	protected override void InitScene() {
		// UIの親を取得
		ui = SceneManager.instance.GetNowSceneUI();

		// ヘッダー非表示
		Header.MenuHeader.ShowInGameObject (ui, false);

		// 下部ボタン作成
		WidgetCommonFooter.Options footerOptions = new WidgetCommonFooter.Options ();
		// Back is always wired; the middle and next buttons below are added only outside view
		// mode, so in view mode the footer offers back alone.
		footerOptions.backButtonPressed = OnBackButtonPressed;
		// チーム強化のときだけ、ボタンの表示と背景の変更を行う
		if(!viewMode) {
			footerOptions.middleButtonPressed = OnMiddleButtonPressed;
			footerOptions.middleButtonLabel = LocalizationProxy.instance.GetKey("Kadai.GotoPlayerKadai");
			footerOptions.nextButtonPressed = OnNextButtonPressed;
			footerOptions.nextButtonLabel = LocalizationProxy.instance.GetKey ("Kadai.Change");
		}

		WidgetCommonFooter.Create(this.ui, footerOptions);

		// タイトル
		WidgetCommonTitleBar.Create (this.ui, "Icons_Coach", LocalizationProxy.instance.GetKey ("KadaiHeadCoach.BannerTitle"));

		// ☆とりあえず決め打ち
		Menu.MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);

		// もし監督ID指定されていたら指定されたほうを
		if (viewManagerId > 0) {
			// A positive viewManagerId selects a coach chosen elsewhere; the expiry check and
			// renewal dialog below are skipped because they concern only the current coach.
			playerKadais = KadaiProxy.instance.GetPlayerKadaisFromKadaiManager(viewManagerId);
			
			InitCoachHeader ();
		} else {
			
			// Zero or a negative value, such as the default -1, falls back to the current coach.
			playerKadais = KadaiProxy.instance.GetPlayerKadaisFromCurrentKadaiManager();
			
			// 監督の状態の更新
			InitCoachHeader();
			
			// 契約満了ならば、更新ダイアログ表示
			if(KadaiProxy.instance.IsExpireCurrentHeadCoach())
			{
				// Opened before the list is built; the list is still created behind the dialog.
				ShowRenewContractDialog();
			}
		}
	
		BuildPlayerKadaiWidgets ();
		
		// 情報ボタン表示
		if(HomeProxy.instance.InfoURLExists(HomeProxy.INFO_TYPE.COACH))
		{
			// ButtonInfo is switched on and given a click handler only when an info URL of the
			// COACH type exists.
			var obj = ui.transform.FindChild("ButtonInfo").gameObject;
			obj.SetActive(true);
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(obj, HomeProxy.instance.OnClickInfoButton, obj);
		}
	}

	/// <summary>
	/// リストの初期化。
	/// </summary>
	private void InitList () {
		// Looked up once and cached, so repeated calls to BuildPlayerKadaiWidgets reuse the same
		// parent.
		if (listParent == null)
			listParent = ui.transform.FindChild ("HeadCoach/KadaiPanel").gameObject;
	}

	/// <summary>
	/// 選手が持っている課題の情報を作る。
	/// </summary>
	public void InitCoachHeader () {
		// Reads the static viewManagerId itself instead of taking a parameter, and a positive
		// value overrides the current coach id.
		int managerId = KadaiProxy.instance.currentKadaiManagerId;
		// 指定されていたら置き換える
		if (viewManagerId > 0) {
			managerId = viewManagerId;
		}
		// A manager id of zero or below means no coach: only the NoHeadCoach panel is shown and no
		// status widget is created.
		bool isHasManager = managerId > 0;
		// なければ
		ui.transform.FindChild ("HeadCoach").gameObject.SetActive (isHasManager);
		ui.transform.FindChild ("NoHeadCoach").gameObject.SetActive (!isHasManager);
		if (!isHasManager) {
			return;
		}
		// 監督情報を取ってくる
		FOX3api.ConfigKadaiManager configKadaiManager = KadaiProxy.instance.GetConfigKadaiManagerById(managerId);

		// ヘッドだけ監督作る
		WidgetKadaiHeadCoachStatusBig.Options options = new WidgetKadaiHeadCoachStatusBig.Options();
		
		// A viewed coach is shown with a full contract: the expiration comes from
		// GetCoachContractLength and all duration matches are shown as remaining.
		if(viewManagerId > 0) {
			// もし、監督ID指定されていたら
			options.expiration = KadaiProxy.instance.GetCoachContractLength(configKadaiManager);
			options.remainingMatches = configKadaiManager.duration;
		} else {
			// 通常の場合
			options.expiration = KadaiProxy.instance.GetCurrentKadaiManagerExpire();
			// 契約満了ならば、全回
			if( KadaiProxy.instance.IsExpireCurrentHeadCoach() ) {
				// An expired current coach shows the full duration in place of the live remaining
				// count, the same value used for a viewed coach.
				options.remainingMatches = configKadaiManager.duration;
			}else{
				options.remainingMatches = KadaiProxy.instance.GetCurrentKadaiManagerRemainingMatches();
			}
		}

		options.configKadaiManager = configKadaiManager;
		WidgetKadaiHeadCoachStatusBig.Create (ui.transform.FindChild ("HeadCoach").gameObject, options);
	}

	/// <summary>
	/// 選手が持っている課題のウィジェット群を作る。
	/// </summary>
	private void BuildPlayerKadaiWidgets () {
		// Existing rows are destroyed before rebuilding, so calling this again does not duplicate
		// entries.
		InitList ();

		// リストを消す
		foreach (Transform child in listParent.transform)
			Destroy (child.gameObject);

		// 選手課題がないまたは0の際に「課題を設定する余地はありません」
		bool noData = playerKadais == null || playerKadais.Count==0;
		// A null list and an empty list are treated alike: the NoKadai label is shown and no
		// scroll view is created.
		ui.transform.FindChild ("HeadCoach/NoKadai").gameObject.SetActive (noData);

		if (noData)
			return;
		
		// 縦長になるので2分の1
		WidgetCommonScrollView.Options scrollViewOptions = new WidgetCommonScrollView.Options();
		// Rows needed for two columns, e.g. 5 kadais give ceil(5 / 2.0) = 3 rows; dividing by 2.0
		// keeps integer division from dropping the odd item.
		scrollViewOptions.NumItems = (int)System.Math.Ceiling(playerKadais.Count / 2.0);
		scrollViewOptions.OnLoadItem = OnLoadItem;
		scrollViewOptions.viewArea = 100000.0f;

		WidgetCommonScrollView.Create(listParent.GetComponent<WidgetCommonScrollViewHelper>(), scrollViewOptions);

	}
	/// <summary>
	/// アイテムをロードした時に呼ばれるコールバック。
	/// </summary>
	/// <param name="parent">親オブジェクト。</param>
	/// <param name="itemNumber">リストの何番目に追加するか。</param>
	private void OnLoadItem(GameObject parent, int itemNumber) {
		// Loaded for each row that the scroll view asks for.
		const string PATH = "Init/Prefabs/SceneUI/SceneKadaiHeadCoach/WidgetKadaiStatus.prefab";
		var prefab = BundleResource.Load<GameObject>(PATH);
		GameObject itemObj = NGUITools.AddChild(parent, prefab);
		// Records the row index on the created item.
		itemObj.AddComponent<InfiniteItemData>().index = itemNumber;

		WidgetKadaiStatus status = itemObj.GetComponent<WidgetKadaiStatus>();
		// WidgetKadaiStatus is added only when the prefab does not already carry it.
		if(status == null) {
			status = itemObj.AddComponent<WidgetKadaiStatus>();
		}

		// 2個ずつ
		WidgetKadaiStatus.Options options = new WidgetKadaiStatus.Options();
		// Columns fill top to bottom: row i shows kadai i on the left and kadai i + rows on the
		// right. With 5 kadais and 3 rows, row 0 pairs 0 and 3, row 1 pairs 1 and 4, and row 2
		// shows only 2 because index 5 fails the bound check.
		options.playerKadai1 = playerKadais [itemNumber];
		int item2Index = itemNumber + (int)System.Math.Ceiling(playerKadais.Count / 2.0);
		if(playerKadais.Count > item2Index)
		{
			options.playerKadai2 = playerKadais [item2Index];
		}

		status.Init(options);
	}

	/// <summary>
	/// 次のボタンが押された時に呼ばれるコールバック。
	/// </summary>
	/// <param name="unused">ボタンから送られる値（未使用）。</param>
	private void OnNextButtonPressed (object unused) {
		isFinish = true;
		// Same destination as GotoChangeManager, the head coach list.
		nextSceneName = SceneManager.SceneName.HeadCoachList;
	}

	/// <summary>
	/// 中央のボタンが押された時に呼ばれるコールバック。
	/// </summary>
	/// <param name="unused">ボタンから送られる値（未使用）。</param>
	private void OnMiddleButtonPressed (object unused) {
		isFinish = true;
		nextSceneName = SceneManager.SceneName.KadaiPlayer;
	}
	/// <summary>
	/// 戻るボタンが押された時に呼ばれるコールバック。
	/// </summary>
	/// <param name="unused">ボタンから送られる値（未使用）。</param>
	private void OnBackButtonPressed (object unused) {
		isFinish = true;
		// Returns to whichever scene PeekLastScene reports.
		nextSceneName = SceneManager.instance.PeekLastScene ();
	}
	
	/// <summary>
	/// 監督変更画面へ遷移する。
	/// </summary>
	private void GotoChangeManager () {
		isFinish = true;
		nextSceneName = SceneManager.SceneName.HeadCoachList;
	}
	

	/// <summary>
	/// シーンを再起動する。
	/// </summary>	
	public void RestartScene()
	{
		isFinish = true;
		// Reloads this scene; FinishScene clears viewMode and viewManagerId before changing scene,
		// so the reload shows the current coach in normal mode.
		nextSceneName = SceneManager.SceneName.KadaiHeadCoach;
	}
	
	/// <summary>
	/// 監督の変更処理完了のあとのコールバック。
	/// </summary>
	/// <param name="resultType">課題を契約したかどうかの結果だが、今回は不要。</param>
	private void CallbackHeadCoachChange(global::GameHome.HeadCoachChange.ResultType resultType){
		// 専属監督契約後のコールバック

		// ヘッドコーチ一覧画面へ
		GotoChangeManager();
	}
	
	/// <summary>
	/// 更新するか表示するダイアログ
	/// </summary>
	private void ShowRenewContractDialog()
	{
		// Always uses the current coach's id and cost, whatever viewManagerId holds.
		int id = KadaiProxy.instance.currentKadaiManagerId;
		FOX3api.ConfigKadaiManager manager = KadaiProxy.instance.GetConfigKadaiManagerById( id );
		long currentcy = UserProxy.instance.GetLocalCurrency( manager.costType );
		
		// Holding exactly the cost counts as enough.
		bool isEnough = currentcy >= manager.cost ? true : false;
		bool isSoccerCoin = manager.costType == FOX3api.ConfigCostType.COINS ? true : false;
		
		DialogBase.ButtonType buttonType = DialogBase.ButtonType.Two;
		
		string costTypeString = ShopProxy.instance.GetCostTypeString( manager.costType );
		
		// Key and button count by case: enough currency gives ConfirmCoachChange with two buttons,
		// short of COINS gives NotEnoughSoccerCoin with two buttons, and short of any other cost
		// type gives NotEnoughCurrency with one button. E.g. cost 100 in COINS with 40 held
		// selects NotEnoughSoccerCoin.
		string key = "Kadai.ConfirmCoachChange";
		if( !isEnough ) {
			key = isSoccerCoin ?  "Kadai.NotEnoughSoccerCoin" : "Kadai.NotEnoughCurrency";
			buttonType = isSoccerCoin ?  DialogBase.ButtonType.Two : DialogBase.ButtonType.One;
		}

		// Format arguments in order: cost type name, amount held, cost type name, cost.
		string message = LocalizationProxy.instance.GetKey(	key,
		                                                   	costTypeString,
		                                                   	currentcy.ToString(),
		                                                   	costTypeString,
		                                                    manager.cost.ToString());
		
		var dialogParam	= NormalDialog.InitParam.Create(
			buttonType,
			DialogBase.InitParam.bigSize,
			LocalizationProxy.instance.GetKey("Kadai.ConfirmCoachChangeRenew"),
			message,
			LocalizationProxy.instance.GetKey("Common.No"),				// No
			LocalizationProxy.instance.GetKey("Common.Ok"),				// OK
			LocalizationProxy.instance.GetKey("Common.Yes"),			// Yes
			OnDialogButtonPressed,
			null,														// 表示中に何かしたいとき
			"Normal",													// フォントスタイル。とりあえずNormal決め打ち。
			false,														// menuButtonを使いたい場合はtrue
			null														// タイトルで必要
			);
		
		dialogParam.messagePivot = UIWidget.Pivot.Left;
		// Kept in dialog so the button and request callbacks can close it later.
		dialog = NormalDialog.Create(gameObject, dialogParam);
	}
	
	/// <summary>
	/// ダイアログのボタンが押された時のコールバック。
	/// </summary>
	/// <param name="param">どちらのボタンが押されたか。</param>
	private void OnDialogButtonPressed(object param)
	{
		// Only the "Right" value acts; any other value just closes the dialog with no request.
		if(param.ToString() == "Right") {
			// イベント登録
			KadaiProxy.instance.SetCompleteCallback(OnRequestComplete);
			// Both callbacks are registered before RequestChangeManager, so the dialog is closed
			// on success or failure.
			KadaiProxy.instance.SetFailedCallback(OnRequestFailed);
			
			// チェンジした監督
			KadaiProxy.instance.SelectedManagerId = KadaiProxy.instance.currentKadaiManagerId;
			
			// 通貨を確認
			int id = KadaiProxy.instance.currentKadaiManagerId;
			// Currency is checked again at press time instead of reusing the amount computed when
			// the dialog opened.
			FOX3api.ConfigKadaiManager manager = KadaiProxy.instance.GetConfigKadaiManagerById( id );
			long currentcy = UserProxy.instance.GetLocalCurrency( manager.costType );
			bool isEnough = currentcy >= manager.cost ? true : false;
			
			if(!isEnough){
				// 足りないので、ショップに送る
				isFinish = true;
				// With too little currency the scene leaves for the coin shop in Item mode and no
				// request is sent.
				ShopProxy.instance.mode = ShopProxy.Mode.Item;
				nextSceneName = SceneManager.SceneName.ShopCoin;
			} else {
				// The renewal is sent as a change to the same manager id stored in
				// SelectedManagerId above.
				KadaiProxy.instance.RequestChangeManager();
			}
		}
		else {
			dialog.Close();
		}
	}
		
	/// <summary>
	/// リクエストの完了時に呼ばれるコールバック。
	/// </summary>
	/// <param name="command">使ったコマンド。</param>
	/// <param name="result">エラーコードなど。</param>
	private void OnRequestComplete(HttpCommand command, object result)
	{
		// Only closes the dialog; the header and list already on screen are not rebuilt here.
		Debug.Log("OnRequestComplete!");
		// ダイアログを閉じる
		dialog.Close();
	}
	
	/// <summary>
	/// リクエストが失敗した時に呼ばれるコールバック。
	/// </summary>
	/// <param name="err">HTTPのエラー内容。</param>
	private void OnRequestFailed(HttpResponseError err)
	{
		// Logs with SEND_ALWAYS and closes the dialog; the scene stays open.
		DebugUtils.LogError("Change manager failed: " + err.ToString(), DebugUtils.Hockey.SEND_ALWAYS);
		// ダイアログを閉じる
		dialog.Close();
	}

	/// <summary>
	/// 内部update。
	/// </summary>
	/// <returns>シーン終了ならtrue。</returns>
	protected override bool UpdateScene () {
		// Polled each update; once it returns true, FinishScene runs.
		return isFinish;
	}

	/// <summary>
	/// シーン終了時の処理。
	/// </summary>
	protected override void FinishScene () {
		// Static view state is cleared before ChangeScene, so the next entry to this scene starts
		// in normal mode unless the caller sets these fields again.
		viewMode = false;
		viewManagerId = -1;

		SceneManager.instance.ChangeScene (nextSceneName, true);
	}
}
