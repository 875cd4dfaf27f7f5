/*
 * Names five pages, Shop to Player; None and Num both equal five.
 */
namespace GameHome
{
	public enum Page
	{
		Shop,
		Match,
		Home,
		Team,
		Player,
		None,
		Num = 5
	}
}
