using System.Collections.Generic;
using FOX3api;
using Xunit;

// A8: set the club name: local clean-up and checks, then change_username.
public class NameTests : GameTest
{
	[Fact]
	public void Club_name_is_cleaned_checked_and_saved()
	{
		TutorialProxy tutorial = Add<TutorialProxy>();
		string name = "Reds\u2605";
		Assert.True(tutorial.ValidateChars(ref name));
		Assert.Equal("Reds", name);
		name = "1\u20E3山田";
		Assert.True(tutorial.ValidateChars(ref name));
		Assert.Equal("山田", name);
		Assert.False(tutorial.ValidateChars(ref name));
		name = "ab\ncd";
		Assert.True(tutorial.ValidateChars(ref name));
		Assert.Equal("ab", name);
		name = "Ab-1 é_";
		Assert.True(tutorial.ValidateCharsANK(ref name));
		Assert.Equal("Ab-1 ", name);
		Assert.True(tutorial.HasEmoji("a\U0001F600"));
		Assert.False(tutorial.HasEmoji("山田"));
		Assert.True(tutorial.IsSpaceOnly("\u3000 "));
		Assert.False(tutorial.IsSpaceOnly(" a"));
		Db.ConfigDefaultUserNames = new ConfigDefaultUserNames { configDefaultUserName = new() { new ConfigDefaultUserName { name = " " } } };
		Assert.Null(tutorial.RandomName());
		Db.ConfigDefaultUserNames.configDefaultUserName[0].name = "Blues";
		Assert.Equal("Blues", tutorial.RandomName());

		HttpCommand cmd = 0;
		tutorial.SetCompleteCallback((c, r) => cmd = c);
		tutorial.GetComponentsInChildren<HttpSendRequest>()[1].SetDummyResponse(HttpCommand.change_username, "{\"foxUser\":{\"profile\":{\"clubName\":\"Reds\"}}}");
		tutorial.SetUsername("Reds");
		Pump(() => cmd != 0);
		Assert.Equal(HttpCommand.change_username, cmd);
		Assert.Equal("Reds", GameWork.instance.foxUser.profile.clubName);
	}
}
