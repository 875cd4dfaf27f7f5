/*
 * Loads the header Manager prefab from the bundle, instantiates it under the given parent at unit
 * scale, moves it down by half the UI root's manual height, activates it and returns its Manager
 * component.
 */
using UnityEngine;
using Torravan;

public class Manager : MonoBehaviour
{
	public static Manager Create( GameObject parent )
	{
		GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneHome/Header/Manager.prefab");
		prefab = Instantiate(prefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
		prefab.transform.parent = parent.transform;
		prefab.transform.localScale = Vector3.one;
		prefab.transform.localPosition = new Vector3(0.0f, -UIManager.instance.uiRoot.manualHeight/2, 0.0f);
		prefab.SetActive(true);
		return prefab.GetComponent<Manager>();
	}

	void Start()
	{
	}

	void Update()
	{
	}
}
