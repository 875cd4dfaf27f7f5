/*
 * Gives lazy, shared access to the asset bundle master database stored at MASTER_DATABASE_PATH.
 */
using UnityEngine;

public class AssetBundleMasterData : BaseMasterData<AssetBundleMasterDatabase> {

    public override string GetMasterDatabasePath() {
        return MASTER_DATABASE_PATH;
    }

    public AssetBundleMasterData() {
    }

    public static AssetBundleMasterData GetInstance() {
        // Init loads the database and stores this object in m_instance, which later calls return.
        if (m_instance == null) {
            AssetBundleMasterData data = new AssetBundleMasterData();
            data.Init();
        }
        return m_instance as AssetBundleMasterData;
    }

    public const string MASTER_DATABASE_PATH = "Assets/AssetBundles/MD/AssetBundleDB.bytes";
}
