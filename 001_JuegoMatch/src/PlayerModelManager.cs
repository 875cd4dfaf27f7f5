using Torravan;
using UnityEngine;

/// <summary>
/// The match scene's player-model manager; the scene creates it beside the stadium managers.
/// </summary>
public class PlayerModelManager : SingletonMono<PlayerModelManager>
{
    public static PlayerModelManager Create(GameObject go)
    {
        return go.AddComponent<PlayerModelManager>();
    }
}
