using UnityEngine;

public class NGUIUISpriteAnimation : UISpriteAnimation {

	/// <summary>
	/// Animation framerate.
	/// </summary>

	[SerializeField] protected int Framerate = 30;

	/// <summary>
	/// Set the name prefix such as "idle" and it will animate through
	/// all sprites that start with this prefix, ignoring their numbering.
	/// </summary>

	[SerializeField] protected string NamePrefix = string.Empty;

	/// <summary>
	/// Whether the animation will loop.
	/// </summary>

	[SerializeField] protected bool Loop = true;

	/// <summary>
	/// Snap animated sprites to their nearest neighbor sizes.
	/// </summary>

	[SerializeField] protected bool PixelSnap = true;

	/// <summary>
	/// Upper bound on the per-frame step, so a long frame advances at most one frame's worth
	/// instead of skipping sprites.
	/// </summary>
	[SerializeField] protected float LimitTime = 1.0f/30.0f;

	private bool isFirst = false;
	
	protected override void Update ()
	{
		// The serialized settings are copied into the base fields once, on the first Update; later
		// inspector changes are not picked up.
		if( ! isFirst ){
			mSnap = PixelSnap;
			framesPerSecond = Framerate;
			namePrefix = NamePrefix;
			loop = Loop;
			isFirst = true;
		}

		// A single sprite or a zero framerate never animates.
		if (mActive && mSpriteNames.Count > 1 && Application.isPlaying && mFPS > 0)
		{
			float deltaTime = RealTime.deltaTime;

			if( deltaTime > LimitTime ){
				deltaTime = LimitTime;
			}

			mDelta += deltaTime;

			float rate = 1f / mFPS;

			if (rate < mDelta)
			{
				mDelta = (rate > 0f) ? mDelta - rate : 0f;
				
				if (++mIndex >= mSpriteNames.Count)
				{
					mIndex = 0;
					// At the end of a non-looping run the animation stops on the last shown
					// sprite, since index 0 is not applied.
					mActive = mLoop;
				}
				
				if (mActive)
				{
					mSprite.spriteName = mSpriteNames[mIndex];

					if (mSnap) mSprite.MakePixelPerfect();
				}
			}
		}
	}
}
