using System.Collections.Generic;
using FOX3api;
using Xunit;

// The transport every job runs on.
public class HttpTests : GameTest
{
	object answer;
	HttpResponseError error;

	HttpSendRequest Sender(int flags) => HttpSendRequest.Create(root, r => answer = r, e => error = e, new HttpSendRequest.Options(flags));

	// OnSuccess: a lastClientVersion newer than 1.7.1 (compared part by part, as numbers) fails with
	// API_VERSION_INVALID and a store redirect; an unparseable version skips the check.
	[Theory]
	[InlineData("1.7.1", false)]
	[InlineData("0.99.0", false)]
	[InlineData("1.7.2", true)]
	[InlineData("1.10.0", true)]
	[InlineData("1.8", false)]
	public void Newer_client_version_redirects_to_store(string last, bool older)
	{
		HttpSendRequest http = Sender(HttpSendRequest.Options.IGNORE_ERROR);
		http.SetDummyResponse(HttpCommand.login, new TokenOutputDto { lastClientVersion = last });
		Assert.True(http.Send<TokenOutputDto>(HttpCommand.login));
		Assert.Equal(older, error != null);
		Assert.Equal(!older, answer != null);
		if (older)
		{
			Assert.Equal(HttpSendRequest.API_VERSION_INVALID, error.type);
			Assert.Equal(HttpResponseError.Handling.REDIRECT_TO_STORE, error.handling);
		}
	}

	// OnSuccess side effects: mdversion, foxUser (token and client id) and the server clock.
	[Fact]
	public void Success_keeps_mdversion_user_and_server_time()
	{
		HttpSendRequest http = Sender(0);
		var foxUser = new FoxUser { clientId = "u1", auth = new Auth { token = "t1" } };
		http.SetDummyResponse(HttpCommand.login, new LoginOutDto { mdversion = 42, foxUser = foxUser, serverTime = 86400000L * 3 });
		http.Send<LoginOutDto>(HttpCommand.login);
		Assert.IsType<LoginOutDto>(answer);
		Assert.Same(foxUser, GameWork.instance.foxUser);
		Assert.Equal(42, UserData.instance.mdversion);
		Assert.Equal("t1", UserData.instance.token);
		Assert.Equal("u1", UserData.instance.clientId);
		Assert.Equal(3, HttpSendRequest.GetCurrentDay());
		Assert.Equal(new System.DateTime(1970, 1, 4), HttpSendRequest.ConvertLongToDateTime(86400000L * 3));
	}

	// A server error with handling CUSTOM or IGNORE goes to the failure callback without a dialog; a
	// missing type becomes UNKNOWN_ERROR with the localized message, and a peek callback can replace it.
	[Fact]
	public void Server_error_reaches_failure_callback()
	{
		HttpSendRequest http = Sender(0);
		http.SetDummyResponse(HttpCommand.claim_present, "{\"handling\":\"IGNORE\"}", true);
		http.Send<ClaimPresentOutDto>(HttpCommand.claim_present);
		Assert.Null(answer);
		Assert.Equal("UNKNOWN_ERROR", error.type);
		Assert.Equal("There was no response.", error.message);
		Assert.False(http.isSuccess);

		http.SetPeekFailedCallback(e => new HttpResponseError("SWAPPED", "m", "d", HttpResponseError.Handling.CUSTOM));
		http.SetDummyResponse(HttpCommand.claim_present, "{\"type\":\"GACHA_LIMIT_REACHED\",\"handling\":\"CUSTOM\"}", true);
		Assert.True(http.Send<ClaimPresentOutDto>(HttpCommand.claim_present));
		Assert.Equal("SWAPPED", error.type);
	}

	// The global finished hook is raised once for every request, however it ends: failed, answered by a server
	// that wants a newer client, or answered.
	[Fact]
	public void Each_request_raises_the_finished_hook_once()
	{
		var finished = new List<HttpCommand>();
		HttpSendRequest.OnGlobalRequestFinished = finished.Add;
		try
		{
			HttpSendRequest http = Sender(HttpSendRequest.Options.IGNORE_ERROR);
			http.SetDummyResponse(HttpCommand.claim_present, "{\"handling\":\"IGNORE\"}", true);
			http.Send<ClaimPresentOutDto>(HttpCommand.claim_present);
			http.SetDummyResponse(HttpCommand.login, "{\"lastClientVersion\":\"1.8.0\"}");
			http.Send<TokenOutputDto>(HttpCommand.login);
			Pump(() => error.type == HttpSendRequest.API_VERSION_INVALID);
			http.SetDummyResponse(HttpCommand.login, "{}");
			http.Send<TokenOutputDto>(HttpCommand.login);
			Pump(() => answer != null);
			Assert.Equal(new[] { HttpCommand.claim_present, HttpCommand.login, HttpCommand.login }, finished);
		}
		finally
		{
			HttpSendRequest.OnGlobalRequestFinished = null;
		}
	}

	// Real HTTP: an error with an empty body is retried 3 times, 1 s apart; 503 means maintenance
	// (details = maintenance url); other errors are read from the body.
	[Theory]
	[InlineData(503, "{\"maintenanceUrl\":\"http://m.example/\"}", 1, "MAINTENANCE")]
	[InlineData(503, "", 4, "MAINTENANCE")]
	[InlineData(500, "", 4, "JSON_PARSE_ERROR")]
	[InlineData(500, "{\"type\":\"SERVER_BUSY\",\"handling\":\"IGNORE\"}", 1, "SERVER_BUSY")]
	public void Http_errors_retry_and_maintenance(int code, string body, int requests, string type)
	{
		using var server = new Server(path => (code, Server.Text(body)));
		ServerManager.currentBaseUrl = server.url;
		HttpSendRequest http = Sender(HttpSendRequest.Options.IGNORE_ERROR | HttpSendRequest.Options.HIDE_SPINNER);
		http.Send<TokenOutputDto>(HttpCommand.login);
		Pump(() => error != null);
		Assert.Equal(type, error.type);
		Assert.Equal(requests, server.log.Count);
		Assert.Equal("api", server.log[0]);
		if (body.Contains("maintenanceUrl"))
		{
			Assert.Equal("http://m.example/", error.details);
			Assert.Equal(HttpResponseError.Handling.REDIRECT_TO_TITLE_SCREEN, error.handling);
		}
	}
}
