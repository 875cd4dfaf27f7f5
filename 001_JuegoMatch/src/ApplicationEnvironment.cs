/*
 * Caches the application's bundle ID as UTF-8 bytes. Init must run first, or GetAppBundleID
 * returns null.
 */
using UnityEngine;

public static class ApplicationEnvironment {
    private static byte[] m_appBundleID = null;

    public static void Init() {
        NimbleBridge_ApplicationEnvironment nbi = NimbleBridge_ApplicationEnvironment.GetComponent();

        byte[] byteAssemblyName = System.Text.Encoding.UTF8.GetBytes(nbi.GetApplicationBundleId());
        m_appBundleID           = byteAssemblyName;
    }

    public static byte[] GetAppBundleID() {
        return m_appBundleID;
    }
}
