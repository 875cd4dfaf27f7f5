/*
 * Drives a seven-day league progress strip made of a day label, a yellow line that grows with
 * elapsed days, and one WidgetPvpLeagueTopDay per day. SetCurrentDay takes a 1-based day and
 * updates the icons, the line and the label from it. SetMatchRankHistory writes one result text
 * and colour per entry, filling day widgets from the first. Both methods index m_Days directly, so
 * the array must hold DaysCount widgets in day order.
 */
using System.Collections.Generic;
using UnityEngine;
using FOX3api;

namespace PvpLeague
{
    /// <summary>
    /// 日ステータスのツリーを管理するクラス。
    /// </summary>
    public class PvpLeagueTopDaysController : UnityEngine.MonoBehaviour
    {
        /// <summary> 日数の最大数。 </summary>
        private const int DaysCount = 7;

        /// <summary> 現在の日数。 </summary>
        [SerializeField] private UILabel m_DayNumber;

        /// <summary> 黄色いライン。 </summary>
        [SerializeField] private UISprite m_DaysLine;

        /// <summary> グリッド。 </summary>
        [SerializeField] private UIGrid m_Grid;

        /// <summary> 各日のウィジェット。 </summary>
        [SerializeField] private WidgetPvpLeagueTopDay[] m_Days;

        /// <summary> 優勝時の色。 </summary>
        [SerializeField, Header("優勝時の色")] private Color m_Rank1Color;

        /// <summary> 準優勝時の色。 </summary>
        [SerializeField, Header("準優勝時の色")] private Color m_Rank2Color;

        /// <summary> 上記以外の色。 </summary>
        [SerializeField, Header("上記以外の色")] private Color m_RankOtherColor;

        /// <summary>
        /// リセットする。
        /// </summary>
        private void Reset()
        {
            // Unity calls Reset in the editor when the component is added or reset, so these
            // lookups fill the serialized fields from fixed child paths. A renamed child makes
            // FindChild return null, and the chained GetComponent call then throws.
            var tran = this.transform;
            m_DayNumber = tran.FindChild("DayNumber").GetComponent<UILabel>();

            var days = tran.FindChild("Days");
            m_DaysLine = days.FindChild("YellowLine").GetComponent<UISprite>();

            m_Grid = days.FindChild("Grid").GetComponent<UIGrid>();
            m_Days = new WidgetPvpLeagueTopDay[DaysCount];
            for (int i = 0; i < DaysCount; ++i)
            {
                // Child names are 1-based, so array slot 0 binds "Day1/WidgetPvpLeagueTopDay".
                m_Days[i] = m_Grid.transform.FindChild("Day" + (i + 1) + "/WidgetPvpLeagueTopDay")
                    .GetComponent<WidgetPvpLeagueTopDay>();
            }

            // These are editor defaults for the three result colours, and Inspector edits made
            // after Reset replace them.
            m_Rank1Color = new Color32(255, 255, 200, 255);
            m_Rank2Color = new Color32(230, 249, 255, 255);
            m_RankOtherColor = new Color32(255, 214, 143, 255);
        }

        /// <summary>
        /// 現在の日を設定する。
        /// </summary>
        public void SetCurrentDay(int day)
        {
            SetDaysIcons(day);
            SetDaysLine(day);
            SetDayNumber(day);
        }

        /// <summary>
        /// 日数のアイコンを設定する。
        /// </summary>
        private void SetDaysIcons(int day)
        {
            // day is 1-based, and valid values run from 1 to DaysCount: day 0 gives index -1 and
            // day 8 indexes past the array. For day 3, slots 0–1 become Past, slot 2 Current and
            // slots 3–6 Future.
            var index = day - 1;
            // 過ぎた日
            for (int i = 0; i < index; ++i)
            {
                m_Days[i].SetDayStatus(WidgetPvpLeagueTopDay.Status.Past);
            }

            // 現在の日
            m_Days[index].SetDayStatus(WidgetPvpLeagueTopDay.Status.Current);

            // 将来
            for (int i = day; i < DaysCount; ++i)
            {
                m_Days[i].SetDayStatus(WidgetPvpLeagueTopDay.Status.Future);
            }
        }

        /// <summary>
        /// 日数の黄色いラインを設定する。
        /// </summary>
        private void SetDaysLine(int day)
        {
            if (day <= 1)
            {
                // 伸ばす幅が無いので不可視化する
                m_DaysLine.gameObject.SetActive(false);
            }
            else
            {
                // -1するのはライン分の幅が調整されているため
                m_DaysLine.width = (int) (m_Grid.cellWidth * (day - 1));
            }
        }

        /// <summary>
        /// テキストを設定する。
        /// </summary>
        private void SetDayNumber(int day)
        {
            m_DayNumber.text = "Day" + day;
        }

        /// <summary>マッチランクの履歴を設定する</summary>
        public void SetMatchRankHistory(List<FOX3api.TournamentPhase> histories)
        {
            // Entry i goes to day widget i. More than DaysCount entries would index past m_Days,
            // and fewer leave the later days unchanged.
            for (int i = 0, length = histories.Count; i < length; i++)
            {
                var result = histories[i];

                var text = PvpLeagueProxy.GetTournamentResultLocalization(result);
                var color = GetColor(result);

                m_Days[i].SetResult(text, color);
            }
        }

        /// <summary>リザルトによって色を変更する。</summary>
        private Color GetColor(TournamentPhase resultPhase)
        {
            // FINAL maps to the winner colour and Preliminaries to the runner-up colour; every
            // other phase falls through to m_RankOtherColor.
            switch (resultPhase)
            {
                case TournamentPhase.FINAL:
                    return m_Rank1Color;
                case TournamentPhase.Preliminaries:
                    return m_Rank2Color;
                default:
                    return m_RankOtherColor;
            }
        }
    }
}
