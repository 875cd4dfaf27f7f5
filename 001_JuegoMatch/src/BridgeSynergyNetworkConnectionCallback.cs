/*
 * Callback delegate receiving two native pointers: a synergy connection handle and its callback
 * data.
 */
using System;
using AOT;

using SynergyNetworkConnection_HandlePtr = System.IntPtr;
using SynergyNetworkConnection_CallbackDataPtr = System.IntPtr;

internal delegate void BridgeSynergyNetworkConnectionCallback(SynergyNetworkConnection_HandlePtr handlePtr, SynergyNetworkConnection_CallbackDataPtr callbackDataPtr);
