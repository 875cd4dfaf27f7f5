/*
 * Builds the home-scene background. Create attaches this component to a given GameObject and runs
 * Init. Init loads the background prefab from the bundle and adds an instance under the current
 * scene's UI node. It then shows the prefab's Texture1 child and hides its Texture2 child. The two
 * TweenAlphaOnFinish methods only log.
 */
using UnityEngine;
using Torravan;

namespace GameHome
{
	public class Backgound : SingletonMono<Backgound> {
		//==============================
		//
		//		  variables
		//
		//==============================
		private GameObject bgTex1;
		private GameObject bgTex2;
		private GameObject backgound;
		private enum BGPlane
		{
			Tex1,Tex2
		};
		//==============================
		//
		//      public methods
		//
		//==============================
		public static Backgound Create(GameObject go)
		{
			Backgound backgound = go.AddComponent<Backgound>();
			// Init is not a Unity message, so the background is only built when the component
			// comes from Create; a bare AddComponent leaves every field null.
			backgound.Init();
			return backgound;
		}
		private GameObject initGetBGTex(GameObject parent,string name)
		{
			// Looks up a direct child by name, so the prefab must contain children named Texture1
			// and Texture2; otherwise trans is null and the next line throws.
			Transform trans =   parent.transform.FindChild(name);
			GameObject bg = trans.gameObject;
			return bg;
		}
		//==============================
		//
		//    MonoBehaviour methods
		//
		//==============================
		
		void Init()
		{
			// The instance is parented under the UI node of the scene current at call time, so
			// that scene must already be set up before Create runs.
			var parentNode = SingletonMono<Torravan.SceneManager>.instance.GetNowSceneUI();
			var prefab = Torravan.BundleResource.Load<GameObject>("Prefabs/SceneUI/SceneHome/Background.prefab"); 
			backgound = NGUITools.AddChild(parentNode, prefab);

			bgTex1 =  initGetBGTex(backgound,"Texture1"); 
			bgTex2 = initGetBGTex(backgound,"Texture2");
			bgTex1.SetActive(true);
			bgTex2.SetActive(false);

			this.gameObject.SetActive (true);
		}
		
		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}
		
		public void TweenAlphaOnFinish2()
		{
			Debug.Log ("TweenAlphaOnFinish2");
		}
		public void TweenAlphaOnFinish1()
		{
			Debug.Log ("TweenAlphaOnFinish1");
		}

	}
}
