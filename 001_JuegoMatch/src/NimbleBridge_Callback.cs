/// <summary>
/// Callback contract that receives a single System.IntPtr identifier.
/// </summary>
interface NimbleBridge_Callback
{
  void Callback(System.IntPtr id);
}
