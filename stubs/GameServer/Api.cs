// Stand-in for the game's server: the api commands. It holds one user (the seed's FoxUser) and
// answers each command with the output DTO the client's Send<T> expects, written with the game's
// own DTO classes: foxUser, serverTime, mdversion, plus the command's fields from the seed
// ("responses", keyed by command names; "events" for the answers carrying events) or echoed from the
// request. No game rules are applied.
using System;
using System.Collections.Generic;
using System.Reflection;
using FOX3api;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class Api
	{
		// Command and the output DTO class the client's proxy sends it with.
		static readonly string Commands = "accept_user_invite AcceptUserInviteOutDto apply_receipt ApplyReceiptOutputDto "
			+ "auto_formation SingleFoxUserOutDto buy_bundle BuyBundleOutDto buy_item BuyItemOutDto "
			+ "candy_bonus_distribution SingleFoxUserOutDto candy_rebirth CandyRebirthOutDto "
			+ "challenge_progress ChallengeProgressOutDto challenge_shuffling ChallengeStatusOutDto challenge_status ChallengeStatusOutDto "
			+ "change_formation SingleFoxUserOutDto change_manager SingleFoxUserOutDto change_username SingleFoxUserOutDto "
			+ "check_match_skippable CheckMatchSkippableOutDto check_ngword CheckOutDto claim_achievement LeagueEmblemsOutDto "
			+ "claim_all_presents ClaimAllPresentsOutDto claim_present ClaimPresentOutDto client_log NullOutDto "
			+ "complete_tutorial CompleteTutorialOutputDto create_user NewUserOutDto delete_kadai_from_slot SingleFoxUserOutDto "
			+ "discontinue_challenge FinalizeChallengeOutDto end_adventure_match EndAdventureMatchOutDto "
			+ "end_divergence_match EndDivergenceMatchOuput end_exhibition_match EndExhibitionDivisionMatchOutDto "
			+ "end_friendly_match EndFriendlyMatchOutDto end_official_match EndOfficialDivisionMatchOutDto "
			+ "end_special_quest EndSpecialQuestStageOutDto exchange_points ExchangePointsOutDto "
			+ "finalize_challenge FinalizeChallengeOutDto friend_operation FriendOpOutDto gacha_draw GachaDrawOutDto "
			+ "gacha_retry_accept_card TokenOutputDto get_adventure_league_status GetAdventureLeagueStatusOutDto "
			+ "get_adventure_opponent GetAdventureOpponentOutDto get_adventure_status GetAdventureStatusOutDto "
			+ "get_all_presents PresentsOutDto get_divergence_status GetDivergenceMatchOutDto get_events GetEventsOutDto "
			+ "get_gacha_status GachaStatusOutDto get_home_data LoginOutDto get_light_friends GetLightFriendsListOutDto "
			+ "get_public_profile GetPublicProfileOutDto get_quest_status GetQuestStatusOutDto "
			+ "get_random_friendList MultiPublicUserOutDto get_server_time TokenOutputDto "
			+ "get_transfer_event_reward TransferPointsOutDto kadai_training KadaiTrainingOutDto login LoginOutDto "
			+ "manifest GetManifestOutDto metrics NullOutDto player_evolve PlayerEvolutionOutDto player_rebirth PlayerRebirthOutDto "
			+ "player_training PlayerTrainingOutDto player_training_preview PlayerTrainingOutDto player_transfer PlayerTransferOutDto "
			+ "pre_reset_account preResetAccountOutDto pvp_end_match PvpEndMatchOutDto pvp_get_history PvpHistoryOutputDto "
			+ "pvp_get_opponent PvpOpponentOutputDto pvp_get_ranking PvpRankingOutDto pvp_get_status PvpGetStatusOutDto "
			+ "pvp_prepare_automatch PvpPrepareAutoMatchOutDto pvp_start_automatch PvpAutoMatchOutDto "
			+ "pvp_start_match StartMatchOutDto register_new_device SingleFoxUserOutDto reset_divergence_status GetDivergenceMatchOutDto "
			+ "rest_challenge RestChallengeOutDto select_and_start_divergence_match StartMatchOutDto "
			+ "select_divergence_difficulty GetDivergenceMatchOutDto serial_code_claim SerialCodeClaimOutDto "
			+ "set_password TokenOutputDto start_adventure_match StartMatchOutDto start_challenge ChallengeStatusOutDto "
			+ "start_exhibition_match StartMatchOutDto start_friendly_match StartFriendlyMatchOutDto "
			+ "start_official_match StartMatchOutDto start_special_quest StartSpecialQuestStageOutDto "
			+ "substitute_players SubstitutePlayersOutDto tutorial TutorialOutputDto use_recovery_item SingleFoxUserOutDto";

		static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			NullValueHandling = NullValueHandling.Ignore,
			// A sent deck's positions and substitutes replace the held ones, not merged into them.
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			Converters = { new StringEnumConverter() }
		};
		static readonly JsonSerializer Serializer = JsonSerializer.Create(Settings);

		readonly Dictionary<string, string> outDtos = new Dictionary<string, string>();
		readonly Dictionary<string, JObject> responses = new Dictionary<string, JObject>();
		readonly List<Player> gachaPool;
		readonly JObject events;
		readonly long mdversion;
		readonly FoxUser user;
		public readonly MasterData master;

		public Api(string seedJson, string baseUrl)
		{
			JObject seed = JObject.Parse(seedJson.Replace("{baseUrl}", baseUrl));
			string[] words = Commands.Split(' ');
			for (int i = 0; i < words.Length; i += 2) outDtos[words[i]] = words[i + 1];
			// A seed key may name several commands that share one answer, e.g. all start_*_match.
			foreach (JProperty p in ((JObject)seed["responses"]).Properties())
			{
				foreach (string command in p.Name.Split(' ')) responses[command] = (JObject)p.Value;
			}
			mdversion = (long)seed["mdversion"];
			user = seed["user"].ToObject<FoxUser>(Serializer);
			gachaPool = seed["gachaPool"].ToObject<List<Player>>(Serializer);
			events = (JObject)seed["events"];
			master = new MasterData((JObject)seed["masterData"], mdversion, Serializer);
		}

		public static Type GameType(string name)
		{
			return typeof(FoxUser).Assembly.GetType("FOX3api." + name, true);
		}

		public static string Json(object value)
		{
			return JsonConvert.SerializeObject(value, Settings);
		}

		public static string Error(string type, string message)
		{
			return Json(new HttpResponseError(type, message, message, HttpResponseError.Handling.OK_DIALOG));
		}

		public string Command(string service, string data, out int status)
		{
			string typeName;
			if (service == null || !outDtos.TryGetValue(service, out typeName))
			{
				status = 400;
				return Error("UNKNOWN_SERVICE", "Unknown service: " + service);
			}
			status = 200;
			JObject request = string.IsNullOrEmpty(data) ? new JObject() : JObject.Parse(data);
			JObject fields = new JObject();
			JObject seeded;
			if (responses.TryGetValue(service, out seeded)) fields.Merge(seeded);
			Apply(service, request, fields);
			Type type = GameType(typeName);
			// The seed's events (ClientEvents) go to every answer that carries them, as the class wants them.
			PropertyInfo eventsProperty = type.GetProperty("events");
			if (eventsProperty != null) fields["events"] = eventsProperty.PropertyType == typeof(ClientEvents) ? events : new JObject(new JProperty("events", events));
			object dto = fields.ToObject(type, Serializer);
			Set(dto, "foxUser", user);
			Set(dto, "serverTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
			Set(dto, "mdversion", mdversion);
			Set(dto, "token", user.auth.token);
			return Json(dto);
		}

		static void Set(object dto, string name, object value)
		{
			PropertyInfo p = dto.GetType().GetProperty(name);
			if (p != null && p.CanWrite && p.PropertyType.IsInstanceOfType(value)) p.SetValue(dto, value);
		}

		// What a command changes in the held user, and the fields it echoes back.
		void Apply(string service, JObject request, JObject fields)
		{
			switch (service)
			{
			case "create_user":
				user.clientId = "U" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpperInvariant();
				user.auth.token = Guid.NewGuid().ToString("N");
				if (request["userName"] != null) user.name = (string)request["userName"];
				break;
			case "login":
			case "register_new_device":
				if (user.clientId == null) user.clientId = "U" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpperInvariant();
				if (user.auth.token == null) user.auth.token = Guid.NewGuid().ToString("N");
				break;
			case "change_username":
				user.name = (string)request["str"];
				break;
			case "check_ngword":
				fields["text"] = request["str"];
				break;
			case "change_formation":
				int deckId = (int)request["deckId"];
				Deck deck;
				if (!user.players.decks.TryGetValue(deckId, out deck)) user.players.decks[deckId] = deck = new Deck();
				JsonConvert.PopulateObject(request.ToString(), deck, Settings);
				if ((bool?)request["currentTeamDeck"] == true) user.players.currentTeamDeckId = deckId;
				if ((bool?)request["awayTeamDeck"] == true) user.players.awayTeamDeckId = deckId;
				break;
			case "gacha_draw":
				// The drawn players are the seed's pool, put into the user's inventory under new ids.
				var drawn = new List<PlayerReturnType>();
				foreach (Player pooled in gachaPool)
				{
					Player player = JToken.FromObject(pooled, Serializer).ToObject<Player>(Serializer);
					int inventoryId = 1;
					foreach (int id in user.players.playersByInventoryId.Keys) inventoryId = Math.Max(inventoryId, id + 1);
					player.inventoryId = inventoryId;
					user.players.playersByInventoryId[inventoryId] = player;
					var reward = new PlayerReward();
					reward.playerId = player.id;
					reward.level = player.level;
					reward.rarity = player.rarity;
					reward.skillLevel = player.skillLevel;
					reward.potentialRating = player.potentialRating;
					reward.limitBreak = player.limitBreaks;
					reward.parameters = player.parameters;
					var returned = new PlayerReturnType();
					returned.inventoryId = inventoryId;
					returned.playerTypeId = player.id;
					returned.player = reward;
					drawn.Add(returned);
				}
				fields["players"] = JToken.FromObject(drawn, Serializer);
				break;
			}
		}
	}
}
