/*
 * Requests a reward for transferring points from an older account, identified by an id and
 * password, and hands the server's reply to a caller-set callback. Start builds the HTTP sender
 * that GetPlayerTransferReward uses, so Start has to run before any request is sent.
 * SetRequestCallback should be called before sending, because replies that arrive with no callback
 * set are dropped. The current transfer event is looked up through EventProxy.
 */
using System;
using FOX3api;
using UnityEngine;
using Torravan;

public class PointTransferProxy : BaseProxy<PointTransferProxy>
{
    private RequestCompleted requestCallback;

    private void Start()
    {
        var options = new HttpSendRequest.Options(1);
        // The shared httpSendRequest is assigned only here, so Send calls before Start has run
        // have no sender.
        httpSendRequest = HttpSendRequest.Create(getHttpGameObject(), OnHttpSuccess, DefaultOnHttpFailed, options);
    }

    private void OnHttpSuccess(object param)
    {
        // Replies are routed by the last command sent, and any command other than
        // get_transfer_event_reward is ignored.
        var command = httpSendRequest.lastCommand;
        switch (command)
        {
            case HttpCommand.get_transfer_event_reward:
            {
                // With no callback registered, a successful reply is silently discarded.
                if (requestCallback != null)
                {
                    requestCallback(httpSendRequest.lastCommand, param);
                }

                break;
            }
        }
    }

    public void GetPlayerTransferReward(string fox2Id, string fox2password)
    {
        var param = new TransferPointsInDto();
        param.originUid = fox2Id;
        param.password = fox2password;

        httpSendRequest.Send<TransferPointsOutDto>(HttpCommand.get_transfer_event_reward, param);
    }

    public void SetRequestCallback(RequestCompleted callback)
    {
        requestCallback = callback;
    }

    public ClientPointTransfer GetClientPointTransfer()
    {
        var events = SingletonMono<EventProxy>.instance.GetPointTransferEvents();
        // A null or empty event list gives null, and when there are several events only the first
        // is returned.
        if (events == null || events.Count <= 0)
        {
            return null;
        }

        return events[0];
    }

    protected override void ResetProxy()
    {
    }

    protected override void DestroyProxy()
    {
    }
}
