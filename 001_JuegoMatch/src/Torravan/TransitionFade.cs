/*
 * Implements TransitionBase as a step machine driven by FadeManager, with status mirroring the
 * step for callers. StartTransition chooses the path: the first call jumps straight to the loop
 * with the board shown, and later calls set Init so the next Update starts a fade-out. Update
 * moves to FadeLoop once FadeManager finishes the fade-out and waits there. FinishInitScene then
 * starts the fade-in, and when that finishes the status becomes TransitionFinish. Create must be
 * used so the private Init adds FadeManager.
 */
using UnityEngine;

namespace Torravan
{
	/// <summary>
	/// フェードインアウトのトランジション
	/// </summary>
	public class TransitionFade : TransitionBase
	{
		/// <summary>
		/// フェード中のステップ
		/// </summary>
		public enum Step{
			Init,
			FadeOut,
			FadeLoop,
			FadeIn,
			End,
		}

		// フェードステップ
		Step step = Step.End;

		bool isFirst;

		/// <summary>
		/// Create
		/// </summary>
		public static TransitionFade Create(GameObject go)
		{
			TransitionFade instance = go.AddComponent<TransitionFade>();
			instance.Init();
			return instance;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		void Init()
		{
			this.isFirst = true;
			// Adds the FadeManager that Update and the transition methods reach through
			// FadeManager.instance.
			FadeManager.Create(this.gameObject);
			step = Step.End;
		}

		/// <summary>
		/// Init用
		/// InitSceneなどの情報の操作可能
		/// 表示を始めるとBundle処理に時間がかかるのでInitでデータをとってアニメーションの再生時間を調整することができる
		/// </summary>
		public override void Init(GameObject parent)
		{
		}

		/// <summary>
		/// 終了
		/// </summary>
		public override void Finish()
		{
		}

		/// <summary>
		/// 開始
		/// </summary>
		public override void Start()
		{
			base.Start();
		}

		/// <summary>
		/// Update
		/// </summary>
		public override void Update()
		{
			base.Update();

			switch(this.step)
			{
			case Step.Init:
				FadeManager.instance.StartFade (FadeManager.FadeType.Out);
				this.status = Status.TransitionIn;
				step = Step.FadeOut;
				break;
			case Step.FadeOut:
				if (FadeManager.instance.IsFinish ()) {
					this.status = Status.TransitionLoop;
					this.step = Step.FadeLoop;
				}
				break;
			// Waits here until FinishInitScene starts the fade-in.
			case Step.FadeLoop:
			{
			}break;
			case Step.FadeIn:
				if (FadeManager.instance.IsFinish ()) {
					this.status = Status.TransitionFinish;
					this.step = Step.End;
				}
				break;
			case Step.End:
				break;
			}
		}

		/// <summary>
		/// デフォルトのアニメーションを開始
		/// </summary>
		public override void StartTransition(bool isBackToPrevScene)
		{
			//初回起動時はアニメーションはLoopから再生することにしていたがisFirstを入れて動作確認
			if (this.isFirst) {
				// The first transition skips the fade-out: the board is shown at once and the step
				// waits in FadeLoop.
				FadeManager.instance.SetBoardEnable (true);
				this.status = Status.TransitionLoop;
				this.step = Step.FadeLoop;
				this.isFirst = false;
			} else {
				this.status = Status.TransitionOut;
				this.step = Step.Init;
			}
		}

		/// <summary>
		/// InitSceneを表示し終わった際に呼ぶ
		/// この後にTransitionLoopがStatusに設定される
		/// </summary>
		public override void FinishInitScene()
		{
			// Ignored unless the fade-out has finished, so an early or repeated call does not
			// restart the fade-in.
			if (this.step != Step.FadeLoop)
			{
				return;
			}
			FadeManager.instance.StartFade (FadeManager.FadeType.In);
			this.status = Status.TransitionOut;
			this.step = Step.FadeIn;
		}
	}
}
