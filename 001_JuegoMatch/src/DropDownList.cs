/*
 * Builds a dropdown list on NGUI widgets. Init creates one label line per name on the last entries
 * of contentButtons, selects the first entry and resizes the open panel to fit the number of
 * lines. Pressing the default button opens or closes contentsTop. Picking a line sets the current
 * index, shows that line's name on the default button and closes the list. indexToLine is the
 * shared state: an entry's position in it is the index that CurrentIndex reports.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;

/// <summary>
/// NGUIドロップダウンリストの機能クラス
/// </summary>
public class DropdownList : MonoBehaviour
{
    /// <summary>ドロップダウンリスト初期表示ボタン内のラベル</summary>
    [SerializeField] private UILabel defaultTitle;
    /// <summary>ドロップダウンリスト初期表示ボタンのボタンオブジェクト</summary>
    [SerializeField] private GameObject defaultButtonObject;
    /// <summary>ドロップダウンリスト初期表示ボタン内のボタンラベル</summary>
    [SerializeField] private UILabel defaultButtonLabel;

    /// <summary>ドロップダウンリスト展開時の親オブジェクト</summary>
    [SerializeField] private GameObject contentsTop;
    /// <summary>ドロップダウンリスト展開時のラベル</summary>
    [SerializeField] private UILabel contentsTitle;
    /// <summary>ドロップダウンリスト展開時の背景スプライト</summary>
    [SerializeField] private UISprite contentsBg;
    /// <summary>ドロップダウンリスト展開時の蓋スプライト</summary>
    [SerializeField] private UISprite contentsFrame;
    /// <summary>ドロップダウンリスト展開時の矢印</summary>
    [SerializeField] private GameObject contentsArrow;
    /// <summary>選択肢項目</summary>
    [SerializeField] List<GameObject> contentButtons;

    /// <summary>現在選択中の項目</summary>
    private int currentIndex = 0;
    /// <summary>番号からラベルのマッピング</summary>
    private List<LabelLine> indexToLine = new List<LabelLine>();

    /// <summary>
    /// タイトルのプロパティ
    /// </summary>
    public string Title
    {
        set
        {
            this.defaultTitle.text = value;
            this.contentsTitle.text = value;
        }
    }

    /// <summary>
    /// 現在選択中のラベルID
    /// </summary>
    public int CurrentIndex
    {
        get { return this.currentIndex; }
    }

    /// <summary>
    /// 選択肢のラベルを初期化する
    /// </summary>
    /// <param name="contentNames">Content names.</param>
    public void Init(string[] contentNames)
    {
        for(int i=0; i<contentNames.Length; i++)
        {
            // Example: with 5 buttons and 3 names, the names go to buttons 2, 3 and 4, while the
            // line id stays i, so ids follow the order of the names.
            int index = this.contentButtons.Count - contentNames.Length + i;  // 選択肢ボタンは末尾から詰めて使う
            // A null button slot ends the loop, so the names after it get no line.
            if( this.contentButtons[index] == null )
            {
                break;
            }
            indexToLine.Add( this.CreateLabelLine( this.contentButtons[index], contentNames[i], i ) );
        }

        this.defaultButtonObject.GetOrCreate<SimpleSpriteButton>( this.OnDefaultButtonPressed, null );
        // Shows the first name on the closed button. The call is ignored if no lines were created.
        this.SetCurrentIndex(0);
        // AdjustHeight reads indexToLine[0], so at least one line must exist by this point.
        this.AdjustHeight();
    }

    /// <summary>
    /// 現在選択するボタンを変更する
    /// </summary>
    /// <param name="index">Index.</param>
    public void SetCurrentIndex(int index)
    {
        // An out-of-range index is ignored, so the previous selection and its label stay in place.
        if( index < 0 || this.indexToLine.Count <= index )
        {
            return;
        }

        this.currentIndex = index;
        this.defaultButtonObject.SetLabelText( this.indexToLine[ index ].labelName );
    }

    /// <summary>
    /// ラベルボタンを押した時のコールバック
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="indexId">Index identifier.</param>
    private void LabelLineCallback(string name, int indexId)
    {
        // The selection is updated before the list closes, so the closed button already shows the
        // chosen name.
        this.SetCurrentIndex( indexId );
        this.CloseContents();
    }

    /// <summary>
    /// 指定したボタンの下にlabelLineのラベルを生成する
    /// </summary>
    /// <returns>The label line.</returns>
    private LabelLine CreateLabelLine(GameObject parent, string groupName, int groupId)
    {
        LabelLine newLabel = LabelLine.Create( parent, groupName, groupId, "Prefabs/SceneUI/SceneLanguageSelect/LanguageLabelLine.prefab");
        newLabel.gameObject.name = groupName;
        // The callback passes back the groupId given here, and SetCurrentIndex uses it as a
        // position in indexToLine.
        newLabel.SetLabelLineCallback(this.LabelLineCallback);

        return newLabel;
    }

    /// <summary>
    /// 展開したドロップダウンリストの高さを合わせる
    /// </summary>
    private void AdjustHeight()
    {
        // The frame's height minus the background's height is the extra margin of the frame, which
        // is kept unchanged below.
        int oldFrameSize    = this.contentsFrame.height - this.contentsBg.height;
        int oldBgSize       = this.contentsBg.height;

        // Uses the first line's height for every line. Example: 40 × 3 lines = 120.
        this.contentsBg.height  = (int)( this.indexToLine[0].size.y * this.indexToLine.Count );
        this.contentsFrame.height   = this.contentsBg.height + oldFrameSize;

        // The variable is reused for the change in background height. Going from 200 to 120 gives
        // -80, so the arrow and the title both move by -80 on y.
        oldFrameSize    = this.contentsBg.height - oldBgSize;
        Vector3 pos = this.contentsArrow.transform.localPosition;
        pos.y   += oldFrameSize;
        this.contentsArrow.transform.localPosition  = pos;

        pos = this.contentsTitle.transform.localPosition;
        pos.y   += oldFrameSize;
        this.contentsTitle.transform.localPosition  = pos;
    }

    private bool ToggleContentsOpen()
    {
        // The open state is read from contentsTop's own active flag, so no separate field tracks
        // it.
        bool isOpen = !this.contentsTop.gameObject.activeSelf;
        this.contentsTop.gameObject.SetActive( isOpen );
        return isOpen;
    }
    private void CloseContents()
    {
        this.contentsTop.gameObject.SetActive( false );
    }

    /// <summary>
    /// The parameter is not used. Each press flips the open state.
    /// </summary>
    private void OnDefaultButtonPressed( System.Object param )
    {
        this.ToggleContentsOpen();
    }
}
