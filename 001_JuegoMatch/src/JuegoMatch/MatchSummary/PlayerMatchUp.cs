/*
 * A floating match-up label pinned to the screen point of a player's position, showing a rate and
 * later a result. It destroys itself once LifeTime seconds of playback-scaled time have passed.
 * The world position is captured once in Init, so the label does not follow the player afterwards.
 */
using System;

using UnityEngine;

namespace JuegoMatch.MatchSummary
{
    public class PlayerMatchUp : MonoBehaviour
    {
        /// <summary>
        /// Seconds in playback-scaled time. At speedPlayback 2, the label lasts about half a second
        /// of real time.
        /// </summary>
        private const float LifeTime = 1f;

        private Camera m_Camera;
        private MatchDef.TeamSide m_Side;
        private Vector3 m_MatchUpPosition;
        private PlayerMatchUpPercentage m_Percentage;
        private PlayerMatchUpResult m_Result;
        private float m_Timer;
        private readonly Vector3 PlayerIconOffset = new Vector3(0.0f, 0.0f, 0.0f);

        public static PlayerMatchUp Create(GameObject go, Camera camera, MatchDef.TeamSide side, Transform player)
        {
            PlayerMatchUp matchUp = go.GetComponent<PlayerMatchUp>();
            matchUp.Init(camera, side, player);
            return matchUp;
        }

        private void Init(Camera camera, MatchDef.TeamSide side, Transform player)
        {
            m_Camera = camera;
            m_Side = side;
            // Vector3 is a value type, so this snapshot does not change when the player moves
            // later.
            m_MatchUpPosition = player.position + PlayerIconOffset;
            var tr = this.transform;
            m_Percentage = PlayerMatchUpPercentage.Create(tr.FindChild("Percentage").gameObject);
            m_Result = PlayerMatchUpResult.Create(tr.FindChild("Result").gameObject);
        }

        public void SetRate(int rate)
        {
            m_Percentage.SetRate(rate);
            // Repositions at once rather than waiting for the next LateUpdate.
            UpdatePosition();
        }

        public void SetResult(bool isSuccess)
        {
            m_Result.SetResult(m_Side, isSuccess);
            UpdatePosition();
        }

        private void UpdatePosition()
        {
            // A null camera leaves the position untouched.
            if (m_Camera != null)
            {
                this.transform.localPosition = NGUIUtil.WorldToScreenPoint(m_Camera, m_MatchUpPosition);
            }
        }

        private void LateUpdate()
        {
            UpdatePosition();
            // The timer advances only when there is a camera, so without one the label never
            // expires on its own.
            if (m_Camera != null)
            {
                var speed = Torravan.SingletonMono<JuegoSceneManager>.instance.speedPlayback;
                m_Timer += Time.deltaTime * speed;
                if (LifeTime < m_Timer)
                {
                    UnityEngine.Object.Destroy(this.gameObject);
                }
            }
        }
    }
}
