/*
 * Drives a full-screen black fade on the transition panel. Init builds the board from a prefab
 * under TransitionManager's panel, so TransitionManager must exist before Create is called.
 * StartFade sets the direction and the start alpha and shows the board. Update then moves alpha by
 * deltaTime times fadeSpeed each frame and writes it to the board's color. When alpha reaches its
 * end, Update returns to Idle and fires OnFinished. A finished fade in hides the board and its
 * collider, while a fade out leaves the black board showing.
 */
using UnityEngine;

namespace Torravan
{
	//フェード制御クラス。
	public class FadeManager : SingletonMono<FadeManager> 
	{
		//フェード中状態
		public enum FadeType
		{
			In,
			Out,
			Idle,
		};

		//終了時コールバック
		public delegate void OnFinishedCallback( FadeType fadeType );

		/// <summary>
		/// Alpha crosses its whole 0 to 1 range at fadeSpeed per second, so at speed 4 a fade lasts
		/// about a quarter of a second.
		/// </summary>
		public readonly float defaltFadeSpeed = 4f;
		private readonly int margin = 10;
		private float alpha;
		private float fadeSpeed;

		//フェード板をの表示を制御するパネル
		private UIPanel		m_transitionPanel;
		
		//暗転用のBG
		private GameObject board;
		
		//フェード中状態
		public FadeType fadeType { get; private set;}
		
		//フェード板のバウンディングボックス
		private BoxCollider boxCollider;
		
		//暗転用のボード
		private UISprite fadeBoard;
		
		//終了時コールバック
		public OnFinishedCallback OnFinished;
		
		//作成。
		public static FadeManager Create(GameObject go)
		{
			var obj = go.AddComponent<FadeManager>();
			obj.Init();
		
			return obj;
		}
		
		/// <summary> フェードの速度変更 </summary>
		/// <param name="speed"></param>
		public void SetFadeSpeed(float speed)
		{
			fadeSpeed = speed;
		}

		public float GetFadeSpeed()
		{
			return fadeSpeed;
		}

		//初期化。
		private void Init()
		{
			fadeType = FadeType.Idle;
			
			//フェードSpeed設定
			alpha = 1.0f;
			SetFadeSpeed(defaltFadeSpeed);
			
			m_transitionPanel = SingletonMono<TransitionManager>.instance.transitionPanel.GetComponent<UIPanel>();
			
			//黒いボードを作成。
			var blackBoardGo = BundleResource.Load<GameObject>("System/Transition/FadeBoard.prefab");
			board = NGUITools.AddChild(m_transitionPanel.gameObject,blackBoardGo);

			board.transform.localPosition = new Vector3(0,0,-500);
			board.transform.localScale = Vector3.one;
			
			// The prefab must have a child named Background that holds a UISprite; if it doesn't,
			// FindChild returns null and this line throws.
			fadeBoard = board.transform.FindChild("Background").gameObject.GetComponent<UISprite>();
			
			//黒いパネルの大きさを設定。
			int setWidth = 960 + margin;
			// With margin 10, the board and its collider measure 970 by 1290.
			int setHeight = 1280 + margin;
			
			fadeBoard.SetDimensions(setWidth,setHeight);
			
			// BoxColliderの取得
			boxCollider = board.GetComponent<BoxCollider>();
			boxCollider.enabled = true;
			boxCollider.size = new Vector3(setWidth, setHeight, 0);
			
			//フェード板を表示しない。
			SetBoardEnable(false);
		}
		
		//開始。
		void Start()
		{

		}
		
		//更新。
		void Update () 
		{
			//フェード板の透明度を徐々に上げ下げする。
			switch( fadeType )
			{
			case FadeType.In:
				if(alpha > 0)
				{
					// Example: at 60 frames per second and speed 4, alpha drops about 0.067 per
					// frame, so a full fade in takes about 15 frames.
					alpha -= Time.deltaTime * fadeSpeed;
					
					if(alpha <= 0)
					{
						//ボックスコライダーを無効にして前操作を有効に。
						boxCollider.enabled = false;
						
						alpha = 0;
						// The state becomes Idle before OnFinished runs, so IsFinish already
						// returns true inside the handler.
						fadeType = FadeType.Idle;
						
						//フェード終了!
						FinishCallback(FadeType.In);
						
						//フェード板を表示しない。
						SetBoardEnable(false);
					}
				}
				break;
				
			case FadeType.Out:
				if(alpha < 1)
				{
					alpha += Time.deltaTime * fadeSpeed;
					
					if(alpha >= 1)
					{
						alpha = 1;
						fadeType = FadeType.Idle;
						
						//フェード終了!
						FinishCallback(FadeType.Out);
					}
				}
				break;
			}
			
			//フェード板に反映させる。
			Color color = new Color(0f, 0f, 0f, alpha);
			// The color is written every frame, even when Idle, so the board keeps its last alpha:
			// 0 after a fade in and 1 after a fade out.
			fadeBoard.color = color;
		}
		
		private void FinishCallback( FadeType fadeType )
		{
			if( OnFinished != null )
			{
				OnFinished( fadeType );
			}
		}
		
		//フェード処理が完了したか。
		public bool IsFinish()
		{
			// Idle always counts as finished; In and Out count as finished only once alpha has
			// reached its end value, which Update turns into Idle on that same frame.
			switch( fadeType )
			{
			case FadeType.In:
				if(alpha <= 0)
				{
					return true;
				}
				break;
				
			case FadeType.Out:
				if(alpha >= 1)
				{
					return true;
				}
				break;
			case FadeType.Idle:
				return true;
			}

			return false;
		}
		
		//フェードを開始する。
		public void StartFade(FadeType fadeType)
		{
			// Calling this during a fade restarts from the full start value rather than the
			// current alpha. Passing Idle shows the board but leaves alpha as it was, and nothing
			// animates.
			this.fadeType = fadeType;
			
			//フェード板を表示する。
			SetBoardEnable(true);
			
			//最初の透明度を設定する。
			switch(fadeType)
			{
			case FadeType.In:
				alpha = 1;
				break;
				
			case FadeType.Out:
				alpha = 0;
				break;
			}
		}
		
		//フェード板の表示を制御する。
		public void SetBoardEnable(bool flag)
		{
            // The panel, the board object and the collider are switched together, so hiding the
            // board also disables the whole transition panel.
            m_transitionPanel.enabled = flag;
			board.SetActive(flag);
            boxCollider.enabled = flag;
		}

	}
}
