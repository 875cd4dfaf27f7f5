/*
 * A minimal panel transition showing the step machine a TransitionBase subclass runs. Init(parent)
 * adds the panel prefab hidden. StartTransition shows it and enters TransitionIn, which the next
 * Update turns into TransitionLoop. FinishInitScene, accepted only in that loop step, moves to
 * TransitionOut, and the following Update hides the panel and reports TransitionFinish. Finish
 * destroys the panel.
 */
using UnityEngine;

namespace Torravan
{
    /*
     * パネル表示によるトランジションのサンプル
     */
    public class TransitionSample : TransitionBase
    {
        //--------------------------------------------------------------//
        // ステップ
        public enum Step
        {
            Init,
            TransitionIn,
            TransitionLoop,
            TransitionOut,
            End
        }

        Step step;

        GameObject transitionObject;

        Timer timer;
        //
        //==============================================================//
        /*
         * メソッド
         */

        public static TransitionSample Create(GameObject go)
        {
            // Create runs only the private parameterless Init. The panel is built later, when a
            // manager calls Init(parent) during registration.
            TransitionSample ts = go.AddComponent<TransitionSample>();
            ts.Init();
            return ts;
        }

        private void Init()
        {

        }

        public override void Init(GameObject parent)
        {

            // プレハブを追加
            GameObject panel = BundleResource.Load<GameObject>("System/Transition/TransitionSample.prefab");
            transitionObject = NGUITools.AddChild(go: parent, prefab: panel);
            // The panel stays hidden until StartTransition shows it.
            transitionObject.SetActive(false);
        }

        public override void Finish()
        {
            DebugUtils.Log(DebugUtils.GetMethod());

            Destroy(transitionObject);
        }
        //
        //==============================================================//
        /*
         * プロセス
         */
        public override void Start()
        {
            base.Start();

        }

        public override void Update()
        {
            // The base update runs before this step machine each frame.
            base.Update();

            switch (step)
            {
                case Step.Init:
                    break;
                case Step.TransitionIn:
                    // There is no entry animation: TransitionIn becomes TransitionLoop on the
                    // first Update after starting.
                    status = TransitionBase.Status.TransitionLoop;
                    step = Step.TransitionLoop;
                    break;
                case Step.TransitionLoop:
                    break;

                case Step.TransitionOut:
                    transitionObject.SetActive(false);
                    status = TransitionBase.Status.TransitionFinish;
                    step = Step.End;
                    break;
                case Step.End:
                    break;
            }
        }

        // トランジション開始
        public override void StartTransition(bool isBackToPrevScene)
        {
            // トランジションパネル表示
            transitionObject.SetActive(true);

            status = TransitionBase.Status.TransitionIn;
            step = Step.TransitionIn;
        }

        // 遷移先のシーン初期化完了
        public override void FinishInitScene()
        {
            // Calls made before the loop step is reached, or repeated calls, change nothing. This
            // keeps the status from jumping to TransitionOut early.
            if (step != Step.TransitionLoop) return;

            status = TransitionBase.Status.TransitionOut;
            step = Step.TransitionOut;
        }
    }
}
