/*
 * Shows the results of automatic PvP matches in a scrolling list and leads to the league ranking,
 * the league top or a friend deck screen. InitScene builds the footer and the list from
 * PvpLeagueProxy.AutoMatchDto, and OnLoadItemPlate builds each row on demand. The Next button asks
 * for the league status and picks the next scene from it. Tapping an opponent row searches that
 * player's profile and opens FriendDeck. bButtonPressed blocks a second request while one is
 * pending, and the static scroll index and position let the list reopen where it was when the
 * player returns from FriendDeck.
 */
using FOX3api;
using Menu;
using UnityEngine;

using Torravan;

/// <summary>
/// PvP - Auto Result Widget
/// </summary>
public class ParamsLeagueRankMatchAutoResult : MonoBehaviour
{
    /// <summary>
    /// Scroll view anchor that SetupList passes to WidgetCommonScrollView.Create.
    /// </summary>
    [SerializeField]
    public WidgetCommonScrollViewHelper scrollViewHelper;
}

/// <summary>
/// PvP - Auto Result Widget
/// </summary>
public class SceneLeagueRankMatchAutoResult : SceneTop<SceneLeagueRankMatchAutoResult>
{
    /// <summary>
    /// Set at the end of InitScene. IsFinishInitScene reports the scene ready only once it is true.
    /// </summary>
    private bool bPrepEnd;
    /// <summary>
    /// Shared by the Next button and row taps so only one server request runs at a time. Each
    /// failure path clears it to allow a retry.
    /// </summary>
    private bool bButtonPressed;
    private Mode mode;
    private GameObject ui;
    private ParamsLeagueRankMatchAutoResult paramsTop;

    private PvpAutoMatchOutDto autoMatchOutDto;
    private InfiniteScrollView infiniteScrollView;
    private WidgetCommonScrollView widgetCommonScrollView;
    /// <summary>
    /// Static, like preScrollIndex, so the value survives the change to FriendDeck and is read
    /// again when this scene is rebuilt.
    /// </summary>
    private static Vector3 startScrollPosition = new Vector3();
    private GameObject platePrf;

    public static int preScrollIndex = 0;

    enum Mode
    {
        Nop = 0,
        Init = 1,
        Normal = 2,
    }

    protected override void InitScene()
    {
        this.mode = Mode.Init;

        this.ui = SceneManager.instance.GetNowSceneUI();
        this.paramsTop = this.ui.GetComponent<ParamsLeagueRankMatchAutoResult>();
        
        Header.MenuHeader.ShowInGameObject(this.ui, false);
        
        MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png");
        {
            WidgetCommonFooter.Options opt = new WidgetCommonFooter.Options();
            opt.backButtonPressed = null;
            opt.nextButtonPressed = this.OnNextButtonPressed;
            opt.nextButtonLabel = LocalizationProxy.instance.GetKey("Common.Next");//NEXT
            WidgetCommonFooter.Create(this.ui, opt);
        }

        autoMatchOutDto = PvpLeagueProxy.instance.AutoMatchDto;
        
        this.SetupViaual();

        bPrepEnd = true;
    }

    /// <summary>
    /// Each mode is a no-op. The scene advances only when a callback sets isFinish, and FinishScene
    /// then changes to whichever nextSceneName that callback chose.
    /// </summary>
    protected override bool UpdateScene()
    {
        switch (this.mode)
        {
            case Mode.Nop:
                break;
            case Mode.Init:
                break;
            case Mode.Normal:
                break;
        }
        return this.isFinish;
    }

    protected override void FinishScene()
    {
        SceneManager.instance.ChangeScene(this.nextSceneName,true);
    }

    protected override bool IsFinishInitScene()
    {
        if (this.bPrepEnd)
        {
            return true;
        }
        return false;
    }

    protected override void FinishedFadeInScene()
    {
        this.mode = Mode.Normal;
    }

    /// <summary>
    /// Shows the HTTP error message in an OK dialog. Pressing OK sends the player to EventList.
    /// </summary>
    public void FailedCallbackForPrep(object param)
    {
        var error = (HttpResponseError)param;

        var dialogOkParam = DialogOk.InitParam.Create(
            DialogBase.InitParam.defaultSize,
            LocalizationProxy.instance.GetKey("Common.ErrorTitle"),
            error.message,
            (object _param2) =>
            {
                nextSceneName = SceneManager.SceneName.EventList;
                this.isFinish = true;
                DialogBase.currentDialog.Close();
                return;
            },
            bodyName: "Normal");
        DialogOk.Create(this.gameObject, dialogOkParam);
    }

    private void OnNextButtonPressed(object param)
    {
        if (this.isFinish)
        {
            return;
        }

        // Ignores repeat taps while a status or ranking request is pending. The collision mask
        // also blocks other input until a callback turns it off.
        if (this.bButtonPressed)
        {
            return;
        }
        this.bButtonPressed = true;
        
        MenuCollisionMask.instance.On();
        // Leaving through Next resets the saved row so the list starts at the top next time.
        preScrollIndex = 0;

        // Read before GetStatus so the season number from before this request can be stored as the
        // previous season.
        int preSeasonNo = PvpLeagueProxy.instance.GetSeasonNumber();
        PvpLeagueProxy.instance.GetStatus(
            (PvpGetStatusOutDto statusDto) =>
            {
                PvpEntryState state = statusDto.userData.pvpState;

                // When the league or season has ended, the current season is updated and the
                // ranking for the stored previous season and league is fetched before moving to
                // the ranking scene. Any other state goes straight back to the league top.
                if (state == PvpEntryState.LEAGUE_FINISHED
                    || state == PvpEntryState.SEASON_FINISHED)
                {
                    // A season number of zero is not recorded, leaving the previously stored value
                    // in place.
                    if (preSeasonNo != 0)
                    {
                        HomeProxy.instance.SetPvpPreviusSeason(preSeasonNo);
                    }

                    HomeProxy.instance.SetPvpCurrentSeason(statusDto.userData.seasonNumber);
                    int _seasonNumber = HomeProxy.instance.GetPvpPreviusSeason();
                    int _leagueNumber = HomeProxy.instance.GetPvpPreviusLeague();
                    RankingType currentSelectedRankingType = PvpLeagueProxy.instance.GetCurrentSelectedRankingType();

                    PvpLeagueProxy.instance.RankingSeasonId = _seasonNumber;
                    PvpLeagueProxy.instance.RankingLeagueId = _leagueNumber;

                    PvpLeagueProxy.instance.GetRanking(_seasonNumber, _leagueNumber, currentSelectedRankingType,
                        (PvpRankingOutDto rankingDto) =>
                        {
                            MenuCollisionMask.instance.Off();
                            nextSceneName = SceneManager.SceneName.LeagueRankMatchRanking;
                            isFinish = true;
                        },
                        () =>
                        {
                            MenuCollisionMask.instance.Off();
                            bButtonPressed = false;
                        });
                }
                else
                {
                    MenuCollisionMask.instance.Off();
                    nextSceneName = SceneManager.SceneName.LeagueRankMatchTop;
                    isFinish = true;
                }
            },
            delegate()
            {
                MenuCollisionMask.instance.Off();
                bButtonPressed = false;
            });
    }

    private void SetupViaual()
    {
        SetupList();
    }

    /// <summary>
    /// Keeps the saved row only when returning from FriendDeck and clamps it into range for the
    /// current result count. For example, with 5 results a saved index of 7 or -1 becomes 0.
    /// </summary>
    private void SetupList()
    {
        var length = autoMatchOutDto.pvpAutoMatchResults.Count;

        if (SceneManager.instance.GetPrevSceneName() != SceneManager.SceneName.FriendDeck)
        {
            preScrollIndex = 0;
        }
        else if(SceneManager.instance.GetPrevSceneName() == SceneManager.SceneName.FriendDeck)
        {
            if (preScrollIndex >= length)
            {
                preScrollIndex = 0;
            }

            if (preScrollIndex < 0)
            {
                preScrollIndex = 0;
            }
        }

        WidgetCommonScrollView.Options opt;

        opt = new WidgetCommonScrollView.Options();
        var temp = opt;
        temp.NumItems = length;
        temp.OnLoadItem = OnLoadItemPlate;
        temp.viewArea = 100000;
        opt = temp;
        
        this.widgetCommonScrollView = WidgetCommonScrollView.Create(this.paramsTop.scrollViewHelper, opt);
        this.infiniteScrollView = this.widgetCommonScrollView.GetInfinitScrollView();
        // The saved scroll position is applied only for an index above 0, so returning after
        // tapping the first row keeps the default position.
        if (preScrollIndex > 0)
        {
            this.infiniteScrollView.SetCurrentScrollPosition(startScrollPosition);
        }
    }

    /// <summary>
    /// Builds one result plate for itemNumber. The prefab is loaded on first use and reused for
    /// later rows.
    /// </summary>
    private void OnLoadItemPlate(GameObject parent, int itemNumber)
    {
        if (platePrf == null)
        {
            this.platePrf = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneLeagueRankMatchAutoResult/WidgetLeagueRankMatchAutoResult.prefab");
        }

        // UI
        var go = NGUITools.AddChild(parent, this.platePrf);
        var infiniteItemData = go.AddComponent<InfiniteItemData>();
        infiniteItemData.index = itemNumber;

        WidgetLeagueRankMatchAutoResult wp = go.GetComponent<WidgetLeagueRankMatchAutoResult>();

        var opponent = autoMatchOutDto.pvpAutoMatchResults[itemNumber].opponent;
        var userScore = autoMatchOutDto.pvpAutoMatchResults[itemNumber].userScore;
        var opponentScore = autoMatchOutDto.pvpAutoMatchResults[itemNumber].opponentScore;
        var clientId = opponent.clientId;
        var friendStatus = autoMatchOutDto.pvpAutoMatchResults[itemNumber].friendStatus;
        // The row's user type decides in OnClickWidget whether a tap does nothing, opens the deck
        // in Remove mode, or opens it in a friend-request mode.
        var userType = PvpLeagueProxy.ToUserType(friendStatus, clientId);

        WidgetLeagueRankMatchAutoResult.Options opt = new WidgetLeagueRankMatchAutoResult.Options()
        {
            userType = userType,
            captain = opponent.captain,
            homeScore = userScore,
            awayScore = opponentScore,
            points = autoMatchOutDto.pvpAutoMatchResults[itemNumber].earnedPoints,
            name = opponent.name,
            teamRating = opponent.teamRating,
            tactic = opponent.teamTactic,
            onClickCallback = () =>
            {
                // Saves the row and the current scroll position before leaving, so SetupList can
                // restore them on return from FriendDeck.
                preScrollIndex = itemNumber;
                startScrollPosition = widgetCommonScrollView.GetInfinitScrollView().GetCurrentScrollPosition();

                this.OnClickWidget(userType, clientId, friendStatus);
            }
        };
        wp.Setup(opt);
    }

    /// <summary>
    /// The player's own row (User) is ignored and the guard flag released. Friends get Remove mode;
    /// other players get a mode from friendStatus, and statuses without a case leave friendDeckMode
    /// as it was. The profile search result arrives in CallbackSearch, and a failure hides the
    /// indicator and allows another tap.
    /// </summary>
    private void OnClickWidget(LeagueRankUserTypes userType, string clientId, FOX3api.FriendStatus friendStatus)
    {
        if (this.isFinish)
        {
            return;
        }

        if (this.bButtonPressed)
        {
            return;
        }
        this.bButtonPressed = true;

        if (userType == LeagueRankUserTypes.User)
        {
            this.bButtonPressed = false;
            return;
        }
        
        CommMarkPanel.instance.SetDisp(true);

        if (userType == LeagueRankUserTypes.Friend)
        {
            FriendProxy.instance.friendDeckMode = FriendProxy.FriendDeckMode.Remove;
        }
        else
        {
            switch (friendStatus)
            {
                case FOX3api.FriendStatus.REQUEST_RECEIVED:
                    FriendProxy.instance.friendDeckMode = FriendProxy.FriendDeckMode.Approve;
                    break;
                case FOX3api.FriendStatus.NONE:
                    FriendProxy.instance.friendDeckMode = FriendProxy.FriendDeckMode.Request;
                    break;
                case FOX3api.FriendStatus.REQUEST_SENT:
                    FriendProxy.instance.friendDeckMode = FriendProxy.FriendDeckMode.Sent;
                    break;
            }
        }

        FriendProxy.instance.SetCompleteCallback(CallbackSearch);
        FriendProxy.instance.SetFailedCallback(_param =>
        {
            CommMarkPanel.instance.SetDisp(false);
            this.bButtonPressed = false;
        });
        FriendProxy.instance.SendSearch(clientId);
    }

    /// <summary>
    /// Copies name, id, players and division from the fetched public profile into FriendProxy's
    /// selected fields, then finishes toward FriendDeck. bButtonPressed stays set because the scene
    /// is ending.
    /// </summary>
    private void CallbackSearch(HttpCommand command, object result)
    {
        CommMarkPanel.instance.SetDisp(false);

        FriendProxy.instance.selectedName = FriendProxy.instance.getPublicProfileOutDto.user.name;
        FriendProxy.instance.selectedId = FriendProxy.instance.getPublicProfileOutDto.user.clientId;
        FriendProxy.instance.selectedPlayers = FriendProxy.instance.getPublicProfileOutDto.user.players;
        FriendProxy.instance.selectedDivisionId = FriendProxy.instance.getPublicProfileOutDto.user.divisionId;

        this.isFinish = true;
        nextSceneName = SceneManager.SceneName.FriendDeck;
    }
}
