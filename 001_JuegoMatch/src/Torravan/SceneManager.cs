/*
 * Switches the game between screens, where each screen is up to three prefab instances: a 3D scene
 * object carrying a component named "Scene" plus the enum name, a UI root under the UI camera, and
 * a background under the background camera. Create attaches the component, and Init loads a packed
 * SceneName-to-prefab-path table that every later load indexes. The public ChangeScene turns
 * background bundle downloading on or off. The private overload then caches or tears down the
 * outgoing scene's instances, unloads unused assets, and either reactivates a cached Home scene or
 * starts asynchronous loads whose completion IsFinishChangeScene reports; only afterwards are the
 * current name and the back-navigation history stack updated. Scene classes are reached by
 * reflection through public methods named DestroyObject, StartReInit and JumpScene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Reflection;
using System.Collections.Generic;
using MsgPack;
using WebView;

namespace Torravan
{
    /// <summary>
    /// Reached through SingletonMono&lt;SceneManager&gt;.instance, as ChangeSceneGlobal does
    /// itself; Create adds the component and runs Init, and the load methods depend on Init having
    /// run.
    /// </summary>
    public class SceneManager : SingletonMono<SceneManager>
    {
        /// <summary>
        /// Despite the prefix, these three hold the instances of the scene currently on screen. The
        /// loaders and the cache-hit branch assign them, and the getters return them. The private
        /// ChangeScene reads them as the outgoing scene before clearing or replacing them, so each
        /// can be null between a teardown and the load callback.
        /// </summary>
        GameObject prevSceneUiObj;
        GameObject prevSceneBgObj;
        GameObject prevGameObj;

        /// <summary>
        /// A non-generic Stack of boxed SceneName values. The public ChangeScene pushes the scene
        /// being left, unless the target is the entry on top; in that case it pops instead, so the
        /// stack works as a back history.
        /// </summary>
        protected Stack sceneHistory = new Stack();
        /// <summary>
        /// Set from nowSceneName at the end of each public ChangeScene, just before nowSceneName
        /// takes the target.
        /// </summary>
        protected SceneName prevSceneName;
        /// <summary>
        /// Starts as Invalid (0) until the first ChangeScene. The private ChangeScene still sees
        /// the outgoing value because the public overload updates it afterwards.
        /// </summary>
        protected SceneName nowSceneName;
        /// <summary>
        /// Only stored and returned by SetNextSceneName and GetNextSceneName; ChangeScene neither
        /// reads nor clears it.
        /// </summary>
        protected SceneName nextSceneName;
        /// <summary>
        /// Set when the target scene equals the history top, so a pop replaces the push.
        /// ChangeScene resets it to false in the same call, so it never carries over to the next
        /// change.
        /// </summary>
        protected bool noPushHistory = false;

        /// <summary>
        /// シーン ファイルパス情報.
        /// </summary>
        public enum SceneName : int {
            /// <summary>
            /// 無効.
            /// </summary>
            Invalid = 0,
            /// <summary>
            /// デバッグメニュー.
            /// </summary>
            DebugMenu,
            /// <summary>
            /// 実績.
            /// </summary>
            Achievement,
            /// <summary>
            /// バンドルUI.
            /// </summary>
            BundleUI,
            /// <summary>
            /// 課題選択.
            /// </summary>
            ChallengeKadaiSelect,
            /// <summary>
            /// 課題準備.
            /// </summary>
            ChallengeKadaiReady,
            /// <summary>
            /// トレーニング.
            /// </summary>
            ChallengeTraining,
            /// <summary>
            /// チャレンジ中断.
            /// </summary>
            ChallengeStart,
            /// <summary>
            /// トレーニングの選択.
            /// </summary>
            ChallengeTrainingSelect,
            /// <summary>
            /// トレーニングの終了.
            /// </summary>
            ChallengeTrainingFinish,
            /// <summary>
            /// トレーニングの結果.
            /// </summary>
            ChallengeTrainingResult,
            /// <summary>
            /// トレーニングの休憩.
            /// </summary>
            ChallengeRest,
            /// <summary>
            /// ダウンロード.
            /// </summary>
            Download,
            /// <summary>
            /// イベント一覧.
            /// </summary>
            EventList,
            /// <summary>
            /// イベントのステージ選択.
            /// </summary>
            EventStageSelect,
            /// <summary>
            /// 進化中の画面.
            /// </summary>
            EvolutionResult,
            /// <summary>
            /// 友達一覧.
            /// </summary>
            Friend,
            /// <summary>
            /// 編成プレビュー.
            /// </summary>
            FriendDeck,
            /// <summary>
            /// 友達検索.
            /// </summary>
            FriendSearch,
            /// <summary>
            /// ガチャの結果.
            /// </summary>
            GachaResult,
            /// <summary>
            /// ホーム.
            /// </summary>
            Home,
            /// <summary>
            /// 監督見習い.
            /// </summary>
            HeadCoachList,
            /// <summary>
            /// ホームのその他メニュー.
            /// </summary>
            HomeOtherMenu,
            /// <summary>
            /// シリアルコード入力.
            /// </summary>
            HomeSerialCode,
            /// <summary>
            /// オプション.
            /// </summary>
            HomeOption,
            /// <summary>
            /// お知らせ.
            /// </summary>
            Information,
            /// <summary>
            /// 所持アイテム一覧.
            /// </summary>
            Inventory,
            /// <summary>
            /// 試合.
            /// </summary>
            JuegoMatch,
            /// <summary>
            /// 監督見習い.
            /// </summary>
            KadaiHeadCoach,
            /// <summary>
            /// 監督見習いの比較.
            /// </summary>
            KadaiHeadCoachCompare,
            /// <summary>
            /// 選手一覧.
            /// </summary>
            KadaiPlayer,
            /// <summary>
            /// 選手詳細.
            /// </summary>
            KadaiPlayerDetail,
            /// <summary>
            /// 言語選択.
            /// </summary>
            LanguageSelect,
            /// <summary>
            /// ライセンス情報.
            /// </summary>
            Licenses,
            /// <summary>
            /// ロゴ.
            /// </summary>
            Logo,
            /// <summary>
            /// 試合結果.
            /// </summary>
            MatchResult,
            /// <summary>
            /// 試合結果の陣形.
            /// </summary>
            MatchResultFormation,
            /// <summary>
            /// 試合結果の能力値.
            /// </summary>
            MatchResultAbility,
            /// <summary>
            /// 試合設定.
            /// </summary>
            MatchSetting,
            /// <summary>
            /// 試合のリーグトップ.
            /// </summary>
            MatchLeagueTop,
            /// <summary>
            /// 試合のチャレンジマッチトップ.
            /// </summary>
            MatchChallengeTop,
            /// <summary>
            /// 更新情報.
            /// </summary>
            Notification,
            /// <summary>
            /// 選手の進化.
            /// </summary>
            PlayerEvolution,
            /// <summary>
            /// 選手一覧.
            /// </summary>
            PlayerList,
            /// <summary>
            /// 選手のトレーニング.
            /// </summary>
            PlayerTraining,
            /// <summary>
            /// 選手の転生.
            /// </summary>
            PlayerRebirth,
            /// <summary>
            /// プレゼントボックス.
            /// </summary>
            PresentBox,
            /// <summary>
            /// ショップのコイン.
            /// </summary>
            ShopCoin,
            /// <summary>
            /// ガチャ選択.
            /// </summary>
            ShopGacha,
            /// <summary>
            /// ガチャ詳細.
            /// </summary>
            ShopGachaDetail,
            /// <summary>
            /// 無料ガチャ.
            /// </summary>
            ShopGachaFree,
            /// <summary>
            /// 自動編成の設定プレビュー.
            /// </summary>
            TeamAutoPreview,
            /// <summary>
            /// チーム編成.
            /// </summary>
            TeamDeck,
            /// <summary>
            /// タイトル.
            /// </summary>
            Title,
            /// <summary>
            /// タイトルのオプション.
            /// </summary>
            TitleOption,
            /// <summary>
            /// 引継ぎ確認.
            /// </summary>
            TransferConfirm,
            /// <summary>
            /// 引継ぎメイン.
            /// </summary>
            TransferMain,
            /// <summary>
            /// チュートリアルの同意.
            /// </summary>
            TutorialAgreement,
            /// <summary>
            /// プレイヤー名の入力.
            /// </summary>
            TutorialInputName,
            /// <summary>
            /// トレーニング結果.
            /// </summary>
            TrainingResult,
            /// <summary>
            /// トレーニングする選手の選択.
            /// </summary>
            TrainingPlayerSelection,
            /// <summary>
            /// トレーニングに使うパートナーの選択.
            /// </summary>
            TrainingPlayerPartner,
            /// <summary>
            /// 試合前ダウンロード.
            /// </summary>
            DownloadBeforeMatch,
            /// <summary>
            /// ダイバージェンスリスト.
            /// </summary>
            DivergenceList,
            /// <summary>
            /// ダイバージェンスロードマップ.
            /// </summary>
            DivergenceRoadMap,
            /// <summary>
            /// ダイバージェンス結果.
            /// </summary>
            DivergenceResult,
            /// <summary>
            /// 大人の事情.
            /// </summary>
            AdventureLeagueSelect,
            /// <summary>
            /// 大人の事情.
            /// </summary>
            AdventureTeamSelect,
            /// <summary>
            /// リーグランキングのオープニング.
            /// </summary>
            LeagueRankOpening,
            /// <summary>
            /// リーグランキングマッチのトップ.
            /// </summary>
            LeagueRankMatchTop,
            /// <summary>
            /// リーグランキングマッチの戦う監督を選ぶ.
            /// </summary>
            LeagueRankMatchSelect,
            /// <summary>
            /// リーグランキングマッチのランキングを見る.
            /// </summary>
            LeagueRankMatchRanking,
            /// <summary>
            /// リーグランキングマッチの戦績を見る.
            /// </summary>
            LeagueRankMatchRecord,
            /// <summary>
            /// リーグランキングマッチの自動戦闘終了後リザルト。.
            /// </summary>
            LeagueRankMatchAutoResult,
            /// <summary>
            /// デバッグコンフィグ.
            /// </summary>
            DebugConfig,
            /// <summary>
            /// デバッグの試合.
            /// </summary>
            DebugMatch,
            /// <summary>
            /// デバッグのフォックスユーザー.
            /// </summary>
            DebugFoxUser,
            /// <summary>
            /// デバッグのフォックスビュワー.
            /// </summary>
            DebugFoxViewer,
            /// <summary>
            /// デバッグのスタジアムビュワー.
            /// </summary>
            DebugStadiumViewer,
            /// <summary>
            /// デバッグの選手ビュワー.
            /// </summary>
            DebugPlayerViewer,
            /// <summary>
            /// デバッグの演出ビュワー.
            /// </summary>
            DebugMatchEffectsViewer,
            /// <summary>
            /// デバッグのサウンドプレイヤー.
            /// </summary>
            DebugSoundPlayer,
            /// <summary>
            /// デバッグのAEPビュワー.
            /// </summary>
            DebugAepViewer,
            /// <summary>
            /// デバッグのAEPテスト表示用タイトル.
            /// </summary>
            DebugAepTitle,
            /// <summary>
            /// デバッグのWebビュワー.
            /// </summary>
            DebugWebView,
            /// <summary>
            /// デバッグのネットワーク.
            /// </summary>
            DebugNetwork,
            /// <summary>
            /// デバッグの画像ビュワー.
            /// </summary>
            DebugImgView,
            /// <summary>
            /// デバッグの選手アイコン拡張.
            /// </summary>
            DebugPlayerIconExtension,
            /// <summary>
            /// デバッグのテスト.
            /// </summary>
            DebugSyvovioTest,
            /// <summary>
            /// デバッグのプレイヤー対応一時的.
            /// </summary>
            DebugSyvovioMenu01,
            /// <summary>
            /// デバッグの芸術フェイス絵文字一時的.
            /// </summary>
            DebugSyvovioMenu02,
            /// <summary>
            /// デバッグ用.
            /// </summary>
            DebugMirera,
            /// <summary>
            /// デバッグのバンドルダウンロード.
            /// </summary>
            DebugBundleDownload,
            /// <summary>
            /// デバッグのメッセージパック.
            /// </summary>
            DebugMsgPack,
            /// <summary>
            /// デバッグのプロトバッファ.
            /// </summary>
            DebugProtoBuf,
            /// <summary>
            /// デバッグのプレイヤーアイテム.
            /// </summary>
            DebugPlayerItem,
            /// <summary>
            /// デバッグの試合スタジアム選択.
            /// </summary>
            DebugMatchStadiumSelect,
            /// <summary>
            /// デバッグの試合終了時リザルト.
            /// </summary>
            DebugTurnSummary,
            /// <summary>
            /// デバッグの新UIScrollView.
            /// </summary>
            DebugInfiniteScrollView,
            /// <summary>
            /// デバッグ用.
            /// </summary>
            DebugIxmelix,
            /// <summary>
            /// デバッグ用.
            /// </summary>
            DebugEvsanor,
            /// <summary>
            /// デバッグの焼肉.
            /// </summary>
            DebugYakiniku,
            /// <summary>
            /// デバッグ用.
            /// </summary>
            DebugSin,
            /// <summary>
            /// デバッグの選手親子生成 一時的.
            /// </summary>
            DebugSpawnPlayerItems,
            /// <summary>
            /// デバッグ用.
            /// </summary>
            DebugTornerel,
            /// <summary>
            /// デバッグのNimbleMTX.
            /// </summary>
            DebugNimbleMTX,
            /// <summary>
            /// デバッグのNimblePush.
            /// </summary>
            DebugNimblePush,
            /// <summary>
            /// デバッグのSharing.
            /// </summary>
            DebugSharing,
            /// <summary>
            /// デバッグのLoginSequence.
            /// </summary>
            DebugLoginSequence,
            /// <summary>
            /// デバッグのAssetBundle.
            /// </summary>
            DebugAssetBundle,
            /// <summary>
            /// デバッグのJsonParse.
            /// </summary>
            DebugJsonParse,
            /// <summary>
            /// デバッグ用.
            /// </summary>
            DebugPelvetor,
            /// <summary>
            /// デバッグのBallSimulation.
            /// </summary>
            DebugBallSimulation,
            /// <summary>
            /// デバッグ用.
            /// </summary>
            DebugJalveza,
            /// <summary>
            /// デバッグの試合ビュワー.
            /// </summary>
            DebugKitViewer,
            /// <summary>
            /// デバッグのロード時間計測.
            /// </summary>
            DebugLoadPerf,
            /// <summary>
            /// デバッグのフアンビュワー.
            /// </summary>
            DebugJuegoViewer,
            /// <summary>
            /// デバッグの選手アイコンビュワー.
            /// </summary>
            DebugPlayerIcon,
            /// <summary>
            /// デバッグの代打はげしい.
            /// </summary>
            DebugSubstitutionEffectsWindow,
            /// <summary>
            /// スタジアム性能計測.
            /// </summary>
            DebugStadiumPerf,
            /// <summary>
            /// ガチャビュワー.
            /// </summary>
            DebugGachaViewer,
            /// <summary>
            /// ガチャ.
            /// </summary>
            DebugGacha,
            /// <summary>
            /// PvPUI.
            /// </summary>
            DebugPvpUI,
            /// <summary>
            /// デバッグの選手リスト.
            /// </summary>
            DebugPlayerlist,
            /// <summary>
            /// Like every other member, these take sequential values after the one before.
            /// Inserting a member anywhere but the end shifts the integer value of every later
            /// member, and GetBackgroundParam keys its cache by those integers.
            /// </summary>
            DebugInoueTest, DebugAiba, DebugDavid, DebugOmar, DebugGoda, DebugRyo, DebugMitz,
            MatchTop, PvpLeagueTop, PvpLeagueRanking, PvpLeagueSeasonHistory, PvpLeagueOtherUserDeck, PvpLeagueTournament
        }

        private enum Step : int {
            Init,
            Update,
            End
        }

        /// <summary>
        /// Resourcesのシーンファイルパス情報.
        /// </summary>
        public class ScenePrefabPath
        {
            /// <summary>
            /// 3Dバンドルパス.
            /// </summary>
            public string scene3D;
            /// <summary>
            /// UIバンドルパス.
            /// </summary>
            public string sceneUI;
            /// <summary>
            /// 背景バンドルパス.
            /// </summary>
            public string sceneBG;
        }
        /// <summary>
        /// Filled by Init from the packed table; CreateSceneResourcePath can also rebuild it entry
        /// by entry. Every loader reads it with the indexer, so a scene missing from the table
        /// throws KeyNotFoundException, while a null path inside an entry just means that part is
        /// absent.
        /// </summary>
        Dictionary<SceneName, ScenePrefabPath> scenePrefabPath = new Dictionary<SceneName, ScenePrefabPath>();

        /// <summary>
        /// Target scenes for which ChangeScene switches AssetBundleLoader's background download
        /// off; entering any other scene switches it back on.
        /// </summary>
        static readonly HashSet<SceneName> bgDownloadRestrictedScenes = new HashSet<SceneName>(){
            SceneName.ShopGachaDetail,
            SceneName.JuegoMatch,
            SceneName.TeamDeck,
            SceneName.ChallengeTrainingSelect,
            SceneName.TutorialAgreement
        };

        /// <summary>
        /// Absolute roots for the file-system scan in CreateSceneResourcePath. ConvertResourcePath
        /// strips the first two, and ConvertBundlePath strips the parent of the bundle root. The
        /// strip is a plain string Replace, so these prefixes must match the start of the paths
        /// Directory.GetFiles returns.
        /// </summary>
        private string systemResBasePath = Application.dataPath + "/System/Resources/";
        private string resBasePath = Application.dataPath + "/Resources/";
        private string bundleBasePath = Application.dataPath + "/AssetBundles/Init/";
        /// <summary>
        /// ReadSceneResourcePathFile drops the ".bytes" extension, so the asset is loaded under the
        /// name "ScenePrefabPath".
        /// </summary>
        private readonly string sceneResourcePrefabFileName = "ScenePrefabPath.bytes";

        /// <summary>
        /// Map a file name such as "SceneHome.prefab" to its absolute path. Bundle folders and
        /// Resources folders go into separate maps, so the bundle copy can take priority when both
        /// exist.
        /// </summary>
        private Dictionary<string, string> dictScenePrefabUI = new Dictionary<string, string>();
        private Dictionary<string, string> dictScenePrefab3d = new Dictionary<string, string>();
        private Dictionary<string, string> dictBundleScenePrefabUI = new Dictionary<string, string>();
        private Dictionary<string, string> dictBundleScenePrefab3d = new Dictionary<string, string>();

        /// <summary>
        /// Completion flags polled through IsFinishChangeScene. They start true, so the manager
        /// reports finished before any load. The async loaders set them false, then back to true in
        /// their callbacks, or at once when there is nothing to load.
        /// </summary>
        private bool isFinishLoadSceneUI = true;
        private bool isFinishLoadSceneBG = true;
        private bool isFinishLoadSceneObject = true;

        /// <summary>
        /// Deactivated instances kept for scenes accepted by IsCacheTargetScene, keyed by scene.
        /// mountedAssetBundleNames records the bundles mounted while caching, so
        /// DestroyCachedResource can unmount them.
        /// </summary>
        private Dictionary<SceneName, GameObject> cachedSceneUI = new Dictionary<SceneName, GameObject>();
        private Dictionary<SceneName, GameObject> cachedSceneObj = new Dictionary<SceneName, GameObject>();
        private Dictionary<SceneName, GameObject> cachedSceneBG = new Dictionary<SceneName, GameObject>();
        private Dictionary<SceneName, List<string>> mountedAssetBundleNames = new Dictionary<SceneName, List<string>>();

        /// <summary>
        /// staticなシーン遷移関連の作成処理. シーン遷移のManagerを作ります
        /// </summary>
        /// <param name="go">このクラスを追加するGameObject.</param>
        /// <returns>シーン遷移クラスのインスタンス.</returns>
        public static SceneManager Create(GameObject go)
        {
            // Init must run straight after the component is added, because every load path indexes
            // scenePrefabPath, which Init fills.
            SceneManager ret = go.AddComponent<SceneManager>();
            ret.Init();

            return ret;
        }

        /// <summary>
        /// 「使っていないリソース」のメモリを解放する.
        /// </summary>
        /// <remarks>
        /// 内部的にGC(ガベージコレクション)がかかるようです.
        /// 詳細はドキュメント参照: http://docs.unity3d.com/ScriptReference/Resources.UnloadUnusedAssets.html
        /// </remarks>
        public static void UnloadUnusedAssets()
        {
            // Resources.UnloadUnusedAssets returns an AsyncOperation that is not awaited here, so
            // unloading may still be in progress when the caller continues. The private
            // ChangeScene calls this after releasing the outgoing scene.
            ProfilerUtility.BeginSample("UnloadUnusedAssets()");
            Resources.UnloadUnusedAssets();
            ProfilerUtility.EndSample();
        }

        /// <summary>
        /// 指定のディレクトリからシーンを取得
        /// </summary>
        /// <param name="path">ディレクトリ名</param>
        /// <param name="dict">取得したファイル名(ex. SceneHome.prefab)とパスの辞書</param>
        private void CreateDictScenePrefab(string path, Dictionary<string, string> dict)
        {
            // Subdirectories are searched too, but the key is only the file name. Two files with
            // the same name in different subfolders therefore collide, and the one enumerated
            // later wins. A missing directory leaves the dictionary unchanged instead of throwing.
            string search_pattern = "Scene*.prefab";
            if (!System.IO.Directory.Exists(path)) {
                return;
            }
            string[] files = System.IO.Directory.GetFiles(path, search_pattern,
                                                          System.IO.SearchOption.AllDirectories);
            foreach (string full_path in files) {
                string file_name = System.IO.Path.GetFileName(full_path);
                dict[file_name] = full_path;
            }
        }
        /// <summary>
        /// 3Dオブジェクトのシーンファイルの取得する.
        /// </summary>
        private void CreateDictScenePrefab3d()
        {
            // Both maps are cleared first so repeated calls keep no stale entries.
            // System/Resources is scanned before Resources into the same map, so a same-named
            // prefab under Resources overwrites the System one.
            string path = "Prefabs/SceneObject";
            dictBundleScenePrefab3d.Clear();
            dictScenePrefab3d.Clear();
            // AssetBundle
            string targ = bundleBasePath + path;
            CreateDictScenePrefab(targ, dictBundleScenePrefab3d);
            // System/Resources
            targ = systemResBasePath + path;
            CreateDictScenePrefab(targ, dictScenePrefab3d);
            // Resources
            targ = resBasePath + path;
            CreateDictScenePrefab(targ, dictScenePrefab3d);
        }
        /// <summary>
        /// UIオブジェクトのシーンファイルの取得する.
        /// </summary>
        private void CreateDictScenePrefabUI()
        {
            // Same scan as CreateDictScenePrefab3d, over the UI folder. Background prefabs named
            // "Scene<name>BG.prefab" are expected here too, since CreateSceneResourcePath looks
            // them up in the UI maps.
            string path = "Prefabs/SceneUI";
            dictBundleScenePrefabUI.Clear();
            dictScenePrefabUI.Clear();
            // AssetBundle
            string targ = bundleBasePath + path;
            CreateDictScenePrefab(targ, dictBundleScenePrefabUI);
            // System/Resuorces
            targ = systemResBasePath + path;
            CreateDictScenePrefab(targ, dictScenePrefabUI);
            // Resources
            targ = resBasePath + path;
            CreateDictScenePrefab(targ, dictScenePrefabUI);
        }

        /// <summary>
        /// シーンファイルパス情報の読み込む.
        /// </summary>
        private void ReadSceneResourcePathFile()
        {
            // Deserializes the MessagePack table straight into a new dictionary, replacing
            // whatever scenePrefabPath held. If the load gives null, reading resource.bytes throws
            // and Init fails.
            ObjectPacker packer = new ObjectPacker();
            string resname = sceneResourcePrefabFileName.Replace(".bytes",string.Empty);
            TextAsset resource = BundleResource.Load<TextAsset>(resname);
            scenePrefabPath = null;
            scenePrefabPath = packer.Unpack<Dictionary<SceneName, ScenePrefabPath>>(resource.bytes);
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        private void Init()
        {
            // バンドル＋リソース一覧のファイルを読み込む
            ReadSceneResourcePathFile();
        }

        /// <summary>
        /// オブジェクトを絶対パスから相対パスへ変換する（Resources内）
        /// </summary>
        /// <param name="orgPath">元の絶対パス</param>
        /// <returns>Resources内からの相対パス</returns>
        private string ConvertResourcePath(string orgPath)
        {
            // With dataPath "/p/Assets", "/p/Assets/Resources/Prefabs/SceneUI/SceneHome.prefab"
            // becomes "Prefabs/SceneUI/SceneHome", an extension-less path relative to the
            // Resources root. Backslashes from Windows-style subpaths become forward slashes.
            string ret = orgPath.Replace(systemResBasePath, string.Empty);
            ret = ret.Replace(resBasePath, string.Empty);
            ret = ret.Replace(".prefab", string.Empty);
            ret = ret.Replace("\\", "/");
            return ret;
        }

        /// <summary>
        /// オブジェクトを絶対パスから相対パスへ変換する（バンドル）
        /// </summary>
        /// <param name="orgPath">元の絶対パス</param>
        /// <returns>AssetBundles内からの相対パス</returns>
        private string ConvertBundlePath(string orgPath)
        {
            // Strips only up to "AssetBundles/", so "Init/" stays; unlike ConvertResourcePath, the
            // ".prefab" extension is kept. For example,
            // "/p/Assets/AssetBundles/Init/Prefabs/SceneObject/SceneHome.prefab" becomes
            // "Init/Prefabs/SceneObject/SceneHome.prefab".
            string ret = orgPath.Replace(Application.dataPath+"/AssetBundles/", string.Empty);
            ret = ret.Replace("\\", "/");
            return ret;
        }

        /// <summary>
        /// （バンドル以外の）リソースフォルダパスの作る.
        /// </summary>
        private void CreateSceneResourcePath()
        {
            // 指定のディレクトリからUIプレハブ＋3dプレハブ一覧を取得する
            CreateDictScenePrefab3d();
            // Rebuilds the scenePrefabPath entry for every enum value from the file system,
            // overwriting what Init loaded for each one.
            CreateDictScenePrefabUI();

            // 各SceneEnumで「SceneXXXX.prefab」「SceneXXXXBG.prefab」を検索し、ストアにはりつける。
            foreach (SceneName value in Enum.GetValues(typeof(SceneName))) {
                // プレハブパスの作成（バンドルを優先する）
                ScenePrefabPath path = new ScenePrefabPath();
                // For Home these are "SceneHome.prefab" and "SceneHomeBG.prefab". Every enum
                // value, Invalid included, gets an entry, with null fields wherever no file was
                // found.
                string scene3dName = "Scene" + value.ToString() + ".prefab";
                string sceneBGName = "Scene" + value.ToString() + "BG.prefab";

                // In each pair the bundle map is checked first, so a prefab present in both the
                // bundle folder and Resources resolves to the bundle path.
                if (dictBundleScenePrefab3d.ContainsKey(scene3dName)) {
                    // バンドルに3Dプレハブが存在する
                    path.scene3D = this.ConvertBundlePath(dictBundleScenePrefab3d[scene3dName]);
                } else if (dictScenePrefab3d.ContainsKey(scene3dName)) {
                    // ローカルに3Dプレハブが存在する
                    path.scene3D = this.ConvertResourcePath(dictScenePrefab3d[scene3dName]);
                }
                // The UI lookup reuses scene3dName: the UI prefab has the same file name as the 3D
                // prefab and differs only by folder.
                if (dictBundleScenePrefabUI.ContainsKey(scene3dName)) {
                    // バンドルにUIプレハブが存在する
                    path.sceneUI = this.ConvertBundlePath(dictBundleScenePrefabUI[scene3dName]);
                } else if (dictScenePrefabUI.ContainsKey(scene3dName)) {
                    // ローカルにUIプレハブが存在する
                    path.sceneUI = this.ConvertResourcePath(dictScenePrefabUI[scene3dName]);
                }
                // Background prefabs are looked up in the UI maps, not the 3D ones.
                if (dictBundleScenePrefabUI.ContainsKey(sceneBGName)) {
                    // バンドルに背景プレハブが存在する
                    path.sceneBG = this.ConvertBundlePath(dictBundleScenePrefabUI[sceneBGName]);
                } else if (dictScenePrefabUI.ContainsKey(sceneBGName)) {
                    // ローカルに背景プレハブが存在する
                    path.sceneBG = this.ConvertResourcePath(dictScenePrefabUI[sceneBGName]);
                }
                scenePrefabPath [value] = path;
            }
        }

        /// <summary>
        /// 指定のシーンのUIを読み込む.
        /// </summary>
        /// <param name="sceneName">読み込むシーン名 (ex. JuegoMatch)</param>
        private void LoadSceneUI(string sceneName)
        {
            // A synchronous variant of LoadAsyncSceneUI; it neither hands the UI to
            // TransitionManager nor touches the completion flags.
            GameObject prfUI = null;
            // GetSceneName maps an unknown name to Invalid, so an unknown scene reads the Invalid
            // entry instead of failing here.
            SceneName scene = GetSceneName(sceneName);
            ScenePrefabPath path = scenePrefabPath[scene];
            if (path.sceneUI != null) {
                prfUI = BundleResource.Load<GameObject>(path.sceneUI);
            }
            // Returning here also skips the background. A scene whose UI is missing therefore
            // loads no background either, and both current-instance fields keep their old values.
            if (prfUI == null) {
                UnityEngine.Debug.LogWarning("UI " + (object)sceneName + " is not found");
                return;
            }
            // NGUITools.AddChild instantiates the prefab under the UI camera's object.
            GameObject addedUIchild = NGUITools.AddChild(SingletonMono<UIManager>.instance.uiCamera.gameObject, prfUI);
            prfUI = null;
            prevSceneUiObj = addedUIchild;

            GameObject prfBG = null;
            SceneName scene2 = GetSceneName(sceneName);
            ScenePrefabPath path2 = scenePrefabPath[scene2];
            if (path2.sceneBG != null) {
                prfBG = BundleResource.Load<GameObject>(path2.sceneBG);
            }
            GameObject addedBGchild = null;
            // A missing background is allowed; prevSceneBgObj then becomes null.
            if (prfBG) {
                addedBGchild = NGUITools.AddChild(SingletonMono<UIManager>.instance.bgCamera.gameObject, prfBG);
            }
            prfBG = null;
            prevSceneBgObj = addedBGchild;
        }

        /// <summary>
        /// シーンのリソースを読む(UI).
        /// </summary>
        /// <param name="sceneName">シーンの名前.</param>
        private void LoadAsyncSceneUI(string sceneName)
        {
            ProfilerUtility.BeginSample("SceneManager::LoadAsyncSceneUI()");

            // Both flags drop to false before either load starts. A callback that fires
            // synchronously inside LoadAsync then sets its flag to true after this point, rather
            // than being overwritten by it.
            this.isFinishLoadSceneUI = false;
            this.isFinishLoadSceneBG = false;

            SceneName scene = GetSceneName(sceneName);
            ScenePrefabPath path = scenePrefabPath[scene];
            if (path.sceneUI != null) {
                // A null prefab only logs a warning, but the flag still turns true so
                // IsFinishChangeScene does not wait forever. A found prefab is parented under the
                // UI camera and passed to TransitionManager.SwitchScene before becoming the
                // current UI.
                BundleResource.LoadAsync<GameObject>(path.sceneUI, delegate(GameObject prf) {
                    if (prf == null) {
                        UnityEngine.Debug.LogWarning("UI " + (object)sceneName + " is not found");
                    } else {
                        GameObject newSceneUI = NGUITools.AddChild(SingletonMono<UIManager>.instance.uiCamera.gameObject, prf);
                        SingletonMono<TransitionManager>.instance.SwitchScene(newSceneUI);

                        prevSceneUiObj = newSceneUI;
                    }
                    this.isFinishLoadSceneUI = true;
                    return;
                });
            } else {
                // No UI path means there is nothing to wait for.
                this.isFinishLoadSceneUI = true;
            }
            // 背景化対応
            SceneName scene2 = GetSceneName(sceneName);
            ScenePrefabPath path2 = scenePrefabPath[scene2];
            if (path2.sceneBG != null) {
                // A failed background load stores null, so GetNowSceneBG returns null for that
                // scene rather than the previous background.
                BundleResource.LoadAsync<GameObject>(path2.sceneBG, delegate(GameObject prf) {
                    GameObject newSceneBG = null;
                    if (prf) {
                        newSceneBG = NGUITools.AddChild(SingletonMono<UIManager>.instance.bgCamera.gameObject, prf);
                    }
                    this.prevSceneBgObj = newSceneBG;
                    this.isFinishLoadSceneBG = true;
                    return;
                });
            } else {
                this.isFinishLoadSceneBG = true;
            }
            ProfilerUtility.EndSample();
        }

        /// <summary>
        /// True only when both the UI callback and the background callback have finished.
        /// </summary>
        private bool IsFinishLoadSceneUI()
        {
            if (this.isFinishLoadSceneUI && this.isFinishLoadSceneBG) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Polled by callers after ChangeScene; true only once the UI, the background and the 3D
        /// object have all finished. A cache hit leaves the flags unchanged, so it reports whatever
        /// state the last asynchronous load left.
        /// </summary>
        public bool IsFinishChangeScene()
        {
            if (this.IsFinishLoadSceneUI() && this.IsFinishLoadSceneObject()) {
                return true;
            } else {
                return false;
            }
        }

        private void LoadSceneObject(string sceneName)
        {
            // Removes root-level objects named "Astar" or named after the scene; GameObject.Find
            // with a leading "/" matches only root objects. Object.Destroy takes effect at the end
            // of the frame, not immediately.
            GameObject newSceneObject = GameObject.Find("/Astar");
            if (newSceneObject) {
                UnityEngine.Object.Destroy(newSceneObject);
            }

            newSceneObject = GameObject.Find("/" + sceneName);
            if (newSceneObject) {
                UnityEngine.Object.Destroy(newSceneObject);
            }

            GameObject prf = null;
            SceneName scene = GetSceneName(sceneName);
            ScenePrefabPath path = scenePrefabPath[scene];
            if (path.scene3D != null) {
                prf = BundleResource.Load<GameObject>(path.scene3D);
            }
            if (prf == null) {
                // Without a prefab, an empty object named after the scene is created, so the scene
                // component below still has a host.
                newSceneObject = new GameObject(sceneName);
            } else {
                newSceneObject = (GameObject)UnityEngine.Object.Instantiate(prf);
            }

            // When the new scene brings its own AudioListener, SoundManager's default listener is
            // switched off so only one listener is active; otherwise it is switched back on.
            // Nothing happens when SoundManager has no instance.
            AudioListener[] audioListeners = newSceneObject.GetComponentsInChildren<AudioListener>();
            if (audioListeners.Length > 0 && SingletonMono<SoundManager>.instance != null) {
                SingletonMono<SoundManager>.instance.SetDefaultAudioListenrEnable(false);
            } else if (SingletonMono<SoundManager>.instance != null) {
                SingletonMono<SoundManager>.instance.SetDefaultAudioListenrEnable(true);
            }

            prevGameObj = newSceneObject;

            // The component is looked up by type name. If the object lacks it, the type is
            // resolved with Type.GetType from the bare class name and added, so each scene class,
            // such as SceneHome, must be resolvable under its plain name.
            Component component = newSceneObject.GetComponent(sceneName);
            if (null == component) {
                Type t = Type.GetType(sceneName);
                DebugUtils.LogInfo("sceneName:<color=green>" + sceneName + "</color>", DebugUtils.Hockey.SEND_NEVER);
                newSceneObject.AddComponent(t);
            }
            prf = null;
        }

        private bool IsFinishLoadSceneObject()
        {
            return this.isFinishLoadSceneObject;
        }

        private void LoadAsyncSceneObject(string sceneName)
        {
            ProfilerUtility.BeginSample("SceneManager::LoadAsyncSceneObject()");

            GameObject newSceneObject = GameObject.Find("/Astar");
            if (newSceneObject) {
                UnityEngine.Object.Destroy(newSceneObject);
            }

            newSceneObject = GameObject.Find("/" + sceneName);
            if (newSceneObject) {
                UnityEngine.Object.Destroy(newSceneObject);
            }

            SceneName scene = GetSceneName(sceneName);
            ScenePrefabPath path = scenePrefabPath[scene];

            // The flag drops to false only after the old objects are queued for destruction and
            // before LoadAsync is called, so a synchronous callback still leaves it true.
            this.isFinishLoadSceneObject = false;
            if (path.scene3D != null) {
                BundleResource.LoadAsync<GameObject>(path.scene3D, delegate(GameObject prf) {
                    CreateSceneObject(sceneName, prf);

                    this.isFinishLoadSceneObject = true;
                    return;
                });
            } else {
                // With no 3D path, the object is built at once from an empty GameObject, and the
                // flag goes straight back to true.
                CreateSceneObject(sceneName, null);
                this.isFinishLoadSceneObject = true;
            }
            ProfilerUtility.EndSample();
        }

        /// <summary>
        /// Shared by both branches of LoadAsyncSceneObject. It performs LoadSceneObject's creation,
        /// audio-listener and component steps for an already loaded prefab, or for null.
        /// </summary>
        private void CreateSceneObject(string sceneName, GameObject prf)
        {
            ProfilerUtility.BeginSample("SceneManager::CreateSceneObject()");
            GameObject sceneObject = null;
            if (prf == null) {
                sceneObject = new GameObject(sceneName);
            } else {
                sceneObject = (GameObject)UnityEngine.Object.Instantiate(prf);
            }

            AudioListener[] audioListeners = sceneObject.GetComponentsInChildren<AudioListener>();
            if (audioListeners.Length > 0 && SingletonMono<SoundManager>.instance != null) {
                SingletonMono<SoundManager>.instance.SetDefaultAudioListenrEnable(false);
            } else if (SingletonMono<SoundManager>.instance != null) {
                SingletonMono<SoundManager>.instance.SetDefaultAudioListenrEnable(true);
            }

            prevGameObj = sceneObject;

            Component component = sceneObject.GetComponent(sceneName);
            if (null == component) {
                Type t = Type.GetType(sceneName);
                DebugUtils.LogInfo("sceneName:<color=green>" + sceneName + "</color>", DebugUtils.Hockey.SEND_NEVER);
                sceneObject.AddComponent(t);
            }
            ProfilerUtility.EndSample();
        }

        /// <summary>
        /// シーンファイルパスの情報からシーン名を渡すとシーン名を返す.
        /// </summary>
        /// <param name="sceneName">取得したいシーンの型.</param>
        /// <returns>シーン名（かえってこなかったら0が入る）.</returns>
        public static SceneName GetSceneName(string sceneName)
        {
            ProfilerUtility.BeginSample("SceneManager::GetSceneName()");
            // Every occurrence of "Scene" is removed, not only the prefix. "SceneJuegoMatch" gives
            // "JuegoMatch", and a bare "Home" passes through unchanged. The name check is
            // case-sensitive, and anything that is not an enum name becomes Invalid with a
            // warning.
            string trimName = sceneName.Replace("Scene", string.Empty);
            SceneName ret = SceneName.Invalid;
            if (Enum.IsDefined(typeof(SceneName), trimName)) {
                ret = (SceneName)Enum.Parse(typeof(SceneName), trimName);
            } else {
                DebugUtils.LogWarning("Scene: " + sceneName + " not defined in SceneName", DebugUtils.Hockey.SEND_NEVER);
            }
            ProfilerUtility.EndSample();

            return ret;
        }

        /// <summary>
        /// キャッシュ済みリソースを削除する.
        /// </summary>
        private void DestroyCachedResource()
        {
            // Destroys every cached UI, 3D and background instance and unmounts the bundles
            // mounted while caching. All four dictionaries are left empty, so the next Home visit
            // loads fresh.
            foreach (var pair in this.cachedSceneUI) {
                var obj = pair.Value;
                GameObjectHelper.Destroy(obj);
            }
            this.cachedSceneUI.Clear();

            foreach (var pair in this.cachedSceneObj) {
                var obj = pair.Value;
                GameObjectHelper.Destroy(obj);
            }
            this.cachedSceneObj.Clear();

            foreach (var pair in this.cachedSceneBG) {
                var obj = pair.Value;
                GameObjectHelper.Destroy(obj);
            }
            this.cachedSceneBG.Clear();

            foreach (var pair in this.mountedAssetBundleNames) {
                var bundleNames = pair.Value;
                BundleResource.UnmountAssetBundles(bundleNames);
            }
            this.mountedAssetBundleNames.Clear();
        }

        /// <summary>
        /// シーンの変更.
        /// ResourceLoad->SceneObjecctLoad-> ResourceDestory-> SceneObjectDestory 
        /// </summary>
        /// <param name="sceneName">ClassName</param>
        public void ChangeScene(SceneName sceneName, bool releaseAssetBundle = true)
        {

            ProfilerUtility.BeginSample("SceneManager::ChangeScene()");
            // Changing to the current scene only logs; the change still goes ahead in full.
            if (nowSceneName == sceneName) {
                DebugUtils.Log("Same Scene Change", DebugUtils.Hockey.SEND_NEVER);
            }

            if (SingletonMono<AssetBundleLoader>.instance != null) {
                // Checks the target, not the current scene. Entering a restricted scene stops
                // background downloading, and entering any other scene restarts it.
                var enableBG = !bgDownloadRestrictedScenes.Contains(sceneName);
                SingletonMono<AssetBundleLoader>.instance.EnableBackGroundDownload(enableBG);
            }

            // The private overload runs while nowSceneName still names the outgoing scene and
            // relies on that to decide what to cache or destroy, so the name update must stay
            // after this call.
            this.ChangeScene("Scene" + sceneName.ToString(), releaseAssetBundle);

            // ゲーム中はキャッシュの促す影響を受けないようにする
            if (sceneName == SceneName.JuegoMatch) {
                // Runs after the private overload, which has already moved Home's instances into
                // the caches if Home is being left. Going from Home to JuegoMatch therefore caches
                // Home and then destroys it straight away.
                DestroyCachedResource();
            }

            // 過去に行ったことのあるシーンに遷移する場合は履歴を一時削除する
            SceneName peek = PeekLastScene();
            // Returning to the scene on top of the history pops it instead of pushing the scene
            // being left. Trace: Title, Home, PlayerList leaves [Home, Title, Invalid]; going back
            // to Home pops Home, leaving [Title, Invalid], with prevSceneName set to PlayerList.
            if (sceneName == peek) {
                noPushHistory = true;
                PopScene();
            }

            prevSceneName = nowSceneName;
            nowSceneName = sceneName;

            if (!noPushHistory) {
                sceneHistory.Push(prevSceneName);
            } else {
                noPushHistory = false;
            }

            ProfilerUtility.EndSample();
        }

        /// <summary>
        /// キャッシュ対象のシーンかどうかを判定する.
        /// </summary>
        /// <param name="sceneName">判定するシーン名.</param>
        /// <returns>キャッシュ対象のシーンの場合は true.</returns>
        private bool IsCacheTargetScene(SceneName sceneName)
        {
            // Only Home is kept between visits.
            return (sceneName == SceneName.Home);
        }

        /// <summary>
        /// キャッシュされている情報を保持するシーンかどうかを判定する.
        /// </summary>
        /// <param name="sceneName">判定するシーン名</param>
        /// <returns>キャッシュされている情報を保持する場合は true</returns>
        private bool IsCachedScene(SceneName sceneName)
        {
            // A scene counts as cached if its UI or its 3D object is stored; a cached background
            // alone does not count.
            if (this.cachedSceneUI.ContainsKey(sceneName) ||
                this.cachedSceneObj.ContainsKey(sceneName)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// シーンの変更.
        /// ResourceLoad->SceneObjecctLoad-> ResourceDestory-> SceneObjectDestory
        /// </summary>
        /// <param name="sceneName">ClassName</param>
        /// <param name="releaseAssetBundle">バンドルを破棄するかどうか 基本的に true</param>
        private void ChangeScene(string sceneName, bool releaseAssetBundle)
        {
            // Receives the "Scene"-prefixed name from the public overload; throughout this method
            // nowSceneName still names the outgoing scene.
            ProfilerUtility.BeginSample("SceneManager::ChangeScene()");

            // Webシーンを閉じる処理.
            if (WebViewWindow.instance != null) {
                // Any open web view closes on every scene change.
                WebViewWindow.instance.Close();
            }

            // MainProxy's callbacks are cleared before the outgoing scene is released.
            SingletonMono<MainProxy>.instance.ClearCallback();

            // キャッシュ対象の処理
            if (this.IsCacheTargetScene(nowSceneName) && !this.IsCachedScene(nowSceneName)) {
                // When Home is left for the first time, the auto-loaded bundles are recorded and
                // mounted asynchronously with an empty completion callback. The three instances
                // are then deactivated and kept. Only prevSceneBgObj is cleared here; the UI and
                // 3D fields keep pointing at the cached objects until the incoming scene replaces
                // them.
                if (!this.cachedSceneObj.ContainsKey(nowSceneName)) {
                    var bundleNames = BundleResource.GetAutoLoadedAssetBundleNames(false);
                    BundleResource.MountAssetBundlesAsync(bundleNames, delegate() {
                    });
                    this.mountedAssetBundleNames[nowSceneName] = bundleNames;
                }

                if (prevGameObj != null) {
                    this.cachedSceneObj[nowSceneName] = prevGameObj;
                    this.cachedSceneObj[nowSceneName].SetActive(false);
                }
                if (prevSceneUiObj != null) {
                    this.cachedSceneUI[nowSceneName] = prevSceneUiObj;
                    this.cachedSceneUI[nowSceneName].SetActive(false);
                }
                if (prevSceneBgObj != null) {
                    this.cachedSceneBG[nowSceneName] = prevSceneBgObj;
                    this.cachedSceneBG[nowSceneName].SetActive(false);
                    prevSceneBgObj = null;
                }
            } else {
                // Reached when leaving any other scene, or when leaving Home once it is already
                // cached. With releaseAssetBundle false, the auto-loaded bundles stay loaded.
                if (releaseAssetBundle) {
                    BundleResource.UnloadAutoLoadedAssetBundles();
                }

                // The UI and background of non-cached scenes are destroyed here. The 3D object is
                // not destroyed directly. Instead, the scene class must expose a public
                // parameterless DestroyObject, which is found by reflection on the type "Scene"
                // plus the enum name and invoked on that component to do its own teardown.
                if (!this.IsCacheTargetScene(nowSceneName)) {
                    //終了処理が必要なら呼ぶ処理
                    GameObjectHelper.Destroy(prevSceneUiObj);
                    GameObjectHelper.Destroy(prevSceneBgObj);
                    if (prevGameObj != null) {
                        ProfilerUtility.BeginSample("Reflection");
                        Type SceneType = Type.GetType("Scene" + nowSceneName);
                        MethodInfo method = SceneType.GetMethod("DestroyObject");
                        method.Invoke(prevGameObj.GetComponent(SceneType), null);
                        ProfilerUtility.EndSample();
                    }
                }

                // An already cached Home is only deactivated. These are the same instances held in
                // the caches, so they stay available for the next visit.
                if (this.IsCacheTargetScene(nowSceneName)) {
                    if (prevSceneUiObj) {
                        prevSceneUiObj.SetActive(false);
                    }
                    if (prevSceneBgObj) {
                        prevSceneBgObj.SetActive(false);
                    }
                    if (prevGameObj) {
                        prevGameObj.SetActive(false);
                    }
                }

                // The fields are cleared so the incoming scene's loads or cache hit fill them
                // afresh.
                prevSceneUiObj = null;
                prevSceneBgObj = null;
                prevGameObj = null;
            }

            // リソースも心配なので一旦ここで解放しとこう
            UnloadUnusedAssets();

            // The incoming name is mapped back to SceneName, for example "SceneHome" to Home, to
            // check the caches.
            SceneName scene = GetSceneName(sceneName);
            bool cacheHit = IsCachedScene(scene);

            if (cacheHit) {
                DebugUtils.LogInfo("<color=green> SceneCache Hit " + sceneName + "</color>", DebugUtils.Hockey.SEND_NEVER);
            } else {
                DebugUtils.LogInfo("<color=red> SceneCache Not Hit " + sceneName + "</color>", DebugUtils.Hockey.SEND_NEVER);
            }

            if (cacheHit) {
                ProfilerUtility.BeginSample("CacheHit");
                // On a cache hit, the 3D object is reactivated and its scene component's public
                // parameterless StartReInit is invoked by reflection instead of a fresh load. The
                // UI is moved back to the origin, handed to TransitionManager.SwitchScene and
                // shown, and the background is reactivated.
                prevGameObj = this.cachedSceneObj[scene];
                prevGameObj.SetActive(true);

                Type SceneType = Type.GetType(sceneName);
                MethodInfo method = SceneType.GetMethod("StartReInit");
                method.Invoke(prevGameObj.GetComponent(SceneType), null);

                if (this.cachedSceneUI.ContainsKey(scene)) {
                    prevSceneUiObj = this.cachedSceneUI[scene];
                    prevSceneUiObj.gameObject.transform.localPosition = Vector3.zero;
                    SingletonMono<TransitionManager>.instance.SwitchScene(prevSceneUiObj);
                    prevSceneUiObj.SetActive(true);
                }

                if (this.cachedSceneBG.ContainsKey(scene)) {
                    prevSceneBgObj = this.cachedSceneBG[scene];
                    prevSceneBgObj.SetActive(true);
                }

                ProfilerUtility.EndSample();
            } else {
                // On a cache miss, the UI and background loads start before the 3D object load.
                // All of them finish through callbacks, so the caller must poll
                // IsFinishChangeScene.
                LoadAsyncSceneUI(sceneName);
                LoadAsyncSceneObject(sceneName);
            }

            ProfilerUtility.EndSample();
        }

        /// <summary> デバッグ用 直近のシーンを削除する処理
        /// 
        /// </summary>
        public void DestroyPrevScene()
        {
            // Destroys the current UI and 3D object and clears their fields. The background and
            // any cached instances are left alone.
            if (prevSceneUiObj) {
                Destroy(prevSceneUiObj);
                prevSceneUiObj = null;
            }
            if (prevGameObj) {
                Destroy(prevGameObj);
                prevGameObj = null;
            }
        }

        /// <summary>
        /// 今のシーンのUI部分のオブジェクトを渡す.
        /// </summary>
        /// <returns>オブジェクト（なかったらnull）.</returns>
        public GameObject GetNowSceneUI()
        {
            // Returns whatever the last load or cache hit stored; this can be null before any
            // load, or after a teardown until the UI callback runs.
            return prevSceneUiObj;
        }

        /// <summary>
        /// 今のシーンの背景部分のオブジェクトを渡す.
        /// </summary>
        /// <returns>オブジェクト（なかったらnull）.</returns>
        public GameObject GetNowSceneBG()
        {
            return prevSceneBgObj;
        }

        /// <summary>
        /// 今のシーンのゲームオブジェクト（非アクティブ状態）.
        /// </summary>
        /// <returns>オブジェクト（なかったらnull）.</returns>
        public GameObject GetNowSceneGameObject()
        {
            // Returns whatever the last load or cache hit stored; nothing in this class
            // deactivates the object once a scene is shown.
            return prevGameObj;
        }

        /// <summary>
        /// 直近の遷移先を渡します.
        /// </summary>
        /// <returns>シーン名.</returns>
        public SceneName GetPrevSceneName()
        {
            // Set by the public ChangeScene to the scene that was current before the last change;
            // after the very first change it is still Invalid.
            return prevSceneName;
        }

        /// <summary>
        /// 今のシーン名を渡す.
        /// </summary>
        /// <returns>シーン名.</returns>
        public SceneName GetNowSceneName()
        {
            return nowSceneName;
        }

        /// <summary>
        /// 次回遷移先のシーン名を渡す.
        /// </summary>
        /// <returns>次回遷移先のシーン名.</returns>
        public SceneName GetNextSceneName()
        {
            return nextSceneName;
        }

        /// <summary>
        /// 次回遷移先のシーン名を設定する.
        /// </summary>
        /// <param name="nextSceneName">次回遷移先のシーン名.</param>
        public void SetNextSceneName(SceneName nextSceneName)
        {
            this.nextSceneName = nextSceneName;
        }

        /// <summary>
        /// シーンスタックからpopする.
        /// </summary>
        /// <returns>popした SceneName.</returns>
        public SceneName PopScene()
        {
            try {
                // An empty stack makes Pop throw InvalidOperationException, which becomes Invalid.
                // The first ChangeScene pushes Invalid as the scene it left, so a returned Invalid
                // can mean either that entry or an empty stack.
                SceneName val = (SceneName)sceneHistory.Pop();
                return val;
            } catch (InvalidOperationException) {
                return SceneName.Invalid;
            }
        }

        /// <summary>
        /// シーンスタックの先頭を調べる.
        /// </summary>
        /// <returns>先頭から get した SceneName.</returns>
        public SceneName PeekLastScene()
        {
            try {
                // Same empty-stack handling as PopScene, without removing the entry. The public
                // ChangeScene compares its target against this value.
                SceneName val = (SceneName)sceneHistory.Peek();
                return val;
            } catch (InvalidOperationException) {
                return SceneName.Invalid;
            }
        }

        /// <summary>
        /// ロールバックする.
        /// </summary>
        /// <param name="sceneName">ロールバックしたい SceneName.</param>
        public void RollbackScene(SceneName sceneName)
        {
            // SearchStackScene counts from the top, so popping that many entries leaves the target
            // on top for the next back step. With [Home, Title, Invalid], RollbackScene(Title)
            // gets 1 and pops Home. A target already on top and an absent target both give 0, and
            // nothing is removed.
            int stackindex = SearchStackScene(sceneName);
            if (stackindex > 0) {
                for (int i = 0; i < stackindex; i++) {
                    try {
                        sceneHistory.Pop();
                    } catch (InvalidOperationException) {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// シーンスタックを調べる.
        /// </summary>
        /// <param name="sceneName">調べたい SceneName.</param>
        /// <returns>見つかったら index. 見つからなかったら 0.</returns>
        private int SearchStackScene(SceneName sceneName)
        {
            // Works on a snapshot in pop order, top first, so the index equals the number of
            // entries above the first match. A match at the top and no match both return 0, which
            // callers cannot tell apart.
            SceneName[] scenes = GetSceneHistory();
            if (scenes == null || scenes.Length <= 0) {
                return 0;
            } else {
                for (int i = 0; i < scenes.Length; i++) {
                    if (scenes[i] == sceneName) {
                        return i;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// シーン履歴をクリアする.
        /// </summary>
        public void ClearLastScene()
        {
            sceneHistory.Clear();
        }

        /// <summary>
        /// 現在のシーン履歴を返す.
        /// 引数なしの場合は全シーン履歴を返す.
        /// </summary>
        /// <returns>シーンの履歴.</returns>
        public SceneName[] GetSceneHistory()
        {
            // Stack.ToArray returns elements in pop order, so index 0 is the most recent scene
            // left. The array is a separate copy of value-type entries, so changing it does not
            // alter the history.
            object[] sceneHistoryArray = sceneHistory.ToArray();
            SceneName[] arr = new SceneName[sceneHistoryArray.Length];
            for (int i = 0; i < sceneHistoryArray.Length; i++) {
                arr[i] = (SceneName)sceneHistoryArray[i];
            }
            return arr;
        }


        /// <summary>
        /// マスターデータから .
        /// </summary>
        /// <returns>シーン情報があればSceneのBackgroundParamを返す. なかったらnull.</returns>
        private Dictionary<int, FOX3api.ConfigBackgroundParams> configBackgroundParamsCache;

        /// <summary>
        /// Returns null when the master data, its ConfigGame or the parameter list is missing, or
        /// when no record names the scene. The lookup dictionary is built on the first call that
        /// finds the list and is not rebuilt if the master data is replaced later.
        /// </summary>
        public FOX3api.ConfigBackgroundParams GetBackgroundParam(SceneName sceneName)
        {
            if (ServerMasterData.GetDatabase() == null ||
                ServerMasterData.GetDatabase().ConfigGame == null ||
                ServerMasterData.GetDatabase().ConfigGame.configBackgroundParams == null) {
                return null;
            }
            if (this.configBackgroundParamsCache == null) {
                this.configBackgroundParamsCache =
                    this.CreateConfigBackgroundParamsCache(ServerMasterData.GetDatabase().ConfigGame.configBackgroundParams);
            }
            // Keys are the enum's integer values; for example, Home is 20 because it is the
            // twenty-first member, counting Invalid as 0.
            int index = (int)sceneName;
            if (this.configBackgroundParamsCache.ContainsKey(index) == false) {
                return null;
            }
            return this.configBackgroundParamsCache[index];
        }

        private Dictionary<int, FOX3api.ConfigBackgroundParams> CreateConfigBackgroundParamsCache(List<FOX3api.ConfigBackgroundParams> backgroundParams)
        {
            Dictionary<int, FOX3api.ConfigBackgroundParams> dict = new Dictionary<int, FOX3api.ConfigBackgroundParams>();
            string[] enumValues = Enum.GetNames(typeof(SceneName));
            for (int i = 0, count = backgroundParams.Count; i < count; ++i) {
                FOX3api.ConfigBackgroundParams param = backgroundParams[i];
                // A record is kept only when its screenName exactly matches an enum name, such as
                // "Home" without the "Scene" prefix. The case-sensitive Array.IndexOf check
                // decides this, so the ignore-case Parse only ever sees exact names. Null records
                // and empty names are skipped.
                if (param != null && !string.IsNullOrEmpty(param.screenName) && 0 <= Array.IndexOf(enumValues, param.screenName)) {
                    SceneName sceneName = (SceneName)Enum.Parse(typeof(SceneName), param.screenName, true);
                    // Dictionary.Add throws ArgumentException if two records name the same scene,
                    // which makes the first GetBackgroundParam call fail.
                    dict.Add((int)sceneName, param);
                }
            }
            return dict;
        }

        /// <summary>
        /// ChangeSceneのラッパー関数.
        /// </summary>
        public void ChangeSceneGlobal(SceneName nextSceneName, bool force = false)
        {
            // Reads the current scene through the singleton instance rather than this. Without
            // force, asking for the current scene does nothing.
            SceneName nowSceneName = SingletonMono<SceneManager>.instance.GetNowSceneName();
            if (force == false) {
                if (nowSceneName == nextSceneName) {
                    return;
                }
            }

            // The scene is not changed here. Instead, the current scene component's public
            // JumpScene is invoked by reflection with the target as its single argument, leaving
            // the transition to that scene class. GetNowSceneGameObject must return a non-null
            // object for the component lookup.
            GameObject nowScene = SingletonMono<SceneManager>.instance.GetNowSceneGameObject();
            string nowSceneCompName = "Scene" + nowSceneName.ToString();
            Component component = nowScene.GetComponent(nowSceneCompName);

            Type t = System.Type.GetType(nowSceneCompName);
            MethodInfo method = t.GetMethod("JumpScene");
            object[] args = { nextSceneName };
            method.Invoke(component, args);
        }

        private void Update()
        {
        }
    }
}
