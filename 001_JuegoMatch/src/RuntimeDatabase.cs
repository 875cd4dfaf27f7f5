/*
 * Saves database objects with MasterDatabaseSerializer into the cache directory and loads them
 * back. It can optionally go through an encrypted file stream keyed by the app bundle ID.
 * ServerMasterData is a lazily created singleton for the server master tables. On load it compares
 * each property's stored class hash with the current type's hash and nulls any table whose hash
 * differs; on save it recomputes all the hashes first. GetEmptyMemberCommands then maps the null
 * tables to command names through classToCommand.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using ProtoBuf;
using System.Reflection;
using Torravan;

public abstract class RuntimeDatabase {
	/// <summary>
	/// Stays true until a load deserializes a file without error, so a missing file or a failed
	/// load leaves it true.
	/// </summary>
	protected bool _isNewData = true;
	public bool isNewData {
		get {
			return _isNewData;
		}
	}

	protected RuntimeDatabase() {}
	/// <summary>
	/// Returns false only for a null database. Past that check it returns true even when
	/// serialization throws, because exceptions are logged and not rethrown.
	/// </summary>
	public bool SaveDatabase(object database, string dataBaseName, bool isCrypted = false)
	{
		if (database == null) {
			return false;
		}
		ProfilerUtility.BeginSample("RuntimeDatabase::SaveDatabase");

		MasterDatabaseSerializer serializer = MasterDatabaseUtility.GetSerializer();
		// FileMode.Create overwrites any existing file at this path.
		string path = FileUtils.CacheDir + dataBaseName;
		try {
			Stream stream;
			if (isCrypted) {
				ProfilerUtility.BeginSample("Crypted");
				ProfilerUtility.EndSample();
				byte[] key = ApplicationEnvironment.GetAppBundleID();
				stream = new CryptedFileStream(path, FileMode.Create, key, FileAccess.Write, FileShare.None);
			}
			else {
				ProfilerUtility.BeginSample("NonCrypted");
				ProfilerUtility.EndSample();
				stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
			}
			serializer.Serialize(stream, database);
			stream.Close();
		}
		catch (Exception e)
		{
			DebugUtils.Log(e.ToString());
		}
		ProfilerUtility.EndSample();
		return true;
	}

	public T LoadDatabase<T>(string dataBaseName, bool isCrypted = false) where T : class, new()
	{
		MasterDatabaseSerializer serializer = MasterDatabaseUtility.GetSerializer();
		string path = FileUtils.CacheDir + dataBaseName;
		// A missing file yields a fresh, empty T rather than null.
		if (!File.Exists(path)) {
			return new T();
		}
		ProfilerUtility.BeginSample("RuntimeDatabase::LoadDatabase");
		T loadedDatabase = null;
		Stream stream = null;
		try {
			if (isCrypted) {
				ProfilerUtility.BeginSample("Crypted");
				ProfilerUtility.EndSample();
				byte[] key = ApplicationEnvironment.GetAppBundleID();
				stream = new CryptedFileStream(path, FileMode.Open, key, FileAccess.Read, FileShare.Read);
			}
			else {
				ProfilerUtility.BeginSample("NonCrypted");
				ProfilerUtility.EndSample();
				stream = new FileStream(path, FileMode.Open, FileAccess.Read);
			}
			loadedDatabase = serializer.Deserialize(stream, null, typeof(T)) as T;
			stream.Close();
			_isNewData = false;
		}
		catch (Exception)
		{
			if (stream != null) {
				stream.Close();
			}
			// Any failure to open or deserialize also falls back to a new T.
			loadedDatabase = new T();
		}
		ProfilerUtility.EndSample();
		return loadedDatabase;
	}

	public static T GetData<T>(object database) where T : class
	{
		// Only public fields are searched, and a field matches only when its declared type is
		// exactly T. The first match is returned, or null if none matches.
		Type type = database.GetType();
		FieldInfo[] fInfoAry = type.GetFields();
		foreach( FieldInfo fInfo in fInfoAry ){
			if( fInfo.FieldType == typeof(T) ){
				T t = (T)fInfo.GetValue(database);
				return t;
			}
		}
		return null;
	}
}

public class ServerMasterData : RuntimeDatabase {
	public const string dataBaseName = "ServerMasterData.bin";
	private const bool CRYPTED = false;

	private ServerMasterDatabase m_database = null;

	private static ServerMasterData m_instance = null;
	public static ServerMasterData GetInstance() {
		// The instance is created on first use. Init always replaces any existing instance and
		// reloads it.
		if (m_instance == null) {
			Init();
		}
		return m_instance;
	}

	public static void Init() {
		m_instance = new ServerMasterData();
		m_instance.Load();
	}

	public static ServerMasterDatabase GetDatabase() {
		return GetInstance().m_database;
	}

	public bool Load () {
		// Returns early once data is loaded, so repeated calls do not reread the file.
		if (m_database != null) {
			return true;
		}
		m_database = LoadDatabase<ServerMasterDatabase>(FileUtils.GetServerPrefix() + dataBaseName, CRYPTED);
		if (m_database == null) {
			return false;
		}
		// A file saved without hashes deserializes with a null map. An empty map makes every
		// stored hash read as 0.
		if (m_database.classHashValues == null) {
			m_database.classHashValues = new Dictionary<string, int>();
		}
		CheckHashData();
		return true;
	}

	void CheckHashData() {
		DebugUtils.Log("CheckHashData");

		PropertyInfo[] propertyAry = m_database.GetType().GetProperties();
		foreach (var pInfo in propertyAry) {
			if (pInfo.Name == classHashMembername) {
				continue;
			}

			int hash = JsonParser.GetClassHash(pInfo.PropertyType);
			// A property with no stored hash counts as 0, so it is treated as changed unless its
			// class hash is 0. Setting it to null drops data that was saved for a different type
			// layout.
			int savedHash = m_database.classHashValues.ContainsKey(pInfo.Name) ? m_database.classHashValues[pInfo.Name] : 0;
			if (hash != savedHash) {
				DebugUtils.Log("hashValue not match:current=" + hash.ToString("X8") + " :saved=" + savedHash.ToString("X8") + ": " + pInfo.Name);
				pInfo.SetValue(m_database, null, null);
			}
			else {
				DebugUtils.Log("hashValue match    :current=" + hash.ToString("X8") + " :saved=" + savedHash.ToString("X8") + ": " + pInfo.Name);
			}
		}
	}
	
	void CalcHashData() {
		DebugUtils.Log("CalcHashData");

		PropertyInfo[] propertyAry = m_database.GetType().GetProperties();
		foreach (var pInfo in propertyAry) {
			if (pInfo.Name == classHashMembername) {
				continue;
			}

			int hash = JsonParser.GetClassHash(pInfo.PropertyType);
			DebugUtils.Log("hashValue:" + hash.ToString("X8") + " : " + pInfo.Name);
			if (m_database.classHashValues.ContainsKey(pInfo.Name)) {
				m_database.classHashValues[pInfo.Name] = hash;
			}
			else {
				m_database.classHashValues.Add(pInfo.Name, hash);
			}
		}
	}

	public bool Save() {
		if (m_database == null) {
			return false;
		}
		if (m_database.classHashValues == null) {
			m_database.classHashValues = new Dictionary<string, int>();
		}
		// Hashes are recomputed before writing so that the next Load accepts every table saved
		// now.
		CalcHashData();
		SaveDatabase(m_database, FileUtils.GetServerPrefix() + dataBaseName, CRYPTED);
		return true;
	}

	const string classHashMembername = "classHashValues";

	public void ClearAndSave() {
		m_database = new ServerMasterDatabase();
		Save();
	}

	public static T GetData<T>() where T : class {
		return RuntimeDatabase.GetData<T>(ServerMasterData.GetDatabase()) as T;
	}

	public List<string> GetEmptyMemberCommands() {
		List<string> emptyMemberCommandList = new List<string>();
		PropertyInfo[] pInfoAry = this.m_database.GetType().GetProperties();
		foreach (var propertyInfo in pInfoAry) {
			// Reports only null properties that have an entry in classToCommand, including those
			// that CheckHashData cleared.
			if (propertyInfo.GetValue(m_database, null) == null) {
				if(ServerMasterDatabase.classToCommand.ContainsKey(propertyInfo.Name)){
					emptyMemberCommandList.Add(ServerMasterDatabase.classToCommand[propertyInfo.Name]);
				}
			}
		}
		return emptyMemberCommandList;
	}

	public static List<long> CsvToLong(string csv) {
		// Empty entries are dropped, so "1,,2," gives [1, 2]. A non-numeric entry throws
		// FormatException.
		string[] valueAry = csv.Split(new string[]{","}, System.StringSplitOptions.RemoveEmptyEntries);
		List<long> retList = new List<long>();
		foreach(string value in valueAry) {
			retList.Add( Convert.ToInt64(value));
		}
		return retList;
	}

	public static List<int> CsvToInt(string csv) {
		string[] valueAry = csv.Split(new string[]{","}, System.StringSplitOptions.RemoveEmptyEntries);
		List<int> retList = new List<int>();
		foreach(string value in valueAry) {
			// int.Parse also throws OverflowException for values outside the int range.
			retList.Add( int.Parse(value) );
		}
		return retList;
	}

}
