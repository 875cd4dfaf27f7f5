/*
 * Resolves resource paths and asset bundle names to AssetBundleInfo entries through one static
 * AssetBundleConfig that SetConfig installs. Until a config is set, every lookup returns null, and
 * the bundle loader treats a null info as "not in any bundle" and falls back to Resources.Load.
 */
using System;

namespace Torravan
{
    public static class BundleResourceConfig
    {
        static AssetBundleConfig m_config;

        public static void SetConfig(AssetBundleConfig config)
        {
            m_config = config;
        }

        public static AssetBundleInfo GetAssetBundleInfo(string resourcePath)
        {
            if (m_config != null)
            {
                AssetBundleInfo result = m_config.GetInfo(resourcePath, true);
                return result;
            }

            return null;
        }

        public static string GetAssetBundleName(string resourcePath)
        {
            if (m_config != null)
            {
                AssetBundleInfo result = m_config.GetInfo(resourcePath, true);
                // Returns null both when no config is set and when the path belongs to no bundle.
                return result != null ? result.name : null;
            }

            return null;
        }

        public static AssetBundleInfo GetAssetBundleInfoByAssetBundleName(string assetBundleName)
        {
            if (m_config != null)
            {
                // Strips ".unity3d" so "ui.unity3d" and "ui" find the same entry; Replace removes
                // every occurrence, not just a trailing suffix.
                string name = assetBundleName.Replace(".unity3d", string.Empty);
                AssetBundleInfo result = m_config.GetInfoByAssetBundleName(name);
                return result;
            }

            return null;
        }
    }
}
