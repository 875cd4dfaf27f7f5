/*
 * Builds the match stadium over several frames and gives access to it afterwards. Create adds the
 * component and starts InitLoad. InitLoad loads the stadium and parents it under this object, then
 * creates the home and away goals, applies the lighting to the background camera, caches the
 * animators and creates the LightManager. isInit is set only at the end. Reverse and SetBall use
 * the stadium transform and the away goal that InitLoad assigns, so callers should wait for isInit
 * first. OnDestroy restores the background colour that was saved during loading.
 */
using UnityEngine;
using Torravan;
using System.Collections;

namespace JuegoMatch
{
	public class StadiumManager : SingletonMono<StadiumManager>
	{
		/// <summary>
		/// Becomes true only after every loading step in InitLoad has finished.
		/// </summary>
		public bool isInit { get; private set; }
		Transform m_stadiumTransform;
		StadiumLightingController m_lightingController;
		Animator[] stadiumAnimator;

		GoalController m_goalAway = null;

		/// <summary>
		/// Holds the background camera colour from before the stadium settings were applied, so
		/// OnDestroy can put it back.
		/// </summary>
		Color m_prevBGCameraColor;


		public static StadiumManager Create(GameObject go)
		{
			var sm = go.AddComponent<StadiumManager>();
			sm.Init();
			return sm;
		}

		void Init()
		{
			// Create returns while loading is still running; isInit shows when loading is done.
			StartCoroutine(InitLoad());
		}

		IEnumerator InitLoad()
		{
			this.m_lightingController	= null;
			this.m_stadiumTransform		= null;

			this.m_lightingController	= StadiumLoader.LoadStadium(SingletonMono<MatchWork>.instance.stadiumType);
			this.m_stadiumTransform		= this.m_lightingController.gameObject.transform;
			this.m_stadiumTransform.parent = gameObject.transform;
			// Each yield moves the next stage of loading to a later frame.
			yield return null;

			ProfilerUtility.BeginSample("Instantiate goals");

			MasterDatabase MasterDB = MasterData.GetDatabase();
			TransformData td;
			if (!MasterDB.GoalTransformDataSet.TryGet("GoalHome", out td))
			{
				DebugUtils.LogError("Transform Data for goal home doesn't exist !", Torravan.DebugUtils.Hockey.SEND_ALWAYS);
			}
			// Both goals receive the manager's own transform as parent, not the stadium transform,
			// so Reverse does not rotate them.
			StadiumLoader.InstantiateGoalModel(this.m_stadiumTransform.parent, td);

			if (!MasterDB.GoalTransformDataSet.TryGet("GoalAway", out td))
			{
				DebugUtils.LogError("Transform Data for goal away doesn't exist !", Torravan.DebugUtils.Hockey.SEND_ALWAYS);
			}
			// Only the away goal is kept, because Reverse and SetBall use its cloth.
			this.m_goalAway = StadiumLoader.InstantiateGoalWithCloth(this.m_stadiumTransform.parent, td);

			ProfilerUtility.EndSample();
			yield return null;

			Camera bgCamera = SingletonMono<UIManager>.instance.bgCamera.cachedCamera;
			ProfilerUtility.BeginSample("ApplyStadiumSettings");

			if(null != bgCamera)
			{
				this.m_prevBGCameraColor = bgCamera.backgroundColor;
			}

			StadiumLoader.ApplyStadiumSettings(this.m_lightingController, bgCamera, 
				SingletonMono<MatchWork>.instance.stdaiumLightingType);

			ProfilerUtility.EndSample();
			ProfilerUtility.BeginSample("GetComponentInChildren");
			// The animators are collected once here, so SetAnimationSpeed affects only animators
			// that exist at this point.
			this.stadiumAnimator = this.m_lightingController.gameObject.GetComponentsInChildren<Animator>();
			ProfilerUtility.EndSample();

			LightManager.Create(gameObject);

			this.isInit = true;
			yield return null;
		}

		/// <summary>
		/// スタジアムのアニメーションスピードを変更する
		/// </summary>
		/// <param name="speed">変更する値</param>
		public void SetAnimationSpeed(float speed)
		{
			// The array is null until loading reaches the caching step, and until then the call
			// does nothing.
			if (this.stadiumAnimator == null) {
				return;
			}

			int length = this.stadiumAnimator.Length;
			for (int i = 0; i < length; i++) {
				Animator anim = this.stadiumAnimator[i];
				anim.speed = speed;
			}
		}

		/// <summary>
		/// Y軸に180度回転させる
		/// </summary>
		/// <param name="flag">If set to <c>true</c> flag.</param>
		public void Reverse(bool flag)
		{
			// The rotation is absolute: true gives 180 degrees and false gives 0, so repeated
			// calls do not add up.
			float rotY = 0;
			if(true == flag)
			{
				rotY = 180;
			}

			Vector3 rotate		= Vector3.zero;
			rotate.y			= rotY;
			Quaternion quat		= Quaternion.Euler(rotate);
			this.m_stadiumTransform.rotation	= quat;

			// Cloth motion is cleared after the rotation changes.
			this.m_goalAway.ClearClothMotion();
		}

		/// <summary>
		/// スタジアムにボールを設定する
		/// ボールが設定されると Cloth の制御を行うようになる
		/// </summary>
		/// <param name="ballController">Ball controller.</param>
		public void SetBall(BallController ballController)
		{
			// The away goal's cloth uses the ball's goal sphere collider as its collider.
			this.m_goalAway.SetClothCollider(ballController.GetGoalSphereCollider());
		}

		/// <summary>
		/// Applies the color intensity.
		/// </summary>
		/// <param name="fxLerp">Fx lerp.</param>
		public void ApplyColorIntensity(float fxLerp)
		{
			var bgCamera = SingletonMono<UIManager>.instance.bgCamera.gameObject.GetComponent<Camera>();
			this.m_lightingController.TryApplyLightingIntensity(SingletonMono<MatchWork>.instance.stdaiumLightingType, fxLerp, bgCamera);
		}

        public StadiumLightingData GetStadiumLightingData()
        {
            var MasterDB = MasterData.GetDatabase();
            // The lighting record is found by the stadium object's name and the lighting type
            // converted to an int.
            var lightingData = MasterDB.GetStadiumLightingData(this.m_stadiumTransform.name, (int)SingletonMono<MatchWork>.instance.stdaiumLightingType);
            return lightingData;
        }

		void OnDestroy()
		{
            // During teardown the UI manager or its camera may already be gone, and in that case
            // the colour is not restored.
            var UIManager = SingletonMono<UIManager>.instance;
            if(null == UIManager || null == UIManager.bgCamera)
            {
                return;
            }

            var bgCamera = UIManager.bgCamera.cachedCamera;
			if (null != bgCamera)
			{
				bgCamera.backgroundColor = this.m_prevBGCameraColor;
			}
		}
	}
}
