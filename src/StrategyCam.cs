/*
 * Drives a top-down strategy map camera that orbits a look-at point on the ground plane. Each
 * Update turns edge, keyboard, wheel and drag input into target values, then clamps or wraps them.
 * It then eases the current values toward those targets and places the transform along a view
 * direction built from inclination and rotation. Public setters only stage desired values, and the
 * next Update applies them. When the Cinemachine brain is enabled or a dialog is open, input is
 * skipped and only the flag markers are updated. SetToCenterOfMap supplies the world and map
 * bounds, and AdjustFlags does nothing until it has run.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Cinemachine;

[AddComponentMenu("Camera-Control/Strategy Camera")]
public class StrategyCam : MonoBehaviour
{
	/// <summary>
	/// Pan speed is multiplied by deltaTime and targetZoom, so panning is faster when zoomed out:
	/// 2.5 * 0.016 * 10 = 0.4 units per frame.
	/// </summary>
	public float scrollSpeed = 2.5f;
	/// <summary>
	/// Speed for the arrow-key set, which is read only when no primary scroll input moved the
	/// camera this frame.
	/// </summary>
	public float scrollSpeedKey2 = 0.5f;
	public float zoomSpeed = 4.0f;
	public float rotateSpeed = 1.0f;
	public float inclineSpeed = 2.5f;
	public float keyZoomSpeedFactor = 1.0f;
	public float keyRotateSpeedFactor = 1.5f;
	public float keyInclineSpeedFactor = 0.5f;

	/// <summary>
	/// Easing constants: each frame closes deltaTime / value of the remaining gap. Start raises
	/// either one to at least 0.01.
	/// </summary>
	public float scrollAndZoomSmooth = 0.08f;
	public float rotateAndInclineSmooth = 0.03f;

	/// <summary>
	/// Inclination blends between looking straight down (0) and looking horizontally (1) in the
	/// view direction calculation.
	/// </summary>
	public float initialInclination = 0.3f;
	public float initialZoom = 10.0f;
	[HideInInspector]
	public Vector3 initialLookAt = new Vector3(0f, 0f, 0f);
	/// <summary>
	/// Base for minZoom, which is recalculated each frame as this value plus the ground height
	/// under the camera.
	/// </summary>
	public float initialMinZoom = 300.0f;
	bool zoomOutFromCursor = true;
	bool zoomInToCursor = true;
	
	public float snapBackSpeed = 6.0f;
	/// <summary>
	/// Bounds for the look-at point on x and z. SetToCenterOfMap overwrites them from the map size.
	/// </summary>
	public float minX = -10, maxX = 10, minZ = -10, maxZ = 10;
	float minZoom = 0.4f;
	public float maxZoom = 40f;
	public float maxInclination = 0.9f;
	/// <summary>
	/// Rotation is measured in whole turns and multiplied by TAU to get radians, so ±0.5 is half a
	/// turn.
	/// </summary>
	public float minRotation = -1;
	public float maxRotation = 1;
	
	bool bEdgeScroll = true;
	public KeyCode keyScrollForward = KeyCode.W;
	public KeyCode keyScrollLeft = KeyCode.A;
	public KeyCode keyScrollBack = KeyCode.S;
	public KeyCode keyScrollRight = KeyCode.D;
	public KeyCode keyScrollForward2 = KeyCode.UpArrow;
	public KeyCode keyScrollLeft2 = KeyCode.LeftArrow;
	public KeyCode keyScrollBack2 = KeyCode.DownArrow;
	public KeyCode keyScrollRight2 = KeyCode.RightArrow;
	public KeyCode keyRotateAndIncline = KeyCode.LeftShift;
	public KeyCode keyRotateLeft = KeyCode.E;
	public KeyCode keyRotateRight = KeyCode.Q;
	KeyCode keyStopScrollZoom = KeyCode.L;
	/// <summary>
	/// Edge scrolling starts when the cursor is within this many pixels of a screen edge.
	/// </summary>
	int scrollBoundaries = 4;
	int scrollOuterBoundaries = 25;
	
	/// <summary>
	/// Input moves the target values, and the current values follow them through easing at the end
	/// of Update.
	/// </summary>
	Vector3 targetLookAt = new Vector3(0f, 0f, 0f);
	float targetZoom = 10f;
	Vector3 currentLookAt = new Vector3(0f, 0f, 0f);
	float currentZoom = 10f;
	float currentInclination = 0.3f;
	Vector3 viewDirection = new Vector3(0f, 0f, 0f);
	/// <summary>
	/// Two pi, used to convert rotation in turns to radians.
	/// </summary>
	static float TAU = 6.2831855f;
	
	Vector3 xDirection = new Vector3(0f, 0f, 0f);
	Vector3 yDirection = new Vector3(0f, 0f, 0f);
	Vector3 cursorPosition = new Vector3(0f, 0f, 0f);
	Vector3 cursorDifference = new Vector3(0f, 0f, 0f);
	Vector3 lastMousePosition = new Vector3(0f, 0f);
	
	bool bHasFocus = true;

	static float Screenwidth { get { return Screen.width; } }
	static float Screenheight { get { return Screen.height; } }
	public CinemachineBrain CinemachineBrain;
	public AnimationCurve InclinationCurve;
	
	public LayerMask grounLayerdMask;
	public Camera Camera;
	public AICam AICam;

	/// <summary>
	/// Countdown for showing flags after an air strike: -1 means idle, and flags reappear when it
	/// reaches 0.
	/// </summary>
	int nPrepareBombOff = -1;

	/// <summary>
	/// Raises both key zoom speed and secondary scroll speed, with no upper limit.
	/// </summary>
	public void PlusKeyZoomSpeed()
	{
		keyZoomSpeedFactor += 0.05f;
		scrollSpeedKey2 += 0.01f;
	}
	/// <summary>
	/// Lowers both speeds, and resets them to one step if either reaches zero or below.
	/// </summary>
	public void MinusKeyZoomSpeed()
	{
		keyZoomSpeedFactor -= 0.05f;
		scrollSpeedKey2 -= 0.01f;

		if (keyZoomSpeedFactor <= 0.0f) keyZoomSpeedFactor = 0.05f;
		if (scrollSpeedKey2 <= 0.0f) scrollSpeedKey2 = 0.01f;
	}

	public void SetEdgeScroll(bool bOn)
	{
		bEdgeScroll = bOn;
	}

    /// <summary>
    /// Disables the brain, applies the key layout and clamps the configured starting values. It
    /// then copies them into both current and target, so the camera starts without easing.
    /// </summary>
    void Start()
    {
		BrainOff();
		
		SetKeyboardLayout();
		
		if (scrollAndZoomSmooth < 0.01f) scrollAndZoomSmooth = 0.01f;
		if (rotateAndInclineSmooth < 0.01f) rotateAndInclineSmooth = 0.01f;
		if (minInclination < 0.001f) minInclination = 0.001f;
		
		if (initialInclination < minInclination) initialInclination = minInclination;
		if (initialInclination > maxInclination) initialInclination = maxInclination;
		if (initialRotation < minRotation) initialRotation = minRotation;
		if (initialRotation > maxRotation) initialRotation = maxRotation;
		if (initialZoom < minZoom) initialZoom = minZoom;
		if (initialZoom > maxZoom) initialZoom = maxZoom;
		
		// The look-at point always sits on y = 0.
		initialLookAt.y = 0f;
		if (initialLookAt.x > maxX) initialLookAt.x = maxX;
		if (initialLookAt.x < minX) initialLookAt.x = minX;
		if (initialLookAt.z > maxZ) initialLookAt.z = maxZ;
		if (initialLookAt.z < minZ) initialLookAt.z = minZ;
		
		currentZoom = initialZoom;
		currentInclination = initialInclination;
		currentRotation = initialRotation;
		currentLookAt = initialLookAt;
		
		targetLookAt = currentLookAt;
		targetInclination = currentInclination;
		targetZoom = currentZoom;
		targetRotation = currentRotation;
		
    }
	
	public bool bIsMapEdit;

	public float initialRotation;
	public bool snapBackRotation, snapBackInclination, inclinationByZoom;
	public float minInclination;
	public bool xWrap, zWrap;
	
	bool rotating;
	
	float targetRotation;
	float targetInclination;
	float currentRotation;
	
	
	float desiredZoom;
	float desiredRotation;
	float desiredInclination;
	float GroundHeight, oldGroundHeight;
	
	Vector3 desiredLookAt = new Vector3(0f, 0f, 0f);
	
	bool changeZoom = false;
	bool changeRotation = false;
	bool changeInclination = false;
	bool changeLookAt = false;
	
	float snapRotation;
	float snapInclination;
	
	float zoomRequest;
	float rotateRequest;
	float inclineRequest;
	float targetSnap;
	float oldTargetZoom, zoomPart, time;
	
	private WorldScenarioEdit m_WorldScenarioEdit = null;

	private World world;

	private float fFinalRotation;

	private float fTimeRotation;

	private float fCurrentTimeRotation;

	private Vector3 oldPosition;
	private Quaternion oldRotation;
	
	private bool bLock = false;
	
	public KeyCode keyZoomIn, keyZoomOut, keyInclineUp, keyInclineDown;

	private bool bIsKey_Rotating = false;
	private bool bIsRotatingLeft = false;
	private bool bIsRotatingRight = false;

	// Can't Scroll more than 20 from the edges of the map
	const float OffMapLimit = 20.0f;
	Vector3 m_CenterOfMap;

	public FlagSymbols flagSymbols;
	
	Vector3 FlagSize;

	/// <summary>
	/// Reports false when no brain is assigned.
	/// </summary>
	public bool bBrainIsOn
	{
		get
		{
			if (!CinemachineBrain) return false;

			return CinemachineBrain.enabled;
		}
	}
	
	/// <summary>
	/// Ignored during a quarter-turn or an air strike. Flags are hidden while the brain drives the
	/// camera and shown again when it is released.
	/// </summary>
	public void BrainOn(bool bOn)
	{
		if (bIsKey_Rotating || m_BombOn) return;

		CinemachineBrain.enabled = bOn;
		FlagsOnOff(!bOn);
	}
	
	private void BrainOff()
    {
		if (CinemachineBrain != null) CinemachineBrain.enabled = false;
	}
	
	private void BrainOn()
    {
		if (CinemachineBrain != null) CinemachineBrain.enabled = false;
	}

	/// <summary>
	/// Shows or hides every flag and grid marker listed in flagSymbols.
	/// </summary>
	public void FlagsOnOff(bool bOn)
	{
		if (!flagSymbols) return;

		foreach (Flag f in flagSymbols.aFlags)
		{
			if (bOn) f.CameraShow();
			else f.CameraHide();
		}

		foreach (PosGrid f in flagSymbols.aPosGridWith_SW)
		{
			if (bOn) f.CameraShow();
			else f.CameraHide();
		}
	}

	// Call this when showing the air Strike animation
	public void AirAttack_On()
	{
		FlagsOnOff(false);

		// m_BombOn blocks BrainOn(bool) and makes AdjustFlags return early until AirAttack_Off
		// runs.
		m_BombOn = true;
		CinemachineBrain.enabled = true;
	}

	// Call this when leaving the air Strike animation
	public void AirAttack_Off()
	{
		// Flags will come back next update;
		nPrepareBombOff = 2;

		m_BombOn = false;
		CinemachineBrain.enabled = false;
	}

	[HideInInspector]
	public Flag activeFlag;

	[HideInInspector]
	public bool bIsDialog;

	bool m_BombOn;


	/// <summary>
	/// Scales markers by a curve evaluated at the camera height and turns them to face along the
	/// camera forward. Markers and hex highlights are hidden while the target inclination is above
	/// 0.75 and the brain is off.
	/// </summary>
	public void AdjustFlags()
	{
		if (world == null || m_BombOn) return;
		if (!flagSymbols) return;

		if (flagSymbols.aFlags.Count + flagSymbols.aVictoryLocation.Count == 0) return;

		float size = flagSymbols.FlagSizeCurve.Evaluate(transform.position.y);
		FlagSize.x = size;
		FlagSize.y = size;
		FlagSize.z = size;

		bool bBrainOn = bBrainIsOn;

		// Optimisation Top Hex UI don't render when Inclination
		if (CinemachineBrain != null)
		{
			if (targetInclination > 0.75f && !bBrainOn)
			{
				world.ActiveHex.CameraHide();
				world.ActiveFireHex.CameraHide();
				world.ActiveTargetHex.CameraHide();
				world.ActiveCPUTargetHex.CameraHide();
				world.AquiredtHex.CameraHide();
			}
			else
			{
				world.ActiveHex.CameraShow();
				world.ActiveFireHex.CameraShow();
				world.ActiveTargetHex.CameraShow();
				world.ActiveCPUTargetHex.CameraShow();
				world.AquiredtHex.CameraShow();
			}
		}

		foreach (Flag f in flagSymbols.aFlags)
		{
			f.transform.forward = transform.forward;
			f.SetSize(FlagSize);

			if (targetInclination > 0.75f && !bBrainOn)
			{
				f.CameraHide();
			}
			else
			{
				f.CameraShow();
			}
		}

		foreach (VictoryLocation v in flagSymbols.aVictoryLocation)
		{
			v.RotateToCamera(transform, FlagSize);
		}

		foreach (PosGrid f in flagSymbols.aPosGridWith_SW)
		{
			f.Flag.forward = transform.forward;
			f.Flag.localScale = FlagSize;

			if (targetInclination > 0.75f && !bBrainOn)
			{
				f.CameraHide();
			}
			else
			{
				f.CameraShow();
			}
		}
	}

	void Update()
    {
		// Wait For Bomb Explotion
		if (nPrepareBombOff > -1)
		{
			nPrepareBombOff--;
			if (nPrepareBombOff == 0) FlagsOnOff(true);
		}
		
		
		// While the brain or a dialog is active, markers still follow the camera, but no input is
		// read.
		if (bBrainIsOn || bIsDialog)
		{
			AdjustFlags();
			return;
		}
		if (bIsMapEdit)
		{
			if (Input.GetKeyUp(keyStopScrollZoom))
			{
				bLock = !bLock;
			}
		}
		// In map edit mode the stop key toggles a lock that freezes all camera movement.
		if (bLock) return;
		oldPosition = transform.position;
		oldRotation = transform.rotation;
		
		bool bRotateRight = false;
		bool bRotateLeft = false;

		// Quarter-turn triggers are read only when no turn is running. Keys take precedence, and
		// the UI button flags are consumed only when no rotate key was pressed.
		if (bIsKey_Rotating == false && bHasFocus)
		{
			bRotateRight = Input.GetKeyDown(keyRotateRight);
			bRotateLeft = Input.GetKeyDown(keyRotateLeft);
			if (!bRotateLeft && !bRotateRight)
			{
				if (bButtonMapLeft)
				{
					bRotateLeft = true;
					bButtonMapLeft = false;
				}
				if (bButtonMapRight)
				{
					bRotateRight = true;
					bButtonMapRight = false;
				}
			}
		}

		// Values staged by the public setters are applied before input, so this frame's input
		// builds on them.
		if (changeZoom)
		{
			targetZoom = desiredZoom;
			changeZoom = false;
		}
		if (changeRotation)
		{
			targetRotation = desiredRotation;
			changeRotation = false;
		}
		if (changeLookAt)
		{
			targetLookAt = desiredLookAt;
			changeLookAt = false;
		}
		if (changeInclination)
		{
			targetInclination = desiredInclination;
			changeInclination = false;
		}
		
		time = Time.deltaTime;
		
		// The camera's up and right vectors, flattened onto the ground and normalized, give the
		// map directions for screen-up and screen-right scrolling.
		yDirection.x = transform.up.x;
		yDirection.y = 0;
		yDirection.z = transform.up.z;
		yDirection = yDirection.normalized;
		
		xDirection.x = transform.right.x;
		xDirection.y = 0;
		xDirection.z = transform.right.z;
		xDirection = xDirection.normalized;
		
		// Set by any scroll that moved the target this frame, and exposed through bIsMoving.
		bHitBounds = false;

		bool bOutSideScreen = false;
		// While the cursor is outside the window, all scrolling is suppressed, including the
		// scroll keys, because they are checked inside the same block.
		if (Input.mousePosition.x < 0f || Input.mousePosition.y < 0f || Input.mousePosition.x > Screenwidth || Input.mousePosition.y > Screenheight)
		{
			if (bIsKey_Rotating == false && bHasFocus)
			{
				bOutSideScreen = true;
			}
		}
		
		if (!bOutSideScreen)
		{
			if (bIsKey_Rotating == false && bHasFocus)
			{
				// The move is along the flattened right vector, scaled by speed, deltaTime and
				// zoom.
				if ((bEdgeScroll && Input.mousePosition.x >= (Screenwidth - scrollBoundaries) && Input.mousePosition.x <= (Screenwidth + scrollOuterBoundaries)) || Input.GetKey(keyScrollRight))
				{
					targetLookAt.x = targetLookAt.x + (xDirection.x * scrollSpeed * time * targetZoom);
					targetLookAt.z = targetLookAt.z + (xDirection.z * scrollSpeed * time * targetZoom);
					bHitBounds = true;
				}
				if ((bEdgeScroll && Input.mousePosition.x <= (scrollBoundaries) && Input.mousePosition.x >= (-scrollOuterBoundaries)) || Input.GetKey(keyScrollLeft))
				{
					targetLookAt.x = targetLookAt.x - (xDirection.x * scrollSpeed * time * targetZoom);
					targetLookAt.z = targetLookAt.z - (xDirection.z * scrollSpeed * time * targetZoom);
					bHitBounds = true;
				}
				if ((bEdgeScroll && Input.mousePosition.y >= (Screenheight - scrollBoundaries)) && Input.mousePosition.y <= (Screenheight + scrollOuterBoundaries) || Input.GetKey(keyScrollForward))
				{
					targetLookAt.x = targetLookAt.x + (yDirection.x * scrollSpeed * time * targetZoom);
					targetLookAt.z = targetLookAt.z + (yDirection.z * scrollSpeed * time * targetZoom);
					bHitBounds = true;
				}
				if ((bEdgeScroll && Input.mousePosition.y <= (scrollBoundaries) && Input.mousePosition.y >= (-scrollOuterBoundaries)) || Input.GetKey(keyScrollBack))
				{
					targetLookAt.x = targetLookAt.x - (yDirection.x * scrollSpeed * time * targetZoom);
					targetLookAt.z = targetLookAt.z - (yDirection.z * scrollSpeed * time * targetZoom);
					bHitBounds = true;
				}

				// Arrow keys pan at scrollSpeedKey2 only if no edge or primary key scroll
				// happened.
				if (!bHitBounds)
				{
					if (Input.GetKey(keyScrollRight2))
					{
						targetLookAt.x = targetLookAt.x + (xDirection.x * scrollSpeedKey2 * time * targetZoom);
						targetLookAt.z = targetLookAt.z + (xDirection.z * scrollSpeedKey2 * time * targetZoom);
						bHitBounds = true;
					}
					if (Input.GetKey(keyScrollLeft2))
					{
						targetLookAt.x = targetLookAt.x - (xDirection.x * scrollSpeedKey2 * time * targetZoom);
						targetLookAt.z = targetLookAt.z - (xDirection.z * scrollSpeedKey2 * time * targetZoom);
						bHitBounds = true;
					}
					if (Input.GetKey(keyScrollForward2))
					{
						targetLookAt.x = targetLookAt.x + (yDirection.x * scrollSpeedKey2 * time * targetZoom);
						targetLookAt.z = targetLookAt.z + (yDirection.z * scrollSpeedKey2 * time * targetZoom);
						bHitBounds = true;
					}
					if (Input.GetKey(keyScrollBack2))
					{
						targetLookAt.x = targetLookAt.x - (yDirection.x * scrollSpeedKey2 * time * targetZoom);
						targetLookAt.z = targetLookAt.z - (yDirection.z * scrollSpeedKey2 * time * targetZoom);
						bHitBounds = true;
					}
				}
			}
		}
		
		// Returns before zoom, rotation and easing when scrolling with the pointer over UI. The
		// target change is kept and applied on a later frame.
		if (bHitBounds)
		{
			if (EventSystem.current.IsPointerOverGameObject())
			{
				return;
			}
		}

		RaycastHit rayhit;

		// A downward ray from the camera finds the ground. For example, 300 + a ground height of
		// 12 gives a minimum zoom of 312.
		if (Physics.Raycast(new Ray(transform.position, Vector3.down), out rayhit, Mathf.Infinity, grounLayerdMask))
        {
			GroundHeight = rayhit.point.y;
			
			minZoom = initialMinZoom + GroundHeight;
		}
		else
        {
			minZoom = initialMinZoom;
		}

		if (bIsKey_Rotating == false && bHasFocus)
        {
			// Positive wheel input zooms in, because the request is subtracted in the zoom
			// formula.
			zoomRequest = Input.GetAxis("Mouse ScrollWheel");
		}
		else zoomRequest = 0f;
		
		zoomOutFromCursor = true;
		// When the ground under the camera has risen and the target zoom is below the new minimum,
		// a small zoom-out is added. This zoom-out is not aimed at the cursor.
		if (oldGroundHeight != GroundHeight && oldGroundHeight < GroundHeight)
		{
			if (bHasFocus == true && targetZoom < minZoom)
			{
				zoomRequest -= 0.3f * time;
				zoomOutFromCursor = false;
			}
		}
		
		oldGroundHeight = GroundHeight;

		if (Input.GetKey(keyZoomIn))
        {
			if (bHasFocus == true)
			{
				zoomRequest += keyZoomSpeedFactor * time;
			}
		}
		if (Input.GetKey(keyZoomOut))
		{
			if (bHasFocus == true)
			{
				zoomRequest -= keyZoomSpeedFactor * time;
			}
		}

		if (zoomRequest != 0)
		{
			oldTargetZoom = targetZoom;
			
			// Zoom is multiplicative: target 100, zoomSpeed 4 and request 0.1 give 100 - 40 = 60.
			targetZoom -= zoomSpeed * targetZoom * zoomRequest;
			
			if (targetZoom > maxZoom)
			{
				targetZoom = maxZoom;
			}
			if (targetZoom < minZoom)
			{
				targetZoom = minZoom;
			}

			// With inclinationByZoom on, the zoom height above ground selects the tilt from the
			// curve.
			if (inclinationByZoom) targetInclination = InclinationCurve.Evaluate(targetZoom - GroundHeight);
			
			// The cursor ray is intersected with y = 0, but only when it points downward. The
			// look-at point then moves toward that point by the fraction the zoom changed: 100 to
			// 60 moves it 40% of the way. Zooming out gives a negative fraction, so the point
			// moves away.
			if ((zoomRequest > 0f && zoomInToCursor) || (zoomRequest < 0f && zoomOutFromCursor))
			{
				cursorPosition = Camera.ScreenPointToRay(Input.mousePosition).direction;
				if (cursorPosition.y < 0f)
				{
					cursorPosition = transform.position + cursorPosition * (transform.position.y / -cursorPosition.y);
					targetLookAt -= (oldTargetZoom - targetZoom) / oldTargetZoom * (targetLookAt - cursorPosition);
				}
			}
		}
		
		rotateRequest = 0f;
		inclineRequest = 0f;

		if (Input.GetMouseButton(2) || Input.GetKey(keyRotateAndIncline))
		{
			if (bHasFocus == true)
			{
				if (bIsKey_Rotating == false)
				{
					if (rotating)
					{
						// On the first drag frame, rotating is only set and the position is
						// recorded. From the next frame, 100 pixels of horizontal motion rotate by
						// 0.1 turn at rotateSpeed 1.
						cursorDifference = Input.mousePosition - lastMousePosition;
						rotateRequest += rotateSpeed * 0.001f * cursorDifference.x;
						inclineRequest -= inclineSpeed * 0.001f * cursorDifference.y;
					}
					else rotating = true;
					lastMousePosition = Input.mousePosition;
				}
				else
				{
					rotating = false;
				}
			}
			else rotating = false;
		}
		else rotating = false;

		if (bIsKey_Rotating == false)
		{
			// A quarter-turn adds 0.25 to the final rotation and wraps it into ±0.5: 0.5 + 0.25
			// becomes -0.25. fTimeRotation holds the signed sweep.
			if (bRotateLeft == true && bRotateRight == false)
			{
				bIsKey_Rotating = true;
				bIsRotatingLeft = true;
				fFinalRotation += 0.25f;
				if (fFinalRotation > 0.5f)
				{
					fFinalRotation--;
				}
				else if (fFinalRotation < -0.5f)
				{
					fFinalRotation++;
				}
				fCurrentTimeRotation = 0.0f;
				fTimeRotation = 0.25f;

				if (AICam) AICam.SetRotation(fFinalRotation);
			}
			else if (bRotateLeft == false && bRotateRight == true)
			{
				bIsKey_Rotating = true;
				bIsRotatingRight = true;
				fFinalRotation -= 0.25f;
				if (fFinalRotation > 0.5f)
				{
					fFinalRotation--;
				}
				else if (fFinalRotation < -0.5f)
				{
					fFinalRotation++;
				}
				fCurrentTimeRotation = 0.0f;
				fTimeRotation = -0.25f;

				if (AICam) AICam.SetRotation(fFinalRotation);
			}
		}
		if (bIsKey_Rotating == true)
		{
			if (bIsRotatingLeft == true)
			{
				// Each frame adds a step to the running sweep. The finish test looks one step
				// ahead, then snaps both target and current to the final rotation and clears the
				// step.
				rotateRequest += keyRotateSpeedFactor * rotateSpeed * time;
				fCurrentTimeRotation += rotateRequest;

				if (fCurrentTimeRotation + rotateRequest >= fTimeRotation)
				{
					bIsKey_Rotating = false;
					bIsRotatingLeft = false;
					targetRotation = fFinalRotation;
					currentRotation = fFinalRotation;
					rotateRequest = 0f;
				}
			}
			else if (bIsRotatingRight == true)
			{
				rotateRequest -= keyRotateSpeedFactor * rotateSpeed * time;
				fCurrentTimeRotation += rotateRequest;

				if (fCurrentTimeRotation + rotateRequest <= fTimeRotation)
				{
					bIsKey_Rotating = false;
					bIsRotatingRight = false;
					targetRotation = fFinalRotation;
					currentRotation = fFinalRotation;
					rotateRequest = 0f;
				}
			}
		}

		// The target is clamped to the min and max rotation, then wrapped by a whole turn: 0.6
		// becomes -0.4. currentRotation is shifted by the same amount.
		if (rotateRequest != 0f)
		{
			targetRotation += rotateRequest;

			if (targetRotation > maxRotation)
			{
				targetRotation = maxRotation;
			}
			if (targetRotation < minRotation)
			{
				targetRotation = minRotation;
			}

			if (targetRotation > 0.5f)
			{
				targetRotation--;
				currentRotation--;
			}
			else if (targetRotation < -0.5f)
			{
				targetRotation++;
				currentRotation++;
			}
			
			snapRotation = targetRotation;
			
			rotateRequest = 0f;
		}
		else if (rotating == false && snapBackRotation == true)
		{
			// Snap-back moves toward the initial value by a fixed step based on the last manual
			// value, and stops at the initial value. With a gap of 0.2, speed 6 and deltaTime
			// 0.016, each frame moves 0.0192.
			targetSnap = targetRotation + (time * snapBackSpeed * (initialRotation - snapRotation));
			if (Mathf.Abs(targetSnap - initialRotation) > Mathf.Abs(targetRotation - initialRotation))
			{
				targetSnap = initialRotation;
			}
			targetRotation = targetSnap;
		}

		// Manual tilt and tilt snap-back apply only when the zoom curve does not control
		// inclination.
		if (inclinationByZoom == false)
		{
			if (inclineRequest != 0f)
			{
				targetInclination += inclineRequest;

				if (targetInclination > maxInclination)
				{
					targetInclination = maxInclination;
				}
				if (targetInclination < minInclination)
				{
					targetInclination = minInclination;
				}

				snapInclination = targetInclination;
				
				inclineRequest = 0f;
			}
			else
			{
				if (rotating == false && snapBackInclination == true && inclinationByZoom == false)
				{
					targetSnap = targetInclination + (time * snapBackSpeed * (initialInclination - snapInclination));
					if (Mathf.Abs(targetSnap - initialInclination) > Mathf.Abs(targetInclination - initialInclination))
					{
						targetSnap = initialInclination;
					}
					targetInclination = targetSnap;
				}
			}
		}
		
		// Wrapping shifts both target and current by the map width, so the easing does not slide
		// back across the map. With bounds -20 and 100, 101 becomes -19.
		if (xWrap == true)
		{
			if (targetLookAt.x > maxX)
			{
				targetLookAt.x -= (maxX - minX);
				currentLookAt.x -= (maxX - minX);
			}
			if (targetLookAt.x < minX)
			{
				targetLookAt.x += (maxX - minX);
				currentLookAt.x += (maxX - minX);
			}
		}
		else
		{
			if (targetLookAt.x > maxX)
			{
				targetLookAt.x = maxX;
			}
			if (targetLookAt.x < minX)
			{
				targetLookAt.x = minX;
			}
		}
		
		if (zWrap == true)
		{
			if (targetLookAt.z > maxZ)
			{
				targetLookAt.z -= (maxZ - minZ);
				currentLookAt.z -= (maxZ - minZ);
			}
			if (targetLookAt.z < minZ)
			{
				targetLookAt.z += (maxZ - minZ);
				currentLookAt.z += (maxZ - minZ);
			}
		}
		else
		{
			if (targetLookAt.z > maxZ)
			{
				targetLookAt.z = maxZ;
			}
			if (targetLookAt.z < minZ)
			{
				targetLookAt.z = minZ;
			}
		}
		
		// Easing example: deltaTime 0.016 and smoothing 0.08 close 20% of the gap each frame.
		currentLookAt -= time * (currentLookAt - targetLookAt) / scrollAndZoomSmooth;
		currentZoom -= time * (currentZoom - targetZoom) / scrollAndZoomSmooth;
		// Rotation is not eased: the current value takes the target directly.
		currentRotation = targetRotation;
		if (inclinationByZoom)
		{
			currentInclination -= time * (currentInclination - targetInclination) / scrollAndZoomSmooth;
		}
		else
		{
			currentInclination -= time * (currentInclination - targetInclination) / rotateAndInclineSmooth;
		}
		
		// Inclination 0.3 at rotation 0 gives the normalized direction (0, -0.7, 0.3). The camera
		// is placed currentZoom units behind the look-at point along that direction.
		viewDirection = (Vector3.down * (1.0f - currentInclination) + new Vector3(Mathf.Sin(currentRotation * TAU), 0f, Mathf.Cos(currentRotation * TAU)) * currentInclination).normalized;
		transform.position = currentLookAt + currentZoom * (-viewDirection);
		transform.LookAt(currentLookAt);

		AdjustFlags();
	}


	/// <summary>
	/// Each setter clamps its value to the current limits and stages it for the next Update.
	/// SetZoom uses the minZoom from the last raycast.
	/// </summary>
	public void SetZoom(float zoom)
	{
		if (zoom < minZoom) zoom = minZoom;
		if (zoom > maxZoom) zoom = maxZoom;
		desiredZoom = zoom;
		changeZoom = true;
	}
	public void SetRotation(float rotation)
	{
		if (rotation < minRotation) rotation = minRotation;
		if (rotation > maxRotation) rotation = maxRotation;
		desiredRotation = rotation;
		changeRotation = true;
	}
	public void SetInclination(float inclination)
	{
		if (inclination < minInclination) inclination = minInclination;
		if (inclination > maxInclination) inclination = maxInclination;
		desiredInclination = inclination;
		changeInclination = true;
	}
	/// <summary>
	/// The look-at point is clamped even when wrapping is enabled, and y is set to 0.
	/// </summary>
	public void setLookAt(Vector3 lookAt)
	{
		if (lookAt.x < minX) lookAt.x = minX;
		if (lookAt.x > maxX) lookAt.x = maxX;
		if (lookAt.z < minZ) lookAt.z = minZ;
		if (lookAt.z > maxZ) lookAt.z = maxZ;
		lookAt.y = 0f;
		desiredLookAt = lookAt;
		changeLookAt = true;
	}

	/// <summary>
	/// Snaps current and target to the initial values without easing and closes any dialog. It then
	/// stages the map center, so the camera eases from initialLookAt toward the center.
	/// </summary>
	public void SetCurrentZoomByAIcam(float _initialZoom, bool _bRotate)
	{
		if (bIsDialog) bIsDialog = false;

		initialZoom = _initialZoom;
		currentZoom = initialZoom;

		currentInclination = initialInclination;
		
		currentLookAt = initialLookAt;
		
		targetLookAt = currentLookAt;
		targetInclination = currentInclination;
		targetZoom = currentZoom;

		setLookAt(m_CenterOfMap);
	}

	/// <summary>
	/// A stored value of 1 selects the standard layout, and any other stored value selects AZERTY.
	/// If no value is stored, the layout is unchanged.
	/// </summary>
	public void GetAZERTY()
	{ 
		if (PlayerPrefs.HasKey("AZERTY"))
		{
			float f = PlayerPrefs.GetFloat("AZERTY");
			if (f == 1) SetAZERTY(false);
			else SetAZERTY(true);
		}
	}

	bool bAZERTY;

	public void SetAZERTY(bool bOn)
	{
		bAZERTY = bOn;
		
		SetKeyboardLayout();
	}
	
	/// <summary>
	/// Only the primary scroll and rotate keys are remapped. The arrow keys stay the same.
	/// </summary>
	public void SetKeyboardLayout()
	{
		if (bAZERTY)
		{
			keyScrollForward = KeyCode.Z;
			keyScrollLeft = KeyCode.Q;
			keyScrollBack = KeyCode.S;
			keyScrollRight = KeyCode.D;
			keyRotateLeft = KeyCode.E;
			keyRotateRight = KeyCode.A;
			
			print("Set Keyboard to French Layout");
		}
		else
		{
			keyScrollForward = KeyCode.W;
			keyScrollLeft = KeyCode.A;
			keyScrollBack = KeyCode.S;
			keyScrollRight = KeyCode.D;
			keyRotateLeft = KeyCode.E;
			keyRotateRight = KeyCode.Q;
		}
	}

	private void OnApplicationFocus(bool _hasFocus)
	{
		bHasFocus = _hasFocus;
	}

    /// <summary>
    /// Update overwrites this rotation with LookAt unless it returns early.
    /// </summary>
    public void SetToZero()
    {
		transform.rotation = Quaternion.Euler(45, 90, 0);
	}

	public void SetToHex(Hex h)
	{
		Vector3 center = h.getCenter();
		setLookAt(center);
	}

	/// <summary>
	/// Stores the world, which enables AdjustFlags. It cancels any running quarter-turn, jumps the
	/// look-at point to the map center and stages a starting rotation.
	/// </summary>
	public void SetToCenterOfMap(HexField hf, World _world)
	{
		world = _world;
		m_CenterOfMap = hf.centerHex.centerFlat;

		bIsKey_Rotating = false;
		bIsRotatingLeft = false;
		bIsRotatingRight = false;

		currentLookAt = m_CenterOfMap;
		targetLookAt = currentLookAt;

		Hex h = hf.maxHex;

		// The rotation is a quarter turn when the far hex has x < -z.
		if (h.centerFlat.x < h.centerFlat.z * -1)
		{
			fFinalRotation = 0.25f;
		}
		else
		{
			fFinalRotation = 0;
		}
		SetRotation(fFinalRotation);

		// The bounds run from the origin toward +x and -z, padded by OffMapLimit on every side.
		maxX = hf.maximumHex.centerFlat.x + OffMapLimit;
		maxZ = OffMapLimit;

		minX = -OffMapLimit;
		minZ = hf.maximumHex.centerFlat.z - OffMapLimit;


		GetAZERTY();
	}

	bool bButtonMapLeft;
	bool bButtonMapRight;

	/// <summary>
	/// The click is stored and consumed by the next Update. It is ignored during a turn or without
	/// focus.
	/// </summary>
	public void ButtonMapLeft_Click()
	{
		if (bIsKey_Rotating == true) return;
		if (!bHasFocus) return;

		bButtonMapLeft = true;
	}

	public void ButtonMapRight_Click()
	{
		if (bIsKey_Rotating == true) return;
		if (!bHasFocus) return;

		bButtonMapRight = true;
	}

	/// <summary>
	/// True in any frame where scroll input moved the target look-at point.
	/// </summary>
	public bool bIsMoving
	{
		get
		{
			return bHitBounds;
		}
	}

	bool bHitBounds;
}
