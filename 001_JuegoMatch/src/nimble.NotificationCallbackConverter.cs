/*
 * Adapts a native notification callback to a managed NotificationCallback. Callback reads the
 * notification name and user data strings from the native handle, parses the user data as JSON
 * into a dictionary, and passes both along with the stored listener. NotifyCallbackComplete sits
 * in finally, so the native side is told the callback is finished even when m_callback is null or
 * throws.
 */
using System;
using System.Runtime.InteropServices;


using SimpleJSON;
internal class NotificationCallbackConverter : NimbleBridge_Callback
{
    private NotificationCallback m_callback;
    private NimbleBridge_NotificationListener m_listener;

    internal NotificationCallbackConverter(NotificationCallback callback, NimbleBridge_NotificationListener listener)
    {
        m_callback = callback;
        m_listener = listener;
    }

    public void Callback(System.IntPtr id)
    {
        try
        {
            if (m_callback != null)
            {
                IntPtr name;
                IntPtr userdata;

                // extract the data and invoke the callback
                NimbleUnity_NotificationCallback_getData(id, out name, out userdata);

                // A null native pointer yields an empty string instead of a marshalled one.
                String nameStr = String.Empty;
                String userdataStr = String.Empty;
                if (name != IntPtr.Zero)
                {
                    nameStr = Marshal.PtrToStringAuto(name);
                }
                if (userdata != IntPtr.Zero)
                {
                    userdataStr = Marshal.PtrToStringAuto(userdata);
                }

                JSONNode n = JSON.Parse(userdataStr);

                // The cast requires the parsed root to be a JSON object; its members become the
                // dictionary handed to the callback.
                var dict = MarshalUtility.ConvertJsonToDictionary((JSONClass)n);
                m_callback(nameStr, dict, m_listener);
            }
        }
        finally
        {
            // the callback has consumed all the data, so notify it's complete so it can be destroyed
            NimbleBridge_CallbackHelper.Get().NotifyCallbackComplete(id);
        }
    }

    [DllImport("NimblePlugin")]
    static extern void NimbleUnity_NotificationCallback_getData(System.IntPtr callback, out IntPtr name, out IntPtr userData);
}
