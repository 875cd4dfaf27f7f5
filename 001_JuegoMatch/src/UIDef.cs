/// <summary>
/// Two enums of integer layer values, BaseDepth and PanelDepth, in which several members share a
/// value.
/// </summary>
public class UIDef
{
    public enum BaseDepth
    {
        Background,
        Header,
        /// <summary>
        /// Footer and Page are set to 1, the same as Header's implicit 1, so HomePlayerItem becomes
        /// 2. When several names share a value, Enum.ToString for 1 may return any one of the
        /// three.
        /// </summary>
        Footer = 1,
        Page = 1,
        HomePlayerItem
    }

    public enum PanelDepth
    {
        Root,
        Scroll01 = 10,
        Scroll02 = 12,
        Scroll03 = 14,
        Swipe01 = 16,
        DragAndDrop01 = 18,
        PlayerListPanel = 30,
        PlayerListDialog = 33,
        DragAndDrop02 = 35,
        HomeFade = 37,
        HomeFooter = 39,
        MenuHeader = 39,
        FilterBG = 39,
        Filter = 40,
        HomeMask = 40,
        ScrollPanel = 45,
        MatchSummary = 50,
        MatchResultScrollView = 55,
        /// <summary>
        /// Unnumbered members count on from 55, so MatchResultTopPanel is 56 and the next three are
        /// 57 to 59.
        /// </summary>
        MatchResultTopPanel,
        MatchResultKadaiRewardPanel,
        MatchResultKadaiRewardScrollView,
        MatchResultPlayerRewardScrollView,
        MatchSummaryTopic = 70,
        TutorialPanel = 75,
        MenuCollisionMask = 80,
        FadePanel = 80,
        CommMarkPanel = 90,
        InformationDialogPanel = 100,
        NormalDialogPanel = 100,
        SecondDialogPanel = 110,
        DragAndDrop03 = 120
    }
}
