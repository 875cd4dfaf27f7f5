using Torravan;
using UnityEngine;

/// <summary>
/// The gacha result's button to draw the next step of a step-up gacha; shows that step and its
/// cost on its labels (step first, then cost).
/// </summary>
public class StepUpGachaNextButton : MonoBehaviour
{
	public static StepUpGachaNextButton Create(GameObject go, SimpleButtonBase.buttonCallBack onPressed)
	{
		SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(go, onPressed, null);
		return GameObjectHelper.TryAddComponent<StepUpGachaNextButton>(go);
	}

	public void SetNextStep(int step, int cost)
	{
		UILabel[] labels = GetComponentsInChildren<UILabel>(true);
		if (labels.Length > 0) labels[0].text = step.ToString();
		if (labels.Length > 1) labels[1].text = cost.ToString();
	}
}
