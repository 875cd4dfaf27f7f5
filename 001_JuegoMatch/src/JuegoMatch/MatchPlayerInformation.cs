/*
 * Shows a floating name card over one player during a match and keeps it on screen in screen
 * space. Create instantiates the prefab and starts it hidden; SetTargetPlayer fills in the Home or
 * Away name and issue icons, places the card immediately and switches the state to tracking.
 * LateUpdate then moves the card to the player's projected head position each frame, or to a
 * forced position once ForcePos has set one. Hide clears the occurrence and progress cards, runs
 * the supplied callback and hides the frame, while Show only makes the frame visible again.
 */
using UnityEngine;
using FOX3api;
using Torravan;
using System;
using System.Collections.Generic;
using Side = JuegoMatch.MatchDef.Side;

namespace JuegoMatch
{
	/// <summary>
	/// Match用選手情報枠
	/// </summary>
	public class MatchPlayerInformation : GameBehaviour
	{
		[SerializeField]
		private Transform m_Information;
		[SerializeField, Header("Home")]
		private Transform m_HomeParent;
		[SerializeField]
		private UILabel   m_HomePlayerName;
		[SerializeField]
		private UIGrid	  m_HomeKadaiIcons;
		[SerializeField, Header("Away")]
		private Transform m_AwayParent;
        [SerializeField]
        private UISprite  m_AwayPlate;
        [SerializeField]
		private UILabel   m_AwayPlayerName;
		[SerializeField]
		private UIGrid	  m_AwayKadaiIcons;
		[SerializeField, Header("発生(Homeのみ/画面外でもUpdate)")]
		private Transform m_DropAndCompletionKadai;
		[SerializeField]
		private Transform m_DropAndCompletionKadaiIcon;
		[SerializeField]
		private Transform m_DropAndCompletionKadaiEffect;
		[SerializeField, Header("進捗(Homeのみ/画面外でもUpdate)")]
		private Transform m_ProgressKadai;
		[SerializeField]
		private Transform m_ProgressKadaiIcon;
		[SerializeField]
		private Transform m_ProgressKadaiPoint;
		[SerializeField, Header("Prefabs")]
		private GameObject m_KadaiIconPrefab;
		[SerializeField]
		private GameObject m_ProgressKadaiIconPrefab;
		[SerializeField]
		private GameObject m_ProgressKadaiCaptionPrefab;
		[SerializeField, Header("課題アイコンのDepth")]
		private int KadaiIconDepth;
		[SerializeField, Header("課題アイコンの幅")]
		private float KadaiIconCellWidth;

		/// <summary>
		/// Added to the target's transform position so the card anchors one world unit above it
		/// rather than at its origin.
		/// </summary>
		private readonly Vector3 PlayerHeadOffset = new Vector3(0, 1, 0);

		private GameObject m_TargetPlayer;

		/// <summary>
		/// Gates UpdatePosition: while false the card is neither moved nor re-shown, even though a
		/// target is still set.
		/// </summary>
		private bool m_IsVisible;

		/// <summary>
		/// Replaced on every SetTargetPlayer and Hide call, so a Hide with no argument also drops
		/// the callback given to SetTargetPlayer.
		/// </summary>
		private Action m_CompleteCallback;
		
		// 進行状態管理用
		private enum Step
		{
			Init,
			TrackPlayer,
		}

		/// <summary>
		/// Only TrackPlayer does work in LateUpdate; Init leaves the card where it is.
		/// </summary>
		private Step mStep;
		/// <summary>
		/// A positive value makes LateUpdate hide the card after that many seconds; SetTargetPlayer
		/// resets it to zero, which turns the timer off.
		/// </summary>
		private float mDelay;
		private float mDelayTimer;

		/// <summary>
		/// An x of NaN marks "no forced position"; passing a vector with NaN x to ForcePos turns
		/// forcing off again.
		/// </summary>
		private Vector3 m_forcedPos = new Vector3( float.NaN ,float.NaN ,float.NaN );

		public static MatchPlayerInformation Create( GameObject parent )
		{
			var prefab	= BundleResource.Load<GameObject>( "Init/Prefabs/SceneUI/SceneJuegoMatch/MatchPlayerInformation.prefab" );
			var go		= NGUITools.AddChild( parent, prefab );
			var result	= go.GetComponent<MatchPlayerInformation>();
			// Init deactivates the frame, so the card stays invisible until SetTargetPlayer or
			// Show is called.
			result.Init();
			return result;
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		private void Init()
		{
			m_IsVisible = false;
			m_Information.gameObject.SetActive( false );
		}

		private  void Reset()
		{
		
		}

		private void LateUpdate()
		{
			if ( m_TargetPlayer == null )
			{
				return;
			}

			// Unscaled time keeps the countdown running when Time.timeScale is changed for slow or
			// fast playback.
			if ( mDelay > 0 )
			{
				mDelayTimer += Time.unscaledDeltaTime;
				if ( mDelay <= mDelayTimer )
				{
					// Returns straight away, so the card is not repositioned on the frame it is
					// hidden.
					Hide( m_CompleteCallback );
					return;
				}
			}

			// 進行状態ごとの処理ブロック
			switch ( mStep )
			{
				case Step.Init:
					break;
				case Step.TrackPlayer:
					// カメラの位置が変わる関係でUpdateではまずかった
					UpdatePosition();
					break;
				default:
					break;
			}
		}

		private void UpdatePosition()
		{
			if ( m_IsVisible )
			{
				var pos = FollowPlayerPosition( m_TargetPlayer.transform.position );

				// Only a positive z is treated as a placeable point; anything else deactivates the
				// frame, and a forced position with z of zero or less is hidden the same way.
				if( 0 < pos.z )
				{
					GetTransform().localPosition = pos;
					m_Information.gameObject.SetActive( true );
				}
				else
				{
					m_Information.gameObject.SetActive( false );
				}
			}
		}

		private Vector3 FollowPlayerPosition( Vector3 position )
		{
			// A forced position skips projection entirely, so the card stays fixed even while the
			// player moves.
			if( IsForcedPos() )
			{
				return m_forcedPos;
			}

			var player_pos = position + PlayerHeadOffset;
			var screen_pos = NGUIUtil.WorldToScreenPoint( SingletonMono<JuegoCameraManager>.instance.GetCamera(), player_pos );
			return screen_pos;
		}

		/// <summary>
		/// 追従対象の選手を設定
		/// </summary>
		public void SetTargetPlayer( Side side, GameObject targetPlayer, string playerName, FOX3api.Player player, List<int> kadaiIds, int progressKadaiId, Action callback )
		{
			m_TargetPlayer = targetPlayer;

			this.SetPlayerName( side, playerName );
			this.ChangePlayerInformation( side );
			this.SetKadaiIcons( side, kadaiIds );

			mStep = Step.TrackPlayer;
			mDelay = 0.0f;
			mDelayTimer = 0.0f;

			m_CompleteCallback = callback;

			var my_transform = GetTransform();
			// Placed at once so the card does not appear for a frame at its previous position
			// before LateUpdate first runs.
			my_transform.localPosition = FollowPlayerPosition( m_TargetPlayer.transform.position );

			// 発生・達成カードは一旦消す
			m_DropAndCompletionKadai.gameObject.SetActive( false );
			m_ProgressKadai.gameObject.SetActive( false );

			m_IsVisible = true;

			m_Information.gameObject.SetActive( true );

			// 進捗を表示
			if ( progressKadaiId != -1 )
			{
				ShowProgressKadai( player, progressKadaiId );
			}
		}

		/// <summary>
		/// 選手情報の表示切替え
		/// </summary>
		/// <param name="side"></param>
		private void ChangePlayerInformation( Side side )
		{
			bool is_home	= ( side == Side.Home );
			m_HomeParent.gameObject.SetActive( is_home );
            m_AwayParent.gameObject.SetActive( !is_home );
		}

		/// <summary>
		/// 選手名を変更
		/// </summary>
		/// <param name="side"></param>
		/// <param name="playerName"></param>
		private void SetPlayerName( Side side, string playerName )
		{
			switch ( side )
			{
				case Side.Home:
					m_HomePlayerName.text	= playerName;
					break;
				default:
					m_AwayPlayerName.text	= playerName;
					break;
			}
		}

		/// <summary>
		/// 課題アイコンを変更
		/// </summary>
		/// <param name="side"></param>
		/// <param name="kadaiIds"></param>
		private void SetKadaiIcons( Side side, List<int> kadaiIds )
		{
			var side_kadai_icons = ( side == Side.Home ) ? this.m_HomeKadaiIcons.gameObject : this.m_AwayKadaiIcons.gameObject;

			// Old icons are destroyed first so repeated calls do not pile up icons; a null list
			// leaves the grid empty.
			GameObjectHelper.DestroyAllChildren( side_kadai_icons.transform );

			if ( kadaiIds == null )
			{
				return;
			}
			var cnt = kadaiIds.Count;

			for ( int idx = 0; idx < cnt; ++idx )
			{
				var child_kadai = KadaiItem.Create( side_kadai_icons, kadaiIds[ idx ], m_KadaiIconPrefab );
				child_kadai.AdjustDepth( KadaiIconDepth );
				// Positions are set by hand from the index rather than by the grid; with a cell
				// width of 40, three icons sit at x = 0, 40 and 80.
				child_kadai.transform.localPosition = new Vector3( idx * KadaiIconCellWidth , 0 , 0 );
			}
		}

		/// <summary>
		/// 発生/達成課題を表示
		/// </summary>
		/// <param name="kadaiId"></param>
		public void ShowDropAndCompletionKadai( int kadaiId )
		{
			m_DropAndCompletionKadai.gameObject.SetActive( true );

			// Clearing first keeps exactly one occurrence or completion icon on the card.
			GameObjectHelper.DestroyAllChildren( m_DropAndCompletionKadaiIcon );

			var child_kadai = KadaiItem.Create( m_DropAndCompletionKadaiIcon.gameObject, kadaiId, m_KadaiIconPrefab );
			child_kadai.AdjustDepth( KadaiIconDepth );
		}
        
		/// <summary>
		/// 選手情報を表示
		/// </summary>
		public void Show()
		{
			m_IsVisible = true;
			m_Information.gameObject.SetActive( true );
		}

		/// <summary>
		/// 発生・達成課題を非表示
		/// </summary>
		private void HideDropAndCompletionKadai()
		{
			m_DropAndCompletionKadai.gameObject.SetActive( false );

			GameObjectHelper.DestroyAllChildren( m_DropAndCompletionKadaiIcon );

			// 選手情報枠が消えるタイミング（≒発生和了課題成立時点）でエフェクトは全て消す
			GameObjectHelper.DestroyAllChildren( m_DropAndCompletionKadaiEffect );
		}

		/// <summary>
		/// Callers parent their effects under this transform; HideDropAndCompletionKadai destroys
		/// everything under it.
		/// </summary>
		public Transform GetDropAndCompletionKadaiEffectBase()
		{
			return m_DropAndCompletionKadaiEffect;
		}


		/// <summary>
		/// 課題の進捗を表示
		/// </summary>
		/// <param name="kadaiId"></param>
		private void ShowProgressKadai( FOX3api.Player player , int kadaiId )
		{
			m_ProgressKadai.gameObject.SetActive( true );

			// Only destroys the previous icon and caption; the progress card itself stays active.
			HideProgressKadai();


			var representativeKadai = SingletonMono<KadaiProxy>.instance.GetConfigKadaiItemById( kadaiId );

			var progressKadaiIcon = MatchPlayerKadaiIcon.Create( m_ProgressKadaiIcon.gameObject, m_ProgressKadaiIconPrefab );
			// The icon is told whether this issue counts as a unique ability for this player, so
			// the same issue id can be drawn differently for different players.
			bool isUniqueAbility = SingletonMono<KadaiProxy>.instance.IsUniqueAbility(player, kadaiId);
			progressKadaiIcon.ShowJuegoProgress( representativeKadai, isUniqueAbility );
			progressKadaiIcon.AdjustDepth( KadaiIconDepth );

			var progressKadaiCaption = MatchKadaiCaption.Create( m_ProgressKadaiPoint.gameObject, m_ProgressKadaiCaptionPrefab );

			progressKadaiCaption.ShowProgressCaption();

		}

		/// <summary>
		/// 課題の進捗表示を削除
		/// </summary>
		private void HideProgressKadai()
		{
			// 選手情報枠が消えるタイミング（≒発生和了課題成立時点）で課題の進捗表示枠も消す
			GameObjectHelper.DestroyAllChildren( m_ProgressKadaiPoint );
			GameObjectHelper.DestroyAllChildren( m_ProgressKadaiIcon );
		}

		/// <summary>
		/// 選手情報を非表示
		/// </summary>
		public void Hide( Action callback = null )
		{
			m_CompleteCallback = callback;

			HideDropAndCompletionKadai();
			HideProgressKadai();

			// The callback runs before m_IsVisible and the frame are turned off, so while it runs
			// the frame is still active.
			if ( m_CompleteCallback != null )
			{
				m_CompleteCallback();
			}

			m_IsVisible = false;
			m_Information.gameObject.SetActive( false );
		}

		/// <summary>
		/// 選手情報の表示位置を強制的に指定
		/// </summary>
		public void ForcePos( Vector3 pos )
		{
			m_forcedPos = pos;
		}

		/// <summary>
		/// 表示位置が強制指定されているか
		/// </summary>
		private bool IsForcedPos()
		{
			// Only x is checked, which is enough because ForcePos is the only place that replaces
			// the NaN vector.
			return float.IsNaN( m_forcedPos.x ) == false;
		}
	}
}
