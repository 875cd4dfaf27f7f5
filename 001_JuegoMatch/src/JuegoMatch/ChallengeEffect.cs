/*
 * Plays the challenge ("kadai") presentation for one match player as a component added to a
 * GameObject. It spawns prefab effects on the player and the ball, slows or stops match playback,
 * shows kadai UI and navigator messages, then restores speed and removes itself. Create adds the
 * component, and Init takes the effect type, trigger action and rarity from one of three sources:
 * GameConfig debug settings, server FocusSceneKadai data, or an explicit EffectSetting. Update
 * runs a Step state machine every frame. It waits in WaitTrigger until SetTrigger moves it to
 * ChallengeHerald, then branches by PlayerEffectType into the occurrence, progress, achievement or
 * firing steps. The fields timer, isShowKadaiStop, isDispNavi and isStartFiringCheck are set by UI
 * callbacks and polled by Update to decide when a step may finish.
 */
using UnityEngine;
using System.Collections.Generic;

using Torravan;

using Kadai = FOX3api.Kadai;
using ConfigKadaiItem = FOX3api.ConfigKadaiItem;

namespace JuegoMatch
{
	/// <summary>
	/// One instance handles one presentation and removes itself in Step.End, so every new
	/// presentation needs a new Create call.
	/// </summary>
	public class ChallengeEffect : PlayerEffectBase
	{
		/// <summary>
		/// SetTrigger uses this id in place of the supplied message ids when a player-side firing
		/// happens while TutorialProxy.IsFiringMessage is still false.
		/// </summary>
		private const int firstFiringMessageId = 64;

		/// <summary>
		/// GetEffectPath clamps rarity to MIN_RARITY..MAX_RARITY before putting it into a prefab
		/// name, so a rarity of 7 builds the same name as 4.
		/// </summary>
		public const int MAX_RARITY = 4;	// max rarity.
		public const int MIN_RARITY = 1;	// min rarity.
		
		/// <summary>
		/// Helald through Firing pick the branches in Update, SetEffect and GetEffectPath.
		/// TrainingOpen, TrainingClose and Num have no case there, so in Update they reach the
		/// default branches that log an error.
		/// </summary>
		public enum PlayerEffectType
		{
			Helald = 0,
			Occurrence,
			Progression, // 進行中
			Achievement, // クリア！
			Firing, // 発火時の条件クリア
			TrainingOpen,
			TrainingClose,
			Num,
		}

		/// <summary>
		/// Normal order is Init, WaitTrigger, ChallengeHerald, then one of the Challenge* steps by
		/// effect type, then BallEffect or End. Init may jump straight to End when there is nothing
		/// to show.
		/// </summary>
		private enum Step
		{
			Init = 0,
			ChallengeHerald,
			WaitTrigger,
			ChallengeOccurrence,
			ChallengeProgress,
			ChallengeAchievement,
			ChallengeFiring,
			BallEffect,
			End,
		}

		private Step step = Step.Init;
		/// <summary>
		/// Init replaces this list with eventJson.juegoPlayerId, so both names refer to the same
		/// list object. ServerEffectSetting's write to element 0 is therefore visible through
		/// eventJson as well.
		/// </summary>
		private List<int> juegoPlayerId = new List<int>{10};
		private MatchDef.TeamSide teamSide;
		private MatchDef.MatchPhase phase;
		private EventJson eventJson;
		private string playerName;
		private PlayerEffectType playerEffectType;
		private Timer timer;
		/// <summary>
		/// Default timer length in seconds for Occurrence, for Progression without an
		/// EffectSetting, and for Achievement without an EffectSetting.
		/// </summary>
		private float kadaiTime = 2.5f;
		/// <summary>
		/// A negative id means no kadai. The DispKadai* methods then return NoAction and show no
		/// UI.
		/// </summary>
		private int kadaiId = -1;
		/// <summary>
		/// Holds the objects made by CreateNormalEffect and AddEffectLight. DestroyEffect destroys
		/// every entry but never clears the list, so later entries sit beside destroyed ones, which
		/// SetPause skips through its null check.
		/// </summary>
		private List<GameObject> effectList = new List<GameObject>();

		private BallEffect ballEffect;
		private ChallengeAutoDestroyEffect heraldEffect;
		private ChallengeAutoDestroyEffect progressEffect;
		public Timer kadaiTimer;
		/// <summary>
		/// When true, the Progress step, the Firing step, and the Achievement step with an
		/// EffectSetting all finish without waiting for timer. Init resets it to false.
		/// </summary>
		private bool isIgnoreStop = false;

		/// <summary>
		/// Records the last effect built by CreateNormalEffect so that UpdateEffectPosition can
		/// keep it under the player. center and bottom are optional children found at "null/center"
		/// and "null/bottom".
		/// </summary>
		public class CurrentEffect
		{
			public GameObject playerEffect;
			public Transform playerTrans;
			public Transform center;
			public Transform bottom;
			
		}
		private CurrentEffect currentEffect;

		/// <summary>
		/// Only DebugEffectSetting fills this. The Firing branch of Update reads it in place of the
		/// server scene data when isCheckChallengeEffect is set.
		/// </summary>
		private List<FOX3api.FocusSceneKadai> focusSceneKadais = null;
		/// <summary>
		/// Decides whether StartBallEffect spawns a ball effect; only SHOOT, PASS and DRIBBLE do.
		/// </summary>
		private FOX3api.ConfigPlayerPrimaryParameter triggerAction;
		private int rarity;

		private static readonly string effectPathBase = "Init/MatchBundles/EffectsNew/Prefab";
		private static readonly string scaleEffectPathBase = "Init/MatchBundles/EffectsNew/Prefab/ScalePrefab";
		/// <summary>
		/// Prefab name prefix by team side, used by every fallback branch of GetEffectPath.
		/// </summary>
		private static readonly Dictionary<MatchDef.TeamSide, string> effectPrefix = new Dictionary<MatchDef.TeamSide, string>()
		{
			{MatchDef.TeamSide.Player, "OWN"},
			{MatchDef.TeamSide.Opponent, "ENE"},
		};

		/// <summary>
		/// Light prefab per team side, loaded by AddEffectLight for the occurrence and achievement
		/// effects.
		/// </summary>
		private static readonly Dictionary<MatchDef.TeamSide, string> lightPrfPath = new Dictionary<MatchDef.TeamSide, string>()
		{
			{MatchDef.TeamSide.Player, "Init/MatchBundles/EffectsNew/Light/OWN_light.prefab"},
			{MatchDef.TeamSide.Opponent, "Init/MatchBundles/EffectsNew/Light/ENE_light.prefab"},
		};

		/// <summary>
		/// Builds a prefab path from a base folder plus a name. Non-empty GameConfig prefab names
		/// override the generated name, checked in this order: the herald/progress name, the
		/// occurrence/achievement name, then the ball name. The name is the side prefix plus a type
		/// code plus the clamped rarity. The param argument does not take part.
		/// </summary>
		public static string GetEffectPath(MatchDef.TeamSide teamSide, PlayerEffectType playerEffectType, FOX3api.ConfigPlayerPrimaryParameter param
		                                   , int rarity, bool isBall, bool isScale = false)
		{
			rarity = Mathf.Clamp(rarity, MIN_RARITY, MAX_RARITY);

			string path = effectPathBase + "/";
			// isScale only swaps the base folder; the naming rules stay the same.
			if(isScale)
			{
				path = scaleEffectPathBase + "/";
			}

			string ext = ".prefab";
			// These overrides ignore side and rarity, so while one is set every team and rarity
			// loads that same prefab.
			if(playerEffectType == PlayerEffectType.Helald || playerEffectType == PlayerEffectType.Progression)
			{
				if(!string.IsNullOrEmpty(GameConfig.juegoMatchConfig.hpEffectPrefabName))
				{
					path += GameConfig.juegoMatchConfig.hpEffectPrefabName + ext;
					return path;
				}
			}
			if(playerEffectType == PlayerEffectType.Occurrence || playerEffectType == PlayerEffectType.Achievement)
			{
				if(!string.IsNullOrEmpty(GameConfig.juegoMatchConfig.oaEffectPrefabName))
				{
					path += GameConfig.juegoMatchConfig.oaEffectPrefabName + ext;
					return path;
				}
			}
			// Checked after the type overrides, so a set oaEffectPrefabName wins over
			// ballEffectPrefabName for Achievement even when isBall is true.
			if(isBall)
			{
				if(!string.IsNullOrEmpty(GameConfig.juegoMatchConfig.ballEffectPrefabName))
				{
					path += GameConfig.juegoMatchConfig.ballEffectPrefabName + ext;
					return path;
				}
			}

			// Example: Player side, Occurrence, rarity 7, no overrides, not scaled. The clamp
			// gives 4, and the path is "Init/MatchBundles/EffectsNew/Prefab/OWN_H_N04.prefab".
			switch(playerEffectType)
			{
			case PlayerEffectType.Helald:		// Herald
				path += effectPrefix[teamSide] + "_F_N00" + ext;
				break;
			case PlayerEffectType.Occurrence:		// Occurrence
				path += effectPrefix[teamSide] + "_H_N0" + rarity + ext;
				break;
			case PlayerEffectType.Progression:		// Progress表示
				// Progression has only three prefab levels, so rarity 4 is clamped again to 3,
				// giving names such as "ENE_P_N03.prefab".
				rarity = Mathf.Clamp(rarity, MIN_RARITY, MIN_RARITY + 2);
				path += effectPrefix[teamSide] + "_P_N0" + rarity + ext;
				break;
			case PlayerEffectType.Achievement:
				// Ball effects use the plain name; the player-side variant adds "_2", for example
				// "OWN_A_N02_2.prefab".
				if(isBall)
				{
					path += effectPrefix[teamSide] + "_A_N0" + rarity + ext;
				}
				else
				{
					path += effectPrefix[teamSide] + "_A_N0" + rarity + "_2" + ext;
				}
				break;
			// Firing resolves to the same prefab names as Achievement.
			case PlayerEffectType.Firing:		// firing condition achievement
				if(isBall)
				{
					path += effectPrefix[teamSide] + "_A_N0" + rarity + ext;
				}
				else
				{
					path += effectPrefix[teamSide] + "_A_N0" + rarity + "_2" + ext;
				}
				break;
			}
			return path;
		}

		/// <summary>
		/// Init runs inside Create, before the first Update, so all fields and any early Step.End
		/// are already set when the state machine first runs.
		/// </summary>
		public static ChallengeEffect Create(GameObject go,
		                              MatchDef.TeamSide teamSide,
		                              MatchDef.MatchPhase phase,
		                              EventJson eventJson,
		                              EffectSetting effectSetting,
		                              FOX3api.FocusSceneKadai fsk = null)
		{
			ChallengeEffect ret = go.AddComponent<ChallengeEffect>();
			ret.Init(teamSide, phase, eventJson, effectSetting, fsk);
			return ret;
		}

		/// <summary>
		/// Builds a debug presentation from GameConfig.juegoMatchConfig. playerName is looked up
		/// with the side passed to Create, because teamSide is replaced by gC.teamSide only
		/// afterwards.
		/// </summary>
		private void DebugEffectSetting()
		{
			// Clearing IsFiringMessage makes SetTrigger substitute the first-firing message on the
			// next player-side firing.
			if(GameConfig.juegoMatchConfig.isCheckFirstFiring)
			{
				TutorialProxy tutorialProxy = SingletonMono<TutorialProxy>.instance;
				tutorialProxy.IsFiringMessage = false;
			}
			
			int invId = Torravan.SingletonMono<JuegoSceneManager>.instance.GetInventoryIdFromJuegoPlayerId(teamSide, juegoPlayerId[0]);
			if(effectSetting == null)
			{
				MatchPlayerData playerData = Torravan.SingletonMono<MatchWork>.instance.matchPlayerData[teamSide][invId];
				playerName = playerData.configPlayer.name;
			}
			else
			{
				playerName = "dummy";
			}
			
			MatchConfig gC = GameConfig.juegoMatchConfig;
			teamSide = gC.teamSide;
			
			playerEffectType = (PlayerEffectType)gC.playerEffectType;
			kadaiId = -1;
			ServerMasterDatabase masterDatabase = ServerMasterData.GetDatabase();
			// Takes the first master kadai item, skipping id 0, whose category matches the
			// configured trigger action. The category mapping is the same as Init's: "1" PASS, "2"
			// DRIBBLE, "3" SHOOT, "4" MARK, "5" INTERCEPT. If nothing matches, kadaiId stays -1
			// and no kadai UI is shown.
			foreach(ConfigKadaiItem item in masterDatabase.ConfigKadaiSystem.configKadaiItem)
			{
				if(item.id == 0) continue;
				switch (item.category)
				{
				case "3": if (gC.triggerAction == FOX3api.ConfigPlayerPrimaryParameter.SHOOT) kadaiId = item.id; break;
				case "1": if (gC.triggerAction == FOX3api.ConfigPlayerPrimaryParameter.PASS) kadaiId = item.id; break;
				case "2": if (gC.triggerAction == FOX3api.ConfigPlayerPrimaryParameter.DRIBBLE) kadaiId = item.id; break;
				case "5": if (gC.triggerAction == FOX3api.ConfigPlayerPrimaryParameter.INTERCEPT) kadaiId = item.id; break;
				case "4": if (gC.triggerAction == FOX3api.ConfigPlayerPrimaryParameter.MARK) kadaiId = item.id; break;
				}
				// kadaiId starts at -1, so this stops the loop at the first match.
				if(kadaiId >= 0) break;
			}
			
			// Wraps the debug choice in a single FocusSceneKadai so that the Firing step can treat
			// it like server data.
			FOX3api.FocusSceneKadai fsk = new FOX3api.FocusSceneKadai();
			fsk.kadaiId = kadaiId;
			if(teamSide == MatchDef.TeamSide.Player) fsk.side = FOX3api.GoalSide.USER;
			else fsk.side = FOX3api.GoalSide.OPPONENT;
			switch(playerEffectType)
			{
			case PlayerEffectType.Helald: fsk.kadaiEffect = FOX3api.KadaiEffect.HERALD; break;
			case PlayerEffectType.Occurrence: fsk.kadaiEffect = FOX3api.KadaiEffect.OCCURRENCE; break;
			case PlayerEffectType.Progression: fsk.kadaiEffect = FOX3api.KadaiEffect.PROGRESSING; break;
			case PlayerEffectType.Achievement: fsk.kadaiEffect = FOX3api.KadaiEffect.ACHIEVEMENT; break;
			case PlayerEffectType.Firing: fsk.kadaiEffect = FOX3api.KadaiEffect.FIRING; break;
			}
			
			focusSceneKadais = new List<FOX3api.FocusSceneKadai>();
			focusSceneKadais.Add(fsk);
		}

		/// <summary>
		/// Uses the scene manager's effect cache first and loads from the bundle only on a cache
		/// miss.
		/// </summary>
		private GameObject LoadEffectPrefab(string path)
		{
			GameObject prefab = Torravan.SingletonMono<JuegoSceneManager>.instance.GetEffectCache(path);
			if(prefab == null)
			{
				prefab = BundleResource.Load<GameObject>(path);
			}
			return prefab;
		}

		/// <summary>
		/// Finds the focus scene in the current scenario whose id, as a string, equals the current
		/// scene name and returns its kadai list. It returns null when TurnSummary, the sequence or
		/// a matching scene with a list is missing.
		/// </summary>
		public static List<FOX3api.FocusSceneKadai> GetFocusSceneKadais()
		{
			if(Torravan.SingletonMono<TurnSummary>.instance == null) return null;
			FOX3api.FocusSequence fs = Torravan.SingletonMono<TurnSummary>.instance.GetCurrentScenarioFocusSequence();
			if(fs == null)
			{
				return null;
			}
			
			string sceneName = Torravan.SingletonMono<JuegoSceneManager>.instance.currentSceneName;
			for(int i = 0; i < fs.focusScenes.Count; i++)
			{
				FOX3api.FocusScene fscene = fs.focusScenes[i];
				if(fscene.id.ToString() == sceneName && (fscene.focusSceneKadais != null))
				{
					return fscene.focusSceneKadais;
				}
			}
			return null;
		}

		//サーバーに記載されたエフェクトをセットする
		private bool ServerEffectSetting(FOX3api.FocusSceneKadai fsk)
		{
			if(fsk == null || fsk.kadaiEffect == FOX3api.KadaiEffect.HERALD) return true; // 何もしない終了
			
			MatchDef.TeamSide ts = MatchDef.TeamSide.Player;
			if(fsk.side == FOX3api.GoalSide.OPPONENT) ts = MatchDef.TeamSide.Opponent;
			// The chain is side, then inventory id from the kadai position id, then juego player
			// id. Any negative result aborts before any field is changed.
			int invId = Torravan.SingletonMono<MatchWork>.instance.GetInventoryId(ts, fsk.kadaiPlayerPosId);
			if(invId < 0) return true; // 何もしない終了
			
			int jplayerid = Torravan.SingletonMono<JuegoSceneManager>.instance.GetJuegoPlayerIdFromInventoryId(ts, invId);
			if(jplayerid < 0) return true; // 何もしない終了
			
			juegoPlayerId[0] = jplayerid;
			kadaiId = fsk.kadaiId;
			
			// The master item replaces the GameConfig triggerAction and rarity that Init set
			// earlier.
			FOX3api.ConfigKadaiItem configKadaiItem = Torravan.SingletonMono<KadaiProxy>.instance.GetConfigKadaiItemById(kadaiId);
			if(configKadaiItem == null)
			{
				DebugUtils.LogWarning("Invalid kadaiId " + kadaiId + " PlayerEffectType:" + fsk.kadaiEffect + " juegoPlayerId:" + juegoPlayerId[0]);
				return true; // 何もしない終了
			}
			triggerAction = configKadaiItem.triggerAction;
			rarity = configKadaiItem.rarity;
			
			DebugUtils.Assert(juegoPlayerId[0] == eventJson.juegoPlayerId[0],
			                  "KadaiScene.juegoPlayerId : " + jplayerid + " != eventJson.juegoPlayerId : " + eventJson.juegoPlayerId[0], DebugUtils.Hockey.SEND_ALWAYS);
			
			switch(fsk.kadaiEffect)
			{
			case FOX3api.KadaiEffect.HERALD:		/// ヘラルド
			case FOX3api.KadaiEffect.OCCURRENCE: playerEffectType = PlayerEffectType.Occurrence; break;	/// Occurrence
			case FOX3api.KadaiEffect.PROGRESSING: playerEffectType = PlayerEffectType.Progression; break;	/// 進行中
			case FOX3api.KadaiEffect.ACHIEVEMENT: 	/// グリクリ
				playerEffectType = PlayerEffectType.Achievement; break;
			case FOX3api.KadaiEffect.FIRING: 	/// 発火
				playerEffectType = PlayerEffectType.Firing;	/// 発火
				break;
			}

			// The displayed name is the configured short name of the player resolved for this side
			// and inventory id.
			FOX3api.Player player = GetPlayer(ts, invId);
			FOX3api.ConfigPlayer configPlayer = Torravan.SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id);
			playerName = configPlayer.nameShort;

			return false;
		}

		/// <summary>
		/// Player-side players come from the local roster; opponent players are looked up in the
		/// currently selected opponent's list.
		/// </summary>
		private FOX3api.Player GetPlayer(MatchDef.TeamSide teamSide, int invId)
		{
			if(teamSide == MatchDef.TeamSide.Player)
			{
				return (PlayerProxy.instance.GetLocalPlayer(invId));
			}
			else
			{
				FOX3api.Players players = Torravan.SingletonMono<MatchProxy>.instance.GetSelectOpponent().players;
				return (PlayerAPIUtility.GetUsersPlayer(players, invId));
			}
		}
		
		/// <summary>
		/// Precedence for the settings: the debug config when isCheckChallengeEffect is set, then
		/// server data when effectSetting is null, otherwise the EffectSetting values. The
		/// GameConfig triggerAction and rarity remain only if none of these overwrites them.
		/// </summary>
		private void Init(MatchDef.TeamSide teamSide
		                  , MatchDef.MatchPhase phase
		                  , EventJson eventJson
		                  , EffectSetting effectSetting
		                  , FOX3api.FocusSceneKadai fsk) 
		{
			this.teamSide = teamSide;
			this.phase = phase;
			this.eventJson = eventJson;
			juegoPlayerId = eventJson.juegoPlayerId;
			this.effectSetting = effectSetting;

			triggerAction = FOX3api.ConfigPlayerPrimaryParameter.SHOOT;
			
			isIgnoreStop = false;

			triggerAction = GameConfig.juegoMatchConfig.triggerAction;	// gameconfigからとってくる.
			rarity = GameConfig.juegoMatchConfig.kadaiRarity;	// gameconfigからとってくる.
			
			if(GameConfig.juegoMatchConfig.isCheckChallengeEffect)
			{
				DebugEffectSetting();
			}
			else
			{
				if(effectSetting == null)
				{
					if(this.ServerEffectSetting(fsk))
					{
						step = Step.End;
					}
				}
				else
				{
					playerEffectType = effectSetting.playerEffectType;
					// An empty category means the EffectSetting carries its own triggerAction.
					// Otherwise the category string is mapped, and an unknown string keeps SHOOT.
					if(string.IsNullOrEmpty(effectSetting.category))
					{
						triggerAction = effectSetting.triggerAction;
					}
					else
					{
						// デフォルト
						triggerAction = FOX3api.ConfigPlayerPrimaryParameter.SHOOT;
						switch(effectSetting.category)
						{
						case "1": triggerAction = FOX3api.ConfigPlayerPrimaryParameter.PASS; break;
						case "2": triggerAction = FOX3api.ConfigPlayerPrimaryParameter.DRIBBLE; break;
						case "3": triggerAction = FOX3api.ConfigPlayerPrimaryParameter.SHOOT; break;
						case "4": triggerAction = FOX3api.ConfigPlayerPrimaryParameter.MARK; break;
						case "5": triggerAction = FOX3api.ConfigPlayerPrimaryParameter.INTERCEPT; break;
						}
					}
					rarity = effectSetting.rarity;
				}
			}
		}

		/// <summary>
		/// Occurrence and Achievement effects sit on the ground (y = 0); every other type uses the
		/// transform's full position.
		/// </summary>
		public static Vector3 CalculatePlayerEffectPosition(Transform playerTransform, PlayerEffectType effectType)
		{
			switch(effectType)
			{
			case PlayerEffectType.Helald:	// Heraldメーター 
				return playerTransform.position;
			
			case PlayerEffectType.Occurrence:	// Occurrence カウントアップ
				Vector3 pos = playerTransform.position;
				pos.y = 0f;	// 高さは0にする
				return pos;
			
			case PlayerEffectType.Progression:	// 進行中 OWN_stoneMarker_loop = Progressing
				return playerTransform.position;
			
			case PlayerEffectType.Achievement:	// クリア！ OWN_stoneMarker_break = Achiebement
				Vector3 pos2 = playerTransform.position;
				pos2.y = 0f;	// 高さは0にする
				return pos2;
				
			case PlayerEffectType.Firing:			// 発火時 OWN_FireEffect_Mid / OWN_FireEffect_End
				return playerTransform.position;
			
			default:
				return playerTransform.position;
			}
		}

		/// <summary>
		/// Runs at the start of every Update so the current effect follows the tracked hip bone.
		/// The circle and bottom child are placed at ground height, while center keeps the hips'
		/// real height.
		/// </summary>
		private void UpdateEffectPosition()
		{
			if(currentEffect == null) return;
			if(currentEffect.playerEffect == null || currentEffect.playerTrans == null) return;	// 消え行くだけも.
			
			Vector3 pos = currentEffect.playerTrans.position;	//キャラクターのTransform
			pos.y = 0f;	// 高さは0にする
			currentEffect.playerEffect.transform.position = pos;	//サークルをキャラクターの位置に
			
			// もし重なるとき.
			if(currentEffect.center != null && currentEffect.bottom != null)
			{
				currentEffect.center.position = currentEffect.playerTrans.position;	//真ん中の位置をキャラクターの真下に
				currentEffect.bottom.position = pos;	//真ん中のトランスフォームをキャラクターに
			}
		}

		void Update()
		{
			UpdateEffectPosition();
			
			switch(step)
			{
			// Herald, Occurrence and Firing do nothing here. Progression shows the progress UI at
			// once, and Achievement fades the light out before the trigger. After the switch the
			// step is always set to WaitTrigger.
			case Step.Init:
				switch(playerEffectType)
				{
				case PlayerEffectType.Helald:
					// ハラルドセットだけしか鳴らせないので、もうエンドして良い
					step = Step.End;
					break;
				case PlayerEffectType.Occurrence:	// Occurrence、イベント発生時に移行する
					break;
				case PlayerEffectType.Progression:	// 獲得状況確認：強制で進む。
					StartProgression(true);
					break;
				case PlayerEffectType.Achievement:	// Achiebement、ステップインする前に、空に生成.
					SingletonMono<LightManager>.instance.SetFadeOut();
					break;
				case PlayerEffectType.Firing:
					break;
				default:
					DebugUtils.LogError("invalid playerEffectType " + playerEffectType, DebugUtils.Hockey.SEND_ALWAYS);
					break;
				}
				step = Step.WaitTrigger;
				break;

			// Holds here until SetTrigger is called from outside.
			case Step.WaitTrigger:
				break;
			
			case Step.ChallengeHerald:
				// The branch acts only when timer compares to null, so a timer that is still
				// running delays the start of the main presentation.
				if(timer == null)
				{
					switch(playerEffectType)
					{
					case PlayerEffectType.Helald:	// Herald最後のイベントが終わったので、
						DestroyEffect();	// 全エフェクトを終了、プレイヤーからのエフェクトを削除する.
						SingletonMono<LightManager>.instance.SetFadeIn();	// 終了もはるかにする.
						SetPlaySpeed(JuegoSceneManager.defaultPlaySpeed);	// ゲーム再開
						SingletonMono<FrameEventManager>.instance.SetSpeed(JuegoSceneManager.defaultPlaySpeed);	// ゲーム再開
						step = Step.End;
						break;
						
					// Occurrence stops all playback and the match clock, then StartOccurrence
					// creates a kadaiTime timer and, without an EffectSetting, the drop UI.
					case PlayerEffectType.Occurrence:
						DestroyEffect();	// 全エフェクトを終了、プレイヤーからのエフェクトを削除する.
						SetPlaySpeed(0);	// ゲーム停止
						SingletonMono<FrameEventManager>.instance.SetSpeed(0);	// ゲーム停止
						StartOccurrence();
						step = Step.ChallengeOccurrence;
						break;
					case PlayerEffectType.Progression:
						// 進行中。
						if(effectSetting != null)
						{
							SetPlaySpeed(0f);	// ゲーム停止
							// stopTime is clamped to 0..100 seconds. A negative value builds a
							// zero-length timer and disables it, which holds the step until
							// isIgnoreStop is set.
							float stopTime = Mathf.Clamp(effectSetting.stopTime, 0f, 100f);
							timer = Timer.Create(this.gameObject, stopTime);
							if(effectSetting.stopTime < 0)
							{
								timer.enabled = false;	// マイナスの時は無限大.
							}
						}
						else
						{
							timer = Timer.Create(this.gameObject, kadaiTime);
						}
						step = Step.ChallengeProgress;
						break;
						
					case PlayerEffectType.Achievement:
						SetPlaySpeed(0f);	// ゲーム停止
						SingletonMono<FrameEventManager>.instance.SetSpeed(0);	// ゲーム停止
						StartAchievement();
						step = Step.ChallengeAchievement;
						break;
					case PlayerEffectType.Firing:
						// Only the player side slows play to 0.1 and gets a 2-second timer;
						// opponent firings keep normal speed and have no timer.
						if(teamSide == MatchDef.TeamSide.Player)
						{
							timer = Timer.Create(gameObject, 2f);
							SetPlaySpeed(0.1f);	// ゲーム停止
							SingletonMono<FrameEventManager>.instance.SetSpeed(0.1f);	// ゲーム停止
						}
						StartFiring();
						// Defaults to ready, in case no firing kadai items are found below.
						isStartFiringCheck = true;

						List<FOX3api.FocusSceneKadai> focusSceneKadais = GetFocusSceneKadais();
						if(GameConfig.juegoMatchConfig.isCheckChallengeEffect)
						{
							focusSceneKadais = this.focusSceneKadais;
						}
						if(focusSceneKadais != null)
						{
							List<FOX3api.ConfigKadaiItem> configKadaiItemList = new List<FOX3api.ConfigKadaiItem>();
							// Keeps only FIRING entries for this component's team side whose kadai
							// id resolves to a master item.
							for(int i = 0; i < focusSceneKadais.Count; i++)
							{
								// FIRINGのみ.
								if (focusSceneKadais[i].kadaiEffect != FOX3api.KadaiEffect.FIRING) continue;
								if((teamSide == MatchDef.TeamSide.Player)
								   && (focusSceneKadais[i].side != FOX3api.GoalSide.USER))
									continue;
								if((teamSide == MatchDef.TeamSide.Opponent)
								   && (focusSceneKadais[i].side != FOX3api.GoalSide.OPPONENT))
									continue;
								FOX3api.ConfigKadaiItem configKadaiItem = SingletonMono<KadaiProxy>.instance.GetConfigKadaiItemById(focusSceneKadais[i].kadaiId);
								if(configKadaiItem != null)
								{
									configKadaiItemList.Add(configKadaiItem);
								}
							}
							
							if(configKadaiItemList.Count > 0)
							{
								// This local juegoPlayerId hides the field of the same name and is
								// always read from eventJson.
								int juegoPlayerId = eventJson.juegoPlayerId[0];
								JuegoSceneManager.JuegoPlayerLoadInfo effectUser = Torravan.SingletonMono<JuegoSceneManager>.instance.SearchTargetPlayer(teamSide, juegoPlayerId);
								
								Transform target = effectUser.animator.GetBoneTransform(HumanBodyBones.Hips);
								
								int invId = Torravan.SingletonMono<JuegoSceneManager>.instance.GetInventoryIdFromJuegoPlayerId(teamSide, juegoPlayerId);
								FOX3api.Player player = GetPlayer(teamSide, invId);

								// Blocks ChallengeFiring until the personal invoke UI finishes;
								// its finish callback sets the flag back to true.
								isStartFiringCheck = false;

								SingletonMono<MatchKadaiEffectManager>.instance.ShowJuegoPersonalInvoke(target, player, configKadaiItemList
								                                                                        , ()=>{
	                                                                                                            // onProcessFinish
	                                                                                                            isStartFiringCheck = true;
	                                                                                                            // ここで発火確認用ナビを表示する
                                                                                                                if(teamSide == MatchDef.TeamSide.Player)
	                                                                                                            {
	                                                                                                                // For the player side, the finish callback may start
	                                                                                                                // navigator messages through OnPauseCallback and
	                                                                                                                // pauses the timer so the 2-second firing window
	                                                                                                                // does not run out while the navi is open.
	                                                                                                                OnPauseCallback();	// ナビが表示がされない場合はここでポーズしない
	                                                                                                                if(timer)
	                                                                                                                {
	                                                                                                                    timer.SetPause(true);
	                                                                                                                }
	                                                                                                            }
																										}
								                                                                       	//onPreInitWindow
								                                                                        , () => {
																											// onPreInitWindow reports whether a navi is showing,
																											// and only for the player side.
																											if(teamSide == MatchDef.TeamSide.Player)
																											{
																												return isDispNavi;
																											}
																											else
																											{
																												return false;
																											}
																										}
								                                                                       	//onEndClose
								                                                                        , () => 
								                                                                        	{
								                                                                        	}
																									   );
							}
						}
						step = Step.ChallengeFiring;
						break;
					default:
						DebugUtils.LogError("player effect no type " + GameConfig.juegoMatchConfig.playerEffectType, DebugUtils.Hockey.SEND_ALWAYS);
						break;
					}
				}
				break;
			
				
			// Hides the kadai coach once the navi character is gone. The step ends as soon as
			// isShowKadaiStop is false, which the drop UI's onClosing callback does. When no drop
			// UI was shown, the flag was never raised and the step ends on the next frame.
			case Step.ChallengeOccurrence:
				if(isDispNavi && !Menu.MenuNavi.instance.GetCharaVisible())
				{
					SingletonMono<MatchUIManager>.instance.HideKadaiCoach();
						isDispNavi = false;
				}
				if(isShowKadaiStop == false)	//　カダイ演出中は表示しない
				{
					DestroyEffect();	// 全エフェクトを終了、プレイヤーからのエフェクトを削除する.
					SingletonMono<LightManager>.instance.SetFadeIn();	// 終了もはるかにする.
					SetPlaySpeed(JuegoSceneManager.defaultPlaySpeed);	// ゲーム再開
					SingletonMono<FrameEventManager>.instance.SetSpeed(JuegoSceneManager.defaultPlaySpeed);	// ゲーム再開
					step = Step.End;
				}
				break;
			// Ends when the timer is gone or isIgnoreStop is set. It restores default speed and
			// hides the player information, with no light fade and no ball step.
			case Step.ChallengeProgress:
				if(timer == null || isIgnoreStop)
				{
					DestroyEffect();	// 全エフェクトを終了、プレイヤーからのエフェクトを削除する.
					SetPlaySpeed(JuegoSceneManager.defaultPlaySpeed);	// ゲーム再開
					SingletonMono<FrameEventManager>.instance.SetSpeed(JuegoSceneManager.defaultPlaySpeed);	// ゲーム再開
					if(SingletonMono<MatchUIManager>.instance)
					{
						SingletonMono<MatchUIManager>.instance.HidePlayerInformation();	// カダイ情報を消す
					}
					step = Step.End;	
				}
				break;

			case Step.ChallengeAchievement:
				if(isDispNavi && !Menu.MenuNavi.instance.GetCharaVisible())
				{
					SingletonMono<MatchUIManager>.instance.HideKadaiCoach();
					isDispNavi = false;
				}

				// Without an EffectSetting the step waits for the completion UI to close
				// (isShowKadaiStop false). With one, it waits for the stopTime timer or
				// isIgnoreStop.
				if((effectSetting == null && !isShowKadaiStop)
				   || (effectSetting != null && (timer == null || isIgnoreStop)))
				{
					DestroyEffect();	// 全エフェクトを終了、プレイヤーからのエフェクトを削除する.
					SingletonMono<LightManager>.instance.SetFadeIn();	// 終了もはるかにする.
					SetPlaySpeed(JuegoSceneManager.defaultPlaySpeed);	// ゲーム再開
					SingletonMono<FrameEventManager>.instance.SetSpeed(JuegoSceneManager.defaultPlaySpeed);	// ゲーム再開
					if(SingletonMono<MatchUIManager>.instance)
					{
						SingletonMono<MatchUIManager>.instance.HidePlayerInformation();	// カダイ情報を消す
					}
					// The new 2-second timer is what the BallEffect step waits on before finishing
					// the ball effect.
					timer = Timer.Create(this.gameObject, 2.0f);	// 安定するまで開始までの時間を作る
					step = Step.BallEffect;
				}
				break;
			
			case Step.ChallengeFiring:
				// False while the personal invoke UI from the ChallengeHerald step is still
				// running.
				if(!isStartFiringCheck) break;
				if(isDispNavi)
				{
					if(!Menu.MenuNavi.instance.GetCharaVisible())
					{
						SingletonMono<MatchUIManager>.instance.HideKadaiCoach();
						if(timer)
						{
							timer.SetPause(false);
						}
						TutorialProxy tutorialProxy = SingletonMono<TutorialProxy>.instance;
						// Marking the firing message as seen stops SetTrigger from substituting
						// firstFiringMessageId on later firings.
						tutorialProxy.IsFiringMessage = true;	// firing check
						isDispNavi = false;
					}
				}
				else
				{
				// Unpausing every frame undoes the pause set by the invoke callback once no navi
				// is shown.
				if(timer)
				{
					timer.SetPause(false);
				}
				if(timer == null || isIgnoreStop)
				{
					SetPlaySpeed(JuegoSceneManager.defaultPlaySpeed);	// ゲーム再開
					SingletonMono<FrameEventManager>.instance.SetSpeed(JuegoSceneManager.defaultPlaySpeed);	// ゲーム再開
					DestroyEffect();	// 全エフェクトを終了、プレイヤーからのエフェクトを削除する.
					timer = Timer.Create(this.gameObject, 2.0f);	// 安定するまで開始までの時間を作る
					step = Step.BallEffect;
				}
				}
				break;
				
			case Step.BallEffect:
				// Waits out the 2-second timer set by the Achievement or Firing step, then
				// finishes the ball effect with true.
				if(timer == null)
				{
					if(ballEffect)
					{
						ballEffect.Finish(true);
					}
					step = Step.End;
				}
				break;
				
			case Step.End:
				// Destroy(this) removes only this component; effects parented to the GameObject
				// stay until they are destroyed elsewhere.
				Destroy (this);
				break;
			}
		}

		#region static.
		/// <summary>
		/// Applies one speed to the scene and the camera animation. The match clock stops only at
		/// exactly 0, so the 0.1 firing slow motion keeps the clock running.
		/// </summary>
		public static void SetPlaySpeed(float speed, bool withMatchTime = true)
		{
			SingletonMono<JuegoSceneManager>.instance.SetPlaySpeed(speed);
			
			SingletonMono<JuegoCameraManager>.instance.SetAnimationSpeed(speed);
			
			if(withMatchTime && (SingletonMono<MatchUIManager>.instance != null))
			{
				if(speed == 0f)
				{
					SingletonMono<MatchUIManager>.instance.StopTime();
				}
				else
				{
					SingletonMono<MatchUIManager>.instance.ContinueTime();
				}
			}
		}
		#endregion //static

		/// <summary>
		/// The outside trigger. It moves to ChallengeHerald from whatever step is current. Example:
		/// a player-side Firing with IsFiringMessage false ignores the supplied ids and uses the
		/// single id 64 instead.
		/// </summary>
		public void SetTrigger(List<int> messageIds)
		{
			if((playerEffectType == PlayerEffectType.Firing) && (teamSide == MatchDef.TeamSide.Player) && !SingletonMono<TutorialProxy>.instance.IsFiringMessage)
			{
				this.messageIds = new List<int>{firstFiringMessageId};
			}
			else
			{
				this.messageIds = messageIds;
			}
			step = Step.ChallengeHerald;	// カダイ-ハラルド発生のタイミングまで移行する、.
		}

		/// <summary>
		/// The ball effect always uses the Achievement ball prefab, for Firing too. A MARK or
		/// INTERCEPT trigger leaves ballEffect null, so the BallEffect step only waits out its
		/// timer.
		/// </summary>
		private void StartBallEffect()
		{
			if((triggerAction == FOX3api.ConfigPlayerPrimaryParameter.SHOOT)
			   || (triggerAction == FOX3api.ConfigPlayerPrimaryParameter.PASS)
			   || (triggerAction == FOX3api.ConfigPlayerPrimaryParameter.DRIBBLE)
				)
			{
				string path = GetEffectPath(teamSide, PlayerEffectType.Achievement, triggerAction, rarity, true, false);
				Transform ballTrans = SingletonMono<JuegoSceneManager>.instance.GetBall();
				ballEffect = BallEffect.Create(ballTrans.gameObject, path);
				ChangePlaybackSpeed(ballEffect.gameObject);	// シークバー.
			}
		}

		private void StartFiring()
		{
			// Firing goes through SetEffect to SetEffectAchievement, so it shows the same player
			// effect and light as an achievement.
			SetEffect(phase, eventJson.juegoPlayerId[0], PlayerEffectType.Firing);

			StartBallEffect();
		}
		
		// CSから呼ばれるだけなので、このスクリプトではstepを移行しない。
		private void StartHerald()
		{
			SetEffect(phase, eventJson.juegoPlayerId[0], PlayerEffectType.Helald);
		}
		
		private void StartOccurrence()
		{
			// Fades the light before the effect is placed, and the drop UI is shown only when no
			// EffectSetting is used.
			SingletonMono<LightManager>.instance.SetFadeOut();	// 明転する
			SetEffect(phase, juegoPlayerId[0], PlayerEffectType.Occurrence);

			if(effectSetting == null)
			{
				DispKadaiDrop();
			}

			timer = Timer.Create(this.gameObject, kadaiTime);
		}

		/// <summary>
		/// Called only from the Init step with true. It shows the progress UI only for server- or
		/// debug-driven presentations.
		/// </summary>
		private void StartProgression(bool isProgress)
		{
			if(isProgress)	// 進行中で有効になったら
			{
				if(effectSetting == null)
				{
					DispKadaiProgress();
				}
			}
		}
		
		/// <summary>
		/// With an EffectSetting, no kadai UI is shown and the stopTime timer rule of the
		/// Progression branch is used instead of kadaiTime.
		/// </summary>
		private void StartAchievement()
		{
			SetEffect(phase, juegoPlayerId[0], PlayerEffectType.Achievement);
			StartBallEffect();
			
			if(effectSetting == null)
			{
				DispKadaiAchievement();
				timer = Timer.Create(this.gameObject, kadaiTime);
			}
			else
			{
				float stopTime = Mathf.Clamp(effectSetting.stopTime, 0f, 100f);
				timer = Timer.Create(this.gameObject, stopTime);
				if(effectSetting.stopTime < 0)
				{
					timer.enabled = false;	// マイナスの時は無限大.
				}
			}
		}

		// 表示するメッセージが存在するかどうかを確認する.
		private bool HaveMessage()
		{
			if(!SingletonMono<MatchSceneManager>.instance.IsTutorial()) return false;	// ナビ付きのステップじゃなければ表示しない.	
			// trueだったらナビゲーターメッセージを出力する為のフラグ変更
			if((messageIds != null) && (messageIds.Count > 0))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Outside the tutorial no navi is started once the firing message has been seen. isOneShot
		/// is true in the tutorial or before that first firing message.
		/// </summary>
		private void OnPauseCallback()
		{
			if(!SingletonMono<MatchSceneManager>.instance.IsTutorial() && SingletonMono<TutorialProxy>.instance.IsFiringMessage)
			{
				return;
			}
			if((messageIds != null) && (messageIds.Count > 0))
			{
				bool isOneShot = (SingletonMono<MatchSceneManager>.instance.IsTutorial() || !SingletonMono<TutorialProxy>.instance.IsFiringMessage);
				SingletonMono<MatchSceneManager>.instance.StartNaviMessage(EventJson.EventType.MessageTrigger, messageIds, isOneShot);
				isDispNavi = true;
			}
		}
		
		/// <summary>
		/// Result of the DispKadai* methods; callers in this class do not read it.
		/// </summary>
		public enum KadiaStatus
		{
			NoAction,
			Occurrence,
			Progression,
			Achievement,
		}

		#region Kadai.
		// Kadai Drop.
		// returns MatchDef.KadaiDrop.
		private KadiaStatus DispKadaiDrop()
		{
			int kId = kadaiId;
			if(kId < 0) return KadiaStatus.NoAction;
			
			// текущие данные
			MatchDef.MatchPhase pha = SingletonMono<JuegoSceneManager>.instance.currentScenePhase;
			Transform target = Torravan.SingletonMono<JuegoSceneManager>.instance.GetPlayerTransform(pha, juegoPlayerId[0], HumanBodyBones.Hips);
			if(target == null)
			{
				DebugUtils.LogWarning("Can't take HumanBodyBones.Hips. juegoPlayerId " + juegoPlayerId[0] + " dosen't exist?");
				return KadiaStatus.NoAction;
			}
			
			// カダイ演出中フラグONで画面上部へのナビゲーターメッセージを抑止する.
			isShowKadaiStop = true;
			bool withOutNextButton = !HaveMessage();
			// ナビ付きステップで、かつネクストメッセージが存在する時は次へボタンなしで表示する。
			// ナビ付きステップでも、ログが抜けていた等でそれ以外の場合は次へボタンありで表示して進行不能を防ぐ.
			MatchPlayerInformation playerInformation = SingletonMono<MatchUIManager>.instance.GetMatchPlayerInformation();
			Transform effectTrans = playerInformation.GetDropAndCompletionKadaiEffectBase();	//　演出のスタート位置を取得.
			SingletonMono<MatchUIManager>.instance.SetVisibleFooter(false, true);	// HELPのフッターを消す.
			float coachAppearDelay = GameConfig.juegoMatchConfig.coachAppearDelay;	// ナビを出す演出待ち時間はゲームコンフィグより

			SingletonMono<MatchUIManager>.instance.ShowJuegoKadaiDrop(kId, effectTrans, coachAppearDelay
			                                                          , () => {
																			// OnProcess
																			playerInformation.ShowDropAndCompletionKadai(kId);
																		}
																		, OnPauseCallback
		                                                                , withOutNextButton //nextButtonFlag
																		, () => {
			                                                                isShowKadaiStop = false;
																			SingletonMono<MatchUIManager>.instance.SetVisibleFooter(true, true);
																		} //onClosing
																		, () => {
																			SingletonMono<MatchUIManager>.instance.HidePlayerInformation();
																		} //onFinished
																		);
			
			int invId = Torravan.SingletonMono<JuegoSceneManager>.instance.GetInventoryIdFromJuegoPlayerId(teamSide, juegoPlayerId[0]);
			FOX3api.Player player = GetPlayer(teamSide, invId);
			List<int> holdKadaiList = GetHoldKadaiIdList(juegoPlayerId[0]);
			// -1 shows the held kadai list without focusing one kadai, unlike DispKadaiProgress,
			// which passes kId.
			SingletonMono<MatchUIManager>.instance.ShowPlayerInformation(MatchDef.Side.Home, target.gameObject, playerName, player, holdKadaiList, -1);
			return KadiaStatus.Occurrence;
		}

		// Kadai Progress.
		// returns MatchDef.KadaiProgress.
		private KadiaStatus DispKadaiProgress()
		{
			int kId = kadaiId;
			if(kId < 0) return KadiaStatus.NoAction;
			
			MatchDef.MatchPhase pha = SingletonMono<JuegoSceneManager>.instance.currentScenePhase;
			Transform target = Torravan.SingletonMono<JuegoSceneManager>.instance.GetPlayerTransform(pha, juegoPlayerId[0], HumanBodyBones.Hips);
			if(target == null)
			{
				DebugUtils.LogWarning("Can't take HumanBodyBones.Hips. juegoPlayerId " + juegoPlayerId[0] + " dosen't exist?");
				return KadiaStatus.NoAction;
			}
			
			int invId = SingletonMono<JuegoSceneManager>.instance.GetInventoryIdFromJuegoPlayerId(teamSide, juegoPlayerId[0]);
			FOX3api.Player player = GetPlayer(teamSide, invId);
			List<int> holdKadaiList = GetHoldKadaiIdList(juegoPlayerId[0]);

			SingletonMono<MatchUIManager>.instance.ShowPlayerInformation(MatchDef.Side.Home, target.gameObject, playerName, player, holdKadaiList, kId);
			return KadiaStatus.Progression;
		}

		// Kadai Achievement.
		// returns MatchDef.KadaiAchievement.
		private KadiaStatus DispKadaiAchievement()
		{
			int kId = kadaiId;
			if(kId < 0) return KadiaStatus.NoAction;
			
			// for target player.
			MatchDef.MatchPhase pha = SingletonMono<JuegoSceneManager>.instance.currentScenePhase;
			Transform target = SingletonMono<JuegoSceneManager>.instance.GetPlayerTransform(pha, juegoPlayerId[0], HumanBodyBones.Hips);
			if(target == null)
			{
				DebugUtils.LogWarning("Can't take HumanBodyBones.Hips. juegoPlayerId " + juegoPlayerId[0] + " dosen't exist?");
				return KadiaStatus.NoAction;
			}

			MatchPlayerInformation playerInformation = SingletonMono<MatchUIManager>.instance.GetMatchPlayerInformation();
			Transform effectTrans = playerInformation.GetDropAndCompletionKadaiEffectBase();	//　演出のスタート位置を取得.
			isShowKadaiStop = true;	// カダイ演出中は画面上部へのナビゲーターメッセージを抑止する
			bool withOutNextButton = !HaveMessage();	// ナビ付きステップで、かつネクストメッセージが存在する時は次へボタンなしで表示する。
			// ナビ付きステップでも、ログが抜けていた等でそれ以外の場合は次へボタンありで表示して進行不能を防ぐ.
			KadaiItem.ShowType showType = GetKadaiItemCompleteShowType(juegoPlayerId[0], kId);
			SingletonMono<MatchUIManager>.instance.SetVisibleFooter(false, true);	// HELPのフッターを消す.
			float coachAppearDelay = GameConfig.juegoMatchConfig.coachAppearDelay;	// ナビを出す演出待ち時間はゲームコンフィグより

			SingletonMono<MatchUIManager>.instance.ShowJuegoKadaiComplete(kId, showType, effectTrans, coachAppearDelay
			                                                             , OnPauseCallback
			                                                             , withOutNextButton //nextButtonFlag
			                                                             , () => {
			                                                                isShowKadaiStop = false;
			                                                                SingletonMono<MatchUIManager>.instance.SetVisibleFooter(true, true);
																			} //onClosing
			                                                             , () => {
				                                                            SingletonMono<MatchUIManager>.instance.HidePlayerInformation();
																			} //onFinished
			                                                             );

			int invId = Torravan.SingletonMono<JuegoSceneManager>.instance.GetInventoryIdFromJuegoPlayerId(teamSide, juegoPlayerId[0]);
			FOX3api.Player player = GetPlayer(teamSide, invId);
			List<int> holdKadaiList = GetHoldKadaiIdList(juegoPlayerId[0]);
			SingletonMono<MatchUIManager>.instance.ShowPlayerInformation(MatchDef.Side.Home, target.gameObject, playerName, player, holdKadaiList, -1);
			playerInformation.ShowDropAndCompletionKadai(kId);

			return KadiaStatus.Achievement;
		}
		#endregion

		#region effects.

		/// <summary>
		/// Dispatches by type. Achievement and Firing share SetEffectAchievement.
		/// </summary>
		public void SetEffect(MatchDef.MatchPhase phase, int juegoPlayerId, PlayerEffectType playerEffectType)
		{
			switch(playerEffectType)
			{
			case PlayerEffectType.Helald:
				SetEffectHerald(phase, juegoPlayerId);
				break;
			case PlayerEffectType.Occurrence:
				SetEffectOccurrence(phase, juegoPlayerId);
				break;
			case PlayerEffectType.Progression:
				SetEffectProgress(phase, juegoPlayerId);
				break;
			case PlayerEffectType.Achievement:
				SetEffectAchievement(phase, juegoPlayerId);
				break;
			case PlayerEffectType.Firing:
				SetEffectAchievement(phase, juegoPlayerId);
				break;
			}
		}

		/// <summary>
		/// Finds the hips through the phase-based player lookup, replaces any existing herald
		/// effect so only one exists, plays the sign sound, and creates an effect that destroys
		/// itself.
		/// </summary>
		public void SetEffectHerald(MatchDef.MatchPhase phase, int juegoPlayerId)
		{
			DestroyEffect();
			
			string path = GetEffectPath(teamSide, PlayerEffectType.Helald, triggerAction, rarity, false, false);
			
			Transform effectTrans = Torravan.SingletonMono<JuegoSceneManager>.instance.GetPlayerTransform(phase, juegoPlayerId, HumanBodyBones.Hips);	//足の位置を取得
			if(effectTrans == null)
			{
				DebugUtils.LogWarning("Can't take HumanBodyBones.Hips. juegoPlayerId " + juegoPlayerId + " dosen't exist?");
				return;
			}
			if(heraldEffect)
			{
				GameObjectHelper.Destroy(heraldEffect.gameObject);
				heraldEffect = null;
			}
			if(heraldEffect == null)
			{
				SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.KadaiSign);

				bool isDestroyOwner = true;
				heraldEffect = ChallengeAutoDestroyEffect.Create(path, effectTrans, isDestroyOwner);
				ChangePlaybackSpeed(heraldEffect.gameObject);	// シークバー.
			}
		}

		/// <summary>
		/// Clears the list effects first, then places the occurrence prefab on the ground under the
		/// hips and adds the team light. Sound plays only after the hip bone has been found.
		/// </summary>
		public void SetEffectOccurrence(MatchDef.MatchPhase phase, int juegoPlayerId)
		{
			// まずは消す、まず.
			DestroyEffect();

			string path = GetEffectPath(teamSide, PlayerEffectType.Occurrence, triggerAction, rarity, false, false);
			GameObject effctPrf = LoadEffectPrefab(path);

			JuegoSceneManager.JuegoPlayerLoadInfo effectUser = Torravan.SingletonMono<JuegoSceneManager>.instance.SearchTargetPlayer(teamSide, juegoPlayerId);
			Transform effectTrans = effectUser.animator.GetBoneTransform(HumanBodyBones.Hips);	//足の位置を取得
			if(effectTrans == null)
			{
				DebugUtils.LogWarning("Can't take HumanBodyBones.Hips. juegoPlayerId " + juegoPlayerId + " dosen't exist?");
				return;
			}
			SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.KadaiGet);

			CreateNormalEffect(effectUser.playerObject.transform, effctPrf, effectTrans);


			// Light.
			AddEffectLight(teamSide, effectTrans);
		}

		/// <summary>
		/// EffectにLightを追加する.
		/// </summary>
		/// <param name="teamSide">Team side.</param>
		/// <param name="trans">Trans.</param>
		private void AddEffectLight(MatchDef.TeamSide teamSide, Transform trans)
		{
			GameObject lightPrf = LoadEffectPrefab(lightPrfPath[teamSide]);
			GameObject lightObj = GameObjectHelper.Instantiate<GameObject>(lightPrf);
			GameObjectHelper.ChangeLayer(lightObj, GameObjectLayer.Player2Layer);	// 3D の表示上に来るようレイヤーを指定
			ChangePlaybackSpeed(lightObj);	// シークバー.
			LightEffectMove.Create(lightObj, trans);
			lightObj.transform.SetParent(this.transform);	//キャラクターのCenterの位置生成し親子関係結ぶ.
			effectList.Add(lightObj);
		}

		/// <summary>
		/// Like SetEffectHerald, but for the progress marker. This method is not reached from this
		/// class's own Update flow.
		/// </summary>
		public void SetEffectProgress(MatchDef.MatchPhase phase, int juegoPlayerId)
		{
			DestroyEffect();

			string path = GetEffectPath(teamSide, PlayerEffectType.Progression, triggerAction, rarity, false, false);
			JuegoSceneManager.JuegoPlayerLoadInfo effectUser = Torravan.SingletonMono<JuegoSceneManager>.instance.SearchTargetPlayer(teamSide, juegoPlayerId);
			Transform effectTrans = effectUser.animator.GetBoneTransform(HumanBodyBones.Hips);	//足の位置を取得;
			if(effectTrans == null)
			{
				DebugUtils.LogWarning("Can't take HumanBodyBones.Hips. juegoPlayerId " + juegoPlayerId + " dosen't exist?");
				return;
			}
			if(progressEffect)
			{
				GameObjectHelper.Destroy(progressEffect.gameObject);
				progressEffect = null;
			}
			if(progressEffect == null)
			{
				SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.KadaiProgress);

				bool isDestroyOwner = true;
				progressEffect = ChallengeAutoDestroyEffect.Create(path, effectTrans, isDestroyOwner);
				ChangePlaybackSpeed(progressEffect.gameObject);	// シークバー.
			}
		}

		/// <summary>
		/// Shared by Achievement and Firing. The prefab path is always the non-ball Achievement
		/// name for the current side and rarity.
		/// </summary>
		public void SetEffectAchievement(MatchDef.MatchPhase phase, int juegoPlayerId)
		{
			// まずは消す、まず.
			DestroyEffect();

			string path = GetEffectPath(teamSide, PlayerEffectType.Achievement, triggerAction, rarity, false, false);
			GameObject effctPrf = LoadEffectPrefab(path);
			
			JuegoSceneManager.JuegoPlayerLoadInfo effectUser = Torravan.SingletonMono<JuegoSceneManager>.instance.SearchTargetPlayer(teamSide, juegoPlayerId);
			Transform effectTrans = effectUser.animator.GetBoneTransform(HumanBodyBones.Hips);	//足の位置を取得
			if(effectTrans == null)
			{
				DebugUtils.LogWarning("Can't take HumanBodyBones.Hips. juegoPlayerId " + juegoPlayerId + " dosen't exist?");
				return;
			}
			SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.KadaiSuccess);

			CreateNormalEffect(effectUser.playerObject.transform, effctPrf, effectTrans);

			// Light.
			AddEffectLight(teamSide, effectTrans);
		}

		/// <summary>
		/// Parents the instance to this component's transform rather than to the player, places it
		/// at hip position with y = 0, records it in effectList, and makes it the currentEffect
		/// that UpdateEffectPosition moves each frame.
		/// </summary>
		private GameObject CreateNormalEffect(Transform parent, GameObject prf, Transform hipTrans)
		{
			GameObject effect = GameObjectHelper.Instantiate<GameObject>(prf);
			GameObjectHelper.ChangeLayer(effect, GameObjectLayer.Player2Layer);	// 3D の表示上に来るようレイヤーを指定
			ChangePlaybackSpeed(effect);	// シークバー.

			effect.transform.SetParent(this.transform);	//キャラクターのCenterの位置生成し親子関係結ぶ
			
			Vector3 pos = hipTrans.position;	//キャラクターのTransform
			pos.y = 0f;	// 高さは0にする
			effect.transform.position = pos;	//サークルをキャラクターの位置に
			
			effectList.Add(effect);

			currentEffect = new CurrentEffect();
			currentEffect.playerEffect = effect;
			currentEffect.playerTrans = hipTrans;
			currentEffect.center = effect.transform.FindChild("null/center");
			currentEffect.bottom = effect.transform.FindChild("null/bottom");
			
			return effect;
		}


		/// <summary>
		/// Destroys only objects in effectList. heraldEffect, progressEffect and ballEffect are
		/// handled by their own code paths.
		/// </summary>
		public void DestroyEffect()
		{
			for(int i = 0; i < effectList.Count; i++)
			{
				GameObjectHelper.Destroy(effectList[i]);
			}
		}
		#endregion // effects.


		/// <summary>
		/// jogoプレイヤーIDからカダイIDを探して返す
		/// </summary>
		/// <returns>The hold kadai identifier list.</returns>
		/// <param name="juegoPlayerId">Juego player identifier.</param>
		private List<int> GetHoldKadaiIdList(int juegoPlayerId)
		{
			int invId = Torravan.SingletonMono<JuegoSceneManager>.instance.GetInventoryIdFromJuegoPlayerId(teamSide, juegoPlayerId);
			MatchPlayerData playerData = null;
			if(Torravan.SingletonMono<MatchWork>.instance.matchPlayerData[teamSide].ContainsKey(invId))
			{
				playerData = Torravan.SingletonMono<MatchWork>.instance.matchPlayerData[teamSide][invId];
			}
			else if(Torravan.SingletonMono<MatchWork>.instance.subPlayerData[teamSide].ContainsKey(invId))
			{
				playerData = Torravan.SingletonMono<MatchWork>.instance.subPlayerData[teamSide][invId];
			}
			
			if(playerData == null || playerData.player.kadais == null)
			{
				return null;
			}
			else
			{
				List<int> holdKadaiIdList = new List<int>();
				foreach(KeyValuePair<int, Kadai> kadai in playerData.player.kadais)
				{
					Kadai k = kadai.Value;
					holdKadaiIdList.Add(k.id);
				}
				return holdKadaiIdList;
			}
		}

		/// <summary>
		/// Unlike GetHoldKadaiIdList, this indexes only the starters' data.
		/// </summary>
		private KadaiItem.ShowType GetKadaiItemCompleteShowType(int juegoPlayerId, int kadaiId)
		{
			int invId = Torravan.SingletonMono<JuegoSceneManager>.instance.GetInventoryIdFromJuegoPlayerId(teamSide, juegoPlayerId);
			MatchPlayerData playerData = Torravan.SingletonMono<MatchWork>.instance.matchPlayerData[teamSide][invId];
			return (Torravan.SingletonMono<KadaiProxy>.instance.IsUniqueAbility(playerData.player, kadaiId) ? KadaiItem.ShowType.UniqueAchieved : KadaiItem.ShowType.OrderAchieved);
		}

		/// <summary>
		/// エフェクトのシークバーを変更する
		/// </summary>
		/// <param name="go">Go.</param>
		private void ChangePlaybackSpeed(GameObject go)
		{
			float speed = Torravan.SingletonMono<JuegoSceneManager>.instance.speedPlayback;
			if(effectSetting != null)
			{
				speed = effectSetting.speedPlayback;
			}
			ChangePlaybackSpeed(go, speed);
		}

		private static void ChangePlaybackSpeed(GameObject go, float speed)
		{
			Animator[] animators = go.GetComponentsInChildren<Animator>(true);
			for(int i = 0; i < animators.Length; i++)
			{
				animators[i].speed = speed;
			}
			
			ParticleSystem[] particleSystems = go.GetComponentsInChildren<ParticleSystem>(true);
			for(int i = 0; i < particleSystems.Length; i++)
			{
				particleSystems[i].playbackSpeed = speed;
			}
			
			TrailRenderer[] trailRenderers = go.GetComponentsInChildren<TrailRenderer>(true);
			for(int i = 0; i < trailRenderers.Length && speed > 0f; i++)
			{
				// Trail time is divided by the speed, so the trail length keeps up with the
				// playback rate. For example, 0.5 s at speed 2 becomes 0.25 s. A speed of 0
				// (pause) leaves the time as it is, so resuming at speed 1 keeps it unchanged.
				trailRenderers[i].time = trailRenderers[i].time / speed;
			}
		}

		/// <summary>
		/// Resuming always sets speed 1, not the scene or EffectSetting speed. With 0 the trail
		/// times are left unchanged, and resuming divides them by 1, so trails end up as they were.
		/// </summary>
		public void SetPause(bool flag)
		{
			float speed;
			
			if(flag)
			{
				speed = 0f;
			}
			else
			{
				speed = 1f;
			}
			foreach(GameObject go in effectList)
			{
				if(go != null)
				{
					ChangePlaybackSpeed(go, speed);
				}
			}
			
			if(heraldEffect != null)
			{
				heraldEffect.SetPause(flag);	// heraldEffectだけcontrol独自.
				ChangePlaybackSpeed(heraldEffect.gameObject, speed);
			}
			
			if(progressEffect != null)
			{
				progressEffect.SetPause(flag);	// ProgressEffectだけcontrol独自.
				ChangePlaybackSpeed(progressEffect.gameObject, speed);
			}
			
			if(ballEffect != null)
			{
				ChangePlaybackSpeed(ballEffect.gameObject, speed);
			}
		}

		/// <summary>
		/// ポーズ終了時に全エフェクトを削除
		/// リスト外の物を明示的に削除する 
		/// </summary>
		public void DestroyAllEffect()
		{
			Destroy (heraldEffect);
			Destroy (progressEffect);
			if (ballEffect != null)
			{
				ballEffect.Finish(false);	// すでにdestroyrしているから.
			}
		}









		/// <summary>
		/// Raised while a kadai drop or completion window is open; Occurrence and Achievement
		/// without an EffectSetting wait for it to fall.
		/// </summary>
		private bool isShowKadaiStop = false;	// カダイ演出中フラグ
		/// <summary>
		/// Set by OnPauseCallback when a navi starts; steps poll it and clear it once the navi
		/// character is no longer visible.
		/// </summary>
		private bool isDispNavi = false;	// 演出でナビを表示したら、ナビが閉じるまで処理を止める場合のフラグ
		/// <summary>
		/// Saved by SetTrigger and read by HaveMessage and OnPauseCallback.
		/// </summary>
		private List<int> messageIds = null;

		/// <summary>
		/// False only while the firing personal invoke UI is running; ChallengeFiring does nothing
		/// until it is true again.
		/// </summary>
		private bool isStartFiringCheck = false;	//発火条件で条件の場合チュートリアルメッセージに直後にポーズ解除するため
		
		// 演出情報
		public class EffectSetting
		{
			/// <summary>
			/// A non-empty value overrides triggerAction through the category mapping in Init.
			/// </summary>
			public string category;		// itemIdにあって、ボーナスデータでは存在しない
			public PlayerEffectType playerEffectType = PlayerEffectType.Progression;
			public FOX3api.ConfigPlayerPrimaryParameter triggerAction = FOX3api.ConfigPlayerPrimaryParameter.SHOOT;
			public int rarity = MIN_RARITY;
			/// <summary>
			/// Negative keeps the Progression and Achievement steps waiting until isIgnoreStop;
			/// other values are clamped to 0..100 seconds.
			/// </summary>
			public float stopTime = -1;	// default ゲーム側で調整.
			/// <summary>
			/// Replaces the scene playback speed in ChangePlaybackSpeed for every effect this
			/// component creates.
			/// </summary>
			public float speedPlayback = 1f;	// default ゲーム側で調整.
		}
		private EffectSetting effectSetting;	// 設定情報.
	}
}
