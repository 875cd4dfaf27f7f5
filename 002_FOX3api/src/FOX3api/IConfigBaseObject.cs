/*
 * Contract for config objects keyed by an integer id.
 */
namespace FOX3api
{
    public interface IConfigBaseObject
    {
        int id { get; set; }
    }
}
