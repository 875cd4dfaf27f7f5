/*
 * Splits long text into several NGUI UILabel children of a parent widget, five lines per label,
 * each created from the given prefab and set to the given font size. The public overloads accept a
 * UIWidget or UIWidgetContainer parent and either a string or an array of lines, and all of them
 * pass into the private chunking method.
 */
using UnityEngine;

namespace Torravan
{
public class NGUILongLabel : MonoBehaviour {
	private const int LineCountPerLabel = 5;

	private static void AddLabel(Transform parent, string[] texts, GameObject labelPrefab, int fontSize) {
		var len = texts.Length;
		var labelCount = Mathf.CeilToInt(len / (float)LineCountPerLabel);
		for (var i = 0; i < labelCount; ++i) {
			var labelIndex = i * LineCountPerLabel;
			var go = NGUITools.AddChild(parent.gameObject, labelPrefab);
			var label = go.GetComponent<UILabel>();
			var startIndex = Mathf.Min(labelIndex, len - 1);
			// Only the last chunk can hold fewer than five lines.
			var count = Mathf.Min(len - labelIndex, LineCountPerLabel);
			label.text = string.Join("\n", texts, startIndex, count);
			label.fontSize = fontSize;
		}
	}

	public static void AddLabel(UIWidgetContainer parent, string text, GameObject labelPrefab, int fontSize) {
		AddLabel(parent.transform, text.Split('\n'), labelPrefab, fontSize);
	}
	
	public static void AddLabel(UIWidget parent, string text, GameObject labelPrefab, int fontSize) {
		AddLabel(parent.transform, text.Split('\n'), labelPrefab, fontSize);
	}
	
	public static void AddLabel(UIWidgetContainer parent, string[] texts, GameObject labelPrefab, int fontSize) {
		AddLabel(parent.transform, texts, labelPrefab, fontSize);
	}
	
	public static void AddLabel(UIWidget parent, string[] texts, GameObject labelPrefab, int fontSize) {
		AddLabel(parent.transform, texts, labelPrefab, fontSize);
	}
}
}
