/*
 * Spawns a particle effect under the current scene's root object, keeps it on a player (or on the
 * ground beneath the player), and destroys it after its longest particle system's duration. Create
 * loads and parents the prefab, then Init stores the target, starts a timer, snaps the position
 * once and starts the particles. Update then tracks the player each frame. It destroys the whole
 * object once the timer compares equal to null. SetPause stops or resumes that timer.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
	public class ChallengeAutoDestroyEffect : PlayerEffectBase {
		
		Step step;
		private Transform playerTrans;
		private float duration;
		private Timer timer;
		private bool isGround;				// falseならプレイヤーのy座標になる。trueなら地面になる
		

		/// <summary>
		/// このオブジェクトを生成する
		/// </summary>
		/// <returns>生成したオブジェクト</returns>
		public static ChallengeAutoDestroyEffect Create(string prfName, Transform playerTrans, bool isGround) {
			GameObject outparent = SceneManager.instance.GetNowSceneGameObject();
			GameObject prefab = BundleResource.Load<GameObject>(prfName);
			GameObject obj = GameObjectHelper.Instantiate(prefab);
			GameObjectHelper.ChangeLayer(obj, (int)LayerDef.Layer.Effects);
			obj.transform.SetParent(outparent.transform);

			ChallengeAutoDestroyEffect ret = obj.AddComponent<ChallengeAutoDestroyEffect>();
			ret.Init(playerTrans, isGround);
			return ret;
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="playerTrans">プレイヤーTransform</param>
		/// <param name="isGround">地面に表示するか</param>
		private void Init(Transform playerTrans, bool isGround) {	
			this.playerTrans = playerTrans;
			this.isGround = isGround;
			
			// 一番長い時間を取得
			float maxDurationTime = 0.0f;
			// Timer length is the longest duration among child particle systems. For example,
			// durations of 1.5 and 3.0 give 3.0. With no particle systems it stays 0.
			var ps = this.gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach (var p in ps) {
				if (p.duration > maxDurationTime) {
					maxDurationTime = p.duration;
				}
			}
			this.timer = Timer.Create(this.gameObject, maxDurationTime, true);
			
			// 初回の位置合わせ
			this.Update ();
			
			// パーティクルスタート
			EffectHelper.StartParticle(this.gameObject);
		}
		
        /// <summary>
        /// 更新
        /// </summary>
		private void Update ()
		{
			// 位置をプレイヤーに
			if (this.playerTrans)
			{
				// Position follows the player only while the player's Transform still exists.
				// Otherwise the effect stays where it last was.
				Vector3 pos = this.playerTrans.position;
				if (this.isGround) {
					// Ground mode keeps the player's x and z but pins y to 0.
					pos.y = 0.0f;
				}
				this.gameObject.transform.position = pos;
			}

			if (this.timer == null) {
				// Destroys the whole effect object, not just this component.
				Destroy(this.gameObject);
			}
		}

		/// <summary>
		/// Pause
		/// </summary>
		/// <param name="flag">true = pause on, false = pause off</param>
		public void SetPause(bool flag) {
			if (this.timer != null) {
				// Pausing disables the timer component so its countdown stops. Unpausing
				// re-enables it. There is no effect once the timer is gone.
				this.timer.enabled = flag ? false : true;
			}
		}
		
		//-----------------------ステップ---------------------------
		private enum Step
		{
			Init,		// 初期化
			End,		// 終了中
		}
		//-----------------------ステップ---------------------------
	}
}
