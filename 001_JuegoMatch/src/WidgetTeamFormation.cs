/*
 * Pooled UI widget that fills twenty formation buttons in a scroller from the formation master
 * data. Clicking a button marks it as the current choice and passes its definition to
 * options.formationPressed. OrigFormationId sets a second highlight with a different image, so one
 * button can show both. Spawn runs Init, which must come before OrigFormationId is set, because
 * the setter reads the id-to-index map. Despawn returns the widget to the pool and clears the
 * current selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetTeamFormation : MonoBehaviour, ISpawnable
{
	private const int NUM_FORMATIONS = 20;
	private const int FORMS_PER_PAGE = 5;
	/// <summary>
	/// Maps a formation definition id to its 1-based button index; for example, the third
	/// definition's id maps to 3, which is button "FormationScroller/Grid/F3".
	/// </summary>
	Dictionary<int, int> FormationIdToIndex;
	/// <summary>
	/// -1 means no current selection, which HighlightFormation ignores.
	/// </summary>
	int curFormationIndex = -1;
	int curFormationId;
	int origFormationId;

	public delegate void ButtonPressed(FOX3api.ConfigFormationDefinition formationDef);

	// Parameters to initialize this class
	public struct Options
	{
		public ButtonPressed formationPressed;
	}
	Options options;

	void ISpawnable.Despawn()
	{
		SpawnPoolUtility.DespawnUI("MainUIPool", transform);
		// Only the current-choice highlight is cleared; the original-formation highlight is left
		// as is.
		HighlightFormation(curFormationIndex, false, false);
		curFormationIndex = -1;
		curFormationId = 0;
	}

	public int OrigFormationId{
		get{return origFormationId;}
		// Moves the original-formation highlight: the old one is switched off if its id is mapped,
		// and the new one is switched on only if its id is mapped.
		set{
			// If the formationId exists, unhighlight it.
			if (FormationIdToIndex.ContainsKey(origFormationId))
			{
				HighlightFormation(FormationIdToIndex[origFormationId], true, false);
			}

			// If the formationId exists, highlight it.
			if (FormationIdToIndex.ContainsKey(value))
			{
				HighlightFormation(FormationIdToIndex[value], true, true);
			}

			origFormationId = value;
		}
	}

	public static WidgetTeamFormation Spawn(Transform parent, Options options)
	{
		ProfilerUtility.BeginSample("WidgetTeamFormation.Spawn");

		string prefabPath = "Init/Prefabs/SceneUI/SceneTeamDeck/WidgetTeamFormation.prefab";

		GameObject prefab = Torravan.BundleResource.Load<GameObject>(prefabPath);

		Transform spawnedTransform = SpawnPoolUtility.SpawnUI("MainUIPool", prefab, parent);
		GameObject go = spawnedTransform.gameObject;
		go.name = "WidgetTeamFormation";
		// Spawned inactive and placed off to the side; showing it is left to the caller.
		go.SetActive(false);
		go.transform.localPosition = new Vector2(0f,-900f);
		
		WidgetTeamFormation widget = spawnedTransform.GetComponent<WidgetTeamFormation>();
		widget.Init(options);

		ProfilerUtility.EndSample();
		return widget;
	}

	public void Init(Options options)
	{
		this.options = options;
		var formationScroller = transform.FindChild("FormationScroller").gameObject;
		var scroller = formationScroller.GetComponent<Scroller>();
		ServerMasterDatabase masterdata = ServerMasterData.GetDatabase();

		//check data
		FormationIdToIndex = new Dictionary<int, int>();
		List<Torravan.SimpleSpriteButton> buttonList = new List<Torravan.SimpleSpriteButton>();
		// Button F<count> takes definition [count - 1], so the master data must hold at least
		// NUM_FORMATIONS definitions.
		for(int count = 1; count <= NUM_FORMATIONS; count ++)
		{
			GameObject obj = GetFormationButton(count);

			//获取阵型Masterdata
			FOX3api.ConfigFormationDefinition def = masterdata.ConfigFormation.configFormationDefinition[count - 1];

			//字库名称
			string spriteName = "TeamFormation_Formation" + count;

			//图片资源
			UISprite sprite = obj.transform.Find("Button").GetComponent<UISprite>();
			UIButton button = obj.transform.Find("Button").GetComponent<UIButton>();
			sprite.spriteName = spriteName;
			button.normalSprite = spriteName;
			button.pressedSprite = spriteName;

			//添加按钮
            FormationIdToIndex.Add(def.id, count);

            // The definition is stored as the click parameter and comes back as the object cast in
            // OnClickFormation.
            Torravan.SimpleSpriteButton myButton = Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>(obj, OnClickFormation, def);
            myButton.SetLabel(def.name);

            buttonList.Add(myButton);

		}

		scroller.Init(buttonList);
	
	}

	private GameObject GetFormationButton(int formationIndex)
	{
		string obj = "FormationScroller/Grid/F" + formationIndex.ToString();
		GameObject button = transform.FindChild(obj).gameObject;
		return button;
	}
	
	public void OnClickFormation(object param)
	{

		FOX3api.ConfigFormationDefinition formationDef = (FOX3api.ConfigFormationDefinition)param;

		// If the current formationId is being pressed, ignore the action.
		if(formationDef.id == curFormationId)
		{
			return;
		}

		// Button ids are the ones Init put in the map, so this lookup finds them.
		int atkFormationIndex = FormationIdToIndex[formationDef.id];

		// Remove highlight for the previous formation
		HighlightFormation( curFormationIndex, false, false);

		// Highlight the formation
		HighlightFormation(atkFormationIndex, false, true);

		curFormationIndex = atkFormationIndex;
		curFormationId = formationDef.id;

		if (options.formationPressed != null)
		{
			options.formationPressed(formationDef);
		}

	}

	/// <summary>
	/// Original and current highlights use separate child images ("select_color01" and
	/// "select_color02"), so both can be lit on the same button.
	/// </summary>
	private void HighlightFormation(int formationIndex, bool isOriginalFormation, bool isActive)
	{
		string type;
		if (isOriginalFormation)
		{
			type = "select_color01";
		}
		else
		{
			type = "select_color02";
		}

		if (formationIndex < 0) {
			return;
		}

		GameObject obj = GetFormationButton(formationIndex);
		GameObject select_img = obj.transform.FindChild(type).gameObject;
		select_img.SetActive( isActive );
	}

}
