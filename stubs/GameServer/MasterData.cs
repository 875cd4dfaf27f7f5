// Stand-in for the game's server: its master data tables, built from the seed's JSON into the game's
// own Config classes and written as protobuf by the game's own MasterDatabaseSerializer, with the
// md5/length descriptors the client's MasterDataSequence reads from describe-master-data.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class MasterData
	{
		// Table name (as the client's MasterDataSequence asks for it) and the FOX3api class it holds.
		static readonly string Tables = "cardLevelXP ConfigCardTable chemistry ConfigChemistry clientI18N ConfigLocalizedStrings "
			+ "defaultUserNames ConfigDefaultUserNames formation ConfigFormation game ConfigGame help ConfigHelp "
			+ "ingameshops ConfigShops initialTeams ConfigInitialTeam items ConfigItems kadaiSystem ConfigKadaiSystem "
			+ "links ConfigLinks matchExperience ConfigMatchExperiences navigators ConfigNavigators "
			+ "playerBonusEffects ConfigPlayerBonusEffects players ConfigPlayers pvp ConfigPvp scenarioFlow ConfigScenarioFlow "
			+ "skills ConfigSkill sound ConfigSound storepaiditems ConfigStore teamKits ConfigTeamKits "
			+ "teamStrategy ConfigTeamStrategy training ConfigTraining transfer ConfigTransfer user ConfigUser candyRebirth ConfigCandyRebirth";

		readonly Dictionary<string, byte[]> tables = new Dictionary<string, byte[]>();
		readonly long version;

		public MasterData(JObject seed, long version, JsonSerializer json)
		{
			this.version = version;
			string[] words = Tables.Split(' ');
			for (int i = 0; i < words.Length; i += 2)
			{
				// A table the seed sets to null is not served (the client keeps what it has, e.g. its
				// built-in texts while clientI18N is absent); a table the seed leaves out is served empty.
				JToken data = seed[words[i]];
				if (data != null && data.Type == JTokenType.Null) continue;
				Type type = Api.GameType(words[i + 1]);
				object table = data != null ? data.ToObject(type, json) : Activator.CreateInstance(type);
				var stream = new MemoryStream();
				MasterDatabaseUtility.GetSerializer().Serialize(stream, table);
				tables[words[i]] = stream.ToArray();
			}
		}

		public string Describe()
		{
			var res = new HttpGetMasterDataResponse();
			res.version = version;
			res.masterDataNameToMd5 = new Dictionary<string, string>();
			res.masterDataNameToDescriptor = new Dictionary<string, HttpGetMasterDataItem>();
			foreach (KeyValuePair<string, byte[]> table in tables)
			{
				var item = new HttpGetMasterDataItem();
				item.md5 = Program.Md5(table.Value);
				item.length = table.Value.Length;
				item.gzipLength = table.Value.Length;
				res.masterDataNameToMd5[table.Key] = item.md5;
				res.masterDataNameToDescriptor[table.Key] = item;
			}
			return Api.Json(res);
		}

		public byte[] Get(string name)
		{
			byte[] bytes;
			return name != null && tables.TryGetValue(name, out bytes) ? bytes : null;
		}
	}
}
