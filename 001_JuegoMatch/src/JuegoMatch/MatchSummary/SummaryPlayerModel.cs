namespace JuegoMatch.MatchSummary
{
using UnityEngine;

/// <summary>
/// サマリーのアイコンのモデル.
/// </summary>
public class SummaryPlayerModel : MonoBehaviour
{
    /// <summary>
    /// NGUIの画面サイズ.
    /// </summary>
    private const int NGUIActiveHeight = 1280;

    /// <summary>
    /// アイコンのテクスチャの解像度.
    /// </summary>
    private const int TextureSize = 1024;

    /// <summary>
    /// テクスチャのタイリング.
    /// </summary>
    private const float Tiling = 0.8f;

    /// <summary>
    /// テクスチャの行ごとのアイコン数.
    /// </summary>
    private const int RowsMaxCount = 6;

    /// <summary>
    /// X軸のオフセット.
    /// </summary>
    private const float OffsetX = 0.125f;

    /// <summary>
    /// Y軸のオフセット.
    /// </summary>
    private const float OffsetY = 0.25f;

    /// <summary>
    /// カラー用のrenderer. (表).
    /// </summary>
    [SerializeField]
    private Renderer m_ActualColorRenderer;

    /// <summary>
    /// アイコン用のrenderer. (表).
    /// </summary>
    [SerializeField]
    private Renderer m_ActualTextureRenderer;

    /// <summary>
    /// カラー用のrenderer. (裏).
    /// </summary>
    [SerializeField]
    private Renderer m_MirrorColorRenderer;

    /// <summary>
    /// アイコン用のrenderer. (裏).
    /// </summary>
    [SerializeField]
    private Renderer m_MirrorTextureRenderer;

    /// <summary>
    /// チームサイド.
    /// </summary>
    private MatchDef.TeamSide m_Side;

    /// <summary>
    /// アイコンのテクスチャのタイリング.
    /// </summary>
    private readonly Vector2 TextureTiling = new Vector2(Tiling, Tiling);

    /// <summary>
    /// Gets or sets the color material.
    /// </summary>
    /// <value>The color material.</value>
    public Material ColorMaterial
    {
        get
        {
            // Returns only the front renderer's material; the mirror side is assumed to hold the
            // same one after the setter runs.
            return m_ActualColorRenderer.material;
        }

        set
        {
            // Both faces get the same material so the front and mirror icons always show the same
            // team colour.
            m_ActualColorRenderer.material = value;
            m_MirrorColorRenderer.material = value;
        }
    }

    /// <summary>
    /// インスタンス生成.
    /// </summary>
    /// <param name="go">Go.</param>
    /// <param name="side">Side.</param>
    public static SummaryPlayerModel Create(GameObject go, MatchDef.TeamSide side)
    {
        // Assumes the component is already on the given object; no component is added here.
        var model = go.GetComponent<SummaryPlayerModel>();
        model.Init(side);

        return model;
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="side">Side.</param>
    private void Init(MatchDef.TeamSide side)
    {
        m_Side = side;
        // The side must be stored before the materials are chosen, since the colour material is
        // picked per side.
        InitMaterials();
    }

    /// <summary>
    /// Reset this instance.
    /// </summary>
    private void Reset()
    {
        // components取得.
        var playerModelTran = transform;
        // Reset runs only in the editor, to fill the serialized renderer fields from the prefab
        // hierarchy; these child paths must match the prefab.
        var iconTran = playerModelTran.FindChild("Icon");

        var actualTran = iconTran.FindChild("Actual/Bottom/Center/FBX");
        m_ActualColorRenderer = actualTran.GetComponent<Renderer>();
        m_ActualTextureRenderer = m_ActualColorRenderer.transform.FindChild("PlayerIcon").GetComponent<Renderer>();

        var mirrorTran = iconTran.FindChild("Mirror/Bottom/Center/FBX_mirror");
        m_MirrorColorRenderer = mirrorTran.GetComponent<Renderer>();
        m_MirrorTextureRenderer = m_MirrorColorRenderer.transform.FindChild("PlayerIcon").GetComponent<Renderer>();
    }

    /// <summary>
    /// マテリアル初期化.
    /// </summary>
    private void InitMaterials()
    {
        // The front and mirror faces take different colour materials for the same side, but share
        // one icon texture material.
        var colorMaterial = Torravan.SingletonMono<MatchSummaryPlayerMaterial>.instance.GetTeamActualColorMaterial(m_Side);
        var mirrorColorMaterial = Torravan.SingletonMono<MatchSummaryPlayerMaterial>.instance.GetTeamMirrorColorMaterial(m_Side);
        var textureMaterial = Torravan.SingletonMono<MatchSummaryPlayerMaterial>.instance.GetPlayerIconTextureMaterial();

        SetMaterial(m_ActualColorRenderer, colorMaterial, m_ActualTextureRenderer, textureMaterial);
        SetMaterial(m_MirrorColorRenderer, mirrorColorMaterial, m_MirrorTextureRenderer, textureMaterial);
    }

    /// <summary>
    /// 後片付け.
    /// </summary>
    public void Clear()
    {
        // Clearing reassigns the team materials, which undoes any colour material set later
        // through ColorMaterial.
        InitMaterials();
    }

    /// <summary>
    /// マテリアルをセット.
    /// </summary>
    /// <param name="colorRenderer">Color renderer.</param>
    /// <param name="colorMaterial">Color material.</param>
    /// <param name="textureRenderer">Texture renderer.</param>
    /// <param name="textureMaterial">Texture material.</param>
    private void SetMaterial(
        Renderer colorRenderer, 
        Material colorMaterial, 
        Renderer textureRenderer = null, 
        Material textureMaterial = null)
    {
        // The colour renderer is always set; the icon renderer is set only when both it and its
        // material are given.
        colorRenderer.material = colorMaterial;

        // アイコンのテクスチャはタイリングを変更する.
        if ((null != textureRenderer) && (null != textureMaterial))
        {
            textureRenderer.material = textureMaterial;
            // Tiling is applied to the shared material, so every renderer using that material gets
            // the 0.8 scale.
            textureRenderer.sharedMaterial.SetTextureScale("_MainTex", TextureTiling);
        }
    }

    /// <summary>
    /// アイコンのテクスチャを設定します.
    /// </summary>
    /// <param name="texture">Texture.</param>
    /// <param name="index">Index.</param>
    public void SetTexture(Texture texture, int index)
    {
        // The sheet holds 6 icons per row, each 0.125 wide and 0.25 tall in UV. Index 8 gives
        // column 2 and row 1, so the offset is (0.25, 0.25).
        var offsetX = (index % RowsMaxCount) * OffsetX;
        var offsetY = (index / RowsMaxCount) * OffsetY;

        if (m_Side == MatchDef.TeamSide.Opponent)
        {
            // Opponent icons sit in the upper half of the sheet. Index 8 for the opponent gives an
            // offset of (0.25, 0.75).
            offsetY += 0.5f;
        }

        Vector2 offset = new Vector2(offsetX, offsetY);
        // The same offset goes to both faces so the mirror shows the same icon as the front.
        SetTexture(m_ActualTextureRenderer, texture, ref offset);
        SetTexture(m_MirrorTextureRenderer, texture, ref offset);
    }

    /// <summary>
    /// Sets the texture.
    /// </summary>
    /// <param name="textureRenderer">Texture renderer.</param>
    /// <param name="texture">Texture.</param>
    /// <param name="offset">Offset.</param>
    private void SetTexture(Renderer textureRenderer, Texture texture, ref Vector2 offset)
    {
        // マテリアルは共有マテリアルを使用する.
        textureRenderer.sharedMaterial.SetTexture("_MainTex", texture);
        // The texture is set on the shared material, but the offset is set through .material,
        // which gives this renderer its own copy. That lets each icon keep its own offset on a
        // shared sheet.
        textureRenderer.material.SetTextureOffset("_MainTex", offset);
    }
}
}
