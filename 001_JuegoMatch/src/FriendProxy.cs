/*
 * Holds the friend screens' state: who is selected (name, id, division, returned players), the
 * deck and list modes, and the latest response of each request type. The send methods cover the
 * list fetch, the four friend operations (which share the friend_operation command and differ only
 * in the operation value), profile search and a random pickup of profiles. OnHttpSuccess stores
 * each response in the field that matches its runtime type and then calls
 * OnHttpSuccessClearCallback. Callers therefore read the public DTO fields once the callback has
 * fired. Start builds the request object with the HIDE_SPINNER option.
 */
using Torravan;
using FOX3api;

public class FriendProxy : BaseProxy < FriendProxy > 
{
	public enum FriendDeckMode 
	{
		Approve,
		Request,
		Sent,
		Remove
	}
	public enum FriendListMode 
	{
		Menu,
		Match
	}
	
	/// <summary>
	/// Read from the master database on every access, not cached.
	/// </summary>
	public int friendLimit 
	{
		get {
			ServerMasterDatabase metaDatabase = ServerMasterData.GetDatabase();
			return metaDatabase.ConfigGame.configFriends.maxNumberOfFriends;
		}
	}
	
	public string selectedName;//選択した人のクラブ名
	public string selectedId;  //選択した人のユーザーid
	public int    selectedDivisionId;	//選択した人のディビジョンId
	public Players selectedPlayers; //フレンドを選択した時に帰ってきた情報
	
	public FriendDeckMode friendDeckMode = FriendDeckMode.Request; //フレンド状況
	public string keepSearchId=string.Empty;//検索で取得したプレイヤーのId保持用
	
	public FriendListMode friendListMode = FriendListMode.Menu;//フレンドが選択しているシーンを保持
	public int                            nowFriendNum;    //フレンドの現在人数
	public GetLightFriendsListOutDto      getFriendsListOutDto;//フレンド一覧取得結果     
	public FriendOpOutDto                 friendOpOutDto;//フレンド操作結果
	public GetPublicProfileOutDto         getPublicProfileOutDto;//フレンド検索結果
	public MultiPublicUserOutDto          multiPublicUserOutDto;
	//Start
	private void Start()
	{
		HttpSendRequest.Options httpFriendOptions = new HttpSendRequest.Options(HttpSendRequest.Options.HIDE_SPINNER);
		
		httpSendRequest = HttpSendRequest.Create(getHttpGameObject(),
												 new HttpSendRequest.SuccessCallback (OnHttpSuccess),
												 new HttpSendRequest.FailedCallback (DefaultOnHttpFailed),
												 httpFriendOptions);
	}
	
	protected override void DestroyProxy(){}
	protected override void ResetProxy(){}
	
	private void OnHttpSuccess (object param)
	{
		// The exact-type comparison skips subclasses. A response of none of these types stores
		// nothing but still reaches the callback.
		if(param.GetType() == typeof(FriendOpOutDto))
		{
			friendOpOutDto = (FriendOpOutDto)param;
		}
		
		if(param.GetType() == typeof(GetLightFriendsListOutDto))
		{
			getFriendsListOutDto = (GetLightFriendsListOutDto)param;
			NimbleBridge_Log.LOG(NimbleBridge_Log.NimbleBridge_Log_Level.LEVEL_INFO,"HttpCommand.get_light_friends end");
		}
		
		
		if(param.GetType() == typeof(GetPublicProfileOutDto))
		{
			getPublicProfileOutDto = (GetPublicProfileOutDto)param;
		}
		
		if(param.GetType() == typeof(MultiPublicUserOutDto))
		{
			multiPublicUserOutDto = (MultiPublicUserOutDto)param;
		}
		// This runs after the fields are stored, so the callback sees the new values.
		OnHttpSuccessClearCallback(param);
	}
	
	/// <summary>
	/// フレンドリスト取得API
	/// </summary>
	public void SendGetFriendsList()
	{
		NimbleBridge_Log.LOG(NimbleBridge_Log.NimbleBridge_Log_Level.LEVEL_INFO, "HttpCommand.get_light_friends");
		httpSendRequest.Send<GetLightFriendsListOutDto> (HttpCommand.get_light_friends);
	}
	
	/// <summary>
	/// フレンド却下API
	/// </summary>
	public void SendReject(string otherUserId)
	{
		FriendOperationInDto inData = new FriendOperationInDto();
		// Whatever the operation, the result lands in friendOpOutDto.
		inData.operation = FriendCurrentUserOperation.REJECT_RECEIVED_REQUEST;
		inData.otherUserId = otherUserId;
		httpSendRequest.Send<FriendOpOutDto> (HttpCommand.friend_operation, inData);
	}
	
	/// <summary>
	/// フレンド承認API
	/// </summary>
	public void SendApprove(string otherUserId)
	{
		FriendOperationInDto inData = new FriendOperationInDto();
		inData.operation = FriendCurrentUserOperation.APPROVE_RECEIVED_REQUEST;
		inData.otherUserId = otherUserId;
		httpSendRequest.Send<FriendOpOutDto> (HttpCommand.friend_operation, inData);
	}
	 
	/// <summary>
	/// フレンド依頼API
	/// </summary>
	public void SendRequest(string otherUserId)
	{
		FriendOperationInDto inData = new FriendOperationInDto();
		inData.operation = FriendCurrentUserOperation.SEND_REQUEST;
		inData.otherUserId = otherUserId;
		httpSendRequest.Send<FriendOpOutDto> (HttpCommand.friend_operation, inData);
	}
	
	/// <summary>
	/// フレンド削除API
	/// </summary>
	public void SendRemove(string otherUserId)
	{
		FriendOperationInDto inData = new FriendOperationInDto();
		inData.operation = FriendCurrentUserOperation.REMOVE_FRIEND;
		inData.otherUserId = otherUserId;
		httpSendRequest.Send<FriendOpOutDto> (HttpCommand.friend_operation, inData);
	}
	
	/// <summary>
	/// フレンド検索API
	/// </summary>
	public void SendSearch(string otherUserId)
	{
		GetPublicProfileInDto inData = new GetPublicProfileInDto();
		inData.otherUserId = otherUserId;
		// The result lands in getPublicProfileOutDto.
		httpSendRequest.Send<GetPublicProfileOutDto>(HttpCommand.get_public_profile,inData);
	}
	
	/// <summary>
	/// フレンド拡張用ランダムに人のプロフィールを取得するAPI
	/// </summary>
	public void SendGetRandomFriendsList()
	{
		GetRandomFriendsInDto inDto = new GetRandomFriendsInDto();
		inDto.pickupCount = 10; //apiが10上限みたい。
		// The result lands in multiPublicUserOutDto.
		httpSendRequest.Send<MultiPublicUserOutDto> (HttpCommand.get_random_friendList, inDto);
	}
	
	/// <summary>
	/// フレンドのカード管理者の設定情報を取得する
	/// </summary>
	/// <returns>カード管理者の設定情報</returns>
	public ConfigKadaiManager GetSelectedFriendConfigKadaiManager()
	{
		// Needs selectedPlayers and its kadaiManager to be set beforehand.
		return SingletonMono<KadaiProxy>.instance.GetConfigKadaiManagerById(selectedPlayers.kadaiManager.managerId);
	}
	
	/// <summary>
	/// フレンドのディビジョンIdを返す
	/// </summary>
	/// <returns>int</returns>
	public int GetSelectedFriendDivisionId()
	{
		return this.selectedDivisionId;
	}

	/// <summary>
	/// フレンドのクラブ名を返す
	/// </summary>
	/// <returns>string</returns>
	public string GetSelectedFriendClubName()
	{
		return this.selectedName;
	}
    
    /// <summary>
    /// フレンドの対戦可能判定を取得する
    /// </summary>
    /// <returns>フレンドの対戦可能判定</returns>
    public static bool IsMatchFinished( LightFriend lightFriend )
    {
        // A reset value of 0 always gives false. Otherwise the result is true only while the
        // current time is below it: with a reset of 1000, a time of 900 gives true and 1000 gives
        // false.
        return lightFriend.friendlyMatchReset != 0 &&
              HttpSendRequest.GetCurrentTime() < lightFriend.friendlyMatchReset;
    }
}
