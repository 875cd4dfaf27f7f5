/*
 * Holds a set of named scene transitions and decides which one the scene flow drives. Init adds
 * the shared transition panel under "/UI Root/Camera", creates a holder object for non-UI
 * transitions, registers swipe and fade, and selects swipe. InitForAssetBundles adds the 3D
 * animation transition later. Scene code works on the current transition through
 * PlayLoadingAnimation, StartTransition, SwitchScene, FinishInitScene and GetTransitionStatus. A
 * switch requested while the current transition is still running waits in nextTransitionName until
 * Update sees that transition report TransitionFinish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Torravan
{
    public class TransitionManager : SingletonMono<TransitionManager>
    {
        public enum PrefabType
        {
            UI,
            Object
        }

        public const string fadeTransitionName		= "SystemFade";
        public const string swipeTransitionName		= "TransitionSwipe";
        public const string menuTransitionName		= "TransitionMenu";
        public const string animation3DTransitionName = "Animation3DTransition";

        /// <summary>
        /// SetBackToPrevScene sets this, and the next StartTransition passes it on and clears it,
        /// so it affects a single transition.
        /// </summary>
        private bool _isBackToPrevScene;

        private const string DefaultTransition = swipeTransitionName; //!< トランジションのデフォルトはスワイプ

        public void SetBackToPrevScene()
        {
            _isBackToPrevScene = true;
        }

        //==============================================================//
        /*
         * メンバ
         */

        public string transitionName { get; private set; }		// 現在のトランジション名
        public GameObject transitionPanel { get; private set; }	// トランジション画面
        public GameObject transitionObject { get; private set; }	// UIではないやつ

        /// <summary>
        /// Keys are the name constants above. The indexer lookups in this class throw
        /// KeyNotFoundException for a name that isn't registered.
        /// </summary>
        private Dictionary<string, TransitionBase> registTransition = new Dictionary<string, TransitionBase>();

        /// <summary>
        /// This is non-null only while a switch is waiting for the current transition to finish.
        /// </summary>
        private string nextTransitionName = null; //!< 次遷移

        //
        //==============================================================//
        /*
         * メソッド
         */

        public static TransitionManager Create(GameObject go)
        {
            TransitionManager tM = go.AddComponent<TransitionManager>();
            tM.Init();

            return tM;
        }
        //
        private void Init()
        {
            // Transition用のパネルを探す(必須)

            GameObject parent = GameObject.Find("/UI Root/Camera");
            GameObject panel = BundleResource.Load<GameObject>("System/Transition/TransitionPanel.prefab");
            transitionPanel = NGUITools.AddChild(go: parent, prefab: panel);

            // UIではないやつ
            transitionObject = new GameObject("TransitionObject");
            // The holder is parented to this manager's object rather than to the UI root, so
            // Object-type transitions sit outside the NGUI hierarchy.
            transitionObject.transform.parent = gameObject.transform;

            TransitionSwipe ts = TransitionSwipe.Create(transitionObject);
            Regist(swipeTransitionName, ts, PrefabType.UI);

            // fade仕様
            TransitionFade tf = TransitionFade.Create(transitionObject);
            Regist(fadeTransitionName, tf, PrefabType.UI);

            // This must come after registration: ChangeTransition returns false for an unknown
            // name and would leave transitionName null.
            ChangeToDefaultTransition();
        }

        public void InitForAssetBundles()
        {
            // The guard lets this be called more than once without tripping the duplicate assert
            // in Regist.
            if (!registTransition.ContainsKey(animation3DTransitionName))
            {
                Transition3D tANIM = Transition3D.Create(transitionObject);
                Regist(animation3DTransitionName, tANIM, PrefabType.Object);
            }
        }

        //--------------------------------------------------------------//
        // 外部からの遷移方法ごとの登録
        public void Regist(string transitionName, TransitionBase tb, PrefabType prfType)
        {
            DebugUtils.Assert(!registTransition.ContainsKey(transitionName), "already registed transition.");
            // Assigning through the indexer (not Add) means a duplicate name that gets past the
            // assert replaces the earlier entry without calling its Finish.
            registTransition[transitionName] = tb;
            // UI transitions build their objects under the shared panel; Object transitions build
            // theirs under the non-UI holder.
            if (prfType == PrefabType.UI)
            {
                tb.Init(transitionPanel);
            }
            else
            {
                tb.Init(transitionObject);
            }
        }

        // 外部からの遷移方法ごとの登録解除
        public void Unregist(string transitionName)
        {
            DebugUtils.Assert(registTransition.ContainsKey(transitionName), "no registed transition.");

            TransitionBase tb = registTransition[transitionName];

            // Finish lets the transition remove what it built under its parent (the sample
            // destroys its panel). Then the component itself is destroyed.
            tb.Finish();
            Destroy(tb);

            registTransition.Remove(transitionName);
        }
        //
        //==============================================================//
        /*
         * トランジション取得
         */
        //
        //--------------------------------------------------------------//

        public TransitionBase GetRegistedTransition(string transitionName)
        {
            DebugUtils.Assert(registTransition.ContainsKey(transitionName), "no registed transition.");
            TransitionBase tb = registTransition[transitionName];

            return tb;
        }
        //
        //==============================================================//
        /*
         * プロセス
         */
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // The status is checked only while a switch is pending, and the check is on the
            // transition that is still current.
            if (nextTransitionName != null)
            {
                TransitionBase tb = registTransition[transitionName];

                // 現在のトランジションが終了していたら、次のトランジションに切り替える
                if (tb.status == TransitionBase.Status.TransitionFinish)
                {
                    transitionName = nextTransitionName;
                    nextTransitionName = null;
                }
            }
        }
        //
        //==============================================================//
        /*
         * トランジション制御
         */
        //
        //
        //--------------------------------------------------------------//
        //! デフォルトに戻す
        public void ChangeToDefaultTransition()
        {
            ChangeTransition(DefaultTransition);
        }
        //
        // シーンごとに特別なトランジションに切り替える
        public void ChangeTransitionByScene(SceneManager.SceneName sceneName)
        {
            // For example, GachaResult maps to fade and JuegoMatch maps to the 3D animation. The
            // 3D one exists only after InitForAssetBundles; before that, ChangeTransition returns
            // false and the current transition stays.
            switch (sceneName)
            {
                // デバッグ系はFade
                case SceneManager.SceneName.DebugConfig:
                case SceneManager.SceneName.DebugFoxUser:
                case SceneManager.SceneName.DebugFoxViewer:
                case SceneManager.SceneName.DebugStadiumViewer:
                case SceneManager.SceneName.DebugPlayerViewer:
                case SceneManager.SceneName.DebugMatchEffectsViewer:
                case SceneManager.SceneName.DebugSoundPlayer:
                case SceneManager.SceneName.DebugAepViewer:
                case SceneManager.SceneName.DebugWebView:
                case SceneManager.SceneName.DebugNetwork:
                case SceneManager.SceneName.DebugImgView:
                case SceneManager.SceneName.DebugInoueTest:
                case SceneManager.SceneName.DebugAiba:
                case SceneManager.SceneName.DebugDavid:
                case SceneManager.SceneName.DebugOmar:
                case SceneManager.SceneName.DebugSin:
                case SceneManager.SceneName.DebugGoda:
                case SceneManager.SceneName.DebugRyo:
                case SceneManager.SceneName.DebugMitz:
                case SceneManager.SceneName.DebugPlayerIcon:
                case SceneManager.SceneName.DebugGachaViewer:
                case SceneManager.SceneName.DebugPvpUI:
                case SceneManager.SceneName.DebugPlayerlist:
                    ChangeTransition(fadeTransitionName);
                    break;
                case SceneManager.SceneName.ShopGachaDetail:
                case SceneManager.SceneName.ShopGachaFree:
                case SceneManager.SceneName.GachaResult:
                    ChangeTransition(fadeTransitionName);
                    break;

                // 対戦効果ビューワーはアニメション
                case SceneManager.SceneName.DebugMatch:
                case SceneManager.SceneName.JuegoMatch:
                    ChangeTransition(animation3DTransitionName);
                    break;

                default:
                    ChangeToDefaultTransition();
                    break;
            }
        }
        //--------------------------------------------------------------//
        /*
         * 外部からのイベント
         */
        //
        // トランジション切り替え(遷移方法ごとのキーを渡す)
        private bool ChangeTransition(string transitionName)
        {
            // Switching to the current transition drops any pending switch and still returns true.
            if (this.transitionName == transitionName) { nextTransitionName = null; return true; }

            // An unknown name changes nothing, including any switch already pending.
            if (!registTransition.ContainsKey(transitionName))
            {
                return false;
            }
            // This is null only before the first successful switch, which is the one Init makes.
            TransitionBase tb = this.transitionName != null ? registTransition[this.transitionName] : null;

            // If the current transition is mid-transition it is told its scene is ready so it can
            // move on; the switch waits in nextTransitionName until Update sees it finish.
            if (tb != null && tb.status != TransitionBase.Status.TransitionFinish)
            {
                DebugUtils.LogWarning("Can't change transition in this timing!!");
                // This acts on the transition that is current now, the one checked above.
                FinishInitScene();
                nextTransitionName = transitionName;
                return true;
            }

            // Any pending request is cleared, so this immediate switch is not overwritten later by
            // Update.
            nextTransitionName = null;
            this.transitionName = transitionName;

            return true;
        }
        //
        private TransitionBase GetCurrentTransition()
        {
            // Every callback below uses transitionName, so a pending switch has no effect on them
            // until Update applies it.
            TransitionBase retTB = registTransition[transitionName];
            return retTB;
        }

        //--------------------------------------------------------------//
        /*
         * 遷移タイミングに合わせて動作してくれるスクリプトにコールバックで呼び出す
         */
        //
        // ローディングの表示アニメーションを再生する
        public void PlayLoadingAnimation()
        {
            TransitionBase tb = GetCurrentTransition();
            tb.PlayLoadingAnimation();
        }

        // トランジション開始
        public void StartTransition()
        {
            TransitionBase tb = GetCurrentTransition();
            // The back flag is passed once and then cleared, so the next transition goes forward
            // unless SetBackToPrevScene is called again.
            tb.StartTransition(_isBackToPrevScene);

            _isBackToPrevScene = false;
        }

        // トランジションのステータスを取得する
        public TransitionBase.Status GetTransitionStatus()
        {
            TransitionBase tb = GetCurrentTransition();
            return tb.status;
        }

        // 遷移先のシーン初期化完了
        public void FinishInitScene()
        {
            TransitionBase tb = GetCurrentTransition();
            tb.FinishInitScene();
        }
        // シーンを切り替えます
        public void SwitchScene(GameObject nowSceneUI)
        {
            TransitionBase tb = GetCurrentTransition();
            tb.SwitchScene(nowSceneUI);
        }
    }
}
