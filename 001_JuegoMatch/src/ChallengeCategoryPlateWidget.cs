using System;
using FOX3api;
using Torravan;
using UnityEngine;

/// <summary>
/// One challenge story plate of the category select; a tap hands its options back.
/// </summary>
public class ChallengeCategoryPlateWidget : MonoBehaviour
{
	public class Options
	{
		public ConfigChallengeStory story;
		public int index;
		public Action<Options> callback;
	}

	public UIWidget tutorialButton;
	private Options options;

	public void Setup(Options options)
	{
		this.options = options;
		SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(tutorialButton != null ? tutorialButton.gameObject : gameObject, OnClick, null);
	}

	private void OnClick(object param)
	{
		if (options.callback != null)
		{
			options.callback(options);
		}
	}
}
