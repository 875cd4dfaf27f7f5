/*
 * Plays a rebirth result animation, shows the grade texture for the new limit, and hands control
 * back through a one-shot end callback. StartAnimation stores the callback, picks an Animator
 * state from the result and the new limit, and requests the texture through a callback.
 * OnAnimationEnd or SkipAnimation then run the stored callback at most once.
 */
using UnityEngine;
using System;

public class Rebirth : UIAnimationScript {
  public enum RebirthResult {
    Success,
    FailStay,
    FailDown,
  }

  public Animator rebirthController;
  public GameObject playerItemPartner;
  public GameObject playerItemBefore;
  public UITexture rebirthGradeAfter;
  public UITexture superRebirthGradeAfter;

  private Action endCallback;

  [SerializeField] private GameObject background;

  public void StartAnimation(Action endCallback, int limitAfter, RebirthResult result) {
    this.endCallback = endCallback;
    var stateLabel = getAnimationStateLabel(limitAfter, result);
    rebirthController.Play(stateLabel);
    
    Torravan.SingletonMono<PlayerItemTextureLoader>.instance.GetRebirthCountTexture(limitAfter, texture => {
      rebirthGradeAfter.mainTexture      = texture;
      // Limits up to 7 use the normal grade widget and limits above 7 use the super one, so
      // exactly one of the two is shown.
      rebirthGradeAfter.gameObject.SetActive(limitAfter <= 7);
      superRebirthGradeAfter.mainTexture = texture;
      superRebirthGradeAfter.gameObject.SetActive(limitAfter > 7);
    });
  }

  public void StopAnimation() {
    rebirthController.Play("Idle");
  }

  public void PauseAnimation() {
    rebirthController.speed = 0;
  }
  
  public void OnAnimationEnd() {
    InvokeCallback();
    PauseAnimation();
  }

  public void HideBackground() {
    background.SetActive(false);
  }

  private string getAnimationStateLabel(int limitAfter, RebirthResult result) {
    switch(result) {
      case RebirthResult.FailStay:
        return "FailStay";
      case RebirthResult.FailDown:
        return "FailDown";
      case RebirthResult.Success:
        // Success is split into three tiers: limitAfter 8 gives Success3, 5 gives Success2, and 4
        // or less gives Success1.
        if (limitAfter > 7) {
          return "Success3";
        } else if (limitAfter > 4) {
          return "Success2";
        } else {
          return "Success1";
        }
      default:
        return null;
    }
  }

  private void InvokeCallback() {
    if (endCallback != null) {
      // The field is cleared before invoking, so a callback that triggers another end or skip does
      // not run twice.
      Action callback = endCallback;
      endCallback = null;
      callback();
    }
  }
  
  public void SkipAnimation() {
    // The current state restarts at normalized time 1, which is its final frame.
    rebirthController.Play(rebirthController.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 1f);
    InvokeCallback();
  }
  
}
