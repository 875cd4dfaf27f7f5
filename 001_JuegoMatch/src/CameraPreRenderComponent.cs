/*
 * Before its camera renders, blits the assigned render texture to the screen, including in edit
 * mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraPreRenderComponent : MonoBehaviour
{
    [SerializeField]
    RenderTexture m_rt = null;

    void OnPreRender()
    {
        if (null == m_rt)
        {
            return;
        }

        Graphics.Blit(m_rt, null);
    }
}
