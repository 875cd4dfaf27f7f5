/*
 * Full-screen fade panel used when leaving the match summary. Create instantiates the prefab and
 * runs Init, which puts a white texture on the Image child, sets its alpha to zero, anchors it to
 * the UI camera and caches its TweenAlpha. Play then runs that tween forward.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch.MatchSummary
{
    public class SceneEndFade : MonoBehaviour
    {
        private TweenAlpha m_TweenAlpha;

        public static SceneEndFade Create(GameObject parent)
        {
            var original = BundleResource.Load<GameObject>("Prefabs/SceneUI/SceneJuegoMatch/MatchSummary/SceneChange/SceneEndFadePanel.prefab");
            var attachedObject = NGUITools.AddChild(parent, original);
            var script = attachedObject.GetComponent<SceneEndFade>();
            script.Init();
            return script;
        }

        private void Init()
        {
            var transCache = transform;
            var texture = BundleResource.Load<Texture>(
                "Init/MatchBundles/MatchSummary/Textures/white.png");
            var uiTex = transCache.FindChild("Image").GetComponent<UITexture>();
            uiTex.mainTexture = texture;
            // Starting fully transparent keeps the panel invisible until Play runs the tween.
            uiTex.alpha = 0.0f;
            NGUIUtil.SetAnchor(uiTex, SingletonMono<UIManager>.instance.uiCamera.transform);

            m_TweenAlpha = uiTex.transform.GetComponent<TweenAlpha>();
        }

        public void Play()
        {
            m_TweenAlpha.PlayForward();
        }
    }
}
