using System.Collections.Generic;
using System.Linq;
using FOX3api;

/// <summary>
/// Helpers on players: empty slots, boosts, copies of stats.
/// </summary>
public static class PlayerExtensions
{
	/// <summary>
	/// The placeholder of an empty deck slot (a negative inventory id); it has no config id.
	/// </summary>
	public static Player EmptyPlayer(int inventoryId)
	{
		var player = new Player();
		player.inventoryId = inventoryId;
		player.parameters = new PlayerStats();
		player.parameters.parameters = new Dictionary<ConfigPlayerPrimaryParameter, int>();
		return player;
	}

	public static bool IsPlayerValid(this Player player)
	{
		return player != null && player.id > 0 && player.inventoryId > -1;
	}

	public static bool IsBoosted(this Player player)
	{
		return player.boost != null && player.boost.parameters != null && player.boost.parameters.Values.Any(v => v > 0);
	}

	public static PlayerStats CloneStats(this PlayerStats stats)
	{
		var clone = new PlayerStats();
		clone.parameters = stats.parameters == null ? null : new Dictionary<ConfigPlayerPrimaryParameter, int>(stats.parameters);
		clone.paramsSum = stats.paramsSum;
		clone.subParams = stats.subParams == null ? null : new Dictionary<ConfigPlayerSubParameter, int>(stats.subParams);
		clone.subParamsSum = stats.subParamsSum;
		return clone;
	}
}
