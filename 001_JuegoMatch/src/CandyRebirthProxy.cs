/*
 * Sends candy rebirth and candy bonus distribution requests through one HttpSendRequest made in
 * Start, so neither Execute method works before Start runs. Every success, whichever command sent
 * it, goes with the last command to the single callback set by AddCandyRebirthCallback. Failures
 * use the default handler.
 */
using FOX3api;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

public class CandyRebirthProxy : BaseProxy<CandyRebirthProxy>
{
    public static int MAX_CANDY_REBIRTH_LEVEL = 10;


    void Start() {
        HttpSendRequest.Options options = new HttpSendRequest.Options(1);
        httpSendRequest = HttpSendRequest.Create(getHttpGameObject(), new HttpSendRequest.SuccessCallback(OnHttpSuccess), new HttpSendRequest.FailedCallback(DefaultOnHttpFailed), options);
    }

    private void OnHttpSuccess(object param) {
        if (completedCallback != null) {
            completedCallback(httpSendRequest.lastCommand, param);
        }
        // ResetProxy is empty here, so no state is cleared after the callback.
        ResetProxy();
    }

    protected override void DestroyProxy() {
    }

    protected override void ResetProxy() {
    }

    public void AddCandyRebirthCallback(RequestCompleted callback) {
        // Replaces any earlier callback rather than adding to it.
        completedCallback = callback;
    }

    public void ExecuteCandyRebirth(Player player, int targetLv) {
        CandyRebirthInDto inDto = new CandyRebirthInDto();
        inDto.targetPlayerInventoryId = player.inventoryId;
        inDto.rebirthLvCap = targetLv;
        httpSendRequest.Send<CandyRebirthOutDto>(HttpCommand.candy_rebirth, inDto, null);
    }

    public void ExecuteCandyBonusDistribution(Player player, Dictionary<ConfigPlayerPrimaryParameter, int> parameters) {
        CandyBonusDistributionInDto inDto = new CandyBonusDistributionInDto();
        inDto.targetPlayerInventoryId = player.inventoryId;
        inDto.distribution = parameters;
        httpSendRequest.Send<SingleFoxUserOutDto>(HttpCommand.candy_bonus_distribution, inDto, null);
    }
}
