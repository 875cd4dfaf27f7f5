/*
 * Shows three large player cards from a player array as a carousel that turns one card per
 * horizontal swipe. It uses four panel transforms: three visible slots and a hidden fourth that is
 * loaded with the incoming player and slides in as the outgoing card fades. m_swipeOffset rotates
 * which list entry plays which slot, so after Init cards are reloaded with SetPlayer rather than
 * respawned. SwipePlayerArea callbacks record the direction and delta. Update turns a recorded
 * swipe into a slide, or a still long tap into a detail view. UpdateSlideBigPlayers animates the
 * slide, then shifts indices, depths and darkness colors and reports the new player.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Torravan;
using FOX3api;

// 3体サイズのPlayerItemBigを管理する
public class MultipleBigPlayerWidget : WidgetItem
{
	/// <summary>
	/// Caps the per-frame step so a slow frame cannot jump the animation; at the cap each frame
	/// adds 0.0333 / 0.35 ≈ 0.095, about 11 frames per slide.
	/// </summary>
	private const float DELTA_TIME_LIMIT = 1f/30;
	private const float BIG_PLAYERS_SLIDE_SEC = 0.35f;		// PlayerItemBigが作るスライド時間
	private const float BIG_PLAYERS_SLIDE_SPEED = 1 / BIG_PLAYERS_SLIDE_SEC;	// PlayerItemBigが作るスライド速度
	/// <summary>
	/// Slot i gets panel depth 50 - 2*i, so slots 0 to 3 draw at 50, 48, 46 and 44.
	/// </summary>
	private const int BIG_PLAYERS_DEPTH_TOP = 50;
	private const int BIG_PLAYERS_DEPTH_STEP = 2;
	private const float FINAL_RATE = 1.0f;
	private const int NUM_SLIDING_PLAYERS = 3;

	[SerializeField] private SwipePlayerArea swipePlayerArea;
	[SerializeField] private MultipleBigPlayerWidgetLongTap longTap;
	[SerializeField] private GameObject arrowsParent = null;	// スワイプ不可になったときは矢印を非表示したい

	// スワイプルーチンの音を鳴らすかどうかフラグ
	[System.NonSerialized] public bool checkSwipe = false;

	private PlayerSwipeMode playerSwipeMode = PlayerSwipeMode.Normal;
	private List<PlayerItemBig> m_playerItemBigs = new List<PlayerItemBig>();

	// schema
	[SerializeField] private List<Transform> m_playerItemTransformList;
	/// <summary>
	/// Long-tap drag limit; Update compares squared lengths, so 10 means a drag shorter than 100
	/// squared units.
	/// </summary>
	[SerializeField] private float thresholdNotMoveDistance = 10f;

	// 面数表示の色情報
	Color colorDepthTop = new Color(37f / 255f, 58f / 255f, 110f / 255f, 0f);
	Color colorDepth2nd = new Color(37f / 255f, 58f / 255f, 110f / 255f, 128f / 255f);
	Color colorDepth3rd = new Color(14f / 255f, 28f / 255f, 66f / 255f, 200f / 255f);
	Color colorDepthOver = new Color(14f / 255f, 28f / 255f, 66f / 255f, 1f);


	// イベントクエ面の達成状況ボタン位置を表示したい
	public bool IsSlidingPlayers
	{
		get { return isSlidingPlayers; }
	}
	// パレットのIndexOutOfして落ちる問題に対応するためメモ
	public bool IsFinishLoading
	{
		get { return isFullyLoaded; }
	}

	// PlayerItemBigがロードした時に呼ばれる
	private System.Action<PlayerItemBig> loadedCallback = null;
	// プレイヤーを表示する際に呼び出される
	private System.Action<NGUIDetectSwipe.Direction, Player> swipeBeganCallback = null;
	// プレイヤーが切り替わったら呼び出される
	private System.Action<NGUIDetectSwipe.Direction, Player> playerSwippedCallback = null;

	/// <summary>
	/// Compared with NUM_SLIDING_PLAYERS in OnBigItemLoaded; each slide lowers it by one before a
	/// card is reloaded.
	/// </summary>
	private int numLoadedPlayers = 0;	// ロードした数, 3つロードしてたら3

	struct BigPlayerData
	{
		public PlayerItemBig playerItemBig;
		public Transform tr;
		public Vector3 currentPos;
	}


	/// <summary>
	/// Every player index in this class is wrapped to this array's length; Init asserts at least
	/// three entries.
	/// </summary>
	private Player[] bigPlayersRegularPlayers;	// このウィジェットで取り扱うプレイヤー

	// スライドのモード、BigPlayersが設定する
	private BigPlayersSlideMode bigPlayersSlideMode = BigPlayersSlideMode.None;

	// 各PlayerItemBigの初期ローカル座標
	private List<Vector3> m_bigPlayersInitialPos;
	/// <summary>
	/// Read from the children named PlayerItem4 and PlayerItem5; the incoming card starts at one of
	/// these and the outgoing card ends at the other.
	/// </summary>
	private Vector3 m_bigPlayerLeftMostPos;
	private Vector3 m_bigPlayerRightMostPos;

	/// <summary>
	/// Start and end positions of the current slide, indexed by slot 0 to 3 and filled by
	/// SlideBigPlayers.
	/// </summary>
	private List<Vector3> m_bigPlayersSlideStartPos;
	private List<Vector3> m_bigPlayersSlideEndPos;

	// スワイプ割合によるアニメーション
	private float bigPlayersSlideRate;

	// スライドする方向
	private NGUIDetectSwipe.Direction bigPlayersSlidedir;

	/// <summary>
	/// Players for the card entering on a right slide (next, three ahead of the front) and on a
	/// left slide (prev, one behind); both move one step after each finished slide.
	/// </summary>
	private int nextPlayerIndex;
	private int prevPlayerIndex;

	// チップ剝ぎに必要
	private int currentPlayerIndex;

	// プレイヤー表示、ウィジェット内に表示されるプレイヤーデータ
	private NGUIDetectSwipe.Direction swipeDir;
	/// <summary>
	/// Latest drag delta, used only to tell a still long tap from a drag; Update clears it in the
	/// Normal and Moving modes.
	/// </summary>
	private Vector3 swipeMoveDelta;

	private bool tapEnabled;
	private bool colorDepth;

	// スライドオフセット量
	// 例：0なら[0,1,2,3] : 1なら[1,2,3,0] : -1なら[3,0,1,2]のようにオフセットがつく
	private int m_swipeOffset = 0;

	// スライド中かどうか、これがfalseになったらもう一度スワイプ課を判定する
	private bool isSlidingPlayers = false;
	
	// フレーム毎に3つとも読み込めたら真
	private bool isFullyLoaded = false;

	// 初期化
	void Awake()
	{
		// Needs at least four transforms: three visible slots plus the hidden one used during a
		// slide.
		int len = m_playerItemTransformList.Count;
		DebugUtils.Assert(len >= 4);

		// 最初の表示時のみ使用
		m_bigPlayersInitialPos = new List<Vector3>(NUM_SLIDING_PLAYERS)
		{
			m_playerItemTransformList[0].localPosition,
			m_playerItemTransformList[1].localPosition,
			m_playerItemTransformList[2].localPosition,
		};

		// 表示するしないトランスフォームをセット
		var parent = transform;
		m_bigPlayerLeftMostPos  = parent.FindChild("PlayerItem4").localPosition;
		m_bigPlayerRightMostPos = parent.FindChild("PlayerItem5").localPosition;

		// Pre-filled with zero vectors so SlideBigPlayers can assign entries by index.
		m_bigPlayersSlideStartPos = new List<Vector3>(len);
		m_bigPlayersSlideEndPos   = new List<Vector3>(len);
		for(int i = 0; i < len; i++)
		{
			m_bigPlayersSlideStartPos.Add(Vector3.zero);
			m_bigPlayersSlideEndPos.Add(Vector3.zero);
		}
	}

	// ウィジェット初期化
	/*インスタンスを生成してInitすればよい*/
	public struct Options
	{
		public System.Action<PlayerItemBig> loadedCallback;
		public System.Action<NGUIDetectSwipe.Direction, Player> swipeBeganCallback;
		public System.Action<NGUIDetectSwipe.Direction, Player> playerSwippedCallback;
		public Player[] players;
		public bool tapEnabled;		// タップ時の処理をするかどうか
		public bool colorDepth;		// 面数の色を変更するかどうか
	}

	/// <summary>
	/// Init uses positions captured in Awake, so the instantiated object must be active for Awake
	/// to have run first.
	/// </summary>
	public static MultipleBigPlayerWidget Create(GameObject parent, Options options)
	{
		var prefab = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/PlayerItem/MultipleBigPlayerWidget.prefab");
		var multiplebigplayerwidget = NGUITools.AddChild(parent, prefab);
		var multipleBigPlayerWidget = multiplebigplayerwidget.GetComponent<MultipleBigPlayerWidget>();

		multipleBigPlayerWidget.Init(options);

		return multipleBigPlayerWidget;
	}

	public void Init(Options options)
	{
		loadedCallback = options.loadedCallback;
		playerSwippedCallback = options.playerSwippedCallback;
		swipeBeganCallback    = options.swipeBeganCallback;
		bigPlayersRegularPlayers = options.players;
		DebugUtils.Assert(options.players.Length >= NUM_SLIDING_PLAYERS);
		tapEnabled = options.tapEnabled;
		colorDepth = options.colorDepth;

		Init();
	}

	/// <summary>
	/// Rebuilds the carousel: it clears the old cards, resets the offset, current index and load
	/// count, and spawns the three visible cards plus the hidden fourth. It then sets depths and
	/// colors, reports the front player to both callbacks and hooks up the swipe area.
	/// </summary>
	private void Init()
	{
		var len = bigPlayersRegularPlayers.Length;
		// 読み込み数をリセット
		numLoadedPlayers = 0;
		// スライドのモード、BigPlayersが管理
		bigPlayersSlideMode = BigPlayersSlideMode.None;

		// Despawning first keeps a repeated Init from leaving earlier cards in m_playerItemBigs.
		DespawnAllPlayerItems();

		// オフセットをリセット
		m_swipeOffset = 0;
		currentPlayerIndex = 0;

		for(int i = 0; i < NUM_SLIDING_PLAYERS; i++)
		{
			// Card i shows player i, so the front slot starts on player 0, matching
			// currentPlayerIndex.
			var pib = SpawnPlayerItemBig(i, m_playerItemTransformList[i], m_bigPlayersInitialPos[i]);

			// 表示する必要のあるプレイヤーパネルのインデックスをセット
			// プレイヤー情報と関連づけたら忘れがち
			GetSwipePlayerItemTransform(i).GetComponent<UIPanel>().alpha = 1f;

			m_playerItemBigs.Add(pib);
			m_playerItemTransformList[i].gameObject.SetActive(true);
		}

		// prevは後ろ1つ、nextは前3つ
		prevPlayerIndex = MathUtility.Mod(-1, len);
		nextPlayerIndex = MathUtility.Mod( 3, len);

		// アニメーション用に一つ用意
		var pt3 = m_playerItemTransformList[3];
		// The hidden card starts with the prev player at the right-most position, where a left
		// slide brings slot 3 in from.
		var pib3 = SpawnPlayerItemBig(prevPlayerIndex, pt3, m_bigPlayerRightMostPos);
		m_playerItemBigs.Add(pib3);
		pt3.gameObject.SetActive(false);

		// パネルの深度を調整しておく
		RearrangePanelDepth();

		// Runs after the slots are placed, so the front card starts with no darkness overlay.
		ResetColorDepth();

		// 初期描画時点のプレイヤーをコールバック
		if (playerSwippedCallback != null)
		{
			// Both callbacks get the front player at once, so listeners need not wait for a swipe.
			playerSwippedCallback(swipeDir, bigPlayersRegularPlayers[currentPlayerIndex]);
		}

		if (swipeBeganCallback != null)
		{
			swipeBeganCallback(swipeDir, bigPlayersRegularPlayers[currentPlayerIndex]);
		}

		// スワイプエリアセットアップ
		SetupSwipeArea();
	}

	private void DespawnAllPlayerItems()
	{
		for(int i = 0, len = m_playerItemBigs.Count; i < len; i++)
		{
			m_playerItemBigs[i].Despawn();
		}
		m_playerItemBigs.Clear();
	}

	/// <summary>
	/// Depths go through the offset mapping, so after a slide the new front card ends on top.
	/// </summary>
	private void RearrangePanelDepth()
	{
		// 0:top, 1／2: mid 3:Aarea(hidden)
		for(int i = 0; i <= 3; i++)
		{
			Transform tr = GetSwipePlayerItemTransform(i);
			tr.GetComponent<UIPanel>().depth = BIG_PLAYERS_DEPTH_TOP - (BIG_PLAYERS_DEPTH_STEP * i);
		}
	}

	/// <summary>
	/// Moves the transform to the given position and spawns a card scaled to 0.65 for the player at
	/// playerIndex, with OnBigItemLoaded as its load callback. The card is named PlayerItemBig so
	/// SlideBigPlayers can find it by name.
	/// </summary>
	private PlayerItemBig SpawnPlayerItemBig(int playerIndex, Transform t, Vector3 localPosition)
	{
		var player = bigPlayersRegularPlayers[playerIndex];

		t.localPosition = localPosition;

		var scale = new Vector2(0.65f, 0.65f);
		var playeritembig =  PlayerItemBig.Spawn(t.gameObject, player, false, scale, OnBigItemLoaded);
		playeritembig.gameObject.name = "PlayerItemBig";

		var panel = t.GetComponent<UIPanel>();
		panel.depth = BIG_PLAYERS_DEPTH_TOP - (2 * prevPlayerIndex);

		return playeritembig;
	}

	// 次エリアに進むためのボタンを押した際にスワイプを無効にする
	// NGUIのSwipeを利用するためこのクラスで判定する
	public void SetDontSwipeMode()
	{
		// Nothing in this class sets checkSwipe back to true. While it is false, CallbackSwipe
		// returns early and Update skips the swipe state machine, but a slide already running
		// still finishes.
		checkSwipe = false;

		arrowsParent.SetActive(false);

	}

	/// <summary>
	/// The swipe handler only records the swipe; the slide itself starts in Update.
	/// </summary>
	private void SetupSwipeArea()
	{
		// スワイプエリアの設定
		swipePlayerArea.callbackSwipe = CallbackSwipe;
		swipePlayerArea.callbackMove  = CallbackMoveOnSwipe;
		swipePlayerArea.checkDirection = NGUIDetectSwipe.CheckDirection.HorizontalLoose;
		swipePlayerArea.dragThreshold = 7.5f;
	}

	void CallbackMoveOnSwipe(Vector3 delta)
	{
		swipeMoveDelta = delta;
	}

	/// <summary>
	/// Resolves the direction, moves currentPlayerIndex one step (left -1, right +1) with
	/// wraparound and notifies swipeBeganCallback; Update then starts the slide from swipeDir. The
	/// callback gets the raw dir, so a vertical swipe handled as Right still arrives as Up or Down.
	/// </summary>
	void CallbackSwipe(NGUIDetectSwipe.Direction dir, Vector3 delta)
	{
		// スワイプ待機中・スライド中でなければ

		// 長押しを最初にやったのは失敗だった
		// 2017 03 09 ガチャ時にスワイプするとエラー - ロード時にスワイプさえ無効にしておけばよい - 09:57
		if (!checkSwipe || isSlidingPlayers)
		{
			return;
		}

		swipeDir = dir;

		// A vertical swipe is turned into left or right by the sign of delta.x; with delta.x of
		// zero it stays vertical and moves no player.
		switch (dir)
		{
		case NGUIDetectSwipe.Direction.Up:		// 上向にフリック
		case NGUIDetectSwipe.Direction.Down:	// 下向にスワイプ
			if (delta.x > 0)
			{
				swipeDir = NGUIDetectSwipe.Direction.Right;
			}
			else if ( delta.x < 0)
			{
				swipeDir = NGUIDetectSwipe.Direction.Left;
			}
			break;
		}

		// None, or a vertical swipe with no horizontal movement, changes nothing.
		if (swipeDir != NGUIDetectSwipe.Direction.Left && swipeDir != NGUIDetectSwipe.Direction.Right)
		{
			return;
		}

		var playerCount = bigPlayersRegularPlayers.Length;
		if (swipeDir == NGUIDetectSwipe.Direction.Left)
		{
			currentPlayerIndex = MathUtility.Mod(currentPlayerIndex -= 1, playerCount);
		}
		else
		{
			// With five players, a right swipe from index 4 wraps to 0.
			currentPlayerIndex = MathUtility.Mod(currentPlayerIndex += 1, playerCount);
		}

		if (swipeBeganCallback != null)
        {
			swipeBeganCallback(dir, bigPlayersRegularPlayers[currentPlayerIndex]);
		}
	}

	// スワイプ時の表示演出
	private void UpdateSlideBigPlayers()
	{
		// Runs each frame while a slide is active. It advances the rate, moves slots 0 to 3 along
		// eased paths and crossfades them; on the last frame it snaps them to their end positions,
		// rotates the indices and offset, and reports the new front player.
		if (!isSlidingPlayers)
		{
			return;
		}

		bool isEnd = false;

		// フレーム落ちに耐えうるフレームレート, deltaTimeがデルタタイムの上限を超えたら、一フレーム目に0.033を入力し、
		// 二フレーム目のときのdetaTimeが0.1だったとき、0.033<0.1のため、rateには0.033を入力します
		// 10fpsまで下げても30fpsの速度で動作するようにしています
		float dt = Mathf.Min(Time.deltaTime, DELTA_TIME_LIMIT);
		// The rate goes from 0 to 1 over 0.35 s; at 60 fps each frame adds about 0.048, and at 10
		// fps still only 0.095 because dt is capped.
		bigPlayersSlideRate += dt * BIG_PLAYERS_SLIDE_SPEED;
		if (bigPlayersSlideRate >= FINAL_RATE)
		{
			isEnd = true;
			bigPlayersSlideRate = FINAL_RATE;
		}

		// 0 - 1まで変化
		var finalRate = easeOutExpo(0, 1, bigPlayersSlideRate);

		// 座標を補完するだけのフレーム
		if (!isEnd)
		{
			// ターゲットの座標に向けて動かしていく
			for(int i = 0; i <= 3; i++)
			{
				Transform tr = GetSwipePlayerItemTransform(i);
				var dir = m_bigPlayersSlideEndPos[i] - m_bigPlayersSlideStartPos[i];
				tr.localPosition = dir * finalRate + m_bigPlayersSlideStartPos[i];
			}

			// 特定条件を満たしていたら、アルファを変更する
			switch (bigPlayersSlidedir)
			{
			// A right slide fades out slot 0, which heads to the right-most position, while slot 3
			// fades in; a left slide fades out slot 2, which heads to the left-most position.
			case NGUIDetectSwipe.Direction.Right:
				GetSwipePlayerItemTransform(0).GetComponent<UIPanel>().alpha = 1f - finalRate;
				GetSwipePlayerItemTransform(3).GetComponent<UIPanel>().alpha = finalRate;
				break;
			case NGUIDetectSwipe.Direction.Left:
				GetSwipePlayerItemTransform(2).GetComponent<UIPanel>().alpha = 1f - finalRate;
				GetSwipePlayerItemTransform(3).GetComponent<UIPanel>().alpha = finalRate;
				break;
			}

			UpdateColorDepth(bigPlayersSlidedir, finalRate);
		}
		else
		{
			// スライド終了フレーム
			// もう一度スワイプ可能にする
			bigPlayersSlideMode = BigPlayersSlideMode.None;
			isSlidingPlayers    = false;
			bigPlayersSlideRate = 0f;

			// The eased value stops short of 1 (1 - 2^-10 ≈ 0.999 at rate 1), so the end frame
			// places the slots exactly.
			for(int i = 0; i <= 3; i++)
			{
				Transform tr = GetSwipePlayerItemTransform(i);
				tr.localPosition = m_bigPlayersSlideEndPos[i];
			}

			// オフセット操作したから整数参照必要
			// インデックスを実際入れ替える
			switch (bigPlayersSlidedir)
			{
			case NGUIDetectSwipe.Direction.Right:
				// After a right slide, m_swipeOffset++ makes the old slot 1 the new slot 0; next
				// and prev step forward to stay three ahead of and one behind the front card.
				// Example: next 3 → 4, prev -1 → 0.
				nextPlayerIndex = MathUtility.Mod(nextPlayerIndex += 1, bigPlayersRegularPlayers.Length);
				prevPlayerIndex = MathUtility.Mod(prevPlayerIndex += 1, bigPlayersRegularPlayers.Length);
				m_swipeOffset++;
				break;
			case NGUIDetectSwipe.Direction.Left:
				nextPlayerIndex = MathUtility.Mod(nextPlayerIndex -= 1, bigPlayersRegularPlayers.Length);
				prevPlayerIndex = MathUtility.Mod(prevPlayerIndex -= 1, bigPlayersRegularPlayers.Length);
				m_swipeOffset--;
				break;
			}

			// オフセットに応じてパネル番号を再設定
			// 元の座標位置における次のスワイプ先プレイヤーを変更したのと等価
			RearrangePanelDepth();

			ResetColorDepth();
			// プレイヤーが確定した場合のアクションをコールバックで実行
			if (playerSwippedCallback != null)
			{
				// bigPlayersSlidedir here is always Left or Right, unlike the raw direction
				// swipeBeganCallback received.
				playerSwippedCallback(bigPlayersSlidedir, bigPlayersRegularPlayers[currentPlayerIndex]);
			}
		}
	}

	// このメソッドの呼び出しでのみしか座標補正は起こらない
	private void SlideBigPlayers(NGUIDetectSwipe.Direction dir = NGUIDetectSwipe.Direction.Right)
	{
		// Sets up a slide: it places and reloads a card, records each slot's start and end
		// positions, and starts the animation that Update drives. A call made while already
		// sliding only forces the rate to 1, so the next UpdateSlideBigPlayers finishes the slide.
		DebugUtils.Assert(checkSwipe == true);

		if (isSlidingPlayers)
		{
			// もしスワイプ中だったら、強制的に終了して、次の判定に備える
			bigPlayersSlideRate = 1f;
			return;
		}

		// BigPlayersを左右スワイプした時に使われる
		SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.Swipe);

		isSlidingPlayers = true;
		bigPlayersSlidedir = dir;
		bigPlayersSlideRate = 0f;

		// 第四領域の座標・Depthの変更とアクティビンをTrue
		// 座標変更はprevもしくはnextの座標と等しい
		// 最小構成では3要素なのでTransformは4個必要
		Transform t = GetSwipePlayerItemTransform(3);
		var panel = t.GetComponent<UIPanel>();
		t.gameObject.SetActive(true);

		// 座標操作と深度参照とアルファ表示のため
		panel.alpha = 0f;

		switch (dir)
		{
		case NGUIDetectSwipe.Direction.Right:
			// ピボットが左下にあるのでいろいろめんどい
			t.localPosition = m_bigPlayerLeftMostPos;
			// Depth 44 draws the incoming card under every visible slot (50, 48, 46); the left
			// case uses 52 to draw it above them all.
			panel.depth = 44;	// Will Spownで50 Winの結果パネル描画で48

			// Right slide: slot 0 exits to the right-most position, slots 1 and 2 each move into
			// the position before them, and slot 3 enters from the left-most position to position
			// 2.
			m_bigPlayersSlideStartPos[0] = m_bigPlayersInitialPos[0];
			m_bigPlayersSlideEndPos[0]	= m_bigPlayerRightMostPos;

			for (int i = 1, len = NUM_SLIDING_PLAYERS; i < len; i++)
			{
				m_bigPlayersSlideStartPos[i] = m_bigPlayersInitialPos[i];
				m_bigPlayersSlideEndPos[i]   = m_bigPlayersInitialPos[i-1];
			}

			m_bigPlayersSlideStartPos[3] = m_bigPlayerLeftMostPos;
			m_bigPlayersSlideEndPos[3]	= m_bigPlayersInitialPos[2];

			// 4つ目のplayeritembigを更新する
			t.FindChild("PlayerItemBig").GetComponent<PlayerItemBig>().SetPlayer(bigPlayersRegularPlayers[nextPlayerIndex], false);

			// 4つ目のPlayerItemBigのデータを更新して読み込み完了数を戻しておく
			numLoadedPlayers--;

			// update でスワイプを判定する
			bigPlayersSlideMode = BigPlayersSlideMode.Right;
			break;
		case NGUIDetectSwipe.Direction.Left:
			t.localPosition = m_bigPlayerRightMostPos;
			panel.depth = 52;	// Will Spownで50 Winの結果パネル描画で48

			// Left slide: slots 0 and 1 move one position forward, slot 2 exits to the left-most
			// position, and slot 3 enters from the right-most position to position 0.
			for (int i = 0, len = NUM_SLIDING_PLAYERS; i < len-1; i++)
			{
				m_bigPlayersSlideStartPos[i] = m_bigPlayersInitialPos[i];
				m_bigPlayersSlideEndPos[i]   = m_bigPlayersInitialPos[i+1];
			}

			m_bigPlayersSlideStartPos[2] = m_bigPlayersInitialPos[2];
			m_bigPlayersSlideEndPos[2] = m_bigPlayerLeftMostPos;
			m_bigPlayersSlideStartPos[3] = m_bigPlayerRightMostPos;
			m_bigPlayersSlideEndPos[3]	= m_bigPlayersInitialPos[0];

			// 2がわからなくて喜んで2を更新していた
			Transform prev = GetSwipePlayerItemTransform(2);
			var prevIndex = MathUtility.Mod(prevPlayerIndex - 1, bigPlayersRegularPlayers.Length);
			prev.FindChild("PlayerItemBig").GetComponent<PlayerItemBig>().SetPlayer(bigPlayersRegularPlayers[prevIndex], false);

			// 4つ目のPlayerItemBigのデータを更新して読み込み完了数を戻しておく
			numLoadedPlayers--;

			bigPlayersSlideMode = BigPlayersSlideMode.Left;
			break;
		}
	}

	// オフセットを考慮したインデックスから対象のTransformを返す, パネル0が現在表示してるやつ
	// index :
	// 0 - currentにあったやつ
	// 1 - main
	// 2 - main
	// 3 - 3がmainになる直前の状態にあったやつ
	private Transform GetSwipePlayerItemTransform(int index)
	{
		// Maps slot 0-3 to a list entry by adding m_swipeOffset modulo 4; with offset 1, slot 3
		// maps to entry 0 and slot 0 to entry 1.
		DebugUtils.Assert(index <= 3);

		// mainに来るのはどっちもindexが2なので
		int o = MathUtility.Mod(m_swipeOffset + index, 4);
		return m_playerItemTransformList[o];
	}

	// スワイプの時に使われる線形補完
	// http://easings.net/ja#easeOutExpo
	float easeOutExpo(float start, float end, float value)
	{
		// Returns start at value 0 and start + 0.999 * (end - start) at value 1, since 2^-10 is
		// left over.
		end -= start;
		return end * (-Mathf.Pow(2f, -10f * value) + 1f) + start;
	}

	/// <summary>
	/// Counts finished card loads. loadedCallback fires with the card just loaded on each load that
	/// leaves the count at three or more, so one Init, which spawns four cards, can fire it more
	/// than once.
	/// </summary>
	private void OnBigItemLoaded(PlayerItemBig pib)
	{
		numLoadedPlayers++;
		isFullyLoaded = (numLoadedPlayers >= NUM_SLIDING_PLAYERS);

		if (loadedCallback != null && isFullyLoaded)
		{
			loadedCallback(pib);
		}
	}

	private void Update()
	{
		// The slide animation advances before the checkSwipe check, so a slide in progress
		// finishes even after SetDontSwipeMode.
		switch (bigPlayersSlideMode)
		{
		case BigPlayersSlideMode.None:
			break;
		case BigPlayersSlideMode.Right:
		case BigPlayersSlideMode.Left:
			UpdateSlideBigPlayers();
			break;
		}

		// スワイプ待機中でなければ、ここから先は処理しない
		if (!checkSwipe)
		{
			return;
		}

		switch (playerSwipeMode)
		{
		case PlayerSwipeMode.Init:
			break;
		// Normal mode: a recorded Left or Right swipe starts a slide and switches to Moving;
		// otherwise, if tapEnabled, a long tap that moved less than the threshold opens the player
		// detail.
		case PlayerSwipeMode.Normal:
			switch (swipeDir)
			{
			case NGUIDetectSwipe.Direction.Left:
			case NGUIDetectSwipe.Direction.Right:
				SlideBigPlayers(swipeDir);
				playerSwipeMode = PlayerSwipeMode.Moving;
				break;
			default:
				if (longTap.IsLongTap && swipeMoveDelta.sqrMagnitude < (thresholdNotMoveDistance * thresholdNotMoveDistance) && tapEnabled)
				{
					// スワイプ判定復活する必要性あり
					WidgetPlayerListDetail.Create(bigPlayersRegularPlayers[currentPlayerIndex], ()=>
					{
						swipePlayerArea.SetCheckTouch(true);
					});
					// Touch is turned off right after creating the detail and turned back on by
					// the callback passed to Create.
					swipePlayerArea.SetCheckTouch(false);
				}
				break;
			}

			// Inputs are cleared on each Normal frame, so a swipe or long tap is acted on once.
			swipeMoveDelta = Vector3.zero;
			longTap.IsLongTap = false;
			swipeDir = NGUIDetectSwipe.Direction.None;
			break;
		case PlayerSwipeMode.Moving:
			// While Moving, taps are discarded; the mode goes back to Normal only after
			// UpdateSlideBigPlayers clears isSlidingPlayers.
			if (!isSlidingPlayers)
			{
				playerSwipeMode = PlayerSwipeMode.Normal;
			}
			swipeMoveDelta = Vector3.zero;
			longTap.IsLongTap = false;
			break;
		}
	}

	private enum BigPlayersSlideMode
	{
		None,
		Right,
		Left,
	}

	private enum PlayerSwipeMode
	{
		Init,
		Normal,
		Moving,	// 動作中はスワイプ不可
	}

	// もしかしたら三つじゃなくても使われるかもしれないので。
	// 面数表示系
	#region NumAreaGradation

	/// <summary>
	/// 面数表示の色を変える
	/// </summary>
	/// <param name="dir">Direction.</param>
	/// <param name="rate">正しい値で無いと色が戻らないので微調整が必要</param>
	void UpdateColorDepth(NGUIDetectSwipe.Direction dir, float rate)
	{
		// Blends the darkness overlays during a slide. On a right slide, slot 1 lightens to the
		// front color and slot 2 to the second shade, while slot 3 is set to the third. On a left
		// slide, slot 0 darkens to the second shade, slot 1 to the third, and slot 3 is set to the
		// front color. Hidden overlays are switched on.
		if (!colorDepth) return;

		for (int i = 0; i <= 3; i++)
		{
			Transform tr = GetSwipePlayerItemTransform(i);
			// Slots without a Darkness child are skipped.
			var darknessTr = tr.FindChild("Darkness");
			// hiddenにある奴を操作しても無駄
			if (darknessTr != null)
			{
				GameObject darknessObject = darknessTr.gameObject;
				if (!darknessObject.activeSelf)
				{
					darknessObject.SetActive(true);
				}
				UIWidget darknessWidget = darknessTr.GetComponent<UIWidget>();

				switch (dir)
				{
				case NGUIDetectSwipe.Direction.Right:

					switch (i)
					{
					case 0:
						break;
					case 1:
						darknessWidget.color = Color.Lerp(colorDepth2nd, colorDepthTop, rate);
						break;
					case 2:
						darknessWidget.color = Color.Lerp(colorDepth3rd, colorDepth2nd, rate);
						break;
					case 3:
					default:
						darknessWidget.color = colorDepth3rd;
						break;
					}

					break;
				case NGUIDetectSwipe.Direction.Left:

					switch (i)
					{
					case 0:
						darknessWidget.color = Color.Lerp(colorDepthTop, colorDepth2nd, rate);
						break;
					case 1:
						darknessWidget.color = Color.Lerp(colorDepth2nd, colorDepth3rd, rate);
						break;
					case 2:
						break;
					case 3:
					default:
						darknessWidget.color = colorDepthTop;
						break;
					}

					break;
				}
			}
		}
	}

	/// <summary>
	/// カラーを元に戻す
	/// </summary>
	private void ResetColorDepth()
	{
		// Sets end-of-slide colors by slot: the overlay is off on the front card and on hidden
		// slot 3, with the second and third shades on slots 1 and 2. Init and every finished slide
		// call this, so the colors UpdateColorDepth sets last only while a slide runs.
		if (!colorDepth) return;

		for (int i = 0; i <= 3; i++)
		{
			Transform tr = GetSwipePlayerItemTransform(i);
			Transform darknessTr = tr.FindChild("Darkness");

			if (darknessTr != null)
			{
				GameObject darknessObject = darknessTr.gameObject;
				UIWidget darknessWidget = darknessTr.GetComponent<UIWidget>();

				switch (i)
				{
				case 0:
					darknessObject.SetActive(false);
					darknessWidget.color = colorDepthTop;
					break;
				case 1:
					darknessObject.SetActive(true);
					darknessWidget.color = colorDepth2nd;
					break;
				case 2:
					darknessObject.SetActive(true);
					darknessWidget.color = colorDepth3rd;
					break;
				case 3:
				default:
					darknessObject.SetActive(false);
					darknessWidget.color = colorDepthOver;
					break;
				}
			}
		}
	}

	#endregion
}
