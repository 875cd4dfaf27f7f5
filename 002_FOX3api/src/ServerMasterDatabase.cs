/*
 * Holds master configuration sections in one protobuf contract, each property at a fixed field
 * number from 1 to 29. Three Set methods turn raw config objects into client-side lookup forms and
 * store them on the instance: localized strings, sound tables keyed by id, and nested team kit
 * dictionaries. GetClientTeamKit reads the kit map back. The static constructor fills
 * classToCommand once, before the type is first used, mapping property names to command strings;
 * classHashValues and ClientSound have no entry there.
 */
using FOX3api;
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public class ServerMasterDatabase
{
	/// <summary>
	/// Built by the static constructor with 27 entries, one for each property from field 2 to field
	/// 28, keyed by the property's name.
	/// </summary>
	public static Dictionary<string, string> classToCommand;

	/// <summary>
	/// The ProtoMember numbers are the wire identity of each property, so renumbering one stops
	/// data written earlier from reading back into the same property.
	/// </summary>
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

	[ProtoMember(26)]
	public ConfigChemistry ConfigChemistry
	{
		get;
		set;
	}

	[ProtoMember(27)]
	public ConfigPlayerBonusEffects ConfigPlayerBonusEffects
	{
		get;
		set;
	}

	[ProtoMember(28)]
	public ConfigCandyRebirth ConfigCandyRebirth
	{
		get;
		set;
	}

	[ProtoMember(29)]
	public ClientSound ClientSound
	{
		get;
		set;
	}

	public void SetClientLocalizedStrings(ConfigLocalizedStrings config)
	{
		// When config.localized is null, localized is set to null instead of throwing; otherwise
		// it takes that object's e member.
		ClientLocalizedStrings = new ClientLocalizedStrings { lang = config.lang, localized = config.localized != null ? config.localized.e : null };
	}

	public void SetClientSound(ConfigSound config)
	{
		// Both the raw config and the derived ClientSound are set by this one call, so they stay
		// paired.
		ConfigSound = config;
		// BGM and SE lists become dictionaries keyed by id: a null list gives a null dictionary,
		// and with duplicate ids the later item wins.
		ClientSound = new ClientSound
		{
			configBGM = ToDictionary(config.configBGM, x => x.id),
			configSE = ToDictionary(config.configSE, x => x.id),
			configScreenToBGM = config.configScreenToBGM,
			configEventToSE = config.configEventToSE,
			configChant = config.configChant
		};
	}

	public void SetClientTeamKits(ConfigTeamKits config)
	{
		var teamKits = new Dictionary<int, ClientTeamKit>();
		// A null list at any of the three levels is treated as empty, so a team with no kits still
		// gets an empty kit map.
		foreach (var teamKit in config.configTeamKit ?? new List<ConfigTeamKit>())
		{
			var kits = new Dictionary<ConfigKitType, ClientKit>();
			foreach (var kit in teamKit.configKit ?? new List<ConfigKit>())
			{
				var pieces = new Dictionary<ConfigKitHotspotsType, ClientKitPiece>();
				foreach (var piece in kit.configKitPiece ?? new List<ConfigKitPiece>())
				{
					// Hotspots are keyed by name. A null hotspot list leaves ClientKitHotspots
					// null, not empty, and a repeated piece type replaces the earlier piece.
					pieces[piece.type] = new ClientKitPiece { ClientKitHotspots = ToDictionary(piece.configKitHotspot, x => x.name, x => new ClientKitHotspot { bottom = x.bottom, left = x.left, right = x.right, top = x.top }) };
				}
				kits[kit.type] = new ClientKit { ClientKitPieces = pieces };
			}
			// A repeated teamId overwrites the earlier team's kits.
			teamKits[teamKit.teamId] = new ClientTeamKit { ClientKits = kits };
		}
		// The whole map is replaced in one assignment, discarding any kits from an earlier call.
		ClientTeamKits = teamKits;
	}

	public ClientTeamKit GetClientTeamKit(int teamID)
	{
		// Returns null both before SetClientTeamKits has run and when the team id is absent.
		if (ClientTeamKits == null || !ClientTeamKits.ContainsKey(teamID)) return null;
		return ClientTeamKits[teamID];
	}

	/// <summary>
	/// Identity overload: each item is stored as its own value.
	/// </summary>
	static Dictionary<K, T> ToDictionary<K, T>(List<T> list, System.Func<T, K> key)
	{
		return ToDictionary(list, key, x => x);
	}

	static Dictionary<K, V> ToDictionary<K, T, V>(List<T> list, System.Func<T, K> key, System.Func<T, V> value)
	{
		// A null list yields null rather than an empty dictionary, and callers store that null as
		// is.
		if (list == null)
		{
			return null;
		}
		var dictionary = new Dictionary<K, V>();
		foreach (var item in list)
		{
			// Indexer assignment means duplicate keys overwrite instead of throwing as Add would;
			// e.g. ids 3, 5, 3 give two entries, with the second 3 kept.
			dictionary[key(item)] = value(item);
		}
		return dictionary;
	}

	static ServerMasterDatabase()
	{
		// Add throws on a repeated key, so a duplicate name here would make the type initializer
		// fail on first use of the class.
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
		strs.Add("ConfigChemistry", "chemistry");
		strs.Add("ConfigPlayerBonusEffects", "playerBonusEffects");
		strs.Add("ConfigCandyRebirth", "candyRebirth");
		ServerMasterDatabase.classToCommand = strs;
	}
}
