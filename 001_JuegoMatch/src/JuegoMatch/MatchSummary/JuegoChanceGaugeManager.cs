/*
 * Turns a requested gauge percentage for a team side into a change applied to the chance gauge.
 * For the player side it also plays a success sound and flies light effects from the player's
 * on-screen position to the gauge. Creator must be used to attach the component, because Init
 * finds the gauge under the summary UI's Contents and loads the effect prefab that the coroutine
 * later instantiates. SetJuegoPercentage reads the current rate back from the gauge, so repeating
 * a call with the same percentage does nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using JuegoMatch.MatchSummary.UI;

namespace JuegoMatch.MatchSummary
{
	public class JuegoChanceGaugeManager : Torravan.SingletonMono<JuegoChanceGaugeManager>
	{
		/// <summary>
		/// Loaded once in Init and instantiated once per light in the coroutine.
		/// </summary>
		private GameObject m_JuegoChanceGaugeEffectPrefab;
		
		// =================
		// Property
		
		public JuegoChanceGauge ChanceGauge { get; private set; }
		
		// =================
		// Method
		
		public static JuegoChanceGaugeManager Creator(GameObject go)
		{
			JuegoChanceGaugeManager instance = go.AddComponent<JuegoChanceGaugeManager>();
			// Init runs right after AddComponent, so ChanceGauge and the prefab are set before the
			// caller receives the instance.
			instance.Init();
			
			return instance;
		}
		
		private void Init()
		{
			Transform root = Torravan.SingletonMono<MatchSummaryUIManager>.instance.Contents;
			ChanceGauge = JuegoChanceGauge.Create(root.FindChild("Footer/JuegoChanceGauge").gameObject);
			m_JuegoChanceGaugeEffectPrefab = Torravan.BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneJuegoMatch/MatchSummary/Action/Effect_BlueS.prefab");
		}
		
		public void SetJuegoPercentage(MatchDef.TeamSide side, int inventoryId, int percentage)
		{
			int current = ChanceGauge.GetRate(side);
			// Example: a gauge at 30 and a target of 55 give a diff of 25. A lower target gives a
			// negative diff, which is passed on unchanged to AddJuegoRate.
			int diff = percentage - current;
			
			if (diff != 0)
			{
				AddJuegoRate(side, diff);
				
				// The opponent side only moves the gauge. For a negative diff CalcLightEffectCount
				// returns 0, so the coroutine spawns no lights, although the player's point-get
				// light is still shown.
				if (side == MatchDef.TeamSide.Player)
				{
					Torravan.SingletonMono<SoundProxy>.instance.PlaySoundEffect(SoundLabel.SEEvent.SummarySuccess);
					int count = CalcLightEffectCount(diff);
					ShowJuegoGaugeEffect(side, inventoryId, count);
				}
			}
		}
		
		/// <summary>
		/// One light per full 10 points, with at least one for any gain: 5 gives 1, 25 gives 2 and
		/// 100 gives 10. percentage / 10 is integer division, so FloorToInt receives a value that
		/// is already truncated.
		/// </summary>
		private int CalcLightEffectCount(int percentage)
		{
			if (percentage <= 0)
				return 0;
			if (percentage < 10)
				return 1;
			
			return Mathf.FloorToInt(percentage / 10);
		}
		
		private void ShowJuegoGaugeEffect(MatchDef.TeamSide side, int inventoryId, int count)
		{
			// エフェクトを表示する
			Transform parent = Torravan.SingletonMono<MatchSummaryUIManager>.instance.EffectsRoot;
			Camera uiCamera = Torravan.SingletonMono<Torravan.UIManager>.instance.uiCamera.transform.GetComponent<Camera>();
			Torravan.SingletonMono<SummaryPlayerManager>.instance.ShowJuegoPointGetLight(side, inventoryId);
			SummaryPlayer player = Torravan.SingletonMono<SummaryPlayerManager>.instance.GetPlayerByInventoryId(side, inventoryId);
			// The landing point is just left of the home slider, converted to screen space with
			// the UI camera to match the screen-space start points that the coroutine computes.
			Vector3 to = NGUIUtil.WorldToScreenPoint(uiCamera, ChanceGauge.GetActionEffectLandingPosition());
			
			// Lights leave 0.1 seconds apart.
			StartCoroutine(ShowJuegoGaugeEffectCoroutine(parent, player.ActualCenter, to, count, 0.1f));
		}
		
		private IEnumerator ShowJuegoGaugeEffectCoroutine(Transform parent, Transform player, Vector3 to, int count, float waitTime)
		{
			Camera camera3D = Torravan.SingletonMono<MatchSummaryCameraManager>.instance.GetCamera();
			
			for (int i = 0; i < count; ++i)
			{
				// The start point is recomputed for each light, so a moving player or camera
				// changes where later lights start.
				var from = NGUIUtil.WorldToScreenPoint(camera3D, player.position);
				
				// 選手がカメラの後ろにある場合は左下から飛んでくる演出にする
				if (from.z < 0)
					from = new Vector3(-from.x, -from.y, 0);
				
				JuegoChanceGaugePlayerEffect effectAnimation = JuegoChanceGaugePlayerEffect.Create(parent.gameObject, m_JuegoChanceGaugeEffectPrefab);
				effectAnimation.Animate(from, to);
				yield return new WaitForSeconds(waitTime);
			}
		}
		
		public void AddJuegoRate(MatchDef.TeamSide side, int percentage)
		{
			ChanceGauge.AddPercentage(side, percentage);
		}
	}
}
