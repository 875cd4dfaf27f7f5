/*
 * Callback delegate invoked with a bridge synergy network connection handle.
 */
using AOT;

public delegate void SynergyNetworkConnectionCallback(
    NimbleBridge_SynergyNetworkConnectionHandle handle
);
