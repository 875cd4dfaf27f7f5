/*
 * Tracks master data versions under the name "MasterData", using VersionManager's items and
 * needUpdates tables. Import converts a server map of names to descriptors into
 * VersionManagerItems that carry the md5 and length, then hands them to the base Import.
 * processItem then decides for each item, by its status, whether it is kept and whether it is
 * queued for update. DeleteItems and OnUpdate change entries by name and save.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Torravan;

public class MasterDataVersionManager : VersionManager
{
    public MasterDataVersionManager()
        : base("MasterData")
    {
    }

    // Delete api
    public void DeleteItems( List<string> keys )
    {
        bool changed = false;

        // Keys that are not present are ignored. Save(true) runs once, and only if at least one
        // key was removed, so an empty list writes nothing.
        for( int i = 0, max = keys.Count; i < max; ++i )
        {
            string key = keys[ i ];
            if( items.ContainsKey( key ) )
            {
                items.Remove( key );
                changed = true;
            }
        }

        if (changed)
        {
            this.Save(true);
        }
    }

    public bool Import(Dictionary<string, HttpGetMasterDataItem> masterDataNameToDescriptor)
    {
        Dictionary<string, VersionManagerItem> importItems = new Dictionary<string, VersionManagerItem>(masterDataNameToDescriptor.Count);
        foreach (KeyValuePair<string, HttpGetMasterDataItem> item in masterDataNameToDescriptor)
        {
            VersionManagerItem importItem = new VersionManagerItem(item.Key, item.Value.md5, item.Value.length, 0);
            importItems.Add(importItem.name, importItem);
        }
        return this.Import(importItems);
    }
    public void OnUpdate(string name, bool save = true)
    {
        this.OnUpdateItem(name, save);
    }

    protected override void processItem(VersionManagerItem item, VersionManagerItem.Status orgStatus)
    {
        switch (item.status)
        {
            // UNKNOWN items are recorded and queued for update, and DOWNLOADED items are only
            // recorded. DELETED and any other status leave both tables untouched.
            case VersionManagerItem.Status.UNKNOWN:
                {
                    items[item.name] = item;
                    needUpdates[item.name] = item;                   
                }
                break;
            case VersionManagerItem.Status.DELETED:
                break;
            case VersionManagerItem.Status.DOWNLOADED:
                {
                    items[item.name] = item;
                }
                break;
        }
    }
}
