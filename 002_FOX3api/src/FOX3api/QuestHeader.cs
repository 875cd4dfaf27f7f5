using UnityEngine;

namespace FOX3api{
	/// <summary>
	/// Holds division levels for a quest; each is zero until set.
	/// </summary>
	public class QuestHeader : AbstractChangeableObject{
		public QuestHeader(){}
		/**
		 * валидный дивизион
		 * */
		public int division { get; set;}

		/**
		 * дивизион для лиги.
		 * */
		public int leagueDivision { get; set;}
		/**
		 * максимально доступный дивизион.
		 **/
		public int maxDivision{ get; set;}

	}
}
