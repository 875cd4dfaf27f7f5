/*
 * Plate shown before a challenge that can display a master or a miss marker. When isDispMaster is
 * set, Setup runs the base Setup, shows masterObj or missObj, and keeps the shown object as
 * tweenObj. Every active child UIWidget's depth is then shifted by ofsDepth. The mode moves from
 * PlayMaster to End when MasterEff2End or OnFinishLabelTween runs, and callers poll IsEnd to learn
 * when the display is done.
 */
using UnityEngine;
using Torravan;

public class WidgetKadaiPlayerChallengeReady : WidgetKadaiPlayerBase
{
    private enum Mode
    {
        Wait,
        PlayMaster,
        End,
    };

    public class InitParam : WidgetKadaiPlayerBase.InitParam
    {
        /// <summary>
        /// Added to every active child UIWidget's depth in Setup.
        /// </summary>
        public int ofsDepth;
        public bool isDispMaster;
        public bool isMaster;

        /// <param name="playerKadai">Player kadai.</param>
        public static InitParam Create(KadaiProxy.PlayerKadai playerKadai, bool isDispMaster = false, bool isMaster = false, int ofsDepth = 0, GameObject customPrefab = null)
        {
            return new InitParam()
            {
                customPrefab = customPrefab,
                playerKadai = playerKadai,
                ofsDepth = ofsDepth,
                isDispMaster = isDispMaster,
                isMaster = isMaster
            };
        }
    }

    private const float EFFECT1_MASTER_SEC = 0.5f;
    private const float EFFECT2_MASTER_SEC = 0.3f;

    public GameObject masterObj;
    public GameObject missObj;

    private Mode mode;
    private GameObject tweenObj;
    private InitParam initParam;

    public static WidgetKadaiPlayerChallengeReady Create(GameObject parent, InitParam _initParam)
    {
        WidgetKadaiPlayerChallengeReady instance = WidgetKadaiPlayerChallengeReady.CreateObj<WidgetKadaiPlayerChallengeReady>(parent, _initParam);
        instance.Setup(_initParam);
        return instance;
    }

    public void Setup(InitParam _initParam)
    {
        base.Setup(_initParam);
        initParam = _initParam;

        // マスター表示なら
        if (initParam.isDispMaster)
        {
            // マスター
            if (initParam.isMaster)
            {
                masterObj.SetActive(true);
                missObj.SetActive(false);

                tweenObj = masterObj;
            }
            else
            {
                masterObj.SetActive(false);
                missObj.SetActive(true);

                tweenObj = missObj;
            }

            // Stays PlayMaster until a completion callback sets End; without the marker the plate
            // is done at once.
            mode = Mode.PlayMaster;
        }
        else
        {
            mode = Mode.End;
            masterObj.SetActive(false);
            missObj.SetActive(false);
        }

        // 深度値
        UIWidget[] widgets = base.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget widget in widgets)
        {
            widget.depth += initParam.ofsDepth;
        }
    }

    private void MasterEff1End()
    {
        // Scales tweenObj to 1,1 over EFFECT2_MASTER_SEC and names MasterEff2End on this
        // GameObject as the iTween completion callback, which ends the mode.
        iTween.ScaleTo(tweenObj,
            iTween.Hash("x", 1.0f, "y", 1.0f, "time", EFFECT2_MASTER_SEC
                , "oncomplete", "MasterEff2End", "oncompletetarget", gameObject));

    }

    private void MasterEff2End()
    {
        mode = Mode.End;
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();

        // No mode does per-frame work, so mode changes come only from Setup and the callbacks.
        switch (mode)
        {
        case Mode.Wait:
            break;

        case Mode.PlayMaster:
            break;

        case Mode.End:
            break;
        }
    }

    public bool IsEnd()
    {
        if (mode == Mode.End)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Public end callback that sets End from any mode.
    /// </summary>
    public void OnFinishLabelTween()
    {
        Torravan.DebugUtils.Log("OnFinishLabelTween");
        mode = Mode.End;
    }


}
