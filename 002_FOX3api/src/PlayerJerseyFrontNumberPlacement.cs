/*
 * Two-state switch for the jersey front number; OFF is 0, the enum's default value.
 */
using FOX3api;
using UnityEngine;

public enum PlayerJerseyFrontNumberPlacement {
	OFF,
	ON
}
