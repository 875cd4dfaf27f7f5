// Stand-in for PrefabEvolution's runtime types the game's PrefabEvolution files build on:
// PEPrefabScript (base of EvolvePrefab) holds the prefab links/modifications data (the
// hide-internals setting only matters in the editor); BaseExposedData (base of
// ExposedPropertyGroup) holds the exposed property's id.
using System;
using UnityEngine;

namespace PrefabEvolution
{
	public class PEPrefabScript : MonoBehaviour
	{
		public object Links;
		public object Modifications;

		public void SetHideInternalObjects(bool value)
		{
		}
	}

	[Serializable]
	public class BaseExposedData
	{
		public int Id;
	}
}
