/*
 * Shared MonoBehaviour base for player effects such as SpecialEffect; adds no behavior.
 */
using UnityEngine;

namespace JuegoMatch
{
    public class PlayerEffectBase : MonoBehaviour
    {
        public PlayerEffectBase()
        {
        }
    }
}
