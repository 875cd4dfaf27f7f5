using UnityEngine;
using Torravan;
using FOX3api;

/// <summary>
/// ダウンロードシーケンス：ログイン
/// </summary>
public class LoginSequence : SequenceBase
{
	/// <summary>
	/// Plain state machine polled once per frame by Update; only CreateUser and Login steps resend
	/// requests, so a failed send is retried next frame.
	/// </summary>
	private enum Step
	{
		Idle = 0,
        CreateUser,
        Login,
        Wait,

        Finish,
	}
	private Step step;

	public LoginSequence(GameObject gameObject) : base(gameObject, 1)
	{
        
	}

    /// <summary>
    /// Initialization
    /// </summary>
	public void Init()
	{
		// ローカルにIDを保存していない場合新規作成
        if( TutorialProxy.instance.IsVersionResettable && TutorialProxy.instance.IsTutorialFinished ) {
            // When tutorial is finished on an old version, CLEAR ALL TUTORIAL FLAGS to avoid error on resetting user
            // No reliable way of checking if tutorial is finished on an older version
            TutorialProxy.instance.FinishMatchLeagueTutorialIfOldVersion();       
        }
        
        // Reset path only for an existing user who left an older tutorial unfinished; a null
        // clientId means a new user and goes straight to account creation.
        if( TutorialProxy.instance.IsVersionResettable && !TutorialProxy.instance.IsTutorialFinished &&
            // Skip checking if user is empty (new user)
            UserData.instance.clientId != null ) {

            // Parks the state machine so Update sends nothing while the pre-reset call is pending;
            // the callbacks below move it on.
            step = Step.Wait; // This sequence will be released from jump from HttpResultHandle
            
			DebugUtils.LogWarning("User didn't finish an old version of the tutorial, make sure it's ok to reset data with server " + UserData.instance.clientId);
            // When tutorial is not finished, must sync with the server
            // Check with the server, if it's ok to reset data.
            UserProxy.instance.PreResetAccount(
                (HttpCommand command, object result) => {
                    DebugUtils.LogWarning("Server confirmed ok to reset user data " + UserData.instance.clientId);
                    // The token is stored before deleting the user so CreateUser can send it with
                    // the previous client id for the server to link the accounts.
                    preResetAccountOutDto preResetResult = (preResetAccountOutDto)result;
                    // Save new account token
                    UserData.instance.NewAccountToken = preResetResult.newAccountToken;
                    UserData.instance.DeleteCurrentUser();
                    step = Step.CreateUser;
                    CreateUser();
                },
                (HttpCommand command, object result) => {
                    // On denial the tutorial flags are forced finished so an old-version player is
                    // not made to replay it, then the existing account logs in.
                    DebugUtils.LogWarning("Server denied request to reset user data, skip tutorial " + UserData.instance.clientId);
                    // If the user did not pass the old tutorial sequence, it means it started in the old version
                    // And was in the newer version, so it should not be FORCED to repeat the tutorial
                    TutorialProxy.instance.FinishMatchLeagueTutorialIfOldVersion();
                    TutorialProxy.instance.FinishTutorialIfOldVersion();                        
                    step = Step.Login;
                    Login();
                }
            );
        } else if( UserData.instance.clientId == null ) {
			DebugUtils.Log( "no uid, start create user." );
			step = Step.CreateUser;
			CreateUser();
		} else {
			step = Step.Login;
			Login();
		}
	}

    /// <summary>
    /// ユーザー作成リクエスト送信
    /// </summary>
    private void CreateUser()
    {
		message = LocalizationProxy.instance.GetKey("Download.CreateAccount");

        NewUserInDto reqDto = new NewUserInDto();
        reqDto.eaDeviceId = NimbleInformationProxy.eaDeviceId;
        reqDto.hardwareId = NimbleInformationProxy.hardwareId;
		reqDto.userName = LocalizationProxy.instance.GetKey("Tutorial.DefaultUserName");
		// Names longer than 10 characters fall back to a fixed placeholder, so an unset
		// localization key never reaches the server.
		if (reqDto.userName.Length > 10) {
			DebugUtils.LogWarning("Please define the value of Tutorial.DefaultUserName on FoxLocalization.cs");
			reqDto.userName = "FIXMEPLZ";
		}
		reqDto.chosenTeamId = 1;
        reqDto.oldUserId = UserData.instance.PrevClientId;
        // server check reqDto.oldUserId and reqDto.newAccountToken
        reqDto.newAccountToken = UserData.instance.NewAccountToken;
        reqDto.deviceType = FOX3api.DeviceType.Unity;

        // Send returns false when the request cannot go out now; the step stays unchanged, so
        // Update calls CreateUser again on the next frame.
        bool success = httpSendRequest.Send<NewUserOutDto>(HttpCommand.create_user, reqDto);
        if( success ) {
            step = Step.Wait;
        }
    }

    /// <summary>
    /// 認証情報取得リクエスト送信
    /// </summary>
	private void Login()
	{
        message = LocalizationProxy.instance.GetKey("Download.LogIn");

        // If the send is refused the step is left as is; when reached from Update with step Login,
        // it retries every frame until accepted.
        bool success = httpSendRequest.Send<LoginOutDto>(HttpCommand.login);
        if( success ) {
            DebugUtils.Log("LoginRequest");
            step = Step.Wait;
        }
        else {
            DebugUtils.Log("LoginRequest:Waiting for " + httpSendRequest.lastCommand);
        }
	}

    /// <summary>
    /// Update
    /// </summary>
	public override void Update()
	{
		switch(step) {
		case Step.Idle:
			break;
		case Step.CreateUser:
			CreateUser();
			break;
		case Step.Login:
			Login();
			break;
		case Step.Wait:
			break;
		case Step.Finish:
			isReady = true;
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
		// Responses are routed by the last command sent, so only one request from this sequence
		// may be in flight at a time.
		switch(httpSendRequest.lastCommand) {
		case HttpCommand.create_user:{
				NewUserOutDto resDto = param as NewUserOutDto;

                // Only the client id is kept here; login follows as a separate request that
                // returns the full user and auth data.
                UserData.instance.PrevClientId = resDto.foxUser.clientId;
                string token = resDto.foxUser.auth.token;

                // Login is sent from Update on the next frame rather than directly from this
                // callback.
                step = Step.Login;
			}
			break;

        case HttpCommand.login: {
                ProfilerUtility.BeginSample("login");
				message = LocalizationProxy.instance.GetKey("Download.LogInSuccess");
				LoginOutDto resDto = param as LoginOutDto;
				HomeProxy.instance.LoginOutDto = resDto;
				HomeProxy.instance.IsEventMatchCancel = resDto.eventMatchCancel;
				// TOKENの取得
				string token = resDto.foxUser.auth.token;

				// ユーザー情報をセット
				FoxUserUtil.Set(resDto.foxUser);
				UserProxy.instance.SetPointsExchangeStatus(resDto.pointsExchangeStatus);

				step = Step.Finish;
                ProfilerUtility.EndSample();
            }
            break;
        }
	}

    /// <summary>
    /// Failures are left entirely to the base handler; no step is reset here.
    /// </summary>
    public override void OnHttpFailed(HttpResponseError err)
    {
        DefaultOnHttpFailed(err);
    }
}
