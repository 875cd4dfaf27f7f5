/*
 * Countdown component that subtracts frame time on each Update unless paused. By default it uses
 * unscaled time, so a time scale of 0 does not stop it. It removes itself once remainTime reaches
 * zero or below.
 */
using UnityEngine;

namespace Torravan
{
	public class Timer :MonoBehaviour {
		//タイマー残り時間
		public float remainTime
		{
			get;
			private set;
		}

		//trueならゲーム内時間経過に関わらず時間が進む
		bool isIgnoreTimeScale;

		//ポーズにするとタイマー止まる
		bool isPause;
		
		
		/*初期化的な何か*/
		public static Timer Create(GameObject go,float remainTime,bool isIgnoreTimeScale=true){
			Timer instance = go.AddComponent<Timer>();
			instance.Init(remainTime,isIgnoreTimeScale);
			return instance;
		}
		
		void Init(float remainTime,bool isIgnoreTimeScale)
		{
			this.remainTime=remainTime;
			this.isIgnoreTimeScale=isIgnoreTimeScale;
		}
		
		//残り時間変更できる
		public void SetTime(float time){
			remainTime=time;
		}
	
		void Update(){
			if(isPause)return;
			
			if(isIgnoreTimeScale){
				this.remainTime-=Time.unscaledDeltaTime;
			}else{
				this.remainTime-=Time.deltaTime;
			}
			
			if(this.remainTime<=0){
				// Destroys only this component, not its GameObject.
				GameObject.Destroy(this);
			}
		}
		
		//ポーズ設定
		public void SetPause(bool flag){
			isPause=flag;
		}
		
		public bool IsPause(){
			return isPause;
		}
	
	}
}
