using System;
using System.IO;
using ProtoBuf.Meta;

/// <summary>
/// The protobuf serializer of the data model (MasterDatabase, ServerMasterDatabase, VersionDatabase
/// and their tables), handed on to protobuf-net's runtime model.
/// </summary>
public class MasterDatabaseSerializer
{
    public object Deserialize(Stream source, object value, Type type)
    {
        return RuntimeTypeModel.Default.Deserialize(source, value, type);
    }

    public void Serialize(Stream dest, object value)
    {
        RuntimeTypeModel.Default.Serialize(dest, value);
    }
}
