using UnityEngine;
using Torravan;

/// <summary>
/// Loads textures on Coach cards
/// </summary>
public class KadaiCoachTextureLoader : MonoBehaviour 
{
	/// <summary>
	/// Load a texture that represents a class of a card you don't possess.
	/// </summary>
	/// <returns>The texture you want to load</returns>
	/// <param name="rarity">Card's rarity</param>
	public static Texture LoadClassIconTexture( int rarity )
	{
		return BundleResource.Load<Texture>( "Init/SingleFiles/KantokuClassIcon/256x256/" + rarity + ".png" ) ;
	}
}
