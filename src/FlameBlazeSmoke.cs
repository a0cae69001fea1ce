/*
 * Tracks the fire and smoke state of one hex and toggles its child effect objects to match. Both
 * Init overloads register the component with the hex and hide every effect on the first call only.
 * They then apply a FireSmokeType, with blaze overriding flame and most kinds of smoke. During
 * play, FlameKindle advances flame to blaze through a 2d6 kindling roll against a table number,
 * and PrepareSpreadFire lowers the spread-fire numbers of hexes next to a blaze. RemoveDispersed
 * and ConverToDispersed thin smoke only for the side that laid it; the EditMode methods set flame
 * and blaze directly.
 */
using UnityEngine;
using myFunctions;

using Types;

public class FlameBlazeSmoke : MonoBehaviour
{
    /// <summary>
    /// Side that laid the current smoke; RemoveDispersed and ConverToDispersed act only when the
    /// passed fraction equals it.
    /// </summary>
    private Fraction m_firerFraction;
    private bool bDebugSmoke = false;

    public Fraction firerFraction { get { return m_firerFraction; } }

    public GameObject Blaze;
    public GameObject Flame;
    public GameObject WhiteSmoke;

    public GameObject BurningWreckSmokePrefab;
    public GameObject BurningWreckFlamePrefab;

    public GameObject SmokeGrenade;
    public GameObject DispenserSmoke;

    /// <summary>
    /// Blaze dominates: once it is set, flame, dispenser and drifting smoke requests are ignored
    /// and dispersed state is cleared.
    /// </summary>
    private bool m_bIsBlaze;
    private bool m_bIsFlame;
    private bool m_bIsSmokeShell;
    private bool m_bIsDispersed;

    private bool m_bIsBurningWreck;
    private bool m_bIsDriftingBlazeSmoke;
    private bool m_bIsDriftingBurningWreckSmoke;

    public bool bIsBlaze { get { return m_bIsBlaze; } }
    public bool bIsFlame { get { return m_bIsFlame; } }
    public bool bIsSmokeShell { get { return m_bIsSmokeShell; } }
    public bool bIsDispersed { get { return m_bIsDispersed; } }


    public bool bIsBurningWreck { get { return m_bIsBurningWreck; } }
    public bool bIsDriftingBlazeSmoke { get { return m_bIsDriftingBlazeSmoke; } }
    public bool bIsDriftingBurningWreckSmoke { get { return m_bIsDriftingBurningWreckSmoke; } }



    /// <summary>
    /// Set when a Flame request arrives on a hex that already has flame or blaze; the next
    /// StartFlame then shows nothing and clears it.
    /// </summary>
    private bool m_bNotStart;
    /// <summary>
    /// Gives a new flame or burning wreck one kindling phase of grace, because the first
    /// FlameKindle after it is set only clears it.
    /// </summary>
    private bool m_bFlameJustStarted;

    /// <summary>
    /// Set when kindling succeeds while the non-active side has counters here; the following
    /// FlameKindle turns the flame into a blaze without rolling.
    /// </summary>
    private bool m_bBlazeInNextAdvancePhase;

    private Hex m_Hex;
    /// <summary>
    /// Smoke strength is 3 for shell, blaze and drifting blaze smoke, 2 for dispenser, dispersed
    /// and drifting wreck smoke, raised by one per burning wreck up to 3, and 0 after removal.
    /// </summary>
    private int m_nSmokeLevel;

    /// <summary>
    /// Scenario modifier added to kindling table lookups and spread-fire numbers; it is fixed by
    /// the first Init call only.
    /// </summary>
    private int m_nScenarioEC_DRM;


    /// <summary>
    /// Guards the one-time hiding of effects and capture of the modifier, so later Init calls only
    /// change state.
    /// </summary>
    private bool bInit;

    public int nSmokeLevel { get { return m_nSmokeLevel; } }


    /// <summary>
    /// Registers with the hex on every call, then applies one request. Flame only marks state; the
    /// visible flame appears when StartFlame runs. Example: a SmokeShell on a hex with dispenser
    /// smoke sets level 3, hides the dispenser effect and clears the dispersed flag.
    /// </summary>
    public void Init(Hex h, FireSmokeType _FireSmokeType, int _nScenarioEC_DRM, Fraction _firerFraction)
    {

        m_Hex = h;
        h.SetFlameBlazeSmoke(this);
        if (!bInit)
        {
            bInit = true;
            Blaze.SetActive(false);
            WhiteSmoke.SetActive(false);
            Flame.SetActive(false);


            SmokeGrenade.SetActive(false);
            DispenserSmoke.SetActive(false);

            m_nScenarioEC_DRM = _nScenarioEC_DRM;
        }

        switch (_FireSmokeType)
        {
            case FireSmokeType.Flame:
                if (m_bIsFlame || m_bIsBlaze)
                {
                    // Already burning, so the following StartFlame is told to show nothing.
                    m_bNotStart = true;
                    return;
                }
                else
                {
                    m_bIsFlame = true;

                    m_bFlameJustStarted = true;

                    return;
                }


            case FireSmokeType.FlameSetup:
                if (!m_bIsBlaze)
                {
                    // FlameSetup shows the flame at once, skipping both the grace flag and
                    // StartFlame.
                    Flame.transform.localPosition = Functions.GetPointOnRing(2.5f, 4.5f, 1f);

                    m_bIsFlame = true;
                    Flame.SetActive(true);
                }
                return;

            case FireSmokeType.SmokeShell:
                if (!m_bIsSmokeShell && !m_bIsBlaze)
                {
                    m_bIsSmokeShell = true;
                    m_nSmokeLevel = 3;
                }
                if (m_bIsDispersed)
                {
                    DispenserSmoke.SetActive(false);
                    m_bIsDispersed = false;
                }
                // The firer is recorded even when the shell itself is refused, so later thinning
                // matches this side.
                m_firerFraction = _firerFraction;
                return;



            case FireSmokeType.DispenserSmoke:
                if (!m_bIsSmokeShell && !m_bIsDispersed && !m_bIsBlaze)
                {
                    DispenserSmoke.SetActive(true);
                    m_bIsDispersed = true;
                    m_nSmokeLevel = 2;
                    m_firerFraction = _firerFraction;

                }
                return;



            // Blaze applies unconditionally: flame and dispenser effects are hidden and drifting
            // flags cleared, while smoke shell state is left as it is.
            case FireSmokeType.Blaze:
                m_bIsBlaze = true;
                Flame.SetActive(false);
                Blaze.SetActive(true);
                WhiteSmoke.SetActive(true);
                DispenserSmoke.SetActive(false);
                m_nSmokeLevel = 3;
                m_bIsDispersed = false;

                m_bIsDriftingBurningWreckSmoke = false;
                m_bIsDriftingBlazeSmoke = false;
                return;

            case FireSmokeType.DriftingBlazeSmoke:
                if (!bIsBlaze && !m_bIsDriftingBlazeSmoke)
                {
                    WhiteSmoke.SetActive(true);
                    DispenserSmoke.SetActive(false);
                    m_bIsDispersed = false;
                    m_bIsDriftingBlazeSmoke = true;
                    m_nSmokeLevel = 3;
                    m_firerFraction = _firerFraction;
                    return;
                }
                return;

            case FireSmokeType.DriftingBurningWreckSmoke:
                // Only drifting blaze smoke and a smoke shell block this, so wreck smoke can be stacked repeatedly.
                if (!bIsBlaze && !m_bIsDriftingBlazeSmoke && !m_bIsSmokeShell)
                {
                    // Wreck smoke reuses the dispenser effect but keeps m_bIsDispersed false, so
                    // RemoveDispersed never clears it.
                    DispenserSmoke.SetActive(true);
                    m_bIsDispersed = false;
                    m_bIsDriftingBurningWreckSmoke = true;
                    m_nSmokeLevel = 2;
                    m_firerFraction = _firerFraction;
                }
                return;

        }
    }

    /// <summary>
    /// Handles burning wrecks only; any other type is logged as an error after registration and
    /// one-time setup. Each call adds a new smoke and flame instance at world point v under this
    /// object, so several wrecks in one hex stack visibly.
    /// </summary>
    public void Init(Hex h, FireSmokeType _FireSmokeType, int _nScenarioEC_DRM, Vector3 v)
    {


        m_Hex = h;
        h.SetFlameBlazeSmoke(this);
        if (!bInit)
        {
            bInit = true;
            Blaze.SetActive(false);
            WhiteSmoke.SetActive(false);
            Flame.SetActive(false);


            SmokeGrenade.SetActive(false);
            DispenserSmoke.SetActive(false);

            m_nScenarioEC_DRM = _nScenarioEC_DRM;
        }

        if (_FireSmokeType == FireSmokeType.BurningWreckSmoke)
        {
            m_bIsBurningWreck = true;

            GameObject gSmoke;
            GameObject gFlame;

            gSmoke = Instantiate(BurningWreckSmokePrefab, transform);
            gSmoke.transform.position = v;
            gFlame = Instantiate(BurningWreckFlamePrefab, transform);
            gFlame.transform.position = v;

            if (!m_bIsBlaze)
            {
                // The wreck gets one phase of grace before FlameKindle may light a flame.
                m_bFlameJustStarted = true;

                // Raises smoke by one per wreck, capped at 3: levels 0, 1, 2 become 1, 2, 3 and 3
                // stays 3.
                if (m_nSmokeLevel < 3)
                    m_nSmokeLevel += 1;
            }




            if (bDebugSmoke)
                Debug.Log(" BurningWreckSmoke" + m_Hex.sName);


        }
        else
        {
            Debug.LogError("wrong use of BurningWreckSmoke" + m_Hex.sName);
        }
        return;


    }

    /// <summary>
    /// Second half of a Flame request: it shows the flame unless Init marked the hex as already
    /// burning, and it always clears that mark so the next request starts fresh.
    /// </summary>
    public void StartFlame()
    {
        if (!m_bNotStart)
        {
            Flame.transform.localPosition = Functions.GetPointOnRing(2.5f, 4.5f, 1f);
            Flame.SetActive(true);

            if (bDebugSmoke)
                Debug.Log(" Start Flame" + m_Hex.sName);
        }
        m_bNotStart = false;
    }


    /// <summary>
    /// Shows the white smoke without changing smoke level or any flag.
    /// </summary>
    public void StartSmokeGrenade()
    {

        WhiteSmoke.transform.localPosition = Functions.GetPointOnRing(0.1f, 1f, 1f);
        WhiteSmoke.SetActive(true);

        if (bDebugSmoke)
            Debug.Log(" Start Smoke" + m_Hex.sName);
    }



    public void StartDispersed()
    {

        DispenserSmoke.transform.localPosition = Functions.GetPointOnRing(0.1f, 1f, 1f);
        DispenserSmoke.SetActive(true);

        if (bDebugSmoke)
            Debug.Log(" Start Dispersed Smoke" + m_Hex.sName);

    }


    /// <summary>
    /// Clears dispersed smoke only when it belongs to the passed fraction, dropping the level
    /// straight to 0.
    /// </summary>
    public void RemoveDispersed(Fraction NonActivePlayerFraction)
    {
        if (m_bIsDispersed && NonActivePlayerFraction == m_firerFraction)
        {

            m_bIsDispersed = false;
            m_nSmokeLevel = 0;
            DispenserSmoke.SetActive(false);

            if (bDebugSmoke)
                Debug.Log(" Remove Dispersed Smoke" + m_Hex.sName);
        }
    }

    /// <summary>
    /// Thins a smoke shell laid by the passed fraction to dispersed smoke at level 2 unless a blaze
    /// is present. Any white smoke shown stays for another 10 seconds, counted down in Update.
    /// </summary>
    public void ConverToDispersed(Fraction NonActivePlayerFraction)
    {
        if (m_bIsSmokeShell && NonActivePlayerFraction == m_firerFraction)
        {

            if (!m_bIsBlaze)
            {
                m_bIsSmokeShell = false;
                m_bIsDispersed = true;
                m_nSmokeLevel = 2;
                StartDispersed();

                if (bDebugSmoke)
                    Debug.Log(" Convert to Dispersed Smoke" + m_Hex.sName);

                bConvert = true;
                fConvertDelay = 10;
            }
        }

    }

    /// <summary>
    /// Seconds left before Update hides the white smoke after a conversion.
    /// </summary>
    private float fConvertDelay;
    private bool bConvert;

    /// <summary>
    /// Counts down with frame time; at 60 fps the 10-second delay ends after about 600 frames, and
    /// then the white smoke is hidden once and the countdown stops.
    /// </summary>
    void Update()
    {
        if (bConvert)
        {
            fConvertDelay -= Time.deltaTime;
            if (fConvertDelay <= 0)
            {
                fConvertDelay = 0;
                bConvert = false;
                WhiteSmoke.SetActive(false);
            }
        }

    }









    /// <summary>
    /// From a blazing hex, lowers the nSpreadFireNumber of each adjacent kindle hex when the
    /// computed number is smaller, so a hex next to several blazes keeps the lowest of them.
    /// </summary>
    public void PrepareSpreadFire()
    {
        if (m_bIsBlaze)
        {
            foreach (Hex h in m_Hex.getAdjacentKindleHex())
            {
                int n = getSpreadFireNumber(m_Hex, h);
                if (n < h.nSpreadFireNumber)
                {
                    h.nSpreadFireNumber = n;

                }
            }
        }
    }





    /// <summary>
    /// Shared end of a successful kindling; a building hex is also switched to a ruin.
    /// </summary>
    void SetToBlazeByKindling()
    {
        m_bIsFlame = false;
        Flame.SetActive(false);
        m_bIsBlaze = true;
        Blaze.SetActive(true);
        WhiteSmoke.SetActive(true);
        DispenserSmoke.SetActive(false);
        m_nSmokeLevel = 3;
        m_bIsDispersed = false;

        if (m_Hex.bIsBuilding)
            m_Hex.SwitchToRuin();
    }
	/// <summary>
	/// Runs one kindling step and does nothing on a blazing hex. For a flame, a pending blaze is
	/// applied first; otherwise a just-started flame only loses its grace, and a successful roll
	/// either defers the blaze one phase when the non-active side has counters here or blazes at
	/// once. A burning wreck without flame either spends its grace or, on a successful roll, shows
	/// a flame.
	/// </summary>
	public void FlameKindle(Fraction NonActivePlayerFraction)
	{
		if (!m_bIsBlaze)
			if (m_bIsFlame)
			{
				if (m_bBlazeInNextAdvancePhase)
				{
					SetToBlazeByKindling();

					return;
				}

				if (m_bFlameJustStarted)
				{
					m_bFlameJustStarted = false;
					return;
				}

				if (bIsKindling())
				{
					if (m_Hex.bHasFriendlyCounters(NonActivePlayerFraction))
					{
						m_bBlazeInNextAdvancePhase = true;
					}

					else
					{

						SetToBlazeByKindling();
					}
				}

			}
			else
				if (m_bIsBurningWreck && !m_bIsFlame && (m_bFlameJustStarted || bIsKindling()))
				{
					// When the grace flag was set, bIsKindling was not evaluated because ||
					// short-circuits, so no dice were rolled this phase.
					if (m_bFlameJustStarted)
					{
						m_bFlameJustStarted = false;
						return;
					}

					m_bIsFlame = true;
					Flame.SetActive(true);
				}
	}



    /// <summary>
    /// Rolls 2d6 against the table number nn. A roll of 2 or less extinguishes an ordinary flame;
    /// otherwise the roll succeeds when it reaches nn. Example: with nn 8, a roll of 9 succeeds and
    /// a roll of 7 fails.
    /// </summary>
    private bool bIsKindling()
    {
		// No fire tiles on Victory spaces where troops are sitting
		if (m_Hex.bHasVictoryPointLocation || m_Hex.bIsMelee)
		{
			return false;
		}


		int nn = theTable.nGetKindlingNumber(m_Hex, m_nScenarioEC_DRM);

        // 24 not possible with dice
        if (m_bIsBurningWreck)
			if (nn == 24)
				return false;



		// 7.1 Kindling Determination Phase
		int n = Functions.Dice2x6();
		if (n <= 2)
		{
			// Critical Miss. The fire and/or explosion fails to take hold. Burning fire tile are extinguished
			if (m_bIsFlame && !m_bIsBurningWreck)
			{
				m_bIsFlame = false;
				Flame.SetActive(false);
				if (bDebugSmoke)
					Debug.Log("Extinguish" + m_Hex.sName);
			}
			return false;
		}


        if (n >= nn)
        {
			if (bDebugSmoke)
				Debug.Log(nn.ToString() + " create Blaze" + m_Hex.sName);
		    return true;
        }
        else
        {
			// all other ends with no results
			if (bDebugSmoke)
				Debug.Log(nn.ToString() + " failed to kindle " + m_Hex.sName) ;
			return false;
        }
    }





    /// <summary>
    /// Starts from a base set by the target terrain, with 24 for terrain not listed. It adds 2 when
    /// the terrain differs, subtracts 1 when the target is the hUp neighbour of the blaze hex and
    /// adds 1 for hDown, then adds the scenario modifier. Example: blazing Woods into Brush that is
    /// hUp, with modifier 0, gives 6 + 2 - 1 = 7.
    /// </summary>
    private int getSpreadFireNumber(Hex hBlazeHex, Hex hSpreadhex)
    {
        int nResult = 24;

        // 9.3.1 Spreading fire to other Hex

        switch (hSpreadhex.terrainType)
        {
            case TerrainType.Brush:  // 6
                nResult = 6;
                break;
            case TerrainType.Debris:  // 7
                nResult = 7;
                break;
            case TerrainType.Grain:  //6
                nResult = 6;
                break;
            case TerrainType.Orchard: //9
                nResult = 9;
                break;
            case TerrainType.StoneBuilding: //9
                nResult = 9;
                break;
            case TerrainType.Bunker: //12
                nResult = 12;
                break;

            case TerrainType.WooddenBuilding: //7 or 8
                // Yellow-roofed building hexes get 7; other wooden building terrain gets 8.
                if (hSpreadhex.bIsBuilding && hSpreadhex.bIsYellowRoof)
                    nResult = 7;
                else
                    nResult = 8;
                break;
            case TerrainType.Trench://8
            case TerrainType.Water: //8
                // Trench or water counts 8 only when the hex also holds a building, otherwise 24.
                if (hSpreadhex.bIsBuilding)
                    nResult = 8;
                else
                    nResult = 24;
                break;

            case TerrainType.Woods://7
            case TerrainType.Birchs:
            case TerrainType.Scrub:
                nResult = 7;
                break;


        }

        // 9.3.3 Different Terrain
        if (hBlazeHex.terrainType != hSpreadhex.terrainType)
        {
            nResult += 2;
        }

        if (hBlazeHex.hUp != null && hBlazeHex.hUp == hSpreadhex)
        {
            nResult -= 1;
        }
        if (hBlazeHex.hDown != null && hBlazeHex.hDown == hSpreadhex)
        {
            nResult += 1;
        }

        nResult += m_nScenarioEC_DRM;

        return (nResult);
    }



    /// <summary>
    /// The EditMode methods set flags and effects directly, bypassing the precedence rules of Init
    /// and leaving smoke level untouched.
    /// </summary>
    public void StartBlazeInEditMode()
    {
        m_bIsBlaze = true;
        Blaze.SetActive(true);
        WhiteSmoke.SetActive(false);

        m_bIsFlame = false;
        Flame.SetActive(false);
    }
    public void StopBlazeInEditMode()
    {
        m_bIsBlaze = false;
        Blaze.SetActive(false);
        WhiteSmoke.SetActive(false);

        m_bIsFlame = false;
        Flame.SetActive(false);
    }

    public void StartFlameInEditMode()
    {
        m_bIsBlaze = false;
        Blaze.SetActive(false);
        WhiteSmoke.SetActive(false);

        m_bIsFlame = true;
        Flame.transform.localPosition = Functions.GetPointOnRing(2.5f, 4.5f, 1f);
        Flame.SetActive(true);
    }

    public void StopFlameInEditMode()
    {
        m_bIsBlaze = false;
        Blaze.SetActive(false);
        WhiteSmoke.SetActive(false);

        m_bIsFlame = false;
        Flame.SetActive(false);
    }

    /// <summary>
    /// Unity's overloaded bool skips effect objects that are already destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (Blaze)
            Destroy(Blaze.gameObject);
        if (Flame)
            Destroy(Flame.gameObject);
        if (WhiteSmoke)
            Destroy(WhiteSmoke.gameObject);
        if (SmokeGrenade)
            Destroy(SmokeGrenade.gameObject);
        if (DispenserSmoke)
            Destroy(DispenserSmoke.gameObject);
    }

}
