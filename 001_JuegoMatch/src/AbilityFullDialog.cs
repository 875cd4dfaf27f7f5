/*
 * Builds a two-button dialog from its own prefab that shows a player, a newly earned ability with
 * its name and description, and every ability the player already holds. Create attaches the
 * component and runs Init. Init lets the base dialog build its UI, fills the player, new-ability
 * and held-ability areas under the "Dialog" child in that order, and then passes the dialog to
 * callbackInit. The confirmed and canceled callbacks are stored as the base callback and
 * callback2.
 */
using FOX3api;
using UnityEngine;
using Torravan;

using System.Collections.Generic;

public class AbilityFullDialog : DialogBase {
    /// <summary>
    /// Besides the base dialog settings, it holds the player whose abilities are listed and the id
    /// of the ability just earned.
    /// </summary>
    public class InitParam : DialogBase.InitParam {

        public static readonly Vector2 defaultSize = new Vector2(660.0f,980.0f);
        public SimpleButtonBase.buttonCallBack callbackInit = null;

        public Player player = null;
        public int newAbilityId = 0;

        public static InitParam Create(Player player, int newAbilityId, string title, string buttonLeft, string buttonRight
            , SimpleButtonBase.buttonCallBack confirmedCallback
            , SimpleButtonBase.buttonCallBack canceledCallback
            , SimpleButtonBase.buttonCallBack _callbackInit = null
            , SimpleButtonBase.buttonCallBack startDialogInCallback = null) {
            return new InitParam() {
                buttonType = DialogBase.ButtonType.Two,
                size = DialogBase.InitParam.defaultSize,
                title = title, 
                buttonLeft = buttonLeft, 
                buttonRight = buttonRight,
                callback = confirmedCallback, 
                callback2 = canceledCallback,
                bodyName = "Normal",
                customPrefab = BundleResource.Load<GameObject>("Assets/AssetBundles/Init/Prefabs/Common/Dialog/AbilityFullDialog.prefab"),
                callbackInit = _callbackInit,
                startDialogInCallback = startDialogInCallback,
                player = player,
                newAbilityId = newAbilityId
            };
        }
    }

    private InitParam _initParam;

    public static AbilityFullDialog Create(GameObject go, InitParam initParam) {
        AbilityFullDialog script = go.AddComponent<AbilityFullDialog>();
        script.Init(initParam);
        return script;
    }

    private void Init(InitParam initParam) {
        _initParam = initParam;
        // Must come before the lookups, since base.Init creates the dialog whose "Dialog" child is
        // searched.
        base.Init(initParam);
        GameObject dg = dialog.gameObject;
        Transform tDialog = dg.transform.FindChild("Dialog");

        InitPlayer(tDialog, _initParam.player);
        InitEarendAbility(tDialog, _initParam.newAbilityId);
        InitPossessionAbility(tDialog, _initParam.player, _initParam.newAbilityId);

        if (_initParam.callbackInit != null) {
            _initParam.callbackInit(dialog);
        }
    }

    private void InitPlayer(Transform dialog, Player player) {
        Transform tPlayer = dialog.FindChild("Player");
        GameObject playerObj = tPlayer.gameObject;
        PlayerItem item = PlayerItem.Create(playerObj, player);
        // The player card is display-only, so taps on it do nothing.
        item.SetTapMode(PlayerListWindow.TapMode.NONE);
    }

    private void InitEarendAbility(Transform dialog, int abilityId) {
        // The name goes to AbilityText and the description to AbilityDetail, both taken from this
        // same config entry.
        ConfigKadaiItem configKadaiItem = KadaiProxy.instance.GetConfigKadaiItemById(abilityId);

        Transform tAbility = dialog.FindChild("Ability");
        {
            Transform tIcon = tAbility.FindChild("AbilityIcon");
            KadaiItem item = KadaiItem.Create(tIcon.gameObject, abilityId);
        
            UILabel label = tAbility.FindChild("AbilityText").GetComponent<UILabel>();
            label.text = configKadaiItem.name;
            
            UILabel desc = tAbility.FindChild("AbilityDetail").GetComponent<UILabel>();
            desc.text = configKadaiItem.description;
        }
    }

    private void InitPossessionAbility(Transform dialog, Player player, int abilityId) {
        // With no ability dictionary the grid is left empty.
        if (player.kadais != null) {
            UIGrid grid = dialog.FindChild("AbilityGrid").GetComponent<UIGrid>();
            List<int> kadaiIndices = new List<int>(player.kadais.Keys);
            // Keys are sorted so icons appear by ascending slot index rather than in dictionary
            // order; keys {2, 0, 1} add icons for slots 0, 1 and 2.
            kadaiIndices.Sort();
            for(int i = 0, size = kadaiIndices.Count; i < size;++i) {
                int index = kadaiIndices[i];
                FOX3api.Kadai kadai = player.kadais[index];
                KadaiItem.Create(grid.gameObject, kadai.id);
            }
            // Repositions once, after all icons are added, so the grid lays them out together.
            grid.Reposition();
        }
    }

    public override void Start() {
        base.Start();
    }
}
