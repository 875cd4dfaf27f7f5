/*
 * Trophy board widget: Create adds the prefab under a parent, SetImage sets the board texture for
 * an id, and SetEffectsEnabled shows or hides the effects child.
 */
using FOX3api;
using UnityEngine;
using Torravan;

namespace PvpLeague
{
    /// <summary>
    /// トロフィー
    /// </summary>
    public class WidgetPvpLeagueTrophy : MonoBehaviour
    {
        [SerializeField]
        private UITexture m_Image;
        [SerializeField]
        private Transform m_EffectsParent;

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="parent">親</param>
        /// <param name="prefab">プレハブ</param>
        /// <returns>生成したインスタンス</returns>
        public static WidgetPvpLeagueTrophy Create(GameObject parent, GameObject prefab)
        {
            var go = NGUITools.AddChild(parent, prefab);
            var component = go.GetComponent<WidgetPvpLeagueTrophy>();
            component.Init();
            return component;
        }

        private void Init()
        {
        }

        /// <summary>
        /// Editor-only wiring. The child objects must be named TrophyTexture and Effects.
        /// </summary>
        private void Reset()
        {
            var t = transform;
            m_Image = t.FindChild("TrophyTexture").GetComponent<UITexture>();
            m_EffectsParent = t.FindChild("Effects");
        }

        /// <summary>
        /// トロフィーボードの画像を設定
        /// </summary>
        /// <param name="id">トロフィーボードのID</param>
        public void SetImage(int id)
        {
            // The texture comes from the shared player-item texture loader, keyed by the trophy
            // board id.
            m_Image.mainTexture = SingletonMono<PlayerItemTextureLoader>.instance
                .GetPvpLeagueTrophyIconTexture(id);
        }

        /// <summary>
        /// エフェクト表示
        /// </summary>
        /// <param name="enabled">表示するかどうか</param>
        public void SetEffectsEnabled(bool enabled)
        {
            m_EffectsParent.gameObject.SetActive(enabled);
        }
    }
}
