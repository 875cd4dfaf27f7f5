/*
 * Lets the player split unspent candy bonus points across five primary parameters. Init loads the
 * local player, spawns the player image, sets the step size from the slider and wires a plus and
 * minus button for each parameter editor. Each click moves up to one step between the remaining
 * pool and that parameter's share. UpdatePoints then refreshes the labels, the tactic icon, the
 * level texture color and the skill pentagon preview. It also tells OnChangeButtonState whether
 * any points are assigned.
 */
using UnityEngine;
using FOX3api;
using Torravan;
using System;
using System.Collections.Generic;


public class WidgetPlayerCandyRebirthEdit : MonoBehaviour
{
	[SerializeField] private GameObject playerImageObject;
	[SerializeField] private SkillsPentagon pentagon;
	[SerializeField] private UISlider pointSlider;
	[SerializeField] private WidgetCommonTeamTypeIcon widgetCommonTeamTypeIcon;
	[SerializeField] private GameObject[] parameterEditors;
	[SerializeField] private UILabel totalPoint;
	[SerializeField] private UITexture currentLevelTexture; 

    public Action<bool> OnChangeButtonState;

	private FOX3api.Player player;
	private PlayerItemBig playerItemBig;

	/// <summary>
	/// This index order ties together distributionPoints, the serialized parameterEditors and the
	/// button arguments.
	/// </summary>
	private static readonly ConfigPlayerPrimaryParameter[] PRIMARY_PARAMETERS = { ConfigPlayerPrimaryParameter.HP, 
                                                                          ConfigPlayerPrimaryParameter.ATK, 
                                                                          ConfigPlayerPrimaryParameter.DEFENSE, 
                                                                          ConfigPlayerPrimaryParameter.SPEED, 
                                                                          ConfigPlayerPrimaryParameter.SP };
	/// <summary>
	/// These are the step sizes the slider selects between: 100, 500 or 1000 points per click.
	/// </summary>
	private static readonly int[] UNITS = { 100, 500, 1000 };

	/// <summary>
	/// baseTotalPoint is the unspent bonus at Init, and currentTotalPoint is what remains.
	/// currentTotalPoint plus the sum of distributionPoints always equals baseTotalPoint.
	/// </summary>
	private int baseTotalPoint;
	private int currentTotalPoint;
	private int unit;

	private int[] distributionPoints = new int[5];

	public void Init(int inventoryId)
	{
		player = SingletonMono<PlayerProxy>.instance.GetLocalPlayer(inventoryId);

		// Any image from an earlier Init is returned to the pool before a new one is spawned.
		SpawnPoolUtility.SafeDespawnSpawnable(ref playerItemBig);
		playerItemBig = PlayerItemBig.Spawn(playerImageObject, player, true, default(Vector2));

		pointSlider.value = 0f;
		pointSlider.onChange.Add(new EventDelegate(OnUnitChange));
		// Called directly so that unit is set before any click, matching the slider reset to 0
		// (100 per click).
		OnUnitChange();

		SingletonMono<PlayerItemTextureLoader>.instance.GetRebirthCountTexture(player.candyRebirths,(texture)=>{
			currentLevelTexture.mainTexture = texture;
		});

		baseTotalPoint = player.candyBonusPointLeft;
		currentTotalPoint = baseTotalPoint;

		pentagon.Init();
		pentagon.PentagonColor2 = Color.white;

		pentagon.SetParameters(player.parameters);

		ResetPoints();
		InitButtons();
		UpdateUI();
	}

	public void ResetPoints()
	{
		for (var i = 0; i < distributionPoints.Length; i++)
		{
			distributionPoints[i] = 0;
		}

		currentTotalPoint = baseTotalPoint;

		UpdatePoints();
	}

	public Dictionary<ConfigPlayerPrimaryParameter, int> GetDistributionPoints()
	{
		Dictionary<ConfigPlayerPrimaryParameter, int> returnDictionary = new Dictionary<ConfigPlayerPrimaryParameter, int>();
		for (var i = 0; i < distributionPoints.Length; i++)
		{
			if (distributionPoints[i] > 0)
			{
				// Only positive shares are included, so an untouched distribution yields an empty
				// dictionary.
				returnDictionary[PRIMARY_PARAMETERS[i]] = distributionPoints[i];
			}
		}
		return returnDictionary;
	}

	private void InitButtons()
	{
		for (var i = 0; i < parameterEditors.Length; i++)
		{
			var parameterEditor = parameterEditors[i];

			var plusGO = parameterEditor.transform.FindChild("ButtonPlus").gameObject;
			var minusGO = parameterEditor.transform.FindChild("ButtonMinus").gameObject;

			// The parameter is passed as the callback argument, and OnClickPlus and OnClickMinus
			// cast it back to find the index.
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(
				plusGO, OnClickPlus, PRIMARY_PARAMETERS[i]);

			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(
				minusGO, OnClickMinus, PRIMARY_PARAMETERS[i]);
		}
	}

	private void UpdateUI()
	{
		UpdatePoints();
	}

	private void UpdatePoints()
	{
		totalPoint.text = currentTotalPoint.ToString();
		for (var i = 0; i < parameterEditors.Length; i++)
		{
			var parameterEditor = parameterEditors[i];
			var displayPoint = parameterEditor.transform.FindChild("CandyRebirthPoint").gameObject.GetComponent<UILabel>();

			displayPoint.text = distributionPoints[i].ToString();
		}

        if (OnChangeButtonState != null)
        {
            OnChangeButtonState(hasDistributionPoints());
        }

		var tactic = PlayerProxy.GetPlayerTactic(player, GetDistributionPoints());
		widgetCommonTeamTypeIcon.Setup(tactic);

		var typeColor = PlayerProxy.GetTypeColor(tactic);
		currentLevelTexture.color = typeColor;

		var distributionPoint = GetDistributionPoints();
		var playerStats = new PlayerStats();
		// The distributed points are added to a copy of the player's parameters, so the pentagon
		// previews the result without changing the player.
		playerStats.parameters = new Dictionary<ConfigPlayerPrimaryParameter, int>(player.parameters.parameters);
		foreach (var parameter in distributionPoint.Keys)
		{
			playerStats.parameters[parameter] += distributionPoint[parameter];
		}

		pentagon.SetParametersCompare(player.parameters, playerStats);
	}

	private bool hasDistributionPoints()
	{
		for (var i = 0; i < parameterEditors.Length; i++)
		{
			if (distributionPoints[i] > 0)
			{
				return true;
			}
		}
		return false;
	}

	private void OnUnitChange()
	{
		// This is one step's width as a fraction of the slider. With 3 steps it is 0.333, so
		// values 0, 0.5 and 1 map to 100, 500 and 1000.
		var numberOfSteps = 1f / ((float)pointSlider.numberOfSteps);
		var index = 0;
		if (pointSlider.value < numberOfSteps)
		{
			index = 0;
		}
		else if (pointSlider.value > (numberOfSteps * 2))
		{
			index = 2;
		}
		else
		{
			index = 1;
		}

		unit = UNITS[index];
	}

	private int GetListIndex(ConfigPlayerPrimaryParameter parameter)
	{
		for (var i = 0; i < PRIMARY_PARAMETERS.Length; i++)
		{
			if (PRIMARY_PARAMETERS[i] == parameter)
			{
				return i;
			}
		}

		// An unknown parameter falls back to index 0, which is HP.
		return 0;
	}

	private void OnClickPlus(object param)
	{
		var parameter = (ConfigPlayerPrimaryParameter)(int)param;
		var index = GetListIndex(parameter);
		// A full step is taken only when more than one step remains; otherwise the whole remainder
		// goes in. For example, 300 left with a 500 step adds 300 and empties the pool.
		if (currentTotalPoint > unit)
		{
			distributionPoints[index] += unit;
			currentTotalPoint -= unit;
		}
		else
		{
			distributionPoints[index] += currentTotalPoint;
			currentTotalPoint = 0;
		}

		UpdatePoints();
	}

	private void OnClickMinus(object param)
	{
		var parameter = (ConfigPlayerPrimaryParameter)(int)param;
		var index = GetListIndex(parameter);
		// Mirrors plus by returning either a full step or the whole share, so a share never goes
		// below 0.
		if (distributionPoints[index] > unit)
		{
			currentTotalPoint += unit;
			distributionPoints[index] -= unit;
		}
		else
		{
			currentTotalPoint += distributionPoints[index];
			distributionPoints[index] = 0;
		}

		UpdatePoints();
	}

    private void SetCurrentLevelTexture(Texture2D texture)
    {
        currentLevelTexture.mainTexture = texture;
    }
}
