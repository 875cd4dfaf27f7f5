using ProtoBuf;

namespace FOX3api
{
	/// <summary>
	/// This gives how long a manager contract lasts.
	/// </summary>
	[ProtoContract()]
	public enum KadaiManagerContractType
	{
		PERMANENT = 0,
		FIXED_PERIOD = 1,
		DURATION = 2
	}
}
