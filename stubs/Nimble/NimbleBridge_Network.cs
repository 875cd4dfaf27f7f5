// Stand-in for the Nimble SDK's network and Synergy request handles and its push-notification
// component (native device SDK). There is no push service on this device: Start reports a connection
// error to the game's callback, as the SDK does when it cannot reach the service.
using System;

public class NimbleBridge_NetworkConnectionHandle
{
	readonly IntPtr handle;
	public NimbleBridge_NetworkConnectionHandle(IntPtr handle) { this.handle = handle; }
}

public class NimbleBridge_SynergyNetworkConnectionHandle
{
	readonly IntPtr handle;
	public NimbleBridge_SynergyNetworkConnectionHandle(IntPtr handle) { this.handle = handle; }
}

public class NimbleBridge_SynergyRequest
{
}

public class NimbleBridge_PushTNG
{
	public enum DisabledReason
	{
		OPT_OUT
	}

	public delegate void OnRegistrationSuccessDelegate(int statusCode, string registrationToken);
	public delegate void OnConnectionErrorDelegate(int statusCode, string errorMessage);
	public delegate void OnTrackingSuccessDelegate(int statusCode, string trackingData);
	public delegate void OnGetInAppSuccessDelegate(int statusCode, string inAppNotificationData);

	static readonly NimbleBridge_PushTNG component = new NimbleBridge_PushTNG();

	public static NimbleBridge_PushTNG GetComponent() { return component; }

	public void Start(string userAlias, double dateOfBirth, bool disableAutoRegistration, OnRegistrationSuccessDelegate registrationSuccess, OnConnectionErrorDelegate connectionError, OnTrackingSuccessDelegate trackingSuccess, OnGetInAppSuccessDelegate getInAppSuccess)
	{
		NimbleBridge_CallbackHelper.Post(() => connectionError(0, "push service not available on this device"));
	}

	public void StartDisabled(string userAlias, double dateOfBirth, DisabledReason reason, bool disableAutoRegistration, OnRegistrationSuccessDelegate registrationSuccess, OnConnectionErrorDelegate connectionError, OnTrackingSuccessDelegate trackingSuccess, OnGetInAppSuccessDelegate getInAppSuccess)
	{
		NimbleBridge_CallbackHelper.Post(() => connectionError(0, "push service not available on this device"));
	}
}
