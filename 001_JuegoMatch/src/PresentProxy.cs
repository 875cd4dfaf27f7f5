/*
 * Wraps the present-box server calls: fetching all presents, claiming one present and claiming all
 * of them. It also reads the box limits from server master data. Start creates the HTTP sender
 * with options value 0, and every request needs it. Each successful reply first sets the sender's
 * disable-button flag and then goes through the base class's default success handling. Only
 * GetLocalPresents registers a completion callback, while the claim methods send without setting
 * one of their own.
 */
using System;
using FOX3api;
using Torravan;

public class PresentProxy : BaseProxy<PresentProxy>
{
    private void Start()
    {
        var options = new HttpSendRequest.Options(0);
        httpSendRequest = HttpSendRequest.Create(getHttpGameObject(), OnHttpSuccess, DefaultOnHttpFailed, options);
    }

    protected override void DestroyProxy()
    {
    }

    protected override void ResetProxy()
    {
    }

    public int GetLocalPresentBoxSize()
    {
        // The size comes from the cached user status, not from a server request.
        return SingletonMono<GameWork>.instance.FoxUser.status.presentCount;
    }

    public void GetLocalPresents(RequestCompleted callback)
    {
        SetCompleteCallback(callback);
        httpSendRequest.Send<PresentsOutDto>(HttpCommand.get_all_presents, new BaseInputDto());
    }

    public bool IsAllPresentsClaimed(ClaimAllPresentsOutDto claimAllPresentsOutDto)
    {
        // Expired and claimed presents together must match the cached box size. For example, 3
        // claimed plus 2 expired against a box size of 5 gives true.
        return NumPresentsClaimed(claimAllPresentsOutDto) == GetLocalPresentBoxSize();
    }

    public int NumPresentsClaimed(ClaimAllPresentsOutDto claimAllPresentsOutDto)
    {
        // Presents that expired during the claim count toward the total along with those actually
        // claimed.
        return claimAllPresentsOutDto.expiredPresents.Count + claimAllPresentsOutDto.presents.Count;
    }

    public void ClaimAllPresents()
    {
        httpSendRequest.Send<ClaimAllPresentsOutDto>(HttpCommand.claim_all_presents, new BaseInputDto());
    }

    public void ClaimPresent(Present present)
    {
        var param = new ClaimPresentInDto();
        param.presentId = present.presentId;

        httpSendRequest.Send<ClaimPresentOutDto>(HttpCommand.claim_present, param);
    }

    private void OnHttpSuccess(object param)
    {
        // The flag is set before the shared default success handling runs.
        httpSendRequest.SetDisableButtonObject(true);
        DefaultOnHttpSuccess(param);
    }

    public Int32 GetMaxPresentBoxSize()
    {
        var dataBase = ServerMasterData.GetDatabase();
        // If master data is not loaded, 0 is returned, so callers see a limit of zero rather than
        // an error.
        if (dataBase == null)
        {
            return 0;
        }

        return dataBase.ConfigUser.configMaxUser.maxPresentBoxSize;
    }

    public Int32 GetWarningAlertPresentBoxSize()
    {
        // Same fallback as GetMaxPresentBoxSize: returns 0 when the database is unavailable.
        var dataBase = ServerMasterData.GetDatabase();
        if (dataBase == null)
        {
            return 0;
        }

        return dataBase.ConfigUser.configMaxUser.warningAlertPresentBoxSize;
    }
}
