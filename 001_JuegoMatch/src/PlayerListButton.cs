/*
 * Drives a button that opens a popup player list and restores the scene when the list closes.
 * Awake finds the "PlayerListWindow" child, adds a PlayerListWindow to it and starts it closed.
 * Start caches every CarouselControl in the current scene UI. Opening the list remembers the
 * original parent, moves the button under the scene UI root, animates the list open and stops
 * swiping on other carousels. Update then polls until the list object goes inactive, moves the
 * button back and re-enables those carousels.
 */
using UnityEngine;
using Torravan;

public class PlayerListButton : MonoBehaviour
{
	
	public delegate void ListButtonPressed();

	
	private ListButtonPressed callback;

	private PlayerListWindow scenePlayerListBehaviour;
	private GameObject scenePlayerList;
	private Transform originalParent;
	/// <summary>
	/// True from the moment the list opens until Update has restored the parent, so the restore
	/// runs once per opening.
	/// </summary>
	private bool isDirty = false;

	private CarouselControl[] carousels;

	void Awake()
	{
		InitVisuals();
	}

	public static PlayerListButton Create(GameObject parent)
	{
		GameObject resource = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/ScenePlayerList/PlayerListButtonCaller.prefab");
		GameObject window = NGUITools.AddChild(parent,resource);
		window.name = "PlayerListButtonCaller";
		window.transform.localPosition = new Vector2(247.0f,-283.0f);
		PlayerListButton widget = window.GetComponent<PlayerListButton>();
		return widget;
	}

	void Start()
	{
		CollectAllCarouselsInScene();
	}

	private void CollectAllCarouselsInScene()
	{
		var scene = SceneManager.instance.GetNowSceneUI();
		this.carousels = scene.GetComponentsInChildren<CarouselControl>();
	}


	void InitVisuals()
	{
		scenePlayerList = gameObject.transform.FindChild("PlayerListWindow").gameObject;
		scenePlayerList.transform.localScale = Vector3.zero;
		InitThePlayerList();
		HideList();
	}

	/// <summary>
	/// The external callback runs first, then the list opens and the other carousels are frozen.
	/// SimulateListClick opens the list without either of these side steps.
	/// </summary>
	public void OnMainButtonPressed(object param)
	{
		if (callback!= null)
			callback();
		SetupThePlayerList();
		EnableCarousels(false);
	}

	private void EnableCarousels(bool value)
	{
		// Carousels are cached in Start, so a press before Start has run skips the swipe change.
		if (this.carousels == null)
		{
			return;
		}

		foreach (var carousel in this.carousels)
		{
			// The list's own carousel must keep swiping, and carousels that are permanently
			// disabled are never re-enabled by this method.
			if (carousel != this.scenePlayerListBehaviour.GetCarouselControl() && !carousel.IsSwipePermanentlyDisabled)
			{
				carousel.IsSwipeEnabled = value;
			}
		}
	}

	private void SetupThePlayerList()
	{
		originalParent = gameObject.transform.parent;
		ReparentMe(SceneManager.instance.GetNowSceneUI().transform);
		scenePlayerList.SetActive(true);
		ShowThePlayerList();
		isDirty = true;
	}

	private void ReparentMe(Transform parent)
	{
		gameObject.transform.parent = parent;
		// Deactivating and reactivating after the parent change reruns OnDisable/OnEnable on the
		// object's components under the new parent.
		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}

	private void InitThePlayerList()
	{
		// Guards against adding and initialising a second PlayerListWindow if this method is
		// called again.
		if (scenePlayerListBehaviour == null)
		{
			scenePlayerListBehaviour = scenePlayerList.TryAddComponent<PlayerListWindow>();
			scenePlayerListBehaviour.widgetOpener = gameObject;
			scenePlayerListBehaviour.showAsPopPup = true;
            scenePlayerListBehaviour.InitVisuals(SingletonMono<SceneManager>.instance.GetNowSceneName());
        }
	}

	void ShowThePlayerList()
	{
		scenePlayerListBehaviour.AnimateOpening();
	}

	void CheckScenePlayerActive()
	{
		// Closing is detected by polling: the list GameObject being inactive while isDirty is set
		// means an opening has ended and the button must be returned.
		if (!scenePlayerList.activeSelf && isDirty)
		{
			ReparentMe(originalParent);
			isDirty = false;
			EnableCarousels(true);
		}
	}

	void Update()
	{
		CheckScenePlayerActive();
	}

	public void SetButtonListCallback(ListButtonPressed callback)
	{
		this.callback = callback;
	}

	public void SimulateListClick()
	{
		SetupThePlayerList();
	}

	public PlayerListWindow GetPlayerListScript()
	{
		return this.scenePlayerListBehaviour;
	}

	public void HideList()
	{
		// Depends on InitThePlayerList having created the window, which Awake does before this is
		// first called.
		scenePlayerListBehaviour.AnimateClosing();
	}
}
