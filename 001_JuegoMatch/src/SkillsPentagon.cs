/*
 * Draws one or two radar-chart pentagons of five primary player parameters and fills the matching
 * value labels, difference labels and per-parameter highlight sprites. Init must run first: it
 * finds fixed child paths, caches them in dictionaries keyed by parameter, colours both charts and
 * creates the bonus stores. Every other method indexes those dictionaries. SetParameters shows one
 * set of values. The compare variants also store a second set, show either the difference or both
 * raw values, and switch the second chart on at the end of a frame. maxValue is reloaded from
 * server master config per parameter and raised by the second values before DrawPentagons hands
 * both value maps to the charts. Bonus text methods keep a running total for each side and animate
 * labels through NumberChangingAnimation.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FOX3api;
using Torravan;

[ExecuteInEditMode]
public class SkillsPentagon : MonoBehaviour
{
	/// <summary>
	/// Holds the sprites and objects around one parameter's name. Init fills it from children named
	/// Line, BaseColor and Effect. DispOff checks each member before touching it, so a missing
	/// child is tolerated there.
	/// </summary>
	public class ParameterObject
	{
		public UISprite paramString;
		public GameObject line;
		public UISprite baseColor;
		public GameObject effect;
		
		public void DispOff()
		{
			if (line) line.SetActive(false);
			if (baseColor) baseColor.color = NormalBaseColor;
			if (effect) effect.SetActive(false);
		}
		
		/// <summary>
		/// Builds the sprite name from the object's own name: an object named "Pas" gets
		/// "Pentagon_Pas" or "Pentagon_PasBlack".
		/// </summary>
		public void SetBlackName(bool flag)
		{
			if (flag)
				paramString.spriteName = "Pentagon_" + paramString.name + "Black";
			else
				paramString.spriteName = "Pentagon_" + paramString.name;
		}
	}
	
	/// <summary>
	/// Chooses which configured maximum, player or deck, scales the charts.
	/// </summary>
	public enum PentagonMode
	{
		FOR_PLAYER,
		FOR_DECK,
	}
	
	/// <summary>
	/// Diff shows the coloured absolute difference with a triangle marker, and puts "+" on bonus
	/// text. NoDiff shows both raw values in the two side colours.
	/// </summary>
	public enum PentagonDiffMode
	{
		Diff,
		NoDiff,
	}

	/// <summary>
	/// Default duration for animated bonus text.
	/// </summary>
	private const float ANIMATE_TIME = 0.5f;
	private const int LABEL_DEPTH = 16;
	
	private readonly Color NormalColor = Color.white;
	private readonly Color GoodColor   = Color.green;
	private readonly Color BadColor    = Color.red;
	/// <summary>
	/// Static so that the nested ParameterObject, which holds no reference to the pentagon, can use
	/// it in DispOff.
	/// </summary>
	private static readonly Color NormalBaseColor = new Color32(100, 100, 100, 255);
	/// <summary>
	/// Each of these aliases returns one of the three public side colours below.
	/// </summary>
	public Color NoDiffColor1 { get { return playerColor; } }
	public Color NoDiffColor2 { get { return opponentColor; } }
	public Color CompareColor1 { get { return playerColor; } }
	public Color CompareColor2 { get { return opponentColor; } }
	public Color BaseColor { get { return playerColor; } }
	public Color BaseColorOpponent { get { return opponentColor; } }
	public Color BaseColorFriend { get { return friendColor; } }
	public Color BonusColor { get { return friendColor; } }

	/// <summary>
	/// Setters go through SetRadarColor, so assigning a colour also gives the fill commonAlpha.
	/// </summary>
	public Color PentagonColor1 { get { return radarChartTexture01.lineColor; } set { SetRadarColor(radarChartTexture01, value); } }
	public Color PentagonColor2 { get { return radarChartTexture02.lineColor; } set { SetRadarColor(radarChartTexture02, value); } }

	public Color beforeColor = new Color32(0, 117, 255, 255);
	public Color afterColor = new Color32(13, 201, 248, 255);
	public Color playerColor = Color.blue;
	public Color opponentColor = Color.red;
	public Color friendColor = Color.green;
	/// <summary>
	/// Alpha used for each chart's filled area; the outline keeps the full colour.
	/// </summary>
	[Range(0, 1)] public float commonAlpha = 0.5f;

	public PentagonMode mode = PentagonMode.FOR_PLAYER;
	public PentagonDiffMode diffMode = PentagonDiffMode.Diff;

	/// <summary>
	/// The pass label sits here in compare mode and 15 units lower otherwise: 130.3 becomes 115.3.
	/// </summary>
	public Vector3 initPassValuePosition = new Vector3(0, 130.3f, 0);
	
	private GameObject radarChart01 = null;
	private GameObject radarChart02 = null;
	private RadarChartTexture radarChartTexture01 = null;
	private RadarChartTexture radarChartTexture02 = null;

	private GameObject passValue;
	private Vector3 passValueNormalPosition;
	private Vector3 passValueDifferentPosition;

	private Dictionary<ConfigPlayerPrimaryParameter, GameObject> paramTriangle = new Dictionary<ConfigPlayerPrimaryParameter, GameObject>();
	private Dictionary<ConfigPlayerPrimaryParameter, UILabel> paramDiffLabel = new Dictionary<ConfigPlayerPrimaryParameter, UILabel>();
	private Dictionary<ConfigPlayerPrimaryParameter, float> paramValues01 = new Dictionary<ConfigPlayerPrimaryParameter, float>();
	/// <summary>
	/// Written only in compare mode, so entries from an earlier comparison stay until overwritten.
	/// </summary>
	private Dictionary<ConfigPlayerPrimaryParameter, float> paramValues02 = new Dictionary<ConfigPlayerPrimaryParameter, float>();
	private Dictionary<ConfigPlayerPrimaryParameter, ParameterObject> paramObject = new Dictionary<ConfigPlayerPrimaryParameter, ParameterObject>();

	/// <summary>
	/// Value that maps to the chart's outer edge. Both charts receive it, so their shapes share one
	/// scale.
	/// </summary>
	public float maxValue;

	/// <summary>
	/// Running bonus totals per side: the true key is the user and the false key is the other side.
	/// </summary>
	private Dictionary<bool, PlayerStats> bonusStats;

	private void Awake()
	{
	}

	public void Init()
	{
		// FindChild gives null for a missing path and .gameObject then throws, so the prefab must
		// contain every path used here. The second chart starts hidden until a comparison enables
		// it.
		radarChart01 = transform.FindChild("RadarChartTexture01").gameObject;
		radarChart02 = transform.FindChild("RadarChartTexture02").gameObject;
		radarChartTexture01 = radarChart01.GetComponent<RadarChartTexture>();
		radarChartTexture02 = radarChart02.GetComponent<RadarChartTexture>();
		radarChartTexture02.gameObject.SetActive(false);

		passValue = transform.FindChild("Labels/passValue").gameObject;
		passValueDifferentPosition = initPassValuePosition;
		passValueNormalPosition = initPassValuePosition + new Vector3(0, -15, 0);
		passValue.transform.localPosition = passValueNormalPosition;

		paramTriangle[ConfigPlayerPrimaryParameter.SHOOT]   = transform.FindChild("Labels/shootValueDiff/triangle").gameObject;
		paramTriangle[ConfigPlayerPrimaryParameter.PASS]    = transform.FindChild("Labels/passValueDiff/triangle").gameObject;
		paramTriangle[ConfigPlayerPrimaryParameter.DEFENSE] = transform.FindChild("Labels/defenseValueDiff/triangle").gameObject;
		paramTriangle[ConfigPlayerPrimaryParameter.PHYSICAL]= transform.FindChild("Labels/physicalValueDiff/triangle").gameObject;
		paramTriangle[ConfigPlayerPrimaryParameter.DRIBBLE] = transform.FindChild("Labels/dribbleValueDiff/triangle").gameObject;

		paramDiffLabel[ConfigPlayerPrimaryParameter.SHOOT]   = transform.FindChild("Labels/shootValueDiff").gameObject.GetComponent<UILabel>();
		paramDiffLabel[ConfigPlayerPrimaryParameter.PASS]    = transform.FindChild("Labels/passValueDiff").gameObject.GetComponent<UILabel>();
		paramDiffLabel[ConfigPlayerPrimaryParameter.DEFENSE] = transform.FindChild("Labels/defenseValueDiff").gameObject.GetComponent<UILabel>();
		paramDiffLabel[ConfigPlayerPrimaryParameter.PHYSICAL]= transform.FindChild("Labels/physicalValueDiff").gameObject.GetComponent<UILabel>();
		paramDiffLabel[ConfigPlayerPrimaryParameter.DRIBBLE] = transform.FindChild("Labels/dribbleValueDiff").gameObject.GetComponent<UILabel>();

		// Writes "0" into these difference labels and places their triangles against that text.
		SetParamTrianglePosition(ConfigPlayerPrimaryParameter.PASS, 0);
		SetParamTrianglePosition(ConfigPlayerPrimaryParameter.DEFENSE, 0);
		SetParamTrianglePosition(ConfigPlayerPrimaryParameter.DRIBBLE, 0);

		// The values are child object names. SetBlackName also builds sprite names from them.
		Dictionary<ConfigPlayerPrimaryParameter, string> paramIndex  = new Dictionary<ConfigPlayerPrimaryParameter, string>(){
			{ConfigPlayerPrimaryParameter.PASS, "Pas"},
			{ConfigPlayerPrimaryParameter.DEFENSE, "Def"},
			{ConfigPlayerPrimaryParameter.DRIBBLE, "Dri"},
			{ConfigPlayerPrimaryParameter.PHYSICAL, "Phy"},
			{ConfigPlayerPrimaryParameter.SHOOT, "Sho"},
		};

		foreach (var kvp in paramIndex)
		{
			var key = kvp.Value;
			var paramTr = transform.FindChild(key);

			var pObj = new ParameterObject();
			pObj.paramString = paramTr.gameObject.GetComponent<UISprite>();
			// Children are matched by name, and any other child is ignored. Line and Effect start
			// hidden, and BaseColor starts shown in grey.
			for (int i = 0; i < paramTr.childCount; ++i)
			{
				var child = paramTr.GetChild(i);
				if (!child) continue;
				switch (child.name)
				{
				case "Line":
					pObj.line = child.gameObject;
					child.gameObject.SetActive(false);
					break;
				case "BaseColor":
					pObj.baseColor = child.gameObject.GetComponent<UISprite>();
					pObj.baseColor.color = NormalBaseColor;
					child.gameObject.SetActive(true);
					break;
				case "Effect":
					pObj.effect = child.gameObject;
					child.gameObject.SetActive(false);
					break;
				}
			}
			paramObject[kvp.Key] = pObj;
		}

		SetRadarColor(radarChartTexture01, playerColor);
		SetRadarColor(radarChartTexture02, opponentColor);

		// Draws both charts from the value maps, which are still empty at this point.
		DrawPentagons(false);

		// Each side starts with an empty map, so the first bonus for a parameter animates from 0.
		bonusStats = new Dictionary<bool, PlayerStats>()
		{
			{true, new PlayerStats() {
					parameters = new Dictionary<ConfigPlayerPrimaryParameter, int>()
				}
			},
			{false, new PlayerStats() {
					parameters = new Dictionary<ConfigPlayerPrimaryParameter, int>()
				}
			}
		};
	}

	/// <summary>
	/// Writes the absolute value, then places the triangle 4 units left of the printed text. PASS
	/// centres on the text. DEFENSE and PHYSICAL work from the right edge: a local width of 80 with
	/// printed width 20 gives 40 - 20 - 4 = 16. Other parameters only get the text.
	/// </summary>
	private void SetParamTrianglePosition(ConfigPlayerPrimaryParameter param, int value)
	{
		const float FIXED_VALUE = 4f;
		value = Math.Abs(value);
		var label = paramDiffLabel[param];
		label.text = value.ToString();

		float x = 0.0f;
		switch (param)
		{
		case ConfigPlayerPrimaryParameter.PASS:
			x = -label.printedSize.x * 0.5f;
			paramTriangle[param].transform.localPosition = new Vector3(x - FIXED_VALUE, 0, 0);
			break;

		case ConfigPlayerPrimaryParameter.DEFENSE:
		case ConfigPlayerPrimaryParameter.PHYSICAL:
			x = paramDiffLabel[param].localSize.x * 0.5f - label.printedSize.x;
			paramTriangle[param].transform.localPosition = new Vector3(x - FIXED_VALUE, 0, 0);
			break;
		};
	}
	
	/// <summary>
	/// Only keys present in the stats are reset. Passing -1 as the second value sends
	/// SetParametersValue down its single-chart branch.
	/// </summary>
	public void SetParameters(PlayerStats playerStats)
	{
		DebugUtils.Assert(playerStats != null && playerStats.parameters != null, "player stats cannot be null");

		foreach (var parameterType in playerStats.parameters.Keys)
		{
			paramObject[parameterType].DispOff();
			paramObject[parameterType].SetBlackName(false);
			SetParametersValue(parameterType, playerStats.parameters[parameterType], -1, false);
		}

		DrawPentagons(false);
	}

	/// <summary>
	/// playerStats2 must hold every key of playerStats1, or the lookups throw. isReverseDepth swaps
	/// the two charts' depths before drawing.
	/// </summary>
	public void SetParametersCompare(PlayerStats playerStats1, PlayerStats playerStats2, bool isShowDiff = true, bool isReverseDepth = false)
	{
		DebugUtils.Assert(playerStats1 != null && playerStats1.parameters != null, "player 1 stats cannot be null");
		DebugUtils.Assert(playerStats2 != null && playerStats2.parameters != null, "player 2 stats cannot be null");

		foreach (var parameterType in playerStats1.parameters.Keys)
		{
			paramObject[parameterType].DispOff();
			paramObject[parameterType].SetBlackName(false);
			paramTriangle[parameterType].SetActive(isShowDiff);
			SetParametersValue(parameterType, playerStats1.parameters[parameterType], playerStats2.parameters[parameterType], isShowDiff);
		}
		foreach (var parameterType in playerStats1.parameters.Keys)
			maxValue = Math.Max(playerStats2.parameters[parameterType], maxValue);
		DrawPentagons(isReverseDepth);
	}

	/// <summary>
	/// Highlights the winner of each parameter. If the first side is higher, its effect shows, the
	/// base takes PentagonColor1 and the name turns black. If it is lower, the line shows and the
	/// base takes PentagonColor2. A tie leaves everything off. Unlike DispOff, this indexes effect,
	/// line and baseColor directly, so those children must exist.
	/// </summary>
	public void SetParametersCompareAnimation(PlayerStats playerStats1, PlayerStats playerStats2, bool isShowDiff = true)
	{
		DebugUtils.Assert(playerStats1 != null && playerStats1.parameters != null, "player 1 stats cannot be null");
		DebugUtils.Assert(playerStats2 != null && playerStats2.parameters != null, "player 2 stats cannot be null");

		foreach (var parameterType in playerStats1.parameters.Keys)
		{
			paramObject[parameterType].DispOff();
			paramObject[parameterType].SetBlackName(false);
			var po = paramObject[parameterType];
			if (playerStats1.parameters[parameterType] > playerStats2.parameters[parameterType])
			{
				po.effect.SetActive(true);
				po.baseColor.gameObject.SetActive(true);
				po.baseColor.color = PentagonColor1;
				po.SetBlackName(true);
			}
			if (playerStats1.parameters[parameterType] < playerStats2.parameters[parameterType])
			{
				po.line.SetActive(true);
				po.baseColor.gameObject.SetActive(true);
				po.baseColor.color = PentagonColor2;
			}
			paramTriangle[parameterType].SetActive(isShowDiff);
			SetParametersValue(parameterType, playerStats1.parameters[parameterType], playerStats2.parameters[parameterType], isShowDiff);
		}
		foreach (var parameterType in playerStats1.parameters.Keys)
			maxValue = Math.Max(playerStats2.parameters[parameterType], maxValue);

		DrawPentagons();
	}

	private void SetParametersValue(ConfigPlayerPrimaryParameter type, int value1, int value2, bool isShowDiff)
	{
		passValue.transform.localPosition = passValueNormalPosition;
		// A second value of zero or less is treated as no comparison: the second chart is hidden
		// and the difference label is blanked.
		var isCompareMode = value2 > 0;
		// This resets maxValue from config on every parameter; the compare callers raise it again
		// over every second value before DrawPentagons runs.
		SetMaxValueForPentagon(type);
		paramValues01[type] = value1;
		if (isCompareMode)
		{
			maxValue = Math.Max(value2, maxValue);
			paramValues02[type] = value2;
			passValue.transform.localPosition = passValueDifferentPosition;
		}

		if (isCompareMode)
		{
			if (diffMode == PentagonDiffMode.Diff)
			{
				// Positive means the second side is higher: 50 against 70 shows "20" in green, and
				// 50 against 30 shows "20" in red.
				var diff = value2 - value1;
				var diffStr = Mathf.Abs(diff).ToString();
				if (isShowDiff == false) diffStr = string.Empty;

				SetParametersText(type, value1.ToString(), false, NormalColor);

				var color = NormalColor;
				if (diff < 0) color = BadColor;
				else if (diff > 0) color = GoodColor;
				SetParametersText(type, diffStr.ToString(), true, color);

				if (isShowDiff) SetParamTrianglePosition(type, Mathf.Abs(diff));
			}
			else
			{
				SetParametersText(type, value1.ToString(), false, NoDiffColor1);
				SetParametersText(type, value2.ToString(), true, NoDiffColor2, false);
			}

			// StartCoroutine cannot run on an inactive object, so in that case the second chart
			// keeps its current active state.
			if (gameObject.activeInHierarchy)
				StartCoroutine(LazyChartEnable());
		}
		else
		{
			radarChart02.SetActive(false);
			SetParametersText(type, value1.ToString(), false, NormalColor);
			SetParametersText(type, string.Empty, true, NormalColor);
		}
	}

	/// <summary>
	/// Waits until the frame ends before showing the second chart. Each compare-mode parameter
	/// starts its own copy, so a five-parameter call starts five.
	/// </summary>
	private IEnumerator LazyChartEnable()
	{
		yield return new WaitForEndOfFrame();
		radarChart02.SetActive(true);
	}

	/// <summary>
	/// Picks the player or deck maximum from master data according to mode. The type argument does
	/// not affect the result.
	/// </summary>
	private void SetMaxValueForPentagon(ConfigPlayerPrimaryParameter type)
	{
		var database = ServerMasterData.GetDatabase();
		if (mode == PentagonMode.FOR_PLAYER)
			maxValue = database.ConfigGame.configClientParams.maxPlayerParameter;
		else
			maxValue = database.ConfigGame.configClientParams.maxDeckParameter;

		if (maxValue < 1 ) maxValue = 1; // can't be zero. NaN cause weird RadarChartTexture! Do not remove! 
	}
	
	/// <summary>
	/// The user side writes the plain value label, and the other side writes the "Diff" label. When
	/// animated, a counter on the label runs without thousands grouping. When not, any counter is
	/// removed at once so it cannot overwrite the text on a later frame.
	/// </summary>
	private void SetBonusText(bool isUser, ConfigPlayerPrimaryParameter configPlayerPrimaryParameter, int fromValue, int toValue, bool animated = true, float animateTime = ANIMATE_TIME)
	{
		UILabel pLabel = GetParameterLabel(configPlayerPrimaryParameter.ToString(), !isUser);
		if (animated)
		{
			var nca = NumberChangingAnimation.Create(pLabel.gameObject);
			nca.UseThousands = false;
			nca.UsePlusMarkPrefix = (diffMode == PentagonDiffMode.Diff);
			nca.RunAnimationWithDuration(animateTime, fromValue, toValue);
		}
		else
		{
			string prefix = string.Empty;
			if (diffMode == PentagonDiffMode.Diff)
				prefix = toValue < 0 ? "-" : "+";

			var nca = pLabel.GetComponent<NumberChangingAnimation>();
			if (nca != null)
			{
				nca.enabled = false;
				DestroyImmediate(nca);
			}

			pLabel.text = prefix + toValue.ToString();
		}
	}

	/// <summary>
	/// Replaces the stored total and animates from the previous one: stored 3, set 7 counts 3 to 7.
	/// A first value counts up from 0.
	/// </summary>
	public void SetBonusText(bool isUser, ConfigPlayerPrimaryParameter configPlayerPrimaryParameter, int value, bool animated = true)
	{
		var paramDic = bonusStats[isUser].parameters;
		var originalValue = paramDic.ContainsKey(configPlayerPrimaryParameter) ? paramDic[configPlayerPrimaryParameter] : 0;
		paramDic[configPlayerPrimaryParameter] = value;
		SetBonusText(isUser, configPlayerPrimaryParameter, originalValue, value, animated);
	}

	/// <summary>
	/// Adds to the stored total: stored 3 plus 4 counts 3 to 7, and a first add of 5 counts 0 to 5.
	/// </summary>
	public void AddBonusText(bool isUser, ConfigPlayerPrimaryParameter configPlayerPrimaryParameter, int value, bool animated = true, float animateTime = ANIMATE_TIME)
	{
		var paramDic = bonusStats[isUser].parameters;
		int originalValue = 0;
		if (paramDic.ContainsKey(configPlayerPrimaryParameter))
		{
			originalValue = paramDic[configPlayerPrimaryParameter];
			paramDic[configPlayerPrimaryParameter] += value;
		}
		else
			paramDic[configPlayerPrimaryParameter] = value;
		SetBonusText(isUser, configPlayerPrimaryParameter, originalValue, paramDic[configPlayerPrimaryParameter], animated, animateTime);
	}

	
	/// <summary>
	/// Relies on lower-cased enum names matching child names: SHOOT in compare mode resolves to
	/// "Labels/shootValueDiff".
	/// </summary>
	private UILabel GetParameterLabel(string propertyName, bool isCompare)
	{
		var suffix = "Value";
		var valueName = "Labels/" + propertyName.ToLower() + suffix;
		if (isCompare) valueName += "Diff";
		return gameObject.transform.FindChild(valueName).gameObject.GetComponent<UILabel>();
	}

	private UILabel SetParameterColor(string propertyName, bool isCompare, Color color)
	{
		var pLabel = GetParameterLabel(propertyName, isCompare);
		pLabel.color = color;
		return pLabel;
	}

	/// <summary>
	/// Sets colour, depth and text, then places any "triangle" child by the label's alignment.
	/// Centre alignment puts it half the printed width plus the sprite width to the left. An empty
	/// text hides the triangle. isTriangle false leaves it untouched.
	/// </summary>
	private void SetParametersText(ConfigPlayerPrimaryParameter type, string value, bool isCompare, Color color, bool isTriangle = true)
	{
		const int LABEL_DEPTH = 16;
		string name = type.ToString();

		var pLabel = SetParameterColor(name, isCompare, color);
		pLabel.depth = LABEL_DEPTH;
		pLabel.text = value;

		if (isTriangle)
		{
			var pt = pLabel.transform.FindChild("triangle");
			if (pt != null)
			{
				var textSize = pLabel.printedSize;  // to calculate position

				float x = 0.0f;
				switch (pLabel.alignment)
				{
				case NGUIText.Alignment.Right:
					// pLabel.width is an int, so the halving truncates: a width of 81 gives 40.
					x = pLabel.width / 2 - textSize.x - pt.GetComponent<UISprite>().width;
					break;
				case NGUIText.Alignment.Left:
					x = -(pLabel.width / 2)  - pt.GetComponent<UISprite>().width;
					break;

				case NGUIText.Alignment.Center:
					x = -(textSize.x / 2) - pt.GetComponent<UISprite>().width;
					break;
				}
				pt.GetComponent<UISprite>().depth = LABEL_DEPTH;
				pt.SetLocalPositionX(x);

				pt.gameObject.SetActive(pLabel.text != string.Empty);
			}
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// The reversed case gives each chart the other's initial depth: initial depths 10 and 11
	/// become 11 and 10.
	/// </summary>
	private void DrawPentagons(bool isReverseDepth = false)
	{
		if (isReverseDepth)
		{
			radarChartTexture01.SetDepth(radarChartTexture02.initialDepth);
			radarChartTexture02.SetDepth(radarChartTexture01.initialDepth);
		}
		else
		{
			radarChartTexture01.SetDepth(radarChartTexture01.initialDepth);
			radarChartTexture02.SetDepth(radarChartTexture02.initialDepth);
		}

		var p01 = paramValues01;
		var p02 = paramValues02;
		radarChartTexture01.SetParam(p01, maxValue);
		radarChartTexture02.SetParam(p02, maxValue);
	}

	/// <summary>
	/// boardColor is assigned and then has its alpha changed in place, so the fill keeps the line's
	/// RGB at commonAlpha.
	/// </summary>
	private void SetRadarColor(RadarChartTexture rct, Color color)
	{
		rct.lineColor = color;
		rct.boardColor = color;
		rct.boardColor.a = commonAlpha;
	}
}
