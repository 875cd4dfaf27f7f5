/*
 * Shows the transfer confirmation screen and runs the dialogs around a player transfer.
 * SetPlayersInPosition registers TransferSuccess with TransferProxy, resets the partner slots and,
 * when any player has rarity 3 or higher, opens a warning BonusDialog. The _showBonusItems flag
 * splits the dialog into two phases. In the warning phase, OK runs the transfer and Cancel or a
 * tap outside goes back. In the bonus phase, OK goes back and Cancel does nothing. A successful
 * transfer either reopens the dialog with the bonus items or returns straight to TransferMain.
 */
using FOX3api;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

public class SceneTransferConfirm : SceneTop<SceneTransferConfirm>
{
	/// <summary>
	/// Players at or above this rarity trigger the warning dialog.
	/// </summary>
	private const int WARNING_RARITY_LEVEL = 3;

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
	}

    BonusDialog bonusDialog;

	protected override void InitScene()
	{
		InitVisuals();
	}

	private void InitVisuals()
	{
		Header.MenuHeader.ShowInGameObject(SceneManager.instance.GetNowSceneUI(), false);
		Menu.MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);

		WidgetCommonFooter.Options options = new WidgetCommonFooter.Options();
		options.backButtonPressed = OnFooterButtonPressed;
		options.nextButtonPressed = OnFooterButtonPressed;
        WidgetCommonFooter.Create(SceneManager.instance.GetNowSceneUI(), options);

        SetPlayersInPosition();
	}

	private void OnFooterButtonPressed(object param)
	{
		// Both footer buttons share this handler, which tells them apart by the name of the
		// GameObject that was pressed.
		switch ((param as GameObject).name)
		{
			case "ButtonBack":
				GoToPreviousScreen();
				break;
			case "ButtonOk":
				break;
		}
	}

	private void GoToPreviousScreen()
	{
		nextSceneName = SceneManager.SceneName.TransferMain;
		isFinish = true;
	}

	private void SetPlayersInPosition()
	{
		Player[] playerList = TransferProxy.instance.GetPlayersToTransfer();

		// The completion callback is registered before any dialog can start the transfer, so
		// TransferSuccess receives the result.
		TransferProxy.instance.SetCompleteCallback(TransferSuccess);

		GameObject uiCanvas = SceneManager.instance.GetNowSceneUI();
		Transform partnersPanel = uiCanvas.transform.Find("PartnersPanel");

		partnersPanel.gameObject.SetActive(false);
		ClearPartnersList();
		SetEmptyPartnersVisible(true);

		bool sacrificeAnyHighRarityPlayers = false;
		foreach (Player player in playerList)
		{
			if (player.rarity >= WARNING_RARITY_LEVEL)
				sacrificeAnyHighRarityPlayers = true;
		}

		if (sacrificeAnyHighRarityPlayers)
		{
			ShowBonusDialog(LocalizationProxy.instance.GetKey("Transfer.ImportantPlayers"),
				LocalizationProxy.instance.GetKey("Transfer.YouHaveHighRarityPlayers"));
		}
	}

    private void OkButtonPressed(object param)
    {
        // The warning phase starts the transfer. After bonus items are shown, the same OK button
        // only leaves the screen.
        if (!_showBonusItems)
			TransferProxy.instance.ExecuteTransfer();
        else
			GoToPreviousScreen();
    }

	private void ShowBonusDialog(string title, string text)
	{
		// Dialog
		Vector2 size = new Vector2(486, 550);
		BonusDialog.InitParam param = BonusDialog.InitParam.Create(DialogBase.ButtonType.Two,
			size,
			title,
			text,
          LocalizationProxy.instance.GetKey("Common.Back"),
			string.Empty,
            LocalizationProxy.instance.GetKey("Common.Ok"),
			new SimpleButtonBase.buttonCallBack(OkButtonPressed),
			new SimpleButtonBase.buttonCallBack(CancelButtonPressed),
			"Normal",
            null,
            null);

        // Any open dialog is closed first, so only one BonusDialog exists at a time. This is how
        // the bonus dialog replaces the warning one.
        if (bonusDialog != null)
        {
            bonusDialog.Close();
            bonusDialog = null;
        }
		bonusDialog = BonusDialog.Create(SceneManager.instance.GetNowSceneUI(), param, false);
        bonusDialog.SetOutsideAreaCallback(CancelButtonPressed);//Enable touch outside of the dialog to close it
	}

	private void CancelButtonPressed(object param)
	{
		// Cancel and taps outside the dialog are ignored once bonus items are showing, so the
		// player has to press OK.
		if (!_showBonusItems)
		{
			bonusDialog.Close();
			GoToPreviousScreen();
		}
	}

    private bool _showBonusItems = false;

    private void TransferSuccess(HttpCommand command, object baseDto)
    {
		PlayerTransferOutDto dto = (PlayerTransferOutDto)baseDto;
		if (dto.bonusItems != null && dto.bonusItems.Count > 0)
        {
            // The dialog is created before SetBonusItems, because that call needs the new
            // bonusDialog instance.
            ShowBonusDialog(LocalizationProxy.instance.GetKey("Common.BonusItems"),
                             LocalizationProxy.instance.GetKey("Transfer.YouGotBonusItems"));
            bonusDialog.SetBonusItems(dto.bonusItems);
            _showBonusItems = true;
        }
        else
        {
            GoToPreviousScreen();
        }
    }

	private void ClearPartnersList()
	{
		trainingPartners.ForEach(delegate(PlayerItem playerItem)
		{
			Destroy(playerItem.gameObject);
		});

		trainingPartners.Clear();
	}

	private void SetEmptyPartnersVisible(bool visible)
	{
        GameObject uiCanvas = SceneManager.instance.GetNowSceneUI();
		Transform partnersPanel = uiCanvas.transform.Find("PartnersPanel");

		// The loop covers the slots named Partner1 to Partner10.
		for (int i = 1; i < 11; ++i)
		{
			partnersPanel.Find("Partner" + i).gameObject.GetComponent<UITexture>().enabled = visible;
			partnersPanel.Find("Partner" + i).gameObject.transform.Find("Label").gameObject.SetActive(visible);
		}
	}

	protected override bool UpdateScene()
	{
		return isFinish;
	}

	protected override void FinishScene()
	{
        // A dialog that is still open is closed before the scene changes.
        if (bonusDialog != null)
        {
            bonusDialog.Close();
        }
		SceneManager.instance.ChangeScene(nextSceneName, true);
	}

	private List<PlayerItem> trainingPartners = new List<PlayerItem>();
}
