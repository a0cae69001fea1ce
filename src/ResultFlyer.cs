/*
 * Shows a floating, colour-coded text label for a game result (fire, rally, rout, ambush, vehicle
 * hit, weapon and other events). The label waits, rises along a two-point spline above a given
 * point, fades and then removes itself. Init must be called first: it caches the world, camera,
 * nations, player side and description panel, and registers the flyer in a list shared with other
 * flyers. A FlyToTarget variant then sets start and target points, a start delay and the label
 * text and colour, and most variants pass the same delay to FireResultDescription so the panel
 * entry lines up with the label. Update counts the delay down, starts the flight, keeps the label
 * facing the camera, fades the text after the spline end and destroys the object on a separate
 * seven-second timer.
 */
using System;
using System.Collections.Generic;
using Dreamteck.Splines;
using myFunctions;
using TMPro;
using Types;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// Awake and Init use a SplineComputer and a SplineFollower on the same GameObject, a TMP_Text in a
/// child and the assigned Rotator transform, so the prefab must provide all of them.
/// </summary>
public class ResultFlyer : MonoBehaviour
{
	/// <summary>
	/// The public colours are serialized by Unity and set on the prefab; each SetText picks one per
	/// result kind, for example ColorPin for pins and ColorKIA for kills and wrecks.
	/// </summary>
	public Color32 ColorPin;

	public Color32 ColorBroken;

	public Color32 ColorKIA;

	public Color32 ColorK;

	public Color32 ColorMiss;

	public Color32 ColorBattleHardening;

	public Color32 ColorBerserk;

	public Color32 ColorHero;

	public Color32 ColorSurrender;

	public Color32 ColorMalfunction;

	/// <summary>
	/// Used only for the NoEffect fire result, and set in code rather than exposed like the other
	/// colours.
	/// </summary>
	private Color32 ColorStand = Functions.HexToColor("B2DBA7");

	private SplineComputer m_SplineComputer;

	private SplineFollower m_SplineFollower;

	/// <summary>
	/// Pointed along the camera's forward vector so the label faces the viewer like a billboard.
	/// </summary>
	public Transform Rotator;

	private float LifeTime = 4f;

	private TMP_Text TMP_Text;

	/// <summary>
	/// Base height in world units for the end of the flight; per-counter lifts are added on top of
	/// it.
	/// </summary>
	private float fTargetHeight = 26f;

	private Fraction m_HumanPlayerFraction;

	private Nationality m_AlliedNation;

	private Nationality m_AxisNation;

	private Camera m_MainCamera;

	private Vector3 target;

	private Vector3 startpoint;

	/// <summary>
	/// Seconds to wait before flying. Update counts this down only while bStartDelay is true and
	/// the value is above zero, so a delay of exactly zero would never start the flight; callers
	/// therefore replace zero with 0.001.
	/// </summary>
	private float fStartDelay;

	private bool bStartDelay;

	/// <summary>
	/// Alpha lost per second during fade-out; from full alpha 1 the text is invisible after 1 / 0.8
	/// = 1.25 seconds.
	/// </summary>
	private float fadespeed = 0.8f;

	/// <summary>
	/// Seconds the label stays fully visible at the end of the spline before fading starts.
	/// </summary>
	private float fadeDelay = 1.1f;

	/// <summary>
	/// Total lifetime, counted from the first Update and independent of the delay and the flight;
	/// with a 1.5 second start delay the label is removed 5.5 seconds after it starts flying.
	/// </summary>
	private float fDestroyDelay = 7f;

	private bool bStartFadeOut;

	private bool bStartFadeDelay;

	/// <summary>
	/// List owned by the caller and shared between flyers. Init adds this flyer, and it is taken
	/// out when the spline end is reached or before destruction, so Count reflects flyers still
	/// waiting or in flight.
	/// </summary>
	private List<ResultFlyer> m_aResultFlyer;

	/// <summary>
	/// When true, starting the flight hides the world's active CPU target hex.
	/// </summary>
	public bool bIsFireEffect;

	private World world;

	private FireResultDescription FireResultDescription;

	/// <summary>
	/// Passes the label to World so it can adjust the font for Asian text; call it after Awake,
	/// because TMP_Text is fetched there.
	/// </summary>
	public void CheckAsianFont(World _world)
	{
		_world.CheckAsianFont(TMP_Text);
	}

	/// <summary>
	/// Caches the components and subscribes OnEndReached to the follower so the fade starts at the
	/// spline end; the text stays hidden until StartFlying.
	/// </summary>
	private void Awake()
	{
		TMP_Text = GetComponentInChildren<TMP_Text>();
		TMP_Text.enabled = false;
		m_SplineComputer = GetComponent<SplineComputer>();
		// World space makes the points set in StartFlying count as world positions, matching the
		// world-space vectors passed in.
		m_SplineComputer.space = SplineComputer.Space.World;
		m_SplineFollower = GetComponent<SplineFollower>();
		m_SplineFollower.onEndReached += OnEndReached;
	}

	/// <summary>
	/// Called from Update when the start delay runs out. Builds a two-point spline from startpoint
	/// to target, which the follower travels at 20 units per second, then shows the text.
	/// </summary>
	private void StartFlying()
	{
		bStartDelay = false;
		if (bIsFireEffect)
		{
			world.ActiveCPUTargetHex.Hide("ResultFlyer StartFlying");
		}
		// For example, after SetAdditonalHigh with nCounterNumber 0, the spline runs from 2 units
		// above the source point up to height 32.15.
		SplinePoint[] pts = new SplinePoint[2]
		{
			new SplinePoint(startpoint),
			new SplinePoint(target)
		};
		m_SplineFollower.followSpeed = 20f;
		m_SplineComputer.SetPoints(pts, SplineComputer.Space.World);
		TMP_Text.enabled = true;
	}

	/// <summary>
	/// One-off alignment for callers that hold a camera; a null camera leaves the Rotator
	/// unchanged.
	/// </summary>
	public void SetRotator(Camera _cam)
	{
		if (!(_cam == null))
		{
			Rotator.forward = _cam.transform.forward;
		}
	}

	private void Update()
	{
		// Re-aligned every frame so the label keeps facing the camera while it moves.
		if (m_MainCamera != null)
		{
			Rotator.forward = m_MainCamera.transform.forward;
		}
		// StartFlying runs on the frame the countdown crosses zero and clears bStartDelay there,
		// so it runs only once.
		if (bStartDelay && fStartDelay > 0f)
		{
			fStartDelay -= Time.deltaTime;
			if (fStartDelay <= 0f)
			{
				StartFlying();
			}
		}
		// Set by OnEndReached; once fadeDelay seconds have passed it hands over to the fade-out.
		if (bStartFadeDelay)
		{
			fadeDelay -= Time.deltaTime;
			if (fadeDelay <= 0f)
			{
				bStartFadeDelay = false;
				bStartFadeOut = true;
			}
		}
		if (bStartFadeOut)
		{
			// Lowers only the alpha of the current colour, so the colour chosen by SetText is
			// kept.
			Color color = new Color(TMP_Text.color.r, TMP_Text.color.g, TMP_Text.color.b, TMP_Text.color.a - Time.deltaTime * fadespeed);
			TMP_Text.color = color;
		}
		// Runs from the first frame, whatever the state of the other timers.
		fDestroyDelay -= Time.deltaTime;
		if (fDestroyDelay <= 0f)
		{
			try
			{
				// Covers a flyer destroyed before it reached the spline end, so it does not stay
				// in the shared list and inflate other flyers' Count-based delays.
				if (m_aResultFlyer != null && m_aResultFlyer.Contains(this))
				{
					m_aResultFlyer.Remove(this);
				}
				// DestroyImmediate removes the object in this frame; any exception is caught and
				// logged so Update does not throw.
				UnityEngine.Object.DestroyImmediate(base.gameObject);
			}
			catch
			{
				Debug.Log("Can not Destroy");
			}
		}
	}

	/// <summary>
	/// Event handler from the SplineFollower. It starts the hold-then-fade phase and removes this
	/// flyer from the shared list, so labels created later need less stagger.
	/// </summary>
	private void OnEndReached()
	{
		bStartFadeDelay = true;
		if (m_aResultFlyer != null)
		{
			m_aResultFlyer.Remove(this);
		}
	}

	/// <summary>
	/// Must run before any FlyToTarget variant, since they read world, FireResultDescription and
	/// the shared list. It also points the Rotator at the camera straight away and keeps the text
	/// hidden until the flight starts.
	/// </summary>
	public void Init(World _world, List<ResultFlyer> _aResultFlyer)
	{
		world = _world;
		m_MainCamera = world.MainCamera;
		Rotator.forward = m_MainCamera.transform.forward;
		m_AlliedNation = world.AlliedNation;
		m_AxisNation = world.AxisNation;
		m_HumanPlayerFraction = world.getHumanPlayerFraction();
		FireResultDescription = world.GameUI.FireResultDescription;
		m_aResultFlyer = _aResultFlyer;
		// Because the flyer is added here, Count includes this flyer; the first flyer added to an
		// empty list sees Count 1.
		m_aResultFlyer.Add(this);
		bStartDelay = false;
		TMP_Text.enabled = false;
	}

	/// <summary>
	/// Victory-point label: it waits one second and then rises straight up from the start point to
	/// fTargetHeight, in the hero colour.
	/// </summary>
	public void FlyToTarget(Nationality nat, int nVictoryPoints, Vector3 _startpoint, float _fStartDelay)
	{
		fStartDelay = 1f;
		if (fStartDelay == 0f)
		{
			fStartDelay = 0.001f;
		}
		startpoint = _startpoint;
		bStartDelay = true;
		target = _startpoint;
		target.y = fTargetHeight;
		// For example, with nVictoryPoints 5 the text is the nation symbol followed by "VP 5".
		string text = Functions.sGetNatinalitySymbol(nat) + "VP " + nVictoryPoints;
		TMP_Text.color = ColorHero;
		TMP_Text.text = text;
		TMP_Text.enabled = false;
	}

	/// <summary>
	/// SetAdditonalHigh sets the height and a stacking delay, but the caller's delay then replaces
	/// that delay; zero becomes 0.001 so the countdown in Update still starts.
	/// </summary>
	public void FlyToTargetDM(Counter c, int nCounterNumber, Vector3 _startpoint, float _fStartDelay)
	{
		SetAdditonalHigh(nCounterNumber, _startpoint);
		fStartDelay = _fStartDelay;
		if (fStartDelay == 0f)
		{
			fStartDelay = 0.001f;
		}
		TMP_Text.color = ColorBroken;
		TMP_Text.text = Functions.sGetFlagSymbol(c) + "!!";
	}

	/// <summary>
	/// Same timing as FlyToTargetDM, with the pin colour and the counter's flag symbol before
	/// "Pinned".
	/// </summary>
	public void FlyToTargetPIN(Counter c, int nCounterNumber, Vector3 _startpoint, float _fStartDelay)
	{
		SetAdditonalHigh(nCounterNumber, _startpoint);
		fStartDelay = _fStartDelay;
		if (fStartDelay == 0f)
		{
			fStartDelay = 0.001f;
		}
		TMP_Text.color = ColorPin;
		TMP_Text.text = Functions.sGetFlagSymbol(c) + "Pinned";
	}

	/// <summary>
	/// Shows the given string unchanged; the text colour is left as it already was.
	/// </summary>
	public void FlyToTargetStars(string sStar, Vector3 _startpoint, float _fStartDelay, int nCounterNumber)
	{
		SetAdditonalHigh(nCounterNumber, _startpoint);
		fStartDelay = _fStartDelay;
		if (fStartDelay == 0f)
		{
			fStartDelay = 0.001f;
		}
		TMP_Text.text = sStar;
	}

	/// <summary>
	/// The text is not translated: s is appended to "Destroyed" as given, and the colour is left as
	/// it was.
	/// </summary>
	public void FlyToTargetDestroyedSW(string s, int nCounterNumber, Vector3 _startpoint, float _fStartDelay)
	{
		SetAdditonalHigh(nCounterNumber, _startpoint);
		fStartDelay = _fStartDelay;
		if (fStartDelay == 0f)
		{
			fStartDelay = 0.001f;
		}
		TMP_Text.text = "Destroyed " + s;
	}

	/// <summary>
	/// Rally label stacked by counter number; the delay from SetAdditonalHigh also goes to the
	/// description panel so both appear together.
	/// </summary>
	public void FlyToTarget(RallyType rallyType, Counter Leader, Counter c, Vector3 _startpoint, int nCounterNumber)
	{
		SetAdditonalHigh(nCounterNumber, _startpoint);
		SetText(rallyType, Leader, c);
		// fStartDelay here is the value SetAdditonalHigh has just set, (nCounterNumber + 1) * 0.5.
		FireResultDescription.SetRallyResult(rallyType, Leader, c, fStartDelay);
	}

	/// <summary>
	/// Label for a counter whose main gun has run out of one ammunition type.
	/// </summary>
	public void FlyToTarget(OutOfMainGunAmmoType OutOfMainGunAmmoType, Counter c, Vector3 _startpoint, int nCounterNumber)
	{
		SetAdditonalHigh(nCounterNumber, _startpoint);
		SetText(OutOfMainGunAmmoType, c);
		FireResultDescription.SetResult(OutOfMainGunAmmoType, c, fStartDelay);
	}

	/// <summary>
	/// Weapon event for a vehicle weapon slot named by WeaponType.
	/// </summary>
	public void FlyToTarget(WeaponActionType weaponActionType, WeaponType weaponType, Counter c, Vector3 _startpoint, int nCounterNumber)
	{
		SetAdditonalHigh(nCounterNumber, _startpoint);
		SetText(weaponActionType, weaponType, c);
		FireResultDescription.SetResult(weaponActionType, weaponType, c, fStartDelay);
	}

	/// <summary>
	/// Weapon event for a small weapon, named by its own sprite.
	/// </summary>
	public void FlyToTarget(WeaponActionType weaponActionType, pSmallWeapon p, Vector3 _startpoint, int nCounterNumber)
	{
		SetAdditonalHigh(nCounterNumber, _startpoint);
		SetText(weaponActionType, p);
		FireResultDescription.SetResult(weaponActionType, p, fStartDelay);
	}

	public void FlyToTarget(OtherEventType OtherEventType, Counter c, Vector3 _startpoint, int nCounterNumber)
	{
		SetAdditonalHigh(nCounterNumber, _startpoint);
		SetText(OtherEventType, c);
		FireResultDescription.SetResult(OtherEventType, c, fStartDelay);
	}

	/// <summary>
	/// No counter is passed to SetText, so no flag symbol is added; the panel receives the hex
	/// instead.
	/// </summary>
	public void FlyToTargetHex(OtherEventType OtherEventType, Hex h, Vector3 _startpoint, int nCounterNumber)
	{
		SetAdditonalHigh(nCounterNumber, _startpoint);
		SetText(OtherEventType, null);
		FireResultDescription.SetResultHex(OtherEventType, h, fStartDelay);
	}

	/// <summary>
	/// Head-of-battle result for an infantry unit.
	/// </summary>
	public void FlyToTarget(HeadOfBattleResult hr, bool bCriticalHit, pInfantry pInfantry, Vector3 _startpoint, int nCounterNumber, float _fStartDelay)
	{
		SetAdditonalHigh(nCounterNumber, _startpoint);
		SetText(hr, pInfantry);
		FireResultDescription.SetResult(hr, pInfantry, fStartDelay);
	}

	/// <summary>
	/// Fire table result; the critical-hit flag adds a header line above the result.
	/// </summary>
	public void FlyToTarget(IFTResult ir, bool bCriticalHit, pInfantry pInfantry, Vector3 _startpoint, int nCounterNumber, float _fStartDelay)
	{
		SetAdditonalHigh(nCounterNumber, _startpoint);
		SetText_IFT(ir, bCriticalHit, pInfantry);
		FireResultDescription.SetResult_IFT(ir, bCriticalHit, pInfantry, fStartDelay);
	}

	/// <summary>
	/// Shared positioning for stacked labels: higher counter numbers fly higher and start later, so
	/// labels for several counters at one spot stack instead of covering each other. With
	/// nCounterNumber 2 the lift is 3 * 4.1 * 1.5 = 18.45, target y is 44.45 and the delay is 1.5
	/// seconds.
	/// </summary>
	private void SetAdditonalHigh(int nCounterNumber, Vector3 _startpoint)
	{
		float fLift = 0f;
		fLift = (nCounterNumber + 1) * 4.1f * 1.5f;
		target = _startpoint;
		target.y = fTargetHeight + fLift;
		startpoint = _startpoint;
		// The flight starts 2 units above the source point.
		startpoint.y += 2f;
		fStartDelay = (nCounterNumber + 1) * 0.5f;
		TMP_Text.enabled = false;
		bStartDelay = true;
	}

	/// <summary>
	/// Label for an event with no counter. The delay is half a second per flyer in the shared list,
	/// so with 3 registered flyers it waits 1.5 seconds. The target equals the start point, so the
	/// spline does not climb.
	/// </summary>
	public void FlyToTarget(OtherEventType OtherEventType, Vector3 _startpoint, float _fStartDelay)
	{
		fStartDelay = m_aResultFlyer.Count * 0.5f;
		_ = m_aResultFlyer.Count;
		startpoint = _startpoint;
		bStartDelay = true;
		target = _startpoint;
		SetText(OtherEventType, null);
		TMP_Text.enabled = false;
		FireResultDescription.SetResult(OtherEventType, null, fStartDelay);
	}

	/// <summary>
	/// Ambush label: the caller's delay plus half a second per registered flyer, rising to 8.2
	/// above the base height (34.2). For example, _fStartDelay 0.5 with 2 flyers gives 1.5 seconds.
	/// </summary>
	public void FlyToTarget(AmbushResult abr, Vector3 _startpoint, float _fStartDelay, Hex h)
	{
		fStartDelay = _fStartDelay + m_aResultFlyer.Count * 0.5f;
		if (fStartDelay == 0f)
		{
			fStartDelay = 0.001f;
		}
		startpoint = _startpoint;
		bStartDelay = true;
		target = _startpoint;
		target.y = fTargetHeight + 8.2f;
		SetText(abr);
		FireResultDescription.SetResult(abr, fStartDelay, h);
		TMP_Text.enabled = false;
	}

	/// <summary>
	/// Rout label: the caller's delay, plus half a second per registered flyer, plus the caller's
	/// delay times half the counter number; the height grows by 4.1 per counter. For example,
	/// _fStartDelay 1, Count 2 and nCounterNumber 2 give 1 + 1 + 1 = 3 seconds and target y 34.2.
	/// No description panel entry is made.
	/// </summary>
	public void FlyToTarget(RoutType RoutType, Vector3 _startpoint, int nCounterNumber, float _fStartDelay)
	{
		fStartDelay = _fStartDelay + m_aResultFlyer.Count * 0.5f;
		fStartDelay += _fStartDelay * (nCounterNumber * 0.5f);
		startpoint = _startpoint;
		bStartDelay = true;
		target = _startpoint;
		target.y = fTargetHeight + nCounterNumber * 4.1f;
		SetText(RoutType);
		TMP_Text.enabled = false;
	}

	/// <summary>
	/// Vehicle hit on a tank, stacked like other counter labels and sent to the description panel
	/// with the same delay.
	/// </summary>
	public void FlyToTargetVehicleResult(VehicleStatusResult vsr, VehicleSource _vehicleSource, bool bTurretHit, bool bCriticalHit, pTank pTank, Vector3 _startpoint, int nCounterNumber)
	{
		SetAdditonalHigh(nCounterNumber, _startpoint);
		SetTextVehicleStatusResult(vsr, _vehicleSource, bTurretHit, bCriticalHit, pTank);
		FireResultDescription.SetResultVehicleStatusResult(vsr, _vehicleSource, bTurretHit, bCriticalHit, pTank, fStartDelay);
	}

	/// <summary>
	/// Leader rallies show the leader's flag, the label, the rally symbol and the unit's flag; self
	/// and plain rallies leave out the leader. Unlisted values give an empty label.
	/// </summary>
	private void SetText(RallyType rallyType, Counter Leader, Counter c)
	{
		// Turns on shadow casting for the text mesh.
		TMP_Text.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.On;
		string text = "";
		string sLabel = "";
		switch (rallyType)
		{
		case RallyType.RalliedByLeader:
			TMP_Text.color = ColorHero;
			sLabel = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Rallied");
			text = Functions.sGetFlagSymbol(Leader) + sLabel + Functions.sGetRallySymbol(c) + Functions.sGetFlagSymbol(c);
			break;
		case RallyType.FailedByLeader:
			TMP_Text.color = ColorMiss;
			sLabel = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Failed");
			text = Functions.sGetFlagSymbol(Leader) + sLabel + Functions.sGetRallySymbol(c) + Functions.sGetFlagSymbol(c);
			break;
		case RallyType.Rallied:
			TMP_Text.color = ColorHero;
			sLabel = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Rallied");
			text = Functions.sGetFlagSymbol(c) + sLabel + Functions.sGetRallySymbol(c);
			break;
		case RallyType.Failed:
			TMP_Text.color = ColorMiss;
			sLabel = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Failed");
			text = Functions.sGetFlagSymbol(c) + sLabel + Functions.sGetRallySymbol(c);
			break;
		case RallyType.SelfRally:
			TMP_Text.color = ColorHero;
			sLabel = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Rallied");
			text = Functions.sGetFlagSymbol(c) + sLabel + Functions.sGetRallySymbol(c);
			break;
		}
		TMP_Text.text = text;
	}

	/// <summary>
	/// Berserk sets only the colour and shows an empty text.
	/// </summary>
	private void SetText(HeadOfBattleResult hr, pInfantry pInfantry)
	{
		TMP_Text.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.On;
		string text = "";
		switch (hr)
		{
		case HeadOfBattleResult.BattleHardening:
			text = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "toughen");
			TMP_Text.color = ColorBattleHardening;
			break;
		case HeadOfBattleResult.BattleHardening_Hero:
			TMP_Text.color = ColorHero;
			text = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "toughen + Hero");
			break;
		case HeadOfBattleResult.Berserk:
			TMP_Text.color = ColorBerserk;
			text = "";
			break;
		case HeadOfBattleResult.Surrender:
			TMP_Text.color = ColorSurrender;
			text = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Surrender");
			break;
		case HeadOfBattleResult.Hero:
			TMP_Text.color = ColorHero;
			text = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Hero");
			break;
		}
		TMP_Text.text = text;
	}

	/// <summary>
	/// Colour and sprite depend on the human player's side: that side's ambush gets the green
	/// sprite and hero colour, the opponent's the red sprite and broken colour. The Axis entry
	/// always uses the German nationality symbol, while the Allied entry uses the stored nation. A
	/// side other than Allied or Axis leaves the text empty.
	/// </summary>
	private void SetText(AmbushResult abr)
	{
		TMP_Text.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.On;
		string text = "";
		Fraction humanPlayerFraction = m_HumanPlayerFraction;
		if (humanPlayerFraction == Fraction.Allied)
		{
			switch (abr)
			{
			case AmbushResult.AlliedAmbush:
				text += Functions.sGetNatinalitySymbol(m_AlliedNation);
				text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Ambush ");
				// The enum value cast to int becomes the TextMeshPro sprite index in the tag.
				text = text + "<sprite=" + ((int)Types.FireSymbolType.Ambush_Green).ToString() + ">";
				TMP_Text.color = ColorHero;
				break;
			case AmbushResult.AxisAmbush:
				text += Functions.sGetNatinalitySymbol(Nationality.German);
				text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Ambush ");
				text = text + "<sprite=" + ((int)Types.FireSymbolType.Ambush_Red).ToString() + ">";
				TMP_Text.color = ColorBroken;
				break;
			}
		}
		else if (humanPlayerFraction == Fraction.Axis)
		{
			switch (abr)
			{
			case AmbushResult.AlliedAmbush:
				text += Functions.sGetNatinalitySymbol(m_AlliedNation);
				text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Ambush ");
				text = text + "<sprite=" + ((int)Types.FireSymbolType.Ambush_Red).ToString() + ">";
				TMP_Text.color = ColorBroken;
				break;
			case AmbushResult.AxisAmbush:
				text += Functions.sGetNatinalitySymbol(Nationality.German);
				text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Ambush ");
				text = text + "<sprite=" + ((int)Types.FireSymbolType.Ambush_Green).ToString() + ">";
				TMP_Text.color = ColorHero;
				break;
			}
		}
		TMP_Text.text = text;
	}

	/// <summary>
	/// The text is enabled here, but FlyToTarget for rout hides it again straight after, so it
	/// still appears only when the flight starts.
	/// </summary>
	private void SetText(RoutType _RoutType)
	{
		TMP_Text.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.On;
		TMP_Text.enabled = true;
		string text = "";
		switch (_RoutType)
		{
		case RoutType.FailureToRout:
			text = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Failure To Rout");
			TMP_Text.color = ColorKIA;
			break;
		case RoutType.Rout:
			TMP_Text.color = ColorBroken;
			text = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Routed");
			break;
		case RoutType.LowCrall:
			TMP_Text.color = ColorBerserk;
			text = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Low Crawl");
			break;
		case RoutType.Surrender:
			TMP_Text.color = ColorSurrender;
			text = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Surrender");
			break;
		case RoutType.Interdiction:
			TMP_Text.color = ColorHero;
			text = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Interdiction");
			break;
		}
		TMP_Text.text = text;
	}

	/// <summary>
	/// Starts with the infantry counter's flag symbol and appends a translated result; NotShow
	/// clears the whole string, flag included. With bCriticalHit a translated "Critical Hit" line
	/// goes on top, so NotShow with a critical hit shows only that line and a line break.
	/// </summary>
	private void SetText_IFT(IFTResult ir, bool bCriticalHit, pInfantry pInfantry)
	{
		TMP_Text.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.On;
		string text = Functions.sGetFlagSymbol(pInfantry.theCounter);
		switch (ir)
		{
		case IFTResult.Breaks:
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Broken");
			TMP_Text.color = ColorBroken;
			break;
		case IFTResult.BreaksELR:
			// The line break is part of the key passed to Translate.
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Broken" + Environment.NewLine + "weaken");
			TMP_Text.color = ColorBroken;
			break;
		case IFTResult.Pins:
			TMP_Text.color = ColorPin;
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Pinned");
			break;
		case IFTResult.UnBreaks:
			TMP_Text.color = ColorMiss;
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Ok");
			break;
		case IFTResult.KIAed:
			TMP_Text.color = ColorKIA;
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "KIA");
			break;
		case IFTResult.Wounds:
			TMP_Text.color = ColorK;
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Wounded");
			break;
		case IFTResult.WoundsBroken:
			TMP_Text.color = ColorK;
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Wounded Broken");
			break;
		case IFTResult.WoundsBrokenELR:
			TMP_Text.color = ColorK;
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Wounded Broken" + Environment.NewLine + "weaken");
			break;
		case IFTResult.Ked:
			TMP_Text.color = ColorK;
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Kill");
			break;
		case IFTResult.KedBroken:
			TMP_Text.color = ColorK;
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Kill Broken");
			break;
		case IFTResult.KedBrokenELR:
			TMP_Text.color = ColorK;
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Kill Broken" + Environment.NewLine + " weaken");
			break;
		case IFTResult.NoEffect:
			TMP_Text.color = ColorStand;
			// NoEffect shows only a sprite after the flag, with no words, in ColorStand.
			text += "<sprite=418>";
			break;
		case IFTResult.Miss:
			TMP_Text.color = ColorMiss;
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Miss");
			break;
		case IFTResult.NotShow:
			text = "";
			break;
		}
		if (bCriticalHit)
		{
			text = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Critical Hit") + Environment.NewLine + text;
		}
		TMP_Text.text = text;
	}

	/// <summary>
	/// The colour starts as ColorMiss, so Ricochet and unlisted results use it. Destructive results
	/// begin with the tank's wreck symbol. The final string is prefixed with sGetVehicleHit's
	/// output, which is built from the tank, result, source and hit flags.
	/// </summary>
	private void SetTextVehicleStatusResult(VehicleStatusResult vsr, VehicleSource vehicleSource, bool bTurretHit, bool bCriticalHit, pTank pTank)
	{
		string text = "";
		TMP_Text.color = ColorMiss;
		switch (vsr)
		{
		case VehicleStatusResult.Miss:
			TMP_Text.color = ColorMiss;
			text = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Miss");
			break;
		case VehicleStatusResult.MissWall:
			TMP_Text.color = ColorMiss;
			text = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Wall ");
			break;
		case VehicleStatusResult.MissWater:
			TMP_Text.color = ColorMiss;
			text = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Water ");
			break;
		case VehicleStatusResult.NoEffect_OnCrew:
			TMP_Text.color = ColorMiss;
			text = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "No Effect");
			break;
		case VehicleStatusResult.Stun:
			TMP_Text.color = ColorK;
			text = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Stunned");
			break;
		case VehicleStatusResult.BigStun:
			TMP_Text.color = ColorKIA;
			text = Functions.sGetWreckSymbol(pTank);
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "STUNNED!!");
			break;
		case VehicleStatusResult.Ricochet:
			// Appended to the empty string, so the leading space stays in the label.
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Ricochet");
			break;
		case VehicleStatusResult.Shocked:
			TMP_Text.color = ColorK;
			text = Functions.sGetWreckSymbol(pTank);
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Shocked");
			break;
		case VehicleStatusResult.Immobilized:
			TMP_Text.color = ColorK;
			text = Functions.sGetWreckSymbol(pTank);
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Immobilized");
			text = text + "<sprite=" + ((int)Types.FireSymbolType.Immobilized_Result).ToString() + ">";
			break;
		case VehicleStatusResult.Wreck:
			TMP_Text.color = ColorKIA;
			text = Functions.sGetWreckSymbol(pTank);
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Wreck");
			break;
		case VehicleStatusResult.BurningWreck:
			TMP_Text.color = ColorKIA;
			text = Functions.sGetWreckSymbol(pTank);
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Burning Wreck");
			break;
		case VehicleStatusResult.Dud:
			TMP_Text.color = ColorMiss;
			text = world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Dud");
			break;
		}
		TMP_Text.text = Functions.sGetVehicleHit(world, pTank, vsr, vehicleSource, bTurretHit, bCriticalHit) + text;
	}

	/// <summary>
	/// Shows the counter's name sprite, the ammo icon and translated text. Unlisted types give
	/// empty text but still set the malfunction colour.
	/// </summary>
	private void SetText(OutOfMainGunAmmoType OutOfMainGunAmmoType, Counter c)
	{
		string text = "";
		TMP_Text.color = ColorMalfunction;
		switch (OutOfMainGunAmmoType)
		{
		case OutOfMainGunAmmoType.HE:
			text = c.sNameSprite + " <sprite=" + ((int)GameSpriteEnum.OUT_HE_icon).ToString() + ">" + world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Out of HE");
			break;
		case OutOfMainGunAmmoType.AP:
			text = c.sNameSprite + " <sprite=" + ((int)GameSpriteEnum.OUT_AP_icon).ToString() + ">" + world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Out of AP");
			break;
		case OutOfMainGunAmmoType.HEAT:
			text = c.sNameSprite + " <sprite=" + ((int)GameSpriteEnum.OUT_HEAT_icon).ToString() + ">" + world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Out of HEAT");
			break;
		case OutOfMainGunAmmoType.Smoke:
			text = c.sNameSprite + " <sprite=" + ((int)GameSpriteEnum.OUT_Smoke_icon).ToString() + ">" + world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Out of Smoke");
			break;
		}
		TMP_Text.text = text;
	}

	/// <summary>
	/// Puts the weapon's name sprite between a status sprite and the translated action. Unlisted
	/// actions leave the text empty and the colour unchanged.
	/// </summary>
	private void SetText(WeaponActionType weaponActionType, pSmallWeapon p)
	{
		string text = "";
		switch (weaponActionType)
		{
		case WeaponActionType.Malfunction:
			TMP_Text.color = ColorMalfunction;
			text = "<sprite=" + 158.ToString() + ">" + p.sNameSprite + world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Malfunction");
			break;
		case WeaponActionType.OutOfAmmo:
			TMP_Text.color = ColorMalfunction;
			text = p.sNameSprite + " <sprite=" + ((int)GameSpriteEnum.OUT_HEAT_icon).ToString() + ">" + world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Out of Ammo");
			break;
		case WeaponActionType.Destroyed:
			TMP_Text.color = ColorKIA;
			text = "<sprite=" + 159.ToString() + ">" + p.sNameSprite + world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Destroyed");
			break;
		case WeaponActionType.FailedRepair:
			TMP_Text.color = ColorMiss;
			text = "<sprite=" + ((int)Types.FireSymbolType.Repaired_failed).ToString() + ">" + p.sNameSprite + world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Failed");
			break;
		case WeaponActionType.Repaired:
			TMP_Text.color = ColorHero;
			text = "<sprite=" + ((int)Types.FireSymbolType.Repaired).ToString() + ">" + p.sNameSprite + world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Repaired");
			break;
		case WeaponActionType.Reload:
			TMP_Text.color = ColorHero;
			text = "<sprite=" + ((int)Types.FireSymbolType.Reload).ToString() + ">" + p.sNameSprite + world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Reload");
			break;
		}
		TMP_Text.text = text;
	}

	/// <summary>
	/// Like the small-weapon version, but names the weapon through sGetWeaponType. OutOfAmmo has no
	/// case here, so it gives empty text.
	/// </summary>
	private void SetText(WeaponActionType weaponActionType, WeaponType t, Counter c)
	{
		string text = "";
		switch (weaponActionType)
		{
		case WeaponActionType.Malfunction:
			TMP_Text.color = ColorMalfunction;
			text = "<sprite=" + 158.ToString() + ">" + sGetWeaponType(t) + world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Malfunction");
			break;
		case WeaponActionType.Destroyed:
			TMP_Text.color = ColorKIA;
			text = "<sprite=" + 159.ToString() + ">" + sGetWeaponType(t) + world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Destroyed");
			break;
		case WeaponActionType.FailedRepair:
			TMP_Text.color = ColorMiss;
			text = "<sprite=" + ((int)Types.FireSymbolType.Repaired_failed).ToString() + ">" + sGetWeaponType(t) + world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Failed");
			break;
		case WeaponActionType.Repaired:
			TMP_Text.color = ColorHero;
			text = "<sprite=" + ((int)Types.FireSymbolType.Repaired).ToString() + ">" + sGetWeaponType(t) + world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Repaired");
			break;
		case WeaponActionType.Reload:
			TMP_Text.color = ColorHero;
			text = "<sprite=" + ((int)Types.FireSymbolType.Reload).ToString() + ">" + sGetWeaponType(t) + world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Reload");
			break;
		}
		TMP_Text.text = text;
	}

	/// <summary>
	/// The main armament and the flamethrower come out as translated words, the machine-gun kinds
	/// as fixed sprite tags and anything else as an empty string.
	/// </summary>
	private string sGetWeaponType(WeaponType t)
	{
		switch (t)
		{
		case WeaponType.MA:
			return world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Gun");
		case WeaponType.BMG:
			return "<sprite=180>";
		case WeaponType.RMG:
			return "<sprite=181>";
		case WeaponType.TMG:
			return "<sprite=182>";
		case WeaponType.AAMG:
			return "<sprite=183>";
		case WeaponType.FT:
			return world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Flamethrower");
		default:
			return "";
		}
	}

	/// <summary>
	/// thrown_DC returns early with only the TNT sprite and no flag. Otherwise a non-null counter's
	/// flag symbol comes first and the event text follows; Working and Stop share one sprite.
	/// Unlisted events show just the flag and keep the previous colour.
	/// </summary>
	private void SetText(OtherEventType OtherEventType, Counter c)
	{
		string text = "";
		if (OtherEventType == OtherEventType.thrown_DC)
		{
			text = text + " <sprite=" + ((int)Types.FireSymbolType.TNT).ToString() + ">";
			TMP_Text.color = ColorHero;
			TMP_Text.text = text;
			return;
		}
		if (c != null)
		{
			text += Functions.sGetFlagSymbol(c);
		}
		switch (OtherEventType)
		{
		case OtherEventType.Capture:
			text = text + " <sprite=" + ((int)Types.FireSymbolType.CaptureVehicle).ToString() + ">";
			TMP_Text.color = ColorHero;
			break;
		case OtherEventType.CrewSurvival:
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Crew Survives");
			TMP_Text.color = ColorHero;
			break;
		case OtherEventType.PassengerSurvival:
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Passenger Survives");
			TMP_Text.color = ColorHero;
			break;
		case OtherEventType.RiderSurvival:
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Rider Survives");
			TMP_Text.color = ColorHero;
			break;
		case OtherEventType.Ok:
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Ok!");
			TMP_Text.color = ColorHero;
			break;
		case OtherEventType.LeaderCreation:
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "New Leader");
			TMP_Text.color = ColorHero;
			break;
		case OtherEventType.Working:
		case OtherEventType.Stop:
			text = text + " <sprite=" + 73.ToString() + ">";
			TMP_Text.color = ColorHero;
			break;
		case OtherEventType.Unknown:
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Unknown");
			TMP_Text.color = ColorBroken;
			break;
		case OtherEventType.Destroyed:
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Destroyed");
			TMP_Text.color = ColorBroken;
			break;
		case OtherEventType.SmokeMiss:
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Miss");
			TMP_Text.color = ColorMiss;
			break;
		case OtherEventType.Smoke:
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Smoke ");
			TMP_Text.color = ColorHero;
			break;
		case OtherEventType.Flame:
			text = text + world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Flame ") + "<sprite=" + ((int)Types.FireSymbolType.Fire).ToString() + ">";
			TMP_Text.color = ColorMiss;
			break;
		case OtherEventType.MissedDispenser:
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Miss");
			TMP_Text.color = ColorMiss;
			break;
		case OtherEventType.UsedDispenser:
			text += world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, "Smoke Dispenser");
			TMP_Text.color = ColorMiss;
			break;
		case OtherEventType.Grounded:
			text = text + "<sprite=" + 150.ToString() + ">" + world.Localization.Translate(world.gameObject, Translation_Type.Label_Text, " Run Aground");
			TMP_Text.color = ColorMiss;
			break;
		}
		TMP_Text.text = text;
	}
}
