/*
 * Protobuf base type for localizable config tables, carrying their list of localized fields. Each
 * ProtoInclude registers a subclass, so protobuf-net writes the concrete type inside the base
 * message and rebuilds that type on read.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace FOX3api
{
	/// <summary>
	/// Subtype tags 100 to 120 share one number space with the base member tags. They must not
	/// reuse 1, and once data is stored none may be renumbered or moved to another class.
	/// </summary>
	[ProtoContract]
	[ProtoInclude(100, typeof(ConfigBaseReward))]
	[ProtoInclude(101, typeof(ConfigCardTable))]
	[ProtoInclude(102, typeof(ConfigDefaultUserNames))]
	[ProtoInclude(103, typeof(ConfigFormation))]
	[ProtoInclude(104, typeof(ConfigGame))]
	[ProtoInclude(105, typeof(ConfigHelp))]
	[ProtoInclude(106, typeof(ConfigItems))]
	[ProtoInclude(107, typeof(ConfigKadaiSystem))]
	[ProtoInclude(108, typeof(ConfigLinks))]
	[ProtoInclude(109, typeof(ConfigMatchExperiences))]
	[ProtoInclude(110, typeof(ConfigNavigators))]
	[ProtoInclude(111, typeof(ConfigPlayers))]
	[ProtoInclude(112, typeof(ConfigScenarioFlow))]
	[ProtoInclude(113, typeof(ConfigShops))]
	[ProtoInclude(114, typeof(ConfigSkill))]
	[ProtoInclude(115, typeof(ConfigSound))]
	[ProtoInclude(116, typeof(ConfigStore))]
	[ProtoInclude(117, typeof(ConfigTeamStrategy))]
	[ProtoInclude(118, typeof(ConfigTraining))]
	[ProtoInclude(119, typeof(ConfigTransfer))]
	[ProtoInclude(120, typeof(ConfigUser))]
	public class ConfigBaseLocalization {
		[ProtoMember(1)] public List<ConfigLocalizedField> configLocalizedField { get; set; }
	}
}
