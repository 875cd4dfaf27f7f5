using System;
using JuegoMatch;
using PathologicalGames;
using Torravan;
using UnityEngine;

/// <summary>
/// The match's wipes between the summary and the focus scenes: Short is the flash transition on
/// the 2D UI, Middle the M-size transition in the 3D scene.
/// </summary>
public class MatchTransitionManager : SingletonMono<MatchTransitionManager>
{
    SSizeTransitionManager shortTransition;
    MSizeTransitionManager middleTransition;
    TransitionManagerBase current;

    public void Init(Transform transition2dParent, Transform transition3dParent, SpawnPool spawnPool)
    {
        shortTransition = SSizeTransitionManager.Create(transition2dParent, spawnPool);
        middleTransition = MSizeTransitionManager.Create(transition3dParent, spawnPool);
    }

    /// <summary>
    /// Plays the wipe in; callback runs once the screen is covered.
    /// </summary>
    public void Play(TransitionTypes type, float speed, Action callback)
    {
        current = type == TransitionTypes.Middle ? (TransitionManagerBase)middleTransition : shortTransition;
        current.Play(callback, speed);
    }

    /// <summary>
    /// Plays the running wipe out; callback runs when it is gone.
    /// </summary>
    public void Stop(float speed, Action callback)
    {
        current.Stop(callback, speed);
    }
}
