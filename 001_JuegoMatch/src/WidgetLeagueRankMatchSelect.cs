/*
 * One opponent card on the league selection screen. Setup copies the Options built by the
 * selection scene into the name and description labels, a captain icon and the tactic icon. It
 * also fills an optional giant-killing sprite and an optional expected-points label computed from
 * both team ratings. ResetupHoverAndPressedColors is called afterwards so hover and pressed states
 * use the button's default colour.
 */
using UnityEngine;

using Torravan;

/// <summary>
/// リーグ戦　
/// </summary>
public class WidgetLeagueRankMatchSelect : MonoBehaviour
{
	[SerializeField] public GameObject buttonObj;
	[SerializeField] public GameObject iconObj;
	[SerializeField] public UILabel nameLabel;
	[SerializeField] public WidgetCommonTeamTypeIcon tacticIcon;
	[SerializeField] public UILabel teamRatingLabel;
	[SerializeField] public UILabel descriptionLabel;

	[SerializeField] public UIWidget enemyColorWidget;
	[SerializeField] public UIWidget textBaseWidget;
	[SerializeField] public UIWidget ratingNumWidget;
	[SerializeField] public UISprite giantKillingIconSpr;
	[SerializeField] public UILabel getPointTitleValueLabel;
	
	[SerializeField] public UIButton uiButton;// ボタン
	
	/// <summary>
	/// Kept after Setup; the selection scene reads options.index from it when the card is tapped.
	/// </summary>
	public Options options = null;

	/// <summary>
	/// ウィジェットの初期化
	/// </summary>
	public void Setup( Options options )
	{
		this.options = options;
		
		nameLabel.text = options.name;
		descriptionLabel.text = options.opponentLevel.levelDescription;

		// 総合力表示
		teamRatingLabel.text = options.teamRating.ToString();
			
		// プレイヤーの情報
		if(options.captain != null)
		{
			// Runs only when a captain is given. The simple player is converted to a Player for
			// PlayerItem.
			FOX3api.Player player = PlayerAPIUtility.ConvertSimplePlayerToPlayer(options.captain);
			PlayerItem captainPlayerItem = PlayerItem.Create(iconObj, player);
			captainPlayerItem.transform.localPosition = new Vector3(0, 0, 0);
			captainPlayerItem.SetTapMode(PlayerListWindow.TapMode.NONE);
			captainPlayerItem.Position = 0;
		}

		// チームのポジション別ステータスを表示
		tacticIcon.Setup(options.tactic);
		
		// ジャイアントキリングのアイコン更新
		if(giantKillingIconSpr != null)
		{
			// Both the sprite and the point label may be absent in a prefab, hence the null
			// checks. The sprite shows only when isGiantKilling is true.
			giantKillingIconSpr.gameObject.SetActive(options.isGiantKilling);
			if( options.isGiantKilling ) 
			{
				giantKillingIconSpr.spriteName = PvpLeagueProxy.instance.GetGiantKillingSpriteName();
			}
		}

		// 獲得予定ポイント
		if( getPointTitleValueLabel != null ) {
			// myTeamRating is 0 when the player has no local deck.
			int point = PvpLeagueProxy.instance.CalcExpectedPoint( options.teamRating, options.myTeamRating, options.isGiantKilling );
			getPointTitleValueLabel.text = LocalizationProxy.instance.GetKey("LeagueRankMatchSelect.Widget.GetPointValue", point.ToString());
		}
	}

	/// <summary>
	/// ホバーとプレス状態の色を再設定する
	/// </summary>
	public void ResetupHoverAndPressedColors()
	{
		// ケースタイプごとの色取得
		var color = uiButton.defaultColor;

		uiButton.hover = color;
		uiButton.pressed = color;
	}

	/// <summary>
	/// 難易度から背景色を取得する
	/// </summary>
	/// <returns>The color from difficulty.</returns>
	private int GetColorIndexFromDifficulty()
	{
		// HARD maps to 0, NORMAL to 1, and EASY or any other type to 2.
		switch( options.opponentLevel.levelType ) {
			default:
			case FOX3api.ConfigPvpOpponentLevelType.EASY:
				return 2;
			case FOX3api.ConfigPvpOpponentLevelType.NORMAL:
				return 1;
			case FOX3api.ConfigPvpOpponentLevelType.HARD:
				return 0;
		}
	}

	/// <summary>
	/// 設定の為の情報
	/// </summary>
	public class Options
	{
		public int index;
		public string name;
		public FOX3api.SimplePlayer captain;
		public FOX3api.ConfigTactic tactic;
		public int teamRating;
		public int myTeamRating;

		public FOX3api.ConfigPvpOpponentLevel opponentLevel;
		public bool isGiantKilling;
	}
}
