/*
 * Parses one semicolon-separated table row into a firepower chunk, nine situation inputs and five
 * outcome percentages, and keeps the inputs' raw text as a lookup key. The getters and bIsBiggest
 * sum or compare the outcomes, optionally zeroing states the unit already has and, for a half
 * squad, counting K as KIA.
 */
using System.Globalization;

public class CalcResult
{

	public int nFP_Chunk;
	public float fFirePower = 0;
	public int nDRM = 0;
	public bool bIsSMC = false;
	public bool bIsHero = false;
	public int nLeaderMoral = 0;
	public int nLeaderDRM = 0;
	public int nMoral = 0;
	public bool bIsBroken = false;
	public bool bIsWounded = false;

	/// <summary>
	/// Outcome values read from fields 10 to 14; the getters treat them as whole percentages.
	/// </summary>
	public int nBroken = 0;
	public int nPin = 0;
	public int nKIA = 0;
	public int nK = 0;
	public int nWounded = 0;
	public string sKey = "";

	/// <summary>
	/// Needs at least 15 fields or indexing throws; text that fails to parse becomes 0 or false.
	/// </summary>
	public CalcResult(string sLine)
	{
		string[] sValues = sLine.Split(";", System.StringSplitOptions.None);
		nFP_Chunk = StringToInt(sValues[0]);
		fFirePower = StringToFloat(sValues[1]);
		nDRM = StringToInt(sValues[2]);
		bIsSMC = StringToBool(sValues[3]);
		bIsHero = StringToBool(sValues[4]);
		nLeaderMoral = StringToInt(sValues[5]);
		nLeaderDRM = StringToInt(sValues[6]);
		nMoral = StringToInt(sValues[7]);
		bIsBroken = StringToBool(sValues[8]);
		bIsWounded = StringToBool(sValues[9]); ;
		// The key is the raw text of fields 1 to 9, each followed by a semicolon, so a lookup only
		// matches when the query text is written the same way, for example '2.5' rather than
		// '2,5'.
		for (int i = 1; i <= 9; i++)
		{
			this.sKey = this.sKey + sValues[i] + ";";
		}

		nKIA = StringToInt(sValues[10]);
		nK = StringToInt(sValues[11]);
		nBroken = StringToInt(sValues[12]);
		nPin = StringToInt(sValues[13]);
		nWounded = StringToInt(sValues[14]);

	}

	public float fAllPercent
	{
		get
		{
			// Wounded is left out; for Broken 10, K 5, KIA 3, Pin 20 the result is 0.38.
			float f = (nBroken + nK + nKIA + nPin) / 100f;
			return f;
		}
	}

	public float fAllNotPinPercent
	{
		get
		{
			float f = (nBroken + nK + nKIA) / 100f;
			return f;
		}
	}

	public float fGetAllPercent(bool _bIsPin, bool _bIsBroken, bool _bIsWounded, bool _bIsHalfSquad)
	{
		int nLocalPin = nPin;
		int nLocalBroken = nBroken;
		int nLocalKIA = nKIA;
		int nLocalK = nK;
		int nLocalWounded = nWounded;

		// Outcomes the flags say the unit already has are zeroed before summing.
		if (_bIsPin) nLocalPin = 0;
		if (_bIsBroken) nLocalBroken = 0;
		// For a half squad K is counted as KIA, which leaves this sum unchanged but matters in
		// bIsBiggest.
		if (_bIsHalfSquad)
		{
			nLocalKIA = nLocalKIA + nLocalK;
			nLocalK = 0;
		}

		float f = (nLocalBroken + nLocalK + nLocalKIA + nLocalPin) / 100f;
		return f;
	}

	public string sResultLine()
	{
		string s = "FP " + fFirePower.ToString() +
			" Broken: " + nBroken.ToString() + "%" +
			" K: " + nK.ToString() + "%" +
			" KIA: " + nKIA.ToString() + "%" +
			" Pin: " + nPin.ToString() + "%" +
			" Wounded: " + nWounded.ToString() + "%" +
			" ";
		return s;
	}


	/// <summary>
	/// Tells whether the given outcome is at least as large as every other after the same
	/// adjustments plus zeroing Wounded; an outcome the unit already has never counts.
	/// </summary>
	public bool bIsBiggest(Types.AimingDialogResutlType Result_Type, bool _bIsPin, bool _bIsBroken, bool _bIsWounded, bool _bIsHalfSquad)
	{
		int nLocalPin = nPin;
		int nLocalBroken = nBroken;
		int nLocalKIA = nKIA;
		int nLocalK = nK;
		int nLocalWounded = nWounded;

		if (_bIsPin) nLocalPin = 0;
		if (_bIsBroken) nLocalBroken = 0;
		if (_bIsHalfSquad)
		{
			nLocalKIA = nLocalKIA + nLocalK;
			nLocalK = 0;
		}
		if (_bIsWounded) nLocalWounded = 0;

		// Ties all match: with Pin 20, Broken 20 and smaller others, both Pin and Broken return
		// true if neither state is set.
		int pmax = nLocalPin;
		if (nLocalBroken > pmax) pmax = nLocalBroken;
		if (nLocalK > pmax) pmax = nLocalK;
		if (nLocalWounded > pmax) pmax = nLocalWounded;
		if (nLocalKIA > pmax) pmax = nLocalKIA;

		switch (Result_Type)
		{
			case Types.AimingDialogResutlType.Pin: return !_bIsPin && nLocalPin == pmax;
			case Types.AimingDialogResutlType.Broken_Desperate: return !_bIsBroken && nLocalBroken == pmax;
			case Types.AimingDialogResutlType.Halfsquaded: return !_bIsHalfSquad && nLocalK == pmax;
			case Types.AimingDialogResutlType.KIA: return nLocalKIA == pmax;
			case Types.AimingDialogResutlType.Wounded: return !_bIsWounded && nLocalWounded == pmax;

			case Types.AimingDialogResutlType.Stun: return true;
			default: return true;
		}

	}


	/// <summary>
	/// Reads '.' as the decimal separator regardless of system culture; empty or unparsable text
	/// gives 0.
	/// </summary>
	public static float StringToFloat(string s)
	{
		try
		{
			if (s == "") return 0;
			return float.Parse(s, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture);
		}
		catch
		{
			return 0f;
		}
	}

	public static int StringToInt(string s)
	{
		try
		{
			if (s == "") return 0;
			int n_DRM = 0;
			// TryParse leaves 0 on failure and uses the current culture.
			int.TryParse(s, out n_DRM);
			return n_DRM;
		}
		catch
		{
			return 0;
		}
	}

	public static bool StringToBool(string s)
	{
		if (s == "" || s == "0") return false;
		if (s == "1") return true;
		return false;
	}

}
