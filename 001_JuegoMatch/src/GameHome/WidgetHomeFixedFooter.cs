/*
 * Builds the home screen's fixed footer of five page buttons and keeps it in step with the current
 * page. Create loads the prefab, and Init then makes one plate per page, sets each plate's
 * selected, New and badge state from HomeProxy, and shows the start page's header. A click
 * deselects the plate for SceneHome.nowPage, selects the clicked one, updates the header and
 * passes the page to the caller's callback. ReCreate recomputes the state of the existing plates,
 * so Init must have run first. Update fades the header widget in or out once either entry point
 * has set bInit.
 */
using System.Collections.Generic;
using UnityEngine;

using Torravan;

namespace GameHome {
	public class WidgetHomeFixedFooter : MonoBehaviour {
		/// <summary>
		/// Length in seconds of a full header fade; HomeHeaderAlphaSpeed is its reciprocal, 4 alpha
		/// units per second.
		/// </summary>
		private const float		HomeHeaderAlphaSec = 0.25f;

		//============================================================
		//	serialize field
		//============================================================
		[SerializeField] private UILabel	headerLabel;
		[SerializeField] private UISprite	headerIcon;
		[SerializeField] private UIWidget	footerBackgound;
		[SerializeField] private UIWidget	widgetHomeHeader;
		/// <summary>
		/// Parent objects for the plates, indexed by each page's dispIndex, so there must be an
		/// entry for every dispIndex the five pages use.
		/// </summary>
		[SerializeField] private GameObject	[]buttonObjsTbl;

		/// <summary>
		/// Widget inside the Team plate, stored so a tutorial arrow can be placed on it; it stays
		/// null until SetupButtons has run.
		/// </summary>
		private UIWidget					teamFooterButton;
		public UIWidget TeamFooterButton { get { return teamFooterButton; } }

		//============================================================
		//	type definition
		//============================================================
		public delegate void	CallbackChange(Page now);

		/// <summary>
		/// startPage picks the selected plate and the first header, and callbackChange receives the
		/// new page after each accepted click.
		/// </summary>
		public struct Options {
			public CallbackChange		callbackChange;
			public Page					startPage;
		}

		private enum HomeHeaderAlphaMode {
			Normal = 0,
			On = 1,
			Off	= 2,
		}

		//============================================================
		//	static function
		//============================================================
		public static WidgetHomeFixedFooter Create(GameObject parent, Options options) {
			GameObject		resObj;
			GameObject		newObj;
			WidgetHomeFixedFooter	component;

			// Init runs before the component is returned, so callers get a footer that already has
			// its plates and header.
			resObj = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneHome/Footer/WidgetHomeFixedFooter.prefab");
			newObj = NGUITools.AddChild(parent, resObj);
			newObj.name = "WidgetHomeFixedFooter";

			component = newObj.GetComponent<WidgetHomeFixedFooter>();
			component.Init(options);

			return component;
		}

		/// <summary>
		/// Reuses the plates from Init and only refreshes their state; if Init never ran,
		/// homeFooterPlateList is null and the loop in ReSetupButtons throws.
		/// </summary>
		public void ReCreate(Options options) {
			this.options = options;

			// Makes the header fully opaque again.
			homeHeaderAlphaRate = 1.0f;

			ReSetupButtons();
			SetHeaderMenu(options.startPage, true);
			bInit = true;
		}

		//============================================================
		//	function
		//============================================================
		public void Init(Options options) {
			this.options = options;

			SetupButtons();
			SetHeaderMenu(options.startPage, true);

			bInit = true;
		}

		public void EnableSwipe(bool isEnabled) {}
		
		public void EmulatePushFooter(Page page){
			OnButtonClick(page);
		}


		/// <summary>
		/// Each plate keeps its own page and only has its selected, New and badge flags recomputed
		/// against the current options.
		/// </summary>
		private void ReSetupButtons(){

			for(int i = 0 ; i < homeFooterPlateList.Count ; i++){

				HomeFooterPlate.Options plateOpt = homeFooterPlateList[i].options;

				plateOpt = CommonHomeFooterPlateOptionProcess(plateOpt);

				homeFooterPlateList[i].Setup(plateOpt);

			}
		}

		/// <summary>
		/// Marks a plate selected only when its page is options.startPage. Match takes its New flag
		/// from the event check. Shop is New when there is a new gacha or campaign, and then shows
		/// no badge. Otherwise Shop shows the ticket count as a badge when it is above zero; for
		/// example, with no new gacha or campaign and 3 tickets, isNew is false, badgeNum is 3 and
		/// isBadge is true. Other pages keep the New and badge values they were given.
		/// </summary>
		private HomeFooterPlate.Options CommonHomeFooterPlateOptionProcess(HomeFooterPlate.Options plateOpt){

			if(options.startPage == plateOpt.page){
				plateOpt.selected = true;
			}else{
				plateOpt.selected = false;
			}


			// ------------------------------
			switch(plateOpt.page){
			case Page.Match:
				// WIDGET 途中　new付与
				plateOpt.isNew = SingletonMono<HomeProxy>.instance.CheckNewEventButton();
				break;
			case Page.Shop:
				// 新ガチャ・キャンペーン関連　new付与
				if(SingletonMono<HomeProxy>.instance.CheckNewGachaButton() || SingletonMono<HomeProxy>.instance.CheckNewCampainButton()){
					plateOpt.isNew = true;
				}else{
					plateOpt.isNew = false;
				}

				// ガチャ券関連　badge付与
				if( plateOpt.isNew ){	// 新ガチャがある時はガチャ券badgeは出さない
					plateOpt.isBadge = false;
				}else{
					plateOpt.badgeNum = SingletonMono<HomeProxy>.instance.GetGachaTieckNumForNewMark();
					if(plateOpt.badgeNum > 0){ // ガチャ券
						plateOpt.isBadge = true;
					}else{
						plateOpt.isBadge = false;
					}
				}

				break;
			default:
				break;
			}

			return plateOpt;
		}

		private void SetupButtons() {
			ProfilerUtility.BeginSample("WidgetHomeFixedFooter::SetupButtons");

			GameObject resObj = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneHome/Footer/HomeFooterPlate.prefab");
			
			homeFooterPlateList = new List<HomeFooterPlate>();	//WIDGET

			// Loops over Page values 0 to 4, and i is also the button parameter, so OnButtonClick
			// can turn it back into the same Page.
			for (int i = 0; i < 5; i++) {
				GameHomeTop.PageInfo pageInfo = GameHomeTop.GetPageInfo((Page)i);

				// 生成
				GameObject	newObj = NGUITools.AddChild(buttonObjsTbl[pageInfo.dispIndex], resObj);
				newObj.name = "Button" + pageInfo.page;


				// コンポーネント取得
				HomeFooterPlate			page = newObj.GetComponent<HomeFooterPlate>();

				// 設定
				HomeFooterPlate.Options plateOpt = new HomeFooterPlate.Options();	// WIDGET フッター作りなおし
				plateOpt.page = (Page)i;
				plateOpt = CommonHomeFooterPlateOptionProcess(plateOpt);

				page.Setup(plateOpt);


				// ボタンイベント登録
				SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(
					page.GetButtonObj(),
					OnButtonClick,
					i
				);

				// リストに保管
				homeFooterPlateList.Add(page);

				// チーム編成のボタンにチュートリアル矢印を合わせるための情報保存
				if (pageInfo.page == Page.Team) {
					// Only the first Team plate this component creates is kept, since the counter
					// is not reset between calls.
					if (tutorialTeamFooterCount == 0) {
						teamFooterButton = newObj.transform.FindChild("Top/Btn/Button").GetComponent<UIWidget>();
					}
					tutorialTeamFooterCount++;
				}
			}

			ProfilerUtility.EndSample();
		}


		/// <summary>
		/// The bInit argument is not read; every call takes the same path.
		/// </summary>
		private void SetHeaderMenu(Page page, bool bInit = false) {
			CoreSetHeaderMenu(page);
		}

		/// <summary>
		/// Sets the header text and icon from the page's info entry.
		/// </summary>
		private void CoreSetHeaderMenu(Page page) {
			GameHomeTop.PageInfo pageInfo = GameHomeTop.GetPageInfo(page);

			headerLabel.text =	LocalizationProxy.instance.GetKey(pageInfo.localizationKey);
			headerIcon.spriteName = pageInfo.iconSpriteName;
		}

		/// <summary>
		/// Finds a plate by linear search on its page and returns null when none matches, for
		/// example before SetupButtons or for a page outside the five.
		/// </summary>
		private HomeFooterPlate SearchHomeFooterPlateList(Page page){

			for(int i = 0 ; i < homeFooterPlateList.Count ; i++){
				
				HomeFooterPlate.Options	plateOpt = homeFooterPlateList[i].options;

				if(plateOpt.page == page){
					return homeFooterPlateList[i];
				}
			}
			return null;
		}


		//============================================================
		//	event
		//============================================================

		public void ClickStoreButton() {
			OnButtonClick(Page.Shop);
		}

		/// <summary>
		/// Ignores a click on the page that is already current. This class reads SceneHome.nowPage
		/// but does not set it, so the old plate is found by whatever value the rest of the program
		/// last stored there.
		/// </summary>
		private void OnButtonClick(object param) {
			Page page = (Page)((int)param);

			// ------------------------------
			if (SceneHome.nowPage == page) {
				return;
			}

			// ------------------------------
			HomeFooterPlate prevPlate = SearchHomeFooterPlateList(SceneHome.nowPage);
			if( prevPlate != null ){
				prevPlate.OffSelect();
			}
			
			HomeFooterPlate newPlate = SearchHomeFooterPlateList(page);
			if( newPlate != null ){
				newPlate.OnSelect();
			}


			SetHeaderMenu(page);
			if(options.callbackChange != null){
				options.callbackChange.Invoke(page);
			}

			return;
		}

		//============================================================
		//	update
		//============================================================
		private bool							bInit = false;
		private float							homeHeaderAlphaRate = 1.0f;
		private float							HomeHeaderAlphaSpeed = 1.0f * (1.0f/HomeHeaderAlphaSec);
		private HomeHeaderAlphaMode				homeHeaderAlphaMode;
		private Options							options;
		private List<HomeFooterPlate>			homeFooterPlateList;

		/// <summary>
		/// Counts Team plates made by SetupButtons and is never reset.
		/// </summary>
		private int								tutorialTeamFooterCount;

		/// <summary>
		/// Each frame moves alpha by deltaTime times 4. At 0.05 s per frame that is 0.2, so a fade
		/// from 0 to 1 in On mode takes five frames and then returns to Normal.
		/// </summary>
		private void Update() {
			if (bInit == false) {
				return;
			}

			float rate = Time.deltaTime * HomeHeaderAlphaSpeed;

			switch (homeHeaderAlphaMode) {
			case HomeHeaderAlphaMode.Normal:
				// 何もしない
				break;
			case HomeHeaderAlphaMode.On :
				// タイマー消化
				this.homeHeaderAlphaRate += rate;
				if (this.homeHeaderAlphaRate >= 1.0f) {
					this.homeHeaderAlphaRate = 1.0f;
					homeHeaderAlphaMode = HomeHeaderAlphaMode.Normal;
				}

				widgetHomeHeader.alpha = this.homeHeaderAlphaRate;
				break;
			case HomeHeaderAlphaMode.Off:
				// タイマー消化
				this.homeHeaderAlphaRate -= rate;
				// When a fade-out reaches zero, the header object is also deactivated, so a later
				// fade-in needs it active again.
				if (this.homeHeaderAlphaRate <= 0.0f) {
					this.homeHeaderAlphaRate = 0.0f;
					homeHeaderAlphaMode = HomeHeaderAlphaMode.Normal;

					// Hide
					widgetHomeHeader.gameObject.SetActive(false);
				}

				widgetHomeHeader.alpha = this.homeHeaderAlphaRate;
				break;
			}
		}
	}
}
