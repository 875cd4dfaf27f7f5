/*
 * Helpers that map a player item background type to view kinds and release a UI widget's texture
 * through the shared texture loader.
 */
using UnityEngine;
using FOX3api;
using Torravan;

static public class PlayerItemUtility
{
	static public bool IsUserView(PlayerItemEnums.BackgroundTypes backgroundType) {
		switch (backgroundType) {
		case PlayerItemEnums.BackgroundTypes.DEFAULT: return true;
		case PlayerItemEnums.BackgroundTypes.RED: return false;
		case PlayerItemEnums.BackgroundTypes.BLUE: return true;
		case PlayerItemEnums.BackgroundTypes.GREEN: return false;
		// Unknown types assert but still count as a user view.
		default: DebugUtils.Assert(false, "background type is not defined!"); return true;
		}
	}

	static public bool IsFriendView(PlayerItemEnums.BackgroundTypes backgroundType) {
		switch (backgroundType) {
			case PlayerItemEnums.BackgroundTypes.GREEN: return true;
		}
		return false;
	}

	public static void TryUnloadUITexture( UITexture uiTex ) {
		if( null == uiTex ) {
			return;
		}

		Texture tex = uiTex.mainTexture;
		if( null == tex ) {
			return;
		}

		// The widget's reference is cleared after unloading so it no longer points at the released
		// texture.
		SingletonMono<PlayerItemTextureLoader>.instance.Unload(tex);
		uiTex.mainTexture = null;
	}
}
