/*
 * Component showing one kadai as achieved, with its name label and "none" marker exposed to
 * callers; clicking the item opens the kadai detail widget for the player's matching kadai.
 */
using UnityEngine;
using FOX3api;
using Torravan;

public class KadaiItemGroup : GameBehaviour
{
	[SerializeField]
	private UILabel m_nameLabel;
	[SerializeField]
	private Transform m_none;
	[SerializeField]
	private KadaiItem m_kadaiItem;

	public UILabel GetNameLabel()
	{
		return m_nameLabel;
	}

	public Transform GetNone()
	{
		return m_none;
	}

	public void InitKadaiItem(ConfigKadaiItem configKadaiItem, Player player)
	{
		m_kadaiItem.SetKadai(configKadaiItem);
		m_kadaiItem.SetupShow(KadaiItem.ShowType.UniqueAchieved);
		// Shifts every part by the widget's own depth, e.g. 10 raises each part by 10; calling
		// InitKadaiItem again adds it again.
		m_kadaiItem.AdjustDepth(m_kadaiItem.GetUIWidget().depth);

		KadaiProxy.PlayerKadai playerKadai = KadaiProxy.instance.GetPlayerKadaiFromId(configKadaiItem.id);

		// The button sits on the item's parent and hands playerKadai to OnKadaiClicked as its
		// parameter.
		SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(m_kadaiItem.transform.parent.gameObject, OnKadaiClicked, playerKadai);
	}

	private void OnKadaiClicked(object parameter)
	{
		WidgetHeadCoachKadaiDetail.Create(SceneManager.instance.GetNowSceneGameObject(), (KadaiProxy.PlayerKadai)parameter);
	}
}
