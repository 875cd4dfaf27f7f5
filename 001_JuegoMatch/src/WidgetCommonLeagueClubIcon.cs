/*
 * Loads a league or club emblem into the Image child of an instantiated prefab and sizes it from
 * options or from a per-kind default once the texture arrives. The texture is assigned in a
 * callback from PlayerItemTextureLoader, so it may appear after Init returns.
 */
using UnityEngine;
using Torravan;

public class WidgetCommonLeagueClubIcon : MonoBehaviour
{
	/// <summary>
	/// -1 means no league or no club. Because this is a struct, new Options() with no arguments
	/// zero-fills every field instead of calling the constructor below, so both ids become 0 rather
	/// than -1.
	/// </summary>
	public struct Options
	{
		public int leagueId;

		public int clubId;

		public int emblemType;

		public int width;

		public int height;

		public Options(int leagueId = -1, int clubId = -1, int emblemType = 0)
		{
			this.leagueId = leagueId;
			this.clubId = clubId;
			this.emblemType = emblemType;
			this.width = 0;
			this.height = 0;
		}
	}

	public static WidgetCommonLeagueClubIcon Create(GameObject parent, WidgetCommonLeagueClubIcon.Options options)
	{
		ProfilerUtility.BeginSample("WidgetCommonLeagueClubIcon::Create()");
		GameObject original = Torravan.BundleResource.Load<GameObject>("Prefabs/SceneUI/Common/WidgetCommonLeagueClubIcon.prefab");
		GameObject gameObject = NGUITools.AddChild(parent, original);
		gameObject.name = "WidgetCommonLeagueClubIcon";
		WidgetCommonLeagueClubIcon widgetCommonLeagueClubIcon = gameObject.AddComponent<WidgetCommonLeagueClubIcon>();
		widgetCommonLeagueClubIcon.Init(options);
		ProfilerUtility.EndSample();
		return widgetCommonLeagueClubIcon;
	}

	public void Init(WidgetCommonLeagueClubIcon.Options options)
	{
		UITexture image = base.transform.FindChild("Image").GetComponent<UITexture>();
		// League takes precedence over club; when both are -1, nothing is loaded and the image
		// keeps whatever texture it had.
		if (options.leagueId != -1)
		{
			SingletonMono<PlayerItemTextureLoader>.instance.LoadPlayerLeagueTexture(options.leagueId, options.emblemType, delegate(Texture2D texture)
			{
				image.mainTexture = texture;
				// If either dimension is 0, both fall back to the default: width 100 with height 0
				// gives 73 by 73.
				if (options.width == 0 || options.height == 0)
				{
					image.width = 73;
					image.height = 73;
				}
				else
				{
					image.width = options.width;
					image.height = options.height;
				}
			});
		}
		else if (options.clubId != -1)
		{
			SingletonMono<PlayerItemTextureLoader>.instance.LoadBigPlayerClubTexture(options.clubId, options.emblemType, delegate(Texture2D texture)
			{
				image.mainTexture = texture;
				if (options.width == 0 || options.height == 0)
				{
					// Club emblems default to 67 by 67.
					image.width = 67;
					image.height = 67;
				}
				else
				{
					image.width = options.width;
					image.height = options.height;
				}
			});
		}
	}
}
