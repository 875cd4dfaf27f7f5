/*
 * Drives the training result screen: a success text, then an experience count-up on the gauge and
 * labels, then level-up texts and skill pentagon updates for each level gained, and finally a
 * final state. The chain reads levelLabel, skillsPentagon, the starting stats and the final value,
 * so SetLevelLabel, SetStartingPlayerStats and SetBeforeAndAfterLabels must come before
 * SetLevelUpCounts, which starts it. Each count-up's finish callback starts the next step:
 * DoLevelUpAnimation, then OnNumberAnimationFinished, then DoFinalAnimation. startLevel,
 * startExperience and levelUpCounts carry over between steps.
 */
using UnityEngine;
using System.Collections.Generic;
using Torravan;
using System;
using FOX3api;

public class UIAnimTraining : UIAnimationScript {
  
  private const int BAR_WIDTH = 476;
  private bool _isAnimationEnd;
  private bool doLevelUp;
  private int maxLevelUps;

  private Action tapCallback;

  [NonSerialized]
  public int startExperience;

  [NonSerialized]
  public int startLevel;
  
  [NonSerialized]
  public int currentRarity;
  
  [NonSerialized]
  public int finalLevel;
  
  [NonSerialized]
  public SkillsPentagon skillsPentagon;
  
  [NonSerialized]
  public bool hasBonus;
  
  [NonSerialized]
  public GameObject bonusLabel;
  
  [NonSerialized]
  public GameObject bonusTextLabel;

  [SerializeField] private UILabel currentValue;
  [SerializeField] private UILabel maxValue;
  [SerializeField] private UILabel leftValue;
  [SerializeField] private WidgetGaugeBar widgetGaugeBar;
  [SerializeField] private UIButton tapButton;
  [SerializeField] private UILabel tapLabel;

  private int maxExperience;
  private int finalExpValue;
  private int currentExpValue;

  public Animator successTextController;
  public Animator levelUpController;
  public Animator levelMaxController;
  public Animator inheritanceBonusController;

  private Action callback;
  private NumberChangingAnimation _animation;
  private UILabel levelLabel;
  private bool isMaxLevel;

  public GameObject maxLevelGO { private get; set; }

  private FOX3api.PlayerStats originalStats;

  private float numberAnimationLength;

  public bool IsAnimationEnd {
    get {
      return _isAnimationEnd;
    }
  }

  /// <summary>
  /// A null callback keeps the stored one. The internal calls all pass null, so the caller's
  /// callback survives until DoFinalAnimation runs it.
  /// </summary>
  public void StartAnimation(Action callback, AnimationType animationType) {
    if(callback != null)
      this.callback = callback;
    
    switch(animationType) {
      case AnimationType.Success:
        SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.TrainSuccess);
        successTextController.enabled = true;
        successTextController.Play("Success1");
        break;
      case AnimationType.SuccessBig:
        SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.TrainSuccessBig);
        successTextController.enabled = true;
        successTextController.Play("Success2");
        break;
      case AnimationType.SuccessSuper:
        SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.TrainSuccessSuper);
        successTextController.enabled = true;
        successTextController.Play("Success3");
        break;
      case AnimationType.LevelUp:
        SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.PlayerLevelUp);
        levelUpController.enabled = true;
        // Layer 0 with time 0 restarts the clip even if it is already playing, so consecutive
        // level-ups replay it.
        levelUpController.Play("LevelUpText", 0, 0);
        break;
      case AnimationType.LevelMax:
        levelMaxController.enabled = true;
        levelMaxController.Play("LevelMaxText", 0, 0);
        break;
      case AnimationType.InheritanceBonus:
        inheritanceBonusController.enabled = true;
        inheritanceBonusController.Play("BonusEXP", 0, 0);
        break;
    }
  }

  public void SetAnimationToZero() {
    successTextController.Play("Idle");
    levelUpController.Play("Idle");
    levelMaxController.Play("Idle");
    inheritanceBonusController.Play("Idle");
    // Registers OnTapCallback and labels the button as skip, so a tap before the end jumps ahead.
    tapButton.onClick.Add(new EventDelegate(OnTapCallback));
    tapLabel.text = LocalizationProxy.instance.GetKey("Common.Skip");
  }

  public void StopAnimation() {
    successTextController.Play("Idle");
    levelUpController.Play("Idle");
    levelMaxController.Play("Idle");
    inheritanceBonusController.Play("Idle");
  }

  public override void OnAnimationStart(Animator animator) {
    Debug.Log("OnAnimationStart !!!!");
  }

  void PauseAnimations(Animator animator) {
    animator.speed = 0;
  }

  /// <summary>
  /// Only the inheritance bonus controller is handled: when its clip ends, the bonus labels appear
  /// and the level-up chain begins.
  /// </summary>
  public override void OnAnimationEnd(Animator animator) {
    if(animator == inheritanceBonusController) {
      inheritanceBonusController.Play("Idle");
      bonusLabel.gameObject.SetActive(true);
      bonusTextLabel.gameObject.SetActive(true);
      DoLevelUpAnimation();
    }
  }

  /// <summary>
  /// Entry point of the chain. With a bonus, the chain waits for the bonus clip's end. With no
  /// level-ups, it goes straight to the final count-up. Otherwise it starts the per-level steps.
  /// </summary>
  public void SetLevelUpCounts(int levelUps) {
    maxLevelUps = levelUps;
    doLevelUp = maxLevelUps > 0;
    currentExpValue = TrainingProxy.instance.GetPrevExperience();
    // The count-up duration is matched to the length of the LevelUpText clip.
    SetNumberAnimationLength();
    if(hasBonus)
      StartAnimation(null, AnimationType.InheritanceBonus);
    else if(!doLevelUp)
      OnNumberAnimationFinished();
    else
      DoLevelUpAnimation();
  }
  
  /// <summary>
  /// Values above 1 are clamped; for example, 0.5 with a Max of 200 sets Current to 100.
  /// </summary>
  public void SetExperienceValue(float normalizedExperience) {
    normalizedExperience = Mathf.Min(normalizedExperience, 1.0f);
    widgetGaugeBar.Current = (int)((float)normalizedExperience * widgetGaugeBar.Max);
  }
  
  /// <summary>
  /// The label starts at the previous value, while current is kept as the value the final count-up
  /// ends on.
  /// </summary>
  public void SetBeforeAndAfterLabels(int current, int prev, int max) {
    currentValue.text = prev.ToString();
    maxValue.text = max.ToString();
    leftValue.text = (max - current).ToString();
    finalExpValue = current;
  }

  /// <summary>
  /// Step counter for DoLevelUpAnimation, starting at 1; it is only ever incremented.
  /// </summary>
  private int levelUpCounts = 1;

  private void DoLevelUpAnimation() {
    
    SoundProxy.instance.PlaySoundEffect(SoundLabel.SEEvent.RaiseGauge);
    maxExperience = TrainingProxy.instance.GetMaxExperienceForRarityAndLevel(currentRarity, startLevel);
    widgetGaugeBar.Current = 0;

    // With maxLevelUps 3, call 1 fills the starting level's bar without a level-up text. Call 2
    // shows the first level-up and pentagon step 1. Call 3 takes this branch, shows the second
    // level-up and hands over to OnNumberAnimationFinished, which shows the third.
    if(levelUpCounts > maxLevelUps-1) {
      startLevel++;
      levelLabel.text = (startLevel - 1).ToString();
      StartAnimation(null, AnimationType.LevelUp);
      maxExperience = TrainingProxy.instance.GetMaxExperienceForRarityAndLevel(currentRarity, startLevel - 1);
      startExperience = TrainingProxy.instance.GetMaxExperienceForRarityAndLevel(currentRarity, startLevel - 2);
      RunNumberAnimations(startExperience, maxExperience, OnNumberAnimationFinished);
      skillsPentagon.SetParametersCompare(originalStats, GetParametersForLevelStep(levelUpCounts-1), true);
    } else {
      startLevel++;
      RunNumberAnimations(startExperience, maxExperience, DoLevelUpAnimation);
      // The next step counts from this level's cap, so each bar starts where the previous one
      // ended.
      startExperience = maxExperience;
      if(levelUpCounts > 1) {
        levelLabel.text = (startLevel - 1).ToString();
        StartAnimation(null, AnimationType.LevelUp);
        skillsPentagon.SetParametersCompare(originalStats, GetParametersForLevelStep(levelUpCounts-1), true);
      }
      levelUpCounts++;
    }
  }

  private void RunNumberAnimations(int from, int to, Action finishCallback) {
    _animation = NumberChangingAnimation.Create(currentValue.gameObject);

    // Each tick refreshes the labels against the cap of level startLevel-1, the level being shown.
    // It keeps the gauge at least 1, so the gauge is never drawn empty.
    _animation.ValueChanged = (float value) => {
      currentExpValue = (int)value;
      int _maxValue = TrainingProxy.instance.GetMaxExperienceForRarityAndLevel(currentRarity, startLevel - 1);
      maxValue.text = _maxValue.ToString();
      leftValue.text = (_maxValue - value).ToString();
      widgetGaugeBar.Current = Math.Max(1,(int)(TrainingProxy.instance.GetNormalizedExperienceForLevel(startLevel-1, currentExpValue) * (float)widgetGaugeBar.Max));
    };

    _animation.UseThousands = false;
    _animation.RunAnimationWithDuration(numberAnimationLength, from, to, finishCallback);
  }

  /// <summary>
  /// Final leg: counts from wherever the last count-up stopped up to finalExpValue and shows the
  /// full trained stats. Setting doLevelUp lets a tap skip to DoFinalAnimation.
  /// </summary>
  private void OnNumberAnimationFinished() {
    doLevelUp = true;
    maxExperience = finalExpValue;
    startLevel++;
    levelLabel.text = (startLevel - 1).ToString();
    StartAnimation(null, AnimationType.LevelUp);
    startExperience = currentExpValue;
    skillsPentagon.SetParametersCompare(originalStats, TrainingProxy.instance.GetLastResult().trainedPlayer.parameters, true);
    RunNumberAnimations(startExperience, maxExperience, DoFinalAnimation);
  }

  /// <summary>
  /// Reached from the last count-up or from a tap. It stops the running count-up and sets the
  /// labels, gauge and level straight to their final values, so the end state matches either way.
  /// It also switches the button text from skip to tap.
  /// </summary>
  private void DoFinalAnimation() {
    SoundProxy.instance.StopSoundEffect(SoundLabel.SEEvent.RaiseGauge);
    int n = Math.Max(1, (int)(TrainingProxy.instance.GetNormalizedPlayerExperience() * (float)widgetGaugeBar.Max));
    doLevelUp = false;
    _animation.SkipAnimation(null);
    currentValue.text = finalExpValue.ToString();
    widgetGaugeBar.Current = n;
    levelLabel.text = finalLevel.ToString();
    tapLabel.text = LocalizationProxy.instance.GetKey("LoginBonus.Tap");

    int maxLevelXp = TrainingProxy.instance.GetMaxLevelExperienceForPlayer(TrainingProxy.instance.GetLastResult().trainedPlayer);
    skillsPentagon.SetParametersCompare(originalStats, TrainingProxy.instance.GetLastResult().trainedPlayer.parameters, true);
    // Reaching the player's max-level experience plays LevelMax, clears the proxy and shows
    // maxLevelGO.
    isMaxLevel = TrainingProxy.instance.GetLastResult().trainedPlayer.experience >= maxLevelXp;
    if(isMaxLevel) {
       StartAnimation(null, AnimationType.LevelMax);
      TrainingProxy.instance.CleanProxy();
      maxLevelGO.SetActive(true);
    }
    if(callback != null)
      callback();
  }

  /// <summary>
  /// While the chain runs (doLevelUp is true), a tap skips to the end. After DoFinalAnimation
  /// clears the flag, a tap runs the caller's tap callback.
  /// </summary>
  private void OnTapCallback() {
    if(doLevelUp)
      DoFinalAnimation();
    else if(tapCallback != null && !doLevelUp)
      tapCallback();
  }

  /// <summary>
  /// Keeps the length of the last clip named LevelUpText; if no such clip exists,
  /// numberAnimationLength stays 0.
  /// </summary>
  private void SetNumberAnimationLength() {
    for(int i = 0; i < levelUpController.runtimeAnimatorController.animationClips.Length; i++) {
      AnimationClip clip = levelUpController.runtimeAnimatorController.animationClips[i];
      if(clip.name == "LevelUpText") {
        numberAnimationLength = clip.length;
      }
    }
  }

  public void SetTapButtonCallback(Action callback) {
    tapCallback = callback;
  }

  public void SetLevelLabel(UILabel label) {
    levelLabel = label;
  }

  public enum AnimationType {
    Success,
    SuccessBig,
    SuccessSuper,
    LevelUp,
    LevelMax,
    InheritanceBonus
  }

  public void SetStartingPlayerStats(FOX3api.PlayerStats playerStats) {
    originalStats = playerStats;
    skillsPentagon.PentagonColor2 = skillsPentagon.BaseColorFriend;
  }

  /// <summary>
  /// Interpolates each stat linearly between its before and after values, by levelStep out of
  /// maxLevelUps, using integer division. A +10 gain with 3 level-ups gives +3 at step 1 and +6 at
  /// step 2. Math.Max avoids dividing by zero.
  /// </summary>
  private FOX3api.PlayerStats GetParametersForLevelStep(int levelStep) {
    FOX3api.PlayerStats stats = PlayerExtensions.CloneStats(TrainingProxy.instance.BeforeStats);
    foreach(KeyValuePair<ConfigPlayerPrimaryParameter, int> param in TrainingProxy.instance.BeforeStats.parameters) {
      int _newPlayerParam = TrainingProxy.instance.GetLastResult().trainedPlayer.parameters.parameters[param.Key];
      int _increase = _newPlayerParam - TrainingProxy.instance.BeforeStats.parameters[param.Key];
      int _levelStepIncrease = _increase * levelStep / Math.Max(maxLevelUps, 1);
      stats.parameters[param.Key] = TrainingProxy.instance.BeforeStats.parameters[param.Key] + _levelStepIncrease;
    }
    return stats;
  }
}
