/*
 * Each test sets master data on Db and state on user, adds proxies with Add, registers canned
 * answers with Serve, then uses Pump to wait until a callback or field shows that the answer
 * arrived. Both the parsed answers and the decoded form bodies in server.sent are checked, and
 * those bodies are indexed in the order the requests went out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FOX3api;
using Xunit;

// Inventory, serial and invite codes, friends.
public class SocialTests : GameTest
{
	// Tickets first, then recovery items; only those held (amount above 0) and known to the master data.
	[Fact]
	public void Inventory_lists_held_tickets_then_recovery_items()
	{
		// Only ids 2 and 4 can appear. Ticket A and the STAMINA recovery item are held at 0, while
		// ticket C and the special recovery entry have no row in these tables.
		Db.ConfigItems = new ConfigItems
		{
			configGachaTicketItem = new() { new() { id = 1, type = "A" }, new() { id = 2, type = "B" } },
			configRecoveryItem = new() { new() { id = 3, type = ConfigRecoveryType.STAMINA }, new() { id = 4, type = ConfigRecoveryType.CHALLENGE_TICKETS } },
		};
		user.items = new Items
		{
			recoveryItems = new() { { ConfigRecoveryType.CHALLENGE_TICKETS, 2 }, { ConfigRecoveryType.STAMINA, 0 }, { ConfigRecoveryType.special, 5 } },
			gachaTicketItems = new() { { "B", 4 }, { "A", 0 }, { "C", 1 } },
		};
		List<ItemProxy.InventoryInformation> items = Add<ItemProxy>().GetLocalItems();
		// Worked: ticket B gives (2, 4) from its amount 4, and CHALLENGE_TICKETS gives (4, 2). The
		// ticket comes first even though the recovery items are listed first in the config.
		Assert.Equal(new[] { (2, 4), (4, 2) }, items.Select(i => (((ConfigItem)i.configItem).id, i.amount)));
	}

	[Fact]
	public void Serial_and_invite_codes_are_claimed()
	{
		SocialProxy social = Add<SocialProxy>();
		// Answers are collected in arrival order. Pumping after each call keeps index 0 as the
		// serial answer and index 1 as the invite answer.
		var got = new List<object>();
		social.SetEventCallback((c, r) => got.Add(r));
		Serve("serial_code_claim", "{}", "accept_user_invite", "{}");
		social.SetSerialCode(3, "ABC");
		Pump(() => got.Count == 1);
		social.AcceptUserInvite("U9");
		Pump(() => got.Count == 2);
		Assert.IsType<SerialCodeClaimOutDto>(got[0]);
		Assert.IsType<AcceptUserInviteOutDto>(got[1]);
		Assert.StartsWith("service=serial_code_claim&data={\"code\":\"ABC\",\"eventId\":3", server.sent[0]);
		Assert.StartsWith("service=accept_user_invite&data={\"otherUserId\":\"U9\"", server.sent[1]);
	}

	// Each answer is kept by its type; the four operations go out as friend_operation with their codes.
	// A friend can be played again once the friendly-match reset time has passed.
	[Fact]
	public void Friends_listed_found_and_operated()
	{
		FriendProxy friends = Add<FriendProxy>();
		// The search goes out as get_public_profile, so server.sent holds the friends list at
		// index 0, the search at 1, the random list at 2, and the four operations from 3.
		Serve("get_light_friends", "{\"friends\":[{\"clientId\":\"F1\"}]}", "get_public_profile", "{\"lastLogin\":5}", "get_random_friendList", "{\"publicUsers\":[{},{}]}");
		friends.SendGetFriendsList();
		Pump(() => friends.getFriendsListOutDto != null);
		friends.SendSearch("F2");
		Pump(() => friends.getPublicProfileOutDto != null);
		friends.SendGetRandomFriendsList();
		Pump(() => friends.multiPublicUserOutDto != null);
		foreach (Action<string> op in new Action<string>[] { friends.SendRequest, friends.SendApprove, friends.SendReject, friends.SendRemove })
		{
			// Clearing the field before each operation makes Pump wait for that operation's own
			// answer, not pass on the previous one.
			friends.friendOpOutDto = null;
			op("F2");
			Pump(() => friends.friendOpOutDto != null);
		}
		Assert.Equal("F1", friends.getFriendsListOutDto.friends[0].clientId);
		Assert.Equal(5, friends.getPublicProfileOutDto.lastLogin);
		Assert.Equal(2, friends.multiPublicUserOutDto.publicUsers.Count);
		Assert.Contains("service=get_public_profile&data={\"otherUserId\":\"F2\"", server.sent[1]);
		// Each body is cut at ",\"events" so that only the operation and otherUserId are compared.
		Assert.Equal(new[] { "SEND_REQUEST", "APPROVE_RECEIVED_REQUEST", "REJECT_RECEIVED_REQUEST", "REMOVE_FRIEND" }.Select(o => "service=friend_operation&data={\"operation\":\"" + o + "\",\"otherUserId\":\"F2\""),
			server.sent.Skip(3).Select(s => s.Substring(0, s.IndexOf(",\"events"))));

		// Worked: with the clock at 1,000,000, a reset at 2,000,000 still lies ahead, so the match
		// counts as finished. A reset at 500,000 has passed, and an unset reset reads as not
		// finished.
		Clock(1_000_000);
		Assert.True(FriendProxy.IsMatchFinished(new LightFriend { friendlyMatchReset = 2_000_000 }));
		Assert.False(FriendProxy.IsMatchFinished(new LightFriend { friendlyMatchReset = 500_000 }));
		Assert.False(FriendProxy.IsMatchFinished(new LightFriend()));
	}
}
