/*
 * Hosts debug menu pages as children of an NGUI grid inside a scroll view. Init finds "Scroll
 * View" and "Scroll View/Grid", destroys any children already under the grid, and recenters.
 * AddPage loads a page prefab, moves it to the NGUITOP layer, makes sure it has a widget, a
 * drag-scroll link and a trigger collider sized to the panel's view, and resets the grid's x and
 * y. It then lays out the grid and recenters on a child. DelPage takes a page out of the grid's
 * layout before destroying it.
 */
using UnityEngine;

namespace Torravan
{
    public class DebugScrollMenu : SingletonMono<DebugScrollMenu> 
    {
        //--------------------------------------------------------------//
        // NGUI
        UIPanel panel = null;
        UIScrollView scrollView = null;
        UIGrid grid = null;
        UICenterOnChild centerOnChild = null;
        //
        //==============================================================//
        /*
         * メソッド
         */
        public static DebugScrollMenu Create(GameObject go)
        {
            DebugScrollMenu sm = go.AddComponent<DebugScrollMenu>();
            sm.Init();

            return sm;
        }
        //
        private void Init()
        {
			var goPanel = transform.FindChild ("Scroll View").gameObject;
            panel = goPanel.GetComponent<UIPanel>();
            scrollView = goPanel.GetComponent<UIScrollView>();

			var goGrid = transform.FindChild ("Scroll View/Grid").gameObject;
            grid = goGrid.GetComponent<UIGrid>();
            centerOnChild = goGrid.GetComponent<UICenterOnChild>();

            GameObjectHelper.DestroyAllChildren(goGrid.transform);
            centerOnChild.Recenter();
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

        public void Recenter()
        {
            centerOnChild.Recenter();
        }

        public GameObject AddPage(string prefabPath)
        {
            var prefab = BundleResource.Load<GameObject>(prefabPath);
            var go = NGUITools.AddChild(grid.gameObject, prefab);

            GameObjectHelper.ChangeLayer(go, (int)LayerDef.Layer.NGUITOP);
            

            // A page without a widget gets one sized to the root's manual width and active height,
            // so it fills one screen slot in the grid.
            UIWidget widget = go.GetComponent<UIWidget>();
            if (widget == null)
            {
                widget = go.AddComponent<UIWidget>();              
                widget.SetRect( 0, 0, SingletonMono<UIManager>.instance.uiRoot.manualWidth, SingletonMono<UIManager>.instance.uiRoot.activeHeight);
            }

            UIDragScrollView dss = go.GetComponent<UIDragScrollView>();
            if (dss == null)
            {
                dss = go.AddComponent<UIDragScrollView>();
            }

            dss.scrollView = scrollView;

            // The trigger collider is sized to the whole view, so a drag started anywhere on the
            // page reaches UIDragScrollView and moves the scroll view.
            BoxCollider collider = go.GetComponent<BoxCollider>();
            if (collider == null)
            {
                collider = go.AddComponent<BoxCollider>();
            }

            collider.isTrigger = true;
            collider.size = panel.GetViewSize();


			// Only x and y are reset; the grid's z stays as it was.
			var vec = grid.gameObject.transform.localPosition;
			vec.x = 0;
			vec.y = 0;

			grid.gameObject.transform.localPosition = vec;

            RepositionGrid();
            Recenter();

            return go;
        }

        private void RepositionGrid()
        {
            // hideInactiveを強制的にfalse
            var hideInactive = grid.hideInactive;
            grid.hideInactive = false;
            grid.Reposition();
            grid.hideInactive = hideInactive;
        }

        public T AddPage<T>(string prefabPath) where T : Component
        {
            var go = AddPage(prefabPath);
            // T is added to the page after it has been laid out and recentered. The returned
            // component is a new instance, separate from any component of the same type the prefab
            // already had.
            var component = go.AddComponent<T>();

            return component;
        }

        public void DelPage(GameObject page)
        {
            // The page is removed from the grid first because Destroy is deferred to the end of
            // the frame. Otherwise the page would still count as a child during the repositioning.
            grid.RemoveChild(page.transform);
            RepositionGrid();

            Destroy(page);
        }
    }
}
