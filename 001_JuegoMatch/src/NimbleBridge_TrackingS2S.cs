public class NimbleBridge_TrackingS2S
{
    // Server to Server
    // Game level tracking event.
    public const string EVENT_S2S_CUSTOM = "SYNERGYS2S::CUSTOM";
}
