/*
 * Base for configs; Boot constructs them and calls Init, which does nothing unless a subclass
 * overrides it.
 */
namespace Torravan
{
    public abstract class ConfigJsonBase
    {
        public virtual void Init()
        {
        }
    }
}
