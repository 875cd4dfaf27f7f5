/*
 * A singleton component that, once built through Create, instantiates a collision prefab as a
 * child of the UI camera and switches it on and off. The mask starts inactive, and On, Off and
 * IsOn all depend on Init having set collisionObj.
 */
using UnityEngine;
using Torravan;


namespace Menu
{
	/*
	 * 
	 * UIカメラ配下にコリジョン用のPrefabを生成し、その有効/無効を切り替える
	 * 
	 * **/
	public class MenuCollisionMask : SingletonMono<MenuCollisionMask>
	{

		private GameObject collisionObj;
		


		public void On()
		{
			DebugUtils.Log( "ON:MenuCollisionMask", DebugUtils.Hockey.SEND_NEVER );
			this.collisionObj.SetActive( true );
		}

		public void Off()
		{
			DebugUtils.Log( "OFF:MenuCollisionMask", DebugUtils.Hockey.SEND_NEVER );
			this.collisionObj.SetActive( false );
		}
		public bool IsOn()
		{
			return this.collisionObj.activeSelf;
		}


		public static MenuCollisionMask Create( GameObject go )
		{
			// Create adds a new component rather than fetching one, so calling it twice on one
			// GameObject adds a second instance with its own mask.
			MenuCollisionMask script = go.AddComponent<MenuCollisionMask>();
			script.Init();
			return script;
		}
		private void Init()
		{
			GameObject parent = UIManager.instance.uiCamera.gameObject;
			GameObject go = BundleResource.Load<GameObject>( "Prefabs/SceneUI/SceneHome/MenuCollisionMask.prefab" );
			this.collisionObj = NGUITools.AddChild( parent, go );
			this.collisionObj.SetActive( false );
		}

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}
	}
}
