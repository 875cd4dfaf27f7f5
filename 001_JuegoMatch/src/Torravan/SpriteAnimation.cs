/*
 * Cycles the UISprite on the same GameObject through a list of sprite names, advancing one step
 * every interval seconds. Awake finds the sprite, and Init must be called before Update runs. A
 * non-looping run only sets IsFinish when it wraps; it still returns to the first frame and keeps
 * cycling.
 */
using UnityEngine;

namespace Torravan
{
	public class SpriteAnimation : MonoBehaviour
	{

		string[] spr_name;

		public float interval;


		float timer;

		UISprite spr;

		int cnt;

		bool isLoop;

		bool isFinish;

		public virtual void Awake()
		{
			this.spr = this.gameObject.GetComponent<UISprite>();
		}

		public void Init(string[] spr_name, float interval, bool isLoop = true)
		{
			this.spr.spriteName = spr_name[0];

			this.spr_name = spr_name;
			this.interval = interval;
			this.isLoop = isLoop;
			this.timer = 0;
			this.cnt = 0;
		}

		public virtual void Start()
		{
		}

		public virtual void Update()
		{
			this.timer += Time.deltaTime;
			if (this.timer >= this.interval) {
				// Subtracting the interval keeps the leftover time, but at most one frame advances
				// per Update.
				this.timer -= this.interval;
				this.cnt += 1;
				if (this.cnt >= spr_name.Length) {
					this.cnt = 0;
					if (!this.isLoop) {
						this.isFinish = true;
					}
				}

				this.spr.spriteName = this.spr_name[this.cnt];
			}
		}

		public bool IsFinish()
		{
			return isFinish;
		}

	}

}
