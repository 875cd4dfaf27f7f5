using UnityEngine;

/// <summary>
/// バナーをループ表示
/// </summary>
public class LoopBannerWrapContent:UIWrapContent
{
	/// <summary>
	/// Left empty so wrapping waits for Setup, which runs after the banner textures arrive.
	/// </summary>
	protected override void Start ()
	{
	}
	public void Setup()
	{
		SortAlphabetically();
		WrapContent();
		
		// Listen for clipping changes
		if ( mScroll != null) mScroll.GetComponent<UIPanel>().onClipMove = OnMove;

		mFirstTime = false;
	}
}
