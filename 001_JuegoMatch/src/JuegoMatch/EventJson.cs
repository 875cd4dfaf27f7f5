/*
 * Holds the parameters of one frame animation event and converts them to and from a JSON object
 * string with JsonFx. Serialize writes all six fields under their own names. Deserialize reads
 * them back field by field and keeps the current value of any field whose key is missing, so a
 * reused instance can retain older values.
 */
using Pathfinding.Serialization.JsonFx;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
    // Frameイベントjson
    public class EventJson
    {
        public enum EventType
        {
            None,
            EffectFirst,
            EffectSecond,
            Sound,
            GoalIn, // ゴールイン版
            GoalScore, // 決まったのでスコアを表示するタイプ（サッカーなど）
            SpecialEffect,
            Trigger,
            MessageTrigger,
        }

        public enum TriggerParam
        {
            TrainingStartUI,
            TrainingSceneStop,
            EffectLight00,
            StartHalfTimeUI,
            DispNamePlate,
            HideFooter,
            DispFooter,
            StartTimer,
        }

        public EventType eventType;
        public List<int> juegoPlayerId = new List<int>();
        public List<SoundEvent> soundEvents = new List<SoundEvent>();
        public MatchDef.MatchPhase phase;
        public TriggerParam triggerParam;
        /// <summary>
        /// Unlike the other lists, this one starts as null and stays null unless a castable
        /// messageIds array is read.
        /// </summary>
        public List<int> messageIds;

        public EventJson()
        {
        }

        public string Serialize()
        {
            var data = new Dictionary<string, object>();

            data.Add("eventType", eventType);
            data.Add("juegoPlayerId", juegoPlayerId.ToArray());
            data.Add("soundEvents", soundEvents);
            data.Add("phase", phase);
            data.Add("triggerParam", triggerParam);
            data.Add("messageIds", messageIds);
            string str = JsonWriter.Serialize(data);
            return str;
        }

        /// <summary>
        /// A null or empty string leaves every field as it is. The text must parse to a JSON
        /// object, since the result is used as a dictionary without a null check.
        /// </summary>
        public void Deserialize(string jsonStr)
        {
            if (string.IsNullOrEmpty(jsonStr))
            {
                return;
            }

            var converter = new JsonConverterBase();
            var data = JsonReader.Deserialize(jsonStr) as Dictionary<string, object>;

            string tyKey = "eventType";
            if (data.ContainsKey(tyKey))
            {
                eventType = converter.CastEnum<EventType>(data[tyKey]);
            }
            else
            {
                DebugUtils.Log("Not found Key:" + tyKey, DebugUtils.Hockey.SEND_NEVER);
            }

            //postKey==timerは廃止したので、phaseのキーは存在しない或いはnullの場合がある
            string phKey = "phase";
            if (data.ContainsKey(phKey) && data[phKey] != null)
            {
                // The phase value must be a string naming a MatchPhase member; Enum.Parse throws
                // on any other name.
                phase = (MatchDef.MatchPhase)System.Enum.Parse(typeof(MatchDef.MatchPhase), (string)data[phKey]);
            }
            else
            {
                DebugUtils.Log("Not found Key:" + phKey, DebugUtils.Hockey.SEND_NEVER);
            }

            string plKey = "juegoPlayerId";
            if (data.ContainsKey(plKey))
            {
                // An explicit null array gives an empty list rather than keeping the old ids.
                var tmp = (int[])data[plKey];
                var lis = new List<int>();
                if (tmp != null)
                {
                    lis.AddRange(tmp);
                }
                juegoPlayerId = lis;
            }
            else
            {
                DebugUtils.Log("Not found Key:" + plKey, DebugUtils.Hockey.SEND_NEVER);
            }

            string seKey = "soundEvents";
            if (data.ContainsKey(seKey))
            {
                // Whenever the key is present the list is replaced, so a null or empty array
                // clears earlier sound events; each element is rebuilt from its dictionary by
                // SoundEvent.Deserialize.
                soundEvents = new List<SoundEvent>();
                if (data[seKey] != null && 0 < (data[seKey] as object[]).Length)
                {
                    foreach (var item in (data[seKey] as Dictionary<string, object>[]))
                    {
                        var soundEvent = new SoundEvent();
                        soundEvent.Deserialize(item);
                        soundEvents.Add(soundEvent);
                    }
                }
            }
            else
            {
                // ここにきたら全部のカメライベントjsonのsoundEventにnullが入っているのでスルー
            }

            string trKey = "triggerParam";
            if (data.ContainsKey(trKey))
            {
                triggerParam = converter.CastEnum<TriggerParam>(data[trKey]);
            }

            string msgKey = "messageIds";

            // msgKeyのvalueは配列なので以下の通り
            //   "messageiIds":[] → dataに存在するが値の中身はnull
            //   "messageIds":[58,59,60] → dataに存在し値の中身は[58,59,60]（msgKeyのvalueのobject型から変換可能）
            //   messageIdsを含まないイベントjson → dataに存在しない
            if (data.ContainsKey(msgKey) && data[msgKey] != null)
            {
                // If the value cannot be cast to an int array, the exception is swallowed and
                // messageIds keeps its previous value.
                try { 
                    var tmp = (int[])data[msgKey];
                    var lis = new List<int>();
                    lis.AddRange(tmp);
                    messageIds = lis;
                }
                catch (System.Exception)
                {
                }
            }
        }

    }
}
