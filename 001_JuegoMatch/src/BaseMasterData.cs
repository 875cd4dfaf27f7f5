/*
 * Holds one master database of type T, loaded from a path each subclass supplies, and keeps the
 * last initialized object in a static field shared by every subclass with the same T.
 */
using UnityEngine;

public abstract class BaseMasterData<T> where T : class {

    public abstract string GetMasterDatabasePath();

    protected BaseMasterData() {
    }

    protected static BaseMasterData<T> m_instance = null;

    protected void Init() {
        Load();
        m_instance = this;
    }

    public T GetDatabase() {
        return m_database;
    }

    private bool Load() {
        if (m_database == null) {
            return Reload();
        }
        return true;
    }

    public bool Reload() {
        m_database = MasterDatabaseUtility.LoadDatabase<T>(GetMasterDatabasePath());
        return (null != m_database);
    }

    private T m_database;
}
