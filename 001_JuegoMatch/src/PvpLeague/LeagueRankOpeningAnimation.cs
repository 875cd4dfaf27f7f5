/*
 * Creates and drives the league-start opening animation. Create instantiates the prefab under a
 * parent and binds both buttons through Init. PlayOpeningAnimation stores three callbacks, writes
 * the league name and the season name into the labels, and restarts the start state.
 * NaviEventTrigger and the two tap handlers only forward to the stored callbacks, so taps or
 * triggers that come before PlayOpeningAnimation do nothing. The button panel is shown only when
 * ShowButtons is called.
 */
using UnityEngine;
using System;
using Torravan;

namespace PvpLeague
{
    public class LeagueRankOpeningAnimation : MonoBehaviour
    {
        // ボタンを表示するアニメーションのStateName
        private const string LeagueStartAnimation = "LeagueStart";

        ///////////////////////////////////////////////
        /// Inspector     
        ///////////////////////////////////////////////
        [SerializeField]
        private Animator m_Animator;

        [Header( "ラベル" )]
        [SerializeField]
        private UILabel m_LeagueName;
        [SerializeField]
        private UILabel m_SeasonName1;
        [SerializeField]
        private UILabel m_SeasonName2;
        [SerializeField]
        private UILabel m_SeasonName3;

        [Header( "ボタン" )]
        [SerializeField]
        private Transform m_ButtonsPanel;
        [SerializeField]
        private Transform m_LeftButton;
        [SerializeField]
        private Transform m_RightButton;


        private Action m_OnNaviEventTriggerCallback;
        private Action m_OnTapLeftButtonCallback;
        private Action m_OnTapRightButtonCallback;

        public static LeagueRankOpeningAnimation Create( GameObject parent )
        {
            // The prefab comes from a fixed bundle path, and the instance becomes a child of the
            // given parent.
            var prefab      = BundleResource.Load<GameObject>( "Init/AnimationData/PvpLeague/LeagueStart.prefab" );
            var go          = parent.AddChild( prefab );
            var spineAnim   = go.GetComponent<LeagueRankOpeningAnimation>();
            // Copies the prefab's authored local position onto the instance, so it sits where the
            // prefab was laid out.
            spineAnim.transform.localPosition = prefab.transform.localPosition;
            // Binds the buttons at once. The handlers read the callback fields at tap time, so
            // callbacks set later still take effect.
            spineAnim.Init();
            return spineAnim;
        }

        /// <summary>
        /// Unity calls Reset in the editor to fill the serialized references from fixed child
        /// names. If a child has been renamed, its lookup returns null and the GetComponent call
        /// after it throws.
        /// </summary>
        void Reset()
        {
            var childTransform = this.transform;
            this.m_Animator = childTransform.GetComponent<Animator>();
            this.m_LeagueName = childTransform.FindChild( "Label_LeagueName" ).GetComponent<UILabel>();
            var labelStartLightTransform = childTransform.FindChild( "Label_StartLight" );
            // Each of the three season labels is named Label_SeasonName, so each one is found
            // under its own parent.
            this.m_SeasonName1 = labelStartLightTransform.FindChild( "Label_SeasonName" ).GetComponent<UILabel>();

            var labelSessionTransform = childTransform.FindChild( "Label_Session" );
            this.m_SeasonName2 = labelSessionTransform.FindChild( "Label_SeasonName" ).GetComponent<UILabel>();

            var labelShockTransform = childTransform.FindChild( "Label_SessionShock" );
            this.m_SeasonName3 = labelShockTransform.FindChild( "Label_SeasonName" ).GetComponent<UILabel>();

            this.m_ButtonsPanel = childTransform.FindChild( "ButtonPanel" );
            this.m_LeftButton = m_ButtonsPanel.FindChild( "ButtonLeft" );
            this.m_RightButton = m_ButtonsPanel.FindChild( "ButtonRight" );
        }

        void Init()
        {
            SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( m_LeftButton.gameObject, OnTapLeftButtonCallback );
            SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>( m_RightButton.gameObject, OnTapRightButtonCallback );
        }

        public void PlayOpeningAnimation( string leagueName, string seasonName, Action naviEventTriggerCallback, Action leftButtonCallback, Action rightButtonCallback )
        {
            // Each call replaces all three callbacks. Null is allowed, and the forwarders then
            // skip the call.
            this.m_OnNaviEventTriggerCallback = naviEventTriggerCallback;
            this.m_OnTapLeftButtonCallback = leftButtonCallback;
            this.m_OnTapRightButtonCallback = rightButtonCallback;

            SetLeagueName( leagueName );
            // The same season text goes into all three labels.
            SetSeasonName( seasonName );

            PlayAnimation( LeagueStartAnimation );
        }

        void SetLeagueName( string leagueName )
        {
            this.m_LeagueName.text = leagueName;
        }

        void SetSeasonName( string seasonName )
        {
            this.m_SeasonName1.text = seasonName;
            this.m_SeasonName2.text = seasonName;
            this.m_SeasonName3.text = seasonName;
        }

        void PlayAnimation( string stateName )
        {
            // Layer 0 at normalized time 0 restarts the state from its first frame, even if it is
            // already playing.
            this.m_Animator.Play( stateName, 0, 0.0f );
        }

        public void ShowButtons()
        {
            this.m_ButtonsPanel.gameObject.SetActive( true );
        }

        /// <summary>
        /// The button parameter is ignored. The tap only forwards to the callback given to
        /// PlayOpeningAnimation.
        /// </summary>
        void OnTapLeftButtonCallback( object param )
        {
            if( this.m_OnTapLeftButtonCallback != null )
            {
                this.m_OnTapLeftButtonCallback();
            }
        }

        void OnTapRightButtonCallback( object param )
        {
            if( this.m_OnTapRightButtonCallback != null )
            {
                this.m_OnTapRightButtonCallback();
            }
        }

        // アニメーションの最後にこのメソッドを呼び出すので、ここにボタン表示を記述しても良い
        private void NaviEventTrigger()
        {
            // This method is private and has no caller in this class. A null callback is skipped.
            if( this.m_OnNaviEventTriggerCallback != null )
            {
                this.m_OnNaviEventTriggerCallback();
            }
        }
    }
}
