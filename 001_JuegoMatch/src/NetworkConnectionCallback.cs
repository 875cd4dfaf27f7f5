/*
 * Callback delegate invoked with a bridge network connection handle.
 */
using AOT;

public delegate void NetworkConnectionCallback(
    NimbleBridge_NetworkConnectionHandle handle
);
