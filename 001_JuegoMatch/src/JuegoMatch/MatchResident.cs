/*
 * Attaches a singleton component to a GameObject via Create; its Init and Prepare methods have
 * empty bodies.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
	public class MatchResident : SingletonMono<MatchResident>
	{
		public static MatchResident Create(UnityEngine.GameObject go)
		{
			MatchResident matchResident = go.AddComponent<MatchResident>();
			matchResident.Init();
			return matchResident;
		}

		private void Init()
		{
		}

		public void Prepare()
		{
		}
	}
}
