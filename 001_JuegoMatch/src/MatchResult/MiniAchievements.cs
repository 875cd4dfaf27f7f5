/*
 * Shows a grid of item rewards, making them visible one at a time. Create initializes the row from
 * item ids and hides it. Animate reveals the items at DurationTime intervals and then sets
 * IsFinished, which the result screen polls. SkipAnimation shows everything at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MatchResult
{
    public class MiniAchievements : MonoBehaviour
    {
        /// <summary>
        /// Delay after each item appears. With 5 items, IsFinished becomes true about 5 × 0.2 = 1 s
        /// after Animate.
        /// </summary>
        private const float DurationTime = 0.2f;

        [SerializeField] private UIGrid m_Grid;

        private WidgetCommonItem[] m_Items;

        public bool IsFinished
        {
            get;
            private set;
        }

        /// <summary>
        /// Expects the prefab instance to already carry this component.
        /// </summary>
        public static MiniAchievements Create(GameObject go, List<int> items)
        {
            MiniAchievements miniAchievements = go.GetComponent<MiniAchievements>();
            miniAchievements.Init(items);
            return miniAchievements;
        }

        private void Init(List<int> items)
        {
            // Hidden until Animate, so the row stays invisible while earlier stages play.
            IsFinished = false;
            SetItems(items);
            gameObject.SetActive(false);
        }

        private void Reset()
        {
            Transform transform = this.transform;
            m_Grid = transform.FindChild("Grid").GetComponent<UIGrid>();
        }

        private void SetItems(List<int> itemIds)
        {
            SetHeight(itemIds.Count);
            m_Items = new WidgetCommonItem[itemIds.Count];
            for (int i = 0, iLen = itemIds.Count; i < iLen; i++)
            {
                WidgetCommonItem item = CreateItem(itemIds[i]);
                m_Items[i] = item;
            }
            m_Grid.Reposition();
        }

        /// <summary>
        /// The base widget height holds the first line. Each extra line adds cellHeight. With
        /// maxPerLine 5 and 12 items, ceil((12 − 5) / 5) = 2 extra lines.
        /// </summary>
        private void SetHeight(int itemCount)
        {
            if (m_Grid.maxPerLine < itemCount)
            {
                int num = Mathf.CeilToInt((float)(itemCount - m_Grid.maxPerLine) / (float)m_Grid.maxPerLine);
                int height = (int)(num * m_Grid.cellHeight);
                UIWidget root = transform.GetComponent<UIWidget>();
                root.SetDimensions(root.width, root.height + height);
            }
        }

        private WidgetCommonItem CreateItem(int itemId)
        {
            GameObject parent = m_Grid.gameObject;
            // Collision stays enabled on each item widget.
            WidgetCommonItem.Options options = new WidgetCommonItem.Options()
            {
                itemId = itemId,
                disableCollision = false
            };
            WidgetCommonItem widget = WidgetCommonItem.Create(parent, options);
            return widget;
        }

        /// <summary>
        /// Hides each item first so that the coroutine can reveal them one by one.
        /// </summary>
        public void Animate()
        {
            gameObject.SetActive(true);

            foreach (WidgetCommonItem item in m_Items)
            {
                item.gameObject.SetActive(false);
            }

            StartCoroutine(AnimateCoroutine());
        }

        private IEnumerator AnimateCoroutine()
        {
            foreach (WidgetCommonItem item in m_Items)
            {
                item.gameObject.SetActive(true);
                yield return new WaitForSeconds(DurationTime);
            }

            IsFinished = true;

            yield break;
        }


        /// <summary>
        /// Stops the reveal coroutine and shows all items. IsFinished is left unchanged, and the
        /// skip path on the result screen does not wait on it.
        /// </summary>
        public void SkipAnimation()
        {
            gameObject.SetActive(true);
            StopAllCoroutines();

            foreach (WidgetCommonItem item in m_Items)
            {
                item.gameObject.SetActive(true);
            }
        }
    }
}
