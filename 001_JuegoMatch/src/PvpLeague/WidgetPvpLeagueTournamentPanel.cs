/// <summary>
/// The tournament panel's tabs: one per round, then the champion.
/// </summary>
public class WidgetPvpLeagueTournamentPanel
{
	public enum TabIndex
	{
		QuarterTab,
		SemiTab,
		FinalTab,
		VictoryTab
	}
}
