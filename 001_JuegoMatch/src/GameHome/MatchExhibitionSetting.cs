/*
 * Declares an exhibition variant of MatchSetting that adds no members.
 */
using UnityEngine;

namespace GameHome {
	public class MatchExhibitionSetting : MatchSetting {
	}
}
