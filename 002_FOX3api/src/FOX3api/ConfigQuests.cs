/*
 * Protobuf record of pointsDraw, pointsLoss and pointsWin, tagged 1 to 3.
 */
using ProtoBuf;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigQuests : ConfigBaseObject
	{
		[ProtoMember(1)]
		public int pointsDraw { get; set; }

		[ProtoMember(2)]
		public int pointsLoss { get; set; }

		[ProtoMember(3)]
		public int pointsWin { get; set; }
	}
}
