using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Enum specifying whether the tween plays forward, backwards, or is toggled forward/backward.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse, Toggle and Forward are -1, 0 and 1, so the value can act as a sign for play
		/// direction.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// This chooses what happens when the tween target is disabled at the moment playback is
	/// requested.
	/// </summary>
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}

	/// <summary>
	/// Optional parameter to activate or disable an object based on tween's finished state.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The sign follows Direction, so -1 disables after playing in reverse and 1 after playing
		/// forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
