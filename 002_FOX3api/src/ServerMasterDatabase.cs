using FOX3api;
using ProtoBuf;
using System.Collections.Generic;

/// <summary>
/// Each ProtoMember number is the field's wire tag, so changing or reusing one breaks reading data
/// serialized with the old number. New sections need fresh numbers.
/// </summary>
[ProtoContract]
public class ServerMasterDatabase
{
	/// <summary>
	/// Maps each section property's name to its server command name. It is filled once by the
	/// static constructor, but it is public and assignable, so it can be replaced at runtime.
	/// </summary>
	public static Dictionary<string, string> classToCommand;

	[ProtoMember(1)]
	public Dictionary<string, int> classHashValues
	{
		get;
		set;
	}

	[ProtoMember(2)]
	public ConfigInitialTeam ConfigInitialTeam
	{
		get;
		set;
	}

	[ProtoMember(3)]
	public Dictionary<int, ClientTeamKit> ClientTeamKits
	{
		get;
		set;
	}

	[ProtoMember(4)]
	public ConfigSkill ConfigSkill
	{
		get;
		set;
	}

	[ProtoMember(5)]
	public ConfigTransfer ConfigTransfer
	{
		get;
		set;
	}

	[ProtoMember(6)]
	public ClientLocalizedStrings ClientLocalizedStrings
	{
		get;
		set;
	}

	[ProtoMember(7)]
	public ConfigLinks ConfigLinks
	{
		get;
		set;
	}

	[ProtoMember(8)]
	public ConfigDefaultUserNames ConfigDefaultUserNames
	{
		get;
		set;
	}

	[ProtoMember(9)]
	public ConfigSound ConfigSound
	{
		get;
		set;
	}

	[ProtoMember(10)]
	public ConfigNavigators ConfigNavigators
	{
		get;
		set;
	}

	[ProtoMember(11)]
	public ConfigUser ConfigUser
	{
		get;
		set;
	}

	[ProtoMember(12)]
	public ConfigFormation ConfigFormation
	{
		get;
		set;
	}

	[ProtoMember(13)]
	public ConfigGame ConfigGame
	{
		get;
		set;
	}

	[ProtoMember(14)]
	public ConfigItems ConfigItems
	{
		get;
		set;
	}

	[ProtoMember(15)]
	public ConfigHelp ConfigHelp
	{
		get;
		set;
	}

	[ProtoMember(16)]
	public ConfigStore ConfigStore
	{
		get;
		set;
	}

	[ProtoMember(17)]
	public ConfigCardTable ConfigCardTable
	{
		get;
		set;
	}

	[ProtoMember(18)]
	public ConfigTeamStrategy ConfigTeamStrategy
	{
		get;
		set;
	}

	[ProtoMember(19)]
	public ConfigPvp ConfigPvp
	{
		get;
		set;
	}

	[ProtoMember(20)]
	public ConfigKadaiSystem ConfigKadaiSystem
	{
		get;
		set;
	}

	[ProtoMember(21)]
	public ConfigMatchExperiences ConfigMatchExperiences
	{
		get;
		set;
	}

	[ProtoMember(22)]
	public ConfigTraining ConfigTraining
	{
		get;
		set;
	}

	[ProtoMember(23)]
	public ConfigShops ConfigShops
	{
		get;
		set;
	}

	[ProtoMember(24)]
	public ConfigScenarioFlow ConfigScenarioFlow
	{
		get;
		set;
	}

	[ProtoMember(25)]
	public ConfigPlayers ConfigPlayers
	{
		get;
		set;
	}

	/// <summary>
	/// A repeated key makes Add throw here, which leaves the whole type unusable. Each key must
	/// spell its property name exactly (e.g. "ClientTeamKits", not its type).
	/// </summary>
	static ServerMasterDatabase()
	{
		Dictionary<string, string> strs = new Dictionary<string, string>();
		strs.Add("ConfigInitialTeam", "initialTeams");
		strs.Add("ClientTeamKits", "teamKits");
		strs.Add("ConfigSkill", "skills");
		strs.Add("ConfigTransfer", "transfer");
		strs.Add("ClientLocalizedStrings", "clientI18N");
		strs.Add("ConfigLinks", "links");
		strs.Add("ConfigDefaultUserNames", "defaultUserNames");
		strs.Add("ConfigSound", "sound");
		strs.Add("ConfigNavigators", "navigators");
		strs.Add("ConfigUser", "user");
		strs.Add("ConfigFormation", "formation");
		strs.Add("ConfigGame", "game");
		strs.Add("ConfigItems", "items");
		strs.Add("ConfigHelp", "help");
		strs.Add("ConfigStore", "storepaiditems");
		strs.Add("ConfigCardTable", "cardLevelXP");
		strs.Add("ConfigTeamStrategy", "teamStrategy");
		strs.Add("ConfigPvp", "pvp");
		strs.Add("ConfigKadaiSystem", "kadaiSystem");
		strs.Add("ConfigMatchExperiences", "matchExperience");
		strs.Add("ConfigTraining", "training");
		strs.Add("ConfigShops", "ingameshops");
		strs.Add("ConfigScenarioFlow", "scenarioFlow");
		strs.Add("ConfigPlayers", "players");
		ServerMasterDatabase.classToCommand = strs;
	}
}
