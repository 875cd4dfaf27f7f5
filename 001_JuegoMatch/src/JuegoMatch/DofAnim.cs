/*
 * Each frame, while isDof is set and a JuegoCameraManager instance exists, copies the inspector
 * values for near and far focal distance and blur size into the camera manager's
 * circle-of-confusion and depth-of-field post-effect parameters.
 */
namespace JuegoMatch
{
    using UnityEngine;

    public class DofAnim : MonoBehaviour
    {

        public bool isDof = false;
        public float nearOffset = 3.65f;
        public float farOffset = 20.0f;
        public float dofBlurSize = 1.25f;

        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (Torravan.SingletonMono<JuegoCameraManager>.instance == null || !isDof)
            {
                return;
            }

            // Reads the manager's current parameters, overwrites only the fields this component
            // owns, then writes them back through the setter; the DOF block below follows the same
            // pattern.
            NearFarCOCPostEffectParams cocParams = Torravan.SingletonMono<JuegoCameraManager>.instance.GetCOCParams();
            cocParams.NearFocalDist = nearOffset;
            cocParams.FarFocalDist = farOffset;
            Torravan.SingletonMono<JuegoCameraManager>.instance.SetCOCParams(cocParams);

            DOFPostEffectParams dofParams = Torravan.SingletonMono<JuegoCameraManager>.instance.GetDOFParams();
            dofParams.DOFBlurNormalizedSize = dofBlurSize;
            Torravan.SingletonMono<JuegoCameraManager>.instance.SetDOFParams(dofParams);
        }
    }
}
