/*
 * Three letter-case options for the jersey name; UPPER_CASE is 0 and so the default.
 */
using FOX3api;
using UnityEngine;

public enum PlayerJerseyNameFontCase {
	UPPER_CASE,
	LOWER_CASE,
	MIXED_CASE
}
