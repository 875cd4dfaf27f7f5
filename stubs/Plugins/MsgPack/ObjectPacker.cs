// Stand-in for msgpack-unity's MsgPack.ObjectPacker: unpacks with the MessagePack package. Objects are
// maps keyed by member name, enums their numbers (the contractless resolver's format).
using MessagePack;
using MessagePack.Resolvers;

namespace MsgPack
{
	public class ObjectPacker
	{
		static readonly MessagePackSerializerOptions Options = ContractlessStandardResolverAllowPrivate.Options;

		public T Unpack<T>(byte[] buf)
		{
			return MessagePackSerializer.Deserialize<T>(buf, Options);
		}
	}
}
