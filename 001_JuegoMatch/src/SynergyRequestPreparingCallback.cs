/*
 * Callback delegate invoked with a synergy request that is being prepared.
 */
using AOT;

public delegate void SynergyRequestPreparingCallback(
    NimbleBridge_SynergyRequest request
);
