/*
 * Keeps one lazily created instance that reads a VersionDatabase from the server prefix plus
 * VersionData.bin. GetDatabase and GetData go through GetInstance, which loads on first use. Load
 * keeps an already loaded database, while Reload always rereads the file.
 */
using Torravan;

public class VersionData : RuntimeDatabase
{
    public const string dataBaseName = "VersionData.bin";

    public VersionData()
    {
    }

    static VersionData m_instance = null;
    public static VersionData GetInstance()
    {
        if (m_instance == null)
            Init();

        return m_instance;
    }

    public static void Init()
    {
        m_instance = new VersionData();
        // Calling Init again replaces the instance, and Load then always reads the file because
        // the new instance holds no database yet.
        m_instance.Load();
    }

    VersionDatabase m_database;

    public static VersionDatabase GetDatabase()
    {
        return GetInstance().m_database;
    }

    public bool Load()
    {
        if(m_database != null)
            return true;

        return Reload();
    }

    public bool Reload()
    {
        m_database = LoadDatabase<VersionDatabase>(FileUtils.GetServerPrefix()+dataBaseName);
        if(m_database == null)
            return false;

        return true;
    }

    public bool Save()
    {
        // Returns false without writing when nothing has been loaded.
        if(m_database == null)
            return false;

        SaveDatabase(m_database, FileUtils.GetServerPrefix()+dataBaseName);
        return true;
    }

    public static T GetData<T>() where T : class
    {
        return GetData<T>(GetDatabase());
    }

}
