// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): holds the gesture events the game subscribes to.
// There are no touches here, so nothing raises them.
namespace HedgehogTeam.EasyTouch
{
	public class BaseFinger
	{
		public int touchCount;
	}

	public class Gesture : BaseFinger
	{
	}

	public class EasyTouch
	{
		public delegate void TouchStartHandler(Gesture gesture);
		public delegate void TouchUpHandler(Gesture gesture);
		public delegate void SwipeHandler(Gesture gesture);
		public delegate void Swipe2FingersHandler(Gesture gesture);
		public delegate void TwistHandler(Gesture gesture);
		public delegate void PinchInHandler(Gesture gesture);
		public delegate void PinchOutHandler(Gesture gesture);

		public static event TouchStartHandler On_TouchStart;
		public static event TouchUpHandler On_TouchUp;
		public static event SwipeHandler On_Swipe;
		public static event Swipe2FingersHandler On_Swipe2Fingers;
		public static event TwistHandler On_Twist;
		public static event PinchInHandler On_PinchIn;
		public static event PinchOutHandler On_PinchOut;
	}
}
