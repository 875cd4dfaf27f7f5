/*
 * Like IConfigBaseObject, but the id is a string.
 */
namespace FOX3api
{
    public interface IConfigBaseObject2
    {
        string id { get; set; }
    }
}
