/*
 * Runs two account flows: setting a password for the current account (Store) and moving an account
 * onto this device (Restore). Each flow opens an id/password dialog and records the mode.
 * Confirming sends the matching HTTP command through the HttpSendRequest set up in Init.
 * OnHttpSuccess then shows a completion dialog, and its OK button passes control to the caller's
 * callback. For a restore whose id prefix names another server, switchServer first rewrites the
 * stored server settings and keeps the old ones, so OnPeekHttpFailed can put them back if the
 * request fails.
 */
using System.Collections.Generic;
using UnityEngine;
using Torravan;
using SimpleJSON;

public class AccountManager : MonoBehaviour
{
	/// <summary>
	/// Chooses which request OnClickDialogIdPassword sends and which completion dialog
	/// OnHttpSuccess shows; it is set when a dialog opens and read only in callbacks.
	/// </summary>
	enum Mode
	{
		STORE,
		RESTORE
	}
	
	public delegate void AccountCallback(object param);
	
	DialogIdPassword dialogIdPassword;
	DialogBase dialog;
	Mode mode;
    HttpSendRequest httpSendRequest;
	AccountCallback accountCallback;
    /// <summary>
    /// Server settings as they were before switchServer replaced them; filled only when a matching
    /// server is found, and read back only by OnPeekHttpFailed.
    /// </summary>
    private string currentServerShortName;
    private string currentServerKey;
    private string currentServerUrl;
    private string currentServerUrlVersion;
    private string currentLanguage;
    /// <summary>
    /// True once switchServer has replaced the server settings for the current restore; Store and
    /// Restore reset it so an earlier attempt's switch cannot trigger a rollback or a save.
    /// </summary>
    private bool changeServer;

    /// <summary>
    /// Use this rather than AddComponent alone, because Init must wire the HTTP callbacks before
    /// Store or Restore sends anything; the callback is optional.
    /// </summary>
    public static AccountManager Create (GameObject go, AccountCallback accountCallback = null)
    {
        AccountManager mgr = go.AddComponent<AccountManager>();
        mgr.Init(accountCallback);
        return mgr;
    }
	
	public void Store ()
	{
		DialogIdPassword.InitParam param = DialogIdPassword.InitParam.Create(
            DialogBase.InitParam.defaultSize,
            SingletonMono<LocalizationProxy>.instance.GetKey("Account.SetPasswordTitle"),
            SingletonMono<LocalizationProxy>.instance.GetKey("Account.SetPasswordText"),
            OnClickDialogIdPassword);
        param.buttonLeft = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Back");
        param.buttonRight = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok");
        // The id field shows the client's own prefixed id and is locked, since the password is set
        // for the account already on this device.
        param.id = SingletonMono<GameWork>.instance.GetClientIdWithPrefix();
        param.id_editable = false;
        changeServer = false;
		dialogIdPassword = DialogIdPassword.Create(gameObject, param);
		mode = Mode.STORE;
	}
	
	public void Restore ()
	{
		DialogIdPassword.InitParam param = DialogIdPassword.InitParam.Create(
            DialogBase.InitParam.defaultSize,
            SingletonMono<LocalizationProxy>.instance.GetKey("Account.RestoreTitle"),
            SingletonMono<LocalizationProxy>.instance.GetKey("Account.RestoreText"),
            OnClickDialogIdPassword);
        param.buttonLeft = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Back");
        param.buttonRight = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok");
        changeServer = false;
		dialogIdPassword = DialogIdPassword.Create(gameObject, param);
		mode = Mode.RESTORE;
	}
	
	private void Init (AccountCallback accountCallback)
	{
        // Both modes share this one sender, so the success handler relies on mode to tell which
        // request finished; the peek callback sees each failure before OnHttpFailed does.
        httpSendRequest = HttpSendRequest.Create(gameObject, OnHttpSuccess, OnHttpFailed);
		httpSendRequest.SetPeekFailedCallback(OnPeekHttpFailed);
        this.accountCallback = accountCallback;
	}
	
	private void OnHttpSuccess (object param)
	{
		switch (mode)
		{
		case Mode.STORE:
		{
            DialogOk.InitParam okParam = DialogOk.InitParam.Create(
                DialogBase.InitParam.defaultSize,
                SingletonMono<LocalizationProxy>.instance.GetKey("Account.Confirm"),
                SingletonMono<LocalizationProxy>.instance.GetKey("Account.PasswordComplete"),
                OnClickDialogOk);
            okParam.buttonCenter = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok");
			dialog = DialogOk.Create(gameObject, okParam);
			break;
		}
		case Mode.RESTORE:
		{
			// アカウント引き継ぎ成功した時、チュートリアルスキップ
			SingletonMono<TutorialProxy>.instance.FinishTutorial();
            SingletonMono<TutorialProxy>.instance.IsMatchSubstitutionTutorialFinished = true;
            SingletonMono<TutorialProxy>.instance.IsMatchLeagueTutorialFinished = true;
            SingletonMono<TutorialProxy>.instance.IsChemistryTutorialFinished = true;
            SingletonMono<TutorialProxy>.instance.IsFiringMessage = true;

            DialogOk.InitParam okParam = DialogOk.InitParam.Create(
                DialogBase.InitParam.defaultSize,
                SingletonMono<LocalizationProxy>.instance.GetKey("Account.Confirm"),
                SingletonMono<LocalizationProxy>.instance.GetKey("Account.RestoreComplete"),
                OnClickDialogOk);
            okParam.buttonCenter = SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok");
			dialog = DialogOk.Create(gameObject, okParam);
			// Only a restore that switched servers calls ForceSave, after switchServer has written
			// the new server fields into UserData.
			if(changeServer)
			{
                SingletonMono<UserData>.instance.ForceSave();
			}
			break;
		}
		}
	}
	
	/// <summary>
	/// Failures are only logged here; rolling back switched server settings happens in
	/// OnPeekHttpFailed.
	/// </summary>
	private void OnHttpFailed (HttpResponseError err)
	{
		err.Log();
	}

	private HttpResponseError OnPeekHttpFailed (HttpResponseError err)
	{
		// Restores the server settings saved in switchServer when a request to the switched-to
		// server fails; a retried one keeps them, as it is sent again to the same server.
		if(changeServer == true && err.handling != HttpResponseError.Handling.RETRY_DIALOG)
		{
				ServerManager.currentBaseUrl = currentServerUrl;
				SingletonMono<UserData>.instance.serverShortName = currentServerShortName;
				SingletonMono<UserData>.instance.serverKey = currentServerKey;
				SingletonMono<UserData>.instance.serverUrl = currentServerUrl;
				SingletonMono<UserData>.instance.serverUrlVersion = currentServerUrlVersion;
				SingletonMono<LocalizationProxy>.instance.SetCurrentLanguage (currentLanguage);
		}
		return null;

	}
	
	private void OnClickDialogIdPassword (object param)
	{
		// The dialog passes the pressed button as a boxed int, hence the double cast; the dialog
		// closes for either button, but only the right button sends a request.
		DialogBase.ButtonPosition position = (DialogBase.ButtonPosition)(int)param;
		dialogIdPassword.Close();
		
		switch (mode)
		{
		case Mode.STORE:
            switch(position)
            {
            case DialogBase.ButtonPosition.Right:
            {
                FOX3api.SetPasswordInDto inDto = new FOX3api.SetPasswordInDto();
                inDto.password = dialogIdPassword.GetPassword();
			    httpSendRequest.Send<FOX3api.TokenOutputDto>(
                    HttpCommand.set_password, inDto, null);
                break;
            }
            }
			break;
		case Mode.RESTORE:
            switch(position)
            {
            case DialogBase.ButtonPosition.Right:
            {
                // The prefix of the entered id selects the server: a null prefix, or one equal to
                // the current short name, keeps the current server. switchServer runs before Send,
                // so its settings are in place when the request goes out.
                if(dialogIdPassword.GetIDPrefix() != null
                    && dialogIdPassword.GetIDPrefix() != SingletonMono<UserData>.instance.serverShortName)
                {
						switchServer(dialogIdPassword.GetIDPrefix());
                }
                FOX3api.RegisterNewDeviceInDto inDto = new FOX3api.RegisterNewDeviceInDto();
                inDto.deviceType = FOX3api.DeviceType.IOS;
                inDto.eaDeviceId = NimbleInformationProxy.eaDeviceId;
                inDto.hardwareId = NimbleInformationProxy.hardwareId;
                // The server gets the id without its prefix, together with the password typed in
                // the dialog.
                inDto.transferedUid = dialogIdPassword.GetIDWithoutPrefix();
                inDto.password = dialogIdPassword.GetPassword();
			    httpSendRequest.Send<FOX3api.SingleFoxUserOutDto>(
                    HttpCommand.register_new_device, inDto, null);
                break;
            }
            }
			break;
		}
	}
	
	/// <summary>
	/// This is the only place the caller's callback runs, after the user dismisses a success
	/// dialog, so failed requests never reach it.
	/// </summary>
	private void OnClickDialogOk (object param)
	{
		dialog.Close();
		if (accountCallback != null)
		{
			accountCallback(param);
		}
	}


	/// <summary>
	/// Builds a table of server environments from the cached server-list JSON. If an entry has the
	/// given short name, it saves the current settings and puts in that entry's URL, key and
	/// language. If nothing matches, no setting changes and changeServer stays false.
	/// </summary>
	private void switchServer(string shortName)
	{    
        Dictionary<string, ServerEnvironment> serverEnvironmentTable = new Dictionary<string, ServerEnvironment>();
        
        var serverEnvironmentList = JSON.Parse(SingletonMono<UserData>.instance.serverListRawString);
        JSONNode serverEnvironmentListFor;
        // Uses the section under the fixed version key when present, otherwise the "default"
        // section; the same literal is written to serverUrlVersion below.
        if(serverEnvironmentList["1.7.1"] != null) {
            serverEnvironmentListFor = serverEnvironmentList["1.7.1"];
        }
        else {
            serverEnvironmentListFor = serverEnvironmentList["default"];
        }
        
        foreach (KeyValuePair<string, JSONNode> keyValue in serverEnvironmentListFor.AsObject){
            ServerEnvironment env = new ServerEnvironment(
                                        (string)keyValue.Value["name"],
                                        (string)keyValue.Value["short_name"],        //short_name
                                        (string)keyValue.Value["url"],                 //url
                                        (string)keyValue.Value["language"]             //language
                                    );
            
            // Keyed by the JSON member name, which becomes UserData.serverKey when that entry is
            // chosen.
            serverEnvironmentTable.Add(keyValue.Key, env );
        }	


		foreach (KeyValuePair<string, ServerEnvironment> keyValue in serverEnvironmentTable){
			ServerEnvironment environment = serverEnvironmentTable[keyValue.Key];
			if(shortName == environment.property.shortName){
				// The previous values are captured before being overwritten, so OnPeekHttpFailed
				// can restore them if the transfer request fails.
				currentServerShortName = SingletonMono<UserData>.instance.serverShortName;
                currentServerKey = SingletonMono<UserData>.instance.serverKey;
                currentServerUrl = SingletonMono<UserData>.instance.serverUrl;
                currentServerUrlVersion = SingletonMono<UserData>.instance.serverUrlVersion;
				currentLanguage = SingletonMono<LocalizationProxy>.instance.CurrentLanguage.ToString();
				ServerManager.currentBaseUrl = environment.property.url;
				SingletonMono<UserData>.instance.serverShortName = environment.property.shortName;
				SingletonMono<UserData>.instance.serverKey = keyValue.Key;
				SingletonMono<UserData>.instance.serverUrl = environment.property.url;
				SingletonMono<UserData>.instance.serverUrlVersion = "1.7.1";
				SingletonMono<LocalizationProxy>.instance.SetCurrentLanguage(environment.language);
				changeServer = true;
			}
		}
		
	}
}
