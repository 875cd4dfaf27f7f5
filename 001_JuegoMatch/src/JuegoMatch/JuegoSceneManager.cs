/*
 * Plays a focus scene as a chain of cuts. StartScene keeps the play data and phase and starts cut
 * 0. Each cut loads its frame and camera events, gives the ball and the scene players that scene's
 * controllers, and sets the cut's length to its longest clip. UpdateScene, called each frame from
 * outside, moves the cut clock and calls NextCut, which starts the following cut or marks the
 * scene finished. Players sit in slots 0-21 keyed by the current phase, so currentScenePhase has
 * to be set before the players are placed or looked up.
 */
using System;
using System.Collections.Generic;
using FOX3api;
using Torravan;
using UnityEngine;

namespace JuegoMatch
{
	/// <summary>
	/// Plays a match's focus scenes (the 3D cut scenes of TurnSummary's focus sequences) for
	/// MatchSceneManager and TrainingJuegoSceneManager. A scene is a list of cuts; each cut drives
	/// the frame and camera events of its scene and the animators of the ball and of the players
	/// placed in it, for as long as its longest clip. Players are known by their juego id (their
	/// slot in the scene): ids 0-10 are the attacking team, 11-21 the defending one; the slot maps
	/// to an inventory id through the training's map or the focus scene's position map.
	/// </summary>
	public class JuegoSceneManager : SingletonMono<JuegoSceneManager>
	{
		/// <summary>
		/// Bit flags that SetPause combines. UpdateScene checks JuegoAnimation and FrameEvent,
		/// while Effect only counts toward IsPause here.
		/// </summary>
		[Flags]
		public enum PauseType
		{
			None = 0,
			JuegoAnimation = 1,
			FrameEvent = 2,
			Effect = 4
		}

		public enum PlayMode
		{
			ContinuousPlay,
			Pause
		}

		/// <summary>
		/// Creation input taken by Create's parameter, which Create itself does not read.
		/// </summary>
		public class CreateModelInfo
		{
			public int invId;
			public int playerId;
		}

		public class JuegoPlayerLoadInfo
		{
			public MatchDef.Side side;
			public bool isUnique;
			public GameObject playerObject;
			public Animator animator;
		}

		/// <summary>
		/// The animator controllers of one scene, loaded ahead by JuegoPrefabManager.
		/// </summary>
		public class SceneResourceCache
		{
			public RuntimeAnimatorController playerController;
			public RuntimeAnimatorController ballController;
		}

		private const int TEAM_SIZE = 11;
		private const string BALL_PREFAB = "Init/MatchBundles/Balls/Prefabs/JuegoBall.prefab";

		/// <summary>
		/// Fields are initialised from this value when an instance is built, so changing it only
		/// affects managers created afterwards.
		/// </summary>
		public static float defaultPlaySpeed = 1.0f;
		/// <summary>
		/// Static, so it is shared by every instance and lasts until ResetSceneCache.
		/// </summary>
		private static readonly HashSet<string> cachedSceneNames = new HashSet<string>();

		public bool isInit { get; private set; }
		public float speedPlayback = defaultPlaySpeed;
		public float eventSpeedPlayback = defaultPlaySpeed;
		public float currentPlaySpeed = defaultPlaySpeed;
		public PlayMode playMode = PlayMode.ContinuousPlay;
		public string currentSceneName { get; private set; }
		public MatchDef.MatchPhase currentScenePhase { get; private set; }

		private Transform ball;
		/// <summary>
		/// When set, this takes priority over the focus scene maps in
		/// GetInventoryIdFromJuegoPlayerId; it must then hold an entry for each side that is asked
		/// about.
		/// </summary>
		private Dictionary<MatchDef.TeamSide, Dictionary<int, int>> juegoPlayerIdToInventoryId;
		/// <summary>
		/// Keyed by scene slot from SceneSlot, not by juego id.
		/// </summary>
		private readonly Dictionary<int, JuegoPlayerLoadInfo> scenePlayers = new Dictionary<int, JuegoPlayerLoadInfo>();
		private readonly Dictionary<string, GameObject> effectCache = new Dictionary<string, GameObject>();
		private ScenePlayData playData;
		private int cutIndex;
		/// <summary>
		/// Seconds into the current cut, scaled by both play speeds; compared against cutLength.
		/// </summary>
		private float playTime;
		private float cutLength;
		private bool isPlaying;
		/// <summary>
		/// Starts true, so before any StartScene the manager reports itself finished.
		/// </summary>
		private bool isSceneFinish = true;
		private bool isForceTransition;
		private PauseType pause;

		/// <summary>
		/// The ball comes from the "MainPool" spawn pool, or is an empty object named JuegoBall
		/// when the prefab can't be loaded, so ball is never null after Create. SetParent puts it
		/// under go in both cases.
		/// </summary>
		public static JuegoSceneManager Create(GameObject go, Dictionary<MatchDef.TeamSide, List<CreateModelInfo>> createModelInfo,
			Dictionary<MatchDef.TeamSide, Dictionary<int, int>> juegoPlayerIdToInventoryId, bool isTraining)
		{
			JuegoSceneManager manager = go.AddComponent<JuegoSceneManager>();
			manager.juegoPlayerIdToInventoryId = juegoPlayerIdToInventoryId;
			GameObject prefab = BundleResource.Load<GameObject>(BALL_PREFAB);
			manager.ball = prefab != null ? SpawnPoolUtility.Spawn("MainPool", prefab, go.transform) : new GameObject("JuegoBall").transform;
			manager.ball.SetParent(go.transform);
			manager.isInit = true;
			return manager;
		}

		#region resources
		/// <summary>
		/// Both controllers sit in the scene's Controllers folder, for example
		/// ".../JuegoAnimations/&lt;scene&gt;/Controllers/PlayerController.controller". A
		/// controller that fails to load stays null, and StartCut then skips it.
		/// </summary>
		public static SceneResourceCache LoadSceneResource(string sceneName)
		{
			var cache = new SceneResourceCache();
			string path = "Init/MatchBundles/JuegoAnimations/" + sceneName + "/Controllers/";
			cache.playerController = BundleResource.Load<RuntimeAnimatorController>(path + "PlayerController.controller");
			cache.ballController = BundleResource.Load<RuntimeAnimatorController>(path + "BallController.controller");
			return cache;
		}

		/// <summary>
		/// Scenes needed up to the next summary; their bundles are fetched ahead.
		/// </summary>
		public static void SceneCache(string sceneName)
		{
			// HashSet.Add returns false for a name already present, so each scene's event object
			// is fetched at most once until the set is cleared.
			if (cachedSceneNames.Add(sceneName))
			{
				BundleResource.EnsureResourceExistsAsync(FrameEventManager.GetEventObjectPath(sceneName), () => { });
			}
		}

		public static void ResetSceneCache()
		{
			cachedSceneNames.Clear();
		}

		/// <summary>
		/// Prefers the controllers JuegoPrefabManager already holds, and loads them from the bundle
		/// only when that manager is absent or has no entry.
		/// </summary>
		private static SceneResourceCache GetSceneResource(string sceneName)
		{
			JuegoPrefabManager prefabManager = SingletonMono<JuegoPrefabManager>.instance;
			SceneResourceCache cache = prefabManager != null ? prefabManager.TryGetCachedJuegoSceneResource(sceneName) : null;
			return cache ?? LoadSceneResource(sceneName);
		}

		/// <summary>
		/// Loads each path once and then reuses the result, including a null result, which is
		/// stored and returned without loading again.
		/// </summary>
		public GameObject GetEffectCache(string path)
		{
			GameObject prefab;
			if (!effectCache.TryGetValue(path, out prefab))
			{
				prefab = BundleResource.Load<GameObject>(path);
				effectCache[path] = prefab;
			}
			return prefab;
		}
		#endregion

		#region players
		public void SetInventoryIdFromJuegoPlayerId(Dictionary<MatchDef.TeamSide, Dictionary<int, int>> map)
		{
			juegoPlayerIdToInventoryId = map;
		}

		/// <summary>
		/// Offense means the user's team attacks, and any other phase means the opponent does.
		/// </summary>
		private static MatchDef.TeamSide AttackingTeam(MatchDef.MatchPhase phase)
		{
			return phase == MatchDef.MatchPhase.Offense ? MatchDef.TeamSide.Player : MatchDef.TeamSide.Opponent;
		}

		private static MatchDef.TeamSide Other(MatchDef.TeamSide teamSide)
		{
			return teamSide == MatchDef.TeamSide.Player ? MatchDef.TeamSide.Opponent : MatchDef.TeamSide.Player;
		}

		/// <summary>
		/// The attacking team takes slots 0-10 and the other team 11-21. In a Defense scene, juego
		/// id 2 of the Player side goes to slot 13.
		/// </summary>
		private int SceneSlot(MatchDef.TeamSide teamSide, int juegoPlayerId)
		{
			return teamSide == AttackingTeam(currentScenePhase) ? juegoPlayerId : juegoPlayerId + TEAM_SIZE;
		}

		/// <summary>
		/// The focus scene being played, from the current scenario of TurnSummary.
		/// </summary>
		private FocusScene CurrentFocusScene()
		{
			// The scene is found by comparing each focus scene's id, as a string, with
			// currentSceneName, so it only resolves after StartCut has set that name.
			TurnSummary turnSummary = SingletonMono<TurnSummary>.instance;
			FocusSequence sequence = turnSummary == null ? null : turnSummary.GetScenarioFocusSequence(turnSummary.currentScenario);
			return sequence == null || sequence.focusScenes == null ? null : sequence.focusScenes.Find(s => s.id.ToString() == currentSceneName);
		}

		public int GetInventoryIdFromJuegoPlayerId(MatchDef.TeamSide teamSide, int juegoPlayerId)
		{
			// Returns -1 when the id is in neither source. In the fallback, the focus scene's map
			// gives a position id, and MatchWork turns that into an inventory id.
			int value;
			if (juegoPlayerIdToInventoryId != null)
			{
				return juegoPlayerIdToInventoryId[teamSide].TryGetValue(juegoPlayerId, out value) ? value : -1;
			}
			FocusScene scene = CurrentFocusScene();
			Dictionary<int, int> fsIdToPosId = scene == null ? null : teamSide == MatchDef.TeamSide.Player ? scene.userPlayerFSIdToPosId : scene.opponentPlayerFSIdToPosId;
			return fsIdToPosId != null && fsIdToPosId.TryGetValue(juegoPlayerId, out value) ? SingletonMono<MatchWork>.instance.GetInventoryId(teamSide, value) : -1;
		}

		public int GetJuegoPlayerIdFromInventoryId(MatchDef.TeamSide teamSide, int inventoryId)
		{
			// Tries juego ids 0-10 in turn, so the first id that maps to the inventory id is the
			// one returned.
			for (int id = 0; id < TEAM_SIZE; id++)
			{
				if (GetInventoryIdFromJuegoPlayerId(teamSide, id) == inventoryId)
				{
					return id;
				}
			}
			return -1;
		}

		/// <summary>
		/// The player's slot in the formation as its shirt number: 1-11 for starters, 12 on for
		/// substitutes, -1 when not in the deck.
		/// </summary>
		public static int GetUniformNumber(MatchDef.TeamSide teamSide, int inventoryId)
		{
			// A position missing from the formation's array makes IndexOf return -1, so the result
			// is 0. The first substitute gets 12, the second 13.
			Deck deck = SingletonMono<MatchWork>.instance.GetUseDeck(teamSide);
			int positionId;
			if (deck == null)
			{
				return -1;
			}
			if (deck.playersInvIdToPositions.TryGetValue(inventoryId, out positionId))
			{
				return Array.IndexOf(DeckProxy.FormationPositions(deck.formationId), positionId) + 1;
			}
			int sub = deck.substitutesByInvId == null ? -1 : deck.substitutesByInvId.IndexOf(inventoryId);
			return sub < 0 ? -1 : TEAM_SIZE + 1 + sub;
		}

		public JuegoPlayerLoadInfo SearchTargetPlayer(MatchDef.TeamSide teamSide, int juegoPlayerId)
		{
			JuegoPlayerLoadInfo info;
			return scenePlayers.TryGetValue(SceneSlot(teamSide, juegoPlayerId), out info) ? info : null;
		}

		public JuegoPlayerLoadInfo SearchTargetPlayer(MatchDef.MatchPhase phase, int juegoPlayerId)
		{
			JuegoPlayerLoadInfo info;
			// When the asked phase's attacking team differs from the scene's, the id is moved to
			// the other half by adding 11 modulo 22. Id 3 becomes slot 14 and id 14 becomes slot
			// 3.
			int slot = AttackingTeam(phase) == AttackingTeam(currentScenePhase) ? juegoPlayerId : (juegoPlayerId + TEAM_SIZE) % (TEAM_SIZE * 2);
			return scenePlayers.TryGetValue(slot, out info) ? info : null;
		}

		public Transform GetPlayerTransform(MatchDef.MatchPhase phase, int juegoPlayerId, HumanBodyBones bone)
		{
			JuegoPlayerLoadInfo info = SearchTargetPlayer(phase, juegoPlayerId);
			if (info == null)
			{
				return null;
			}
			// Falls back to the model's root transform when there is no animator or the rig lacks
			// that bone.
			Transform boneTransform = info.animator != null ? info.animator.GetBoneTransform(bone) : null;
			return boneTransform != null ? boneTransform : info.playerObject.transform;
		}

		/// <summary>
		/// Places the players of both teams in the scene's slots: each gets its cached model and
		/// the scene's player controller.
		/// </summary>
		private void LoadScenePlayers(SceneResourceCache resource)
		{
			// Players from the previous cut are dropped first, so only the current cut's players
			// remain, and none remain at all when the cache manager is missing.
			scenePlayers.Clear();
			PlayerModeCacheManager cacheManager = SingletonMono<PlayerModeCacheManager>.instance;
			if (cacheManager == null)
			{
				return;
			}
			PlayerProxy.UniformMode mode = PlayerProxy.GetUniformMode(SingletonMono<MatchProxy>.instance.matchType);
			foreach (MatchDef.TeamSide teamSide in new[] { MatchDef.TeamSide.Player, MatchDef.TeamSide.Opponent })
			{
				bool isOwn = teamSide == MatchDef.TeamSide.Player;
				MatchDef.Side side = isOwn ? MatchDef.Side.Home : MatchDef.Side.Away;
				Deck deck = SingletonMono<MatchWork>.instance.GetUseDeck(teamSide);
				for (int id = 0; id < TEAM_SIZE; id++)
				{
					int inventoryId = GetInventoryIdFromJuegoPlayerId(teamSide, id);
					Player player = MatchDef.GetPlayer(teamSide, inventoryId);
					int positionId;
					// A slot is skipped when it has no player, no deck, or a player who has no
					// position in the deck.
					if (player == null || deck == null || !deck.playersInvIdToPositions.TryGetValue(inventoryId, out positionId))
					{
						continue;
					}
					// The cache key combines ownership, config id, side, whether the position id
					// is 0, the uniform mode and the shirt number from GetUniformNumber.
					string key = cacheManager.GetCacheKey(isOwn, player.id, side, positionId == 0, mode, GetUniformNumber(teamSide, inventoryId));
					GameObject model = cacheManager.GetModel(teamSide, key);
					if (model == null)
					{
						continue;
					}
					var info = new JuegoPlayerLoadInfo();
					info.side = side;
					info.isUnique = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id).isUnique;
					info.playerObject = model;
					info.animator = model.GetComponent<Animator>();
					// Without a scene player controller the model keeps whatever controller it
					// already had.
					if (info.animator != null && resource.playerController != null)
					{
						info.animator.runtimeAnimatorController = resource.playerController;
					}
					scenePlayers[SceneSlot(teamSide, id)] = info;
				}
			}
		}
		#endregion

		#region ball
		public Transform GetBall()
		{
			return ball;
		}

		public bool IsExistBall()
		{
			return ball != null && ball.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// Hands the ball from its animation to physics (after it went into a goal).
		/// </summary>
		public void ChangePhysicalBall()
		{
			// Disabling the animator stops it writing the ball's transform, so the rigidbody can
			// move it. StartCut enables the animator again on the next cut.
			Animator animator = ball.GetComponent<Animator>();
			if (animator != null)
			{
				animator.enabled = false;
			}
			Rigidbody body = ball.GetComponent<Rigidbody>();
			if (body != null)
			{
				body.isKinematic = false;
				body.useGravity = true;
			}
		}
		#endregion

		#region playback
		public void StartScene(ScenePlayData playData)
		{
			this.playData = playData;
			// The phase is set before StartCut because the events and SceneSlot read
			// currentScenePhase.
			currentScenePhase = playData.phase;
			isSceneFinish = false;
			isForceTransition = false;
			isPlaying = true;
			gameObject.SetActive(true);
			StartCut(0);
		}

		/// <summary>
		/// Loads the cut's scene: its events, camera, ball and players; the cut lasts as long as the
		/// longest of its clips.
		/// </summary>
		private void StartCut(int index)
		{
			cutIndex = index;
			playTime = 0.0f;
			// The index is not range checked. StartScene passes 0 and NextCut only passes an index
			// below the list count.
			ScenePlayData.CutScene cut = playData.cutSceneList[index];
			currentSceneName = cut.sceneName;
			SceneResourceCache resource = GetSceneResource(cut.sceneName);
			FrameEventManager.instance.LoadEvent(cut.sceneName);
			FrameEventManager.instance.StartEvent(currentScenePhase);
			CameraEventManager.instance.LoadEvent(cut.sceneName);
			CameraEventManager.instance.StartEvent(currentScenePhase, playData.isReverseCamera, cut.isUnique, playData.isUniquAutoCheck);
			Animator ballAnimator = ball.GetComponent<Animator>();
			if (ballAnimator != null && resource.ballController != null)
			{
				ballAnimator.enabled = true;
				ballAnimator.runtimeAnimatorController = resource.ballController;
			}
			LoadScenePlayers(resource);
			cutLength = 0.0f;
			// The cut ends with its longest clip; clips of 2.5 s and 3.0 s give a 3.0 s cut. With
			// neither controller the length stays 0, and the next UpdateScene moves on at once.
			foreach (RuntimeAnimatorController controller in new[] { resource.playerController, resource.ballController })
			{
				if (controller == null) continue;
				foreach (AnimationClip clip in controller.animationClips)
				{
					cutLength = Mathf.Max(cutLength, clip.length);
				}
			}
		}

		public void UpdateScene()
		{
			// The camera events keep updating while JuegoAnimation is paused; only frame events
			// and the cut clock stop.
			if (!isPlaying || playMode == PlayMode.Pause)
			{
				return;
			}
			if ((pause & PauseType.FrameEvent) == 0)
			{
				FrameEventManager.instance.UpdateEvent();
			}
			CameraEventManager.instance.UpdateEvent();
			if ((pause & PauseType.JuegoAnimation) != 0)
			{
				return;
			}
			// At a deltaTime of 0.02, currentPlaySpeed 1 and speedPlayback 2, the clock gains 0.04
			// per frame, so a 3.0 s cut lasts about 75 frames.
			playTime += Time.deltaTime * currentPlaySpeed * speedPlayback;
			if (playTime >= cutLength || isForceTransition)
			{
				NextCut();
			}
		}

		private void NextCut()
		{
			// A forced transition ends the scene instead of starting the remaining cuts. After the
			// last cut, the scene ends the same way.
			if (!isForceTransition && cutIndex + 1 < playData.cutSceneList.Count)
			{
				StartCut(cutIndex + 1);
				return;
			}
			isPlaying = false;
			isSceneFinish = true;
		}

		public void SkipCutScene()
		{
			if (isPlaying)
			{
				NextCut();
			}
		}

		/// <summary>
		/// Ends the running scene at once, so the caller moves on.
		/// </summary>
		public void ForceTransition()
		{
			isForceTransition = true;
		}

		/// <summary>
		/// True as soon as ForceTransition is called, before UpdateScene has run NextCut.
		/// </summary>
		public bool IsTransisionOK()
		{
			return isSceneFinish || isForceTransition;
		}

		public bool IsSceneFinish()
		{
			return isSceneFinish;
		}

		public void EndScene()
		{
			isPlaying = false;
			isSceneFinish = true;
			// Clearing the slots leaves HideUI and SetPause with no players to act on until the
			// next cut loads them.
			scenePlayers.Clear();
		}

		/// <summary>
		/// Hides the focus scene while the summary is shown.
		/// </summary>
		public void HideUI()
		{
			foreach (JuegoPlayerLoadInfo info in scenePlayers.Values)
			{
				info.playerObject.SetActive(false);
			}
		}

		public void SetPause(bool flag, PauseType pauseType)
		{
			// Sets or clears only the given bits. With FrameEvent and JuegoAnimation set,
			// SetPause(false, JuegoAnimation) leaves FrameEvent, and the player animators return
			// to currentPlaySpeed times speedPlayback.
			pause = flag ? pause | pauseType : pause & ~pauseType;
			float speed = (pause & PauseType.JuegoAnimation) != 0 ? 0.0f : currentPlaySpeed * speedPlayback;
			foreach (JuegoPlayerLoadInfo info in scenePlayers.Values)
			{
				if (info.animator != null) info.animator.speed = speed;
			}
		}

		public bool IsPause()
		{
			return pause != PauseType.None;
		}

		/// <summary>
		/// This does not touch the animators' speed, which is only set again by the next SetPause.
		/// </summary>
		public void SetPlaySpeed(float speed)
		{
			currentPlaySpeed = speed;
		}
		#endregion
	}
}
