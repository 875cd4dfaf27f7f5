/*
 * Extension helpers that set or clear chosen HideFlags bits on any Unity Object.
 */
using UnityEngine;

namespace PrefabEvolution
{
	internal static class PEHideFlagsUtility
	{
		internal static void HideFlagsSet( this Object obj, HideFlags flags, bool value )
		{
			if( value )
				AddHideFlags( obj, flags );
			else
				RemoveHideFlags( obj, flags );
		}

		internal static void AddHideFlags( this Object obj, HideFlags flags )
		{
			obj.hideFlags |= flags;
		}

		internal static void RemoveHideFlags( this Object obj, HideFlags flags )
		{
			// Clears only the given bits: removing HideInHierarchy leaves DontSave set.
			obj.hideFlags &= ~flags;
		}
	}
}
