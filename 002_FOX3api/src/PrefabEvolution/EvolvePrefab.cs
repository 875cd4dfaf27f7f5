using UnityEngine;
using PrefabEvolution;

namespace PrefabEvolution
{
	/// <summary>
	/// <para>Script for displaying or hiding prefab instances internals.</para>
	/// </summary>
	[AddComponentMenu ("")]
	public class EvolvePrefab : PEPrefabScript
	{
		/// <summary>
		/// Evolve Prefab start event.
		/// </summary>
		void Awake ()
		{
			// Outside the editor, the Links and Modifications data is cleared at startup; in the
			// editor it is kept.
			if (Application.isEditor)
				return;

			Links = null;
			Modifications = null;
		}

	    [ContextMenu("HideInternals")]
	    void HideInternals()
	    {
	        SetHideInternalObjects(true);
	    }

	    [ContextMenu("ShowInternals")]
	    void ShowInternals()
	    {
	        SetHideInternalObjects(false);
	    }
	}
}
