/*
 * Builds the home footer as a looping, circular SwipeFooter with one plate for each of five pages.
 * Init fills in the SwipeFooter options, spawns it and shows the start page in the header. The
 * swipe footer then calls back into this class to label each plate and to report page changes.
 * Those changes update the header and are passed on to the caller. While the tutorial is
 * unfinished, swiping is disabled and the Home plate's button is hidden. The spawned footer is
 * despawned when this object is destroyed.
 */
using UnityEngine;

using Torravan;

namespace GameHome {
	public class WidgetHomeFooter : MonoBehaviour {
		//============================================================
		//	serialize field
		//============================================================
		[SerializeField] private UILabel				headerLabel;
		[SerializeField] private UISprite				headerIcon;
		[SerializeField] private UIWidget				footerBackgound;

		private BoxCollider								homeFooterCollider;
		public BoxCollider HomeFooterCollider { get { return homeFooterCollider; } }


		/// <summary>
		/// textTbl and spriteName are parallel tables indexed by page number, so their order must
		/// match the Page enum values cast to int.
		/// </summary>
		private string[] textTbl = new string[] {
			"Home.Footer.Shop",
			"Home.Footer.Match",
			"Home.Footer.Home",
			"Home.Footer.Team",
			"Home.Footer.Player"
		};

		private string[] spriteName = new string[] {
			"Icons_Shop",
			"Icons_Match",
			"Icons_Home",
			"Icons_Team",
			"Icons_Player"
		};

		private UIWidget teamFooterButton;
		public UIWidget TeamFooterButton { get { return teamFooterButton; } }

		//============================================================
		//	type definition
		//============================================================
		public struct Options {
			public SwipeFooter.CallbackChange	callbackChange;
			public Page							startPage;
		}

		//============================================================
		//	variable
		//============================================================
		private Options							options;
		private SwipeFooter						_swipeFooter;
		/// <summary>
		/// Counts how many times a Team plate has been set up; only the one set up when the count
		/// is 1, the second, is stored.
		/// </summary>
		private int								tutorialTeamFooterCount;

		public SwipeFooter swipeFooter { get { return _swipeFooter; } }


		//============================================================
		//	static function
		//============================================================
		public static WidgetHomeFooter Create(GameObject parent, Options options) {
			GameObject		resObj;
			GameObject		newObj;
			WidgetHomeFooter	component;

			// Init runs before the component is returned, so the swipe footer already exists for
			// EnableSwipe and swipeFooter.
			resObj = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneHome/Footer/WidgetHomeFooter.prefab");
			newObj = NGUITools.AddChild(parent, resObj);
			newObj.name = "WidgetHomeFooter";

			component = newObj.GetComponent<WidgetHomeFooter>();
			component.Init(options);

			return component;
		}

		//============================================================
		//	function
		//============================================================


		public void Init(Options options) {

			this.options = options;

			// The page count comes from textTbl and sizes both page tables.
			int textTblNum = textTbl.Length;

			SwipeFooter.Options soptions = new SwipeFooter.Options();
			soptions.usePager	= true;
			soptions.pagerPosition = new Vector2(0.0f, -46.0f);
			soptions.arrowOffset = new Vector2(340.0f, -19.0f);
			soptions.dispPlateNum = 5;
			// startPage cast to int is also used to index textTbl and spriteName at the end of
			// Init, so it must be 0 to 4.
			soptions.startNo	= (int)options.startPage;
			soptions.pageTable = new GameObject[textTblNum];		//ほしいページの数だけ作る
			soptions.platePathTable = new string[textTblNum];
			soptions.useBackground = false;
			soptions.useFade = false;
			soptions.swipeFooterHeight = 190;
			soptions.swipeAreaY = -546;
			soptions.normalScale = 0.9f;
			soptions.smallScale = 0.5f;
			soptions.radius = 580.0f;
			soptions.loop = true;
			// All pages use the same plate prefab; OnSwipeSetup gives each plate its own text and
			// icon.
			for (int i = 0; i < textTblNum; ++i) {
				soptions.platePathTable[i] = "Init/Prefabs/SceneUI/SceneHome/Footer/HomeSwipeFooterPlate.prefab";
			}

			soptions.circleScale = new Vector2(1.1f, 0.1f);
			soptions.centerPosition = new Vector3(0.0f, -505.0f, 0.0f);

			soptions.callbackChange = OnSwipeChanged;
			soptions.callbackSetupPlate = OnSwipeSetup;
			
			// Spawning must come before SetFadePanel and EnableSwipe, which both act on
			// _swipeFooter.
			_swipeFooter = SwipeFooter.Spawn(gameObject.transform, soptions);
			_swipeFooter.SetFadePanel(footerBackgound.height);

			// チュートリアル中はフッタースワイプ不可
			if (SingletonMono<TutorialProxy>.instance.IsTutorialFinished == false) {
				EnableSwipe(false);
			}
			
			headerLabel.text = LocalizationProxy.instance.GetKey(textTbl[soptions.startNo]);
			headerIcon.spriteName = spriteName[soptions.startNo];
		}
		/// <summary>
		/// Turns the swipe footer's swipe area object on or off.
		/// </summary>
		public void EnableSwipe(bool isEnabled) {
			_swipeFooter.GetSwipeFooterArea().gameObject.SetActive(isEnabled);
		}

		#region swipe_callback

		/// <summary>
		/// A pre of -1 leaves the header untouched and does not call the caller's callback.
		/// </summary>
		private void OnSwipeChanged(int now, int pre, GameObject nowObj, GameObject prevObj) {
			if (pre == -1) {
				return;
			}
			
			headerLabel.text = LocalizationProxy.instance.GetKey(textTbl[now]);
			headerIcon.spriteName = spriteName[now];
			
			if (options.callbackChange != null) {
				options.callbackChange(now, pre, nowObj, prevObj);
			}
		}

		/// <summary>
		/// Runs once per plate with its page number and sets its tutorial state, parent name, title
		/// and icon; for example, page 3 gets the parent name "Menu:3".
		/// </summary>
		private void OnSwipeSetup(int no, GameObject obj) {
			Page page = (Page)no;

			// チュートリアル中はSwipeFooterのページ遷移ボタンを非表示にする
			if (SingletonMono<TutorialProxy>.instance.IsTutorialFinished == false
				&& page == Page.Home) {
				obj.transform.FindChild("Button").gameObject.SetActive(false);
			}
			// チーム編成のボタンにチュートリアル矢印を合わせるための情報保存
			if (page == Page.Team) {
				if (tutorialTeamFooterCount == 1) {
					teamFooterButton = obj.transform.FindChild("FrontPlate").GetComponent<UIWidget>();
				}
				tutorialTeamFooterCount++;
			}

			// SwipeFooterのボタン状態を初期化。
			HomeSwipeFooterPlate hfp = obj.GetComponent<HomeSwipeFooterPlate>();	//WIDGET
			hfp.ActivateTutorialButtonCheck (SingletonMono<TutorialProxy>.instance.IsTutorialFinished);

			obj.transform.parent.gameObject.name = "Menu:" + no;

			UILabel label = obj.transform.FindChild("TitleLabel").gameObject.GetComponent<UILabel>();
			label.text = LocalizationProxy.instance.GetKey(textTbl[no]);

			UISprite icon = obj.transform.FindChild("Icon").gameObject.GetComponent<UISprite>();
			icon.spriteName = spriteName[no];
		}

		#endregion

		/// <summary>
		/// Forces the swipe footer to the page whose number is passed as a boxed int.
		/// </summary>
		private void OnPressClick(object param) {
			int		no	= (int)param;
			_swipeFooter.RegistForceSwipe(no);
		}

		private void OnDestroy(){
			SpawnPoolUtility.SafeDespawn<SwipeFooter>(_swipeFooter);
		}
	}
}
