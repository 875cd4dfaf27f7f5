/*
 * Re-contacts the server each time the app comes back from pause, if a login reply exists, by
 * requesting the server time. Errors from these requests go through a peek callback that marks
 * most of them to be ignored, letting only title-screen redirects and support-contact dialogs
 * through untouched.
 */
using UnityEngine;

using Torravan;
using FOX3api;

public class ResumeProxy : BaseProxy<ResumeProxy>
{
    void Start()
    {
        HttpSendRequest.Options options = new HttpSendRequest.Options(0);
        httpSendRequest = HttpSendRequest.Create(getHttpGameObject(), OnHttpSuccess, OnHttpFailed, options);
        httpSendRequest.SetPeekFailedCallback(OnPeekHttpFailed);
    }

    protected override void DestroyProxy()
    {
    }

    protected override void ResetProxy()
    {

    }

    private void DebugLog(string mes)
    {
    }
    HttpResponseError OnPeekHttpFailed(HttpResponseError err)
    {
        DebugLog("ResumeProxy OnPeekHttpFailed:type=" + err.type + " hdl=" + err.handling + " mes=" + err.message + " ");

        // For the two listed handling kinds the method returns null; for every other kind it
        // changes handling to IGNORE and returns the same error.
        switch (err.handling)
        {
            case HttpResponseError.Handling.REDIRECT_TO_TITLE_SCREEN:
            case HttpResponseError.Handling.CONTACT_CS_DIALOG:
                return null;
            default:
                err.handling = HttpResponseError.Handling.IGNORE;
                return err;
        }
    }
    void OnHttpSuccess(object param)
    {
        DebugLog("ResumeProxy OnHttpSuccess");
    }
    void OnHttpFailed(HttpResponseError param)
    {
        DebugLog("ResumeProxy OnHttpFailed");
    }


    void Update()
    {

    }

    /// <summary>
    /// pauseStatus is true when the app goes to the background and false when it resumes; only
    /// resuming sends a request.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            DebugLog("ResumeProxy OnPause");
        }
        else
        {
            DebugLog("ResumeProxy OffPause");
            RequestAPI();
        }
    }


    void RequestAPI()
    {
        // With no stored login reply there is no session to refresh, so nothing is sent.
        if (HomeProxy.instance.LoginOutDto == null)
        {
            DebugLog("ResumeProxy Not Login");
            return;
        }
        // Send returning false means no new request went out, so quick repeated resumes do not
        // start extra requests.
        bool b = httpSendRequest.Send<TokenOutputDto>(HttpCommand.get_server_time, null);
        if (!b) DebugLog("ResumeProxy Already sending...");
    }
}
