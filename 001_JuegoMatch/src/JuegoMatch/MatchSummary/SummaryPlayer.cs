/*
 * Shows one player's icon in the match summary and the kadai lights, icons, captions and effects
 * around it. Create clones the prefab under a parent, and Init records the team side and the
 * icon's starting scale, then attaches the billboard, model and stamina helpers that the Stamina
 * and ColorMaterial properties forward to. SetSceneType either snaps the icon to a fixed wide
 * scale or tweens it back to the starting scale. The Show methods instantiate light prefabs under
 * the light root or hand work to scene-wide singleton managers, parenting everything under the
 * serialized roots. Clear stops the icon tween and destroys the children of every root.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FOX3api;
using Torravan;

namespace JuegoMatch.MatchSummary
{
    public class SummaryPlayer : MonoBehaviour
    {
        /// <summary>
        /// Fixed scale of 1.8 on every axis, applied instantly when the scene type is Wide.
        /// </summary>
        private readonly Vector3 PlayerIconScaleOnWide = new Vector3(1.8f, 1.8f, 1.8f);
        /// <summary>
        /// Filled in Init from the icon's scale right after instantiation, so a Normal scene change
        /// tweens back to the prefab's own icon scale; it must not be changed before Init runs.
        /// </summary>
        private Vector3 PlayerIconScaleOnZoom;

        [SerializeField]
        private int m_InventoryId;
        [SerializeField]
        private int m_PositionId;

        /// <summary>
        /// The transform that ChangeTransform scales; Clear stops any iTween running on it.
        /// </summary>
        [SerializeField]
        private Transform m_Icon;
        [SerializeField]
        private Transform m_ActualBottom;
        [SerializeField]
        private Transform m_ActualCenter;

        [SerializeField]
        private GameObject m_ItemFrontLightPrefab;
        [SerializeField]
        private GameObject m_ItemGroupFrontLightPrefab;
        [SerializeField]
        private GameObject m_ItemGroupKadaiUpDownEffectPrefab;
        [SerializeField]
        private GameObject m_ItemBackLightPrefab;
        /// <summary>
        /// Parent of every light and up/down effect spawned by the Show methods; Clear destroys all
        /// of its children.
        /// </summary>
        [SerializeField]
        private Transform m_ItemLightRoot;
        [SerializeField]
        private Transform m_KadaiDropIconsRoot;
        [SerializeField]
        private Transform m_KadaiProgressIconsRoot;
        [SerializeField]
        private Transform m_KadaiInvokeIconsRoot;
        [SerializeField]
        private Transform m_KadaiProgressCaptionsRoot;
        [SerializeField]
        private Transform m_KadaiInvokeCaptionsRoot;
        [SerializeField]
        private Transform m_KadaiEffectsRoot;

        // Models
        private SummaryPlayerModel m_PlayerModel;
        /// <summary>
        /// Assigned only in Init, so Stamina and ColorMaterial work only on instances built through
        /// Create.
        /// </summary>
        private SummaryPlayerStamina m_PlayerStamina;

        // Effects
        private SummaryPlayerItemGroupFrontLight m_GroupFrontLight;
        /// <summary>
        /// The group light, back light and up/down effect are created when first needed and then
        /// reused by ShowGroupTargetKadai. Unity's null comparison treats a destroyed component as
        /// null, so an effect that has destroyed itself is rebuilt on the next call.
        /// </summary>
        private SummaryPlayerItemGroupUpDownEffect m_GroupNegativeEffect;
        private SummaryPlayerItemBackLight m_BackLight;
        /// <summary>
        /// Set by SetSceneType; only Wide and Normal change the icon.
        /// </summary>
        private MatchSummarySceneTypes m_SceneType;

        /// <summary>
        /// Set once in Init. It picks the user or opponent animations in the light effects and is
        /// passed to the caption and bullet managers.
        /// </summary>
        public MatchDef.TeamSide TeamSide
        {
            get;
            private set;
        }
        public int Stamina
        {
            get { return m_PlayerStamina.Stamina; }
            set { m_PlayerStamina.Stamina = value; }
        }
        public Material ColorMaterial
        {
            get { return m_PlayerModel.ColorMaterial; }
            set { m_PlayerModel.ColorMaterial = value; }
        }
        public int InventoryId
        {
            get { return m_InventoryId; }
            set { m_InventoryId = value; }
        }
        public int PositionId
        {
            get { return m_PositionId; }
            set { m_PositionId = value; }
        }

        public Transform ActualBottom
        {
            get { return m_ActualBottom; }
        }
        public Transform ActualCenter
        {
            get { return m_ActualCenter; }
        }
        public Transform KadaiDropIconsRoot
        {
            get { return m_KadaiDropIconsRoot; }
        }
        public Transform KadaiProgressIconsRoot
        {
            get { return m_KadaiProgressIconsRoot; }
        }
        public Transform KadaiInvokeIconsRoot
        {
            get { return m_KadaiInvokeIconsRoot; }
        }

        /// <summary>
        /// Expects the prefab to carry a SummaryPlayer component. SetParent keeps the world pose by
        /// default, so the prefab's local position, rotation and scale are copied back afterwards
        /// to give the clone the same local pose under the new parent.
        /// </summary>
        public static SummaryPlayer Create(GameObject prefab, Transform parent, MatchDef.TeamSide side, Camera camera)
        {
            GameObject instance = GameObject.Instantiate(prefab) as GameObject;
            instance.transform.SetParent(parent);
            instance.transform.localPosition = prefab.transform.localPosition;
            instance.transform.localRotation = prefab.transform.localRotation;
            instance.transform.localScale = prefab.transform.localScale;
            SummaryPlayer go = instance.GetComponent<SummaryPlayer>();
            go.Init(side, camera);
            return go;
        }

        /// <summary>
        /// The icon scale must be captured here, before any SetSceneType call changes it. The
        /// billboard is then linked to the camera, and the model and stamina helpers are created
        /// for this side.
        /// </summary>
        private void Init(MatchDef.TeamSide side, Camera camera)
        {
            TeamSide = side;
            PlayerIconScaleOnZoom = m_Icon.localScale;
            // ビルボード
            SummaryPlayerBillboard.Create(gameObject, camera);
            // モデル
            m_PlayerModel = SummaryPlayerModel.Create(gameObject, side);
            // スタミナ情報
            m_PlayerStamina = SummaryPlayerStamina.Create(gameObject, side);
        }

        /// <summary>
        /// Unity editor reset hook; it is empty here, so no serialized reference is filled in
        /// automatically.
        /// </summary>
        private void Reset()
        {
        }

        /// <summary>
        /// Stopping the tween first keeps an unfinished Normal scale change from running on after
        /// the summary is cleared. Destroying the root children removes every spawned light, icon,
        /// caption and effect.
        /// </summary>
        public void Clear()
        {
            iTween.Stop(m_Icon.gameObject);
            GameObjectHelper.DestroyAllChildren(m_ItemLightRoot);
            GameObjectHelper.DestroyAllChildren(m_KadaiDropIconsRoot);
            GameObjectHelper.DestroyAllChildren(m_KadaiProgressIconsRoot);
            GameObjectHelper.DestroyAllChildren(m_KadaiInvokeIconsRoot);
            GameObjectHelper.DestroyAllChildren(m_KadaiProgressCaptionsRoot);
            GameObjectHelper.DestroyAllChildren(m_KadaiInvokeCaptionsRoot);
            GameObjectHelper.DestroyAllChildren(m_KadaiEffectsRoot);
            m_PlayerModel.Clear();
        }

        /// <summary>
        /// Stores the type before ChangeTransform reads it from the field.
        /// </summary>
        public void SetSceneType(MatchDef.TeamSide side, MatchSummarySceneTypes type)
        {
            m_SceneType = type;
            ChangeTransform(side);
        }

        public void SetPlayerItemTexture(Texture texture, int index)
        {
            m_PlayerModel.SetTexture(texture, index);
        }

        /// <summary>
        /// Wide sets the scale at once. Normal tweens it over the rail camera's move time and
        /// easing, so the icon resizes while the camera moves. Any other type leaves the scale as
        /// it is.
        /// </summary>
        private void ChangeTransform(MatchDef.TeamSide side)
        {
            switch (m_SceneType)
            {
                case MatchSummarySceneTypes.Wide:
                    m_Icon.localScale = PlayerIconScaleOnWide;
                    break;
                case MatchSummarySceneTypes.Normal:
                    iTween.ScaleTo(m_Icon.gameObject, iTween.Hash("scale", PlayerIconScaleOnZoom, "time", SummaryRailCamera.moveTime, "easeType", SummaryRailCamera.easeType));
                    break;
            }
        }

        /// <summary>
        /// The player's parent transform serves as the anchor for the action-name UI.
        /// </summary>
        public void ShowActionName(PlayerActionType action)
        {
            SingletonMono<MatchSummaryUIManager>.instance.ShowActionName(TeamSide, gameObject.transform.parent, action);
        }

        /// <summary>
        /// Applies the same local pose copy as Create, so each effect keeps its prefab's placement
        /// relative to the given root.
        /// </summary>
        private GameObject InstantiatePrefab(Transform parent, GameObject prefab)
        {
            Transform effect = GameObject.Instantiate(prefab).transform;
            effect.SetParent(parent);
            effect.localPosition = prefab.transform.localPosition;
            effect.localRotation = prefab.transform.localRotation;
            effect.localScale = prefab.transform.localScale;
            return effect.gameObject;
        }

        /// <summary>
        /// Spawns a new front light on every call; each one destroys itself when its animation
        /// ends.
        /// </summary>
        public void ShowJuegoPointGetLight()
        {
            var go = InstantiatePrefab(m_ItemLightRoot, m_ItemFrontLightPrefab);
            var lightEffect = SummaryPlayerItemFrontLight.Create(go);
            lightEffect.PlayAnimation();
        }

        /// <summary>
        /// Always creates a new group front light and back light, replacing the cached ones. When
        /// the back light's appearance event fires, the invoke caption is shown using the rarity
        /// looked up from primaryStat1Rarity. When the group invoke icon is ready, a bullet flies
        /// from ActualCenter to each target position and receives the caller's callback. The invoke
        /// sound plays at once, without waiting for either animation.
        /// </summary>
        public void ShowGroupOwnerKadai(Player player, ConfigKadaiItem kadaiItem, List<Vector3> targetPositions, PlayerStats effect, Action callback)
        {
            var parameterRarity = SingletonMono<KadaiProxy>.instance.GetConfigKadaiPlayerParameterRarity(kadaiItem.primaryStat1Rarity);
            var go = InstantiatePrefab(m_ItemLightRoot, m_ItemGroupFrontLightPrefab);
            m_GroupFrontLight = SummaryPlayerItemGroupFrontLight.Create(go, TeamSide);
            m_GroupFrontLight.PlayOpen();
            var goB = InstantiatePrefab(m_ItemLightRoot, m_ItemBackLightPrefab);
            m_BackLight = SummaryPlayerItemBackLight.Create(goB, TeamSide);
            m_BackLight.PlayAnimation(() => SingletonMono<SummaryKadaiCaptionManager>.instance.ShowInvoke(m_KadaiInvokeCaptionsRoot, TeamSide, kadaiItem, parameterRarity, effect));
            SingletonMono<MatchKadaiEffectManager>.instance.ShowGroupInvoke(KadaiInvokeIconsRoot, player, kadaiItem,
                (kadaiIcon) =>
                {
                    var bullet = SummaryGroupKadaiBulletManager.Create(this.gameObject);
                    bullet.PlayAnimation(TeamSide, ActualCenter.position, targetPositions, callback);
                });
            MatchKadaiSoundPlayer.PlayInvokeSound(kadaiItem);
        }

        /// <summary>
        /// Reuses the cached group effects when they still exist and creates them otherwise. The
        /// up/down effect depends on the sign of paramsSum: 0 or more plays up, so 0 plays up and
        /// -2 plays down.
        /// </summary>
        public void ShowGroupTargetKadai(ConfigKadaiItem kadaiItem, PlayerStats effectStats)
        {
            var parameterRarity = SingletonMono<KadaiProxy>.instance.GetConfigKadaiPlayerParameterRarity(kadaiItem.primaryStat1Rarity);
            if (m_GroupFrontLight == null)
            {
                var go = InstantiatePrefab(m_ItemLightRoot, m_ItemGroupFrontLightPrefab);
                m_GroupFrontLight = SummaryPlayerItemGroupFrontLight.Create(go, TeamSide);
            }
            m_GroupFrontLight.PlayOpen();
            if (m_BackLight == null)
            {
                var go = InstantiatePrefab(m_ItemLightRoot, m_ItemBackLightPrefab);
                m_BackLight = SummaryPlayerItemBackLight.Create(go, TeamSide);
            }
            m_BackLight.PlayAnimation(() => SingletonMono<SummaryKadaiCaptionManager>.instance.ShowInvoke(m_KadaiInvokeCaptionsRoot, TeamSide, kadaiItem, parameterRarity, effectStats));
            if (m_GroupNegativeEffect == null)
            {
                var go = InstantiatePrefab(m_ItemLightRoot, m_ItemGroupKadaiUpDownEffectPrefab);
                m_GroupNegativeEffect = SummaryPlayerItemGroupUpDownEffect.Create(go);
            }
            m_GroupNegativeEffect.PlayUpDownAnimation(effectStats.paramsSum);
        }

        /// <summary>
        /// The front light runs its close animation and then removes itself; the back light is
        /// destroyed at once. Either may already be gone, which is why both are checked.
        /// </summary>
        public void CloseGroupFrontLight() 
        {
            if (m_GroupFrontLight != null)
                m_GroupFrontLight.PlayClose();
            if (m_BackLight != null)
                GameObject.Destroy(m_BackLight.gameObject);
        }

        /// <summary>
        /// Plays the Occurrence effect under the effects root.
        /// </summary>
        public void ShowKadaiDropEffect(FOX3api.ConfigKadaiItem kadaiItem)
        {
            SingletonMono<MatchKadaiEffectManager>.instance.ShowEffect(ChallengeEffect.PlayerEffectType.Occurrence, m_KadaiEffectsRoot, kadaiItem);
        }

        /// <summary>
        /// Drop icons and completion icons (ShowCompletionKadaiIcon) share KadaiDropIconsRoot.
        /// </summary>
        public void ShowDropKadaiIcon(Player player, FOX3api.ConfigKadaiItem kadaiItem)
        {
            SingletonMono<MatchKadaiEffectManager>.instance.ShowSummaryDropKadaiIcon(KadaiDropIconsRoot, player, kadaiItem);
        }

        /// <summary>
        /// The manager calls back once for each item it shows, and each call adds a progress
        /// caption under the progress captions root.
        /// </summary>
        public void ShowProgressKadaiIcons(Player player, List<FOX3api.ConfigKadaiItem> kadaiItems)
        {
            SingletonMono<MatchKadaiEffectManager>.instance.ShowSummaryProgressKadaiIcons(KadaiProgressIconsRoot, player, kadaiItems, (kadaiItem) =>
            {
                SingletonMono<SummaryKadaiCaptionManager>.instance.ShowProgress(m_KadaiProgressCaptionsRoot, kadaiItem);
            });

        }

        public void ShowCompletionKadaiIcon(Player player, FOX3api.ConfigKadaiItem kadaiItem)
        {
            SingletonMono<MatchKadaiEffectManager>.instance.ShowSummaryCompletionKadaiIcon(KadaiDropIconsRoot, player, kadaiItem);
        }

        /// <summary>
        /// Plays the Achievement effect for a single completed kadai.
        /// </summary>
        public void ShowKadaiCompleteEffect(FOX3api.ConfigKadaiItem kadaiItem)
        {
            SingletonMono<MatchKadaiEffectManager>.instance.ShowEffect(ChallengeEffect.PlayerEffectType.Achievement, m_KadaiEffectsRoot, kadaiItem);
        }

        /// <summary>
        /// Only the item with the highest rarity drives the achievement effect and the ball effect.
        /// Each item shown as an invoke icon gets its own invoke caption, with no stats passed. The
        /// last callback is wrapped, so a null callback is allowed.
        /// </summary>
        public void ShowKadaiInvokeEffects(Player player, List<ConfigKadaiItem> kadaiItems, Action callback)
        {
            var highRarityKadaiItem = SingletonMono<MatchKadaiEffectManager>.instance.FindMostHighestRarity(kadaiItems);
            SingletonMono<MatchKadaiEffectManager>.instance.ShowEffect(ChallengeEffect.PlayerEffectType.Achievement, m_KadaiEffectsRoot, highRarityKadaiItem);

            SingletonMono<MatchKadaiEffectManager>.instance.ShowSummaryPersonalInvoke(KadaiInvokeIconsRoot, player, kadaiItems,
            (kadaiItem) => 
            {
                var parameterRarity = SingletonMono<KadaiProxy>.instance.GetConfigKadaiPlayerParameterRarity(kadaiItem.primaryStat1Rarity);
                SingletonMono<SummaryKadaiCaptionManager>.instance.ShowInvoke(m_KadaiInvokeCaptionsRoot, TeamSide, kadaiItem, parameterRarity, null);
            },
            null,
            null,
            () => { if (callback != null)callback(); });
            // The ball effect is placed on the TurnSummary ball, not on this player.
            var summaryPersonalInvokeTransform = SingletonMono<TurnSummary>.instance.ballTransform;
            SingletonMono<MatchKadaiEffectManager>.instance.ShowBallEffect(summaryPersonalInvokeTransform, highRarityKadaiItem);
        }
    }
}
