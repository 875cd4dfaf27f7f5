using UnityEngine;

/// <summary>
/// A type defines the preset orientation for webview.
/// </summary>
public enum UniWebViewOrientation {
	/// <summary>
	/// Portrait is 0 and is the default orientation.
	/// </summary>
	Portrait, LandScape
}
