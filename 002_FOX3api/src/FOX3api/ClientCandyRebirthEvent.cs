/*
 * Client-side candy rebirth event that adds event metadata and an active target ID to the config.
 */
using UnityEngine;

namespace FOX3api
{
    public class ClientCandyRebirthEvent : ConfigCandyRebirthEvent, IEventMetaHolder
    {
        public EventMeta eventMeta { get; set; }
        public int activeTargetId { get; set; }
    }
}
