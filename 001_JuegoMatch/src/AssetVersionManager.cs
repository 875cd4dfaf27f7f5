/*
 * Keeps records of downloadable asset files and sorts each one into the inherited needUpdates map
 * or its own needDeletes map. The three delegates passed to the constructor decide whether an item
 * must download now, whether its file is on disk and how much storage it takes, so this class only
 * holds the rules that connect them. Import loads a manifest and Reimport re-checks the items
 * already held. OnUpdateFile and OnDeleteFile then report finished downloads and deletions, which
 * keeps the records and the pending lists in step.
 */
using Torravan;
using System;
using System.Collections;
using System.Collections.Generic;

/** アセットバージョン情報の管理クラス */
public class AssetVersionManager : VersionManager
{
    /// <summary>このVMのアイテムを今すぐダウンロードすべきかどうか</summary>
    Predicate<VersionManagerItem> NeedSyncItemNow;

    /// <summary>このVMのアイテムファイルが存在するかどうか</summary>
    Predicate<VersionManagerItem> ItemFileExists;

    /// <summary>このVMのアイテムサイズ</summary>
    Func<VersionManagerItem, int> GetFileSize;

    /// <summary>削除すべきアイテムのリスト</summary>
    Dictionary<string, VersionManagerItem> needDeletes = new Dictionary<string, VersionManagerItem>();

    public AssetVersionManager(string name, 
                               Predicate<VersionManagerItem> needSyncItemNowCondition, 
                               Predicate<VersionManagerItem> isItemFileExistsCondition,
                               Func<VersionManagerItem, int> getFileSizeCondition) : base(name)
    {
        NeedSyncItemNow = needSyncItemNowCondition;
        ItemFileExists = isItemFileExistsCondition;
        GetFileSize = getFileSizeCondition;
    }

    /// <summary>削除するアイテムのリストを提供する</summary>
    public IList<VersionManagerItem> needDeleteList 
        { get { return new List<VersionManagerItem>(needDeletes.Values); } }

    /// <summary>リソースの情報からデータを取り込む</summary>
    public bool Import(List<HttpGetAssetManifestResponse.Resources> resources)
    {
        // Deletion candidates from an earlier pass are dropped before the new manifest is
        // classified.
        needDeletes.Clear();
        Dictionary<string, VersionManagerItem> allItems =
            new Dictionary<string, VersionManagerItem>(resources.Count);
        for (int i = 0; i < resources.Count; i++)
        {
            VersionManagerItem item
                = new VersionManagerItem(resources[i].name , resources[i].md5, resources[i].size);
            // Dictionary.Add throws on a repeated key, so a manifest that lists one name twice
            // fails here.
            allItems.Add(item.name, item);
        }
        return Import(allItems);
    }
    
    /** アイテムの状態を再評価する */
    public bool Reimport()
    {
        needUpdates.Clear();
        Dictionary<string, VersionManagerItem> oldItems = items;
        // items is rebuilt from empty because processItem writes back only the items it keeps, so
        // an item it nulls (Disuse with no file) vanishes from the records.
        items = new Dictionary<string, VersionManagerItem>();
        foreach (var item in oldItems)
        {
            var organStatus = item.Value.status;
            // The current status is passed as the original one, so for an Off item processItem's
            // "previously not Off" delete branch cannot fire during a reimport.
            processItem(item.Value, organStatus);
        }
        foreach (var item in items)
        {
            if (item.Value.status != VersionManagerItem.Status.On) {continue;}
            // A stored size of zero marks a record saved without a storage size, so the size is
            // read from disk and the record is flagged for saving.
            if (item.Value.sizeInStorage == 0)
            {
                // バージョン情報ローカルファイルに保存スペースが記録されていないリソースに対しての対応()
                DebugUtils.LogWarning("found old format version data.");
                item.Value.sizeInStorage = GetFileSize(item.Value);
                isDirty = true;
            }
        }
        return isDirty;
    }
    /** アイテムのダウンロード予定版データサイズを得る */
    public int GetDownloadSize(string name)
    {
        VersionManagerItem item;
        if (items.TryGetValue(name, out item))
        {
            // This is the manifest size, not the on-disk size kept in sizeInStorage.
            return item.size;
        }
        else
        {
            DebugUtils.LogError("tried to get file size for wrong file. " + name);
            return 0;
        } 
    }
    /** アイテムの内部版データが更新されたとき */
    public void OnUpdateFile(string name, bool save = true)
    {
        VersionManagerItem item;
        if (items.TryGetValue(name, out item))
        {
            // An unknown name skips this refresh but is still passed on to OnUpdateItem.
            item.sizeInStorage = GetFileSize(item);
        }
        OnUpdateItem(name, save);
    }
    /** アイテムの内部版データが削除されたとき */
    public void OnDeleteFile(string name, bool save = true)
    {
        VersionManagerItem item;
        if (!items.TryGetValue(name, out item))
        {
            DebugUtils.LogError("tried to delete wrong file. " + name);
            return;
        }
        // An item still marked On is in use and is never deleted through here.
        if (item.status == VersionManagerItem.Status.On)
        {
            DebugUtils.LogError("tried to delete bad status file. " + name);
            return;
        }
        else if (item.status == VersionManagerItem.Status.Disuse)
        {
            // Disuse items are dropped once their file is gone, while Off items stay in the
            // records so they can be downloaded again.
            items.Remove(name);
        }
        needDeletes.Remove(name);
        // With save false the change is only marked dirty, which leaves the write to a later Save.
        if (save) { Save (true);}
        else {isDirty = true;}
    }

    protected override void processItem(VersionManagerItem item, VersionManagerItem.Status orgStatus)
    {
        switch (item.status)
        {
        case VersionManagerItem.Status.Off:
            // An Off item that must sync now goes to needUpdates and is not queued for deletion,
            // even when its file exists.
            if (NeedSyncItemNow(item))
            { // インポートしたクライアント側バージョンが0で、現在がダウンロードで
                // きる状態なら、ダウンロードしなければならないアイテムである
                needUpdates[item.name] = item;
            }
            else if (orgStatus != VersionManagerItem.Status.Off 
                     && ItemFileExists(item))
            { // 前回On状態であり、ファイルが実在しているなら
                // アセットを削除しなければならない
                needDeletes[item.name] = item;
            }
            break;
        case VersionManagerItem.Status.Disuse:
            if (ItemFileExists(item))
            {
                needDeletes[item.name] = item;
            }
            else
            { // 削除すべきゴミはいらないので新旧とも情報無し
                // Nulling the local only skips the write-back below; in Reimport that removes the
                // item, since items was emptied first.
                item = null;
            }
            break;
        case VersionManagerItem.Status.On:
            if (!ItemFileExists(item))
            { // 持っていないのと同じなのでバージョン０にしておく。
                // A new Off copy replaces the On record, so the stored status matches the missing
                // file.
                item = new VersionManagerItem(item, VersionManagerItem.Status.Off);
                if (NeedSyncItemNow(item))
                { // 現在ダウンロードすべき状態かダウンロードすることにしておく
                    needUpdates[item.name] = item;
                }
            }
            break;

        }
        if (item != null)
        {
            items[item.name] = item;
        }
    }


}
