/*
 * Describes one scenario, campaign step or saved game with names, file data and map-shift flags,
 * every field public and set by the caller. Instances compare by nCompare so that sorting a list
 * puts them in descending order.
 */
using myFunctions;
using System;
using System.IO;
using UnityEngine;

namespace Types
{
    public class ScenarioDescription : IComparable<ScenarioDescription>
    {
        public int nCompare;
        public string sScenarioName = "";
        public string sFileName = "";
        public string sAttackDefend = "";
        public string sDate = "";
        public string sMapFileName = "";
        public string sShiftedFromMapFileName = "";
        public ScenarioType ScenarioType;
        public int nDifficulty;
        public int nTurn;
        public string sCampaignDescription = "";
        public DateTime CreationDateTime;
        public bool bFromAutoSave;
        public System.IO.FileInfo FileInfo;
        public TransitionToNextScenarioType TransitionToNextScenarioType;
        public bool bIsShiftedMap;
        public bool bNextIsShiftedMap;

        public int CompareTo(ScenarioDescription that)
        {
            // The operands are swapped so a larger nCompare sorts first: with values 3 and 7,
            // List.Sort places the 7 entry before the 3 entry.
            return that.nCompare.CompareTo(this.nCompare);
        }

        public string sDebugName { get => sScenarioName + ";" + sFileName + ";" + sMapFileName + ";" + sAttackDefend; }
    }
}
