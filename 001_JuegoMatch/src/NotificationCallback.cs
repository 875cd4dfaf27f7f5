/*
 * Callback delegate receiving a notification name, its user data dictionary and the listener.
 */
using System.Collections.Generic;
using AOT;

public delegate void NotificationCallback(
    string name,
    Dictionary<string, object> userData,
    NimbleBridge_NotificationListener listener
);
