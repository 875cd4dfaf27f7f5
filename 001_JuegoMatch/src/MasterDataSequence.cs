/*
 * Brings the locally cached master data up to date with the server. Init clears version records
 * that must be fetched again and requests the server's list of master data tables; its reply fills
 * the version manager's list of tables that need updating. Update then requests one table at a
 * time as protobuf bytes, and OnHttpSuccess deserializes each into the server master database,
 * saves it and marks it done, until the list is empty. The step property records the previous
 * step, so each reply is matched to the request that produced it.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;

public class MasterDataSequence : SequenceBase
{
	private enum Step
	{
        Idle = 0,
        MasterDataGetList,
		WaitForStart,
        MasterDataGetData,
        Wait,

        Finish,
	}

	private Step _step;
	private Step step {
		get {
			return _step;
		}
		set {
			// Every assignment overwrites lastStep, so a request step must be followed by exactly
			// one move to Wait; OnHttpSuccess and the progress update in Wait read lastStep to
			// tell which request is in flight.
			lastStep = _step;
			_step = value;
		}
	}
	private Step lastStep;
    private MasterDataVersionManager masterDataVersion;
    private Dictionary<string, HttpGetMasterDataItem> masterDataNameToDescriptor;

	public MasterDataSequence(GameObject gameObject) : base(gameObject, 1)
	{
        
	}

    /// <summary>
    /// Initialization
    /// </summary>
	public void Init()
	{
        masterDataVersion = new MasterDataVersionManager();
        if( ServerMasterData.GetInstance().isNewData ) {
            DebugUtils.Log("ServerMasterData is NewData");
            // When the server data is newly created, clearing all stored versions makes every
            // table count as outdated, so all of them are downloaded.
            masterDataVersion.Clear();
        }
        else {
            DebugUtils.Log("ServerMasterData is loaded");
            // nothing to clear.
        }

		List<string> emptyCommands = ServerMasterData.GetInstance().GetEmptyMemberCommands();
		// 不足コマンドは記憶しているバージョン情報からクリアしておく.
		// バージョンが変わっていなくても強制的にすべてダウンロード.
		masterDataVersion.DeleteItems(emptyCommands);

        message = LocalizationProxy.instance.GetKey("Download.GettingInfo");
        step = Step.MasterDataGetList;
        // Called once here; if the send is refused, step stays MasterDataGetList and Update sends
        // it again on each frame.
        RequestMasterDataList();
	}

    private void RequestMasterDataList()
    {
		bool success = httpSendRequest.Get<HttpGetMasterDataResponse>("describe-master-data?lang=" + LocalizationProxy.instance.CurrentLanguageName);
		if( success ) {
			// Moving to Wait leaves lastStep at MasterDataGetList, which routes the reply to the
			// list branch of OnHttpSuccess.
			step = Step.Wait;
		}
    }

    /// <summary>
    /// Update
    /// </summary>
	public override void Update()
	{
		switch(step) {
        case Step.MasterDataGetList:
            RequestMasterDataList();
            break;

		case Step.WaitForStart:
			// Marks the sequence ready so progress can be shown, while isSuccess stays false until
			// the Finish step.
			isReady = true;
			isSuccess = false;
			message = LocalizationProxy.instance.GetKey("Download.DownloadingData");
			step = Step.MasterDataGetData;
			break;

        case Step.MasterDataGetData:
            // An empty list covers both the case where nothing was outdated and the end of the
            // download, once every table has been marked updated.
            if( masterDataVersion.needUpdateList.Count == 0 ) {
                // マスターデータ取得終了
                step = Step.Finish;            
            }
            else {
                // Without a network the request is not sent and the same table is tried again on
                // the next frame.
                if( !SceneDownload.instance.CheckNetwork() ) {
                    break;
                }

				// Only the head of the list is requested; DeserializedMasterData marks it updated
				// through OnUpdate before this step runs again, so the loop moves on only when
				// that call takes the entry off the list.
				string name = masterDataVersion.needUpdateList[0].name;
				DebugUtils.Log("MasterDataGetData:" + name);
                bool success = false;
				string queryString = "get-master-data?name=" + name +
							"&lang=" + LocalizationProxy.instance.CurrentLanguageName;

				success = httpSendRequest.Get<HttpResponseBinary>(queryString + "&format=PROTOBUF");

                if( success ) {
                    step = Step.Wait;
                }
            }
            break;

        case Step.Wait:
			// セット完了通知を受けている場合は何もしない.
            if(lastStep == Step.MasterDataGetData) {
                // Reports the bytes of the current table received so far, for example a table of
                // size 2000 at progress 0.25 gives 500.
                downloadingSize = (int)(masterDataVersion.needUpdateList[0].size * httpSendRequest.progress);
            }
            break;

        case Step.Finish:
			isFinish = true;
			isSuccess = true;
            break;
		}
	}
	
    /// <summary>
    /// 通信が成功したら呼ばれる
    /// </summary>
    /// <param name="param"></param>
	public override void OnHttpSuccess(object param)
	{
		// Chooses the branch by the step that sent the request, since step itself is already Wait
		// when the reply arrives.
		switch(lastStep) {
        case Step.MasterDataGetList:
            {
                ProfilerUtility.BeginSample("Step.MasterDataGetList");

                HttpGetMasterDataResponse resDto = param as HttpGetMasterDataResponse;
                // Importing the server's descriptors into the version manager is what fills
                // needUpdateList with the tables whose versions differ from the stored ones.
                masterDataVersion.Import(resDto.masterDataNameToDescriptor);

                DebugUtils.Log("MasterDataGetLisstSuccess");
                DebugUtils.Log("  version:" + resDto.version);
                
                masterDataNameToDescriptor = resDto.masterDataNameToDescriptor;
                            
                DebugUtils.Log("need to update:");
                totalSize = 0;
                downloadedSize = 0;
                // totalSize is the sum of the sizes of all outdated tables, and downloadedSize
                // starts again at zero, so progress is measured only over this run.
                for(int i = 0, count = masterDataVersion.needUpdateList.Count; i < count; ++i ) {
                    VersionManagerItem info = masterDataVersion.needUpdateList[i];
					// 商品データが変更されていたら商品データをクリア.
					if(info.name == "items" || info.name == "storepaiditems") {
						// Either of these tables changing makes the cached shop catalog out of
						// date.
						ShopProxy.instance.ResetCatalog();
					}
                    
					totalSize += info.size;
                }

                // WaitForStart marks the sequence ready on the next Update before the first table
                // is requested.
                step = Step.WaitForStart;

		        ProfilerUtility.EndSample();
            }
            break;

        case Step.MasterDataGetData:
            {
                DebugUtils.Log("MasterDataGetDataSuccess:" + param);

                ProfilerUtility.BeginSample("Step.MasterDataGetData");

                string name = masterDataVersion.needUpdateList[0].name;

                var db = ServerMasterData.GetDatabase();
                byte[] bytes = (param as HttpResponseBinary).bytes;
				ProfilerUtility.BeginSample(name);

                // Each table name maps to one field or setter of the database; the name must match
                // the server's descriptor name exactly.
                switch(name) {
                case "cardLevelXP":
                    db.ConfigCardTable = MasterDatabaseUtility.Deserialize<FOX3api.ConfigCardTable>(bytes);
                    break;
                case "candyRebirth":
                    db.ConfigCandyRebirth = MasterDatabaseUtility.Deserialize<FOX3api.ConfigCandyRebirth>(bytes);
                    break;
                case "chemistry":
                    db.ConfigChemistry = MasterDatabaseUtility.Deserialize<FOX3api.ConfigChemistry>(bytes);
                    break;
                case "clientI18N":
				    db.SetClientLocalizedStrings(MasterDatabaseUtility.Deserialize<FOX3api.ConfigLocalizedStrings>(bytes));
                    break;
                case "defaultUserNames":
                    db.ConfigDefaultUserNames = MasterDatabaseUtility.Deserialize<FOX3api.ConfigDefaultUserNames>(bytes);
                    break;
                case "formation":
				    db.ConfigFormation = MasterDatabaseUtility.Deserialize<FOX3api.ConfigFormation>(bytes);
                    break;
				case "game":
					db.ConfigGame = MasterDatabaseUtility.Deserialize<FOX3api.ConfigGame>(bytes);
					// Runs as soon as the game table arrives, because the graphics defaults come
					// from it.
					TrySetDefaultGraphicsQuality(db.ConfigGame);
					break;
                case "help":
					db.ConfigHelp = MasterDatabaseUtility.Deserialize<FOX3api.ConfigHelp>(bytes);
                    break;
                case "ingameshops":
					db.ConfigShops = MasterDatabaseUtility.Deserialize<FOX3api.ConfigShops>(bytes);
                    break;
                case "initialTeams":
					db.ConfigInitialTeam = MasterDatabaseUtility.Deserialize<FOX3api.ConfigInitialTeam>(bytes);
                    break;
				case "items":
					db.ConfigItems = MasterDatabaseUtility.Deserialize<FOX3api.ConfigItems>(bytes);
					break;
				case "kadaiSystem":
					db.ConfigKadaiSystem = MasterDatabaseUtility.Deserialize<FOX3api.ConfigKadaiSystem>(bytes);
					break;
                case "links":
					db.ConfigLinks = MasterDatabaseUtility.Deserialize<FOX3api.ConfigLinks>(bytes);
                    break;
                case "matchExperience":
					db.ConfigMatchExperiences = MasterDatabaseUtility.Deserialize<FOX3api.ConfigMatchExperiences>(bytes);
                    break;
                case "navigators":
				    db.ConfigNavigators = MasterDatabaseUtility.Deserialize<FOX3api.ConfigNavigators>(bytes);
                    // The navigator table is patched right after it is stored.
                    ServerMasterDataUtils.PatchConfigNavigators();
                    break;
				case "playerBonusEffects":
					db.ConfigPlayerBonusEffects = MasterDatabaseUtility.Deserialize<FOX3api.ConfigPlayerBonusEffects>(bytes);
					break;
                case "players":
					db.ConfigPlayers = MasterDatabaseUtility.Deserialize<FOX3api.ConfigPlayers>(bytes);
                    break;
				case "pvp":
					db.ConfigPvp = MasterDatabaseUtility.Deserialize<FOX3api.ConfigPvp>(bytes);
					break;
                case "scenarioFlow":
					db.ConfigScenarioFlow = MasterDatabaseUtility.Deserialize<FOX3api.ConfigScenarioFlow>(bytes);
                    break;
                case "skills":
					db.ConfigSkill = MasterDatabaseUtility.Deserialize<FOX3api.ConfigSkill>(bytes);
                    break;
                case "sound":
					db.SetClientSound(MasterDatabaseUtility.Deserialize<FOX3api.ConfigSound>(bytes));
                    break;
				case "storepaiditems":
					db.ConfigStore = MasterDatabaseUtility.Deserialize<FOX3api.ConfigStore>(bytes);
					break;
				case "teamKits":
					db.SetClientTeamKits(MasterDatabaseUtility.Deserialize<FOX3api.ConfigTeamKits>(bytes));
					break;
				case "teamStrategy":
					db.ConfigTeamStrategy = MasterDatabaseUtility.Deserialize<FOX3api.ConfigTeamStrategy>(bytes);
					break;
                case "training":
					db.ConfigTraining = MasterDatabaseUtility.Deserialize<FOX3api.ConfigTraining>(bytes);
                    break;
                case "transfer":
					db.ConfigTransfer = MasterDatabaseUtility.Deserialize<FOX3api.ConfigTransfer>(bytes);
                    break;
                case "user":
					db.ConfigUser = MasterDatabaseUtility.Deserialize<FOX3api.ConfigUser>(bytes);
                    break;
                default:
                    // An unknown name is logged, but DeserializedMasterData still runs, so the
                    // table is marked updated and the download continues.
                    DebugUtils.LogError("No handler for master data sequence: " + name, DebugUtils.Hockey.SEND_ALWAYS);
                    break;
                }

				ProfilerUtility.EndSample();

                DeserializedMasterData();

                ProfilerUtility.EndSample();
            }
            break;
		}		
	}

    private void DeserializedMasterData()
    {
        ProfilerUtility.BeginSample("DeserializedMasterData");        

        // The database is saved after every table, so tables already received are not lost if the
        // sequence stops partway.
        ServerMasterData.GetInstance().Save();
        string name = masterDataVersion.needUpdateList[0].name;
        // Progress adds the descriptor's length for this table, and the live count for the current
        // table goes back to zero.
        downloadedSize += masterDataNameToDescriptor[name].length;
        downloadingSize = 0;
        masterDataVersion.OnUpdate(name, true);

        // Returning to MasterDataGetData makes the next Update request the next table or finish.
        step = Step.MasterDataGetData;

        ProfilerUtility.EndSample();
    }

	/// <summary>
	/// A failed request at any step of this sequence goes to the shared failure handling.
	/// </summary>
	public override void OnHttpFailed(HttpResponseError err)
	{
		// このシーケンスでの通信に失敗したらエラー
		DefaultOnHttpFailed(err);
	}

	private static void TrySetDefaultGraphicsQuality(FOX3api.ConfigGame configGame) 
	{
		// A quality already saved in the options always takes precedence, so server defaults apply
		// only when none is stored.
		if(GameOptions.HasGraphicsQuality()) {
			return;
		}

		bool foundMatchingDevice = false;
		if(configGame.configGraphicsQualitySetting != null) {
			using(var enumerator = configGame.configGraphicsQualitySetting.GetEnumerator()) {
				var deviceModel = SystemInfo.deviceModel;
				// The first entry whose device model is a prefix of this device's model wins, and
				// the loop stops there; for example, a device model "ABC-123" matches an entry
				// "ABC".
				while(enumerator.MoveNext() && !foundMatchingDevice) {
					if(StringExtensions.FastStartsWith(deviceModel, enumerator.Current.deviceModel)) {
						GameOptions.GraphicsQuality = enumerator.Current.defaultGraphicsQuality;
						foundMatchingDevice = true;
					}
				}
			}
		}

		if(!foundMatchingDevice) {
			// With no list or no match, the general default from the client parameters is used.
			GameOptions.GraphicsQuality = configGame.configClientParams.defaultGraphicsQuality;
		}
	}
}
