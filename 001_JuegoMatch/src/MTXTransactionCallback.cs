/*
 * Callback delegate invoked with a bridge MTX transaction object.
 */
using AOT;

public delegate void MTXTransactionCallback(
    NimbleBridge_MTXTransaction transaction
);
