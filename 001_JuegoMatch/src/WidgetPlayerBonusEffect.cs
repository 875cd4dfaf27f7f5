/*
 * Pooled widget that toggles bonus and limited-time effect objects on a player item. Effect
 * prefabs are loaded lazily into static caches shared by all instances, then instantiated as
 * children only when a slot is turned on and has no child yet, so repeated toggles reuse the first
 * instance. Spawn and Despawn go through the same UI pool path.
 */
using UnityEngine;
using Torravan;

public class WidgetPlayerBonusEffect : WidgetItem, ISpawnable
{
	const string SPAWN_PATH = "MainUIPool";
	const string PREFAB_PATH = "Init/Prefabs/SceneUI/PlayerItem/" + "WidgetPlayerBonusEffect.prefab";

	[SerializeField] private Transform bonusEffect;
	[SerializeField] private Transform[] bonusTeamEffects;
	[SerializeField] private Transform limitedEffect;
	[SerializeField] private Transform[] limitedMainEffect;
	[SerializeField] private Transform limitedSubEffect;
	
	/// <summary>
	/// A loaded prefab is kept here and reused by every instance; an entry stays null until first
	/// requested.
	/// </summary>
	static GameObject[] cacheTeamBonusEffect = null;
	static GameObject[] cacheLimitedBonusEffectRecv = null;
	static GameObject cacheLimitedBonusEffectGive = null;

	void ISpawnable.Despawn()
	{
		SpawnPoolUtility.DespawnUI(SPAWN_PATH, transform);
	}

	static GameObject LoadPrefab()
	{
		GameObject prefab = BundleResource.Load<GameObject>(PREFAB_PATH);
		return prefab;
	}

	/// <summary>
	/// Takes an instance from the MainUIPool under parent and returns its component of this type.
	/// </summary>
	public static WidgetPlayerBonusEffect Spawn(Transform parent)
	{
		Transform t = SpawnPoolUtility.SpawnUI(SPAWN_PATH, LoadPrefab(), parent);
		WidgetPlayerBonusEffect widgetPlayerEffect = t.GetComponent<WidgetPlayerBonusEffect>();
		return widgetPlayerEffect;
	}

	public enum BonusEffectType
	{
		LIMITED = 0,
		LEAGUE,
		NATIONAL,
		TEAM,
	}

	public void SetLimitedEffectActive(bool active)
	{
		limitedEffect.gameObject.SetActive(active);
	}

	public void SetActiveBonusEffect(BonusEffectType bonusEffectType, bool active)
	{
		// The child is looked up by the enum's name, e.g. TEAM searches for a child named "TEAM";
		// a missing child is ignored.
		Transform target = bonusEffect.FindChild(bonusEffectType.ToString());
		if( target != null ) {
			target.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Shows only the slot at dispIndex and hides all others; an out-of-range index such as -1
	/// hides every slot.
	/// </summary>
	public void SetActiveBonusTeamEffect(int dispIndex)
	{
		if( bonusTeamEffects == null ) {
			return;
		}
		
		for (int i = 0; i < bonusTeamEffects.Length; ++i) {
			bool sw = false;
			if( i == dispIndex)	{
				sw = true;
			}
			SetBonusTeamEffects(i, sw);
		}
	}

	/// <summary>
	/// Hiding only deactivates the slot; its instantiated child stays for reuse.
	/// </summary>
	void SetBonusTeamEffects(int index, bool sw)
	{
		Transform trans = bonusTeamEffects[index];
		GameObject obj = trans.gameObject;
		
		// Instantiates the effect only on first activation; later activations keep the existing
		// child.
		if(sw && trans.childCount == 0) {
			GameObject childObj = GetCacheTeamBonusEffect(index);
			NGUITools.AddChild(obj, childObj);
		}
		obj.SetActive(sw);
	}
	GameObject GetCacheTeamBonusEffect(int index)
	{
		string[] prefabNames = new string[] {  
			"Init/Prefabs/SceneUI/PlayerItem/PlayerItemEffects/Effectlevel1.prefab",
			"Init/Prefabs/SceneUI/PlayerItem/PlayerItemEffects/Effectlevel2.prefab",
			"Init/Prefabs/SceneUI/PlayerItem/PlayerItemEffects/Effectlevel3.prefab",
		};
		// Only indices 0 to 2 have prefabs; other indices get null.
		if( index < 0 || index >= prefabNames.Length) {
			return null;
		}
		
		// The cache array is created on first use, sized to the prefab list.
		if( cacheTeamBonusEffect == null ) {
			cacheTeamBonusEffect = new GameObject[prefabNames.Length];
		}
		
		if(cacheTeamBonusEffect[index] == null) {
			cacheTeamBonusEffect[index] = BundleResource.Load<GameObject>(prefabNames[index]);
		}
		
		return cacheTeamBonusEffect[index];
	}

	public void SetActiveLimitedMainEffect(int dispIndex)
	{
		if( limitedMainEffect == null ) {
			return;
		}
		
		// Same one-hot selection as the team effects, over the limited main slots.
		for (int i = 0; i < limitedMainEffect.Length; ++i) {
			bool sw = false;
			if( i == dispIndex)	{
				sw = true;
			}
			SetLimitedMainEffects(i, sw);
		}
	}

	void SetLimitedMainEffects(int index, bool sw)
	{
		Transform trans = limitedMainEffect[index];
		GameObject obj = trans.gameObject;

		if(sw && trans.childCount == 0) {
			GameObject childObj = GetCacheLimitedBonusEffectRecv(index);
			NGUITools.AddChild(obj, childObj);
		}
		obj.SetActive(sw);
	}
	
	GameObject GetCacheLimitedBonusEffectRecv(int index)
	{
		string[] prefabNames = new string[] {
			"Init/Prefabs/SceneUI/PlayerItem/PlayerItemEffects/Limited01.prefab",
			"Init/Prefabs/SceneUI/PlayerItem/PlayerItemEffects/Limited02.prefab",
			"Init/Prefabs/SceneUI/PlayerItem/PlayerItemEffects/Limited03.prefab",
		};
		if( index < 0 || index >= prefabNames.Length) {
			return null;
		}
		
		if( cacheLimitedBonusEffectRecv == null ) {
			cacheLimitedBonusEffectRecv = new GameObject[prefabNames.Length];
		}
		
		if(cacheLimitedBonusEffectRecv[index] == null) {
			cacheLimitedBonusEffectRecv[index] = BundleResource.Load<GameObject>(prefabNames[index]);
		}
		
		return cacheLimitedBonusEffectRecv[index];
	}
	
	/// <summary>
	/// Turns the single sub effect on or off, instantiating its prefab on first activation.
	/// </summary>
	public void SetLimiteSubEffect(bool sw)
	{
		Transform trans = limitedSubEffect;
		GameObject obj = trans.gameObject;

		if(sw && trans.childCount == 0) {
			GameObject childObj = GetCacheLimitedBonusEffectGive();
			NGUITools.AddChild(obj, childObj);
		}
		obj.SetActive(sw);
	}

	GameObject GetCacheLimitedBonusEffectGive()
	{
		string prefabName = "Init/Prefabs/SceneUI/PlayerItem/PlayerItemEffects/Limited_Sub.prefab";
		
		// Loaded once and cached, like the other effect prefabs.
		if(cacheLimitedBonusEffectGive == null) {
			cacheLimitedBonusEffectGive = BundleResource.Load<GameObject>(prefabName);
		}
		
		return cacheLimitedBonusEffectGive;
	}
}
