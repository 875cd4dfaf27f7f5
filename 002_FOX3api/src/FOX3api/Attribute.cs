/*
 * Nine attribute kinds with explicit values 0 to 8, from XP to CHALLENGE_TICKET; inside FOX3api
 * this name is found before System.Attribute.
 */
using System;

namespace FOX3api
{
	public enum Attribute
	{
		XP = 0,
		STAMINA = 1,
		SCOUT = 2,
		TRAINING = 3,
		FIFA = 4,
		SC = 5,
		EVENT_POINTS = 6,
		LEAGUEID = 7,
		CHALLENGE_TICKET = 8
	}
}
