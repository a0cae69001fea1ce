/*
 * Stores the table rows of one firepower chunk in four dictionaries, split by whether the unit is
 * an SMC and whether it is broken, each keyed by the row's sKey. Add files each CalcResult into
 * its bucket; Ask and AskResult rebuild the same key text from query values, after moving leader
 * combinations onto ones the table holds, and look it up in the bucket chosen by the same two
 * flags. Ask returns a text line, AskResult the row or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResultChunk
{

	/// <summary>
	/// Used only in log and message text.
	/// </summary>
	private int nFP_Chunk;
	/// <summary>
	/// Turns on per-query logging in AskResult; set through SetDebugResultChunk.
	/// </summary>
	private bool bDebugResultReader = false;

	public Dictionary<string, CalcResult> dMMC_Broken_Results = new Dictionary<string, CalcResult>();
	public Dictionary<string, CalcResult> dMMC_UnBroken_Results = new Dictionary<string, CalcResult>();
	public Dictionary<string, CalcResult> dSMC_Broken_Results = new Dictionary<string, CalcResult>();
	public Dictionary<string, CalcResult> dSMC_UnBroken_Results = new Dictionary<string, CalcResult>();

	public ResultChunk(int _nFP_Chunk)
	{
		nFP_Chunk = _nFP_Chunk;
	}

	/// <summary>
	/// Dictionary.Add throws if a row with the same key already sits in that bucket.
	/// </summary>
	public void Add(CalcResult calcResult)
	{

		if (calcResult.bIsSMC)
		{
			if (calcResult.bIsBroken) dSMC_Broken_Results.Add(calcResult.sKey, calcResult);
			else dSMC_UnBroken_Results.Add(calcResult.sKey, calcResult);

		}
		else
		{
			if (calcResult.bIsBroken) dMMC_Broken_Results.Add(calcResult.sKey, calcResult);
			else dMMC_UnBroken_Results.Add(calcResult.sKey, calcResult);
		}
	}

	public void DebugLog()
	{
		Debug.Log(nFP_Chunk.ToString() + " SMC   Broken: " + dSMC_Broken_Results.Count.ToString());
		Debug.Log(nFP_Chunk.ToString() + " SMC UnBroken: " + dSMC_UnBroken_Results.Count.ToString());
		Debug.Log(nFP_Chunk.ToString() + " MMC   Broken: " + dMMC_Broken_Results.Count.ToString());
		Debug.Log(nFP_Chunk.ToString() + " MMC UnBroken: " + dMMC_UnBroken_Results.Count.ToString());
	}



	/// <summary>
	/// Moves leader values onto combinations the table contains; the steps run in order, so morale
	/// 5 with DRM 0 first becomes 6 and then gets DRM 1, and morale 7 with DRM -1 becomes 8 and
	/// keeps -1.
	/// </summary>
	private static void AdjustLeaderValues(ref int nLeaderMoral, ref int nLeaderDRM)
	{
		if (nLeaderMoral == 5) nLeaderMoral = 6; //Leadership 5 gibt es nicht, dann quasi auf 6 aufwerten

		if (nLeaderMoral == 7 && nLeaderDRM < 0) nLeaderMoral = 8; //Leadership 7 und Drm -1 gibt es nicht, dann quasi auf 8 aufwerten
		if (nLeaderMoral == 6 && nLeaderDRM < 1) nLeaderDRM = 1;  // nLeaderDRM quasi auf 1 anheben
		if (nLeaderMoral == 8 && nLeaderDRM < -1) nLeaderDRM = -1;  // nLeaderDRM quasi auf -1 anheben

		if (nLeaderMoral == 9 && nLeaderDRM < -2) nLeaderDRM = -2;  //Leadership 9 und DRM -3 oder weniger gibt es nicht,
		if (nLeaderMoral == 10 && nLeaderDRM > -2) nLeaderDRM = -2;  //Leadership 10 und DRM -1 oder mehr, gibt es nicht, dann  auf -2 anpassen

		// This check runs after the morale 8 clamp, so 9 with DRM 0 ends as 8 with DRM 0.
		if (nLeaderMoral == 9 && nLeaderDRM == 0) nLeaderMoral = 8; //Gibt ein random moral von 9..14, sonst kann ein BRoken nie durch (es gibt nichts gegen moral 9..14 )
	}

	/// <summary>
	/// Unlike AskResult it neither clamps FP and DRM nor rejects FP below 1.
	/// </summary>
	public string Ask(float fFP, int nDRM, bool bIsSMC, bool bIsHero, int nLeaderMoral, int nLeaderDRM, int nMoral, bool bIsBroken, bool bIsWounded)
	{
		string sTemp = "";

		AdjustLeaderValues(ref nLeaderMoral, ref nLeaderDRM);

		// Replacing the comma lets a culture that writes 2,5 still form the key 2.5 used in the
		// table text.
		string sLine = fFP.ToString().Replace(",", ".");
		sLine += ";" + nDRM.ToString();
		sLine += ";" + sBoolToString(bIsSMC);
		sLine += ";" + sBoolToString(bIsHero);
		sLine += ";" + nLeaderMoral.ToString();
		sLine += ";" + nLeaderDRM.ToString();
		sLine += ";" + nMoral.ToString();
		sLine += ";" + sBoolToString(bIsBroken);
		sLine += ";" + sBoolToString(bIsWounded) + ";";
		CalcResult oCalcResult = null;
		if (bIsSMC)
		{
			if (bIsBroken) dSMC_Broken_Results.TryGetValue(sLine, out oCalcResult);
			else dSMC_UnBroken_Results.TryGetValue(sLine, out oCalcResult);
		}
		else
		{
			if (bIsBroken) dMMC_Broken_Results.TryGetValue(sLine, out oCalcResult);
			else dMMC_UnBroken_Results.TryGetValue(sLine, out oCalcResult);
		}

		if (oCalcResult != null)
		{
			sTemp = oCalcResult.sResultLine();
		}
		else
		{
			// On a miss the text carries both the readable key and the exact key that was tried.
			sTemp = "Ask" + sDebugKey(fFP, nDRM, bIsSMC, bIsHero, nLeaderMoral, nLeaderDRM, nMoral, bIsBroken, bIsWounded); ;
			sTemp += "Chunk " + nFP_Chunk.ToString() + " Ask not found " + sLine;
		}

		return sTemp;
	}

	public void SetDebugResultChunk(bool bOn)
	{
		bDebugResultReader = bOn;
	}

	/// <summary>
	/// Returns the matching row, or null when FP is below 1 or the key is absent.
	/// </summary>
	public CalcResult AskResult(float fFP, int nDRM, bool bIsSMC, bool bIsHero, int nLeaderMoral, int nLeaderDRM, int nMoral, bool bIsBroken, bool bIsWounded)
	{

		if (fFP < 1f) return null;
		// Values past the table's edge are clamped: FP 40 with DRM 9 is looked up as 36 with DRM
		// 7.
		if (nDRM > 7) nDRM = 7;
		if (fFP > 36) fFP = 36;

		AdjustLeaderValues(ref nLeaderMoral, ref nLeaderDRM);

		string sLine = fFP.ToString();
		sLine = sLine.Replace(",", ".");
		sLine += ";" + nDRM.ToString();
		sLine += ";" + sBoolToString(bIsSMC);
		sLine += ";" + sBoolToString(bIsHero);
		sLine += ";" + nLeaderMoral.ToString();
		sLine += ";" + nLeaderDRM.ToString();
		sLine += ";" + nMoral.ToString();
		sLine += ";" + sBoolToString(bIsBroken);
		sLine += ";" + sBoolToString(bIsWounded) + ";";

		CalcResult oCalcResult = null;
		if (bIsSMC)
		{
			if (bIsBroken) dSMC_Broken_Results.TryGetValue(sLine, out oCalcResult);
			else dSMC_UnBroken_Results.TryGetValue(sLine, out oCalcResult);
		}
		else
		{
			if (bIsBroken) dMMC_Broken_Results.TryGetValue(sLine, out oCalcResult);
			else dMMC_UnBroken_Results.TryGetValue(sLine, out oCalcResult);
		}
		// Logs the key built for each query while debugging is on.
		if (bDebugResultReader)
		{
			Debug.Log(
				"Chunk " + nFP_Chunk.ToString() + 
				" FP:" + fFP.ToString() + 
				"  Key:" + sLine + 
				System.Environment.NewLine + 
				sDebugKey(fFP, nDRM, bIsSMC, bIsHero, nLeaderMoral, nLeaderDRM, nMoral, bIsBroken, bIsWounded));
			if (oCalcResult != null)  Debug.Log("Result " + oCalcResult.sResultLine());

			CalcResult oCalcResult1 = null;
			if (bIsSMC)
			{
				if (bIsBroken) dSMC_Broken_Results.TryGetValue(sLine, out oCalcResult1);
				else dSMC_UnBroken_Results.TryGetValue(sLine, out oCalcResult1);
			}
			else
			{
				if (bIsBroken) dMMC_Broken_Results.TryGetValue(sLine, out oCalcResult1);
				else dMMC_UnBroken_Results.TryGetValue(sLine, out oCalcResult1);
			}
		}
		if (oCalcResult != null) return oCalcResult;
		// Misses are logged even with debugging off.
		Debug.Log(
			"Chunk " + nFP_Chunk.ToString()
			+ " FP " + fFP.ToString() 
			+ " not found " + sLine + System.Environment.NewLine 
			+ sDebugKey(fFP, nDRM, bIsSMC, bIsHero, nLeaderMoral, nLeaderDRM, nMoral, bIsBroken, bIsWounded));
		return null;
	}

	/// <summary>
	/// Writes bools the way StringToBool reads them, so keys match the row text.
	/// </summary>
	private static string sBoolToString(bool b)
	{
		if (b) return "1";
		return "0";
	}

	/// <summary>
	/// Labelled text for logs only; it differs from the lookup key format.
	/// </summary>
	public string sDebugKey(float fFP, int nDRM, bool bIsSMC, bool bIsHero, int nLeaderMoral, int nLeaderDRM, int nMoral, bool bIsBroken, bool bIsWounded)
	{

		string sFP = fFP.ToString();
		sFP = sFP.Replace(",", ".");
		string s =
	"FP " + sFP +
	"; DRM " + nDRM.ToString() +
	"; IsSMC " + sBoolToString(bIsSMC) +
	"; IsHero" + sBoolToString(bIsHero) +
	"; LDRMoral " + nLeaderMoral.ToString() +
	"; LDRDRM" + nLeaderDRM.ToString() +
	"; Moral" + nMoral.ToString() +
	"; Broken" + sBoolToString(bIsBroken) +
	"; Wounded" + sBoolToString(bIsWounded) + ";";
		return s;
	}

}
