namespace JuegoMatch.MatchSummary
{
using UnityEngine;

/// <summary>
/// プレイヤー動作表示ラベル.
/// </summary>
public class PlayerActionName : MonoBehaviour
{
    /// <summary>
    /// 表示アイコンのオフセット.
    /// </summary>
    private readonly Vector3 PlayerIconOffset = new Vector3(0.0f, 0.0f, 0.0f);

    /// <summary>
    /// 自プレイヤー色.
    /// </summary>
    private readonly Color PlayerColor = new Color32(61, 131, 255, 255);

    /// <summary>
    /// 敵プレイヤー色.
    /// </summary>
    private readonly Color OpponentColor = new Color32(250, 31, 6, 255);

    /// <summary>
    /// 残存時間.
    /// </summary>
    private const float LifeTime = 1.0f;

    /// <summary>
    /// 表示カメラ.
    /// </summary>
    private Camera m_Camera = null;

    /// <summary>
    /// プレイヤーサイド.
    /// </summary>
    private MatchDef.TeamSide m_Side;

    /// <summary>
    /// ターゲットプレイヤー.
    /// </summary>
    private Transform m_TargetPlayer = null;

    /// <summary>
    /// 表示ラベル.
    /// </summary>
    private UILabel m_Label = null;

    /// <summary>
    /// 経過時間タイマー.
    /// </summary>
    private float m_Timer = 0;

    /// <summary>
    /// インスタンス生成.
    /// </summary>
    /// <param name="go">表示ゲームオブジェクト.</param>
    /// <param name="camera">表示カメラ.</param>
    /// <param name="side">プレイヤーサイド.</param>
    /// <param name="player">表示位置.</param>
    public static PlayerActionName Create(GameObject go, Camera camera, MatchDef.TeamSide side, Transform player)
    {
        var label = go.GetComponent<PlayerActionName>();
        label.Init(camera, side, player);
        return label;
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="camera">表示カメラ.</param>
    /// <param name="side">プレイヤーサイド.</param>
    /// <param name="player">表示位置.</param>
    private void Init(Camera camera, MatchDef.TeamSide side, Transform player)
    {
        m_Camera       = camera;
        m_Side         = side;
        m_TargetPlayer = player;
        m_Label        = GetComponent<UILabel>();
    }

    /// <summary>
    /// アクション名設定.
    /// </summary>
    /// <param name="action">動作.</param>
    public void SetAction(FOX3api.PlayerActionType action)
    {
        // The colour is set on every action in case the label is reused; a side other than Player
        // or Opponent leaves the current colour unchanged.
        SetColor(m_Side);
        SetActionName(action);
        UpdatePosition();
    }

    private void SetColor(MatchDef.TeamSide side)
    {
        switch (side)
        {
            case MatchDef.TeamSide.Player:
                m_Label.color = PlayerColor;
                break;

            case MatchDef.TeamSide.Opponent:
                m_Label.color = OpponentColor;
                break;
        }
    }

    /// <summary>
    /// アクション名設定.
    /// </summary>
    /// <param name="action">動作.</param>
    private void SetActionName(FOX3api.PlayerActionType action)
    {
        // Shows the enum member name as it is, with no localisation.
        m_Label.text = action.ToString();
    }

    /// <summary>
    /// 表示座標を更新.
    /// </summary>
    private void UpdatePosition()
    {
        if ((m_Camera != null) && (m_TargetPlayer != null))
        {
            var pos = m_TargetPlayer.position + PlayerIconOffset;
            // Converts the player's world position into NGUI local coordinates through the given
            // camera, so the label follows the player on screen.
            transform.localPosition = NGUIUtil.WorldToScreenPoint(m_Camera, pos);
        }
    }

    /// <summary>
    /// 表示座標更新.
    /// </summary>
    private void LateUpdate()
    {
        // The position is updated every frame after movement, so the label stays on the player.
        UpdatePosition();
        
        if ((m_Camera != null) && (m_TargetPlayer != null))
        {
            var scaleSpeed = Torravan.SingletonMono<JuegoSceneManager>.instance.speedPlayback;
            // The lifetime scales with playback speed. At 2x speed the label lasts about 0.5 real
            // seconds.
            m_Timer += Time.deltaTime * scaleSpeed;
            
            if (LifeTime < m_Timer)
            {
                // The label destroys its own object; with no camera or target, the timer never
                // advances and the label is never destroyed.
                Destroy(this.gameObject);
            }
        }
    }
}
}
