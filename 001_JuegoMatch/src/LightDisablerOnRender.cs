/*
 * Switches the assigned light off from culling until its camera has rendered, then back on, so
 * that camera renders without it.
 */
using UnityEngine;
using Torravan;

public class LightDisablerOnRender : MonoBehaviour
{
	private Light m_light ;

	public void SetLight( Light light )
	{
		m_light = light ;
	}

	void OnPreCull() {
		EnableLights(false);
	}
	
	void OnPreRender()
	{
		EnableLights(false);
	}
	
	void OnPostRender()
	{
		EnableLights(true);
	}

	private void EnableLights( bool value )
	{
		if( null == m_light )
		{
			return ;
		}

		m_light.enabled = value ;
	}
}
