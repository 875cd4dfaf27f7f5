/*
 * Drives FoxLocalization.GetKey through its two sources: the client's built-in text first, then,
 * once ServerMasterDatabase holds a clientI18N table, that table alone. Each case reads both the
 * text and the found flag.
 */
using System.Collections.Generic;
using FOX3api;
using Xunit;
using L = FoxLocalization.Language;

// FoxLocalization.GetKey, before and after the clientI18N table arrives.
public class LocalizationTests : GameTest
{
	static string Key(L lang, string key, out bool ok, params string[] p) => FoxLocalization.GetKey(lang, key, out ok, p);

	[Fact]
	public void GetKey_uses_embedded_text_then_only_the_server_table()
	{
		Assert.Equal("はい", Key(L.jpn, "Common.Yes", out bool ok));
		Assert.True(ok);
		// Thai gets the English text for this key.
		Assert.Equal("Yes", Key(L.th, "Common.Yes", out ok));
		Assert.Equal("3/5MB", Key(L.eng, "Download.ProgressComplete", out ok, "3", "5"));
		Assert.Equal("{Nope}", Key(L.eng, "Nope", out ok));
		Assert.False(ok);

		user.profile = new Profile { clubName = "Reds" };
		Add<UserProxy>();
		Db.SetClientLocalizedStrings(new ConfigLocalizedStrings
		{
			lang = "eng",
			localized = new ProtostuffMap<string, string> { e = new() { { "Greet", "Hi %ClubName%,\\n{1} of {2}{X}{3}" } } },
		});
		// {n} is 1-based, {X} and out-of-range {3} vanish, \n becomes a newline, %ClubName% is the user's club.
		Assert.Equal("Hi Reds,\n3 of 5", Key(L.jpn, "Greet", out ok, "3", "5"));
		// Once the server table is set, embedded text is no longer used: a key missing from the
		// table comes back braced, with ok false.
		Assert.Equal("{Common.Yes}", Key(L.eng, "Common.Yes", out ok));
		Assert.False(ok);
		Assert.Equal("Hi Reds,\n{1} of {2}{X}{3}", LocalizationProxy.instance.GetKey("Greet"));
	}
}
