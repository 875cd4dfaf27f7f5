/*
 * Turns a SimpleJSON object into plain .NET values by recursive descent, so nested objects and
 * arrays come back as dictionaries and lists all the way down.
 */
using System.Collections.Generic;
using SimpleJSON;

public static class MarshalUtility
{
    /// <summary>
    /// Objects become dictionaries, arrays lists and every other value its string.
    /// </summary>
    public static Dictionary<string, object> ConvertJsonToDictionary(JSONClass json)
    {
        var dict = new Dictionary<string, object>();
        foreach (KeyValuePair<string, JSONNode> pair in json)
        {
            dict[pair.Key] = ConvertJsonNode(pair.Value);
        }
        return dict;
    }

    /// <summary>
    /// The object check comes before the array check. Leaves come back as node.Value, so a number 3
    /// becomes "3".
    /// </summary>
    static object ConvertJsonNode(JSONNode node)
    {
        if (node.AsObject != null)
        {
            return ConvertJsonToDictionary(node.AsObject);
        }
        if (node.AsArray != null)
        {
            var list = new List<object>();
            foreach (JSONNode item in node.AsArray)
            {
                list.Add(ConvertJsonNode(item));
            }
            return list;
        }
        return node.Value;
    }
}
