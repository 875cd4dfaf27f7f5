/*
 * Provides static diagnostics helpers for the Torravan client: level-tagged logging entry points,
 * optional forwarding of messages to HockeyApp crash reporting, an assertion that pauses the
 * editor, a dump of loaded Unity object memory sizes, a lap timer and a caller-name lookup. Every
 * Log* method first asks ShouldSendHockey whether to report the message with the current stack
 * trace, then hands it to LogInternal with its level. Settings come from Config.systemConfig and
 * are read on every access, so changes to isUseLog or logLevel take effect at once. The lap timer
 * keeps one shared static start time, so callers that interleave laps disturb each other.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Torravan;

namespace Torravan
{
/// <summary>
/// クライアントログ用クラス
/// </summary>
public class DebugUtils
{
	private const string tag = "Torravan";
	/// <summary>
	/// Read live from the system config on each access rather than fixed at compile time, so
	/// GetMethod returns names only while isUseLog is true.
	/// </summary>
	private static bool isDebugBuild { get { return Config.systemConfig.isUseLog == true; } }
    /// <summary>
    /// debug break
    /// </summary>
    public static void LogAndBreak(string mes = "Debug Break !!")
    {
	}

    private static string firstLogTime = null;
	
    private static void FileLogOut(object obj)
    {
    }

    /// <summary>
    /// A null item becomes the literal "(null)" instead of throwing on ToString.
    /// </summary>
    private static string CreateLogString<T>(T item, LogLevel logLevel)
    {
		if(item == null)
			return "(null)";
		
        return item.ToString();
    }
    
    private static void LogInternal<T>(T item, LogLevel requestedLevel)
    {
	}
    
    private static void LogInternalWithHeader<T>(string header, T item, LogLevel requestedLogLevel)
    {
    }

	public enum Hockey { SEND_ALWAYS, SEND_WHEN_DEBUG, SEND_NEVER, }
	/// <summary>
	/// Only SEND_ALWAYS yields true. SEND_WHEN_DEBUG returns false just like SEND_NEVER in any
	/// build, and an unlisted enum value falls through to false.
	/// </summary>
	private static bool ShouldSendHockey(Hockey hockey) {
		switch (hockey) {
		case Hockey.SEND_ALWAYS:
			return true;
		case Hockey.SEND_WHEN_DEBUG:
			return false;
		case Hockey.SEND_NEVER:
			return false;
		}
		return false;
	}
    /// <summary>
    /// Plain, info and warning logs default to SEND_NEVER, so they reach HockeyApp only when a
    /// caller passes SEND_ALWAYS explicitly.
    /// </summary>
    public static void Log<T>(T item, Hockey hockey = Hockey.SEND_NEVER)
    {
		if (ShouldSendHockey(hockey)) {
			SendHockey(item, StackTraceUtility.ExtractStackTrace());
		}
        LogInternal(item, LogLevel.DEBUG);
    }
    public static void LogInfo<T>(T item, Hockey hockey = Hockey.SEND_NEVER)
    {
		if (ShouldSendHockey(hockey)) {
			SendHockey(item, StackTraceUtility.ExtractStackTrace());
		}
        LogInternal(item, LogLevel.INFO);
    }
    public static void LogWarning<T>(T item, Hockey hockey = Hockey.SEND_NEVER)
    {
		if (ShouldSendHockey(hockey)) {
			SendHockey(item, StackTraceUtility.ExtractStackTrace());
		}
        LogInternal(item, LogLevel.WARN);
    }
    /// <summary>
    /// Error and fatal logs default to SEND_ALWAYS, so every call reports to HockeyApp unless the
    /// caller opts out.
    /// </summary>
    public static void LogError<T>(T item, Hockey hockey = Hockey.SEND_ALWAYS)
    {
		if (ShouldSendHockey(hockey)) {
			SendHockey(item, StackTraceUtility.ExtractStackTrace());
		}
        LogInternal(item, LogLevel.ERROR);
    }
    public static void LogFatal<T>(T item, Hockey hockey = Hockey.SEND_ALWAYS)
    {
		if (ShouldSendHockey(hockey)) {
			SendHockey(item, StackTraceUtility.ExtractStackTrace());
		}
        LogInternal(item, LogLevel.FATAL);
    }

    public static void LogWithHeader<T>(string h, T item)
    {
        LogInternalWithHeader(h, item, LogLevel.DEBUG);
    }
    public static void LogInfoWithHeader<T>(string h, T item)
    {
        LogInternalWithHeader(h, item, LogLevel.INFO);
    }
    public static void LogWarningWithHeader<T>(string h, T item)
    {
        LogInternalWithHeader(h, item, LogLevel.WARN);
    }
    public static void LogErrorWithHeader<T>(string h, T item)
    {
        LogInternalWithHeader(h, item, LogLevel.ERROR);
    }
    public static void LogFatalWithHeader<T>(string h, T item)
    {
        LogInternalWithHeader(h, item, LogLevel.FATAL);
    }

    /// <summary>
    /// Assertion
    /// </summary>
    public static void Assert(bool condition, string mes = "", Hockey hockey = Hockey.SEND_ALWAYS)
    {
        // Nothing happens when the condition holds. On failure the message may be reported, is
        // logged at error level, and Debug.Break then pauses the Unity editor.
        if (!condition)
        {
			if (ShouldSendHockey(hockey)) {
				SendHockey(mes, StackTraceUtility.ExtractStackTrace());
			}
            LogError(mes, Hockey.SEND_ALWAYS);
            Debug.Break();
        }
    }
	
	/// <summary>
	/// Looks up the HockeyApp component through the Boot singleton on every call and drops the
	/// report when that component is null. Every report is tagged LogType.Error whatever level the
	/// caller logged at, and a null item is sent as an empty string.
	/// </summary>
	private static void SendHockey<T>(T item, string stackTrace) {
		HockeyAppAndroid hockeyApp = SingletonMono<Boot>.instance.HockeyApp;
		if (hockeyApp != null) {
			hockeyApp.OnHandleLogCallback((item == null) ? string.Empty : item.ToString(), stackTrace, LogType.Error);
		}
    }

    /// <summary>
    /// 出力ログレベルが来た引数よりきびしいか
    /// </summary>
    private static bool IsLogLevelGreaterOrEqualTo(LogLevel requestedLogLevel)
    {
        // Passes when the requested level's integer value is at least the configured one, so the
        // result depends on the numeric order of LogLevel's members.
        var settedLogLevel = Config.systemConfig.logLevel;
        return (int)requestedLogLevel >= (int)settedLogLevel;
    }

    /// <summary>
    /// ロードされたAssetのサイズをログに表示
    /// </summary>
	public static void PrintLoadedObjectsSize(int miSize)
	{
		// Writes the whole report as one multi-line Unity log entry and hands the same text to
		// FileLogOut.
		List<string> listLog = GetLoadedObjectsSize(miSize);
		if(listLog == null)
			return ;
		
		StringBuilder sb = new StringBuilder();
		foreach(string log in listLog)
			sb.AppendLine(log);

		string text = sb.ToString();
		UnityEngine.Debug.Log(text);
		FileLogOut(text);
	}

	/// <summary>
	/// Returns a total line followed by one line per distinct byte size of at least miSize, in the
	/// order set by IntDescendingComparer.
	/// </summary>
	public static List<string> GetLoadedObjectsSize(int miSize)
	{
		// SortedList rejects duplicate keys, so objects with the same byte size share one
		// entry.
		SortedList<int, string> sortedObjList = new SortedList<int, string>(new IntDescendingComparer());

		// load list
		UnityEngine.Object[] aobjAll = UnityEngine.Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object));
		long totalSize = 0;

		for (int i = 0, imax = aobjAll.Length; i < imax; ++i )
		{
			UnityEngine.Object obj = aobjAll[i];
			string name = "object "+ obj.name + ":"+ obj.GetType().Name;
			// Profiler.GetRuntimeMemorySize reports bytes, so the miSize threshold is in bytes
			// too.
			int size = UnityEngine.Profiler.GetRuntimeMemorySize(obj);
			if(size >= miSize)
			{
				if(sortedObjList.ContainsKey(size))
					sortedObjList[size] += ", " + name;
				else
					sortedObjList.Add(size, name);
			}
			// The total counts every loaded object, including those below miSize that the per-size
			// lines leave out.
			totalSize += size;
		}
		
		List<string> listLog = new List<string>();
		// Converts bytes to mebibytes and prints them with the N format's two default decimals, so
		// 5,242,880 bytes print as "TotalObjectSize using:5.00MB".
		listLog.Add(string.Format("{0}{1:N}{2}", "TotalObjectSize using:", totalSize/(1024f*1024f), "MB"));
		GetMemoryDebugStringListInto(sortedObjList, listLog);
		return listLog;
	}

	/// <summary>
	/// Appends one line per entry in the list's own order, clearing and reusing a single
	/// StringBuilder for each line.
	/// </summary>
	public static void GetMemoryDebugStringListInto(SortedList<int, string> objDataList, List<string> output)
    {
		IEnumerator<KeyValuePair<int, string>> enumerator = objDataList.GetEnumerator();
		StringBuilder sb = new StringBuilder();

		while (enumerator.MoveNext())
		{
			int size = enumerator.Current.Key;
			string name = enumerator.Current.Value;

			sb.Clear();
			sb.Append(name);
			sb.Append(" : using ");
			// Shows the same byte count in KB and in MB, so 2048 bytes give "name : using
			// 2.00KB(0.00MB)".
			sb.Append(string.Format("{0:N}{1}{2:N}{3}", size/1024f, "KB(", size/(1024f*1024f), "MB)"));
			output.Add(sb.ToString());

		}
    }
	
	
	/// <summary>
	/// Start time shared by all lap callers. It stays 0 until StartLap runs, so an early GetLap
	/// measures from application start.
	/// </summary>
	private static float lap_start;
	public static void StartLap() {
		lap_start = Time.realtimeSinceStartup;
	}
	/// <summary>
	/// Returns the milliseconds since the last StartLap or GetLap and restarts the lap, so
	/// successive calls give split times: a start at 10.00 s and a call at 10.25 s return 250.
	/// </summary>
	public static float GetLap() {
		float t = Time.realtimeSinceStartup;
		float laptime = t - lap_start;
		lap_start = t;
		return (float)(laptime * 1000);
	}

    /// <summary>
    /// The client version this build reports.
    /// </summary>
    public static string BuildVersionNumber()
    {
        // A fixed literal that is not read from Unity's player settings, so it changes only when
        // this line is edited.
        return "1.7.1";
    }

    public static string GetMethod()
    {
		// Skipping the stack walk keeps this call cheap while logging is off; callers then get an
		// empty string.
		if(isDebugBuild == false)
			return string.Empty;
		
        // Frame 0 is GetMethod itself, so frame 1 is the method that called it. Passing true also
        // gathers file and line information.
        System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(true);
        if (trace != null) {
            var frame = trace.GetFrame(1);
            if (frame != null) {
                var method = trace.GetFrame(1).GetMethod();
                if (method != null) {
                    return method.Name;
                }
            }
        }
        return string.Empty;
    }
}
}
