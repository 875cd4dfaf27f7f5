/*
 * Holds one lazily created, process-wide MasterDatabase deserialized from the ProtoBufDatabase
 * resource, and lets callers fetch a table from it by the table's type through reflection.
 */
using Torravan;
using ProtoBuf;
using System;
using System.Reflection;

/*
 * マスターデータの取得用インターフェース
 */

public class MasterData
{
    public static readonly string MASTER_DATABASE_FILE = "ProtoBufDatabase";   // MasterDatabaseセリアライズファイル
    public static readonly string MASTER_DATABASE_PATH = "Assets/Resources/" + MASTER_DATABASE_FILE + ".bytes";   // MasterDatabaseセリアライズファイルパス


    private MasterDatabase m_database;

    // マスターデータ.
    private static MasterData m_instance = null;
    public static MasterData GetInstance()
    {
        if (m_instance == null)
        {
            Init();
        }

        return m_instance;
    }

    /// <summary>
    /// Always builds a new instance and replaces the old one even when loading fails; in that case
    /// GetDatabase then returns null.
    /// </summary>
    public static void Init()
    {
        MasterData masterData = new MasterData();
        masterData.Load();

        m_instance = masterData;
    }

    public static MasterDatabase GetDatabase()
    {
        return GetInstance().m_database;
    }

    public bool Load()
    {
        if (m_database == null)
        {
            return Reload();
        }

        return true;
    }

    public bool Reload()
    {
        m_database = MasterDatabaseUtility.LoadDatabase<MasterDatabase>(MASTER_DATABASE_FILE);

        return (null != m_database);
    }

    /// <summary>
    /// データベースから型に応じたデータの取得
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T GetData<T>() where T : class
    {
        // データベースからFiledを検索する
        Type dbType = typeof(MasterDatabase);
        // Returns the first public field whose declared type equals T exactly; a base or derived
        // type does not match, and no match gives null.
        FieldInfo[] fields = dbType.GetFields();
        foreach (var field in fields)
        {
            if (field.FieldType == typeof(T))
            {
                T data = (T)field.GetValue(GetDatabase());
                return data;
            }
        }

        return null;
    }
}
