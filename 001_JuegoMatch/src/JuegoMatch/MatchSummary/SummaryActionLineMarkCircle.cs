/*
 * Marks the target point of a line with a circle. Create instantiates the prefab under a parent at
 * the local origin, keeps the prefab's own scale and hides it. Show moves it to the target's X and
 * Z, switches it on and gives it the team material.
 */
using UnityEngine;
using Torravan;

namespace JuegoMatch.MatchSummary
{
    public class SummaryActionLineMarkCircle : MonoBehaviour
    {
        private MeshRenderer m_Renderer;

        public static SummaryActionLineMarkCircle Create(Transform parent, GameObject prefab)
        {
            var go = Instantiate(prefab) as GameObject;
            Transform prefabTrans = prefab.transform;
            go.transform.SetParent(parent);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            // Uses the prefab's local scale rather than the instance's, so the circle's size does
            // not depend on the parent.
            go.transform.localScale = new Vector3(prefabTrans.localScale.x, prefabTrans.localScale.y, prefabTrans.localScale.z);

            var circle = go.GetComponent<SummaryActionLineMarkCircle>();
            circle.Init();
            return circle;
        }

        private void Init()
        {
            var fbx = transform;
            // The prefab must have a child named FBX with a MeshRenderer.
            m_Renderer = fbx.FindChild("FBX").GetComponent<MeshRenderer>();
            gameObject.SetActive(false);
        }

        public void Show(MatchDef.TeamSide side, Vector3 position)
        {
            Transform trans = this.transform;
            // Only X and Z move. Height stays at the parent's origin level set in Create.
            trans.position = new Vector3(position.x, trans.position.y, position.z);
            this.gameObject.SetActive(true);
            // Assigning material gives this circle its own copy of the team material.
            m_Renderer.material = SingletonMono<MatchSummaryPlayerMaterial>.instance.GetTeamActionLineColorMaterial(side);
        }
    }
} // namespace JuegoMatch.MatchSummary
