/*
 * Keeps every match camera under the CameraBase child and switches which one renders. Init loads
 * the fixed, rail, ball and player camera prefabs into dictionaries keyed by name, then starts on
 * the default camera. The Set...Camera switchers deactivate the managed cameras, enable the chosen
 * one, record cameraType and make it the post-effect source. GetCamera maps cameraType back to the
 * live camera. Each frame, Update passes the depth-of-field and focus values to their renderers,
 * moves the audio listener to the active camera, and steps the anime, ball-follow or player-follow
 * camera. SetDofParam turns camera-to-target distance into focus distances.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;

namespace JuegoMatch {
	/// <summary>
	/// Built through Create, which adds the component and runs Init; Update relies on the
	/// renderers, listener and cameras that Init sets up.
	/// </summary>
	public class JuegoCameraManager : SingletonMono<JuegoCameraManager>{
		public enum CameraType {
			Default,  
			Anime,  
			Fixed,
			Rail,
			Practice,
			BallFixed,
			PlayerFixed,

		}

		/// <summary>
		/// Chooses what GetCamera returns and which per-frame step Update runs. The switchers set
		/// it; SetCameraType changes only this value and does not activate cameras or move the
		/// post-effect source.
		/// </summary>
		public CameraType cameraType {
			get;
			private set;
		}

		/// <summary>
		/// Added to the camera-to-target distance to give the near focal distance; cocFarOffset
		/// then extends that to the far one.
		/// </summary>
		public float cocNearOffset = 3.65f;
		public float cocFarOffset = 20f;
		public float dofBlurSize = 0.0016f;

		private UnityEngine.GameObject cameraBase;
		private UnityEngine.Camera defaultCamera;
		private UnityEngine.Camera practiceCamera;
		private PracticeCamera pc;
		private UnityEngine.Camera animeCamera;
		/// <summary>
		/// Keyed by the camera GameObject's name; a duplicate name is reported through
		/// DebugUtils.Assert, and the later camera then takes the slot.
		/// </summary>
		private Dictionary<string, UnityEngine.Camera> railCamera = new Dictionary<string, UnityEngine.Camera>();
		private Dictionary<string, UnityEngine.Camera> fixedCamera = new Dictionary<string, UnityEngine.Camera>();
		private Dictionary<string, UnityEngine.Camera> ballFixedCamera = new Dictionary<string, UnityEngine.Camera>();
		private Dictionary<string, UnityEngine.Camera> playerFixedCamera = new Dictionary<string, UnityEngine.Camera>();

		private UnityEngine.Animator cameraAnimator;
		private UnityEngine.GameObject lookatObject;

		/// <summary>
		/// UpdateAnimeCamera does nothing until SetEnableAnimeCamera(true) is called, even while
		/// cameraType is Anime.
		/// </summary>
		private bool isEnableAnimeCamera = false;

		private UnityEngine.GameObject railCameraBase;
		/// <summary>
		/// Current camera within the rail family; Init seeds it with the first rail camera so
		/// GetCamera has a value before any switch, and the other now* fields are seeded the same
		/// way for their families.
		/// </summary>
		private UnityEngine.Camera nowRailCamera;
		private UnityEngine.Camera nowFixedCamera;
		private UnityEngine.GameObject ballFixedCameraBase;
		private UnityEngine.Camera nowBallFixedCamera;
		/// <summary>
		/// Last look-at point, shared by the ball and player follow cameras, that smoothing eases
		/// from; a non-smooth update resets it to the raw target.
		/// </summary>
		private UnityEngine.Vector3 lastLookatPosition;
		private UnityEngine.GameObject playerFixedCameraBase;
		private UnityEngine.Camera nowPlayerFixedCamera;

		/// <summary>
		/// Replaces the ball's height as the Y of the look-at point; SetBallFixedCamera sets it,
		/// and SetPlayerFixedCamera sets lookatPlayerOffsetY the same way.
		/// </summary>
		private float lookatBallOffsetY = 1f;
		private float lookatPlayerOffsetY = 1f;
		private UnityEngine.Transform playerTrans;
		private CameraEventJson cameraEventJson;

		//定点カメラのパラメータ
		private float ballTraceSpeed = 20f;
		/// <summary>
		/// Like ballTraceSpeed, multiplied by deltaTime and clamped to 0..1 to give the per-frame
		/// lerp fraction. At 20 and a 1/60 s frame the camera covers a third of the remaining gap;
		/// any frame of 0.05 s or longer snaps it.
		/// </summary>
		private float playerTraceSpeed = 20f;

		/// <summary>
		/// The SoundManager listener's object; Update moves it to the active camera each frame so
		/// sound is heard from the viewpoint.
		/// </summary>
		private UnityEngine.GameObject audioListener;

		private DOFPostEffectParams m_dofParams;
		private NearFarCOCPostEffectParams m_cocParams;
		private PostEffectController m_postEffectController;
		private NearFarCOCPostEffectRenderer m_cocPostEffectRenderer;
		private DOFPostEffectRenderer m_dofPostEffectRenderer;

		public DOFPostEffectParams GetDOFParams() {
			return m_dofParams;
		}

		public void SetDOFParams( DOFPostEffectParams parameters ) {
			m_dofParams = parameters;
		}

		public NearFarCOCPostEffectParams GetCOCParams() {
			return m_cocParams;
		}

		public void SetCOCParams( NearFarCOCPostEffectParams parameters ) {
			m_cocParams = parameters;
		}

		public static JuegoCameraManager Create(GameObject go) {
			JuegoCameraManager com = go.AddComponent<JuegoCameraManager>();
			com.Init();
			return com;
		}
		private void Init() {
			m_dofParams = DOFPostEffectParams.Instance();
			m_cocPostEffectRenderer = new NearFarCOCPostEffectRenderer();
			// The DOF renderer wraps the near/far COC renderer and a separable blur, and is the
			// one effect this class registers; post effects stay off until SetPostEffectEnable.
			m_dofPostEffectRenderer = new DOFPostEffectRenderer(m_cocPostEffectRenderer, new SeparableBlurPostEffectRenderer());

			var postEffectObj = new GameObject("PostEffect");
			postEffectObj.transform.SetParent(base.gameObject.transform);
			m_postEffectController = postEffectObj.AddComponent<PostEffectController>();

			m_postEffectController.AddPostEffect( m_dofPostEffectRenderer );
			m_postEffectController.enabled = false;

			audioListener = SoundManager.instance.GetAudioListener().gameObject;

			// Requires a child named CameraBase; every camera found or instantiated here is placed
			// under it, which SetAllCameraEnable relies on.
			cameraBase = base.gameObject.transform.FindChild("CameraBase").gameObject;

			GameObject defaultGo = cameraBase.transform.FindChild("DefaultCamera").gameObject;
			defaultCamera = defaultGo.GetComponent<UnityEngine.Camera>();

			GameObject practiceGo = cameraBase.transform.FindChild("PracticeCamera").gameObject;
			practiceCamera = practiceGo.GetComponent<UnityEngine.Camera>();
			pc = PracticeCamera.Create(practiceGo);

			GameObject fixedCameraPrb = BundleResource.Load<GameObject>("Init/Prefabs/SceneObject/SceneJuegoMatch/Camera/FixedCamera.prefab");
			GameObject fixedCameraBase = GameObjectHelper.Instantiate<GameObject>(fixedCameraPrb);
			fixedCameraBase.transform.SetParent(cameraBase.transform);
			// Without includeInactive, only cameras active in the prefab are collected; each gets
			// a FixedCamera component, is registered by name and is deactivated.
			Camera[] cams = fixedCameraBase.GetComponentsInChildren<Camera>();
			foreach(Camera cam in cams) {
				string n = cam.gameObject.name;
				if(fixedCamera.ContainsKey(n)) {
					DebugUtils.Assert(false, "multiple fixed camera name : " + n, DebugUtils.Hockey.SEND_ALWAYS);
				}
				Camera c = cam.gameObject.GetComponent<Camera>();
				CheckCameraCullingMask(c);

				fixedCamera[n] = c;
				FixedCamera fc = FixedCamera.Create(c.gameObject);
				c.gameObject.SetActive(false);
				// Overwritten on each pass, so the last camera collected becomes the starting
				// fixed camera.
				nowFixedCamera = c;
			}

			string prbDir = "Init/Prefabs/SceneObject/SceneJuegoMatch/Camera/RailCamera.prefab";
			railCameraBase = SetCameraDictionary(prbDir, railCamera);
			// The true argument is needed because SetCameraDictionary has just deactivated every
			// camera it registered; each rail camera gets a RailCamera component.
			Camera[] raiCams = railCameraBase.GetComponentsInChildren<Camera>(true);
			foreach(Camera cam in raiCams) {
				RailCamera.Create(cam.gameObject);
			}
			// Indexing [0] requires each of these prefabs to contain at least one camera.
			nowRailCamera = raiCams[0];
			string ballPrbDir = "Init/Prefabs/SceneObject/SceneJuegoMatch/Camera/BallCamera.prefab";
			ballFixedCameraBase = SetCameraDictionary(ballPrbDir, ballFixedCamera);
			Camera[] ballFixedCams = ballFixedCameraBase.GetComponentsInChildren<Camera>(true);
			nowBallFixedCamera = ballFixedCams[0];

			string playerPrbDir = "Init/Prefabs/SceneObject/SceneJuegoMatch/Camera/PlayerCamera.prefab";
			playerFixedCameraBase = SetCameraDictionary(playerPrbDir, playerFixedCamera);
			Camera[] playerFixedCams = playerFixedCameraBase.GetComponentsInChildren<Camera>(true);
			nowPlayerFixedCamera = playerFixedCams[0];


			// Called last because it uses defaultCamera and the post-effect controller created
			// above; it leaves only the default camera active.
			SetDefaultCamera();
		}

		/// <summary>
		/// Loads and instantiates the prefab under CameraBase, registers each active camera in dict
		/// by GameObject name, deactivates it, and returns the instance root. The local cameraBase
		/// shadows the field, hence this.cameraBase.
		/// </summary>
		private GameObject SetCameraDictionary(string prfName, Dictionary<string,Camera> dict) {
			GameObject prb = BundleResource.Load<GameObject>(prfName);
			GameObject cameraBase = GameObjectHelper.Instantiate<GameObject>(prb);
			cameraBase.transform.SetParent(this.cameraBase.transform);
			Camera[] cams = cameraBase.GetComponentsInChildren<Camera>();
			foreach(Camera cam in cams) {
				string n = cam.gameObject.name;
				if(dict.ContainsKey(n)) {
					DebugUtils.Assert(false, "multiple camera name : " + prfName + ":" + n, DebugUtils.Hockey.SEND_ALWAYS);
				}
				Camera c = cam.gameObject.GetComponent<Camera>();
				CheckCameraCullingMask(c);
				dict[n] = c;
				c.gameObject.SetActive(false);
			}
			return cameraBase;
		}

		private void Update() {
			// Pushes the stored COC and DOF values into the renderers before this frame's camera
			// step may change them again through SetDofParam.
			m_cocPostEffectRenderer.SetCOCParams(m_cocParams);
			m_dofPostEffectRenderer.SetDOFParams(m_dofParams);


			UnityEngine.Camera cam = GetCamera();
			audioListener.transform.position = cam.transform.position;

			// Only the anime, ball-follow and player-follow cameras are stepped here; other types
			// get no per-frame work from this method.
			switch(cameraType) {
			case CameraType.Anime:
				UpdateAnimeCamera();
				break;
			case CameraType.BallFixed:
				UpdateBallFixedCamera(true);
				break;
			case CameraType.PlayerFixed:
				UpdatePlayerFixedCamera(true);
				break;
			default:
				break;
			}

		}

		/// <summary>
		/// 開幕アニメーションカメラを使用するか
		/// </summary>
		/// <param name="flag">If set to <c>true</c> flag.</param>
		public void SetEnableAnimeCamera(bool flag){
			isEnableAnimeCamera = flag;
		}

		/// <summary>
		/// The animator's speed is 0, so time is advanced by hand: time += speed × deltaTime ×
		/// speedPlayback, then progress = time / length, clamped to 0..1. For a 4 s clip at speed 1
		/// and playback 1, progress is 0.5 after 2 s and holds at 1 after 4 s.
		/// </summary>
		private void UpdateAnimeCamera() {
			if(!isEnableAnimeCamera) {
				return;
			}
			if(animeCamera == null) {
				return;
			}

			if(animeCamera.depth >= 0 && animeCamera.depth < 1f) {
				Torravan.DebugUtils.LogError<string>("anime camera depth is " + animeCamera.depth, Torravan.DebugUtils.Hockey.SEND_ALWAYS);
			}


			// Length stays 0 when no clip matched the requested name, and then the pose is not
			// driven.
			if(animeCameraLength > 0) {
				float add = animeCameraSpeed * UnityEngine.Time.deltaTime * JuegoSceneManager.instance.speedPlayback;
				animeCameraTime += add;
				float prg = animeCameraTime / animeCameraLength;
				prg = UnityEngine.Mathf.Clamp01(prg);

				cameraAnimator.Play(animeCameraName, 0, prg);
			}

			//dof数値更新
			if(lookatObject != null) {
				SetDofParam(animeCamera.gameObject.transform.position, lookatObject.transform.position);
			}

		}
		/// <summary>
		/// Places the camera at the ball (height floored at 0.5) plus radius along the event's
		/// rotated forward, and aims at the ball's x,z at lookatBallOffsetY height. Example: angleX
		/// 0, angleY 180, radius 10 and ball (3, 0.2, 5) give offset (0, 0, -10) and camera (3,
		/// 0.5, -5). Needs cameraEventJson, set by SetBallFixedCamera.
		/// </summary>
		private void UpdateBallFixedCamera(bool isSmooth) {
			UnityEngine.Transform ballTrans = JuegoSceneManager.instance.GetBall();
			//現在位置からCallback位置用に割り出し
			Vector3 euler = new UnityEngine.Vector3(cameraEventJson.angleX, cameraEventJson.angleY, 0);
			Quaternion rot = UnityEngine.Quaternion.Euler(euler);
			UnityEngine.Vector3 calcOffset = rot * Vector3.forward * cameraEventJson.radius;

			UnityEngine.Vector3 tpos = ballTrans.position;
			tpos.y = this.lookatBallOffsetY;

			UnityEngine.Vector3 lpos = ballTrans.position;
			if(lpos.y < 0.5f) {
				lpos.y = 0.5f;
			}
			UnityEngine.Vector3 cpos = lpos + calcOffset;


			//とりあえず遅いやり方
			//カメラに適応
			UnityEngine.Vector3 nowPos = this.nowBallFixedCamera.gameObject.transform.position;
			float i = ballTraceSpeed * UnityEngine.Time.deltaTime;
			i = UnityEngine.Mathf.Clamp01(i);
			if(isSmooth) {
				this.nowBallFixedCamera.gameObject.transform.position = UnityEngine.Vector3.Lerp(nowPos, cpos, i);
				tpos = UnityEngine.Vector3.Lerp(lastLookatPosition, tpos, i);
			}else {
				this.nowBallFixedCamera.gameObject.transform.position = cpos;
			}
			this.nowBallFixedCamera.gameObject.transform.LookAt(tpos);
			lastLookatPosition = tpos;
			//dof数値更新
			SetDofParam(nowBallFixedCamera.gameObject.transform.position, tpos);
		}

		/// <summary>
		/// Same scheme as the ball camera, but the offset is added to the look-at point (player x,z
		/// at lookatPlayerOffsetY height), so camera height is that height plus the offset's Y.
		/// Needs cameraEventJson and playerTrans from SetPlayerFixedCamera.
		/// </summary>
		private void UpdatePlayerFixedCamera(bool isSmooth) {
			//現在位置からCallback位置用に割り出し
			Vector3 euler = new UnityEngine.Vector3(cameraEventJson.angleX, cameraEventJson.angleY, 0);
			Quaternion rot = UnityEngine.Quaternion.Euler(euler);
			UnityEngine.Vector3 calcOffset = rot * Vector3.forward * cameraEventJson.radius;

			UnityEngine.Vector3 tpos = playerTrans.position;
			tpos.y = this.lookatPlayerOffsetY;

			UnityEngine.Vector3 lpos = playerTrans.position;
			if(lpos.y < GameConfig.juegoMatchConfig.playerLookatOffsetY) {
				lpos.y = GameConfig.juegoMatchConfig.playerLookatOffsetY;
			}
			UnityEngine.Vector3 cpos = tpos + calcOffset;


			//とりあえず遅いやり方
			//カメラに適応
			UnityEngine.Vector3 nowPos = this.nowPlayerFixedCamera.gameObject.transform.position;
			float i = playerTraceSpeed * UnityEngine.Time.deltaTime;
			i = UnityEngine.Mathf.Clamp01(i);
			if(isSmooth) {
				this.nowPlayerFixedCamera.gameObject.transform.position = UnityEngine.Vector3.Lerp(nowPos, cpos, i);
				tpos = UnityEngine.Vector3.Lerp(lastLookatPosition, tpos, i);
			}else {
				this.nowPlayerFixedCamera.gameObject.transform.position = cpos;
			}
			this.nowPlayerFixedCamera.gameObject.transform.LookAt(tpos);
			lastLookatPosition = tpos;
			//dof数値更新
			SetDofParam(nowPlayerFixedCamera.gameObject.transform.position, tpos);
		}

		/// <summary>
		/// The speed is stored for UpdateAnimeCamera only when an animator is loaded, but it is
		/// always forwarded to the camera event and stadium managers.
		/// </summary>
		public void SetAnimationSpeed(float speed) {
			if(cameraAnimator != null) {
				animeCameraSpeed = speed;
			}
			CameraEventManager.instance.SetSpeed(speed);
			StadiumManager.instance.SetAnimationSpeed(speed);
		}

		/// <summary>
		/// Update(0) applies the first frame's pose at once instead of waiting for the animator's
		/// next evaluation.
		/// </summary>
		private void PlayAnimation(string animName) {
			if(cameraAnimator) {
				cameraAnimator.Play(animName, 0, 0);
				cameraAnimator.Update(0);
			}
		}

		public CameraType GetCameraType() {
			return cameraType;
		}


		public void SetCameraType(CameraType camType) {
			cameraType = camType;
		}

		private void SetDisableAllCamera() {
			defaultCamera.gameObject.SetActive(false);
			if(animeCamera != null) {
				animeCamera.gameObject.SetActive(false);
			}
			practiceCamera.gameObject.SetActive(false);
			foreach(KeyValuePair<string, UnityEngine.Camera> kv in railCamera) {
				kv.Value.gameObject.SetActive(false);
			}
			foreach(KeyValuePair<string, UnityEngine.Camera> kv in fixedCamera) {
				kv.Value.gameObject.SetActive(false);
			}
			foreach(KeyValuePair<string, UnityEngine.Camera> kv in ballFixedCamera) {
				kv.Value.gameObject.SetActive(false);
			}
			foreach(KeyValuePair<string, UnityEngine.Camera> kv in playerFixedCamera) {
				kv.Value.gameObject.SetActive(false);
			}
		}
		/// <summary>
		/// Disables all cameras first. With flag true it activates the named fixed camera and makes
		/// it the post-effect source; with flag false everything stays off.
		/// </summary>
		private void SetEnableFixedCamera(string cameraName, bool flag) {
			SetDisableAllCamera();
			if(flag) {
				if(!fixedCamera.ContainsKey(cameraName)) {
					Torravan.DebugUtils.LogError<string>(cameraName + " is not in FixedCamera", Torravan.DebugUtils.Hockey.SEND_ALWAYS);
				}
				nowFixedCamera.gameObject.SetActive(false);
				nowFixedCamera = fixedCamera[cameraName];
				nowFixedCamera.gameObject.SetActive(true);
				m_postEffectController.SetSourceCamera(nowFixedCamera, UIManager.instance.bgCamera.cachedCamera);
			}else {
				if(fixedCamera.ContainsKey(cameraName)) {
					fixedCamera[cameraName].gameObject.SetActive(false);
				}
			}
		}

		public void SetDefaultCamera() {
			SetDisableAllCamera();
			defaultCamera.gameObject.SetActive(true);
			cameraType = CameraType.Default;
			m_postEffectController.SetSourceCamera(defaultCamera, UIManager.instance.bgCamera.cachedCamera);
		}
		public void SetPracticeCamera(Transform trans, float offsetY) {
			SetDisableAllCamera();
			practiceCamera.gameObject.SetActive(true);
			pc.SetPlayer(trans, offsetY);
			cameraType = CameraType.Practice;
			m_postEffectController.SetSourceCamera(practiceCamera, UIManager.instance.bgCamera.cachedCamera);
		}
		/// <summary>
		/// RailCamera.Reset runs on every selection, including when the current rail camera is
		/// selected again.
		/// </summary>
		public void SetRailCamera(string cameraName) {
			SetDisableAllCamera();
			if(!railCamera.ContainsKey(cameraName)) {
				Torravan.DebugUtils.LogError<string>("No rail camera : " + cameraName, Torravan.DebugUtils.Hockey.SEND_ALWAYS);
			}
			nowRailCamera = railCamera[cameraName];
			nowRailCamera.gameObject.SetActive(true);
			RailCamera rc = nowRailCamera.gameObject.GetComponent<RailCamera>();
			rc.Reset();
			cameraType = CameraType.Rail;
			m_postEffectController.SetSourceCamera(nowRailCamera, UIManager.instance.bgCamera.cachedCamera);
		}
		public void SetFixedCamera(CameraEventJson cej, Transform lookatTrans, float offsetY) {
			SetEnableFixedCamera(cej.cameraName, true);
			// cameraType is set before GetCamera so that GetCamera returns nowFixedCamera, whose
			// FixedCamera component then gets the look-at target and offset.
			cameraType = CameraType.Fixed;
			FixedCamera fc = GetCamera().gameObject.GetComponent<FixedCamera>();
			fc.SetLookat(cej, lookatTrans, offsetY);
		}

		public void SetBallFixedCamera(CameraEventJson cameraEventJson, float offsetY) {
			// Stored before the snap update below, which reads its angles and radius. The camera
			// used is the one Init chose; the event only shapes where it is placed.
			this.cameraEventJson = cameraEventJson;

			SetDisableAllCamera();
			nowBallFixedCamera.gameObject.SetActive(true);
			this.lookatBallOffsetY = offsetY;
			m_postEffectController.SetSourceCamera(nowBallFixedCamera, UIManager.instance.bgCamera.cachedCamera);

			cameraType = CameraType.BallFixed;
			// The non-smooth call snaps the camera into place and resets lastLookatPosition, so
			// later smoothed frames start from this target.
			UpdateBallFixedCamera(false);
		}

		public void SetPlayerFixedCamera(CameraEventJson cameraEventJson, Transform playerTrans, float offsetY) {
			this.cameraEventJson = cameraEventJson;

			SetDisableAllCamera();
			nowPlayerFixedCamera.gameObject.SetActive(true);
			m_postEffectController.SetSourceCamera(nowPlayerFixedCamera, UIManager.instance.bgCamera.cachedCamera);
			this.playerTrans = playerTrans;
			this.lookatPlayerOffsetY = offsetY;

			cameraType = CameraType.PlayerFixed;
			UpdatePlayerFixedCamera(false);
		}

		public static string GetCameraAnimationPath(string sceneName) {
			string animPath = "Init/MatchBundles/JuegoAnimations/" + sceneName + "/Event/CameraAnimation.prefab";
			return animPath;
		}

		/// <summary>
		/// Destroys any previously loaded animation camera object and instantiates a fresh one from
		/// the scene's prefab under CameraBase; the clip starts at time 0 and cameraType becomes
		/// Anime.
		/// </summary>
		public void SetAnimationCamera(string sceneName, string cameraName) {
			SetDisableAllCamera();
			if(animeCamera != null) {
				animeCamera.gameObject.SetActive(true);
				m_postEffectController.SetSourceCamera(animeCamera, UIManager.instance.bgCamera.cachedCamera);
			}
			if(cameraAnimator != null) {
				GameObjectHelper.Destroy(cameraAnimator.gameObject);
			}

			//カメラアニメデータのロード
			string animPath = GetCameraAnimationPath(sceneName);
			GameObject animePrb = BundleResource.Load<GameObject>(animPath);
			GameObject cameraBase = GameObjectHelper.Instantiate(animePrb);

			// The prefab must have a child named Lookat; UpdateAnimeCamera focuses the depth of
			// field on it.
			lookatObject = cameraBase.transform.Find("Lookat").transform.gameObject;

			AudioListener al = cameraBase.GetComponentInChildren<AudioListener>();
			// The prefab's own listener is removed; sound uses the SoundManager listener that
			// Update moves with the camera.
			if(al) {
				GameObject.Destroy(al);
			}

			cameraBase.transform.SetParent(this.cameraBase.transform);
			animeCamera = cameraBase.GetComponentInChildren<UnityEngine.Camera>();
			animeCamera.depth = 1;
			m_postEffectController.SetSourceCamera(animeCamera, UIManager.instance.bgCamera.cachedCamera);

			cameraAnimator = cameraBase.GetComponent<UnityEngine.Animator>();
			// Speed 0 stops the animator from advancing by itself; UpdateAnimeCamera sets the
			// normalized time each frame instead.
			cameraAnimator.speed = 0;
			animeCameraSpeed = JuegoSceneManager.defaultPlaySpeed;
			animeCameraName = cameraName;
			animeCameraTime = 0;

			//アニメーション長さ取得
			animeCameraLength = 0;
			UnityEngine.RuntimeAnimatorController rac = cameraAnimator.runtimeAnimatorController;
			UnityEngine.AnimationClip[] clips = rac.animationClips;
			// Finds the clip length by name for the progress calculation; the first match wins,
			// and no match leaves 0.
			for(int i = 0; i < clips.Length; i++) {
				if(clips[i].name == cameraName) {
					animeCameraLength = clips[i].length;
					break;
				}
			}

			PlayAnimation(cameraName);
			LookAtTargetObject ltoo = animeCamera.GetComponent<LookAtTargetObject>();
			if(ltoo) {
				ltoo.UpdateLookAtTarget();
			}
			cameraType = CameraType.Anime;
		}

		/// <summary>
		/// Loads the animation camera like SetAnimationCamera but leaves the other cameras'
		/// activation, cameraType and lookatObject unchanged, and does not start the clip; the clip
		/// name defaults to CameraAnimation.
		/// </summary>
		public void ChangeAnimationCamera(string sceneName, string cameraName = "CameraAnimation") {
			if(animeCamera != null) {
				animeCamera.gameObject.SetActive(true);
				m_postEffectController.SetSourceCamera(animeCamera, UIManager.instance.bgCamera.cachedCamera);
			}
			if(cameraAnimator != null) {
				GameObjectHelper.Destroy(cameraAnimator.gameObject);
			}

			//カメラアニメデータのロード
			string animPath = GetCameraAnimationPath(sceneName);
			GameObject animePrb = BundleResource.Load<GameObject>(animPath);
			GameObject cameraBase = GameObjectHelper.Instantiate(animePrb);


			AudioListener al = cameraBase.GetComponentInChildren<AudioListener>();
			if(al) {
				GameObject.Destroy(al);
			}

			cameraBase.transform.SetParent(this.cameraBase.transform);
			animeCamera = cameraBase.GetComponentInChildren<UnityEngine.Camera>();
			animeCamera.depth = 1;
			m_postEffectController.SetSourceCamera(animeCamera, UIManager.instance.bgCamera.cachedCamera);

			cameraAnimator = cameraBase.GetComponent<UnityEngine.Animator>();
			cameraAnimator.speed = 0;
			animeCameraSpeed = JuegoSceneManager.defaultPlaySpeed;
			animeCameraName = cameraName;
			animeCameraTime = 0;

			//アニメーション長さ取得
			animeCameraLength = 0;
			UnityEngine.RuntimeAnimatorController rac = cameraAnimator.runtimeAnimatorController;
			UnityEngine.AnimationClip[] clips = rac.animationClips;
			for(int i = 0; i < clips.Length; i++) {
				if(clips[i].name == cameraName) {
					animeCameraLength = clips[i].length;
					break;
				}
			}

			LookAtTargetObject ltoo = animeCamera.GetComponent<LookAtTargetObject>();
			if(ltoo) {
				ltoo.UpdateLookAtTarget();
			}
		}

		/// <summary>
		/// Maps cameraType to the live camera; ScreenToWorldPoint, WorldToScreenPoint and Update
		/// all go through it.
		/// </summary>
		public UnityEngine.Camera GetCamera() {
			switch(cameraType) {
			case CameraType.Default:
				return defaultCamera;
			case CameraType.Anime:
				return animeCamera;
			case CameraType.Fixed:
				return nowFixedCamera;
			case CameraType.Rail:
				return nowRailCamera;
			case CameraType.Practice:
				return practiceCamera;
			case CameraType.BallFixed:
				return nowBallFixedCamera;
			case CameraType.PlayerFixed:
				return nowPlayerFixedCamera;
			default:
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(UnityEngine.Vector3 position, UnityEngine.Vector3? offset = null) {
			return NGUIUtil.ScreenToWorldPoint(GetCamera(), position, offset);
		}

		public UnityEngine.Vector3 WorldToScreenPoint(UnityEngine.Vector3 position, UnityEngine.Vector2? offset = null, bool isLimit = false, UnityEngine.Vector2? size = null) {
			return NGUIUtil.WorldToScreenPoint(GetCamera(), position, offset, isLimit, size);
		}

		/// <summary>
		/// anime camera performance
		/// </summary>
		private float animeCameraTime;
		/// <summary>
		/// Clip length in seconds; animeCameraTime accumulates scaled seconds, and animeCameraName
		/// is the clip passed to Animator.Play each frame.
		/// </summary>
		private float animeCameraLength;
		private float animeCameraSpeed;
		private string animeCameraName;

		private void CheckCameraCullingMask(Camera cam) {
		}

		/// <summary>
		/// Toggles CameraBase, which holds every managed camera, without changing cameraType or
		/// which camera is chosen.
		/// </summary>
		public void SetAllCameraEnable(bool flag) {
			cameraBase.SetActive(flag);
		}

		/// <summary>
		/// Checks run in order: the device model blocklist, the debug menu's DOF switch, then the
		/// user option. Any hit forces the controller off whatever flag says; flag is applied only
		/// when all of them pass.
		/// </summary>
		public void SetPostEffectEnable( bool flag ) {
			string device = SystemInfo.deviceModel.ToLower();
			//Samsung変な色でるので回避（galaxyシリーズ全滅）
			if(device.IndexOf("samsung") >= 0) {
				m_postEffectController.enabled = false;
				return;
			}
			//motorola nexus 6も
			if(device.FastStartsWith("motorola nexus 6")) {
				m_postEffectController.enabled = false;
				return;
			}
			//HTC htc one m9もやばそうなので回避
			if(device.FastStartsWith("htc htc one m9")) {
				m_postEffectController.enabled = false;
				return;
			}
			//Moto G 2nd Genにカメラ大量発生
			if(device.FastStartsWith("motorola xt1254")) {
				m_postEffectController.enabled = false;
				return;
			}

			if(SingletonMono<DebugQualityMenu>.instance != null) {
				if(SingletonMono<DebugQualityMenu>.instance.isIgnoreDOF) {
					m_postEffectController.enabled = false;
					return;
				}
			}

			// オプション設定
			if( !GameOptions.UsePostEffect() ) {
				m_postEffectController.enabled = false;
				return;
			}

			m_postEffectController.enabled = flag;
		}

		/// <summary>
		/// Focus follows camera-to-target distance: near = distance + cocNearOffset, far = near +
		/// cocFarOffset. With the defaults and a distance of 10, near is 13.65 and far is 33.65;
		/// blur size is set to dofBlurSize on each call.
		/// </summary>
		public void SetDofParam(UnityEngine.Vector3 cameraPos, UnityEngine.Vector3 lookat) {
			//距離算出
			float dist = (cameraPos - lookat).magnitude;

			NearFarCOCPostEffectParams nCocParams = GetCOCParams();
			nCocParams.NearFocalDist = dist + cocNearOffset;
			nCocParams.FarFocalDist = nCocParams.NearFocalDist + cocFarOffset;
			SetCOCParams( nCocParams );
			
			DOFPostEffectParams dofParams = GetDOFParams();
			//blur強度
			dofParams.DOFBlurNormalizedSize = dofBlurSize;
			SetDOFParams( dofParams );
		}

		private void OnApplicationQuit() {
			if(UIManager.instance.bgCamera.cachedCamera.targetTexture != null) {
				UIManager.instance.bgCamera.cachedCamera.targetTexture = null;
			}
		}
	}
}
