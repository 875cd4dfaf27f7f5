/*
 * Plays the given sound effect event through SoundProxy unless it is None.
 */
using UnityEngine;
using Torravan;

public class UIAnimationSEevent : MonoBehaviour {

  public void PlaySE(SoundLabel.SEEvent seEvent) {
    if(seEvent != SoundLabel.SEEvent.None) {
      SoundProxy.instance.PlaySoundEffect(seEvent);
    }
  }
}
