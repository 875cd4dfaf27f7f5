/*
 * Shows the player's past league season records. InitScene builds a footer with a back button,
 * then fills a best-season widget and one widget per earlier season from
 * PvpLeagueProxy.instance.HistoryDto. All of this runs synchronously, so IsFinishInitScene reports
 * ready as soon as InitScene returns, and the fade-in moves mode to Normal. UpdateScene only
 * reports isFinish, which the back button or the error dialog set along with nextSceneName.
 * FinishScene then performs the scene change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Torravan;

public class SceneLeagueRankMatchRecord : SceneTop<SceneLeagueRankMatchRecord>
{
	private enum Mode
	{
		Nop,
		Init,
		Normal,
	}
	
	/// <summary>
	/// Set at the end of InitScene and polled by IsFinishInitScene.
	/// </summary>
	private bool bPrepEnd;
	/// <summary>
	/// Once the back button has acted, further taps are ignored until the scene changes.
	/// </summary>
	private bool bButtonPressed;
	
	private Mode mode;
	private GameObject ui;
	private ParamsLeagueRankMatchRecord paramsTop = null;
	
	public SceneLeagueRankMatchRecord()
	{
	}

	protected override void InitScene()
	{
		mode = Mode.Init;
		ui = SceneManager.instance.GetNowSceneUI();
		
		paramsTop = ui.GetComponent<ParamsLeagueRankMatchRecord>();
		
		Header.MenuHeader.ShowInGameObject(ui,false);
		Menu.MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png",true);

		// Footer.
		WidgetCommonFooter.Options buttonOptions = new WidgetCommonFooter.Options();
		buttonOptions.backButtonPressed = new WidgetCommonFooter.ButtonPressed(OnBackButtonPressed);
		WidgetCommonFooter.Create(ui,buttonOptions);

		SetupVisual();
		
		bPrepEnd = true;
	}
	
	protected override bool UpdateScene()
	{
		switch(mode)
		{
			case Mode.Init :
				break;
				
			case Mode.Normal :
				break;
		}
		return isFinish;
	}
	
	protected override void FinishScene()
	{
		// The ranking cache and scroll position survive only a move to the ranking screen; any
		// other destination resets both.
		if( nextSceneName != SceneManager.SceneName.LeagueRankMatchRanking ) 
		{
			// ランキング用のクラスをリセットする
			PvpLeagueProxy.instance.RankingCacheManager.Clear();
			PvpLeagueProxy.instance.ResetRankingScrollPosition();
		}

		SceneManager.instance.ChangeScene(nextSceneName);
	}

	protected override bool IsFinishInitScene()
	{
		if(bPrepEnd) return true;
		return false;
	}
	
	protected override void FinishedFadeInScene()
	{
		mode = Mode.Normal;
	}
	
	public void FailedCallbackForPrep(object param)
	{
		HttpResponseError error = (HttpResponseError)param;
		// Acknowledging the error dialog sends the user to EventList and closes the dialog.
		DialogOk.InitParam option = DialogOk.InitParam.Create(
			DialogBase.InitParam.defaultSize,
			LocalizationProxy.instance.GetKey("Common.ErrorTitle"),
			error.message,
			(object _param2)=>{
				nextSceneName = SceneManager.SceneName.EventList;
				isFinish = true;
				DialogBase.currentDialog.Close();
			});
		DialogOk.Create(gameObject,option);
	}

	private void OnBackButtonPressed( object param )
	{
		if(isFinish) return;
		if(bButtonPressed) return;
		bButtonPressed = true;

		// Back returns to whichever scene PeekLastScene reports, not to a fixed scene.
		nextSceneName = SceneManager.instance.PeekLastScene();
		isFinish = true;
	}

	/// <summary>
	/// 一時的な表示切り替え処理
	/// </summary>
	private void SetupVisual()
	{
		SetupRecords();
	}

	/// <summary>
	/// 過去の戦績の表示
	/// </summary>
	private void SetupRecords()
	{
		FOX3api.PvpHistoryOutputDto dto = PvpLeagueProxy.instance.HistoryDto;
		
		// 確認用の表示
		bool isShow = (null != dto.seasonHistory && 0 < dto.seasonHistory.Count );
		// Exactly one of the two panels is active: the empty-history panel when seasonHistory is
		// null or empty, and the record list otherwise.
		paramsTop.noneRecords.gameObject.SetActive(!isShow);
		paramsTop.records.gameObject.SetActive(isShow);

		// どちらかを表示しているか？
		if( isShow ) 
		{
			// ベストレコードの設定
			SetupBestRecord( dto.bestSeason );

			// 自シーズン以外のレコードの設定
			SetupOtherRecords( dto.seasonHistory );
		}
	}

	/// <summary>
	/// ベストレコードの設定
	/// </summary>
	/// <param name="bestSeason">Best season.</param>
	private void SetupBestRecord( FOX3api.PvpSeasonSummary bestSeason )
	{
		WidgetLeagueRankMatchRecord.Options options = new WidgetLeagueRankMatchRecord.Options()
		{
			seasonNumber = bestSeason.seasonNumber,
			divisionId = bestSeason.division,
			rank = bestSeason.rank,
			points = bestSeason.points,
		};
		paramsTop.myBestRecord.Setup(options);
	}
	
	/// <summary>
	/// 過去の戦績の設定
	/// </summary>
	/// <param name="seasonHistories">Season histories.</param>
	private void SetupOtherRecords( List<FOX3api.PvpSeasonSummary> seasonHistories )
	{
		int index = 0;
		int max = seasonHistories.Count;
		// index carries over into the second loop. For example, 3 summaries and 5 slots give Setup
		// on slots 0 to 2, and slots 3 and 4 are hidden.
		for( ; index < max; ++index ) 
		{
			FOX3api.PvpSeasonSummary summary = seasonHistories[index];
			
			// ウィジェットのオプション
			WidgetLeagueRankMatchRecord.Options options = new WidgetLeagueRankMatchRecord.Options()
			{
				seasonNumber = summary.seasonNumber,
				divisionId = summary.division,
				rank = summary.rank,
				points = summary.points,
			};

			paramsTop.otherRecords[index].Setup(options);
		}
		
		// 余った部分は無効にする
		max = paramsTop.otherRecords.Length;
		for( ; index < max; ++index ) 
		{
			paramsTop.otherRecords[index].gameObject.SetActive(false);
		}
	}
}
