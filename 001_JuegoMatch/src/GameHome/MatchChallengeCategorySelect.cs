/*
 * Builds and runs a paged carousel of challenge story plates for the current manager. It also
 * shows that manager's portrait, name, remaining contract and rarity indicators. UpdatePanelText,
 * reached through Setup, does all construction once: it wires the swipe area, loads the story
 * list, creates one plate per story and switches mode to Normal. Until then Update stays in Init,
 * where it only resolves sceneTop from the current scene. CallbackSwipe records swipes and Update
 * consumes them: it tweens the plate panel by one page and holds MenuCollisionMask on until
 * MovedCatagoryPanel releases it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;
using Menu;

namespace GameHome
{
	public class MatchChallengeCategorySelect : MonoBehaviour
	{
		/// <summary>
		/// Horizontal spacing between plates in local units: plate i sits at the prefab's x plus
		/// i*223.
		/// </summary>
		private const int CHALLENGE_PLATE_WIDGET_WIDTH = 223;
		/// <summary>
		/// Plates per page, used only to derive storyMaxPage.
		/// </summary>
		private const int STORY_DISP_NUM = 3;
		private const float CATEGORY_MOVE_SEC = 0.5f;

		//	アンロックHandCoach外観チュートリアル
		public UIWidget tutorialHighlightArea;

		/// <summary>
		/// Set to true in UpdatePanelText when any story has the UNIQUE ability type; nothing in
		/// this class sets it back to false.
		/// </summary>
		public bool hasUniqueAbility = false;

		/// <summary>
		/// Init lasts until UpdatePanelText finishes. MoveCategoryArea lasts while the panel tween
		/// runs, and Update ignores swipes in that mode.
		/// </summary>
		private enum Mode {
			Init,
			Normal,
			MoveCategoryArea,
			HeadCoachExpire,
		}
		/// <summary>
		/// Entry k turns white when a UNIQUE story with kadaiRarity k+1 exists, otherwise gray;
		/// only the first four entries are ever set to white.
		/// </summary>
		[SerializeField] private UISprite[] uniqueRarityIcons	= null;
		/// <summary>
		/// Same scheme as uniqueRarityIcons, but matched against ORDER stories.
		/// </summary>
		[SerializeField] private UISprite[] orderRarityIcons	= null;
		[SerializeField] private GameObject infoButton			= null;

		private SceneMatchChallengeTop	sceneTop								= null;
		private GameObject							challengeCategoryPlateWidgetPrefab		= null;
		private WidgetCommonArrow				widgetCommonArrow						= null;
		private UILabel									uiKadaiHeadCoachExpirationRemainLabel	= null;

		/// <summary>
		/// Latches true at the end of UpdatePanelText so repeated Setup calls do not build a second
		/// set of plates and title bars.
		/// </summary>
		private bool bUpdatePanelText										= false;
		/// <summary>
		/// Set on the first plate or manager-button tap and never cleared here, so only that first
		/// tap reaches sceneTop.
		/// </summary>
		private bool bPressed														= false;

		private Mode mode																= Mode.Init;

		private List<FOX3api.ConfigChallengeStory> storyList;
		/// <summary>
		/// Zero-based page index; Update changes it by one per accepted swipe.
		/// </summary>
		public int storyNowPage;
		private int storyMaxPage;
		/// <summary>
		/// choose画面のサムネイル左右移動座標
		/// </summary>
		private float categoryMoveOfs															= 0;
		/// <summary>
		/// カテゴリパネル
		/// </summary>
		private GameObject categoryPanel													= null;
		/// <summary>
		/// カテゴリ左右スワイプ領域
		/// </summary>
		private ChallengeCategorySelectSwipeArea swipeArea				= null;
		public bool bDoNotMove																		= false;

		/// <summary>
		/// Holds at most one pending swipe; Update resets it to None at the end of every frame, so
		/// swipes arriving outside Normal mode are dropped.
		/// </summary>
		private NGUIDetectSwipe.Direction swipeDir = NGUIDetectSwipe.Direction.None;

		/// <summary>
		/// Public entry point; all real setup happens in UpdatePanelText.
		/// </summary>
		public void Setup() {
			//----
			UpdatePanelText();
		}
		private void CategoryClick( ChallengeCategoryPlateWidget.Options options )
		{
			DebugUtils.Log( "CategoryClick:"+options.index, DebugUtils.Hockey.SEND_NEVER );
			//--
			if ( bPressed==false )
			{
				// Requires sceneTop, which is only resolved by Update while mode is Init.
				sceneTop.OnSelectChallenge( options.story );
				bPressed=true;
			}
		}
		private void OnButtonManager( System.Object param ) {
			DebugUtils.Log( "OnButtonManager", DebugUtils.Hockey.SEND_NEVER );
			//--
			if ( bPressed==false ) {
				sceneTop.OnClickMiddle(null);
				bPressed=true;
			}
		}
		private void UpdatePanelText() {
			// Makes the whole build run at most once per component.
			if (bUpdatePanelText)                      return;
			//--------
			SetupCategorySwipeArea();
			FOX3api.KadaiManager kadaiManager=KadaiProxy.instance.GetCurrentKadaiManager();
			storyList=KadaiProxy.instance.GetChallengeStoryByManagerId( kadaiManager.managerId );
			Transform contentsTransform						= transform.FindChild("Contents");
			//--------
			if ( storyList!=null )
			{
				//--------
				storyMaxPage=(storyList.Count+(STORY_DISP_NUM-1))/STORY_DISP_NUM;
				// Equals 3 × 223, so one swipe shifts the panel by exactly one page of plates.
				categoryMoveOfs=669;
				// The prefab is cached in a field and loaded from the bundle only on first use.
				if ( challengeCategoryPlateWidgetPrefab == null ) {
					challengeCategoryPlateWidgetPrefab		= BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneMatchTop/ChallengeCategoryPlateWidget.prefab");
				}
				Transform panelTransfrom                        = contentsTransform.FindChild("PanelTop");
				categoryPanel = panelTransfrom.gameObject;
				for (int i=0;i<storyList.Count;i++)
				{
					if (storyList[i].abilityType == FOX3api.ConfigAbilityType.UNIQUE)
					{
						hasUniqueAbility = true;
					}
					GameObject obj = NGUITools.AddChild(categoryPanel, challengeCategoryPlateWidgetPrefab);
					// Offsets each plate from the prefab's own local x, keeping its y and z.
					obj.transform.localPosition								= new Vector3(obj.transform.localPosition.x + i*CHALLENGE_PLATE_WIDGET_WIDTH,obj.transform.localPosition.y,obj.transform.localPosition.z);
					obj.name = "ChallengeCategoryPlateWidget" + storyList[i].id;
					ChallengeCategoryPlateWidget challengeCategoryPlateWidget	= obj.GetComponent<ChallengeCategoryPlateWidget>();
					ChallengeCategoryPlateWidget.Options options						= new ChallengeCategoryPlateWidget.Options();
					options.story																		=storyList[i];
					options.index																		=i;
					// Every plate calls back into CategoryClick with its own options, so the click
					// can identify its story.
					options.callback																	=CategoryClick;
					challengeCategoryPlateWidget.Setup(options);
					// The first plate's tutorialButton becomes the area the tutorial highlights.
					if (i == 0)
						tutorialHighlightArea = challengeCategoryPlateWidget.tutorialButton;
				}
			}
			//--
			widgetCommonArrow = WidgetCommonArrow.Create( contentsTransform.gameObject, WidgetCommonArrow.Disp.None );
			//--------
			WidgetCommonTitleBar.Create( this.gameObject, "Icons_Challenge", SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.CategorySelect.Header"));
			// Must come after widgetCommonArrow is created, since UpdateArrow dereferences it.
			UpdateArrow();
			//--------
			Transform buttonManagerTransform = transform.FindChild("ButtonManager");
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(buttonManagerTransform.gameObject, OnButtonManager);
			//--------
			Transform headCoachTrn = transform.FindChild("HeadCoach");
			Transform imageTrn = headCoachTrn.FindChild("Image");
			FOX3api.ConfigKadaiManager kManager = KadaiProxy.instance.GetConfigKadaiManagerById( kadaiManager.managerId );
			KadaiManagerItem.Options kadaiManagerItemOptions;
			kadaiManagerItemOptions = new KadaiManagerItem.Options();
			kadaiManagerItemOptions.configKadaiManager = kManager;
			kadaiManagerItemOptions.faceType = KadaiManagerItem.FaceType.Normal;
			kadaiManagerItemOptions.scale = new Vector2( 0.665f, 0.665f );
			KadaiManagerItem kadaiManagerItem = KadaiManagerItem.Create( imageTrn.gameObject, kadaiManagerItemOptions );
			UIWidget wid = kadaiManagerItem.gameObject.GetComponent<UIWidget>();
			wid.depth = 42;

			Transform paramsTrn = headCoachTrn.FindChild( "Params" );
			Transform labelNameTrn = paramsTrn.FindChild( "LabelName" );
			UILabel labelName = labelNameTrn.GetComponent<UILabel>();
			labelName.text = kManager.name;
			Transform labelRemainTrn = paramsTrn.FindChild( "LabelRemain" );
			uiKadaiHeadCoachExpirationRemainLabel = labelRemainTrn.GetComponent<UILabel>();
			// Runs after the label field is assigned; UpdateHeadCoachExpiration does nothing while
			// the field is null.
			UpdateHeadCoachExpiration();
			//--
			Transform coachingTrn = headCoachTrn.FindChild( "Coaching" );
			Transform classTrn = coachingTrn.FindChild( "Class/WidgetCoachClass" );
			WidgetCoachClass classWidget = classTrn.GetComponent<WidgetCoachClass>();
			classWidget.SetIcon( kManager.rarity );

			// Without stories, or if either icon array is empty, every icon in both arrays is
			// grayed.
			if ( storyList == null || uniqueRarityIcons.Length == 0 || orderRarityIcons.Length == 0 )
			{
				for ( int i = 0; i < uniqueRarityIcons.Length; i++ )
				{
					uniqueRarityIcons[i].color = Color.gray;
				}
				for ( int i = 0; i < orderRarityIcons.Length; i++ )
				{
					orderRarityIcons[i].color = Color.gray;
				}
			}
			else
			{
				// Rarities 1 to 4 map to icon indices 0 to 3; indices past an array's length are
				// skipped.
				for ( int i = 1; i <= 4; i++ )
				{
					int index = i - 1;
					if ( index < 0 )
						continue;
					if ( index >= uniqueRarityIcons.Length )
						continue;

					if ( IsExistRarityFromStory( i, true ) )
						uniqueRarityIcons[index].color = Color.white;
					else
						uniqueRarityIcons[index].color = Color.gray;
				}
				for ( int i = 1; i <= 4; i++ )
				{
					int index = i - 1;
					if ( index < 0 )
						continue;
					if ( index >= orderRarityIcons.Length )
						continue;

					if ( IsExistRarityFromStory( i, false ) )
						orderRarityIcons[index].color = Color.white;
					else
						orderRarityIcons[index].color = Color.gray;
				}
			}

			//--
			mode			= Mode.Normal;
			bUpdatePanelText	= true;

			// The info button is activated only when an info URL exists for CHALLENGE; otherwise
			// its state is left as it was.
			if ( HomeProxy.instance.InfoURLExists( HomeProxy.INFO_TYPE.CHALLENGE ) ) {
				infoButton.SetActive( true );
				SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( infoButton, HomeProxy.instance.OnClickInfoButton, infoButton );
			}
		}

		private bool IsExistRarityFromStory( int rarity, bool unique )
		{
			// Defaults to ORDER, so unique == false tests ORDER stories.
			FOX3api.ConfigAbilityType type = FOX3api.ConfigAbilityType.ORDER;
			if ( unique )
				type = FOX3api.ConfigAbilityType.UNIQUE;
			// Linear scan returning on the first story matching both type and rarity; callers
			// reach this only with a non-null storyList.
			for ( int i = 0; i < storyList.Count; i++ )
			{
				if ( type == storyList[i].abilityType && rarity == storyList[i].kadaiRarity )
					return true;
			}
			return false;
		}

		void Awake ()
		{
		}

		void Start ()
		{
		}

		/// <summary>
		/// iTween calls this by its string name through oncomplete, so renaming it silently breaks
		/// the unlock.
		/// </summary>
		private void MovedCatagoryPanel()
		{
			MenuCollisionMask.instance.Off();
			mode = Mode.Normal;
		}

		void Update ()
		{
			// Runs every frame; swipe handling happens only in Normal mode.
			switch (mode)
			{
			case Mode.Init:
				//----
				if (sceneTop==null) {
					GameObject sceneObj					= SceneManager.instance.GetNowSceneGameObject();
					sceneTop								= sceneObj.GetComponent<SceneMatchChallengeTop>();
				}
				break;
			case Mode.Normal:
				switch ( swipeDir )
				{
				case NGUIDetectSwipe.Direction.Left:
					// A left swipe shows the next page by moving the panel left. With 3 pages, a
					// swipe on page 2 is ignored.
					if (storyNowPage < storyMaxPage - 1)
					{
						iTween.MoveTo(
							categoryPanel
							, iTween.Hash(
								"x", categoryPanel.transform.localPosition.x - categoryMoveOfs,
								"y", categoryPanel.transform.localPosition.y,
								"islocal", true,
								"time", 0.5f,
								"oncomplete", "MovedCatagoryPanel",
								"oncompletetarget", gameObject));
						// The page index changes before the tween ends, so the arrows already
						// reflect the target page.
						storyNowPage++;
						// Blocks touches on the menu until MovedCatagoryPanel turns the mask off.
						MenuCollisionMask.instance.On();
						UpdateArrow();
						SoundProxy.instance.PlaySoundEffect( SoundLabel.SEEvent.Swipe );
						mode = Mode.MoveCategoryArea;
					}
					break;
				case NGUIDetectSwipe.Direction.Right:
					// A right swipe shows the previous page by moving the panel right; on page 0
					// it is ignored.
					if (storyNowPage > 0)
					{
						iTween.MoveTo(
							categoryPanel
							, iTween.Hash(
								"x", categoryPanel.transform.localPosition.x + categoryMoveOfs,
								"y", categoryPanel.transform.localPosition.y,
								"islocal", true,
								"time", 0.5f,
								"oncomplete", "MovedCatagoryPanel",
								"oncompletetarget", gameObject));
						storyNowPage--;
						MenuCollisionMask.instance.On();
						UpdateArrow();
						SoundProxy.instance.PlaySoundEffect( SoundLabel.SEEvent.Swipe );
						mode = Mode.MoveCategoryArea;
					}
					break;
				default:
					break;
				}
				break;
			case Mode.MoveCategoryArea:
				break;
			}
			swipeDir = NGUIDetectSwipe.Direction.None;
		}

		/// <summary>
		/// Writes nothing when the label was not found during setup.
		/// </summary>
		void UpdateHeadCoachExpiration()
		{
			if ( uiKadaiHeadCoachExpirationRemainLabel != null )
			{
				string remain = null;
				// MATCH contracts show remaining matches; every other contract type shows a time
				// string built from the expiry.
				if ( KadaiProxy.instance.GetCurrentKadaiManagerContractType() == FOX3api.KadaiManagerContractType.MATCH )
				{
					remain = SingletonMono<LocalizationProxy>.instance.GetKey( "HeadCoach.ExpirationRemainMatches", KadaiProxy.instance.GetCurrentKadaiManagerRemainingMatches().ToString() );
				}
				else
				{
					remain = KadaiProxy.instance.CalcExpirationRemainString( KadaiProxy.instance.GetCurrentKadaiManagerExpire() );
				}
				// Either remaining value is inserted into a second localized template.
				uiKadaiHeadCoachExpirationRemainLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey( "Match.Challenge.CategorySelect.ManagerContractLength", remain );
			}
		}

		/// <summary>
		/// Raises the swipe event.
		/// </summary>
		/// <param name="dir">Dir.</param>
		/// <param name="delta">Delta.</param>
		private void CallbackSwipe( NGUIDetectSwipe.Direction dir, Vector3 delta )
		{
			// While bDoNotMove is true, swipes are dropped before they reach Update.
			if ( bDoNotMove == false )
			{
				swipeDir = dir;
			}
		}
		/// <summary>
		/// Setups the category swip area.
		/// </summary>
		private void SetupCategorySwipeArea()
		{
			swipeArea = transform.FindChild( "Contents/SwipeArea" ).GetComponent<ChallengeCategorySelectSwipeArea>();
			swipeArea.callbackSwipe = CallbackSwipe;
			bDoNotMove = true;
			bDoNotMove = false;
		}
		/// <summary>
		/// 矢印状態更新
		/// </summary>
		private void UpdateArrow()
		{
		    // 0 or 1 pages hide the arrows. With 3 pages, page 0 shows Right, page 2 Left and page
		    // 1 Both.
		    if( storyMaxPage <= 1 ){
				widgetCommonArrow.SetDisp( WidgetCommonArrow.Disp.None );
			}else if( storyNowPage <= 0 ){
				widgetCommonArrow.SetDisp( WidgetCommonArrow.Disp.Right );
			}else if( storyNowPage >= storyMaxPage -1 ){
				widgetCommonArrow.SetDisp( WidgetCommonArrow.Disp.Left );
			}else{
				widgetCommonArrow.SetDisp( WidgetCommonArrow.Disp.Both );
			}
		}

		/// <summary>
		/// シーンが選択されたタイミングでよばれる
		/// </summary>
		public void OnSelect()
		{
			DebugUtils.Log("MatchChallengeCategorySelect:OnSelect", DebugUtils.Hockey.SEND_NEVER);
			// Does nothing until Update has resolved sceneTop.
			if ( sceneTop != null )
			{
				// 監督契約切れチェック
				if ( sceneTop.IsKadaiNoActive( true ) )
				{
					// An inactive manager contract takes priority, and the continue dialog is
					// skipped.
					sceneTop.CallKadaiNoActive();
					return;
				}
				// コンティニューダイアログ
				sceneTop.MakeContinueDialog();
			}
		}
	}
}
