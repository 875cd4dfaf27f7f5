/*
 * Holds icon object arrays for one rewards line.
 */
using UnityEngine;
using Torravan;


public class AdventureDivisionRewardsLine : MonoBehaviour
{
    public GameObject[] iconObjs;
    public GameObject[] iconItemObjs;
}
