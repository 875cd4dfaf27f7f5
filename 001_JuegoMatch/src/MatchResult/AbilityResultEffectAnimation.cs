/*
 * Shows a player icon next to an item icon with its name and description, and plays a single open
 * animation in which the player's potential rating goes from a previous value to the current one.
 * Create instantiates the prefab and fills the views through Init, which looks up the player and
 * item config by id. PlayAnimation stores a completion callback and starts the state. Update then
 * polls the Animator each frame and fires that callback once the state reaches its end.
 */
using UnityEngine;

namespace MatchResult
{
	public class AbilityResultEffectAnimation : MonoBehaviour
	{
		private const string OpenAnimation = "AbilityGet_Open";

		[SerializeField]
		private Animator m_Animator = null;
		[SerializeField]
		private Transform m_PlayerIconBase = null;
		[SerializeField]
		private Transform m_KadaiIconBase = null;
		[SerializeField]
		private UILabel m_KadaiName = null;
		[SerializeField]
		private UILabel m_KadaiDescription = null;
		[SerializeField]
		private UILabel m_EffectValue = null;
		[SerializeField]
		private GameObject m_KadaiItemPrefab = null;

		private enum Step
		{
			Init,
			Animation,
			Finish
		}
		/// <summary>
		/// Moves from Init to Animation when a state is played, and to Finish when it ends or Stop
		/// is called; Update only acts in Animation.
		/// </summary>
		private Step m_Step = Step.Init;
		private System.Action m_OnCompleteCallback;

		private PlayerItem m_PlayerItem;
		private int m_CurrentPotentialRating;

		public static AbilityResultEffectAnimation Create(GameObject parent, GameObject prefab, int playerInvId, int kadaiId)
		{
			GameObject go = NGUITools.AddChild(parent, prefab);
			var instance = go.GetComponent<AbilityResultEffectAnimation>();
			instance.Init(playerInvId, kadaiId);
			return instance;
		}

		private void Reset()
		{
		}
		private void Init(int playerInvId, int kadaiId)
		{
			var player = Torravan.SingletonMono<PlayerProxy>.instance.GetLocalPlayer(playerInvId);
			FOX3api.ConfigKadaiItem configKadaiItem = Torravan.SingletonMono<KadaiProxy>.instance.GetConfigKadaiItemById(kadaiId);

			// If either lookup returns null, no icons or labels are filled and the step is still
			// reset to Init.
			if(player != null && configKadaiItem != null)
			{
				SetPlayer(player, configKadaiItem);
				SetKadai(configKadaiItem);
			}

			m_Step = Step.Init;
		}

		/// <summary>
		/// Derives the rating shown before the change by subtracting the rarity's star count: a
		/// rating of 12 with a 3-star rarity gives 9. If no rarity config is found, 0 stars are
		/// subtracted and the previous rating equals the current one.
		/// </summary>
		private int CalcPreviousPotentialRating(FOX3api.Player player, FOX3api.ConfigKadaiItem configKadaiItem)
		{
			FOX3api.ConfigKadaiItemRarity configKadaiItemRarity = Torravan.SingletonMono<KadaiProxy>.instance.GetConfigKadaiItemRarityById(configKadaiItem.rarity);
			int stars = (configKadaiItemRarity != null) ? configKadaiItemRarity.stars : 0;

			return player.potentialRating - stars;
		}

		private void SetPlayer(FOX3api.Player player, FOX3api.ConfigKadaiItem configKadaiItem)
		{
			m_PlayerItem = PlayerItem.Create(m_PlayerIconBase.gameObject, player);
			m_PlayerItem.SetTapMode(PlayerListWindow.TapMode.NONE);
			m_PlayerItem.AddDepth(30, false);

			// The icon starts at the previous rating; the current rating is kept so
			// OnTriggerEventCallback can apply it later.
			int previousPotentialRating = CalcPreviousPotentialRating(player, configKadaiItem);
			m_PlayerItem.SetPotentialRate(previousPotentialRating);
			m_CurrentPotentialRating = player.potentialRating;
		}

		private void SetKadai(FOX3api.ConfigKadaiItem configKadaiItem)
		{
			KadaiItem item = KadaiItem.Create(m_KadaiIconBase.gameObject, configKadaiItem.id, m_KadaiItemPrefab);
			item.AdjustDepth(5);
			m_KadaiName.text = configKadaiItem.name;
			m_KadaiDescription.text = configKadaiItem.description;

			m_EffectValue.text = string.Empty;
		}

		public void PlayAnimation(System.Action onCompleteCallback)
		{
			m_OnCompleteCallback = onCompleteCallback;
			PlayAnimation(OpenAnimation);
		}

		public void Skip()
		{
			if(m_Step == Step.Animation)
			{
				// Restarting at normalized time 1 jumps to the end of the state, so the next
				// Update sees it as finished and fires the callback.
				PlayAnimation(OpenAnimation, 1);
			}
		}

		private void PlayAnimation(string stateName, float normalizedTime = 0)
		{
			m_Step = Step.Animation;
			m_Animator.Play(stateName, 0, normalizedTime);
		}

		public void Stop()
		{
			// Setting Finish before Destroy keeps Update from running the completion check during
			// the rest of this frame.
			m_Step = Step.Finish;
			UnityEngine.Object.Destroy(gameObject);
		}

		private void Update()
		{
			switch(m_Step)
			{
			case Step.Init:
				break;

			case Step.Animation:
				if(IsFinishedAnimation(m_Animator, OpenAnimation))
				{
					m_Step = Step.Finish;
					OnFinishedAnimation();
				}
				break;

			case Step.Finish:
				break;
			}
		}

		private bool IsFinishedAnimation(Animator animator, string stateName)
		{
			AnimatorStateInfo animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
			// Both conditions must hold: time at or past 1.0 alone would also be true for a
			// different state that has run to its end.
			return 1.0f <= animatorStateInfo.normalizedTime && animatorStateInfo.IsName(stateName);
		}

		private void OnFinishedAnimation()
		{
			if(m_OnCompleteCallback != null)
			{
				m_OnCompleteCallback();
			}
		}

		void OnTriggerEventCallback()
		{
			m_PlayerItem.SetPotentialRate(m_CurrentPotentialRating);
		}

		void OnFinishEventCallback()
		{

		}
	}
}
