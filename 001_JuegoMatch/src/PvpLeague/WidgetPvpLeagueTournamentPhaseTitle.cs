/*
 * Shows a tournament phase in an NGUI label. Create instantiates the prefab under parent and
 * returns its component, and SetPhaseName writes the phase's enum name as text.
 */
using UnityEngine;

namespace PvpLeague
{
    public class WidgetPvpLeagueTournamentPhaseTitle : MonoBehaviour
    {
        [SerializeField]
        private UILabel m_PhaseName;

        public static WidgetPvpLeagueTournamentPhaseTitle Create(GameObject parent, GameObject prefab)
        {
            GameObject go = NGUITools.AddChild(parent, prefab);

            WidgetPvpLeagueTournamentPhaseTitle instance = go.GetComponent<WidgetPvpLeagueTournamentPhaseTitle>();
            instance.Init();
            return instance;
        }

        private void Init()
        {
         
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset; it binds
        /// m_PhaseName to the UILabel on the child named PhaseName.
        /// </summary>
        private void Reset()
        {
            Transform transform = this.transform;

            m_PhaseName = transform.FindChild("PhaseName").GetComponent<UILabel>();
        }

        public void SetPhaseName(FOX3api.TournamentPhase phase)
        {
            m_PhaseName.text = phase.ToString();
        }
    }
}
