/*
 * Builds a Java plugin object by class name on each call and invokes its InvokeHomeIntent method,
 * so it works only on Android where that plugin class is present.
 */
using Torravan;
using UnityEngine;

public class NativeIntentInvoker
{
    private const string IntentClassPrefix = "com.ea.fcws2016.plugin.nativeintenthomeinvoker";
    private const string IntentHomeClass = "com.ea.fcws2016.plugin.nativeintenthomeinvoker.NativeIntentHomeInvoker";

    public static void GoToAndroidHomeIntent()
    {
        AndroidJavaObject InvokeClass = null;
        InvokeClass = new AndroidJavaObject(IntentHomeClass);

        InvokeClass.Call("InvokeHomeIntent");
    }
}
