/*
 * Event timing and display data, with start, end, gate open and gate close as long values, plus a
 * priority, a list type and introduction text.
 */
using ProtoBuf;

namespace FOX3api
{
	public class EventMeta : BasicEventMeta
	{
		public long end { get; set; }
		public ConfigEventListType eventListType { get; set; }
		public long gateClose { get; set; }
		public long gateOpen { get; set; }
		public int priority { get; set; }
		public long start { get; set; }
		public string introduction { get; set; }
	}
}
