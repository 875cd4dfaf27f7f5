/*
 * Camera that follows a player near the away goal. It stays on the far side of the player from the
 * goal, at the height it started at plus the player offset, and faces the goal. SetPlayer snaps it
 * into place. Each Update then eases it toward the target at a rate scaled by frame time and the
 * scene's play speeds, and passes the camera and player positions to the depth-of-field settings.
 */
using UnityEngine;

namespace JuegoMatch
{
	public class PracticeCamera : MonoBehaviour
	{
		Transform	player		= null;	// 追いかける選手
		Vector3		lookat;
		Vector3		initPos;

		Camera		cam;

		readonly float cameraSpeed	= 10.0f;		// 追いかける速度
		float			offsetY		= 1.0f;		// 追いかける対象物の高さ

		public static PracticeCamera Create( GameObject go )
		{
			PracticeCamera comp = go.AddComponent<PracticeCamera>();
			comp.Init();
			return comp;
		}

		private void Init()
		{
			// 注視点(ゴール)の取得
			lookat = Torravan.SingletonMono<StadiumDataManager>.instance.GetPoint( MatchDef.Side.Away , StadiumData.PointType.Goal );

			// カメラの初期座標の記録
			initPos = transform.position;
		}

		public void SetPlayer( Transform player , float offsetY )
		{
			this.player		= player;
			this.offsetY	= offsetY;
			UpdateCamera(false);
		}

		void Update ()
		{
			UpdateCamera(true);
		}

		void UpdateCamera( bool isSmooth )
		{
			// 追いかける対象が見つからない間は処理をしない
			if ( player == null ) return;

			Vector3 playerVec = (player.transform.position - lookat);

			// Within 3 units of the goal, the camera holds still.
			if( playerVec.magnitude > 3.0f )
			{
				Vector3 targetOffset = new Vector3( 0.0f , offsetY , 0.0f );
				// ゴールからの距離を調整
				float targetRadius = playerVec.magnitude * 1.8f;
				targetRadius = Mathf.Clamp( targetRadius , 6.0f , playerVec.magnitude + 5.0f );

				Vector3 targetPos = playerVec.normalized * targetRadius + lookat;
				targetPos.y = initPos.y;
				// カメラのアングルを球体状の軌道からz平面上の軌道に変更
				Vector3 oriPos = transform.position;
				// The previous frame added offsetY, so the height is reset first and the lerp then
				// runs in a flat plane at the starting height.
				oriPos.y = initPos.y;
				transform.position = oriPos;

				// Lerp関数で、現在の座標と選手の変換先の座標を調整
				float cameraSpeed = this.cameraSpeed * Time.deltaTime * Torravan.SingletonMono<JuegoSceneManager>.instance.currentPlaySpeed * Torravan.SingletonMono<JuegoSceneManager>.instance.speedPlayback;
				// 間隔を調整
				cameraSpeed = Mathf.Clamp01( cameraSpeed );
				// Without smoothing, the lerp factor of 1 jumps straight to the target.
				if( !isSmooth ) cameraSpeed = 1.0f;
				Vector3 cameraPos = transform.position;
				targetPos = Vector3.Lerp( cameraPos ,  targetPos , cameraSpeed );

				transform.position = targetPos + targetOffset;
				// カメラを対象物方向へ向かせる
				transform.LookAt( lookat + targetOffset );

				Torravan.SingletonMono<JuegoCameraManager>.instance.SetDofParam( transform.position , player.position );
			}
		}
	}
}
