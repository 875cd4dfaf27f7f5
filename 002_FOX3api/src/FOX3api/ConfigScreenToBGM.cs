/*
 * Adds a screenName string at tag 1 to ConfigBaseObject.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigScreenToBGM : ConfigBaseObject
	{
		[ProtoMember(1)]
		public string screenName { get; set; }
	}
}
