/*
 * Static helpers that play sound effects through SoundProxy. Drop, progress and completion each
 * play one fixed effect, while invoke picks an effect from the kadai item's primaryStat1Type.
 */
using FOX3api;
using Torravan;

public class MatchKadaiSoundPlayer
{
	public static void PlayDropSound()
	{
		SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SELabel.SE_0127);
	}
	public static void PlayProgressSound()
	{
		SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SELabel.SE_0128);
	}
	public static void PlayInvokeSound(ConfigKadaiItem kadaiItem)
	{
		// A stat type outside the five handled cases keeps SE_NONE, and then no sound plays.
		SoundLabel.SELabel label = SoundLabel.SELabel.SE_NONE;
		switch (kadaiItem.primaryStat1Type)
		{
		case ConfigPlayerPrimaryParameter.SHOOT:
			label = SoundLabel.SELabel.SE_0130;
			break;
		case ConfigPlayerPrimaryParameter.PASS:
			label = SoundLabel.SELabel.SE_0131;
			break;
		case ConfigPlayerPrimaryParameter.DRIBBLE:
			label = SoundLabel.SELabel.SE_0132;
			break;
		case ConfigPlayerPrimaryParameter.DEFENSE:
			label = SoundLabel.SELabel.SE_0133;
			break;
		case ConfigPlayerPrimaryParameter.AERIAL:
			label = SoundLabel.SELabel.SE_0134;
			break;
		}
		if (label != SoundLabel.SELabel.SE_NONE)
		{
			SingletonMono<SoundProxy>.instance.PlaySoundEffect(label);
		}
	}
	public static void PlayCompletionSound()
	{
		SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SELabel.SE_0129);
	}
}
