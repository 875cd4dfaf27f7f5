/*
 * Shows the result of a training session and then returns to PlayerTraining or moves the tutorial
 * on. InitScene spawns the trained player, fills the result labels with values from before
 * training and starts UIAnimTraining, passing it the labels it animates. A tap on the animation,
 * or the end of the animation during the TRAINING_RESULT_1_REQUESTED tutorial step, leads to
 * PlayPotentialRatingAnimation. That method shows the deck's potential-rating gain when there was
 * one, and then calls Finish. Finish either moves the tutorial on or rolls the scene back and sets
 * isFinish. FinishScene then clears the training partners before the change.
 */
using UnityEngine;
using Torravan;

public class SceneTrainingResult : SceneTop<SceneTrainingResult>
{
    private GameObject ui;
    private GameObject trainingPrefab;
    private GameObject maxLevel;

    protected override void InitScene()
    {
        ui = SceneManager.instance.GetNowSceneUI();

        Header.MenuHeader.ShowInGameObject(ui, false);

		Menu.MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);

        GameObject trainingPlayerPanel = ui.transform.Find("TrainingPlayer").gameObject;
        PlayerItemBig.Spawn(trainingPlayerPanel, TrainingProxy.instance.trainingPlayer, true, new Vector2(0.7f, 0.7f), null);
        UpdateResulLabels(TrainingProxy.instance.trainingPlayer.experience);

        StartAnimation();
    }

    private void PlayPotentialRatingAnimation()
    {
        // The proxy stores the gain, so the earlier rating is worked out by subtraction. For
        // example, a current rating of 1200 and a gain of 15 animate from 1185 to 1200. With no
        // gain, the method goes straight to Finish.
        if (TrainingProxy.instance.LastTrainedMyDeckPotentialRatingIncrese > 0)
        {
		    FOX3api.Deck deck = DeckProxy.instance.GetLocalDeck(MatchProxy.instance.ChosenDeckId);
		    int pr = DeckProxy.instance.GetDeckPotentialRating(deck);
		    int newPr = pr - TrainingProxy.instance.LastTrainedMyDeckPotentialRatingIncrese;
            TeamRateChangeAnimation teamRateChangeAnimation = TeamRateChangeAnimation.Create(UIManager.instance.uiCamera.gameObject);
            teamRateChangeAnimation.PlayOpenAnimation(newPr, pr, Finish);
        }
        else
        {
            Finish();
        }
    }

    private void OnButtonClick()
    {
        PlayPotentialRatingAnimation();
    }

    /// <summary>
    /// During the TRAINING_RESULT_1_REQUESTED tutorial step, only the tutorial is moved on here.
    /// isFinish is left unset, so this scene does not end through FinishScene.
    /// </summary>
    private void Finish()
    {
        if (TutorialProxy.instance.CurrentStep == TutorialProxy.TUTORIAL_STEP.TRAINING_RESULT_1_REQUESTED)
        {
            TutorialHelper.instance.ProgressTutorial(null, null, null);
        }
        else
        {
			nextSceneName = SceneManager.SceneName.PlayerTraining;
			SceneManager.instance.RollbackScene(nextSceneName);
            isFinish = true;
        }
    }

    private void PlayLevelUpAnimation()
    {
        Component componentInChildren = ui.transform.FindChild("LevelUp/Label");
        componentInChildren.gameObject.GetComponent<Animator>().Play("LevelUp");
    }

    private void UpdateResulLabels(int newExp)
    {
        ui.transform.FindChild("AcquiredText").GetComponent<UILabel>().text = LocalizationProxy.instance.GetKey("Training.AcquiredExperience");
        // Both prevText and resultText start at the previous level. resultText is later handed to
        // the animation through SetLevelLabel.
        ui.transform.FindChild("prevText").GetComponent<UILabel>().text = TrainingProxy.instance.GetPrevLevel().ToString();
        ui.transform.FindChild("resultText").GetComponent<UILabel>().text = TrainingProxy.instance.GetPrevLevel().ToString();
        // Shows the gain as text. For example, an experience of 350 after 200 before training
        // shows "+150".
        ui.transform.FindChild("NewExpLevel").GetComponent<UILabel>().text = "+" + (newExp - TrainingProxy.instance.GetPrevExperience());
        ui.transform.FindChild("KeishoExp").GetComponent<UILabel>().text = "+" + TrainingProxy.instance.GetLastResult().inheritanceBonusXp;

        // The bonus labels are hidden here. Their objects are passed to the animation along with
        // hasBonus.
        ui.transform.FindChild("KeishoExp").gameObject.SetActive(false);
        ui.transform.FindChild("KeishoText").gameObject.SetActive(false);
    }

    protected override bool UpdateScene()
    {
        return isFinish;
    }

    protected override void FinishScene()
    {
        TrainingProxy.instance.GetTrainingPartners().Clear();

		// Resets the training player id to -1 only while the tutorial is unfinished.
		if (!TutorialProxy.instance.IsTutorialFinished)
		{
			TrainingProxy.instance.SetTrainingPlayerId(-1);
		}

        SceneManager.instance.ChangeScene(nextSceneName, true);
    }

    private void StartAnimation()
    {
        // The prefab is cached in a field, so it is loaded only on the first call. Each call still
        // adds a new panel instance.
        if(trainingPrefab == null)
        {
            trainingPrefab = BundleResource.Load<GameObject>("Init/AnimationData/Training/TrainingAnimMainPanel.prefab");
        }

        GameObject panel = NGUITools.AddChild(ui, trainingPrefab);
        UIAnimTraining uiAnimTraining = panel.GetComponent<UIAnimTraining>();
        uiAnimTraining.SetTapButtonCallback(OnButtonClick);
        uiAnimTraining.SetAnimationToZero();

        // Initalizing animation
        FOX3api.PlayerTrainingOutDto trainingResult = TrainingProxy.instance.GetLastResult();
        uiAnimTraining.startExperience = TrainingProxy.instance.GetPrevExperience();
        uiAnimTraining.startLevel = TrainingProxy.instance.GetPrevLevel();
        uiAnimTraining.finalLevel = trainingResult.trainedPlayer.level;
        uiAnimTraining.currentRarity = trainingResult.trainedPlayer.rarity;
        uiAnimTraining.skillsPentagon = ui.transform.Find("SkillsPentagon").GetComponent<SkillsPentagon>();
        uiAnimTraining.skillsPentagon.Init();
        // The pentagon and the starting stats use the stats from before training, so the animation
        // begins from the old values.
        uiAnimTraining.skillsPentagon.SetParameters(TrainingProxy.instance.BeforeStats);
        uiAnimTraining.SetStartingPlayerStats(TrainingProxy.instance.BeforeStats);
        uiAnimTraining.SetLevelLabel(ui.transform.FindChild("resultText").GetComponent<UILabel>());
        uiAnimTraining.maxLevelGO = ui.transform.FindChild("MaxIcon").gameObject;

        //Did the player receive the inheritance bonus
        uiAnimTraining.hasBonus = trainingResult.inheritanceBonusXp > 0;
        uiAnimTraining.bonusLabel = ui.transform.FindChild("KeishoExp").gameObject;
        uiAnimTraining.bonusTextLabel = ui.transform.FindChild("KeishoText").gameObject;

        //Start animation
        UIAnimTraining.AnimationType animationType = (UIAnimTraining.AnimationType)trainingResult.degreeOfSuccess;
        uiAnimTraining.StartAnimation(OnFinishedAnimation, animationType);

        //Initialize exp and level labels to previous values
        uiAnimTraining.SetExperienceValue(TrainingProxy.instance.GetNormalizedPrevExperience());
        uiAnimTraining.SetBeforeAndAfterLabels(trainingResult.trainedPlayer.experience, TrainingProxy.instance.GetPrevExperience(), TrainingProxy.instance.GetMaxLevelExperienceForPlayer(trainingResult.trainedPlayer));
        uiAnimTraining.SetLevelUpCounts(trainingResult.levelUpCount);
    }

    private void OnFinishedAnimation()
    {
        ShowTutorial();
    }

    /// <summary>
    /// Only the tutorial step starts the rating animation by itself. Otherwise the scene waits for
    /// the tap handled by OnButtonClick.
    /// </summary>
    private void ShowTutorial()
    {
        if (TutorialProxy.instance.CurrentStep == TutorialProxy.TUTORIAL_STEP.TRAINING_RESULT_1_REQUESTED)
		{
            PlayPotentialRatingAnimation();
		}
    }
}
