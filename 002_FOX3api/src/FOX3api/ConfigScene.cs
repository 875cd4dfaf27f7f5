/*
 * Adds int defKey and offKey, tags 1 and 2, to ConfigBasicScene.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigScene : ConfigBasicScene
	{
		[ProtoMember(1)]
		public int defKey { get; set; }

		[ProtoMember(2)]
		public int offKey { get; set; }
	}
}
