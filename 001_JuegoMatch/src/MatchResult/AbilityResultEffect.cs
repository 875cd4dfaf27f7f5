/*
 * Shows one ability (kadai) result card: a player icon, the kadai icon and name, and one of three
 * status markers picked by the progress type. Create instantiates the prefab under a parent and
 * runs Init, which reads the kadai config and the local player through the proxy singletons and
 * builds both icons. Init also caches the TweenPosition components found on the root object.
 * PlayAnimation plays those tweens forward, and Stop destroys the card. Init must run before
 * PlayAnimation, because the tween array is only filled there.
 */
namespace MatchResult
{
    using FOX3api;
    using Torravan;
    using UnityEngine;

    public class AbilityResultEffect : MonoBehaviour
    {
        [SerializeField]
        private Transform m_PlayerIconBase;

        [SerializeField]
        private Transform m_KadaiIconBase;

        [SerializeField]
        private Transform m_KadaiStatusNew;

        [SerializeField]
        private Transform m_KadaiStatusProgress;

        [SerializeField]
        private Transform m_KadaiStatusMaster;

        [SerializeField]
        private UILabel m_KadaiName;

        [SerializeField]
        private GameObject m_KadaiItemPrefab;

        private TweenPosition[] m_TweenPositions;

        /// <summary>
        /// The prefab must carry an AbilityResultEffect on its root object, since GetComponent is
        /// called on the new instance itself and not on its children.
        /// </summary>
        public static AbilityResultEffect Create(GameObject parent, GameObject prefab, int playerInvId, int kadaiId, KadaiProgressType kadaiProgress)
        {
            var effect = NGUITools.AddChild(parent, prefab);
            var result = effect.GetComponent<AbilityResultEffect>();
            result.Init(playerInvId, kadaiId, kadaiProgress);
            return result;
        }

        private void Init(int playerInvId, int kadaiId, KadaiProgressType kadaiProgress)
        {
            // The kadai is looked up by its config id, and only its id and name are used further
            // down.
            var configKadaiInfo = SingletonMono<KadaiProxy>.instance.GetConfigKadaiItemById(kadaiId);
            Player player = SingletonMono<PlayerProxy>.instance.GetLocalPlayer(playerInvId);
            var playerIcon = PlayerItem.Create(this.m_PlayerIconBase.gameObject, player, null);
            playerIcon.SetTapMode(PlayerListWindow.TapMode.NONE);
            var kadaiIcon = KadaiItem.Create(this.m_KadaiIconBase.gameObject, configKadaiInfo.id, this.m_KadaiItemPrefab);
            kadaiIcon.AdjustDepth(5);

            // kadaiProgress に応じて表示を切り替える
            switch (kadaiProgress)
            {
                // 新規
                case KadaiProgressType.New:
                    this.m_KadaiStatusNew.gameObject.SetActive(true);
                    this.m_KadaiStatusProgress.gameObject.SetActive(false);
                    this.m_KadaiStatusMaster.gameObject.SetActive(false);
                    break;

                // 継続学習
                case KadaiProgressType.Learning:
                    this.m_KadaiStatusNew.gameObject.SetActive(false);
                    this.m_KadaiStatusProgress.gameObject.SetActive(true);
                    this.m_KadaiStatusMaster.gameObject.SetActive(false);
                    break;

                // マスター
                case KadaiProgressType.Master:
                    this.m_KadaiStatusNew.gameObject.SetActive(false);
                    this.m_KadaiStatusProgress.gameObject.SetActive(false);
                    this.m_KadaiStatusMaster.gameObject.SetActive(true);
                    break;

                default:
                    break;
            }

            this.m_KadaiName.text = configKadaiInfo.name;
            var myTransform = this.transform;
            // GetComponents reads only the root object, so tweens on child objects are not
            // collected and do not play.
            this.m_TweenPositions = myTransform.GetComponents<TweenPosition>();
        }

        private void Reset()
        {
        }

        /// <summary>
        /// Every tween found by Init plays forward. Each call starts them forward again.
        /// </summary>
        public void PlayAnimation()
        {
            foreach (var tp in this.m_TweenPositions)
            {
                tp.PlayForward();
            }
        }

        /// <summary>
        /// Destroying the root object also removes anything parented under it.
        /// </summary>
        public void Stop()
        {
            Destroy(this.gameObject);
        }
    }
}
