/*
 * Holds one scenario's name and unlock state, and writes them as a short text entry for saved
 * preferences. It is built either from a stored name with a numeric state string or from a
 * ButtonPlayScenario, and it only ever moves to Unlocked or UnlockedAndWon.
 */
using UnityEngine;
using UnityEngine.UI;
using myFunctions;


public class ScenarioToUnlock{
	public string sName		= "";
	private Types.ScenarioUnlockType m_scenarioUnlockType;
	public Types.ScenarioUnlockType scenarioUnlockType
	{
		get{
			return m_scenarioUnlockType;
		}
	}

	private	bool	bIsLocked			= false;
	private	bool	bIsWon				= false;
	public void SetToWasVictory()
	{
		m_scenarioUnlockType = Types.ScenarioUnlockType.UnlockedAndWon;
	}
	public void SetToUnlocked()
	{
		m_scenarioUnlockType = Types.ScenarioUnlockType.Unlocked;
	}
	public string sPlayerPrefsEntry{
		get{
			// A scenario named "A" whose state casts to 2 gives "A,2;", and the closing ';' lets
			// several entries sit one after another.
			return sName+","+((int)m_scenarioUnlockType).ToString()+";";
		}
	}
	public ScenarioToUnlock(string _sName, string _sScenarioUnlockType)
	{
		sName = _sName;
		m_scenarioUnlockType = (Types.ScenarioUnlockType)myFunctions.Functions.StringToInt(_sScenarioUnlockType);
	}
	public ScenarioToUnlock(ButtonPlayScenario b)
	{
		sName = b.theScenario;
		m_scenarioUnlockType = b.scenarioUnlockType;
	}
}
