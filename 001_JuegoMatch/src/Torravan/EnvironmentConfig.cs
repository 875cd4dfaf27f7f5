/*
 * Maps the build-wide Environment value from EnvironmentConfigBase to server base addresses.
 * BaseURL covers the four remote environments and returns null for LocalFile and LocalWeb.
 * BundlePackageURL also covers the two local ones, with a file URL beside the project's data
 * folder and a localhost web server.
 */
using UnityEngine;

namespace Torravan
{
    /// <summary>環境用コンフィグファイル。</summary>
    public class EnvironmentConfig : EnvironmentConfigBase
    {
        /// <summary>
        /// Initialised once, when the class is first used, from BaseURL; since Environment is
        /// readonly the value never changes after that, and in a local environment it is just
        /// "/top" because concatenating null gives an empty string.
        /// </summary>
        public static readonly string TopPageURL = BaseURL + "/top";

        public static string BaseURL
        {
            get
            {
                switch (Environment)
                {
                    case EnvironmentType.Develop:
					    return "http://dev.game-assets.example/assets";
                    case EnvironmentType.Develop2:
					    return "http://dev.game-assets.example/assets";
                    case EnvironmentType.Staging:
					    return "http://www.game-publisher.example";
                    case EnvironmentType.Production:
			            return "http://www.game-publisher.example";
                    default:
                        return null;
                }
            }
        }

        public static string BundlePackageURL
        {
            get
            {
                switch (Environment)
                {
                    case EnvironmentType.LocalFile:
                        // Application.dataPath plus "/.." points at the folder that contains the
                        // data folder, so local bundles are read from beside it.
                        return "file://" + Application.dataPath + "/..";
                    case EnvironmentType.LocalWeb:
                        return "http://localhost:80";
				    case EnvironmentType.Develop:
					    return "http://dev.game-assets.example/assets";
                    case EnvironmentType.Develop2:
					    return "http://dev.game-assets.example/assets";
                    case EnvironmentType.Staging:
					    return "http://www.game-publisher.example";
                    case EnvironmentType.Production:
                        return "http://www.game-publisher.example";
                    default:
                        return null;
                }
            }
        }
    }
}
