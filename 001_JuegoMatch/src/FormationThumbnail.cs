/*
 * Builds a small formation preview for a deck. It loads the formation prefab chosen by the deck's
 * formation id and adds a scaled-down copy under m_Positions. For each player in the deck, it
 * hides the placeholder image at the matching position marker and adds a rarity icon there.
 * Markers are found by name under the formation's "Area1" child as "M" followed by the position
 * value. SetFormation returns the new formation instance to the caller. FormationPathsOpponent
 * mirrors FormationPaths, but SetFormation reads only FormationPaths.
 */
using UnityEngine;
using FOX3api;
using Torravan;

public class FormationThumbnail : MonoBehaviour 
{
	/// <summary>
	/// Uniform scale for the formation instance, so a prefab 1000 units wide is shown 450 units
	/// wide.
	/// </summary>
	const float FormationScale = 0.45f;

    /// <summary>
    /// Indexed by formationId minus one: id 1 reads index 0 and id 20 reads index 19, while ids
    /// outside 1 to 20 throw IndexOutOfRangeException.
    /// </summary>
    public static readonly string[] FormationPaths = {
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation1.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation2.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation3.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation4.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation5.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation6.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation7.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation8.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation9.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation10.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation11.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation12.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation13.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation14.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation15.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation16.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation17.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation18.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation19.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation20.prefab"
	};

    public static readonly string[] FormationPathsOpponent = {
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation1OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation2OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation3OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation4OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation5OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation6OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation7OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation8OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation9OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation10OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation11OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation12OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation13OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation14OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation15OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation16OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation17OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation18OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation19OPP.prefab",
        "Init/Prefabs/SceneUI/SceneTeamDeck/Formation20OPP.prefab"
	};

	/// <summary>
	/// Icon widgets are sized to 97 by 115 whatever the texture's own size, and the depth is passed
	/// to NGUITools.AddWidget for draw order.
	/// </summary>
	const int PlayerIconThumbnailWidth  = 97;
	const int PlayerIconThumbnailHeight = 115;
	const int PlayerIconThumbnailDepth  = 28;
	/// <summary>
	/// Indexed by rarity id minus one, so rarity 1 uses the first entry and rarity 16 the last; the
	/// entries for rarity 8 through 12 are null.
	/// </summary>
	static private string[] PlayerIconThumbnailPaths = new string[]{
		"Init/SingleFiles/PlayerIconThumbnail/44x52/1.png",
		"Init/SingleFiles/PlayerIconThumbnail/44x52/2.png",
		"Init/SingleFiles/PlayerIconThumbnail/44x52/3.png",
		"Init/SingleFiles/PlayerIconThumbnail/44x52/4.png", 
		"Init/SingleFiles/PlayerIconThumbnail/44x52/5.png",
		"Init/SingleFiles/PlayerIconThumbnail/44x52/6.png",
		"Init/SingleFiles/PlayerIconThumbnail/44x52/7.png",
		null,

		null,
		null,
		null,
		null,
		"Init/SingleFiles/PlayerIconThumbnail/44x52/13.png",
		"Init/SingleFiles/PlayerIconThumbnail/44x52/14.png",
		"Init/SingleFiles/PlayerIconThumbnail/44x52/15.png",
		"Init/SingleFiles/PlayerIconThumbnail/44x52/16.png",
	};
    
    /// <summary>
    /// Parent for the spawned formation, assigned in the inspector.
    /// </summary>
    [SerializeField]
    private GameObject m_Positions;

    public GameObject SetFormation(Deck deck)
	{
		string formationPath = FormationPaths[deck.formationId-1];			
		GameObject fomation = BundleResource.Load<GameObject>(formationPath);
		
		GameObject activeFormation = NGUITools.AddChild(m_Positions, fomation);
        // Both Vector2 values convert to Vector3 with z set to 0, and the formation is shifted 18
        // units up.
        activeFormation.transform.localPosition = new Vector2(0.0f, 18.0f); 
        activeFormation.transform.localScale = new Vector2(FormationScale, FormationScale); 

		Transform UICombo = activeFormation.transform.FindChild("Area1");
		
		// Keys are player inventory ids and values are position numbers; for example, position 3
		// resolves the marker child "M3".
		foreach (var kvp in deck.playersInvIdToPositions)
		{
			var playerInvId = kvp.Key;
			var playerPosition = kvp.Value;

			FOX3api.Player player = SingletonMono<PlayerProxy>.instance.GetLocalPlayer(playerInvId);
			// The player's rarity field is mapped to a rarity config, and only that config's id
			// selects the icon.
			FOX3api.ConfigRarity rarity = SingletonMono<PlayerProxy>.instance.GetConfigRarityForId(player.rarity);

			Transform playerParent = UICombo.FindChild("M" + playerPosition);
			// The placeholder is hidden before the icon is added, so the two never show together
			// at a filled position.
			playerParent.FindChild("img").gameObject.SetActive(false);
			AddPlayerIconThumbnail(playerParent, rarity.id);
		}
		return activeFormation;
	}

	private void AddPlayerIconThumbnail(Transform parent, int rarityID)
	{
		// The widget is added before the range check, so an out-of-range rarity still leaves an
		// unsized widget with no texture.
		UITexture icon = NGUITools.AddWidget<UITexture>(parent.gameObject, PlayerIconThumbnailDepth);
		// Rarity ids of 0 or less are skipped, and so are ids above the table length: with 16
		// entries, rarity 16 reads index 15 and rarity 17 fails because 16 is not less than 16.
		if (rarityID > 0 && PlayerIconThumbnailPaths.Length > (rarityID - 1))
		{
			Texture tex = BundleResource.Load<Texture>(PlayerIconThumbnailPaths[rarityID-1]);
			// If the load yields null, the widget is still sized but its texture is left unset.
			if (tex != null)
			{
				icon.mainTexture = tex;
			}
			icon.width  = PlayerIconThumbnailWidth;
			icon.height = PlayerIconThumbnailHeight;
		}
	}
}
