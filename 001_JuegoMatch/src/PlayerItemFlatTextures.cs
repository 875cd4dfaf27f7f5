using UnityEngine;
using System.Collections.Generic;

using Torravan;
using FOX3api;

public class PlayerItemFlatTextures
{
	public const RenderTextureFormat DEFAULT_RT_FORMAT = RenderTextureFormat.ARGB32;
	public const float TEXTURE_SIZE = 1200.0f;
	public const int  MAX_ITEMS = 70;
	private const float PLAYER_ITEM_WIDTH  = 0.1f;
	private const float PLAYER_ITEM_HEIGHT = 0.14f;
	private const float INV_TEXTURE_SIZE = 1.0f/TEXTURE_SIZE;
	private const float PLAYER_ITEM_WIDTH_MINUS_INV_TEXTURE_SIZE  = PLAYER_ITEM_WIDTH  - INV_TEXTURE_SIZE;
	private const float PLAYER_ITEM_HEIGHT_MINUS_INV_TEXTURE_SIZE = PLAYER_ITEM_HEIGHT - INV_TEXTURE_SIZE;
	private const int MAX_ITEMS_PER_ROW = 10;
	private const int MAX_ROW = 7; // 70/10 * PLAYER_ITEM_HEIGHT = 0.98 < 1
	private const int EMPTY_PLAYER = -1;
	
	private RenderTexture m_flattenedPlayerItemRT;
	private RenderTexture m_flattenedPlayerItemBackgroundRT;
	
	private class UniquePlayerItemInfo
	{
		public int ID;
		public int Rarity;
	}
	
	private HashSet<ISpawnable> m_spawnedObjectsToRender;
	// Key = playerID, Value = rarity
	private Dictionary<int, Dictionary<int, Vector2>> m_playerItemFlatTexUVs;
	// playerID, rarity
	private List<UniquePlayerItemInfo> m_uniquePlayerItemInfoSet;	
	private int  m_nextPlayerItemIndex;
	private int  m_numPlayerItemsToLoad;
	private int  m_numPlayerItemBGsToLoad;
	
	Camera m_renderCamera;
	Camera m_renderCameraBG;

	ICollection<Player> m_lastRequestedPlayerItems;
	ICollection<PlayerItemFlat> m_lastAppliedPlayerItemFlats;
	
	List<PlayerItem> m_playerItemsToFlatten;
	
	public PlayerItemFlatTextures(Camera renderCamera, Camera renderCameraBG)
	{
		m_renderCamera = renderCamera;
		m_renderCameraBG = renderCameraBG;
	}

    public RenderTexture GetPlayerItemRT()
    {
        return m_flattenedPlayerItemRT;
    }

    public RenderTexture GetPlayerItemBackgroundRT()
    {
        return m_flattenedPlayerItemBackgroundRT;
    }
	
	public void Init(string name)
	{
		InitDataStructures();
		m_flattenedPlayerItemRT   = CreateFlattenRT(name + "_RT");
		m_flattenedPlayerItemBackgroundRT = CreateFlattenRT(name + "BG_RT");
		m_renderCameraBG.clearFlags = m_renderCamera.clearFlags = CameraClearFlags.SolidColor;
	}
	
	// NOTE!! PlayerItemFlatTextures need all player item flats.
	// This means if first 'ICollection<Player> playerItemsToLoad' is ('A', 'B', 'C') and the second 'ICollection<Player> playerItemsToLoad' is ('D', 'E', 'F'),
	// you need to load enough render textures( use maxOrderNumber of playerItems  ).
	public System.Collections.IEnumerator Flatten(ICollection<Player> playerItemsToLoad)
	{
		m_lastRequestedPlayerItems = playerItemsToLoad;
		
		m_numPlayerItemsToLoad = playerItemsToLoad.Count;
		m_numPlayerItemBGsToLoad = playerItemsToLoad.Count;
		DebugUtils.Assert( m_numPlayerItemsToLoad <= MAX_ITEMS );
		
		Dictionary<int, HashSet<int>> indexedPlayers = CreateIndexedPlayers(playerItemsToLoad);
		const float halfViewportOffset = 0.05f;
		const float yOffset            = 0.07f; // halfViewportOffset * 1.4f : 1.4f is aspect-rate about height/width
		Vector3 centerOffset = new Vector3(halfViewportOffset, yOffset, 0.0f); 

		m_renderCamera.targetTexture   = m_flattenedPlayerItemRT;
		m_renderCameraBG.targetTexture = m_flattenedPlayerItemBackgroundRT;

		Vector3 start = m_renderCamera.ViewportToWorldPoint(new Vector3(0.0f,                   0.0f,                    0.0f));
		Vector3 end   = m_renderCamera.ViewportToWorldPoint(new Vector3(PLAYER_ITEM_WIDTH, PLAYER_ITEM_HEIGHT, 0.0f));
		float playerItemWorldWidth  = end.x - start.x;
		float playerItemWorldHeight = end.y - start.y;
		
		Transform preRenderTransform     = m_renderCamera.transform;
		Transform preRenderBGTransform = m_renderCameraBG.transform;
		m_playerItemsToFlatten.Clear();
		
		foreach (Player player in playerItemsToLoad) {
			if( !player.IsPlayerValid() ) {
				OnPlayerLoadComplete(player.id);
				OnPlayerItemBGLoadComplete(player);
				continue;
			}

			// Key = playerID, Value = rarity
			if ( ContainsPlayerItem(player.id, player.rarity) ) {
				OnPlayerLoadComplete(player.id);
				OnPlayerItemBGLoadComplete(player);
				continue;
			}
			
			int index = GetNextPlayerItemIndex(indexedPlayers);			
			
			PlayerItem playerItem = PlayerItem.Spawn(preRenderTransform, player, OnPlayerLoadComplete);
			playerItem.EnableBackground(false);
			playerItem.HideCommonUI();
			playerItem.HidePlayerAndEmblemTextures();
			m_spawnedObjectsToRender.Add( playerItem );
			
			Transform t = playerItem.transform;
			Vector3 viewportPos = new Vector3(
				(                index % MAX_ITEMS_PER_ROW) * PLAYER_ITEM_WIDTH, 
				Mathf.Floor(     index / MAX_ITEMS_PER_ROW) * PLAYER_ITEM_HEIGHT,
				m_renderCamera.nearClipPlane + PLAYER_ITEM_WIDTH
			);
			
			AddPlayerItem( index, player.id, player.rarity, new Vector2(viewportPos.x, viewportPos.y) );
			Vector3 worldPos = m_renderCamera.ViewportToWorldPoint( viewportPos + centerOffset );
			Vector2 widgetWorldSize = NGUIUtil.GetWidgetSize( playerItem.GetPartsWidget() );
			float xScale = playerItemWorldWidth  / widgetWorldSize.x;
			float yScale = playerItemWorldHeight / widgetWorldSize.y;
			
			t.position = worldPos;
			t.localScale = new Vector3(xScale, yScale, 1.0f);

			m_playerItemsToFlatten.Add(playerItem);

			if (playerItem.IsCoach()) {
				OnPlayerItemBGLoadComplete(player); // BG is ALWAYS loaded for Coach.
			}
			else {
				PlayerItemBG playerItemBG = PlayerItemBG.Spawn(preRenderBGTransform, player, OnPlayerItemBGLoadComplete);
				m_spawnedObjectsToRender.Add( playerItemBG );

				worldPos = m_renderCameraBG.ViewportToWorldPoint( viewportPos + centerOffset );
				t = playerItemBG.transform;
				t.position = worldPos;
				t.localScale = new Vector3(xScale, yScale, 1.0f);
			}
			
		} // foreach (Player player in playerItemsToLoad)
		
		while (m_numPlayerItemsToLoad > 0) {
			yield return null;
		}
		while (m_numPlayerItemBGsToLoad > 0) {
			yield return null;
		}
		
		if (m_renderCamera.clearFlags == CameraClearFlags.SolidColor)
		{
		    // To make the renderCamearSpriteGroup * size loaded.
		    // NGUI Render Camera is disabled after rendering Render Texture
		    m_renderCamera.enabled = true;
		    yield return new WaitForEndOfFrame();
		    
			// Revert translate because of strange delay in NGUI widget size loading.
			// As for strange delay, 'curGetEmblemYOffset' was changed at the frame they call 'ResourceList::Init',
			// It is solved after two frames by calling 'ResourceList::LateUpdate'.
			// So set only renderCamera's clearFlags to 'Depth'. (not renderCameraBG, because this need to clear white)
			m_renderCamera.clearFlags = CameraClearFlags.Depth;
			// Should be disabled.
			m_renderCamera.enabled = false;
		}

		// Flatten - Clear, Render player item on RT
		Graphics.SetRenderTarget( m_flattenedPlayerItemRT );
		Material flattenMaterial = GetOrCreateFlattenMaterial();
		Material clearMaterial   = GetOrCreateClearMaterial();
		
		foreach(PlayerItem playerItem in m_playerItemsToFlatten) {
			int playerID = playerItem.player.id;
			int playerRarity = playerItem.player.rarity;
			Vector2 uv = m_playerItemFlatTexUVs[playerID][playerRarity];
			UITexture playerTexture    = playerItem.GetPlayerTexture();
			UITexture emblemTexture    = playerItem.GetEmblemTexture();
			bool isCoach               = playerItem.IsCoach();
			float height = ( isCoach == true ) ? PLAYER_ITEM_HEIGHT : PLAYER_ITEM_WIDTH;
			
			// Clear item (Shader : ScreenSpace/ClearScreenSpace)
			DrawGLQuadFromTexSpace(new Vector2(uv.x, uv.y), PLAYER_ITEM_WIDTH, PLAYER_ITEM_HEIGHT, clearMaterial, null);				// Clear

			// Draw emblem
			if( !isCoach ) {
				DrawGLQuadFromTexSpace(new Vector2(uv.x + 0.005f, uv.y - 14.0f * INV_TEXTURE_SIZE), 32.0f * INV_TEXTURE_SIZE, 32.0f * INV_TEXTURE_SIZE, flattenMaterial, emblemTexture.mainTexture);
			}

			// Flatten item (Shader : ScreenSpace/SimpleTransparentScreenSpaceTexture)
			DrawGLQuadFromTexSpace(uv, PLAYER_ITEM_WIDTH, height, flattenMaterial, playerTexture.mainTexture);
		}
		// BEGIN - Clear ScreenTexture 
		Graphics.SetRenderTarget(null);
		// END - Clear ScreenTexture
		
		// m_renderCameraBG was originally off. It only need to get s on for one frame, for WaitForEndOfFrame.
		m_renderCamera.enabled = true;
		m_renderCameraBG.enabled = true;
		yield return new WaitForEndOfFrame();
		// To wait if NGUI delay test is activated.
		yield return new WaitForEndOfFrame();
		m_renderCameraBG.clearFlags = CameraClearFlags.Depth;
		m_renderCamera.enabled = false;
		m_renderCameraBG.enabled = false;
		// Should be disabled after restore clearFlags
		
		SpawnPoolUtility.DespawnItems(m_spawnedObjectsToRender);
	}
	
	private static void DrawGLQuadFromTexSpace(Vector2 posInTexSpace, float texWidth, float texHeight, Material mat, Texture tex)
	{
		float y0 = -(2.0f * (posInTexSpace.y + PLAYER_ITEM_HEIGHT) - 1);
		float y1 = y0 + 2.0f * texHeight;
		MeshUtility.DrawGLQuad
		(new Vector2(2.0f * (posInTexSpace.x          - 0.0f) - 1, y0), 
		 new Vector2(2.0f * (posInTexSpace.x + texWidth  - 0.0f) - 1, y1), 
		 mat, tex);
	}

	public void TryApplyTexUVs(ICollection<PlayerItemFlat> playerItemFlats) {
		foreach (PlayerItemFlat playerItemFlat in playerItemFlats) {
			if (null == playerItemFlat) {
				continue;
			}

			Player player = playerItemFlat.player;
			if (!ContainsPlayerItem(player.id, player.rarity)) {
				continue;
			}

			ApplyTexUV(playerItemFlat, player.id, player.rarity);
		} // foreach (PlayerItemFlat playerItemFlat in playerItemFlats)

		m_lastAppliedPlayerItemFlats = playerItemFlats;
	}

	public void ApplyTexUVs(ICollection<PlayerItemFlat> playerItemFlats) {
		foreach (PlayerItemFlat playerItemFlat in playerItemFlats) {
			Player player = playerItemFlat.player;
			ApplyTexUV(playerItemFlat, player.id, player.rarity);
		} // foreach (PlayerItemFlat playerItemFlat in playerItemFlats)	

		m_lastAppliedPlayerItemFlats = playerItemFlats;
	}

	private void ApplyTexUV(PlayerItemFlat playerItemFlat, int playerID, int playerRarity) {
		UITexture playerItemFlatMainUITexture    = playerItemFlat.GetMainUITexture();
		UITexture playerItemFlatMainUITextureBG  = playerItemFlat.GetBackgroundTexture();

		playerItemFlatMainUITexture.mainTexture   = m_flattenedPlayerItemRT;
		playerItemFlatMainUITextureBG.mainTexture = m_flattenedPlayerItemBackgroundRT;

		Vector2 uvDelta = m_playerItemFlatTexUVs[playerID][playerRarity];
		uvDelta +=  new Vector2(0.5f * INV_TEXTURE_SIZE, 0.5f * INV_TEXTURE_SIZE);
		playerItemFlatMainUITexture.uvRect   = new Rect(
			uvDelta, 
			new Vector2(PLAYER_ITEM_WIDTH_MINUS_INV_TEXTURE_SIZE, PLAYER_ITEM_HEIGHT_MINUS_INV_TEXTURE_SIZE)
		);
		
		playerItemFlatMainUITextureBG.uvRect = playerItemFlatMainUITexture.uvRect;
	}
	
	public bool NeedsRefresh() {
		return null != m_lastRequestedPlayerItems 
			&& (  !m_flattenedPlayerItemRT.IsCreated() 
			   || !m_flattenedPlayerItemBackgroundRT.IsCreated());
	}
	
	public System.Collections.IEnumerator Refresh() {
		m_flattenedPlayerItemRT.RecreateRenderTexture();
		m_flattenedPlayerItemBackgroundRT.RecreateRenderTexture();
		m_renderCameraBG.clearFlags = m_renderCamera.clearFlags = CameraClearFlags.SolidColor;
		ResetDataStructures();

		System.Collections.IEnumerator enumerator = Flatten(m_lastRequestedPlayerItems);
		while( enumerator.MoveNext() ) {
			yield return null;
		}

		if( null != m_lastAppliedPlayerItemFlats ) {
			TryApplyTexUVs(m_lastAppliedPlayerItemFlats);
		}
	}

	private Material GetOrCreateFlattenMaterial() {
		if (null == m_flattenMaterial) {
			m_flattenMaterial = new Material(LoadShader("Shaders/ScreenSpaceTexture/SimpleTransparentScreenSpaceTexture.shader"));
		}
		return m_flattenMaterial;
	}
	
	private Material GetOrCreateClearMaterial() {
		if( null == m_clearMaterial ) {
			m_clearMaterial = new Material( LoadShader("Shaders/ScreenSpaceTexture/ClearScreenSpace.shader") );
		}
		return m_clearMaterial;
	}
	
	private Material m_flattenMaterial;
	private Material m_clearMaterial;

	private Shader LoadShader(string shaderPath) {
		Shader shader = BundleResource.Load<Shader>(shaderPath);
#if UNITY_EDITOR || DEVELOPMENT_BUILD
		NGUIDebug.Log("Load: " + shaderPath + " result: " + (null != shader ? "SUCCESS" : "NULL"));
#endif
		return shader;
	}

	public void Destroy() {
		if( null != m_renderCamera )  { m_renderCamera.targetTexture   = null; }
		if( null != m_renderCameraBG ) { m_renderCameraBG.targetTexture = null; }

		GameObjectHelper.SafeDestroy(m_flattenedPlayerItemRT);
		GameObjectHelper.SafeDestroy(m_flattenedPlayerItemBackgroundRT);

		GameObjectHelper.SafeDestroy(m_flattenMaterial);
		GameObjectHelper.SafeDestroy(m_clearMaterial);
	}

	// !!! PRIVATE METHODS !!!
	
	void InitDataStructures()
	{
		m_spawnedObjectsToRender   = new HashSet<ISpawnable>();
		m_playerItemFlatTexUVs     = new Dictionary<int, Dictionary<int, Vector2>>();
		m_playerItemsToFlatten     = new List<PlayerItem>();
		m_uniquePlayerItemInfoSet  = new List<UniquePlayerItemInfo>();
		
		for (int i = 0; i < MAX_ITEMS; ++i) {
			m_uniquePlayerItemInfoSet.Add( new UniquePlayerItemInfo() {
				ID = EMPTY_PLAYER,
				Rarity = EMPTY_PLAYER
			});
		}
	}

	void ResetDataStructures() {
		m_spawnedObjectsToRender.Clear();
		m_playerItemFlatTexUVs.Clear();
		for( int i = 0; i < MAX_ITEMS; ++ i ) {
			m_uniquePlayerItemInfoSet[i] = new UniquePlayerItemInfo() {
				ID = EMPTY_PLAYER,
				Rarity = EMPTY_PLAYER
			};
		} // for( int i = 0; i < MAX_ITEMS; ++ i )
	}
	
	void OnPlayerLoadComplete(int id)
	{
		m_numPlayerItemsToLoad--;
	}
	
	void OnPlayerItemBGLoadComplete(Player player)
	{
		m_numPlayerItemBGsToLoad--;
	}
	
	public bool ContainsPlayerItem(int playerID, int playerRarity)
	{
		if ( !m_playerItemFlatTexUVs.ContainsKey(playerID) ) {
			return false;
		}
		return m_playerItemFlatTexUVs[playerID].ContainsKey(playerRarity);
	}
	
	private void AddPlayerItem(int index, int playerID, int playerRarity, Vector2 uv)
	{		
		Dictionary<int, Vector2> pidTable = m_playerItemFlatTexUVs.GetOrAdd(playerID);
		pidTable[playerRarity] = uv;

		UniquePlayerItemInfo tmp = m_uniquePlayerItemInfoSet[index];
		tmp.ID     = playerID;
		tmp.Rarity = playerRarity;
	}
	
	private void RemovePlayerItem(int index)
	{
		UniquePlayerItemInfo tmp = m_uniquePlayerItemInfoSet[index];
		Dictionary<int, Vector2> pidTable = m_playerItemFlatTexUVs[tmp.ID];
		pidTable.Remove(tmp.Rarity);

		tmp.ID = EMPTY_PLAYER;
		tmp.Rarity = EMPTY_PLAYER;
	}
	
	private int GetNextPlayerItemIndex(Dictionary<int, HashSet<int>> usedPlayers)
	{
		int nextFreeSlotIndex = -1;
		UniquePlayerItemInfo uniqueData = m_uniquePlayerItemInfoSet[m_nextPlayerItemIndex];
		
		if (uniqueData.ID == EMPTY_PLAYER) {
			nextFreeSlotIndex = m_nextPlayerItemIndex;
		}
		else {
			int numPlayersChecked = 0;
			
			while( (nextFreeSlotIndex == EMPTY_PLAYER) && (numPlayersChecked < MAX_ITEMS) ) {
				if( usedPlayers.ContainsKey(uniqueData.ID) ) {
					HashSet<int> pidTable = usedPlayers[uniqueData.ID];
					if( pidTable.Contains(uniqueData.Rarity) ) {
						m_nextPlayerItemIndex = (m_nextPlayerItemIndex + 1) % MAX_ITEMS;
						numPlayersChecked++;
						uniqueData = m_uniquePlayerItemInfoSet[m_nextPlayerItemIndex];
						continue;
					}
				}
				
				if ( numPlayersChecked >= MAX_ITEMS ) {
					DebugUtils.LogError("PlayerItemFlatTextures::GetNextPlayerItemIndex(). Infinite loop");
				}
				
				nextFreeSlotIndex = m_nextPlayerItemIndex;
			} // while( (nextFreeSlotIndex == EMPTY_PLAYER) && (numPlayersChecked < MAX_ITEMS) )
			
			RemovePlayerItem(nextFreeSlotIndex);
		} // if (uniqueData.ID == EMPTY_PLAYER)
		
		m_nextPlayerItemIndex = (m_nextPlayerItemIndex + 1) % MAX_ITEMS;
		return nextFreeSlotIndex;
	}

	public Dictionary<int, HashSet<int>> CreateIndexedPlayers(ICollection<Player> playerItemsToLoad) {
		Dictionary<int, HashSet<int>> ret = new Dictionary<int, HashSet<int>>();
		foreach ( Player player in playerItemsToLoad ) {
			HashSet<int> rarityTable = ret.GetOrAdd(player.id);
			rarityTable.Add(player.rarity);
		}
		return ret;
	}
	
	private RenderTexture CreateFlattenRT(string name) {

		RenderTexture ret = GraphicsUtility.CreateRenderTexture((int)TEXTURE_SIZE, 0, DEFAULT_RT_FORMAT, 1, false, TextureWrapMode.Clamp, FilterMode.Bilinear);
		ret.name = name;
		return ret;
	}
}
