/// <summary>
/// Derives a bundle name and texture path from one extension-less path, e.g. "A/B" gives
/// "a/b.unity3d" and "A/B.png"; Empty leaves both null so IsValid fails.
/// </summary>
public struct PlayerItemTextureAssetInfo {
	public string AssetBundleName;
	public string TexturePath;
	
	public PlayerItemTextureAssetInfo(string pathWithoutExt) {
		AssetBundleName  = pathWithoutExt.ToLower() + ".unity3d";
		TexturePath      = pathWithoutExt + ".png";
	}
	
	public bool IsValid() {
		return null != TexturePath;
	}

	public static PlayerItemTextureAssetInfo Empty() {
		PlayerItemTextureAssetInfo ret;
		ret.AssetBundleName = null;
		ret.TexturePath = null;
		
		return ret;
	}
}
