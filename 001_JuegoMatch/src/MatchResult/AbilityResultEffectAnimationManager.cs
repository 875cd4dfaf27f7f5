using UnityEngine;
using System.Collections.Generic;

namespace MatchResult
{
	/// <summary>
	/// Plays ability effects one after another after a 0.5 s delay. A tap skips the current effect
	/// and the next tap advances to the next one. The component destroys its own GameObject when
	/// done.
	/// </summary>
	public class AbilityResultEffectAnimationManager : MonoBehaviour
	{
		private const float FirstDelay = 0.5f;

		private float m_FirstDelayTimer = 0;

		private GameObject m_AbilityResultEffectsPrefab;
		private AbilityResultEffectAnimation m_Effect = null;

		private List<PlayerRewardData> m_Kadais;
		private int m_CurrentEffectIndex = 0;

		private System.Action m_CompleteCallback;

		private enum Step
		{
			Init,
			Delay,
			Animation,
			Wait,
			Finish
		}
		private Step m_Step = Step.Init;

		public static AbilityResultEffectAnimationManager Create(GameObject go)
		{
			var instance = go.AddComponent<AbilityResultEffectAnimationManager>();
			instance.Init();
			return instance;
		}

		private void Init()
		{
			m_AbilityResultEffectsPrefab = Torravan.BundleResource.Load<GameObject>("Assets/AssetBundles/Init/Prefabs/SceneUI/SceneMatchResultFormation/AbilityResultEffect.prefab");
		}

		public void PlayAnimation(List<PlayerRewardData> kadais, System.Action completeCallback)
		{
			m_Kadais = kadais;
			m_CompleteCallback = completeCallback;

			m_CurrentEffectIndex = 0;

			m_Step = Step.Delay;
		}

		private void PlayAnimation(int index)
		{
			// Bounds are checked with m_CurrentEffectIndex while index is used to read, so callers
			// must pass the same value. Past the end of the list, the manager stops and finishes.
			if(m_CurrentEffectIndex < m_Kadais.Count)
			{
				PlayerRewardData kadai = m_Kadais[index];
				m_Effect = AbilityResultEffectAnimation.Create(gameObject, m_AbilityResultEffectsPrefab, kadai.PlayerInvId, kadai.KadaiId);
				m_Effect.PlayAnimation(() =>
					{
						m_Step = Step.Wait;
					});
			}
			else
			{
				StopAnimation();
			}
		}

		private void PlaySkipAnimation()
		{
			// Wait is set right away, so the next tap advances even if the skipped effect has not
			// yet reported completion.
			m_Step = Step.Wait;
			if(m_Effect != null)
			{
				m_Effect.Skip();
			}
		}

		private void StopAnimation()
		{
			m_Step = Step.Finish;
			// Only the last effect is destroyed here. Earlier effects stay as children until this
			// GameObject is destroyed.
			if(m_Effect != null)
			{
				m_Effect.Stop();
			}
		}

		private void Update()
		{
			switch(m_Step)
			{
			case Step.Init:
				break;

			case Step.Delay:
				m_FirstDelayTimer += Time.deltaTime;
				// The timer is never reset, so the delay applies only once per component. With an
				// empty list the manager goes straight to Finish.
				if(FirstDelay < m_FirstDelayTimer)
				{
					PlayAnimation(m_CurrentEffectIndex);
					m_Step = Step.Animation;
				}
				break;

			case Step.Animation:
				if(m_Effect != null && Input.GetMouseButtonDown(0))
				{
					PlaySkipAnimation();
				}
				break;

			case Step.Wait:
				// The effect from the previous step is not destroyed before the next one is
				// created.
				if(m_Effect != null && Input.GetMouseButtonDown(0))
				{
					PlayAnimation(++m_CurrentEffectIndex);
				}
				break;

			case Step.Finish:
				// OnFinished runs once, because Destroy removes the component at the end of the
				// frame.
				OnFinished();
				break;
			}
		}

		private void OnFinished()
		{
			if(m_CompleteCallback != null)
			{
				m_CompleteCallback();
			}

			GameObject.Destroy(gameObject);
		}
	}
}
