/*
 * Drives the summary camera along a rail. A hidden look-at object is tweened to a target point,
 * while the camera is tweened to a computed position using iTween's looktarget, so the camera
 * keeps facing that object during the move. LookAt frames a player and a ball position, and Zoom
 * pulls in toward a point. Both methods store a callback that OnComplete invokes when the camera
 * tween ends. Create must be used so that Init builds the look-at object beside the camera and
 * derives the reduced field-of-view angle used for framing distances.
 */
using UnityEngine;
using System.Collections;
using System;

namespace JuegoMatch.MatchSummary
{
	public class SummaryRailCamera : Torravan.SingletonMono<SummaryRailCamera>
	{
		enum Step
		{
			Init = 0,
			Update,

			Move,
			Zoom,
			End,
		}

		public UnityEngine.Camera currentCamera { get; private set; }

		/// <summary>
		/// Set to Move or Zoom when a tween starts and to End in OnComplete. Update branches on it
		/// but takes no action in any case.
		/// </summary>
		Step step = default(Step);
		Torravan.Timer timer = default(Torravan.Timer);
		/// <summary>
		/// Created in Init as a sibling of the camera, so both share one parent and the tweens can
		/// use local positions.
		/// </summary>
		GameObject lookatObject = default(GameObject);
		Action callback = default(Action);

		/// <summary>
		/// Floor for the z span used in framing, and also the z threshold below which a close,
		/// on-screen target does not move the camera.
		/// </summary>
		[Range(5f, 20f)]
		public float minLength = 13.0f;
		/// <summary>
		/// A combined distance at or above this value switches LookAt to the wide branch, which
		/// shifts the camera sideways from the midpoint.
		/// </summary>
		[Range(20f, 150f)]
		public float limitLength = 150.0f;
		/// <summary>
		/// Tilt in degrees about -z applied to the camera offset; it raises the camera as it pulls
		/// it back.
		/// </summary>
		[Range(10f, 80f)]
		public float dramaticAngle = 40.0f;
		/// <summary>
		/// Minimum and maximum camera-to-ball distance in the narrower branch of LookAt.
		/// </summary>
		[Range(1f, 40f)]
		public float limitNear = 25f;
		[Range(30f, 150f)]
		public float limitFar = 40f;

		/// <summary>
		/// Added to moveTime to give LookAt's tween duration, and also used as the length of the
		/// LookAt timer.
		/// </summary>
		[Range(0.1f, 2.0f)]
		public float moveFinishJudgeTime = 1.0f;
		readonly float lastZoomTime = 1.0f;
		readonly float zoomLength = 6.0f;

		public static readonly float moveTime = 0.5f;
		public static readonly string easeType = "easeInOutSine";

		[Range(0.1f, 5f)]
		public float cameraMoveSpeedParam = 1.4f;

		float fov = 0f;

		GameObject startObject = default(GameObject);
		GameObject endObject = default(GameObject);

		public static SummaryRailCamera Create(GameObject go)
		{
			var instance = go.AddComponent<SummaryRailCamera>();
			instance.Init();

			return instance;
		}
		void Init()
		{
			lookatObject = new GameObject("LookatObject");
			
			lookatObject.transform.SetParent(transform.parent);


			var c = GetComponent<Camera>();
			// Example: a field of view of 60 degrees gives 33.75. The clamp keeps the result
			// between 10 and the camera's own value.
			fov = c.fieldOfView * (9f / 16f);
			fov = Mathf.Clamp( fov, 10f, c.fieldOfView );
			
			currentCamera = c;
		}

		public void SetBall(Transform ball)
		{
		}
		public void Clear()
		{
			iTween.Stop(lookatObject);
			iTween.Stop(gameObject);
		}

		public void InitLookat()
		{
			// Places the look-at object where the camera's forward ray meets the y = 0 plane. If
			// the ray misses the plane, the object stays where it was.
			Plane hPlane = new Plane(Vector3.up, Vector3.zero);
			Ray ray = new Ray(transform.localPosition, transform.forward);
			float distance = 0;

			if (hPlane.Raycast(ray, out distance))
			{
				lookatObject.transform.localPosition = ray.GetPoint(distance);
			}
		}

		// plyaerから見た、ballの座標、ballからみたcpuの座標
		public void LookAt(Vector3 lookatPos/*守備範囲のplayer*/, Vector3 to/*ボールの位置*/, Action callback, bool isForceMove)
		{
			this.callback = callback;

			// inScreen becomes true when two points, half an icon depth in front of and behind the
			// ball, both lie in front of the camera and inside the horizontal viewport.
			// isForceMove keeps it false.
			var inScreen = false;
			var offset = TurnSummary.instance.playerIconSize.z * 0.5f;
			var forwardPos = to;
			forwardPos.z += offset;
			var rollBackPos = to;
			rollBackPos.z -= offset;
			forwardPos = this.currentCamera.transform.parent.TransformPoint(forwardPos);
			rollBackPos = this.currentCamera.transform.parent.TransformPoint(rollBackPos);

			var posF = this.currentCamera.WorldToViewportPoint(forwardPos);
			var posR = this.currentCamera.WorldToViewportPoint(rollBackPos);

			if(posF.z > 0 && posR.z > 0 && Mathf.Abs(posF.x - 0.5f) < 0.5f && Mathf.Abs(posR.x - 0.5f) < 0.5f && !isForceMove)
			{
				inScreen = true;
			}

			float length = (lookatPos - to).magnitude + TurnSummary.instance.defenseInterval;

			float distanceZ = Mathf.Abs(lookatPos.z - to.z);
			// Example: a z gap of 4 is raised to minLength 13, and a gap of 120 is cut to 100.
			distanceZ = Mathf.Clamp(distanceZ, this.minLength, 100f);

			Vector3 from;
			Vector3 up;

			// from starts at whichever point has the smaller x, and up points from that point to
			// the other.
			if (lookatPos.x < to.x)
			{
				from = lookatPos;
				up = to - lookatPos;
			} else 
			{
				from = to;
				up = lookatPos - to;
			}

			bool isBallMove = false;
			Vector3 ballPos = Vector3.zero;

			if (length >= this.limitLength)
			{
				// cs = limitLength / length lies in (0, 1], so Acos is defined; for example, a
				// length of 300 with a limit of 150 gives cs 0.5 and an angle of 60 degrees.
				float cs = this.limitLength / length;
				float angle = Mathf.Acos(cs) * Mathf.Rad2Deg;
				Vector3 vec;// 飛んだ距離

				// The quarter-turn direction and the sign of the angle both depend on up.z.
				if(up.z > 0)
				{
					angle = -1 * angle;
					var q = Quaternion.AngleAxis(-90, Vector3.up);
					vec = q * up;
				}else 
				{
					var q = Quaternion.AngleAxis(90, Vector3.up);
					vec = q * up;
				}

				var sn = Mathf.Sqrt( 1 - cs * cs );

				// toPos is the distance at which a span of limitLength fills the angle, computed
				// as half span over tan of half angle. The shift then adds half of length times
				// sin of the angle.
				var toPos = this.limitLength * 0.5f / Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad);
				var shiftLength = toPos + length * sn * 0.5f;

				Quaternion ax = Quaternion.AngleAxis(angle, Vector3.up);
				vec = ax*vec.normalized * shiftLength;
				Quaternion az = Quaternion.AngleAxis(dramaticAngle, new Vector3(0,0,-1));
				vec = az * vec;

				// The camera ends at the midpoint on the ground plus the shifted, tilted offset.
				Vector3 mid = (lookatPos + to) * 0.5f;
				mid.y = 0;
				from = mid + vec;
			} else
			{
				// zの距離が短い場合は動かさない
				if(Mathf.Abs(lookatPos.z - to.z) < this.minLength && Mathf.Abs(lookatPos.x - to.x) < 5f && inScreen)
				{
					if(iTween.Count(gameObject) == 0 && callback != null)
					{
						callback();
					}
					return;
				}

				// ff keeps the starting point so that the near and far clamps can rebuild the
				// position from it.
				var ff = from;
				Quaternion conv = Quaternion.AngleAxis(dramaticAngle, new Vector3(0,0,-1));
				// Distance at which the z span plus defenseInterval fits the angle. The offset
				// along -x is tilted by dramaticAngle, so x moves back and y rises.
				float dist = (distanceZ + TurnSummary.instance.defenseInterval) * 0.5f / Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad);
				Vector3 cameraOffset = new Vector3(-dist, 0, 0);
				cameraOffset = conv * cameraOffset;
				from.x += cameraOffset.x;
				from.y = cameraOffset.y;
				// y is assigned rather than added, so the height comes only from the tilt. z is
				// centred between the two points.
				from.z = (lookatPos.z + to.z) * 0.5f;

				float cameraDistance = (from - to).magnitude;
				// Closer than limitNear: the position is rebuilt with exactly limitNear as the
				// offset length.
				if(cameraDistance < this.limitNear)
				{
					cameraDistance = limitNear;
					var nearOffset = new Vector3(-cameraDistance, 0, 0);
					nearOffset = conv * nearOffset;
					from = ff;
					from.x += nearOffset.x;
					from.y = nearOffset.y;
					from.z = (lookatPos.z + to.z) * 0.5f;
				}else if( cameraDistance > this.limitFar)
				{
					// Too far: cl is the span visible at limitFar minus defenseInterval. The view
					// centre becomes ballPos, cl / 2 from the ball toward the player on the
					// ground, and the camera sits at limitFar with that point's z.
					var cl = (limitFar * Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad) / 0.5f) - TurnSummary.instance.defenseInterval;
					isBallMove = true;
					var diff = lookatPos - to;
					diff.y = 0;
					ballPos = diff.normalized * cl * 0.5f + to;
					ballPos.y = 0;

					cameraDistance = limitFar;
					var farOffset = new Vector3(-cameraDistance, 0, 0);
					farOffset = conv * farOffset;
					from = ff;
					from.x += farOffset.x;
					from.y = farOffset.y;
					from.z = ballPos.z;
				}
			}

			// The look target is the midpoint of the two points on the ground, or ballPos when the
			// far clamp moved it.
			Vector3 lookatFix = (to + lookatPos) * 0.5f;
			lookatFix.y = 0;
			if(isBallMove)
			{
				lookatFix = ballPos;

			}


			var hash = new Hashtable();
			hash.Add("position", lookatFix);
			hash.Add("easetype", easeType);
			// Both tweens share the same duration and ease, so the camera and its target arrive
			// together.
			hash.Add("time", moveTime + moveFinishJudgeTime);
			hash.Add("islocal", true);
			iTween.MoveTo(lookatObject, hash);

			var hash2 = new Hashtable();
			hash2.Add("position", from);
			hash2.Add("easetype", easeType);
			hash2.Add("time", moveTime + moveFinishJudgeTime);
			hash2.Add("islocal", true);
			hash2.Add("onupdate", "OnUpdate");
			hash2.Add("onupdateparams", "test");
			hash2.Add("oncomplete", "OnComplete");
			hash2.Add("oncompletetarget", gameObject);
			hash2.Add("oncompleteparams", "test");
			// looktarget makes iTween turn the camera toward the look-at object throughout the
			// move.
			hash2.Add("looktarget", lookatObject.transform);
			iTween.MoveTo(gameObject, hash2);

			timer = Torravan.Timer.Create(gameObject, this.moveFinishJudgeTime, true);

			step = Step.Move;
		}

		public void Zoom(Vector3 zoomPoint, Action callback)
		{
			this.callback = callback;
			// The camera moves to zoomLength from the point along its current line, or stays put
			// if it is already closer; for example, 20 away gives a move point 6 away.
			Vector3 vec = transform.localPosition - zoomPoint;

			Vector3 movePoint;
			float zl = this.zoomLength;
			if (vec.magnitude > zl)
			{
				movePoint = zoomPoint + vec.normalized * zl;
			} else
			{
				movePoint = transform.localPosition;
			}

			var hash = new Hashtable();
			hash.Add("position", zoomPoint);
			hash.Add("easetype", easeType);
			hash.Add("time", moveTime );
			hash.Add("islocal", true);
			iTween.MoveTo(lookatObject, hash);

			var hash2 = new Hashtable();
			hash2.Add("position", movePoint);
			hash2.Add("easetype", easeType);
			// The target arrives after moveTime (0.5) while the camera takes lastZoomTime (1.0),
			// so the target settles first.
			hash2.Add("time", lastZoomTime);
			hash2.Add("islocal", true);
			hash2.Add("onupdate", "OnUpdate");
			hash2.Add("onupdateparams", "test");
			hash2.Add("oncomplete", "OnComplete");
			hash2.Add("oncompletetarget", gameObject);
			hash2.Add("oncompleteparams", "test");
			hash2.Add("looktarget", lookatObject.transform);
			iTween.MoveTo(gameObject, hash2);

			timer = Torravan.Timer.Create(gameObject, moveTime, true);

			step = Step.Zoom;
		}

		public bool IsMoving()
		{			
			return false;
		}

		void OnUpdate(object param)
		{
		}

		/// <summary>
		/// Wired through oncomplete on the camera tween only; the look-at tween has no completion
		/// hook.
		/// </summary>
		void OnComplete(object param)
		{
			step = Step.End;
			if(callback != null)
			{
				callback();
			}
		}

		/// <summary>
		/// Pauses or resumes the tweens on both objects and the timer together, so they stay in
		/// step.
		/// </summary>
		public void SetPause(bool flag)
		{
			var selfObject = gameObject;
			if (flag)
			{
				iTween.Pause(selfObject, true);
				iTween.Pause(lookatObject, true);
			} else
			{
				iTween.Resume(selfObject, true);
				iTween.Resume(lookatObject, true);
			}

			if(timer)
			{
				timer.SetPause(flag);
			}
		}

		public void Update()
		{
			switch (step)
			{
			case Step.Init:
				break;
			case Step.Move:
				break;
			case Step.Zoom:
				break;
			case Step.End:
				break;
			}
		}
	}
}
