using UnityEngine;

namespace Types {
    /// <summary>
    /// The four campaign icons, one for each pair of opposing nations.
    /// </summary>
    public enum CampaignIconType {
        American_v_German_Campaign,
        German_v_American_Campaign,
        German_v_Russian_Campaign,
        Russian_v_German_Campaign,
    }
}
