/*
 * Builds player models for both teams in the background so they can be fetched later by a key made
 * from their appearance settings. StartCreateModel flags a side and wakes the UpdateCache
 * coroutine, which waits 0.5 s and then runs CreateModel passes. Each pass builds at most one new
 * model per flagged side, mounts the asset bundles it needed, marks it ready, then pauses 0.1 s.
 * Models stay inactive below per-side holder objects until GetModel activates them.
 * StopCreateModel and ClearCache return the loop to idle; ClearCache also unmounts the recorded
 * bundles and destroys that side's models.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Torravan;
using FOX3api;

namespace JuegoMatch
{
    public class PlayerModeCacheManager : SingletonMono<PlayerModeCacheManager>
    {
        /// <summary>
        /// Cache entry: isReady becomes true only after CreateModel has mounted the model's
        /// bundles. A failed load keeps a null model.
        /// </summary>
        public class ModelData
        {
            public bool isReady;
            public GameObject model;
        }

        GameObject modelCache = null;
        GameObject playerModelCache = null;
        GameObject opponentModelCache = null;

        /// <summary>
        /// Per-side cache keyed by GetCacheKey strings; both sides are pre-filled, so indexing by
        /// side never misses.
        /// </summary>
        Dictionary<MatchDef.TeamSide, Dictionary<string, ModelData>> modelDict
            = new Dictionary<MatchDef.TeamSide, Dictionary<string, ModelData>>()
            {
                {MatchDef.TeamSide.Player,      new Dictionary<string, ModelData>()},
                {MatchDef.TeamSide.Opponent,    new Dictionary<string, ModelData>()},
            };

        /// <summary>
        /// Per-side flag checked by CreateModel and CreateModelCache; set by StartCreateModel and
        /// cleared by StopCreateModel.
        /// </summary>
        Dictionary<MatchDef.TeamSide, bool> isStartCreateModel = new Dictionary<MatchDef.TeamSide, bool>()
        {
            {MatchDef.TeamSide.Player,      false},
            {MatchDef.TeamSide.Opponent,    false},
        };

        /// <summary>
        /// Bundles mounted by this cache, kept without duplicates; ClearCache for either side
        /// unmounts all of them.
        /// </summary>
        List<string> assetBundleNameList = new List<string>();

        private enum StepCoroutine
        {
            Wait,
            Start,
            Create,
        }

        /// <summary>
        /// Loop state: Wait idles in 0.1 s steps, Start waits 0.5 s and moves to Create, and Create
        /// runs CreateModel passes until a stop call resets it to Wait.
        /// </summary>
        StepCoroutine stepCoroutine = StepCoroutine.Wait;


        public static PlayerModeCacheManager Create(GameObject go)
        {
            var inst = go.AddComponent<PlayerModeCacheManager>();
            inst.Init();
            return inst;
        }

        /// <summary>
        /// Builds the holder hierarchy, a cache root with player and opponent children. It then
        /// starts the background loop, which runs as long as this component does.
        /// </summary>
        void Init()
        {
            var modelCache = new GameObject("ModeCache");
            modelCache.transform.SetParent(transform);
            this.modelCache = modelCache;

            var playerModelCache = new GameObject("PlayerModelCache");
            playerModelCache.transform.SetParent(this.modelCache.transform);
            this.playerModelCache = playerModelCache;

            var oppenentModelCache = new GameObject("OpponentModelCache");
            oppenentModelCache.transform.SetParent(this.modelCache.transform);
            this.opponentModelCache = oppenentModelCache;

            StartCoroutine(UpdateCache());
        }

        /// <summary>
        /// Joins the arguments with underscores in their ToString forms; e.g. own true, id 1001,
        /// Home, not goalie and number 10 give "True_1001_Home_False_" plus the mode name and
        /// "_10". The same key also names the cached GameObject.
        /// </summary>
        public string GetCacheKey(bool isOwn, 
            int configPlayerId, 
            MatchDef.Side side, bool isGoalie, 
            PlayerProxy.UniformMode mode, 
            int uniformNumber)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(isOwn.ToString());
            sb.AppendFormat("_{0}", configPlayerId.ToString());
            sb.AppendFormat("_{0}", side.ToString());
            sb.AppendFormat("_{0}", isGoalie.ToString());
            sb.AppendFormat("_{0}", mode.ToString());
            sb.AppendFormat("_{0}", uniformNumber.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Returns a model only when its entry exists, is ready and still holds an object. The
        /// object is activated before it is returned, but it stays registered in the cache.
        /// </summary>
        public GameObject GetModel(MatchDef.TeamSide teamSide, string key)
        {
            if (modelDict[teamSide].ContainsKey(key))
            {
                var md = modelDict[teamSide][key];
                if (md.isReady)
                {
                    if (md.model == null)
                    {
                        return null;
                    }
                    md.model.SetActive(true);
                    return md.model;
                }
            }

            return null;
        }


        /// <summary>
        /// One pass over both sides. StartListUp and FinishListUp bracket CreateModelCache to
        /// collect the bundle names it used. Only names not yet recorded are mounted, and the
        /// coroutine waits for the mount callback before recording them and marking the model
        /// ready.
        /// </summary>
        IEnumerator CreateModel()
        {
            bool isFinish;
            foreach (MatchDef.TeamSide teamSide in Enum.GetValues(typeof(MatchDef.TeamSide)))
            {
                // 生成の開始が呼ばれているなら生成を行う
                if (isStartCreateModel[teamSide])
                {
                    BundleResource.StartListUpAssetBundleNames();
                    var md = CreateModelCache(teamSide);

                    var orgList = BundleResource.FinishListUpAssetBundleNames();

                    // Null means nothing new was built for this side. A failed load returns a
                    // non-null entry, which is still marked ready below with a null model that
                    // GetModel rejects.
                    if (md == null)
                    {
                        continue;
                    }

                    List<string> list = new List<string>();
                    if (orgList != null)
                    {
                        for (int i = 0; i < orgList.Count; i++)
                        {
                            if (assetBundleNameList.Contains(orgList[i]) == false)
                            {
                                list.Add(orgList[i]);
                            }
                        }
                    }

                    if (list.Count > 0)
                    {
                        isFinish = false;
                        BundleResource.MountAssetBundlesAsync(list,
                            delegate ()
                            {
                                isFinish = true;
                            }
                        );
                        // Polls once per frame until the mount callback sets isFinish.
                        while (isFinish == false)
                        {
                            yield return null;
                        }

                        for (int i = 0; i < list.Count; i++)
                        {
                            if (assetBundleNameList.Contains(list[i]) == false)
                            {
                                assetBundleNameList.Add(list[i]);
                            }
                        }
                    }

                    md.isReady = true;

                    // 1体生成する事に少し待つ
                    yield return new WaitForSeconds(0.1f);
                }
            }

            yield return null;
        }

        /// <summary>
        /// Never exits. The switch rereads stepCoroutine on each turn, so the start and stop
        /// methods steer it just by assigning the field. In Create, passes run back to back with at
        /// least one frame between them.
        /// </summary>
        IEnumerator UpdateCache()
        {
            while (true)
            {
                switch (stepCoroutine)
                {
                    case StepCoroutine.Wait:
                        {
                            yield return new WaitForSeconds(0.1f);
                            break;
                        }
                    case StepCoroutine.Start:
                        {
                            yield return new WaitForSeconds(0.5f);
                            stepCoroutine = StepCoroutine.Create;
                            break;
                        }
                    case StepCoroutine.Create:
                        {
                            yield return StartCoroutine(CreateModel());
                            break;
                        }
                }
            }
        }

        // 一旦何もかも消去する
        public void ClearCache()
        {
            ClearCache(MatchDef.TeamSide.Player);
            ClearCache(MatchDef.TeamSide.Opponent);
        }

        /// <summary>
        /// Stops creation first, which returns the loop to Wait. Then it unmounts every bundle this
        /// cache recorded, including those loaded for the other side, and destroys and forgets this
        /// side's models.
        /// </summary>
        public void ClearCache(MatchDef.TeamSide teamSide)
        {
            StopCreateModel(teamSide);

            if (assetBundleNameList.Count > 0)
            {
                BundleResource.UnmountAssetBundles(assetBundleNameList);
                assetBundleNameList.Clear();
            }

            foreach (var keyValue in modelDict[teamSide])
            {
                var obj = keyValue.Value.model;
                if (obj != null)
                {
                    Destroy(obj);
                }
            }
            modelDict[teamSide].Clear();
        }

        public void StartCreateModel()
        {
            StartCreateModel(MatchDef.TeamSide.Player);
            StartCreateModel(MatchDef.TeamSide.Opponent);
        }

        /// <summary>
        /// Only an idle loop is moved to Start; if it is already in Start or Create, the flag alone
        /// makes the next CreateModel pass include this side.
        /// </summary>
        public void StartCreateModel(MatchDef.TeamSide teamSide)
        {
            isStartCreateModel[teamSide] = true;

            if (stepCoroutine == StepCoroutine.Wait)
            {
                // StepCoroutine変更シグナル
                stepCoroutine = StepCoroutine.Start;
            }
        }

        /// <summary>
        /// Resets the shared loop to Wait even while the other side is still flagged, so creation
        /// pauses for both sides until StartCreateModel is called again.
        /// </summary>
        public void StopCreateModel(MatchDef.TeamSide teamSide)
        {
            isStartCreateModel[teamSide] = false;

            // StepCoroutine変更シグナル
            stepCoroutine = StepCoroutine.Wait;
        }

        public void StopAllCreateModel()
        {
            StopCreateModel(MatchDef.TeamSide.Player);
            StopCreateModel(MatchDef.TeamSide.Opponent);
        }

        /// <summary>
        /// Builds at most one model per call. It walks the deck's inventory-to-position pairs and
        /// loads the first one whose key isn't cached yet, returning its new entry. It returns null
        /// once the side has 11 entries, isn't flagged, or has every pair cached.
        /// </summary>
        private ModelData CreateModelCache(MatchDef.TeamSide teamSide)
        {
            if (modelDict[teamSide].Count < 11 &&
                isStartCreateModel[teamSide])
            {
                // The player side uses own-camera and Home settings; the opponent side uses Away.
                bool            ownCam          = true;
                MatchDef.Side   side            = MatchDef.Side.Home;

                if (teamSide == MatchDef.TeamSide.Opponent)
                {
                    ownCam          = false;
                    side            = MatchDef.Side.Away;
                }
                
                Deck deck = MatchWork.instance.GetUseDeck(teamSide);
                if (deck == null)
                {
                    DebugUtils.Log("deck is null", DebugUtils.Hockey.SEND_ALWAYS);
                }
                int playerId = 0;
                Player captain = MatchDef.GetPlayer(teamSide, deck.captainInvId);
                if (captain == null)
                {
                    DebugUtils.Log("captain is null. captainInvId:" + deck.captainInvId, DebugUtils.Hockey.SEND_ALWAYS);
                }
                ConfigPlayer configCaptain = PlayerProxy.instance.GetPlayerByConfigId(captain.id);
                if (configCaptain == null)
                {
                    DebugUtils.Log("configCaptain is null. captain.id:" + captain.id, DebugUtils.Hockey.SEND_ALWAYS);
                }

                IList<Player> players = new List<Player>();
                foreach(KeyValuePair<int, int> pair in deck.playersInvIdToPositions)
                {
                    if (teamSide == MatchDef.TeamSide.Player)
                    {
                        Player player = PlayerProxy.instance.GetLocalPlayer(pair.Key);
                        if (player == null)
                        {
                            DebugUtils.Log("player is null. pair.Key:" + pair.Key, DebugUtils.Hockey.SEND_ALWAYS);
                        }
                        players.Add(player);
                    }
                    else
                    {
                        Player player = MatchProxy.instance.GetSelectOpponent().players.GetUsersPlayer(pair.Key);
                        if (player == null)
                        {
                            DebugUtils.Log("opponent is null. pair.Key:" + pair.Key, DebugUtils.Hockey.SEND_ALWAYS);
                        }
                        players.Add(player);
                    }
                }

                PlayerProxy.UniformMode mode = PlayerProxy.GetUniformMode(MatchProxy.instance.matchType);

                foreach (KeyValuePair<int, int> pair in deck.playersInvIdToPositions)
                {
                    int inventoryId = pair.Key;
                    int positionId = pair.Value;
                    bool isGoalie = false;
                    // Position id 0 marks the goalie; every other position is a field player.
                    if (positionId == 0)
                    {
                        isGoalie = true;
                    }

                    if (teamSide == MatchDef.TeamSide.Player)
                    {
                        Player player = PlayerProxy.instance.GetLocalPlayer(inventoryId);
                        playerId = player.id;
                    }
                    else
                    {
                        Player player = MatchProxy.instance.GetSelectOpponent().players.GetUsersPlayer(pair.Key);
                        playerId = player.id;
                    }

                    int uniformNumber = JuegoSceneManager.GetUniformNumber(teamSide, pair.Key);
                    string key = GetCacheKey(ownCam, playerId, side, isGoalie, mode, uniformNumber);
                    if (!modelDict[teamSide].ContainsKey(key))
                    {
                        // 初めての生成を行う
                        var modelData = PlayerProxy.instance.GetPlayerModelData(ownCam, playerId, configCaptain.teamId, side, isGoalie, mode);
                        // A negative uniform number leaves the model data's default number
                        // unchanged.
                        if (uniformNumber >= 0)
                        {
                            modelData.UniformNumber = uniformNumber;
                        }
                        GameObject playerObj = null;
                        try
                        {

                            playerObj = PlayerLoader.LoadPlayerData(modelData, false);
                        }
                        catch (Exception e)
                        {
                            DebugUtils.LogError("PlayerId:" + playerId + " " + e.ToString(), DebugUtils.Hockey.SEND_ALWAYS);
                        }
                        // A failed load is still stored under its key, so later passes move on to
                        // the next player instead of retrying this one.
                        if (playerObj == null)
                        {
                            DebugUtils.Log("playerObj is null.", DebugUtils.Hockey.SEND_ALWAYS);
                            ModelData failedData = new ModelData();
                            failedData.isReady = false;
                            failedData.model = null;
                            modelDict[teamSide][key] = failedData;
                            return failedData;
                        }

                        // 原点から落ちたところに生成
                        playerObj.transform.position = new Vector3(0, -3, 0);
                        if (teamSide == MatchDef.TeamSide.Player)
                        {
                            playerObj.transform.SetParent(playerModelCache.transform);
                        }
                        else
                        {
                            playerObj.transform.SetParent(opponentModelCache.transform);
                        }

                        // 生成途中で表示されているとローディング演出がキャンセルされた時に聞こえるので生成確認がとれるまではnon-activeにしておく
                        ModelData data = new ModelData();
                        data.isReady = false;
                        data.model = playerObj;
                        playerObj.SetActive(false);

                        modelDict[teamSide][key] = data;

                        // The object takes its cache key as its name.
                        playerObj.name = key;

                        return data;
                    }
                }
            }
            return null;
        }

        void Update()
        {
        }
    }
}
