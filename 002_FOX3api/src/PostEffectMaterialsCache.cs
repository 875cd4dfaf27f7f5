/*
 * Keeps one Material per shader name for the process, built from Shader.Find on a miss.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PostEffectMaterialsCache
{
	private static readonly Dictionary<string, Material> s_materials = new Dictionary<string, Material>();

	public static Material GetOrCreateMaterialFromShader( string shaderName )
	{
		Material material;
		// Unity's null comparison is true for a destroyed Material, so a material destroyed
		// elsewhere is rebuilt and replaces the cached entry.
		if( !s_materials.TryGetValue( shaderName, out material ) || null == material )
		{
			material = new Material( Shader.Find( shaderName ) );
			s_materials[shaderName] = material;
		}
		return material;
	}
}
