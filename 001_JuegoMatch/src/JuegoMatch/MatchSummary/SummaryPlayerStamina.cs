namespace JuegoMatch.MatchSummary
{
using UnityEngine;

/// <summary>
/// アイコンのスタミナを管理するクラス.
/// </summary>
public class SummaryPlayerStamina : MonoBehaviour
{
	/// <summary>
	/// フレーム.
	/// </summary>
	[Header("フレーム")]
	[SerializeField]
	private Renderer m_StaminaBarBox;

	/// <summary>
	/// バー.
	/// </summary>
	[Header("スタミナバー")]
	[SerializeField]
	private Renderer m_StaminaBarRenderer;

	/// <summary>
	/// 先端の光.
	/// </summary>
	[Header("先端の光")]
	[SerializeField]
	private Transform m_StaminaBarLight;

	/// <summary>
	/// 光の移動先座標(Minの小さい方).
	/// </summary>
	[SerializeField]
	private float m_MinXPosition = 0f;

	/// <summary>
	/// スタミナが最大の時の長さ.
	/// </summary>
	[SerializeField]
	private float m_MaxLength = 0f;

	/// <summary>
	/// 現在のスタミナ.
	/// </summary>
	[Range(0, 100)]
	[Header("現在のスタミナ")]
	[SerializeField]
	private int m_StaminaPercentage;

	/// <summary>
	/// スタミナバーのマテリアル.
	/// </summary>
	private Material m_StaminaBarMaterial;

	/// <summary>
	/// Stamina percentage.
	/// </summary>
	public int Stamina
	{ 
		get
		{
			return m_StaminaPercentage;
		}

		set
		{
			// Stores the raw value first; the bar itself draws a clamped rate.
			m_StaminaPercentage = value;
			SetStaminaBar(value);
		}
	}

	/// <summary>
	/// インスタンス生成.
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="side">Side.</param>
	public static SummaryPlayerStamina Create(GameObject go, MatchDef.TeamSide side)
	{
		var stamina = go.GetComponent<SummaryPlayerStamina>();
		stamina.Init(side);
		return stamina;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="side">Side.</param>
	private void Init(MatchDef.TeamSide side)
	{
		// The frame uses the team's front colour material, so it matches the icon colour.
		m_StaminaBarBox.material = Torravan.SingletonMono<MatchSummaryPlayerMaterial>.instance.GetTeamActualColorMaterial(side);

		// マテリアルを独立させる.
		m_StaminaBarMaterial = new Material(m_StaminaBarRenderer.material);
		// Each icon gets its own copy of the bar material, so changing the UV offset does not move
		// other players' bars. The copy is destroyed in OnDestroy.
		m_StaminaBarRenderer.material = m_StaminaBarMaterial;
	}

	/// <summary>
	/// Reset this instance.
	/// </summary>
	private void Reset()
	{
		var playerModelTran = transform;
		var staminaDirectionTran = playerModelTran.FindChild("Icon/Actual/Bottom/Center/Stamina/MatchSummary_PlayerIconStaminaBar");
		m_StaminaBarBox = staminaDirectionTran.FindChild("StaminaBarBox").GetComponent<Renderer>();
		m_StaminaBarRenderer = staminaDirectionTran.FindChild("StaminaBar").GetComponent<Renderer>();
		m_StaminaBarLight = staminaDirectionTran.FindChild("StaminaBarLightPlane");
		// Defaults for the prefab: the light starts at 1.91 and moves left by up to 3.82, so a
		// full bar puts it at -1.91.
		m_MinXPosition = 1.91f;
		m_MaxLength = 3.82f;
		m_StaminaPercentage = 100;
	}

	/// <summary>
	/// スタミナの割合を計算する.
	/// </summary>
	/// <returns>The stamina rate.</returns>
	/// <param name="percentage">Percentage.</param>
	public static float CalcStaminaRate(int percentage)
	{
		float rate = (float)percentage / 100;
		// Out-of-range values are reported, then clamped, so callers always get a rate from 0 to
		// 1. For example, 150 gives 1 and -5 gives 0.
		Torravan.DebugUtils.Assert(0 <= rate && rate <= 1, "rate exception: percentage=" + percentage + ", rate=" + rate, Torravan.DebugUtils.Hockey.SEND_ALWAYS);

		if (rate < 0)
		{
			rate = 0;
		}
		else if (1 < rate)
		{
			rate = 1;
		}

		return rate;
	}

	/// <summary>
	/// マテリアルのオフセットを計算する.
	/// <para>
	/// 1枚緑100%のテクスチャがあり、UVは右端が1
	/// ...............□
	/// タイリングを90%で表示しているので0.9タイルになる
	/// 縮小するので、UVを移動させると黒でないピクセルを表示してしまう
	/// そのため0.1(横幅の10%)のピクセルは必ず見えないようにしている
	/// n%減少させると黒の枠のようなものが見えるが1pixelのようなものなので、
	/// その状態で動いてしまっていると思われる※状態は写りません- -.
	/// </para>
	/// </summary>
	/// <returns>The material offset.</returns>
	/// <param name="rate">Rate.</param>
	public static Vector2 CalcMaterialOffset(float rate)
	{
        // The offset grows up to 0.9 because the bar texture is shown at 90 % tiling. Rate 0.5
        // gives an offset of 0.45.
        return new Vector2((rate * 0.9f), 0);
	}

	/// <summary>
	/// スタミナ(バー)を変更.
	/// </summary>
	/// <param name="percentage">Percentage.</param>
	private void SetStaminaBar(int percentage)
	{
		// Order matters: scale runs first and may deactivate the bar, and the UV step then checks
		// whether the bar is active.
		float rate = CalcStaminaRate(percentage);
		SetStaminaBarScale(rate);
		SetStaminaBarUV(rate);
		SetBarLightPosition(rate);
	}

	/// <summary>
	/// スタミナ(バー)の比率を変更.
	/// </summary>
	/// <param name="rate">Rate.</param>
	private void SetStaminaBarScale(float rate)
	{
		if (0 == rate)
		{
			// At a rate of exactly 0 the bar is hidden rather than scaled to zero width.
			m_StaminaBarRenderer.gameObject.SetActive(false);
		}
		else
		{
			m_StaminaBarRenderer.gameObject.SetActive(true);

			var scale = new Vector3(rate, 1, 1);
			m_StaminaBarRenderer.transform.localScale = scale;
		}
	}
    
	/// <summary>
	/// スタミナ(バー)のUV座標を変更.
	/// </summary>
	/// <param name="rate">Rate.</param>
	private void SetStaminaBarUV(float rate)
	{
		// Skips the UV update while the bar is hidden, and also when any parent object is
		// inactive.
		if (m_StaminaBarRenderer.gameObject.activeInHierarchy)
		{
			var offset = CalcMaterialOffset(rate);
			m_StaminaBarRenderer.material.SetTextureOffset("_MainTex", offset);
		}
	}
    
	/// <summary>
	/// スタミナ割合に合わせて光の移動先を決定する.
	/// </summary>
	/// <param name="rate">Rate.</param>
	private void SetBarLightPosition(float rate)
	{
		if (0 == rate)
		{
			m_StaminaBarLight.gameObject.SetActive(false);
		}
		else
		{
			m_StaminaBarLight.gameObject.SetActive(true);
			// The light tracks the tip of the bar. With the defaults, a rate of 0.5 gives x = 1.91
			// - 1.91 = 0.
			var x = m_MinXPosition - (m_MaxLength * rate);
			var pos = m_StaminaBarLight.transform.localPosition;
			m_StaminaBarLight.transform.localPosition = new Vector3(x, pos.y, pos.z);
		}
	}

	/// <summary>
	/// 破棄.
	/// </summary>
	private void OnDestroy()
	{
		// Destroys the per-icon material copy made in Init.
		Torravan.GameObjectHelper.SafeDestroy(m_StaminaBarMaterial);
	}
}
}
