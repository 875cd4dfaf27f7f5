/*
 * Runs the league opening scene. InitScene shows the league background and creates the opening
 * animation under the scene UI. When the fade-in ends, a new season first shows the rules web page
 * and starts the animation once that page closes; any other season starts the animation at once.
 * When the animation ends, the navi opens, and the buttons appear after the navi finishes. The
 * left button opens the rewards page, and the right button sets the finish flag and next scene,
 * which UpdateScene reports and FinishScene acts on.
 */
using UnityEngine;
using Torravan;
using System;
using PvpLeague;

public class SceneLeagueRankOpening : SceneTop< SceneLeagueRankOpening >
{
	InfoWebViewDialog	m_InfoWebViewDialog = null;

	private LeagueRankOpeningAnimation m_OpeningAnimation;

	void ShowNavi( Action callback )
	{
		GameObject naviParent = SceneManager.instance.GetNowSceneUI();
		// Turns on the collision mask and tap progress for this navi.
		Menu.MenuNavi.Options options = new Menu.MenuNavi.Options
		{
			useCollisionMask = true,
			tapProgress = true
		};
		Menu.MenuNavi widget = Menu.MenuNavi.Create(naviParent, options, Menu.MenuNavi.Mode.Common);
		// The shared navi instance is destroyed before the caller's callback runs, so the buttons
		// appear only after the navi is gone.
		widget.SetFinishCallback( () =>
		                         {
			Menu.MenuNavi.instance.Destroy();
			if( callback != null )
			{
				callback();
			}
		});
		widget.UpdateFromPvP( FOX3api.ConfigScreenType.PVP_LEAGUE, true );
		widget.SetCharaVisible( true );
		widget.Open();
	}

	protected override void InitScene()
	{
		GameObject naviParent = SceneManager.instance.GetNowSceneUI();
		Menu.MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_PvpLeague.png", true);

		// The animation is only created here. It is not played until the fade-in ends.
		m_OpeningAnimation = LeagueRankOpeningAnimation.Create( naviParent );
	}

    protected override void FinishedFadeInScene()
    {
        FOX3api.PvpEntryState state = HomeProxy.instance.GetPvpEntryState();

        // Only NEW_PVP shows the rules page. Every other entry state plays the animation directly.
        if (state == FOX3api.PvpEntryState.NEW_PVP)
        {
            //NEWシーズンの場合は説明を表示
            string url = HomeProxy.instance.GetInfoURL(HomeProxy.INFO_TYPE.LEAGUE_RANK_MATCH_RULES);
            string title = LocalizationProxy.instance.GetKey("PvP.WebView.Explain.Title");
            // PlayAnimation is passed as the close callback, so the animation starts only after
            // the rules dialog is closed.
            ShowWebView(url, title, PlayAnimation);

        }
        else
        {
            //通常表示
            PlayAnimation();
        }
    }

    private void PlayAnimation()
    {
        //API
        var statusDto = PvpLeagueProxy.instance.StatusDto; //PvpGetStatusOutDto
        var leagueId = PvpLeagueProxy.instance.CurrentLeagueId;
        var leagueDefinition = PvpLeagueProxy.instance.FindPvpLeagueDefinition(leagueId);

        //VIEW
        var leagueName = leagueDefinition.leagueName;
        // Turns the numeric season number into the display string used by the labels.
        var seasonName = PvpLeagueProxy.ToSeasonName(statusDto.userData.seasonNumber);

        m_OpeningAnimation.PlayOpeningAnimation( leagueName, seasonName, 
                                                // アニメーション終了後に呼ばれる
                                                ( ) =>
                                                {
                                                    ShowNavi( () =>
                                                             {
                                                        m_OpeningAnimation.ShowButtons();
                                                    } );
                                                }, 
                                                // 左下ボタン押下時に呼ばれる
                                                ( ) =>
                                                {
                                                    string url      = HomeProxy.instance.GetInfoURL(HomeProxy.INFO_TYPE.LEAGUE_RANK_MATCH_CURRENT_REWARDS);
                                                    string title    = LocalizationProxy.instance.GetKey("PvP.WebView.Reward.Title");
                                                    // No callback is given, so closing the rewards page
                                                    // just closes it.
                                                    ShowWebView(url, title);
                                                },
                                                // 右下ボタン押下時に呼ばれる
                                                ( ) =>
                                                {
                                                    GoToPvpLeagueTopScreen();
                                                });
    }

	void ShowWebView( string url, string title, Action callback = null )
	{
		InfoWebViewDialog.InitParam initParam = InfoWebViewDialog.InitParam.Create (
            InfoWebViewDialog.InitParam.defaultSize,
			title,
			LocalizationProxy.instance.GetKey( "Common.Close" ),
			(param) => 
            {
                // The dialog is closed before the callback runs, so PlayAnimation starts with the
                // page already gone.
                CloseWebView();

                if (callback != null)
                {
                    callback();
                }
			},
			url,
			true,
			"Normal"
		);

		// The dialog is kept so CloseWebView can close it. Opening another page replaces the
		// stored reference.
		m_InfoWebViewDialog = InfoWebViewDialog.Create(SceneManager.instance.GetNowSceneGameObject(), initParam, 0f);
	}

	void CloseWebView()
	{
		// This check covers the case where no page was ever opened.
		if( m_InfoWebViewDialog != null )
		{
			m_InfoWebViewDialog.Close();
		}
	}

    /// <summary>
    /// PVPのリーグランキング画面へ遷移する
    /// </summary>
	void GoToPvpLeagueTopScreen()
    {
        // The flag is read on the next UpdateScene, and FinishScene then moves to the league top
        // scene.
        this.isFinish = true;
        this.nextSceneName = SceneManager.SceneName.LeagueRankMatchTop;
    }

	protected override bool UpdateScene() {
		// Reports only the flag set by GoToPvpLeagueTopScreen. Until the right button is pressed,
		// this stays false.
		return isFinish;
	}

	protected override void FinishScene() {
		SceneManager.instance.ChangeScene (nextSceneName, true);
	}
}
