/*
 * Holds the game's on-disk cache and data folder paths, creates them at startup through Init, and
 * clears cached files either inline or on a background thread. Clearing walks CacheDir
 * depth-first, deleting files and the emptied subfolders while keeping the cache root itself. It
 * ignores I/O errors, so a locked file simply stays behind.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Torravan
{
public static class FileUtils
{
	/// <summary>
	/// Each path ends in "/" because DeleteContents builds child paths by direct concatenation.
	/// AssetBundleFileRoot lies inside CacheDir.
	/// </summary>
	public static readonly string CacheDir = UnityEngine.Application.temporaryCachePath + "/GameCache/";
	public static readonly string DataDir  = UnityEngine.Application.persistentDataPath + "/";
	public static readonly string AssetBundleFileRoot = CacheDir + "asset/";

	public static Thread ClearCacheAsync()
	{
		// Any exception from the clear is swallowed. The thread is returned so a caller can Join
		// it before using the cache again.
		Thread ret = new Thread(() => {
			try{
				ClearCache();
			}
			catch(Exception){
			}
		});
		ret.Start();
		return ret;
	}
	
	public static void ClearCache()
	{
		DeleteContents(CacheDir);
		// When nothing in it is locked, clearing CacheDir has already removed this nested folder,
		// so this call returns at its Exists check.
		DeleteContents(AssetBundleFileRoot);
	}

	private static void DeleteContents(string directory)
	{
		// The directory string must end with a separator, since child names are appended to it
		// directly.
		directory = directory.Replace('/', Path.DirectorySeparatorChar);
		if (!Directory.Exists(directory))
		{
			return;
		}

		// 自身から再帰的に
        string[] subDirs = Directory.GetDirectories(directory);
        for (int i = 0; i < subDirs.Length; i++)
        {
            string d = directory + Path.GetFileName(subDirs[i]) + Path.DirectorySeparatorChar;
            DeleteContents(d);
            // Directory.Delete without recursion raises IOException when a locked file has left
            // the folder non-empty; that folder is then kept.
            try
            {
                // 空になっているはずなので（中の物を消すため）
                Directory.Delete(d);
            }
            catch (IOException)
            {
            }
        }
        string[] files = Directory.GetFiles(directory);
        for (int i = 0; i < files.Length; i++)
        {
            string f = directory + Path.GetFileName(files[i]);
            try
            {
                File.Delete(f);
            }
            catch (IOException)
            {
            }
        }
		
	}

	public static string GetServerPrefix()
	{
		return string.Empty;
	}

	public static string GetServerName()
	{
		return string.Empty;
	}

	public static void SetServerName(string serverName)
	{
	}

	// 一時点起動時のみ初期化
	public static void Init()
	{
		if((! Directory.Exists(CacheDir)))
		{
			Directory.CreateDirectory(CacheDir);
		}

		if(! Directory.Exists(DataDir))
		{
			Directory.CreateDirectory(DataDir);
		}
	}
}
}
