/*
 * Keeps one shared box widget that is sized and placed over a given UI widget. GetOrCreate loads
 * the prefab under the parent only when the static instance is empty, then calls Init. Later calls
 * return the existing box and ignore their new arguments.
 */
using UnityEngine;
using Torravan;

public class WidgetTutorialBox : MonoBehaviour
{
	//Tutorial赤枠を使うときにgetします
	private static WidgetTutorialBox widgetTutorialBox;

	[SerializeField]
	private UIWidget boxWidget;

	public static WidgetTutorialBox GetOrCreate(GameObject parent, UIWidget aroundWidget)
	{
		if (widgetTutorialBox == null) {
			GameObject prefab = BundleResource.Load<GameObject> ("Init/Prefabs/SceneObject/SceneTutorial/WidgetTutorialBox.prefab");
			GameObject instance = NGUITools.AddChild (parent, prefab);
			instance.name = "WidgetTutorialBox";

			widgetTutorialBox = instance.GetComponent<WidgetTutorialBox> ();
			widgetTutorialBox.Init (parent, aroundWidget);
		}

		return widgetTutorialBox;
	}
	
	public void Init(GameObject parent, UIWidget aroundWidget)
	{
		transform.parent = parent.transform;
		boxWidget.width = aroundWidget.width;
		boxWidget.height = aroundWidget.height;
		// Copies the world position, so the box lines up with aroundWidget even when the two have
		// different parents.
		boxWidget.transform.position = aroundWidget.transform.position;
	}

	void OnDestroy()
	{
		widgetTutorialBox.SafeDestroy ();
	}
}
