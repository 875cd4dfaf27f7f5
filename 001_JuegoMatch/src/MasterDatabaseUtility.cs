/*
 * Loads a serialized database from a Resources text asset and deserializes its bytes with one
 * shared MasterDatabaseSerializer.
 */
using ProtoBuf.Meta;
using UnityEngine;
using ProtoBuf;
using System.IO;

public static class MasterDatabaseUtility
{
    private static MasterDatabaseSerializer m_serializer = new MasterDatabaseSerializer();

    public static MasterDatabaseSerializer GetSerializer()
    {
        return m_serializer;
    }

    /// <summary>
    /// ResourceフォルダからDatabaseを生成します
    /// </summary>
    /// <param name="resPath">ResourceフォルダからのMasterDatabaseへの相対パス</param>
    public static T LoadDatabase<T>(string resPath) where T : class
    {
        // resPath is relative to a Resources folder and omits the extension, so a .bytes file
        // loads as a TextAsset; a missing asset returns null.
        TextAsset text = Resources.Load(resPath) as TextAsset;
        if (null == text)
        {
            return null;
        }
        
        T ret = Deserialize<T>(text.bytes);
        return ret;
    }
    

    /// <summary>
    /// Master database object deserialization
    /// </summary>
    /// <param name="bytes">Serialized byte array of MasterDatabase</param>
    /// <returns>Master database object</returns>
    public static T Deserialize<T>(byte[] bytes) where T : class
    {
        MasterDatabaseSerializer serializer = GetSerializer();

        T instance = null;
        using (Stream stream = new MemoryStream(bytes))
        using (StreamReader reader = new StreamReader(stream))
        {
            // Passing null as the existing value makes the serializer build a new T from the
            // stream.
            instance = (T)serializer.Deserialize(stream, null, typeof(T));
        }

        return instance;
    }
}
