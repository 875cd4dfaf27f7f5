/*
 * Builds and drives the 3D cutscene stage used during challenge training as a singleton component.
 * Create attaches the component, and Init starts the model, stadium, camera and event managers.
 * Init also builds 11-slot model and inventory maps for both team sides, using negative
 * placeholder ids, and hands them to JuegoSceneManager. It then loads the stadium accessory
 * prefabs while recording their bundle names, and mounts those bundles asynchronously. IsReady
 * holds back Update and SkipCutScene until the stadium, the scene manager and the bundle mount are
 * ready. PlayJuegoScene turns an effect setting into a training category, picks the cutscene name
 * and accessory, puts the trained player into a fixed slot and starts the scene. Destroy unmounts
 * the recorded bundles and removes the object.
 */
using System.Collections.Generic;
using UnityEngine;
using JuegoMatch;
using Torravan;

using FOX3api;  // ConfigPlayerPrimaryParameter 用


public class TrainingJuegoSceneManager : SingletonMono<TrainingJuegoSceneManager>
{
	/// <summary>
	/// Cutscene name used in place of the DEFENSE entry when the trained player is a goalkeeper.
	/// </summary>
	private const string defenseGK = "610000000";
	/// <summary>
	/// Player id given to placeholder models; LoadRandomPlayer picks ids from this value up to nine
	/// above it.
	/// </summary>
	const int genericPlayerId = 10001;
	private const string stadiumAccesoryPathGK = "Init/MatchBundles/Stadiums/Prefabs/Common/challenge_accesory/stadium_accesory_GK.prefab";

	Animator playerAnimator;
	Animator ballAnimator;
	
	Timer timer = null;

	/// <summary>
	/// When go is null, a prefab is instantiated and parented under the Resident singleton. Init
	/// runs right after AddComponent and reads createInventoryIdList.Count, so the list must not be
	/// null.
	/// </summary>
	public static TrainingJuegoSceneManager Create (GameObject go, List<int> createInventoryIdList)
	{
		if( go == null )
		{
			var res = BundleResource.Load<GameObject>("Prefabs/SceneObject/SceneChallengeTraining/TrainingJuego.prefab");
			go = GameObjectHelper.Instantiate<GameObject>(res);
			go.transform.SetParent( SingletonMono<Resident>.instance.transform );
		}
		
		TrainingJuegoSceneManager manager = go.AddComponent<TrainingJuegoSceneManager>();
		manager.Init(createInventoryIdList);
		return manager;
	}

	void Unmount()
	{
		// Unmounts the bundle names recorded in Init; before Init this is the empty list from the
		// field initializer.
		BundleResource.UnmountAssetBundles(mountList);
	}

	/// <summary>
	/// Does nothing when no instance exists; SceneChallengeTrainingFinish calls it when it starts.
	/// </summary>
	public static void Destroy()
	{
		if( instance != null )
		{
			instance.Unmount();
			UnityEngine.Object.Destroy(instance.gameObject);
		}
	}

	/// <summary>
	/// Cutscene name for each training category. PlayJuegoScene indexes this directly, so a
	/// triggerAction outside these five keys would throw KeyNotFoundException.
	/// </summary>
	private static readonly Dictionary<FOX3api.ConfigPlayerPrimaryParameter,string> trainingSceneName = new Dictionary<FOX3api.ConfigPlayerPrimaryParameter, string>()
	{
		{ FOX3api.ConfigPlayerPrimaryParameter.SHOOT,	"410200000"},
		{ FOX3api.ConfigPlayerPrimaryParameter.PASS,	"210600000"},
		{ FOX3api.ConfigPlayerPrimaryParameter.DRIBBLE,	"311300000"},
		{ FOX3api.ConfigPlayerPrimaryParameter.PHYSICAL,"510000000"},
		{ FOX3api.ConfigPlayerPrimaryParameter.DEFENSE,	"611700000"},
	};

	/// <summary>
	/// Accessory prefab path for each category; Init loads each one into stadiumAccesoryPrf for
	/// non-goalkeeper scenes.
	/// </summary>
	private static readonly Dictionary<FOX3api.ConfigPlayerPrimaryParameter, string> stadiumAccesoryPath = new Dictionary<ConfigPlayerPrimaryParameter, string>()
	{
		{ FOX3api.ConfigPlayerPrimaryParameter.SHOOT,	"Init/MatchBundles/Stadiums/Prefabs/Common/challenge_accesory/stadium_accesory_SHOOT.prefab"},
		{ FOX3api.ConfigPlayerPrimaryParameter.PASS,	"Init/MatchBundles/Stadiums/Prefabs/Common/challenge_accesory/stadium_accesory_PASS.prefab"},
		{ FOX3api.ConfigPlayerPrimaryParameter.DRIBBLE,	"Init/MatchBundles/Stadiums/Prefabs/Common/challenge_accesory/stadium_accesory_DRIBBLE.prefab"},
		{ FOX3api.ConfigPlayerPrimaryParameter.PHYSICAL,"Init/MatchBundles/Stadiums/Prefabs/Common/challenge_accesory/stadium_accesory_PHYSICAL.prefab"},
		{ FOX3api.ConfigPlayerPrimaryParameter.DEFENSE,	"Init/MatchBundles/Stadiums/Prefabs/Common/challenge_accesory/stadium_accesory_DEFENSE.prefab"},
	};

	Dictionary<FOX3api.ConfigPlayerPrimaryParameter, GameObject> stadiumAccesoryPrf = new Dictionary<FOX3api.ConfigPlayerPrimaryParameter, GameObject>();

	GameObject stadiumAccesoryGkPrf;
	GameObject stadiumAccesory;
	/// <summary>
	/// Set to true only by the mount callback, and IsReady waits for it.
	/// </summary>
	private bool isFinishLoadAccesory = false;

	/// <summary>
	/// Bundle names recorded while the accessory prefabs load, kept so Destroy can unmount them.
	/// </summary>
	List<string> mountList = new List<string>();

	private List<int> createInventoryIdList;
	void Init(List<int> createInventoryIdList)
	{
		this.createInventoryIdList = createInventoryIdList;

		GameObject nowSceneGo = SingletonMono<Torravan.SceneManager>.instance.GetNowSceneGameObject();

		// Turns off the first Light found under the current scene's object, if there is one.
		Light nowLight = nowSceneGo.GetComponentInChildren<Light>();
		if( nowLight )
		{
			nowLight.enabled = false;
		}

		PlayerModelManager.Create(gameObject);
		StadiumManager.Create(gameObject);
		StadiumDataManager.Create(gameObject);		// 内部でアニメーションEvent呼び出しプログラムを入れているので必要
		ChallengeEffectManager.Create(gameObject);	// Stadiumの戻り時エフェクトを作るのに必要
		JuegoCameraManager.Create(gameObject);
		FrameEventManager.Create(gameObject);
		CameraEventManager.Create(gameObject);
		
		var createPlayerModelInfoPlayer = CreateModelInfoList( MatchDef.TeamSide.Player );
		var createPlayerModelInfoOpponent = CreateModelInfoList( MatchDef.TeamSide.Opponent );

		// モックを差し込む
		ChangeModelInfoList(createPlayerModelInfoPlayer, -2, genericPlayerId);

		// -10000 and -3 are the same ids PlayJuegoScene later writes into opponent slots, so any
		// opponent entry carrying them is built with the generic player model.
		ChangeModelInfoList(createPlayerModelInfoOpponent, -10000, genericPlayerId);
		ChangeModelInfoList( createPlayerModelInfoOpponent, -3 , genericPlayerId);

		var createPlayerModelInfoList = new Dictionary<MatchDef.TeamSide, List<JuegoSceneManager.CreateModelInfo>>(){
				{ MatchDef.TeamSide.Player, createPlayerModelInfoPlayer },
				{ MatchDef.TeamSide.Opponent, createPlayerModelInfoOpponent },
			};

		// For each side, maps juego player index 0–10 to an inventory id, using the same numbering
		// as CreateModelInfoList. Example: with 2 ids in the list, slots 0–1 get those ids and
		// slots 2–10 get -1 to -9; opponent slots get -1 to -11.
		var innerJuegoPlayerIdToInventoryId = new Dictionary<MatchDef.TeamSide, Dictionary<int, int>>();  // INVENTORY ID
		var teamSide = MatchDef.TeamSide.Player;

		innerJuegoPlayerIdToInventoryId[teamSide] = new Dictionary<int,int>();
		int invIndex = -1;
		for( int i = 0; i < 11; ++i)
		{
			if ( i < createInventoryIdList.Count)
			{
				innerJuegoPlayerIdToInventoryId[teamSide][i] = createInventoryIdList[i];
			}
			else			
			{
				innerJuegoPlayerIdToInventoryId[teamSide][i] = invIndex;
				invIndex--;
			}
		}
			
		teamSide = MatchDef.TeamSide.Opponent;
		
		innerJuegoPlayerIdToInventoryId[teamSide] = new Dictionary<int,int>();
		invIndex = -1;
		for( int i=0; i < 11; ++i)
		{
			innerJuegoPlayerIdToInventoryId[teamSide][i] = invIndex;
			invIndex--;
		}

		JuegoSceneManager.Create(gameObject, createPlayerModelInfoList, innerJuegoPlayerIdToInventoryId, true);		// Stadium のロード後推奨

		// Starts recording which bundles the following Load calls need;
		// FinishListUpAssetBundleNames returns that list.
		BundleResource.StartListUpAssetBundleNames();

		foreach( var pair in stadiumAccesoryPath )
		{
			GameObject accesory = BundleResource.Load<GameObject>(pair.Value);
			stadiumAccesoryPrf[pair.Key] = accesory;
	
		}

		GameObject gkAccesory = BundleResource.Load<GameObject>(stadiumAccesoryPathGK);
		stadiumAccesoryGkPrf = gkAccesory;

		mountList = BundleResource.FinishListUpAssetBundleNames();
		isFinishLoadAccesory = false;
		// Mounting runs asynchronously, and IsReady stays false until this callback runs.
		BundleResource.MountAssetBundlesAsync(mountList, ()=>{
			isFinishLoadAccesory = true;
		});
	}

	public void SetCallbakEvent(JuegoMatch.FrameEventManager.CallbackEvent callbackEvent)
	{
		JuegoMatch.FrameEventManager.instance.SetCallbackEvent(callbackEvent);
	}

	public void SetCallbakTrigger(JuegoMatch.FrameEventManager.CallbackTrigger callback)
	{
		JuegoMatch.FrameEventManager.instance.SetCallbackTrigger(callback);
	}
	
	/// <summary>
	/// Builds 11 model entries for one side. On the player side, the leading slots take their
	/// inventory ids from createInventoryIdList and their player id from the local player record,
	/// and later slots count down from -1 with player id 0. A list longer than 11 only has its
	/// first 11 ids used. Opponents always get -1 to -11 with player id 0.
	/// </summary>
	List<JuegoSceneManager.CreateModelInfo> CreateModelInfoList( MatchDef.TeamSide teamSide)
	{
		List<JuegoSceneManager.CreateModelInfo> ret = new List<JuegoSceneManager.CreateModelInfo>();
		
		int invIdInndex = -1;

		if( MatchDef.TeamSide.Player == teamSide)
		{

			for(int i=0; i<11; ++i)
			{
				var data = new JuegoSceneManager.CreateModelInfo();

				if(i < createInventoryIdList.Count)
				{
					data.invId = createInventoryIdList[i];
	
					var player = PlayerProxy.instance.GetLocalPlayer(data.invId);
					data.playerId = player.id;
				}
				else
				{
 					data.invId = invIdInndex;
					data.playerId = 0;
					invIdInndex--;
				}
				ret.Add(data);
			}
		}
		else
		{
			for(int i=0; i<11; ++i)
			{
				var data = new JuegoSceneManager.CreateModelInfo();
					
				data.invId = invIdInndex;
				data.playerId = 0;

				invIdInndex --;
				
				ret.Add(data);
			}
		}

		return ret;
	}


	/// <summary>
	/// Sets playerId on every entry whose invId equals the given id; if none match, nothing
	/// changes.
	/// </summary>
	void ChangeModelInfoList(List<JuegoSceneManager.CreateModelInfo> createModelInfo, int invId, int playerId)
	{
		for( int i=0; i < createModelInfo.Count; ++i)
		{
			var modelInfo = createModelInfo[i];
				if(modelInfo.invId == invId)
				{
					modelInfo.playerId = playerId;
				}
		}
	}

	/// <summary>
	/// Always asks for a home-side, non-CPU model with isGK set to true. If loading throws, the
	/// exception is logged with the player id and null is returned.
	/// </summary>
	GameObject LoadPlayer(int playerId, PlayerProxy.UniformMode uniformMode)
	{
		MatchDef.Side side = MatchDef.Side.Home;
		bool isCPU = false;
		bool isGK = true;
		PlayerProxy.PlayerModelData playerModelData = SingletonMono<PlayerProxy>.instance.GetPlayerModelData(isGK, playerId, side, isCPU, uniformMode); 

		GameObject ret = null;
		try
		{
			ret = PlayerLoader.LoadPlayerData( playerModelData, true );
		}
		catch(System.Exception e)
		{
			DebugUtils.LogError("PlayerId:" + playerId + " " + e.ToString(), DebugUtils.Hockey.SEND_ALWAYS);
		}
		
		return ret;
	}


	/// <summary>
	/// Loads count models, each with a random id from genericPlayerId to genericPlayerId+9 (the int
	/// Range excludes its maximum) and a random uniform. Every model but the last is placed within
	/// 4 units on x and z of (33, 0, -15). The last one goes to the origin and is returned.
	/// </summary>
	GameObject LoadRandomPlayer(int count)
	{
		GameObject sceneTop = SingletonMono<Torravan.SceneManager>.instance.GetNowSceneGameObject();

		GameObject ret = null;
		for( var i=0; i< count; ++i)
		{
			var playerId = genericPlayerId + UnityEngine.Random.Range(0, 10);

			var uniformModes = new PlayerProxy.UniformMode[]{
					PlayerProxy.UniformMode.Bib,
					PlayerProxy.UniformMode.Club,
					PlayerProxy.UniformMode.EA,
				};

			var uniformMode = uniformModes[UnityEngine.Random.Range(0, uniformModes.Length)];

			var player = LoadPlayer( playerId, uniformMode);
			
			player.transform.SetParent( sceneTop.transform );
			
			UnityEngine.Vector3 offsetPos = new UnityEngine.Vector3(33.0f, 0f, -15.0f);
			float offsetRange = 4.0f;
			float randX = UnityEngine.Random.Range(-offsetRange,offsetRange);
			float randZ = UnityEngine.Random.Range(-offsetRange,offsetRange);
			
			if( i == count-1)
			{
				player.transform.position = UnityEngine.Vector3.zero;
			}
			else
			{
				player.transform.position = new UnityEngine.Vector3(randX, 0.0f, randZ) + offsetPos;
			}
		
			ret = player;
		}

		return ret;
	}
	

	/// <summary>
	/// Spawns the ball, starts its animation and sends it straight back to the pool, keeping its
	/// Animator in ballAnimator. It then loads seven random players and gives the last one a player
	/// controller from the same cutscene folder, starting at state O_10.
	/// </summary>
	void DummyPlayerLoad()
	{ 
		GameObject sceneTop = SingletonMono<Torravan.SceneManager>.instance.GetNowSceneGameObject();

		// BALL
		GameObject prf = BundleResource.Load<GameObject>("Init/MatchBundles/Balls/Prefabs/JuegoBall.prefab");
		Transform tr = SpawnPoolUtility.Spawn("MainPool", prf, sceneTop.transform );
		
		ballAnimator = tr.GetComponent<Animator>();
		ballAnimator.Play("Ball", 0, 0);



		SpawnPoolUtility.SafeDespawn("MainPool", tr);

		// settings for mocked player's Anim condtroller
		string path = "Init/MatchBundles/JuegoAnimations/410200000/Controllers/BallController.controller";
		RuntimeAnimatorController cntl = BundleResource.Load<RuntimeAnimatorController>(path);

		if( cntl != null )
		{
			// Instantiating gives the animator its own copy of the controller asset.
			ballAnimator.runtimeAnimatorController = (UnityEngine.RuntimeAnimatorController)UnityEngine.Object.Instantiate(cntl);
		}

		GameObject player = LoadRandomPlayer(7);

		playerAnimator = player.GetComponent<Animator>();
		string pathPl = "Init/MatchBundles/JuegoAnimations/410200000/Controllers/PlayerController.controller";
		RuntimeAnimatorController cntlPl = BundleResource.Load<RuntimeAnimatorController>(pathPl);
		playerAnimator.runtimeAnimatorController = (UnityEngine.RuntimeAnimatorController)UnityEngine.Object.Instantiate(cntlPl);
		playerAnimator.Play("O_10", 0, 0);

	}
	
	/// <summary>
	/// Does nothing until IsReady is true. After that it advances the cutscene every frame, and
	/// when the stadium reports the ball in either goal it calls ChangePhysicalBall.
	/// </summary>
	void Update()
	{
		if( !IsReady() )
		{
			return;
		}

		SingletonMono<JuegoSceneManager>.instance.UpdateScene();
		
		bool isBallInHome = SingletonMono<StadiumDataManager>.instance.IsInGoal(MatchDef.Side.Home);
		bool isBallInAway = SingletonMono<StadiumDataManager>.instance.IsInGoal(MatchDef.Side.Away);
		
		if( isBallInHome || isBallInAway )
		{
			SingletonMono<JuegoSceneManager>.instance.ChangePhysicalBall();
		}
	}

	// 準備が完了したことを知る
	public bool IsReady()
	{
		if (SingletonMono<StadiumManager>.instance.isInit &&
			SingletonMono<JuegoSceneManager>.instance.isInit &&
			isFinishLoadAccesory
		)
		{
			return true;
		}

		return false;
	}


	// JuegoPlayerId, InventoryId
	Dictionary<MatchDef.TeamSide, Dictionary<int,int>> ClearJuegoPlayerIdToInventoryId()
	{
		// Returns a new map for every TeamSide value with slots 0–10 all set to -1; PlayJuegoScene
		// then fills only the slots its category needs.
		var ret = new Dictionary<MatchDef.TeamSide, Dictionary<int,int>>();
		
		foreach( MatchDef.TeamSide teamSide in System.Enum.GetValues(typeof(MatchDef.TeamSide)) )
		{
			ret[teamSide]  = new Dictionary<int,int>();
			for( int i=0; i < 11; ++i)
			{
				ret[teamSide][i] = -1;
			}
		}

		return ret;
	}

	public void PlayJuegoScene(ChallengeEffect.EffectSetting effectSetting, int invId, bool isUnique, bool isGK, bool isAccident)
	{
		ChallengeEffectManager.instance.SetEffectSetting(effectSetting);

		FOX3api.ConfigPlayerPrimaryParameter primaryParam = ConfigPlayerPrimaryParameter.SHOOT;
		// An empty category falls back to triggerAction. Category strings "1" to "5" map to PASS,
		// DRIBBLE, SHOOT, DEFENSE and PHYSICAL, and any other string keeps SHOOT.
		if( string.IsNullOrEmpty(effectSetting.category) == true )
		{
			primaryParam = effectSetting.triggerAction;
		}
		else
		{
			primaryParam = ConfigPlayerPrimaryParameter.SHOOT;
			switch( effectSetting.category )
			{
				case "1":
					primaryParam = ConfigPlayerPrimaryParameter.PASS;
					break;
				case "2":
					primaryParam = ConfigPlayerPrimaryParameter.DRIBBLE;
					break;
				case "3":
					primaryParam = ConfigPlayerPrimaryParameter.SHOOT;
					break;
				case "4":
					primaryParam = ConfigPlayerPrimaryParameter.DEFENSE;
					break;
				case "5":
					primaryParam = ConfigPlayerPrimaryParameter.PHYSICAL;
					break;
			}
		}

		SetAllCameraEnable(true);

		ScenePlayData scenePlayData = new ScenePlayData();

		ScenePlayData.CutScene cutScene = new ScenePlayData.CutScene();
		
		// シーン名
		cutScene.sceneName = trainingSceneName[primaryParam];

		// GK用ボディはDEFENSEのデータを利用する
		if( isGK && primaryParam == ConfigPlayerPrimaryParameter.DEFENSE )
		{
			cutScene.sceneName = defenseGK;
		}

		// 不適切アニメーション：シーンのIDに10000000を足す
		if( isAccident )
		{
			// The scene name must be numeric or int.Parse throws. Example: "410200000" becomes
			// 410200000 + 10000000 = "420200000".
			int val = int.Parse(cutScene.sceneName);
			val += 10000000;
			cutScene.sceneName = val.ToString();
		}

		cutScene.isUnique = isUnique;

		scenePlayData.cutSceneList = new List<ScenePlayData.CutScene>();
		scenePlayData.cutSceneList.Add(cutScene);

		scenePlayData.isUniquAutoCheck = false;
		
		// Removes the accessory created by the previous call before creating the one for this
		// call.
		GameObjectHelper.Destroy(stadiumAccesory);
		
		// A goalkeeper gets the GK accessory for every category, not only DEFENSE.
		if( isGK == false )
		{
			stadiumAccesory = GameObjectHelper.Instantiate<GameObject>(stadiumAccesoryPrf[primaryParam]);
		}
		else
		{
			stadiumAccesory = GameObjectHelper.Instantiate<GameObject>(stadiumAccesoryGkPrf);
		}
		stadiumAccesory.transform.SetParent(this.transform);

		var innerJuegoPlayerIdToInventoryId = ClearJuegoPlayerIdToInventoryId();

		// Puts invId into a fixed player slot and a placeholder id into one opponent slot; every
		// other slot stays -1. Example: DRIBBLE puts invId in player slot 10 and -3 in opponent
		// slot 1. Only DEFENSE and PHYSICAL set scenePlayData.phase.
		switch( primaryParam )
		{
			case ConfigPlayerPrimaryParameter.SHOOT:
				
				innerJuegoPlayerIdToInventoryId[MatchDef.TeamSide.Player][10] = invId;
				innerJuegoPlayerIdToInventoryId[MatchDef.TeamSide.Opponent][0] = -10000;

				break;

			case ConfigPlayerPrimaryParameter.PASS:
				
				innerJuegoPlayerIdToInventoryId[MatchDef.TeamSide.Player][10] = invId;
				innerJuegoPlayerIdToInventoryId[MatchDef.TeamSide.Opponent][9] = -3;

				break;

			case ConfigPlayerPrimaryParameter.DRIBBLE:
				
				innerJuegoPlayerIdToInventoryId[MatchDef.TeamSide.Player][10] = invId;
				innerJuegoPlayerIdToInventoryId[MatchDef.TeamSide.Opponent][1] = -3;

				break;

			case ConfigPlayerPrimaryParameter.DEFENSE:
		
				scenePlayData.phase = MatchDef.MatchPhase.Defense;

				// Outfield defenders go into player slot 1 and a goalkeeper goes into slot 0;
				// either way the opponent placeholder is in slot 10.
				if( isGK == false )
				{
					innerJuegoPlayerIdToInventoryId[MatchDef.TeamSide.Player][1] = invId;
					innerJuegoPlayerIdToInventoryId[MatchDef.TeamSide.Opponent][10] = -3;
				}
				else
				{
					innerJuegoPlayerIdToInventoryId[MatchDef.TeamSide.Player][0] = invId;
					innerJuegoPlayerIdToInventoryId[MatchDef.TeamSide.Opponent][10] = -3;
				}
				break;
			
			case ConfigPlayerPrimaryParameter.PHYSICAL:
				
				scenePlayData.phase = MatchDef.MatchPhase.Offense;

				innerJuegoPlayerIdToInventoryId[MatchDef.TeamSide.Player][10] = invId;
				innerJuegoPlayerIdToInventoryId[MatchDef.TeamSide.Opponent][1] = -3;

				break;


		}

		// The slot map is passed to JuegoSceneManager before StartScene so it is in place when the
		// cutscene begins.
		JuegoSceneManager.instance.SetInventoryIdFromJuegoPlayerId(innerJuegoPlayerIdToInventoryId);
		JuegoSceneManager.instance.StartScene(scenePlayData);
	}

	public bool IsTransisionOK()
	{
		return JuegoSceneManager.instance.IsTransisionOK();
	}

	public bool IsSceneFinish()
	{
		return JuegoSceneManager.instance.IsSceneFinish();
	}

	public void SetAllCameraEnable(bool flag)
	{
		JuegoCameraManager.instance.SetAllCameraEnable( flag );
	}

	/// <summary>
	/// Ignored until IsReady is true.
	/// </summary>
	public void SkipCutScene()
	{
		if( !IsReady() )
		{
			return;
		}
		
		JuegoSceneManager.instance.SkipCutScene(); 
	}

	public void ContinueEffect()
	{
	}

	public void SetPause(bool flag, JuegoSceneManager.PauseType pauseType)
    {
        JuegoSceneManager.instance.SetPause(flag, pauseType);
    }

	/// <summary>
	/// Pauses or resumes the animation, the frame events and the effects together.
	/// </summary>
	public void SetPause(bool flag)
	{
		JuegoSceneManager.instance.SetPause(flag, JuegoSceneManager.PauseType.JuegoAnimation|JuegoSceneManager.PauseType.FrameEvent|JuegoSceneManager.PauseType.Effect);
	}

	public bool IsPause()
	{
		return JuegoSceneManager.instance.IsPause();
	}
}
