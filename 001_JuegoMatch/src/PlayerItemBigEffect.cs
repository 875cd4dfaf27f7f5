/*
 * Toggles a card's background tint, boost marker and normal or limited category objects;
 * PlayerItemBig calls Init before the setters.
 */
using UnityEngine;

public class PlayerItemBigEffect : MonoBehaviour
{
	#region public members

	[SerializeField]
	private UISprite m_bgEffect;

	[SerializeField]
	private Transform m_boost;

	[SerializeField]
	private Transform m_normalCategory;

	[SerializeField]
	private Transform m_limitedCategory;
	#endregion

	/// <summary>
	/// Only clears the boost; colour and category keep their last values until set.
	/// </summary>
	public void Init()
	{
		SetBoost(false);
	}
	public void SetBGEffectColor(Color col)
	{
		m_bgEffect.color = col;
	}

	public void SetCategory(bool isLimited)
	{
		m_normalCategory.gameObject.SetActive(!isLimited );
		m_limitedCategory.gameObject.SetActive(isLimited);
	}

	public void SetBoost(bool isBoost)
	{
		m_boost.gameObject.SetActive(isBoost);
	}
}
