using ProtoBuf;
using System.Collections.Generic;

namespace FOX3api
{
	/// <summary>
	/// A protostuff map: entries under tag 1, each with the key at 1 and the value at 2.
	/// </summary>
	[ProtoContract]
	public class ProtostuffMap<K, V>
	{
		[ProtoMember(1)]
		public Dictionary<K, V> e { get; set; }
	}
}
