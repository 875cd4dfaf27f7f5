/*
 * Singleton that creates the summary ball under TurnSummary's ball transform and adds a BallEffect
 * to its own object. The scale the ball has right after creation is kept as the zoom scale.
 * SetSceneType sets the scale to 4 at once for the wide scene, and tweens back to the zoom scale
 * for the normal scene using the rail camera's time and easing. Clear stops tweens on the ball and
 * hides the effect.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch.MatchSummary {
	public class SummaryBallManager : SingletonMono<SummaryBallManager> {
		public SummaryBall Ball { get; private set; }
		/// <summary>
		/// Throws if read before Init has created Ball.
		/// </summary>
		public Transform ActualModel { get { return Ball.ActualModel; } }

		private readonly Vector3 ScaleOnWide = new Vector3 (4f, 4f, 4f);
		private Vector3 ScaleOnZoom;
		private BallEffect m_BallEffect;

		public static SummaryBallManager Create (GameObject go) {
			var ctrl = go.AddComponent<SummaryBallManager> ();
			ctrl.Init ();
			return ctrl;
		}

		void Init () {
			var prefab = BundleResource.Load<GameObject> (
				"Init/MatchBundles/MatchSummary/Prefabs/Ball/MatchSummary_Ball.prefab");
			this.Ball = SummaryBall.Create (TurnSummary.instance.ballTransform.gameObject, prefab);
			// Taken right after creation, so it is the scale copied from the prefab. The normal
			// scene returns to it.
			this.ScaleOnZoom = Ball.transform.localScale;

			m_BallEffect = BallEffect.Create (this.gameObject);
		}

		public void Clear () {
			// Stops any iTween on the ball, such as a scale tween still running from SetSceneType.
			iTween.Stop (Ball.gameObject);
			HideEffect ();
		}

		public void SetSceneType (MatchSummarySceneTypes type)
		{
			switch (type) {
			case MatchSummarySceneTypes.Wide:
				// Set at once, while the switch back to normal is tweened.
				Ball.transform.localScale = ScaleOnWide;
				break;

			case MatchSummarySceneTypes.Normal:
				iTween.ScaleTo (Ball.gameObject, iTween.Hash (
					"scale", ScaleOnZoom,
					"time", SummaryRailCamera.moveTime,
					"easeType", SummaryRailCamera.easeType));
				break;
			}
		}

		public void ShowEffect (FOX3api.ConfigKadaiItem kadai)
		{
			// The effect is attached to the parent of the actual model, not to the model itself.
			m_BallEffect.StartEffect (Ball.ActualModel.parent, kadai);
		}

		public void HideEffect ()
		{
			m_BallEffect.HideEffect ();
		}
	}
} // namespace JuegoMatch.MatchSummary
