using ProtoBuf;

/// <summary>
/// One versioned item (an asset bundle or a master-data table) as stored in VersionData.
/// </summary>
[ProtoContract]
public class VersionManagerItem
{
    /// <summary>
    /// One life cycle under three sets of names: VersionManager's (NONE, UPDATED, ERASE), the
    /// master data's (UNKNOWN, DOWNLOADED, DELETED) and the asset bundles' (Off, On/AVAILABLE, Disuse).
    /// </summary>
    public enum Status
    {
        NONE = 0,
        UNKNOWN = 0,
        Off = 0,
        UPDATED = 1,
        DOWNLOADED = 1,
        On = 1,
        AVAILABLE = 1,
        ERASE = 2,
        DELETED = 2,
        Disuse = 2,
    }

    [ProtoMember(1)]
    public string name;

    [ProtoMember(2)]
    public string md5;

    [ProtoMember(3)]
    public int size;

    [ProtoMember(4)]
    public Status status;

    /// <summary>
    /// Bytes the item takes in the cache; 0 when not measured yet.
    /// </summary>
    [ProtoMember(5)]
    public int sizeInStorage;

    public VersionManagerItem()
    {
    }

    public VersionManagerItem(VersionManagerItem src) : this(src, src.status)
    {
    }

    public VersionManagerItem(VersionManagerItem src, Status status) : this(src.name, src.md5, src.size, src.sizeInStorage)
    {
        this.status = status;
    }

    public VersionManagerItem(string name, string md5, int size) : this(name, md5, size, 0)
    {
    }

    public VersionManagerItem(string name, string md5, int size, int sizeInStorage)
    {
        this.name = name;
        this.md5 = md5;
        this.size = size;
        this.sizeInStorage = sizeInStorage;
    }
}
