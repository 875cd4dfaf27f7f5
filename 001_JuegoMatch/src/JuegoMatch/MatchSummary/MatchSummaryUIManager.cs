/*
 * Builds and runs the match-summary overlay. Create instantiates the bundled prefab and runs Init,
 * which builds the player items, caches the Contents, Footer, Effects, Actions and Telop children,
 * and leaves Contents hidden. PreLoad must run before the timeout button, the substitution screen
 * or action names are used, because it creates the objects those calls read. Show stores the 3D
 * camera that end telops and action names project with, and the Show methods spawn telops, effects
 * and labels under the cached roots, which Clear destroys. The timeout button leads to the
 * substitution screen, and the skip button stays disabled until that screen closes.
 */
using System;
using System.Collections.Generic;
using Torravan;
using UnityEngine;

namespace JuegoMatch.MatchSummary
{
    public class MatchSummaryUIManager : SingletonMono<MatchSummaryUIManager>
    {
        private TweenAlpha m_TweenAlpha;
        private Transform m_Actions;
        private GameObject m_ActionNamePrefab;
        private UIWidget m_Footer;
        private Transform m_TelopRoot;
        private Camera m_3DCamera;
        private SummaryPlayerItemsCreator m_PlayerItemsCreator;
        private SummaryKadaiCaptionManager m_KadaiCaptionManager;
        private SummarySubstitutionScreen m_PlayerChangeScreen;
        public Transform Contents { get; private set; }
        public Transform EffectsRoot { get; private set; }
        public JuegoTimeout JuegoTimeout { get; private set; }
        /// <summary>
        /// Reads through to the creator built in Init, so it is only valid on a manager made by
        /// Create.
        /// </summary>
        public Texture PlayerItemsTexture { get { return m_PlayerItemsCreator.PlayerItemsTexture; } }
        /// <summary>
        /// Raised by ShowPlayerChange before it opens the substitution screen. The close hook below
        /// runs when the screen reports it is done. Either may be null, because both are checked
        /// before they are invoked.
        /// </summary>
        public Action OnPreShowSubstitutionScreen;
        public Action OnHideSubstitutionScreen;

        public static MatchSummaryUIManager Create(GameObject parent)
        {
            GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneJuegoMatch/MatchSummary/MatchSummary.prefab");
            GameObject go = NGUITools.AddChild(parent, prefab);
            MatchSummaryUIManager manager = go.GetComponent<MatchSummaryUIManager>();
            // Init runs only here, so a manager that did not come through Create has no cached
            // children.
            manager.Init();
            return manager;
        }

        private void Init()
        {
            Transform tr = this.transform;
            m_PlayerItemsCreator = SummaryPlayerItemsCreator.Create(this.gameObject);
            // Builds the player items at once with no completion callback. CreatePlayerItems can
            // later build them again with one.
            m_PlayerItemsCreator.CreatePlayerItems(null);
            this.Contents = tr.FindChild("Contents");
            m_Footer = this.Contents.FindChild("Footer").GetComponent<UIWidget>();
            m_TweenAlpha = m_Footer.transform.GetComponent<TweenAlpha>();
            this.EffectsRoot = this.Contents.FindChild("Effects");
            m_Actions = this.Contents.FindChild("Actions");
            m_TelopRoot = this.Contents.FindChild("Telop");
            // Contents starts inactive. Show turns it on and Hide turns it off again.
            this.Contents.gameObject.SetActive(false);
        }

        public void PreLoad()
        {
            m_KadaiCaptionManager = SummaryKadaiCaptionManager.Create(this.Contents.FindChild("KadaiCaptions").gameObject);
            // Passes ShowPlayerChange to the timeout as its callback, which links the footer
            // timeout to the substitution screen.
            this.JuegoTimeout = JuegoTimeout.Create(m_Footer.transform.FindChild("Timeout").gameObject, ShowPlayerChange);
            m_PlayerChangeScreen = SummarySubstitutionScreen.Create(this.Contents.FindChild("PlayerChange").gameObject);
            m_ActionNamePrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneJuegoMatch/MatchSummary/Action/PlayerActionName.prefab");
        }

        public void CreatePlayerItems(Action completeCallback)
        {
            m_PlayerItemsCreator.CreatePlayerItems(completeCallback);
        }

        public void Clear()
        {
            GameObjectHelper.DestroyAllChildren(m_Actions);
            // The caption manager exists only after PreLoad, so Clear may be called before
            // PreLoad.
            if (m_KadaiCaptionManager != null)
            {
                m_KadaiCaptionManager.Clear();
            }
            // Also resets the shared chance gauge singleton, which lies outside this object's
            // hierarchy.
            JuegoChanceGaugeManager.instance.ChanceGauge.Clear();
            GameObjectHelper.DestroyAllChildren(this.EffectsRoot);
            GameObjectHelper.DestroyAllChildren(m_TelopRoot);
        }

        public void Show(Camera camera)
        {
            // Kept for later projection by ShowSceneChangeEndTelop and ShowActionName. If those
            // run before Show, they receive null.
            m_3DCamera = camera;
            // The timeout button is hidden on every Show, and callers must turn it back on with
            // SetVisibleTimeoutButton(true).
            this.SetVisibleTimeoutButton(false);
            this.Contents.gameObject.SetActive(true);
        }

        public void SetVisibleTimeoutButton(bool visible)
        {
            // Shown only when it is requested and the tutorial allows it. For example,
            // visible=true while the tutorial check returns false hides the button.
            if (visible && MatchTutorialManager.IsVisibleTimeoutButton())
            {
                this.JuegoTimeout.Show();
            }
            else
            {
                this.JuegoTimeout.Hide();
            }
        }

        public void ShowSubstitutions(Dictionary<int, int> userPlayers, List<FOX3api.OpponentSub> opponentPlayers, Action callback)
        {
            // Calls back at once when there is nothing to show, which means the user dictionary is
            // null or empty and the opponent list is null. An empty but non-null opponent list
            // still plays the effect.
            if ((userPlayers == null || userPlayers.Count == 0) && opponentPlayers == null)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            string ownClubName = SingletonMono<UserProxy>.instance.GetLocalClubName();
            string oppClubName = SingletonMono<MatchProxy>.instance.GetSelectOpponent().name;
            // Parented under the telop root, so Clear destroys the window with the other telops.
            var effect = SubstitutionEffectsWindow.Create(m_TelopRoot.gameObject);
            effect.ShowPlayers(ownClubName, oppClubName, userPlayers, opponentPlayers, callback);
        }

        public void ShowSceneChangeBeginTelop(MatchTime time, MatchDef.MatchPhase phase, Transform ball, Action callback)
        {
            var telop = SceneBeginTelop.Create(m_TelopRoot.gameObject);
            telop.ShowTelop(time, callback);
        }

        public void ShowSceneChangeEndTelop(MatchDef.MatchPhase phase, Transform from, Transform ball, Action callback)
        {
            SetVisibleTimeoutButton(false);
            var telop = SceneEndTelop.Create(m_TelopRoot.gameObject);
            telop.Show(m_3DCamera, phase, from, ball, callback);
            // Offense picks the OF focus sound, and every other phase gets the DF sound.
            var se = phase == MatchDef.MatchPhase.Offense ? SoundLabel.SEEvent.SummaryFocusOF : SoundLabel.SEEvent.SummaryFocusDF;
            SoundProxy.instance.PlaySoundEffect(se);
        }

        public void ShowGroupKadai(List<FOX3api.GroupKadai> groupKadais, Action callback)
        {
            // A null list skips the effect and goes straight on to the callback.
            if (groupKadais == null)
            {
                callback();
                return;
            }
            var effect = GroupKadaiEffects.Create(this.EffectsRoot.gameObject);
            effect.Show(groupKadais, callback);
        }

        public void ShowActionName(MatchDef.TeamSide side, Transform player, FOX3api.PlayerActionType action)
        {
            // Each call adds another label under Actions. Labels pile up until Clear destroys
            // them.
            var obj = NGUITools.AddChild(m_Actions.gameObject, m_ActionNamePrefab);
            PlayerActionName actionName = PlayerActionName.Create(obj, m_3DCamera, side, player);
            actionName.SetAction(action);
        }

        public void ShowPlayerChange()
        {
            // Does nothing at all while a forced skip is in progress.
            if (MatchSceneManager.instance.isForceSkip)
                return;

            // Skip stays disabled while the screen is open. The close callback enables it again
            // and then pushes the last substituted players to the match UI.
            MatchManager.instance.SetSkipButtonEnabled(false);
            if (OnPreShowSubstitutionScreen != null)
            {
                OnPreShowSubstitutionScreen();
            }
            m_PlayerChangeScreen.Show(() =>
            {
                MatchManager.instance.SetSkipButtonEnabled(true);
                MatchUIManager.instance.SetSubstitutionPlayers(MatchSummaryProxy.instance.LastSubstitutedPlayers);
                if (OnHideSubstitutionScreen != null)
                {
                    OnHideSubstitutionScreen();
                }
            });
        }

        public bool IsShowingSubstitutionScreen()
        {
            return m_PlayerChangeScreen.IsShowing();
        }

        public void SetVisibleFooter(bool visible, bool animated = false)
        {
            // The animated path plays the tween in reverse to show the footer and forward to hide
            // it, and it returns without changing the active state. The plain path resets alpha to
            // the tween's from value and then toggles the active state.
            if (animated)
            {
                if (visible)
                    m_TweenAlpha.PlayReverse();
                else
                    m_TweenAlpha.PlayForward();
                return;
            }
            m_Footer.alpha = m_TweenAlpha.from;
            m_Footer.gameObject.SetActive(visible);
        }

        public void Hide()
        {
            this.Contents.gameObject.SetActive(false);
        }
    }
}
