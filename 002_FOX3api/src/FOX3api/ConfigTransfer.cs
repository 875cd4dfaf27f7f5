/*
 * Protobuf container of two lists: ConfigTransferKadaiTrainingPoints at tag 1 and
 * ConfigTransferTrainingPoints at tag 2.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace FOX3api
{
	[ProtoContract]
	public class ConfigTransfer : ConfigBaseLocalization
	{
		[ProtoMember(1)]
		public List<ConfigTransferKadaiTrainingPoints> configTransferKadaiTrainingPoints { get; set; }

		[ProtoMember(2)]
		public List<ConfigTransferTrainingPoints> configTransferTrainingPoints { get; set; }
	}
}
