/*
 * Creates a tappable label row from a prefab under an NGUI parent and reports presses through a
 * callback. Create copies the name and group id into the instance's own LabelLine component, sets
 * the child UILabel's text and records the BoxCollider size. Start hooks the UIEventTrigger press
 * event, and OnPressedLabel passes the stored name and group id to the callback that
 * SetLabelLineCallback last set.
 */
using UnityEngine;

/// <summary>
/// ラベルラインを管理する
/// </summary>
public class LabelLine : MonoBehaviour
{
    /// <summary>
    /// リソースのパス
    /// </summary>
    const string RESOURCE_PATH = "Init/Prefabs/SceneUI/ScenePlayerList/LabelLine.prefab";

    /// <summary>
    /// ラベルライン押下時のコールバックの型
    /// </summary>
    public delegate void LabelLineCallback(string labelName, int labelId);

    /// <summary>
    /// タッチした際に呼びだしてラベル名とグループIDを渡す
    /// </summary>
    private LabelLineCallback callback;

    /// <summary>
    /// ラベル名
    /// </summary>
    public string labelName = string.Empty;

    /// <summary>
    /// ラベルのグループID
    /// </summary>
    public int groupId = -1;

    /// <summary>
    /// ラベルの位置情報（範囲）
    /// </summary>
    public Vector3 from = new Vector3();
    public Vector3 to = new Vector3();

    /// <summary>
    /// サイズ
    /// </summary>
    public Vector2 size = new Vector2();

    /// <summary>
    /// ラベルラインを生成
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="labelName"></param>
    /// <param name="groupId"></param>
    /// <returns></returns>
    public static LabelLine Create(GameObject parent, string labelName, int groupId, string resourcePath = RESOURCE_PATH)
    {
        GameObject prefab = Torravan.BundleResource.Load<GameObject>(resourcePath);
        GameObject inst = NGUIUtil.AddChild(parent, prefab);

        // The prefab must carry LabelLine and BoxCollider on its root and a child named Label with
        // a UILabel. If one is missing, GetComponent or Find returns null and these lines throw.
        inst.GetComponent<LabelLine>().labelName = labelName;
        inst.GetComponent<LabelLine>().groupId = groupId;
        inst.transform.Find("Label").GetComponent<UILabel>().text = labelName;
        // Only the collider's x and y are kept; its z is dropped.
        inst.GetComponent<LabelLine>().size.x = inst.GetComponent<BoxCollider>().size.x;
        inst.GetComponent<LabelLine>().size.y = inst.GetComponent<BoxCollider>().size.y;

        return inst.GetComponent<LabelLine>();
    }

    void Start()
    {
        UIEventTrigger trigger = gameObject.GetComponent<UIEventTrigger>();

        trigger.onPress.Add(new EventDelegate(OnPressedLabel));
    }

    /// <summary>
    /// ラベルのコールバックを設定する
    /// </summary>
    /// <param name="callback"></param>
    public void SetLabelLineCallback(LabelLineCallback callback)
    {
        // Replaces any earlier callback. Setting it before or after Start both work, because the
        // callback is read at press time.
        this.callback = callback;
    }

    /// <summary>
    /// ラベルラインのイベント
    /// </summary>
    private void OnPressedLabel()
    {
        // With no callback set, a press does nothing.
        if (callback != null)
        {
            callback(labelName, groupId);
        }
    }

}
