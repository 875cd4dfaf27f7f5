/*
 * Renders both teams' player cards into one 1024×1024 texture for the match summary. Create gets
 * the component and runs Init, which finds the Home, Away and Camera children and points the
 * camera at a RenderTexture, so Init must run before CreatePlayerItems. CreatePlayerItems shows
 * the card root and starts a coroutine. The coroutine spawns the user cards under Home and the
 * opponent cards under Away, one frame apart, then flattens their textures and applies the UVs.
 * After two end-of-frame waits it reads the rendered image into PlayerItemsTexture, destroys the
 * cards, hides the root and calls the optional callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;
using FOX3api;

namespace JuegoMatch.MatchSummary
{
    public class SummaryPlayerItemsCreator : MonoBehaviour
    {
        #region consts

        /// <summary>
        /// Width and height in pixels of both the render target and the readback texture.
        /// CopyRenderTextureToTexture reads this full square from one into the other, so both are
        /// built from this value.
        /// </summary>
        const int TextureSize   = 1024;         // テクスチャ・サイズ
        /// <summary>
        /// Depth bits passed to the RenderTexture constructor; zero requests a target with no depth
        /// buffer.
        /// </summary>
        const int DepthBuffer   = 0;            // 深度バッファ値
        const int PlayerItemsCount = 22;        // 選手用プレーナーの数

        #endregion

        /// <summary>
        /// 試合ダイジェスト用の画像
        /// </summary>
        public Texture PlayerItemsTexture { get; private set; }


        #region private members

        Transform   m_PlayerItemsRoot;          // プレーナー用の選手画像
        Transform   m_Home;                     // ユーザ側のルート
        Transform   m_Away;                     // 相手側のルート
        
        /// <summary>
        /// This list and m_players are parallel: CreatePlayerItems appends a card here and its
        /// player there in the same iteration, so index i of each refers to the same player when
        /// Flatten and ApplyTexUVs consume them.
        /// </summary>
        List<PlayerItemFlat> m_playerItemFlats = new List<PlayerItemFlat>();    // 描画用の選手たち
        List<FOX3api.Player> m_players = new List<FOX3api.Player>();           // 描画用の選手たち

        /// <summary>
        /// Player ids per side. CreatePlayerItems(Action) builds it fresh and PlayerItemsClear sets
        /// it back to null, so AddPlayerItem only works between those two calls.
        /// </summary>
        Dictionary<MatchDef.TeamSide, List<int>> m_PlayerItems;         // 選手たちのリスト

        Camera      m_Camera;                   // 選手撮影用のカメラ
        /// <summary>
        /// Stored per run and called at the end of WaitForPlayerItemsClear. A later
        /// CreatePlayerItems call replaces it.
        /// </summary>
        Action      m_CompleteCallback;         // 処理後のコールバック
        RenderTexture  m_RenderTexture;         // 書き出し用のテクスチャ

        #endregion


        #region initialize

        /// <summary>
        /// 初期化を行う
        /// </summary>
        public static SummaryPlayerItemsCreator Create( GameObject go )
        {
            // The component must already be attached to go; it is not added here, and Init runs on
            // whatever GetComponent returns.
            var creator = go.GetComponent<SummaryPlayerItemsCreator>();
            creator.Init();
            return creator;
        }

        /// <summary>
        /// 各ルートとカメラを取得し、書き出し先を設定
        /// </summary>
        private void Init()
        {
            // プレーナー用の選手画像
            Transform transform     = this.transform;
            // Every lookup in Init depends on this child hierarchy: SummaryPlayerItems containing
            // Home, Away and a Camera object.
            m_PlayerItemsRoot       = transform.FindChild( "SummaryPlayerItems" );

            // ユーザ側のルート
            m_Home                  = m_PlayerItemsRoot.FindChild( "Home" );

            // 相手側のルート
            m_Away                  = m_PlayerItemsRoot.FindChild( "Away" );

            // 書き出し用カメラ
            m_Camera = m_PlayerItemsRoot.FindChild("Camera").GetComponent<Camera>();

            // 書き出し用テクスチャ
            m_RenderTexture = CreateRenderTexture();
            // The camera draws into this texture instead of the screen, and
            // CopyRenderTextureToTexture later reads from it.
            m_Camera.targetTexture = m_RenderTexture;
        }

        /// <summary>
        /// RenderTextureを作成する
        /// </summary>
        private RenderTexture CreateRenderTexture()
        {
            // ARGB32 keeps an alpha channel and is the same format CreateTexture uses for the
            // readback texture.
            var renderTexture = new RenderTexture(TextureSize, TextureSize, DepthBuffer, RenderTextureFormat.ARGB32);
            renderTexture.name = "PlayerItemsTexture";
            renderTexture.antiAliasing = 1;
            renderTexture.generateMips = false;
            renderTexture.wrapMode = TextureWrapMode.Clamp;
            renderTexture.filterMode = FilterMode.Bilinear;
            renderTexture.anisoLevel = 0;
            // Allocates the GPU surface now; OnDestroy checks IsCreated before releasing it.
            renderTexture.Create();

            return renderTexture;
        }

        /// <summary>
        /// Textureを作成する
        /// </summary>
        private Texture2D CreateTexture()
        {
            // The last argument turns off mipmaps, as the render texture does.
            return new Texture2D(TextureSize, TextureSize, TextureFormat.ARGB32, false);
        }

        #endregion

        #region player items

        /// <summary>
        /// 選手プレーナーを表示させ選手のテクスチャを作成する（テクスチャが作られ次第Callbackを返す）
        /// </summary>
        /// <param name="completeCallback"></param>
        public void CreatePlayerItems(Action completeCallback = null)
        {
            m_CompleteCallback = completeCallback;

            // The root must be active so the camera can render the cards spawned under it.
            m_PlayerItemsRoot.gameObject.SetActive(true);

            //========================================
            // 選手格納クラスの作成
            //========================================
            m_PlayerItems = new Dictionary<MatchDef.TeamSide, List<int>>() {
                { MatchDef.TeamSide.Player,     new List<int>() },
                { MatchDef.TeamSide.Opponent,   new List<int>() },
            };

            StartCoroutine(CreatePlayerItemsCoroutine());
        }

        /// <summary>
        /// 選手テクスチャの作成
        /// </summary>
        private System.Collections.IEnumerator CreatePlayerItemsCoroutine()
        {
            // Cards sit on a grid in the parents' local space: columns 160 apart from x = -590,
            // rows 320 apart. The opponent block starts two rows above the user block at -570 +
            // 320 × 2 = 70, so user rows are at -570 and -250 and opponent rows at 70 and 390.
            const float ShiftX  = 160f;
            const float ShiftY  = 320f;
            const float StartX  = -590f;
            const float UserStartY  = -570f;
            float OpponentStartY    = UserStartY + ShiftY * 2.0f;

            // AddPlayerItem appends to both lists for both sides. Without this clear, a previous
            // run's entries would be flattened again.
            m_playerItemFlats.Clear();
            m_players.Clear();

            var flatTextures = Resident.instance.GetPlayerItemFlatTextures(Resident.PlayerItemFlatTexturesType.TEAM_DECK);

            //----------------------------------------
            // ユーザ側の選手
            //----------------------------------------
            {
                var deck    = MatchProxy.instance.GetChosenDeck();
                var players = GameWork.instance.FoxUser.players;
                CreatePlayerItems(MatchDef.TeamSide.Player, deck, players, StartX, UserStartY, ShiftX, ShiftY, m_Home);
            }

            // Yields one frame between spawning the user cards and the opponent cards, and again
            // before flattening.
            yield return null;

            //----------------------------------------
            // 相手側の選手
            //----------------------------------------
            {
                var deck    = MatchProxy.instance.GetOpponentDeck();
                var players = MatchProxy.instance.GetSelectOpponent().players;
                CreatePlayerItems(MatchDef.TeamSide.Opponent, deck, players, StartX, OpponentStartY, ShiftX, ShiftY, m_Away);
            }

            yield return null;

            //----------------------------------------
            // テクスチャを描画し制御方法を伝える
            //----------------------------------------
            var flatCoroutine = flatTextures.Flatten(m_players);
            // Flatten is an enumerator that is stepped by hand here, one step per frame. It must
            // finish before ApplyTexUVs maps the cards onto its result.
            while (flatCoroutine.MoveNext())
            {
                yield return null;
            }

            flatTextures.ApplyTexUVs(m_playerItemFlats);

            // Waits for the readback and cleanup to finish before this coroutine ends.
            yield return StartCoroutine(WaitForPlayerItemsClear());
        }
        /// <summary>
        /// 選手の画像を作る
        /// </summary>
        /// <param name="side">選手側</param>
        /// <param name="deck">選手デッキ情報</param>
        /// <param name="players">選手情報</param>
        /// <param name="startX">開始地点のx</param>
        /// <param name="startY">開始地点のy</param>
        /// <param name="shiftX">xの間隔</param>
        /// <param name="shiftY">yの間隔</param>
        /// <param name="parent">親</param>
        private void CreatePlayerItems(MatchDef.TeamSide side, FOX3api.Deck deck, FOX3api.Players players, float startX, float startY, float shiftX, float shiftY, Transform parent)
        {
            // Cards are laid out in ascending position id order.
            // SummaryPlayerManager.SetPlayersTexture sorts by the same key and uses the resulting
            // index.
            List<int> positionIds = new List<int>(deck.playersInvIdToPositions.Values);
            positionIds.Sort((a, b) => (a - b));

            //ポジションからインベントリのリストへ変換
            var positionToInveraIdDic = DeckProxy.instance.ConvertPlayerPositionIdToInvIds(deck);

            float nowX = startX;
            float nowY = startY;

            for (int i = 0, n = positionIds.Count; i < n; ++i)
            {
                // Indexing throws if a position has no entry in the converted
                // position-to-inventory map.
                int inventoryId = positionToInveraIdDic[positionIds[i]];
                var player = PlayerAPIUtility.GetUsersPlayer(players, inventoryId); 

                var playerItem = AddPlayerItem(side, parent, player, positionIds[i], nowX, nowY);

                m_playerItemFlats.Add(playerItem);
                m_players.Add(player);

                nowX += shiftX;

                // Only index 5 wraps the row, so the first six cards fill one row and every later
                // card goes on the second row. For the user side, i = 0..5 land at x = -590, -430,
                // -270, -110, 50, 210 with y = -570, and i = 6 returns to x = -590 at y = -250.
                if (i == 5)
                {
                    nowX = startX;
                    nowY += shiftY;
                }
            }
        }

        /// <summary>
        /// 選手追加
        /// </summary>
        /// <param name="side">選手側</param>
        /// <param name="parent">親</param>
        /// <param name="player">選手</param>
        /// <param name="positionId">ポジションID</param>
        /// <param name="x">表示位置のx</param>
        /// <param name="y">表示位置のy</param>
        private PlayerItemFlat AddPlayerItem(MatchDef.TeamSide side, Transform parent, FOX3api.Player player, int positionId, float x, float y)
        {
            // Fails if m_PlayerItems is null, which is the case outside a CreatePlayerItems run.
            m_PlayerItems[side].Add(player.id);

            // 選手アイテムプレーナー
            var playerItem = PlayerItemFlat.Spawn( parent, player );
            var itemParent = playerItem.transform.FindChild("PlayerItemInside");

            // サイズ変更
            itemParent.localScale = new Vector2(0.8333333f, 0.8333333f);

            // 座標と向きの調整
            playerItem.transform.localPosition = new Vector3(x, y, 0f);

            // UIクリック無効
            playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);

            // ドラッグ無効
            playerItem.IsDraggable = false;

            // ポジションセット
            playerItem.Position = positionId;

            return playerItem;
        }

        #endregion

        #region private methods

        /// <summary>
        /// 選手プレーナー用のデータを削除する
        /// </summary>
        private void PlayerItemsClear()
        {
            //----------------------------------------
            // 選手格納クラスを削除
            //----------------------------------------
            m_PlayerItems = null;
            // Hides the root the camera was filming; the texture has already been copied by then.
            m_PlayerItemsRoot.gameObject.SetActive(false);

            //----------------------------------------
            // 選手プレーナーの削除
            //----------------------------------------
            GameObjectHelper.DestroyAllChildren(m_Home);
            GameObjectHelper.DestroyAllChildren(m_Away);

            // Called after the cards under both roots are destroyed, so assets left unreferenced
            // can be unloaded.
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// 対象のRenderTextureをTextureにコピーする
        /// </summary>
        private Texture2D CopyRenderTextureToTexture()
        {
            // ReadPixels reads from whichever RenderTexture is active. Ours is made active for the
            // copy, and the previous one is restored afterwards.
            var activeRT = RenderTexture.active;
            RenderTexture.active = m_RenderTexture;

            var texture = CreateTexture();
            texture.ReadPixels(new Rect(0f, 0f, TextureSize, TextureSize), 0, 0);
            // Apply uploads the pixels read on the CPU side to the GPU, so the new texture shows
            // them when drawn.
            texture.Apply();

            RenderTexture.active = activeRT;

            return texture;
        }

        //========== coroutine ==========
        /// <summary>
        /// 選手プレーナーが作られるのを待つ
        /// </summary>
        private System.Collections.IEnumerator WaitForPlayerItemsClear()
        {
            // Waits past the end of two frames so the camera has rendered the cards, with their
            // applied UVs, into the render texture before it is read.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            //----------------------------------------
            // テクスチャのコピー
            //----------------------------------------
            PlayerItemsTexture = CopyRenderTextureToTexture();

            // The copy must come before this call, because clearing destroys the cards and hides
            // the root.
            PlayerItemsClear();

            // Runs only after PlayerItemsTexture is assigned, so the callback can use the finished
            // texture.
            if ( m_CompleteCallback != null ) {
                m_CompleteCallback();
            }
        }

        #endregion

        #region for Unity

        // 書き出し用のRenderTextureを破棄する
        void OnDestroy()
        {
            var renderTexture = m_RenderTexture;

            if( renderTexture != null )
            {
                if( renderTexture.IsCreated() )
                {
                    // Release frees the GPU surface; SafeDestroy then removes the RenderTexture
                    // object itself.
                    renderTexture.Release();
                }

                GameObjectHelper.SafeDestroy( renderTexture );
            }
        }

        #endregion

    }
}
