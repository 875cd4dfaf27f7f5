/*
 * Plays group kadai effects one at a time. Show splits the list by side and plays every
 * player-side entry in order, then every opponent-side entry, then calls the completion callback.
 * Each entry chains three SummaryPlayerManager steps through callbacks: the owner, then the
 * targets, then closing the lights. The next entry starts only after the previous entry's lights
 * have closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FOX3api;
using Torravan;

namespace JuegoMatch.MatchSummary
{

public class GroupKadaiEffects : MonoBehaviour
{
	/// <summary>
	/// Seconds passed to both the target display and the light closing of each entry.
	/// </summary>
	private const float TargetPlayersDuration = 1f;

	public static GroupKadaiEffects Create(GameObject go)
	{
		// Expects the component to already be on go, because Create only gets it and does not add
		// it.
		GroupKadaiEffects instance = go.GetComponent<GroupKadaiEffects>();
		instance.Init();
		return instance;
	}

	private void Init()
	{
	}

	public void Show(List<GroupKadai> kadais, Action completeCallback)
	{
		List<GroupKadai> playerKadais = new List<GroupKadai>();
		List<GroupKadai> opponentKadais = new List<GroupKadai>();
		for (int i = 0, max = kadais.Count; i < max; i++)
		{
			if (kadais[i].side == GoalSide.USER)
			{
				playerKadais.Add(kadais[i]);
			}
			else
			{
				opponentKadais.Add(kadais[i]);
			}
		}
		ShowKadais(MatchDef.TeamSide.Player, playerKadais, 0, () =>
		{
			ShowKadais(MatchDef.TeamSide.Opponent, opponentKadais, 0, completeCallback);
		});
	}

	private void ShowKadais(MatchDef.TeamSide side, List<GroupKadai>kadais, int index, Action completeCallback)
	{
		// An empty list ends here at once, so a side with no entries moves straight on. A null
		// completeCallback is allowed.
		if (kadais.Count <= index)
		{
			if (completeCallback != null)
			{
				completeCallback();
			}
			return;
		}

		ShowKadai(side, kadais[index], () =>
		{
			ShowKadais(side, kadais, index + 1, completeCallback);
		});
	}

	private void ShowKadai(MatchDef.TeamSide side, GroupKadai kadai, Action callback)
	{
		SingletonMono<SummaryPlayerManager>.instance.ShowGroupOwnerKadai(side, kadai.ownerPosId, kadai.kadaiId, kadai.playerPosIds, kadai.effect, () =>
		{
			SingletonMono<SummaryPlayerManager>.instance.ShowGroupKadaiTargets(side, kadai.playerPosIds, kadai.kadaiId, kadai.effect, TargetPlayersDuration, () =>
			{
				SingletonMono<SummaryPlayerManager>.instance.CloseAllLights(side, TargetPlayersDuration, callback);
			});
		});
	}
}

}
