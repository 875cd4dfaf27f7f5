/*
 * Holds the title label reference for a rewards header.
 */
using UnityEngine;
using Torravan;


public class AdventureDivisionRewardsHeader : MonoBehaviour
{
    public UILabel titleNameLabel;
}
