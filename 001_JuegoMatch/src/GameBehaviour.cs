using UnityEngine;

/// <summary>
/// MonoBehaviour that keeps its transform from Awake on.
/// </summary>
public class GameBehaviour : MonoBehaviour
{
    protected Transform m_transform;

    protected virtual void Awake()
    {
        m_transform = transform;
    }

    public Transform GetTransform()
    {
        return m_transform;
    }
}
