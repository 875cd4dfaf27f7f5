/// <summary>
/// Empty class whose only member is a constructor that does nothing.
/// </summary>
public class NimbleBridge_MockDataStorage
{
    public NimbleBridge_MockDataStorage()
    {
    }
}
