/*
 * Runs the PvP league tournament screen. InitScene builds the header, the day strip, the bracket
 * scroll view with its pager, and a footer with a back button and a match button. The scene then
 * waits until the bracket reports it has loaded. After the fade-in, the bracket lines are drawn.
 * If the scene was entered straight after a match and the tournament has ended, the win or lose
 * result animation plays, followed by a navi message that destroys the animation when tapped. The
 * footer buttons set nextSceneName and isFinish, which UpdateScene and FinishScene use to change
 * scenes.
 */
using System.Collections.Generic;
using FOX3api;
using UnityEngine;
using Torravan;

/// <summary>
/// PvP大会トーナメント画面
/// </summary>
public class ScenePvpLeagueTournament : SceneTop<ScenePvpLeagueTournament>
{
    /// <summary>
    /// Copied from the proxy's after-match flag in InitScene. The result animation plays only when
    /// this is true.
    /// </summary>
    private bool shouldAnimateTournamentLine;
    
    /// <summary>
    /// トーナメント
    /// </summary>
    private PvpLeague.PvpLeagueTournament m_Tournament = null;

    /// <summary>
    /// シーン初期化
    /// </summary>
    protected override void InitScene()
    {
        // The proxy flag is read and then cleared right away, so leaving and coming back to this
        // scene does not replay the result.
        shouldAnimateTournamentLine = SingletonMono<PvpLeagueProxy>.instance.IsAfterMatch;
        SingletonMono<PvpLeagueProxy>.instance.IsAfterMatch = false;

        var go = SingletonMono<SceneManager>.instance.GetNowSceneUI();

        // Background
        SingletonMono<Menu.MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_PvpLeague.png", false);

        var statusDto = SingletonMono<PvpLeagueProxy>.instance.StatusDto;
        var tournamentDto = SingletonMono<PvpLeagueProxy>.instance.TournamentDto;
        var header = go.transform.FindChild("Header").GetComponent<PvpLeague.PvpLeagueTournamentHeader>();
        // Read once and used by both the header and the footer state.
        var phase = tournamentDto.userData.currentTournamentPhase;

        // Header
        {
            var leagueId = SingletonMono<PvpLeagueProxy>.instance.CurrentLeagueId;
            var league = SingletonMono<PvpLeagueProxy>.instance.FindPvpLeagueDefinition(leagueId);
            var divisionId = statusDto.userData.leaguesData[leagueId].division;
            header.SetTournament(divisionId, league.leagueName);

            // フェーズ
            if (PvpLeagueProxy.IsFinishedTournament(phase))
            {
                header.SetEmptyPhase(phase);
            }
            else
            {
                header.SetPhase(phase);
            }

            // マッチ履歴
            var historyWinPercent = SingletonMono<PvpLeagueProxy>.instance.CalcTournamentWinPercent(
                tournamentDto.userData.tournament);
            header.SetMatchHistory(
                historyWinPercent,
                tournamentDto.userData.winningStreaks,
                tournamentDto.userData.rankingPoints);
        }

        // PvP大会日付
        {
            var day = statusDto.userData.dayOfSeason;

            var days = go.transform.FindChild("Days/WidgetPvpLeagueTopDays")
                .GetComponent<PvpLeague.PvpLeagueTopDaysController>();
            days.SetCurrentDay(day);

            var ranks = new TournamentPhase[]
            {
                TournamentPhase.Tournament_Of_16,
                TournamentPhase.Tournament_Of_8,
                TournamentPhase.Tournament_Of_4,
                TournamentPhase.Completed_Tournament,
            };
            var ranksByDay = new List<TournamentPhase>();
            // Builds day-1 entries, one for each earlier day of the season. Day 1 gives an empty
            // list.
            for (int i = 0, max = day - 1; i < max; i++)
            {
                var rank = ranks[Random.Range(0, ranks.Length)];
                ranksByDay.Add(rank);
            }
            days.SetMatchRankHistory(ranksByDay);
        }

        // Flick
        var flicks = go.transform.FindChild("FlickIcon");
        var left = flicks.FindChild("LeftFlick");
        var right = flicks.FindChild("RightFlick");

        // ドット
        var pager = go.transform.FindChild("Pager");

        // Root
        var userCount = tournamentDto.userData.tournamentUserDetails.Count;
        // The pager gets one more page than the phase count, and it starts at the current phase's
        // enum value cast to int. The page layout therefore depends on the TournamentPhase enum
        // order.
        var totalPhaseCount = PvpLeagueProxy.CalcTournamentPhaseCount(userCount);
        int currentPhaseCount = (int)tournamentDto.userData.currentTournamentPhase;
        m_Tournament = go.transform.FindChild("Tournament Scroll View")
            .GetComponent<PvpLeague.PvpLeagueTournament>();
        m_Tournament.SetPager(left, right, pager, totalPhaseCount + 1, currentPhaseCount);
        m_Tournament.SetTournament(
            totalPhaseCount,
            tournamentDto.userData.currentTournamentPhase,
            tournamentDto.userData.tournament);
        
        // フッター
        var options = new WidgetCommonFooter.Options()
        {
            backButtonPressed = OnBackButtonPressed,
            nextButtonPressed = OnNextButtonPressed,
            nextButtonLabel =
                SingletonMono<LocalizationProxy>.instance.GetKey("Footer.MatchButton"),
        };
        var footer = WidgetCommonFooter.Create(go, options);

        // Once the tournament is finished, the match button is turned off so no new opponent is
        // requested.
        if (PvpLeagueProxy.IsFinishedTournament(phase))
        {
            footer.SetNextButtonState(false);
        }
    }

    /// <summary>
    /// シーンの初期化を待つ
    /// </summary>
    /// <returns>初期化が終わったかどうか</returns>
    protected override bool IsFinishInitScene()
    {
        // Waits until the bracket exists and reports loaded. Before that, fade-in does not begin.
        return m_Tournament != null && m_Tournament.IsLoaded;
    }

    /// <summary>
    /// フェードインが完了した後の処理
    /// </summary>
    protected override void FinishedFadeInScene()
    {
        var tournamentDto = SingletonMono<PvpLeagueProxy>.instance.TournamentDto;
        // Lines are set after fade-in, and before any result animation, so they are drawn on every
        // entry.
        m_Tournament.SetLines();

        if (shouldAnimateTournamentLine)
        {
            var phase = tournamentDto.userData.currentTournamentPhase;
            // Only the two end phases play a result. Completed_Tournament counts as a win, and
            // Tournament_LossLeage as a loss.
            switch (phase)
            {
                case TournamentPhase.Tournament_LossLeage:
                case TournamentPhase.Completed_Tournament:
                    var isWin = phase == TournamentPhase.Completed_Tournament;
                    PlayResultAnimation(isWin);
                    break;
            }
        }
    }
    
    private void PlayResultAnimation(bool isWin)
    {
        // データ
        var statusDto = SingletonMono<PvpLeagueProxy>.instance.StatusDto;
        var tournamentDto = SingletonMono<PvpLeagueProxy>.instance.TournamentDto;
        var leagueId = SingletonMono<PvpLeagueProxy>.instance.CurrentLeagueId;

        // リーグ、ディビジョン、トーナメントの情報取得
        var league = SingletonMono<PvpLeagueProxy>.instance.FindPvpLeagueDefinition(leagueId);
        // Reads the same division and league data as the header in InitScene, so a missing
        // leaguesData entry for this leagueId fails here as well.
        var divisionId = statusDto.userData.leaguesData[leagueId].division;
        var division = SingletonMono<PvpLeagueProxy>.instance.FindPvpLeagueDivision(divisionId);
        var matchName = SingletonMono<PvpLeagueProxy>.instance.FindTournamentName(tournamentDto.tournamentNameId).matchName;

        // シーズン内の日付
        var day = statusDto.userData.dayOfSeason;

        // わくドキPtの元となるポイント取得
        var rankPointBoost = SingletonMono<PvpLeagueProxy>.instance.GetRankingPointsByDay(day);

        // ポイント加算後のわくドキポイント
        var toatalPoint = tournamentDto.userData.rankingPoints;

        // リザルト演出表示
        var result = PvpLeague.PvpLeagueResultAnimation.Create(SingletonMono<SceneManager>.instance.GetNowSceneUI());

        // 演出終了ちゅうしょり
        System.Action finish = () =>
        {
            // ナビ出す→ナビ消す
            ShowNavi(() =>
            {
                result.Hide();
            });
        };

        // 演出再生
        if (isWin)
        {
            // The result is saved on the proxy before the animation starts, so it is set even if
            // the player leaves during the animation.
            SingletonMono<PvpLeagueProxy>.instance.CurrentTournamentResult = TournamentPhase.Completed_Tournament;
            result.PlayVictoryAnimation(
                league.leagueName,
                PvpLeagueProxy.ToSeasonName(statusDto.userData.seasonNumber),
                division.leagueName,
                day,
                matchName,
                rankPointBoost,
                toatalPoint,
                finish);
        }
        else
        {
            SingletonMono<PvpLeagueProxy>.instance.CurrentTournamentResult = TournamentPhase.Tournament_LossLeage;
            result.PlayLoseAnimation(
                league.leagueName,
                PvpLeagueProxy.ToSeasonName(statusDto.userData.seasonNumber),
                division.leagueName,
                day,
                matchName,
                rankPointBoost,
                toatalPoint,
                finish);
        }
    }
    
    /// <summary>
    /// Naviを表示する
    /// </summary>
    /// <param name="callback">区切りで実行される処理</param>
    private void ShowNavi(System.Action callback)
    {
        var go = SingletonMono<SceneManager>.instance.GetNowSceneUI();
        var options = new Menu.MenuNavi.Options
        {
            useCollisionMask = true,
            tapProgress = true,
        };
        // The collision mask blocks taps on the screen behind the navi while it is open.
        var menuNavi = Menu.MenuNavi.Create(go, options, Menu.MenuNavi.Mode.Common);
        // On finish, the navi is closed and its character hidden before the caller's callback
        // runs.
        menuNavi.SetFinishCallback(
            new Menu.MenuNavi.ClickCallback(
                () =>
                {
                    menuNavi.Close();
                    menuNavi.SetCharaVisible(false);
                    if (callback != null) callback();
                }
                ));
        // Content is set and the character shown before Open, so the navi opens with its final
        // contents.
        menuNavi.UpdateFromPvP(ConfigScreenType.RESULT, true);
        menuNavi.SetCharaVisible(true);
        menuNavi.Open();
    }

    /// <summary>
    /// < ボタンが押下された
    /// </summary>
    /// <param name="param">なし</param>
    private void OnBackButtonPressed(object param)
    {
        // isFinish makes UpdateScene return true, and FinishScene then changes to nextSceneName.
        nextSceneName = SceneManager.SceneName.PvpLeagueTop;
        isFinish = true;
    }

    /// <summary>
    /// > ボタンが押下された
    /// </summary>
    /// <param name="param">なし</param>
    private void OnNextButtonPressed(object param)
    {
        var leagueId = SingletonMono<PvpLeagueProxy>.instance.CurrentLeagueId;
        // The scene moves on only inside the success callback of GetOpponent, so until the reply
        // arrives, the scene stays where it is.
        SingletonMono<PvpLeagueProxy>.instance.GetOpponent(leagueId, null, (dto) =>
        {
            // 試合種別の設定
            SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Pvp;

            // 編成は登録済みの為、対戦相手選択を飛ばして次画面へ.
            nextSceneName = SceneManager.SceneName.MatchSetting;
            isFinish = true;
        });
    }

    /// <summary>
    /// 更新完了
    /// </summary>
    protected override bool UpdateScene()
    {
        // Polled by the scene base class. It returns true once either footer handler has set
        // isFinish.
        return isFinish;
    }

    /// <summary>
    /// シーンを終了
    /// </summary>
    protected override void FinishScene()
    {
        // Uses whichever nextSceneName the last button handler set before isFinish became true.
        SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName);
    }
}
