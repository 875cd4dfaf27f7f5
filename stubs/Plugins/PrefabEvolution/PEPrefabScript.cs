// Stand-in for PrefabEvolution's runtime types the game's PrefabEvolution files build on:
// PEPrefabScript (base of EvolvePrefab) holds the prefab links/modifications data and the
// hide-internals setting (which only the editor shows); BaseExposedData (base of
// ExposedPropertyGroup) holds the exposed property's id.
using System;
using UnityEngine;

namespace PrefabEvolution
{
	public class PEPrefabScript : MonoBehaviour
	{
		public object Links;
		public object Modifications;
		public bool hideInternalObjects;

		public void SetHideInternalObjects(bool value)
		{
			hideInternalObjects = value;
		}
	}

	[Serializable]
	public class BaseExposedData
	{
		public int Id;
	}
}
