/*
 * Builds the friend search screen: a footer with back, a title, a contact button, an ID search
 * field and a list of recommended users fetched from the server. InitScene sets up the fixed UI,
 * and PrepRequest asks FriendProxy for random users. When the reply arrives, InitScroll fills the
 * list and EndPrepEnd marks init done, which IsFinishInitScene waits for. Picking a row or a
 * successful ID search copies that user into FriendProxy's selected fields, sets Request mode and
 * moves to the friend deck scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

public class SceneFriendSearch : SceneTop<SceneFriendSearch>
{
    enum Step {
        Init,
        Update,
        End,
    }
    /// <summary>
    /// Pairs a fetched profile with its formatted last-login text, so rows and clicks read the same
    /// filtered list.
    /// </summary>
    class FriendInfo {
        public FOX3api.GetPublicProfileOutDto profile;
        public string lastLoginMessage;
    }
    Step		step;
    /// <summary>
    /// Set by EndPrepEnd once the recommended list is built; IsFinishInitScene waits on it.
    /// </summary>
    bool bPrepEnd;
    /// <summary>
    /// Blocks back, search and row presses once one is accepted. It is cleared when a search fails
    /// or completes, or when a dialog button is pressed.
    /// </summary>
    bool		bButtonInFrame;
    InfoWebViewDialog   infoWebViewDialog;
    
    GameObject ui;
    /// <summary>
    /// True while an ID search request is outstanding, so a second search is not sent.
    /// </summary>
    bool bSendSearch = false;
    
    List<FriendInfo>		friendInfoList;

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }
    
    protected override void InitScene()
    {
        ui = SingletonMono<SceneManager> .instance.GetNowSceneUI();
        
        Header.MenuHeader.ShowInGameObject(ui, false);

        WidgetCommonFooter.Options footerOptions = new WidgetCommonFooter.Options();
        footerOptions.backButtonPressed = OnBackButtonPressed;
        WidgetCommonFooter.Create(ui, footerOptions);
        
        WidgetCommonTitleBar.Create(ui, "Icons_Friend", SingletonMono<LocalizationProxy> .instance.GetKey("FriendSearch.TopHeader"));
        
        SingletonMono<global::Menu.MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);

        // The contact button is found by name under the scene UI and wired to open the support web
        // view.
        GameObject contactObj = ui.transform.FindChild("I_btn").gameObject;
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(contactObj, OnContactButtonPressed, null);
        
        PrepRequest();
    }
    private void PrepRequest()
    {
        bPrepEnd = false;
        // The comm mark stays shown from the request until EndPrepEnd hides it.
        SingletonMono<CommMarkPanel>.instance.SetDisp(true);
        SingletonMono<FriendProxy>.instance.SetCompleteCallback(CallbackGetRandomFriendsList);
        SingletonMono<FriendProxy>.instance.SendGetRandomFriendsList();

    }
    private void EndPrepEnd()
    {
        SingletonMono<CommMarkPanel>.instance.SetDisp(false);
        step = Step.Update;
        bPrepEnd = true;

    }
    /// <summary>
    /// Runs after the random-users reply has filled FriendProxy.multiPublicUserOutDto, which
    /// InitScroll reads.
    /// </summary>
    private void CallbackGetRandomFriendsList(HttpCommand command, System.Object result)
    {
        InitScroll();
        EndPrepEnd();
    }
    protected override bool IsFinishInitScene()
    {
        if(bPrepEnd) {
            return true;
        }
        
        return false;
    }
    
    protected override bool UpdateScene()
    {
        switch(step) {
        case Step.Init:
            break;
            
        case Step.Update:
            break;
            
        case Step.End:
            break;
        }
        
        return isFinish;
    }
    
    protected override void FinishScene()
    {
        SingletonMono<SceneManager> .instance.ChangeScene(nextSceneName, true);
    }
    void OnBackButtonPressed(object param)
    {
        // Ignored if another press was already accepted.
        if(bButtonInFrame) {
            return;
        }

        bButtonInFrame = true;
        
        isFinish = true;
        nextSceneName = SingletonMono<SceneManager> .instance.PeekLastScene();
    }

    void OnButtonSearch(string id)
    {
        DebugUtils.Log("OnButtonSearch");
        
        if(bSendSearch) { return; }
        if(bButtonInFrame) { return; }
        
        bButtonInFrame = true;
        
        DebugUtils.Log("SEARCH");
        // The ID is kept on FriendProxy; the friend deck scene clears it after a request succeeds.
        SingletonMono<FriendProxy>.instance.keepSearchId = id;
        SingletonMono<FriendProxy>.instance.SetCompleteCallback(CallbackSearch);
        SingletonMono<FriendProxy>.instance.SetFailedCallback(FailedCallbackSearch);
        SingletonMono<FriendProxy>.instance.SendSearch(id);
        bSendSearch = true;
    }
    void OnDialogButtonPressed(object param)
    {
        DialogBase.CurrentClose();
        bButtonInFrame = false;
    }
    private void FailedCallbackSearch(object param)
    {
        bSendSearch = false;
        bButtonInFrame = false;
    }

    private void CallbackSearch(HttpCommand command, System.Object result)
    {
        // Copies the found user's public profile into the selected fields that SceneFriendDeck
        // reads, and opens it in Request mode.
        SingletonMono<FriendProxy>.instance.selectedName       = SingletonMono<FriendProxy>.instance.getPublicProfileOutDto.user.name;
        SingletonMono<FriendProxy>.instance.selectedId         = SingletonMono<FriendProxy>.instance.getPublicProfileOutDto.user.clientId;
        SingletonMono<FriendProxy>.instance.selectedPlayers    = SingletonMono<FriendProxy>.instance.getPublicProfileOutDto.user.players;
        SingletonMono<FriendProxy>.instance.selectedDivisionId = SingletonMono<FriendProxy>.instance.getPublicProfileOutDto.user.divisionId;
        SingletonMono<FriendProxy>.instance.friendDeckMode= FriendProxy.FriendDeckMode.Request;
        isFinish = true;
        bSendSearch = false;
        bButtonInFrame = false;
        nextSceneName = SceneManager.SceneName.FriendDeck;
    }
    ////////////////////////////////////////////////////////////////////////////////////
    
    private void InitScroll()
    {
        // The list hierarchy is looked up by the child names List, ScrollView and Table.
        Transform root = ui.transform.FindChild("List");
        
        Transform scrollViewTran = root.FindChild("ScrollView");
        UIScrollView scrollView = scrollViewTran.gameObject.GetComponent<UIScrollView>();
        WidgetCommonScrollView.AdjustMovement(scrollView);

        Transform tblTran = scrollViewTran.FindChild("Table");
        GameObject tblObj = tblTran.gameObject;
        UITable tableCom = tblObj.GetComponent<UITable>();
        
        
        WidgetInvitationCode.InitParam initParamID = WidgetInvitationCode.InitParam.Create(
                                                SingletonMono<LocalizationProxy> .instance.GetKey("FriendSearch.IDHeader"),
                                                SingletonMono<LocalizationProxy> .instance.GetKey("FriendSearch.IDInputHeader"),
                                                OnButtonSearch,
                                                true);
        
        WidgetInvitationCode widgetID = WidgetInvitationCode.Create(tblObj, initParamID);
        // Table children get prefixed names so they read in order: 01_SearchID,
        // 02_RecommendHeader, then 03_Recommend00, 03_Recommend01 and so on from the {0:00}
        // format.
        widgetID.gameObject.name = "01_SearchID";
        

        GameObject recommendHeader = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneFriendSearch/FriendRecommendHeader.prefab");
        GameObject goRH = NGUITools.AddChild(tblObj, recommendHeader);
        
        UILabel label = goRH.transform.FindChild("Number").gameObject.GetComponent<UILabel>();
        // The header shows the proxy's friend count against friendLimit, both passed as strings
        // into the Friend.FriendNum text.
        label.text = SingletonMono<LocalizationProxy>.instance.GetKey("Friend.FriendNum", SingletonMono<FriendProxy>.instance.nowFriendNum.ToString(),
                                                                            SingletonMono<FriendProxy>.instance.friendLimit.ToString());
        goRH.name = "02_RecommendHeader";
        
        // Counts rows to build, not friends; it stays 0 when the reply has no users.
        int nowFriendNum = 0;

        friendInfoList = new List<FriendInfo>();

        if(SingletonMono<FriendProxy>.instance.multiPublicUserOutDto.publicUsers != null && SingletonMono<FriendProxy>.instance.multiPublicUserOutDto.publicUsers.Count > 0) {
            
            for (int i = SingletonMono<FriendProxy>.instance.multiPublicUserOutDto.publicUsers.Count, ii=0; ii<i ; ii++) {
                FriendInfo info = new FriendInfo();
                info.profile = SingletonMono<FriendProxy>.instance.multiPublicUserOutDto.publicUsers[ii];
                info.lastLoginMessage = SceneFriend.GetLastLoginMessage(info.profile.lastLogin);
                // Users whose last-login text is "over" are left out. For example, if the second
                // of five users is dropped, friendInfoList holds four and row 1 shows the third
                // user.
                if(info.lastLoginMessage == "over") {
                    continue;
                }
                friendInfoList.Add(info);
            }
            nowFriendNum = friendInfoList.Count;
            
        }
        GameObject friendTablePrefab = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneFriend/WidgetFriend.prefab");
        UIPanel panel = null;
        for(int i = 0; i < nowFriendNum; i++) {
            GameObject goF = NGUITools.AddChild(tblObj, friendTablePrefab);
            goF.name = string.Format("03_Recommend{0:00}", i);
            if(panel == null) {
                // The parent panel is looked up from the first row and shared by all rows.
                panel = NGUITools.FindInParents<UIPanel>(goF);
            }
            WidgetFriend wf = goF.GetComponent<WidgetFriend>();

            WidgetFriend.Options options;
            options = new WidgetFriend.Options();
            options.isRequest = false;
            options.name = friendInfoList[i].profile.user.name;
            options.level = friendInfoList[i].profile.user.level;
            options.lastLoginDate = friendInfoList[i].lastLoginMessage;
            options.panel = panel;
            options.size = new Vector3(wf.sizeWidget.width, wf.sizeWidget.height, 0f);
            options.clickCallbackFunc = OnButtonClick;
            // The row index is the click param, and it indexes friendInfoList, which holds only
            // the kept users.
            options.clickCallbackParam = i;
            options.players = friendInfoList[i].profile.user.players;
            options.divisionId = friendInfoList[i].profile.user.divisionId;
            options.enabled = true;

            wf.Setup(options);
        }

        // Repositioned once, after all children are added, so the table lays them out together.
        tableCom.Reposition();
    }

    void OnButtonClick(System.Object param)
    {        
        if(bButtonInFrame) {
            return;
        }
        bButtonInFrame = true;

        DebugUtils.Log("OnButtonClick");
        // param is the boxed row index set as clickCallbackParam.
        int num = (int)param;
        SingletonMono<FriendProxy>.instance.selectedName       = friendInfoList[num].profile.user.name;
        SingletonMono<FriendProxy>.instance.selectedId         = friendInfoList[num].profile.user.clientId;
        SingletonMono<FriendProxy>.instance.selectedPlayers    = friendInfoList[num].profile.user.players;
        SingletonMono<FriendProxy>.instance.selectedDivisionId = friendInfoList[num].profile.user.divisionId;
        SingletonMono<FriendProxy>.instance.friendDeckMode= FriendProxy.FriendDeckMode.Request;
        isFinish = true;
        nextSceneName = SceneManager.SceneName.FriendDeck;
    }
    
    /// <summary>
    /// Turns scrolling on only when content exceeds the panel's clip area on the scroll axis:
    /// horizontal compares bounds width with the clip region's z, vertical compares height with w.
    /// For example, content 400 high in a 600-high clip is not scrollable, so the collider and
    /// every UIDragScrollView under the table are disabled.
    /// </summary>
    void SetScrollCollision(BoxCollider scrollCollider, UIScrollView scrollView, GameObject tblObj)
    {
        if(scrollView != null) {
            bool isScrollable = false;
            if(scrollView.movement == UIScrollView.Movement.Horizontal) {
                Vector4 viewSize = scrollView.panel.finalClipRegion;
                if(scrollView.bounds.size.x > viewSize.z) {
                    isScrollable = true;
                }
            }
            else if(scrollView.movement == UIScrollView.Movement.Vertical) {
                Vector4 viewSize = scrollView.panel.finalClipRegion;
                if(scrollView.bounds.size.y > viewSize.w) {
                    isScrollable = true;
                }
            }
            
            if(isScrollable) {
                if(scrollCollider != null) {
                    scrollCollider.enabled = true;
                }
            }
            else {
                if(scrollCollider != null) {
                    scrollCollider.enabled = false;
                }
                UIDragScrollView[] children = tblObj.GetComponentsInChildren<UIDragScrollView>();
                foreach(UIDragScrollView child in children) {
                    child.enabled = false;
                }
            }
        }
    }
    
    private void OnContactButtonPressed(object param)
    {
        string url = SingletonMono<TutorialProxy> .instance.GetLinkUrl("user-support");        
        // The user's query string is appended to the support link before it is opened.
        string linkUrl = url + SingletonMono<UserProxy> .instance.GetQuery();
        
        DebugUtils.LogInfo("Access User Support site by ---> " + linkUrl);
        
        InfoWebViewDialog.InitParam initParam = InfoWebViewDialog.InitParam.Create(
            InfoWebViewDialog.InitParam.defaultSize,
            SingletonMono<LocalizationProxy> .instance.GetKey("Home.OtherMenu.Contact"),
            SingletonMono<LocalizationProxy> .instance.GetKey("Common.Close"),
            OnInfoWebViewButton,
            linkUrl, true, "Normal");
        
        infoWebViewDialog = InfoWebViewDialog.Create(
            SingletonMono<SceneManager> .instance.GetNowSceneGameObject(),
            initParam, 0f);   
    }
    
    void OnInfoWebViewButton(object param)
    {
        // Closes the web view opened by OnContactButtonPressed.
        infoWebViewDialog.Close();
    }
    
}
