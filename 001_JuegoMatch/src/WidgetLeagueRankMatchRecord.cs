/*
 * One row of the league record list. Setup stores the season summary it is given and writes the
 * season name, division icon, rank text and point label. PvpLeagueProxy, PlayerItemTextureLoader
 * and LocalizationProxy supply the text and the texture.
 */
using UnityEngine;

using Torravan;

/// <summary>
/// ウィジェット　リーグ戦績ログ
/// </summary>
public class WidgetLeagueRankMatchRecord : MonoBehaviour 
{
	[SerializeField] public UILabel seasonLabel;
	[SerializeField] public UITexture divisionIcon;
	[SerializeField] public UILabel rankLabel;
	[SerializeField] public UILabel pointLabel;

	public Options options = null;

	/// <summary>
	/// オートリセット
	/// </summary>
	private void Reset()
	{
		// Unity calls Reset when the component is added or reset in the editor. It fills the four
		// references from the Season, DivIcon, Rank and Point children under Base.
		Transform baseTransform = transform;
		Transform titleBase = baseTransform.FindChild("Base");

		seasonLabel = titleBase.FindChild( "Season" ).GetComponent<UILabel>();
		divisionIcon = titleBase.FindChild( "DivIcon" ).GetComponent<UITexture>();
		rankLabel = titleBase.FindChild( "Rank" ).GetComponent<UILabel>();
		pointLabel = titleBase.FindChild( "Point" ).GetComponent<UILabel>();
	}

	/// <summary>
	/// ウィジェットの初期化
	/// </summary>
	public void Setup( Options options )
	{
		this.options = options;

		seasonLabel.text = PvpLeagueProxy.ToSeasonName(options.seasonNumber);	// シーズン名の表示
		divisionIcon.mainTexture = PlayerItemTextureLoader.instance.GetPvpLeagueDivisionIconTexture(options.divisionId);
		rankLabel.text = PvpLeagueProxy.ToRankingString(options.rank);
		pointLabel.text = LocalizationProxy.instance.GetKey("LeagueRankMatchRecord.Widget.PointNum", options.points.ToString());
	}

	/// <summary>
	/// 設定の為の情報
	/// </summary>
	public class Options
	{
		public int seasonNumber;// シーズン番号
		public int divisionId;	// クラスＩＤ
		public int rank;	// ランキング
		public int points;	// ポイント
	}
}
