/*
 * Sets up NGUI objects that are kept across scene changes. Init finds "UI Root" and its Camera,
 * CameraBG and CameraTop children, then creates a "Resident" container under the main camera (NGUI
 * layer) and another under the top camera (NGUITOP layer). It moves the root to (600, 0, 0),
 * deactivates camera children whose names contain none of the kept words, destroys every child of
 * the background camera, and stores the root's active height. AddDepthOffset shifts the depth of
 * every widget under an object, inactive ones included.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Torravan
{
    /*
     * NGUIの管理
     * 
     * シーン遷移をしても、UI等を共有したい場合に使う
     */
    public class UIManager : SingletonMono<UIManager>
    {
        /// <summary>
        /// These camera and root references are filled by Init; other classes read topCamera from
        /// here to anchor their panels.
        /// </summary>
        public UIRoot uiRoot;
        public UICamera uiCamera;
        public UICamera bgCamera;
        public UICamera topCamera;

        public static string uiCameraPath = "Camera";
        public static string bgCameraPath = "CameraBG";
        public static string topCameraPath = "CameraTop";

        int activeHeight;
        /// <summary>
        /// Init moves the UI root to this world position.
        /// </summary>
        readonly Vector3 uiRootPos = new Vector3(600, 0, 0);

        //--------------------------------------------------------------//

        public int GetActiveHeight()
        {
            return activeHeight;
        }

        //==============================================================//
        /*
         * 永続UI
         */
        public GameObject resident { get; private set; }
        public GameObject topResident { get; private set; }
        //==============================================================//
        //
        /*
         * メソッド
         */
        public static UIManager Create(GameObject go)
        {
            UIManager uiManager = go.AddComponent<UIManager>();
            uiManager.Init();

            return uiManager;
        }
        //
        private void Init()
        {
            GameObject uiRootGo = GameObject.Find("UI Root");
            uiRoot = uiRootGo.GetComponent<UIRoot>();

            GameObject uiCameraGo = uiRoot.gameObject.transform.FindChild(uiCameraPath).gameObject;
            uiCamera = uiCameraGo.GetComponent<UICamera>();

            GameObject bgCameraGo = uiRoot.gameObject.transform.FindChild(bgCameraPath).gameObject;
			if( !!bgCameraGo ) {
				bgCamera = bgCameraGo.GetComponent<UICamera>();	
			}

            GameObject topCameraGo = uiRoot.gameObject.transform.FindChild(topCameraPath).gameObject;
			if( !!topCameraGo ) {
				topCamera = topCameraGo.GetComponent<UICamera>();	
			}

			{
				// Both containers are named "Resident" so that the name filter below keeps them
				// active.
				var go = new GameObject("Resident");
				GameObjectHelper.ChangeLayer(go, (int)LayerDef.Layer.NGUI);
				go.transform.SetParent(uiCamera.gameObject.transform);
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				
				resident = go;
			}
			{
				var go = new GameObject("Resident");
				GameObjectHelper.ChangeLayer(go, (int)LayerDef.Layer.NGUITOP);
				go.transform.SetParent(topCamera.gameObject.transform);
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				
				topResident = go;
			}

            // 不必要なものを表示しない
			{
	            uiRoot.gameObject.transform.position = uiRootPos;
				
				var go = uiCamera.gameObject;
				// The match is by substring, so a child named "DebugPanel" contains "Debug" and
				// stays active. Every other child is deactivated, not destroyed.
				SetNonActiveUnusedGameObject(go, new List<string>() { "FadeBoard", "PanelFade", "Debug", "Resident", "TransitionPanel" });
			}

			{
				var go = bgCamera.gameObject; 
				if( !!go ) {
					GameObjectHelper.DestroyAllChildren(go.transform);	
				}
			}

			{
	            var go = topCamera.gameObject; 
				if( !!go ) {
	            	SetNonActiveUnusedGameObject(go, new List<string>() { "Resident" });
				}
			}

            // HEIGHT取得
            activeHeight = uiRoot.activeHeight;
        }

        //
        // 除外対象以外の子を非表示にする
        private void SetNonActiveUnusedGameObject(GameObject cam, List<string> except)
        {
            // SetActive leaves childCount unchanged, so indexing by position stays stable through
            // the loop.
            for (int i = 0; i < cam.transform.childCount; i++)
            {
                var go = cam.transform.GetChild(i).gameObject;

                bool isExcept = false;
                foreach (var str in except)
                {
                    if (go.name.IndexOf(str) >= 0)
                    {
                        isExcept = true;
                        break;
                    }
                }

                if (!isExcept)
                {
                    go.SetActive(false);
                }
            }
        }
        //
        //==============================================================//
        /*
         * プロセス
         */
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        //--------------------------------------------------------------//
        /*
         * 外部メソッド
         */
        public static void AddDepthOffset(GameObject go, int baseDepth)
        {
            var widgets = go.GetComponentsInChildren<UIWidget>(true);	

            foreach(var ow in widgets) {
                // The offset is added, not set, so applying it twice stacks: depth 5 with base 100
                // becomes 105, then 205.
                ow.depth += baseDepth;
            }
        }
        public static void AddDepthOffset(GameObject go, UIDef.BaseDepth baseDepth)
        {
            // The enum is cast to its integer value and applied as a plain offset.
            AddDepthOffset( go, (int)baseDepth );
        }
    }
}
