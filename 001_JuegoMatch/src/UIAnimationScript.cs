/*
 * Base class with empty virtual hooks for animator enable, disable, start and end; UIAnimTraining
 * overrides the start and end hooks.
 */
using UnityEngine;

public class UIAnimationScript : UIAnimationTrigger {

  public virtual void OnAnimatorEnabled(Animator animator) {

  }

  public virtual void OnAnimatorDisabled(Animator animator) {

  }
  
  public virtual void OnAnimationStart(Animator animator) {
    
  }

  public virtual void OnAnimationEnd(Animator animator) {

  }
}
