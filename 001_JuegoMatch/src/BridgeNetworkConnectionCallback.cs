/*
 * Callback delegate receiving two native pointers: a connection handle and its callback data.
 */
using System;
using AOT;

using NetworkConnection_HandlePtr = System.IntPtr;
using NetworkConnection_CallbackDataPtr = System.IntPtr;

internal delegate void BridgeNetworkConnectionCallback(NetworkConnection_HandlePtr handlePtr, NetworkConnection_CallbackDataPtr callbackDataPtr);
