/*
 * A self-referencing generic base whose subclass needs a parameterless constructor; it has no
 * members.
 */
namespace Torravan
{
    public abstract class ConfigBase<T> where T : ConfigBase<T>, new()
    {
    }
}
