/// <summary>
/// Kinds of animation played when an adventure is cleared.
/// </summary>
public enum AdventureClearedAnimationTypes {
	Division,
	League,
	Difficulty,
}
