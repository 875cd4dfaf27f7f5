/*
 * Keeps each group's expanded flag in a static dictionary keyed by Id and shared by all instances,
 * so the flag lasts across instances, and the getter loads it only on first read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrefabEvolution
{
	[Serializable]
	public class ExposedPropertyGroup : BaseExposedData
	{
		private bool expandedLoaded;
		private bool expanded = true;
		static public Dictionary<int, bool> expandedDict = new Dictionary<int, bool>();
		public bool Expanded
		{
			get
			{
				if (!expandedLoaded)
				{
					// If the Id is missing, TryGetValue writes false, so an Id never set reads as
					// collapsed.
					expandedDict.TryGetValue(Id, out expanded);
					expandedLoaded = true;
				}
				return expanded;
			}

			set
			{
				if (value == expanded) {
					return;
				}

				if (!expandedDict.ContainsKey(Id)) {
					expandedDict.Add(Id, true);
				}

				expandedDict[Id] = value;
				expanded = value;
			}
		}
	}
}
