/*
 * Shows a one-button list dialog that lists players with their event bonus, one row per entry.
 * Create attaches the component, and Init keeps the bonus list and loads the row prefab. Show then
 * builds the ListDialog and passes it callbacks. The init callback finds the dialog's table, adds
 * a row per player through AddPlayers and AddPlayer, and repositions the table. The close callback
 * closes the current dialog and clears m_IsShowingDialog, so Show can open the dialog again.
 */
using System.Collections.Generic;
using UnityEngine;

using FOX3api;
using Torravan;

/// <summary>
/// イベントボーナスプレイヤー一覧ダイアログを表示を管理します。
/// </summary>
public class EventBonusPlayersDialog : MonoBehaviour
{
    /// <summary>
    /// Data for one row. InventoryId picks the local player, and BonusValue and BonusPercentage
    /// fill the row's message as its first and second arguments, in that order.
    /// </summary>
    public struct PlayerBonus
    {
        public int InventoryId;
        public int BonusPercentage;
        public int BonusValue;
    }

    public bool IsShowingDialog { get { return m_IsShowingDialog; } }

    private bool m_IsShowingDialog; // ダイアログを表示中のみ true になります。表示の時間差が起きるため、別途フラグを管理しています。
    private List<EventBonusPlayersDialog.PlayerBonus> m_PlayerBonuses;
    private GameObject m_ItemPrefab;
    /// <summary>
    /// Set only by OnRewardDialogListInit, so Reposition must not run before the dialog's init
    /// callback has assigned it.
    /// </summary>
    private UITable m_Table;

    /// <summary>
    /// 指定した GameObject にイベントボーナスプレイヤー一覧ダイアログ表示用のコンポーネントをアタッチします。
    /// </summary>
    /// <param name="go">対象の GameObject</param>
    /// <param name="playerBonuses">プレイヤーのボーナス情報一覧</param>
    /// <returns>アタッチしたコンポーネント</returns>
    public static EventBonusPlayersDialog Create(GameObject go, List<EventBonusPlayersDialog.PlayerBonus> playerBonuses)
    {
        var c = go.AddComponent<EventBonusPlayersDialog>();
        c.Init(playerBonuses);
        return c;
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="playerBonuses">プレイヤーのボーナス情報一覧</param>
    void Init(List<EventBonusPlayersDialog.PlayerBonus> playerBonuses)
    {
        m_PlayerBonuses = playerBonuses;

        // Loaded once here and reused for every row of each dialog that Show opens.
        m_ItemPrefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneMatchTop/MatchGradeRewardItem.prefab");
    }

    /// <summary>
    /// ダイアログを表示します。
    /// </summary>
    public void Show()
    {
        // A second call while the dialog is open does nothing, so the rows are not built twice.
        if (m_IsShowingDialog)
        {
            return;
        }

        m_IsShowingDialog = true;

        // The message text is empty because the rows are the content. The close callback both
        // closes the dialog and clears the flag. The init callback gets the dialog's root
        // GameObject and builds the rows from m_PlayerBonuses. The last callback repositions the
        // table again.
        var initParams = ListDialog.InitParam.Create(
                            DialogBase.ButtonType.One,
                            ListDialog.InitParam.defaultSize,
                            LocalizationProxy.instance.GetKey("MatchResult.Event.BonusPlayer.Dialog.Title"),
                            string.Empty,
                            null,
                            LocalizationProxy.instance.GetKey("Common.Ok"),
                            null,
                            (closeParam) => { DialogBase.CurrentClose(); m_IsShowingDialog = false; },
                            (initParam) => { OnRewardDialogListInit((GameObject)initParam, m_PlayerBonuses); },
                            "Normal",
                            (initParam) => { Reposition(); });

        var dialog = ListDialog.Create(gameObject, initParams);

        dialog.ChangeParentResident();
    }

    /// <summary>
    /// リストダイアログの初期化処理
    /// </summary>
    /// <param name="go">リストダイアログの GameObject</param>
    /// <param name="playerBonuses">プレイヤーのボーナス情報一覧</param>
    void OnRewardDialogListInit(GameObject go, List<EventBonusPlayersDialog.PlayerBonus> playerBonuses)
    {
        // The path is fixed, and the rows are added as children of this table.
        m_Table = go.transform.FindChild("Dialog/Scroll/ScrollView/Table").GetComponent<UITable>();

        AddPlayers(m_Table.gameObject, m_ItemPrefab, playerBonuses);

        Reposition();
    }

    void Reposition()
    {
        // With no sorting, the table keeps its children in the order they were added, which is the
        // order of the bonus list.
        m_Table.sorting = UITable.Sorting.None;
        m_Table.Reposition();
    }

    /// <summary>
    /// 指定したパレントの Prefab にプレイヤー情報を追加します。
    /// </summary>
    /// <param name="parent">プレイヤーアイテム Prefab の追加先のパレント</param>
    /// <param name="prefab">プレイヤーアイテム Prefab</param>
    /// <param name="playerBonuses">プレイヤーのボーナス情報一覧</param>
    static void AddPlayers(GameObject parent, GameObject prefab, List<EventBonusPlayersDialog.PlayerBonus> playerBonuses)
    {
        for (int i = 0, count = playerBonuses.Count; i < count; i++)
        {
            AddPlayer(parent, prefab, playerBonuses[i]);
        }
    }

    /// <summary>
    /// 指定したパレントの Prefab にプレイヤー情報を追加します。
    /// </summary>
    /// <param name="parent">プレイヤーアイテム Prefab の追加先のパレント</param>
    /// <param name="prefab">プレイヤーアイテム Prefab</param>
    /// <param name="playerBonuse">ボーナス情報</param>
    static void AddPlayer(GameObject parent, GameObject prefab, PlayerBonus playerBonuse)
    {
        // A bonus whose player is not found locally is logged and skipped, so the dialog can show
        // fewer rows than the list has entries.
        var player = PlayerProxy.instance.GetLocalPlayer(playerBonuse.InventoryId);

        if (player == null)
        {
            DebugUtils.LogError("Not found the player: inventoryId=" + playerBonuse.InventoryId, DebugUtils.Hockey.SEND_ALWAYS);
            return;
        }

        var prefabObj = NGUITools.AddChild(parent, prefab);

        var transform = prefabObj.transform;

        // プレイヤーアイコン

        var top = transform.FindChild("Top");
        var playerIcon = top.FindChild("Icon");
        var playerItem = PlayerItem.Create(playerIcon.gameObject, player);
        playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);

        var label = top.FindChild("Label").GetComponent<UILabel>();
        // Example: BonusValue 150 and BonusPercentage 20 pass "150" and "20" to the localized
        // message, in that order.
        label.text = LocalizationProxy.instance.GetKey("MatchResult.Event.BonusPlayer.Dialog.Message"
                                                        , playerBonuse.BonusValue.ToString()
                                                        , playerBonuse.BonusPercentage.ToString());
    }
}
