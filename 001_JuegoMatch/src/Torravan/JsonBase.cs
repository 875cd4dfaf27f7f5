/*
 * Deserialises a JSON object into a string-keyed dictionary with JsonFx. The first Read returns
 * the whole dictionary, or null when the input is empty or parsing fails; a failure is logged. The
 * second Read looks up one key and falls back to defaultData when the input is empty, parsing
 * fails or the key is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;


namespace Torravan
{
	public class JsonBase
	{
		/// <summary>
		/// 指定したジェネリック型でデシリアライズした結果を返す。
		/// </summary>
        public static Dictionary<string, T> Read<T>(string jsonStr)
        {

            if (String.IsNullOrEmpty(jsonStr)) {
                return null;
            }

			Dictionary<string, T> dicJson = null; 

			try {
	            dicJson = JsonReader.Deserialize(jsonStr, typeof(Dictionary<string,T>)) as Dictionary<string,T>;
			} catch(Exception e) {
                DebugUtils.Log(jsonStr, DebugUtils.Hockey.SEND_NEVER);
                DebugUtils.LogError(e, DebugUtils.Hockey.SEND_ALWAYS);
			}
		
			return dicJson;
		}
		
		/// <summary>
		/// 指定したジェネリック型でデシリアライズした結果を返す。
		/// </summary>
		public static T Read<T>(string jsonStr, string jsonKey, T defaultData)
		{
			if(String.IsNullOrEmpty(jsonStr)){
				return defaultData;
				
			} else {
				Dictionary<string, T> dicJson = null; 
				
				try {
		            dicJson = JsonReader.Deserialize(jsonStr, typeof(Dictionary<string,T>)) as Dictionary<string,T>;
				} catch(Exception e) {
                    DebugUtils.Log(jsonStr, DebugUtils.Hockey.SEND_NEVER);
                    DebugUtils.LogError(e, DebugUtils.Hockey.SEND_ALWAYS);
				}
			
				T data = defaultData;	
				// Example: for {"a":1} with key "b" and default 0, the key check fails and the
				// result is 0.
				if(dicJson != null && dicJson.ContainsKey(jsonKey))data = dicJson[jsonKey];
				
				return data;
			
			}
	}
	}
}
