/*
 * Camera component that, once given a target, turns toward it each frame, easing toward the new
 * aim point, and passes its position and aim point to JuegoCameraManager for depth of field. The
 * aim height depends on the event's watch type: a ball is held at least at offsetY, a player is
 * fixed at a configured height.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
	public class FixedCamera : MonoBehaviour
	{
		private Camera cam;
		private Transform lookat;
		private float offsetY;
		private CameraEventJson cameraEventJson;

		/// <summary>
		/// Aim point of the previous frame; the start of the next interpolation.
		/// </summary>
		private Vector3 lastLookatPosition;

		private readonly float speed = 15f;

		public static FixedCamera Create(GameObject go)
		{
			FixedCamera c = go.AddComponent<FixedCamera>();
			c.Init();
			return c;
		}

		void Init ()
		{
		}

		Vector3 GetLookatPositon()
		{
			// カメラの方向を見る（ボールは高さになる）
			Vector3 lookatPosition = this.lookat.position;
			switch (this.cameraEventJson.watchType) {
			case CameraEventJson.WatchType.Ball:
				// ボールが地面より低いときは
				if (lookatPosition.y < this.offsetY) {
					lookatPosition.y = this.offsetY;
				} else {
				}
				break;
			case CameraEventJson.WatchType.Player:
				// プレイヤー方向向いて見る
				lookatPosition.y = GameConfig.juegoMatchConfig.playerLookatOffsetY;
				break;
			}
			return lookatPosition;
		}

		/// <summary>
		/// Stores the target and snaps straight onto it, so smoothing starts from the exact aim
		/// point rather than a stale lastLookatPosition.
		/// </summary>
		public void SetLookat(CameraEventJson cej, Transform lookat, float offsetY)
		{
			this.lookat = lookat;
			this.offsetY = offsetY;
			this.cameraEventJson = cej;
			Vector3 lookatPosition = this.GetLookatPositon ();
			this.UpdateCameraLookAt (lookatPosition, false);
		}

		private void UpdateCameraLookAt (Vector3 lookatPos, bool isSmooth, float rotSpeed = 360f)
		{
			// Blend factor: at 60 fps, 15 × 0.0167 ≈ 0.25, so the aim covers a quarter of the
			// remaining gap each frame; clamping stops overshoot on long frames.
			float speed = this.speed * Time.deltaTime;
			speed = Mathf.Clamp01 (speed);

			Vector3 smoothTargetPosition;
			if (isSmooth) {
				smoothTargetPosition = Vector3.Lerp (this.lastLookatPosition, lookatPos, speed);
				this.transform.LookAt (smoothTargetPosition);
			} else {
				smoothTargetPosition = lookatPos;
			}
			this.transform.LookAt (smoothTargetPosition);

			this.lastLookatPosition = smoothTargetPosition;

			JuegoCameraManager.instance.SetDofParam (this.transform.position, smoothTargetPosition);
		}

		// Update is called once per frame
		void Update () {
			// Nothing happens until SetLookat has supplied a target.
			if (this.lookat == null) {
				return;
			}

			Vector3 lookatPosition = this.GetLookatPositon ();
			this.UpdateCameraLookAt (lookatPosition, true);
		}
	}

}
