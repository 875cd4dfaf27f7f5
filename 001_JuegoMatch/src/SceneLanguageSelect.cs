/*
 * Drives a start-up step machine that downloads a JSON server list, picks a server environment and
 * stores it in UserData before moving on to the Licenses scene. UpdateScene polls the step each
 * frame. The DownloadServerListFile coroutine reports back through downloadFinished and
 * downloadedString. A failed download is retried once, and a second failure shows a network dialog
 * whose button restarts from CheckNetwork. parse fills parallel lists and either finishes at once
 * when a saved key matches an entry, or shows the dropdown UI, whose button and yes/no
 * confirmation save the chosen entry and set isFinish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Menu;
using Torravan;

public class SceneLanguageSelect : SceneTop<SceneLanguageSelect>
{
    /// <summary>
    /// Seconds DownloadServerListFile waits, measured with Time.time, before giving up on a
    /// request.
    /// </summary>
    private const float TIMEOUT_SECONDS = 20.0f;

    /// <summary>
    /// Current stage of the start-up flow. ConfirmNetwork, SelectServer and ConfirmServer do
    /// nothing in UpdateScene and only wait for dialog or button callbacks to change the step.
    /// </summary>
    enum Step
    {
        CheckNetwork,
        ConfirmNetwork,
        DownloadPrimary,
        DownloadSecondary,
        SelectServer,
        ConfirmServer,
    };

    private DropdownList dropdownList;
    private GameObject topUiObject;
    private GameObject okButtonObject;
    private GameObject listButtonObject;
    private DialogOk networkConfirmDialog;
    private DialogYesNo serverConfirmDialog;

    /// <summary>
    /// Response body of the latest successful download. It stays null when the request fails or
    /// times out, which UpdateScene treats as failure.
    /// </summary>
    private string downloadedString;
    /// <summary>
    /// Set by the coroutine when a request ends for any reason, success or not. UpdateScene clears
    /// it before starting another attempt.
    /// </summary>
    private bool downloadFinished;

    private Step step;

    /// <summary>
    /// Three parallel lists that parse fills in the same order, so one dropdown index selects the
    /// matching environment, JSON key and confirmation message.
    /// </summary>
    private List<ServerEnvironment> serverEnvironments;
    private List<string> serverEnvironmentKeys;
    private List<string> serverMessages;

    public SceneLanguageSelect()
    {
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Hides the scene UI until parse decides the player must pick a server, wires the centre
    /// button to OnClickServerSelectButton and starts at CheckNetwork.
    /// </summary>
    protected override void InitScene()
    {
        {
            MenuBG.instance.ShowBackground("Texture/BG_StartUp.png");
        }

        this.topUiObject = SceneManager.instance.GetNowSceneUI();
        this.topUiObject.SetActive(false);
        this.dropdownList = this.topUiObject.transform.FindChild("Dialog/DropdownList").GetComponent<DropdownList>();

        this.topUiObject.transform.FindChild("Dialog/Button/ButtonCenter/Button")
            .gameObject.GetOrCreate<SimpleSpriteButton>(this.OnClickServerSelectButton);

        step = Step.CheckNetwork;
    }

    protected override bool UpdateScene()
    {
        switch (step)
        {
            case Step.CheckNetwork:
                {
                    // With no network a dialog is shown instead of a download. Dismissing it
                    // returns to CheckNetwork, so the check repeats until the network is
                    // reachable.
                    if (HttpSendRequest.IsNetworkNotReachable()==true)
                    {
                        showNetworkConfirmDialog();
                        step = Step.ConfirmNetwork;
                    }
                    else
                    {                            
                        // Both values are cleared before the coroutine starts so a result from an
                        // earlier attempt cannot be read as this one.
                        downloadFinished = false;
                        downloadedString = null;
                        StartCoroutine(DownloadServerListFile("https://assets.example/server-select/live/servers.json"));
                        step = Step.DownloadPrimary;
                    }
                }
                break;
            case Step.ConfirmNetwork:
                break;
            case Step.DownloadPrimary:
                if (this.downloadFinished == true)
                {
                    // An empty or null body means the request failed or timed out. A second
                    // attempt is started and its outcome is handled under DownloadSecondary.
                    if (string.IsNullOrEmpty(this.downloadedString) == false)
                    {
                        parse();
                    }
                    else
                    {
                        downloadFinished = false;
                        downloadedString = null;
                        StartCoroutine(DownloadServerListFile("https://assets.example/server-select/live/servers.json"));
                        step = Step.DownloadSecondary;
                    }
                }
                break;
            case Step.DownloadSecondary:
                if (this.downloadFinished == true)
                {
                    if (string.IsNullOrEmpty(this.downloadedString) == false)
                    {
                        // After the retry also fails, the flow falls back to the network dialog
                        // instead of downloading again.
                        parse();
                    }
                    else
                    {
                        downloadFinished = false;
                        downloadedString = null;

                        showNetworkConfirmDialog();
                        step = Step.ConfirmNetwork;
                    }
                }
                break;
            case Step.SelectServer:
                break;
            case Step.ConfirmServer:
                break;
        }

        return isFinish;
    }

    protected override void FinishScene()
    {
        // Every path through this scene continues to the Licenses scene.
        nextSceneName = global::Torravan.SceneManager.SceneName.Licenses;
        SceneManager.instance.ChangeScene(nextSceneName,true);
    }

    private void showNetworkConfirmDialog()
    {
        // Creates the dialog only when none is held, so repeated calls do not stack dialogs.
        if (networkConfirmDialog == null)
        {
            DialogOk.InitParam networkConfirmDialogParam = DialogOk.InitParam.Create(
                DialogBase.InitParam.defaultSize,
                LocalizationProxy.instance.GetKey("Http.Error.Title.NETWORK_DISABLED"),
                LocalizationProxy.instance.GetKey("Http.Error.Disabled.Message"),
                OnClickNetworkConfirmDialog);
            networkConfirmDialog = DialogOk.Create(gameObject, networkConfirmDialogParam);
        }
    }

    private void showServerConfirmDialog(ServerEnvironment serverEnvironment,string message)
    {
        // Only a call made while serverConfirmDialog is null creates the dialog and moves to
        // ConfirmServer. While a reference is held, later calls change nothing.
        if (serverConfirmDialog == null)
        {
            DialogYesNo.InitParam serverConfirmDialogParam = DialogYesNo.InitParam.Create(
                DialogBase.InitParam.defaultSize,
                "Confirmation",
                message,
                OnClickServerConfirmDialog,
                OnClickNoServerConfirmDialog);

            serverConfirmDialog = DialogYesNo.Create(gameObject, serverConfirmDialogParam);
            step = Step.ConfirmServer;
        }
    }

    /// <summary>
    /// Destroys the network dialog and clears the reference so showNetworkConfirmDialog can build a
    /// fresh one on the next failure.
    /// </summary>
    private void OnClickNetworkConfirmDialog(object param)
    {
        UnityEngine.Object.Destroy(networkConfirmDialog);
        networkConfirmDialog = null;
        step = Step.CheckNetwork;
    }

    /// <summary>
    /// Reads the list under the "1.7.1" key when present, otherwise under "default". Each child
    /// object becomes one ServerEnvironment plus its key and message, and the names feed the
    /// dropdown in that same order.
    /// </summary>
    private void parse()
    {
        this.serverEnvironments = new List<ServerEnvironment>();
        this.serverEnvironmentKeys = new List<string>();
        this.serverMessages = new List<string>();
        SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(downloadedString);
        SimpleJSON.JSONNode model;

        {
            if (node["1.7.1"] != null)
            {
                model = node["1.7.1"];
            }
            else
            {
                model = node["default"];
            }

            foreach (KeyValuePair<string, SimpleJSON.JSONNode> chunk in (SimpleJSON.JSONClass)model)
            {
                ServerEnvironment env = new ServerEnvironment(
                    (string)chunk.Value["name"], 
                    (string)chunk.Value["short_name"],
                    (string)chunk.Value["url"],
                    (string)chunk.Value["language"]
                    );
                serverEnvironments.Add(env);
                serverEnvironmentKeys.Add(chunk.Key);
                this.serverMessages.Add((string)chunk.Value["message"]);
            }

            string[] item_table = new string[this.serverEnvironments.Count];
            int i = 0;
            foreach (ServerEnvironment env in this.serverEnvironments)
            {
                item_table[i] = env.property.name;
                i++;
            }
            dropdownList.Init(item_table);
        }

        // With no saved key, a player who already has a clientId gets Singapore_English and a new
        // player on a Japanese system gets Japan_Japanese. Anyone else keeps an empty key and must
        // choose manually.
        if (string.IsNullOrEmpty(UserData.instance.serverKey))
        {
            if (!string.IsNullOrEmpty(UserData.instance.clientId))
            {
                UserData.instance.serverKey = "Singapore_English";
            }
            else if (UnityEngine.Application.systemLanguage == SystemLanguage.Japanese)
            {
                UserData.instance.serverKey = "Japan_Japanese";
            }
        }

        {
            // Saved values written as display names are rewritten to the matching JSON keys before
            // lookup; for example "Japan (Japanese)" becomes "Japan_Japanese".
            if (UserData.instance.serverKey == "Asia (English)" || UserData.instance.serverKey == "Singapore (English)")
            {
                UserData.instance.serverKey = "Singapore_English";
            }
            else if (UserData.instance.serverKey == "Japan (Japanese)")
            {
                UserData.instance.serverKey = "Japan_Japanese";
            }

            // A saved key that exists in the downloaded list skips the UI entirely: language,
            // server data and the raw list are saved and the scene finishes. A key missing from
            // the list falls through to manual selection.
            if (!string.IsNullOrEmpty(UserData.instance.serverKey)
                && serverEnvironmentKeys.Contains(UserData.instance.serverKey))
            {
                int index = serverEnvironmentKeys.IndexOf(UserData.instance.serverKey);
                ServerEnvironment serverEnvironment = this.serverEnvironments[index];
                LocalizationProxy.instance.SetCurrentLanguage(serverEnvironment.language);

                UserData.instance.serverShortName = serverEnvironment.property.shortName;
                UserData.instance.serverUrl = serverEnvironment.property.url;
                UserData.instance.serverUrlVersion = "1.7.1";
                UserData.instance.serverListRawString = this.downloadedString;
                UserData.instance.ForceSave();

                this.isFinish = true;
                return;
            }
        }

        // On non-Japanese systems the dropdown starts on Singapore_English when that key exists.
        // Otherwise it keeps the dropdown's own initial index.
        if (UnityEngine.Application.systemLanguage != SystemLanguage.Japanese
            && serverEnvironmentKeys.Contains("Singapore_English"))
        {
            var default_value = serverEnvironmentKeys.FindIndex(a => a.Equals("Singapore_English"));
            dropdownList.SetCurrentIndex(default_value);
        }

        showSelectDialog();
        step = Step.SelectServer;
    }

    private void showSelectDialog()
    {
        this.topUiObject.SetActive(true);
    }

    private void disableSelectDialog()
    {
        this.topUiObject.SetActive(false);
    }

    /// <summary>
    /// Hides the selection UI while the confirmation dialog shows the message that belongs to the
    /// highlighted entry.
    /// </summary>
    private void OnClickServerSelectButton(object param)
    {
        showServerConfirmDialog(this.serverEnvironments[this.dropdownList.CurrentIndex],this.serverMessages[this.dropdownList.CurrentIndex]);
        disableSelectDialog();
    }

    private void OnClickServerConfirmDialog(object param)
    {
        // Saves the same fields as the automatic path in parse, plus the chosen JSON key, then
        // closes the dialog and finishes the scene.
        var env = this.serverEnvironments[this.dropdownList.CurrentIndex];
        LocalizationProxy.instance.SetCurrentLanguage(env.language);

        UserData.instance.serverKey = this.serverEnvironmentKeys[this.dropdownList.CurrentIndex];
        UserData.instance.serverShortName = env.property.shortName;
        UserData.instance.serverUrl = env.property.url;
        UserData.instance.serverUrlVersion = "1.7.1";
        UserData.instance.serverListRawString = this.downloadedString;
        UserData.instance.ForceSave();
        serverConfirmDialog.Close();

        this.isFinish = true;
    }

    /// <summary>
    /// Declining brings the dropdown back so another entry can be chosen.
    /// </summary>
    private void OnClickNoServerConfirmDialog(object param)
    {
        showSelectDialog();
    }

    private System.Collections.IEnumerator DownloadServerListFile(string url)
    {
        // Polls once per frame until the request completes or the deadline passes.
        // downloadFinished is set in every case, while downloadedString is set only when the
        // request completed without error and with a body.
        float timeOut = UnityEngine.Time.time + TIMEOUT_SECONDS;
        using (UnityEngine.WWW www = new UnityEngine.WWW(url))
        {
            while (!www.isDone && UnityEngine.Time.time < timeOut)
            {
                yield return null;
            }

            downloadFinished = true;

            if (www.isDone && www.error == null && www.bytes != null)
            {
                downloadedString = www.text;
            }
            else if (www.isDone)
            {
                DebugUtils.LogWarning("Download failed: " + url);
            }
            else
            {
                DebugUtils.LogWarning("Download timeout: " + url);
            }
        }
    }
}
