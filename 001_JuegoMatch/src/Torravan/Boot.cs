using System;
using System.Collections;
using UnityEngine;

namespace Torravan
{
    public class Boot : SingletonMono<Boot>
    {
        [HideInInspector]
        public GameObject uiRoot;
        bool isInit = false;

        public static GameObject[] FindRootObject(UnityEngine.Transform transform)
        {
            GameObject[] array = FindObjectsOfType<GameObject>();
            return Array.FindAll(array, (GameObject item) => item.transform.parent == null);
        }

        public bool IsInit()
        {
            return this.isInit;
        }

        void InitBeforeInitialScene()
        {
            ProfilerUtility.BeginSample("Boot.InitBeforeInitialScene");
            ApplicationEnvironment.Init();

            GraphicsUtility.TrySetQualityLevel("Fox3MatchDefault");

#if !UNITY_EDITOR
            FileUtils.Init();
#endif
            LightingUtility.Init(BundleResource.Load<Texture2D>, BundleResource.Load<Material>);

            CommonUtils.LockFrameRate(true);
            Time.timeScale = 1;

            //do clean store
            GameObject[] rootObjects = Boot.FindRootObject(base.gameObject.transform);
            string[] keptRootNames = new string[]
			{
				"Boot",
                "Astar",
                "Stay",
                "HockeyAppUnityAndroid",
			};

            foreach (var item in rootObjects)
            {
                bool isKept = false;
                for (int i = 0; i < keptRootNames.Length; i++)
                {
                    string keptName = keptRootNames[i];
                    if (item.name == keptName)
                    {
                        isKept = true;
                        break;
                    }
                }
                if (isKept)
                {
                    continue;
                }
                UnityEngine.Object.DestroyImmediate(item);
            }

            var prefab = BundleResource.Load<GameObject>("System/UI Root.prefab");
            uiRoot = GameObjectHelper.Instantiate(prefab);

            Config config = new Config();
            config.Init();
            GameConfig gameConfig = new GameConfig();
            gameConfig.Init();

            GameWork.Create(new GameObject("GameWork") { transform = { parent = base.transform } });
            SingletonMono<UserData>.instance.Load();

            SoundManager.Create(base.gameObject);

            UIManager.Create(base.gameObject);
            SingletonMono<UIManager>.instance.bgCamera.GetComponent<UIPanel>().enabled = false;

            var load_res = BundleResource.Load<GameObject>("Prefabs/Resident.prefab");
            var resident = GameObjectHelper.Instantiate(load_res);
            resident.transform.SetParent(base.transform);

            SingletonMono<Resident>.instance.InitBeforeInitialScene();

            TransitionManager.Create(base.gameObject);
            SingletonMono<TransitionManager>.instance.StartTransition();

            SceneManager.Create(base.gameObject);

            ProfilerUtility.EndSample();
        }

        private IEnumerator InitAfterInitialScene()
        {
            yield return null;

            yield return base.StartCoroutine(SingletonMono<Resident>.instance.InitAfterInitialScene());

            yield return null;

            var go = new GameObject("HockeyAppUnityAndroid") { transform = { parent = base.transform } };
            var hockeyApp = go.AddComponent<HockeyAppAndroid>();
            hockeyApp.userID = SingletonMono<UserData>.instance.clientId;
            hockeyApp.gameServerURL = SingletonMono<UserData>.instance.serverUrl;
            hockeyApp.StartSendingLogs();

            yield return null;

            //パフォーマンス計測用にGraphのThresholdを変更
            NimbleBridge_Log.GetComponent().SetThreshold(600);

            yield return null;

            AssetBundleLoader.Create(base.gameObject);
            // 旧バージョンのデータがあるか
            if (AssetBundleLoader.HasOldVersionData())
            {
                // キャッシュを消す
                FileUtils.ClearCache();
                // VersionData.jsonを読み直す
                VersionData.GetInstance().Reload();
                // ダウンロードをキャンセル
                SingletonMono<AssetBundleLoader>.instance.CancelDownload();
            }
            yield return null;

            // キャッシュ済みバージョンを読み込む
            AssetBundleLoader.instance.ImportAllVersionsFromCacheAsync();
            isInit = true;
            yield return null;
        }

        private IEnumerator Start()
        {
            // 初期化前に掃除するもの
            this.InitBeforeInitialScene();

            // 始めのシーンに遷移
            var sceneName = SceneManager.SceneName.Licenses;
            if (SingletonMono<UserData>.instance.serverUrlVersion != "1.7.1")
            {
                sceneName = SceneManager.SceneName.LanguageSelect;
            }
            SingletonMono<TransitionManager>.instance.ChangeTransitionByScene(sceneName);
            SingletonMono<SceneManager>.instance.ChangeScene(sceneName, true);

            if (sceneName == SceneManager.SceneName.LanguageSelect)
            {
                //なんか待つようにしないと動画が消えて落ちる
                while (SingletonMono<SceneManager>.instance.GetNowSceneName() == SceneManager.SceneName.LanguageSelect)
                {
                    yield return null;
                }
            }

            yield return null;
            yield return null;

            // 初期化をはじめる
            yield return this.StartCoroutine(this.InitAfterInitialScene());
        }

        public HockeyAppAndroid HockeyApp
        {
            get
            {
                return this.transform.GetComponentInChildren<HockeyAppAndroid>();
            }
        }
    }
}
