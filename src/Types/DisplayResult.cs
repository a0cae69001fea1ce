/*
 * Bundles the outcome of one attack on either an infantry unit or a tank, set once in the
 * constructor, and writes it to the Unity console. The two DebugLog overloads differ only in the
 * source label placed after the "DR:" prefix. The infantry branch wins when both references are
 * set, and nothing is logged when both are null.
 */
using myFunctions;
using UnityEngine;



namespace Types
{
    public class DisplayResult
    {
		public pInfantry pInfantry;
		public IFTResult ir;
		public HeadOfBattleResult hr;
		public pTank pTank;
		public VehicleStatusResult vr;
		private bool bCrewSurvives;

		
		public DisplayResult(pInfantry _pInfantry, IFTResult _ir,HeadOfBattleResult _hr, pTank _pTank, VehicleStatusResult _vr, bool _bCrewSurvives)
		{
			pInfantry = _pInfantry;
			ir = _ir;
			hr = _hr;
			pTank = _pTank;
			vr = _vr;
			bCrewSurvives = _bCrewSurvives;
		}

        public void DebugLog()
        {
			if (pInfantry != null)
			{
				// The head-of-battle result is added to the line only when it is not undefined.
				if (hr == HeadOfBattleResult.undefined)
				{
					UnityEngine.Debug.Log("DR: " + pInfantry.sDebugName + " " + ir.ToString());

				}
				else
				{
					UnityEngine.Debug.Log("DR: " + pInfantry.sDebugName + " " + ir.ToString() + " " + hr.ToString());
				}
			}
			else if (pTank != null)
			{
					UnityEngine.Debug.Log("DR: " + pTank.name + " " + vr.ToString() + " ");

			}
		}
		public void DebugLog(string sSource)
		{
			if (pInfantry != null)
			{
				if (hr == HeadOfBattleResult.undefined)
				{
					UnityEngine.Debug.Log("DR: "+ sSource + " " + pInfantry.sDebugName + " " + ir.ToString());

				}
				else
				{
					UnityEngine.Debug.Log("DR: " + sSource + " " + pInfantry.sDebugName + " " + ir.ToString() + " " + hr.ToString());
				}
			}
			else if (pTank != null)
			{
				UnityEngine.Debug.Log("DR: " + sSource + " " + pTank.name + " " + vr.ToString() + " ");

			}
		}
	}
}
