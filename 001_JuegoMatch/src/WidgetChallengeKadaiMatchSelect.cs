/*
 * Kadai widget on the tournament selection screen that also describes the opponent of a match.
 * Create builds the object through CreateObj and then runs Setup. Setup reads the opponent's
 * current team deck to fill the team name, a non-tappable captain icon, and the formation and
 * style labels, then passes the same parameters to the base Setup. InitParam carries the player
 * kadai along with the match and an index.
 */
using FOX3api;
using Menu;
using UnityEngine;
using Torravan;

/// <summary>
/// 大会選択画面 - 挑戦管理参加許可部 - 課題ウィジェット
/// </summary>
public class WidgetChallengeKadaiMatchSelect : WidgetKadaiPlayerBase
{
    /// <summary>
    /// 初期化を受け取るクラス
    /// </summary>
    public new class InitParam : WidgetKadaiPlayerBase.InitParam
    {
        public int challengeKadaiIndex;
        public bool isRest;
        public AvailableMatch match;

        /// <summary>
        /// customPrefab defaults to null; isRest is not set here, so it stays false.
        /// </summary>
        public static InitParam Create(KadaiProxy.PlayerKadai playerKadai, int challengeKadaiIndex, AvailableMatch match,
            GameObject customPrefab = null)
        {
            return new InitParam
            {
                customPrefab = customPrefab,
                playerKadai = playerKadai,
                challengeKadaiIndex = challengeKadaiIndex,
                match = match,
            };
        }
    }

    #region 独自変数

    private InitParam initParam;

    #endregion

    /// <summary>
    /// 初期化処理
    /// </summary>
    public static WidgetChallengeKadaiMatchSelect Create(GameObject parent, InitParam _initParam)
    {
        var result = CreateObj<WidgetChallengeKadaiMatchSelect>(parent, _initParam);
        result.Setup(_initParam);
        return result;
    }

    /// <summary>
    /// UIの更新
    /// UIは手動でセットする
    /// </summary>
    public void Setup(InitParam _initParam)
    {
        initParam = _initParam;

        var player = initParam.match.opponent;
        // The deck is the opponent's current team deck; its captainInvId then selects the captain
        // from playersByInventoryId and is also stored on the icon.
        var deck = player.players.decks[player.players.currentTeamDeckId];

        // チーム名
        var LabelTeamNameTransform = transform.FindChild("LabelTeamName");
        LabelTeamNameTransform.GetComponent<UILabel>().text =
            SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.MatchSelect.TeamName", player.name);

        // キャプテンアイコン
        var EnemyCaptainIconTransform = transform.FindChild("EnemyCaptainIcon");
        var captainPlayer = player.players.playersByInventoryId[deck.captainInvId];
        var playerItem1 = PlayerItem.Create(EnemyCaptainIconTransform.gameObject, captainPlayer);
        playerItem1.transform.localPosition = new Vector3(0, 0, 0);
        playerItem1.SetTapMode(PlayerListWindow.TapMode.NONE);
        playerItem1.Position = (int)PlayerUtil.DisplayPosition.CAPTAIN;
        playerItem1.InventoryId = deck.captainInvId;
        // Turning off every BoxCollider under the icon blocks touches on it, in addition to
        // TapMode.NONE.
        var boxColiders = EnemyCaptainIconTransform.GetComponentsInChildren<BoxCollider>();
        foreach (var e in boxColiders)
        {
            e.enabled = false;
        }

        // 陣形
        var LabelFormationValueTransform = transform.FindChild("LabelFormationValue");
        // The formation label shows the name from the deck's formation definition, and the style
        // label shows the text DeckProxy returns for the deck's tactic.
        ConfigFormationDefinition formationDefinition = SingletonMono<DeckProxy>.instance.GetDeckFormationDefinition(deck);
        LabelFormationValueTransform.GetComponent<UILabel>().text =
            SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.MatchSelect.FormationValue", formationDefinition.name);

        // スタイル
        var LabelStyleValueTransform = transform.FindChild("LabelStyleValue");
        var styleValue = SingletonMono<DeckProxy>.instance.GetDeckTacticsText(deck.tactic);
        LabelStyleValueTransform.GetComponent<UILabel>().text =
            SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.MatchSelect.StyleValue", styleValue);

        base.Setup(_initParam);
    }

    /// <summary>
    /// Start and Update only forward to the base class.
    /// </summary>
    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }
}
