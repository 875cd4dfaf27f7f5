/*
 * Keeps a name-keyed table of versioned items in step with a shared VersionData database, stored
 * under the key given to the constructor. The constructor loads the stored list for that key into
 * the items dictionary, or writes an empty list when none is stored. Import compares a new item
 * set with the loaded one, hands each case to the subclass's processItem, then saves. OnUpdateItem
 * marks a single item UPDATED. A static isDirty flag, shared by every instance, lets callers defer
 * writes and flush them later with Save(false).
 */
using System.Collections.Generic;

public abstract class VersionManager
{
    /// <summary>
    /// Within this class, Import only clears this dictionary and OnUpdateItem only removes from it;
    /// needUpdateList returns a copy of its values.
    /// </summary>
    protected Dictionary<string, VersionManagerItem> needUpdates = new Dictionary<string, VersionManagerItem>();

    /// <summary>
    /// Static, so one flag covers every VersionManager instance. The constructor, SetAdditionalData
    /// and a non-saving OnUpdateItem set it, and any instance's Save clears it.
    /// </summary>
    protected static bool isDirty;

    protected string dbKey;

    protected Dictionary<string, VersionManagerItem> items;

    /// <summary>
    /// Import calls this once per item with the item to apply and the status of the stored item, or
    /// NONE when the name was not stored before.
    /// </summary>
    protected abstract void processItem(VersionManagerItem item, VersionManagerItem.Status orgStatus);

    /// <summary>
    /// versionList and additionalData are created when null, so later code can index them. When a
    /// name appears twice in the stored list, the later item replaces the earlier one.
    /// </summary>
    public VersionManager(string name)
    {
        VersionDatabase database = VersionData.GetDatabase();
        VersionManager.isDirty = true;
        this.dbKey = name;
        if (database.versionList == null)
        {
            database.versionList = new Dictionary<string, List<VersionManagerItem>>();
        }
        if (database.versionList.ContainsKey(this.dbKey))
        {
            IList<VersionManagerItem> list = database.versionList[this.dbKey];
            this.items = new Dictionary<string, VersionManagerItem>();
            if (list == null)
            {
                // A key stored with a null list is rewritten with the current, still empty, items.
                this.Save(true);
            }
            else
            {
                int i = 0;
                while (i < list.Count)
                {
                    VersionManagerItem versionManagerItem = list[i];
                    this.items[versionManagerItem.name] = versionManagerItem;
                    i++;
                }
            }
        }
        else
        {
            this.items = new Dictionary<string, VersionManagerItem>();
            // items must exist before Save, which copies its values into versionList under dbKey.
            this.Save(true);
        }
        if (database.additionalData == null)
        {
            database.additionalData = new Dictionary<string, string>();
        }
    }

    public IList<VersionManagerItem> needUpdateList
    {
        get
        {
            return new List<VersionManagerItem>(this.needUpdates.Values);
        }
    }

    public IList<VersionManagerItem> GetItems()
    {
        return new List<VersionManagerItem>(this.items.Values);
    }

    public void Clear()
    {
        // Only the in-memory dictionary is emptied; isDirty and the stored list stay as they are
        // until a Save.
        if (this.items != null)
        {
            this.items.Clear();
        }
    }

    /// <summary>
    /// items is replaced by an empty dictionary before the loops, and Import adds nothing to it
    /// itself, so the saved result is whatever processItem puts there. It always returns true.
    /// </summary>
    protected bool Import(Dictionary<string, VersionManagerItem> newItems)
    {
        this.needUpdates.Clear();
        Dictionary<string, VersionManagerItem> dictionary = this.items;
        this.items = new Dictionary<string, VersionManagerItem>();
        IEnumerator<KeyValuePair<string, VersionManagerItem>> enumerator = newItems.GetEnumerator();
        while (enumerator.MoveNext())
        {
            string key = enumerator.Current.Key;
            VersionManagerItem value = enumerator.Current.Value;
            Torravan.DebugUtils.Assert(value.status == VersionManagerItem.Status.NONE, string.Empty, Torravan.DebugUtils.Hockey.SEND_ALWAYS);
            VersionManagerItem versionManagerItem;
            if (dictionary.TryGetValue(key, out versionManagerItem))
            {
                // The stored item is kept only when md5 and size match and it is already UPDATED.
                // For example, stored (md5 X, size 10, UPDATED) against incoming (X, 10) passes
                // the stored item with UPDATED. Incoming (Y, 10) instead passes the new item, with
                // UPDATED as the prior status.
                if (versionManagerItem.md5 == value.md5 && versionManagerItem.size == value.size && versionManagerItem.status == VersionManagerItem.Status.UPDATED)
                {
                    this.processItem(versionManagerItem, versionManagerItem.status);
                }
                else
                {
                    this.processItem(value, versionManagerItem.status);
                }
                // Removing each matched key leaves only the names missing from newItems for the
                // second loop.
                dictionary.Remove(key);
            }
            else
            {
                this.processItem(value, VersionManagerItem.Status.NONE);
            }
        }
        enumerator = dictionary.GetEnumerator();
        while (enumerator.MoveNext())
        {
            VersionManagerItem versionManagerItem2 = enumerator.Current.Value;
            // Each leftover item goes to processItem as an ERASE copy built from the stored item,
            // with the stored status as the prior status.
            this.processItem(new VersionManagerItem(versionManagerItem2, VersionManagerItem.Status.ERASE), versionManagerItem2.status);
        }
        this.Save(true);
        return true;
    }

    protected void OnUpdateItem(string name, bool save)
    {
        ProfilerUtility.BeginSample("VersionManager::OnUpdateItem()");
        VersionManagerItem versionManagerItem;
        // A missing name only logs a warning and changes nothing.
        if (this.items.TryGet<string, VersionManagerItem>(name, out versionManagerItem))
        {
            versionManagerItem.status = VersionManagerItem.Status.UPDATED;
            if (this.needUpdates.ContainsKey(name))
            {
                this.needUpdates.Remove(name);
            }
            if (save)
            {
                this.Save(true);
            }
            else
            {
                // The change stays in memory until a later Save, such as one Save(false) after a
                // batch of updates.
                VersionManager.isDirty = true;
            }
        }
        else
        {
            Torravan.DebugUtils.LogWarning<string>("Item does not exist in VersionManager: " + name, Torravan.DebugUtils.Hockey.SEND_NEVER);
        }
        ProfilerUtility.EndSample();
    }

    /// <summary>
    /// force defaults to true, so Save() always writes; only Save(false) skips the write when
    /// isDirty is false.
    /// </summary>
    public void Save(bool force = true)
    {
        ProfilerUtility.BeginSample("VersionManager::Save()");
        if (VersionManager.isDirty || force)
        {
            VersionData.GetDatabase().versionList[this.dbKey] = new List<VersionManagerItem>(this.items.Values);
            VersionData.GetInstance().Save();
            VersionManager.isDirty = false;
        }
        ProfilerUtility.EndSample();
    }

    public static string GetAdditionalData(string name)
    {
        IDictionary<string, string> additionalData = VersionData.GetDatabase().additionalData;
        if (additionalData != null && additionalData.ContainsKey(name))
        {
            return additionalData[name];
        }
        return null;
    }

    /// <summary>
    /// Does not save; the value reaches storage only with a later write. It needs additionalData to
    /// be non-null, which the constructor ensures.
    /// </summary>
    public static void SetAdditionalData(string name, string value)
    {
        VersionDatabase database = VersionData.GetDatabase();
        database.additionalData[name] = value;
        VersionManager.isDirty = true;
    }

    /// <summary>
    /// Removes the stored list without saving or setting isDirty, so the removal reaches storage
    /// only with a later write.
    /// </summary>
    public static void DeleteVersionManager(string versionManagerName)
    {
        Dictionary<string, List<VersionManagerItem>> versionList = VersionData.GetDatabase().versionList;
        if (!versionList.ContainsKey(versionManagerName))
        {
            Torravan.DebugUtils.LogWarning<string>("Can't find the version manager for " + versionManagerName, Torravan.DebugUtils.Hockey.SEND_NEVER);
            return;
        }
        versionList.Remove(versionManagerName);
    }
}
