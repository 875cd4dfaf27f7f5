/*
 * Shared constants for building match scenes, namely player texture sizes, asset bundle path
 * roots, prefab and material paths, and scene object names. Every path except the bitmap font path
 * and the animation root is written out in full under the literal text of BUNDLE_ROOT rather than
 * built from it. Editing BUNDLE_ROOT alone therefore leaves the other paths pointing at the old
 * root, so a root change must be made in each string.
 */
using UnityEngine;

public static class MatchConstants
{
	// **********Player**********

	public const int PLAYER_LOW_COL_TEX_SIZE					= 512;
	/// <summary>
	/// The high-detail colour texture is twice the low size per side: 1024 against 512.
	/// </summary>
	public const int PLAYER_HIGH_COL_TEX_SIZE					= 1024;
	public const int PLAYER_NRM_TEX_SIZE						= 512;

	/// <summary>
	/// The model, texture, prefab and stadium paths below repeat this prefix literally.
	/// </summary>
	public const string BUNDLE_ROOT 							= "Init/MatchBundles/";

	public const string PLAYER_HEAD_MODEL_PATH 					= "Init/MatchBundles/Players/Models/Head/";
	public const string PLAYER_HAIR_MODEL_PATH					= "Init/MatchBundles/Players/Models/Hair/";
	public const string PLAYER_HEAD_TEX_PATH					= "Init/MatchBundles/Players/Textures/Head/";
	public const string PLAYER_HEAD_NM_TEX_PATH					= "Init/MatchBundles/Players/Textures/NormalMap/Head/";
	public const string PLAYER_HAIR_TEX_PATH					= "Init/MatchBundles/Players/Textures/Hair/";
	public const string PLAYER_BODY_TEX_PATH					= "Init/MatchBundles/Players/Textures/Body/";
	public const string PLAYER_SHOE_TEX_PATH					= "Init/MatchBundles/Players/Textures/Shoe/";
	public const string PLAYER_CLUB_PATH						= "Init/MatchBundles/Players/Textures/ClubTeam/";
	public const string PLAYER_GLOVE_TEX_PATH					= "Init/MatchBundles/Players/Textures/Glove/";
	public const string PLAYER_PREFAB_PATH						= "Init/MatchBundles/Players/Prefabs/JuegoPlayer.prefab";
	public const string KEEPER_SHORTS_PREFAB_PATH				= "Init/MatchBundles/Players/Prefabs/JuegoKeeperShorts.prefab";
	public const string GOAL_NET_PHYSIC_MATERIAL				= "Init/MatchBundles/Goals/PhysicMaterials/GoalNet.physicMaterial";
	public const string STADIUM_PATH 							= "Init/MatchBundles/Stadiums/";
	public const string RAIL_CAMERA_COLLISION_PATH				= "Init/MatchBundles/Stadiums/Models/RailCameraCollision.prefab";
	/// <summary>
	/// Unlike the other paths, this one does not start under the Init match bundle root.
	/// </summary>
	public const string BMFONT_PLAYER_TEX_PATH					= "BitmapFonts/Textures/Players/";
	public const string LIGHTMAP_ROOT							= "Init/MatchBundles/Stadiums/Lightmaps/";
	public const string CROWD_LIGHTMAP_DATA_TEX_NAME			= "CrowdLightmapData.png";
	public const string CROWD_TRANSFORM_TEX_ROOT				= "Init/MatchBundles/Stadiums/Textures/crowd_transform_tex/";
	public const string BATCH_CROWD_MODEL_POSTFIX				= "_h0";
	/// <summary>
	/// Names telling the home goal apart from the away goal.
	/// </summary>
	public const string GOAL_HOME_NAME							= "GoalHome";
	public const string GOAL_AWAY_NAME							= "GoalAway";

	// Animation AssetBundle
	public const string ANIMATION_ASSETBUNDLE_NAME_ROOT 		= "init/matchbundles/juegoanimations/";
}
