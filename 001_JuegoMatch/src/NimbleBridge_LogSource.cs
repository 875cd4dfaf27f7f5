/// <summary>
/// Lets an object supply the title under which its log messages appear.
/// </summary>
public interface NimbleBridge_LogSource {
    string GetLogSourceTitle();
}
