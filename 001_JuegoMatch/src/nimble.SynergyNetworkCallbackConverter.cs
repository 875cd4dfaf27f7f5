using System;
using System.Runtime.InteropServices;

/// <summary>
/// Same pattern as NetworkCallbackConverter, for Synergy connection handles.
/// </summary>
internal class SynergyNetworkCallbackConverter : NimbleBridge_Callback
{
    internal SynergyNetworkConnectionCallback m_callback;

    internal SynergyNetworkCallbackConverter(SynergyNetworkConnectionCallback callback)
    {
        m_callback = callback;
    }

    public void Callback(System.IntPtr id)
    {
        // Completion is always reported so the native callback can be destroyed.
        try
        {
            if (m_callback != null)
            {
                // extract the handle and invoke the callback
                IntPtr connectionHandle;
                NimbleUnity_SynergyNetworkConnectionCallback_getData(id, out connectionHandle);

                m_callback(new NimbleBridge_SynergyNetworkConnectionHandle(connectionHandle));
            }
        }
        finally
        {
            // the callback has consumed all the data, so notify it's complete so it can be destroyed
            NimbleBridge_CallbackHelper.Get().NotifyCallbackComplete(id);
        }
    }

    [DllImport("NimblePlugin")]
    static extern void NimbleUnity_SynergyNetworkConnectionCallback_getData(System.IntPtr callback, out IntPtr connectionHandle);
}
