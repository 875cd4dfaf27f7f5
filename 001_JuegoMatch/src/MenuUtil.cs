/*
 * Static menu helpers that convert division ids to grades and scene names to scene enum values.
 */
using UnityEngine;

using FOX3api;
using Torravan;

public class MenuUtil {
	// static public methods

    static public int ConvertDivisionIdToGrade(int divisionId)
    {
        int max = 10;
        int min = 1;
        int leagueId = 0;
        if (HomeProxy.instance != null)
        {
            leagueId = HomeProxy.instance.SearchLeagueIdFromAllDivisions(divisionId);
            //リーグからdivision数を算出
            var division = HomeProxy.instance.GetLeagueDivision(leagueId);
            if (division != null) { max = division.numberOfDivisions; }
            //リーグの先頭divisionId
            min = HomeProxy.instance.GetDivisionIdOnLeagueTop(leagueId);
        }
        if (min < 0) { min = 1; }
        // Grade counts down from the league's top division: max 10, top id 101 and divisionId 104
        // give 7. Results clamp to 1..max, and without HomeProxy max 10 and min 1 are used.
        int grade = max - (divisionId - min);
        if (grade <= 0) { grade = 1; }
        if (grade > max) { grade = max; }
        return grade;
    }

	static public SceneManager.SceneName ConvertSceneNumberFromName(string name)
	{
		// Exact, case-sensitive name match; no match gives Invalid.
		foreach(SceneManager.SceneName sceneNumber in System.Enum.GetValues(typeof(SceneManager.SceneName)))
		{
			if(name == sceneNumber.ToString())
			{
				return sceneNumber;
			}
		}
		return SceneManager.SceneName.Invalid;
	}
}
