/*
 * Abstract base for plates that show one player's kadai. CreateObj instantiates a custom or
 * default prefab under a parent, or under the current scene UI, and returns the requested
 * component from it. Setup then fills optional named children: remaining-XP label, kadai name,
 * kadai icon and player icon. Subclasses extend InitParam, pair their own Create with CreateObj
 * and call base.Setup first, so playerItem and kadaiItem exist before they use them. Setup may run
 * again on the same instance: the kadai icon is rebuilt and the player icon is reused.
 */
using UnityEngine;
using Torravan;

public abstract class WidgetKadaiPlayerBase : MonoBehaviour
{
    public static WidgetKadaiPlayerBase currentDialog;

    public static readonly Vector2 PLAYER_ICON_DEF_SIZE = new Vector2(138, 130);

    public static readonly Vector2 KADAI_ICON_DEF_SIZE = new Vector2(100, 140);

    /// <summary>
    /// Settings read by Setup; its playerKadai members are read directly, so playerKadai itself
    /// must be set.
    /// </summary>
    public class InitParam
    {
        public KadaiProxy.PlayerKadai playerKadai;
        public GameObject customPrefab = null;
        /// <summary>
        /// Passed on to KadaiItem.Create when the kadai icon is built.
        /// </summary>
        public bool checkAchievedByXP = false;

        /// <param name="playerKadai">Player kadai.</param>
        public static InitParam Create(KadaiProxy.PlayerKadai playerKadai, bool checkAchievedByXP, GameObject customPrefab = null)
        {
            return new InitParam()
            {
                customPrefab = customPrefab,
                playerKadai = playerKadai,
                checkAchievedByXP = checkAchievedByXP
            };
        }
    }

    private InitParam initParam;
    protected PlayerItem playerItem;
    protected KadaiItem kadaiItem;

    /// <summary>
    /// T is the caller's component type; GetComponent gives null if the prefab lacks it.
    /// </summary>
    protected static T CreateObj<T>(GameObject parent, InitParam _initParam)
    {
        GameObject prefab = _initParam.customPrefab;
        if(prefab == null)
        {
            prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetChallengeKadaiSelectPlateLong.prefab");
        }
        // 親GameObjectが無ければ現在のScene上に形成する
        if(parent == null)
        {
            parent = SingletonMono<SceneManager>.instance.GetNowSceneUI();
        }

        GameObject go = NGUITools.AddChild(parent, prefab);

        T dialog = go.GetComponent<T>();
        return dialog;
    }

    /// <summary>
    /// Builds a plate with only the base setup; the prefab's component must derive from
    /// WidgetKadaiPlayerBase.
    /// </summary>
    public static WidgetKadaiPlayerBase Create(GameObject parent, InitParam _initParam)
    {
        WidgetKadaiPlayerBase instance = CreateObj<WidgetKadaiPlayerBase>(parent, _initParam);
        instance.Setup(_initParam);
        return instance;
    }

    public void Setup(InitParam _initParam)
    {
        initParam = _initParam;

        // Each section looks up its child by name and skips when the child or its component is
        // missing, so a prefab may omit any of them.
        Transform labelRemainTrans = transform.FindChild("LabelRemainValue");
        if (labelRemainTrans != null)
        {
            UILabel label = labelRemainTrans.GetComponent<UILabel>();
            if (label != null)
            {
                if (initParam.playerKadai.kadai != null && initParam.playerKadai.configKadaiItemRarity != null)
                {
                    // リトライ訓練を考慮
                    int remainValue = initParam.playerKadai.configKadaiItemRarity.xpToActivate - ChallengeProxy.GetKadaiXpWithPsuedo(initParam.playerKadai);
                    if (remainValue > 0 && !initParam.playerKadai.kadai.achieved)
                    {
                        label.text = SingletonMono<LocalizationProxy>.instance.GetKey(
                            "Match.Challenge.WidgetKadaiSelectRemainValue"
                            , ((remainValue).ToString() // 残KADAI XP値
                                ));
                    }
                    else
                    {
                        labelRemainTrans.gameObject.SetActive(false);

                        // "到達"gameObject.active = falseになる
                        labelRemainTrans = transform.FindChild("LabelRemainTitle");
                        if (labelRemainTrans != null)
                        {
                            label = labelRemainTrans.GetComponent<UILabel>();
                            if (label != null)
                            {
                                label.text = SingletonMono<LocalizationProxy>.instance.GetKey(
                                    "Match.Challenge.WidgetKadaiSelectRemainAchieved");
                            }
                        }
                    }
                }
            }
        }

        Transform transFoundKadai = transform.FindChild("LabelKadaiName");
        if (transFoundKadai != null)
        {
            UILabel label = transFoundKadai.GetComponent<UILabel>();
            if (label != null)
            {
                // The name is written only when both the kadai and its config item exist;
                // otherwise the prefab's text stays.
                if (
                    initParam.playerKadai.kadai != null
                &&
                    initParam.playerKadai.configKadaiItem != null
                  )
                {
                    label.text = initParam.playerKadai.configKadaiItem.name;
                }
            }
        }

        // KADAI Icon
        Transform transKadaiHolder = transform.FindChild("KadaiIcon");
        if (transKadaiHolder != null)
        {
            if(initParam.playerKadai.kadai != null)
            {
                // Destroys the icon from an earlier Setup call so that repeated calls leave a
                // single icon.
                if (kadaiItem != null)
                {
                    GameObject.Destroy(kadaiItem.gameObject);
                }
                kadaiItem = KadaiItem.Create(transKadaiHolder.gameObject, initParam.playerKadai, false, initParam.checkAchievedByXP);
                UIWidget widget = transKadaiHolder.GetComponent<UIWidget>();
                if (widget != null)
                {
                    // Passes the holder widget's depth to the new icon so it follows the holder's
                    // layer.
                    kadaiItem.AdjustDepth(widget.depth);
                }
            }
        }

        // Player Icon
        Transform transPlayerHolder = transform.FindChild("PlayerIcon");
        if(transPlayerHolder != null)
        {
            if(initParam.playerKadai.player != null)
            {
                // The first call creates the player icon, and later calls only swap the player
                // shown on it.
                if(playerItem == null)
                {
                    playerItem = PlayerItem.Create(transPlayerHolder.gameObject, initParam.playerKadai.player);
                    playerItem.transform.localPosition = new Vector3(0, 0, 0); // 正規化本線に合わせたが、てきとーに決めた値
                    playerItem.SetTapMode(PlayerListWindow.TapMode.NONE);
                    playerItem.Position = 0;

                    // Colliders under the holder are turned off so the icon takes no taps; this
                    // happens only when the icon is first created.
                    BoxCollider[] allBoxColliders = transPlayerHolder.GetComponentsInChildren<BoxCollider>();
                    foreach (BoxCollider boxCollider in allBoxColliders)
                    {
                        boxCollider.enabled = false;
                    }
                }
                else
                {
                    playerItem.SetPlayer(initParam.playerKadai.player);
                }
            }
        }
    }

    /// <summary>
    /// Empty virtual hooks that subclasses override while still calling base.
    /// </summary>
    public virtual void Start()
    {

    }

    public virtual void Update()
    {
    }
}
