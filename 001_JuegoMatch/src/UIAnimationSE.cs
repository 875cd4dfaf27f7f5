/*
 * Plays the given sound effect label through SoundProxy unless it is SE_NONE.
 */
using UnityEngine;
using Torravan;

public class UIAnimationSE : MonoBehaviour {

  public void PlaySE(SoundLabel.SELabel seLabel) {
    if(seLabel != SoundLabel.SELabel.SE_NONE) {
      SoundProxy.instance.PlaySoundEffect(seLabel); 
    }
  }
}
