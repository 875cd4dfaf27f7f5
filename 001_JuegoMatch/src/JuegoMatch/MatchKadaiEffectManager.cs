/*
 * Singleton that spawns and sequences challenge icons and particle effects for match and summary
 * scenes. Every icon is an instance of one prefab loaded in Init, parented under MatchUIManager's
 * KadaiIconsRoot and projected with the scene's current camera, which lets Clear remove them all
 * by emptying that root. Single-icon methods act at once. List methods run coroutines that space
 * icons 0.25 s apart, and the personal-invoke path also waits for every icon to report that its
 * animation has finished before calling a final callback. Create must be used rather than a bare
 * AddComponent so that the prefab gets loaded.
 */
using UnityEngine;
using FOX3api;
using System.Collections;
using System.Collections.Generic;
using System;

namespace JuegoMatch
{
    public class MatchKadaiEffectManager : Torravan.SingletonMono<MatchKadaiEffectManager>
    {
        /// <summary>
        /// Lifetimes in seconds for static drop and completion icons and for spawned effects;
        /// animated icons destroy themselves when their animation ends instead.
        /// </summary>
        const float DropKadaiIconLifeTime = 1f;
        const float CompletionKadaiIconLifeTime = 1f;
        const float EffectLifeTime = 1f;
        /// <summary>
        /// Delay between consecutive icons in the list coroutines; for example, three items appear
        /// at 0, 0.25 and 0.5 s.
        /// </summary>
        const float InvokeKadaiIconWaitingTime = 0.25f;
        const float ProgressKadaiIconWaitingTime = 0.25f;

        GameObject m_KadaiIconPrefab;

        public static MatchKadaiEffectManager Create(GameObject go)
        {
            var manager = go.AddComponent<MatchKadaiEffectManager>();
            manager.Init();
            return manager;
        }

        void Init()
        {
            m_KadaiIconPrefab = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneJuegoMatch/Kadai/MatchPlayerKadaiIcon.prefab");
        }

        public void Clear()
        {
            // すべての課題アイコンを破棄する
            Torravan.GameObjectHelper.DestroyAllChildren(MatchUIManager.instance.KadaiIconsRoot);
        }

        public void ShowSummaryDropKadaiIcon(Transform parent, Player player, ConfigKadaiItem kadaiItem)
        {
            Transform uiRoot = MatchUIManager.instance.KadaiIconsRoot;
            Camera camera = MatchSceneManager.instance.GetCurrentCamera();

            // アイコン生成
            MatchPlayerKadaiIcon kadaiIcon = MatchPlayerKadaiIcon.Create(uiRoot.gameObject, m_KadaiIconPrefab, camera);

            // Uniqueness decides whether the icon shows its unique badge.
            var isUniqueKadai = KadaiProxy.instance.IsUniqueAbility(player, kadaiItem.id);
            kadaiIcon.ShowDrop(parent, kadaiItem, isUniqueKadai, DropKadaiIconLifeTime);
        }

        public void ShowJuegoProgressKadaiIcon(Player player, ConfigKadaiItem kadaiItem)
        {
            Transform uiRoot = MatchUIManager.instance.KadaiIconsRoot;
            Camera camera = MatchSceneManager.instance.GetCurrentCamera();

            // アイコン生成
            MatchPlayerKadaiIcon kadaiIcon = MatchPlayerKadaiIcon.Create(uiRoot.gameObject, m_KadaiIconPrefab, camera);

            var isUniqueKadai = KadaiProxy.instance.IsUniqueAbility(player, kadaiItem.id);
            // No follow target is passed, so this icon is not kept over a player.
            kadaiIcon.ShowJuegoProgress(kadaiItem, isUniqueKadai);
        }

        public void ShowSummaryProgressKadaiIcons(Transform parent, Player player, List<ConfigKadaiItem> kadaiItems, Action<ConfigKadaiItem> perCallback = null)
        {
            StartCoroutine(ShowSummaryProgressKadaiIconsCoroutine(parent, player, kadaiItems, perCallback));
        }

        IEnumerator ShowSummaryProgressKadaiIconsCoroutine(Transform parent, Player player, List<ConfigKadaiItem> kadaiItems, Action<ConfigKadaiItem> perCallback)
        {
            // Root and camera are read once when the coroutine starts, so a camera switch
            // mid-sequence does not change where later icons project.
            Transform uiRoot = MatchUIManager.instance.KadaiIconsRoot;
            Camera camera = MatchSceneManager.instance.GetCurrentCamera();

            int len = kadaiItems.Count;
            for (int i = 0; i < len; ++i)
            {
                ConfigKadaiItem kadaiItem = kadaiItems[i];

                // アイコン生成
                MatchPlayerKadaiIcon kadaiIcon = MatchPlayerKadaiIcon.Create(uiRoot.gameObject, m_KadaiIconPrefab, camera);

                var isUniqueKadai = KadaiProxy.instance.IsUniqueAbility(player, kadaiItem.id);
                kadaiIcon.ShowSummaryProgress(parent, kadaiItem, isUniqueKadai);

                // perCallback runs right after its icon is created and before the delay.
                if (null != perCallback)
                {
                    perCallback(kadaiItem);
                }

                yield return new WaitForSeconds(ProgressKadaiIconWaitingTime);
            }
        }

        public void ShowSummaryCompletionKadaiIcon(Transform parent, Player player, ConfigKadaiItem kadaiItem)
        {
            Transform uiRoot = MatchUIManager.instance.KadaiIconsRoot;
            Camera camera = MatchSceneManager.instance.GetCurrentCamera();

            MatchPlayerKadaiIcon kadaiIcon = MatchPlayerKadaiIcon.Create(uiRoot.gameObject, m_KadaiIconPrefab, camera);

            var isUniqueKadai = KadaiProxy.instance.IsUniqueAbility(player, kadaiItem.id);
            kadaiIcon.ShowCompletion(parent, kadaiItem, isUniqueKadai, CompletionKadaiIconLifeTime);
        }

        public void ShowJuegoCompletionKadaiIcon(Transform parent, int kadaiId)
        {

        }

        public void ShowJuegoPersonalInvoke(Transform playerTransform, Player player, List<ConfigKadaiItem> kadaiItems, Action appearancedCallback = null, Func<bool> pauseCheckFunc = null, Action fullCompleteCallback = null)
        {
            // isMatch true makes each icon offset itself sideways and upward from the player
            // relative to the camera; the summary variant passes false and keeps icons on the
            // target.
            ShowPersonalInvoke(playerTransform, player, kadaiItems, isMatch: true, perCallback: null, appearancedCallback: appearancedCallback, pauseCheckFunc: pauseCheckFunc, fullCompleteCallback: fullCompleteCallback);
        }

        public void ShowSummaryPersonalInvoke(Transform parent, Player player, List<ConfigKadaiItem> kadaiItems, Action<ConfigKadaiItem> perCallback, Action appearancedCallback = null, Func<bool> pauseCheckFunc = null, Action fullCompleteCallback = null)
        {
            ShowPersonalInvoke(parent, player, kadaiItems, isMatch: false, perCallback: perCallback, appearancedCallback: appearancedCallback, pauseCheckFunc: pauseCheckFunc, fullCompleteCallback: fullCompleteCallback);
        }

        void ShowPersonalInvoke(Transform parent, Player player, List<ConfigKadaiItem> kadaiItems, bool isMatch, Action<ConfigKadaiItem> perCallback, Action appearancedCallback, Func<bool> pauseCheckFunc, Action fullCompleteCallback)
        {
            Transform uiRoot = MatchUIManager.instance.KadaiIconsRoot;
            // Read before the coroutine starts, so every icon in the batch uses the same root and
            // camera.
            Camera camera = MatchSceneManager.instance.GetCurrentCamera();

            StartCoroutine(ShowPersonalInvokeCoroutine(uiRoot, camera, parent, player, kadaiItems, isMatch, perCallback, appearancedCallback, pauseCheckFunc, fullCompleteCallback));
        }

        IEnumerator ShowPersonalInvokeCoroutine(Transform uiRoot, Camera camera, Transform parent, Player player, List<ConfigKadaiItem> kadaiItems, bool isMatch, Action<ConfigKadaiItem> perCallback, Action appearancedCallback, Func<bool> pauseCheckFunc, Action fullCompleteCallback)
        {
            int len = kadaiItems.Count;
            ConfigKadaiItem kadaiItem = null;
            // One flag per item, set when that item's icon finishes its animation; the slot index
            // is handed to the helper rather than read from the loop, so each callback marks its
            // own slot.
            bool[] fullCompletes = new bool[len];

            for (int i = 0; i < len; ++i)
            {
                kadaiItem = kadaiItems[i];
                // appearancedCallback and pauseCheckFunc are shared by all icons, so the
                // appearance callback fires once per icon.
                ShowPersonalInvoke(i, uiRoot, camera, parent, player, kadaiItem, isMatch, appearancedCallback, pauseCheckFunc, (index) =>
                {
                    fullCompletes[index] = true;
                });

                if (null != perCallback)
                {
                    perCallback(kadaiItem);
                }

                yield return new WaitForSeconds(InvokeKadaiIconWaitingTime);
            }

            // Waits frame by frame until every flag is set; each pass stops at the first unset
            // flag and yields. With an empty list the check passes at once and
            // fullCompleteCallback runs immediately. While any icon has not finished, the wait
            // goes on.
            bool completed = false;
            do
            {
                completed = true;
                for (int i = 0; i < len; ++i)
                {
                    if (!fullCompletes[i])
                    {
                        completed = false;
                        yield return new WaitForEndOfFrame();
                        break;
                    }
                }
            }
            while (!completed);

            if (null != fullCompleteCallback)
            {
                fullCompleteCallback();
            }
        }

        void ShowPersonalInvoke(int index, Transform uiRoot, Camera camera, Transform parent, Player player, ConfigKadaiItem kadaiItem, bool isMatch, Action appearancedCallback, Func<bool> pauseCheckFunc, Action<int> fullCompleteCallback)
        {
            MatchPlayerKadaiIcon kadaiIcon = MatchPlayerKadaiIcon.Create(uiRoot.gameObject, m_KadaiIconPrefab, camera);

            var isUniqueKadai = KadaiProxy.instance.IsUniqueAbility(player, kadaiItem.id);

            kadaiIcon.ShowInvoke(parent, kadaiItem, isUniqueKadai, isMatch,
                appearancedCallback: appearancedCallback,
                pauseCheckFunc: pauseCheckFunc,
                fullCompleteCallback: () =>
                {
                    // Turns the icon's parameterless completion into an indexed one that matches
                    // the coroutine's flags.
                    if (null != fullCompleteCallback)
                    {
                        fullCompleteCallback(index);
                    }
                });
        }

        public void ShowGroupInvoke(Transform parent, Player player, ConfigKadaiItem kadaiItem, Action<MatchPlayerKadaiIcon> callback)
        {
            Transform uiRoot = MatchUIManager.instance.KadaiIconsRoot;
            Camera camera = MatchSceneManager.instance.GetCurrentCamera();

            MatchPlayerKadaiIcon kadaiIcon = MatchPlayerKadaiIcon.Create(uiRoot.gameObject, m_KadaiIconPrefab, camera);

            var isUniqueKadai = KadaiProxy.instance.IsUniqueAbility(player, kadaiItem.id);

            // The caller receives the icon itself once it becomes visible, so it can hide or
            // adjust that icon later.
            kadaiIcon.ShowGroupOwnerKadai(parent, kadaiItem, isUniqueKadai, delegate()
                {
                    if (null != callback)
                    {
                        callback(kadaiIcon);
                    }
                }
            );
        }

        public ConfigKadaiItem FindMostHighestRarity(List<ConfigKadaiItem> kadaiItems)
        {
            // Requires a non-empty list.
            Torravan.DebugUtils.Assert((null != kadaiItems) && (0 < kadaiItems.Count), "kadaiItems error", Torravan.DebugUtils.Hockey.SEND_ALWAYS);
            int len = kadaiItems.Count;

            ConfigKadaiItem rarest = kadaiItems[0];
            for (int i = 1; i < len; ++i)
            {
                ConfigKadaiItem current = kadaiItems[i];
                // The strict comparison keeps the earliest item on ties; for example, rarities 2,
                // 3, 3 return the second item.
                if (rarest.rarity < current.rarity)
                {
                    rarest = current;
                }
            }
            return rarest;
        }

        public void ShowEffect(ChallengeEffect.PlayerEffectType type, Transform parent, ConfigKadaiItem kadai)
        {
            // The effect path is resolved for the Player side and the non-ball variant, from the
            // item's first primary stat and its rarity.
            string path = ChallengeEffect.GetEffectPath(MatchDef.TeamSide.Player, type, kadai.primaryStat1Type, kadai.rarity, isBall: false);
            GameObject go = Torravan.BundleResource.Load<GameObject>(path);
            GameObject effectGO = MonoBehaviour.Instantiate(go) as GameObject;
            var effectTransform = effectGO.transform;
            // The local transform is reset so the effect sits exactly on the parent, and the layer
            // change places it on the Effects layer.
            effectTransform.SetParent(parent);
            effectTransform.localPosition = Vector3.zero;
            effectTransform.localRotation = Quaternion.identity;
            effectTransform.localScale = Vector3.one;
            Torravan.GameObjectHelper.ChangeLayer(effectGO, (int)LayerDef.Layer.Effects);
            Destroy(effectGO, EffectLifeTime);
        }

        public void ShowBallEffect(Transform ball, ConfigKadaiItem kadai)
        {
            // Hands the item to the summary ball manager singleton, which chooses the effect.
            Torravan.SingletonMono<JuegoMatch.MatchSummary.SummaryBallManager>.instance.ShowEffect(kadai);
        }
    }
}
