/*
 * Static name lookups over animation clips, each a linear scan that stops at the first clip whose
 * name matches exactly.
 */
using UnityEngine;

namespace JuegoMatch
{
	public class AnimatorHelper
	{
		/// <summary>
		/// Compares against the names of the controller's animation clips; the animator and its
		/// runtime controller must be non-null.
		/// </summary>
		public static bool IsExistState(Animator animator, string stateName)
    	{
    	    RuntimeAnimatorController aniClips = animator.runtimeAnimatorController;
    	    int i;
    	    for (i = 0; i < aniClips.animationClips.Length; i++) {
				string n = aniClips.animationClips [i].name;
	            if (n == stateName) {
	                return true;
				}
    	    }
    	    return false;
		}

    	/// <summary>
    	/// Returns null when no clip matches; the array itself must not be null.
    	/// </summary>
    	public static AnimationClip GetAnimationClip(AnimationClip[] clips, string stateName)
    	{
    	    int i;
    	    for (i = 0; i < clips.Length; i++) {
    	        if (clips[i].name == stateName) {
    	            return clips[i];
    	        }
    	    }
    	    return null;
    	}
	}
}
