/*
 * Shows a guide character with a speech balloon on a stacked UI panel, typing each page of talk
 * out with a typewriter effect. Create instantiates the prefab, runs Init and pushes the instance
 * on a static stack, hiding the previous top panel until this one is destroyed. Talk enters
 * through the UpdateFrom… loaders or SetMessage and reaches SetInfo, which splits the text into
 * pages, picks the plain or linked balloon and swaps the character image, cross-fading through an
 * overlay texture. SetNextMessage then consumes pages and fetches the next record from the
 * scenario manager when they run out, driven by taps, the mask or a deadline checked in Update.
 * commentList, commentChangeTime and isNotUseFade are shared state that these paths read and
 * reset, and every member relies on the references Init fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Torravan;
using FOX3api;

namespace Menu
{
	public class MenuNavi : MonoBehaviour
	{
		/// <summary>
		/// Pairs a sprite name with a localization key; SetInfo shows both on the linked balloon's
		/// icon for the record's forward target.
		/// </summary>
		private class IconInfo
		{
			public string sprite;
			public string textKey;

			public IconInfo(string sprite,string textKey)
			{
				this.sprite = sprite;
				this.textKey = textKey;
			}
		}
        public const string COMMON_NAVI_CONDITION = "COMMON_NAVI";
        private const string HOW_TO_PLAY_URL = "HowToPlayURL";
        /// <summary>
        /// The image name fills {0}, so defaultImage gives
        /// Player_NavigatorChara/512x512/default/info_1.png; SetInfo also builds names with slashes
        /// in them.
        /// </summary>
        private const string ImagePath = "Player_NavigatorChara/512x512/{0}.png";
		private const string defaultImage = "default/info_1";
		/// <summary>
		/// Image name SetImage loads instead when the requested texture cannot be loaded.
		/// </summary>
		private const string undefinedImage = "undefined";
		/// <summary>
		/// Added to HttpSendRequest.GetCurrentTime() in OnTypewriterFinished, so it is in that
		/// clock's units; a fully typed page stays this long before auto-progress moves on.
		/// </summary>
		private const int AUTO_NEXT_TIME = 5000;//Auto時の表示時間

        /// <summary>
        /// Icon for the linked balloon, by forward target; several targets share one entry, such as
        /// all shop types. A target missing here still gets the linked balloon, but its icon keeps
        /// whatever it showed before.
        /// </summary>
        private static Dictionary<FOX3api.ConfigForwardToType, IconInfo> iconInfo = new Dictionary<FOX3api.ConfigForwardToType, IconInfo>()
        {
            { FOX3api.ConfigForwardToType.Inventory,                new IconInfo( "Navigator_Home","Home.Footer.Home")},             
            { FOX3api.ConfigForwardToType.Achievement,              new IconInfo( "Navigator_Home","Home.Footer.Home")},             
            { FOX3api.ConfigForwardToType.PresentBox,               new IconInfo( "Navigator_Home","Home.Footer.Home")},             
            { FOX3api.ConfigForwardToType.HowToPlay,                new IconInfo( "Navigator_webIcon","Home.Footer.webIcon")},
            { FOX3api.ConfigForwardToType.Home,                     new IconInfo( "Navigator_Home","Home.Footer.Home")},
            { FOX3api.ConfigForwardToType.ShopRoot,                 new IconInfo( "Navigator_Shop","Home.Footer.Shop")},
            { FOX3api.ConfigForwardToType.ShopItem,                 new IconInfo( "Navigator_Shop","Home.Footer.Shop")},
            { FOX3api.ConfigForwardToType.ShopCoin,                 new IconInfo( "Navigator_Shop","Home.Footer.Shop")},
            { FOX3api.ConfigForwardToType.ShopPointExchange,        new IconInfo( "Navigator_Shop","Home.Footer.Shop")},
            { FOX3api.ConfigForwardToType.ShopGachaFree,            new IconInfo( "Navigator_Shop","Home.Footer.Shop")},
            { FOX3api.ConfigForwardToType.TeamDeck,                 new IconInfo( "Navigator_Team","Home.Footer.Team")},
            { FOX3api.ConfigForwardToType.TeamDeckHeadCoach,        new IconInfo( "Navigator_Team","Home.Footer.Team")},
            { FOX3api.ConfigForwardToType.TeamDeckHeadCoachChange,  new IconInfo( "Navigator_Team","Home.Footer.Team")},
            { FOX3api.ConfigForwardToType.TeamDeckPlayerChange,     new IconInfo( "Navigator_Team","Home.Footer.Team")},
            { FOX3api.ConfigForwardToType.TeamDeckBenchChange,      new IconInfo( "Navigator_Team","Home.Footer.Team")},

            { FOX3api.ConfigForwardToType.Adventure,                new IconInfo( "Navigator_Match","Home.Footer.Match")},             
            { FOX3api.ConfigForwardToType.Exhibition,               new IconInfo( "Navigator_Match","Home.Footer.Match")},
            { FOX3api.ConfigForwardToType.PvP,                      new IconInfo( "Navigator_Match","Home.Footer.Match")},
            { FOX3api.ConfigForwardToType.Event,                    new IconInfo( "Navigator_Match","Home.Footer.Match")},
            { FOX3api.ConfigForwardToType.EventPvP,                 new IconInfo( "Navigator_Match","Home.Footer.Match")},
     
            { FOX3api.ConfigForwardToType.PlayerTraining,           new IconInfo( "Navigator_Player","Home.Footer.Player")},             
            { FOX3api.ConfigForwardToType.PlayerEvolution,          new IconInfo( "Navigator_Player","Home.Footer.Player")},
            { FOX3api.ConfigForwardToType.PlayerRebirth,            new IconInfo( "Navigator_Player","Home.Footer.Player")},
            { FOX3api.ConfigForwardToType.PlayerTransfer,           new IconInfo( "Navigator_Player","Home.Footer.Player")},
            { FOX3api.ConfigForwardToType.PlayerTransferMarket,     new IconInfo( "Navigator_Player","Home.Footer.Player")}
        };

		/// <summary>
		/// Navis in creation order: Create hides the current top panel before pushing, and
		/// OnDestroy removes and reshows the new top, so only the newest panel is active.
		/// </summary>
		static List<MenuNavi> instanceList = new List<MenuNavi>();
		/// <summary>
		/// Most recently created navi, moved back to the new top of instanceList when the top one
		/// is destroyed.
		/// </summary>
		public static MenuNavi instance;
		/// <summary>
		/// References into one balloon panel, collected by InitCompoment; the normal and linked
		/// balloons each get one.
		/// </summary>
		private class CommentComponent
		{
			public GameObject goComment;
			public UILabel lblMessage;
			public TypewriterEffect typewriterEffect;
			public UILabel lblIcon;
			public UISprite sprIcon;
			public TweenAlpha tweenComment;
		}

		private class CommentObject
		{
			public CommentComponent normal;
			public CommentComponent linked;
			/// <summary>
			/// Balloon in use, either normal or linked; SetInfo switches it, and the typewriter,
			/// label length and collider code act on it.
			/// </summary>
			public CommentComponent current;
			public GameObject goCommentBase;
			/// <summary>
			/// Record last given to SetInfo; OnClickComment reads its forward target.
			/// </summary>
			public NaviProxy.Info info;
			/// <summary>
			/// First page of the current record, kept so OnTweenFinished can type it once a
			/// cross-fade ends.
			/// </summary>
			public string comment;
		}

		/// <summary>
		/// Switches read by Init and the click and progress handlers; Create uses these defaults
		/// when given null.
		/// </summary>
		public class Options
		{
			public bool useCollisionMask = false;
			public bool useBG = false;
			/// <summary>
			/// Passed negated to GetCurrentNavi when SetNextMessage fetches the next record.
			/// </summary>
			public bool loop = false;
			/// <summary>
			/// Lets taps on the character, balloon or mask advance the talk, and turns their
			/// colliders on in Init.
			/// </summary>
			public bool tapProgress = false;
			/// <summary>
			/// Makes SetNextMessage arm commentChangeTime with long.MaxValue, which
			/// OnTypewriterFinished then replaces with a real deadline for Update.
			/// </summary>
			public bool autoProgress = false;
			public bool showInitilalCharacter = true;
			/// <summary>
			/// Makes SetNextMessage call Open when the balloon is hidden; without it the caller
			/// must Open.
			/// </summary>
			public bool autoOpen = true;
		}

		public enum Mode
		{
			Common,
			Home,
			LoginBonus,
		}

		public delegate void ClickCallback();

		Options options;

		bool _collisionCharEnabled = true;
		/// <summary>
		/// Setting it also toggles the character's collider; Update reads it to restore the button
		/// after a cross-fade.
		/// </summary>
		bool collisionCharEnabled
		{
			get
			{
				return _collisionCharEnabled;
			}
			set
			{
				charaTexObject.GetComponent<BoxCollider>().enabled = _collisionCharEnabled = value;
			}
		}

		bool _collisionCommentEnabled = true;
		/// <summary>
		/// Setting it toggles only the collider of the balloon current at that moment.
		/// </summary>
		bool collisionCommentEnabled
		{
			get
			{
				return _collisionCommentEnabled;
			}
			set
			{
				commentObject.current.goComment.GetComponent<BoxCollider>().enabled = _collisionCommentEnabled = value;
			}
		}

		[SerializeField]
		Transform transPanel;
		UIPanel panel;

		GameObject charaTexObject;
		GameObject commentsObject;

		TweenAlpha tweenComment;

		UITexture texChara;
		TweenAlpha tweenChara;
		TypewriterEffect typewriterEffect;

		GameObject goCharaOverlay;
		UITexture texCharaOverlay;
		TweenAlpha tweenCharaOverlay;

		SimpleTextureButton btnCharaTex;
		string currentImage;
		/// <summary>
		/// Consumed by SetImage, which clears it on every swap, so it spares exactly one image
		/// change from cross-fading.
		/// </summary>
		bool isNotUseFade = false; //フェードを使わない。初回に設定する

		/// <summary>
		/// 0 means no auto-advance, long.MaxValue means waiting for typing to end, and any other
		/// value is the time after which Update calls ShowNextMessage.
		/// </summary>
		long commentChangeTime;

		/// <summary>
		/// Length of the label text right after SetCommentWithTypeWriter set it; Update compares
		/// the growing label against it to detect the end of typing.
		/// </summary>
		int commentFullLength;
		string commentFull;
		/// <summary>
		/// Pages still to show for the current record; it is null rather than empty when none
		/// remain, which tells SetNextMessage to fetch a new record.
		/// </summary>
		List<string> commentList;

		public int depth
		{
			get { return panel.depth; }
			set { panel.depth = value; }
		}

		/// <summary>
		/// Set by OnTweenFinished so the next Update hides the overlay and re-enables the character
		/// button.
		/// </summary>
		bool isCrossFadeFinished;

		GameObject goMask;

		CommentObject commentObject;

		ClickCallback callback;
        ClickCallback finishCallback;

		MenuNaviScenarioManager naviScenario;

		/// <summary>
		/// Loads the prefab under go, initializes it with default options when none are given, then
		/// hides the previous top and pushes; the new navi also becomes instance.
		/// </summary>
		public static MenuNavi Create(GameObject go, MenuNavi.Options options = null, Mode mode = Mode.Common)
		{
			GameObject goBase = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneHome/MenuNavi.prefab");
			GameObject go_temp = NGUITools.AddChild(go, goBase);
			instance = go_temp.GetComponent<MenuNavi>();

			instance.Init(mode, options == null ? new Menu.MenuNavi.Options() : options);

			if(instanceList.Count > 0)
			{
				instanceList[instanceList.Count - 1].SetActive(false);
			}
			instanceList.Add(instance);
			return instance;
		}

		// The screen's navi talk: taps advance it, and it is destroyed at the end.
		public static void CreateStandard(GameObject go, FOX3api.ConfigScreenType screen)
		{
			var options = new Options();
			options.useCollisionMask = true;
			options.useBG = true;
			options.tapProgress = true;
			MenuNavi navi = Create(go, options, Mode.Common);
			// When the scenario list runs out, SetNextMessage runs this callback; destroying the
			// navi lets OnDestroy reshow the navi below it.
			navi.SetFinishCallback(() => navi.Destroy());
			navi.UpdateFromScreen(screen);
		}

		public void Destroy()
		{
			Destroy(gameObject);
		}

		/// <summary>
		/// フキダシコメントのセリフ分割
		/// </summary>
		/// <param name="comment"></param>
		/// <returns></returns>
		public static List<string> SplitComment(string comment)
		{
			// Null or empty gives one empty page rather than an empty list.
			if(string.IsNullOrEmpty(comment))
			{
                return new List<string>() { string.Empty };
			}
			// Splits on the two characters backslash and f, dropping empty pieces: "Hi\fBye" gives
			// Hi and Bye, while a comment made only of separators gives an empty list, which
			// SetInfo replaces with a placeholder page.
			return new List<string>(comment.Split(new string[] { "\\f" }, System.StringSplitOptions.RemoveEmptyEntries)); 
		}

		public void SetImage(string imageType)
		{
			// Discards whether a cross-fade started and whether loading succeeded.
			bool isFade;
			SetImage(imageType, out isFade);
		}

		public void SetPanelDepth(int depth)
		{
			panel.depth = depth;
		}

		/// <summary>
		/// コメントを1分だけ設定/表示を行う
		/// 指定したコメントは表示後自動的に削除されます
		/// </summary>
		/// <param name="text"></param>
		public void SetMessage(string text)
		{
			// SetInfo neither opens the balloon nor arms auto-advance, so a hidden balloon stays
			// hidden until Open.
			var info = new NaviProxy.Info();
            info.id = int.MaxValue; //仕様変更によりとりあえず最大値を渡しておく
            info.comment = text;
            info.forwardTo = FOX3api.ConfigForwardToType.NONE;
			SetInfo(info);
		}

		/// <summary>
		/// Shows the character, loading the default image if none is set, plus the mask and, if
		/// hidden, the balloon; reactivating the balloon restarts typing of commentFull from the
		/// start.
		/// </summary>
		public void Open()
		{
			SetCharaVisible(true);
			if (goMask != null)
			{
				goMask.SetActive(true);
			}
			if (commentsObject != null)
			{
				if (commentsObject.activeSelf == false)
				{
					commentsObject.SetActive(true);
					SetCommentWithTypeWriter(commentFull);

				}
			}
		}

		/// <summary>
		/// Hides mask and balloon at once and zeroes commentChangeTime so Update stops
		/// auto-advancing.
		/// </summary>
		public void Close()
		{
			if (goMask != null)
			{
				goMask.SetActive(false);
			}
			if (commentsObject != null)
			{
				if (commentsObject.activeSelf == true)
				{
					commentsObject.SetActive(false);
				}
			}
			commentChangeTime = 0;
		}

		/// <summary>
		/// Unlike Close(), fades the balloon through its tween and leaves the comments object
		/// active; auto-advance is still stopped.
		/// </summary>
		public void Close(float fadeTime)
		{
			if (goMask != null)
			{
				goMask.SetActive(false);
			}
            //フキダシのみを消す
            if (commentsObject != null)
            {
                if (commentsObject.activeSelf == true)
                {
                    this.tweenComment.enabled = true;
                    this.tweenComment.duration = fadeTime;
                    this.tweenComment.PlayForward();
                }
            }
			commentChangeTime = 0;
		}

		/// <summary>
		/// 画面に応じた表示処理
		/// ナビスタートーク管理に渡すだけの処理
		/// </summary>
		public void UpdateFromScreen(FOX3api.ConfigScreenType screen)
		{
			// SetNextMessage(true) sets isNotUseFade, so the first image of a new screen appears
			// without a cross-fade.
			naviScenario.CreateNaviList(screen, true);
			SetNextMessage(true);
		}

		/// <summary>
		/// マッチ最終画面に応じた表示処理（リーグ以外）
		/// ナビスタートーク管理に渡すだけの処理
		/// </summary>
		public void UpdateFromMatchResult(bool isNeedCreateNavi = true)
		{
			// With false, only advances the list an earlier CreateNaviList call built.
			if (isNeedCreateNavi)
			{
				naviScenario.CreateNaviList(FOX3api.ConfigScreenType.MatchSeekResult, false);
			}
			SetNextMessage(true);
		}

		/// <summary>
		/// 画面に応じた表示処理
		/// ナビスタートーク管理に渡すだけの処理
		/// </summary>
		public void UpdateFromPvP(FOX3api.ConfigScreenType screenType, bool isNeedCreateNavi = true)
		{
			if (isNeedCreateNavi)
			{
				naviScenario.CreateNaviList(screenType, false);
			}
			SetNextMessage(true);
		}

		/// <summary>
		/// Only fills the scenario list; nothing shows until SetNextMessage runs, for example
		/// through UpdateFromMatchResult(false).
		/// </summary>
		public void CreateNaviList(FOX3api.ConfigScreenType screen)
		{
			naviScenario.CreateNaviList(screen, false);
		}

		/// <summary>
		/// チュートリアル用の表示処理
		/// </summary>
		/// <param name="tutorialStep"></param>
		public void UpdateFromTutorial(TutorialProxy.TUTORIAL_STEP tutorialStep, int priority)
		{
			// Tutorial loaders bypass the scenario list and hand one record straight to SetInfo.
			NaviProxy.Info info = Torravan.SingletonMono<NaviProxy>.instance.GetInfoFromTutorial(tutorialStep, priority);
			SetInfo(info);
		}

		/// <summary>
		/// リーグチュートリアル用の表示処理
		/// </summary>
		/// <param name="tutorialStep"></param>
		public void UpdateFromMatchLeagueTutorial(TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE tutorialStep, int priority)
		{
			NaviProxy.Info info = Torravan.SingletonMono<NaviProxy>.instance.GetInfoFromMatchLeagueTutorial(tutorialStep, priority);
			SetInfo(info);
		}

		/// <summary>
		/// マッチサブモードチュートリアル
		/// </summary>
		public void UpdateFromMatchSubTutorial(TutorialProxy.TUTORIAL_STEP_MATCH_SUB tutorialStep, int priority)
		{
			NaviProxy.Info info = Torravan.SingletonMono<NaviProxy>.instance.GetInfoFromMatchSubTutorial(tutorialStep, priority);
			SetInfo(info);
		}

		/// <summary>
		/// ケミストリーチュートリアル用の表示処理
		/// </summary>
		/// <param name="tutorialStep"></param>
		public void UpdateFromChemistryTutorial(TutorialProxy.TUTORIAL_STEP_CHEMISTRY tutorialStep, int priority)
		{
			NaviProxy.Info info = Torravan.SingletonMono<NaviProxy>.instance.GetInfoFromChemistryTutorial(tutorialStep, priority);
			SetInfo(info);
		}

		/// <summary>
		/// 任意のJuegoシーンへ紐づくナビを表示する
		/// SceneTypeなどを使う場合は別メソッドで呼ぶこと
		/// 
		/// このメソッドは内部でCreateNaviListByIDを呼んで
		/// SetNextMessage(true)を呼んでおり、SetNextMessageを使わずに
		/// ナビトークを設定するのであればCreateNaviListByIDを呼ぶこと
		/// </summary>
		/// <param name="id">Juegoでの画面ID</param>
		public void UpdateFromJuegoScene(int id)
		{
			UpdateFromJuegoScene(new int[] { id });
		}
		/// <summary>
		/// Builds the list from screen ids and shows its first page; the single-id overload wraps
		/// its id in a one-element array.
		/// </summary>
		public void UpdateFromJuegoScene(int[] id)
		{
			naviScenario.CreateNaviListByID(id);
			SetNextMessage(true);
		}

		/// <summary>
		/// マッチリザルト画面に応じた表示処理
		/// 任意のJuegoシーンへ紐づくナビを表示する
		/// SceneTypeなどを使う場合は別メソッドで呼ぶこと
		/// 
		/// このメソッドは内部でCreateNaviListByIDを呼んで
		/// SetNextMessage(true)を呼んでおり、SetNextMessageを使わずに
		/// ナビトークを設定するのであればCreateNaviListByIDを呼ぶこと
		/// </summary>
		/// <param name="id">Juegoでの画面ID</param>
		public void UpdateFromMatchSummary(int id)
		{
			UpdateFromJuegoScene(id);
		}
		public void UpdateFromMatchSummary(int[] id)
		{
			UpdateFromJuegoScene(id);
		}

		/// <summary>
		/// コンディションキーから表示メソッド
		/// </summary>
		/// <param name="conditionKey"></param>
		public void UpdateByConditionKey(string conditionKey)
		{
			naviScenario.CreateNaviListByConditionKey(conditionKey);
			SetNextMessage (true);
		}

		/// <summary>
		/// 現状は「ただコンディションキーで表示する処理」であって今後のナビシステムとは関係無いので注意
		/// </summary>
		public void ShowByConditionName(string conditionName)
		{
			// Shows one record directly; an unknown name only logs a warning and leaves the
			// current talk as it is.
			var info = SingletonMono<NaviProxy>.instance.GetInfoByConditionKey(conditionName);
			if (info != null)
			{
				SetInfo(info);
                return;
			}
            DebugUtils.LogWarning("no condition name: " + conditionName, DebugUtils.Hockey.SEND_NEVER);
		}

		/// <summary>
        /// 現在、Navi内でテキストアニメーションが実行中かどうか
		/// テキストアニメーションのポップアップキャンセルに使用
		/// </summary>
		/// <returns>true:アニメーション中 false:アニメーション中でない</returns>
		public bool isTextAnimationEnabled()
		{
			// Update clears this flag once the label reaches full length, and
			// CommentEffectForceFinish does so through Finish.
			return typewriterEffect.enabled;
		}

		/// <summary>
		/// ナビゲーションが終了している（すべて表示した上でセリフ送りをした状態）かどうか
		/// </summary>
		/// <returns>true:終了 false:未終了</returns>
		public bool isFinished()
		{
			// True only when the scenario has no records left, no pages are pending and typing has
			// ended.
			return naviScenario.GetCurrentNaviCount() == 0 && commentList == null && !isTextAnimationEnabled();
		}

        /// <summary>
        /// ナビコメント表示（ボタン）クリック時に呼ばれるコールバックを設定する
        /// 指定を行った場合はナビゲーションクリック時に引数で設定したコールバック処理が走る
        /// 
        /// 指定を行わなかった場合は従来通りのクリック処理（ナビコメント表示・クリック）が走る
        /// </summary>
        /// <param name="callback">コールバック</param>
		public void SetOnClickCommentCallback(ClickCallback callback)
		{
			// Colliders follow tapProgress or the presence of a callback, so null with tapProgress
			// off makes the character and both balloons untappable; both balloons are set, not
			// just the current one.
			this.callback = callback;
			bool hasCallback = callback != null;

			_collisionCharEnabled = options.tapProgress || hasCallback;
            _collisionCommentEnabled = options.tapProgress || hasCallback;

			charaTexObject.GetComponent<BoxCollider>().enabled = _collisionCharEnabled;
			var balloon = commentObject;
			if (balloon.normal != null)
			{
				balloon.normal.goComment.GetComponent<BoxCollider>().enabled = _collisionCommentEnabled;
			}
			if (balloon.linked != null)
			{
				balloon.linked.goComment.GetComponent<BoxCollider>().enabled = _collisionCommentEnabled;
			}
		}

        /// <summary>
        /// ナビゲーションが終了した時に呼ばれるコールバックを設定する
        /// 指定を行った場合はナビゲーション終了時に引数で設定したコールバック処理が走る
        /// 
        /// 指定を行わなかった場合は従来通りの終了処理が走る
        /// </summary>
        /// <param name="callback">コールバック</param>
        public void SetFinishCallback(ClickCallback callback)
        {
            finishCallback = callback;
        }

		/// <summary>
		/// ナビゲーションのコメント表示エフェクトを強制終了する
		/// </summary>
		public void CommentEffectForceFinish()
		{
			// Finish completes the text at once; calling OnTypewriterFinished here arms the
			// auto-advance deadline immediately instead of waiting for Update's length check.
			typewriterEffect.Finish();
			OnTypewriterFinished();
		}

		/// <summary>
		/// ナビゲーションコメントの表示/非表示設定
		/// </summary>
		/// <param name="visible">trueで表示、falseで非表示</param>
		public void SetCharaVisible(bool visible)
		{
			// Loads defaultImage only when showing with no image yet, so the character never
			// appears blank.
			if (visible && string.IsNullOrEmpty(currentImage))
			{
				SetImage(defaultImage);
			}
			charaTexObject.SetActive(visible);
		}

		/// <summary>
		/// ナビゲーションコメントの表示/非表示設定取得
		/// </summary>
		/// <returns></returns>
		public bool GetCharaVisible()
		{
			return charaTexObject.activeSelf;
		}

		/// <summary>
		/// Used by the instance stack to hide and reshow this navi's panel.
		/// </summary>
		private void SetActive(bool isActive)
		{
			transPanel.gameObject.SetActive(isActive);
		}

		/// <summary>
		/// Fills every cached reference from children of transPanel by name; Create calls it once,
		/// and the other members use those references.
		/// </summary>
		void Init(Mode mode, Options options)
		{
			this.options = options;

			naviScenario = MenuNaviScenarioManager.Create(gameObject);

			// Colliders start enabled only with tapProgress; SetOnClickCommentCallback can enable
			// them later.
			_collisionCharEnabled = options.tapProgress;
			_collisionCommentEnabled = options.tapProgress;

			panel = transPanel.GetComponent<UIPanel>();

			// Common keeps the prefab's panel depth; the other modes override it.
			switch(mode)
			{
				case Mode.Common:
					break;
				case Mode.Home:
					panel.depth = 10;
			        break;
				case Mode.LoginBonus:
					panel.depth = 101;
					break;
			}

			// The mask is looked up only with this option, so goMask stays null otherwise, which
			// Open and Close check.
			if (options.useCollisionMask)
			{
				goMask = transPanel.FindChild("Mask").gameObject;
				SimpleButtonBase sb = SimpleButtonUtility.GetOrCreate<SimpleButtonBase>(goMask, OnClickMask);
				sb.clickAction = SimpleButtonBase.ClickAction.None;
				if (options.useBG)
				{
					goMask.GetComponent<UISprite>().enabled = true;
				}
			}

			Transform texCharaTransform = transPanel.FindChild("CharaTex");
			charaTexObject = texCharaTransform.gameObject;
			texChara = charaTexObject.GetComponent<UITexture>();
			tweenChara = charaTexObject.GetComponent<TweenAlpha>();
			// Pressing the character finishes typing through OnCharacterPress, and the click that
			// follows advances or calls back in OnClickCharacter.
			btnCharaTex = SimpleButtonUtility.GetOrCreate<SimpleTextureButton>(charaTexObject, OnClickCharacter);
			btnCharaTex.useDisableColor = false;
			btnCharaTex.clickAction = SimpleSpriteButton.ClickAction.None;
			btnCharaTex.SetPressCallback(OnCharacterPress);
			charaTexObject.GetComponent<BoxCollider>().enabled = _collisionCharEnabled;
			// Hidden here, but the SetImage call below shows it again when showInitilalCharacter
			// is set, since with no texture yet it takes the direct path.
			charaTexObject.SetActive(false);

			Transform texCharaOverlayTransform = transPanel.FindChild("CharaTexOverlay");
			goCharaOverlay = texCharaOverlayTransform.gameObject;
			texCharaOverlay = goCharaOverlay.GetComponent<UITexture>();
			tweenCharaOverlay = goCharaOverlay.GetComponent<TweenAlpha>();
			// The overlay tween ending is what completes a cross-fade.
			tweenCharaOverlay.SetOnFinished(OnTweenFinished);

			if (options.showInitilalCharacter) SetImage(defaultImage);

			isNotUseFade = true;//初回は不要
			Transform tComments = transPanel.FindChild("Comments");
			commentsObject = tComments.gameObject;
			CommentObject obj = new CommentObject();

			Transform tCommentBase = tComments.FindChild("Comment_0");
			obj.goCommentBase = tCommentBase.gameObject;
			//General panel
			obj.normal = InitCompoment(tCommentBase.FindChild("Panel"), obj, false);
			//Linked panel
			obj.linked = InitCompoment(tCommentBase.FindChild("LinkedPanel"), obj, true);

			// Starts on the normal balloon; SetInfo switches to linked for records with a forward
			// target.
			obj.current = obj.normal;
			commentObject = obj;

			this.typewriterEffect = commentObject.current.typewriterEffect;

			// Keeps the balloon hidden until Open runs.
			Close();

			commentChangeTime = 0;
		}

		/// <summary>
		/// Returns null when tPanel is missing, which leaves linked null for a prefab without
		/// LinkedPanel; SetInfo checks for that.
		/// </summary>
		private CommentComponent InitCompoment(Transform tPanel,CommentObject obj,bool isLinked)
		{
			CommentComponent ret = null;
			if (tPanel != null)
			{
				ret = new CommentComponent();
				ret.goComment = tPanel.gameObject;

				GameObject goLabel = tPanel.FindChild("Label").gameObject;
				ret.lblMessage = goLabel.GetComponent<UILabel>();
				ret.typewriterEffect = goLabel.GetComponent<TypewriterEffect>();
				ret.tweenComment = tPanel.gameObject.GetComponent<TweenAlpha>();

				// Both balloons pass the shared CommentObject as click parameter, so
				// OnClickComment sees the latest record's forward target.
				var sb = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(ret.goComment, OnClickComment,obj);
				sb.useDisableColor = false;
				sb.clickAction = SimpleSpriteButton.ClickAction.None;
				// The linked balloon swaps its sprite on press and release; the normal one only
				// finishes typing on press.
				if (isLinked)
				{
					sb.SetPressCallback(OnPressButton);
					sb.SetReleaseCallback(OnReleaseButton);
				}
				else
				{
					sb.SetPressCallback(OnCharacterPress);
				}

				//それぞれアイコンを設定することも可能だけど、今の仕様だと1種類のみ
				Transform tIcon = tPanel.FindChild("Icon");
				if (tIcon != null)
				{
					ret.lblIcon = tIcon.FindChild("Label").gameObject.GetComponent<UILabel>();
					ret.sprIcon = tIcon.gameObject.GetComponent<UISprite>();
				}
			}
			return ret;
		}

		void OnCharacterPress(object param)
		{
			CommentEffectForceFinish();
		}

		/// <summary>
		/// キャラクタクリック時の動作を設定
		/// </summary>
		/// <param name="param"></param>
		void OnClickCharacter(object param)
		{
			// Unlike OnClickMask this does not force typing to finish, since the press that
			// precedes the click already did.
			if (options.tapProgress)
			{
				ShowNextMessage();
			}else if(callback != null)
			{
				callback();
			}
		}

		/// <summary>
		/// Shows one page: fetches a new record when no pages are pending, otherwise types the next
		/// pending page, then drops it from commentList and resets auto-advance.
		/// </summary>
		void SetNextMessage(bool isFirst = false)
		{
			//フキダシに表示する文章がなければ終了コールバックを呼ぶ
			if (naviScenario.GetCurrentNaviCount() == 0 && commentList == null)
			{
                // The list is freed before the callback, and commentChangeTime is cleared so
                // Update cannot advance again after the end.
                naviScenario.FreeNaviList();
                if (finishCallback != null)
                {
                    commentChangeTime = 0;
                    finishCallback();
                    return;
                }   
			}
			if (isFirst)
			{
				// Makes the next SetImage swap directly instead of cross-fading.
				isNotUseFade = true;
			}

			//セリフリストがnullならナビゲーションリストから読み込む
			if (commentList == null)
			{
				//セリフを読み込む
				NaviProxy.Info info = naviScenario.GetCurrentNavi(!options.loop);
				// SetInfo refills commentList with at least one page and types the first, which
				// the RemoveAt below then drops.
				SetInfo(info);
			}
			else
			{
				//それ以外の場合はセリフ一時変数を用いて進行する
				SetCommentWithTypeWriter(commentList[0]);
			}
			// Example: a three-page record has page 1 typed by SetInfo, leaving pages 2 and 3;
			// each later call types the head and removes it, and after page 3 the list becomes
			// null so the next call fetches a new record.
			commentList.RemoveAt(0);
			//セリフ一時変数内のセリフをすべて表示したらMenuNaviScenarioManagerから次のセリフが表示されるように切り替える

			if (commentList.Count == 0)
			{
				commentList = null;
			}

			// Replaces any running deadline, so advancing by tap also restarts the auto-advance
			// wait.
			commentChangeTime = options.autoProgress ? long.MaxValue : 0;
			if (options.autoOpen && !commentsObject.activeSelf)
			{
				Open();
			}
		}

		void ShowNextMessage()
		{
			// Ignored while the cross-fade overlay is still showing; an expired auto deadline is
			// kept, so Update retries every frame until the fade ends.
			if (goCharaOverlay.activeSelf)
			{
				return;
			}
			SetNextMessage();
		}

		/// <summary>
		/// Changes scene for a forward target, through the home scene's own methods when the
		/// current scene has SceneHome, otherwise through SceneManager.
		/// </summary>
		void ForwardTo(FOX3api.ConfigForwardToType forwardTo)
		{
		    GameObject obj = SceneManager.instance.GetNowSceneGameObject();

		    SceneHome scene = obj.GetComponent<SceneHome>();

            //マッチ系はChangeではなくGotoSceneにしてる

		    if (scene != null)	//シーンホームならそのSceneHome以下のシーンで処理する
		    {
		        switch (forwardTo)
		        {
		            case FOX3api.ConfigForwardToType.Inventory:             scene.ChangeScene(SceneManager.SceneName.Inventory);                    break;
		            case FOX3api.ConfigForwardToType.Achievement:           scene.ChangeScene(SceneManager.SceneName.Achievement);                  break;
		            case FOX3api.ConfigForwardToType.PresentBox:            scene.ChangeScene(SceneManager.SceneName.PresentBox);                   break;
		            case FOX3api.ConfigForwardToType.HowToPlay:             ShowHowToPlay();                                                        break;
                    case FOX3api.ConfigForwardToType.Adventure:

                        // Match type is set on MatchProxy before the scene change, in both
                        // branches.
                        SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Adventure;
						scene.GotoScene(SceneManager.SceneName.AdventureLeagueSelect);

		               break;
		            case FOX3api.ConfigForwardToType.Exhibition:

                        SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Exhibition;
                        scene.GotoScene(SceneManager.SceneName.MatchChallengeTop);
                        
                        break;
		            case FOX3api.ConfigForwardToType.Event: scene.ChangeScene(SceneManager.SceneName.EventList); break;
                    case FOX3api.ConfigForwardToType.PlayerTraining:        scene.ChangeScene(SceneManager.SceneName.PlayerTraining);               break;
		            case FOX3api.ConfigForwardToType.PlayerEvolution:       scene.ChangeScene(SceneManager.SceneName.PlayerEvolution);              break;
		            case FOX3api.ConfigForwardToType.PlayerRebirth:         scene.ChangeScene(SceneManager.SceneName.PlayerRebirth);                break;
		            case FOX3api.ConfigForwardToType.PlayerTransfer:        scene.ChangeScene(SceneManager.SceneName.TransferMain);                 break;
		            case FOX3api.ConfigForwardToType.TeamDeck:              scene.ChangeScene(SceneManager.SceneName.TeamDeck);                     break;
		            case FOX3api.ConfigForwardToType.TeamDeckHeadCoach:     scene.ChangeScene(SceneManager.SceneName.KadaiHeadCoach);               break;
		            case FOX3api.ConfigForwardToType.TeamDeckHeadCoachChange: scene.ChangeScene(SceneManager.SceneName.HeadCoachList);              break;
					case FOX3api.ConfigForwardToType.TeamDeckPlayerChange:  scene.ChangeScene(SceneManager.SceneName.KadaiPlayer);                  break;
		            case FOX3api.ConfigForwardToType.ShopRoot:              scene.GotoShopGachaScene();                                             break;
		            case FOX3api.ConfigForwardToType.ShopItem:              scene.ChangeScene(SceneManager.SceneName.ShopCoin);                     break;
		            case FOX3api.ConfigForwardToType.ShopPointExchange:
		                scene.GotoPointExchangeScene();
		                break;
		            case FOX3api.ConfigForwardToType.ShopGachaFree:
                        scene.ChangeScene(SceneManager.SceneName.ShopGachaFree);
                        break;
		            // Targets with no case here, such as PvP or ShopCoin, only log an error.
		            default: 
		                DebugUtils.LogError("not defined destination:" + forwardTo,DebugUtils.Hockey.SEND_ALWAYS);           
                        break;
		        }
		    }
		    else                //シーンホーム以外ならSceneManagerでの遷移
			{
		        // This branch lists fewer targets; ShopRoot, ShopItem and ShopPointExchange, for
		        // example, reach its default.
		        switch (forwardTo)
		        {
                    case FOX3api.ConfigForwardToType.Inventory:             SceneManager.instance.ChangeSceneGlobal(SceneManager.SceneName.Inventory,false);                    break;
                    case FOX3api.ConfigForwardToType.Achievement:           SceneManager.instance.ChangeSceneGlobal(SceneManager.SceneName.Achievement, false);                 break;
                    case FOX3api.ConfigForwardToType.PresentBox:            SceneManager.instance.ChangeSceneGlobal(SceneManager.SceneName.PresentBox, false);                  break;
                    case FOX3api.ConfigForwardToType.HowToPlay:             ShowHowToPlay();                                                        break;
                    case FOX3api.ConfigForwardToType.Adventure:
                        SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Adventure;
                        SceneManager.instance.ChangeSceneGlobal(SceneManager.SceneName.AdventureLeagueSelect, false);
                        break;
		            case FOX3api.ConfigForwardToType.Exhibition:
                        SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Exhibition;
                        SceneManager.instance.ChangeSceneGlobal(SceneManager.SceneName.MatchChallengeTop, false);
		                break;
                    case FOX3api.ConfigForwardToType.Event: SceneManager.instance.ChangeSceneGlobal(SceneManager.SceneName.EventList, false); break; 
                    case FOX3api.ConfigForwardToType.PlayerTraining:        SceneManager.instance.ChangeSceneGlobal(SceneManager.SceneName.PlayerTraining, false);              break;
		            case FOX3api.ConfigForwardToType.PlayerEvolution:       SceneManager.instance.ChangeSceneGlobal(SceneManager.SceneName.PlayerEvolution, false);             break;
		            case FOX3api.ConfigForwardToType.PlayerRebirth:         SceneManager.instance.ChangeSceneGlobal(SceneManager.SceneName.PlayerRebirth, false);               break;
		            case FOX3api.ConfigForwardToType.PlayerTransfer:        SceneManager.instance.ChangeSceneGlobal(SceneManager.SceneName.TransferMain, false);                break;
		            case FOX3api.ConfigForwardToType.TeamDeck:              SceneManager.instance.ChangeSceneGlobal(SceneManager.SceneName.TeamDeck, false);                    break;
		            case FOX3api.ConfigForwardToType.TeamDeckHeadCoach:     SceneManager.instance.ChangeSceneGlobal(SceneManager.SceneName.KadaiHeadCoach, false);              break;
		            case FOX3api.ConfigForwardToType.TeamDeckHeadCoachChange: SceneManager.instance.ChangeSceneGlobal(SceneManager.SceneName.HeadCoachList, false);             break;
					case FOX3api.ConfigForwardToType.TeamDeckPlayerChange:  SceneManager.instance.ChangeSceneGlobal(SceneManager.SceneName.KadaiPlayer, false);                 break;
                    case FOX3api.ConfigForwardToType.ShopGachaFree:         SceneManager.instance.ChangeSceneGlobal(SceneManager.SceneName.ShopGachaFree, false);               break;

		            default: 
                        DebugUtils.LogError("not defined destination:" + forwardTo, DebugUtils.Hockey.SEND_ALWAYS);     
                        break;
		        }
		    }
		}

        /// <summary>
        /// マスタデータからヘルプを開く（外部リンクから）
        /// </summary>
        public static void ShowHowToPlay()
        {
            // Opens the how-to-play link from master data in a web view dialog; a missing link
            // list or entry returns without showing anything.
            ServerMasterDatabase serverMasterDatabase = ServerMasterData.GetDatabase();
            List<ConfigLink> links = serverMasterDatabase.ConfigLinks.configLink;
            if (links == null)
            {
                return;
            }

            ConfigLink configLink = links.Find(x => x.id == HOW_TO_PLAY_URL);
            if (configLink == null)
            {
                return;
            }
            InfoWebViewDialog.InitParam info_param = InfoWebViewDialog.InitParam.Create(InfoWebViewDialog.InitParam.defaultSize,
                                                                                SingletonMono<LocalizationProxy>.instance.GetKey("InfoWebView.HowToPlay.Title"),
                                                                                SingletonMono<LocalizationProxy>.instance.GetKey("Common.Close"),
                                                                                delegate(object param) 
                                                                                {
                                                                                    // The close button closes whichever dialog is
                                                                                    // current when it is pressed.
                                                                                    if (DialogBase.currentDialog != null)
                                                                                        DialogBase.currentDialog.Close();
                                                                                }, configLink.url, true );

            InfoWebViewDialog.Create(SceneManager.instance.GetNowSceneGameObject(), info_param);
        }

        /// <summary>
        /// 選択肢ナビを表示中のデモ画面的なものを作る時はテストを行っておいた方がよい
        /// </summary>
        /// <param name="param"></param>
        void OnClickComment(object param)
        {
            // param is the CommentObject bound in InitCompoment, and its info is the last record
            // passed to SetInfo.
            CommentObject obj = param as CommentObject;

            // A forward target navigates away; otherwise the tap acts like a tap on the mask.
            if (obj.info.forwardTo != FOX3api.ConfigForwardToType.NONE)
            {
                ForwardTo(obj.info.forwardTo);
            }
            else
            {
                OnClickMask(param);
            }
        }

		void OnClickMask(object param)
		{
			// Without tapProgress the optional callback runs and typing is completed, but the talk
			// does not advance.
			if (options.tapProgress)
			{
				ShowNextMessage();
			}
			else
			{
				if (callback != null)
				{
					callback();
				}
				CommentEffectForceFinish();

			}
		}

		/// <summary>
		/// イメージをセットする
		/// </summary>
		/// <param name="imageType">ファイル名</param>
		/// <param name="isFade">フェードしてる場合はtrue</param>
		/// <returns></returns>
		public bool SetImage(string imageType, out bool isFade)
		{
			// Returns true when the image is already shown or was set, and false only when neither
			// it nor the fallback texture loads, leaving the old image.
			isFade = false;
			if (currentImage == imageType)
			{
				// Same image: nothing loads, but the one-shot no-fade flag is still used up.
				isNotUseFade = false;
				return true;
			}
			Texture2D tex = null;
			bool isLoad = BundleResource.TryLoad<Texture2D>(string.Format(ImagePath, imageType), out tex);

			if (!isLoad)
			{
				// A missing image falls back to undefinedImage.
				isLoad = BundleResource.TryLoad<Texture2D>(string.Format(ImagePath, undefinedImage), out tex);
			}

			if (tex == null)
			{
				return false;
			}

			// A swap during a running cross-fade first commits the overlay texture to the main
			// one, so the new fade starts from it.
			if (goCharaOverlay.activeSelf)
			{
				TweenFinalize();
			}

			// Direct swap when no texture is shown yet or the no-fade flag is set; clearing the
			// flag limits it to one swap.
			if (texChara.mainTexture == null || isNotUseFade)
			{
				isNotUseFade = false;
				texChara.mainTexture = tex;
				charaTexObject.SetActive(true);
				goCharaOverlay.SetActive(false);
			}
			else
			{
				// Cross-fade: the new texture goes on the overlay and both alpha tweens restart;
				// the character button stays disabled until Update sees isCrossFadeFinished.
				goCharaOverlay.SetActive(true);
				btnCharaTex.SetEnable(false, false, false);
				texCharaOverlay.mainTexture = tex;
				tweenCharaOverlay.ResetToBeginning();
				tweenCharaOverlay.PlayForward();
				tweenChara.ResetToBeginning();
				tweenChara.PlayForward();
				isFade = true;
			}
			// Stores the requested name even when the fallback texture was loaded.
			currentImage = imageType;
			return true;
		}

		/// <summary>
		/// Makes info the current record: splits pages, chooses the balloon, resets its fade, sets
		/// the image and types the first page, or leaves it for the end of the cross-fade.
		/// </summary>
		void SetInfo(NaviProxy.Info info)
		{
			CommentObject obj = commentObject;
			commentList = SplitComment(info.comment);

			// The linked balloon is used only for records with a forward target when the prefab
			// has one; otherwise the normal balloon shows and linked is hidden.
			if (info.forwardTo != FOX3api.ConfigForwardToType.NONE &&
			    obj.linked != null)
			{
				obj.current = obj.linked;
				obj.normal.goComment.SetActive(false);
				obj.linked.goComment.SetActive(true);

				if (iconInfo.ContainsKey(info.forwardTo))
				{
					IconInfo iconData = iconInfo[info.forwardTo];
					obj.linked.lblIcon.text = SingletonMono<LocalizationProxy>.instance.GetKey(iconData.textKey);
					obj.linked.sprIcon.spriteName = iconData.sprite;
					// A known target forces the collider on, so a linked balloon can be tapped to
					// navigate even when tapProgress and the callback are off.
					obj.current.goComment.GetComponent<BoxCollider>().enabled = true;
				}
				else
				{
					obj.current.goComment.GetComponent<BoxCollider>().enabled = _collisionCommentEnabled;
				}
			}
			else
			{
				obj.current = obj.normal;
				obj.normal.goComment.SetActive(true);
				if (obj.linked != null)
				{
					obj.linked.goComment.SetActive(false);
				}
				obj.current.goComment.GetComponent<BoxCollider>().enabled = _collisionCommentEnabled;
			}
			// Resetting the tween and sprite alpha undoes a previous Close(fadeTime).
			tweenComment = obj.current.tweenComment;
			tweenComment.ResetToBeginning();
			tweenComment.enabled = false;
			obj.current.goComment.GetComponent<UISprite>().alpha = 1;

			// The typewriter follows the chosen balloon, so later typing and Update's end check
			// use that balloon's label.
			this.typewriterEffect = commentObject.current.typewriterEffect;

			bool isFade = false, isCompleated = false;
			//イメージをセットする
			if (info.image != null && info.action != null)
			{
				//シーズンを先に試みて
				if (!string.IsNullOrEmpty(SingletonMono<NaviProxy>.instance.currentSeason))
				{
					// With image a, season s and action b this tries a/s/b first and falls back to
					// a/b; checking with TryLoad first means a missing seasonal texture gives a/b
					// rather than undefinedImage.
					string seasonImage = info.image + "/" + SingletonMono<NaviProxy>.instance.currentSeason + "/" + info.action;
					Texture2D seasonTex = null;
					if (BundleResource.TryLoad<Texture2D>(string.Format(ImagePath, seasonImage), out seasonTex))
					{
						isCompleated = SetImage(seasonImage, out isFade);
					}
				}
				if (!isCompleated)
				{
					SetImage(info.image + "/" + info.action, out isFade);
				}
			}

			// A comment made only of separators yields no pages, so a localized placeholder keeps
			// commentList non-empty for the indexing below and SetNextMessage's RemoveAt.
			if(commentList.Count == 0) commentList.Add(SingletonMono<LocalizationProxy>.instance.GetKey("Navigator.Error.TemporaryText"));
			commentObject.comment = commentList[0];
			// During a cross-fade the balloon stays empty; OnTweenFinished types
			// commentObject.comment when the fade ends.
			if (isFade)
			{
				SetCommentWithTypeWriter(string.Empty);
			}
			else
			{
				SetCommentWithTypeWriter(commentList[0]);
			}
			// Stored last, so OnClickComment uses this record's forward target.
			obj.info = info;
		}

		/// <summary>
		/// The typewriter is disabled while the label is replaced, then re-enabled and reset so
		/// typing restarts from the first character.
		/// </summary>
		void SetCommentWithTypeWriter(string text)
		{
			typewriterEffect.enabled = false;

			// Empty text gets no markup, so commentFullLength can be 0 and the next Update ends
			// typing at once and arms auto-advance.
			if (string.IsNullOrEmpty(text))
			{
				text = string.Empty;
			}else
			{
				// Non-empty text is wrapped in NGUI colour markup.
				text = "[141414]" + text + "[-]";

            }
			commentFull = text.ReplaceLineFeed();
			commentObject.current.lblMessage.SetLineEndWrapText(commentFull);
			// Measured from the label after SetLineEndWrapText, not from commentFull; Update
			// compares the label's length against it.
			commentFullLength = commentObject.current.lblMessage.text.Length;
			typewriterEffect.enabled = true;
			typewriterEffect.ResetToBeginning();
		}

		/// <summary>
		/// Ends a cross-fade at once: stops the main tween, restores full alpha and moves the
		/// overlay texture onto the main texture.
		/// </summary>
		void TweenFinalize()
		{
			tweenChara.ResetToBeginning();
			tweenChara.enabled = false;
			texChara.alpha = 1;
			texChara.mainTexture = texCharaOverlay.mainTexture;
		}

		/// <summary>
		/// Fires when the overlay tween ends; types the stored first page and leaves clearing the
		/// overlay to Update.
		/// </summary>
		void OnTweenFinished()
		{
			TweenFinalize();
			SetCommentWithTypeWriter(commentObject.comment);
			isCrossFadeFinished = true;

		}

		void OnTypewriterFinished()
		{
			// Only a non-zero value, set by SetNextMessage with autoProgress, becomes a deadline;
			// the 0 left by Close or manual mode stays 0.
			if (commentChangeTime != 0)
			{
                //30sから5sに変更
				commentChangeTime = HttpSendRequest.GetCurrentTime() + AUTO_NEXT_TIME;
			}
		}
		/// <summary>
		/// Restores the linked balloon's normal sprite after the press handler swapped it.
		/// </summary>
		void OnReleaseButton(object param)
		{
			CommentObject obj = param as CommentObject;
			obj.linked.goComment.GetComponent<UISprite>().spriteName = "Navigator_NaviPanel02";
		}

		void OnPressButton(object param)
		{
			CommentObject obj = param as CommentObject;
			obj.linked.goComment.GetComponent<UISprite>().spriteName = "Navigator_NaviPanel02_2";
			OnCharacterPress(param);
		}
		void Update()
		{
			// Detects the end of typing by length, then arms auto-advance as
			// CommentEffectForceFinish does.
			if (typewriterEffect.enabled && commentObject.current.lblMessage.text.Length >= commentFullLength)
			{
				typewriterEffect.enabled = false;
				OnTypewriterFinished();
			}
			// long.MaxValue never passes this test, so auto-advance waits for typing to finish
			// first.
			if (commentChangeTime != 0
				&& commentChangeTime < HttpSendRequest.GetCurrentTime())
			{
				ShowNextMessage();
				
			}
			// Deferred from OnTweenFinished: clears the overlay and restores the character button
			// to its collision setting.
			if (isCrossFadeFinished)
			{
				isCrossFadeFinished = false;
				texCharaOverlay.mainTexture = null;
				goCharaOverlay.SetActive(false);
				btnCharaTex.SetEnable(collisionCharEnabled, false, false);
			}
		}

		/// <summary>
		/// Can run before Init fills these fields, for example while Create instantiates the
		/// prefab, so they are checked for null.
		/// </summary>
		void OnEnable()
		{
			//画像が設定されていないならかける
			if (texChara != null && texChara.mainTexture == null && !string.IsNullOrEmpty(currentImage))
			{
				string imageName = currentImage;
				// Clearing currentImage keeps SetImage's same-image check from skipping the
				// reload.
				currentImage = string.Empty;
				SetImage(imageName);
			}
			// Typing interrupted by deactivation restarts from the beginning of the page.
			if (typewriterEffect != null && typewriterEffect.enabled)
			{
				SetCommentWithTypeWriter(commentFull);
			}
		}

		/// <summary>
		/// Removes this navi from the stack and makes the new top the static instance again,
		/// reshowing its panel.
		/// </summary>
		void OnDestroy()
		{
			instanceList.Remove(this);
			if(instanceList.Count > 0)
			{
				instance = instanceList[instanceList.Count - 1];
				instance.SetActive(true);
			}

		}
    }
}
