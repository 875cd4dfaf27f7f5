using UnityEngine;

namespace PrefabEvolution
{
	/** Control how to hide the new PEI window/
	 */
	public enum PrefabHideMode
	{
		/// <summary>
		/// Open is the zero default.
		/// </summary>
		Open,
		Closed
	}
}
