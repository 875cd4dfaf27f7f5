using UnityEngine;

/// <summary>
/// Base of the home screen's menu pages. SceneHome and GameHomeTop set a page up, build its
/// banners when the events are known, and wait until it reports ready.
/// </summary>
public class GameMenuBase : MonoBehaviour
{
	public virtual void Setup()
	{
	}

	public virtual void BuildHomeBanners()
	{
	}

	public virtual void ReInitMenu()
	{
	}

	/// <summary>
	/// Called before the page slides in; false keeps it out.
	/// </summary>
	public virtual bool PreparePageIn()
	{
		return true;
	}

	public virtual bool IsMenuReady()
	{
		return true;
	}

	public virtual bool IsPostLoadReady()
	{
		return true;
	}
}
