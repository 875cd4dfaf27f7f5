// Stand-in for the MAT / TUNE tracking SDK binding: there is no tracking service here, calls do nothing.
public static class MATBinding
{
	public static void Init(string advertiserId, string conversionKey) { }
	public static void MeasureSession() { }
	public static void MeasureEvent(string eventName) { }
	public static void SetUserId(string userId) { }
}
