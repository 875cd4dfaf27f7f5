/*
 * Runs a two-slot carousel of gacha player cards. Slots 0 and 1 of playerInfoTbl take turns
 * holding the shown card and the incoming one. Setup destroys old cards, shows the banner
 * background and builds the first card in slot 0. Update is a state machine. Wait counts down and,
 * on timeout or a stored swipe, builds the next card in the other slot and enters Move. Move
 * cross-fades the two cards, then destroys the old one, makes the new slot current and falls back
 * to Nop. This class never sets Mode.Wait itself; mode is a public field. SwipeBegan starts a Move
 * directly and can pick the card by a given player.
 */
using UnityEngine;
using Torravan;


public class GachaPlayerInfoCtrl : MonoBehaviour
{
    /// <summary>
    /// プレイヤー情報生成時の基本情報
    /// </summary>
    public class Options
    {
        public SceneShopGacha.GachaInfo gachaInfo;
    }
    public Options options;

    /// <summary>
    /// One card slot: its GachaPlayerInfo, the root object, the "Panel" child that is placed and
    /// faded, that child's starting position and the "Header" widget that fades with it.
    /// </summary>
    public struct PlayerInfo
    {
        public GachaPlayerInfo gachaPlayerInfo;
        public GameObject obj;
        public Transform moveTrans;
        public Vector3 posOrg;
        public UIWidget header;
    };
    public PlayerInfo[] playerInfoTbl;

	//-------------------------------------------------
	// 定数・変数

    const float scroll_width = 960.0f;
    /// <summary>
    /// Seconds that Wait counts down before advancing on its own.
    /// </summary>
    const float NEXT_COUNT = 5.0f;  // 自動スクロールカウント
    /// <summary>
    /// moveRate grows by deltaTime × moveSpeed each frame, so a cross-fade lasts about 1/7 ≈ 0.14
    /// s.
    /// </summary>
    private float moveSpeed = 7.0f; // スクロール速度

    // プレイヤー情報管理
    public float counter;
    /// <summary>
    /// Both indexes are slots of playerInfoTbl, 0 or 1. They are not reward indexes; the reward
    /// index is gachaInfo.playerDispIndex.
    /// </summary>
    public int nowIndex;
    public int nextIndex;

    // ポケスタ２の演出読み込み用
    private MultipleBigPlayerWidget mbpw;

	/// <summary>
	/// When true, Wait stops counting down and SwipeBegan ignores the direction it is given. Clear
	/// sets it and Setup resets it.
	/// </summary>
	public bool bDoNotMove;

    public enum Mode
    {
        Nop,
        Wait,
        Move,
    }
    public Mode mode;

    public Vector3 movePos;
    public float moveRate;

    public Vector3 ofsPos;      //!< ポケスタ２の演出中に使用

    /// <summary>
    /// Written by SwipeBegan, read in Wait and reset to None at the end of every Update, so a
    /// stored direction lasts at most one frame.
    /// </summary>
    private NGUIDetectSwipe.Direction swipeDir;

    //-------------------------------------------------

	/// <summary> 外部用情報構築 </summary>
	public void Setup(GachaPlayerInfoCtrl.Options _options)
    {
        mode = Mode.Nop;
		bDoNotMove = false;

        options = _options;
        counter = NEXT_COUNT;

        //配下を全部削除
        GachaPlayerInfo[] array = GetComponentsInChildren<GachaPlayerInfo>();
        foreach (GachaPlayerInfo g in array)
        {
            Destroy(g.gameObject);
        }

        playerInfoTbl = new PlayerInfo[2];

        // 背景
        if (!string.IsNullOrEmpty(options.gachaInfo.bgUrl))
        {
            // A bgUrl that names an asset bundle image goes to MenuBG as a path. Any other bgUrl
            // is fetched through ImagePool and passed on as a texture.
            if (GachaProxy.IsAssetBundleImageName(options.gachaInfo.bgUrl))
            {
                string path = GachaProxy.GetAssetBundleImageName(options.gachaInfo.bgUrl);
                Torravan.SingletonMono<Menu.MenuBG>.instance.ShowBackground(path, true);
            }
            else
            {
                var tex = ImagePool.instance.GetTexture(options.gachaInfo.bgUrl, true);
                Torravan.SingletonMono<Menu.MenuBG>.instance.ShowBackground(tex, options.gachaInfo.bgUrl, true);
            }
        }

        nowIndex = 0;
        nextIndex = 0;
        // The first card uses ofs 0, so it keeps the current playerDispIndex and appears fully
        // opaque at once.
        MakeGachaPlayerInfo(nowIndex, Vector3.zero, 0);
    }

   	/// <summary>
   	/// Steps the shared playerDispIndex by ofs modulo the reward count, e.g. with 4 rewards index 3
   	/// plus 1 gives 0. If a player is given, the first reward with the same id and rarity replaces
   	/// the stepped index; if none matches, the stepped index stays. This must all happen before
   	/// Create, because Init reads playerDispIndex.
   	/// </summary>
   	void MakeGachaPlayerInfo(int index, Vector3 pos, int ofs, FOX3api.Player player = null)
	{
        GachaPlayerInfo.Options options = new GachaPlayerInfo.Options();

        // 新しいプレイヤー情報ウィジェットを作成
        int playerMax = this.options.gachaInfo.playerRewardList.Count;
        this.options.gachaInfo.playerDispIndex = Torravan.MathUtility.Mod(this.options.gachaInfo.playerDispIndex + ofs, playerMax);

        // スワイプでキャラクターを選択した場合は
        if (null != player)
        {
            for (int i = 0; i < playerMax; i++)
            {
                if (this.options.gachaInfo.playerRewardList[i].id == player.id
                    &&  this.options.gachaInfo.playerRewardList[i].rarity == player.rarity)
                {
                    this.options.gachaInfo.playerDispIndex = i;
                    break;
                }
            }
        }
        

        // When the target slot still holds a card, both that card and the current slot's card are
        // destroyed before the new one is built.
        if (playerInfoTbl[index].obj != null)
        {
            Destroy(playerInfoTbl[index].obj);

            Destroy(playerInfoTbl[nowIndex].obj);

        }

        options.gachaInfo = this.options.gachaInfo;

        playerInfoTbl[index].gachaPlayerInfo = GachaPlayerInfo.Create(gameObject, options);
        playerInfoTbl[index].obj = playerInfoTbl[index].gachaPlayerInfo.gameObject;
        playerInfoTbl[index].moveTrans = playerInfoTbl[index].obj.transform.FindChild("Panel");
		playerInfoTbl[index].header = playerInfoTbl[index].obj.transform.FindChild("Header").GetComponent<UIWidget>();


        playerInfoTbl[index].moveTrans.localPosition = pos;
        playerInfoTbl[index].posOrg = pos;
        // A card built with ofs 0 shows at full alpha. Any other card starts transparent, and Move
        // fades it in.
        if( ofs == 0 )
        {
            playerInfoTbl[index].header.alpha = 1.0f;
            playerInfoTbl[index].moveTrans.GetComponent<UIWidget>().alpha = 1.0f;
        }
        else
        {
            playerInfoTbl[index].header.alpha = 0.0f;
            playerInfoTbl[index].moveTrans.GetComponent<UIWidget>().alpha = 0.0f;
        }
	}


    // 次に見せるキャラクターのインデックスを計算
    void CalcNextIndex(int ofs)
    {
        // With nextIndex at 0 or 1, either direction lands on the other slot. From 0, left gives
        // −1, which wraps to 1, and right gives 1. From 1, left gives 0, and right gives 2, which
        // wraps to 0.
        if (ofs < 0)    //!< 左の矢印
        {
            nextIndex--;
            if (nextIndex < 0)
            {
                nextIndex = 1;

            }
        }
        else    //!< 右の矢印
        {
            nextIndex++;
            if (nextIndex >= 2)
            {
                nextIndex = 0;

            }
        }
    }

    // ダイアログ表示中か？
    bool CheckDialogOpen()
    {
        // With no dialog manager instance, no dialog can be open.
        if (SingletonMono<NGUIDialogManager>.instance == null)
            return false;
        return (SingletonMono<NGUIDialogManager>.instance.IsVisible());
    }

    // Update is called once per frame
    void Update()
    {
        switch (mode)
        {
            case Mode.Nop:
                break;
            case Mode.Wait:
                // The countdown pauses while movement is blocked or a dialog is visible, so the
                // card cannot change behind a dialog.
                if (!bDoNotMove && !CheckDialogOpen())
                {
                    counter -= Time.deltaTime;
                }
                // 自動スロー
                if (counter <= 0.0f)
                {
                    moveRate = 0.0f;
                    movePos = new Vector3(scroll_width, 0, 0);

                    CalcNextIndex(1);
                    MakeGachaPlayerInfo(nextIndex, movePos, 1);
                    mode = Mode.Move;

                }
                // スワイプのチェック
                else if (swipeDir != NGUIDetectSwipe.Direction.None)
                {
                    switch (swipeDir)
                    {
                        // A left swipe steps forward with ofs 1; a right swipe steps back with ofs
                        // −1.
                        case NGUIDetectSwipe.Direction.Left:   //!< スワイプ左は、次に見せる人
                            moveRate = 0.0f;
                            movePos = new Vector3(scroll_width, 0, 0);

                            CalcNextIndex(1);
                            MakeGachaPlayerInfo(nextIndex, movePos, 1);
                            SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.Swipe);
                            mode = Mode.Move;
                            break;
                        case NGUIDetectSwipe.Direction.Right:   //!< スワイプ右は、前に見せる人
							
                            moveRate = 0.0f;
                            movePos = new Vector3(-scroll_width, 0, 0);

                            CalcNextIndex(-1);
                            MakeGachaPlayerInfo(nextIndex, movePos, -1);
                            SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.Swipe);
                            mode = Mode.Move;
                            break;
                    }
                }
                break;
            case Mode.Move:
            {
                float spd = Time.deltaTime * moveSpeed;
                moveRate += spd;
                // Once the fade finishes, the old card is destroyed and the new one forced to full
                // alpha, since the last fade frame can leave it below 1. Its slot becomes current
                // and the countdown restarts. UnloadUnusedAssets releases assets no longer
                // referenced after the destroy.
                if (moveRate >= 1.0f)
                {
                    // 終了
                    if (playerInfoTbl[nowIndex].obj != null)
                    {
                        Destroy(playerInfoTbl[nowIndex].obj);
                        playerInfoTbl[nowIndex].obj = null;
                    }

                    if (playerInfoTbl[nextIndex].obj != null)
                    {
                        playerInfoTbl[nextIndex].header.alpha = 1.0f;
                        playerInfoTbl[nextIndex].moveTrans.GetComponent<UIWidget>().alpha = 1.0f;
                    }

                    nowIndex = nextIndex;
                    counter = NEXT_COUNT;

                    Resources.UnloadUnusedAssets();

                    mode = Mode.Nop;
                }
                else
                {
                    // The alphas are complementary: at moveRate 0.35 the old card shows at 0.65
                    // and the new one at 0.35.
                    if (playerInfoTbl[nowIndex].obj != null)
                    {
                        playerInfoTbl[nowIndex].header.alpha = 1.0f - moveRate;
                        playerInfoTbl[nowIndex].moveTrans.GetComponent<UIWidget>().alpha = playerInfoTbl[nowIndex].header.alpha;
                        playerInfoTbl[nextIndex].header.alpha = (moveRate);
                        playerInfoTbl[nextIndex].moveTrans.GetComponent<UIWidget>().alpha = playerInfoTbl[nextIndex].header.alpha;
                    }
                }
            }
            break;
        }

        // Cleared every frame, so a swipe the current mode does not handle is dropped rather than
        // queued.
        swipeDir = NGUIDetectSwipe.Direction.None;
    }




    // クリアー
    public void Clear()
    {
        // Blocks any further movement and destroys every card under this object. playerInfoTbl
        // itself is left as it is.
        bDoNotMove = true;
        //配下を全部削除
        GachaPlayerInfo[] array = GetComponentsInChildren<GachaPlayerInfo>();
        foreach (GachaPlayerInfo g in array)
        {
            Destroy(g.gameObject);
        }
    }
 


	// スワイプ開始.
	public void SwipeBegan(NGUIDetectSwipe.Direction dir, FOX3api.Player player)
	{
		// When movement is blocked, swipeDir keeps its value, normally None after the last Update,
		// so nothing starts.
		if( !bDoNotMove )
		{
			swipeDir = dir;
		}
        if (swipeDir != NGUIDetectSwipe.Direction.None)
        {
            switch (swipeDir)
            {
                // Unlike the swipe handling in Update, here left steps with −1 and right with +1.
                // The new card is placed at zero, and the given player can override the stepped
                // reward index.
                case NGUIDetectSwipe.Direction.Left:   //!< スワイプ左は、次に見せる人
                    moveRate = 0.0f;
                    movePos = new Vector3(scroll_width, 0, 0);

                    CalcNextIndex(-1);
                    MakeGachaPlayerInfo(nextIndex, Vector3.zero, -1, player);
                    SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.Swipe);
                    mode = Mode.Move;
                    break;
                case NGUIDetectSwipe.Direction.Right:   //!< スワイプ右は、前に見せる人

                    moveRate = 0.0f;
                    movePos = new Vector3(-scroll_width, 0, 0);

                    CalcNextIndex(1);
                    MakeGachaPlayerInfo(nextIndex, Vector3.zero, 1, player);
                    SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.Swipe);
                    mode = Mode.Move;
                    break;
            }
        }
	}

}
