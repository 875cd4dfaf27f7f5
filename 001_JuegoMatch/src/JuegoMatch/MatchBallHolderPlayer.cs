/*
 * Name plate that shows the ball holder's name on a side-coloured plate. Create loads the prefab
 * under a parent and calls Init, which hides both plates, blanks the name and deactivates the
 * object. ShowPlayerName then picks the home or away plate, sets the name and shows the object.
 * SetVisible keeps the plate hidden for as long as no name has been set.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
    public class MatchBallHolderPlayer : MonoBehaviour
    {
        [SerializeField]
        private UISprite m_HomePlate;

        [SerializeField]
        private UISprite m_AwayPlate;

        [SerializeField]
        private UILabel m_PlayerName;

        public static MatchBallHolderPlayer Create(GameObject parent)
        {
            var original = BundleResource.Load<GameObject>("Prefabs/SceneUI/SceneJuegoMatch/MatchBallHolderPlayer.prefab");
            var attachedObject = NGUITools.AddChild(parent, original);
            var script = attachedObject.GetComponent<MatchBallHolderPlayer>();
            script.Init();
            return script;
        }

        private void Init()
        {
            m_HomePlate.gameObject.SetActive(false);
            m_AwayPlate.gameObject.SetActive(false);
            m_PlayerName.text = string.Empty;

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset; it fills the
        /// serialized references from the children Holder/Plate/Home, Holder/Plate/Away and
        /// Holder/Name.
        /// </summary>
        private void Reset()
        {
            var transCache = transform;
            var holder = transCache.FindChild("Holder");
            var plate = holder.FindChild("Plate");
            m_HomePlate = plate.FindChild("Home").GetComponent<UISprite>();
            m_AwayPlate = plate.FindChild("Away").GetComponent<UISprite>();
            m_PlayerName = holder.FindChild("Name").GetComponent<UILabel>();
        }

        /// <summary>
        /// Any side other than Home shows the away plate.
        /// </summary>
        public void ShowPlayerName(MatchDef.Side side, string playerName)
        {
            if (side == MatchDef.Side.Home)
            {
                m_HomePlate.gameObject.SetActive(true);
                m_AwayPlate.gameObject.SetActive(false);
            }
            else
            {
                m_HomePlate.gameObject.SetActive(false);
                m_AwayPlate.gameObject.SetActive(true);
            }

            m_PlayerName.text = playerName;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// A null or empty name forces visible to false, so SetVisible(true) before any
        /// ShowPlayerName call leaves the plate hidden.
        /// </summary>
        public void SetVisible(bool visible)
        {
            if (string.IsNullOrEmpty(m_PlayerName.text))
            {
                visible = false;
            }

            gameObject.SetActive(visible);
        }
    }
}
