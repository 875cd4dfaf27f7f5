/*
 * Relays touch gestures from EasyTouch's static events to public delegate fields that other
 * scripts assign. Subscription follows the component's enabled state. Each handler forwards a
 * gesture only when its matching field is set, and touch start and one-finger swipe are passed on
 * only for single-touch gestures.
 */
using UnityEngine;
using EasyTouch = HedgehogTeam.EasyTouch.EasyTouch;
using Gesture = HedgehogTeam.EasyTouch.Gesture;
using BaseFinger = HedgehogTeam.EasyTouch.BaseFinger;
using TouchStartHandler = HedgehogTeam.EasyTouch.EasyTouch.TouchStartHandler;
using TouchUpHandler = HedgehogTeam.EasyTouch.EasyTouch.TouchUpHandler;
using SwipeHandler = HedgehogTeam.EasyTouch.EasyTouch.SwipeHandler;
using Swipe2FingersHandler = HedgehogTeam.EasyTouch.EasyTouch.Swipe2FingersHandler;
using PinchInHandler = HedgehogTeam.EasyTouch.EasyTouch.PinchInHandler;
using PinchOutHandler = HedgehogTeam.EasyTouch.EasyTouch.PinchOutHandler;
using TwistHandler = HedgehogTeam.EasyTouch.EasyTouch.TwistHandler;

[DisallowMultipleComponent]
public class EasyTouchController : MonoBehaviour {
  #region Public Propertis
  /// <summary>
  /// Other code assigns these fields. Any of them may stay null, and then the matching gesture is
  /// simply dropped.
  /// </summary>
  public TouchStartHandler OnTouchStartDelegate;
  public TouchUpHandler OnTouchUpDelegate;
  public SwipeHandler OnSwipeDelegate;
  public Swipe2FingersHandler OnSwipe2FingerDelegate;
  public PinchInHandler OnPinchInHandler;
  public PinchOutHandler OnPinchOutHandler;
  public TwistHandler OnTwistHandler;
  #endregion Public Properties

  #region MonoBehaviour Delegate

  /// <summary>
  /// The seven handlers added here are removed again in OnDisable. A disabled or destroyed
  /// component therefore stops receiving the static events, and re-enabling it does not stack
  /// handlers.
  /// </summary>
  private void OnEnable()
  {
    EasyTouch.On_TouchStart += OnTouchStart;
    EasyTouch.On_TouchUp += OnTouchUp;
    EasyTouch.On_Swipe += OnSwipe;
    EasyTouch.On_Swipe2Fingers += OnSwipe2Fingers;
    EasyTouch.On_Twist += OnTwist;
    EasyTouch.On_PinchIn += OnPinchIn;
    EasyTouch.On_PinchOut += OnPinchOut;
  }
  
  private void OnDisable() {
    EasyTouch.On_TouchStart -= OnTouchStart;
    EasyTouch.On_TouchUp -= OnTouchUp;
    EasyTouch.On_Swipe -= OnSwipe;
    EasyTouch.On_Swipe2Fingers -= OnSwipe2Fingers;
    EasyTouch.On_Twist -= OnTwist;
    EasyTouch.On_PinchIn -= OnPinchIn;
    EasyTouch.On_PinchOut -= OnPinchOut;
  }

  #endregion MonoBehaviour Delegate


  #region EasyTouch Delegate
  /// <summary>
  /// Forwards only when exactly one finger is down, so the start of a two-finger pinch or twist
  /// does not reach OnTouchStartDelegate.
  /// </summary>
  private void OnTouchStart(Gesture gesture) {
    if (OnTouchStartDelegate != null && gesture.touchCount == 1) {
      OnTouchStartDelegate(gesture);
    }
  }
  
  private void OnTouchUp(Gesture gesture) {
    if (OnTouchUpDelegate != null) {
      OnTouchUpDelegate(gesture);
    }
  }
  
  /// <summary>
  /// Uses the same single-touch filter as OnTouchStart. Two-finger swipes arrive through
  /// OnSwipe2Fingers instead.
  /// </summary>
  private void OnSwipe(Gesture gesture) {
    if (OnSwipeDelegate != null && gesture.touchCount == 1) {
      OnSwipeDelegate(gesture);
    }
  }

  private void OnSwipe2Fingers(Gesture gesture) {
    if (OnSwipe2FingerDelegate != null) {
      OnSwipe2FingerDelegate(gesture);
    }    
	}
  
  private void OnTwist(Gesture gesture) {
    if (OnTwistHandler != null) {
      OnTwistHandler(gesture);
    }
	}

  private void OnPinchIn(Gesture gesture) {
    if (OnPinchInHandler != null) {
      OnPinchInHandler(gesture);
    }
  }

  private void OnPinchOut(Gesture gesture) {
    if (OnPinchOutHandler != null) {
      OnPinchOutHandler(gesture);
    }
  }
  #endregion EasyTouch Delegate
}
