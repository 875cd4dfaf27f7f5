/*
 * Builds a swipeable footer carousel with one plate per kadai slot and fills each plate from
 * KadaiProxy data as SwipeFooter sets it up. Create instantiates the prefab and calls Init, which
 * fills in a missing training slot id and spawns the SwipeFooter with CallbackSetupPlate and
 * CallbackChange. Click handlers that open the detail widget are attached to filled plates only
 * after the first change callback; plates set up later get their handler at setup time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

public class WidgetKadaiSwipe : MonoBehaviour
{
    public struct Options
    {
        public SwipeFooter.CallbackChange callbackChange;
        public KadaiProxy.PlayerKadaiSlots playerKadaiSlots;
        public int startSlot;
        public int numWidgets;
        public int dispPlateNum;
        /// <summary>
        /// Zero means unset, and Init then looks the slot up with
        /// KadaiProxy.SearchSlotIdTrainingKadai.
        /// </summary>
        public int trainingKadaiSlotId;
    }

    Options options;
    SwipeFooter swipe;
    /// <summary>
    /// Number of filled plates stored so far. kadaiItems and playerKadais are appended in the same
    /// order, so index i in both refers to one plate.
    /// </summary>
    int kadaiItemsRegistered;
    GameObject[] kadaiItems;
    bool isKadaiCallbackRegistered;
    List<KadaiProxy.PlayerKadai> playerKadais = new List<KadaiProxy.PlayerKadai>();

    public static WidgetKadaiSwipe Create(GameObject parent, Options options)
    {
        var prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneKadaiPlayerDetail/WidgetKadaiSwipe.prefab");
        var obj = NGUITools.AddChild(parent, prefab);
        obj.name = "WidgetKadaiSwipe";
        var script = obj.AddComponent<WidgetKadaiSwipe>();
        script.Init(options);
        return script;
    }

    public void Init(Options options)
    {
        this.options = options;

        int num_widgets = options.numWidgets;

        SwipeFooter.Options swipe_footer_opt = new SwipeFooter.Options();

        {
            if (options.trainingKadaiSlotId == 0)
            {
                options.trainingKadaiSlotId = KadaiProxy.instance.SearchSlotIdTrainingKadai(options.playerKadaiSlots,num_widgets);
                // Options is a struct copied into this.options before the lookup, so the found id
                // has to be written to the field as well as to the parameter.
                this.options.trainingKadaiSlotId = options.trainingKadaiSlotId;
            }
        }

        swipe_footer_opt.dispPlateNum = options.dispPlateNum;
        swipe_footer_opt.pageTable = new UnityEngine.GameObject[num_widgets];

        kadaiItems = new GameObject[num_widgets];

        var start_kadai_no = options.startSlot;
        swipe_footer_opt.startNo = start_kadai_no;

        // Every page uses the same content prefab; only the data filled in by CallbackSetupPlate
        // differs.
        swipe_footer_opt.platePathTable = new string[num_widgets];
        for (int i = 0; i < num_widgets; ++i)
        {
            {
                swipe_footer_opt.platePathTable[i] = "Init/Prefabs/SceneUI/SceneKadaiPlayerDetail/WidgetKadaiSwipeContent.prefab";
            }
        }

        swipe_footer_opt.callbackChange = CallbackChange;
        swipe_footer_opt.callbackSetupPlate = CallbackSetupPlate;

        swipe_footer_opt.usePageOnOff = false;
        swipe_footer_opt.usePager = false;
        swipe_footer_opt.useBackground = false;

        swipe_footer_opt.swipeFooterPosition = new Vector2(0, 566);
        swipe_footer_opt.arrowOffset = new Vector2(1000, 1000);
        swipe_footer_opt.useSideArrow = false;
        swipe_footer_opt.useFade = false;
        swipe_footer_opt.radius = 580;
        swipe_footer_opt.circleScale = new Vector2(1.1f, 0.1f);
        swipe_footer_opt.centerPosition = new Vector3(0, -505, 0);
        
        this.swipe = SwipeFooter.Spawn(transform, swipe_footer_opt);
    }
    
    /// <summary>
    /// The plate index no is zero-based and slots are one-based, so no 2 maps to slot 3. If slot 3
    /// is the training slot, it is requested as slot -1 instead. Plates without a kadai show only
    /// the NoKadai child.
    /// </summary>
    private void CallbackSetupPlate(int no, GameObject obj)
    {
        var slot_no = no+1;
        if (options.trainingKadaiSlotId == slot_no)
        {
            slot_no = -1;
        }
        KadaiProxy.PlayerKadai playerKadai 
            = KadaiProxy.instance.GetPlayerKadaiFromSlot(slot_no,options.playerKadaiSlots);

        var isSetPlayerKadai = playerKadai.kadai != null;

        var goKadai   = obj.transform.FindChild("Kadai");
        obj.transform.FindChild("NoKadai").gameObject.SetActive(!isSetPlayerKadai);
        goKadai.gameObject.SetActive(isSetPlayerKadai);

        if (isSetPlayerKadai)
        {

            KadaiItem item = KadaiItem.Create(goKadai.FindChild("Icon").gameObject, playerKadai);
            goKadai.FindChild("Name").gameObject.GetComponent<UILabel>().text = playerKadai.configKadaiItem.name;
            goKadai.FindChild("Progress").gameObject.SetActive(!playerKadai.kadai.achieved);
            
            goKadai.FindChild("Progress/Progress").gameObject.GetComponent<UILabel>().text =
                KadaiProxy.instance.GetKadaiProgressText(playerKadai);

            item.WithKadaiNameLabel(playerKadai.configKadaiItem.name, false);

            // Entries are stored in setup order rather than by plate index, and only for plates
            // that have a kadai.
            playerKadais.Add(playerKadai);
            kadaiItems[kadaiItemsRegistered] = obj;
            ++kadaiItemsRegistered;
            if (isKadaiCallbackRegistered)
            {
                goKadai.parent.gameObject.GetOrCreate<SimpleSpriteButton>(OnKadaiClicked, playerKadai);
            }

        }

    }

    /// <summary>
    /// The first page change attaches click handlers to plates already built. The change is then
    /// forwarded to the caller's callback when one was given.
    /// </summary>
    void CallbackChange(int now, int prev, GameObject nowGO, GameObject prevGO)
    {
        TryAddKadaiObjectCallback();
        if (options.callbackChange != null)
        {
            options.callbackChange(now, prev, nowGO, prevGO);
        }
    }

    private void TryAddKadaiObjectCallback()
    {
        if (!isKadaiCallbackRegistered)
        {
            for (var i = 0; i < kadaiItems.Length; ++i)
            {
                if (kadaiItems[i]==null)
                {
                    continue;
                }
                var goKadai = kadaiItems[i].transform.FindChild("Kadai");
                var goKadaiWidget= goKadai.parent.gameObject;
                goKadaiWidget.GetOrCreate<SimpleSpriteButton>(OnKadaiClicked, playerKadais[i]);
            }
            // Set even if some plates were not built yet; plates filled later receive their click
            // handler at setup.
            isKadaiCallbackRegistered = true;
        }
    }

    /// <summary>
    /// Opens the kadai detail widget under the current scene's root object for the clicked plate's
    /// data.
    /// </summary>
    private void OnKadaiClicked(object parameter)
    {
        var player_kadai = (KadaiProxy.PlayerKadai)parameter;
        var scene = SceneManager.instance;
        var parent = scene.GetNowSceneGameObject();
        WidgetHeadCoachKadaiDetail.Create(parent, player_kadai);
    }

    /// <summary>
    /// Enables or disables swiping.
    /// </summary>
    public void EnableSwipe(bool enable)
    {
        this.swipe.enabled = enable;
    }

    void OnDestroy()
    {
        // Returns the spawned swipe footer through SpawnPoolUtility when this widget is destroyed.
        SpawnPoolUtility.SafeDespawn(this.swipe);
    }
}
