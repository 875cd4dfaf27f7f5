/*
 * Gathers client performance metrics per scene and per API call and posts them to the server.
 * StartTransitionTime and EndTransitionTime bracket scene loads to record load time, and the span
 * between an end and the next start gives visit time. StartNetworkTime and EndNetworkTime bracket
 * one HTTP command's latency. Update records frame rate and the longest frame per scene.
 * CollectMetrics samples managed memory and, every sendFrequency calls, SendMetrics turns every
 * map into keyed values rounded to two decimals and clears them. Init must run before Update or
 * any recording call, because it creates the dictionaries.
 */
using System;
using System.Collections.Generic;
using Torravan;
using UnityEngine;
using FOX3api;


public class MetricsManager : SingletonMono<MetricsManager>
{
    public static float collectFrequency = 5.0f;
    /// <summary>
    /// Number of CollectMetrics calls per send: at 10, the tenth call sends and resets the counter.
    /// </summary>
    public static int sendFrequency = 10;
    int currentCollectIteration = 0;
    /// <summary>
    /// transitionStartTime, visitTime and networkStartTime use 0 to mean "not running", which is
    /// why every check compares them with &gt; 0.
    /// </summary>
    float transitionStartTime = 0;
    float visitTime = 0;
    float networkStartTime = 0;

    /// <summary>
    /// Only one network call is tracked at a time; a new StartNetworkTime replaces any pending one.
    /// </summary>
    HttpCommand currentApiCall;
    
    /// <summary>
    /// Each map holds one value per key, overwritten on each write (freeze time keeps the largest),
    /// and is replaced with an empty map after each send.
    /// </summary>
    Dictionary<SceneManager.SceneName, float> fpsBySceneName;
    Dictionary<SceneManager.SceneName, float> loadTimeByScreenName;
    Dictionary<SceneManager.SceneName, float> visitTimeBySceneName;
    Dictionary<SceneManager.SceneName, float> totalMemoryBySceneName;
    Dictionary<HttpCommand, float> networkLatencyByApiName;
    Dictionary<SceneManager.SceneName, float> freezeTimeByScreenName;
    
    String version;

    /// <summary>
    /// Returns the singleton instance without building anything under go.
    /// </summary>
    public static MetricsManager Create(GameObject go)
	{
		return instance;
	}

    /// <summary>
    /// Cuts the value to its first 16 characters, then replaces separator characters with
    /// underscores, so the result never contains the dots CreateKey uses between key parts; for
    /// example "v1.2 x/y" becomes "v1_2_x_y". A null val throws.
    /// </summary>
    public static string stripDots( string val )
    {
        if (val.Length > 16)
        {
            val = val.Substring(0, 16);
        }
        return val.Replace(".", "_")
                  .Replace(",", "_")
                  .Replace(" ", "_")
                  .Replace(":", "_")
                  .Replace("/", "_")
                  .Replace("\\", "_");
    }


	/// <summary>
	/// Stores the time since EndTransitionTime as the visit time of the scene GetNowSceneName
	/// reports at this call, then starts the load timer.
	/// </summary>
	public void StartTransitionTime()
	{
        transitionStartTime = Time.realtimeSinceStartup;
        if (visitTime > 0)
        {
            var nowSceneName = SceneManager.instance.GetNowSceneName();
            visitTimeBySceneName[nowSceneName] = Time.realtimeSinceStartup - visitTime;
        }
        visitTime = 0;
	}
	
	/// <summary>
	/// Stores the time since StartTransitionTime as load time for the current scene, then starts
	/// the visit timer. Without a prior start, only the visit timer starts.
	/// </summary>
	public void EndTransitionTime()
	{
        if (transitionStartTime > 0)
        {
            var nowSceneName = SceneManager.instance.GetNowSceneName();
            loadTimeByScreenName[nowSceneName] = Time.realtimeSinceStartup - transitionStartTime;
        }
        transitionStartTime = 0;
        visitTime = Time.realtimeSinceStartup;
	}
    
    public void StartNetworkTime(HttpCommand apiCall)
    {
        networkStartTime = Time.realtimeSinceStartup;
        currentApiCall = apiCall;
    }
    
    /// <summary>
    /// Latency is stored only when the ending command matches the one that was started. Either way
    /// tracking resets, so an End call that does not match throws away the pending measurement.
    /// </summary>
    public void EndNetworkTime(HttpCommand apiCall)
    {
        if (networkStartTime > 0 && apiCall == currentApiCall)
        {
            networkLatencyByApiName[apiCall] = Time.realtimeSinceStartup - networkStartTime;
        }
        networkStartTime = 0;
        currentApiCall = HttpCommand.accept_user_invite;
    }

	void Update()
	{
        if (SceneManager.instance == null)
        {
            return;
        }
        var nowSceneName = SceneManager.instance.GetNowSceneName();
        // Frame rate is the reciprocal of the last frame's duration: a 0.02 s frame stores 50.
        fpsBySceneName[nowSceneName] = 1.0f / Time.deltaTime;
        // Freeze time keeps the longest single frame seen in each scene since the last send.
        if (freezeTimeByScreenName.ContainsKey(nowSceneName))
        {
            if (freezeTimeByScreenName[nowSceneName] < Time.deltaTime)
            {
                freezeTimeByScreenName[nowSceneName] = Time.deltaTime;
            }
        }
        else
        {
            freezeTimeByScreenName[nowSceneName] = Time.deltaTime;
        }
	}

	public void Init()
	{
        fpsBySceneName = new Dictionary<SceneManager.SceneName, float>();
        loadTimeByScreenName = new Dictionary<SceneManager.SceneName, float>();
        visitTimeBySceneName = new Dictionary<SceneManager.SceneName, float>();
        totalMemoryBySceneName = new Dictionary<SceneManager.SceneName, float>();
        networkLatencyByApiName = new Dictionary<HttpCommand, float>();
        version = DebugUtils.BuildVersionNumber();
        freezeTimeByScreenName = new Dictionary<SceneManager.SceneName, float>();
	}

    void CollectMetrics()
    {
        var nowSceneName = SceneManager.instance.GetNowSceneName();
        // GC.GetTotalMemory(false) reports managed heap bytes without forcing a collection first.
        totalMemoryBySceneName[nowSceneName] = GC.GetTotalMemory(false);
        currentCollectIteration++;
        // Memory is sampled on every call, but the maps are sent only once every sendFrequency
        // calls.
        if (currentCollectIteration >= sendFrequency)
        {
            SendMetrics();
            currentCollectIteration = 0;
        }
    }

    void SendMetrics()
    {
        DebugUtils.Log("sending metrics to server...");
        var go = new GameObject();
        // The request hides the loading spinner and ignores errors, so a failed send does not
        // interrupt the player.
        var options = new HttpSendRequest.Options(HttpSendRequest.Options.HIDE_SPINNER | HttpSendRequest.Options.IGNORE_ERROR);
        var sendRequest = HttpSendRequest.Create(go, null, null, options);
        var metricsInDto = new MetricsInDto();
        metricsInDto.averages = new List<ClientAverage>();

        foreach(var entry in fpsBySceneName)
        {
            var average = new ClientAverage();
            average.key = CreateKey(entry.Key.ToString(), "FramesPerSecond");
            // Rounds to two decimals: 59.876 becomes 5987.6, rounds to 5988, then 59.88.
            average.value = Mathf.Round(entry.Value * 100) / 100;
            metricsInDto.averages.Add(average);
        }
        // Replacing the map right after reading it means each send carries only the values
        // recorded since the previous send.
        fpsBySceneName = new Dictionary<SceneManager.SceneName, float>();

        foreach (var entry in loadTimeByScreenName)
        {
            var average = new ClientAverage();
            average.key = CreateKey(entry.Key.ToString(), "ScreenLoadTime");
            average.value = Mathf.Round(entry.Value * 100) / 100;
            metricsInDto.averages.Add(average);
        }
        loadTimeByScreenName = new Dictionary<SceneManager.SceneName, float>();

        foreach (var entry in visitTimeBySceneName)
        {
            var average = new ClientAverage();
            average.key = CreateKey(entry.Key.ToString(), "ScreenVisitTime");
            average.value = Mathf.Round(entry.Value * 100) / 100;
            metricsInDto.averages.Add(average);
        }
        visitTimeBySceneName = new Dictionary<SceneManager.SceneName, float>();

        foreach (var entry in totalMemoryBySceneName)
        {
            var average = new ClientAverage();
            average.key = CreateKey(entry.Key.ToString(), "TotalMemory");
            average.value = Mathf.Round(entry.Value * 100) / 100;
            metricsInDto.averages.Add(average);
        }
        totalMemoryBySceneName = new Dictionary<SceneManager.SceneName, float>();

        foreach (var entry in networkLatencyByApiName)
        {
            var average = new ClientAverage();
            // Network keys put "Network." plus the command name where the other metrics put the
            // scene name.
            average.key = CreateKey("Network." + entry.Key.ToString(), "NetworkLatencyTime");
            average.value = Mathf.Round(entry.Value * 100) / 100;
            metricsInDto.averages.Add(average); 
        }
        networkLatencyByApiName = new Dictionary<HttpCommand, float>();
        
        foreach (var entry in freezeTimeByScreenName)
        {
            var average = new ClientAverage();
            average.key = CreateKey(entry.Key.ToString(), "WorstFreezeTime");
            average.value = Mathf.Round(entry.Value * 100) / 100;
            metricsInDto.averages.Add(average);
        }
        freezeTimeByScreenName = new Dictionary<SceneManager.SceneName, float>();
        
        sendRequest.Send<NullOutDto>(HttpCommand.metrics, metricsInDto);
        
        UnityEngine.Object.Destroy(go);

    }

    /// <summary>
    /// Builds keys shaped os.model.scene.metric, passing os and model through stripDots so their
    /// own dots cannot add key levels. version only appears in the log line.
    /// </summary>
    string CreateKey(string sceneName, string val)
    {
        DebugUtils.Log("Creating key for ver: " + version);
        string os = stripDots(UnityEngine.SystemInfo.operatingSystem);
        string deviceModel = stripDots(UnityEngine.SystemInfo.deviceModel);
        string key = os + "." + deviceModel + "." + sceneName + "." + val;

        return key;
    }
    
}
