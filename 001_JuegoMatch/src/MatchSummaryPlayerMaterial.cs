/*
 * A singleton holding per-instance copies of the match-summary materials. Create adds the
 * component, and Init loads each bundled material and clones it. The getters therefore hand out
 * the clones, and edits through them do not touch the loaded assets. OnDestroy destroys every
 * clone.
 */
using System.Collections.Generic;

using UnityEngine;

using Torravan;

using JuegoMatch;

public class MatchSummaryPlayerMaterial : SingletonMono<MatchSummaryPlayerMaterial>
{
    private Material m_PlayerIconTextureMaterial;
    private Material m_BallPositionMaterial;
    /// <summary>
    /// Same RGBA values as the result label colours in PlayerMatchUpResult.
    /// </summary>
    private readonly Color UserColor = new Color32(0, 0, 255, 255);
    private readonly Color OpponentColor = new Color32(255, 0, 0, 255);
    /// <summary>
    /// Each of the three dictionaries is filled in Init with exactly two keys, Player and Opponent.
    /// Any other side makes the getters throw KeyNotFoundException.
    /// </summary>
    private Dictionary<MatchDef.TeamSide, Material> m_TeamActualColorMaterials = new Dictionary<MatchDef.TeamSide, Material>();
    private Dictionary<MatchDef.TeamSide, Material> m_TeamMirrorColorMaterials = new Dictionary<MatchDef.TeamSide, Material>();
    private Dictionary<MatchDef.TeamSide, Material> m_TeamActionLineColorMaterials = new Dictionary<MatchDef.TeamSide, Material>();

    public static MatchSummaryPlayerMaterial Create(GameObject go)
    {
        // Adds a new component rather than fetching an existing one.
        MatchSummaryPlayerMaterial m = go.AddComponent<MatchSummaryPlayerMaterial>();
        m.Init();
        return m;
    }

    private void Init()
    {
        Material iconMaterial = BundleResource.Load<Material>("Init/MatchBundles/MatchSummary/Materials/MatchSummary_PlayerIconTexture.mat");
        // Cloned so that changes to the returned material stay off the bundled asset.
        m_PlayerIconTextureMaterial = new Material(iconMaterial);

        Material userMat = BundleResource.Load<Material>("Init/MatchBundles/MatchSummary/Materials/MatchSummary_base_user.mat");
        Material opponentMat = BundleResource.Load<Material>("Init/MatchBundles/MatchSummary/Materials/MatchSummary_base_opponent.mat");
        // Dictionary.Add throws if Init runs twice on the same instance, because the keys are
        // already present.
        m_TeamActualColorMaterials.Add(MatchDef.TeamSide.Player, new Material(userMat));
        m_TeamActualColorMaterials.Add(MatchDef.TeamSide.Opponent, new Material(opponentMat));

        Material userMirrorMat = BundleResource.Load<Material>("Init/MatchBundles/MatchSummary/Materials/MatchSummary_base_user_mirror.mat");
        Material opponentMirrorMat = BundleResource.Load<Material>("Init/MatchBundles/MatchSummary/Materials/MatchSummary_base_opponent_mirror.mat");
        m_TeamMirrorColorMaterials.Add(MatchDef.TeamSide.Player, new Material(userMirrorMat));
        m_TeamMirrorColorMaterials.Add(MatchDef.TeamSide.Opponent, new Material(opponentMirrorMat));

        Material userLinePassMat = BundleResource.Load<Material>("Init/MatchBundles/MatchSummary/Materials/MatchSummary_linepass_user.mat");
        Material opponentLinePassMat = BundleResource.Load<Material>("Init/MatchBundles/MatchSummary/Materials/MatchSummary_linepass_opponent.mat");
        m_TeamActionLineColorMaterials.Add(MatchDef.TeamSide.Player, new Material(userLinePassMat));
        m_TeamActionLineColorMaterials.Add(MatchDef.TeamSide.Opponent, new Material(opponentLinePassMat));

        Material ballPositionMat = BundleResource.Load<Material>("Init/MatchBundles/MatchSummary/Materials/MatchSummary_base_ballposition.mat");
        m_BallPositionMaterial = new Material(ballPositionMat);
    }

    /// <summary>
    /// Returns the same clone on every call, so all callers share one material instance and its
    /// settings.
    /// </summary>
    public Material GetPlayerIconTextureMaterial()
    {
        return m_PlayerIconTextureMaterial;
    }

    public Material GetTeamActualColorMaterial(MatchDef.TeamSide side)
    {
        return m_TeamActualColorMaterials[side];
    }

    public Material GetTeamMirrorColorMaterial(MatchDef.TeamSide side)
    {
        return m_TeamMirrorColorMaterials[side];
    }

    public Material GetTeamActionLineColorMaterial(MatchDef.TeamSide side)
    {
        return m_TeamActionLineColorMaterials[side];
    }

    public Color GetTeamColor(MatchDef.TeamSide side)
    {
        // Every side other than Player gets the opponent colour.
        return side == MatchDef.TeamSide.Player ? this.UserColor : this.OpponentColor;
    }

    public Material GetBallPositionMaterial()
    {
        return m_BallPositionMaterial;
    }

    private void OnDestroy()
    {
        // Destroys only the clones made in Init. The bundled originals are not touched here.
        GameObjectHelper.SafeDestroy(m_PlayerIconTextureMaterial);
        foreach (var teamMaterialPair in m_TeamActualColorMaterials)
        {
            GameObjectHelper.SafeDestroy(teamMaterialPair.Value);
        }
        foreach (var teamMaterialPair in m_TeamMirrorColorMaterials)
        {
            GameObjectHelper.SafeDestroy(teamMaterialPair.Value);
        }
        foreach (var teamMaterialPair in m_TeamActionLineColorMaterials)
        {
            GameObjectHelper.SafeDestroy(teamMaterialPair.Value);
        }
        GameObjectHelper.SafeDestroy(m_BallPositionMaterial);
    }
}
