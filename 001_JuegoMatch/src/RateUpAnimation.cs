/*
 * Holds rate-up animators and three digit sprites, and displays a value by renaming those sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class RateUpAnimation : MonoBehaviour
{
	[SerializeField] private List<Animator> animators = new List<Animator>();
	[SerializeField] private List<UISprite> numbers = new List<UISprite>();

	public List<Animator> GetRateUpAnimations()
	{
		return animators;
	}

	public void SetPotentialRateUpValue(int value)
	{
		// For 125, the sprites become Number5, Number2 and Number1, with numbers[0] holding the
		// ones digit.
		int lowest = value % 10;
		int mid = (value / 10) % 10;
		int highest = value / 100;
		
		numbers[0].spriteName = "Number" + lowest;
		numbers[1].spriteName = "Number" + mid;
		numbers[2].spriteName = "Number" + highest;
	}	
}
