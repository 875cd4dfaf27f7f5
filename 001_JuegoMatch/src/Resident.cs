/*
 * Sets up app-wide services in two stages. InitBeforeInitialScene creates managers at once, and
 * the InitAfterInitialScene coroutine creates the rest across several frames before setting
 * isInit. The component also holds one set of offscreen item textures per
 * PlayerItemFlatTexturesType, and each set gets two disabled UI cameras. Once the app regains
 * focus, Update restarts the refresh coroutine of every set that reports it needs a refresh.
 */
using UnityEngine;
using JuegoMatch;
using Torravan;
using System.Collections;

public class Resident : SingletonMono<Resident> {
	public enum PlayerItemFlatTexturesType
	{
		TEAM_DECK = 0,
		MAX
	};
	/// <summary>
	/// This is the offscreen origin for the texture cameras. Each texture type is shifted 10000
	/// along x, and its background camera sits 10000 above its item camera.
	/// </summary>
	private const float PLAYER_ITEM_FLAT_TEXTURES_START_X = -900000f;
	private const float PLAYER_ITEM_FLAT_TEXTURES_START_Y = -900000f;
	private const float PLAYER_ITEM_FLAT_TEXTURES_WIDTH = 10000f;
	private const float PLAYER_ITEM_FLAT_TEXTURES_HEIGHT = 10000f;
	private const int NUM_PLAYER_ITEM_FLAT_TEXTURES = (int)PlayerItemFlatTexturesType.MAX;//©•ª•Ï‚í‚é‚©‚à

	private bool isInit = false;
	private bool whileDialog = false;

	[SerializeField]
	private MainProxy m_mainProxy = null;

	private PlayerItemFlatTextures[] m_playerItemFlatTextures;
	private Coroutine[] m_playerItemFlatTexturesRefreshCoroutine;
	private bool m_canRefreshPlayerItemFlatTextures;

	public void InitBeforeInitialScene()
	{
		Input.multiTouchEnabled = false;
		NGUIDialogManager.Create(this.gameObject);
		LoadingAnimation.Create(this.gameObject);
		CommMarkPanel.Create(this.gameObject);
		SingletonMono<CommMarkPanel>.instance.SetDisp( false );
		m_mainProxy.Init();
		NGUIUtil.Create();
		Menu.MenuBG.Create(this.gameObject);
		Menu.MenuCollisionMask.Create(this.gameObject);
	}
	
	public IEnumerator InitAfterInitialScene()
	{
		MasterData.Init();
		// Each yield return null spreads the creation work over more frames.
		yield return null;
		PlayerItemTextureLoader.Create(this.gameObject);
		yield return null;

		// m_playerItemFlatTextures‚Ì‰Šú‰»
		m_playerItemFlatTextures = new PlayerItemFlatTextures[NUM_PLAYER_ITEM_FLAT_TEXTURES];
		m_playerItemFlatTexturesRefreshCoroutine = new Coroutine[NUM_PLAYER_ITEM_FLAT_TEXTURES];
		for (int i = 0; i < NUM_PLAYER_ITEM_FLAT_TEXTURES; ++i) {
			string texturesName = ((PlayerItemFlatTexturesType)i).ToString();
			// For type 0, the item camera sits at (-900000, -900000) and its background camera at
			// (-900000, -890000).
			float x = PLAYER_ITEM_FLAT_TEXTURES_START_X + (PLAYER_ITEM_FLAT_TEXTURES_WIDTH * i);
			float y = PLAYER_ITEM_FLAT_TEXTURES_START_Y;
			Camera playerItemCam = InstantiateUICamera("ResidentPlayerItemCamera " + texturesName, new Vector3(x, y, 0.0f));
			y += PLAYER_ITEM_FLAT_TEXTURES_HEIGHT;
			Camera playerItemBGCam = InstantiateUICamera("ResidentPlayerItemBGCamera" + texturesName, new Vector3(x, y, 0.0f));
			PlayerItemFlatTextures textures = new PlayerItemFlatTextures(playerItemCam, playerItemBGCam);
			textures.Init(texturesName);
			m_playerItemFlatTextures[i] = textures;
			m_playerItemFlatTexturesRefreshCoroutine[i] = null;
			yield return null;
		}

		yield return null;
		TutorialHelper.Create(this.gameObject);
		JuegoMatch.MatchWork.Create(this.gameObject);

		yield return null;
		ImagePool.Create(this.gameObject, OnImagePoolDownloadError, IsWaitingImagePoolErrorDialog);
		JuegoMatch.MatchResident.Create(this.gameObject);

		yield return null;
		ThreadManager.Create(this.gameObject);
		JsonParser.LogFunc = ThreadManager.Log<string>;
		JsonParser.LogWarningFunc = ThreadManager.LogWarning<string>;
		JsonParser.LogErrorFunc = ThreadManager.LogError<string>;
		PlayerModeCacheManager.Create(this.gameObject);

		yield return null;
		NimbleInformationProxy.Create(this.gameObject);
		JuegoPrefabManager.Create(this.gameObject);
		yield return null;

		WebViewManager.Create(this.gameObject);
		// Update does nothing until this point is reached.
		this.isInit = true;
	}

	public PlayerItemFlatTextures GetPlayerItemFlatTextures(PlayerItemFlatTexturesType texturesType)
	{
		return m_playerItemFlatTextures[(int)texturesType];
	}

	void Update()
	{
		if (!this.isInit) {
			return;
		}
		if (!m_canRefreshPlayerItemFlatTextures) {
			return;
		}
		// A running refresh for the same slot is stopped before a new one starts, so at most one
		// refresh per slot is active.
		for (int i = 0; i < NUM_PLAYER_ITEM_FLAT_TEXTURES; ++i) {
			PlayerItemFlatTextures playerSelfItemFlatTexture = m_playerItemFlatTextures[i];
			if (playerSelfItemFlatTexture.NeedsRefresh()) {
				if (m_playerItemFlatTexturesRefreshCoroutine[i] != null) {
					StopCoroutine(m_playerItemFlatTexturesRefreshCoroutine[i]);
				}
				m_playerItemFlatTexturesRefreshCoroutine[i] = StartCoroutine(playerSelfItemFlatTexture.Refresh());
			}
		}
		// The flag is cleared after one pass, so refresh is checked once each time focus returns.
		m_canRefreshPlayerItemFlatTextures = false;
	}

	void OnImagePoolDownloadError(ImagePool.Error error)
	{
		string title = null;
		string message = null;

		// Only NETWORK and IO map to text keys; any other error leaves both keys null.
		switch(error){
		case ImagePool.Error.NETWORK:
			title = "Http.Error.Title.NETWORK_DISABLED";
			message = "Http.Error.Disabled.Message";
			break;
		case ImagePool.Error.IO:
			title = "Download.NotEnoughStorage.Title";
			message = "Download.NotEnoughStorage.Message";
			break;
		}

		DialogOk.InitParam param = DialogOk.InitParam.Create(
				DialogBase.InitParam.defaultSize,
				Torravan.SingletonMono<LocalizationProxy>.instance.GetKey(title),
				Torravan.SingletonMono<LocalizationProxy>.instance.GetKey(message),
				delegate(object p) {
					DialogBase.currentDialog.Close(delegate(object closeParam) {
						this.whileDialog = false;
					});
				},
				null,
				"Normal",
				null);
		param.messagePivot = UIWidget.Pivot.Left;
		DialogOk.Create(this.gameObject, param);
		// Stays true until the dialog's OK callback closes the dialog. ImagePool receives
		// IsWaitingImagePoolErrorDialog so it can read this flag.
		this.whileDialog = true;
	}

	bool IsWaitingImagePoolErrorDialog()
	{
		return this.whileDialog;
	}
	void OnApplicationFocus(bool focusStatus) {
		if (!focusStatus) {
			return;
		}
		m_canRefreshPlayerItemFlatTextures = true;
	}
	void OnDestroy() {
		// The array exists only after InitAfterInitialScene has reached the texture setup.
		if (null != m_playerItemFlatTextures) {
			for (int i = 0; i < NUM_PLAYER_ITEM_FLAT_TEXTURES; ++i) {
				m_playerItemFlatTextures[i].Destroy();
			}
		}
	}
	private Camera InstantiateUICamera(string objName, Vector3 pos) {
		Transform parent = SingletonMono<UIManager>.instance.uiCamera.transform;
		const string path = "Prefabs/NGUICamera.prefab";
		GameObject go = BundleResource.Load<GameObject>(path);
		// SetParent with worldPositionStays false keeps the instantiated position as a local
		// position, so pos is relative to the UI camera.
		GameObject cameraGo = Instantiate(go, pos, Quaternion.identity) as GameObject;
		cameraGo.name = objName;
		cameraGo.transform.SetParent(parent, false);
		Camera camera = cameraGo.GetComponent<Camera>();
		// The camera is disabled so that it does not render on its own every frame.
		camera.enabled = false;
		return camera;
	}
}
