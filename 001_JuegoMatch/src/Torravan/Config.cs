/*
 * Holds shared static system and HTTP header settings; Init stays the inherited no-op.
 */
namespace Torravan
{
    internal class Config : ConfigJsonBase
    {
        public static SystemConfig systemConfig = new SystemConfig();

        public static HttpHeaderConfig httpHeaderConfig = new HttpHeaderConfig();
    }
}
