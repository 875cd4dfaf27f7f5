/*
 * Adds a glow to an NGUI UITexture. It blurs originalTexture at half size in two passes of
 * m_separableBlurMaterial, first vertically into one render texture, then horizontally into a
 * second. The result goes to the UITexture's material as _GlowTex. Update compares the combined
 * panel and texture alpha with the last value used and reruns ForceUpdateTexture when it changes
 * or the horizontal render texture is lost. ForceUpdateTexture clears the glow values, runs
 * ExecuteEffect, applies glowAlpha, glowColor and isGlow, then toggles the UITexture. Render
 * textures are made lazily and freed in OnDestroy.
 */
using UnityEngine;
using Torravan;

/// <summary>
/// 発光効果をコンポーネント化したもの、ブルームっぽくなるので発光している感じを出すことが可能
/// 【ブレ処理のアルゴリズム】
/// 縦方向をガウスブラーした画像から
/// 横方向にガウスブラーをかけた画像を求めてた2画像を利用して
/// 輝度を出す
/// </summary>
public class TextureGlow : MonoBehaviour
{
    /// <summary>光らせる対象のUITexture</summary>
    [SerializeField]
    private UITexture m_uiTexture;

    /// <summary>ぼかし用のマテリアル</summary>
    [SerializeField]
    private Material m_separableBlurMaterial;

    /// <summary>元画像、Editor上でも確認できる様にした方がレイアウトが組みやすい、と思うので公開</summary>
    public Texture originalTexture;

    /// <summary>ぼかし処理を1度だけしか実行しないように保持しているテクスチャ</summary>
    private RenderTexture iconGlowVertical;
    private RenderTexture iconGlowHorizontal;

    /// <summary>α値を動的に取得する</summary>
    private UIPanel uiPanel;

    /// <summary>最後に利用したα値、変更があった場合のみ処理を実行するようにする</summary>
    private float preAlpha = -1.0f;

    /// <summary>マテリアルに適用する光り具合</summary>
    [Range(0, 5)]
    public float glowAlpha = 1.0f;

    /// <summary>マテリアルに適用する『_GlowColor』の色</summary>
    public Color glowColor = new Color(1, 1, 1, 1);

    /// <summary>ぼかしに適用する変数</summary>
    [Range(0, 5)]
    [SerializeField]
    private float blurSpread = 2.4f;

    /// <summary>光っているので光らない時と比較する為の処理</summary>
    public bool isGlow = false;

    private void Awake()
    {
    }

    /// <summary>ぼかし開始</summary>
    private void ExecuteEffect()
    {
        // With no source image it returns before the profiler sample, so Begin and End stay paired
        // and the material keeps its old values.
        if (null == originalTexture)
        {
            return;
        }

        ProfilerUtility.BeginSample("TextureGlow::ExecuteEffect()");

        //縦横のサイズをシェーダーに渡しておく
        int width = originalTexture.width / 2;
        // Integer halving: a 256x128 source gives 128x64 blur targets.
        int height = originalTexture.height / 2;

        RenderTextureFormat format = this.GetSupportedRenderFormat();
        // Existing targets are reused, and a new one is made only when the field is null or
        // IsCreated reports false.
        if (null == iconGlowVertical || !iconGlowVertical.IsCreated())
        {
            iconGlowVertical = GraphicsUtility.CreateRenderTexture(width, height, 0, format);
            iconGlowVertical.name = "iconGlowVertical";
        }
        if (null == iconGlowHorizontal || !iconGlowHorizontal.IsCreated())
        {
            iconGlowHorizontal = GraphicsUtility.CreateRenderTexture(width, height, 0, format);
            iconGlowHorizontal.name = "iconGlowHorizontal";
        }

        m_separableBlurMaterial.SetFloat("_SizeX", (float)width);
        m_separableBlurMaterial.SetFloat("_SizeY", (float)height);
        m_separableBlurMaterial.SetFloat("_BlurSpread", blurSpread);
        //縦方向ブレ
        m_separableBlurMaterial.SetVector("_ChannelWeight", new Vector4(0f, 0f, 0f, 1f));
        m_separableBlurMaterial.SetVector("_BlurDir", new Vector4(0f, 1f, 0f, 0f));

        // The first pass samples along (0,1) with channel weight (0,0,0,1). The second pass reads
        // that result along (1,0) with weight (1,0,0,0).
        Graphics.Blit(originalTexture, iconGlowVertical, m_separableBlurMaterial, 0);

        //横方向ブレ
        m_separableBlurMaterial.SetVector("_ChannelWeight", new Vector4(1f, 0f, 0f, 0f));
        m_separableBlurMaterial.SetVector("_BlurDir", new Vector4(1f, 0f, 0f, 0f));

        Graphics.Blit(iconGlowVertical, iconGlowHorizontal, m_separableBlurMaterial, 0);

        //横方向にブレを実行した後のテクスチャをマテリアルに渡しておく
        Material material = m_uiTexture.material;
        material.SetTexture("_GlowTex", iconGlowHorizontal);

        // Stored so that Update reruns the effect only when the alpha moves away from this value.
        preAlpha = GetAlpha();
        material.SetFloat("_ImageAlpha", preAlpha);

        ProfilerUtility.EndSample();
    }

    //RenderTextureの形式が指定と合致しない場合もあるので、サポートされた形式を取得する
    private RenderTextureFormat GetSupportedRenderFormat()
    {
        // R8 is tried first, then ARGBInt, and Default if neither is supported.
        if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.R8))
        {
            return RenderTextureFormat.R8;
        }
        else if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBInt))
        {
            return RenderTextureFormat.ARGBInt;
        }
        else
        {
            return RenderTextureFormat.Default;
        }
    }


    //パネルとテクスチャのα値を掛け合わせて取得する
    private float GetAlpha()
    {
        float alpha = 1.0f;
        //α値計算
        ProfilerUtility.BeginSample("TextureGlow::GetAlpha()");

        // The first call only looks up the parent panel and uses a panel factor of 1. Later calls
        // multiply by the panel's alpha, so panel 0.5 with texture 0.8 gives 0.4.
        if (null == uiPanel)
        {
            uiPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        }
        else
        {
            alpha = uiPanel.alpha;
        }
        alpha = m_uiTexture.alpha * alpha;
        ProfilerUtility.EndSample();

        return alpha;
    }


    //α値の変化などを見て、ForceUpdateTextureの実行判定
    private void Update()
    {
        float afterAlpha = GetAlpha();
        // preAlpha starts at -1, so the first Update always rebuilds. It also rebuilds when the
        // horizontal render texture has been lost.
        if (!Mathf.Approximately(afterAlpha, preAlpha) || (null != iconGlowHorizontal && !iconGlowHorizontal.IsCreated()))
        {
            ForceUpdateTexture();
        }
    }

    private void OnDestroy()
    {
        // Both targets are freed and the fields nulled so no later call uses a destroyed texture.
        GameObjectHelper.SafeDestroy(iconGlowHorizontal);
        GameObjectHelper.SafeDestroy(iconGlowVertical);
        iconGlowVertical = null;
        iconGlowHorizontal = null;
    }
    
    /// <summary>強制的にシェーダーに値をセット、毎回は処理しないようにしたいので公開</summary>
    public void ForceUpdateTexture()
    {
		// Without a texture or material there is nothing to write, so it returns before the
		// profiler sample.
		if( null == m_uiTexture || null == m_uiTexture.material )
		{
			return;
		}

        ProfilerUtility.BeginSample("TextureGlow::ForceUpdateTexture()");

        Material material = m_uiTexture.material;

        // The glow values are zeroed while ExecuteEffect runs. ExecuteEffect sets _ImageAlpha
        // itself, and the glow settings are applied after it.
        material.SetFloat("_ImageAlpha", 0.0f);
        material.SetFloat("_GlowAlpha", 0.0f);
        material.SetColor("_GlowColor", new Color(1, 1, 1, 1));
        material.SetFloat("_isGlow", 0.0f);
        // These go to the UITexture's material as the widget size. ExecuteEffect sets the same
        // names on the blur material to the half-size source instead.
        material.SetFloat("_SizeX", (float)m_uiTexture.width);
        material.SetFloat("_SizeY", (float)m_uiTexture.height);

        ExecuteEffect();

        // The glow strength and colour are applied after the blur so they replace the zeroed
        // values.
        material.SetFloat("_GlowAlpha", glowAlpha);
        material.SetColor("_GlowColor", glowColor);

        if (isGlow)
        {
            material.SetFloat("_isGlow", 1.0f);
        }

        m_uiTexture.SetDirty();

        //OnEnable時の処理再実行の為、場合によってはuiTexture.enabledをfalseにして呼んであげる必要がある
        m_uiTexture.enabled = false;
        m_uiTexture.enabled = true;

        ProfilerUtility.EndSample();
    }
}
