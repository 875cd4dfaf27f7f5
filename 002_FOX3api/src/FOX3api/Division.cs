/*
 * Division with an id, a display name, an order value and a league division id.
 */
namespace FOX3api {
	public class Division {
		public int id { get; set; }
		public string name { get; set; }
		public int order { get; set; }
		public int leagueDivisionid { get; set; }
	}
}
