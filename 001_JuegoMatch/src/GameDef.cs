/// <summary>
/// Shared constants: Unity layer numbers and the two battle sides, plus a count value.
/// </summary>
public class GameDef
{
	public enum Layer
	{
		NGUI = 8,
		PlayerCollider = 10,
		EnemyCollider = 11,
		EffectCollision = 14,
		MapCollision = 15,
		PlayerGroundFrame =16,
		EnemyGroundFrame = 17,
	}

	public enum Side
	{
		Player = 0,
		Enemy = 1,
		Max = 2,
	}
}
