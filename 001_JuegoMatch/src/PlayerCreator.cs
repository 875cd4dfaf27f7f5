/*
 * Builds a customised player model. The public Init loads head, hair, uniform, body and font
 * assets from paths derived from the model data and gathers them into a PlayerCreatorResourceData.
 * The private Init then merges body, head and optional hair meshes for each LOD and paints colour
 * and normal render textures that feed a per-player material. Update redraws those textures
 * whenever their contents are lost, and Destroy frees what this component built. Bind poses come
 * from a static PlayerModelSharedData that is created on first use and shared by every instance.
 */
using UnityEngine;
using System.IO;
using FOX3api;
using Torravan;

public class PlayerCreator : MonoBehaviour
{
	/// <summary>
	/// Use Changeable Lod Data
	/// </summary>
	[SerializeField]
	PlayerModelRefInfo[] m_lodPlayerModelRefInfo;
	
	[SerializeField]
	Material m_playerMaterial;
	
	[SerializeField]
	Shader m_opaqueSSTextureShader;
	[SerializeField]
	Shader m_transparentSSTextureShader;
	/// <summary>
	/// Materials built from the two shaders; PlayerUtility uses them as brushes when drawing quads
	/// and glyphs into the render textures.
	/// </summary>
	Material m_opaqueSSTextureMat;
	Material m_transparentSSTextureMat;
	
	/// <summary>
	/// Holds the composited colour atlas; the normal texture below exists only for players given a
	/// head normal map.
	/// </summary>
	RenderTexture m_colorRT;
	RenderTexture m_normalRT;
	Material m_instancedMaterial;  // Body Material after processed
	Mesh m_combinedMesh;	// Body Mesh after processed
	Mesh[] m_lodCombinedMeshes;	// Body Mesh of each LOD after processed

	private PlayerCreatorResourceData m_texResourceData;

	const RenderTextureFormat LOWER_RT_FORMAT   = RenderTextureFormat.RGB565;
	const RenderTextureFormat DEFAULT_RT_FORMAT = RenderTextureFormat.ARGB32;
	const string MODEL_EXT = ".fbx";
	const string CM_POSTFIX = "_cm";
	const string NM_POSTFIX = "_nm";
	
	/// <summary>
	/// Created lazily by GetOrInitBindPoses and kept for the process lifetime, so every player
	/// reuses one bind pose array.
	/// </summary>
	private static PlayerModelSharedData m_sharedData = null;
	
	/// <summary>
	/// The team folder path reads modelData.UniformData.TeamID before anything else is loaded. The
	/// hair model and glove texture are loaded only when their paths are non-empty. The head normal
	/// map is loaded only for unique players, and that choice later decides whether a normal render
	/// texture is built.
	/// </summary>
	public void Init(PlayerProxy.PlayerModelData modelData, bool needHighColorTexture) {
		string a_CUniformPathPrefix = "Init/MatchBundles/Players/Textures/ClubTeam/" + modelData.UniformData.TeamID + "/";
		
		PlayerProxy.PlayerUniformModelData uniformData = modelData.UniformData;
		PlayerProxy.PlayerHeadModelData headData = modelData.HeadData;
		PlayerProxy.PlayerHairModelData hairData = modelData.HairData;
		PlayerProxy.PlayerBodyModelData bodyData = modelData.BodyData;

		// Load Assetbundle	
		// Load models
		GameObject headPrefab 	= LoadFromAssetBundle<GameObject>("Init/MatchBundles/Players/Models/Head/",	headData.ModelPath,	MODEL_EXT);
		GameObject hairPrefab = null;
		if(!string.IsNullOrEmpty(hairData.GeometryPath))
		{
			hairPrefab 		= LoadFromAssetBundle<GameObject>("Init/MatchBundles/Players/Models/Hair/",	hairData.GeometryPath,	MODEL_EXT);
		}
		
		// Load Textures

		// Uniform textures
		Texture2D jerseyTex = LoadFromAssetBundle<Texture2D>(a_CUniformPathPrefix,							uniformData.JerseyTexturePath,	".png");
		Texture2D shortsTex = LoadFromAssetBundle<Texture2D>(a_CUniformPathPrefix,							uniformData.ShortsTexturePath,	".png");
		Texture2D crestTex 	= LoadFromAssetBundle<Texture2D>(a_CUniformPathPrefix,							uniformData.CrestTexturePath,	".png");
		Texture2D gloveTex 	= null;
		if (!string.IsNullOrEmpty(uniformData.GloveTexturePath))
		{
			gloveTex 		= LoadFromAssetBundle<Texture2D>("Init/MatchBundles/Players/Textures/Glove/",	uniformData.GloveTexturePath,	".png");
		}
	
		string playerHeadPath = modelData.HeadData.TexturePath;
		// Head, hair and body colour textures add the _cm suffix to their base path, while uniform
		// textures use their paths as given.
		Texture2D headTex 			 = LoadFromAssetBundle<Texture2D>("Init/MatchBundles/Players/Textures/Head/",	playerHeadPath+CM_POSTFIX,		".png");
		Texture2D headNormalTex = null;
		
		if(modelData.IsUnique)
		{
			headNormalTex 		= LoadFromAssetBundle<Texture2D>("Init/MatchBundles/Players/Textures/NormalMap/Head/",	playerHeadPath+NM_POSTFIX,	".png");
		}

		Texture2D hairTex 	= null;
		if (null != hairPrefab)
		{
			// This load depends on the hair prefab rather than the texture path, so a player
			// without a hair model gets no hair quad in the atlas.
			hairTex 			= LoadFromAssetBundle<Texture2D>("Init/MatchBundles/Players/Textures/Hair/",		hairData.TexturePath+CM_POSTFIX,	".png");
		}
		Texture2D bodyTex 	= LoadFromAssetBundle<Texture2D>("Init/MatchBundles/Players/Textures/Body/",		bodyData.TexturePath+CM_POSTFIX,	".png");
		Texture2D shoeTex 	= LoadFromAssetBundle<Texture2D>("Init/MatchBundles/Players/Textures/Shoe/",		uniformData.ShoesTexturePath,		".png");
		
		string playerName = modelData.Name;
		// Font case values other than these two leave the name unchanged.
		switch(uniformData.JerseyNameFontCase)
		{
			case PlayerJerseyNameFontCase.UPPER_CASE :
			playerName = playerName.ToUpper();
			break;
			
			case PlayerJerseyNameFontCase.LOWER_CASE:
			playerName = playerName.ToLower();
			break;
		}
		
		// Side length in pixels of the square colour atlas; DrawTextNow also uses it to convert
		// glyph pixels into UV units.
		var colorRTSize = needHighColorTexture ? 1024 : 512;


		m_texResourceData 						= new PlayerCreatorResourceData();
		m_texResourceData.UniformNumber 		= modelData.UniformNumber.ToString();
		m_texResourceData.PlayerName 			= playerName;
		m_texResourceData.UniformJerseyTex 		= jerseyTex;
		m_texResourceData.UniformShortsTex 		= shortsTex;
		m_texResourceData.UniformCrestTex 		= crestTex;
		m_texResourceData.UniformShoeTex 		= shoeTex;
		m_texResourceData.UniformGloveTex 		= gloveTex;
		m_texResourceData.HairTex 				= hairTex;
		m_texResourceData.HairTint 				= hairData.Tint;
		m_texResourceData.BodyTex 				= bodyTex;
		m_texResourceData.HeadTex 				= headTex;
		m_texResourceData.HeadNormalTex 		= headNormalTex;
		// Font textures go through Load, which strips any extension from the configured font name,
		// unlike the bundle loads that append one.
		m_texResourceData.JerseyNameFontTex 	= Load<Texture2D>("BitmapFonts/Textures/Players/",uniformData.JerseyNameFont);
		m_texResourceData.JerseyNumberBackFontTex 	= Load<Texture2D>("BitmapFonts/Textures/Players/",uniformData.JerseyNumberBackFont);
		m_texResourceData.JerseyNumberFrontFontTex 	= Load<Texture2D>("BitmapFonts/Textures/Players/",uniformData.JerseyNumberFrontFont);
		m_texResourceData.ShortsNumberFontTex 		= Load<Texture2D>("BitmapFonts/Textures/Players/",uniformData.ShortsNumberFont);
		m_texResourceData.Kit 					= modelData.Kit;
		m_texResourceData.UniformJerseyNameFontColor 		= uniformData.JerseyNameFontColor;
		m_texResourceData.UniformJerseyNumberBackFontColor 	= uniformData.JerseyNumberBackFontColor;
		m_texResourceData.UniformJerseyNumberFrontFontColor = uniformData.JerseyNumberFrontFontColor;
		m_texResourceData.UniformShortsNumberFontColor 		= uniformData.ShortsNumberFontColor;
		m_texResourceData.JerseyNumberFrontPlacement = uniformData.JerseyNumberFrontPlacement;
		m_texResourceData.ShortsNumberPlacement = uniformData.ShortsNumberPlacement;
		
		m_texResourceData.ColorRTSize = colorRTSize;
		
		// This call must come after m_texResourceData is filled, because the texture drawing in
		// the private Init reads it.
		Init( headPrefab, hairPrefab );
	}

	/// <summary>
	/// Each call rebuilds from scratch: Destroy first frees the meshes, materials and render
	/// textures of any earlier build.
	/// </summary>
	void Init(GameObject headPrefab, GameObject hairPrefab) {
		
		Destroy();
		
		int numLods = m_lodPlayerModelRefInfo.Length;
		m_lodCombinedMeshes = new Mesh[numLods];
		
		for (int lodIndex = 0; lodIndex < numLods; lodIndex++) {
			
			PlayerModelRefInfo playerModelRefInfo = m_lodPlayerModelRefInfo[lodIndex];
			
			// Each LOD gets its own combined mesh; every one is kept so that Destroy frees them all.
			m_combinedMesh = CombineMeshes(playerModelRefInfo.BodyMesh, headPrefab, hairPrefab);
			m_lodCombinedMeshes[lodIndex] = m_combinedMesh;
			// sharedMesh assigns the mesh without copying it, so each LOD renderer draws the
			// combined mesh this component owns.
			playerModelRefInfo.BodyRenderer.sharedMesh = m_combinedMesh;
		}

		ProfilerUtility.BeginSample ("PlayerCreator.Init(): Combine Textures");
	
		// Copying the template gives this player its own material, so its textures can be replaced
		// without touching other players.
		m_instancedMaterial = new Material(m_playerMaterial);
		
		m_opaqueSSTextureMat = new Material(m_opaqueSSTextureShader);
		m_transparentSSTextureMat = new Material(m_transparentSSTextureShader);

		// Prefers 16-bit RGB565 to save memory and falls back to 32-bit ARGB32 where the device
		// can't render to RGB565. The normal texture uses the same format.
		RenderTextureFormat colorRTFormat = LOWER_RT_FORMAT;
		if(false == SystemInfo.SupportsRenderTextureFormat(colorRTFormat))
		{
			colorRTFormat = DEFAULT_RT_FORMAT;
		}

		// Depth 0 means no depth buffer, since only flat quads are drawn into this target.
		m_colorRT = new RenderTexture(m_texResourceData.ColorRTSize, m_texResourceData.ColorRTSize, 0, colorRTFormat);
		m_colorRT.name = "ColorRT";
		m_colorRT.depth = 0;
		// Draws right away, so the material has its main texture before the first frame.
		RecreateColorRT();

		if (null != m_texResourceData.HeadNormalTex )
		{
			// The normal texture is always 512 square, whatever needHighColorTexture was.
			m_normalRT = new RenderTexture(512, 512, 0, colorRTFormat);
			m_normalRT.name = "NormalRT";
			m_normalRT.depth = 0;
			RecreateNormalRT();
		}

		for(int lodIndex = 0; lodIndex < numLods; ++lodIndex)
		{
			// All LOD renderers share the one per-player material, so both render textures apply
			// to every LOD.
			m_lodPlayerModelRefInfo[lodIndex].BodyRenderer.material = m_instancedMaterial;
		}
		
		GameObjectHelper.ChangeLayer(this.gameObject, (int)LayerDef.Layer.Player);
		
		ProfilerUtility.EndSample();
	}
	
	void Update() {
		
		if (false == IsInitialized())
		{
			return;
		}

		// Render textures can lose their contents, which IsCreated reports. They are then
		// recreated and repainted from the kept resource data, with no need to reload assets.
		if (false == m_colorRT.IsCreated())
		{
			RecreateColorRT();
		}
		
		if(UseNormalRT())
		{
			if (false == m_normalRT.IsCreated())
			{
				RecreateNormalRT();
			}
		}
	}
	
	
	/// <summary>
	/// Appends the file name without its extension. E.g. folder "A/" and name "f.png" load "A/f".
	/// </summary>
	T Load<T>(string folder, string fileName) where T : Object {
		string path = folder + Path.GetFileNameWithoutExtension(fileName);
		return BundleResource.Load<T>(path);
	}
	/// <summary>
	/// Concatenates folder, name and extension as given, so fileName must not already carry the
	/// extension.
	/// </summary>
	T LoadFromAssetBundle<T>(string folder, string fileName, string ext) where T : Object {
		string path = folder + fileName + ext;
		return BundleResource.Load<T>(path);
	}
	
	/// <summary>
	/// The texture must exist and be the active render target before PlayerUtility draws into it;
	/// only then is it bound as the material's main texture.
	/// </summary>
	void RecreateColorRT() {
		
		m_colorRT.Create();
		Graphics.SetRenderTarget(m_colorRT);
		PlayerUtility.DrawColorTexture(m_opaqueSSTextureMat, m_transparentSSTextureMat, m_texResourceData);
		m_instancedMaterial.mainTexture = m_colorRT;
	}
	
	void RecreateNormalRT() {
	
		int bumpMapID = Shader.PropertyToID("_BumpMap");
		
		m_normalRT.Create();
		Graphics.SetRenderTarget(m_normalRT);
		
		// The body normal map is read from the template material, so it is still available on
		// every redraw. It fills the whole target (clip -1..1). The head normal map then covers
		// the upper-right quarter, the same region DrawColorTexture gives the head colour texture.
		Texture2D bodyNomralTex = (Texture2D)m_playerMaterial.GetTexture(bumpMapID);
		MeshUtility.DrawGLQuad(-Vector2.one, Vector2.one, m_opaqueSSTextureMat, bodyNomralTex);
		
		MeshUtility.DrawGLQuad(Vector2.zero, Vector2.one, m_opaqueSSTextureMat, m_texResourceData.HeadNormalTex);
		
		m_instancedMaterial.SetTexture(bumpMapID, m_normalRT);
	}
	
	void OnDestroy() {
		Destroy();
	}
	
	/// <summary>
	/// Called from OnDestroy and at the start of every rebuild.
	/// </summary>
	void Destroy() {

		GameObjectHelper.SafeDestroy( m_opaqueSSTextureMat );
		GameObjectHelper.SafeDestroy( m_transparentSSTextureMat );
		
		GameObjectHelper.SafeDestroy( m_colorRT );
		GameObjectHelper.SafeDestroy( m_normalRT );
		
		GameObjectHelper.SafeDestroy( m_instancedMaterial );
		if (null != m_lodCombinedMeshes)
		{
			foreach (Mesh lodMesh in m_lodCombinedMeshes)
			{
				// After the build loop, m_combinedMesh is the same object as the last LOD mesh. It
				// is skipped here and destroyed once below.
				if (lodMesh != m_combinedMesh)
				{
					GameObjectHelper.SafeDestroy( lodMesh );
				}
			}
		}
		GameObjectHelper.SafeDestroy( m_combinedMesh );
		
	}
	
	
	/// <summary>
	/// Slot 0 holds the body, 1 the head and 2 the hair when a hair prefab is given;
	/// numMeshesToCombine (2 or 3) bounds the slots used. If any used slot is null, an error is
	/// logged and null is returned, and the caller assigns that null to the renderer.
	/// </summary>
	static Mesh CombineMeshes(Mesh bodyMesh, GameObject headPrefab, GameObject hairPrefab) {
		
		SkinnedMeshRenderer headMeshRenderer = GameObjectHelper.GetFirstComponentInChildren<SkinnedMeshRenderer>(headPrefab);
		
		// Combine  hierarchy and weighting
		int numMeshesToCombine = 2;
		Mesh[] meshesToCombine = new Mesh[3];
		meshesToCombine[0] = bodyMesh;
		meshesToCombine[1] = headMeshRenderer.sharedMesh;
		
		// Hair Mesh가 있을 경우
		if(null != hairPrefab)
		{
			SkinnedMeshRenderer hairMeshRenderer = GameObjectHelper.GetFirstComponentInChildren<SkinnedMeshRenderer>(hairPrefab);
			
			meshesToCombine[2] = hairMeshRenderer.sharedMesh;
			++numMeshesToCombine;
		}
		
		for(int index = 0; index < numMeshesToCombine; ++index)
		{
			if (null == meshesToCombine[index])
			{
				DebugUtils.LogError("Mesh " + index + " is null !");
				return null;
			}
		}
		
		ProfilerUtility.BeginSample("CombineLODModel():CombineMesh");
		
		
		Mesh combinedMesh = CombineMesh(meshesToCombine, numMeshesToCombine);
		
		ProfilerUtility.EndSample();
		
		return combinedMesh;
	}

	/// <summary>
	/// Merges the meshes into a single submesh with identity transforms, so vertices keep their
	/// source positions.
	/// </summary>
	static Mesh CombineMesh(Mesh[] meshes, int numMeshes) {

		ProfilerUtility.BeginSample("CombineMesh::CombineInstance");
		
		CombineInstance[] combineInstances = new CombineInstance[numMeshes];
		
		for(int index = 0; index < numMeshes; ++index)
		{
			CombineInstance ci = new CombineInstance();
			ci.mesh = meshes[index];
			ci.transform = Matrix4x4.identity;
			combineInstances[index] = ci;
		}
		
		
		ProfilerUtility.EndSample();

		Mesh combinedMesh = new Mesh();
		combinedMesh.CombineMeshes(combineInstances, true, true);

		// Merging several skinned meshes can produce bone indices past the shared skeleton's
		// length. The modulo folds them back; e.g. with 30 shared bind poses an index of 32
		// becomes 2. The shared bind poses then replace the merged ones.
		BoneWeight[] boneWeights = combinedMesh.boneWeights;

		int numBoneWeights = boneWeights.Length;
		var bindPoseMatrices = GetOrInitBindPoses();

		int bindPosesLength = bindPoseMatrices.Length;
		for(int index = 0; index < numBoneWeights; ++ index)
		{
			BoneWeight weight = boneWeights[index];
			weight.boneIndex0 = weight.boneIndex0 % bindPosesLength;
			weight.boneIndex1 = weight.boneIndex1 % bindPosesLength;
			weight.boneIndex2 = weight.boneIndex2 % bindPosesLength;
			weight.boneIndex3 = weight.boneIndex3 % bindPosesLength;
			boneWeights[index] = weight;
		}

		combinedMesh.boneWeights = boneWeights;
		combinedMesh.bindposes = bindPoseMatrices;
		
		combinedMesh.RecalculateBounds();
		
		return combinedMesh;
	}

	/// <summary>
	/// True once the private Init has created the instanced material; until then Update does
	/// nothing.
	/// </summary>
	bool IsInitialized() 
	{
		return null != m_instancedMaterial;
	}

	bool UseNormalRT()
	{
		return null != m_normalRT;
	}
	
	private static Matrix4x4[] GetOrInitBindPoses()
	{
		if( null == m_sharedData )
		{
			m_sharedData = new PlayerModelSharedData();
		}
		
		return m_sharedData.GetBindPoses();
	}
}

/// <summary>
/// Everything the atlas painting needs, gathered by the public Init and kept so the render textures
/// can be repainted later without reloading assets.
/// </summary>
public class PlayerCreatorResourceData
{
	public string UniformNumber;
	public string PlayerName;
	public Texture2D UniformJerseyTex;
	public Texture2D UniformShortsTex;
	public Texture2D UniformCrestTex;
	public Texture2D UniformShoeTex;
	public Texture2D UniformGloveTex;
	public Texture2D HairTex;
	public Color HairTint;
	public Texture2D BodyTex;
	public Texture2D HeadTex;
	public Texture2D HeadNormalTex;
	public Texture2D JerseyNameFontTex;
	public Texture2D JerseyNumberBackFontTex;
	public Texture2D JerseyNumberFrontFontTex;
	public Texture2D ShortsNumberFontTex;
	public PlayerJerseyFrontNumberPlacement JerseyNumberFrontPlacement;
	public PlayerShortsNumberPlacement ShortsNumberPlacement;
	
	public Color UniformJerseyNameFontColor;
	public Color UniformJerseyNumberBackFontColor;
	public Color UniformJerseyNumberFrontFontColor;
	public Color UniformShortsNumberFontColor;
	
	public int ColorRTSize;
	
	public ClientKit Kit;
}
