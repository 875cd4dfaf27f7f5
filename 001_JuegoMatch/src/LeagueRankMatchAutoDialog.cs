/*
 * Runs an automatic league match search while the dialog is on screen, then closes the dialog and
 * reports a Result through endCallback. Init chooses the first request: in StartMatch mode with no
 * stored token it calls PrepAutoMatch first, and otherwise it calls StartAutoMatch directly. The
 * server callbacks only set flags or procMode. Update moves the state machine forward each frame,
 * polling StartAutoMatch again about once a second while the server answers PROCESSING. In the
 * Success, Fail, TimeOut and Error states it waits until MinDispSec has passed and the base dialog
 * is in its Update step, then calls CallEndCallback once.
 */
using FOX3api;
using UnityEngine;
using Torravan;

// 自動対戦のためのダイアログ
public class LeagueRankMatchAutoDialog : DialogBase
{
	public class InitParam : DialogBase.InitParam
	{
		public LeagueRankMatchAutoDialog.CallbackFunction endCallback;
		public ExecMode execMode;

		public static readonly Vector2 defaultSize = new Vector2(660.0f, 980.0f);

		public static LeagueRankMatchAutoDialog.InitParam Create(
			ExecMode execMode,
			string title, 
			string message,
			LeagueRankMatchAutoDialog.CallbackFunction endCallback)
		{
			LeagueRankMatchAutoDialog.InitParam initParam = new LeagueRankMatchAutoDialog.InitParam();
			initParam.execMode = execMode;
			initParam.buttonType    = DialogBase.ButtonType.None;
			initParam.size          = DialogBase.InitParam.defaultSize;
			initParam.title         = title;
			initParam.message       = message;
			initParam.callback      = null;
			initParam.endCallback   = endCallback;
			initParam.bodyName      = "Normal";

			initParam.customPrefab = BundleResource.Load<GameObject>("Init/Prefabs/Common/Dialog/LeagueRankMatchAutoDialog.prefab");

			return initParam;
		}
	}

	/// <summary>
	/// Receives the final Result after the dialog has been told to close.
	/// </summary>
	public delegate void CallbackFunction(Result result);

	// リーグ戦検索では秒
	private const float MinDispSec = 2.0f;
	// 検索するのが3600秒=1時間超えたらもうエラーとする
	private const int TimeOutLimit = 3600;
	/// <summary>
	/// NextWait must accumulate more than this many seconds before the next StartAutoMatch poll.
	/// </summary>
	private const float WaitNextSec = 1.0f;

	/// <summary>
	/// Accumulates in every state except None and End, so time spent searching counts too. If a
	/// result arrives after 0.5 s, the dialog waits about 1.5 s more; if it arrives after 5 s, it
	/// ends on the next eligible frame.
	/// </summary>
	private float dispSec = 0f;
	/// <summary>
	/// Counts PROCESSING responses, not seconds; in StartMatch mode the 3601st such response
	/// exceeds TimeOutLimit and leads to TimeOut.
	/// </summary>
	private int timeOutCount = 0;
	private float waitNextTime = 0f;

	private ExecMode execMode = ExecMode.StartMatch;

	private CallbackFunction endCallback = null;

	// 現在の動作中のタスク
	private ProcMode procMode = ProcMode.None;

	/// <summary>
	/// Set by server callbacks and consumed by Update in the Wait state, which keeps the follow-up
	/// work on the main update loop.
	/// </summary>
	private bool bCompletedPrepAutoMatch = false;
	private bool bCompletedStartAutoMatch = false;


	public static LeagueRankMatchAutoDialog Create(GameObject go, LeagueRankMatchAutoDialog.InitParam initParam)
	{

		LeagueRankMatchAutoDialog dialog = go.AddComponent<LeagueRankMatchAutoDialog>();

		dialog.Init(initParam);

		return dialog;
	}

	private void Init(LeagueRankMatchAutoDialog.InitParam initParam)
	{
		base.Init(initParam);

		// The dialog cannot be dismissed with the back key while the search runs.
		IsNotUseBackKey = true;

		execMode = initParam.execMode;

		bCompletedPrepAutoMatch = false;
		bCompletedStartAutoMatch = false;
		dispSec = 0f;
		timeOutCount = 0;
		waitNextTime = 0f;

		endCallback = initParam.endCallback;

		switch ( execMode )
		{
			case ExecMode.StartMatch :
				// The prep success callback ignores its dto; StartAutoMatch later reads the token
				// again from PvpLeagueProxy.AutoMatchToken.
				if (string.IsNullOrEmpty(SingletonMono<PvpLeagueProxy>.instance.AutoMatchToken))
				{
					GetToken();
				}
				else
				{
					// リーグ戦検索開始
					StartAutoMatch();
				}
				break;
			// Resuming uses the stored token without checking whether it is empty.
			case ExecMode.ResumeMatch :
				// リーグ戦検索開始
				StartAutoMatch();
				break;
		}
	}

	private void GetToken()
	{
		bCompletedPrepAutoMatch = false;
		procMode = ProcMode.Wait;

		int leagueId = SingletonMono<PvpLeagueProxy>.instance.CurrentLeagueId;
		SingletonMono<PvpLeagueProxy>.instance.PrepAutoMatch(leagueId,
			(PvpPrepareAutoMatchOutDto dto1) =>
			{
				bCompletedPrepAutoMatch = true;
			},
			() =>
			{
				// A failed prep request ends the search as Fail after the minimum display time.
				procMode = ProcMode.Fail;
			});
	}

	private void StartAutoMatch()
	{
		
		// リーグ戦開始
		bCompletedStartAutoMatch = false;
		// Update stays in Wait until a server callback sets a flag or replaces procMode.
		procMode = ProcMode.Wait;

		string token = SingletonMono<PvpLeagueProxy>.instance.AutoMatchToken;
		SingletonMono<PvpLeagueProxy>.instance.StartAutoMatch(token,
				(PvpAutoMatchOutDto dto) =>
				{
					switch ( dto.pvpAutoMatchStatus )
					{
						// 検索中
						case AutoMatchStatus.PROCESSING :
							// Incremented in both modes, but it is compared with TimeOutLimit only
							// in StartMatch mode.
							++timeOutCount;
							if ( execMode == ExecMode.ResumeMatch )
							{
								// 画面復帰したのでタイムアウトのしようが無い
								waitNextTime = 0f;
								procMode = ProcMode.NextWait;
							}
							else
							{
								if ( timeOutCount > TimeOutLimit )
								{
									DebugUtils.LogInfo("AutoMatchEnd:TIME OUT!!!!:timeOutCount=" + timeOutCount, DebugUtils.Hockey.SEND_NEVER);
									procMode = ProcMode.TimeOut;
								}
								else
								{
									DebugUtils.LogInfo("AutoMatchEnd:PROSESSING:" + timeOutCount, DebugUtils.Hockey.SEND_NEVER);
									waitNextTime = 0f;
									procMode = ProcMode.NextWait;
								}
							}
							break;
						// 失敗またはキャンセル
						case AutoMatchStatus.ERROR :
							// トークンをクリア
							SingletonMono<PvpLeagueProxy>.instance.AutoMatchToken = string.Empty;
							// The token is cleared so that a later StartMatch fetches a new one
							// through PrepAutoMatch.
							procMode = ProcMode.Error;
							break;
						// 対戦相手発見
						case AutoMatchStatus.COMPLETED :
							DebugUtils.LogInfo("AutoMatchEnd:COMPLETED:timeOutCount=" + timeOutCount, DebugUtils.Hockey.SEND_NEVER);
							// トークンをクリア
							SingletonMono<PvpLeagueProxy>.instance.AutoMatchToken = string.Empty;
							// Update in the Wait state turns this flag into Success.
							bCompletedStartAutoMatch = true;
							break;
						// Any other status sets neither a flag nor a new procMode, so Update stays
						// in Wait and sends no further polls.
						default :
							break;
					}
				},
				() =>
				{
					DebugUtils.LogInfo("AutoMatchEnd:Faild:timeOutCount=" + timeOutCount, DebugUtils.Hockey.SEND_NEVER);
					procMode = ProcMode.Fail;
				});
	}

	private void CallEndCallback(LeagueRankMatchAutoDialog.Result result)
	{
		DialogBase.currentDialog = this;
		Close();

		// A null endCallback still closes the dialog, but nothing is reported.
		if ( endCallback != null )
		{
			endCallback(result);
		}
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();

		switch ( procMode )
		{
			case ProcMode.None :
				break;
			case ProcMode.Wait :
				dispSec += Time.deltaTime;
				if (bCompletedPrepAutoMatch)
				{
					bCompletedPrepAutoMatch = false;
					// StartAutoMatch sets procMode to Wait again and clears
					// bCompletedStartAutoMatch before it sends its request.
					StartAutoMatch();
				}
				else if ( bCompletedStartAutoMatch )
				{
					bCompletedStartAutoMatch = false;
					procMode = ProcMode.Success;
				}
				break;
			case ProcMode.NextWait :
				dispSec += Time.deltaTime;
				waitNextTime += Time.deltaTime;
				// Strict comparison: with WaitNextSec 1.0, the poll fires on the first frame after
				// more than one second has accumulated.
				if ( waitNextTime > WaitNextSec )
				{
					waitNextTime = 0f;
					StartAutoMatch();
				}
				break;
			case ProcMode.Success :
				dispSec += Time.deltaTime;
				// 一定時間すぎたらサーバ対戦画面へ移動
				if ( dispSec >= MinDispSec && step == DialogBase.Step.Update )
				{
					// Requiring the Update step keeps the end callback from firing while the base
					// dialog is in any other step.
					CallEndCallback(Result.Success);
					// Moving to End makes every later Update do nothing, so the callback runs only
					// once.
					procMode = ProcMode.End;
				}
				break;
			case ProcMode.Fail :
				dispSec += Time.deltaTime;
				// 一定時間すぎたら終了を通知
				if ( dispSec >= MinDispSec && step == DialogBase.Step.Update )
				{
					CallEndCallback(Result.Fail);
					procMode = ProcMode.End;
				}
				break;
			case ProcMode.TimeOut :
				dispSec += Time.deltaTime;
				// 一定時間すぎたら終了を通知
				if ( dispSec >= MinDispSec && step == DialogBase.Step.Update )
				{
					CallEndCallback(Result.TimeOut);
					procMode = ProcMode.End;
				}
				break;
			case ProcMode.Error :
				dispSec += Time.deltaTime;
				// 一定時間すぎたら終了を通知
				if ( dispSec >= MinDispSec && step == DialogBase.Step.Update )
				{
					CallEndCallback(Result.Error);
					procMode = ProcMode.End;
				}
				break;
			case ProcMode.End :
				break;
		}
	}

	public enum ExecMode
	{
		StartMatch,
		ResumeMatch
	}
	public enum Result
	{
		Fail,
		Success,
		TimeOut,
		Error
	}

	private enum ProcMode
	{
		None,
		Wait,		//!< リーグ戦待ち
		NextWait,	//!< 次の検索待ち
		Success,	//!< 対戦相手発見
		Fail,		//!< 失敗
		TimeOut,	//!< タイムアウト
		Error,		//!< エラー
		End			//!< 終了
	}
}
