/*
 * Broadcast-style camera that slides with the ball at a fixed offset taken from its starting pose.
 * Reset must run before the offset means anything. It restores the initial transform, measures how
 * far along the view direction the ground plane lies, and turns that into a horizontal offset plus
 * a height. Each Update places the camera at ball plus offset. If a downward ray from 30 units
 * above that point hits a CameraCollision collider higher than it, the camera moves onto that hit
 * point instead and looks at the ball.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
	public class RailCamera : GameBehaviour
	{
		Vector3 initPosition;		// 通常カメラ用初期座標
		Quaternion initRotation;		// 通常カメラ用初期回転

		/// <summary>
		/// Stays zero until Reset, so before then the camera sits at the clamped ball position at
		/// height zero.
		/// </summary>
		Vector3 railOffset		= Vector3.zero;

		// サッカーボールの高さを設定
		readonly float		lookatBallOffsetY	= 1.0f;
		// ボール移動時にカメラに反映する係数
		readonly float		ballTraceSpeed		= 20.0f;

		public static RailCamera Create( GameObject go )
		{
			RailCamera comp = go.AddComponent<RailCamera>();
			comp.Init();
			return comp;
		}

		private void Init()
		{
			initPosition	= transform.position;
			initRotation	= transform.rotation;
		}

		void Update()
		{
			UpdateRailCamera(true);
		}

		public void Reset()
		{
			transform.position	= initPosition;
			transform.rotation	= initRotation;

			Plane plane = new Plane();
			plane.SetNormalAndPosition( Vector3.up , Vector3.zero );

			Ray ray = new Ray( transform.position , transform.forward );
			float distance = 0.0f;
			// Finds the distance along the forward ray to the y=0 plane; the ray never reaches it
			// if the camera looks level or upward.
			bool brc = plane.Raycast( ray , out distance );
			DebugUtils.Assert( brc , "Not cross point!!" , DebugUtils.Hockey.SEND_ALWAYS );

			// If the ground is hit 20 units ahead, the offset lies 20 units back along the view
			// direction; its height is replaced on the next line.
			railOffset = -transform.forward * distance;
			// オフセットの高さが低すぎるとパースがきつくなる
			railOffset.y = transform.position.y + lookatBallOffsetY;
			UpdateRailCamera(false);
		}
		// 通常カメラ(ルールカメラ)の挙動
		void UpdateRailCamera( bool isSmooth )
		{
			// サッカーボールを取得
			var ball = SingletonMono<JuegoSceneManager >.instance.GetBall();
			Vector3 ballPos = ball.position;
			// ボールがフィールド外に出ないよう調整
			ballPos.x = Mathf.Clamp( ballPos.x , -53.0f , 53.0f );
			ballPos.z = Mathf.Clamp( ballPos.z , -35.0f , 35.0f );
			// 固定視点用のオフセットを追加
			Vector3 targetPos = ballPos + railOffset;
			// 高さを調整
			targetPos.y = railOffset.y;

			// レイを飛ばす開始位置調整用
			Vector3 targetOperation = targetPos + new Vector3( 0.0f , 30.0f , 0.0f );
			Ray rayDown = new Ray( targetOperation , Vector3.down );
			RaycastHit[] hits = Physics.RaycastAll( rayDown );
			foreach( RaycastHit hit in hits )
			{
				// The first qualifying hit in the returned order wins; Unity does not guarantee
				// the order of RaycastAll results.
				if( hit.collider.tag == "CameraCollision" )
				{
					Vector3 colliderVec = hit.point;
					if( colliderVec.y > targetPos.y )
					{
						// 座標設定
						var current = transform.position;
						// ボールトレース用速度を設定
						float lerpValue = ballTraceSpeed * Time.deltaTime;
						// Capped at 1 so the lerp never overshoots; for example, a deltaTime of
						// 0.1 gives 2, which becomes 1.
						if( lerpValue > 1.0f ) lerpValue = 1.0f;
						if( isSmooth ) transform.position = Vector3.Lerp( current , colliderVec , lerpValue );
						else transform.position = colliderVec;

						// カメラの角度変更
						var lookatPos = ballPos;
						lookatPos.y = lookatBallOffsetY;
						transform.LookAt( lookatPos );
						SingletonMono<JuegoCameraManager>.instance.SetDofParam( transform.position , lookatPos );
						return;
					}
				}
			}// foreach end.

			// This path does no smoothing and does not change the camera's rotation.
			transform.position = targetPos;
			SingletonMono<JuegoCameraManager>.instance.SetDofParam( transform.position , ballPos );
			return;
		}
	}
}
