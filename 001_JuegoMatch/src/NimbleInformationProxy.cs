/*
 * Polls the Synergy environment each frame until the synergy id, device id and hardware id are all
 * non-empty, then stores them in static fields. It then puts the synergy id into the HTTP header,
 * registers push through SocialProxy and destroys itself. If the ids are already present, Create
 * does that last step at once and returns null.
 */
using UnityEngine;

public class NimbleInformationProxy : MonoBehaviour
    {
		public static string synergyId;
		public static string eaDeviceId;
		public static string hardwareId;

		private NimbleBridge_SynergyEnvironment env;
		
		public static NimbleInformationProxy Create(GameObject go)
		{
			if (IsValid())
			{
				OnFinal();
				return null;
			}
		
			NimbleInformationProxy comp = go.AddComponent<NimbleInformationProxy>();
			comp.Init();
			return comp;
		}
		
		public static bool IsValid()
		{
			return !string.IsNullOrEmpty(synergyId) && !string.IsNullOrEmpty(eaDeviceId) && !string.IsNullOrEmpty(hardwareId);
		}
		
		private static void OnFinal()
		{
            Torravan.HttpClient.httpHeader.synergyId = synergyId;

			Torravan.SingletonMono<SocialProxy>.instance.RegisterPushTNG();
 		}

        void Init()
        {
			env = NimbleBridge_SynergyEnvironment.GetComponent();
        }

		private void Update()
		{
			if (env.IsDataAvailable())
			{
				synergyId = env.GetSynergyId();
				eaDeviceId = env.GetEADeviceId();
				hardwareId = env.GetEAHardwareId();
				// Data can be available while an id is still empty; polling then continues next
				// frame.
				if (IsValid())
				{
					OnFinal();
					Destroy(this);
				}
            }
		}
	}
