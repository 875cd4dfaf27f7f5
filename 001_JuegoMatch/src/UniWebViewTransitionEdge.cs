using UnityEngine;

/// <summary>
/// A type defines the edge of transition.
/// </summary>
public enum UniWebViewTransitionEdge {
	/// <summary>
	/// None is 0, so it is the default edge.
	/// </summary>
	None, Top, Left, Bottom, Right
}
