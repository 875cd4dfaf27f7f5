/*
 * Builds one plate for a Kadai acquisition: a player icon that takes no taps, a Kadai card that
 * opens a detail view when pressed, and the title, description and category icon from the Kadai's
 * config. Setup takes the PlayerKadai through Options, and the same object is passed to
 * OnKadaiClicked as the button parameter.
 */
using UnityEngine;
using FOX3api;
using Torravan;

/// <summary>
/// 課題クリアでのカード獲得ポップアップ
/// </summary>
public class WidgetChallengeKadaiAcquisitionPlate : MonoBehaviour
{
    public UILabel				uiLabelTitle;				/* 文面 */
    public UILabel				uiLabelMessage;				/* 文面 */
    public GameObject		    playerIconObj;				/* プレイヤーアイコン設置先 */
    public GameObject		    kadaiIconObj;				/* 課題アイコン設置先 */
    public UISprite				categoryIconSpr;			/* 獲得物のアイコンを選択するスプライト */

	private Options				options;

	/// <summary>
	/// 生成オプションのための構造体です.
	/// Createメソッドの引数に使用します.
	/// </summary>
	public class Options
	{
        public KadaiProxy.PlayerKadai	playerKadai;		// UIに反映するデータ
	}

	/// <summary>
	/// パラメータの書き換えを行う.
	/// データ全てを書き換えを行うことができるが、処理時間がかかるため、元のレイアウトを再利用して
	/// 詳細部を書き換えるのが望ましい.
	/// </summary>
	/// <param name="_options">パラメータ</param>
	public void Setup( Options _options )
	{
		options = _options;
		this.name = "WidgetChallengeKadaiAcquisitionPlate:" + options.playerKadai.kadaiId;

        // チームオブジェクト生成
        PlayerItem teamItem = PlayerItem.Create( playerIconObj, options.playerKadai.player, null );
        // 位置調整
        teamItem.transform.localPosition = new Vector3( 0, 0, 0 );
        teamItem.SetTapMode( PlayerListWindow.TapMode.NONE );			// タップ可否
        teamItem.Position = 0;	
        // Besides TapMode NONE, every BoxCollider under the icon slot is disabled, so no part of
        // the player icon receives touches.
        BoxCollider[] colliderArray =  playerIconObj.transform.GetComponentsInChildren<BoxCollider>();
        foreach( BoxCollider col in colliderArray )
        {
           col.enabled = false;
        }

        // 課題オブジェクト生成
        // カード枠の生成
        KadaiItem kadaiItem = KadaiItem.Create( kadaiIconObj, options.playerKadai, false, false );
        // The button sits on the card's parent rather than on the card, and carries the
        // PlayerKadai to OnKadaiClicked.
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>
        (
            kadaiItem.transform.parent.gameObject,
			OnKadaiClicked,
            options.playerKadai
        );
		UIWidget targetWidget = kadaiIconObj.GetComponent<UIWidget>();
        // Depth is adjusted only when the slot has a UIWidget; otherwise the card keeps its own
        // depth.
        if( targetWidget != null)
        {
		    kadaiItem.AdjustDepth(targetWidget.depth);
        }
        uiLabelTitle.text                       = options.playerKadai.configKadaiItem.name;         // 文面
        uiLabelMessage.text                     = options.playerKadai.configKadaiItem.description;  // 文面
        // Picks the sprite name from the Kadai category.
        string fileName                         = AbilityTypeSprite.ToSpriteName( options.playerKadai.configKadaiItem.category );           // 獲得物の種類に合わせて種類アイコン計算
        categoryIconSpr.spriteName              = fileName;                                                                                 // 変更
    }


    private void OnKadaiClicked(object parameter)
    {
        WidgetHeadCoachKadaiDetail detail = WidgetHeadCoachKadaiDetail.Create(gameObject, (KadaiProxy.PlayerKadai)parameter);
        UIWidget targetWidget = kadaiIconObj.GetComponent<UIWidget>();
        // Places the detail above the card: a slot depth of 10 gives 100 + 10 + 1 = 111.
        detail.SetDepth(100 + targetWidget.depth + 1);
    }

	private void OnClickIcon( object param )
	{
	}
}
