/*
 * Declares the environment kinds and the single static Environment value, fixed at Develop, that
 * EnvironmentConfig switches on to pick server addresses.
 */
namespace Torravan
{
    public class EnvironmentConfigBase
    {
        public enum EnvironmentType{
            LocalFile,
            LocalWeb,
            Develop,
            Develop2,
            Staging,
            Production,
        };

        public static readonly EnvironmentType Environment = EnvironmentType.Develop;

        public EnvironmentConfigBase()
        {
        }
    }
}
