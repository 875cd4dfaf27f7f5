/// <summary>
/// Extra icon state for a player: a level-up flag and kadai progress.
/// </summary>
public struct PlayerIconExtensionData 
{
	public bool IsLevelUp;
	public KadaiProgressType KadaiProgressType;
}
