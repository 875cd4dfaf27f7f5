/*
 * Attaches a one-time trail and particle effect to a caller-supplied object and, on request, fades
 * it out before removing it. Create adds the component and runs Init, which loads the prefab,
 * parents it at zero offset, hides it, and swaps the trail's materials for clones whose tint
 * colours it records. Update shows the effect each frame and, once Finish has set isFinish, lowers
 * alphaRate over the trail's lifetime, applies it to the clones, then enters Step.End. There it
 * waits for a timer before DestroyThisObject removes both the effect and this component.
 * Finish(false) skips the fade and removes them at once.
 */
using UnityEngine;

namespace JuegoMatch
{
	// ボール系エフェクト
	public class BallEffect : MonoBehaviour {
		
		Step step;
		private GameObject ballEffect;
		private TrailRenderer trailRenderer;	// ボールの加工に使うTrailRenderer
		private bool isFinish;					// falseなら処理中。trueなら終了中
		// Trail終了処理に使う
		private float alphaRate;
		/// <summary>
		/// Tint colours as loaded, one per trail material. The fade scales these originals rather
		/// than the current colour, so frames never compound their reductions.
		/// </summary>
		private Color[] orgMaterialColor;
		private Material[] cloneMaterial;
		/// <summary>
		/// Copied from the trail's own lifetime at Init, so at playback speed 1 the fade lasts as
		/// long as a trail segment lives.
		/// </summary>
		private float trailVanishTime;
		private Torravan.Timer timer;

		/// <summary>
		/// このオブジェクトを生成する
		/// </summary>
		/// <returns>生成したオブジェクト</returns>
		public static BallEffect Create(GameObject go, string prfName) {
			BallEffect ret = go.AddComponent<BallEffect>();
			ret.Init(prfName);
			return ret;
		}

		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="prfName">エフェクトのプレハブ名</param>
		private void Init(string prfName) {
			// 念のため削除
			Torravan.GameObjectHelper.Destroy(this.ballEffect);
			
			// ロード
			var playerEffs = Torravan.BundleResource.Load<GameObject>(prfName);
			var playerEff = Torravan.GameObjectHelper.Instantiate(playerEffs);
			
			// レイヤー変更
			Torravan.GameObjectHelper.ChangeLayer(playerEff, (int)LayerDef.Layer.Effects);
			
			// 子供として親に付ける
			playerEff.transform.SetParent(this.gameObject.transform);
			// Zeroed local pose makes the effect sit exactly on the carrier object.
			playerEff.transform.localPosition = Vector3.zero;
			playerEff.transform.localRotation = Quaternion.identity;
			
			// TrailRendererを取得
			this.trailRenderer = playerEff.GetComponentInChildren<TrailRenderer>();
			
			
			// 情報保持
			this.ballEffect = playerEff;
			
			// 一旦消す
			playerEff.SetActive(false);

			
			// 終了処理 初期化
			this.orgMaterialColor = new Color[this.trailRenderer.materials.Length];
			this.cloneMaterial = new Material[this.trailRenderer.materials.Length];
			for (int i = 0; i < this.trailRenderer.sharedMaterials.Length; ++i) {
				// クローンマテリアルに交換。
				this.cloneMaterial[i] = new UnityEngine.Material(this.trailRenderer.materials[i]);
				// Read the tint from the original material before the clone takes its slot.
				Color color = this.trailRenderer.materials[i].GetColor("_TintColor");
				this.trailRenderer.materials[i] = this.cloneMaterial[i];
				this.orgMaterialColor[i] = color;
			}
			this.alphaRate = 1.0f;
			// alphaRate 1.0 means fully opaque. Update's fade only ever decreases it.
			this.trailVanishTime = this.trailRenderer.time;
			
			// ステップ進める
			this.step = Step.Update;
		}
        
        /// <summary>
        /// 更新
        /// </summary>
		void Update ()
		{
			// Init leaves the effect inactive, so it first appears here. Resetting its local
			// rotation every frame undoes any spin applied to the effect itself, so it follows
			// only its parent's orientation.
			if (ballEffect)
			{
				// 回転をリセット
				this.ballEffect.transform.localRotation = Quaternion.identity;	
				
				this.ballEffect.SetActive(true);
			}
			switch (this.step)
			{
			case Step.Update:
				// 終了処理
				if (this.isFinish) {
					// Example: trail time 0.5 s, deltaTime 0.02 s and speedPlayback 1 remove 0.04
					// per frame, so the fade takes 25 frames (0.5 s). At speedPlayback 2 it takes
					// 0.25 s.
					this.alphaRate -= (Time.deltaTime / this.trailVanishTime) * JuegoSceneManager.instance.speedPlayback;
					if (this.alphaRate <= 0.0f) {
						this.alphaRate = 0.0f;
					}
					for (int i = 0; i < this.trailRenderer.materials.Length; ++i) {
						Color color = this.orgMaterialColor[i];
						// Only alpha changes. RGB stays at the recorded original.
						color.a = this.orgMaterialColor[i].a * this.alphaRate;
						this.trailRenderer.materials[i].SetColor("_TintColor", color);
					}
					
					if (this.alphaRate <= 0.0f) {
						// Once fully transparent, a one-second timer starts and Step.End takes
						// over, so the fade branch no longer runs.
						this.timer = Torravan.Timer.Create(this.gameObject, 1/* sec */, true);
						this.step = Step.End;
					}
				}
				break;
			case Step.End:
				// Removal waits until the timer field compares equal to null.
				if (this.timer == null) {
					this.DestroyThisObject();
				}
				break;
			}
		}

		/// <summary>
		/// オブジェクトを削除する
		/// </summary>
		private void DestroyThisObject() {
			Torravan.GameObjectHelper.Destroy(ballEffect);
			// Removes only this component. The host object came from the caller in Create and is
			// left in place.
			Destroy(this);
		}

		/// <summary>
		/// 終了
		/// </summary>
		/// <param name="waitTrailRenderer">TrailRendererが消えるまで待つかどうか</param>
		public void Finish(bool waitTrailRenderer = true ) {
			// With waiting, emission is switched off on every child particle system so live
			// particles finish naturally, and Update then fades the trail. Without it, everything
			// is removed immediately.
			if (waitTrailRenderer) {
				// 終了処理
				var ps = this.GetComponentsInChildren<ParticleSystem>();
				for (int i = 0; i < ps.Length; ++i) {
					ParticleSystem.EmissionModule pe = ps[i].emission;
					pe.enabled = false;
				}
				this.isFinish = true;
			} else {
				// すぐに殺してしまう
				DestroyThisObject();
			}
		}
		
		//-----------------------ステップ---------------------------
		private enum Step
		{
			Init,		// 初期化
			Update,		// 更新中
			End,		// 終了中
		}
		//-----------------------ステップ---------------------------
	}
}
