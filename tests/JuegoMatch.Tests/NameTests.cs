/*
 * Covers TutorialProxy's name handling. This includes local checks that strip or reject
 * characters, the check_ngword and complete_tutorial requests, a tutorial step, and the
 * change_username request that updates the club name. Requests are answered through Serve or a
 * dummy response on the proxy's HttpSendRequest. Each test pumps until its callback has fired the
 * expected number of times.
 */
using System.Collections.Generic;
using FOX3api;
using Xunit;

// The tutorial's name entry and its end; set the club name: local clean-up and checks, then change_username.
public class NameTests : GameTest
{
	// An empty or space-only name is refused; a name goes out as check_ngword, the tutorial's end as complete_tutorial.
	[Fact]
	public void Tutorial_name_is_checked_and_the_tutorial_completed()
	{
		TutorialProxy tutorial = Add<TutorialProxy>();
		// An empty string counts as space-only.
		Assert.True(tutorial.IsSpaceOnly(""));
		Serve("check_ngword", "{\"ok\":true,\"text\":\"Reds\"}", "complete_tutorial", "{\"tutorialRewards\":{}}");
		var got = new List<object>();
		// Responses are collected in arrival order, so got[0] is the name check and got[1] the
		// tutorial end.
		tutorial.SetCompleteCallback((c, r) => got.Add(r));
		tutorial.CheckNGWord("Reds");
		// The second request is sent only after the first answer arrives.
		Pump(() => got.Count == 1);
		tutorial.CompleteTutorial(ConfigTutorialType.MAIN);
		Pump(() => got.Count == 2);
		Assert.Equal("Reds", Assert.IsType<CheckOutDto>(got[0]).text);
		Assert.NotNull(Assert.IsType<CompleteTutorialOutputDto>(got[1]).tutorialRewards);
		Assert.StartsWith("service=check_ngword&data={\"str\":\"Reds\"", server.sent[0]);
		Assert.StartsWith("service=complete_tutorial&data={\"tutorialType\":\"MAIN\"", server.sent[1]);
	}

	// A tutorial step's answer reaches the listener as the tutorial command, also after a name check.
	[Fact]
	public void Tutorial_step_answer_comes_back_as_its_own_command()
	{
		TutorialProxy tutorial = Add<TutorialProxy>();
		Serve("check_ngword", "{\"ok\":true,\"text\":\"Reds\"}");
		var got = new List<HttpCommand>();
		tutorial.SetCompleteCallback((c, r) => got.Add(c));
		tutorial.CheckNGWord("Reds");
		Pump(() => got.Count == 1);
		tutorial.ProgressTutorial();
		Pump(() => got.Count == 2);
		// The second entry is tutorial, the command that ProgressTutorial's answer comes back as.
		Assert.Equal(new[] { HttpCommand.check_ngword, HttpCommand.tutorial }, got);
	}

	[Fact]
	public void Club_name_is_cleaned_checked_and_saved()
	{
		TutorialProxy tutorial = Add<TutorialProxy>();
		string name = "Reds\u2605";
		// ValidateChars returns true when it removed something: the star is dropped, leaving Reds.
		Assert.True(tutorial.ValidateChars(ref name));
		Assert.Equal("Reds", name);
		name = "1\u20E3山田";
		// The keycap sequence, 1 followed by U+20E3, is removed whole.
		Assert.True(tutorial.ValidateChars(ref name));
		Assert.Equal("山田", name);
		// Running it again on the cleaned name changes nothing and returns false.
		Assert.False(tutorial.ValidateChars(ref name));
		name = "ab\ncd";
		Assert.True(tutorial.ValidateChars(ref name));
		// Everything from the line break on is cut.
		Assert.Equal("ab", name);
		name = "Ab-1 é_";
		Assert.True(tutorial.ValidateCharsANK(ref name));
		// ValidateCharsANK drops é and the underscore, keeping letters, digits, hyphen and space.
		Assert.Equal("Ab-1 ", name);
		Assert.True(tutorial.HasEmoji("a\U0001F600"));
		Assert.False(tutorial.HasEmoji("山田"));
		// The ideographic space U+3000 counts as space.
		Assert.True(tutorial.IsSpaceOnly("\u3000 "));
		Assert.False(tutorial.IsSpaceOnly(" a"));
		Db.ConfigDefaultUserNames = new ConfigDefaultUserNames { configDefaultUserName = new() { new ConfigDefaultUserName { name = " " } } };
		// A default name that is only a space yields null.
		Assert.Null(tutorial.RandomName());
		Db.ConfigDefaultUserNames.configDefaultUserName[0].name = "Blues";
		Assert.Equal("Blues", tutorial.RandomName());

		HttpCommand cmd = 0;
		tutorial.SetCompleteCallback((c, r) => cmd = c);
		// The change_username answer is set on the proxy's second HttpSendRequest child.
		tutorial.GetComponentsInChildren<HttpSendRequest>()[1].SetDummyResponse(HttpCommand.change_username, "{\"foxUser\":{\"profile\":{\"clubName\":\"Reds\"}}}");
		tutorial.SetUsername("Reds");
		Pump(() => cmd != 0);
		Assert.Equal(HttpCommand.change_username, cmd);
		// The club name is updated from the foxUser in the answer.
		Assert.Equal("Reds", GameWork.instance.foxUser.profile.clubName);
	}
}
