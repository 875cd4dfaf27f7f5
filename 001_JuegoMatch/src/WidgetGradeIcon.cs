/*
 * Shows a club grade icon with an optional league division badge behind it. Create instantiates
 * the prefab under a parent, adds this component and calls Init. Init finds the Icon and
 * Icon/DivisionIcon textures and derives grade and league ids from the division id. It loads their
 * textures, applies depth, position and size, and makes the icon clickable when a callback is
 * given. The static loaders turn a 1-based id into an index in a path table and load the texture
 * found there.
 */
using UnityEngine;
using Torravan;
using FOX3api;

/// <summary>
/// Gradeアイコン
/// </summary>
public class WidgetGradeIcon : MonoBehaviour
{
    public struct Options
    {
        public int divisionId;
        public Vector3 position;
        public int depth;
        public Torravan.SimpleButtonBase.buttonCallBack callbackFunc;
        public object callbackParam;
        /// <summary>
        /// A 0 in either size keeps the texture's existing size, since SetDimension returns early.
        /// </summary>
        public int width;   //icon width指定
        public int height;  //icon height指定
    }

    //-------------------------------------------------------
    // 変数
    private Options options = new Options();
    private int gradeId = 0;
    /// <summary>
    /// Derived from the division id in SetDivisionId, not taken from the options.
    /// </summary>
    private int leagueId = 0;
    private UITexture gradeTexture = null;
    private UITexture leagueTexture = null;

    //========================================================================>
    // コンストラクタ
    //========================================================================>
    public static WidgetGradeIcon Create(GameObject parent, Options options)
    {
        GameObject goPrefab = BundleResource.Load<GameObject>("Prefabs/SceneUI/Common/WidgetGradeIcon.prefab");
        GameObject go = NGUITools.AddChild(parent, goPrefab);

        WidgetGradeIcon widget = go.AddComponent<WidgetGradeIcon>();
        widget.Init(options);

        return widget;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="options">Options.</param>
    public void Init(Options options)
    {
        this.options = options;

        Transform trImage = transform.FindChild ("Icon");
        if ( trImage != null ) {
            gradeTexture = trImage.gameObject.GetComponent<UITexture> ();
        }

        //League用
        Transform trLeagueImage = transform.FindChild( "Icon/DivisionIcon");
        if( trLeagueImage != null ){
            leagueTexture = trLeagueImage.gameObject.GetComponent<UITexture> ();
        }

        this.SetDivisionId(this.options.divisionId);
        // Re-applies the league id just looked up: 0 or less hides the badge, higher loads its
        // texture.
        this.SetLeagueId(leagueId);
        this.SetDepth(this.options.depth);
        this.SetPosition(this.options.position);

        this.SetDimension(this.options.width,this.options.height);

        // SetLeagueId only loads the texture, so the badge is made visible here when a league was
        // found.
        if( leagueId > 0 ){
            this.SetLeagueEnable(true);
        }
        // Registered only with a callback; the button sits on the Icon child, whose lookup above
        // must have found it.
        if(options.callbackFunc != null) {
            //外部からのON/OFF判定ができるように自コンポーネントはボタンに含めない
            SimpleButtonUtility.GetOrCreate<SimpleTextureButton>(trImage.gameObject, this.OnClickIcon, options.callbackParam);
        }
    }

    /// <summary>
    /// アイコンをクリック
    /// </summary>
    /// <param name="param">Parameter.</param>
    void OnClickIcon(object param)
    {
        // Forwards the parameter the button hands over, registered in Init as callbackParam.
        options.callbackFunc(param);
    }

    //=========================================================
    /// <summary>
    /// サイズ指定
    /// </summary>
    public void SetDimension(int width,int height)
    {
        // Either size at 0, the Options default, leaves the texture as it is.
        if( width == 0 || height == 0 ){
            return;
        }
        if ( gradeTexture != null ) {
            gradeTexture.width = width;
            gradeTexture.height = height;
        }
    }

    /// <summary>
    /// 位置設定
    /// </summary>
    /// <param name="pos">Position.</param>
    public void SetPosition(Vector3 pos)
    {
        transform.localPosition = pos;
    }

    /// <summary>
    /// Depth設定
    /// </summary>
    /// <param name="depth">Depth.</param>
    public void SetDepth(int depth)
    {
        if (gradeTexture != null)
        {
            gradeTexture.depth = depth ;
        }
        if (leagueTexture != null)
        {
            // One below the grade texture, so the badge draws behind the icon.
            leagueTexture.depth = depth -1 ;
        }
    }

    /// <summary>
    /// DivisionID設定
    /// </summary>
    /// <param name="divisionId">Division identifier.</param>
    public void SetDivisionId(int divisionId)
    {
        //リーグ取得
        leagueId = SingletonMono<HomeProxy>.instance.SearchLeagueIdFromAllDivisions( divisionId );
        //グレード
        gradeId = MenuUtil.ConvertDivisionIdToGrade( divisionId );
        // Also records the grade id and swaps the grade texture.
        SetGradeId( gradeId );
    }

    /// <summary>
    /// League表示
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void SetLeagueId(int id)
    {
        // Stored even when no badge texture exists, so GetLeagueId still reports it.
        leagueId = id;
        if (leagueTexture != null)
        {
            if(id <= 0 ){
                this.SetLeagueEnable( false );
            }else{
                Texture texture = LoadLeagueDivisionIconTexture (id);
                // A failed load keeps the previous texture.
                if (texture != null)
                {
                    leagueTexture.mainTexture = texture;
                }
            }
        }
    }

    /// <summary>
    /// Grade表示
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void SetGradeId(int id)
    {
        gradeId = id;
        if (gradeTexture != null)
        {
            Texture texture = LoadClubGradeIconTexture (id);
            if (texture != null) {
                gradeTexture.mainTexture = texture;
            }
        }
    }

    public UIWidget GetIconWidget()
    {
        return this.transform.FindChild("Icon").GetComponent<UIWidget>();
    }

    public int GetGradeId()
    {
        return gradeId;
    }

    public int GetLeagueId()
    {
        return leagueId;
    }

    public void SetLeagueEnable( bool sw )
    {
        // Requires the DivisionIcon child to have been found in Init.
        leagueTexture.gameObject.SetActive (sw);
    }

    //=========================================================
    private static string[] ClubGradeIconPaths = new string[0];
    public static Texture LoadClubGradeIconTexture(int id)
    {
        // The assertion reports ids outside 1..table length; then id 1 maps to index 0, and ids of
        // 0 or below are clamped to index 0 as well.
        DebugUtils.Assert(0 < id && id <= ClubGradeIconPaths.Length, "Unknown club id: id=" + id, DebugUtils.Hockey.SEND_ALWAYS);
        var index = id - 1;
        if (index < 0)
        {
            index = 0;
        }
        var path = ClubGradeIconPaths[index];
        return BundleResource.Load<Texture>(path);
    }

    /// <summary>
    /// Division badge paths, one per league id starting from 1, indexed the same way as the grade
    /// table.
    /// </summary>
    private static string[] LeagueDivisionPath = new string[0];
    public static Texture LoadLeagueDivisionIconTexture(int id)
    {
        DebugUtils.Assert(0 < id && id <= LeagueDivisionPath.Length, "Unknown division league id: id=" + id, DebugUtils.Hockey.SEND_ALWAYS);
        var index = id - 1;
        if (index < 0)
        {
            index = 0;
        }
        var path = LeagueDivisionPath[index];
        return BundleResource.Load<Texture>(path);
    }
}
