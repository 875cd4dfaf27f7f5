/*
 * Three shorts number positions; NONE is 0, so an unassigned field reads as NONE.
 */
using FOX3api;
using UnityEngine;

public enum PlayerShortsNumberPlacement {
	NONE,
	LEFT,
	RIGHT
}
