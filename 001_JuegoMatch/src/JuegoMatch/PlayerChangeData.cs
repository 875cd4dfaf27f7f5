/*
 * Holds two lists of inventory IDs for a substitution, one for players coming on and one for
 * players going off. The constructor creates both lists empty, so callers can add to them straight
 * away.
 */
using UnityEngine;
using System.Collections.Generic;
using FOX3api;

namespace JuegoMatch
{
    namespace MatchSummary
    {
        public class PlayerChangeData
        {
            /// <summary>
            /// 交代で入ってくるプレイヤーのinventoryId.
            /// </summary>
            public List<int> InPlayerInventoryIds;

            /// <summary>
            /// 交代ででていくプレイヤーのinventoryId.
            /// </summary>
            public List<int> OutPlayerInventoryIds;

            public PlayerChangeData()
            {
                InPlayerInventoryIds = new List<int>();
                OutPlayerInventoryIds = new List<int>();
            }
        }
    }
}
