/*
 * Creates match-up labels and indexes them by scenario, turn, position id and target id, so later
 * calls can change a label's rate, set its result or destroy it. SetScenarioCount must be called
 * before AddMatchUp. Camera must also be set first, because each label captures it when it is
 * created.
 */
using System.Collections.Generic;

using UnityEngine;

namespace JuegoMatch.MatchSummary
{
    public class PlayerMatchUpManager : MonoBehaviour
    {
        [System.NonSerialized]
        public Camera Camera;
        /// <summary>
        /// One entry per scenario, mapping turn index to position id to target id to label. Entries
        /// are null until the first AddMatchUp for that scenario, and the inner levels are also
        /// created lazily.
        /// </summary>
        private Dictionary<int, Dictionary<int, Dictionary<int, PlayerMatchUp>>>[] m_MatchUps;
        private GameObject m_Prefab;

        public static PlayerMatchUpManager Create(GameObject go)
        {
            PlayerMatchUpManager manager = go.GetComponent<PlayerMatchUpManager>();
            manager.Init();
            return manager;
        }

        private void Init()
        {
            m_Prefab = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneJuegoMatch/MatchSummary/MatchUp/MatchUp.prefab");
        }

        public void SetScenarioCount(int scenarioCount)
        {
            // Replaces any earlier array, which drops references to earlier labels without
            // destroying their objects. A count of 3 accepts scenarioNo 1 to 3, and 4 throws
            // IndexOutOfRangeException.
            m_MatchUps = new Dictionary<int, Dictionary<int, Dictionary<int, PlayerMatchUp>>>[scenarioCount];
        }

        public void AddMatchUp(int scenarioNo, int turnNo, MatchDef.TeamSide side, int positionId, int targetId, Transform player, int rate)
        {
            // Scenario and turn numbers are 1-based. For example, scenarioNo 1 and turnNo 2 give
            // indexes 0 and 1. Position and target ids are used as they are.
            int scenarioIndex = scenarioNo - 1;
            int turnIndex = turnNo - 1;
            if (m_MatchUps[scenarioIndex] == null)
            {
                m_MatchUps[scenarioIndex] = new Dictionary<int, Dictionary<int, Dictionary<int, PlayerMatchUp>>>();
            }
            if (!m_MatchUps[scenarioIndex].ContainsKey(turnIndex))
            {
                m_MatchUps[scenarioIndex].Add(turnIndex, new Dictionary<int, Dictionary<int, PlayerMatchUp>>());
            }
            if (!m_MatchUps[scenarioIndex][turnIndex].ContainsKey(positionId))
            {
                m_MatchUps[scenarioIndex][turnIndex].Add(positionId, new Dictionary<int, PlayerMatchUp>());
            }
            var obj = NGUITools.AddChild(this.gameObject, m_Prefab);
            PlayerMatchUp matchup = PlayerMatchUp.Create(obj, this.Camera, side, player);
            matchup.SetRate(rate);
            // Dictionary.Add throws on a duplicate targetId under the same scenario, turn and
            // position, after the label object has already been created.
            m_MatchUps[scenarioIndex][turnIndex][positionId].Add(targetId, matchup);
        }

        public void ModifyMatchUpRate(int scenarioNo, int turnNo, int positionId, int targetId, int rate)
        {
            int scenarioIndex = scenarioNo - 1;
            int turnIndex = turnNo - 1;
            // The indexers throw KeyNotFoundException if any level of the key was never added.
            var matchup = m_MatchUps[scenarioIndex][turnIndex][positionId][targetId];
            matchup.SetRate(rate);
        }

        public void HideMatchUpdate(int scenarioNo, int turnNo, int positionId, int targetId)
        {
            int scenarioIndex = scenarioNo - 1;
            int turnIndex = turnNo - 1;
            var matchup = m_MatchUps[scenarioIndex][turnIndex][positionId][targetId];
            // Destroys only the GameObject. The entry stays in the dictionary, so AddMatchUp with
            // the same keys still throws.
            Destroy(matchup.gameObject);
        }

        public void SetResult(int scenarioNo, int turnNo, int positionId, int targetId, bool isSuccess)
        {
            int scenarioIndex = scenarioNo - 1;
            int turnIndex = turnNo - 1;
            var matchup = m_MatchUps[scenarioIndex][turnIndex][positionId][targetId];
            matchup.SetResult(isSuccess);
        }
    }
}
