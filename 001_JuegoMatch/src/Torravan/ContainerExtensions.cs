using System.Collections.Generic;

public static class ContainerExtensions
{
    public static bool TryGet<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, out TValue value)
    {
        return dictionary.TryGetValue(key, out value);
    }

    /// <summary>
    /// The value under key; a new one is added first when the key is missing.
    /// </summary>
    public static TValue GetOrAdd<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key) where TValue : new()
    {
        TValue value;
        if (!dictionary.TryGetValue(key, out value))
        {
            value = new TValue();
            dictionary.Add(key, value);
        }
        return value;
    }

    /// <summary>
    /// Pads the list with default values up to minSize; a longer list stays as it is.
    /// </summary>
    public static void SetMinSizeWithDefault<T>(this List<T> list, int minSize)
    {
        while (list.Count < minSize)
        {
            list.Add(default(T));
        }
    }
}
