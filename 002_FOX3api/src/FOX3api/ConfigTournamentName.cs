using ProtoBuf;

namespace FOX3api
{
	/// <summary>
	/// ProtoMember tags 1 to 3 fix the wire format, so renumbering or reusing a tag breaks reading
	/// previously serialized stage configs.
	/// </summary>
	[ProtoContract]
	public class ConfigTournamentName : ConfigBaseObject {
		/// <summary>
		/// 阶段ID
		/// </summary>
		[ProtoMember(1)]
		public int divisionId { get; set; }
		/// <summary>
		/// 阶段名
		/// </summary>
		[ProtoMember(2)]
		public string matchName { get; set; }
		/// <summary>
		/// 该阶段需要胜场
		/// </summary>
		[ProtoMember(3)]
		public int numWins { get; set; } 
	}
}
