/*
 * Pans a camera over a hex map using the keyboard, a screen-edge mouse band and left-button drag,
 * and zooms it with the scroll wheel. Update turns keyboard and edge input into an eased target
 * position. LateUpdate then either applies drag directly or moves the transform part of the way
 * toward that target, rejecting any step that would leave cameraLimits. Both do nothing until the
 * World found in Awake reports it has started. The limits come from the start position, or from
 * SetCameraLimits, and moveToCounter and moveBetweenHex jump the camera and reset the target so
 * easing does not pull it back.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldCamera : MonoBehaviour
{
	/// <summary>
	/// World-space x/y bounds for the camera, shared statically and read by both boundary tests;
	/// Start sets them and SetCameraLimits overwrites them.
	/// </summary>
	public static BoxLimit cameraLimits;
	/// <summary>
	/// Widths in screen pixels of the edge bands that trigger edge scrolling; every side is set to
	/// mouseBoundary.
	/// </summary>
	public static BoxLimit mouseScrollLimits;
	public struct BoxLimit
	{
		public float LeftLimit;
		public float RightLimit;
		public float TopLimit;
		public float BottomLimit;
	}
	/// <summary>
	/// Holds the last WorldCamera whose Awake ran.
	/// </summary>
	public static WorldCamera Instance;
	public Camera MainCamera;
	GameObject ScrollAngle;
	[HideInInspector]
	public float cameraHeight;
	/// <summary>
	/// Toggled by M in Update; while true, LateUpdate still computes eased steps but does not apply
	/// them, though drag still moves the camera.
	/// </summary>
	private bool bScrollOff = false;
	
	private bool m_bDragAllowed = true;
	/// <summary>
	/// Refuses drag while the pointer is over a UI element, so clicks on UI do not pan; requires an
	/// EventSystem in the scene.
	/// </summary>
	public bool bDragAllowed { get { return !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && m_bDragAllowed; } set { m_bDragAllowed = value; } }

	private float mouseBoundary = 1.1f;
	/// <summary>
	/// Pixels beyond the screen edge that the pointer may be and still count as being in an edge
	/// band.
	/// </summary>
	public float fTolerance = 5f;

	/// <summary>
	/// World units per second. With Shift, shiftBonus gives 100 - 90 = 10, so Shift slows movement:
	/// at 60 fps that is about 0.17 instead of 1.67 units per frame.
	/// </summary>
	private float cameraMoveSpeed = 100f;

	private Vector3 desiredTranslation = new Vector3();
	private Vector3 desiredPosition = new Vector3();
	/// <summary>
	/// Lerp factor per second: at 60 fps, t = 10/60 ≈ 0.17, so each frame covers about a sixth of
	/// the remaining distance.
	/// </summary>
	private float MoveDampening = 10f;
	/// <summary>
	/// Last eased position applied; an identical result the next frame is not reassigned.
	/// </summary>
	private Vector3 old_desiredPosition;

	private float shiftBonus = -90;
	/// <summary>
	/// True selects eased movement; false selects direct translation in LateUpdate.
	/// </summary>
	private bool bOnLerp = true;
	
	private World world;

	void Awake()
	{
		// Set in Awake so other components can reach Instance in their Start.
		Instance = this;
		// Update and LateUpdate dereference world every frame, so a World must exist in the scene.
		if (!world)
			world = (World)FindObjectOfType(typeof(World));
	}
	// Use this for initialization
	void Start()
	{
		// Default limits are 30 units on each side of the start position, e.g. x = 0 gives Left
		// -30 and Right 30.
		float leftLimitSize = 30f;
		float rightLimitSize = 30f;
		float topLimitSize = 30f;
		float bottomLimitSize = 30f;


		cameraLimits.LeftLimit = this.transform.position.x - leftLimitSize;
		cameraLimits.RightLimit = this.transform.position.x + rightLimitSize;
		cameraLimits.TopLimit = this.transform.position.y + topLimitSize;
		cameraLimits.BottomLimit = this.transform.position.y - bottomLimitSize;

		mouseScrollLimits.LeftLimit = mouseBoundary;
		mouseScrollLimits.RightLimit = mouseBoundary;
		mouseScrollLimits.TopLimit = mouseBoundary;
		mouseScrollLimits.BottomLimit = mouseBoundary;

		cameraHeight = this.transform.position.z;

		// Seeding the target with the current position keeps the first eased step from moving the
		// camera.
		desiredPosition = this.transform.position;

	}

	/// <summary>
	/// With margins of -5, Left = lower.x + 5, Right = upper.x - 5, Top = lower.y - 5 and Bottom =
	/// upper.y + 5. For lower (0,0) and upper (40,-30), x is kept in [5,35] and y in [-25,-5]. If
	/// Left exceeds Right or Bottom exceeds Top, every position is rejected.
	/// </summary>
	public void SetCameraLimits(Hex lower, Hex upper)
	{
		float topLimitSize = -5f;
		float bottomLimitSize = -5f;


		cameraLimits.LeftLimit = lower.center.x - topLimitSize;
		cameraLimits.RightLimit = upper.center.x + bottomLimitSize;
		cameraLimits.TopLimit = lower.center.y + topLimitSize;
		cameraLimits.BottomLimit = upper.center.y - bottomLimitSize;

		// Resetting both targets to the current position cancels any pending eased movement toward
		// a point under the old limits.
		desiredTranslation = this.transform.position;
		desiredPosition = this.transform.position;

		mouseScrollLimits.LeftLimit = mouseBoundary;
		mouseScrollLimits.RightLimit = mouseBoundary;
		mouseScrollLimits.TopLimit = mouseBoundary;
		mouseScrollLimits.BottomLimit = mouseBoundary;
	}

	/// <summary>
	/// Also counts a held left button and the Q, E and Escape keys, so this returns true even when
	/// nothing will move the camera.
	/// </summary>
	public bool CheckIfUserCameraInput()
	{
		if (!this.MainCamera.enabled)
		{
			return false;
		}

		bool areCameraButtonsPressed = false;
		bool IsMousePositionWithinBounds = false;

		//Check the keyboard buttons and mouse position
		if (AreCameraKeyboardButtonsPressed())
		{

			areCameraButtonsPressed = true;
		}
		else
		{
			areCameraButtonsPressed = false;
		}

		if (IsMousePositionWithinBoundaries())
		{
			IsMousePositionWithinBounds = true;
		}
		else
		{
			IsMousePositionWithinBounds = false;
		}

		if (areCameraButtonsPressed || IsMousePositionWithinBounds || Input.GetMouseButton(0))
		{
			return true;
		}
		return false;
	}

	void Update()
	{
		// Waits for the world to start before reading input or moving.
		if (!world.bStarted)
		{
			//This camera is used before the started. However, this Update() is called during the Start() of things that call this.
			//Otherwise things get all mixed up
			return;
		}
		if (Input.GetKeyDown(KeyCode.M))
		{
			bScrollOff = !bScrollOff;
		}
		if (bOnLerp)
		{
			// The target advances only while there is input; otherwise LateUpdate keeps easing
			// toward the last target.
			if (CheckIfUserCameraInput())
			{
				desiredPosition = GetDesiredPositionLerp();
			}
			MouseWheelZoom();
		}
	}

	void LateUpdate()
	{
		if (!world.bStarted)
		{
			//This camera is used before the started. However, this Update() is called during the Start() of things that call this.
			//Otherwise things get all mixed up
			return;
		}
		if (bOnLerp)
		{
			// Drag bypasses easing and moves the transform directly in LateUpdate.
			if (Input.GetMouseButton(0) && bDragAllowed)
			{
				if (!this.MainCamera.enabled)
				{
					return;
				}

				// Mouse X of 0.2 at 60 fps gives 0.2 × 50 / 60 ≈ 0.17 units; the offset is negated
				// below so the map follows the pointer.
				desiredTranslation = new Vector3(Input.GetAxis("Mouse X") * draggspeed * Time.deltaTime, Input.GetAxis("Mouse Y") * draggspeed * Time.deltaTime, 0);
				// The offset is local, so this test converts it to a world point first.
				if (!isDesiredPositionOverBoundaries(-desiredTranslation))
				{
					this.transform.Translate(-desiredTranslation);
				}
			}
			else
			{
				//continue on the desired position path
				Vector3 desiredDeltaPosition = Vector3.Lerp(this.transform.position, desiredPosition, Time.deltaTime * MoveDampening);
				// A step that lands outside cameraLimits is dropped for this frame, and the camera
				// stays put.
				if (!isDesiredPositionOverBoundariesLerp(desiredDeltaPosition) && desiredDeltaPosition.x != 0 && desiredDeltaPosition.y != 0)
				{
					if (desiredDeltaPosition != old_desiredPosition)
					{
						old_desiredPosition = desiredDeltaPosition;
						// old_desiredPosition is updated even when scrolling is off.
						if (!bScrollOff)
							this.transform.position = desiredDeltaPosition;
					}
				}
			}
		}
		else
		{
			//Drag and scroll camera using keyboard and mouse
			if (CheckIfUserCameraInput())
			{
				// Direct mode moves by a per-frame offset instead of easing toward a target.
				desiredTranslation = GetDesiredTranslation();
				if (!isDesiredPositionOverBoundaries(desiredTranslation))
				{
					this.transform.Translate(desiredTranslation);
				}
			}

			MouseWheelZoom();
		}
	}

	/// <summary>
	/// Builds the target from the current transform position, not the previous target, so holding a
	/// key keeps the target one step ahead. Directions add up, so W and S together cancel. A and D
	/// have no arrow-key equivalents here.
	/// </summary>
	public Vector3 GetDesiredPositionLerp()
	{
		float fDesiredTranslationBase = 0f;
		Vector3 desiredPosition = this.transform.position;

		//Implementing shift shortcut to move fast
		if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
		{
			fDesiredTranslationBase = (cameraMoveSpeed + shiftBonus) * Time.deltaTime;
		}
		else
		{
			fDesiredTranslationBase = cameraMoveSpeed * Time.deltaTime;
		}
		// The top edge band is y > Screen.height - 1.1, e.g. above 1078.9 on a 1080-pixel screen.
		if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow) || Input.mousePosition.y > (Screen.height - mouseScrollLimits.TopLimit))
		{
			desiredPosition += Vector3.up * fDesiredTranslationBase;

		}
		if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow) || Input.mousePosition.y < mouseScrollLimits.BottomLimit)
		{
			desiredPosition += Vector3.down * fDesiredTranslationBase;
		}

		if (Input.GetKey(KeyCode.A) || Input.mousePosition.x < mouseScrollLimits.LeftLimit)
		{
			desiredPosition += Vector3.left * fDesiredTranslationBase;

		}
		if (Input.GetKey(KeyCode.D) || Input.mousePosition.x > (Screen.width - mouseScrollLimits.RightLimit))
		{
			desiredPosition += Vector3.right * fDesiredTranslationBase;
		}
		return desiredPosition;
	}

	/// <summary>
	/// Same as GetDesiredPositionLerp, but also subtracts the drag offset when dragging is allowed.
	/// </summary>
	public Vector3 GetDesiredPosition()
	{
		float fDesiredTranslationBase = 0f;
		Vector3 desiredPosition = this.transform.position;
		if (Input.GetMouseButton(0) && bDragAllowed)
		{
			desiredPosition -= new Vector3(Input.GetAxis("Mouse X") * draggspeed * Time.deltaTime, Input.GetAxis("Mouse Y") * draggspeed * Time.deltaTime, 0);
		}

		//Implementing shift shortcut to move fast
		if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
		{
			fDesiredTranslationBase = (cameraMoveSpeed + shiftBonus) * Time.deltaTime;
		}
		else
		{
			fDesiredTranslationBase = cameraMoveSpeed * Time.deltaTime;
		}
		if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow) || Input.mousePosition.y > (Screen.height - mouseScrollLimits.TopLimit))
		{
			desiredPosition += Vector3.up * fDesiredTranslationBase;

		}
		if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow) || Input.mousePosition.y < mouseScrollLimits.BottomLimit)
		{
			desiredPosition += Vector3.down * fDesiredTranslationBase;
		}

		if (Input.GetKey(KeyCode.A) || Input.mousePosition.x < mouseScrollLimits.LeftLimit)
		{
			desiredPosition += Vector3.left * fDesiredTranslationBase;

		}
		if (Input.GetKey(KeyCode.D) || Input.mousePosition.x > (Screen.width - mouseScrollLimits.RightLimit))
		{
			desiredPosition += Vector3.right * fDesiredTranslationBase;
		}
		return desiredPosition;
	}

	void setMapOrientation(string s)
	{
	}
	public void moveToCounter(Counter c)
	{
		// Jumps to the hex under the counter and keeps the current z.
		Vector3 desiredTranslation = new Vector3(c.actualCounterHex.center.x, c.actualCounterHex.center.y, this.transform.position.z);

		// The check takes the world point as is, and the eased target is reset so easing does
		// not pull the camera back.
		if (!isDesiredPositionOverBoundariesLerp(desiredTranslation))
		{
			this.transform.position = desiredTranslation;
			desiredPosition = desiredTranslation;
		}
	}

	/// <summary>
	/// Centres on the midpoint of two hexes without a bounds check, e.g. (0,0) and (10,4) give
	/// (5,2). Both targets are reset so easing stays there.
	/// </summary>
	public void moveBetweenHex(Hex a, Hex b)
	{
		Vector3 center = (a.center + b.center) / 2f;

		Vector3 newPosition = new Vector3(center.x, center.y, this.transform.position.z);

		this.transform.position = newPosition;
		desiredTranslation = newPosition;
		desiredPosition = newPosition;
	}

		/// <summary>
		/// State for _MouseWheelZoom: the target size and a first-call flag.
		/// </summary>
		private float targetOrtho;
	private bool bStart = true;
	public float maxCameraHeight = 100;
	public float minCameraHeight = 2;
	public float perspectiveZoomSpeed = 0.5f; 
	public float orthoZoomSpeed = 20f;
	public float ortohSmoothSpeed = 2f;


	/// <summary>
	/// Changes orthographicSize directly by scroll × speed × deltaTime. Steps smaller than 0.01 are
	/// ignored, e.g. scroll 0.1 at 60 fps gives 0.033 and takes size 5 to about 4.97. A step that
	/// would leave [min, max] is dropped rather than clamped, so the size can stop short of a
	/// limit.
	/// </summary>
	public void MouseWheelZoom()
	{
		float a = 0.01f;
		float orthoZoomSpeed = this.orthoZoomSpeed;
		var scroll = Input.GetAxis("Mouse ScrollWheel") * orthoZoomSpeed * Time.deltaTime;
		if (scroll > -a && scroll < a || scroll == 0)
		{
			return;
		}
		else
		{
			if ((MainCamera.orthographicSize - scroll) < this.minCameraHeight || (MainCamera.orthographicSize - scroll) > this.maxCameraHeight)
			{
				return;
			}
			else
			{
				MainCamera.orthographicSize -= scroll;
			}
		}
	}
	/// <summary>
	/// A smoothed zoom: the scroll moves targetOrtho, which is clamped, and the size then moves
	/// toward it at ortohSmoothSpeed per second.
	/// </summary>
	private void _MouseWheelZoom()
	{
		float a = 0.01f;

		// The first call captures the current size and overwrites the shared speed fields, so
		// MouseWheelZoom sees orthoZoomSpeed 100 afterwards.
		if (bStart)
		{
			bStart = false;
			targetOrtho = MainCamera.orthographicSize;
			ortohSmoothSpeed = 5f;
			orthoZoomSpeed = 100f;
		}

		var scroll = Input.GetAxis("Mouse ScrollWheel");
		if (scroll < -a && scroll > a || scroll != 0)
		{
			targetOrtho -= scroll * orthoZoomSpeed;
		}

		targetOrtho = Mathf.Clamp(targetOrtho, minCameraHeight, maxCameraHeight);
		MainCamera.orthographicSize = Mathf.MoveTowards(MainCamera.orthographicSize, targetOrtho, ortohSmoothSpeed * Time.deltaTime);
	}


	/// <summary>
	/// Directions are assigned rather than added, so the last match wins. Priority is D, A, S, W,
	/// then drag; W with D gives right only. The result is a local offset for Translate.
	/// </summary>
	public Vector3 GetDesiredTranslation()
	{
		float fDesiredTranslationBase = 0f;
		Vector3 desiredTranslation = new Vector3(0, 0, 0);

		if (Input.GetMouseButton(0) && bDragAllowed)
		{
			desiredTranslation = new Vector3(Input.GetAxis("Mouse X") * draggspeed * Time.deltaTime, Input.GetAxis("Mouse Y") * draggspeed * Time.deltaTime, 0);
		}

		//Implementing shift shortcut to move fast
		if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
		{
			fDesiredTranslationBase = (cameraMoveSpeed + shiftBonus) * Time.deltaTime;
		}
		else
		{
			fDesiredTranslationBase = cameraMoveSpeed * Time.deltaTime;
		}
		if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow) || Input.mousePosition.y > (Screen.height - mouseScrollLimits.TopLimit))
		{
			desiredTranslation = Vector3.up * fDesiredTranslationBase;

		}
		if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow) || Input.mousePosition.y < mouseScrollLimits.BottomLimit)
		{
			desiredTranslation = Vector3.down * fDesiredTranslationBase;
		}

		if (Input.GetKey(KeyCode.A) || Input.mousePosition.x < mouseScrollLimits.LeftLimit)
		{
			desiredTranslation = Vector3.left * fDesiredTranslationBase;

		}
		if (Input.GetKey(KeyCode.D) || Input.mousePosition.x > (Screen.width - mouseScrollLimits.RightLimit))
		{
			desiredTranslation = Vector3.right * fDesiredTranslationBase;
		}
		return desiredTranslation;
	}

	public bool isDesiredPositionOverBoundaries(Vector3 desiredTranslation)
	{
		// TransformPoint applies the camera's rotation and scale to the local offset before only x
		// and y are compared with the limits.
		Vector3 vec = this.transform.TransformPoint(desiredTranslation);
		bool b = false;

		if (vec.x < cameraLimits.LeftLimit)
		{
			b = true;
		}
		if (vec.x > cameraLimits.RightLimit)
		{
			b = true;
		}
		if (vec.y > cameraLimits.TopLimit)
		{
			b = true;
		}
		if (vec.y < cameraLimits.BottomLimit)
		{
			b = true;
		}
		return b;
	}

	public bool isDesiredPositionOverBoundariesLerp(Vector3 desiredTranslation)
	{
		// Takes a world point as is, for eased targets and jumps.
		Vector3 vec = desiredTranslation;
		bool b = false;

		if (vec.x < cameraLimits.LeftLimit)
		{
			b = true;
		}
		if (vec.x > cameraLimits.RightLimit)
		{
			b = true;
		}
		if (vec.y > cameraLimits.TopLimit)
		{
			b = true;
		}
		if (vec.y < cameraLimits.BottomLimit)
		{
			b = true;
		}
		return b;
	}

	/// <summary>
	/// Acts only with exactly two touches. If the fingers move from 200 to 190 pixels apart, the
	/// difference of 10 increases the size by 10 × orthoZoomSpeed, so pinching in zooms out.
	/// </summary>
	void PinchToZoom()
	{
		if (Input.touchCount == 2)
		{
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);

			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

			// Find the difference in the distances between each frame.
			float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

			if (GetComponent<Camera>().orthographic)
			{
				// ... change the orthographic size based on the change in distance between the touches.
				GetComponent<Camera>().orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;

				// Make sure the orthographic size never drops below zero.
				GetComponent<Camera>().orthographicSize = Mathf.Max(GetComponent<Camera>().orthographicSize, 0.1f);
			}
			else
			{
				// Otherwise change the field of view based on the change in distance between the touches.
				GetComponent<Camera>().fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;

				// Clamp the field of view to make sure it's between 0 and 180.
				GetComponent<Camera>().fieldOfView = Mathf.Clamp(GetComponent<Camera>().fieldOfView, 0.1f, 179.9f);
			}
		}
	}
	/// <summary>
	/// Scale for the Mouse X/Y axes during drag.
	/// </summary>
	private float draggspeed = 50f;

	public bool AreCameraKeyboardButtonsPressed()
	{
		if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.E) || UnityEngine.Input.GetKey(KeyCode.Escape))
		{
			return true;
		}
		return false;
	}

	//If the mouse is within a boundary from the edge of the scene, then return true.
	public bool IsMousePositionWithinBoundaries()
	{
		// The pointer counts as in a band only within fTolerance pixels beyond the edge, e.g. on a
		// 1920-wide screen the right band is 1918.9 < x < 1925.
		if ((Input.mousePosition.x < mouseScrollLimits.LeftLimit && Input.mousePosition.x > -fTolerance) || (Input.mousePosition.x > (Screen.width - mouseScrollLimits.RightLimit) && Input.mousePosition.x < Screen.width + fTolerance) || (Input.mousePosition.y < mouseScrollLimits.BottomLimit && Input.mousePosition.y > -fTolerance) || Input.mousePosition.y > (Screen.height - mouseScrollLimits.TopLimit) && Input.mousePosition.y < Screen.height + fTolerance)
		{
			return true;
		}
		return false;
	}
}
