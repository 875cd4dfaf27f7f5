/*
 * Builds and drives an NGUI deck header panel. Create loads the prefab, attaches it under a parent
 * and calls Init, which stores the Options; the background type then decides the user, friend or
 * opponent layout everywhere. SetDeckText records the current deck and fills in its name,
 * formation, tactic, stats pentagon and potential rating. CompareDecks, ShowCompPlayer and
 * SetCompPlayerVisible drive the two comparison slots. The rename and bonus buttons both read the
 * stored deck, so SetDeckText has to run before either is pressed, and SetupBonusDialog has to run
 * before the bonus list is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;
using FOX3api;

public class WidgetDeckHeader : MonoBehaviour {

	//設定用構造体
	public struct Options {
		/// <summary>
		/// Every view decision in the class is made from backgroundType, through IsUserView and
		/// IsFriendView.
		/// </summary>
		public PlayerItemEnums.BackgroundTypes backgroundType;
		public string clubName;
		/// <summary>
		/// When false, InitDeckHeaderButton disables the name button instead of giving it a
		/// handler.
		/// </summary>
		public bool isEditable; //オーダー変更可能かどうか
		public FOX3api.ConfigKadaiManager configKadaiManager;
		public int divisionId;
	}

	[SerializeField] Vector2 kantokuScale;
	[SerializeField] PlayerItem compPlayer1;
	[SerializeField] PlayerItem compPlayer2;
	[SerializeField] SkillsPentagon skillPentagonUser;
	[SerializeField] SkillsPentagon skillPentagonOpponent;
	/// <summary>
	/// inParts goes with the first comparison slot and outParts with the second; while either is
	/// active, userParts and the formation name are hidden.
	/// </summary>
	[SerializeField] GameObject inParts;
	[SerializeField] GameObject outParts;
	[SerializeField] GameObject userParts;
	[SerializeField] GameObject opponentParts;
	[SerializeField] UILabel potentialRatingIn;
	[SerializeField] UILabel potentialRatingOut;
	[SerializeField] WidgetCommonTeamTypeIcon tacticWidgetIn;
	[SerializeField] WidgetCommonTeamTypeIcon tacticWidgetOut;
	[SerializeField] GameObject leftBar;
	[SerializeField] GameObject rightBar;
	[SerializeField] UIWidget tutorialBoxArea;
	[SerializeField] UILabel autoDeckLabel;
	[SerializeField] GameObject playerBoostButton;
	[SerializeField] GameObject teamDeckNameButton;

	/// <summary>
	/// Both lists are filled only by SetupBonusDialog in user view, and they stay null until then;
	/// the bonus dialog's list builder reads them.
	/// </summary>
	List<DeckProxy.PlayerBonusResult> playerBonusResultList;
	List<PlayerProxy.PlayerBoostResult> playerBoostResultList;
	/// <summary>
	/// Assigned by SetDeckText. OnInputButtonPressed renames this deck in place.
	/// </summary>
	private Deck currentDeck;

	/// <summary>
	/// GetPotentialRatingColor picks one of these three colors for the rating labels.
	/// </summary>
	private Color PotentialRatingUserColor = new Color(0.0f, 234.0f / 255.0f, 1.0f);
	private Color PotentialRatingOpponentColor = new Color(1.0f, 64.0f / 255.0f, 64.0f / 255.0f);
	private Color PotentialRatingFriendColor = new Color(0.0f, 1.0f, 0.0f);

	private Options options;
    /// <summary>
    /// Only OnInputButtonPressed sets this to true, and nothing in the class sets it back to false.
    /// </summary>
    public bool DeckNameChanged { get; private set; }
    public string CurrentDeckName { get; private set; }

	public static WidgetDeckHeader Create( GameObject parent, Options options ) {
        ProfilerUtility.BeginSample("WidgetDeckHeader.Create");
		var p = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneTeamDeck/WidgetDeckHeader.prefab");
		var go = NGUITools.AddChild(parent, p);
		var widgetObj = go.GetComponent<WidgetDeckHeader>();
		widgetObj.name="WidgetDeckHeader";
		widgetObj.Init( options );
        ProfilerUtility.EndSample();
		return widgetObj;
	}

    /// <summary>
    /// The options must be stored before anything else, because IsUserView reads them. Init then
    /// hides both comparison slots, clears the ratings and keeps only the pentagon that matches the
    /// view. It turns off drag on the comparison items so they only display data, and finally sets
    /// the background and the name button.
    /// </summary>
    public void Init( Options options ) {
        this.options = options;

        inParts.SetActive( false );
        outParts.SetActive( false );

        // ステータス図の表示を初期化
        potentialRatingIn.text  = "";
        potentialRatingOut.text = "";
        skillPentagonUser.Init();
        skillPentagonOpponent.Init();

        skillPentagonUser.gameObject.SetActive( IsUserView() );
        skillPentagonOpponent.gameObject.SetActive( !IsUserView() );

        // ステータスドラッグ禁止
        compPlayer1.GetDragDropComponent().enabled = false;
        compPlayer2.GetDragDropComponent().enabled = false;


        SetBackground();
        InitDeckHeaderButton();
    }

    /// <summary>
    /// In user view, the start members are taken from the deck and passed to DeckProxy, which
    /// returns the chemistry bonuses and the boosts; the button then opens OnBonusDialog. In any
    /// other view the button stays hidden.
    /// </summary>
    public void SetupBonusDialog(Deck deck)
    {
        playerBoostButton.SetActive(IsUserView());
        if(IsUserView())
        {
            List<Player> players = SingletonMono<DeckProxy>.instance.StartMemberLocalPlayersInDeck(deck);
            playerBonusResultList = SingletonMono<DeckProxy>.instance.CalcLimitedChemistryBonus(deck, players);
            playerBoostResultList = SingletonMono<DeckProxy>.instance.CalcBoostsInDeck(deck, players);

            SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(
                playerBoostButton,
                OnBonusDialog,
                false);
        }
        else
        {
            playerBoostButton.SetActive(false);
        }
    }

    void InitDeckHeaderButton()
    {
        if ( options.isEditable ) {
            SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(
                teamDeckNameButton,
                OnTeamDeckButton,
                null);
        } else {
            teamDeckNameButton.GetComponentInChildren<UIButton>().enabled = false;
        }
    }

    /// <summary>
    /// Opens a text input that holds at most 8 characters. It is prefilled with the deck's own
    /// name, or with DeckProxy's generated name when that is empty. The text that is entered comes
    /// back through OnInputButtonPressed.
    /// </summary>
    void OnTeamDeckButton( object param ) {
        DialogInput.Options options;
        options = new DialogInput.Options();
        options.buttonPressed = OnInputButtonPressed;
        options.maxInputLimit = 8;
        // currentDeck is dereferenced here without a check, so SetDeckText must already have run.
        options.currentDeckName = ( string.IsNullOrEmpty( currentDeck.deckName ) ) ? SingletonMono<DeckProxy>.instance.GetDeckName( currentDeck ) : currentDeck.deckName;
        DialogInput.Create( SingletonMono<SceneManager>.instance.GetNowSceneUI(), options );
    }

    /// <summary>
    /// param carries the entered name as a string. The name is written into currentDeck and onto
    /// the label, and it is recorded for callers through CurrentDeckName and DeckNameChanged.
    /// </summary>
    void OnInputButtonPressed( object param )
    {
        string deckName = (string)param;

        currentDeck.deckName = deckName;
        SetLabel( "PlayerBar/DeckName", deckName );

        // The name is also written to DeckProxy's local deck with the same deckId, so that copy
        // shows it too, even if it is a separate object.
        SingletonMono<DeckProxy>.instance.GetLocalDeck( currentDeck.deckId ).deckName = deckName;
        
        CurrentDeckName = deckName;
        DeckNameChanged = true;
    }

    private bool IsUserView() {
        return PlayerItemUtility.IsUserView(options.backgroundType);
    }

    private bool IsFriendView() {
        return PlayerItemUtility.IsFriendView(options.backgroundType);
    }

    private SkillsPentagon CurrentSkillsPentagon() {
        return IsUserView() ? skillPentagonUser : skillPentagonOpponent;
    }

	/// <summary>
	/// In user view the left bar and userParts are shown. Otherwise the right bar is shown, with
	/// its GREEN child for friends and its RED child for everyone else.
	/// </summary>
	private void SetBackground() {
        bool isUserView = IsUserView();
        var bar = isUserView ? leftBar : rightBar;
        userParts.SetActive( isUserView );
        transform.FindChild( "PlayerBar/FormationName" ).gameObject.SetActive( true );

        opponentParts.SetActive( !isUserView );
        leftBar.SetActive( isUserView );
        rightBar.SetActive( !isUserView );

        if ( !isUserView ) {
            rightBar.transform.FindChild( "GREEN" ).gameObject.SetActive( IsFriendView() );
            rightBar.transform.FindChild( "RED" ).gameObject.SetActive( !IsFriendView() );
        }

        // The child of the active bar whose name matches the backgroundType enum value is shown
        // only outside user view. In user view it is switched off, and if no such child exists
        // nothing changes.
        var form = bar.transform.FindChild( options.backgroundType.ToString() );
        if ( form != null )
            form.gameObject.SetActive( !isUserView );
    }

    public UIWidget GetTutorialBoxArea() {
        return tutorialBoxArea;
    }

	/// <summary>
	/// 交代要員プレビューの可視状態を変更する
	/// </summary>
	public void SetCompPlayerVisible( bool isPlayer1, bool isVisible ) {
		var sel = isPlayer1 ? inParts : outParts;
		sel.SetActive( isVisible );

		// 1PLayer1を非表示にしたときは1PLayer2も強制的に非表示にする
		if ( isPlayer1 && !isVisible ) {
			outParts.SetActive( false );
		}

		// userParts and the formation name come back only when both slots are hidden.
		userParts.SetActive( !inParts.activeSelf && !outParts.activeSelf );
		transform.FindChild( "PlayerBar/FormationName" ).gameObject.SetActive( userParts.activeSelf );
	}

	/// <summary>
	/// サブジェクトプレビューを設定する
	/// : BasePlayerItemで保持しているplayerデータのみで情報を作成しているため、交代要員の情報は保持しない
	/// </summary>
	public void ShowCompPlayer( bool isPlayer1, BasePlayerItem subject ) {
		// データの入れ替え
		var tgt = isPlayer1 ? compPlayer1 : compPlayer2;
		// The item is rebuilt only when it holds a different player reference.
		if ( tgt.player != subject.player ) {
			tgt.Init( tgt, subject.player );
		}

		// 該当の位置に選手情報を反映する。交代要員が設定されていない場合は何も表示しない
		tgt.gameObject.SetActive( tgt.player.IsPlayerValid() );

		// 枠とくるくるを表示する
		SetCompPlayerVisible( isPlayer1, true );
	}

	/// <summary>
	/// 引数のデータを比較
	/// </summary>
	public void CompareDecks( Deck deck1, Deck deck2, PlayerStats deck1Stats=null, bool isFromReserve = false ) {
		var sel = CurrentSkillsPentagon();
		sel.mode = SkillsPentagon.PentagonMode.FOR_DECK;

		deck1Stats = SingletonMono<DeckProxy>.instance.LocalDeckStats( deck1 );
		var deck2Stats = ( isFromReserve ) ? SingletonMono<DeckProxy>.instance.LocalDeckStats( deck2 ) : deck2.deckStats;
		sel.PentagonColor1 = sel.beforeColor;
		sel.PentagonColor2 = sel.afterColor;
		sel.SetParametersCompare( deck1Stats, deck2Stats, true, true );

		var color = GetPotentialRatingColor();
		potentialRatingIn.text  = "" + GetPotentialRating( deck1 );
		potentialRatingIn.color = color;
		potentialRatingOut.text  = "" + GetPotentialRating( deck2 );
		potentialRatingOut.color = color;

		tacticWidgetIn.Setup( deck1.tactic, true );
		tacticWidgetOut.Setup( deck2.tactic, true );
	}


    /// <summary>
    /// 指定したフォーメーションを表示する
    /// </summary>
    public void SetFormationText( ConfigFormationDefinition configFormationDefinition, ConfigTactic configTactic) {
        SetLabel( "PlayerBar/FormationName", configFormationDefinition.name );
        SetTactic( configTactic );
    }

    /// <summary>
    /// 指定した戦術をを表示する
    /// </summary>
    public void SetTactic( ConfigTactic configTactic ) {
        // The tactic widget is looked up under the user or opponent block, by its path below that
        // block.
        var targetObj = IsUserView() ? userParts : opponentParts;
        var tactic = targetObj.transform.FindChild("Formation/TacticWidget").GetComponent<WidgetCommonTeamTypeIcon>();
        tactic.Setup( configTactic, true );
    }

    /// <summary>
    /// デッキのアイコン、戦術などをセット
    /// </summary>
    public void SetDeckText(Deck deck) {
        // The deck is remembered here so that the rename dialog can read it later.
        SetFormationText( SingletonMono<DeckProxy>.instance.GetDeckFormationDefinition( deck ), deck.tactic );

        currentDeck = deck; // 名称を変更ダイアログを表示させるためにメモとく
        bool isDefaultName = string.IsNullOrEmpty( currentDeck.deckName );
        // Only user view swaps an empty name for the generated one; other views show the stored
        // name even when it is empty.
        var deckName = ( IsUserView() && isDefaultName ) ? SingletonMono<DeckProxy>.instance.GetDeckName(deck) : currentDeck.deckName;

        SetLabel("PlayerBar/DeckName", deckName );
        // Clears the label under the "Update" path.
        SetLabel("Update", string.Empty );

        // ステータスパラメーター
        var stats = ( IsUserView() ) ? SingletonMono<DeckProxy>.instance.LocalDeckStats(deck) : deck.deckStats;
        SetDeckStats(stats);

        SetPotentialRatingText(GetPotentialRating(deck));
    }


    /// <summary>
    /// ステータスパラメーター
    /// </summary>
    private void SetDeckStats( PlayerStats deckStats ) {
        var sel = CurrentSkillsPentagon();
        sel.mode = SkillsPentagon.PentagonMode.FOR_DECK;
        // The base layer color follows the view: user, then friend, then opponent.
        sel.PentagonColor1 = IsUserView() ? sel.BaseColor : ( IsFriendView() ? sel.BaseColorFriend : sel.BaseColorOpponent ) ;
        sel.PentagonColor2 = sel.BonusColor;
        sel.SetParameters(deckStats);
    }

    /// <summary>
    /// ステータスパラメーター ボーナス後
    /// </summary>
    private void SetDeckStatsWithBonuses( PlayerStats baseStats, PlayerStats statsAfterBonuses ) {
        var sel = CurrentSkillsPentagon();
        sel.mode = SkillsPentagon.PentagonMode.FOR_DECK;
        sel.PentagonColor1 = sel.BaseColor;
        sel.PentagonColor2 = sel.BonusColor;
		// The same call is used in CompareDecks, but here the fourth flag is false, with the base
		// color for baseStats and the bonus color for statsAfterBonuses.
		sel.SetParametersCompare( baseStats, statsAfterBonuses, true, false );
	}

	Color GetPotentialRatingColor() {
		var color = Color.white;
        // Friend is checked before user, so a background that counts as both gets the green friend
        // color.
        if ( IsFriendView() ) {
            color = PotentialRatingFriendColor;
        } else if ( IsUserView() ) {
			color = PotentialRatingUserColor;
		} else {
			color = PotentialRatingOpponentColor;
		}
		return color;
	}

	/// <summary>
	/// ポテンシャルレーティング
	/// </summary>
	void SetPotentialRatingText(int rating) {
		// The same rating and color go to the block's PotentialRating label and to
		// potentialRatingIn.
		var color = GetPotentialRatingColor();
		var targetObj = IsUserView() ? userParts : opponentParts;
		var rat = targetObj.transform.FindChild("Formation/TeamLevel/PotentialRating").GetComponent<UILabel>();
		rat.text = "" + rating;
		rat.color = color;

		potentialRatingIn.text  = "" + rating;
		potentialRatingIn.color = color;
	}

	/// <summary>
	/// ポテンシャルレーティング取得
	/// </summary>
	int GetPotentialRating(Deck deck) {
		return SingletonMono<DeckProxy>.instance.GetDeckPotentialRating(deck);
	}

    /// <summary>
    /// tag is a child path relative to this header. The assert reports a missing UILabel before the
    /// text is set.
    /// </summary>
    public void SetLabel( string tag, string val ) {
		DebugUtils.Assert(transform.FindChild(tag).gameObject.GetComponent<UILabel>() != null, tag + " has no label in prefab", DebugUtils.Hockey.SEND_ALWAYS);
		transform.FindChild(tag).gameObject.GetComponent<UILabel>().text = val;
    }

    void OnBonusDialog( object param )
    {
        if (currentDeck != null)
        {
            // When DetectBackKey.CheckEnable returns false, the press is ignored and no dialog
            // opens.
            if (!DetectBackKey.CheckEnable())
            {
                return;
            }

            // A one-button dialog, 720 wide at the default height, with the close text for every
            // button label. OnPlayerBonusEffectDialogListInit fills its rows.
            PlayerBonusEffectDialog.InitParam dialogParam = PlayerBonusEffectDialog.InitParam.Create(
                DialogBase.ButtonType.One,
                new Vector2(720.0f, PlayerBonusEffectDialog.InitParam.defaultSize.y),
                SingletonMono<LocalizationProxy>.instance.GetKey("Deck.Dialog.BonusEffect.Title"),
                null,
                SingletonMono<LocalizationProxy>.instance.GetKey("Common.Close"),
                SingletonMono<LocalizationProxy>.instance.GetKey("Common.Close"),
                SingletonMono<LocalizationProxy>.instance.GetKey("Common.Close"),
                OnPlayerBonusEffectDialogPressed,
                OnPlayerBonusEffectDialogListInit,
                "Normal",
                null
            );

            PlayerBonusEffectDialog.Create(gameObject, dialogParam);
        }
    }

    /// <summary>
    /// param is the dialog's root object. The method hides TitleBg02 if it is there. It shows
    /// NoDataMessage only when both lists are empty, and otherwise it adds a row for each bonus and
    /// then for each boost. For example, 2 bonuses and 1 boost give rows a0, a1 and b0.
    /// </summary>
    void OnPlayerBonusEffectDialogListInit(object param)
    {
        GameObject widgetBaseObj = (GameObject)param;
        Transform dialogTransform = widgetBaseObj.transform.FindChild("Dialog");
        Transform backTransform = dialogTransform.FindChild("Back");

        Transform titleBg = backTransform.FindChild("TitleBg02");
        if (titleBg != null)
        {
            titleBg.gameObject.SetActive(false);
        }

        Transform scrollViewTransform = dialogTransform.FindChild("Scroll/ScrollView");

        GameObject messageObject = scrollViewTransform.FindChild("NoDataMessage").gameObject;

        bool existingBonusOrBoost = playerBonusResultList.Count > 0 || playerBoostResultList.Count > 0;
        messageObject.SetActive(!existingBonusOrBoost);
        if (!existingBonusOrBoost)
        {
            return;
        }

        GameObject itemParentObj = scrollViewTransform.FindChild("Table").gameObject;
        UITable itemParentUITable = itemParentObj.GetComponent<UITable>();
        GameObject itemObj = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetBonusItem.prefab");

        for (int loop = 0; loop < playerBonusResultList.Count; loop++)
        {
            GameObject item = NGUITools.AddChild(itemParentObj, itemObj);
            item.name = "a" + loop;
            // Only bonus rows have x reset to 0; boost rows keep the prefab's x.
            item.transform.localPosition = new Vector2(0.0f, item.transform.localPosition.y);
            WidgetBonusItem widgetBonusItem = item.GetComponent<WidgetBonusItem>();
            WidgetBonusItem.Options widgetBonusItemOptions = new WidgetBonusItem.Options();
            widgetBonusItemOptions.dispMode = WidgetBonusItem.DispMode.Bonus;
            widgetBonusItemOptions.bonusResult = playerBonusResultList[loop];
            widgetBonusItemOptions.player = playerBonusResultList[loop].affectedPlayer;
            widgetBonusItem.Setup(widgetBonusItemOptions);
        }


        for (int loop = 0; loop < playerBoostResultList.Count; loop++)
        {
            GameObject item = NGUITools.AddChild(itemParentObj, itemObj);
            item.name = "b" + loop;
            WidgetBonusItem widgetBonusItem = item.GetComponent<WidgetBonusItem>();
            WidgetBonusItem.Options widgetBonusItemOptions = new WidgetBonusItem.Options();
            widgetBonusItemOptions.dispMode = WidgetBonusItem.DispMode.Boost;
            widgetBonusItemOptions.boostResult = playerBoostResultList[loop];
            widgetBonusItemOptions.player = playerBoostResultList[loop].affectedPlayer;
            widgetBonusItemOptions.showPlayerOnBoost = true;
            widgetBonusItem.Setup(widgetBonusItemOptions);
        }

        // The table is laid out once, after every row has been added.
        itemParentUITable.Reposition();
    }

    private string GetOptimizationText(OptimizationType type)
    {
        // The key is built from the lowercased enum name; for example, a member named Foo would
        // look up "WidgetDeckHeader.foo".
        string key = "WidgetDeckHeader." + type.ToString().ToLower();
        string optimizationText = SingletonMono<LocalizationProxy>.instance.GetKey(key);
        return optimizationText;
    }

    public void SetAutoDeckText(OptimizationType type)
    {
        string optimizationText = GetOptimizationText(type);
        autoDeckLabel.text = optimizationText;
    }

    /// <summary>
    /// Closes the dialog that is currently open, whatever the param holds.
    /// </summary>
    void OnPlayerBonusEffectDialogPressed( object param ) {
        DialogBase.CurrentClose();
    }
}
