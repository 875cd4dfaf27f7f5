using FOX3api;
using UnityEngine;
using Xunit;

// A restore id carrying another server's prefix switches the server, from this version's section of the
// server list, else its "default" one; a restore that the new server refuses (USER_DOES_NOT_EXIST, a wrong
// password) rolls it back.
// The restore dialog's prefab is not here: the test sends switchServer as the dialog's OK handler calls it, then
// register_new_device through the manager's own sender.
public class AccountTests : GameTest
{
	[Theory]
	[InlineData("1.7.1", "K1", "USER_DOES_NOT_EXIST")]
	[InlineData("1.6.0", "K2", "DEVICE_TRANSFER_PASSWORD_MISMATCH")]
	public void Server_switch_takes_this_versions_list_and_rolls_back(string version, string key, string error)
	{
		string Section(string k) => "{\"" + k + "\":{\"name\":\"Asia\",\"short_name\":\"AS\",\"url\":\"http://127.0.0.1:9/" + k + "/\",\"language\":\"jpn\"}}";
		UserData data = UserData.instance;
		data.serverListRawString = "{\"" + version + "\":" + Section("K1") + ",\"default\":" + Section("K2") + "}";
		(data.serverKey, data.serverShortName, data.serverUrlVersion) = ("K0", "EU", "1.6.0");
		data.serverUrl = ServerManager.currentBaseUrl = "http://127.0.0.1:9/K0/";
		var scene = new GameObject("SceneTitle");
		scene.transform.parent = root.transform;
		AccountManager.Create(scene);
		StandIn.Step(0.02f);

		scene.SendMessage("switchServer", "AS");
		Assert.Equal((key, "AS", "1.7.1", "http://127.0.0.1:9/" + key + "/"), (data.serverKey, data.serverShortName, data.serverUrlVersion, ServerManager.currentBaseUrl));
		Assert.Equal(FoxLocalization.Language.jpn, LocalizationProxy.instance.CurrentLanguage);

		HttpSendRequest http = scene.GetComponent<HttpSendRequest>();
		http.SetDummyResponse(HttpCommand.register_new_device, "{\"type\":\"" + error + "\",\"handling\":\"IGNORE\"}", true);
		http.Send<SingleFoxUserOutDto>(HttpCommand.register_new_device, new RegisterNewDeviceInDto());
		Pump(() => http.isFinish);
		Assert.Equal(("K0", "EU", "1.6.0", "http://127.0.0.1:9/K0/"), (data.serverKey, data.serverShortName, data.serverUrlVersion, ServerManager.currentBaseUrl));
		Assert.Equal(FoxLocalization.Language.eng, LocalizationProxy.instance.CurrentLanguage);
	}
}
