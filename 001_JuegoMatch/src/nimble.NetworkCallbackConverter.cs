using System;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps a native network connection callback as a managed delegate call.
/// </summary>
internal class NetworkCallbackConverter : NimbleBridge_Callback
{
    internal NetworkConnectionCallback m_callback;

    internal NetworkCallbackConverter(NetworkConnectionCallback callback)
    {
        m_callback = callback;
    }

    public void Callback(System.IntPtr id)
    {
        // The finally block always notifies completion, even if the delegate throws or is null, so
        // the native side can free the callback.
        try
        {
            if (m_callback != null)
            {
                // extract the handle and invoke the callback
                IntPtr connectionHandle;
                NimbleUnity_NetworkConnectionCallback_getData(id, out connectionHandle);

                m_callback(new NimbleBridge_NetworkConnectionHandle(connectionHandle));
            }
        }
        finally
        {
            // the callback has consumed all the data, so notify it's complete so it can be destroyed
            NimbleBridge_CallbackHelper.Get().NotifyCallbackComplete(id);
        }
    }

    [DllImport("NimblePlugin")]
    static extern void NimbleUnity_NetworkConnectionCallback_getData(System.IntPtr callback, out IntPtr connectionHandle);
}
