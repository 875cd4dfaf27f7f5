/*
 * Shows a league division icon as a texture. Create instantiates the prefab under a parent, adds
 * this component and runs Init. Init finds the child Icon texture and applies the texture, depth,
 * local position and size from Options. The texture, depth and size setters do nothing when Icon
 * has no UITexture.
 */
using UnityEngine;

/// <summary>
/// 積みリーグのアイコンWidget
/// </summary>
public class WidgetLeagueDivisionIcon : MonoBehaviour
{
	public struct Options {
		public int divisionId;
		public Vector3 position;
		public int depth;
		public int width;
		public int height;
	}

	private Options options;

	private UITexture iconTexture;
	
	public static WidgetLeagueDivisionIcon Create(GameObject parent, Options options)
	{
		GameObject prefab = Torravan.BundleResource.Load<GameObject>("Prefabs/SceneUI/Common/WidgetLeagueDivisionIcon.prefab");
		GameObject go = NGUITools.AddChild(parent, prefab);
		WidgetLeagueDivisionIcon widget = go.AddComponent<WidgetLeagueDivisionIcon>();
		
		widget.Init(options);
		
		return widget;
	}
	
	public void Init(Options options)
	{
		this.options = options;
		
		Transform iconTrans = transform.FindChild("Icon");
		if (iconTrans != null) {
			iconTexture = iconTrans.gameObject.GetComponent<UITexture>();
		}
		
		SetIcon(this.options.divisionId);
		SetDepth(this.options.depth);
		SetPosition(this.options.position);
		SetDimension(this.options.width, this.options.height);
	}	
	
	public void SetDimension(int width, int height)
	{
		// A zero width or height keeps the prefab's size, so a default Options leaves it
		// unchanged.
		if (width == 0 || height == 0) {
			return;
		}
		
		if (iconTexture != null) {
			iconTexture.width = width;
			iconTexture.height = height;
		}
	}
	
	public void SetPosition(Vector3 pos)
	{
		this.transform.localPosition = pos;
	}
	
	public void SetDepth(int depth)
	{
		if (iconTexture != null) {
			iconTexture.depth = depth;
		}
	}
	
	public void SetIcon(int id)
	{
		if (iconTexture != null) {
			Texture tex = LoadIconTexture(id);
			// A null texture from the loader leaves the current texture in place.
			if (tex != null) {
				iconTexture.mainTexture = tex;
			}
		}
	}
	
	public UIWidget GetIconWidget()
	{
		return this.transform.FindChild("Icon").GetComponent<UIWidget>();
	}
	
	public static Texture LoadIconTexture(int id)
	{
		return WidgetGradeIcon.LoadLeagueDivisionIconTexture(id);
	}
}
