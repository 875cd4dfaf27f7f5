using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using FOX3api;
using UnityEngine;
using Xunit;

// Start-up login against the server stand-in (stubs/GameServer, started once in-process), pre-reset,
// point-transfer claim.
public class LoginTests : GameTest
{
	static readonly string url = Start();

	static string Start()
	{
		var probe = new TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		string port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port.ToString();
		probe.Stop();
		Task.Run(() => GameServer.Program.Main(new[] { "--port", port }));
		for (int i = 0; i < 100; i++)
		{
			try { new TcpClient("127.0.0.1", int.Parse(port)).Dispose(); break; } catch (SocketException) { Thread.Sleep(50); }
		}
		return "http://127.0.0.1:" + port + "/";
	}

	readonly LoginSequence seq;

	public LoginTests()
	{
		ServerManager.currentBaseUrl = url;
		PlayerPrefs.DeleteKey("TutorialProxy.Version");
		Add<EventProxy>();
		Add<TutorialProxy>();
		Add<UserProxy>();
		Add<HomeProxy>();
		seq = new LoginSequence(root);
	}

	void Run()
	{
		seq.Init();
		Pump(() => { seq.Update(); return seq.isFinish; });
		Assert.True(seq.isSuccess);
	}

	// No saved id: create_user, then login; the login answer becomes the user, its token and id are saved.
	[Fact]
	public void New_device_creates_user_then_logs_in()
	{
		UserData.instance.clientId = null;
		Run();
		string id = UserData.instance.PrevClientId;
		Assert.StartsWith("U", id);
		Assert.Equal(id, UserData.instance.clientId);
		Assert.Equal(id, GameWork.instance.foxUser.clientId);
		Assert.NotNull(UserData.instance.token);
		Assert.Equal(UserData.instance.token, Torravan.HttpClient.httpHeader.token);
		Assert.Equal("Stand-in League", HomeProxy.instance.LoginOutDto.leagueDivisions[0].name);
	}

	// A saved user who left a resettable version's tutorial unfinished asks pre_reset_account: on yes the
	// user is deleted and created anew with the reset token; on no the old tutorial is closed and the user logs in.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void Old_tutorial_asks_to_reset_the_account(bool agreed)
	{
		PlayerPrefs.SetString("TutorialProxy.Version", "1.3.0");
		TutorialProxy.instance.IsTutorialFinished = false;
		UserData.instance.clientId = "Uold";
		UserData.instance.NewAccountToken = UserData.instance.PrevClientId = null;
		if (agreed) Http(UserProxy.instance).SetDummyResponse(HttpCommand.pre_reset_account, Server.StandIn("pre_reset_account", new BaseInputDto()));
		else Http(UserProxy.instance).SetDummyResponse(HttpCommand.pre_reset_account, "{\"type\":\"NO\",\"handling\":\"IGNORE\"}", true);
		Run();
		Assert.Equal(agreed, UserData.instance.NewAccountToken != null);
		Assert.Equal(agreed, UserData.instance.PrevClientId != null);
		Assert.Equal(!agreed, TutorialProxy.instance.IsTutorialFinished);
	}

	// The seed's point-transfer event arrives with the login's events; the claim's rewards are keyed by its id,
	// which finds the event whose title the other menu's reward message shows (SceneHomeOtherMenu.OnRewardClaimed).
	[Fact]
	public void Point_transfer_claim_finds_its_event()
	{
		UserData.instance.clientId = null;
		Run();
		PointTransferProxy transfer = Add<PointTransferProxy>();
		Assert.Equal(url + "point-transfer", transfer.GetClientPointTransfer().eventMeta.webview);
		TransferPointsOutDto answer = null;
		transfer.SetRequestCallback((c, r) => answer = (TransferPointsOutDto)r);
		transfer.GetPlayerTransferReward("U1", "pw");
		Pump(() => answer != null);
		Assert.Equal("Point Transfer", EventProxy.instance.GetClientPointTransferEventById(answer.rewards.Keys.First()).titleText);
	}
}
