/*
 * Reacts to trigger overlaps with a collider named InGoalArea, on entry and on every stay step, by
 * asking the scene manager to switch to a physical ball. It does this only when a ball exists and
 * the match is in normal mode, or in edit mode with continuous play.
 */
using UnityEngine;

namespace JuegoMatch
{
	public class GoalJudge : MonoBehaviour {
	
		void OnCollisionEnter(Collision collision) 
		{
		}
		
		void OnCollisionStay(Collision collision)
		{
		}
	
		void OnTriggerEnter(Collider collider)
		{
			OnGoal(collider);
		}
		
		void OnTriggerStay(Collider collider)
		{
			OnGoal(collider);
		}

		void OnGoal(Collider collider)
		{
			// Matching is by object name, not tag, so any other overlapping collider is ignored
			// here.
			if (collider.name != "InGoalArea") return;

			if (Torravan.SingletonMono<JuegoSceneManager>.instance.IsExistBall())
			{
				if (Torravan.SingletonMono<MatchWork>.instance.playeMode == MatchWork.PlayMode.Normal
				|| (Torravan.SingletonMono<MatchWork>.instance.playeMode == MatchWork.PlayMode.Edit && Torravan.SingletonMono<JuegoSceneManager>.instance.playMode == JuegoSceneManager.PlayMode.ContinuousPlay))
				{
					Torravan.SingletonMono<JuegoSceneManager>.instance.ChangePhysicalBall();
				}
			}
        }

	}
}
