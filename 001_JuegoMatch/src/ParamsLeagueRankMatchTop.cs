using UnityEngine;

/// <summary>
/// リーグ戦　対戦トップシーン
/// </summary>
public class ParamsLeagueRankMatchTop : MonoBehaviour
{
	[SerializeField] public GameObject matchButtonObj;		// 対戦ボタンのオブジェクト
	[SerializeField] public UILabel matchButtonOn1Label;	// 対戦ボタン上段ラベル
	[SerializeField] public UILabel matchButtonOn2Label;	// 対戦ボタン下段ラベル
	[SerializeField] public UILabel matchButtonOff1Label;	// 対戦ボタン上段ラベル
	[SerializeField] public UILabel matchButtonOff2Label;	// 対戦ボタン下段ラベル
	[SerializeField] public GameObject matchButton2BaseObj;	// 対戦ボタンに含まれている枠
	/// <summary>
	/// Text colour applied to the match button labels while the button is disabled.
	/// </summary>
	[SerializeField] public Color matchButtonDisableTextColor;	// 対戦ボタン無効時の文字色
	[SerializeField] public GameObject infoButtonObj;		// リーグ戦情報ボタンのオブジェクト
	[SerializeField] public UILabel globalRankingLabel;		// 世界ランキング
	[SerializeField] public UILabel endDateLabel;			// シーズン終了日数
	[SerializeField] public UILabel divisionNameLabel;		// 順位表
	[SerializeField] public UILabel divisionRankLabel;		// 順位
	[SerializeField] public UILabel divisionRankUnitLabel;	// 順位の単位
	[SerializeField] public UILabel divisionPointLabel;		// ポイント
	[SerializeField] public UILabel rankAreaLabel;			// 昇降順テキスト
	[SerializeField] public UISprite rankAreaBaseSpr;		// 昇降エリアの統一画像
	[SerializeField] public GameObject semiAutoMatchButtoObj;	// セミオート対戦のオブジェクト
	[SerializeField] public WidgetLeagueRankMatchGraph widgetGraph;	// 前回の戦績
	[SerializeField] public UITexture divisionIconTex;		// リーグ戦の順位画像
	[SerializeField] public Animator divisionIconAnimator;	// リーグ戦の順位画像のアニメーション
	[SerializeField] public UISprite rankBackBaseSpr;		// 上記の背景となっているプレート画像
	/// <summary>
	/// Promotion and relegation area colours, one for each division tier.
	/// </summary>
	[SerializeField] public Color divisionColorBronze;		// リーグ戦 昇降エリア ブロンズ
	[SerializeField] public Color divisionColorSilver;		// リーグ戦 昇降エリア シルバー
	[SerializeField] public Color divisionColorGold;		// リーグ戦 昇降エリア ゴールド
}
