using UnityEngine;

namespace Torravan
{
	/// <summary>
	/// アニメーションを制御する基本クラス
	/// </summary>
	public class TransitionBase : MonoBehaviour
	{
		/// <summary>
		/// 状態
		/// </summary>
		public enum Status
		{
			/// <summary>
			/// The status goes In, then Loop, then Out, then Finish. Callers must wait for
			/// TransitionLoop before building the next scene.
			/// </summary>
			TransitionIn,		// Transition表示中（この後にInitSceneに行く）
			TransitionLoop,		// Transition表示中（InitScene表示）
			TransitionOut,		// Transition表示中（シーンが抜ける）
			TransitionFinish,	// Transition終了
		}

		// 状態
		Status _status = Status.TransitionFinish;
		/// <summary>
		/// Starts as TransitionFinish, meaning no transition is in progress.
		/// </summary>
		public Status status {
			get {
				return _status;
			}
			// Only subclasses change the status, and callers poll it.
			protected set
			{
				_status= value;
			}
		}

		/// <summary>
		/// Init用
		/// InitSceneなどの情報の操作可能
		///
		/// 表示を始めるとBundle処理に時間がかかるのでInitでデータをとってアニメーションの再生時間を調整することができる
		/// </summary>
		public virtual void Init(GameObject parent)
		{
		}

		/// <summary>
		/// 終了
		/// </summary>
		public virtual void Finish()
		{
		}

		/// <summary>
		/// 開始
		/// </summary>
		public virtual void Start()
		{
		}

		/// <summary>
		/// Update側でstatusが表示中（TransitionLoop）のタイミングで呼ばれる
		/// TransitionLoopにならないと次のInitSceneに行かない
		/// </summary>
		public virtual void Update()
		{
		}

		/// <summary>
		/// デフォルトのアニメーションを開始
		/// </summary>
		public virtual void StartTransition(bool isBackToPrevScene)
		{
		}

		/// <summary>
		/// InitSceneを表示し終わった際に呼ぶ
		/// この後にTransitionLoopがStatusに設定される
		/// </summary>
		public virtual void FinishInitScene()
		{
		}

		/// <summary>
		/// ローディングアニメーションを再生
		/// </summary>
		public virtual void PlayLoadingAnimation()
		{
		}

		/// <summary>
		/// シーンの交代を判定できるタイミングで呼ばれる
		/// </summary>
		public virtual void SwitchScene(GameObject nowSceneUI)
		{
		}
	}
}
