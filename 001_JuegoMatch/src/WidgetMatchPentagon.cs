/*
 * Instantiates the match pentagon prefab from the bundle under parent. It writes the five primary
 * parameters (pass, dribble, shoot, defense, physical) into its labels as plain numbers.
 */
using UnityEngine;

public class WidgetMatchPentagon : MonoBehaviour
{
	public struct Options
	{
		public KadaiProxy.KadaiManagerPrimaryParameter param;
	}

	public static WidgetMatchPentagon Create(GameObject parent, WidgetMatchPentagon.Options options)
	{
		GameObject resource = Torravan.BundleResource.Load<GameObject>("Prefabs/SceneUI/SceneMatchTop/WidgetMatchPentagon.prefab");
		GameObject go = NGUITools.AddChild(parent, resource);
		go.name = "WidgetMatchPentagon";

		WidgetMatchPentagon instance = go.GetComponent<WidgetMatchPentagon>();
		instance.Init(options);
		return instance;
	}

	private void Init(WidgetMatchPentagon.Options options)
	{
		// Each label is found by its exact child name; a renamed child makes FindChild return
		// null, and the GetComponent call then throws.
		transform.FindChild("LabelPAS").GetComponent<UILabel>().text = options.param.PASS.ToString();
		transform.FindChild("LabelDRI").GetComponent<UILabel>().text = options.param.DRIBBLE.ToString();
		transform.FindChild("LabelSHO").GetComponent<UILabel>().text = options.param.SHOOT.ToString();
		transform.FindChild("LabelDEF").GetComponent<UILabel>().text = options.param.DEFENSE.ToString();
		transform.FindChild("LabelPHY").GetComponent<UILabel>().text = options.param.PHYSICAL.ToString();
	}

	public WidgetMatchPentagon()
	{
	}
}
