/*
 * Renders one auto-match result row: captain icon, name, points, score text colored by outcome, a
 * team rating colored by user type, and a tactic icon. Setup stores the options and derives the
 * result from home and away scores before filling the widgets, because both the score text and its
 * color read the result field. Tapping the row's button forwards to the callback in the options,
 * if one is set.
 */
using UnityEngine;
using System;
using FOX3api;
using Torravan;

public class WidgetLeagueRankMatchAutoResult : MonoBehaviour {

	[SerializeField] public GameObject buttonObj;
	[SerializeField]public Transform playerIconParent;
	[SerializeField]public UILabel scoreLabel;
	[SerializeField] public UILabel nameLabel;
	[SerializeField] public UILabel pointLabel;
	[SerializeField] public UILabel teamRatingLabel;
	[SerializeField] public WidgetCommonTeamTypeIcon widgetCommonTeamTypeIcon;
	
	[SerializeField] public Color winColor;
	[SerializeField] public Color drawColor;
	[SerializeField] public Color loseColor;
	[SerializeField] public Color myColor;
	[SerializeField] public Color friendColor;
	[SerializeField] public Color otherColor;

	public Options options;
	/// <summary>
	/// Stays Unknown until Setup runs CalcResult.
	/// </summary>
	public ResultType result;
	
	public void Setup(Options options){
		this.options = options;
		CalcResult();
		SetPlayerItem(options.captain);
		this.nameLabel.text = options.name;
		this.pointLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("LeagueRankMatchAutoResult.Widget.Point", new string[]{ options.points.ToString() });
		scoreLabel.color = GetColorResult();
		this.scoreLabel.text = GetTextResult(options.homeScore, options.awayScore);
		teamRatingLabel.color = ToColor (options.userType);
		this.teamRatingLabel.text = options.teamRating.ToString ();
		widgetCommonTeamTypeIcon.Setup (options.tactic,true);

		// The click handler reads onClickCallback at click time and does nothing when it is null.
		SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(this.buttonObj, delegate(object param){
			if (options.onClickCallback != null){
				options.onClickCallback();
			}
		});
	}
	
	/// <summary>
	/// The result is judged from the home side's view: 3-1 is Win, 1-1 is Draw and 0-2 is Lose.
	/// Exactly one branch matches any pair of scores.
	/// </summary>
	private void CalcResult(){
		if (options.homeScore == options.awayScore){
			result = ResultType.Draw;
		}
		else if (options.homeScore > options.awayScore){
			result = ResultType.Win;
		}
		else if (options.homeScore < options.awayScore){
			result = ResultType.Lose;
		}
	}
	
	/// <summary>
	/// Every case formats the same Score text from a prefix and both scores; the default case,
	/// reached for Unknown, uses the Lose prefix.
	/// </summary>
	private string GetTextResult(int homeScore, int awayScore){
		string prefix = string.Empty;
		switch (result) {
		case ResultType.Win:
			prefix = SingletonMono<LocalizationProxy>.instance.GetKey ("LeagueRankMatchAutoResult.Widget.Win");
			return SingletonMono<LocalizationProxy>.instance.GetKey("LeagueRankMatchAutoResult.Widget.Score", 
			                                                        new string[]{prefix, homeScore.ToString(), awayScore.ToString()});
			
		case ResultType.Lose:
			prefix = SingletonMono<LocalizationProxy>.instance.GetKey("LeagueRankMatchAutoResult.Widget.Lose");
			return SingletonMono<LocalizationProxy>.instance.GetKey("LeagueRankMatchAutoResult.Widget.Score", 
			                                                        new string[]{prefix, homeScore.ToString(), awayScore.ToString()});
		case ResultType.Draw:
			prefix = SingletonMono<LocalizationProxy>.instance.GetKey("LeagueRankMatchAutoResult.Widget.Draw");
			return SingletonMono<LocalizationProxy>.instance.GetKey("LeagueRankMatchAutoResult.Widget.Score", 
			                                                        new string[]{prefix, homeScore.ToString(), awayScore.ToString()});
		default:
			prefix = SingletonMono<LocalizationProxy>.instance.GetKey("LeagueRankMatchAutoResult.Widget.Lose");
			return SingletonMono<LocalizationProxy>.instance.GetKey("LeagueRankMatchAutoResult.Widget.Score", 
			                                                        new string[]{prefix, homeScore.ToString(), awayScore.ToString()});
		}
	}

	/// <summary>
	/// Unknown is shown with the lose color.
	/// </summary>
	private Color GetColorResult()
	{
		switch (result) 
		{
		case ResultType.Win:
			return winColor;
			
		case ResultType.Lose:
			return loseColor;
		case ResultType.Draw:
			return drawColor;
		default:
			
			return loseColor;
		}

	}
	
	private void SetPlayerItem(SimplePlayer captain){
		var player = PlayerAPIUtility.ConvertSimplePlayerToPlayer(captain);
		// Existing children are removed first, so calling Setup again replaces the icon instead of
		// adding a second one.
		GameObjectHelper.DestroyAllChildren (this.playerIconParent);
		PlayerItem item = PlayerItem.Create (this.playerIconParent.gameObject, player);
		item.SetTapMode (PlayerListWindow.TapMode.NONE);
	}
	
	/// <summary>
	/// Opponent and Other share otherColor. An unknown value asserts and returns new Color(), which
	/// is fully transparent black.
	/// </summary>
	private Color ToColor(LeagueRankUserTypes userType){
		switch (userType) {
		case LeagueRankUserTypes.User:
			return this.myColor;
		case LeagueRankUserTypes.Opponent:
			return this.otherColor;
		case LeagueRankUserTypes.Friend:
			return this.friendColor;
		case LeagueRankUserTypes.Other:
			return this.otherColor;
		default:
			DebugUtils.Assert (false, "Unknown user type: type=" + userType, DebugUtils.Hockey.SEND_ALWAYS);
			return new Color();
		}
	}

	
	/// <summary>
	/// Unknown is the default value, held until CalcResult runs.
	/// </summary>
	public enum ResultType
	{
		Unknown,
		Win,
		Lose,
		Draw
	}
	
	/// <summary>
	/// Plain data filled by the caller and passed to Setup, which keeps a reference to it.
	/// </summary>
	public class Options
	{
		public LeagueRankUserTypes userType;
		public SimplePlayer captain;
		public int homeScore;
		public int awayScore;
		public string name;
		public int points;
		public int teamRating;
		public ConfigTactic tactic;
		public Action onClickCallback;
	}
}
