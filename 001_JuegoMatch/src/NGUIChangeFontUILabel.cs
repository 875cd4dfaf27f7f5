/*
 * Swaps a TrueType UILabel's font for the one Menu.FontSelect returns for fontType, in both Awake
 * and Start.
 */
using UnityEngine;
using Torravan;

[DisallowMultipleComponent()]
public class NGUIChangeFontUILabel : MonoBehaviour
{
	public Menu.FontSelect.FontType					fontType;

	void Awake()
	{
		SetFontFromSelectFont();
	}

	void Start()
	{
		SetFontFromSelectFont();
	}

	private void SetFontFromSelectFont()
	{
		UILabel label = GetComponent<UILabel>();
		if(label != null && label.trueTypeFont != null)
		{
			Font font = Menu.FontSelect.GetNowFont(fontType);
			if(font != null)
			{
				label.trueTypeFont = font;
				
				//@unity4注意 変更後、UILabelが表示されないので、下記のif
				string buf = label.text;
				// Setting another text and then the original one makes the label take a text
				// change while still showing the same words.
				label.text = "-";
				label.text = buf;
			}
			else
			{
				DebugUtils.LogWarning("No font: "+fontType.ToString(), DebugUtils.Hockey.SEND_NEVER);
			}
		}
	}
}
